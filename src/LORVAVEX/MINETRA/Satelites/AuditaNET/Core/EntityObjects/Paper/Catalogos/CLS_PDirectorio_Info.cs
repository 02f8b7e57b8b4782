/*
 * Directory entry for escalation contacts: an escalation level, two profit center codes, a plant,
 * a contact name, phone and email, each a string behind a pass-through property, plus an int Id.
 * The nested FielNames constants give each property's name text, with Id mapped to NUM_DOC.
 */
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects;
using System.Data.OleDb;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Paper.Catalogos
{
    public class CLS_PDirectorio_Info
    {
        #region Miembros

        private int _Id;
        /// <summary>
        /// NivelDeEscalacion is a string, so levels compare as text: "10" sorts before "2" unless a
        /// caller converts them to numbers.
        /// </summary>
        private string _NivelDeEscalacion;
        /// <summary>
        /// The two profit center fields are independent; setting one neither fills nor checks the
        /// other, so a row may hold either, both or neither.
        /// </summary>
        private string _ProfitCenterMX20;
        private string _ProfitCenterMX16;
        private string _Planta;
        private string _Contacto;
        private string _Telefono;
        private string _Correo;

        #endregion
        #region Clases Embebidas

        public class FielNames
        {
            public const string Id = "NUM_DOC";
            public const string NivelDeEscalacion = "NivelDeEscalacion";
            public const string ProfitCenterMX20 = "ProfitCenterMX20";
            public const string ProfitCenterMX16 = "ProfitCenterMX16";
            public const string Planta = "Planta";
            public const string Contacto = "Contacto";
            public const string Telefono = "Telefono";
            public const string Correo = "Correo";

		}

        #endregion
        #region Propiedades

        public int Id
        {
            get { return _Id; }
            set { _Id = value; }
        }
        public string NivelDeEscalacion
        {
            get { return _NivelDeEscalacion; }
            set { _NivelDeEscalacion = value; }
        }
        public string ProfitCenterMX20
        {
            get { return _ProfitCenterMX20; }
            set { _ProfitCenterMX20 = value; }
        }
        public string ProfitCenterMX16
        {
            get { return _ProfitCenterMX16; }
            set { _ProfitCenterMX16 = value; }
        }
        public string Planta
        {
            get { return _Planta; }
            set { _Planta = value; }
        }
        public string Contacto
        {
            get { return _Contacto; }
            set { _Contacto = value; }
        }
        /// <summary>
        /// Phone and email are plain strings with no format check here; a phone number keeps any
        /// leading zeros or separators as entered.
        /// </summary>
        public string Telefono
        {
            get { return _Telefono; }
            set { _Telefono = value; }
        }
        public string Correo
        {
            get { return _Correo; }
            set { _Correo = value; }
        }
        #endregion

    }
}
