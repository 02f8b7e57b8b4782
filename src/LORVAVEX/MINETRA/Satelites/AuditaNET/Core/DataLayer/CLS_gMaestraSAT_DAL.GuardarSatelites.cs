/*
 * Saves one CFDI record and its related rows by building a single T-SQL batch in a StringBuilder
 * and running it in one ExecuteScalar call. The batch declares @GUID from MaestraInfo.uuid, and
 * most later statements key on it. GD_MAESTRA and the comprobante header table are upserted: an
 * UPDATE if the GUID exists, otherwise an INSERT. The comprobante detail, the two tax tables and,
 * when payments are given, the payment tables are cleared for that record and filled again. Table
 * names come from CLS_MAESTRA lookups, GD_MAESTRA column names from CLS_gMaestraSATFieldNames, and
 * values are spliced into the SQL text. Statements run in the order they are appended, and the
 * T-SQL variables @GUID, @ID, @IDPAGO and @IDIMPUESTO carry keys between them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using LORVAVEX.PROCNASA;
using LORVAVEX.PROCNASA.DataAccess;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.DataLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Complementos.Pagos;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer
{
    public partial class CLS_gMaestraSAT_DAL : CLS_gMaestraDAL
    {
        /// <summary>
        /// Turns any value into text for a SQL literal that the caller wraps in quotes.
        /// Convert.ToString with an object argument gives an empty string for null and formats
        /// numbers and dates with the current culture, and the result then goes through
        /// Funciones.sqlEscape. For example, a null Serie ends up as '' in the SQL.
        /// </summary>
        private static string Literal(object valor)
        {
            // Going through Convert.ToString(object) means a null argument reaches sqlEscape as an
            // empty string, not as null.
            return Funciones.sqlEscape(Convert.ToString(valor));
        }
        /// <summary>
        /// Builds and runs the whole save batch for one record. ImpuestosTrasladados and
        /// ImpuestosRetenidos are enumerated without a null check, so both must be non-null; empty
        /// lists just leave the tax tables cleared for this GUID. Pagos is optional: null or empty
        /// skips every payment statement, including the delete of earlier payment rows. MaestraInfo
        /// is changed in place, because null text fields are replaced with empty strings. The
        /// result is GD_MAESTRA.IDTABLACOMPLEMENTO for the saved GUID, read after all writes.
        /// </summary>
        public  int Save(CLS_gMaestraInfo MaestraInfo, CLS_gComprobanteInfo ComprobanteInfo, List<CLS_ImpuestosTrasladosInfo> ImpuestosTrasladados, List<CLS_ImpuestosRetencionesInfo> ImpuestosRetenidos, List<CLS_PagoSATInfo> Pagos = null)
        {
            // Holds the entire T-SQL batch. Nothing reaches the database until the single
            // ExecuteScalar call at the end, so an exception while building the string, such as
            // Replace on a null property, sends no SQL at all.
            StringBuilder Query = new StringBuilder();

            // Supplies the GD_MAESTRA column names used by both the UPDATE and the INSERT branch,
            // so both lists come from the same source.
            var SatelitesMaestra = new CLS_gMaestraSATFieldNames();

            // Physical names of the tables that receive transferred and withheld taxes. Both are
            // looked up with GetHeaderTableName, and the batch later empties and refills them for
            // @GUID.
            var SatelitesMaestraHeader = new CLS_MAESTRA().GetHeaderTableName("SATELITES_MAESTRA");
            var SatelitesMaestraDetail = new CLS_MAESTRA().GetHeaderTableName("SATELITES_MAESTRADETALLE");

            //Objeto Principal
            MaestraInfo.RazonSocialEmisor = (MaestraInfo.RazonSocialEmisor != null ? MaestraInfo.RazonSocialEmisor : string.Empty);
            // RazonSocialEmisor (just above) and RazonSocialReceptor must be non-null because the
            // SQL text below calls Replace on them. A null would throw NullReferenceException
            // while the batch is being built.
            MaestraInfo.RazonSocialReceptor = (MaestraInfo.RazonSocialReceptor != null ? MaestraInfo.RazonSocialReceptor : string.Empty);

            // Serie, Folio and Informacion become empty strings when null, so each is written as
            // an empty quoted value.
            MaestraInfo.Serie = (MaestraInfo.Serie != null ? MaestraInfo.Serie : string.Empty);
            MaestraInfo.Folio = (MaestraInfo.Folio != null ? MaestraInfo.Folio : string.Empty);
            MaestraInfo.Informacion = (MaestraInfo.Informacion != null ? MaestraInfo.Informacion : string.Empty);
            // AcuseCancelado is tested with IsNullOrEmpty rather than a null check. Either way the
            // result is a non-null string, which the Replace calls in both branches need.
            MaestraInfo.AcuseCancelado = (!string.IsNullOrEmpty(MaestraInfo.AcuseCancelado) ? MaestraInfo.AcuseCancelado : string.Empty);

            //Complemento de Nomina
            MaestraInfo.ClaveNomina = (MaestraInfo.ClaveNomina != null ? MaestraInfo.ClaveNomina : string.Empty);
            // ClaveNomina (above), TipoNomina and PeriodicidadPago are normalized to empty
            // strings, so each payroll column receives '' when the record has no payroll data.
            MaestraInfo.TipoNomina = (MaestraInfo.TipoNomina != null ? MaestraInfo.TipoNomina : string.Empty);
            MaestraInfo.PeriodicidadPago = (MaestraInfo.PeriodicidadPago != null ? MaestraInfo.PeriodicidadPago : string.Empty);

            //Fecha del Primer Pago de la Relación
            string FechaPago = MaestraInfo.FechaPago.ToString("yyyy-MM-dd");
            // An unset FechaPago, the DateTime default with year 1, is replaced by the marker text
            // NULL. Both branches then write it unquoted, so the column gets SQL NULL, while a
            // real date is written as a quoted yyyy-MM-dd string.
            FechaPago = MaestraInfo.FechaPago.Year == 1 ? "NULL" : FechaPago;

            // @GUID holds the record's uuid for the rest of the batch. The existence tests, the
            // comprobante statements and the deletes use the variable instead of repeating the
            // literal.
            Query.AppendLine(" DECLARE @GUID VARCHAR(50)");
            Query.AppendLine(" SELECT @GUID");
            Query.AppendLine(" =");
            Query.AppendLine(" (");
            Query.AppendLine(" SELECT");
            // The uuid goes through Literal, so a null uuid makes @GUID an empty string rather
            // than NULL.
            Query.AppendLine(string.Format(" '{0}'", Literal(MaestraInfo.uuid)));
            // The existence of a GD_MAESTRA row with this GUID decides the path: an existing row
            // is updated in place, otherwise a new one is inserted.
            Query.AppendLine(" ) IF EXISTS (SELECT [GUID] FROM [GD_MAESTRA] WHERE [GUID] = @GUID)");
            Query.AppendLine(" BEGIN");
            Query.AppendLine(" UPDATE [GD_MAESTRA]");
            Query.AppendLine(" SET ");
            // Each SET item pairs a SatelitesMaestra column name with its value. Text is quoted
            // and escaped, and numbers such as IdPDF, Subtotal and Total go in bare, in their
            // default ToString form.
            Query.Append(SatelitesMaestra.FechaTimbrado + " = '" + MaestraInfo.FechaTimbrado.ToString("yyyy-MM-dd") + "',");
            // Folio, Serie, Mes, uuid and VersionCFDI pass through Literal. The other text fields
            // call sqlEscape directly with the property as it is.
            Query.Append(SatelitesMaestra.Folio + " = '" + Literal(MaestraInfo.Folio) + "',");
            Query.Append(SatelitesMaestra.Origen + " = '" + Funciones.sqlEscape(MaestraInfo.Origen) + "',");
            Query.Append(SatelitesMaestra.IdPDF + " =  " + MaestraInfo.IdPDF + ",");
            // &amp; entities in the business names are turned back into & before escaping, so a
            // name read as A &amp; B is stored as A & B. The same decoding is applied to XML and
            // AcuseCancelado.
            Query.Append(SatelitesMaestra.RazonSocialEmisor + " = '" + Funciones.sqlEscape(MaestraInfo.RazonSocialEmisor.Replace("&amp;", "&")) + "',");
            Query.Append(SatelitesMaestra.RazonSocialReceptor + " = '" + Funciones.sqlEscape(MaestraInfo.RazonSocialReceptor.Replace("&amp;", "&")) + "',");
            Query.Append(SatelitesMaestra.RFCEmisor + " = '" + Funciones.sqlEscape(MaestraInfo.RFCEmisor) + "',");
            Query.Append(SatelitesMaestra.RFCReceptor + " = '" + Funciones.sqlEscape(MaestraInfo.RFCReceptor) + "',");
            Query.Append(SatelitesMaestra.Serie + " = '" + Literal(MaestraInfo.Serie) + "',");
            Query.Append(SatelitesMaestra.Subtotal + " =  " + MaestraInfo.Subtotal + ",");
            Query.Append(SatelitesMaestra.Total + " =  " + MaestraInfo.Total + ",");
            Query.Append(SatelitesMaestra.uuid + " = '" + Literal(MaestraInfo.uuid) + "',");
            // XML is not normalized above, yet Replace is called on it, so MaestraInfo.XML must be
            // non-null in both branches.
            Query.Append(SatelitesMaestra.XML + " = '" + Funciones.sqlEscape(MaestraInfo.XML.Replace("&amp;", "&")) + "',");
            Query.Append(SatelitesMaestra.TipoComprobante + " = '" + Funciones.sqlEscape(MaestraInfo.TipoComprobante) + "',");
            Query.Append(SatelitesMaestra.AgrupacionId + " =  " + MaestraInfo.AgrupacionId + ",");
            // Año is written bare as a number, while Mes goes through Literal and is quoted.
            Query.Append(SatelitesMaestra.Año + " =  " + MaestraInfo.Año + ",");
            Query.Append(SatelitesMaestra.Mes + " = '" + Literal(MaestraInfo.Mes) + "',");
            // Booleans map to 1 or 0; for example, Cancelado true writes 1. IsValid and
            // CanceladoContabilizado follow the same rule.
            Query.Append(SatelitesMaestra.Cancelado + " = " + string.Format("{0}", MaestraInfo.Cancelado ? "1" : "0") + ",");
            Query.Append(SatelitesMaestra.Moneda + " = '" + Funciones.sqlEscape(MaestraInfo.Moneda) + "',");
            Query.Append(SatelitesMaestra.TipoDeCambio + " = " + MaestraInfo.TipoDeCambio + ",");
            Query.Append(SatelitesMaestra.Informacion + " = '" + Funciones.sqlEscape(MaestraInfo.Informacion) + "',");
            Query.Append(SatelitesMaestra.IsValid + " = " + (MaestraInfo.IsValid ? "1" : "0") + ",");
            Query.Append(SatelitesMaestra.ClaveNomina + " = '" + Funciones.sqlEscape(Convert.ToString(MaestraInfo.ClaveNomina)) + "',");
            Query.Append(SatelitesMaestra.TipoNomina + " = '" + Funciones.sqlEscape(Convert.ToString(MaestraInfo.TipoNomina)) + "',");
            Query.Append(SatelitesMaestra.PeriodicidadPago + " = '" + Funciones.sqlEscape(Convert.ToString(MaestraInfo.PeriodicidadPago)) + "',");
            // Uses the FechaPago marker from above: the text NULL is emitted bare, and any other
            // value is wrapped in quotes.
            Query.Append(SatelitesMaestra.FechaPago + " = " + (FechaPago == "NULL" ? "NULL" : "'" + FechaPago + "'") + ",");
            // FechaFacturacion has no NULL case, so an unset value is written as the year-0001
            // date text.
            Query.Append(SatelitesMaestra.FechaFacturacion + " = '" + MaestraInfo.FechaFacturacion.ToString("yyyy-MM-dd") + "',");
            Query.Append(SatelitesMaestra.CanceladoContabilizado + " = " + (MaestraInfo.CanceladoContabilizado ? "1" : "0") + ",");
            Query.Append(SatelitesMaestra.AcuseCancelado + " = '" + Funciones.sqlEscape(MaestraInfo.AcuseCancelado.Replace("&amp;", "&")) + "',");
            Query.Append(SatelitesMaestra.Descuento + " = " + MaestraInfo.Descuento + ",");
            Query.Append(SatelitesMaestra.ISHPorcentaje + " = " + MaestraInfo.ISHPorcentaje + ",");
            Query.Append(SatelitesMaestra.ISHImporte + " = " + MaestraInfo.ISHImporte + ",");
            Query.Append(SatelitesMaestra.Iva + " = " + MaestraInfo.Iva + ",");
            Query.Append(SatelitesMaestra.VersionCFDI + " = '" + Literal(MaestraInfo.VersionCFDI) + "',");
            // The audit columns get today's client-side date without a time and the current global
            // user's initials. This item has no trailing comma because it ends the SET list.
            Query.Append(" IU_FECHAREG = '" + DateTime.Now.ToString("yyyy-MM-dd") + "', IU_USUARIO = '" + @LORVAVEX.PROCNASA.GLOBAL.gUsuario.Iniciales + "'");
            Query.AppendLine(" WHERE " + SatelitesMaestra.uuid + " = '" + Literal(MaestraInfo.uuid) + "'");
            Query.AppendLine(" END");
            // ELSE branch: no row with this GUID exists yet, so a new GD_MAESTRA row is created.
            Query.AppendLine(" ELSE");
            Query.AppendLine(" BEGIN");
            // On the insert path only, SP_MINETRA_EBOOK_ASIGNA_AGRUPACIONID runs with the BookName
            // member and the current @@IDENTITY before the INSERT.
            Query.AppendLine(" EXEC SP_MINETRA_EBOOK_ASIGNA_AGRUPACIONID @BOOKNAME='" + BookName + "', @AGRUPACIONGUID=@@IDENTITY");
            Query.AppendLine(" INSERT INTO [GD_MAESTRA] (");
            // The INSERT column list must keep the same order as the VALUES lines below. A new
            // column has to be added to both lists and also to the UPDATE branch above.
            Query.Append(SatelitesMaestra.FechaTimbrado + ", " + SatelitesMaestra.Folio + ", " + SatelitesMaestra.Origen + ", " + SatelitesMaestra.IdPDF + ", " + SatelitesMaestra.RazonSocialEmisor + ", ");
            Query.Append(SatelitesMaestra.RazonSocialReceptor + ", " + SatelitesMaestra.RFCEmisor + ", " + SatelitesMaestra.RFCReceptor + ", " + SatelitesMaestra.Serie + ", " + SatelitesMaestra.Subtotal + ", ");
            Query.Append(SatelitesMaestra.Total + ", " + SatelitesMaestra.uuid + ", " + SatelitesMaestra.XML + ", " + SatelitesMaestra.TipoComprobante + ", " + SatelitesMaestra.AgrupacionId + ", ");
            Query.Append(SatelitesMaestra.Año + ", " + SatelitesMaestra.Mes + ", " + SatelitesMaestra.Cancelado + ", " + SatelitesMaestra.Moneda + ", " + SatelitesMaestra.TipoDeCambio + ", ");
            Query.Append(SatelitesMaestra.Informacion + ", " + SatelitesMaestra.IsValid + ", " + SatelitesMaestra.ClaveNomina + ", " + SatelitesMaestra.TipoNomina + ", " + SatelitesMaestra.PeriodicidadPago + ", ");
            Query.Append(SatelitesMaestra.FechaPago + ", " + SatelitesMaestra.FechaFacturacion + ", " + SatelitesMaestra.CanceladoContabilizado + ", " + SatelitesMaestra.AcuseCancelado + ", " + SatelitesMaestra.Descuento + ", ");
            Query.Append(SatelitesMaestra.ISHPorcentaje + ", " + SatelitesMaestra.ISHImporte + ", " + SatelitesMaestra.Iva + ", " + SatelitesMaestra.VersionCFDI + ", ");
            Query.Append("IU_FECHAREG, IU_USUARIO");
            Query.AppendLine(" ) VALUES (");
            // Values match the column list one for one and use the same quoting, escaping and
            // &amp; decoding as the UPDATE branch.
            Query.AppendLine(" '" + MaestraInfo.FechaTimbrado.ToString("yyyy-MM-dd") + "','" + Literal(MaestraInfo.Folio) + "','" + Funciones.sqlEscape(MaestraInfo.Origen) + "'," + MaestraInfo.IdPDF + ",'" + Funciones.sqlEscape(MaestraInfo.RazonSocialEmisor.Replace("&amp;", "&")) + "',");
            Query.AppendLine(" '" + Funciones.sqlEscape(MaestraInfo.RazonSocialReceptor.Replace("&amp;", "&")) + "','" + Funciones.sqlEscape(MaestraInfo.RFCEmisor) + "','" + Funciones.sqlEscape(MaestraInfo.RFCReceptor) + "','" + Literal(MaestraInfo.Serie) + "'," + MaestraInfo.Subtotal + ",");
            Query.AppendLine(" " + MaestraInfo.Total + ",'" + Literal(MaestraInfo.uuid) + "','" + Funciones.sqlEscape(MaestraInfo.XML.Replace("&amp;", "&")) + "', '" + Funciones.sqlEscape(MaestraInfo.TipoComprobante) + "'," + MaestraInfo.AgrupacionId + ",");
            Query.AppendLine(" " + MaestraInfo.Año + ",'" + Literal(MaestraInfo.Mes) + "'," + (MaestraInfo.Cancelado ? "1" : "0") + ",'" + Funciones.sqlEscape(MaestraInfo.Moneda) + "'," + MaestraInfo.TipoDeCambio + ",");
            Query.AppendLine(" '" + Funciones.sqlEscape(MaestraInfo.Informacion) + "'," + (MaestraInfo.IsValid ? "1" : "0") + ",'" + Funciones.sqlEscape(Convert.ToString(MaestraInfo.ClaveNomina)) + "','" + Funciones.sqlEscape(Convert.ToString(MaestraInfo.TipoNomina)) + "','" + Funciones.sqlEscape(Convert.ToString(MaestraInfo.PeriodicidadPago)) + "',");
            // The FechaPago marker is reused here, so an unset payment date is inserted as NULL as
            // well.
            Query.AppendLine(" " + (FechaPago == "NULL" ? "NULL" : "'" + FechaPago + "'") + ",'" + MaestraInfo.FechaFacturacion.ToString("yyyy-MM-dd") + "'," + (MaestraInfo.CanceladoContabilizado ? "1" : "0") + ",'" + Funciones.sqlEscape(MaestraInfo.AcuseCancelado.Replace("&amp;", "&")) + "'," + MaestraInfo.Descuento + ",");
            Query.AppendLine(" " + MaestraInfo.ISHPorcentaje + "," + MaestraInfo.ISHImporte + "," + MaestraInfo.Iva + ", '" + Literal(MaestraInfo.VersionCFDI) + "',");
            // The audit values close the VALUES list: today's date formatted on the client and the
            // current user's initials.
            Query.AppendLine(" '" + DateTime.Now.ToString("yyyy-MM-dd") + "','" + @LORVAVEX.PROCNASA.GLOBAL.gUsuario.Iniciales + "'");
            Query.AppendLine(" )");
            Query.AppendLine(" ");
            Query.AppendLine(" END");

            //Comprobante
            string tablaComprobante = new CLS_MAESTRA().GetHeaderTableName("ATAX_COMPROBANTES");
            // The comprobante header and its detail table come from different lookups,
            // GetHeaderTableName and GetDetailTableName, on the same key.
            string tablaDetalle = new CLS_MAESTRA().GetDetailTableName("ATAX_COMPROBANTES");

            // Second upsert, on the comprobante header and keyed by GUID: the test uses the uuid
            // literal, and the UPDATE and INSERT that follow use @GUID.
            Query.AppendLine(" IF EXISTS");
            Query.AppendLine(" (");
            Query.AppendLine(string.Format(" SELECT * FROM {0} WHERE {0}.GUID = '{1}'", tablaComprobante, Literal(MaestraInfo.uuid)));
            Query.AppendLine(" )");
            Query.AppendLine(" BEGIN");
            // The UPDATE sets the audit user first and then each comprobante field. It does not
            // touch VersionCFDI or IU_FECHAREG, which only the INSERT branch writes.
            Query.AppendLine(" UPDATE " + tablaComprobante + " SET " + tablaComprobante + ".IU_USUARIO = '" + @LORVAVEX.PROCNASA.GLOBAL.gUsuario.Iniciales + "',");

            Query.Append(string.Format(" [CantidadConLetra] = '{0}',", Funciones.sqlEscape(ComprobanteInfo.CantidadConLetra)));
            Query.Append(string.Format(" [CondicionesDePago] = '{0}',", Funciones.sqlEscape(ComprobanteInfo.CondicionesDePago)));
            // Descuento is written as quoted text in the UPDATE and as a bare number in the
            // INSERT, so the column type decides how SQL Server converts it.
            Query.Append(string.Format(" [Descuento] = '{0}',", Literal(ComprobanteInfo.Descuento)));
            Query.Append(string.Format(" [Emisor_Calle] = '{0}',", Funciones.sqlEscape(ComprobanteInfo.EmisorCalle)));
            Query.Append(string.Format(" [Emisor_CodigoPostal] = '{0}',", Literal(ComprobanteInfo.EmisorCodigoPostal)));
            Query.Append(string.Format(" [Emisor_Colonia] = '{0}',", Funciones.sqlEscape(ComprobanteInfo.EmisorColonia)));
            Query.Append(string.Format(" [Emisor_Estado] = '{0}',", Funciones.sqlEscape(ComprobanteInfo.EmisorEstado)));
            Query.Append(string.Format(" [Emisor_Municipio] = '{0}',", Funciones.sqlEscape(ComprobanteInfo.EmisorMunicipio)));
            Query.Append(string.Format(" [Emisor_NoExterior] = '{0}',", Funciones.sqlEscape(ComprobanteInfo.EmisorNoExterior)));
            Query.Append(string.Format(" [Emisor_Pais] = '{0}',", Funciones.sqlEscape(ComprobanteInfo.EmisorPais)));
            Query.Append(string.Format(" [Emisor_RazonSocial] = '{0}',", Funciones.sqlEscape(ComprobanteInfo.EmisorRazonSocial)));
            Query.Append(string.Format(" [Emisor_RFC] = '{0}',", Funciones.sqlEscape(ComprobanteInfo.EmisorRFC)));
            // FechaTimbrado is passed through Convert.ToDateTime and written as
            // yyyy-MM-ddTHH:mm:ss. This keeps the time part, unlike the date-only value written to
            // GD_MAESTRA.
            Query.Append(string.Format(" [FechaTimbrado] = '{0}',", Convert.ToDateTime(ComprobanteInfo.FechaTimbrado).ToString("yyyy-MM-ddTHH:mm:ss")));
            Query.Append(string.Format(" [Folio] = '{0}',", Literal(ComprobanteInfo.Folio)));
            Query.Append(string.Format(" [FormaDePago] = '{0}',", Funciones.sqlEscape(ComprobanteInfo.FormaDePago)));
            // Sets the key column to @GUID, the same value the WHERE clause matches.
            Query.Append(string.Format(" {0} = @GUID,", "[Guid]"));
            // Iva here, and Subtotal and Total below, are written bare in their default numeric
            // format.
            Query.Append(string.Format(" [Iva] = {0},", ComprobanteInfo.Iva));
            Query.Append(string.Format(" [NoCertificadoSAT] = '{0}',", Funciones.sqlEscape(ComprobanteInfo.NoCertificadoSAT)));
            Query.Append(string.Format(" [Receptor_Calle] = '{0}',", Funciones.sqlEscape(ComprobanteInfo.ReceptorCalle)));
            Query.Append(string.Format(" [Receptor_CodigoPostal] = '{0}',", Literal(ComprobanteInfo.ReceptorCodigoPostal)));
            Query.Append(string.Format(" [Receptor_Colonia] = '{0}',", Funciones.sqlEscape(ComprobanteInfo.ReceptorColonia)));
            Query.Append(string.Format(" [Receptor_Estado] = '{0}',", Funciones.sqlEscape(ComprobanteInfo.ReceptorEstado)));
            Query.Append(string.Format(" [Receptor_Municipio] = '{0}',", Funciones.sqlEscape(ComprobanteInfo.ReceptorMunicipio)));
            Query.Append(string.Format(" [Receptor_NoExterior] = '{0}',", Funciones.sqlEscape(ComprobanteInfo.ReceptorNoExterior)));
            Query.Append(string.Format(" [Receptor_Pais] = '{0}',", Funciones.sqlEscape(ComprobanteInfo.ReceptorPais)));
            Query.Append(string.Format(" [Receptor_RazonSocial] = '{0}',", Funciones.sqlEscape(ComprobanteInfo.ReceptorRazonSocial)));
            Query.Append(string.Format(" [Receptor_RFC] = '{0}',", Funciones.sqlEscape(ComprobanteInfo.ReceptorRFC)));
            Query.Append(string.Format(" [SelloCFD] = '{0}',", Funciones.sqlEscape(ComprobanteInfo.SelloCFD)));
            Query.Append(string.Format(" [SelloSAT] = '{0}',", Funciones.sqlEscape(ComprobanteInfo.SelloSAT)));
            Query.Append(string.Format(" [Serie] = '{0}',", Literal(ComprobanteInfo.Serie)));
            Query.Append(string.Format(" [Subtotal] = {0},", ComprobanteInfo.Subtotal));
            Query.Append(string.Format(" [Total] = {0},", ComprobanteInfo.Total));
            Query.Append(string.Format(" [Confirmacion] = '{0}',", Funciones.sqlEscape(ComprobanteInfo.Confirmacion)));
            Query.Append(string.Format(" [CfdiRelacionadoTipoRelacion] = '{0}',", Funciones.sqlEscape(ComprobanteInfo.CfdiRelacionadoTipoRelacion)));
            Query.Append(string.Format(" [CfdiRelacionadoUUID] = '{0}',", Funciones.sqlEscape(ComprobanteInfo.CfdiRelacionadoUUID)));
            Query.Append(string.Format(" [Receptor_Residenciafiscal] = '{0}',", Funciones.sqlEscape(ComprobanteInfo.ReceptorResidenciafiscal)));
            Query.Append(string.Format(" [Receptor_Numregidtrib] = '{0}',", Funciones.sqlEscape(ComprobanteInfo.ReceptorNumregidtrib)));
            // This final SET item has no trailing comma, so any item appended after it must add
            // one.
            Query.Append(string.Format(" [Receptor_UsoCFDI] = '{0}'", Funciones.sqlEscape(ComprobanteInfo.ReceptorUsoCFDI)));
            // The WHERE on @GUID limits the update to the comprobante rows with this GUID.
            Query.AppendLine(string.Format(" WHERE {0}", "GUID = @GUID"));
            Query.AppendLine(" END");
            Query.AppendLine(" ELSE");
            Query.AppendLine(" BEGIN");
            // The -- text is a SQL comment that labels the statement in the batch and has no
            // effect when it runs.
            Query.AppendLine(string.Format(" -- Comprobante ({0})", "ATAX_COMPROBANTES"));
            Query.AppendLine(" INSERT INTO " + tablaComprobante + " (");
            Query.AppendLine(" [CantidadConLetra], [CondicionesDePago], [Descuento], [Emisor_Calle], [Emisor_CodigoPostal], ");
            Query.AppendLine(" [Emisor_Colonia], [Emisor_Estado], [Emisor_Municipio], [Emisor_NoExterior], [Emisor_Pais], ");
            Query.AppendLine(" [Emisor_RazonSocial], [Emisor_RFC], [FechaTimbrado], [Folio], [FormaDePago], ");
            Query.AppendLine(" [Guid], [Iva], [NoCertificadoSAT], [Receptor_Calle], [Receptor_CodigoPostal], ");
            Query.AppendLine(" [Receptor_Colonia], [Receptor_Estado], [Receptor_Municipio], [Receptor_NoExterior], [Receptor_Pais], ");
            Query.AppendLine(" [Receptor_RazonSocial], [Receptor_RFC], [SelloCFD], [SelloSAT], [Serie], ");
            Query.AppendLine(" [Subtotal], [Total], [VersionCFDI], [Confirmacion], [CfdiRelacionadoTipoRelacion], ");
            // The list ends with the audit columns, and the VALUES lines below must keep this
            // order.
            Query.AppendLine(" [CfdiRelacionadoUUID], [Receptor_Residenciafiscal], [Receptor_Numregidtrib], [Receptor_UsoCFDI], [IU_USUARIO], [IU_FECHAREG]");
            Query.AppendLine(" )");
            Query.AppendLine(" VALUES");
            Query.AppendLine(" (");
            // Values follow the column list in order, with the same escaping as the UPDATE.
            Query.AppendLine(" '" + Funciones.sqlEscape(ComprobanteInfo.CantidadConLetra) + "', '" + Funciones.sqlEscape(ComprobanteInfo.CondicionesDePago) + "', " + ComprobanteInfo.Descuento + ", '" + Funciones.sqlEscape(ComprobanteInfo.EmisorCalle) + "', '" + Literal(ComprobanteInfo.EmisorCodigoPostal) + "', ");
            Query.AppendLine(" '" + Funciones.sqlEscape(ComprobanteInfo.EmisorColonia) + "', '" + Funciones.sqlEscape(ComprobanteInfo.EmisorEstado) + "', '" + Funciones.sqlEscape(ComprobanteInfo.EmisorMunicipio) + "', '" + Funciones.sqlEscape(ComprobanteInfo.EmisorNoExterior) + "', '" + Funciones.sqlEscape(ComprobanteInfo.EmisorPais) + "', ");
            Query.AppendLine(" '" + Funciones.sqlEscape(ComprobanteInfo.EmisorRazonSocial) + "', '" + Funciones.sqlEscape(ComprobanteInfo.EmisorRFC) + "', '" + Convert.ToDateTime(ComprobanteInfo.FechaTimbrado).ToString("yyyy-MM-ddTHH:mm:ss") + "', '" + Literal(ComprobanteInfo.Folio) + "', '" + Funciones.sqlEscape(ComprobanteInfo.FormaDePago) + "', ");
            Query.AppendLine(" @GUID, " + ComprobanteInfo.Iva + ", '" + Funciones.sqlEscape(ComprobanteInfo.NoCertificadoSAT) + "', '" + Funciones.sqlEscape(ComprobanteInfo.ReceptorCalle) + "', '" + Literal(ComprobanteInfo.ReceptorCodigoPostal) + "', ");
            Query.AppendLine(" '" + Funciones.sqlEscape(ComprobanteInfo.ReceptorColonia) + "', '" + Funciones.sqlEscape(ComprobanteInfo.ReceptorEstado) + "', '" + Funciones.sqlEscape(ComprobanteInfo.ReceptorMunicipio) + "', '" + Funciones.sqlEscape(ComprobanteInfo.ReceptorNoExterior) + "', '" + Funciones.sqlEscape(ComprobanteInfo.ReceptorPais) + "', ");
            Query.AppendLine(" '" + Funciones.sqlEscape(ComprobanteInfo.ReceptorRazonSocial) + "', '" + Funciones.sqlEscape(ComprobanteInfo.ReceptorRFC) + "', '" + Funciones.sqlEscape(ComprobanteInfo.SelloCFD) + "', '" + Funciones.sqlEscape(ComprobanteInfo.SelloSAT) + "', '" + Literal(ComprobanteInfo.Serie) + "', ");
            // VersionCFDI is taken from MaestraInfo, not from ComprobanteInfo.
            Query.AppendLine(" " + ComprobanteInfo.Subtotal + ", " + ComprobanteInfo.Total + ", '" + Literal(MaestraInfo.VersionCFDI) + "', '" + Funciones.sqlEscape(ComprobanteInfo.Confirmacion) + "', '" + Funciones.sqlEscape(ComprobanteInfo.CfdiRelacionadoTipoRelacion) + "', ");
            // IU_FECHAREG uses GETDATE(), so it stores the server's date and time, while
            // GD_MAESTRA's audit date is formatted on the client.
            Query.AppendLine(" '" + Funciones.sqlEscape(ComprobanteInfo.CfdiRelacionadoUUID) + "', '" + Funciones.sqlEscape(ComprobanteInfo.ReceptorResidenciafiscal) + "', '" + Funciones.sqlEscape(ComprobanteInfo.ReceptorNumregidtrib) + "', '" + Funciones.sqlEscape(ComprobanteInfo.ReceptorUsoCFDI) + "', '" + @LORVAVEX.PROCNASA.GLOBAL.gUsuario.Iniciales + "', GETDATE()");
            Query.AppendLine(" );");
            Query.AppendLine(" ");
            Query.AppendLine(" END");

            //Detalle de comprobante
            Query.AppendLine(string.Format(" DELETE FROM {0} WHERE {1}", tablaDetalle, "GUID = @GUID"));

            // Detail rows are replaced, not merged. The DELETE just above removes every detail row
            // for @GUID, so a null or empty Detalle leaves none, and saving the same record again
            // does not duplicate lines.
            if (ComprobanteInfo.Detalle != null && ComprobanteInfo.Detalle.Count > 0)
            {
                foreach (CLS_gComprobanteDetalleInfo DetalleInfo in ComprobanteInfo.Detalle)
                {
                    // One INSERT is appended per concept line, each with the same fixed column
                    // list.
                    Query.AppendLine(" INSERT INTO " + tablaDetalle + "(");
                    Query.AppendLine(" [CantidadCompleta], [Descripcion], [Importe], [NoIdentificacion], [Unidad], ");
                    Query.AppendLine(" [ValorUnitario], [Clave], [ClaveProdServ], [ClaveUnidad], ");
                    Query.AppendLine(" [DescuentoC], [Tras_Base], [Tras_Impuesto], [Tras_TipoFactor], [Tras_TasaoCuota], ");
                    Query.AppendLine(" [Tras_Importe], [Ret_Base], [Ret_Impuesto], [Ret_TipoFactor], [Ret_TasaoCuota], ");
                    Query.AppendLine(" [Ret_Importe], [GUID], [IU_USUARIO], [IU_FECHAREG] ");
                    Query.AppendLine(" ) VALUES (");
                    // Most detail values go through Literal and are quoted, so amounts such as
                    // Cantidad and Importe reach SQL as text. valorUnitario, DescuentoC,
                    // Tras_Importe and Ret_Importe are written bare.
                    Query.Append("'" + Literal(DetalleInfo.Cantidad) + "','" + Funciones.sqlEscape(DetalleInfo.Descripcion) + "',");
                    // An empty or null NoIdentificacion is stored as - rather than as an empty
                    // string.
                    Query.Append("'" + Literal(DetalleInfo.Importe) + "','" + Literal((!string.IsNullOrEmpty(DetalleInfo.NoIdentificacion)) ? DetalleInfo.NoIdentificacion : "-") + "','" + Literal(DetalleInfo.Unidad) + "',");
                    Query.Append(DetalleInfo.valorUnitario + ",");
                    Query.Append("'" + Literal(DetalleInfo.Clave) + "','" + Literal(DetalleInfo.ClaveProdServ) + "','" + Literal(DetalleInfo.ClaveUnidad) + "',");
                    Query.Append(DetalleInfo.DescuentoC + ",'" + Literal(DetalleInfo.Tras_Base) + "','" + Literal(DetalleInfo.Tras_Impuesto) + "',");
                    Query.Append("'" + Literal(DetalleInfo.Tras_TipoFactor) + "','" + Literal(DetalleInfo.Tras_TasaoCuota) + "'," + DetalleInfo.Tras_Importe + ",");
                    Query.Append("'" + Literal(DetalleInfo.Ret_Base) + "','" + Literal(DetalleInfo.Ret_Impuesto) + "','" + Literal(DetalleInfo.Ret_TipoFactor) + "',");
                    Query.Append("'" + Literal(DetalleInfo.Ret_TasaoCuota) + "'," + DetalleInfo.Ret_Importe + ",");
                    // Each detail row is tied to the comprobante through @GUID and stamped with
                    // the current user's initials and the server's GETDATE().
                    Query.Append("@GUID, '" + @LORVAVEX.PROCNASA.GLOBAL.gUsuario.Iniciales + "', GETDATE()");
                    Query.Append(" );");
                }
            }

            //Impuestos trasladados y retenidos registrados previamente
            Query.AppendLine(" DELETE FROM " + SatelitesMaestraHeader + " WHERE GUID = @GUID");
            // Both tax tables are emptied for @GUID before the loops refill them, so after the
            // batch they hold exactly the lists passed to this call.
            Query.AppendLine(" DELETE FROM " + SatelitesMaestraDetail + " WHERE GUID = @GUID");

            //Impuestos Trasladados Satelites
            foreach (CLS_ImpuestosTrasladosInfo imtrasinfo in ImpuestosTrasladados)
            {
                // Each transferred tax becomes one row in the SatelitesMaestraHeader table.
                Query.AppendLine(string.Format(" -- Impuestos trasladados ({0})", "SATELITES_MAESTRA"));
                Query.AppendLine(" INSERT INTO " + SatelitesMaestraHeader + " ");
                Query.Append(" ([GUID], [IMPUESTO], [TASA], [IMPORTE], ");
                Query.Append(" [IU_FECHAREG], [IU_USUARIO]) ");
                Query.AppendLine("");
                Query.Append(" VALUES (");
                // tasa and importe are written bare and impuesto as quoted text. The registration
                // date is the client's current day.
                Query.Append("@GUID,'" + Literal(imtrasinfo.impuesto) + "'," + imtrasinfo.tasa + "," + imtrasinfo.importe + ",");
                Query.Append("'" + DateTime.Now.ToString("yyyy-MM-dd") + "','" + @LORVAVEX.PROCNASA.GLOBAL.gUsuario.Iniciales + "'");
                Query.Append(")");
                Query.AppendLine(" ");
            }

            //Impuestos Retenidos
            foreach (CLS_ImpuestosRetencionesInfo imretinfo in ImpuestosRetenidos)
            {
                // Withheld taxes go to the SatelitesMaestraDetail table and, unlike transferred
                // ones, have no TASA column.
                Query.AppendLine(string.Format(" -- Impuestos retenidos ({0})", "AUDITA_COMPLEMENTOS_IMPUESTOSLOCALES"));
                Query.AppendLine(" INSERT INTO " + SatelitesMaestraDetail + " ");
                Query.AppendLine(" ([GUID], [IMPUESTO], [IMPORTE], ");
                Query.AppendLine(" [IU_FECHAREG], [IU_USUARIO]) ");
                Query.AppendLine(" VALUES (");
                // The withheld importe is written bare, like the transferred one.
                Query.AppendLine("@GUID,'" + Literal(imretinfo.impuesto) + "'," + imretinfo.importe + ",");
                Query.AppendLine("'" + DateTime.Now.ToString("yyyy-MM-dd") + "','" + @LORVAVEX.PROCNASA.GLOBAL.gUsuario.Iniciales + "'");
                Query.AppendLine(" )");
                Query.AppendLine(" ");
            }

            //Complemento de Pagos
            if (Pagos != null && Pagos.Count > 0)
            {
                // Nombre de las tablas de los Pagos
                var Pago_Tabla = new CLS_MAESTRA().GetHeaderTableName("ATAX_COMPLEMENTO_PAGO");
                // All five payment tables are looked up with GetHeaderTableName. Pagos link to the
                // record through ID = @ID, related documents and pago taxes link to a pago's
                // identity, and retenciones and traslados link to a pago tax's identity.
                var Pago_DoctoRelacionado_Tabla = new CLS_MAESTRA().GetHeaderTableName("ATAX_COMPLEMENTO_PAGO_DOCTORELACIONADO");
                var Pago_Impuestos_Tabla = new CLS_MAESTRA().GetHeaderTableName("ATAX_COMPLEMENTO_PAGO_IMPUESTOS");
                var Pago_Retenciones_Tabla = new CLS_MAESTRA().GetHeaderTableName("ATAX_COMPLEMENTO_PAGO_IMPUESTOS_RETENCIONES");
                var Pago_Traslados_Tabla = new CLS_MAESTRA().GetHeaderTableName("ATAX_COMPLEMENTO_PAGO_IMPUESTOS_TRASLADOS");

                // Eliminamos la información de pagos registrada previamente
                Query.AppendLine(" DECLARE @ID INT");
                // @ID is the GD_MAESTRA.IDTABLACOMPLEMENTO for this GUID. @IDPAGO and @IDIMPUESTO
                // hold the identities of the last inserted pago and pago tax, so their children
                // can point at them.
                Query.AppendLine(" DECLARE @IDPAGO INT");
                Query.AppendLine(" DECLARE @IDIMPUESTO INT");
                // @ID is read after the GD_MAESTRA upsert above. If its IDTABLACOMPLEMENTO is
                // NULL, ID = @ID matches nothing and no old payment rows are deleted.
                Query.AppendLine(" SELECT @ID = IDTABLACOMPLEMENTO");
                Query.AppendLine(" FROM [GD_MAESTRA]");
                Query.AppendLine(" WHERE [GUID] = @GUID");
                Query.AppendLine(" DECLARE @PAGOS TABLE");
                Query.AppendLine(" (");
                Query.AppendLine(" Id INT");
                Query.AppendLine(" )");
                Query.AppendLine(" INSERT INTO @PAGOS (Id)");
                // $IDENTITY selects each table's identity column, so @PAGOS collects the
                // identities of the pago rows that belong to @ID.
                Query.AppendLine(" SELECT $IDENTITY FROM " + Pago_Tabla + " WHERE ID = @ID");
                Query.AppendLine(" DECLARE @IMPUESTOS TABLE");
                Query.AppendLine(" (");
                Query.AppendLine(" Id INT");
                Query.AppendLine(" )");
                // @IMPUESTOS then collects the identities of the pago-tax rows whose ID points at
                // one of those pagos.
                Query.AppendLine(" INSERT INTO @IMPUESTOS (Id) SELECT $IDENTITY FROM " + Pago_Impuestos_Tabla);
                Query.AppendLine(" WHERE ID IN");
                Query.AppendLine(" (SELECT Id");
                Query.AppendLine(" FROM @PAGOS)");
                // Deletion runs from the leaves up. Retenciones and traslados go first, found via
                // @IMPUESTOS, then related documents and taxes via @PAGOS, and then the pagos
                // themselves. Removing a parent first would lose the identities needed to find its
                // children.
                Query.AppendLine(" DELETE FROM " + Pago_Retenciones_Tabla + " WHERE ID IN (SELECT Id FROM @IMPUESTOS)");
                Query.AppendLine(" DELETE FROM " + Pago_Traslados_Tabla + " WHERE ID IN (SELECT Id FROM @IMPUESTOS)");
                // The document and tax deletes run only when at least one old pago was found.
                Query.AppendLine(" IF EXISTS");
                Query.AppendLine(" (");
                Query.AppendLine(" SELECT Id FROM @PAGOS");
                Query.AppendLine(" ) BEGIN");
                Query.AppendLine(" DELETE FROM " + Pago_DoctoRelacionado_Tabla + " WHERE ID IN (SELECT Id FROM @PAGOS)");
                Query.AppendLine(" DELETE FROM " + Pago_Impuestos_Tabla + " WHERE ID IN (SELECT Id FROM @PAGOS)");
                Query.AppendLine(" END");
                // Clears the working lists and @IDPAGO before the new payment rows are inserted.
                Query.AppendLine(" DELETE FROM @IMPUESTOS");
                Query.AppendLine(" DELETE FROM @PAGOS");
                Query.AppendLine(" SET @IDPAGO = NULL");
                // Finally removes the old pago rows themselves by @ID.
                Query.AppendLine(" DELETE FROM " + Pago_Tabla + " WHERE ID = @ID");

                // Si es CFDI de pagos procedemos a insertar la información del detalle asociado al complemento de pagos
                foreach (CLS_PagoSATInfo PagoInfo in Pagos)
                {
                    // One pago row is written per entry. Every value, Monto included, is written
                    // as quoted text, and empty values default to '', except Monto, which becomes
                    // 0, and TipoCambioP, which becomes 1.
                    Query.AppendLine(string.Format(" -- Pago ({0})", "ATAX_COMPLEMENTO_PAGO"));
                    Query.AppendLine(" INSERT INTO " + Pago_Tabla);
                    Query.AppendLine(" ([CadPago], [CertPago], [CtaBeneficiario], [CtaOrdenante], [FechaPago], [FormaDePagoP], [MonedaP], [Monto],");
                    Query.AppendLine(" [NomBancoOrdExt], [NumOperacion], [ID], [RFC], [RfcEmisorCtaBen], [RfcEmisorCtaOrd], [SelloPago], [TipoCadPago], ");
                    Query.AppendLine(" [TipoCambioP], [IU_USUARIO], [IU_FECHAREG]) ");
                    Query.AppendLine(" VALUES ( ");
                    // The IsNullOrEmpty default is applied before Literal, so a null CadPago and
                    // an empty one both end up as ''.
                    Query.AppendLine(" '" + Literal((!string.IsNullOrEmpty(PagoInfo.CadPago)) ? PagoInfo.CadPago : string.Empty) + "', ");
                    Query.AppendLine(" '" + Literal((!string.IsNullOrEmpty(PagoInfo.CertPago)) ? PagoInfo.CertPago : string.Empty) + "', ");
                    Query.AppendLine(" '" + Literal((!string.IsNullOrEmpty(PagoInfo.CtaBeneficiario)) ? PagoInfo.CtaBeneficiario : string.Empty) + "', ");
                    Query.AppendLine(" '" + Literal((!string.IsNullOrEmpty(PagoInfo.CtaOrdenante)) ? PagoInfo.CtaOrdenante : string.Empty) + "', ");
                    Query.AppendLine(" '" + Literal((!string.IsNullOrEmpty(PagoInfo.FechaPago)) ? PagoInfo.FechaPago : string.Empty) + "', ");
                    Query.AppendLine(" '" + Literal((!string.IsNullOrEmpty(PagoInfo.FormaDePagoP)) ? PagoInfo.FormaDePagoP : string.Empty) + "', ");
                    Query.AppendLine(" '" + Literal((!string.IsNullOrEmpty(PagoInfo.MonedaP)) ? PagoInfo.MonedaP : string.Empty) + "', ");
                    Query.AppendLine(" '" + Literal((!string.IsNullOrEmpty(PagoInfo.Monto)) ? PagoInfo.Monto : "0") + "', ");
                    Query.AppendLine(" '" + Literal((!string.IsNullOrEmpty(PagoInfo.NomBancoOrdExt)) ? PagoInfo.NomBancoOrdExt : string.Empty) + "', ");
                    Query.AppendLine(" '" + Literal((!string.IsNullOrEmpty(PagoInfo.NumOperacion)) ? PagoInfo.NumOperacion : string.Empty) + "', ");
                    // @ID ties each new pago row to the record's IDTABLACOMPLEMENTO, the same key
                    // used above to find old rows to delete.
                    Query.AppendLine(" @ID, ");
                    Query.AppendLine(" '" + Literal((!string.IsNullOrEmpty(PagoInfo.RFC)) ? PagoInfo.RFC : string.Empty) + "', ");
                    Query.AppendLine(" '" + Literal((!string.IsNullOrEmpty(PagoInfo.RfcEmisorCtaBen)) ? PagoInfo.RfcEmisorCtaBen : string.Empty) + "', ");
                    Query.AppendLine(" '" + Literal((!string.IsNullOrEmpty(PagoInfo.RfcEmisorCtaOrd)) ? PagoInfo.RfcEmisorCtaOrd : string.Empty) + "', ");
                    Query.AppendLine(" '" + Literal((!string.IsNullOrEmpty(PagoInfo.SelloPago)) ? PagoInfo.SelloPago : string.Empty) + "', ");
                    Query.AppendLine(" '" + Literal((!string.IsNullOrEmpty(PagoInfo.TipoCadPago)) ? PagoInfo.TipoCadPago : string.Empty) + "', ");
                    Query.AppendLine(" '" + Literal((!string.IsNullOrEmpty(PagoInfo.TipoCambioP)) ? PagoInfo.TipoCambioP : "1") + "', ");
                    // SCOPE_IDENTITY() read right after this INSERT stores the new pago's identity
                    // in @IDPAGO. The documents and taxes appended next depend on it, so it must
                    // be read before any other insert for this pago.
                    Query.AppendLine(" '" + @LORVAVEX.PROCNASA.GLOBAL.gUsuario.Iniciales + "', GETDATE()); SET @IDPAGO = SCOPE_IDENTITY(); ");

                    // Insertamos los documentos uno por uno
                    foreach (CLS_DoctoRelacionadoSATInfo Documentos in PagoInfo.Documentos)
                    {
                        // PagoInfo.Documentos is enumerated without a null check, so it must be a
                        // list, possibly empty. Each related document is stored under @IDPAGO.
                        Query.AppendLine(string.Format(" -- Documento relacionado ({0})", "ATAX_COMPLEMENTO_PAGO_DOCTORELACIONADO"));
                        Query.AppendLine(" INSERT INTO " + Pago_DoctoRelacionado_Tabla);
                        Query.AppendLine(" ([Folio], [IdDocumento], [ImpPagado], [ImpSaldoAnt], [ImpSaldoInsoluto], [MetodoDePagoDR], ");
                        Query.AppendLine(" [MonedaDR], [NumParcialidad], [Serie], [TipoCambioDR], [ID], [IU_USUARIO], [IU_FECHAREG])");
                        Query.AppendLine(" VALUES ( ");
                        Query.AppendLine(" '" + Literal(!string.IsNullOrEmpty(Documentos.Folio) ? Documentos.Folio : string.Empty) + "', ");
                        Query.AppendLine(" '" + Literal(!string.IsNullOrEmpty(Documentos.IdDocumento) ? Documentos.IdDocumento : string.Empty) + "', ");
                        // Amounts default to 0 when empty; for example, an ImpPagado of 150.00 is
                        // written as '150.00', and an empty one as '0'.
                        Query.AppendLine(" '" + Literal(!string.IsNullOrEmpty(Documentos.ImpPagado) ? Documentos.ImpPagado : "0") + "', ");
                        Query.AppendLine(" '" + Literal(!string.IsNullOrEmpty(Documentos.ImpSaldoAnt) ? Documentos.ImpSaldoAnt : "0") + "', ");
                        Query.AppendLine(" '" + Literal(!string.IsNullOrEmpty(Documentos.ImpSaldoInsoluto) ? Documentos.ImpSaldoInsoluto : "0") + "', ");
                        Query.AppendLine(" '" + Literal(!string.IsNullOrEmpty(Documentos.MetodoDePagoDR) ? Documentos.MetodoDePagoDR : string.Empty) + "', ");
                        Query.AppendLine(" '" + Literal(!string.IsNullOrEmpty(Documentos.MonedaDR) ? Documentos.MonedaDR : string.Empty) + "', ");
                        Query.AppendLine(" '" + Literal(!string.IsNullOrEmpty(Documentos.NumParcialidad) ? Documentos.NumParcialidad : string.Empty) + "', ");
                        Query.AppendLine(" '" + Literal(!string.IsNullOrEmpty(Documentos.Serie) ? Documentos.Serie : string.Empty) + "', ");
                        // TipoCambioDR defaults to 1 when empty, like TipoCambioP on the pago.
                        Query.AppendLine(" '" + Literal(!string.IsNullOrEmpty(Documentos.TipoCambioDR) ? Documentos.TipoCambioDR : "1") + "', ");
                        // Every related document of this pago shares the same @IDPAGO, which is
                        // set once per pago.
                        Query.AppendLine(" @IDPAGO, '" + @LORVAVEX.PROCNASA.GLOBAL.gUsuario.Iniciales + "', GETDATE()); ");
                    }

                    // Insertamos los impuestos generales del Pago
                    foreach (CLS_ImpuestosSATInfo ImpuestoInfo in PagoInfo.Impuestos)
                    {
                        // PagoInfo.Impuestos must be non-null as well. Each pago tax row hangs off
                        // @IDPAGO, with both totals defaulting to '0' when empty.
                        Query.AppendLine(string.Format(" -- Impuestos del pago ({0})", "ATAX_COMPLEMENTO_PAGO_IMPUESTOS"));
                        Query.AppendLine(" INSERT INTO " + Pago_Impuestos_Tabla);
                        Query.AppendLine(" ([TotalImpuestosRetenidos], [TotalImpuestosTrasladados], [ID], [IU_USUARIO], [IU_FECHAREG] ) ");
                        Query.AppendLine(" VALUES ( ");
                        Query.AppendLine(" '" + Literal(!string.IsNullOrEmpty(ImpuestoInfo.TotalImpuestosRetenidos) ? ImpuestoInfo.TotalImpuestosRetenidos : "0") + "', ");
                        Query.AppendLine(" '" + Literal(!string.IsNullOrEmpty(ImpuestoInfo.TotalImpuestosTrasladados) ? ImpuestoInfo.TotalImpuestosTrasladados : "0") + "', ");
                        // @IDIMPUESTO is refreshed after each tax insert, so the retenciones and
                        // traslados below attach to this tax row and not to an earlier one.
                        Query.AppendLine(" @IDPAGO, '" + @LORVAVEX.PROCNASA.GLOBAL.gUsuario.Iniciales + "', GETDATE()); SET @IDIMPUESTO = SCOPE_IDENTITY(); ");

                        //Iteramos las retenciones del Pago del documento relacionado
                        foreach (CLS_RetencionSATInfo RetencionInfo in ImpuestoInfo.Retenciones)
                        {
                            // Retenciones store only Importe and Impuesto, defaulting to '0' and
                            // '' when empty. The Retenciones list must be non-null.
                            Query.AppendLine(string.Format(" -- Retenciones del pago ({0})", "ATAX_COMPLEMENTO_PAGO_IMPUESTOS_RETENCIONES"));
                            Query.AppendLine(" INSERT INTO " + Pago_Retenciones_Tabla);
                            Query.AppendLine(" ([Importe], [Impuesto], [ID], [IU_USUARIO], [IU_FECHAREG]) ");
                            Query.AppendLine(" VALUES ( ");
                            Query.AppendLine(" '" + Literal(!string.IsNullOrEmpty(RetencionInfo.Importe) ? RetencionInfo.Importe : "0") + "', ");
                            Query.AppendLine(" '" + Literal(!string.IsNullOrEmpty(RetencionInfo.Impuesto) ? RetencionInfo.Impuesto : string.Empty) + "', ");
                            Query.AppendLine(" @IDIMPUESTO, '" + @LORVAVEX.PROCNASA.GLOBAL.gUsuario.Iniciales + "', GETDATE()); ");
                        }

                        //Iteramos los Traslados del Pago del documento relacionado
                        foreach (CLS_TrasladoSATInfo TrasladoInfo in ImpuestoInfo.Traslados)
                        {
                            // Traslados add TasaOCuota and TipoFactor, both defaulting to '0' when
                            // empty, and are linked to the same @IDIMPUESTO. For example, a
                            // traslado with Importe 16.00 and an empty TipoFactor is stored as
                            // '16.00' and '0'.
                            Query.AppendLine(string.Format(" -- Traslados del pago ({0})", "ATAX_COMPLEMENTO_PAGO_IMPUESTOS_TRASLADOS"));
                            Query.AppendLine(" INSERT INTO " + Pago_Traslados_Tabla);
                            Query.AppendLine(" ([Importe], [Impuesto], [TasaOCuota], [TipoFactor], [ID], [IU_USUARIO], [IU_FECHAREG]) ");
                            Query.AppendLine(" VALUES (	 ");
                            Query.AppendLine(" '" + Literal(!string.IsNullOrEmpty(TrasladoInfo.Importe) ? TrasladoInfo.Importe : "0") + "', '" + Literal(!string.IsNullOrEmpty(TrasladoInfo.Impuesto) ? TrasladoInfo.Impuesto : string.Empty) + "', '" + Literal(!string.IsNullOrEmpty(TrasladoInfo.TasaOCuota) ? TrasladoInfo.TasaOCuota : "0") + "', '" + Literal(!string.IsNullOrEmpty(TrasladoInfo.TipoFactor) ? TrasladoInfo.TipoFactor : "0") + "', @IDIMPUESTO, '" + @LORVAVEX.PROCNASA.GLOBAL.gUsuario.Iniciales + "', GETDATE()");
                            Query.AppendLine(" ); ");
                        }
                    }
                }
            }

            // This closing SELECT is the only statement in the text built here that returns rows,
            // and it reads the IDTABLACOMPLEMENTO of the record just saved.
            Query.AppendLine(" SELECT");
            Query.AppendLine(" IDTABLACOMPLEMENTO");
            Query.AppendLine(" FROM");
            Query.AppendLine(" [GD_MAESTRA]");
            Query.AppendLine(" WHERE");
            Query.AppendLine(" [GUID] = @GUID");

            // Runs the whole batch in one SqlHelper.ExecuteScalar call with the connection string
            // and the value 999. Convert.ToInt32 turns a null result into 0 and throws if the
            // value is DBNull or not numeric.
            int NumeroSecuencia = Convert.ToInt32(SqlHelper.ExecuteScalar(Query.ToString(), ConnectionString, 999));

            // The caller receives that IDTABLACOMPLEMENTO, which is also the key that any pago
            // rows were linked to through @ID.
            return NumeroSecuencia;    
        }
    }
}
