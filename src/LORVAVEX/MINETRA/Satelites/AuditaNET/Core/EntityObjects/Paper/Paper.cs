/*
 * Two mutable data holders, each with a nested FielNames class of string constants that name the
 * keys or columns for its values. CLS_ConfPaper_Info carries settings: folder paths, weekday
 * flags, a scheduled time, an interval and two decimal margins. CLS_OutBoxPaper_Info carries one
 * outgoing message with its send result. Neither class validates, reads or writes anything itself.
 * Any mapping between the constants and the properties happens in other code.
 */
using System;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Paper
{
    /// <summary>
    /// Setting that the class does not apply, such as the day flags and the time, are plain values.
    /// Callers decide how to combine them.
    /// </summary>
    public class CLS_ConfPaper_Info
    {
        #region "Variables locales"
        /// <summary>
        /// Code that maps values should use these constants and not the property names, because
        /// several key strings differ from the property or constant that carries them.
        /// </summary>
        public class FielNames
        {
            /// <summary>
            /// Identificador del consecutivo 
            /// </summary>
            public const string Id = "NUM_DOC";
            /// <summary>
            /// Ruta para guardar los archivos que no correspondan al proyecto (SAP)
            /// </summary>
            public const string DirectorioSAP = "DirectorioSAP";
            /// <summary>
            /// Ruta para guardar los archivos que correspondan al proyecto (B2B)
            /// </summary>
            public const string DirectorioB2B = "DirectorioB2B";
            /// <summary>
            /// Ruta para guardar los archivos procesados B2B correctamente
            /// </summary>
            public const string DirectorioProcesados = "DirectoriodeProcesados";
            /// <summary>
            /// Ruta para guardar los archivos procesados B2B incorrectamente
            /// </summary>
            public const string DirectoarioErrores = "DirectorioErrores";
            /// <summary>
            /// Todos los días
            /// </summary>
            public const string TodoslosDias = "TodoslosDias";
            /// <summary>
            /// One boolean key per weekday. The key text matches both the constant name and the
            /// property name.
            /// </summary>
            public const string Lunes = "Lunes";
            public const string Martes = "Martes";
            public const string Miercoles = "Miercoles";
            public const string Jueves = "Jueves";
            public const string Viernes = "Viernes";
            public const string Sabado = "Sabado";
            public const string Domingo = "Domingo";
            /// <summary>
            /// The key only. The matching property is a full DateTime, not a time of day.
            /// </summary>
            public const string HoraProgramada = "HoraProgramada";

            /// <summary>
            /// Intervalo de Ejecución.
            /// </summary>
            public const string IntervalTask = "IntervalTask";
            /// <summary>
            /// These keys are separate from DirectorioProcesados and DirectoarioErrores above, and
            /// each has its own property. Setting one pair leaves the other pair unchanged.
            /// </summary>
            public const string DirectorioProcesadosB2B = "DirectorioProcesadosB2B";
            public const string DirectorioErroresB2B = "DirectorioErroresB2B";
            /// <summary>
            /// Keys for the two decimal properties MargenError and MargenErrorDocto.
            /// </summary>
            public const string MargenError = "MargenError";
            public const string MargenErrorDocto = "MargenErrorDocto";
        }

        /// <summary>
        /// Fields are never initialised here. An unfilled instance has Id 0, null strings, false
        /// flags, DateTime.MinValue and zero margins.
        /// </summary>
        int _Id;
        string _DirectorioSAP;
        string _DirectorioB2B;
        string _DirectorioProcesados;
        string _DirectorioError;
        bool _TodoslosDias;
        bool _Lunes;
        bool _Martes;
        bool _Miercoles;

        bool _Jueves;
        bool _Viernes;
        bool _Sabado;
        bool _Domingo;
        /// <summary>
        /// Starts as DateTime.MinValue until it is set, so a zero date can mean the value was never
        /// loaded.
        /// </summary>
        DateTime _HoraProgramada;
        /// <summary>
        /// Holds a plain int with no unit or range check. Zero or negative values pass through
        /// unchanged.
        /// </summary>
        int _intervaltask;
        
        string _DirectorioProcesadosB2B;
        string _DirectorioErroresB2B;
        /// <summary>
        /// Decimal margins with no bounds. A negative value is stored as given.
        /// </summary>
        decimal _Margenerror;
        decimal _MargenerrorDocto;

        #endregion

        #region "Propiedades"
        public int Id
        {
            get { return _Id; }
            set { _Id = value; }
        }
        public string DirectorioSAP
        {
            get { return _DirectorioSAP; }
            set { _DirectorioSAP = value; }
        }
        public string DirectorioB2B
        {
            get { return _DirectorioB2B; }
            set { _DirectorioB2B = value; }
        }
        public string DirectorioProcesados
        {
            get { return _DirectorioProcesados; }
            set { _DirectorioProcesados = value; }
        }
        /// <summary>
        /// The plural property is backed by the singular field _DirectorioError. Its key constant
        /// is spelled DirectoarioErrores, but its key text is "DirectorioErrores".
        /// </summary>
        public string DirectorioErrores
        {
            get { return _DirectorioError; }
            set { _DirectorioError = value; }
        }
        /// <summary>
        /// The setter only stores the flag. It does not set or clear the individual day properties.
        /// </summary>
        public bool TodoslosDias
        {
            get { return _TodoslosDias; }
            set { _TodoslosDias = value; }
        }
        public bool Lunes
        {
            get { return _Lunes; }
            set { _Lunes = value; }
        }
        public bool Martes
        {
            get { return _Martes; }
            set { _Martes = value; }
        }
        public bool Miercoles
        {
            get { return _Miercoles; }
            set { _Miercoles = value; }
        }
        public bool Jueves
        {
            get { return _Jueves; }
            set { _Jueves = value; }
        }
        public bool Viernes
        {
            get { return _Viernes; }
            set { _Viernes = value; }
        }
        public bool Sabado
        {
            get { return _Sabado; }
            set { _Sabado = value; }
        }
        public bool Domingo
        {
            get { return _Domingo; }
            set { _Domingo = value; }
        }
        /// <summary>
        /// Stores the whole DateTime, date part included. Code that needs only the hour must take
        /// TimeOfDay itself.
        /// </summary>
        public DateTime HoraProgramada
        {
            get { return _HoraProgramada; }
            set { _HoraProgramada = value; }
        }
        /// <summary>
        /// Reads and writes _intervaltask directly, with no conversion.
        /// </summary>
        public int IntervalTask
        {
            get { return _intervaltask; }
            set { _intervaltask = value; }
        }
        public string DirectorioProcesadosB2B
        {
            get { return _DirectorioProcesadosB2B; }
            set { _DirectorioProcesadosB2B = value; }
        }
        public string DirectorioErroresB2B
        {
            get { return _DirectorioErroresB2B; }
            set { _DirectorioErroresB2B = value; }
        }
        /// <summary>
        /// Both margin properties return the stored value unchanged, so a caller that wants a
        /// percentage or an absolute amount must apply its own meaning.
        /// </summary>
        public decimal MargenError
        {
            get { return _Margenerror; }
            set { _Margenerror = value; }
        }
        public decimal MargenErrorDocto
        {
            get { return _MargenerrorDocto; }
            set { _MargenerrorDocto = value; }
        }
        #endregion
    }
    /// <summary>
    /// One outbox record: who sends it, to whom, the subject and body, when it was sent, whether
    /// sending succeeded and the error text.
    /// </summary>
    public class CLS_OutBoxPaper_Info
    {
        #region "Variables locales"
        /// <summary>
        /// Same name as the nested class in CLS_ConfPaper_Info, so code outside must qualify it as
        /// CLS_OutBoxPaper_Info.FielNames. Both use "NUM_DOC" for Id.
        /// </summary>
        public class FielNames
        {
            /// <summary>
            /// Identificador del consecutivo 
            /// </summary>
            public const string Id = "NUM_DOC";
            /// <summary>
            /// RFC del Proveedor paper
            /// </summary>
            public const string RFCProveedorPaper = "RFCProveedorPaper";
            /// <summary>
            /// Proveedor paper
            /// </summary>
            public const string ProveedorPaper = "Proveedor";
            /// <summary>
            /// Addressing keys. DestinatarioCC is separate from Destinatario, and neither is split
            /// or checked here.
            /// </summary>
            public const string Remitente = "Remitente";
            public const string Destinatario = "Destinatario";
            public const string DestinatarioCC = "DestinatarioCC";
            public const string Asunto = "Asunto";
            public const string ContenidoMensaje = "ContenidoMensaje";
            /// <summary>
            /// FechaEnvio and EstatusEnvio together record the send result. ErrorEnvio holds the
            /// failure text.
            /// </summary>
            public const string FechaEnvio = "FechaEnvio";
            public const string EstatusEnvio = "EstatusEnvio";
            public const string ErrorEnvio = "ErrorEnvio";
            /// <summary>
            /// Its key text matches the property name DoctoPago39.
            /// </summary>
            public const string DoctoPago39 = "DoctoPago39";
        }

        /// <summary>
        /// Same defaults as the configuration class: an unfilled record has null text, a false
        /// status and DateTime.MinValue.
        /// </summary>
        int _Id;
        string _RFCProveedorPaper;
        string _ProveedorPaper;
        string _Remitente;
        string _Destinatario;
        string _DestinatarioCC;
        string _Asunto;
        string _ContenidoMensaje;
        /// <summary>
        /// Without an assignment it stays DateTime.MinValue, even for a record that was never sent.
        /// </summary>
        DateTime _FechaEnvio;
        /// <summary>
        /// false both before any send attempt and after a failed one. Only ErrorEnvio or FechaEnvio
        /// can tell these cases apart.
        /// </summary>
        bool _EstatusEnvio;
        string _ErrorEnvio;
        string _DoctoPago39;
        #endregion

        #region "Propiedades"
        public int Id
        {
            get { return _Id; }
            set { _Id = value; }
        }
        public string RFCProveedorPaper
        {
            get { return _RFCProveedorPaper; }
            set { _RFCProveedorPaper = value; }
        }
        /// <summary>
        /// The property is ProveedorPaper, but its key text is "Proveedor".
        /// </summary>
        public string ProveedorPaper
        {
            get { return _ProveedorPaper; }
            set { _ProveedorPaper = value; }
        }
        public string Remitente
        {
            get { return _Remitente; }
            set { _Remitente = value; }
        }
        public string Destinatario
        {
            get { return _Destinatario; }
            set { _Destinatario = value; }
        }
        public string DestinatarioCC
        {
            get { return _DestinatarioCC; }
            set { _DestinatarioCC = value; }
        }
        public string Asunto
        {
            get { return _Asunto; }
            set { _Asunto = value; }
        }
        public string ContenidoMensaje
        {
            get { return _ContenidoMensaje; }
            set { _ContenidoMensaje = value; }
        }
        public DateTime FechaEnvio
        {
            get { return _FechaEnvio; }
            set { _FechaEnvio = value; }
        }
        /// <summary>
        /// A plain flag with no link to ErrorEnvio. Setting it to true does not clear an older
        /// error message.
        /// </summary>
        public bool EstatusEnvio
        {
            get { return _EstatusEnvio; }
            set { _EstatusEnvio = value; }
        }
        public string ErrorEnvio
        {
            get { return _ErrorEnvio; }
            set { _ErrorEnvio = value; }
        }
        public string DoctoPago39
        {
            get { return _DoctoPago39; }
            set { _DoctoPago39 = value; }
        }
        #endregion
    }
}
