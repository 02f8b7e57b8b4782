/*
 * Holds one paper record as a plain data carrier: 32 private fields, each exposed through a
 * get/set property that stores and returns the value unchanged, with no validation, conversion or
 * events. The nested FielNames class pairs every property with a string constant of the same
 * identifier, so code that maps the record to named columns can use the constant instead of a
 * literal. The values form a header block (document, reception, batch, company, customer, vendor),
 * then a Cfdi block and a Payment block, then three trailing strings. The Cfdi and Payment blocks
 * each carry a UUID, total, currency, exchange rate, NumRegistroSAP and FechaRegistroSAP. Nothing
 * here reads or writes a database, and callers may set and read the properties in any order.
 */
using System;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects;
using System.Data.OleDb;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Paper
{
    public class CLS_Paper_Info
    {
        #region Miembros

        /// <summary>
        /// Backing fields start at their language defaults: ints and decimals at 0, DateTimes at
        /// DateTime.MinValue and strings at null, so a new instance reads as zero amounts and
        /// MinValue dates until it is filled.
        /// </summary>
        private int _Id;
        private string _DocumentCode;
        /// <summary>
        /// A DateTime field cannot be null, so an unset reception date reads as DateTime.MinValue
        /// rather than as missing; code that needs to detect a missing date has to compare against
        /// that value.
        /// </summary>
        private DateTime _ReceptionDate;
        private int _BatchNumber;
        private string _CompanyCode;
        private string _CompanyName;
        private string _CompanyRFC;
        private string _CustomerNumber;
        private string _CustomerName;
        private string _CustomerRFC;
        private string _VendorNumber;
        private string _VendorName;
        private string _VendorRFC;
        private string _CfdiDocumentType;
        private string _CfdiUUID;
        /// <summary>
        /// Amounts use decimal, which keeps base-10 values exact: 0.1 plus 0.2 is exactly 0.3 here,
        /// where double would not give exactly 0.3.
        /// </summary>
        private decimal _CfdiMontoTotal;
        private string _CfdiMoneda;
        /// <summary>
        /// The exchange rate is stored apart from the total and the class never multiplies them, so
        /// any conversion of CfdiMontoTotal into another currency happens in calling code.
        /// </summary>
        private decimal _CfdiTipodeCambio;
        /// <summary>
        /// Unlike the other codes in this class, the tax code is an int, so a value with letters or
        /// leading zeros cannot be held here, and an unset tax code reads as 0.
        /// </summary>
        private int _CfdiTaxCode;
        private string _CfdiPaymentTerms;
        private string _CfdiNumRegistroSAP;
        private DateTime _CfdiFechaRegistroSAP;
        /// <summary>
        /// The Payment block is independent of the Cfdi block; nothing keeps their currencies,
        /// rates or totals consistent with each other.
        /// </summary>
        private string _PaymentBanckName;
        private string _PaymentUUID;
        private decimal _PaymentMontoTotal;
        private string _PaymentMoneda;
        private decimal _PaymentTipodeCambio;
        private string _PaymentNumRegistroSAP;
        private DateTime _PaymentFechaRegistroSAP;
        private string _ProfitCenter;
        private string _InvoiceDocNum;
        private string _MotivoCambio;

        #endregion
        #region Clases Embebidas

        /// <summary>
        /// Name constants, one per property with the identical identifier, so FielNames.CfdiUUID
        /// sits beside the CfdiUUID property. Because they are const, their values are copied into
        /// calling assemblies at compile time, so changing a value here requires rebuilding those
        /// callers.
        /// </summary>
        public class FielNames
        {
            /// <summary>
            /// Id is the entry whose text differs most from its identifier: any lookup keyed by
            /// FielNames.Id uses the text NUM_DOC, not Id.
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
            public const string ProfitCenter = "ProfitCenter";
            public const string InvoiceDocNum = "InvoiceDocNum";
            public const string MotivoCambio = "MotivoCambio";


		}

        public enum ColoresEstatus
        {
            Todos = 0,
            Verde = 1,
            Rojo = 2,
        }

        #endregion
        #region Propiedades

        /// <summary>
        /// Like every property below, Id is a pass-through: the getter returns the field and the
        /// setter stores whatever it is given, so negative ids, empty strings and null are all kept
        /// as is.
        /// </summary>
        public int Id
        {
            get
            {
                return _Id;
            }
            set
            {
                _Id = value;
            }
        }
        public string DocumentCode
        {
            get
            {
                return _DocumentCode;
            }
            set
            {
                _DocumentCode = value;
            }
        }
        public DateTime ReceptionDate
        {
            get
            {
                return _ReceptionDate;
            }
            set
            {
                _ReceptionDate = value;
            }
        }
        /// <summary>
        /// BatchNumber is an int, so an unset batch reads as 0 and cannot be told apart from an
        /// explicit batch 0.
        /// </summary>
        public int BatchNumber
        {
            get
            {
                return _BatchNumber;
            }
            set
            {
                _BatchNumber = value;
            }
        }
        public string CompanyCode
        {
            get
            {
                return _CompanyCode;
            }
            set
            {
                _CompanyCode = value;
            }
        }
        public string CompanyName
        {
            get
            {
                return _CompanyName;
            }
            set
            {
                _CompanyName = value;
            }
        }
        public string CompanyRFC
        {
            get
            {
                return _CompanyRFC;
            }
            set
            {
                _CompanyRFC = value;
            }
        }
        public string CustomerNumber
        {
            get
            {
                return _CustomerNumber;
            }
            set
            {
                _CustomerNumber = value;
            }
        }
        public string CustomerName
        {
            get
            {
                return _CustomerName;
            }
            set
            {
                _CustomerName = value;
            }
        }
        public string CustomerRFC
        {
            get
            {
                return _CustomerRFC;
            }
            set
            {
                _CustomerRFC = value;
            }
        }
        public string VendorNumber
        {
            get
            {
                return _VendorNumber;
            }
            set
            {
                _VendorNumber = value;
            }
        }
        public string VendorName
        {
            get
            {
                return _VendorName;
            }
            set
            {
                _VendorName = value;
            }
        }
        public string VendorRFC
        {
            get
            {
                return _VendorRFC;
            }
            set
            {
                _VendorRFC = value;
            }
        }
        public string CfdiDocumentType
        {
            get
            {
                return _CfdiDocumentType;
            }
            set
            {
                _CfdiDocumentType = value;
            }
        }
        public string CfdiUUID
        {
            get
            {
                return _CfdiUUID;
            }
            set
            {
                _CfdiUUID = value;
            }
        }
        /// <summary>
        /// Stored as given, with no sign or scale check, so a negative total or one with extra
        /// decimal places is kept unchanged.
        /// </summary>
        public decimal CfdiMontoTotal
        {
            get
            {
                return _CfdiMontoTotal;
            }
            set
            {
                _CfdiMontoTotal = value;
            }
        }
        public string CfdiMoneda
        {
            get
            {
                return _CfdiMoneda;
            }
            set
            {
                _CfdiMoneda = value;
            }
        }
        public decimal CfdiTipodeCambio
        {
            get
            {
                return _CfdiTipodeCambio;
            }
            set
            {
                _CfdiTipodeCambio = value;
            }
        }
        public int CfdiTaxCode
        {
            get
            {
                return _CfdiTaxCode;
            }
            set
            {
                _CfdiTaxCode = value;
            }
        }
        public string CfdiPaymentTerms
        {
            get
            {
                return _CfdiPaymentTerms;
            }
            set
            {
                _CfdiPaymentTerms = value;
            }
        }
        public string CfdiNumRegistroSAP
        {
            get
            {
                return _CfdiNumRegistroSAP;
            }
            set
            {
                _CfdiNumRegistroSAP = value;
            }
        }
        /// <summary>
        /// As with ReceptionDate, an unassigned Cfdi registration date reads as DateTime.MinValue
        /// rather than null.
        /// </summary>
        public DateTime CfdiFechaRegistroSAP
        {
            get
            {
                return _CfdiFechaRegistroSAP;
            }
            set
            {
                _CfdiFechaRegistroSAP = value;
            }
        }
        public string PaymentBanckName
        {
            get
            {
                return _PaymentBanckName;
            }
            set
            {
                _PaymentBanckName = value;
            }
        }
        public string PaymentUUID
        {
            get
            {
                return _PaymentUUID;
            }
            set
            {
                _PaymentUUID = value;
            }
        }
        /// <summary>
        /// PaymentMontoTotal and CfdiMontoTotal are separate values; setting one never changes the
        /// other, so comparing invoice and payment totals is left to callers.
        /// </summary>
        public decimal PaymentMontoTotal
        {
            get
            {
                return _PaymentMontoTotal;
            }
            set
            {
                _PaymentMontoTotal = value;
            }
        }
        public string PaymentMoneda
        {
            get
            {
                return _PaymentMoneda;
            }
            set
            {
                _PaymentMoneda = value;
            }
        }
        public decimal PaymentTipodeCambio
        {
            get
            {
                return _PaymentTipodeCambio;
            }
            set
            {
                _PaymentTipodeCambio = value;
            }
        }
        public string PaymentNumRegistroSAP
        {
            get
            {
                return _PaymentNumRegistroSAP;
            }
            set
            {
                _PaymentNumRegistroSAP = value;
            }
        }
        public DateTime PaymentFechaRegistroSAP
        {
            get
            {
                return _PaymentFechaRegistroSAP;
            }
            set
            {
                _PaymentFechaRegistroSAP = value;
            }
        }
        public string ProfitCenter
        {
            get
            {
                return _ProfitCenter;
            }
            set
            {
                _ProfitCenter = value;
            }
        }
        public string InvoiceDocNum
        {
            get
            {
                return _InvoiceDocNum;
            }
            set
            {
                _InvoiceDocNum = value;
            }
        }
            
        /// <summary>
        /// MotivoCambio accepts any string, including null or empty, and no length or content rule
        /// is applied here.
        /// </summary>
        public string MotivoCambio
        {
            get
            {
                return _MotivoCambio;
            }
            set
            {
                _MotivoCambio = value;
            }
        }
        #endregion

    }
}
