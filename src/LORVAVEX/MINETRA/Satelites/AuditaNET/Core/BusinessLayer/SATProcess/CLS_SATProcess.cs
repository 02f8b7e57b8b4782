/*
 * Runs a search-and-harvest pass over the SAT CFDI query portal through a WinForms WebBrowser,
 * holding all run state in static fields and in-memory DataTables. The setup methods turn a date
 * span into rank rows (SetInitialsRanksInvoice and SetInitialsRanksReceived, optionally through
 * SplitDates and month rows). NextRankInvoice or NextRankReceived then keeps taking the newest
 * unprocessed rank, fills the portal's date controls, clicks search and polls the page until a
 * panel shows an outcome. Depending on that outcome the rank is marked processed, split into two
 * child ranks, or its result table is scraped by SetResults or SetMetadata into the CFDI,
 * cancellation and metadata tables. SetResults stores rows through CLS_SATProcess_DAL and starts
 * hidden helper processes for download and import at most once each. A WinForms timer bounds every
 * polling loop, and a click counter forces a return to the query page after 200 searches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using System.Data;
using LORVAVEX.PROCNASA.GLOBAL;
using LORVAVEX.MINETRA.CFDI;
using System.Threading;
using System.Diagnostics;
using LORVAVEX.MINETRA.Satelites.Guardata.BusinessLayer;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.DataLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.DataLayer.DefaultBooks;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects.DefaultBooks;
using System.Web;
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer.DefaultBooks;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.SATProcess;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer.SATProcess;
using LORVAVEX.PROCNASA.EntityObjects;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.SATProcess
{
    /// <summary>
    /// Nearly every member is static, so all instances share one run: the instance methods
    /// (NextRank*, NextUUID*, SetResults, the scrapers and the mappers) read and write the same
    /// static tables and flags. Two runs started in one process would overwrite each other's ranks,
    /// counters and timer state.
    /// </summary>
    public class CLS_SATProcess
    {
        #region Structs

        /// <summary>
        /// A single search window. The default value has Final in year 1, and NextRankInvoice and
        /// NextRankReceived read that as "no rank left". GetLastRankToProcess fills Initial, Final
        /// and CFDI; it does not set Amount.
        /// </summary>
        public struct Rank
        {
            public DateTime Initial;
            public DateTime Final;
            public CFDIType CFDI;
            public Int32 Amount;
        }

        #endregion

        #region Enums

        /// <summary>
        /// Step marker for the browser-driven run. In this class, SelectByDate sets
        /// GoToSelectByDate. IntoSelectCFDIType is set each time a search method navigates back to
        /// a query page after the 200-click budget is used up or the SAT timer expires.
        /// </summary>
        public enum SATStep
        {
            Login = 0,
            GoToSelectCFDIType = 1,
            IntoSelectCFDIType = 2,
            GoToSelectByDate = 3,
            IntoSelectByDate = 4,
            SearchFinished = 5,
            SearchFailed = 6,
            Quiet = 7,
            OnlyRefresh = 8,
            None = 9,
            Logout = 10
        }
        /// <summary>
        /// Only two distinct values exist, Invoice (0) and Received (1); Emitted, ingreso and
        /// egreso are aliases of those. The integer is what gets stored in the Ranks, RFCs, UUIDs,
        /// SATProcessCFDI and CANCEnProceso tables and what is written into filter strings.
        /// Renumbering would therefore break existing rows and comparisons. Invoice being 0 also
        /// makes it sort first in CFDITypeSelected.
        /// </summary>
        public enum CFDIType
        {
            Invoice = 0,
            Received = 1,
            /// <summary>
            /// Comprobantes emitidos, igual que Invoice
            /// </summary>
            Emitted = Invoice,
            /// <summary>
            /// Comprobantes emitidos: ingresos de la empresa
            /// </summary>
            ingreso = Invoice,
            /// <summary>
            /// Comprobantes recibidos: egresos de la empresa
            /// </summary>
            egreso = Received
        }

        /// <summary>
        /// xANC400010 and xANC400011 share the value 4. They compare equal, and a cast from 4
        /// cannot tell them apart.
        /// </summary>
        public enum ProcessScreen
        {
            xANC210015 = 1,
            xANC210016 = 2,
            xANC390010 = 3,
            xANC400010 = 4,
            xANC400011 = 4
        }

        #endregion

        #region Constant String

        /// <summary>
        /// Column names for the in-memory DataTables built by the Verify* methods. The same strings
        /// are spliced into DataTable.Select filter expressions, so renaming a constant changes the
        /// schema and every filter that uses it together.
        /// </summary>
        public class ColumnNames
        {
            public class CFDITypeSelected
            {
                public const string Id = "Id";
                public const string Finished = "Finished";
            }
            public class Ranks
            {
                public const string Id = "Id";
                public const string InitialDate = "InitialDate";
                public const string FinalDate = "FinalDate";
                public const string CFDIType = "CFDIType";
                public const string ParentId = "ParentId";
                public const string Processed = "Processed";
                public const string CanDownload = "CanDownload";
            }
            public class MonthsReceived
            {
                public const string StartMonth = "StartMonth";
                public const string EndMonth = "EndMonth";
                public const string Checked = "Checked";
            }
            public class Complements
            {
                public const string Value = "Value";
                public const string Text = "Text";
            }
            public class RFCs
            {
                public const string Id = "Id";
                public const string RFC = "RFC";
                public const string RFCType = "RFCType";
                public const string IsProcessed = "IsProcessed";
            }
            public class UUIDs
            {
                public const string Id = "Id";
                public const string UUID = "UUID";
                public const string UUIDType = "UUIDType";
                public const string IsProcessed = "IsProcessed";
            }
            public class SATProcessCFDI
            {
                public const string SessionId = "SessionId";
                public const string UUID = "UUID";
                public const string CFDIType = "CFDIType";
                public const string URL = "URL";
                public const string Downloaded = "Downloaded";
                public const string Imported = "Imported";
                public const string Cancelled = "Cancelled";
                public const string DateCancellation = "DateCancellation";
            }
            public class SATProcessCANC
            {
                public const string SessionId = "SessionId";
                public const string UUID = "UUID";
                public const string EmisorRFC = "EmisorRFC";
                public const string EmisorRS = "EmisorRS";
                public const string ReceptorRFC = "ReceptorRFC";
                public const string ReceptorRS = "ReceptorRS";
                public const string FechaEmision = "FechaEmision";
                public const string FechaTimbrado = "FechaTimbrado";
                public const string Total = "Total";
                public const string TipoComprobante = "TipoComprobante";
                public const string FechaCancelacion = "FechaCancelacion";
            }
            public class CANCEnProceso {
                public const string UUID = "UUID";
                public const string EmisorRFC = "EmisorRFC";
                public const string ReceptorRFC = "ReceptorRFC";
                public const string Total = "Total";
                public const string TipoComprobante = "TipoComprobante";
            }
            public class Metadata
            {
                public const string UUID = "UUID";
                public const string RFCEmisor = "RFCEmisor";
                public const string RazonSocialEmisor = "RazonSocialEmisor";
                public const string RFCReceptor = "RFCReceptor";
                public const string RazonSocialReceptor = "RazonSocialReceptor";
                public const string FechaEmision = "FechaEmision";
                public const string FechaCertificacion = "FechaCertificacion";
                public const string TipoComprobante = "TipoComprobante";
                public const string Total = "Total";
                public const string Vigente = "Vigente";
                public const string FechaCancelacion = "FechaCancelacion";
            }
        }

        /// <summary>
        /// Element ids of the portal's query forms for received and issued CFDI. The search and
        /// scraping methods below use matching string literals rather than these constants, so a
        /// changed portal id has to be updated in both places.
        /// </summary>
        public class ControlNamesSAT
        {
            public class Received
            {
                public const string UUIDCtrl = "ctl00_MainContent_TxtUUID";
                public const string FolioCtrl = "ctl00_MainContent_RdoFolioFiscal";
                public const string DateCtrl = "ctl00_MainContent_RdoFechas";
                public const string RFCCtrl = "ctl00_MainContent_TxtRfcReceptor";
                public const string YearCtrl = "DdlAnio";
                public const string MonthCtrl = "ctl00_MainContent_CldFecha_DdlMes";
                public const string DayCtrl = "ctl00_MainContent_CldFecha_DdlDia";
                public const string InitialHourCtrl = "ctl00_MainContent_CldFecha_DdlHora";
                public const string InitialMinuteCtrl = "ctl00_MainContent_CldFecha_DdlMinuto";
                public const string InitialSecondCtrl = "ctl00_MainContent_CldFecha_DdlSegundo";
                public const string FinalHourCtrl = "ctl00_MainContent_CldFecha_DdlHoraFin";
                public const string FinalMinuteCtrl = "ctl00_MainContent_CldFecha_DdlMinutoFin";
                public const string FinalSecondCtrl = "ctl00_MainContent_CldFecha_DdlSegundofin";
                public const string SearchCtrl = "ctl00_MainContent_BtnBusqueda";
                public const string ProgressCtrl = "ctl00_MainContent_UpdateProgress1";
                public const string NoResultsCtrl = "ctl00_MainContent_PnlNoResultados";
                public const string SiResultCtrl = "ctl00_MainContent_PnlResultados";
                public const string ComplementCtrl = "ddlComplementos";
                public const string LimitPanelCtrl = "ctl00_MainContent_PnlLimiteRegistros";
                public const string StatusCtrl = "ctl00_MainContent_DdlEstadoComprobante";
                public const string StatusCurrentCtrl = "ddlVigente";
            }
            public class Invoice
            {
                public const string UUIDCtrl = "ctl00_MainContent_TxtUUID";
                public const string FolioCtrl = "ctl00_MainContent_RdoFolioFiscal";
                public const string DateCtrl = "ctl00_MainContent_RdoFechas";
                public const string RFCCtrl = "ctl00_MainContent_TxtRfcReceptor";
                public const string InitialDateCtrl = "ctl00_MainContent_CldFechaInicial2_Calendario_text";
                public const string FinalDateCtrl = "ctl00_MainContent_CldFechaFinal2_Calendario_text";
                public const string SearchCtrl = "ctl00_MainContent_BtnBusqueda";
                public const string ProgressCtrl = "ctl00_MainContent_UpdateProgress1";
                public const string InitialHourCtrl = "ctl00_MainContent_CldFechaInicial2_DdlHora";
                public const string InitialMinuteCtrl = "ctl00_MainContent_CldFechaInicial2_DdlMinuto";
                public const string InitialSecondCtrl = "ctl00_MainContent_CldFechaInicial2_DdlSegundo";
                public const string FinalHourCtrl = "ctl00_MainContent_CldFechaFinal2_DdlHora";
                public const string FinalMinuteCtrl = "ctl00_MainContent_CldFechaFinal2_DdlMinuto";
                public const string FinalSecondCtrl = "ctl00_MainContent_CldFechaFinal2_DdlSegundo";
                public const string NoResultsCtrl = "ctl00_MainContent_PnlNoResultados";
                public const string SiResultCtrl = "ctl00_MainContent_PnlResultados";
                public const string ComplementCtrl = "ddlComplementos";
                public const string LimitPanelCtrl = "ctl00_MainContent_PnlLimiteRegistros";
                public const string ResultTableCtrl = "ctl00_MainContent_tblResult";
                public const string StatusCtrl = "ctl00_MainContent_DdlEstadoComprobante";
                public const string StatusCurrentCtrl = "ddlVigente";
            }
        }

        /// <summary>
        /// Portal addresses. InvoicePage and ReceivedPage are the navigation targets when a search
        /// run has to restart on its query page.
        /// </summary>
        public class SATLinks
        {
            public const string MainPage = "https://portalcfdi.facturaelectronica.sat.gob.mx/";
            public const string FIELPage = "https://cfdiau.sat.gob.mx/nidp/app/login?id=SATx509Custom";
            public const string InvoicePage = "https://portalcfdi.facturaelectronica.sat.gob.mx/ConsultaEmisor.aspx/";
            public const string ReceivedPage = "https://portalcfdi.facturaelectronica.sat.gob.mx/ConsultaReceptor.aspx/";
            public const string LogoutPartPage = "https://cfdiau.sat.gob.mx/nidp/lofc.jsp";
            public const string LoginPartPage = "https://cfdiau.sat.gob.mx/nidp/wsfed/ep?id=SATUPCFDiCon";
            public const string LogoutLink = "/logout.aspx?salir=y";
        }

        #endregion

        #region Global variables

        private static string _currentLink;
        /// <summary>
        /// Last step recorded by this class; see SATStep for which values it writes.
        /// </summary>
        private static SATStep _currentStep;
        private static CFDIType _currentCFDIType;
        private static string _currentComplement;
        private static DateTime _currentInitialDate;
        private static DateTime _currentFinalDate;
        /// <summary>
        /// The rank being searched. Its Initial and Final are copied into CurrentInitialDate and
        /// CurrentFinalDate before the form is filled.
        /// </summary>
        private static Rank _currentRank;
        /// <summary>
        /// DownloadRunning, ImportRunning and ImportReceivedRunning are set true by the matching
        /// Launch method, so SetResults starts each helper process at most once. Nothing in this
        /// class sets them back to false.
        /// </summary>
        private static bool _downloadRunning;
        private static bool _importRunning;
        private static bool _importReceivedRunning;
        private static DataTable _cfdiTypeSelected;
        /// <summary>
        /// Work list of search windows (schema in VerifyRankColumns). Rows are never reordered, and
        /// Id order decides which unprocessed rank is taken next.
        /// </summary>
        private static DataTable _allRanks;
        /// <summary>
        /// Month rows for received CFDI, one per calendar month fully inside the requested span.
        /// Checked turns true once a month-wide search has been queued for that month.
        /// </summary>
        private static DataTable _monthsOfReceived;
        /// <summary>
        /// Rows scraped from one result page. SetResults clears and refills this table on every
        /// page before inserting it through the DAL.
        /// </summary>
        private static DataTable _satProcessCFDI;
        private static DataTable _satProcessCANC;
        private static DataTable _allComplements;
        private static DataTable _rfcs;
        private static DataTable _uuids;
        private static DataTable _cancEnProceso;
        private static CLS_SATProcess_Info _currentSettings;
        /// <summary>
        /// Shared configuration read by CanSearchMonth, GetMaestraFromMetadata and both
        /// initial-rank builders. It has to be assigned before any of them runs, or they throw on a
        /// null reference.
        /// </summary>
        public static CLS_GeneralConfig_Info GeneralConfig;
        private static bool _hasResultRanks;
        /// <summary>
        /// Two-step flag for the received month search. TrySearchMonth is raised when a month-wide
        /// rank is queued; TriedSearchMonth is raised when that search is actually sent with an
        /// empty day. NextRankReceived clears both once the outcome is handled.
        /// </summary>
        private static bool _triedSearchMonth;
        private static bool _trySearchMonth;
        /// <summary>
        /// Accumulated report text, one line per one-second window that still reached the TooMuch
        /// branch. Each line reads Date|-&lt;dd/MM/yyyy HH:mm:ss&gt;| More Than 500 Invoices.||
        /// followed by a newline.
        /// </summary>
        private static string _times500Invoices;
        private static string _times500Received;
        /// <summary>
        /// When true, SetResults collects cancellation data instead of inserting CFDI rows. When
        /// SearchCancelledInProcess is also true, it gathers only rows whose status cell reads En
        /// Proceso.
        /// </summary>
        private static bool _searchCancelled;
        private static bool _searchCancelledInProcess;
        /// <summary>
        /// Pairs of [UUID, cancellation date text] gathered for issued invoices by
        /// LoadSATCFDICancelled. SetResults replaces the list before each scrape.
        /// </summary>
        private static List<string[]> _uuidsCancelled;
        private static int _amountUUIDsCancelled;
        private static int _amountUUIDsInvoicesCancelled;
        private static int _amountUUIDsReceivedCancelled;
        private static bool _isAutoImport;
        /// <summary>
        /// Searches sent since the last restart, counted for invoice ranks and for both UUID
        /// lookups. When it reaches 200, the next call resets it and navigates back instead of
        /// searching.
        /// </summary>
        private static int _numClickSearch;
        /// <summary>
        /// Same budget as NumClickSearch, but counted only by NextRankReceived.
        /// </summary>
        private static int _numClickSearchReceived;
        private static bool _expiredNumClickSearch;
        private static bool _expiredNumClickSearchReceived;
        private static string _currentRFC;
        private static string _currentUUID;
        /// <summary>
        /// UUIDs already scraped in this run. It survives across ranks, so a CFDI that shows up
        /// again in a later window is not inserted twice. SetResults creates it on first use.
        /// </summary>
        private static List<string> _allUUIDs;
        /// <summary>
        /// Source of rank ids. AddRank assigns RankCount + 1 and then increments, so ids keep
        /// rising even after ClearRanksProcessed removes rows.
        /// </summary>
        private static int _rankCount;
        /// <summary>
        /// Switches the run from downloading (SetResults, saved cookies, helper processes) to
        /// collecting rows into dtMetadata and advancing ProgressMetadata.
        /// </summary>
        private static bool _isMetadata;
        private static DataTable _dtMetadata;
        private static CLS_CompaniaInfo _companyInfo;
        /// <summary>
        /// Progress bar for the metadata run. Its Tag carries the running totals that SetMetadata()
        /// parses and rewrites.
        /// </summary>
        private static ProgressBarControl _progressMetadata;
        /// <summary>
        /// While true, StartSATTimer uses a 60-second interval instead of 180 seconds.
        /// </summary>
        private static bool _isSelectingByDate;

        #endregion

        #region Public Properties

        public static string CurrentLink
        {
            get { return _currentLink; }
            set { _currentLink = value; }
        }
        public static SATStep CurrentStep
        {
            get { return _currentStep; }
            set { _currentStep = value; }
        }
        public static CFDIType CurrentCFDIType
        {
            get { return _currentCFDIType; }
            set { _currentCFDIType = value; }
        }
        public static string CurrentComplement
        {
            get { return _currentComplement; }
            set { _currentComplement = value; }
        }
        public static DateTime CurrentInitialDate
        {
            get { return _currentInitialDate; }
            set { _currentInitialDate = value; }
        }
        public static DateTime CurrentFinalDate
        {
            get { return _currentFinalDate; }
            set { _currentFinalDate = value; }
        }
        public static Rank CurrentRank
        {
            get { return _currentRank; }
            set { _currentRank = value; }
        }
        public static bool DownloadRunning
        {
            get { return _downloadRunning; }
            set { _downloadRunning = value; }
        }
        public static bool ImportRunning
        {
            get { return _importRunning; }
            set { _importRunning = value; }
        }
        public static bool ImportReceivedRunning
        {
            get { return _importReceivedRunning; }
            set { _importReceivedRunning = value; }
        }
        public static DataTable CFDITypeSelected
        {
            get { return _cfdiTypeSelected; }
            set { _cfdiTypeSelected = value; }
        }
        public static DataTable AllRanks
        {
            get { return _allRanks; }
            set { _allRanks = value; }
        }
        public static DataTable MonthsOfReceived
        {
            get { return _monthsOfReceived; }
            set { _monthsOfReceived = value; }
        }
        public static DataTable SATProcessCFDI
        {
            get { return _satProcessCFDI; }
            set { _satProcessCFDI = value; }
        }
        public static DataTable SATProcessCANC
        {
            get { return _satProcessCANC; }
            set { _satProcessCANC = value; }
        }
        public static DataTable AllComplements
        {
            get { return _allComplements; }
            set { _allComplements = value; }
        }
        public static DataTable RFCs
        {
            get { return _rfcs; }
            set { _rfcs = value; }
        }
        public static DataTable UUIDs
        {
            get { return _uuids; }
            set { _uuids = value; }
        }
        public static DataTable CANCEnProceso
        {
            get { return _cancEnProceso; }
            set { _cancEnProceso = value; }
        }

        public static CLS_SATProcess_Info CurrentSettings
        {
            get { return _currentSettings; }
            set { _currentSettings = value; }
        }
        public static bool HasResultRanks
        {
            get { return _hasResultRanks; }
            set { _hasResultRanks = value; }
        }
        public static bool TriedSearchMonth
        {
            get { return _triedSearchMonth; }
            set { _triedSearchMonth = value; }
        }
        public static bool TrySearchMonth
        {
            get { return _trySearchMonth; }
            set { _trySearchMonth = value; }
        }
        public static string Times500Invoices
        {
            get { return _times500Invoices; }
            set { _times500Invoices = value; }
        }
        public static string Times500Received
        {
            get { return _times500Received; }
            set { _times500Received = value; }
        }
        public static bool SearchCancelled
        {
            get { return _searchCancelled; }
            set { _searchCancelled = value; }
        }
        public static bool SearchCancelledInProcess
        {
            get { return _searchCancelledInProcess; }
            set { _searchCancelledInProcess = value; }
        }
        public static List<string[]> UUIDsCancelled
        {
            get { return _uuidsCancelled; }
            set { _uuidsCancelled = value; }
        }
        public static int AmountUUIDsCancelled
        {
            get { return _amountUUIDsCancelled; }
            set { _amountUUIDsCancelled = value; }
        }
        public static int AmountUUIDsInvoicesCancelled
        {
            get { return _amountUUIDsInvoicesCancelled; }
            set { _amountUUIDsInvoicesCancelled = value; }
        }
        public static int AmountUUIDsReceivedCancelled
        {
            get { return _amountUUIDsReceivedCancelled; }
            set { _amountUUIDsReceivedCancelled = value; }
        }
        public static bool IsAutoImport
        {
            get { return _isAutoImport; }
            set { _isAutoImport = value; }
        }
        public static int NumClickSearch
        {
            get { return _numClickSearch; }
            set { _numClickSearch = value; }
        }
        public static int NumClickSearchReceived
        {
            get { return _numClickSearchReceived; }
            set { _numClickSearchReceived = value; }
        }
        public static bool ExpiredNumClickSearch
        {
            get { return _expiredNumClickSearch; }
            set { _expiredNumClickSearch = value; }
        }
        public static bool ExpiredNumClickSearchReceived
        {
            get { return _expiredNumClickSearchReceived; }
            set { _expiredNumClickSearchReceived = value; }
        }
        public static string CurrentRFC
        {
            get { return _currentRFC; }
            set { _currentRFC = value; }
        }
        public static string CurrentUUID
        {
            get { return _currentUUID; }
            set { _currentUUID = value; }
        }
        public static List<string> AllUUIDs
        {
            get { return _allUUIDs; }
            set { _allUUIDs = value; }
        }
        public static int RankCount
        {
            get { return _rankCount; }
            set { _rankCount = value; }
        }
        public static bool IsMetadata
        {
            get { return _isMetadata; }
            set { _isMetadata = value; }
        }
        public static DataTable dtMetadata
        {
            get { return _dtMetadata; }
            set { _dtMetadata = value; }
        }
        public static CLS_CompaniaInfo CompanyInfo
        {
            get { return _companyInfo; }
            set { _companyInfo = value; }
        }
        public static ProgressBarControl ProgressMetadata
        {
            get { return _progressMetadata; }
            set { _progressMetadata = value; }
        }
        public static bool IsSelectingByDate
        {
            get { return _isSelectingByDate; }
            set { _isSelectingByDate = value; }
        }

        #endregion

        /// <summary>
        /// Looks up the complement code for a display text in AllComplements and returns the Value
        /// of the first matching row. With no match it returns 01. The combo argument is not read.
        /// AllComplements must already exist (VerifyComplementsTable), because Select on a null
        /// table throws.
        /// </summary>
        public static string GetValueFromCombo(ComboBoxEdit cmb, string Txt)
        {
            DataRow[] dr = AllComplements.Select(String.Format("{0}='{1}'", ColumnNames.Complements.Text, Txt));
            if (dr != null)
            {
                if (dr.Count() > 0)
                {
                    return dr[0][ColumnNames.Complements.Value].ToString();
                }
            }
            return "01"; // Factura como defualt
        }

        /// <summary>
        /// Reverse of GetValueFromCombo: returns the Text of the first row whose Value matches, and
        /// 01 when none does. It has the same precondition that AllComplements is built.
        /// </summary>
        public static string GetTextFromCombo(ComboBoxEdit cmb, string Value)
        {
            DataRow[] dr = AllComplements.Select(String.Format("{0}='{1}'", ColumnNames.Complements.Value, Value));
            if (dr != null)
            {
                if (dr.Count() > 0)
                {
                    return dr[0][ColumnNames.Complements.Text].ToString();
                }
            }
            return "01"; // Factura como defualt
        }

        /// <summary>
        /// Creates the table and its two string columns on first use, then appends the fixed
        /// code/text list and copies every Text into the combo items in table order. Each call
        /// appends the whole list again to both the table and the combo, so a second call leaves
        /// duplicate rows and items.
        /// </summary>
        public static void VerifyComplementsTable(ComboBoxEdit cmb)
        {
            if (AllComplements == null)
            {
                AllComplements = new DataTable("Complements");
            }
            if (AllComplements.Columns.Count == 0)
            {
                AllComplements.Columns.Add(new DataColumn(ColumnNames.Complements.Value, typeof(String)));
                AllComplements.Columns.Add(new DataColumn(ColumnNames.Complements.Text, typeof(String)));
            }

            AllComplements.Rows.Add(new object[] { "0", "FACTURA" });
            AllComplements.Rows.Add(new object[] { "P", "PAGO" });
            AllComplements.Rows.Add(new object[] { "52", "TICKET FACTURACIÓN" });
            AllComplements.Rows.Add(new object[] { "AE", "ACREDITAMIENTO ISN ESTATAL" });
            AllComplements.Rows.Add(new object[] { "AEC", "APLICACIÓN EJERCICIO" });
            AllComplements.Rows.Add(new object[] { "AEH", "APORTACIÓN EJERCICIO" });
            AllComplements.Rows.Add(new object[] { "AEM", "ACTUALIZACION ENTIDADES TRASPARENCIA FISCAL EMISOR" });
            AllComplements.Rows.Add(new object[] { "AER", "ACTUALIZACION ENTIDADES TRANSPARENCIA FISCAL RECEPTOR" });
            AllComplements.Rows.Add(new object[] { "APCEC", "APORTACIONES PATRONALES CONTRIBUCIONES ENTIDADES COORDINADA" });
            AllComplements.Rows.Add(new object[] { "APRH", "IMPORTES DEVENGADOS" });
            AllComplements.Rows.Add(new object[] { "AREH", "ARANCELARIA EJERCICIO" });
            AllComplements.Rows.Add(new object[] { "ASD", "COPARTICIPACIÓN EN LOS INGRESOS DERIVADOS DE LA VENTA FINAL DE" });
            AllComplements.Rows.Add(new object[] { "ASF", "COPARTICIPACIÓN EN INGRESOS DERIVADOS LA VENTA FINAL DE GASOLIN" });
            AllComplements.Rows.Add(new object[] { "ASG", "REENTEROS DERECHOS SOBRE HIDROCARBUROS" });
            AllComplements.Rows.Add(new object[] { "ASH", "APORTACION DERECHOS ADICIONALES SOBRE HIDROCARBUROS" });
            AllComplements.Rows.Add(new object[] { "ASI", "ESTÍMULO EXTRAFISCAL" });
            AllComplements.Rows.Add(new object[] { "ASJ", "IESPS IMPUESTO ESPECIAL CONTRIBUCIÓN HIDROCARBUROS" });
            AllComplements.Rows.Add(new object[] { "ASK", "APORTACIÓN PARA LA SEGURIDAD SOCIAL" });
            AllComplements.Rows.Add(new object[] { "AURPH", "ACTUALIZACIÓN RETENCIONES PRESTACIONES LABORALES" });
            AllComplements.Rows.Add(new object[] { "AUSUA", "AJUSTE MENSUAL DE SUBSIDIO PARA EL EMPLEO" });
            AllComplements.Rows.Add(new object[] { "C1", "CORRECCIÓN" });
            AllComplements.Rows.Add(new object[] { "CAL", "CALIFICACIÓN" });
            AllComplements.Rows.Add(new object[] { "CIAA", "CONTRIBUCIONES Y APORTACIONES" });
            AllComplements.Rows.Add(new object[] { "COFVHP", "CONST Y OTRAS FUENTES VIVIENDA HUELLA PATRIMONIAL" });
            AllComplements.Rows.Add(new object[] { "CSD", "CONTRIBUCIONES ESTADOS MUNICIPIOS" });
            AllComplements.Rows.Add(new object[] { "CSEH", "CONTRIBUCIONES SOCIAL EJERCICIO" });
            AllComplements.Rows.Add(new object[] { "CSF", "CONTRIBUCIONES DEL SISTEMA DE FLOTILLAS" });
            AllComplements.Rows.Add(new object[] { "CSG", "CONTRIBUCIONES ELECTRIFICACIÓN RURAL Y COLONIAS POBRES" });
            AllComplements.Rows.Add(new object[] { "CSH", "CONTRIBUCIONES Derivado de Licitaciones a Entidades Coordinadas" });
            AllComplements.Rows.Add(new object[] { "PNH", "PENSIONES" });
            AllComplements.Rows.Add(new object[] { "PXH", "PENSIONES" });
            AllComplements.Rows.Add(new object[] { "CSJ", "CONTRIBUCIONES ENTIDADES COORDINADAS" });
            AllComplements.Rows.Add(new object[] { "CSK", "CONTRIBUCIONES PERSONAL PROPIO" });
            AllComplements.Rows.Add(new object[] { "CSL", "CONTRIBUCIONES REALIZADAS A ISSSTE" });
            AllComplements.Rows.Add(new object[] { "CSLH", "CONTRIBUCIONES LABORAL EJERCICIO" });

            foreach (DataRow row in AllComplements.Rows)
            {
                cmb.Properties.Items.Add(row[ColumnNames.Complements.Text]);
            }
        }

        /// <summary>
        /// Builds CFDITypeSelected once. Making Id the primary key is what lets Rows.Find in
        /// SetCFDITypeAsFinished work, and it also makes Select return rows in type order.
        /// </summary>
        private static void Init()
        {
            if (CFDITypeSelected == null)
            {
                CFDITypeSelected = new DataTable("CFDITypeSelected");
            }
            if (CFDITypeSelected.Columns.Count == 0)
            {
                CFDITypeSelected.Columns.Add(new DataColumn(ColumnNames.CFDITypeSelected.Id, typeof(Int32)));
                CFDITypeSelected.Columns.Add(new DataColumn(ColumnNames.CFDITypeSelected.Finished, typeof(Boolean)));

                CFDITypeSelected.PrimaryKey = new DataColumn[] { CFDITypeSelected.Columns[ColumnNames.CFDITypeSelected.Id] };
            }

        }
        /// <summary>
        /// Queues a CFDI type as not yet finished. Because Id is the primary key, adding the same
        /// type twice throws a ConstraintException.
        /// </summary>
        public static void AddCFDIType(CFDIType Id)
        {
            Init();
            DataRow row = CFDITypeSelected.NewRow();
            row[ColumnNames.CFDITypeSelected.Id] = Id;
            row[ColumnNames.CFDITypeSelected.Finished] = false;
            CFDITypeSelected.Rows.Add(row);
        }
        /// <summary>
        /// Finds the row by primary key three times. A type that was never added makes Find return
        /// null, which throws a NullReferenceException here.
        /// </summary>
        public static void SetCFDITypeAsFinished(CFDIType Id)
        {
            CFDITypeSelected.Rows.Find((Int32)Id).BeginEdit();
            CFDITypeSelected.Rows.Find((Int32)Id)[ColumnNames.CFDITypeSelected.Finished] = true;
            CFDITypeSelected.Rows.Find((Int32)Id).EndEdit();
        }
        /// <summary>
        /// True while at least one selected type is unfinished. Callers use it as the guard before
        /// GetNextType.
        /// </summary>
        public static Boolean CanFindCFDIType()
        {
            return CFDITypeSelected.Select(String.Format("{0}=false", ColumnNames.CFDITypeSelected.Finished)).Count() > 0;
        }
        /// <summary>
        /// Returns the first unfinished type in primary-key order, so Invoice (0) is taken before
        /// Received (1) when both are pending. With none pending, the [0] index throws, which is
        /// why CanFindCFDIType is checked first.
        /// </summary>
        public static CFDIType GetNextType()
        {
            return (CFDIType)CFDITypeSelected.Select(String.Format("{0}=false", ColumnNames.CFDITypeSelected.Finished))[0][ColumnNames.CFDITypeSelected.Id];
        }
        public static void SetAllCFDITypeAsFinished()
        {
            for (Int32 i = 0; i < CFDITypeSelected.Rows.Count; i++)
            {
                CFDITypeSelected.Rows[i].BeginEdit();
                CFDITypeSelected.Rows[i][ColumnNames.CFDITypeSelected.Finished] = true;
                CFDITypeSelected.Rows[i].EndEdit();
            }
        }

        /// <summary>
        /// Creates AllRanks once with its schema. Processed is false while a rank waits.
        /// CanDownload stays DBNull until the rank is searched, then becomes true if a result table
        /// came back and false otherwise. ParentId is 0 for ranks built at setup and the Id of the
        /// split rank for its two halves. The Id primary key backs Rows.Find in UpdateRank.
        /// </summary>
        public static void VerifyRankColumns()
        {
            if (AllRanks == null)
            {
                AllRanks = new DataTable("Ranks");
            }
            if (AllRanks.Columns.Count == 0)
            {
                AllRanks.Columns.Add(new DataColumn(ColumnNames.Ranks.Id, typeof(Int32)));
                AllRanks.Columns.Add(new DataColumn(ColumnNames.Ranks.InitialDate, typeof(DateTime)));
                AllRanks.Columns.Add(new DataColumn(ColumnNames.Ranks.FinalDate, typeof(DateTime)));
                AllRanks.Columns.Add(new DataColumn(ColumnNames.Ranks.CFDIType, typeof(Int32)));
                AllRanks.Columns.Add(new DataColumn(ColumnNames.Ranks.ParentId, typeof(Int32)));
                AllRanks.Columns.Add(new DataColumn(ColumnNames.Ranks.Processed, typeof(Boolean)));
                AllRanks.Columns.Add(new DataColumn(ColumnNames.Ranks.CanDownload, typeof(bool)));

                AllRanks.PrimaryKey = new DataColumn[] { AllRanks.Columns[ColumnNames.Ranks.Id] };
            }
        }
        /// <summary>
        /// Appends an unprocessed rank with a fresh id. For example, with RankCount 5 the new row
        /// gets Id 6 and RankCount becomes 6. Since GetLastRankToProcess takes the highest
        /// unprocessed Id, the rank added last is the next one searched.
        /// </summary>
        public static void AddRank(DateTime Initial, DateTime Final, CFDIType T, Int32 ParentId)
        {
            VerifyRankColumns();
            DataRow row = AllRanks.NewRow();
            row[ColumnNames.Ranks.InitialDate] = Initial;
            row[ColumnNames.Ranks.FinalDate] = Final;
            row[ColumnNames.Ranks.CFDIType] = T;
            row[ColumnNames.Ranks.ParentId] = ParentId;
            row[ColumnNames.Ranks.Processed] = false;
            row[ColumnNames.Ranks.CanDownload] = DBNull.Value;
            row[ColumnNames.Ranks.Id] = RankCount + 1;
            AllRanks.Rows.Add(row);

            RankCount++;
        }
        /// <summary>
        /// Marks a rank as searched and records whether it produced results. The Id must exist:
        /// GetIdRank returns 0 when nothing matched, Find(0) then yields null, and the next line
        /// throws.
        /// </summary>
        public static void UpdateRank(Int32 Id, Boolean CanDownload)
        {
            AllRanks.Rows.Find(Id).BeginEdit();
            AllRanks.Rows.Find(Id)[ColumnNames.Ranks.Processed] = true;
            AllRanks.Rows.Find(Id)[ColumnNames.Ranks.CanDownload] = CanDownload;
            AllRanks.Rows.Find(Id).EndEdit();
        }
        /// <summary>
        /// Marks every rank, of either CFDI type, whose start falls inside the calendar month. For
        /// a 31-day month, min is the 1st at 00:00:00 and max is the 31st at 23:59:59.
        /// NextRankReceived uses it after a month-wide search so the day ranks of that month are
        /// not searched again.
        /// </summary>
        public static void UpdateRankByMonth(Int32 yy, Int32 mm, Boolean CanDownload)
        {
            DateTime min = new DateTime(yy, mm, 1);
            DateTime max = min.AddMonths(1).AddSeconds(-1);

            for (Int32 i = 0; i < AllRanks.Rows.Count; i++)
            {
                DateTime current = Convert.ToDateTime(AllRanks.Rows[i][ColumnNames.Ranks.InitialDate]);
                if (current >= min && current <= max)
                {
                    AllRanks.Rows[i].BeginEdit();
                    AllRanks.Rows[i][ColumnNames.Ranks.Processed] = true;
                    AllRanks.Rows[i][ColumnNames.Ranks.CanDownload] = CanDownload;
                    AllRanks.Rows[i].EndEdit();
                }
            }
        }
        /// <summary>
        /// Finds a rank by exact start, end and type and returns its Id, or 0 when none matches.
        /// The DateTime values are formatted into the filter text with the current culture, and
        /// they only match if the filter parser reads them back to the same instants.
        /// </summary>
        public static Int32 GetIdRank(DateTime Initial, DateTime Final, CFDIType T)
        {
            Int32 Id = 0;
            String Cond = String.Format("{0}='{1}' AND {2}='{3}' AND {4}={5}", ColumnNames.Ranks.InitialDate, Initial, ColumnNames.Ranks.FinalDate, Final, ColumnNames.Ranks.CFDIType, (Int32)T);
            DataRow[] dr = AllRanks.Select(Cond);
            if (dr != null)
            {
                if (dr.Count() > 0)
                {
                    Id = (Int32)dr[0][ColumnNames.Ranks.Id];
                }
            }
            return Id;
        }
        /// <summary>
        /// Select without a sort order returns rows in primary-key order, so the last element is
        /// the unprocessed rank of type T with the highest Id, that is, the one added most
        /// recently. The rank list therefore behaves as a stack. When nothing is left, the default
        /// Rank (Final in year 1) comes back.
        /// </summary>
        public static Rank GetLastRankToProcess(CFDIType T)
        {
            Rank R = new Rank();
            String Cond = String.Format("{0}={1} AND {2}={3}", ColumnNames.Ranks.Processed, false, ColumnNames.Ranks.CFDIType, (Int32)T);
            DataRow[] dr = AllRanks.Select(Cond);
            if (dr != null)
            {
                if (dr.Count() > 0)
                {
                    R.Initial = (DateTime)dr[dr.Count() - 1][ColumnNames.Ranks.InitialDate];
                    R.Final = (DateTime)dr[dr.Count() - 1][ColumnNames.Ranks.FinalDate];
                    R.CFDI = (CFDIType)dr[dr.Count() - 1][ColumnNames.Ranks.CFDIType];
                }
            }
            return R;
        }
        /// <summary>
        /// Marks every waiting rank, of both types, as processed so no further search picks any of
        /// them.
        /// </summary>
        public static void SetAllRanksAsProcessed()
        {
            String Cond = String.Format("{0}={1}", ColumnNames.Ranks.Processed, false);
            foreach (DataRow dr in AllRanks.Select(Cond))
            {
                dr.BeginEdit();
                dr[ColumnNames.Ranks.Processed] = true;
                dr.EndEdit();
            }
        }
        /// <summary>
        /// Removes only the processed ranks of type T. Unprocessed ones stay, so the pass resumes
        /// with them after the query page is reloaded. Matching rows are collected first and
        /// removed afterwards, because removing from AllRanks.Rows inside its own foreach would
        /// invalidate the enumerator.
        /// </summary>
        public static void ClearRanksProcessed(CFDIType T)
        {
            DataRow TmpRow = null;
            List<DataRow> RowToDelete = new List<DataRow>();
            String Cond = String.Format("{0}={1} AND {2}={3}", ColumnNames.Ranks.CFDIType, (Int32)T, ColumnNames.Ranks.Processed, true);
            foreach (DataRow dr in AllRanks.Rows)
            {
                TmpRow = dr;
                if ((Int32)TmpRow[ColumnNames.Ranks.CFDIType] != (Int32)T)
                {
                    continue;
                }
                if ((Boolean)TmpRow[ColumnNames.Ranks.Processed])
                {
                    RowToDelete.Add(TmpRow);
                }
            }
            foreach (DataRow dr in RowToDelete)
            {
                AllRanks.Rows.Remove(dr);
            }
        }

        /// <summary>
        /// Creates MonthsOfReceived once. It has no primary key; rows are found by exact StartMonth
        /// and EndMonth match.
        /// </summary>
        public static void VerifyMonthColumns()
        {
            if (MonthsOfReceived == null)
            {
                MonthsOfReceived = new DataTable("MonthsOfReceived");
            }
            if (MonthsOfReceived.Columns.Count == 0)
            {
                MonthsOfReceived.Columns.Add(new DataColumn(ColumnNames.MonthsReceived.StartMonth, typeof(DateTime)));
                MonthsOfReceived.Columns.Add(new DataColumn(ColumnNames.MonthsReceived.EndMonth, typeof(DateTime)));
                MonthsOfReceived.Columns.Add(new DataColumn(ColumnNames.MonthsReceived.Checked, typeof(Boolean)));
            }
        }
        /// <summary>
        /// Stores a month window unchecked. SetInitialsRanksReceived calls it only for months that
        /// start on the 1st at midnight.
        /// </summary>
        public static void AddMonthReceived(DateTime i, DateTime f)
        {
            VerifyMonthColumns();
            DataRow row = MonthsOfReceived.NewRow();
            row[ColumnNames.MonthsReceived.StartMonth] = i;
            row[ColumnNames.MonthsReceived.EndMonth] = f;
            row[ColumnNames.MonthsReceived.Checked] = false;
            MonthsOfReceived.Rows.Add(row);
        }
        /// <summary>
        /// Rebuilds the month end as last day + 1 day - 1 second (for a 30-day month, the 30th at
        /// 23:59:59) and marks the row starting exactly at i as Checked. If no row matches, the
        /// table is left unchanged. MonthsOfReceived must exist; the only caller here runs after
        /// CanSearchMonth confirmed that.
        /// </summary>
        public static void CheckMonth(DateTime i)
        {
            Int32 days = DateTime.DaysInMonth(i.Year, i.Month);

            DateTime fin = new DateTime(i.Year, i.Month, days);
            fin = fin.AddDays(1).AddSeconds(-1);

            DataRow[] m = MonthsOfReceived.Select(String.Format("{0}='{1}' AND {2}='{3}'", ColumnNames.MonthsReceived.StartMonth, i, ColumnNames.MonthsReceived.EndMonth, fin));
            if (m != null)
            {
                if (m.Count() > 0)
                {
                    m[0].BeginEdit();
                    m[0][ColumnNames.MonthsReceived.Checked] = true;
                    m[0].EndEdit();
                }
            }
        }

        /// <summary>
        /// True only when GeneralConfig.TryMonth is on and an unchecked month row starts exactly at
        /// initial and ends at that month's last second. Month rows start on the 1st at 00:00:00,
        /// so a rank starting on the 5th, or at 01:00 on the 1st, never qualifies.
        /// </summary>
        public static Boolean CanSearchMonth(DateTime initial)
        {
            if (!GeneralConfig.TryMonth)
            {
                return false;
            }
            if (MonthsOfReceived == null)
            {
                return false;
            }
            if (MonthsOfReceived.Rows.Count == 0)
            {
                return false;
            }
            Int32 days = DateTime.DaysInMonth(initial.Year, initial.Month);

            DateTime fin = new DateTime(initial.Year, initial.Month, days);
            fin = fin.AddDays(1).AddSeconds(-1);

            DataRow[] m = MonthsOfReceived.Select(String.Format("{0}='{1}' AND {2}='{3}' AND {4}={5}", ColumnNames.MonthsReceived.StartMonth, initial, ColumnNames.MonthsReceived.EndMonth, fin, ColumnNames.MonthsReceived.Checked, false));
            if (m != null)
            {
                if (m.Count() > 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Creates the scrape table once. Downloaded, Imported and Cancelled hold integer 0/1
        /// flags. DateCancellation stays DBNull unless the row is cancelled.
        /// </summary>
        public static void VerifySATProcessCFDIColumns()
        {
            if (SATProcessCFDI == null)
            {
                SATProcessCFDI = new DataTable("SATProcessCFDI");
            }
            if (SATProcessCFDI.Columns.Count == 0)
            {
                SATProcessCFDI.Columns.Add(new DataColumn(ColumnNames.SATProcessCFDI.SessionId, typeof(Int32)));
                SATProcessCFDI.Columns.Add(new DataColumn(ColumnNames.SATProcessCFDI.UUID, typeof(String)));
                SATProcessCFDI.Columns.Add(new DataColumn(ColumnNames.SATProcessCFDI.URL, typeof(String)));
                SATProcessCFDI.Columns.Add(new DataColumn(ColumnNames.SATProcessCFDI.CFDIType, typeof(Int32)));
                SATProcessCFDI.Columns.Add(new DataColumn(ColumnNames.SATProcessCFDI.Downloaded, typeof(Int32)));
                SATProcessCFDI.Columns.Add(new DataColumn(ColumnNames.SATProcessCFDI.Imported, typeof(Int32)));
                SATProcessCFDI.Columns.Add(new DataColumn(ColumnNames.SATProcessCFDI.Cancelled, typeof(Int32)));
                SATProcessCFDI.Columns.Add(new DataColumn(ColumnNames.SATProcessCFDI.DateCancellation, typeof(DateTime)));
            }
        }

        /// <summary>
        /// Creates the cancellation table once. For received CFDI, LoadSATProcessCFDI fills every
        /// column. LoadSATCFDICancelled fills only UUID and FechaCancelacion.
        /// </summary>
        public static void VerifySATProcessCANCColumns()
        {
            if (SATProcessCANC == null)
            {
                SATProcessCANC = new DataTable("SATProcessCANC");
            }
            if (SATProcessCANC.Columns.Count == 0)
            {
                SATProcessCANC.Columns.Add(new DataColumn(ColumnNames.SATProcessCANC.SessionId, typeof(Int32)));
                SATProcessCANC.Columns.Add(new DataColumn(ColumnNames.SATProcessCANC.UUID, typeof(String)));
                SATProcessCANC.Columns.Add(new DataColumn(ColumnNames.SATProcessCANC.EmisorRFC, typeof(String)));
                SATProcessCANC.Columns.Add(new DataColumn(ColumnNames.SATProcessCANC.EmisorRS, typeof(String)));
                SATProcessCANC.Columns.Add(new DataColumn(ColumnNames.SATProcessCANC.ReceptorRFC, typeof(String)));
                SATProcessCANC.Columns.Add(new DataColumn(ColumnNames.SATProcessCANC.ReceptorRS, typeof(String)));
                SATProcessCANC.Columns.Add(new DataColumn(ColumnNames.SATProcessCANC.FechaEmision, typeof(DateTime)));
                SATProcessCANC.Columns.Add(new DataColumn(ColumnNames.SATProcessCANC.FechaTimbrado, typeof(DateTime)));
                SATProcessCANC.Columns.Add(new DataColumn(ColumnNames.SATProcessCANC.Total, typeof(Decimal)));
                SATProcessCANC.Columns.Add(new DataColumn(ColumnNames.SATProcessCANC.TipoComprobante, typeof(String)));
                SATProcessCANC.Columns.Add(new DataColumn(ColumnNames.SATProcessCANC.FechaCancelacion, typeof(DateTime)));
            }
        }

        /// <summary>
        /// Creates dtMetadata once. SetMetadata(WebBrowser) appends to it on every result page and
        /// never clears it, so it accumulates the whole run.
        /// </summary>
        public static void VerifyMetadataColumns()
        {
            if (dtMetadata == null)
            {
                dtMetadata = new DataTable("dtMetadata");
            }
            if (dtMetadata.Columns.Count == 0)
            {
                dtMetadata.Columns.Add(new DataColumn(ColumnNames.Metadata.UUID, typeof(String)));
                dtMetadata.Columns.Add(new DataColumn(ColumnNames.Metadata.RFCEmisor, typeof(String)));
                dtMetadata.Columns.Add(new DataColumn(ColumnNames.Metadata.RazonSocialEmisor, typeof(String)));
                dtMetadata.Columns.Add(new DataColumn(ColumnNames.Metadata.RFCReceptor, typeof(String)));
                dtMetadata.Columns.Add(new DataColumn(ColumnNames.Metadata.RazonSocialReceptor, typeof(String)));
                dtMetadata.Columns.Add(new DataColumn(ColumnNames.Metadata.FechaEmision, typeof(DateTime)));
                dtMetadata.Columns.Add(new DataColumn(ColumnNames.Metadata.FechaCertificacion, typeof(DateTime)));
                dtMetadata.Columns.Add(new DataColumn(ColumnNames.Metadata.TipoComprobante, typeof(String)));
                dtMetadata.Columns.Add(new DataColumn(ColumnNames.Metadata.Total, typeof(Decimal)));
                dtMetadata.Columns.Add(new DataColumn(ColumnNames.Metadata.Vigente, typeof(Boolean)));
                dtMetadata.Columns.Add(new DataColumn(ColumnNames.Metadata.FechaCancelacion, typeof(DateTime)));
            }
        }

        /// <summary>
        /// Maps one metadata row to a master record and returns null for a null row. Year and month
        /// come from the emission date when GeneralConfig.TipoFecha is Emisión and from the
        /// certification date otherwise. Origen is Invoice when the emitter RFC equals
        /// CompanyInfo.Rfc and Received otherwise, and it selects the unclassified grouping (Id 0
        /// if none). A DBNull Total becomes 0, a DBNull cancellation date becomes the default
        /// DateTime, and Cancelado is the negation of Vigente.
        /// </summary>
        public CLS_gMaestraInfo GetMaestraFromMetadata(DataRow rw)
        {
            if (rw == null) return null;

            var M = new CLS_IoXML_BAL();

            DateTime dt = GeneralConfig.TipoFecha == "Emisión" ? Convert.ToDateTime(rw[ColumnNames.Metadata.FechaEmision].ToString()) : Convert.ToDateTime(rw[ColumnNames.Metadata.FechaCertificacion].ToString());
            int Yr = dt.Year;
            string Mo = M.GetMonthName(dt);
            string t = M.getTipoComprobante(rw[ColumnNames.Metadata.TipoComprobante].ToString());
            string Origen = (rw[ColumnNames.Metadata.RFCEmisor].ToString() == CompanyInfo.Rfc) ? "Invoice" : "Received";

            var A = new CLS_AgrupacionesSAT_BAL().GetAgrupacionSinClasificar(Origen, t);
            var IdSinClasif = (A != null) ? A.Id : 0;

            return new CLS_gMaestraInfo()
            {
                uuid = rw[ColumnNames.Metadata.UUID].ToString(),
                RFCEmisor = rw[ColumnNames.Metadata.RFCEmisor].ToString(),
                RazonSocialEmisor = rw[ColumnNames.Metadata.RazonSocialEmisor].ToString(),
                RFCReceptor = rw[ColumnNames.Metadata.RFCReceptor].ToString(),
                RazonSocialReceptor = rw[ColumnNames.Metadata.RazonSocialReceptor].ToString(),
                FechaFacturacion = Convert.ToDateTime(rw[ColumnNames.Metadata.FechaEmision].ToString()),
                FechaTimbrado = Convert.ToDateTime(rw[ColumnNames.Metadata.FechaCertificacion].ToString()),
                Total = rw[ColumnNames.Metadata.Total] != DBNull.Value ? Convert.ToDouble(rw[ColumnNames.Metadata.Total]) : 0,
                TipoComprobante = t,
                Cancelado = !Convert.ToBoolean(rw[ColumnNames.Metadata.Vigente].ToString()),
                FechaCancelacion = rw[ColumnNames.Metadata.FechaCancelacion] == DBNull.Value ? new DateTime() : Convert.ToDateTime(rw[ColumnNames.Metadata.FechaCancelacion]),
                Origen = Origen,
                Mes = Mo,
                Año = Yr,
                AgrupacionId = IdSinClasif
            };
        }

        /// <summary>
        /// Copies the identifying fields of a master record into a voucher record, including its ID
        /// as IdgMaestra. A null argument throws.
        /// </summary>
        public CLS_gComprobanteInfo GetComprobanteFromMaestra(CLS_gMaestraInfo gInfo)
        {
            return new CLS_gComprobanteInfo()
            {
                IdgMaestra = gInfo.ID,
                UUID = gInfo.uuid,
                Total = gInfo.Total,
                InvoiceDate = gInfo.FechaFacturacion,
                FechaTimbrado = gInfo.FechaTimbrado,
                EmisorRFC = gInfo.RFCEmisor,
                EmisorRazonSocial = gInfo.RazonSocialEmisor,
                ReceptorRFC = gInfo.RFCReceptor,
                ReceptorRazonSocial = gInfo.RazonSocialReceptor
            };
        }

        /// <summary>
        /// Creates the in-process cancellation table once. LoadCANCEnProceso only appends to it and
        /// does not clear it.
        /// </summary>
        public static void VerifyCANCEnProcesoColumns()
        {
            if (CANCEnProceso == null) 
            {
                CANCEnProceso = new DataTable("CancelacionEnProceso");
            }
            if (CANCEnProceso.Columns.Count == 0)
            {
                CANCEnProceso.Columns.Add(new DataColumn(ColumnNames.CANCEnProceso.UUID, typeof(String)));
                CANCEnProceso.Columns.Add(new DataColumn(ColumnNames.CANCEnProceso.EmisorRFC, typeof(String)));
                CANCEnProceso.Columns.Add(new DataColumn(ColumnNames.CANCEnProceso.ReceptorRFC, typeof(String)));
                CANCEnProceso.Columns.Add(new DataColumn(ColumnNames.CANCEnProceso.Total, typeof(Decimal)));
                CANCEnProceso.Columns.Add(new DataColumn(ColumnNames.CANCEnProceso.TipoComprobante, typeof(Int32)));
            }
        }

        /// <summary>
        /// Instance property that no method in this class reads; every method here takes the
        /// browser as a parameter.
        /// </summary>
        public WebBrowser SATWebBrowser { get; set; }

        /// <summary>
        /// Selects the date-interval mode on the query page and waits, while pumping messages, for
        /// the interval section to appear. It returns NoOpenSession if the 60-second timer fires
        /// first and an empty string on success. Both CFDI types click the same radio and wait on
        /// the same element.
        /// </summary>
        public static string SelectByDate(WebBrowser SATWebBrowser)
        {
            // Seleccionamos buscar por intervalo de fecha y esperamos a que se muestre la sección de intervalo
            CurrentStep = SATStep.GoToSelectByDate;
            if (CurrentCFDIType == CFDIType.Invoice)
            {
                // Clicking the date radio makes the portal show the interval section; the loop
                // below waits until it has.
                SATWebBrowser.Document.GetElementById("ctl00_MainContent_RdoFechas").InvokeMember("click");

                IsSelectingByDate = true;

                StartSATTimer();

                while (true)
                {
                    if(IsExpirationSATSession())
                    {
                        return "NoOpenSession";
                    }

                    // The loop blocks the UI thread, so DoEvents is what lets the browser process
                    // the postback and lets the WinForms timer's Tick run at all.
                    Application.DoEvents();

                    HtmlElement div = SATWebBrowser.Document.GetElementById("ctl00_MainContent_TxtRfcReceptor");

                    // Treats the section as visible once the RFC text box exists and its style
                    // attribute is anything other than the literal text style.
                    if (div != null && !String.Equals(div.GetAttribute("style"), "style"))
                    {
                        break; // Salgo del while cuando se muestre la sección de búsqueda por intervalos
                    }
                }

                StopSATTimer();

                IsSelectingByDate = false;
            }
            else if (CurrentCFDIType == CFDIType.Received)
            {
                SATWebBrowser.Document.GetElementById("ctl00_MainContent_RdoFechas").InvokeMember("click");

                IsSelectingByDate = true;

                StartSATTimer();

                while (true)
                {
                    if (IsExpirationSATSession())
                    {
                        return "NoOpenSession";
                    }

                    Application.DoEvents();

                    HtmlElement div = SATWebBrowser.Document.GetElementById("ctl00_MainContent_TxtRfcReceptor");

                    if (div != null && !String.Equals(div.GetAttribute("style"), "style"))
                    {
                        break; // Salgo del while cuando se muestre la sección de búsqueda por intervalos
                    }
                }

                StopSATTimer();
                IsSelectingByDate = false;
            }
            return string.Empty;
        }
        /// <summary>
        /// Searches invoice ranks one after another by calling itself after each outcome. The chain
        /// ends when no unprocessed invoice rank is left, after 200 clicks, or when the timer
        /// expires. Each call takes the newest rank, fills the form, waits for an outcome and then
        /// marks the rank, splits it, or scrapes its results.
        /// </summary>
        public void NextRankInvoice(WebBrowser SATWebBrowser, CLS_SATProgress SATProgress)
        {
            HasResultRanks = false;
            CurrentRank = GetLastRankToProcess(CFDIType.Invoice);
            // Year 1 is the default DateTime, meaning GetLastRankToProcess found no waiting
            // invoice rank.
            if (CurrentRank.Final.Year == 1)
            {
                return;
            }

            CurrentInitialDate = CurrentRank.Initial;
            CurrentFinalDate = CurrentRank.Final;            

            Int32 Id = GetIdRank(CurrentInitialDate, CurrentFinalDate, CFDIType.Invoice);

            // si ya se obtuvieron 200 clicks para buscar
            ExpiredNumClickSearch = false;
            // After 200 searches the run restarts from the query page. Processed ranks are
            // dropped, the counter resets, and the current rank, still unprocessed, is picked
            // again on the next call.
            if (NumClickSearch == 200)
            {
                // se elimina de rangos en proceso
                ClearRanksProcessed(CFDIType.Invoice);

                NumClickSearch = 0;
                ExpiredNumClickSearch = true;
                CurrentStep = SATStep.IntoSelectCFDIType;
                SATWebBrowser.Navigate(SATLinks.InvoicePage);

                // NoOpenSession
                return;
            }

            // Counted before the click, so the 200th search is sent and the 201st call takes the
            // restart branch.
            NumClickSearch++;

            // Start and end go in as dd/MM/yyyy text plus separate hour, minute and second
            // dropdown values. For example, 13:05:09 sets 13, 5 and 9, with no zero padding.
            SATWebBrowser.Document.GetElementById("ctl00_MainContent_CldFechaInicial2_Calendario_text").InnerText = CurrentInitialDate.ToString("dd/MM/yyyy");
            SATWebBrowser.Document.GetElementById("ctl00_MainContent_CldFechaInicial2_DdlHora").SetAttribute("value", CurrentInitialDate.Hour.ToString());
            SATWebBrowser.Document.GetElementById("ctl00_MainContent_CldFechaInicial2_DdlMinuto").SetAttribute("value", CurrentInitialDate.Minute.ToString());
            SATWebBrowser.Document.GetElementById("ctl00_MainContent_CldFechaInicial2_DdlSegundo").SetAttribute("value", CurrentInitialDate.Second.ToString());
            SATWebBrowser.Document.GetElementById("ctl00_MainContent_CldFechaFinal2_Calendario_text").InnerText = CurrentFinalDate.ToString("dd/MM/yyyy");
            SATWebBrowser.Document.GetElementById("ctl00_MainContent_CldFechaFinal2_DdlHora").SetAttribute("value", CurrentFinalDate.Hour.ToString());
            SATWebBrowser.Document.GetElementById("ctl00_MainContent_CldFechaFinal2_DdlMinuto").SetAttribute("value", CurrentFinalDate.Minute.ToString());
            SATWebBrowser.Document.GetElementById("ctl00_MainContent_CldFechaFinal2_DdlSegundo").SetAttribute("value", CurrentFinalDate.Second.ToString());
            
            // The complement filter is only set when the settings carry a value; otherwise the
            // dropdown keeps whatever the page shows.
            if (!String.IsNullOrEmpty(CurrentSettings.Complement))
            {
                SATWebBrowser.Document.GetElementById("ddlComplementos").SetAttribute("value", CurrentSettings.Complement);
            }
            // A non-empty CurrentRFC restricts the search to that counterpart RFC. The same value
            // later stops progress refreshes, which follow only unfiltered runs.
            if (!String.IsNullOrEmpty(CurrentRFC) && CurrentCFDIType == CFDIType.Invoice)
            {
                SATWebBrowser.Document.GetElementById("ctl00_MainContent_TxtRfcReceptor").SetAttribute("value", CurrentRFC);
                
            }
            if (SearchCancelled)
            {
                SATWebBrowser.Document.GetElementById("ddlVigente").SetAttribute("value", "0");
            }
            // Runs after the SearchCancelled block, so when both flags are set, ddlVigente ends up
            // at 1.
            if (SearchCancelledInProcess)
            {
                SATWebBrowser.Document.GetElementById("ddlVigente").SetAttribute("value", "1");
                SATWebBrowser.Document.GetElementById("ctl00_MainContent_DdlEstadoComprobante").SetAttribute("value", "1");
            }
           
            SATWebBrowser.Document.GetElementById("ctl00_MainContent_BtnBusqueda").InvokeMember("click");
            Int32 cnt = 0;
            Boolean TooMuch = false; // cuando no hay datos
            Boolean Exceded = false;
            // Blocks for a second after the click so the postback can start before the first poll;
            // otherwise the poll could read the page as it was before the search.
            Thread.Sleep(1000);

            // Starts the 180-second limit for this search. SATTimer_Tick sets the expiry flag that
            // the loop checks first on each pass.
            StartSATTimer();

            while (true)
            {
                if (IsExpirationSATSession())
                {
                    break;
                }
                Application.DoEvents();

                HtmlElement divUpdateProgress = SATWebBrowser.Document.GetElementById("ctl00_MainContent_UpdateProgress1");
                // The outcome panels are only inspected once the progress indicator is hidden
                // again, meaning the postback has finished.
                if (divUpdateProgress != null && String.Equals(divUpdateProgress.Style, "display: none;"))
                {
                    HtmlElement divSiResults = SATWebBrowser.Document.GetElementById("ctl00_MainContent_PnlLimiteRegistros");
                    if (divSiResults != null)
                    {
                        // Limit panel shown: the window is flagged Exceded.
                        if (divSiResults != null
                                && String.Equals(divSiResults.Style, "display: block;"))
                        {
                            Exceded = true;
                            divSiResults = null;
                            break; // Se excedió el límite de los 500 registros
                        }


                        HtmlElement divCero = SATWebBrowser.Document.GetElementById("ctl00_MainContent_tblResult");
                        // Result table hidden: TooMuch becomes true if the no-results panel
                        // element exists at all, whether or not it is visible.
                        if (divCero != null
                                && String.Equals(divCero.Style, "visibility: hidden;"))
                        {
                            TooMuch = SATWebBrowser.Document.GetElementById("ctl00_MainContent_PnlNoResultados") != null ? true : false;
                            divCero = null;
                            break; // No hay resultados
                        }

                        // After more than 100000 polls with no recognised outcome, the window is
                        // treated as Exceded so the loop cannot spin until the timer.
                        if (cnt > 100000)
                        {
                            divSiResults = null;
                            Exceded = true;  
                            break;
                        }
                        divCero = null;
                        cnt++;
                    }
                    divSiResults = null;
                }
                divUpdateProgress = null;
            }

            StopSATTimer();

            // Reached when the timer fired. The run returns to the query page and stops this
            // chain, and the current rank is still unprocessed.
            if (IsExpirationSATSession())
            {
                ExpiredNumClickSearch = true;
                CurrentStep = SATStep.IntoSelectCFDIType;
                SATWebBrowser.Navigate(SATLinks.InvoicePage);

                // NoOpenSession
                return;
            }
            // Exceded branch: the rank is closed with CanDownload false and the chain moves on
            // without splitting or scraping.
            if (Exceded)
            {
                if (!IsMetadata)
                {
                    // Stores the browser's current cookie on the process record, even though this
                    // window produced nothing to download.
                    string Cook = XMLSATHandler.getCookie(SATWebBrowser.Document.Url.ToString());
                    CLS_SATProcess_DAL.SetCookieToProcces(CurrentSettings.Id, Cook);
                }

                // Progress follows only unfiltered runs. In metadata mode, SetMetadata() still
                // advances the bar by the window's length.
                if (String.IsNullOrEmpty(CurrentRFC))
                {
                    if (IsMetadata)
                    {
                        SetMetadata();
                    }
                    else
                    {
                        SATProgress.Refresh(CurrentInitialDate, CurrentFinalDate, (Int32)CurrentCFDIType);
                    }
                }
                
                UpdateRank(Id, false);
                NextRankInvoice(SATWebBrowser, SATProgress);
                return;
            }
            else if (TooMuch)
            {
                // TooMuch branch: the window is closed with CanDownload false and, when possible,
                // replaced by two smaller child ranks.
                if (!IsMetadata)
                {
                    string Cook = XMLSATHandler.getCookie(SATWebBrowser.Document.Url.ToString());
                    CLS_SATProcess_DAL.SetCookieToProcces(CurrentSettings.Id, Cook);
                }
                UpdateRank(Id, false); // Indicamos que hay que mover los rangos para hacer la búsqueda de otro modo
                TimeSpan dif = (CurrentFinalDate - CurrentInitialDate);
                // A window shorter than one second cannot be cut further, so it is logged to
                // Times500Invoices and skipped.
                if (dif.TotalSeconds < 1) // Si no se puede mover ya ni un segundo para los rangos
                {
                    Times500Invoices += String.Format("Date|-{0}| More Than 500 Invoices.||" + Environment.NewLine, CurrentInitialDate.ToString("dd/MM/yyyy HH:mm:ss"));
                    NextRankInvoice(SATWebBrowser, SATProgress);
                    return;
                }

                // Days to cut off: 1 when dif has exactly one whole day, half the whole days when
                // there are more, otherwise 0, which falls through to hours. For example, day 1
                // 00:00:00 to day 10 23:59:59 gives dif 9d 23:59:59 and Days 4, so i is day 4
                // 23:59:59 and f is day 5 00:00:00.
                Int32 Days = dif.Days == 1 ? 1 : dif.Days > 1 ? dif.Days / 2 : 0;
                DateTime i = new DateTime();
                DateTime f = new DateTime();
                Boolean Added = true;
                if (Days > 0)
                {
                    i = CurrentInitialDate.AddDays(Days).AddSeconds(-1);
                    f = CurrentInitialDate.AddDays(Days);
                }
                else
                {
                    // For spans under a day, the hour count is halved and, when above 1, one hour
                    // is added. For example, 00:00:00 to 23:59:59 has Hours 23, giving 11 + 1 =
                    // 12: the halves become 00:00:00-11:59:59 and 12:00:00-23:59:59. A span of
                    // 1:59:59 cuts at +1 hour.
                    Int32 Hours = dif.Hours == 1 ? 1 : dif.Hours > 1 ? dif.Hours / 2 : 0;
                    if (Hours > 0)
                    {
                        i = CurrentInitialDate.AddHours(Hours + (Hours > 1 ? 1 : 0)).AddSeconds(-1);
                        f = CurrentInitialDate.AddHours(Hours + (Hours > 1 ? 1 : 0));
                    }
                    else
                    {
                        // Same rule for minutes: dif 0:59:59 gives 59 / 2 = 29, plus 1 = 30, so
                        // the cut lands at +30 minutes.
                        Int32 Minutes = dif.Minutes == 1 ? 1 : dif.Minutes > 1 ? dif.Minutes / 2 : 0;
                        if (Minutes > 0)
                        {
                            i = CurrentInitialDate.AddMinutes(Minutes + (Minutes > 1 ? 1 : 0)).AddSeconds(-1);
                            f = CurrentInitialDate.AddMinutes(Minutes + (Minutes > 1 ? 1 : 0));
                        }
                        else
                        {
                            // Same rule for seconds: 59 seconds cut at +30. Added stays true
                            // unless none of the units gives a positive step.
                            Int32 Seconds = dif.Seconds == 1 ? 1 : dif.Seconds > 1 ? dif.Seconds / 2 : 0;
                            if (Seconds > 0)
                            {
                                i = CurrentInitialDate.AddSeconds(Seconds + (Seconds > 1 ? 1 : 0)).AddSeconds(-1);
                                f = CurrentInitialDate.AddSeconds(Seconds + (Seconds > 1 ? 1 : 0));
                            }
                            else // Con esto finalizariamos la búsqueda, ya que no se puede cortar cualquier cosa más
                            {
                                Added = false;
                            }
                        }
                    }
                }
                // Si se pudo agregar el rango, significa que no hemos llegado al inicio de la fecha y hora
                if (Added)
                {
                    // The later half is added first and the earlier half second. The earlier half
                    // therefore has the higher Id and is the next rank GetLastRankToProcess
                    // returns, which keeps the search moving forward in time. Both halves record
                    // the split rank as ParentId.
                    AddRank(f, CurrentFinalDate, CFDIType.Invoice, Id);
                    AddRank(CurrentInitialDate, i, CFDIType.Invoice, Id);
                }
                NextRankInvoice(SATWebBrowser, SATProgress);
                return;
            }
            else if (!Exceded && !TooMuch) // HAY ALGO QUE RECUPERAR
            {
                // A result table came back: the rank is marked downloadable, and its rows are
                // scraped for metadata or for download before the chain continues.
                HasResultRanks = true;
                UpdateRank(Id, true);
                if (IsMetadata)
                {
                    SetMetadata(SATWebBrowser);
                }
                else
                {
                    SetResults(SATWebBrowser, SATProgress);
                }
                NextRankInvoice(SATWebBrowser, SATProgress);
                return;
            }
        }

        /// <summary>
        /// Runs one search by UUID on the issued-CFDI page. It uses the same click budget, timer
        /// and outcome polling as the rank search, but it has no TooMuch case and does not call
        /// itself.
        /// </summary>
        public void NextUUIDInvoice(WebBrowser SATWebBrowser, CLS_SATProgress SATProgress)
        {
            // si ya se obtuvieron 200 clicks para buscar
            ExpiredNumClickSearch = false;
            // At 200 searches the page is reloaded and this UUID is not searched; nothing here
            // marks it, so it is still pending.
            if (NumClickSearch == 200)
            {
                NumClickSearch = 0;
                ExpiredNumClickSearch = true;
                CurrentStep = SATStep.IntoSelectCFDIType;
                SATWebBrowser.Navigate(SATLinks.InvoicePage);

                // NoOpenSession
                return;
            }

            NumClickSearch++;
            // The UUID box is only filled on the issued page; for another current type the search
            // runs with whatever the page holds.
            if (!String.IsNullOrEmpty(CurrentUUID))
            {
                if (CurrentCFDIType == CFDIType.Invoice)
                {
                    SATWebBrowser.Document.GetElementById("ctl00_MainContent_TxtUUID").SetAttribute("value", CurrentUUID);
                }
            }

            SATWebBrowser.Document.GetElementById("ctl00_MainContent_BtnBusqueda").InvokeMember("click");
            Int32 cnt = 0;
            Boolean Exceded = false;
            Thread.Sleep(1000);

            StartSATTimer();

            while (true)
            {
                if (IsExpirationSATSession())
                {
                    break;
                }
                Application.DoEvents();

                HtmlElement divUpdateProgress = SATWebBrowser.Document.GetElementById("ctl00_MainContent_UpdateProgress1");
                if (divUpdateProgress != null && String.Equals(divUpdateProgress.Style, "display: none;"))
                {
                    HtmlElement divSiResults = SATWebBrowser.Document.GetElementById("ctl00_MainContent_PnlLimiteRegistros");
                    if (divSiResults != null)
                    {
                        if (divSiResults != null
                                && String.Equals(divSiResults.Style, "display: block;"))
                        {
                            Exceded = true;
                            divSiResults = null;
                            break; // Se excedió el límite de los 500 registros
                        }

                        HtmlElement divCero = SATWebBrowser.Document.GetElementById("ctl00_MainContent_tblResult");
                        if (divCero != null
                                && String.Equals(divCero.Style, "visibility: hidden;"))
                        {
                            divCero = null;
                            break; // No hay resultados
                        }

                        if (cnt > 100000)
                        {
                            divSiResults = null;
                            Exceded = true;
                            break;
                        }

                        divCero = null;
                        cnt++;
                    }
                    divSiResults = null;
                }
                divUpdateProgress = null;
            }

            StopSATTimer();

            if (IsExpirationSATSession())
            {
                ExpiredNumClickSearch = true;
                CurrentStep = SATStep.IntoSelectCFDIType;
                SATWebBrowser.Navigate(SATLinks.InvoicePage);

                // NoOpenSession
                return;
            }
            // Exceded saves the cookie and returns without scraping. A search whose table came
            // back hidden falls to the else branch, and SetResults then finds no rows.
            if (Exceded)
            {
                String Cook = XMLSATHandler.getCookie(SATWebBrowser.Document.Url.ToString());
                CLS_SATProcess_DAL.SetCookieToProcces(CurrentSettings.Id, Cook);
                return;
            }
            else
            {
                // Copying the UUID into CurrentRFC makes it non-empty, which stops SetResults from
                // refreshing date-based progress for a lookup that has no date window.
                CurrentRFC = CurrentUUID;
                SetResults(SATWebBrowser, SATProgress);
            }
        }

        /// <summary>
        /// Received-page twin of NextUUIDInvoice. It counts against NumClickSearch and sets
        /// ExpiredNumClickSearch, the same fields the invoice lookups use, rather than the Received
        /// counters.
        /// </summary>
        public void NextUUIDReceived(WebBrowser SATWebBrowser, CLS_SATProgress SATProgress)
        {
            // si ya se obtuvieron 200 clicks para buscar
            ExpiredNumClickSearch = false;
            if (NumClickSearch == 200)
            {
                NumClickSearch = 0;
                ExpiredNumClickSearch = true;
                CurrentStep = SATStep.IntoSelectCFDIType;
                SATWebBrowser.Navigate(SATLinks.ReceivedPage);

                // NoOpenSession
                return;
            }

            NumClickSearch++;
            if (!String.IsNullOrEmpty(CurrentUUID))
            {
                if (CurrentCFDIType == CFDIType.Received)
                {
                    SATWebBrowser.Document.GetElementById("ctl00_MainContent_TxtUUID").SetAttribute("value", CurrentUUID);
                }
            }

            SATWebBrowser.Document.GetElementById("ctl00_MainContent_BtnBusqueda").InvokeMember("click");
            Int32 cnt = 0;
            Boolean Exceded = false;
            Thread.Sleep(1000);

            StartSATTimer();

            while (true)
            {
                if (IsExpirationSATSession())
                {
                    break;
                }
                Application.DoEvents();

                HtmlElement divUpdateProgress = SATWebBrowser.Document.GetElementById("ctl00_MainContent_UpdateProgress1");
                if (divUpdateProgress != null && String.Equals(divUpdateProgress.Style, "display: none;"))
                {
                    HtmlElement divSiResults = SATWebBrowser.Document.GetElementById("ctl00_MainContent_PnlLimiteRegistros");
                    if (divSiResults != null)
                    {
                        if (divSiResults != null
                                && String.Equals(divSiResults.Style, "display: block;"))
                        {
                            Exceded = true;
                            divSiResults = null;
                            break; // Se excedió el límite de los 500 registros
                        }

                        HtmlElement divCero = SATWebBrowser.Document.GetElementById("ctl00_MainContent_tblResult");
                        if (divCero != null
                                && String.Equals(divCero.Style, "visibility: hidden;"))
                        {
                            divCero = null;
                            break; // No hay resultados
                        }

                        if (cnt > 100000)
                        {
                            divSiResults = null;
                            Exceded = true;
                            break;
                        }

                        divCero = null;
                        cnt++;
                    }
                    divSiResults = null;
                }
                divUpdateProgress = null;
            }

            StopSATTimer();

            if (IsExpirationSATSession())
            {
                ExpiredNumClickSearch = true;
                CurrentStep = SATStep.IntoSelectCFDIType;
                SATWebBrowser.Navigate(SATLinks.ReceivedPage);

                // NoOpenSession
                return;
            }
            if (Exceded)
            {
                String Cook = XMLSATHandler.getCookie(SATWebBrowser.Document.Url.ToString());
                CLS_SATProcess_DAL.SetCookieToProcces(CurrentSettings.Id, Cook);
                return;
            }
            else
            {
                CurrentRFC = CurrentUUID;
                SetResults(SATWebBrowser, SATProgress);
            }
        }
        /// <summary>
        /// Received-page counterpart of NextRankInvoice. It adds a month-wide first attempt, driven
        /// by MonthsOfReceived, before day windows are searched, and it splits TooMuch windows only
        /// by hours, minutes and seconds.
        /// </summary>
        public void NextRankReceived(WebBrowser SATWebBrowser, CLS_SATProgress SATProgress)
        {
            CurrentRank = GetLastRankToProcess(CFDIType.Received);

            // No waiting received rank is left, so the recursive chain ends.
            if (CurrentRank.Final.Year == 1)
            {
                return;
            }

            CurrentInitialDate = CurrentRank.Initial;
            CurrentFinalDate = CurrentRank.Final;

            Int32 Id = GetIdRank(CurrentInitialDate, CurrentFinalDate, CFDIType.Received);

            // si ya se obtuvieron 200 clicks para buscar
            ExpiredNumClickSearchReceived = false;
            // Same 200-search restart as for invoices, using the Received counter and the Received
            // page.
            if (NumClickSearchReceived == 200)
            {
                // se eliminan los rangos en proceso
                ClearRanksProcessed(CFDIType.Received);

                NumClickSearchReceived = 0;
                ExpiredNumClickSearchReceived = true;
                CurrentStep = SATStep.IntoSelectCFDIType;
                SATWebBrowser.Navigate(SATLinks.ReceivedPage);

                // NoOpenSession
                return;
            }

            // Incremented before the month check below, so queuing a month rank also uses up one
            // click of the budget.
            NumClickSearchReceived++;

            // When the current rank starts a month that qualifies, a month-wide rank is queued
            // instead of searching the day. For a month starting on the 1st at 00:00:00, the new
            // rank ends at that month's last second. The month is checked so it is only tried
            // once, and the recursive call picks the new rank first because it has the highest Id.
            if (CanSearchMonth(CurrentInitialDate))
            {
                DateTime min = CurrentInitialDate;
                DateTime max = CurrentInitialDate.AddMonths(1);

                AddRank(min, max.AddSeconds(-1), CFDIType.Received, 0);
                TrySearchMonth = true;
                TriedSearchMonth = false;
                CheckMonth(CurrentInitialDate);

                NextRankReceived(SATWebBrowser, SATProgress);
                return;

            }
            // The received form takes year, month and day dropdowns plus separate start and end
            // times, rather than two dates.
            SATWebBrowser.Document.GetElementById("DdlAnio").SetAttribute("value", CurrentInitialDate.Year.ToString());
            SATWebBrowser.Document.GetElementById("ctl00_MainContent_CldFecha_DdlMes").SetAttribute("value", CurrentInitialDate.Month.ToString());
            // The first time the month rank is searched, the day is left empty so the portal
            // queries the whole month. Otherwise the day goes in as two digits, such as 05.
            if (TrySearchMonth && !TriedSearchMonth)
            {
                TriedSearchMonth = true;
                SATWebBrowser.Document.GetElementById("ctl00_MainContent_CldFecha_DdlDia").SetAttribute("value", "");
            }
            else
            {
                SATWebBrowser.Document.GetElementById("ctl00_MainContent_CldFecha_DdlDia").SetAttribute("value", CurrentInitialDate.Day.ToString("00"));
            }
           
            SATWebBrowser.Document.GetElementById("ctl00_MainContent_CldFecha_DdlHora").SetAttribute("value", CurrentInitialDate.Hour.ToString());
            SATWebBrowser.Document.GetElementById("ctl00_MainContent_CldFecha_DdlMinuto").SetAttribute("value", CurrentInitialDate.Minute.ToString());
            SATWebBrowser.Document.GetElementById("ctl00_MainContent_CldFecha_DdlSegundo").SetAttribute("value", CurrentInitialDate.Second.ToString());
            SATWebBrowser.Document.GetElementById("ctl00_MainContent_CldFecha_DdlHoraFin").SetAttribute("value", CurrentFinalDate.Hour.ToString());
            SATWebBrowser.Document.GetElementById("ctl00_MainContent_CldFecha_DdlMinutoFin").SetAttribute("value", CurrentFinalDate.Minute.ToString());
            SATWebBrowser.Document.GetElementById("ctl00_MainContent_CldFecha_DdlSegundofin").SetAttribute("value", CurrentFinalDate.Second.ToString());

            if (!String.IsNullOrEmpty(CurrentSettings.Complement))
            {
                SATWebBrowser.Document.GetElementById("ddlComplementos").SetAttribute("value", CurrentSettings.Complement);
            }
            if (!String.IsNullOrEmpty(CurrentRFC) && CurrentCFDIType == CFDIType.Received)
            {
                SATWebBrowser.Document.GetElementById("ctl00_MainContent_TxtRfcReceptor").SetAttribute("value", CurrentRFC);
            }
            if (SearchCancelled)
            {
                SATWebBrowser.Document.GetElementById("ddlVigente").SetAttribute("value", "0");
            }
            if (SearchCancelledInProcess)
            {
                SATWebBrowser.Document.GetElementById("ddlVigente").SetAttribute("value", "1");
                SATWebBrowser.Document.GetElementById("ctl00_MainContent_DdlEstadoComprobante").SetAttribute("value", "1");
            }

            SATWebBrowser.Document.GetElementById("ctl00_MainContent_BtnBusqueda").InvokeMember("click");
            Int32 cnt = 0;
            Boolean TooMuch = false;
            Boolean Exceded = false;
            Thread.Sleep(1000);

            StartSATTimer();

            while (true)
            {
                if (IsExpirationSATSession())
                {
                    break;
                }
                Application.DoEvents();

                HtmlElement divUpdateProgress = SATWebBrowser.Document.GetElementById("ctl00_MainContent_UpdateProgress1");
                if (divUpdateProgress != null && String.Equals(divUpdateProgress.Style, "display: none;"))
                {

                    HtmlElement divLimit = SATWebBrowser.Document.GetElementById("ctl00_MainContent_PnlLimiteRegistros");
                    if (divLimit != null)
                    {
                        if (divLimit != null
                                && String.Equals(divLimit.Style, "display: block;"))
                        {
                            Exceded = true;
                            divLimit = null;
                            break; // Se excedió el límite de los 500 registros
                        }


                        HtmlElement divCero = SATWebBrowser.Document.GetElementById("ctl00_MainContent_tblResult");
                        if (divCero != null
                                && String.Equals(divCero.Style, "visibility: hidden;"))
                        {
                            TooMuch = SATWebBrowser.Document.GetElementById("ctl00_MainContent_PnlNoResultados") != null ? true : false;
                            divCero = null;
                            break; // No hay resultados
                        }

                        if (cnt > 100000)
                        {
                            divLimit = null;
                            Exceded = true;
                            break;
                        }

                        divCero = null;
                        cnt++;
                    }
                    divLimit = null;
                }
                divUpdateProgress = null;
            }

            StopSATTimer();

            if (IsExpirationSATSession())
            {
                ExpiredNumClickSearchReceived = true;
                CurrentStep = SATStep.IntoSelectCFDIType;
                SATWebBrowser.Navigate(SATLinks.ReceivedPage);

                // NoOpenSession
                return;
            }
            if (Exceded)
            {
                if (!IsMetadata)
                {
                    String Cook = XMLSATHandler.getCookie(SATWebBrowser.Document.Url.ToString());
                    CLS_SATProcess_DAL.SetCookieToProcces(CurrentSettings.Id, Cook);
                }

                if (String.IsNullOrEmpty(CurrentRFC))
                {
                    if (IsMetadata)
                    {
                        SetMetadata();
                    }
                    else
                    {
                        SATProgress.Refresh(CurrentInitialDate, CurrentFinalDate, (Int32)CurrentCFDIType);
                    }
                }
                // A month-wide search that Exceded closes every rank starting in that month, the
                // day ranks included, with CanDownload false, and clears both month flags.
                if (TriedSearchMonth)
                {
                    UpdateRankByMonth(CurrentInitialDate.Year, CurrentInitialDate.Month, false);
                    TrySearchMonth = false;
                    TriedSearchMonth = false;
                }
                else
                {
                    UpdateRank(Id, false);
                }
                NextRankReceived(SATWebBrowser, SATProgress);
                return;
            }
            else if (TooMuch)
            {
                if (!IsMetadata)
                {
                    String Cook = XMLSATHandler.getCookie(SATWebBrowser.Document.Url.ToString());
                    CLS_SATProcess_DAL.SetCookieToProcces(CurrentSettings.Id, Cook);
                }
                UpdateRank(Id, false);
                // A TooMuch month attempt is not split. Only the month rank is closed, and the day
                // ranks of that month remain to be searched one by one.
                if (TriedSearchMonth) // si es INTEM
                {
                    TrySearchMonth = false;
                    TriedSearchMonth = false;
                }
                else
                {
                    TimeSpan dif = (CurrentFinalDate - CurrentInitialDate);
                    // A window under one second is logged to Times500Received and skipped.
                    if (dif.TotalSeconds < 1)
                    {
                        Times500Received += String.Format("Date|-{0}| More Than 500 Invoices.||" + Environment.NewLine, CurrentInitialDate.ToString("dd/MM/yyyy HH:mm:ss"));
                        NextRankReceived(SATWebBrowser, SATProgress);
                        return;
                    }

                    DateTime i = new DateTime();
                    DateTime f = new DateTime();
                    Boolean Added = true;

                    // Same halving as the invoice path, starting at hours, because received
                    // windows built at setup are at most one day long. For example, a full day
                    // 00:00:00-23:59:59 splits at 12:00:00, and the earlier half is searched next.
                    Int32 Hours = dif.Hours == 1 ? 1 : dif.Hours > 1 ? dif.Hours / 2 : 0;
                    if (Hours > 0)
                    {
                        i = CurrentInitialDate.AddHours(Hours + (Hours > 1 ? 1 : 0)).AddSeconds(-1);
                        f = CurrentInitialDate.AddHours(Hours + (Hours > 1 ? 1 : 0));
                    }
                    else
                    {
                        Int32 Minutes = dif.Minutes == 1 ? 1 : dif.Minutes > 1 ? dif.Minutes / 2 : 0;
                        if (Minutes > 0)
                        {
                            i = CurrentInitialDate.AddMinutes(Minutes + (Minutes > 1 ? 1 : 0)).AddSeconds(-1);
                            f = CurrentInitialDate.AddMinutes(Minutes + (Minutes > 1 ? 1 : 0));
                        }
                        else
                        {
                            Int32 Seconds = dif.Seconds == 1 ? 1 : dif.Seconds > 1 ? dif.Seconds / 2 : 0;
                            if (Seconds > 0)
                            {
                                i = CurrentInitialDate.AddSeconds(Seconds + (Seconds > 1 ? 1 : 0)).AddSeconds(-1);
                                f = CurrentInitialDate.AddSeconds(Seconds + (Seconds > 1 ? 1 : 0));
                            }
                            else // Con esto finalizariamos la búsqueda
                            {
                                Added = false;
                            }
                        }
                    }
                    if (Added)
                    {
                        // Later half first, earlier half second, so the earlier one has the higher
                        // Id and is taken next.
                        AddRank(f, CurrentFinalDate, CFDIType.Received, Id);
                        AddRank(CurrentInitialDate, i, CFDIType.Received, Id);
                    }
                }

                NextRankReceived(SATWebBrowser, SATProgress);
                return;
            }
            else if (!Exceded && !TooMuch) // HAY ALGO QUE RECUPERAR
            {
                // A successful month search marks every rank of that month downloadable, so their
                // day searches are skipped. Otherwise only this rank is marked.
                if (TriedSearchMonth)
                {
                    UpdateRankByMonth(CurrentInitialDate.Year, CurrentInitialDate.Month, true);
                    TrySearchMonth = false;
                    TriedSearchMonth = false;
                }
                else
                {
                    UpdateRank(Id, true);
                }
                if (IsMetadata)
                {
                    SetMetadata(SATWebBrowser);
                }
                else
                {
                    SetResults(SATWebBrowser, SATProgress);
                }
                NextRankReceived(SATWebBrowser, SATProgress);
                return;
            }
        }

        /// <summary>
        /// Handles a page that has a result table. In normal mode it scrapes the CFDI rows, stores
        /// them and starts any helper process not yet running. In cancelled-search mode it gathers
        /// cancellation data and updates statuses through the DAL. It expects SATProcessCFDI,
        /// SATProcessCANC and, for in-process searches, CANCEnProceso to exist already, because
        /// they are cleared or filled without null checks.
        /// </summary>
        private void SetResults(WebBrowser browser, CLS_SATProgress progress)
        {
            if (!SearchCancelled)
            {
                // Both tables hold only the current page's rows, because they are inserted as a
                // whole batch a few lines below.
                SATProcessCFDI.Rows.Clear();
                SATProcessCANC.Rows.Clear();
                if (AllUUIDs == null)
                {
                    AllUUIDs = new List<string>();
                }

                LoadSATProcessCFDI(browser);

                // A non-empty return from SetCookieToProcces is raised as an exception before
                // InsertCFDI, so rows scraped from this page are not inserted.
                String Cook = XMLSATHandler.getCookie(browser.Document.Url.ToString());
                String r = CLS_SATProcess_DAL.SetCookieToProcces(CurrentSettings.Id, Cook);
                if (!string.IsNullOrEmpty(r))
                {
                    throw new Exception(r);
                }
                
                CLS_SATProcess_DAL.InsertCFDI(SATProcessCFDI);
                CLS_SATProcess_DAL.InsertCANC(SATProcessCANC);
            
                // The Running flags stay true once set, so each helper starts on the first page
                // with results and not again. Download is launched for both types; the importer
                // depends on the current type.
                if (!DownloadRunning)
                {
                    LaunchDownload();
                }
                if (CurrentCFDIType == CFDIType.Invoice && !ImportRunning)
                {
                    LaunchImport();
                }
                if (CurrentCFDIType == CFDIType.Received && !ImportReceivedRunning)
                {
                    LaunchImportReceived();
                }
                if (String.IsNullOrEmpty(CurrentRFC))
                {
                    progress.Refresh(CurrentInitialDate, CurrentFinalDate, (Int32)CurrentCFDIType);
                }
            }
            else
            {
                // In-process mode appends to CANCEnProceso and writes no statuses here.
                if (SearchCancelledInProcess)
                    LoadCANCEnProceso(browser);
                else
                {
                    // A new list and an emptied table mean the status updates below cover only
                    // this page's cancellations, while the Amount counters keep the running totals
                    // across pages.
                    UUIDsCancelled = new List<string[]>();
                    SATProcessCANC.Rows.Clear();
                    LoadSATCFDICancelled(browser);

                    if (CurrentCFDIType == CFDIType.Invoice)
                    {
                        // Issued invoices are updated from the UUID and date pairs; received ones,
                        // further down, from the SATProcessCANC rows.
                        CLS_SATProcess_DAL.SetStatusByUUIDs(UUIDsCancelled, SATCFDIState.Cancelled);
                        AmountUUIDsCancelled += UUIDsCancelled.Count;
                        AmountUUIDsInvoicesCancelled += UUIDsCancelled.Count;
                        progress.FoundCancelled = UUIDsCancelled.Count;
                    }

                    if (CurrentCFDIType == CFDIType.Received)
                    {
                        CLS_SATProcess_DAL.SetStatusByUUID(SATProcessCANC);
                        AmountUUIDsCancelled += SATProcessCANC.Rows.Count;
                        AmountUUIDsReceivedCancelled += SATProcessCANC.Rows.Count;
                        progress.FoundCancelled = SATProcessCANC.Rows.Count;
                    }
                }

                if (String.IsNullOrEmpty(CurrentRFC))
                {
                    progress.Refresh(CurrentInitialDate, CurrentFinalDate, (Int32)CurrentCFDIType);
                }

            }
        }

        /// <summary>
        /// Reads the portal result table into SATProcessCFDI, plus SATProcessCANC for cancelled
        /// received CFDI. Only data rows with exactly 22 cells are read: 8 is the UUID, 9-12 the
        /// emitter and receiver RFC and name, 13 and 14 the emission and certification dates, 16
        /// the total, 17 the voucher type, 19 the status and 21 the cancellation date. UUIDs
        /// already in AllUUIDs are skipped, so AllUUIDs must be initialized beforehand.
        /// </summary>
        public void LoadSATProcessCFDI(WebBrowser m_Browser)
        {
            HtmlElementCollection Columns = null;
            foreach (HtmlElement elem in m_Browser.Document.GetElementById("ctl00_MainContent_tblResult").Children)// TableBodyElement
            {
                Int32 cont = 0;
                foreach (HtmlElement right in elem.GetElementsByTagName("tr"))
                {
                    // cont is only incremented once per child element, so only the first tr of
                    // each child is skipped, as the header row.
                    if (cont == 0)
                    {
                        cont++;
                        continue;
                    }
                    Columns = right.GetElementsByTagName("td");
                    if (Columns == null) continue;

                    if (Columns.Count == 22 && !AllUUIDs.Contains(Columns[8].InnerText))
                    {
                        AllUUIDs.Add(Columns[8].InnerText);
                        DataRow dr = SATProcessCFDI.NewRow();
                        // The download target is cut from the representation link's markup: from
                        // the start of __doPostBack(' up to just before ,'OpenPopup'), then
                        // appended to the fixed portal page address. Rows without that link keep
                        // URL as DBNull.
                        if (Columns[0].GetElementsByTagName("a")["ctl00_MainContent_Rptr_BtnRepresentacion"] != null)
                        {
                            Int32 pIni = Columns[0].GetElementsByTagName("a")["ctl00_MainContent_Rptr_BtnRepresentacion"].OuterHtml.IndexOf("__doPostBack('");
                            Int32 pFin = Columns[0].GetElementsByTagName("a")["ctl00_MainContent_Rptr_BtnRepresentacion"].OuterHtml.IndexOf(",'OpenPopup')");
                            dr[ColumnNames.SATProcessCFDI.URL] = "https://portalcfdi.facturaelectronica.sat.gob.mx/ConsultaEmisor.aspx" + Columns[0].GetElementsByTagName("a")["ctl00_MainContent_Rptr_BtnRepresentacion"].OuterHtml.Substring(pIni, pFin - pIni);
                        }
                        dr[ColumnNames.SATProcessCFDI.UUID] = !String.IsNullOrEmpty(Columns[8].InnerText) ? Columns[8].InnerText : String.Empty;
                        // A status cell containing CANCELADO in any case marks the row cancelled,
                        // and its cancellation date is then parsed from cell 21 with
                        // Convert.ToDateTime.
                        dr[ColumnNames.SATProcessCFDI.Cancelled] = Columns[19].InnerText.ToUpper().Contains("CANCELADO") ? 1 : 0;
                        dr[ColumnNames.SATProcessCFDI.SessionId] = CurrentSettings.Id;
                        dr[ColumnNames.SATProcessCFDI.CFDIType] = CurrentCFDIType;
                        dr[ColumnNames.SATProcessCFDI.Downloaded] = 0;
                        dr[ColumnNames.SATProcessCFDI.Imported] = 0;
                        if (dr[ColumnNames.SATProcessCFDI.Cancelled].ToString().Equals("1"))
                        {
                            dr[ColumnNames.SATProcessCFDI.DateCancellation] = Convert.ToDateTime(Columns[21].InnerText);
                        }
                        SATProcessCFDI.Rows.Add(dr);

                        // Only received CFDI also get a full cancellation row here. Issued
                        // cancellations are handled by the cancelled-search mode instead.
                        if (Convert.ToBoolean(dr[ColumnNames.SATProcessCFDI.Cancelled]) && CurrentCFDIType == CFDIType.Received)
                        {
                            DataRow cancRow = SATProcessCANC.NewRow();
                            cancRow[ColumnNames.SATProcessCANC.SessionId] = CurrentSettings.Id;
                            cancRow[ColumnNames.SATProcessCANC.UUID] = !String.IsNullOrEmpty(Columns[8].InnerText) ? Columns[8].InnerText : String.Empty;
                            cancRow[ColumnNames.SATProcessCANC.EmisorRFC] = Columns[9].InnerText;
                            cancRow[ColumnNames.SATProcessCANC.EmisorRS] = Columns[10].InnerText;
                            cancRow[ColumnNames.SATProcessCANC.ReceptorRFC] = Columns[11].InnerText;
                            cancRow[ColumnNames.SATProcessCANC.ReceptorRS] = Columns[12].InnerText;
                            cancRow[ColumnNames.SATProcessCANC.FechaEmision] = Convert.ToDateTime(Columns[13].InnerText);
                            cancRow[ColumnNames.SATProcessCANC.FechaTimbrado] = Convert.ToDateTime(Columns[14].InnerText);
                            cancRow[ColumnNames.SATProcessCANC.TipoComprobante] = Columns[17].InnerText;
                            cancRow[ColumnNames.SATProcessCANC.FechaCancelacion] = Convert.ToDateTime(Columns[21].InnerText);
                            // The total is parsed after removing the currency sign and the MXN
                            // suffix. Text that still fails to convert is stored as DBNull rather
                            // than stopping the scrape.
                            try
                            {
                                cancRow[ColumnNames.SATProcessCANC.Total] = Convert.ToDecimal(Columns[16].InnerText.Replace("$", String.Empty).Replace("MXN", String.Empty));
                            }
                            catch
                            {
                                cancRow[ColumnNames.SATProcessCANC.Total] = DBNull.Value;
                            }
                            SATProcessCANC.Rows.Add(cancRow);
                        }
                    }
                }
            }           
        }

        /// <summary>
        /// Collects cancellations from the result table, using the same 22-cell layout and
        /// first-row skip as LoadSATProcessCFDI but without the AllUUIDs check. Issued CFDI go into
        /// UUIDsCancelled with the date kept as text; received ones go into SATProcessCANC with
        /// only UUID and a parsed cancellation date.
        /// </summary>
        public void LoadSATCFDICancelled(WebBrowser m_Browser)
        {
            foreach (HtmlElement elem in m_Browser.Document.GetElementById("ctl00_MainContent_tblResult").Children)// TableBodyElement
            {
                Int32 cont = 0;
                foreach (HtmlElement right in elem.GetElementsByTagName("tr"))
                {
                    if (cont == 0)
                    {
                        cont++;
                        continue;
                    }
                    HtmlElementCollection Columns = right.GetElementsByTagName("td");
                    if (Columns != null && Columns.Count == 22)
                    {
                        if (CurrentCFDIType == CFDIType.Invoice)
                        {
                            UUIDsCancelled.Add(new String[] { Columns[8].InnerText, Columns[21].InnerText });
                        }
                        if (CurrentCFDIType == CFDIType.Received)
                        {
                            DataRow cancRow = SATProcessCANC.NewRow();
                            cancRow[ColumnNames.SATProcessCANC.UUID] = Columns[8].InnerText;
                            cancRow[ColumnNames.SATProcessCANC.FechaCancelacion] = Convert.ToDateTime(Columns[21].InnerText);
                            SATProcessCANC.Rows.Add(cancRow);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Appends to CANCEnProceso the rows whose cell 18 is exactly En Proceso, compared
        /// case-sensitively. The current CFDI type is stored as an integer in TipoComprobante, and
        /// an unparseable total becomes DBNull.
        /// </summary>
        public void LoadCANCEnProceso(WebBrowser m_Browser)
        {
            foreach (HtmlElement elem in m_Browser.Document.GetElementById("ctl00_MainContent_tblResult").Children) // TableBodyElement
            {
                Int32 cont = 0;
                foreach (HtmlElement right in elem.GetElementsByTagName("tr"))
                {
                    if (cont == 0)
                    {
                        cont++;
                        continue;
                    }
                    HtmlElementCollection Columns = right.GetElementsByTagName("td");
                    
                    if (Columns != null && Columns.Count == 22)
                    {
                        if (Columns[18].InnerText == "En Proceso")
                        {
                            DataRow enProcesoRow = CANCEnProceso.NewRow();
                            enProcesoRow[ColumnNames.CANCEnProceso.UUID] = Columns[8].InnerText;
                            enProcesoRow[ColumnNames.CANCEnProceso.EmisorRFC] = Columns[9].InnerText;
                            enProcesoRow[ColumnNames.CANCEnProceso.ReceptorRFC] = Columns[11].InnerText;
                            enProcesoRow[ColumnNames.CANCEnProceso.TipoComprobante] = (Int32)CurrentCFDIType;
                            try
                            {
                                enProcesoRow[ColumnNames.CANCEnProceso.Total] = Convert.ToDecimal(Columns[16].InnerText.Replace("$", String.Empty).Replace("MXN", String.Empty));
                            }
                            catch
                            {
                                enProcesoRow[ColumnNames.CANCEnProceso.Total] = DBNull.Value;
                            }
                            CANCEnProceso.Rows.Add(enProcesoRow);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies result rows into dtMetadata, then advances the progress bar through
        /// SetMetadata(). Issued searches keep every 22-cell row. Received searches skip rows whose
        /// emitter RFC equals the receiver RFC. Date cells are assigned as text, and the DateTime
        /// columns convert them.
        /// </summary>
        private void SetMetadata(WebBrowser browser)
        {
            HtmlElementCollection Columns = null;
            foreach (HtmlElement elem in browser.Document.GetElementById("ctl00_MainContent_tblResult").Children)// TableBodyElement
            {
                Int32 cont = 0;
                foreach (HtmlElement right in elem.GetElementsByTagName("tr"))
                {
                    if (cont == 0)
                    {
                        cont++;
                        continue;
                    }
                    Columns = right.GetElementsByTagName("td");
                    if (Columns == null) continue;

                    if (Columns.Count == 22)
                    {
                        if (CurrentCFDIType == CFDIType.Invoice || (CurrentCFDIType == CFDIType.Received && Columns[9].InnerText != Columns[11].InnerText))
                        {
                            DataRow metadataRow = dtMetadata.NewRow();
                            metadataRow[ColumnNames.Metadata.UUID] = Columns[8].InnerText;
                            metadataRow[ColumnNames.Metadata.RFCEmisor] = Columns[9].InnerText;
                            metadataRow[ColumnNames.Metadata.RazonSocialEmisor] = Columns[10].InnerText;
                            metadataRow[ColumnNames.Metadata.RFCReceptor] = Columns[11].InnerText;
                            metadataRow[ColumnNames.Metadata.RazonSocialReceptor] = Columns[12].InnerText;
                            metadataRow[ColumnNames.Metadata.FechaEmision] = Columns[13].InnerText;
                            metadataRow[ColumnNames.Metadata.FechaCertificacion] = Columns[14].InnerText;
                            metadataRow[ColumnNames.Metadata.TipoComprobante] = Columns[17].InnerText;
                            // Vigente holds 0 when the status cell contains CANCELADO, and 1
                            // otherwise.
                            metadataRow[ColumnNames.Metadata.Vigente] = Columns[19].InnerText.ToUpper().Contains("CANCELADO") ? 0 : 1;
                            // The cancellation date is kept only for cancelled received CFDI;
                            // cancelled issued rows leave it DBNull.
                            if (!Convert.ToBoolean(metadataRow["Vigente"]) && CurrentCFDIType == CFDIType.Received) {
                                metadataRow[ColumnNames.Metadata.FechaCancelacion] = Columns[21].InnerText;
                            }
                            try
                            {
                                metadataRow[ColumnNames.Metadata.Total] = Convert.ToDecimal(Columns[16].InnerText.Replace("$", String.Empty).Replace("MXN", String.Empty));
                            }
                            catch
                            {
                                metadataRow[ColumnNames.Metadata.Total] = DBNull.Value;
                            }
                            dtMetadata.Rows.Add(metadataRow);
                        }
                    }
                }              
            }
            browser = null;
            SetMetadata();
        }

        /// <summary>
        /// Advances the metadata progress bar by the length of the current window. The Tag must
        /// hold at least two |-separated numbers: a total and the amount done so far. For example,
        /// Tag 86400|0 and a window of 00:00:00-05:59:59 (21599 seconds) give an EditValue of about
        /// 25, and the Tag becomes 86400|21599|Invoice. A total of 0 gives infinity or NaN from the
        /// double division rather than an exception.
        /// </summary>
        private void SetMetadata()
        {
            String[] s = ProgressMetadata.Tag.ToString().Split('|');
            double itemIni = Convert.ToDouble(s[0]);
            double itemFin = Convert.ToDouble(s[1]);

            double currentItem = itemFin + (CurrentFinalDate - CurrentInitialDate).TotalSeconds;

            double perc = 100 * currentItem / itemIni;
            Math.Round(perc);
            
            ProgressMetadata.Tag = String.Format("{0}|{1}|{2}", itemIni, currentItem, CurrentCFDIType == CFDIType.Invoice ? "Invoice" : "Received");
            ProgressMetadata.EditValue = perc;
            Application.DoEvents();
        }

        #region Call Console

        /// <summary>
        /// Starts the download helper hidden and does not wait for it. The arguments are the
        /// startup path joined with no separator to the executable name returned by
        /// CLS_ControlProcesos, then, each quoted, the current user's login, password and company,
        /// the settings Id and INSTALLATION=&lt;project code&gt;. For example, a startup path P and
        /// name N give PN as the first token.
        /// </summary>
        public static void LaunchDownload()
        {
            Process MiproDown = new Process();
            MiproDown.StartInfo.FileName = @"Guardata.DownFromSAT.exe";
            String Argument = String.Format("{0}{1}" + @" " + @"""" + "{2}" + @""" " + @"""" + "{3}" + @""" " + @"""" + "{4}" + @""" " + @"""" + "{5}" + @""" " + @"""" + @"INSTALLATION={6}" + @"""", Application.StartupPath, CLS_ControlProcesos.GetExecutableName(CFDISatelite.CFDISateliteName.SATProcess), LORVAVEX.PROCNASA.GLOBAL.gUsuario.Login, LORVAVEX.PROCNASA.GLOBAL.gUsuario.Password, LORVAVEX.PROCNASA.GLOBAL.gUsuario.Empresa, CurrentSettings.Id.ToString(), LORVAVEX.PROCNASA.GLOBAL.CONFIG.ProjectCode);
            MiproDown.StartInfo.Arguments = Argument;
            MiproDown.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            MiproDown.Start();

            // Set right after Start so SetResults does not launch a second download helper during
            // the run.
            DownloadRunning = true;
        }

        /// <summary>
        /// Same launch as LaunchDownload, but with the executable name for the importer; it raises
        /// ImportRunning.
        /// </summary>
        public static void LaunchImport()
        {
            Process MiproDown = new Process();
            MiproDown.StartInfo.FileName = @"Guardata.DownFromSAT.exe";
            String Argument = String.Format("{0}{1}" + @" " + @"""" + "{2}" + @""" " + @"""" + "{3}" + @""" " + @"""" + "{4}" + @""" " + @"""" + "{5}" + @""" " + @"""" + @"INSTALLATION={6}" + @"""", Application.StartupPath, CLS_ControlProcesos.GetExecutableName(CFDISatelite.CFDISateliteName.SATImporter), LORVAVEX.PROCNASA.GLOBAL.gUsuario.Login, LORVAVEX.PROCNASA.GLOBAL.gUsuario.Password, LORVAVEX.PROCNASA.GLOBAL.gUsuario.Empresa, CurrentSettings.Id.ToString(), LORVAVEX.PROCNASA.GLOBAL.CONFIG.ProjectCode);
            MiproDown.StartInfo.Arguments = Argument;
            MiproDown.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            MiproDown.Start();

            ImportRunning = true;
        }

        /// <summary>
        /// Same launch again, with the received-importer executable name; it raises
        /// ImportReceivedRunning.
        /// </summary>
        public static void LaunchImportReceived()
        {
            Process MiproDown = new Process();
            MiproDown.StartInfo.FileName = @"Guardata.DownFromSAT.exe";
            String Argument = String.Format("{0}{1}" + @" " + @"""" + "{2}" + @""" " + @"""" + "{3}" + @""" " + @"""" + "{4}" + @""" " + @"""" + "{5}" + @""" " + @"""" + @"INSTALLATION={6}" + @"""", Application.StartupPath, CLS_ControlProcesos.GetExecutableName(CFDISatelite.CFDISateliteName.ReceivedImporter), LORVAVEX.PROCNASA.GLOBAL.gUsuario.Login, LORVAVEX.PROCNASA.GLOBAL.gUsuario.Password, LORVAVEX.PROCNASA.GLOBAL.gUsuario.Empresa, CurrentSettings.Id.ToString(), LORVAVEX.PROCNASA.GLOBAL.CONFIG.ProjectCode);
            MiproDown.StartInfo.Arguments = Argument;
            MiproDown.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            MiproDown.Start();

            ImportReceivedRunning = true;
        }

        /// <summary>
        /// Same pattern with one extra quoted argument, 1 or 0 from IsAutoImport, placed before
        /// INSTALLATION. No Running flag guards it, so every call starts a new process.
        /// </summary>
        public static void LaunchReport()
        {
            Process MiproDown = new Process();
            MiproDown.StartInfo.FileName = @"Guardata.DownFromSAT.exe";
            String Argument = String.Format("{0}{1}" + @" " + @"""" + "{2}" + @""" " + @"""" + "{3}" + @""" " + @"""" + "{4}" + @""" " + @"""" + "{5}" + @""" " + @"""" + "{6}" + @""" " + @"""" + @"INSTALLATION={7}" + @"""", Application.StartupPath, CLS_ControlProcesos.GetExecutableName(CFDISatelite.CFDISateliteName.SATReport), 
                LORVAVEX.PROCNASA.GLOBAL.gUsuario.Login, 
                LORVAVEX.PROCNASA.GLOBAL.gUsuario.Password, 
                LORVAVEX.PROCNASA.GLOBAL.gUsuario.Empresa, CurrentSettings.Id.ToString(), IsAutoImport ? 1 : 0, LORVAVEX.PROCNASA.GLOBAL.CONFIG.ProjectCode);
            MiproDown.StartInfo.Arguments = Argument;
            MiproDown.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            MiproDown.Start();
        }

        /// <summary>
        /// Passes Result in the position where the others pass the settings Id. Like LaunchReport
        /// it sets no flag, so each call starts another process.
        /// </summary>
        public static void LaunchReportCancelled(String Result)
        {
            Process MiproDown = new Process();
            MiproDown.StartInfo.FileName = @"Guardata.DownFromSAT.exe";
            String Argument = String.Format("{0}{1}" + @" " + @"""" + "{2}" + @""" " + @"""" + "{3}" + @""" " + @"""" + "{4}" + @""" " + @"""" + "{5}" + @""" " + @"""" + @"INSTALLATION={6}" + @"""", Application.StartupPath, CLS_ControlProcesos.GetExecutableName(CFDISatelite.CFDISateliteName.CancelledReport),
                 LORVAVEX.PROCNASA.GLOBAL.gUsuario.Login,
                 LORVAVEX.PROCNASA.GLOBAL.gUsuario.Password,
                 LORVAVEX.PROCNASA.GLOBAL.gUsuario.Empresa, Result, LORVAVEX.PROCNASA.GLOBAL.CONFIG.ProjectCode);
            MiproDown.StartInfo.Arguments = Argument;
            MiproDown.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            MiproDown.Start();
        }

        #endregion

        public static Int32 SaveProcessENC()
        {
            return 0;
        }

        public static Int32 SaveProcessDET()
        {
            return 0;
        }

        #region RFCs

        /// <summary>
        /// Creates the RFC filter list once, keyed by Id so each RFC row has a unique number.
        /// RFCType holds the integer CFDI type as text, which the numeric filters below still
        /// compare against.
        /// </summary>
        public static void VerifyRFCsColumns()
        {
            if (RFCs == null)
            {
                RFCs = new DataTable("RFCs");
            }
            if (RFCs.Columns.Count == 0)
            {
                RFCs.Columns.Add(new DataColumn(ColumnNames.RFCs.Id, typeof(Int32)));
                RFCs.Columns.Add(new DataColumn(ColumnNames.RFCs.RFC, typeof(String)));
                RFCs.Columns.Add(new DataColumn(ColumnNames.RFCs.RFCType, typeof(String)));
                RFCs.Columns.Add(new DataColumn(ColumnNames.RFCs.IsProcessed, typeof(Boolean)));

                RFCs.PrimaryKey = new DataColumn[] { RFCs.Columns[ColumnNames.RFCs.Id] };
            }
        }

        /// <summary>
        /// True while an unprocessed RFC exists for the current CFDI type. It guards GetNextRFC,
        /// whose [0] index throws when nothing matches.
        /// </summary>
        public static Boolean CanGetNextRFC()
        {
            String Condition = String.Format("{0}=false AND {1}={2}", ColumnNames.RFCs.IsProcessed, ColumnNames.RFCs.RFCType, (Int32)CurrentCFDIType);
            return RFCs.Select(Condition).Count() > 0;
        }

        public static String GetNextRFC()
        {
            String Condition = String.Format("{0}=false AND {1}={2}", ColumnNames.RFCs.IsProcessed, ColumnNames.RFCs.RFCType, (Int32)CurrentCFDIType);
            return RFCs.Select(Condition)[0][ColumnNames.RFCs.RFC].ToString();
        }

        /// <summary>
        /// Appends an unprocessed RFC for type T with Id = row count + 1. The same RFC can be added
        /// more than once, and SetRFCAsProcessed marks only the first match.
        /// </summary>
        public static void AddRFC(String _rfc, CFDIType T)
        {
            DataRow row = RFCs.NewRow();
            row[ColumnNames.RFCs.RFC] = _rfc;
            row[ColumnNames.RFCs.RFCType] = (Int32)T;
            row[ColumnNames.RFCs.IsProcessed] = false;
            row[ColumnNames.RFCs.Id] = RFCs.Rows.Count + 1;
            RFCs.Rows.Add(row);
        }

        /// <summary>
        /// Marks the first row with this RFC under the current CFDI type. With no match, the [0]
        /// index throws.
        /// </summary>
        public static void SetRFCAsProcessed(String _rfc)
        {
            String Condition = String.Format("{0}='{1}' AND {2}={3}", ColumnNames.RFCs.RFC, _rfc, ColumnNames.RFCs.RFCType, (Int32)CurrentCFDIType);
            RFCs.Select(Condition)[0].BeginEdit();
            RFCs.Select(Condition)[0][ColumnNames.RFCs.IsProcessed] = true;
            RFCs.Select(Condition)[0].EndEdit();
        }

        public static Boolean HasRFC()
        {
            String Condition = String.Format("{0}={1}", ColumnNames.RFCs.RFCType, (Int32)CurrentCFDIType);
            return RFCs.Select(Condition).Count() > 0;
        }

        /// <summary>
        /// True only when no row has the current CFDI type and no row of any type is processed yet,
        /// because a single match on either side of the OR makes the count positive.
        /// </summary>
        public static Boolean IsFirstRFC()
        {
            String Condition = String.Format("{0}={1} OR {2}=true", ColumnNames.RFCs.RFCType, (Int32)CurrentCFDIType, ColumnNames.RFCs.IsProcessed);
            return RFCs.Select(Condition).Count() <= 0;
        }

        public static void SetAllRFCsAsProcessed()
        {
            String Condition = String.Format("{0}={1}", ColumnNames.RFCs.IsProcessed, false);
            foreach (DataRow dr in RFCs.Select(Condition))
            {
                dr.BeginEdit();
                dr[ColumnNames.RFCs.IsProcessed] = true;
                dr.EndEdit();
            }
        }

        #endregion

        #region UUIDs

        /// <summary>
        /// UUID counterpart of the RFC list, with the same schema pattern and the same
        /// Id-by-row-count numbering in AddUUID.
        /// </summary>
        public static void VerifyUUIDsColumns()
        {
            if (UUIDs == null)
            {
                UUIDs = new DataTable("UUIDs");
            }
            if (UUIDs.Columns.Count == 0)
            {
                UUIDs.Columns.Add(new DataColumn(ColumnNames.UUIDs.Id, typeof(Int32)));
                UUIDs.Columns.Add(new DataColumn(ColumnNames.UUIDs.UUID, typeof(String)));
                UUIDs.Columns.Add(new DataColumn(ColumnNames.UUIDs.UUIDType, typeof(String)));
                UUIDs.Columns.Add(new DataColumn(ColumnNames.UUIDs.IsProcessed, typeof(Boolean)));

                UUIDs.PrimaryKey = new DataColumn[] { UUIDs.Columns[ColumnNames.UUIDs.Id] };
            }
        }

        /// <summary>
        /// True while an unprocessed UUID of the current CFDI type remains. It guards GetNextUUID,
        /// which indexes [0] without a check.
        /// </summary>
        public static Boolean CanGetNextUUID()
        {
            String Condition = String.Format(ColumnNames.UUIDs.IsProcessed + "=false AND " + ColumnNames.UUIDs.UUIDType + "=" + (Int32)CurrentCFDIType);
            return UUIDs.Select(Condition).Count() > 0;
        }

        public static String GetNextUUID()
        {
            String Condition = String.Format(ColumnNames.UUIDs.IsProcessed + "=false AND " + ColumnNames.UUIDs.UUIDType + "=" + (Int32)CurrentCFDIType);
            return UUIDs.Select(Condition)[0][ColumnNames.UUIDs.UUID].ToString();
        }

        public static void AddUUID(String _uuid, CFDIType T)
        {
            DataRow row = UUIDs.NewRow();
            row[ColumnNames.UUIDs.UUID] = _uuid;
            row[ColumnNames.UUIDs.UUIDType] = (Int32)T;
            row[ColumnNames.UUIDs.IsProcessed] = false;
            row[ColumnNames.UUIDs.Id] = UUIDs.Rows.Count + 1;
            UUIDs.Rows.Add(row);
        }

        /// <summary>
        /// Marks the first row with this UUID under the current type. The UUID is quoted inside the
        /// filter, and a missing row makes the [0] index throw.
        /// </summary>
        public static void SetUUIDAsProcessed(String _uuid)
        {
            String Condition = String.Format(ColumnNames.UUIDs.UUID + "='{0}' AND " + ColumnNames.UUIDs.UUIDType + "=" + (Int32)CurrentCFDIType, _uuid);
            UUIDs.Select(Condition)[0].BeginEdit();
            UUIDs.Select(Condition)[0][ColumnNames.UUIDs.IsProcessed] = true;
            UUIDs.Select(Condition)[0].EndEdit();
        }

        public static Boolean HasUUID()
        {
            String Condition = String.Format("{0}={1}", ColumnNames.UUIDs.UUIDType, (Int32)CurrentCFDIType);
            return UUIDs.Select(Condition).Count() > 0;
        }

        /// <summary>
        /// Same test as IsFirstRFC: true only if no UUID row has the current type and none is
        /// processed.
        /// </summary>
        public static Boolean IsFirstUUID()
        {
            String Condition = String.Format(ColumnNames.UUIDs.UUIDType + "=" + (Int32)CurrentCFDIType + " OR " + ColumnNames.UUIDs.IsProcessed + "=true");
            return UUIDs.Select(Condition).Count() <= 0;
        }

        public static void SetAllUUIDsAsProcessed()
        {
            String Condition = String.Format(ColumnNames.UUIDs.IsProcessed + "={0}", false);
            foreach (DataRow dr in UUIDs.Select(Condition))
            {
                dr.BeginEdit();
                dr[ColumnNames.UUIDs.IsProcessed] = true;
                dr.EndEdit();
            }
        }

        #endregion

        #region SAT Timer
        /// <summary>
        /// One shared WinForms timer bounds every polling loop. It only ticks on the UI thread,
        /// which is why the loops call Application.DoEvents.
        /// </summary>
        private static System.Windows.Forms.Timer _satTimer;
        private static System.Windows.Forms.Timer GetSATTimer()
        {
           return _satTimer;
        }
        private static void SetSATTimer(System.Windows.Forms.Timer value)
        {
            _satTimer = value;
        }

        /// <summary>
        /// Raised by the timer's Tick and lowered only by StartSATTimer, so after a loop ends the
        /// flag still shows whether the timer ended it.
        /// </summary>
        private static bool _expiredSATSession;

        private static bool IsExpirationSATSession()
        {
            return _expiredSATSession;
        }

        private static void SetExpirationSATSession(Boolean value)
        {
            _expiredSATSession = value;
        }

        /// <summary>
        /// Stops the timer before flagging expiry so it fires once per search; the next
        /// StartSATTimer rearms it.
        /// </summary>
        private static void SATTimer_Tick(Object sender, EventArgs e)
        {
            StopSATTimer();
            SetExpirationSATSession(true);
        }

        /// <summary>
        /// Creates the timer and hooks Tick only on first use, so the handler is never attached
        /// twice. The flag is cleared after Start so an expiry left over from an earlier search
        /// cannot end the new one.
        /// </summary>
        private static void StartSATTimer()
        {
            if (GetSATTimer() == null)
            {
                SetSATTimer(new System.Windows.Forms.Timer());
                GetSATTimer().Tick += new EventHandler(SATTimer_Tick);
            }
            // 60 seconds while waiting for the date section in SelectByDate, 180 seconds while
            // waiting for search results.
            GetSATTimer().Interval = IsSelectingByDate ? 60000 : 180000;
            GetSATTimer().Start();
            SetExpirationSATSession(false);

        }
        /// <summary>
        /// Assumes StartSATTimer has run at least once; before that the timer is null and Stop
        /// throws.
        /// </summary>
        private static void StopSATTimer()
        {
            GetSATTimer().Stop();
        }

        #endregion

        #region Methods for Metadata process

        /// <summary>
        /// Cuts each listed day into Parts consecutive windows that end one second before the next
        /// begins. Up to 24 parts use 24 / Parts hours each (4 parts give 00:00:00-05:59:59 through
        /// 18:00:00-23:59:59), 48 parts use 30 minutes, and any other count above 24 uses 15
        /// minutes, so only 96 parts cover the full day in that case. Only the date part of each
        /// value is used. Parts 0 divides by zero, and that is rethrown as a plain Exception
        /// carrying the message.
        /// </summary>
        public static DataTable SplitDates(List<DateTime> DateList, Int32 Parts)
        {
            try
            {
                //Variable para controlar el intervalo de las partes, dependiendo del valor del combo de los Limites de Captura.
                int intervalUnidad = (Parts <= 24 ? 24 / Parts : Parts == 48 ? 30 : 15);

                DataTable dtRango = new DataTable();
                dtRango.Columns.Add("Inicio", System.Type.GetType("System.DateTime"));
                dtRango.Columns.Add("Final", System.Type.GetType("System.DateTime"));

                foreach (DateTime date in DateList)
                {
                    for (int i = 0; i < Parts; i++)
                    {
                        DataRow dr = dtRango.NewRow();

                        if (Parts <= 24)
                        {
                            dr["Inicio"] = date.Date.AddHours(intervalUnidad * i);
                            dr["Final"] = date.Date.AddHours(intervalUnidad * (i + 1)).AddSeconds(-1);
                        }
                        else
                        {
                            dr["Inicio"] = date.Date.AddMinutes(intervalUnidad * i);
                            dr["Final"] = date.Date.AddMinutes(intervalUnidad * (i + 1)).AddSeconds(-1);
                        }
                        // Each row is inserted at the top, so the table ends up latest-first. The
                        // callers add ranks in that order, so the earliest window gets the highest
                        // Id and is searched first.
                        dtRango.Rows.InsertAt(dr, 0);
                    }
                }
                return dtRango;
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Error: {0} ", ex.Message));
            }
        }

        /// <summary>
        /// Builds the starting invoice ranks for ini..fin. With PartDay1 equal to 1, the span is
        /// cut backwards from fin into IntervalDays-long blocks. Otherwise every day in the span is
        /// split by SplitDates into PartDay1 windows. In both cases the earliest block is added
        /// last, so it has the highest Id and is searched first.
        /// </summary>
        public static void SetInitialsRanksInvoice(DateTime ini, DateTime fin, CFDIType T)
        {
            int i;
            int intervalDay = GeneralConfig.IntervalDays;
            TimeSpan range = fin - ini;

            if (GeneralConfig.PartDay1 == 1)
            {
                // A span no longer than IntervalDays becomes one rank. Above that, IntervalDays 0
                // would divide by zero in the integer division below.
                if (range.TotalDays <= intervalDay)
                {
                    AddRank(ini, fin, T, 0);
                }
                else
                {
                    // Whole-day count divided by the interval with integer division. For example,
                    // day 1 00:00:00 to day 10 23:59:59 with interval 3 gives 9 / 3 = 3 blocks:
                    // day 8-10, day 5-7 and day 2-4, each from 00:00:00 to 23:59:59. The
                    // remainder, day 1, is added afterwards.
                    double days = range.Days / intervalDay;
                    double seg;
                    DateTime aux = ini;
                    for (int step = 0; step < days; step++)
                    {
                        aux = fin.AddDays(intervalDay * (-1)).AddSeconds(1);
                        AddRank(aux, fin, T, 0);

                        fin = aux.AddSeconds(-1);
                    }

                    // Whatever lies between ini and the start of the last block cut becomes one
                    // final rank from ini up to the current fin.
                    seg = (aux - ini).TotalSeconds;
                    if (seg > 0)
                    {
                        AddRank(ini, fin, T, 0);
                    }
                }
            }
            else
            {
                // This branch lists every calendar day from ini up to ini plus the whole-day count
                // and lets SplitDates cut each into PartDay1 windows, ignoring the time of day in
                // ini and fin.
                List<DateTime> lista = new List<DateTime>();

                for (i = 0; i <= range.Days; i++)
                {
                    lista.Add(ini.AddDays(i));
                }

                foreach (DataRow rw in SplitDates(lista, GeneralConfig.PartDay1).Rows)
                {
                    AddRank(Convert.ToDateTime(rw[0]), Convert.ToDateTime(rw[1]), T, 0);
                }
            }
        }

        /// <summary>
        /// Builds the starting received ranks. With PartDay2 equal to 1, the span is first cut at
        /// month ends into pieces, full months beginning on the 1st at midnight are recorded as
        /// month candidates, and each piece is then cut backwards into one-day ranks. Otherwise
        /// every day is split by SplitDates into PartDay2 windows.
        /// </summary>
        public static void SetInitialsRanksReceived(DateTime ini, DateTime fin, CFDIType T)
        {
            DateTime dfin;
            DataTable tmpdtMonth;
            int i;

            TimeSpan range = fin.Subtract(ini);
            int intervalDay = 1;

            tmpdtMonth = new DataTable();
            tmpdtMonth.Columns.Add(ColumnNames.MonthsReceived.StartMonth, typeof(DateTime));
            tmpdtMonth.Columns.Add(ColumnNames.MonthsReceived.EndMonth, typeof(DateTime));

            if (GeneralConfig.PartDay2 == 1)
            {
                int days = range.Days;

                DateTime tmpDateDay;
                DateTime currentday = ini;
                dfin = ini;
                Int32 incday = 0;

                for (i = 0; i <= days; i++)
                {
                    bool Added = false;
                    // On a month's last day, closes the piece that began incday days earlier. For
                    // example, ini day 15 00:00:00 of a 31-day month closes a piece at day 31
                    // 23:59:59 after incday reaches 16.
                    if (currentday.Day == DateTime.DaysInMonth(currentday.Year, currentday.Month)) // si el día actual es el último día del mes
                    {
                        tmpdtMonth.Rows.Add(
                            new object[] {currentday.AddDays(incday * (-1)), 
                                          dfin = currentday.AddDays(1).AddSeconds(-1) });

                        // The piece becomes a month candidate only if a row in tmpdtMonth starts
                        // exactly on the 1st at 00:00:00. A piece starting on the 15th does not
                        // qualify, so CanSearchMonth never promotes that partial month.
                        DataRow[] drm = tmpdtMonth.Select(String.Format("{0}='{1}'", ColumnNames.MonthsReceived.StartMonth, new DateTime(currentday.Year, currentday.Month, 1, 0, 0, 0)));
                        if (drm != null)
                        {
                            if (drm.Length != 0)
                            {
                                DateTime tmpini = (currentday.AddDays(incday * (-1)));
                                tmpDateDay = currentday.AddDays(1);

                                AddMonthReceived(tmpini, tmpDateDay.AddSeconds(-1));
                            }
                        }
                        tmpDateDay = currentday.AddDays(1);
                        dfin = tmpDateDay.AddSeconds(-1);

                        currentday = currentday.AddDays(1);
                        incday = 0; //Limpiar incremento de dias.
                        Added = true;
                    }
                    else if (i == days && dfin < fin) //Si es el último resultado y la fecha del día con hora final NO ES el que debe ser para poder completar el rango de fechas.
                    {
                        tmpdtMonth.Rows.Add(
                                            new object[] {(days == 0 ? dfin : dfin.AddSeconds(1)), 
                                                          fin
                                            });
                    }

                    if (!Added)
                    {
                        currentday = currentday.AddDays(1);
                        incday++;
                    }
                }
                // Pieces are taken from last to first and each is cut backwards into one-day
                // ranks. The earliest day in the whole span is therefore added last, gets the
                // highest Id, and is the first searched by NextRankReceived.
                for (i = tmpdtMonth.Rows.Count - 1; i >= 0; i--)
                {
                    DateTime day1 = Convert.ToDateTime(tmpdtMonth.Rows[i][ColumnNames.MonthsReceived.StartMonth]);
                    DateTime day2 = Convert.ToDateTime(tmpdtMonth.Rows[i][ColumnNames.MonthsReceived.EndMonth]);
                    TimeSpan DiffDays = day2 - day1;

                    // A piece of at most one day (such as a single-day tail) becomes one rank as
                    // it stands.
                    if (DiffDays.TotalDays <= intervalDay) // si la diferencia de hora entre los dos días es menor o igual al intervalo.
                    {
                        AddRank(day1, day2, T, 0);
                    }
                    else
                    {
                        // One block per whole day, taken from the end. For example, day 1 00:00:00
                        // to day 10 23:59:59 gives nine blocks from day 10 back to day 2, and the
                        // remaining day 1 is added by the check below.
                        double days1 = DiffDays.Days / intervalDay;
                        DateTime aux = day1;
                        for (int step = 0; step < days1; step++)
                        {
                            tmpDateDay = day2.AddDays(intervalDay * (-1));
                            aux = tmpDateDay.AddSeconds(1);
                            AddRank(aux, day2, T, 0);
                            day2 = aux.AddSeconds(-1);
                        }

                        if ((aux - day1).TotalSeconds > 0)
                        {
                            AddRank(day1, day2, T, 0);
                        }
                    }
                }
            }
            else
            {
                List<DateTime> lista = new List<DateTime>();

                for (i = 0; i <= range.Days; i++)
                {
                    lista.Add(ini.AddDays(i));
                }
                foreach (DataRow rw in SplitDates(lista, GeneralConfig.PartDay2).Rows)
                {
                    AddRank(Convert.ToDateTime(rw[0]), Convert.ToDateTime(rw[1]), T, 0);
                }
            }
        }

        #endregion
    }
}
