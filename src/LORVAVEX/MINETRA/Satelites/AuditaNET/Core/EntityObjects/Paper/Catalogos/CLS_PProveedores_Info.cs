/*
 * Holds one supplier catalog record as plain get/set properties over private fields, with no
 * validation and no defaults beyond the language's own. A new instance has Id 0 and every string
 * null. The nested FielNames constants give the stored field name for each property. The nested
 * TiposRFCP enum lists two values for the TipoRFC kind. No member here depends on another or on
 * call order.
 */
namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Paper.Catalogos
{
    public class CLS_PProveedores_Info
    {
        #region Propiedades

        int _Id;
        public int Id
        {
            get { return _Id; }
            set { _Id = value; }
        }

        string _Vendor;
        public string Vendor
        {
            get { return _Vendor; }
            set { _Vendor = value; }
        }

        string _Country;
        public string Country
        {
            get { return _Country; }
            set { _Country = value; }
        }

        string _Name;
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        string _Name2;
        public string Name2
        {
            get { return _Name2; }
            set { _Name2 = value; }
        }

        string _City;
        public string City
        {
            get { return _City; }
            set { _City = value; }
        }

        string _PostalCode;
        public string PostalCode
        {
            get { return _PostalCode; }
            set { _PostalCode = value; }
        }

        string _Street;
        public string Street
        {
            get { return _Street; }
            set { _Street = value; }
        }

        string _TaxNumber1;
        public string TaxNumber1
        {
            get { return _TaxNumber1; }
            set { _TaxNumber1 = value; }
        }

        string _TaxNumber2;
        public string TaxNumber2
        {
            get { return _TaxNumber2; }
            set { _TaxNumber2 = value; }
        }

        string _Telephone1;
        public string Telephone1
        {
            get { return _Telephone1; }
            set { _Telephone1 = value; }
        }

        string _VATRegNo;
        public string VATRegNo
        {
            get { return _VATRegNo; }
            set { _VATRegNo = value; }
        }

        string _Email;
        public string Email
        {
            get { return _Email; }
            set { _Email = value; }
        }

        /// <summary>
        /// TipoRFC is a plain string rather than a TiposRFCP value, and nothing in this class
        /// converts between the two, so any text, including null, is accepted.
        /// </summary>
        string _TipoRFC;
        public string TipoRFC
        {
            get { return _TipoRFC; }
            set { _TipoRFC = value; }
        }
        #endregion

        #region Nombre de campos
        /// <summary>
        /// Every constant equals its property name except Id, which maps to NUM_DOC, so code that
        /// builds field names from property names has to take Id from here instead.
        /// </summary>
        public class FielNames
        {
            public const string Id = "NUM_DOC";
            public const string Vendor = "Vendor";
            public const string Country = "Country";
            public const string Name = "Name";
            public const string Name2 = "Name2";
            public const string City = "City";
            public const string PostalCode = "PostalCode";
            public const string Street = "Street";
            public const string TaxNumber1 = "TaxNumber1";
            public const string TaxNumber2 = "TaxNumber2";
            public const string Telephone1 = "Telephone1";
            public const string VATRegNo = "VATRegNo";
            public const string Email = "Email";
            public const string TipoRFC = "TipoRFC";
        }
        #endregion
        /// <summary>
        /// By declaration order Foreign has the underlying value 0 and National has 1, which
        /// matters if the enum is ever stored or cast as a number.
        /// </summary>
        public enum TiposRFCP
        {
            Foreign, National
        }

    }
}
