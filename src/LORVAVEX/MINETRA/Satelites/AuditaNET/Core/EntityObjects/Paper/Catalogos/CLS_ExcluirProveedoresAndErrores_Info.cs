/*
 * Catalog entry for exclusions by supplier or by error code: supplier number, RFCProveedor and
 * name, an error code and description, and the type and reason of the exclusion. All eight
 * properties store and return values unchanged, and FieldNames gives each property's name text,
 * with Id as NUM_DOC. Supplier fields and error fields share one record, and the class neither
 * clears nor checks the fields that do not apply to the chosen type.
 */
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects;
using System.Data.OleDb;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Paper.Catalogos
{
    public class CLS_ExcluirProveedoresAndErrores_Info
    {
        #region Miembros

        private int _Id;
        private string _NumProveedor;
        private string _RFCProveedor;
        private string _Proveedor;
        private string _CodigoError;
        private string _DescripcionError;
        private string _TipoExclusion;
        private string _MotivoExclusion;

        #endregion
        #region Clases Embebidas

        public class FieldNames
        {
            public const string Id = "NUM_DOC";
            public const string NumProveedor = "NumProveedor";
            public const string RFCProveedor = "RFCProveedor";
            public const string Proveedor = "Proveedor";
            public const string CodigoError = "CodigoError";
            public const string DescripcionError = "DescripcionError";
            public const string TipoExclusion = "TipoExclusion";
            public const string MotivoExclusion = "MotivoExclusion";

		}

        #endregion
        #region Propiedades

        public int Id
        {
            get { return _Id; }
            set { _Id = value; }
        }
        public string NumProveedor
        {
            get { return _NumProveedor; }
            set { _NumProveedor = value; }
        }
        public string RFCProveedor
        {
            get { return _RFCProveedor; }
            set { _RFCProveedor = value; }
        }
        public string Proveedor
        {
            get { return _Proveedor; }
            set { _Proveedor = value; }
        }
        public string CodigoError
        {
            get { return _CodigoError; }
            set { _CodigoError = value; }
        }
        public string DescripcionError
        {
            get { return _DescripcionError; }
            set { _DescripcionError = value; }
        }
        /// <summary>
        /// TipoExclusion is a string, not the TipoExclusionPaper enum, so any text is accepted; a
        /// caller converting from the enum must choose its name or its number.
        /// </summary>
        public string TipoExclusion
        {
            get { return _TipoExclusion; }
            set { _TipoExclusion = value; }
        }
        public string MotivoExclusion
        {
            get { return _MotivoExclusion; }
            set { _MotivoExclusion = value; }
        }
        #endregion
        /// <summary>
        /// Members take implicit values 0 and 1 in declaration order, so ExcluirProveedor is also
        /// the default; reordering them changes their numbers.
        /// </summary>
        public enum TipoExclusionPaper { ExcluirProveedor, ExcluirError }

    }
}
