/*
 * Holds the parameters, progress and results of one SAT process run as a flat set of get/set
 * properties over private fields, with no logic tying them together. Each value is set and read on
 * its own, and the class neither orders nor checks updates. The nested FieldNames constants give
 * the stored field name for each property, so the record can be read and written by name. Unset
 * members keep language defaults: false for flags, 0 for counters, null for strings and
 * DateTime.MinValue for dates.
 */
namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.SATProcess
{
    using System;

    public partial class CLS_ResultSATProcess_Info
    {
        #region Properties

        private int _Id;
        public int Id
        {
            get { return _Id; }
            set { _Id = value; }
        }

        private string _processUser;
        public string ProcessUser
        {
            get { return _processUser; }
            set { _processUser = value; }
        }

        /// <summary>
        /// InitialDate and FinalDate are stored separately and never compared here, so a FinalDate
        /// earlier than InitialDate is kept as given, and an unset one reads as DateTime.MinValue.
        /// </summary>
        private DateTime _InitialDate;
        public DateTime InitialDate
        {
            get { return _InitialDate; }
            set { _InitialDate = value; }
        }

        private DateTime _FinalDate;
        public DateTime FinalDate
        {
            get { return _FinalDate; }
            set { _FinalDate = value; }
        }

        private bool _SaveInvoice;
        public bool SaveInvoice
        {
            get { return _SaveInvoice; }
            set { _SaveInvoice = value; }
        }

        private bool _SaveReceived;
        public bool SaveReceived
        {
            get { return _SaveReceived; }
            set { _SaveReceived = value; }
        }

        private string _Complement;
        public string Complement
        {
            get { return _Complement; }
            set { _Complement = value; }
        }

        /// <summary>
        /// StartOn and EndOn are separate from InitialDate and FinalDate and are also plain stored
        /// values. No duration is computed from them, and Duracion is a separate string that is not
        /// kept in step with them.
        /// </summary>
        private DateTime _StartOn;
        public DateTime StartOn
        {
            get { return _StartOn; }
            set { _StartOn = value; }
        }

        private DateTime _EndOn;
        public DateTime EndOn
        {
            get { return _EndOn; }
            set { _EndOn = value; }
        }

        /// <summary>
        /// The three stage flags are independent booleans, so nothing stops ImportFinished being
        /// true while SearchFinished is false, and readers cannot take one as implying another.
        /// </summary>
        private bool _SearchFinished;
        public bool SearchFinished
        {
            get { return _SearchFinished; }
            set { _SearchFinished = value; }
        }

        private bool _DownloadFinished;
        public bool DownloadFinished
        {
            get { return _DownloadFinished; }
            set { _DownloadFinished = value; }
        }

        private bool _ImportFinished;
        public bool ImportFinished
        {
            get { return _ImportFinished; }
            set { _ImportFinished = value; }
        }

        /// <summary>
        /// The three amounts are unrelated ints with no bounds: for example, AmountFind 10,
        /// AmountDownload 12 and AmountImport 15 are all accepted together, and negative values are
        /// not rejected.
        /// </summary>
        private int _AmountFind;
        public int AmountFind
        {
            get { return _AmountFind; }
            set { _AmountFind = value; }
        }

        private int _AmountDownload;
        public int AmountDownload
        {
            get { return _AmountDownload; }
            set { _AmountDownload = value; }
        }

        private int _AmountImport;
        public int AmountImport
        {
            get { return _AmountImport; }
            set { _AmountImport = value; }
        }

        /// <summary>
        /// Overwrite and the Import option flags below are all false on a new instance, so each
        /// option stays off unless a caller sets it.
        /// </summary>
        private bool _Overwrite;
        public bool Overwrite
        {
            get { return _Overwrite; }
            set { _Overwrite = value; }
        }

        private bool _ImportClients;
        public bool ImportClients
        {
            get { return _ImportClients; }
            set { _ImportClients = value; }
        }

        private bool _ImportSuppliers;
        public bool ImportSuppliers
        {
            get { return _ImportSuppliers; }
            set { _ImportSuppliers = value; }
        }

        private bool _ImportProducts;
        public bool ImportProducts
        {
            get { return _ImportProducts; }
            set { _ImportProducts = value; }
        }

        private bool _ImportEmployes;
        public bool ImportEmployes
        {
            get { return _ImportEmployes; }
            set { _ImportEmployes = value; }
        }

        private bool _ImportSuplierProduct;
        public bool ImportSuplierProduct
        {
            get { return _ImportSuplierProduct; }
            set { _ImportSuplierProduct = value; }
        }

        private bool _ImportEmployesProduct;
        public bool ImportEmployesProduct
        {
            get { return _ImportEmployesProduct; }
            set { _ImportEmployesProduct = value; }
        }

        /// <summary>
        /// Cookie and Comments are free strings with no length or format check, and both stay null
        /// until assigned.
        /// </summary>
        private string _Cookie;
        public string Cookie
        {
            get { return _Cookie; }
            set { _Cookie = value; }
        }
        
        private string _Comments;
        public string Comments
        {
            get { return _Comments; }
            set { _Comments = value; }
        }

        /// <summary>
        /// ImportFinished2 is a separate flag from ImportFinished, and setting one never changes
        /// the other.
        /// </summary>
        private bool _ImportFinished2;
        public bool ImportFinished2
        {
            get { return _ImportFinished2; }
            set { _ImportFinished2 = value; }
        }
        
        /// <summary>
        /// CancIssued and CancReceived are counters that start at 0, with no bounds and no relation
        /// to the other amounts.
        /// </summary>
        private int _cancIssued;
        public int CancIssued
        {
            get { return _cancIssued; }
            set { _cancIssued = value; }
        }
        
        private int _cancReceived;
        public int CancReceived
        {
            get { return _cancReceived; }
            set { _cancReceived = value; }
        }

        /// <summary>
        /// Duracion and the three Aprox values are strings, not numbers or a TimeSpan, so the class
        /// does no arithmetic or parsing on them. Each of the four is set on its own and may be
        /// null while the others hold text.
        /// </summary>
        private string _Duracion;
        public string Duracion
        {
            get { return _Duracion; }
            set { _Duracion = value; }
        }

        private string _AproxD;
        public string AproxD
        {
            get { return _AproxD; }
            set { _AproxD = value; }
        }

        private string _AproxH;
        public string AproxH
        {
            get { return _AproxH; }
            set { _AproxH = value; }
        }

        private string _AproxM;
        public string AproxM
        {
            get { return _AproxM; }
            set { _AproxM = value; }
        }

        private bool _KeepFiles;
        public bool KeepFiles
        {
            get { return _KeepFiles; }
            set { _KeepFiles = value; }
        }
        
        /// <summary>
        /// RetryImport and RetryImportReceived are plain counters that nothing here increments or
        /// caps, so any limit on retries rests with whoever sets them.
        /// </summary>
        private int _retryImport;
        public int RetryImport
        {
            get { return _retryImport; }
            set { _retryImport = value; }
        }

        private int _retryImportReceived;
        public int RetryImportReceived
        {
            get { return _retryImportReceived; }
            set { _retryImportReceived = value; }
        }

        /// <summary>
        /// SessionId is an int separate from Id and defaults to 0, which cannot be told apart from
        /// a session deliberately numbered 0.
        /// </summary>
        private int _SessionId;
        public int SessionId
        {
            get { return _SessionId; }
            set { _SessionId = value; }
        }
        #endregion Properties

        #region Nombres de campo
        /// <summary>
        /// Every constant matches its property name exactly except Id, which maps to NUM_DOC, the
        /// same field name the supplier catalog record uses for its Id.
        /// </summary>
        public class FieldNames
        {
            public const string Id = "NUM_DOC";
            public const string ProcessUser = "ProcessUser";
            public const string InitialDate = "InitialDate";
            public const string FinalDate = "FinalDate";
            public const string SaveInvoice = "SaveInvoice";
            public const string SaveReceived = "SaveReceived";
            public const string Complement = "Complement";
            public const string StartOn = "StartOn";
            public const string EndOn = "EndOn";
            public const string SearchFinished = "SearchFinished";
            public const string DownloadFinished = "DownloadFinished";
            public const string ImportFinished = "ImportFinished";
            public const string AmountFind = "AmountFind";
            public const string AmountDownload = "AmountDownload";
            public const string AmountImport = "AmountImport";
            public const string Overwrite = "Overwrite";
            public const string ImportClients = "ImportClients";
            public const string ImportSuppliers = "ImportSuppliers";
            public const string ImportProducts = "ImportProducts";
            public const string ImportEmployes = "ImportEmployes";
            public const string ImportSuplierProduct = "ImportSuplierProduct";
            public const string ImportEmployesProduct = "ImportEmployesProduct";
            public const string Cookie = "Cookie";
            public const string Comments = "Comments";
            public const string ImportFinished2 = "ImportFinished2";
            public const string CancIssued = "CancIssued";
            public const string CancReceived = "CancReceived";
            public const string Duracion = "Duracion";
            public const string AproxD = "AproxD";
            public const string AproxH = "AproxH";
            public const string AproxM = "AproxM";
            public const string KeepFiles = "KeepFiles";
            public const string RetryImport = "RetryImport";
            public const string RetryImportReceived = "RetryImportReceived";
            public const string SessionId = "SessionId";
        }
        #endregion Fieldnames
    }
}
