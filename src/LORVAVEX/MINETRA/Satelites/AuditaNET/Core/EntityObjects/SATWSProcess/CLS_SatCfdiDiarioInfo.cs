using System;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.SATWSProcess
{
    /// <summary>
    /// One day's invoice count for one Tipo within a request. IdSolicitud ties the record to that
    /// request.
    /// </summary>
    public class CLS_SatCfdiDiarioInfo
    {
        public class FieldNames
        {
            /// <summary>
            /// The Id property maps to column "NUM_DOC", not "Id". CLS_SolicitudInfo uses the same
            /// column name for its Id.
            /// </summary>
            public const string Id = "NUM_DOC";
            public const string Fecha = "Fecha";
            public const string TipoComprobante = "TipoComprobante";
            public const string Cantidad = "Cantidad";
            public const string MasQuinientos = "MasQuinientos";
            public const string Estatus = "Estatus";
            public const string IdSolicitud = "IdSolicitud";
        }

         #region Enumeraciones
        /// <summary>
        /// Values are fixed explicitly, so renumbering would change the meaning of any integer
        /// already saved. An unset field reads as Emitidos (0).
        /// </summary>
        public enum Tipo
        {
            Emitidos= 0
           ,Recibidos = 1 
        }
        public enum TEstatus
        {
            NoExistente = (int)0,
            Existente = (int)1
        }

        #endregion

        #region Atributos

        private int id ;
        private DateTime fecha ;
        private Tipo tipoComprobante ;
        private int cantidad ;
        private bool masQuinientos ;
        private TEstatus estatus ;
        private int idSolicitud ;
        /// <summary>
        /// FieldNames lists no column for actualizado.
        /// </summary>
        private bool actualizado ;

        #endregion

        #region Propiedades

        /// <summary>
        /// Indica si el cfdi diario se ha transferido a EL SAT
        /// </summary>
        public bool Actualizado
        {
            get { return actualizado; }
            set { actualizado = value; }
        }

        /// <summary>
        /// Secuencial del CFDI diario
        /// </summary>
        public int Id
        {
            get { return id; }
            set { id = value; }
        }
        /// <summary>
        /// Fecha del CFDI Diario
        /// </summary>
        public DateTime Fecha
        {
            get { return fecha; }
            set { fecha = value; }
        }
        /// <summary>
        /// Tipo de Comprobante CFDI Diario
        /// </summary>
        public Tipo TipoComprobante
        {
            get { return tipoComprobante; }
            set { tipoComprobante = value; }
        }
        /// <summary>
        ///  CFDI. Con cantidad de CFDI del día
        /// </summary>
        public int Cantidad
        {
            get { return cantidad; }
            set { cantidad = value; }
        }
        /// <summary>
        /// CFDI Diario cantidad > 500 
        /// </summary>
        public bool MasQuinientos
        {
            // Nothing here derives this from Cantidad, so callers keep the two in step. For
            // example, Cantidad 501 goes with true and 500 with false.
            get { return masQuinientos; }
            set { masQuinientos = value; }
        }
        /// <summary>
        /// Estatus del CFDI Diario
        /// </summary>
        public TEstatus Estatus
        {
            get { return estatus; }
            set { estatus = value; }
        }
        /// <summary>
        /// Secuencial de la solicitud
        /// </summary>
        public int IdSolicitud
        {
            // This is an int, so it pairs with CLS_SolicitudInfo.Id rather than with that class's
            // string IdSolicitud.
            get { return idSolicitud; }
            set { idSolicitud = value; }
        }
     
        #endregion
    }
}
