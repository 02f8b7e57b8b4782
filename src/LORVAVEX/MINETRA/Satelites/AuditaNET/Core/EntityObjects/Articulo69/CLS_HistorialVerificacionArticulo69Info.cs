/*
 * Stores the figures of one verification run. These are a date, a total and found count, and
 * separate supplier and client counts of RFCs and receipts with their amounts. It also keeps
 * overall receipt and invoice totals, an article label, a message and an action. Every value is a
 * private field exposed through a plain get/set property with no checks. The nested FielNames
 * class supplies one string key per property, most matching the property name.
 */
using System;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Articulo69
{
    public class CLS_HistorialVerificacionArticulo69Info
    {
        public class FielNames
        {
            /// <summary>
            /// Only Id breaks the name-equals-key pattern; its key is "NUM_DOC".
            /// </summary>
            public const string Id = "NUM_DOC";
            public const string FechaVerificacion = "FechaVerificacion";
            /// <summary>
            /// This key string equals the property name TotalVericacion character for character, so
            /// a rename of one has to be repeated in the other.
            /// </summary>
            public const string TotalVericacion = "TotalVericacion";
            public const string CantidadEncontrados = "CantidadEncontrados";
            public const string CantidadRFCProveedores = "CantidadRFCProveedores";
            public const string TotalComprobantesProveedores = "TotalComprobantesProveedores";
            public const string MontoTotalProveedores = "MontoTotalProveedores";
            public const string CantidadRFCClientes = "CantidadRFCClientes";
            public const string TotalComprobantesClientes = "TotalComprobantesClientes";
            public const string MontoTotalClientes = "MontoTotalClientes";
            public const string TotalComprobantes = "TotalComprobantes";
            public const string MontoTotalFacturas = "MontoTotalFacturas";
            public const string Articulo = "Articulo";
            public const string Message = "Message";
            public const string Accion = "Accion";
        }

        /// <summary>
        /// Count fields are int and default to 0. Amount fields are double and default to 0.0.
        /// String fields default to null until set.
        /// </summary>
        private int _id;
        private DateTime _fechaVerificacion;
        private int _totalVerificacion;
        private int _cantidadEncontrados;
        private int _cantidadRFCProveedores;
        private int _totalComprobantesProveedores;
        private double _montoTotalProveedores;
        private int _cantidadRFCClientes;
        private int _totalComprobantesClientes;
        private double _montoTotalClientes;
        /// <summary>
        /// Nothing in this class computes TotalComprobantes or MontoTotalFacturas from the supplier
        /// and client figures. Each total is set on its own, so the totals agree with the parts
        /// only if the caller sets them together.
        /// </summary>
        private int _totalComprobantes;
        private double _montoTotalFacturas;
        private string _articulo;
        private string _message;
        private string _accion;

        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public DateTime FechaVerificacion
        {
            get { return _fechaVerificacion; }
            set { _fechaVerificacion = value; }
        }
        /// <summary>
        /// The property TotalVericacion reads and writes the field _totalVerificacion; the property
        /// name and the field name are spelled differently.
        /// </summary>
        public int TotalVericacion
        {
            get { return _totalVerificacion; }
            set { _totalVerificacion = value; }
        }
        public int CantidadEncontrados
        {
            get { return _cantidadEncontrados; }
            set { _cantidadEncontrados = value; }
        }
        public int CantidadRFCProveedores
        {
            get { return _cantidadRFCProveedores; }
            set { _cantidadRFCProveedores = value; }
        }
        public int TotalComprobantesProveedores
        {
            get { return _totalComprobantesProveedores; }
            set { _totalComprobantesProveedores = value; }
        }
        public double MontoTotalProveedores
        {
            get { return _montoTotalProveedores; }
            set { _montoTotalProveedores = value; }
        }
        public int CantidadRFCClientes
        {
            get { return _cantidadRFCClientes; }
            set { _cantidadRFCClientes = value; }
        }
        public int TotalComprobantesClientes
        {
            get { return _totalComprobantesClientes; }
            set { _totalComprobantesClientes = value; }
        }
        public double MontoTotalClientes
        {
            get { return _montoTotalClientes; }
            set { _montoTotalClientes = value; }
        }
        public int TotalComprobantes
        {
            get { return _totalComprobantes; }
            set { _totalComprobantes = value; }
        }
        public double MontoTotalFacturas
        {
            get { return _montoTotalFacturas; }
            set { _montoTotalFacturas = value; }
        }

        /// <summary>
        /// Articulo, Message and Accion are free text; no value set is enforced here.
        /// </summary>
        public string Articulo
        {
            get { return _articulo; }
            set { _articulo = value; }
        }
        public string Message
        {
            get { return _message; }
            set { _message = value; }
        }
        public string Accion
        {
            get { return _accion; }
            set { _accion = value; }
        }
    }
}
