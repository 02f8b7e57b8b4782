/*
 * Carries one payment document of a manual reconciliation together with its invoice rows. Scalar
 * properties hold the document number, UUID, description, earlier message and error, and an action
 * text, while Detalles holds a list of CLS_ConciliacionManualFacturasREP_Info. Every property
 * reads and writes its backing field directly, with no checks or derived values.
 */
namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.ERP
{
    using System.Collections.Generic;

    public class CLS_ConciliacionManualREP_Info
    {
        private int IdField;
        private string NoDocumentoPagoField;
        private string UUIDField;
        private string DescripcionField;
        private string MensajeAnteriorField;
        private string ErrorAnteriorField;
        private string AccionField;
        /// <summary>
        /// Not initialized here, so Detalles is null until a caller assigns a list; code that adds
        /// invoice rows must create the list first.
        /// </summary>
        private List<CLS_ConciliacionManualFacturasREP_Info> DetallesField;

        public int Id
        {
            get
            {
                return this.IdField;
            }
            set
            {
                this.IdField = value;
            }
        }

        public string NoDocumentoPago
        {
            get
            {
                return this.NoDocumentoPagoField;
            }
            set
            {
                this.NoDocumentoPagoField = value;
            }
        }

        public string UUID
        {
            get
            {
                return this.UUIDField;
            }
            set
            {
                this.UUIDField = value;
            }
        }

        public string Descripcion
        {
            get
            {
                return this.DescripcionField;
            }
            set
            {
                this.DescripcionField = value;
            }
        }

        public string MensajeAnterior
        {
            get
            {
                return this.MensajeAnteriorField;
            }
            set
            {
                this.MensajeAnteriorField = value;
            }
        }

        public string ErrorAnterior
        {
            get
            {
                return this.ErrorAnteriorField;
            }
            set
            {
                this.ErrorAnteriorField = value;
            }
        }

        /// <summary>
        /// Accion is free text; nothing in this class limits it to a fixed set of values.
        /// </summary>
        public string Accion
        {
            get
            {
                return this.AccionField;
            }
            set
            {
                this.AccionField = value;
            }
        }

        public List<CLS_ConciliacionManualFacturasREP_Info> Detalles
        {
            get
            {
                return this.DetallesField;
            }
            set
            {
                this.DetallesField = value;
            }
        }

        /// <summary>
        /// Id maps to NUM_DOC, the same column name the invoice rows use for their own Id; every
        /// other constant equals its property name, and Detalles has no constant.
        /// </summary>
        public class FieldNames
        {
            public const string Id = "NUM_DOC";
            public const string NoDocumentoPago = "NoDocumentoPago";
            public const string UUID = "UUID";
            public const string Descripcion = "Descripcion";
            public const string MensajeAnterior = "MensajeAnterior";
            public const string ErrorAnterior = "ErrorAnterior";
            public const string Accion = "Accion";
        }
    }
}
