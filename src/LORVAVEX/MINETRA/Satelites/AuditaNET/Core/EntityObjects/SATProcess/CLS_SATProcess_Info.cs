/*
 * Holds the settings and progress of one process run as a plain mutable object: a user, two pairs
 * of dates, flags that choose what to save and import, three counts, two retry counters, a cookie
 * string and comments. Every property is a get/set pair over a private field, with no checks,
 * conversion or side effects. A value read back is exactly the last value assigned, or the type
 * default if none was: 0, false, null or DateTime.MinValue. The nested FieldNames class gives one
 * string constant per property, each equal to that property's name, and nothing requires
 * properties to be set in any order.
 */
using System;
using Procnasa.DataAccess;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.SATProcess
{
    /// <summary>
    /// Only the implicit parameterless constructor exists, so a new instance starts with every flag
    /// false, every count 0, every string null and every date at DateTime.MinValue until a caller
    /// assigns them.
    /// </summary>
    public class CLS_SATProcess_Info
    {
        #region Propiedades
        /// <summary>
        /// Zero until assigned, and the class cannot tell an unset Id from a real Id of 0.
        /// </summary>
        private int _id;
        public int Id
        {
            get { return this._id; }
            set { this._id = value; }
        }

        private string _processUser;
        public string ProcessUser
        {
            get { return this._processUser; }
            set { this._processUser = value; }
        }

        /// <summary>
        /// InitialDate and FinalDate are independent setters. Nothing checks that FinalDate is not
        /// earlier than InitialDate, so any code that relies on that order must enforce it itself.
        /// </summary>
        private DateTime _initialDate;
        public DateTime InitialDate
        {
            get { return this._initialDate; }
            set { this._initialDate = value; }
        }

        private DateTime _finalDate;
        public DateTime FinalDate
        {
            get { return this._finalDate; }
            set { this._finalDate = value; }
        }

        private Boolean _saveInvoice;
        public Boolean SaveInvoice
        {
            get
            {
                return this._saveInvoice;
            }
            set
            {
                this._saveInvoice = value;
            }
        }

        private Boolean _saveReceived;
        public Boolean SaveReceived
        {
            get
            {
                return this._saveReceived;
            }
            set
            {
                this._saveReceived = value;
            }
        }

        private string _complement;
        public string Complement
        {
            get
            {
                return this._complement;
            }
            set
            {
                this._complement = value;
            }
        }

        /// <summary>
        /// StartOn and EndOn are a second pair of dates, stored apart from InitialDate and
        /// FinalDate. An unset value reads as DateTime.MinValue, which is the only way this object
        /// marks a date as not yet given.
        /// </summary>
        private DateTime _startOn;
        public DateTime StartOn
        {
            get
            {
                return this._startOn;
            }
            set
            {
                this._startOn = value;
            }
        }

        private DateTime _endOn;
        public DateTime EndOn
        {
            get
            {
                return this._endOn;
            }
            set
            {
                this._endOn = value;
            }
        }

        /// <summary>
        /// SearchFinished, DownloadFinished and ImportFinished are three unrelated booleans, and
        /// setting one never changes another. For example, ImportFinished can be true while
        /// SearchFinished is still false.
        /// </summary>
        private Boolean _searchFinished;
        public Boolean SearchFinished
        {
            get
            {
                return this._searchFinished;
            }
            set
            {
                this._searchFinished = value;
            }
        }

        private Boolean _downloadFinished;
        public Boolean DownloadFinished
        {
            get
            {
                return this._downloadFinished;
            }
            set
            {
                this._downloadFinished = value;
            }
        }

        private Boolean _importFinished;
        public Boolean ImportFinished
        {
            get
            {
                return this._importFinished;
            }
            set
            {
                this._importFinished = value;
            }
        }

        /// <summary>
        /// Monto Encontrado
        /// </summary>
        private int _amountFind;
        /// <summary>
        /// These amounts are ints, so a count above int.MaxValue (2,147,483,647) does not fit. The
        /// three amounts are not tied together: AmountImport may be set higher than AmountDownload
        /// without any error.
        /// </summary>
        public int AmountFind
        {
            get
            {
                return this._amountFind;
            }
            set
            {
                this._amountFind = value;
            }
        }
        /// <summary>
        /// Monto Descargado
        /// </summary>
        private int _amountDownload;
        public int AmountDownload
        {
            get
            {
                return this._amountDownload;
            }
            set
            {
                this._amountDownload = value;
            }
        }

        /// <summary>
        /// Monto Importado
        /// </summary>
        private int _amountImport;
        public int AmountImport
        {
            get
            {
                return this._amountImport;
            }
            set
            {
                this._amountImport = value;
            }
        }

        /// <summary>
        /// Overwrite is only stored here. No code in this class acts on it.
        /// </summary>
        private Boolean _overwrite;
        public Boolean Overwrite
        {
            get
            {
                return this._overwrite;
            }
            set
            {
                this._overwrite = value;
            }
        }

        /// <summary>
        /// The six Import flags are separate booleans that default to false, so a new instance
        /// selects none of them until each one is set.
        /// </summary>
        private Boolean _importClients;
        public Boolean ImportClients
        {
            get
            {
                return this._importClients;
            }
            set
            {
                this._importClients = value;
            }
        }

        private Boolean _importSuppliers;
        public Boolean ImportSuppliers
        {
            get
            {
                return this._importSuppliers;
            }
            set
            {
                this._importSuppliers = value;
            }
        }

        private Boolean _importProducts;
        public Boolean ImportProducts
        {
            get
            {
                return this._importProducts;
            }
            set
            {
                this._importProducts = value;
            }
        }

        private Boolean _importEmployes;
        public Boolean ImportEmployes
        {
            get
            {
                return this._importEmployes;
            }
            set
            {
                this._importEmployes = value;
            }
        }

        private Boolean _importSuplierProduct;
        public Boolean ImportSuplierProduct
        {
            get
            {
                return this._importSuplierProduct;
            }
            set
            {
                this._importSuplierProduct = value;
            }
        }

        private Boolean _importEmployesProduct;
        public Boolean ImportEmployesProduct
        {
            get
            {
                return this._importEmployesProduct;
            }
            set
            {
                this._importEmployesProduct = value;
            }
        }

        /// <summary>
        /// Cookie is held as an ordinary string that is null until set. It is returned unchanged.
        /// </summary>
        private string _cookie;
        public string Cookie
        {
            get
            {
                return this._cookie;
            }
            set
            {
                this._cookie = value;
            }
        }

        private string _comments;
        public string Comments
        {
            get
            {
                return this._comments;
            }
            set
            {
                this._comments = value;
            }
        }

        /// <summary>
        /// ImportFinished2 is a separate field from ImportFinished, and each must be set on its
        /// own.
        /// </summary>
        private Boolean _importFinished2;
        public Boolean ImportFinished2
        {
            get
            {
                return this._importFinished2;
            }
            set
            {
                this._importFinished2 = value;
            }
        }

        /// <summary>
        /// KeepFiles defaults to false when it is never assigned.
        /// </summary>
        private Boolean _keepFiles;
        public Boolean KeepFiles
        {
            get
            {
                return this._keepFiles;
            }
            set
            {
                this._keepFiles = value;
            }
        }

        /// <summary>
        /// RetryImport and RetryImportReceived accept any int, including negative values. Nothing
        /// here increments them or caps them, so counting retries is left to callers.
        /// </summary>
        private int _retryImport;
        public int RetryImport
        {
            get
            {
                return this._retryImport;
            }
            set
            {
                this._retryImport = value;
            }
        }

        private int _retryImportReceived;
        public int RetryImportReceived
        {
            get
            {
                return this._retryImportReceived;
            }
            set
            {
                this._retryImportReceived = value;
            }
        }

        #endregion

        /// <summary>
        /// These are public const strings, so their values are copied into every compiled caller,
        /// and changing a value here needs those callers rebuilt. Each value equals its property
        /// name; for example, FieldNames.ImportFinished2 is "ImportFinished2". Renaming a property
        /// does not update these strings.
        /// </summary>
        public class FieldNames
        {
            public const string Id = "Id";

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
            
            public const string KeepFiles = "KeepFiles";

            public const string RetryImport = "RetryImport";

            /// <summary>
            /// Nothing generates this list, so a new property needs its matching constant added
            /// here by hand.
            /// </summary>
            public const string RetryImportReceived = "RetryImportReceived";
        }

    }

}
