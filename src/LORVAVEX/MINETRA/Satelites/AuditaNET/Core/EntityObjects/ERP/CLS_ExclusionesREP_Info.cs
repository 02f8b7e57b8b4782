/*
 * Describes one exclusion rule as data: a condicional, a campo, an operador and a valor, plus a
 * SQL text, a seccion, a book name and a status flag. Properties read and write their fields with
 * no logic, so nothing here combines the parts or checks them against each other.
 */
namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.ERP
{
    public class CLS_ExclusionesREP_Info
    {
        private int IdField;

        private string condicionalField;

        private string campoField;

        private string operadorField;

        private string valorField;

        /// <summary>
        /// sql is stored and returned exactly as assigned; this class neither builds it from campo,
        /// operador and valor nor compares it with them.
        /// </summary>
        private string sqlField;

        private string seccionField;

        private string BookNameField;

        /// <summary>
        /// Estatus reads false until it is set.
        /// </summary>
        private bool EstatusField;

        public int Id
        {
            get
            {
                return IdField;
            }
            set
            {
                IdField = value;
            }
        }

        public string condicional
        {
            get
            {
                return condicionalField;
            }
            set
            {
                condicionalField = value;
            }
        }

        public string campo
        {
            get
            {
                return campoField;
            }
            set
            {
                campoField = value;
            }
        }

        public string operador
        {
            get
            {
                return operadorField;
            }
            set
            {
                operadorField = value;
            }
        }

        public string valor
        {
            get
            {
                return valorField;
            }
            set
            {
                valorField = value;
            }
        }

        public string sql
        {
            get
            {
                return sqlField;
            }
            set
            {
                sqlField = value;
            }
        }

        public string seccion
        {
            get
            {
                return seccionField;
            }
            set
            {
                seccionField = value;
            }
        }

        public string BookName
        {
            get
            {
                return BookNameField;
            }
            set
            {
                BookNameField = value;
            }
        }

        public bool Estatus
        {
            get
            {
                return EstatusField;
            }
            set
            {
                EstatusField = value;
            }
        }

        /// <summary>
        /// Column names are capitalized forms of the lower-case properties, such as campo to Campo
        /// and sql to SQL, while Id maps to NUM_DOC as in CLS_ConfigERPInfo.FieldNames.
        /// </summary>
        public class FieldNames
        {
            public const string Id = "NUM_DOC";

            public const string condicional = "Condicional";

            public const string campo = "Campo";

            public const string operador = "Operador";

            public const string valor = "Valor";

            public const string sql = "SQL";

            public const string seccion = "Seccion";

            public const string BookName = "BookName";

            public const string Estatus = "Estatus";
        }
    }
}
