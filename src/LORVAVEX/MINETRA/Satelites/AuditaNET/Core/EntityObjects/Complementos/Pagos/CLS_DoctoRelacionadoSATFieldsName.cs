/*
 * Maps the related-document fields of the base DoctoRelacionado FieldNames class to SAT names.
 * Each of the twelve overrides returns a constant from the nested Fields class. A base-class
 * reference to this type therefore yields the SAT names through virtual dispatch. The key is
 * overridden too, as ID returning "NUM_DOC".
 */
using LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Complementos.Pagos
{
    public class CLS_DoctoRelacionadoSATFieldsName : Guardata.Core.EntityObjects.CLS_DoctoRelacionado.FieldNames
    {
        /// <summary>
        /// ID is overridden, so through this type the key field reads as "NUM_DOC" and not as the
        /// base value.
        /// </summary>
        public override string ID => Fields.ID;

        public override string IdDocumento => Fields.IdDocumento;

        public override string Serie => Fields.Serie;

        public override string Folio => Fields.Folio;

        /// <summary>
        /// The monetary and installment fields follow the same rule. For example, MonedaDR returns
        /// "MonedaDRSAT".
        /// </summary>
        public override string MonedaDR => Fields.MonedaDR;

        public override string TipoCambioDR => Fields.TipoCambioDR;

        public override string MetodoDePagoDR => Fields.MetodoDePagoDR;

        public override string NumParcialidad => Fields.NumParcialidad;

        public override string ImpSaldoAnt => Fields.ImpSaldoAnt;

        public override string ImpPagado => Fields.ImpPagado;

        public override string ImpSaldoInsoluto => Fields.ImpSaldoInsoluto;

        public override string OperacionId => Fields.OperacionId;

        /// <summary>
        /// Every constant except ID is the property name plus "SAT". If you add a field, give it
        /// both a constant here and an override above, or the base value shows through.
        /// </summary>
        public class Fields
        {
            /// <summary>
            /// ID has no "SAT" suffix, which matches the key used in the other Pagos field-name
            /// classes.
            /// </summary>
            public const string ID = "NUM_DOC";
            public const string IdDocumento = "IdDocumentoSAT";
            public const string Serie = "SerieSAT";
            public const string Folio = "FolioSAT";
            public const string MonedaDR = "MonedaDRSAT";
            public const string TipoCambioDR = "TipoCambioDRSAT";
            public const string MetodoDePagoDR = "MetodoDePagoDRSAT";
            public const string NumParcialidad = "NumParcialidadSAT";
            public const string ImpSaldoAnt = "ImpSaldoAntSAT";
            public const string ImpPagado = "ImpPagadoSAT";
            public const string ImpSaldoInsoluto = "ImpSaldoInsolutoSAT";
            /// <summary>
            /// "OperacionIdSAT" is the same string used for OperacionId across the other SAT
            /// field-name classes.
            /// </summary>
            public const string OperacionId = "OperacionIdSAT";
        }
    }
}
