#pragma warning disable 1591

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.mx.com.dalvatix.www {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.3761.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class FoliosIsValidCompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// Holds the same array reference the constructor received, with no copy and no cache, so
        /// every property read indexes into it again and sees any later change to its entries.
        /// </summary>
        private object[] results;
        
        /// <summary>
        /// Internal, so only code in this assembly, or in an assembly it grants access to, can
        /// create these arguments. The exception, cancelled and userState values go straight to the
        /// base, which exposes them as Error, Cancelled and UserState.
        /// </summary>
        internal FoliosIsValidCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            // Nothing checks for null or length here. A null or short array shows up only when a
            // property reads a slot, as a NullReferenceException or an IndexOutOfRangeException.
            this.results = results;
        }
        
        /// <summary>
        /// A handler can test Error and Cancelled on the base first, because those properties never
        /// throw, and read Result only when both show success.
        /// </summary>
        public string Result {
            get {
                // When Error is set, this throws a TargetInvocationException whose InnerException
                // is that error. Otherwise, when the operation was cancelled, it throws
                // InvalidOperationException. Only when neither holds does it return and let the
                // slot be read.
                this.RaiseExceptionIfNecessary();
                // This is a cast to a reference type. A null slot gives null, and any object in
                // slot 0 that is not a string throws InvalidCastException.
                return ((string)(this.results[0]));
            }
        }
    }
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.3761.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class GetCFDIsXFechasCompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        
        internal GetCFDIsXFechasCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <summary>
        /// Returns the DataTable instance stored in slot 0, not a clone. Rows changed by one
        /// handler are seen by any later reader of the same arguments.
        /// </summary>
        public global::System.Data.DataTable Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((global::System.Data.DataTable)(this.results[0]));
            }
        }
    }
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.3761.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class GetComprobantePDFCompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        
        internal GetComprobantePDFCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <summary>
        /// Every read returns the same byte array instance, so writing into it changes what later
        /// reads return.
        /// </summary>
        public byte[] Result {
            get {
                this.RaiseExceptionIfNecessary();
                // A null slot gives a null array, so a caller must check for null before using
                // Length.
                return ((byte[])(this.results[0]));
            }
        }
    }
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.3761.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class GetFull69CompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        
        internal GetFull69CompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <summary>
        /// The check runs again on every read, so after a failure each read of Result throws, not
        /// only the first one.
        /// </summary>
        public global::System.Data.DataTable Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((global::System.Data.DataTable)(this.results[0]));
            }
        }
    }
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.3761.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class GetFull69BCompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        
        internal GetFull69BCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public global::System.Data.DataTable Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((global::System.Data.DataTable)(this.results[0]));
            }
        }
    }
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.3761.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class GetHistorialArticulo69ExCompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        
        internal GetHistorialArticulo69ExCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public global::System.Data.DataTable Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((global::System.Data.DataTable)(this.results[0]));
            }
        }
    }
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.3761.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class GetHistorialArticulo69BExCompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        
        internal GetHistorialArticulo69BExCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public global::System.Data.DataTable Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((global::System.Data.DataTable)(this.results[0]));
            }
        }
    }
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.3761.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class GetReportInfoCompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        
        internal GetReportInfoCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <summary>
        /// If slot 0 holds an object that is not a CLS_ReportInfo, the cast throws
        /// InvalidCastException instead of returning null.
        /// </summary>
        public CLS_ReportInfo Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((CLS_ReportInfo)(this.results[0]));
            }
        }
    }
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.3761.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class GetStatusForRequestCompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        
        internal GetStatusForRequestCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <summary>
        /// Unboxing to int needs a boxed Int32 in slot 0. A null slot throws
        /// NullReferenceException, and a boxed long or short throws InvalidCastException even when
        /// the number would fit.
        /// </summary>
        public int Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((int)(this.results[0]));
            }
        }
    }
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.3761.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class HelloWorldCompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        
        internal HelloWorldCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <summary>
        /// Reads slot 0 as a string with the same checks as the other string results; any entries
        /// after slot 0 are ignored.
        /// </summary>
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.3761.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class ImportXMLCompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        
        internal ImportXMLCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public CLS_ImportResultInfo Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((CLS_ImportResultInfo)(this.results[0]));
            }
        }
    }
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.3761.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class UploadRPTFileCompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        
        internal UploadRPTFileCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <summary>
        /// Follows the same unboxing rule as GetStatusForRequestCompletedEventArgs.Result: slot 0
        /// must hold a boxed Int32, never null.
        /// </summary>
        public int Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((int)(this.results[0]));
            }
        }
    }
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.3761.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class ValidateArticulo69BByListExCompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        
        internal ValidateArticulo69BByListExCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <summary>
        /// The cast succeeds when slot 0 holds an Articulo69Bresponse array or, through array
        /// covariance, an array of a type derived from it. A null slot returns null, and an empty
        /// array is returned as it is.
        /// </summary>
        public Articulo69Bresponse[] Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Articulo69Bresponse[])(this.results[0]));
            }
        }
    }
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.3761.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class ValidateArticulo69BCompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs {
        
        /// <summary>
        /// Unlike the single-result types, this array is read at 22 positions, slots 0 through 21,
        /// and each slot belongs to one property below.
        /// </summary>
        private object[] results;
        
        /// <summary>
        /// The array needs at least 22 entries for every property to work. With 11 entries, for
        /// example, slots 0 to 10 read normally, but Fha_Cambio_SAT at slot 20 throws
        /// IndexOutOfRangeException.
        /// </summary>
        internal ValidateArticulo69BCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <summary>
        /// Slot 0 is unboxed to bool, so it must hold a boxed Boolean. A null entry throws
        /// NullReferenceException rather than reading as false.
        /// </summary>
        public bool Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((bool)(this.results[0]));
            }
        }
        
        /// <summary>
        /// Slots 1 to 5 are plain string casts; each may be null, and the value is returned
        /// unchanged.
        /// </summary>
        public string RazonSocial {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[1]));
            }
        }
        
        public string InfoSATpresunto {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[2]));
            }
        }
        
        public string InfoDOFpresunto {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[3]));
            }
        }
        
        public string InfoDesvirtuaron {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[4]));
            }
        }
        
        public string InfoDefinitivo {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[5]));
            }
        }
        
        /// <summary>
        /// Slots 6 to 11 are unboxed to DateTime, so each must hold a boxed DateTime. A null entry
        /// throws NullReferenceException rather than giving DateTime.MinValue.
        /// </summary>
        public System.DateTime FechaSATpresunto {
            get {
                this.RaiseExceptionIfNecessary();
                return ((System.DateTime)(this.results[6]));
            }
        }
        
        public System.DateTime FechaDOFpresunto {
            get {
                this.RaiseExceptionIfNecessary();
                return ((System.DateTime)(this.results[7]));
            }
        }
        
        public System.DateTime FechaSATdesvirtuaron {
            get {
                this.RaiseExceptionIfNecessary();
                return ((System.DateTime)(this.results[8]));
            }
        }
        
        public System.DateTime FechaDOFdesvirtuaron {
            get {
                this.RaiseExceptionIfNecessary();
                return ((System.DateTime)(this.results[9]));
            }
        }
        
        public System.DateTime FechaSATdefinitivo {
            get {
                this.RaiseExceptionIfNecessary();
                return ((System.DateTime)(this.results[10]));
            }
        }
        
        public System.DateTime FechaDOFdefinitivo {
            get {
                this.RaiseExceptionIfNecessary();
                return ((System.DateTime)(this.results[11]));
            }
        }
        
        /// <summary>
        /// IsArticulo69 at slot 12 and HasError at slot 13 follow the same bool unboxing rule as
        /// Result at slot 0, so neither slot may be null.
        /// </summary>
        public bool IsArticulo69 {
            get {
                this.RaiseExceptionIfNecessary();
                return ((bool)(this.results[12]));
            }
        }
        
        public bool HasError {
            get {
                this.RaiseExceptionIfNecessary();
                return ((bool)(this.results[13]));
            }
        }
        
        /// <summary>
        /// Message at slot 14 and Tipo at slot 15 are string casts that allow null.
        /// </summary>
        public string Message {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[14]));
            }
        }
        
        public string Tipo {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[15]));
            }
        }
        
        public string Infosentenciafavorable {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[16]));
            }
        }
        
        /// <summary>
        /// Although its name matches the DateTime properties, this slot is cast to string, so the
        /// caller gets text and must parse it. A boxed DateTime in slot 17 would throw
        /// InvalidCastException, and the same holds for slot 19.
        /// </summary>
        public string FechaSATsentenciafavorable {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[17]));
            }
        }
        
        public string Infosentenciafavorable2 {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[18]));
            }
        }
        
        public string FechaDOFsentenciafavorable {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[19]));
            }
        }

        /// <summary>
        /// Slots 20 and 21 end this layout. Reading them needs an array of at least 21 and 22
        /// entries respectively.
        /// </summary>
        public string Fha_Cambio_SAT
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[20]));
            }
        }

        public string Fha_Cambio_Doc
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[21]));
            }
        }
    }
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.3761.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class ValidateArticulo69BExCompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        
        internal ValidateArticulo69BExCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <summary>
        /// Slot 0 holds a single Articulo69Bresponse object, unlike the array that
        /// ValidateArticulo69BByListExCompletedEventArgs reads.
        /// </summary>
        public Articulo69Bresponse Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Articulo69Bresponse)(this.results[0]));
            }
        }
    }
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.3761.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class ValidateArticulo69ByDTCompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        
        internal ValidateArticulo69ByDTCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <summary>
        /// Like the other DataTable results, this returns the stored table itself, and null when
        /// slot 0 is null.
        /// </summary>
        public global::System.Data.DataTable Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((global::System.Data.DataTable)(this.results[0]));
            }
        }
    }
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.3761.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class ValidateArticulo69ByListExCompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        
        internal ValidateArticulo69ByListExCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <summary>
        /// The element type here is Articulo69response, while the list arguments with a B in their
        /// name read Articulo69Bresponse arrays.
        /// </summary>
        public Articulo69response[] Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Articulo69response[])(this.results[0]));
            }
        }
    }
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.3761.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class ValidateArticulo69CompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// This type uses its own 11-slot layout, 0 through 10, and shares names, not positions,
        /// with ValidateArticulo69BCompletedEventArgs. RazonSocial is slot 1 in both, but Tipo is
        /// slot 2 here and slot 15 there.
        /// </summary>
        private object[] results;
        
        internal ValidateArticulo69CompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <summary>
        /// Result, IsArticulo69 at slot 6 and HasError at slot 7 are all unboxed bools, so none of
        /// those slots may be null.
        /// </summary>
        public bool Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((bool)(this.results[0]));
            }
        }
        
        public string RazonSocial {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[1]));
            }
        }
        
        public string Tipo {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[2]));
            }
        }
        
        public string Persona {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[3]));
            }
        }
        
        /// <summary>
        /// FechaInicial at slot 4 and FechaPublicacion at slot 5 unbox to DateTime and throw
        /// NullReferenceException on a null entry.
        /// </summary>
        public System.DateTime FechaInicial {
            get {
                this.RaiseExceptionIfNecessary();
                return ((System.DateTime)(this.results[4]));
            }
        }
        
        public System.DateTime FechaPublicacion {
            get {
                this.RaiseExceptionIfNecessary();
                return ((System.DateTime)(this.results[5]));
            }
        }
        
        public bool IsArticulo69 {
            get {
                this.RaiseExceptionIfNecessary();
                return ((bool)(this.results[6]));
            }
        }
        
        public bool HasError {
            get {
                this.RaiseExceptionIfNecessary();
                return ((bool)(this.results[7]));
            }
        }
        
        public string Message {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[8]));
            }
        }

        /// <summary>
        /// Here Fha_Cambio_SAT is slot 9 and Fha_Cambio_Doc is slot 10, against 20 and 21 in the
        /// 22-slot layout. An array filled for one of the two types therefore gives wrong or
        /// failing reads on the other.
        /// </summary>
        public string Fha_Cambio_SAT
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[9]));
            }
        }

        public string Fha_Cambio_Doc
        {
            get
            {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[10]));
            }
        }
    }
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.3761.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class ValidateArticulo69ExCompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        
        internal ValidateArticulo69ExCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <summary>
        /// Reads a single Articulo69response from slot 0, and a null slot gives null.
        /// </summary>
        public Articulo69response Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Articulo69response)(this.results[0]));
            }
        }
    }
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.3761.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class ValidateSATRequirementsDetalladoCompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        
        internal ValidateSATRequirementsDetalladoCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <summary>
        /// The table is not cloned, so the same DataTable comes back on every read.
        /// </summary>
        public global::System.Data.DataTable Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((global::System.Data.DataTable)(this.results[0]));
            }
        }
    }
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.3761.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class ValidateSATRequirementsWebServiceCompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        
        internal ValidateSATRequirementsWebServiceCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public global::System.Data.DataTable Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((global::System.Data.DataTable)(this.results[0]));
            }
        }
    }
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.3761.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class ValidateStringXMLSATRequirementsWebServiceB64CompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        
        internal ValidateStringXMLSATRequirementsWebServiceB64CompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <summary>
        /// Returns the string exactly as stored in slot 0, with no conversion done here.
        /// </summary>
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.3761.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class ValidateStringXMLSATRequirementsWebServiceCompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        
        internal ValidateStringXMLSATRequirementsWebServiceCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <summary>
        /// Performs the same RaiseExceptionIfNecessary check and DataTable cast as
        /// ValidateSATRequirementsWebServiceCompletedEventArgs.Result, reading only slot 0.
        /// </summary>
        public global::System.Data.DataTable Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((global::System.Data.DataTable)(this.results[0]));
            }
        }
    }
}

#pragma warning restore 1591
