/*
 * Maps the payment fields of the base Pago FieldNames class to SAT names. Each of the twenty-one
 * overrides returns a constant from the nested Fields class. Code that holds a base-class
 * reference to this type therefore reads the SAT set through virtual dispatch. The overrides cover
 * the payment amounts and currency, the ordering and beneficiary account data, the payment-chain
 * fields, and the links to a comprobante.
 */
using LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Complementos.Pagos
{
    public class CLS_PagoSATFieldsName : Guardata.Core.EntityObjects.CLS_Pago.FieldNames
    {
        /// <summary>
        /// ID returns "NUM_DOC", the key name shared with the other Pagos classes. Every other
        /// override returns its property name with "SAT" appended.
        /// </summary>
        public override string ID => Fields.ID;

        public override string FechaPago => Fields.FechaPago;

        public override string FormaDePagoP => Fields.FormaDePagoP;

        public override string MonedaP => Fields.MonedaP;

        public override string TipoCambioP => Fields.TipoCambioP;

        public override string Monto => Fields.Monto;

        public override string NumOperacion => Fields.NumOperacion;

        public override string RfcEmisorCtaOrd => Fields.RfcEmisorCtaOrd;

        public override string NomBancoOrdExt => Fields.NomBancoOrdExt;

        public override string CtaOrdenante => Fields.CtaOrdenante;

        public override string RfcEmisorCtaBen => Fields.RfcEmisorCtaBen;

        public override string CtaBeneficiario => Fields.CtaBeneficiario;

        public override string TipoCadPago => Fields.TipoCadPago;

        public override string CertPago => Fields.CertPago;

        public override string CadPago => Fields.CadPago;

        public override string SelloPago => Fields.SelloPago;

        public override string OperacionId => Fields.OperacionId;

        /// <summary>
        /// RFC maps to "RFCSAT", which keeps the upper-case property name.
        /// </summary>
        public override string RFC => Fields.RFC;

        /// <summary>
        /// IsGenerated and the two Comprobante links are SAT-suffixed like the others. For example,
        /// ComprobanteBookId becomes "ComprobanteBookIdSAT".
        /// </summary>
        public override string IsGenerated => Fields.IsGenerated;

        public override string ComprobanteId => Fields.ComprobanteId;

        public override string ComprobanteBookId => Fields.ComprobanteBookId;

        /// <summary>
        /// Each constant must have a matching override above. A base property without an override
        /// keeps its inherited name.
        /// </summary>
        public class Fields
        {
            /// <summary>
            /// Because these are const strings, C# compiles the values into any assembly that uses
            /// them, so changing one requires a rebuild of those callers.
            /// </summary>
            public const string ID = "NUM_DOC";
            public const string FechaPago = "FechaPagoSAT";
            public const string FormaDePagoP = "FormaDePagoPSAT";
            public const string MonedaP = "MonedaPSAT";
            public const string TipoCambioP = "TipoCambioPSAT";
            public const string Monto = "MontoSAT";
            public const string NumOperacion = "NumOperacionSAT";
            public const string RfcEmisorCtaOrd = "RfcEmisorCtaOrdSAT";
            public const string NomBancoOrdExt = "NomBancoOrdExtSAT";
            public const string CtaOrdenante = "CtaOrdenanteSAT";
            public const string RfcEmisorCtaBen = "RfcEmisorCtaBenSAT";
            public const string CtaBeneficiario = "CtaBeneficiarioSAT";
            public const string TipoCadPago = "TipoCadPagoSAT";
            public const string CertPago = "CertPagoSAT";
            public const string CadPago = "CadPagoSAT";
            public const string SelloPago = "SelloPagoSAT";
            public const string OperacionId = "OperacionIdSAT";
            public const string RFC = "RFCSAT";
            public const string IsGenerated = "IsGeneratedSAT";
            public const string ComprobanteId = "ComprobanteIdSAT";
            public const string ComprobanteBookId = "ComprobanteBookIdSAT";
        }
    }
}
