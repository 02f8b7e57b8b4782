/*
 * Works with the rows stored for the current periodId and with invoice XML files. Each SQL writer
 * builds one command by joining formatted resource strings: the same two-part opening, a body that
 * differs per method, and the same five-part closing, each given the StringResources.a(87675782)
 * value. The whole text runs as a single ExecuteNonQuery against GetConnectionString(). Most
 * writers swallow any exception, but DeleteByPeriod and WriteAuditEntries rethrow it wrapped.
 * LoadXmlIntoDataSet and its event handler share relationSuffix, which is reset before each read
 * so numbering starts at zero. ImportInvoiceFile maps a cfdv3_3 comprobante onto the cfdv3_2 shape
 * when the parsed origin asks for it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

// Clases Consoft
using LORVAVEX.PROCNASA;
using LORVAVEX.PROCNASA.DataAccess;

internal sealed partial class BookNameFilters
{
    /// <summary>
    /// Reads the file into a throwaway DataSet only to learn whether it parses; nothing read is
    /// kept. Success returns true, and some failures also count as success, as decided in the
    /// catch.
    /// </summary>
    public bool LoadXmlIntoDataSet(string path)
    {
        try
        {
            DataSet dsAux = new DataSet();
            // Resetting the suffix before ReadXml makes each read number its relations 0, 1, 2 and
            // so on; without it a second call would continue from where the previous read stopped.
            relationSuffix = 0;

            // The handler is attached before ReadXml because every relation ReadXml creates raises
            // CollectionChanged, and the renaming must happen while the read is still running.
            dsAux.Relations.CollectionChanged += new System.ComponentModel.CollectionChangeEventHandler(RenameRelationAndTable);
            dsAux.ReadXml(path);
            // Dispose is reached only on success; when ReadXml throws, control goes straight to
            // the catch.
            dsAux.Dispose();
            return true;
        }
        catch (Exception ex)
        {
            // The match is on lowercased message text, so the result depends on the wording of the
            // message: one containing "inicio" or "xmlns" returns true, and any other message
            // returns false.
            if (ex.Message.ToString().ToLower().Contains("inicio"))
                return true;
            else
            if (ex.Message.ToString().ToLower().Contains("xmlns"))
                return true;
            else
                return false;
        }
    }

    /// <summary>
    /// Event handler wired in LoadXmlIntoDataSet; it reads the shared relationSuffix and then
    /// advances it.
    /// </summary>
    void RenameRelationAndTable(object sender, EventArgs e)
    {
        // The cast holds because the handler is attached only to a DataRelationCollection, whose
        // change event carries the affected DataRelation in Element.
        DataRelation dr = (DataRelation)((System.ComponentModel.CollectionChangeEventArgs)e).Element;
        // A child table "Concepto" added while relationSuffix is 2 becomes "Concepto2", and its
        // relation gets the same suffix. This keeps names unique within one read.
        dr.ChildTable.TableName = dr.ChildTable.TableName + this.relationSuffix.ToString();
        dr.RelationName = dr.RelationName + this.relationSuffix.ToString();
        // The increment comes after both renames, so the table and relation of one event share a
        // suffix and the next event gets the following number.
        this.relationSuffix++;
    }

    /// <summary>
    /// Returns UUID and COMPLEMENTO for rows whose ID_FILE equals periodId. Any failure yields an
    /// empty DataTable with no columns, so callers cannot tell a failed query from a period with no
    /// rows.
    /// </summary>
    private DataTable FetchExistingTable()
    {
        try
        {
            return
                SqlHelper.ExecuteDatatable(
                    string.Format("SELECT UUID, COMPLEMENTO FROM {0} WITH(NOLOCK) WHERE ID_FILE={1}", StringResources.a(87675680), periodId),
                    this.GetConnectionString());
        }
        catch (Exception)
        {
            return new DataTable();
        }
    }

    /// <summary>
    /// Counts rows for periodId whose UUID is NULL and returns true only when that count is zero;
    /// for example, a count of 3 gives false.
    /// </summary>
    private bool IsRecordAbsent()
    {
        // Rows[0][0] exists because COUNT(*) without GROUP BY returns exactly one row; the int
        // cast expects COUNT(*) to come back as an int. Errors here are not caught and reach the
        // caller.
        if ((int)SqlHelper.ExecuteDatatable(string.Format("SELECT COUNT(*) FROM {0} WITH(NOLOCK) WHERE ID_FILE = {1} and UUID is NULL", StringResources.a(87675839), periodId), this.GetConnectionString()).Rows[0][0] > 0)
            return false;
        else
            return true;
    }

    /// <summary>
    /// Writes one row built from isExclude, uuid and fileName; any failure is swallowed, so the
    /// caller gets no sign that nothing was written.
    /// </summary>
    private void InsertRecord(bool isExclude, string uuid, string fileName)
    {
        try
        {
            string _cmdText = string.Concat(string.Empty + string.Format(StringResources.a(87675818), StringResources.a(87675782)), string.Format(StringResources.a(87675790), StringResources.a(87675782)));
            // isExclude goes into the text as 1 or 0, and uuid and fileName pass through
            // Funciones.sqlEscape before being placed in it.
            _cmdText += string.Format(StringResources.a(87675884), StringResources.a(87675839), (isExclude ? 1 : 0), Funciones.sqlEscape(uuid), Funciones.sqlEscape(fileName), StringResources.a(87675782));

            // These five closing parts, in this order, end every command built in this file.
            _cmdText += string.Format(StringResources.a(87674887), StringResources.a(87675782));
            _cmdText += string.Format(StringResources.a(87674980), StringResources.a(87675782));
            _cmdText += string.Format(StringResources.a(87674966), StringResources.a(87675782));
            _cmdText += string.Format(StringResources.a(87674956), StringResources.a(87675782));
            _cmdText += string.Format(StringResources.a(87675050), StringResources.a(87675782));

            SqlHelper.ExecuteNonQuery(_cmdText, this.GetConnectionString());
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Runs one command formatted with the table resource 87675680, code and periodId; unlike the
    /// insert, errors reach the caller.
    /// </summary>
    private void DeleteByPeriod(int code)
    {
        try
        {
            string _cmdText = string.Concat(string.Empty + string.Format(StringResources.a(87675818), StringResources.a(87675782)), string.Format(StringResources.a(87675790), StringResources.a(87675782)));
            _cmdText += string.Format(StringResources.a(87675014), StringResources.a(87675680), code, periodId, StringResources.a(87675782));

            _cmdText += string.Format(StringResources.a(87674887), StringResources.a(87675782));
            _cmdText += string.Format(StringResources.a(87674980), StringResources.a(87675782));
            _cmdText += string.Format(StringResources.a(87674966), StringResources.a(87675782));
            _cmdText += string.Format(StringResources.a(87674956), StringResources.a(87675782));
            _cmdText += string.Format(StringResources.a(87675050), StringResources.a(87675782));

            SqlHelper.ExecuteNonQuery(_cmdText, GetConnectionString());
        }
        catch (Exception ex)
        {
            // Callers must catch this; only the original message text is carried, and the original
            // exception is not attached as InnerException.
            throw new Exception(string.Format("Error en searchFileRouteDirectory: {0}", ex.Message));
        }
    }

    /// <summary>
    /// CS_RECURSIVO chooses the clause pair: zero selects one pair, and any other value, negatives
    /// included, selects the other. DIRECTORIO only decides the body's shape: null or empty gives
    /// one statement, otherwise seven parts follow; its text never enters the command.
    /// </summary>
    private void WriteAuditEntries(int CS_DIRECTORIO, int CS_RECURSIVO, string DIRECTORIO)
    {
        try
        {
            string firstClause = CS_RECURSIVO == 0 ? StringResources.a(87675164) : StringResources.a(87675174);
            string secondClause = CS_RECURSIVO == 0 ? StringResources.a(87675245) : StringResources.a(87675147);

            string _cmdText = string.Empty;
            _cmdText += string.Format(StringResources.a(87675818), StringResources.a(87675782));
            _cmdText += string.Format(StringResources.a(87675790), StringResources.a(87675782));

            if (string.IsNullOrEmpty(DIRECTORIO))
            {
                _cmdText += string.Format(StringResources.a(87675231), StringResources.a(87675680), CS_DIRECTORIO, periodId, StringResources.a(87675782), firstClause, secondClause);
            }
            else
            {
                _cmdText += string.Format(StringResources.a(87675295), StringResources.a(87675782));
                _cmdText += string.Format(StringResources.a(87675384), StringResources.a(87675782));
                _cmdText += string.Format(StringResources.a(87675335), StringResources.a(87675782));
                _cmdText += string.Format(StringResources.a(87676439), StringResources.a(87675680), periodId, StringResources.a(87675782));
                _cmdText += string.Format(StringResources.a(87676561), StringResources.a(87675782));
                // This part takes only firstClause, while the part two steps later takes both
                // clauses, like the single-statement branch.
                _cmdText += string.Format(StringResources.a(87676634), StringResources.a(87675680), CS_DIRECTORIO, periodId, StringResources.a(87675782), firstClause);
                _cmdText += string.Format(StringResources.a(87676703), StringResources.a(87675782));
                _cmdText += string.Format(StringResources.a(87676784), StringResources.a(87675680), CS_DIRECTORIO, periodId, StringResources.a(87675782), firstClause, secondClause);
                _cmdText += string.Format(StringResources.a(87676850), StringResources.a(87675782));
            }

            _cmdText += string.Format(StringResources.a(87674887), StringResources.a(87675782));
            _cmdText += string.Format(StringResources.a(87674980), StringResources.a(87675782));
            _cmdText += string.Format(StringResources.a(87674966), StringResources.a(87675782));
            _cmdText += string.Format(StringResources.a(87674956), StringResources.a(87675782));
            _cmdText += string.Format(StringResources.a(87675050), StringResources.a(87675782));

            SqlHelper.ExecuteNonQuery(_cmdText, GetConnectionString());
        }
        catch (Exception ex)
        {
            throw new Exception(string.Format("Error en searchFileRouteDirectory: {0}", ex.Message));
        }
    }

    /// <summary>
    /// Stores the current local time for periodId in the header table that maestraData names for a
    /// resource key; any failure is swallowed.
    /// </summary>
    public void WriteTimestampLog()
    {
        try
        {
            string tableName = maestraData.GetHeaderTableName(StringResources.a(87595847));
            // Any TipoFecha that differs from the resource value, null included, selects the
            // second date column.
            string dateColumn = generalConfigInfo.TipoFecha == StringResources.a(87676834) ? StringResources.a(87609669) : StringResources.a(87609791);

            string _cmdText = string.Empty + string.Format(StringResources.a(87675818), StringResources.a(87675782));
            _cmdText += string.Format(StringResources.a(87675790), StringResources.a(87675782));
            _cmdText += string.Format(StringResources.a(87676807), StringResources.a(87675782));
            _cmdText += string.Format(StringResources.a(87676898), StringResources.a(87675782));
            _cmdText += string.Format(StringResources.a(87676875), periodId, StringResources.a(87675782));
            // DateTime.Now is written on a 24-hour clock, so 2:05:09 PM appears as 14:05:09 in the
            // time part.
            _cmdText += string.Format(StringResources.a(87675988), tableName, dateColumn, periodId, StringResources.a(87675782), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));

            _cmdText += string.Format(StringResources.a(87674887), StringResources.a(87675782));
            _cmdText += string.Format(StringResources.a(87674980), StringResources.a(87675782));
            _cmdText += string.Format(StringResources.a(87674966), StringResources.a(87675782));
            _cmdText += string.Format(StringResources.a(87674956), StringResources.a(87675782));
            _cmdText += string.Format(StringResources.a(87675050), StringResources.a(87675782));

            SqlHelper.ExecuteNonQuery(_cmdText, GetConnectionString());
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Writes one log row for fileName with the current time into the table named by resource
    /// 87677430; any failure is swallowed.
    /// </summary>
    public void WriteFileLog(string fileName)
    {
        string _cmdText = string.Empty;
        try
        {
            // A null or empty name returns before any command is built or run.
            if (string.IsNullOrEmpty(fileName))
                return;

            // Same column choice as in BulkInsertRows: a TipoFecha equal to the resource value
            // picks the first column, and anything else picks the second.
            string dateColumn = generalConfigInfo.TipoFecha == StringResources.a(87621121) ? StringResources.a(87609669) : StringResources.a(87609791);

            _cmdText = string.Concat(string.Empty + string.Format(StringResources.a(87675818), StringResources.a(87675782)), string.Format(StringResources.a(87675790), StringResources.a(87675782)));
            _cmdText += string.Format(StringResources.a(87676322), StringResources.a(87677430), dateColumn, periodId, StringResources.a(87675782), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), Funciones.sqlEscape(fileName));

            _cmdText += string.Format(StringResources.a(87674887), StringResources.a(87675782));
            _cmdText += string.Format(StringResources.a(87674980), StringResources.a(87675782));
            _cmdText += string.Format(StringResources.a(87674966), StringResources.a(87675782));
            _cmdText += string.Format(StringResources.a(87674956), StringResources.a(87675782));
            _cmdText += string.Format(StringResources.a(87675050), StringResources.a(87675782));

            SqlHelper.ExecuteNonQuery(_cmdText, GetConnectionString());
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Each array needs at least two elements: [0] the file name and [1] an optional date text. All
    /// rows go out in one ExecuteNonQuery, so either the whole batch is sent or, after any
    /// exception while building it, nothing is.
    /// </summary>
    public void BulkInsertRows(List<string[]> ListaArchivos)
    {
        String _cmdText = string.Empty;
        try
        {
            // A null or empty list returns without touching the database.
            if (ListaArchivos == null || ListaArchivos.Count < 1)
                return;

            string dateColumn = generalConfigInfo.TipoFecha == StringResources.a(87621121) ? StringResources.a(87609669) : StringResources.a(87609791);

            _cmdText = string.Concat(string.Empty + string.Format(StringResources.a(87675818), StringResources.a(87675782)), string.Format(StringResources.a(87675790), StringResources.a(87675782)));

            foreach (string[] archivo in ListaArchivos)
            {
                // A non-empty archivo[1] is trimmed, parsed by Convert.ToDateTime under the
                // current culture, and rewritten as a CONVERT(DATETIME,'...') expression, so text
                // meaning 2:05:09 PM carries 14:05:09. Null or empty leaves an empty string in
                // that slot. Text of only spaces is not empty, so after Trim it reaches
                // Convert.ToDateTime as "" and throws, which drops the whole batch.
                string d_finalCancelacion = (!string.IsNullOrEmpty(archivo[1])) ? string.Format("CONVERT(DATETIME,'{0}')", Convert.ToDateTime(archivo[1].ToString().Trim()).ToString("yyyy-MM-dd HH:mm:ss")) : string.Empty;
                // Each row takes its own DateTime.Now, so rows in one batch can differ by the time
                // spent looping.
                _cmdText += string.Format(StringResources.a(87681715), StringResources.a(87677430), dateColumn, periodId, StringResources.a(87675782), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), Funciones.sqlEscape(archivo[0]), d_finalCancelacion);
            }

            _cmdText += string.Format(StringResources.a(87674887), StringResources.a(87675782));
            _cmdText += string.Format(StringResources.a(87674980), StringResources.a(87675782));
            _cmdText += string.Format(StringResources.a(87674966), StringResources.a(87675782));
            _cmdText += string.Format(StringResources.a(87674956), StringResources.a(87675782));
            _cmdText += string.Format(StringResources.a(87675050), StringResources.a(87675782));

            SqlHelper.ExecuteNonQuery(_cmdText, GetConnectionString());
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Calls LoadXmlIntoDataSet 150000 times on one fixed file, ignoring each result, then shows a
    /// message box. Each call resets relationSuffix, and the loop runs on the calling thread, so a
    /// UI caller is blocked until it ends.
    /// </summary>
    public void RunLoadLoop()
    {
        for (int i = 0; i < 150000; i++)
        {
            LoadXmlIntoDataSet(@"E:\Hack\Recursos\Facturas1\clave_proveedor.XML");
        }

        MessageBox.Show("Terminado");
    }

    /// <summary>
    /// Parses one fixed invoice file. ioXMLBAL is given the company info and reads the raw text
    /// into gMaestraInfo.XML, and a gComprobanteInfo is built from the loaded comprobante.
    /// </summary>
    public void ImportInvoiceFile()
    {
        string path = @"P:\ConsoftSAT\Recursos\Facturas1\clave_proveedor.XML";
        LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects.CLS_BitacoraInfo gBitacoraInfo = new LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects.CLS_BitacoraInfo();
        LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer.DefaultBooks.CLS_CompaniaBAL companiaBal = new LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer.DefaultBooks.CLS_CompaniaBAL();
        LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects.DefaultBooks.CLS_CompaniaInfo companiaInfo = companiaBal.GetCompaniaInfo();
        LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects.cfdv3_3.Comprobante comprobante = new LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects.cfdv3_3.Comprobante();
        LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects.CLS_gMaestraInfo gMaestraInfo = new LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects.CLS_gMaestraInfo();

        LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.CLS_IoXML_BAL ioXMLBAL = new LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.CLS_IoXML_BAL();
        ioXMLBAL.DalvatixInfo = companiaInfo;

        ioXMLBAL.IsValid(path);
        gMaestraInfo.XML = ioXMLBAL.ReadTextFile(path, null);
        comprobante = LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects.cfdv3_3.Comprobante.LoadFromFile(path);
        // GetXMLInfo3_3 returns the object to use from here on; the Origen tested below is read
        // from this returned value.
        gMaestraInfo = ioXMLBAL.GetXMLInfo3_3(gMaestraInfo, comprobante, gBitacoraInfo);

        ioXMLBAL.GetImpuestosTrasladados();
        ioXMLBAL.GetImpuestosRetenidos();
        ioXMLBAL.GetPagos();

        maestraData.GetHeaderTableName(StringResources.a(87619196));
        maestraData.GetHeaderTableName(StringResources.a(87617814));
        maestraData.GetHeaderTableName(StringResources.a(87615373));
        maestraData.GetDetailTableName(StringResources.a(87615373));
        maestraData.GetHeaderTableName(StringResources.a(87614466));
        maestraData.GetHeaderTableName(StringResources.a(87614563));
        maestraData.GetHeaderTableName(StringResources.a(87614644));
        maestraData.GetHeaderTableName(StringResources.a(87614608));
        maestraData.GetHeaderTableName(StringResources.a(87614716));
        maestraData.GetHeaderTableName(StringResources.a(87589757));

        LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.CLS_ReciboSAT_BAL cls_ReciboSAT_BAL = new LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.CLS_ReciboSAT_BAL();
        LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects.cfdv3_2.Comprobante comprobantePadre = new LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects.cfdv3_2.Comprobante();
        new CFDLib.Entities.Complementos.Nomina12.NominaEntity();

        LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects.CLS_gComprobanteInfo gComprobanteInfo = LORVAVEX.MINETRA.Satelites.Guardata.Core.BusinessLayer.CLS_IoXMLBAL.CreategComprobanteObject(null, gMaestraInfo, 0);
        // The object made by the static CreategComprobanteObject is passed in and replaced by the
        // instance method's return value.
        gComprobanteInfo = new LORVAVEX.MINETRA.Satelites.Guardata.Core.BusinessLayer.CLS_IoXMLBAL().CreategComprobanteObject3_3(gComprobanteInfo, comprobante, path);

        _ = gMaestraInfo.uuid;
        new LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects.cfdv3_2.Comprobante();

        // String == is ordinal and case-sensitive, so only exactly "CFDV32" enters the mapping.
        if (gMaestraInfo.Origen == "CFDV32")
        {
            comprobantePadre.Complemento = new LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects.cfdv3_2.ComprobanteComplemento();
            comprobantePadre.Complemento.Any = comprobante.Complemento.Any;
            comprobantePadre.Emisor = new LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects.cfdv3_2.ComprobanteEmisor();
            comprobantePadre.Emisor.rfc = comprobante.Emisor.Rfc;
            comprobantePadre.Emisor.nombre = comprobante.Emisor.Nombre;
            comprobantePadre.Receptor = new LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects.cfdv3_2.ComprobanteReceptor();
            comprobantePadre.Receptor.rfc = comprobante.Receptor.Rfc;
            comprobantePadre.Receptor.nombre = comprobante.Receptor.Nombre;
            // Every address field is set to string.Empty; none is copied from the cfdv3_3
            // receptor.
            comprobantePadre.Receptor.Domicilio = new LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects.cfdv3_2.t_Ubicacion();
            comprobantePadre.Receptor.Domicilio.calle = string.Empty;
            comprobantePadre.Receptor.Domicilio.noExterior = string.Empty;
            comprobantePadre.Receptor.Domicilio.noInterior = string.Empty;
            comprobantePadre.Receptor.Domicilio.referencia = string.Empty;
            comprobantePadre.Receptor.Domicilio.colonia = string.Empty;
            comprobantePadre.Receptor.Domicilio.localidad = string.Empty;
            comprobantePadre.Receptor.Domicilio.municipio = string.Empty;
            comprobantePadre.Receptor.Domicilio.estado = string.Empty;
            comprobantePadre.Receptor.Domicilio.pais = string.Empty;
            comprobantePadre.Receptor.Domicilio.codigoPostal = string.Empty;
            comprobantePadre.serie = comprobante.Serie;
            comprobantePadre.folio = comprobante.Folio;
            comprobantePadre.Moneda = comprobante.Moneda;
            comprobantePadre.TipoCambio = comprobante.TipoCambio.ToString();
            comprobantePadre.metodoDePago = comprobante.MetodoPago;
            comprobantePadre.condicionesDePago = comprobante.CondicionesDePago;
            comprobantePadre.formaDePago = comprobante.FormaPago;
            comprobantePadre.subTotal = comprobante.SubTotal;
            comprobantePadre.total = comprobante.Total;
            comprobantePadre.Conceptos = new List<LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects.cfdv3_2.ComprobanteConcepto>();

            // Each cfdv3_3 concept becomes a cfdv3_2 concept in the same order, with ClaveUnidad
            // stored in unidad.
            foreach (LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects.cfdv3_3.ComprobanteConcepto itemConcepto in comprobante.Conceptos)
            {
                LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects.cfdv3_2.ComprobanteConcepto concepto = new LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects.cfdv3_2.ComprobanteConcepto();
                concepto.cantidad = itemConcepto.Cantidad;
                concepto.descripcion = itemConcepto.Descripcion;
                concepto.importe = itemConcepto.Importe;
                concepto.noIdentificacion = itemConcepto.NoIdentificacion;
                concepto.unidad = itemConcepto.ClaveUnidad;
                concepto.valorUnitario = itemConcepto.ValorUnitario;
                comprobantePadre.Conceptos.Add(concepto);
            }

            // Needs at least one concept: with none, comprobantePadre.Conceptos[0] throws
            // ArgumentOutOfRangeException.
            comprobantePadre.Conceptos[0].descripcion = comprobante.Conceptos[0].Descripcion;

            DataSet dsc = new DataSet();
            // The file is read again into a fresh DataSet with no renaming handler, so its tables
            // keep the names ReadXml gives them.
            dsc.ReadXml(path);
            cls_ReciboSAT_BAL.CreateNomina12Object3_3(dsc, comprobantePadre);
        }

        new LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer.CLS_gMaestraSAT_DAL();
    }
}
