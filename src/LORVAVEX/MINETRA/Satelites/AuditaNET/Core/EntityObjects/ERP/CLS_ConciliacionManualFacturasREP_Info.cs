/*
 * Carries one invoice row of a manual reconciliation as four plain get/set properties with no
 * logic; CLS_ConciliacionManualREP_Info keeps a list of these in its Detalles property.
 */
namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.ERP
{
    public class CLS_ConciliacionManualFacturasREP_Info
    {
        private int IdField;
        private string MensajesField;
        private string ErroresField;
        private string FacturaUUIDField;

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

        public string Mensajes
        {
            get
            {
                return this.MensajesField;
            }
            set
            {
                this.MensajesField = value;
            }
        }

        public string Errores
        {
            get
            {
                return this.ErroresField;
            }
            set
            {
                this.ErroresField = value;
            }
        }

        public string FacturaUUID
        {
            get
            {
                return this.FacturaUUIDField;
            }
            set
            {
                this.FacturaUUIDField = value;
            }
        }

        /// <summary>
        /// Column names for the properties: Id maps to NUM_DOC, and Mensajes and Errores map to the
        /// singular Mensaje and Error, so mapping code must take names from these constants and not
        /// from the property names.
        /// </summary>
        public class FieldNames
        {
            public const string Id = "NUM_DOC";
            public const string Mensaje = "Mensaje";
            public const string Error = "Error";
            public const string FacturaUUID = "FacturaUUID";
        }
    }
}
