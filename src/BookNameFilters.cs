/*
 * Sets up and runs a CFDI import for one process ID in the constructor: it fills in a default
 * connection string and then reads a flag from the first row of an existing table to choose
 * between ImportCfdis and ImportCfdis2. WaitForFileAccess and the Windows Forms timer share the
 * isTimedOut flag, so that retrying a locked file stops after ten seconds. JoinValues and
 * CreateBooks are helpers for building value lists and empty book tables.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows.Forms;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer.SATProcess;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.SATProcess;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.SATWSProcess;
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer;
using LORVAVEX.PROCNASA.GLOBAL;

internal sealed partial class BookNameFilters
{
    private int periodId;
    private bool importFinished;
    private bool importPending;
    private bool isValidated;
    private bool isPendingRetry;
    private bool importClient;
    private bool importSupplier;
    private bool importEmployee;
    private bool importProduct;
    private bool importSupplierProduct;
    private bool importEmployeeConcept;
    private CLS_BookDataset clientBooks;
    private CLS_BookDataset supplierBooks;
    private CLS_BookDataset employeeBooks;
    private CLS_BookDataset productBooks;
    private CLS_BookDataset supplierProductBooks;
    private CLS_BookDataset employeeConceptBooks;
    private int processedCount;
    private CLS_UtilImport importUtil;
    private string connectionString;
    /// <summary>
    /// Written only by OnFileWaitTimerTick and read by the WaitForFileAccess loop.
    /// </summary>
    private bool isTimedOut;
    private int relationSuffix;
    private double progressStep;
    private double progressTotal;
    private double lastReportedProgress;
    private string fileName;
    private DataTable dataTable;
    private int position;
    private string label;
    private string note;
    private CLS_SolicitudInfo requestInfo;
    private CLS_MAESTRA maestraData = new CLS_MAESTRA();
    private CLS_GeneralConfig_BAL generalConfigBal = new CLS_GeneralConfig_BAL();
    private CLS_GeneralConfig_Info generalConfigInfo = new CLS_GeneralConfig_Info();
    private string issuedFolderPath = string.Empty;
    private string receivedFolderPath = string.Empty;
    private string issuedRetentionsPath = string.Empty;
    private string receivedRetentionsPath = string.Empty;
    private DataTable pendingTable = new DataTable();
    private string currentPath = string.Empty;
    private string currentUuid = string.Empty;
    private string currentFileName = string.Empty;
    private string errorMessage = string.Empty;
    private string keyPath = string.Empty;
    private int downloadBatchSize = 300;
    private int expectedCount = 1000;
    private string completionMessage = global::StringResources.a(87677408);
    private string startupPath = Application.StartupPath;
    /// <summary>
    /// This Windows Forms timer raises Tick through the message loop, so it can only fire while
    /// WaitForFileAccess pumps messages.
    /// </summary>
    private Timer fileWaitTimer = new Timer();

    public BookNameFilters(int intProcesoID, int intLayoutCFDI)
    {
        this.fileWaitTimer.Tick += new System.EventHandler(this.OnFileWaitTimerTick);

        // The default connection is set before anything else, because FetchExistingTable runs
        // right after and depends on it.
        if (string.IsNullOrEmpty(GetConnectionString()))
        {
            this.SetConnectionString(CONFIG.SystemConnectionString);
        }

        // periodId is assigned before FetchExistingTable is called.
        this.periodId = intProcesoID;

        // If the table has no rows, Rows[0] throws and the constructor fails before any import
        // starts.
        if (!Convert.ToBoolean(FetchExistingTable().Rows[0][global::StringResources.a(87677382)]))
        {
            // A layout of 0 selects egreso, and any other value selects ingreso. The same mapping
            // is used in both branches.
            ImportCfdis(intLayoutCFDI == 0 ? CLS_SATProcess.CFDIType.egreso : CLS_SATProcess.CFDIType.ingreso);
        }
        else
        {
            ImportCfdis2(intLayoutCFDI == 0 ? CLS_SATProcess.CFDIType.egreso : CLS_SATProcess.CFDIType.ingreso);
        }
    }

    /// <summary>
    /// This constructor leaves the connection string null and runs no import.
    /// </summary>
    public BookNameFilters()
    {
    }

    public string GetConnectionString()
    {
        return this.connectionString;
    }

    public void SetConnectionString(string str)
    {
        this.connectionString = str;
    }

    public string GetStartupPath()
    {
        return this.startupPath;
    }

    public void SetStartupPath(string str)
    {
        this.startupPath = str;
    }

    /// <summary>
    /// Returns an empty string once the file can be opened for reading. If the file is missing, or
    /// the timeout flag has been set, it returns a resource message instead.
    /// </summary>
    private string WaitForFileAccess(string fileFullPath)
    {
        // The flag is cleared before the timer starts, so a timeout left over from an earlier wait
        // does not end this wait at once.
        this.isTimedOut = false;
        this.fileWaitTimer.Interval = 10000;
        this.fileWaitTimer.Start();
        bool waiting = true;
        while (waiting)
        {
            try
            {
                if (this.isTimedOut)
                {
                    return global::StringResources.a(87678518);
                }
                if (!File.Exists(fileFullPath))
                {
                    return global::StringResources.a(87678518);
                }
                FileStream fileStream = File.OpenRead(fileFullPath);
                waiting = false;
                fileStream.Close();
            }
            catch
            {
                // Opening the file failed, for example because it is locked. DoEvents lets the
                // timer's Tick run; without it, isTimedOut would never be set and the loop would
                // spin.
                Application.DoEvents();
            }
        }
        this.fileWaitTimer.Stop();
        return string.Empty;
    }

    private void OnFileWaitTimerTick(object sender, EventArgs e)
    {
        this.isTimedOut = true;
        this.fileWaitTimer.Stop();
    }

    private string JoinValues(List<string> values)
    {
        string joined = string.Empty;
        // This early return is required. With no values, joined stays empty and Substring(1, -1)
        // would throw.
        if (values.Count == 0)
        {
            return string.Empty;
        }
        foreach (string current in values)
        {
            // The accumulated string and the current value are combined through the resource
            // format on each pass.
            joined = string.Format(global::StringResources.a(87678466), joined, current);
        }
        // The first character of the combined result is removed.
        return joined.Substring(1, joined.Length - 1);
    }

    /// <summary>
    /// Returns a book with the given name whose content is the caller's table itself. Its rows are
    /// cleared, so only the schema is left.
    /// </summary>
    private CLS_SATProcess_DAL.SATBooks CreateBooks(DataTable table, string bookName)
    {
        CLS_SATProcess_DAL.SATBooks books = default(CLS_SATProcess_DAL.SATBooks);
        books.DataContent = table;
        // Because the table is the same object, this also empties the table the caller passed in.
        books.DataContent.Rows.Clear();
        books.BookName = bookName;
        return books;
    }
}
