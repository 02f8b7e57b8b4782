/*
 * Data-access operations over a book's header table for SAT receipts: existence checks by UUID,
 * unmarking, deleting, column-type changes and record updates. Each operation first resolves the
 * header table name from the book name through CLS_MAESTRA; most return early or yield 0 when no
 * table name is found, while DesmarcarPoliza throws instead. Update and UpdateStatus both build a
 * list of field/value/type triples and pass it with the row ID to Functions.UpdateinBook. The
 * resolved table name is kept in the headerTableName field, shared with the rest of the class.
 */
using LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBOOK;
using LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.DataLayer;
using LORVAVEX.PROCNASA.DataAccess;
using System;
using System.Collections.Generic;
using System.Data;

#nullable disable
namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer
{
  public partial class CLS_gMaestraSAT_DAL : CLS_gMaestraDAL
  {
    /// <summary>
    /// Reports whether a receipt with the given UUID is already stored in this book.
    /// </summary>
    public override bool ExistComprobante(string UUID)
    {
      try
      {
        // The lookup uses the SAT-specific field-name set, so it matches on the columns those
        // names map to.
        Guardata.Core.EntityObjects.CLS_gMaestraInfo objectsByUuid = this.GetEntityObjectsByUUID(UUID, new CLS_gMaestraSATFieldNames());
        // A record counts as existing only when one is returned and its ID is positive; a missing
        // row or an ID of 0 gives false.
        return objectsByUuid != null && objectsByUuid.ID > 0;
      }
      catch (Exception ex)
      {
        // Callers receive a plain Exception carrying only the original message text.
        throw new Exception(ex.Message);
      }
    }

    /// <summary>
    /// Clears the Marcado flag on the header rows whose IDs are given, and returns true once the
    /// statement has run.
    /// </summary>
    public override bool DesmarcarPoliza(List<string> Ids)
    {
      // Only entries that parse as long are kept. For example, ["12", "x", "7"] becomes "12,7",
      // and "x" is silently dropped.
      List<string> numericIds = new List<string>();
      foreach (string id in Ids)
      {
        long value;
        if (long.TryParse(id, out value))
          numericIds.Add(value.ToString());
      }
      string idList = string.Join(",", numericIds);
      // Unlike the other methods here, a missing table name throws rather than returning quietly.
      string headerTableName = new CLS_MAESTRA().GetHeaderTableName(this.BookName);
      if (string.IsNullOrEmpty(headerTableName))
        throw new Exception(string.Format("No se ecuentra el libro : {0}", this.BookName));
      SqlHelper.ExecuteNonQuery(string.Format("UPDATE {0} SET Marcado=0 WHERE ID IN ({1})", headerTableName, idList), this.ConnectionString);
      return true;
    }

    /// <summary>
    /// Deletes one header row by ID and returns the number of rows affected. It returns 0 when the
    /// book has no header table.
    /// </summary>
    public override int Delete(int Id)
    {
      try
      {
        string headerTableName = new CLS_MAESTRA().GetHeaderTableName(this.BookName);
        return string.IsNullOrEmpty(headerTableName) ? 0 : SqlHelper.ExecuteNonQuery(string.Format("DELETE FROM {0} WHERE ID={1}", headerTableName, Id), this.ConnectionString);
      }
      catch (Exception ex)
      {
        throw new Exception(ex.Message);
      }
    }

    /// <summary>
    /// Changes the FechaIniSAT and FechaUltSAT columns of the header table to the SQL DATE type.
    /// </summary>
    public override void AltergMaestra()
    {
      try
      {
        CLS_MAESTRA clsMaestra = new CLS_MAESTRA();
        clsMaestra.ConnectionString = this.ConnectionString;
        // If no header table is found, the method returns without running either ALTER statement.
        string headerTableName = clsMaestra.GetHeaderTableName(this.BookName);
        if (string.IsNullOrEmpty(headerTableName))
          return;
        // The two columns are altered one after the other in separate calls. If the first fails,
        // the second is not attempted.
        SqlHelper.ExecuteNonQuery(string.Format("ALTER TABLE {0} ALTER COLUMN {1} DATE", headerTableName, FieldName.FechaIniSAT), this.ConnectionString);
        SqlHelper.ExecuteNonQuery(string.Format("ALTER TABLE {0} ALTER COLUMN {1} DATE", headerTableName, FieldName.FechaUltSAT), this.ConnectionString);
      }
      catch (Exception ex)
      {
        throw new Exception(ex.Message);
      }
    }

    /// <summary>
    /// Writes the receipt's fields to its existing row, identified by gMaestraInfo.ID. It returns 0
    /// for a null input or an unresolved table, otherwise the result of UpdateinBook.
    /// </summary>
    public override int Update(Guardata.Core.EntityObjects.CLS_gMaestraInfo gMaestraInfo)
    {
      if (gMaestraInfo == null)
        return 0;
      // Each entry pairs a column name from FieldName with the value as a string and a type tag
      // that tells UpdateinBook how to treat it.
      List<CLS_FieldValues> fieldValues = new List<CLS_FieldValues>();
      fieldValues.Add(new CLS_FieldValues(this.FieldName.FechaTimbrado, gMaestraInfo.FechaTimbrado.ToString(), ModEnums.FieldType.DateTime));
      fieldValues.Add(new CLS_FieldValues(this.FieldName.Folio, gMaestraInfo.Folio, ModEnums.FieldType.String));
      fieldValues.Add(new CLS_FieldValues(this.FieldName.Iva, gMaestraInfo.Iva.ToString(), ModEnums.FieldType._Double));
      fieldValues.Add(new CLS_FieldValues(this.FieldName.Origen, gMaestraInfo.Origen, ModEnums.FieldType.String));
      fieldValues.Add(new CLS_FieldValues(this.FieldName.IdPDF, gMaestraInfo.IdPDF.ToString(), ModEnums.FieldType._Double));
      fieldValues.Add(new CLS_FieldValues(this.FieldName.RazonSocialEmisor, gMaestraInfo.RazonSocialEmisor, ModEnums.FieldType.String));
      fieldValues.Add(new CLS_FieldValues(this.FieldName.RazonSocialReceptor, gMaestraInfo.RazonSocialReceptor, ModEnums.FieldType.String));
      fieldValues.Add(new CLS_FieldValues(this.FieldName.RFCEmisor, gMaestraInfo.RFCEmisor, ModEnums.FieldType.String));
      fieldValues.Add(new CLS_FieldValues(this.FieldName.RFCReceptor, gMaestraInfo.RFCReceptor, ModEnums.FieldType.String));
      fieldValues.Add(new CLS_FieldValues(this.FieldName.Serie, gMaestraInfo.Serie, ModEnums.FieldType.String));
      fieldValues.Add(new CLS_FieldValues(this.FieldName.Subtotal, gMaestraInfo.Subtotal.ToString(), ModEnums.FieldType._Double));
      fieldValues.Add(new CLS_FieldValues(this.FieldName.Total, gMaestraInfo.Total.ToString(), ModEnums.FieldType._Double));
      fieldValues.Add(new CLS_FieldValues(this.FieldName.XML, gMaestraInfo.XML, ModEnums.FieldType.String));
      fieldValues.Add(new CLS_FieldValues(this.FieldName.ID, gMaestraInfo.ID.ToString(), ModEnums.FieldType.Integer));
      fieldValues.Add(new CLS_FieldValues(this.FieldName.TipoComprobante, gMaestraInfo.TipoComprobante, ModEnums.FieldType.String));
      fieldValues.Add(new CLS_FieldValues(this.FieldName.AgrupacionId, gMaestraInfo.AgrupacionId.ToString(), ModEnums.FieldType._Double));
      fieldValues.Add(new CLS_FieldValues(this.FieldName.Año, gMaestraInfo.Año.ToString(), ModEnums.FieldType._Double));
      fieldValues.Add(new CLS_FieldValues(this.FieldName.Mes, gMaestraInfo.Mes, ModEnums.FieldType.String));
      // Boolean flags are stored as "1" or "0" under the _Double type, as are Cancelado, IsValid
      // and CanceladoContabilizado.
      fieldValues.Add(new CLS_FieldValues(this.FieldName.Cancelado, gMaestraInfo.Cancelado ? "1" : "0", ModEnums.FieldType._Double));
      fieldValues.Add(new CLS_FieldValues(this.FieldName.Moneda, gMaestraInfo.Moneda, ModEnums.FieldType.String));
      fieldValues.Add(new CLS_FieldValues(this.FieldName.TipoDeCambio, gMaestraInfo.TipoDeCambio.ToString(), ModEnums.FieldType._Double));
      fieldValues.Add(new CLS_FieldValues(this.FieldName.Informacion, gMaestraInfo.Informacion, ModEnums.FieldType.String));
      fieldValues.Add(new CLS_FieldValues(this.FieldName.IsValid, gMaestraInfo.IsValid ? "1" : "0", ModEnums.FieldType._Double));
      fieldValues.Add(new CLS_FieldValues(this.FieldName.ClaveNomina, gMaestraInfo.ClaveNomina, ModEnums.FieldType.String));
      fieldValues.Add(new CLS_FieldValues(this.FieldName.TipoNomina, gMaestraInfo.TipoNomina, ModEnums.FieldType.String));
      fieldValues.Add(new CLS_FieldValues(this.FieldName.PeriodicidadPago, gMaestraInfo.PeriodicidadPago, ModEnums.FieldType.String));
      // A date is written only when its year is after 1900. An unset DateTime (year 1) is
      // therefore left out, so the column keeps its current value.
      if (gMaestraInfo.FechaPago.Year > 1900)
        fieldValues.Add(new CLS_FieldValues(this.FieldName.FechaPago, gMaestraInfo.FechaPago.ToString(), ModEnums.FieldType.DateTime));
      if (gMaestraInfo.FechaFacturacion.Year > 1900)
        fieldValues.Add(new CLS_FieldValues(this.FieldName.FechaFacturacion, gMaestraInfo.FechaFacturacion.ToString(), ModEnums.FieldType.DateTime));
      fieldValues.Add(new CLS_FieldValues(this.FieldName.CanceladoContabilizado, gMaestraInfo.CanceladoContabilizado ? "1" : "0", ModEnums.FieldType._Double));
      fieldValues.Add(new CLS_FieldValues(this.FieldName.Descuento, gMaestraInfo.Descuento.ToString(), ModEnums.FieldType._Double));
      fieldValues.Add(new CLS_FieldValues(this.FieldName.ISHPorcentaje, gMaestraInfo.ISHPorcentaje.ToString(), ModEnums.FieldType._Double));
      fieldValues.Add(new CLS_FieldValues(this.FieldName.ISHImporte, gMaestraInfo.ISHImporte.ToString(), ModEnums.FieldType._Double));
      fieldValues.Add(new CLS_FieldValues(this.FieldName.LugarExpedicion, gMaestraInfo.LugarExpedicion.ToString(), ModEnums.FieldType.String));
      CLS_MAESTRA clsMaestra = new CLS_MAESTRA();
      clsMaestra.ConnectionString = this.ConnectionString;
      // The resolved name is stored in the headerTableName field rather than a local, so the field
      // reflects the last lookup.
      this.headerTableName = clsMaestra.GetHeaderTableName(this.BookName);
      // The row ID goes to UpdateinBook as a long key, in addition to appearing in the field list.
      return string.IsNullOrWhiteSpace(this.headerTableName) ? 0 : Functions.UpdateinBook(this.BookName, fieldValues, null, (long) gMaestraInfo.ID, this.ConnectionString);
    }

    /// <summary>
    /// Writes only the SAT status fields for the row with gMaestraInfo.ID, and returns 0 for null
    /// input or a missing table. Here the dates are tagged String, not DateTime.
    /// </summary>
    public int UpdateStatus(Guardata.Core.EntityObjects.CLS_gMaestraInfo gMaestraInfo)
    {
      if (gMaestraInfo == null)
        return 0;
      List<CLS_FieldValues> fieldValues = new List<CLS_FieldValues>();
      fieldValues.Add(new CLS_FieldValues(this.FieldName.EstatusSAT, gMaestraInfo.EstatusSAT.ToString(), ModEnums.FieldType.String));
      fieldValues.Add(new CLS_FieldValues(this.FieldName.FechaUltSAT, gMaestraInfo.FechaUltSAT.ToString(), ModEnums.FieldType.String));
      // The first-check date is filled only when it is null or renders as an empty string, and it
      // then takes the last-check date. A later call with FechaIniSAT already set updates only
      // EstatusSAT and FechaUltSAT.
      if (gMaestraInfo.FechaIniSAT == null || gMaestraInfo.FechaIniSAT.ToString() == string.Empty)
        fieldValues.Add(new CLS_FieldValues(this.FieldName.FechaIniSAT, gMaestraInfo.FechaUltSAT.ToString(), ModEnums.FieldType.String));
      CLS_MAESTRA clsMaestra = new CLS_MAESTRA();
      clsMaestra.ConnectionString = this.ConnectionString;
      this.headerTableName = clsMaestra.GetHeaderTableName(this.BookName);
      if (string.IsNullOrWhiteSpace(this.headerTableName))
        return 0;
      return Functions.UpdateinBook(this.BookName, fieldValues, null, (long) gMaestraInfo.ID, this.ConnectionString);
    }
  }
}
