/*
 * Keeps an in-memory DataTable of invoice rows keyed on its first column, reports progress in
 * whole steps, and picks one of two import routines. AddInvoiceRow creates the table and its
 * schema on first use, so it must run before UpsertInvoiceStatus, which finds rows by key. The
 * request set through SetRequestInfo must be present before SelectTargetName reads its Overwrite
 * flag.
 */
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.SATWSProcess;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects;
using System;
using System.Data;

internal sealed partial class BookNameFilters {
    public CLS_SolicitudInfo GetRequestInfo() {
        return this.requestInfo;
    }
    public void SetRequestInfo(CLS_SolicitudInfo info) {
        this.requestInfo = info;
    }
    /// <summary>
    /// Passing null only makes sure the table and schema exist. A non-null record whose key is
    /// already in the table makes Rows.Add throw, because of the primary key.
    /// </summary>
    public void AddInvoiceRow(CLS_gMaestraInfo info) {
        if (this.GetDataTable() == null) {
            this.SetDataTable(new DataTable());
        }
        // The schema is built only while the table has no columns: five strings, two DateTime, one
        // Decimal, two strings, three Booleans and a closing string.
        if (this.GetDataTable().Columns.Count == 0) {
            this.GetDataTable().Columns.Add(new DataColumn(StringResources.a(87612991), typeof(String)));
            this.GetDataTable().Columns.Add(new DataColumn(StringResources.a(87561057), typeof(String)));
            this.GetDataTable().Columns.Add(new DataColumn(StringResources.a(87683018), typeof(String)));
            this.GetDataTable().Columns.Add(new DataColumn(StringResources.a(87682082), typeof(String)));
            this.GetDataTable().Columns.Add(new DataColumn(StringResources.a(87682076), typeof(String)));
            this.GetDataTable().Columns.Add(new DataColumn(StringResources.a(87682166), typeof(DateTime)));
            this.GetDataTable().Columns.Add(new DataColumn(StringResources.a(87619359), typeof(DateTime)));
            this.GetDataTable().Columns.Add(new DataColumn(StringResources.a(87613055), typeof(Decimal)));
            this.GetDataTable().Columns.Add(new DataColumn(StringResources.a(87607243), typeof(String)));
            this.GetDataTable().Columns.Add(new DataColumn(StringResources.a(87610883), typeof(String)));
            this.GetDataTable().Columns.Add(new DataColumn(StringResources.a(87603837), typeof(Boolean)));
            this.GetDataTable().Columns.Add(new DataColumn(StringResources.a(87682147), typeof(Boolean)));
            this.GetDataTable().Columns.Add(new DataColumn(StringResources.a(87567625), typeof(Boolean)));
            this.GetDataTable().Columns.Add(new DataColumn(StringResources.a(87573335), typeof(String)));
            DataTable dataTable = this.GetDataTable();
            DataColumn[] primaryKey = new DataColumn[1];
            // The first column is the key that Rows.Find uses in UpsertInvoiceStatus.
            primaryKey[0] = dataTable.Columns[StringResources.a(87612991)];
            dataTable.PrimaryKey = primaryKey;
        }
        if (info != null) {
            DataRow dataRow = this.GetDataTable().NewRow();
            dataRow[StringResources.a(87612991)] = info.uuid;
            dataRow[StringResources.a(87561057)] = info.RFCEmisor;
            dataRow[StringResources.a(87683018)] = info.RazonSocialEmisor;
            dataRow[StringResources.a(87682082)] = info.RFCReceptor;
            dataRow[StringResources.a(87682076)] = info.RazonSocialReceptor;
            dataRow[StringResources.a(87682166)] = info.FechaFacturacion;
            dataRow[StringResources.a(87619359)] = info.FechaTimbrado;
            dataRow[StringResources.a(87613055)] = info.Total;
            dataRow[StringResources.a(87607243)] = info.Origen;
            dataRow[StringResources.a(87610883)] = info.TipoComprobante;
            // The record's Cancelado flag is stored negated.
            dataRow[StringResources.a(87603837)] = !info.Cancelado;
            dataRow[StringResources.a(87682147)] = true;
            dataRow[StringResources.a(87567625)] = true;
            // New rows from a record always start with the same fixed status text.
            dataRow[StringResources.a(87573335)] = StringResources.a(87612041);
            this.GetDataTable().Rows.Add(dataRow);
            return;
        }
    }
    /// <summary>
    /// If the key is absent, a sparse row is added with only the key, one flag set to true, the
    /// validity and the status. Its other columns stay DBNull. If the key exists, only the status
    /// and validity change.
    /// </summary>
    public void UpsertInvoiceStatus(String uuid, String status, Boolean isValid) {
        if (this.GetDataTable().Rows.Find(uuid) == null) {
            DataRow dataRow = this.GetDataTable().NewRow();
            dataRow[StringResources.a(87612991)] = uuid;
            dataRow[StringResources.a(87682147)] = true;
            dataRow[StringResources.a(87567625)] = isValid;
            dataRow[StringResources.a(87573335)] = status;
            this.GetDataTable().Rows.Add(dataRow);
            return;
        }
        // BeginEdit and EndEdit wrap both updates as a single edit of the row.
        this.GetDataTable().Rows.Find(uuid).BeginEdit();
        this.GetDataTable().Rows.Find(uuid)[StringResources.a(87573335)] = status;
        this.GetDataTable().Rows.Find(uuid)[StringResources.a(87567625)] = isValid;
        this.GetDataTable().Rows.Find(uuid).EndEdit();
    }
    /// <summary>
    /// Progress builds up in fractional steps, and the position is pushed only when the rounded
    /// total passes the last reported value by at least one. With a step of 0.4: at 0.4 it rounds
    /// to 0 and nothing is pushed; at 0.8 it rounds to 1 and is pushed; at 1.2 nothing; at 1.6 it
    /// pushes 2.
    /// </summary>
    public void AdvanceProgress() {
        this.progressTotal += this.progressStep;
        if ((Int32)Math.Round(this.progressTotal) - (Int32)Math.Round(this.lastReportedProgress) < 1) {
            return;
        }
        // The unrounded total is saved so the fractional part still counts toward the next
        // comparison.
        this.lastReportedProgress = this.progressTotal;
        this.SetPosition((Int32)Math.Round(this.progressTotal));
        return;
    }
    public String SelectTargetName() {
        // The Overwrite flag decides which import routine runs and supplies the returned string.
        if (this.GetRequestInfo().Overwrite) {
            return this.ImportFiles();
        }
        return this.ImportSatFiles();
    }
}
