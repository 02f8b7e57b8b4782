/*
 * A mutable data holder for one document record, with company, customer and vendor identity, a
 * Cfdi block and a Payment block of amounts, currencies, exchange rates and SAP registration data.
 * Each value sits in a private field behind a get/set property that only reads or writes that
 * field. The nested FielNames class holds string keys paired with the properties by name. Nothing
 * in this class reads or writes those keys, so code that maps stored data onto the properties must
 * use them itself.
 */
using System;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Paper
{
    public class CLS_PaperB2B_Info
    {
        /// <summary>
        /// These constants are plain string keys. Most values repeat the property name, but not all
        /// of them. Nothing checks that a key matches its property, so renaming a property or a
        /// value here means changing both sides by hand.
        /// </summary>
        public class FielNames
		{					        
            /// <summary>
            /// The key for Id is "NUM_DOC", not "Id", so any lookup built from the property name
            /// would not find this value.
            /// </summary>
            public const string Id = "NUM_DOC";
            public const string DocumentCode = "DocumentCode";
            public const string ReceptionDate = "ReceptionDate";
            public const string BatchNumber = "BatchNumber";
            public const string CompanyCode = "CompanyCode";
            public const string CompanyName = "CompanyName";
            public const string CompanyRFC = "CompanyRFC";
            public const string CustomerNumber = "CustomerNumber";
            public const string CustomerName = "CustomerName";
            public const string CustomerRFC = "CustomerRFC";
            public const string VendorNumber = "VendorNumber";
            public const string VendorName = "VendorName";
            public const string VendorRFC = "VendorRFC";
            public const string CfdiDocumentType = "CfdiDocumentType";
            public const string CfdiUUID = "CfdiUUID";
            public const string CfdiMontoTotal = "CfdiMontoTotal";
            public const string CfdiMoneda = "CfdiMoneda";
            public const string CfdiTipodeCambio = "CfdiTipodecambio";
            public const string CfdiTaxCode = "fdiTaxCode";
            public const string CfdiPaymentTerms = "CfdiPaymentTerms";
            public const string CfdiNumRegistroSAP = "CfdiNumRegistroSAP";
            public const string CfdiFechaRegistroSAP = "CfdiFechaRegistroSAP";
            public const string PaymentBanckName = "PaymentBanckName";
            public const string PaymentUUID = "PaymentUUID";
            public const string PaymentMontoTotal = "PaymentMontoTotal";
            public const string PaymentMoneda = "PaymentMoneda";
            public const string PaymentTipodeCambio = "PaymentTipodeCambio";
            public const string PaymentNumRegistroSAP = "PaymentNumRegistroSAP";
            public const string PaymentFechaRegistroSAP = "PaymentFechaRegistroSAP";
            public const string Factura = "Factura";
        }

        #region Attributes

        /// <summary>
        /// None of the fields has an initializer and the class has no constructor. Until a value is
        /// set, ints and decimals read 0, strings read null and DateTime fields read
        /// DateTime.MinValue. An unset value therefore looks the same as a real zero or MinValue.
        /// </summary>
        int _Id;
        string _DocumentCode;
        /// <summary>
        /// This is a non-nullable DateTime, so a missing reception date can only show up as
        /// DateTime.MinValue.
        /// </summary>
        System.DateTime _ReceptionDate;
        int _BatchNumber;
        string _CompanyCode;
        string _CompanyName;
        string _CompanyRFC;
        string _CustomerNumber;
        string _CustomerName;
        string _CustomerRFC;
        string _VendorNumber;
        string _VendorName;
        string _VendorRFC;
        string _CfdiDocumentType;
        string _CfdiUUID;
        /// <summary>
        /// Amounts and exchange rates are kept as decimal, so totals keep exact base-10 digits
        /// instead of picking up binary floating-point rounding.
        /// </summary>
        decimal _CfdiMontoTotal;
        string _CfdiMoneda;
        /// <summary>
        /// If this is never assigned it stays 0, so converting an amount with it gives 0 rather
        /// than failing.
        /// </summary>
        decimal _CfdiTipodeCambio;
        /// <summary>
        /// This is the only code field held as int, while the company, customer and vendor codes
        /// and numbers are strings.
        /// </summary>
        int _CfdiTaxCode;
        string _CfdiPaymentTerms;
        string _CfdiNumRegistroSAP;
        System.DateTime _CfdiFechaRegistroSAP;
        /// <summary>
        /// The Payment fields mirror the Cfdi ones: UUID, total, currency, exchange rate, and SAP
        /// number and date. The two groups are set separately and nothing keeps them consistent.
        /// </summary>
        string _PaymentBanckName;
        string _PaymentUUID;
        decimal _PaymentMontoTotal;
        string _PaymentMoneda;
        decimal _PaymentTipodeCambio;
        string _PaymentNumRegistroSAP;
        System.DateTime _PaymentFechaRegistroSAP;
        string _Factura;

        #endregion

        #region Propierties

        /// <summary>
        /// Every property is a direct pass-through to its field, with no validation, trimming, null
        /// check or change notification. Whatever is assigned, including null or out-of-range
        /// values, comes back unchanged.
        /// </summary>
        public int Id
        {
            get { return _Id; }
            set { _Id = value; }
        }
        public string DocumentCode
        {
            get { return _DocumentCode; }
            set { _DocumentCode = value; }
        }
        public System.DateTime ReceptionDate
        {
            get { return _ReceptionDate; }
            set { _ReceptionDate = value; }
        }
        public int BatchNumber
        {
            get { return _BatchNumber; }
            set { _BatchNumber = value; }
        }
        public string CompanyCode
        {
            get { return _CompanyCode; }
            set { _CompanyCode = value; }
        }
        public string CompanyName
        {
            get { return _CompanyName; }
            set { _CompanyName = value; }
        }
        public string CompanyRFC
        {
            get { return _CompanyRFC; }
            set { _CompanyRFC = value; }
        }
        public string CustomerNumber
        {
            get { return _CustomerNumber; }
            set { _CustomerNumber = value; }
        }
        public string CustomerName
        {
            get { return _CustomerName; }
            set { _CustomerName = value; }
        }
        public string CustomerRFC
        {
            get { return _CustomerRFC; }
            set { _CustomerRFC = value; }
        }
        public string VendorNumber
        {
            get { return _VendorNumber; }
            set { _VendorNumber = value; }
        }
        public string VendorName
        {
            get { return _VendorName; }
            set { _VendorName = value; }
        }
        public string VendorRFC
        {
            get { return _VendorRFC; }
            set { _VendorRFC = value; }
        }
        public string CfdiDocumentType
        {
            get { return _CfdiDocumentType; }
            set { _CfdiDocumentType = value; }
        }
        /// <summary>
        /// The UUID is an unchecked string, so its format and casing are exactly what the caller
        /// stored.
        /// </summary>
        public string CfdiUUID
        {
            get { return _CfdiUUID; }
            set { _CfdiUUID = value; }
        }
        public decimal CfdiMontoTotal
        {
            get { return _CfdiMontoTotal; }
            set { _CfdiMontoTotal = value; }
        }
        public string CfdiMoneda
        {
            get { return _CfdiMoneda; }
            set { _CfdiMoneda = value; }
        }
        public decimal CfdiTipodeCambio
        {
            get { return _CfdiTipodeCambio; }
            set { _CfdiTipodeCambio = value; }
        }
        public int CfdiTaxCode
        {
            get { return _CfdiTaxCode; }
            set { _CfdiTaxCode = value; }
        }
        public string CfdiPaymentTerms
        {
            get { return _CfdiPaymentTerms; }
            set { _CfdiPaymentTerms = value; }
        }
        public string CfdiNumRegistroSAP
        {
            get { return _CfdiNumRegistroSAP; }
            set { _CfdiNumRegistroSAP = value; }
        }
        /// <summary>
        /// A SAP registration date that was never set reads DateTime.MinValue rather than null, so
        /// callers must treat that value as "not registered".
        /// </summary>
        public System.DateTime CfdiFechaRegistroSAP
        {
            get { return _CfdiFechaRegistroSAP; }
            set { _CfdiFechaRegistroSAP = value; }
        }
        public string PaymentBanckName
        {
            get { return _PaymentBanckName; }
            set { _PaymentBanckName = value; }
        }
        public string PaymentUUID
        {
            get { return _PaymentUUID; }
            set { _PaymentUUID = value; }
        }
        public decimal PaymentMontoTotal
        {
            get { return _PaymentMontoTotal; }
            set { _PaymentMontoTotal = value; }
        }
        public string PaymentMoneda
        {
            get { return _PaymentMoneda; }
            set { _PaymentMoneda = value; }
        }
        public decimal PaymentTipodeCambio
        {
            get { return _PaymentTipodeCambio; }
            set { _PaymentTipodeCambio = value; }
        }
        public string PaymentNumRegistroSAP
        {
            get { return _PaymentNumRegistroSAP; }
            set { _PaymentNumRegistroSAP = value; }
        }
        public System.DateTime PaymentFechaRegistroSAP
        {
            get { return _PaymentFechaRegistroSAP; }
            set { _PaymentFechaRegistroSAP = value; }
        }
        /// <summary>
        /// Factura is a free-form string with no link to the Cfdi fields above. Setting it does not
        /// fill in or check any of them.
        /// </summary>
        public string Factura
        {
            get { return _Factura; }
            set { _Factura = value; }
        }

        #endregion

    }
}
