/*
 * Builds one long T-SQL batch in a StringBuilder that stores a parsed voucher, then sends it to
 * the server in a single call and reads back the stored row's Id and uuid. Nothing reaches the
 * database until that final call. The batch goes in a fixed order: a master row in the book table
 * named by BookName, then a header row, detail lines with their per-line taxes, document-level
 * transferred and withheld taxes, and the payment tree. After those come the payroll, foreign
 * trade, order addenda and voucher complements, whose text comes from the class's Build helpers.
 * Much of the SQL text comes from StringResources lookups by numeric id, while values, column
 * names and table names are spliced in as text. The method also changes its arguments: nulls in
 * MaestraInfo become empty strings, payroll and payment data overwrite several MaestraInfo fields,
 * and the Nomina12 loop writes totals into ComprobanteNomina.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using LORVAVEX.PROCNASA;
using GLOBAL = LORVAVEX.PROCNASA.GLOBAL;
using LORVAVEX.PROCNASA.DataAccess;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.DataLayer;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects.cfdv3_2;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Complementos.ComercioExterior;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Complementos.Pagos;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer
{
    public partial class CLS_gMaestraSAT_DAL : CLS_gMaestraDAL
    {
        /// <summary>
        /// Table names arrive as plain strings and are pasted into the batch unchecked, so each
        /// must name a valid table on the target database. IdMaestra is set only after the batch
        /// runs and returns a row, and the return value is the uuid column of that same row. Each
        /// complement section further down is added only when its own block's checks on its inputs
        /// pass.
        /// </summary>
        public string Save2(CLS_gMaestraInfo MaestraInfo, CLS_gComprobanteInfo ComprobanteInfo, List<LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.CLS_ImpuestosTrasladosInfo> ImpuestosTrasladados, List<LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.CLS_ImpuestosRetencionesInfo> ImpuestosRetenidos,
                            string ImpuestosTrasladadosTableName, string ImpuestosRetenidosTableName, string ComprobanteHeaderTableName,
                            string ComprobanteDetailTableName, string ImpuestosProductoTableName, string PagosHeaderTableName, string DoctosPagosHeaderTableName,
                            string ImpuestosPagosHeaderTableName, string RetencionesPagosHeaderTableName, string TrasladosPagosHeaderTableName, 
                            ref int IdMaestra, List<CLS_PagoSATInfo> Pagos = null, List<CFDLib.Entities.Complementos.Nomina12.NominaEntity> Nomina12 = null, string gReciboSATTablename = "",
                            Comprobante ComprobanteNomina = null, CFDLib.Entities.NominaEntity Nomina11 = null, List<CLS_ComercioExteriorSATInfo> ComplementoComercioExteriorList = null, string htnComercioExt = "", string htnComercioExtMercancia = "", string htnMercanciaDescEspecificas = "", CLS_AddendaNumOrden_Info AddendanumOrden = null, string TablaNameAddendanumOrden = "",
            CLS_ValesDeDespensa_Info ValesDeDespensa = null, string htnValesDeDespensa = "", string dtnValesDeDespensa = "")
        {
            // Scratch variable that is reassigned just before each date is formatted. It carries
            // no meaning from one use to the next.
            DateTime date;
            StringBuilder objQuery = new StringBuilder();
            CLS_gMaestraSATFieldNames objFieldNames;
            // Holds only the text of the most recent payroll 1.2 entity. Each entity's text is
            // appended to the batch as soon as it is built, so this variable is never read as a
            // whole afterwards.
            string nomina12Query = string.Empty;
            // These nulls become empty strings so the later Replace calls and Funciones.sqlEscape
            // always receive text. The change is made on the caller's MaestraInfo object, so the
            // caller sees the empty strings after the call.
            MaestraInfo.RazonSocialEmisor = MaestraInfo.RazonSocialEmisor != null ? MaestraInfo.RazonSocialEmisor : string.Empty;
            MaestraInfo.RazonSocialReceptor = MaestraInfo.RazonSocialReceptor != null ? MaestraInfo.RazonSocialReceptor : string.Empty;
            MaestraInfo.Serie = MaestraInfo.Serie != null ? MaestraInfo.Serie : string.Empty;
            MaestraInfo.Folio = MaestraInfo.Folio != null ? MaestraInfo.Folio : string.Empty;
            MaestraInfo.Informacion = MaestraInfo.Informacion != null ? MaestraInfo.Informacion : string.Empty;
            // IsNullOrEmpty gives the same result as the null checks around it: a null or empty
            // AcuseCancelado both end up as an empty string.
            MaestraInfo.AcuseCancelado = !string.IsNullOrEmpty(MaestraInfo.AcuseCancelado) ? MaestraInfo.AcuseCancelado : string.Empty;
            MaestraInfo.ClaveNomina = MaestraInfo.ClaveNomina != null ? MaestraInfo.ClaveNomina : string.Empty;
            MaestraInfo.TipoNomina = MaestraInfo.TipoNomina != null ? MaestraInfo.TipoNomina : string.Empty;
            MaestraInfo.PeriodicidadPago = MaestraInfo.PeriodicidadPago != null ? MaestraInfo.PeriodicidadPago : string.Empty;
            // Local copies of the amounts that the payroll 1.2 branch may override. MaestraInfo's
            // own Descuento, Total and Subtotal keep the values the caller passed, while every
            // amount written to SQL below uses these locals.
            double Descuento = MaestraInfo.Descuento;
            double Total = MaestraInfo.Total;
            double Subtotal = MaestraInfo.Subtotal;
            // Chosen only when the list has at least one entity and the first one reports Version
            // exactly "1.2". Only Nomina12[0] feeds the totals, dates and key below, even when the
            // list holds several entities that the loop at 849 writes out separately.
            if (Nomina12 != null && Nomina12.Count >= 1 && Nomina12[0].Version == "1.2")
            {
                Descuento = Convert.ToDouble(Nomina12[0].TotalDeducciones);
                double totalPercepciones = Convert.ToDouble(Nomina12[0].TotalPercepciones);
                double totalOtrosPagos = Convert.ToDouble(Nomina12[0].TotalOtrosPagos);
                // Percepciones plus otros pagos minus deducciones. Example: percepciones 10000,
                // otros pagos 500 and deducciones 1500 give Subtotal 10500 and Total 9000, and
                // Descuento becomes 1500.
                Total = totalPercepciones + totalOtrosPagos - Descuento;
                Subtotal = totalPercepciones + totalOtrosPagos;
                MaestraInfo.FechaPago = Nomina12[0].FechaPago;
                MaestraInfo.PeriodicidadPago = Nomina12[0].Receptor.PeriodicidadPago;
                // Reads the first detail line without a check, so a payroll voucher must carry at
                // least one Detalle item. An empty list throws here, before any SQL is built.
                MaestraInfo.TipoNomina = ComprobanteInfo.Detalle[0].Descripcion;
                // Six parts joined by hyphens: receptor RFC, employee number, start and end pay
                // dates in dd-MM-yyyy form, the uuid without its hyphens, and TipoNomina without
                // spaces. The dates bring their own hyphens, so splitting the key on '-' gives
                // more than six pieces.
                MaestraInfo.ClaveNomina = string.Format("{0}-{1}-{2}-{3}-{4}-{5}", MaestraInfo.RFCReceptor, Nomina12[0].Receptor.NumEmpleado, Nomina12[0].FechaInicialPago.ToString("dd-MM-yyyy"), Nomina12[0].FechaFinalPago.ToString("dd-MM-yyyy"), MaestraInfo.uuid.Replace("-", string.Empty), MaestraInfo.TipoNomina.Replace(" ", string.Empty));
            }
            else if (Nomina11 != null && (Nomina11.Version == "1.1"))
            {
                // Reached only when the 1.2 branch was not taken. Unlike 1.2, it leaves the
                // Descuento, Total and Subtotal locals at MaestraInfo's values and only fills the
                // date, periodicity, type and key fields.
                MaestraInfo.FechaPago = Nomina11.FechaPago;
                MaestraInfo.PeriodicidadPago = Nomina11.PeriodicidadPago;
                MaestraInfo.TipoNomina = ComprobanteInfo.Detalle[0].Descripcion;
                MaestraInfo.ClaveNomina = string.Format("{0}-{1}-{2}-{3}-{4}-{5}", MaestraInfo.RFCReceptor, Nomina11.NumEmpleado, Nomina11.FechaInicialPago.ToString("dd-MM-yyyy"), Nomina11.FechaFinalPago.ToString("dd-MM-yyyy"), MaestraInfo.uuid.Replace("-", string.Empty), MaestraInfo.TipoNomina.Replace(" ", string.Empty));
            }
            // Runs after the payroll branches, so the first payment's date replaces any payroll
            // FechaPago. Convert.ToDateTime parses the text with the current culture and throws on
            // text it cannot read, which stops the method before anything is sent. An empty Monto
            // gives a MontoPago of 0.
            if (Pagos.Count > 0)
            {
                MaestraInfo.FechaPago = Convert.ToDateTime(Pagos[0].FechaPago);
                MaestraInfo.MontoPago = !string.IsNullOrEmpty(Pagos[0].Monto) ? Convert.ToDecimal(Pagos[0].Monto) : new Decimal();
            }
            date = MaestraInfo.FechaPago;
            string fechaPagoTexto = date.ToString("yyyy-MM-dd");
            date = MaestraInfo.FechaPago;
            // Year 1 is what an unset DateTime holds, so an unset FechaPago is written as SQL
            // NULL. Otherwise the value is a Unicode literal, for example N'2020-03-15' for the
            // fifteenth of March. It goes unquoted at 518 and 570 because it already carries its
            // own quotes or the NULL keyword.
            string fechaPagoSql = date.Year != 1 ? string.Format("N'{0}'", fechaPagoTexto) : "NULL";
            objFieldNames = new CLS_gMaestraSATFieldNames();
            // These SET statements apply to the session for the rest of this batch, so every date
            // literal below is read under them.
            objQuery.AppendLine("set language 'Español'");
            objQuery.AppendLine("set dateformat dmy");
            // These variables are declared once at the top of the batch so that fragments further
            // down can refer to them by name.
            objQuery.AppendLine("declare @DML varchar(max)");
            objQuery.AppendLine("declare @headerUUID int ");
            // From here on, much of the SQL text comes from StringResources lookups by numeric id.
            // The same id often appears in several places, so editing one resource changes every
            // spot that uses it.
            objQuery.AppendLine(StringResources.GetString(87722274));
            // The resource text receives the escaped uuid as its only format argument.
            objQuery.AppendLine(string.Format(StringResources.GetString(87733975), Funciones.sqlEscape(MaestraInfo.uuid)));
            objQuery.AppendLine(StringResources.GetString(87734131));
            objQuery.AppendLine(StringResources.GetString(87750594));
            objQuery.AppendLine(StringResources.GetString(87734101));
            // Starts a run of name = value pairs, each ending in ", ", so the list goes on until
            // the last pair at 538, which ends with a bare quote. Text values are quoted and
            // escaped, while numbers such as IdPDF are written unquoted with their default
            // ToString.
            date = MaestraInfo.FechaTimbrado;
            objQuery.Append(objFieldNames.FechaTimbrado + " = '" + date.ToString("yyyy-MM-dd") + "', ");
            objQuery.Append(objFieldNames.Folio + " = '" + Funciones.sqlEscape(MaestraInfo.Folio) + "', ");
            objQuery.Append(objFieldNames.Origen + " = '" + Funciones.sqlEscape(MaestraInfo.Origen) + "', ");
            objQuery.Append(objFieldNames.IdPDF + " = " + MaestraInfo.IdPDF + ", ");
            // The apostrophes are doubled here and the result still goes through
            // Funciones.sqlEscape. The same pattern recurs for RazonSocialReceptor, AcuseCancelado
            // and XML.
            objQuery.Append(objFieldNames.RazonSocialEmisor + " = '" + Funciones.sqlEscape(MaestraInfo.RazonSocialEmisor.Replace("'", "''")) + "', ");
            objQuery.Append(objFieldNames.RazonSocialReceptor + " = '" + Funciones.sqlEscape(MaestraInfo.RazonSocialReceptor.Replace("'", "''")) + "', ");
            objQuery.Append(objFieldNames.RFCEmisor + " = '" + Funciones.sqlEscape(MaestraInfo.RFCEmisor) + "', ");
            objQuery.Append(objFieldNames.RFCReceptor + " = '" + Funciones.sqlEscape(MaestraInfo.RFCReceptor) + "', ");
            objQuery.Append(objFieldNames.Serie + " = '" + Funciones.sqlEscape(MaestraInfo.Serie) + "', ");
            // Subtotal, Total and Descuento are the locals from above, so a payroll 1.2 voucher
            // gets the recomputed amounts here and not MaestraInfo's.
            objQuery.Append(objFieldNames.Subtotal + " = " + Subtotal + ", ");
            objQuery.Append(objFieldNames.Total + " = " + Total + ", ");
            objQuery.Append(objFieldNames.TipoComprobante + " = '" + Funciones.sqlEscape(MaestraInfo.TipoComprobante) + "', ");
            objQuery.Append(objFieldNames.AgrupacionId + " = " + MaestraInfo.AgrupacionId + ", ");
            objQuery.Append(objFieldNames.Año + " = " + MaestraInfo.Año + ", ");
            objQuery.Append(objFieldNames.Mes + " = '" + MaestraInfo.Mes + "', ");
            // This format takes a column name and a value. Booleans are written as the text 1 or
            // 0, and the same resource is used again for IsValid at 514 and CanceladoContabilizado
            // at 521.
            objQuery.Append(string.Format(StringResources.GetString(87734184), objFieldNames.Cancelado, (MaestraInfo.Cancelado ? "1" : "0")));
            objQuery.Append(objFieldNames.Moneda + " = '" + Funciones.sqlEscape(MaestraInfo.Moneda) + "', ");
            objQuery.Append(objFieldNames.TipoDeCambio + " = " + MaestraInfo.TipoDeCambio + ", ");
            objQuery.Append(objFieldNames.Informacion + " = '" + Funciones.sqlEscape(MaestraInfo.Informacion) + "', ");
            objQuery.Append(string.Format(StringResources.GetString(87734184), objFieldNames.IsValid, (MaestraInfo.IsValid ? "1" : "0")));
            objQuery.Append(objFieldNames.ClaveNomina + " = '" + Funciones.sqlEscape(Convert.ToString(MaestraInfo.ClaveNomina)) + "', ");
            objQuery.Append(objFieldNames.TipoNomina + " = '" + Funciones.sqlEscape(Convert.ToString(MaestraInfo.TipoNomina)) + "', ");
            objQuery.Append(objFieldNames.PeriodicidadPago + " = '" + Funciones.sqlEscape(Convert.ToString(MaestraInfo.PeriodicidadPago)) + "', ");
            objQuery.Append(objFieldNames.FechaPago + " = " + fechaPagoSql + ", ");
            date = MaestraInfo.FechaFacturacion;
            objQuery.Append(objFieldNames.FechaFacturacion + " = '" + date.ToString("yyyy-MM-dd") + "', ");
            objQuery.Append(string.Format(StringResources.GetString(87734184), objFieldNames.CanceladoContabilizado, (MaestraInfo.CanceladoContabilizado ? "1" : "0")));
            objQuery.Append(objFieldNames.AcuseCancelado + " = '" + Funciones.sqlEscape(MaestraInfo.AcuseCancelado.Replace("'", "''")) + "', ");
            objQuery.Append(objFieldNames.Iva + " = " + MaestraInfo.Iva + ", ");
            objQuery.Append(objFieldNames.uuid + " = '" + Funciones.sqlEscape(MaestraInfo.uuid) + "', ");
            objQuery.Append(objFieldNames.Descuento + " = " + Descuento + ", ");
            objQuery.Append(objFieldNames.ISHPorcentaje + " = " + MaestraInfo.ISHPorcentaje + ", ");
            objQuery.Append(objFieldNames.ISHImporte + " = " + MaestraInfo.ISHImporte + ", ");
            objQuery.Append(objFieldNames.VersionCFDI + " = '" + Funciones.sqlEscape(Convert.ToString(MaestraInfo.VersionCFDI)) + "', ");
            objQuery.Append(objFieldNames.FormaDePago + " = '" + Funciones.sqlEscape(Convert.ToString(MaestraInfo.FormaDePago)) + "', ");
            objQuery.Append(objFieldNames.MetodoDePago + " = '" + Funciones.sqlEscape(Convert.ToString(MaestraInfo.MetodoDePago)) + "', ");
            objQuery.Append(objFieldNames.MontoPago + " = " + MaestraInfo.MontoPago + ", ");
            objQuery.Append(objFieldNames.LugarExpedicion + " = '" + Funciones.sqlEscape(MaestraInfo.LugarExpedicion) + "', ");
            // XML is written only when the uuid is exactly 36 characters. The same test is
            // repeated at 548 for the column list and at 562 for the values, and all three must
            // stay alike or the insert's columns and values stop lining up.
            if (MaestraInfo.uuid.Length == 36)
            {
                objQuery.Append(objFieldNames.XML + " = '" + Funciones.sqlEscape(MaestraInfo.XML.Replace("'", "''")) + "', ");
            }
            date = DateTime.Now;
            // The last pair carries today's date and the current user's initials through resource
            // fragments. It ends with a closing quote and no comma, which closes the list before
            // the WHERE clause.
            objQuery.Append(StringResources.GetString(87734171) + date.ToString("yyyy-MM-dd") + StringResources.GetString(87734260) + GLOBAL.gUsuario.Iniciales + "'");
            // Matching on the uuid field is what limits these assignments to the one master row of
            // this voucher.
            objQuery.AppendLine(" where " + objFieldNames.uuid + StringResources.GetString(87734230) + Funciones.sqlEscape(MaestraInfo.uuid) + "'");
            objQuery.AppendLine(StringResources.GetString(87749761));
            objQuery.AppendLine(StringResources.GetString(87734233));
            objQuery.AppendLine(StringResources.GetString(87750594));
            // BookName goes into this fragment, so the insert below targets the table of the
            // current book.
            objQuery.AppendLine(string.Format(StringResources.GetString(87734210), BookName));
            objQuery.AppendLine(StringResources.GetString(87733330));
            // The column list runs from here to 557 and must match the values at 559 to 572 in
            // count and position. Adding a field means touching the assignment list above, this
            // list and the values, always in the same spot.
            objQuery.Append(objFieldNames.FechaTimbrado + ", " + objFieldNames.Folio + ", " + objFieldNames.Origen + ", " + objFieldNames.IdPDF + ", " + objFieldNames.RazonSocialEmisor + ", ");
            objQuery.Append(objFieldNames.RazonSocialReceptor + ", " + objFieldNames.RFCEmisor + ", " + objFieldNames.RFCReceptor + ", " + objFieldNames.Serie + ", " + objFieldNames.Subtotal + ", ");
            objQuery.Append(objFieldNames.Total + ", " + objFieldNames.uuid + ", ");
            if (MaestraInfo.uuid.Length == 36)
            {
                objQuery.Append(objFieldNames.XML + ", ");
            }
            objQuery.Append(objFieldNames.TipoComprobante + ", " + objFieldNames.AgrupacionId + ", ");
            objQuery.Append(objFieldNames.Año + ", " + objFieldNames.Mes + ", " + objFieldNames.Cancelado + ", " + objFieldNames.Moneda + ", " + objFieldNames.TipoDeCambio + ", ");
            objQuery.Append(objFieldNames.Informacion + ", " + objFieldNames.IsValid + ", " + objFieldNames.ClaveNomina + ", " + objFieldNames.TipoNomina + ", " + objFieldNames.PeriodicidadPago + ", ");
            objQuery.Append(objFieldNames.FechaPago + ", " + objFieldNames.FechaFacturacion + ", " + objFieldNames.CanceladoContabilizado + ", " + objFieldNames.AcuseCancelado + ", " + objFieldNames.Descuento + ", " + objFieldNames.ISHPorcentaje + ", " + objFieldNames.ISHImporte + ", " + objFieldNames.Iva + ", " + objFieldNames.VersionCFDI + ", " + objFieldNames.FormaDePago + ", " + objFieldNames.MetodoDePago + ", " + objFieldNames.MontoPago + ", " + objFieldNames.LugarExpedicion + ", ");
            // The last columns come from resource text, and their values, today's date and the
            // user's initials, are supplied at 572.
            objQuery.Append(StringResources.GetString(87733437));
            objQuery.AppendLine(StringResources.GetString(87733488));
            date = MaestraInfo.FechaTimbrado;
            // Values in the same order as the columns above, joined by resource fragments. Only
            // the uuid length test decides whether an XML value sits between uuid and
            // TipoComprobante.
            objQuery.Append("'" + date.ToString("yyyy-MM-dd") + StringResources.GetString(87657673) + Funciones.sqlEscape(MaestraInfo.Folio) + StringResources.GetString(87657673) + Funciones.sqlEscape(MaestraInfo.Origen) + "', " + MaestraInfo.IdPDF + StringResources.GetString(87733473) + Funciones.sqlEscape(MaestraInfo.RazonSocialEmisor.Replace("'", "''")) + "', ");
            objQuery.Append("'" + Funciones.sqlEscape(MaestraInfo.RazonSocialReceptor.Replace("'", "''")) + StringResources.GetString(87657673) + Funciones.sqlEscape(MaestraInfo.RFCEmisor) + StringResources.GetString(87657673) + Funciones.sqlEscape(MaestraInfo.RFCReceptor) + StringResources.GetString(87657673) + Funciones.sqlEscape(MaestraInfo.Serie) + "', " + Subtotal + ", ");
            objQuery.Append(Total + StringResources.GetString(87733473) + Funciones.sqlEscape(MaestraInfo.uuid) + StringResources.GetString(87657673));
            if (MaestraInfo.uuid.Length == 36)
            {
                objQuery.Append(Funciones.sqlEscape(MaestraInfo.XML.Replace("'", "''")) + StringResources.GetString(87657673));
            }
            objQuery.Append(Funciones.sqlEscape(MaestraInfo.TipoComprobante) + "', " + MaestraInfo.AgrupacionId + ", ");
            objQuery.Append(MaestraInfo.Año + StringResources.GetString(87733473) + MaestraInfo.Mes + "', " + (MaestraInfo.Cancelado ? "1" : "0") + StringResources.GetString(87733473) + Funciones.sqlEscape(MaestraInfo.Moneda) + "', " + MaestraInfo.TipoDeCambio + ", ");
            objQuery.Append("'" + Funciones.sqlEscape(MaestraInfo.Informacion) + "', " + (MaestraInfo.IsValid ? "1" : "0") + StringResources.GetString(87733473) + Funciones.sqlEscape(Convert.ToString(MaestraInfo.ClaveNomina)) + StringResources.GetString(87657673) + Funciones.sqlEscape(Convert.ToString(MaestraInfo.TipoNomina)) + StringResources.GetString(87657673) + Funciones.sqlEscape(Convert.ToString(MaestraInfo.PeriodicidadPago)) + "', ");
            date = MaestraInfo.FechaFacturacion;
            // fechaPagoSql is reused here, so the inserted FechaPago and the one assigned at 518
            // are either both NULL or both the same date.
            objQuery.Append(fechaPagoSql + StringResources.GetString(87733473) + date.ToString("yyyy-MM-dd") + "', " + (MaestraInfo.CanceladoContabilizado ? "1" : "0") + StringResources.GetString(87733473) + Funciones.sqlEscape(MaestraInfo.AcuseCancelado.Replace("'", "''")) + "', " + Descuento + ", " + MaestraInfo.ISHPorcentaje + ", " + MaestraInfo.ISHImporte + ", " + MaestraInfo.Iva + StringResources.GetString(87733473) + Funciones.sqlEscape(Convert.ToString(MaestraInfo.VersionCFDI)) + StringResources.GetString(87657673) + Funciones.sqlEscape(Convert.ToString(MaestraInfo.FormaDePago)) + StringResources.GetString(87657673) + Funciones.sqlEscape(Convert.ToString(MaestraInfo.MetodoDePago)) + "', " + MaestraInfo.MontoPago + StringResources.GetString(87733473) + Funciones.sqlEscape(MaestraInfo.LugarExpedicion) + "', ");
            date = DateTime.Now;
            objQuery.Append(StringResources.GetString(87733480) + date.ToString("yyyy-MM-dd") + StringResources.GetString(87657673) + GLOBAL.gUsuario.Iniciales + StringResources.GetString(87733464));
            objQuery.AppendLine(StringResources.GetString(87733553));
            objQuery.AppendLine(StringResources.GetString(87733561));
            objQuery.AppendLine(StringResources.GetString(87749761));
            // The header section's opening fragment receives the header table name and the escaped
            // uuid.
            objQuery.AppendLine(string.Format(StringResources.GetString(87733651), ComprobanteHeaderTableName, Funciones.sqlEscape(MaestraInfo.uuid)));
            objQuery.AppendLine(StringResources.GetString(87706134));
            objQuery.AppendLine(StringResources.GetString(87750594));
            // Starts the header table's assignment list, led by the user's initials. All pairs
            // from here to 617 continue this list.
            objQuery.AppendLine(string.Format("update {0} set usuario = '{1}'", ComprobanteHeaderTableName, GLOBAL.gUsuario.Iniciales));
            objQuery.Append(string.Format("{0} = '{1}', ", objFieldNames.CantidadConLetra, Funciones.sqlEscape(ComprobanteInfo.CantidadConLetra)));
            objQuery.Append(string.Format("{0} = '{1}', ", objFieldNames.CondicionesDePago, Funciones.sqlEscape(ComprobanteInfo.CondicionesDePago)));
            // This Descuento comes from ComprobanteInfo, not from the payroll-adjusted local, and
            // it is quoted even though it is an amount.
            objQuery.Append(string.Format("{0} = '{1}', ", objFieldNames.Descuento, ComprobanteInfo.Descuento));
            objQuery.Append(string.Format("{0} = '{1}', ", objFieldNames.EmisorCalle, Funciones.sqlEscape(ComprobanteInfo.EmisorCalle)));
            objQuery.Append(string.Format("{0} = '{1}', ", objFieldNames.EmisorCodigoPostal, Funciones.sqlEscape(Convert.ToString(ComprobanteInfo.EmisorCodigoPostal))));
            objQuery.Append(string.Format("{0} = '{1}', ", objFieldNames.EmisorColonia, Funciones.sqlEscape(ComprobanteInfo.EmisorColonia)));
            objQuery.Append(string.Format("{0} = '{1}', ", objFieldNames.EmisorEstado, Funciones.sqlEscape(ComprobanteInfo.EmisorEstado)));
            objQuery.Append(string.Format("{0} = '{1}', ", objFieldNames.EmisorMunicipio, Funciones.sqlEscape(ComprobanteInfo.EmisorMunicipio)));
            objQuery.Append(string.Format("{0} = '{1}', ", objFieldNames.EmisorNoExterior, Funciones.sqlEscape(ComprobanteInfo.EmisorNoExterior)));
            objQuery.Append(string.Format("{0} = '{1}', ", objFieldNames.EmisorPais, Funciones.sqlEscape(ComprobanteInfo.EmisorPais)));
            objQuery.Append(string.Format("{0} = '{1}', ", objFieldNames.EmisorRazonSocial, Funciones.sqlEscape(ComprobanteInfo.EmisorRazonSocial)));
            objQuery.Append(string.Format("{0} = '{1}', ", objFieldNames.EmisorRFC, Funciones.sqlEscape(ComprobanteInfo.EmisorRFC)));
            // The column value is the stamping date formatted as dd-MM-yyyy HH:mm:ss. The insert
            // at 643 writes the same format for this column.
            objQuery.Append(string.Format("{0} = '{1}', ", objFieldNames.EmisorRegimenFiscal, ComprobanteInfo.FechaTimbrado.ToString("dd-MM-yyyy HH:mm:ss")));
            objQuery.Append(string.Format("{0} = '{1}', ", objFieldNames.Folio, Funciones.sqlEscape(Convert.ToString(ComprobanteInfo.Folio))));
            objQuery.Append(string.Format("{0} = '{1}', ", objFieldNames.FormaDePago, Funciones.sqlEscape(ComprobanteInfo.FormaDePago)));
            // Only the column name is passed in. The value for FormaDePagoLey is part of the
            // resource text itself.
            objQuery.Append(string.Format(StringResources.GetString(87706266), objFieldNames.FormaDePagoLey));
            objQuery.Append(string.Format("{0} = {1}, ", objFieldNames.Iva, ComprobanteInfo.Iva));
            objQuery.Append(string.Format("{0} = '{1}', ", objFieldNames.NoCertificadoSAT, Funciones.sqlEscape(ComprobanteInfo.NoCertificadoSAT)));
            objQuery.Append(string.Format("{0} = '{1}', ", objFieldNames.ReceptorCalle, Funciones.sqlEscape(ComprobanteInfo.ReceptorCalle)));
            objQuery.Append(string.Format("{0} = '{1}', ", objFieldNames.ReceptorCodigoPostal, Funciones.sqlEscape(Convert.ToString(ComprobanteInfo.ReceptorCodigoPostal))));
            objQuery.Append(string.Format("{0} = '{1}', ", objFieldNames.ReceptorColonia, Funciones.sqlEscape(ComprobanteInfo.ReceptorColonia)));
            objQuery.Append(string.Format("{0} = '{1}', ", objFieldNames.ReceptorEstado, Funciones.sqlEscape(ComprobanteInfo.ReceptorEstado)));
            objQuery.Append(string.Format("{0} = '{1}', ", objFieldNames.ReceptorMunicipio, Funciones.sqlEscape(ComprobanteInfo.ReceptorMunicipio)));
            objQuery.Append(string.Format("{0} = '{1}', ", objFieldNames.ReceptorNoExterior, Funciones.sqlEscape(ComprobanteInfo.ReceptorNoExterior)));
            objQuery.Append(string.Format("{0} = '{1}', ", objFieldNames.ReceptorPais, Funciones.sqlEscape(ComprobanteInfo.ReceptorPais)));
            objQuery.Append(string.Format("{0} = '{1}', ", objFieldNames.ReceptorRazonSocial, Funciones.sqlEscape(ComprobanteInfo.ReceptorRazonSocial)));
            objQuery.Append(string.Format("{0} = '{1}', ", objFieldNames.ReceptorRFC, Funciones.sqlEscape(ComprobanteInfo.ReceptorRFC)));
            objQuery.Append(string.Format("{0} = '{1}', ", objFieldNames.SelloCFD, Funciones.sqlEscape(ComprobanteInfo.SelloCFD)));
            objQuery.Append(string.Format("{0} = '{1}', ", objFieldNames.SelloSAT, Funciones.sqlEscape(ComprobanteInfo.SelloSAT)));
            objQuery.Append(string.Format("{0} = '{1}', ", objFieldNames.Serie, Funciones.sqlEscape(Convert.ToString(ComprobanteInfo.Serie))));
            // Subtotal and Total are the locals, so the header row agrees with the master row on
            // the amounts, including payroll 1.2 recomputation.
            objQuery.Append(string.Format("{0} = {1}, ", objFieldNames.Subtotal, Subtotal));
            objQuery.Append(string.Format("{0} = {1}, ", objFieldNames.Total, Total));
            objQuery.Append(string.Format("{0} = '{1}', ", objFieldNames.Confirmacion, Funciones.sqlEscape(ComprobanteInfo.Confirmacion)));
            objQuery.Append(string.Format("{0} = '{1}', ", objFieldNames.CfdiRelacionadoTipoRelacion, Funciones.sqlEscape(ComprobanteInfo.CfdiRelacionadoTipoRelacion)));
            objQuery.Append(string.Format("{0} = '{1}', ", objFieldNames.CfdiRelacionadoUUID, Funciones.sqlEscape(ComprobanteInfo.CfdiRelacionadoUUID)));
            objQuery.Append(string.Format("{0} = '{1}', ", objFieldNames.ReceptorResidenciafiscal, Funciones.sqlEscape(ComprobanteInfo.ReceptorResidenciafiscal)));
            objQuery.Append(string.Format("{0} = '{1}', ", objFieldNames.ReceptorNumregidtrib, Funciones.sqlEscape(ComprobanteInfo.ReceptorNumregidtrib)));
            // The last pair has no trailing comma, which ends the list. Any field added after it
            // needs a comma placed before it.
            objQuery.Append(string.Format("{0} = '{1}' ", objFieldNames.ReceptorUsoCFDI, Funciones.sqlEscape(ComprobanteInfo.ReceptorUsoCFDI)));
            // The resource at 87749630 is passed as the argument of the one at 87706328. The same
            // inner resource is used again at 655 in the detail section.
            objQuery.AppendLine(string.Format(StringResources.GetString(87706328), StringResources.GetString(87749630)));
            objQuery.AppendLine(StringResources.GetString(87749761));
            objQuery.AppendLine(StringResources.GetString(87734233));
            objQuery.AppendLine(StringResources.GetString(87750594));
            objQuery.AppendLine(string.Format(StringResources.GetString(87706405), StringResources.GetString(87615373)));
            // The header insert's column list is built in groups: the resource at 87706622 takes
            // three column names, and the last group at 636 uses a different format, 87706603.
            objQuery.AppendLine(string.Format(StringResources.GetString(87706545), ComprobanteHeaderTableName));
            objQuery.Append(string.Format(StringResources.GetString(87706622), objFieldNames.CantidadConLetra, objFieldNames.CondicionesDePago, objFieldNames.Descuento));
            objQuery.Append(string.Format(StringResources.GetString(87706622), objFieldNames.EmisorCalle, objFieldNames.EmisorCodigoPostal, objFieldNames.EmisorColonia));
            objQuery.Append(string.Format(StringResources.GetString(87706622), objFieldNames.EmisorEstado, objFieldNames.EmisorMunicipio, objFieldNames.EmisorNoExterior));
            objQuery.Append(string.Format(StringResources.GetString(87706622), objFieldNames.EmisorPais, objFieldNames.EmisorRazonSocial, objFieldNames.EmisorRFC));
            objQuery.Append(string.Format(StringResources.GetString(87706622), objFieldNames.EmisorRegimenFiscal, objFieldNames.Folio, objFieldNames.FormaDePago));
            objQuery.Append(string.Format(StringResources.GetString(87706622), objFieldNames.FormaDePagoLey, objFieldNames.Iva, objFieldNames.NoCertificadoSAT));
            objQuery.Append(string.Format(StringResources.GetString(87706622), objFieldNames.ReceptorCalle, objFieldNames.ReceptorCodigoPostal, objFieldNames.ReceptorColonia));
            objQuery.Append(string.Format(StringResources.GetString(87706622), objFieldNames.ReceptorEstado, objFieldNames.ReceptorMunicipio, objFieldNames.ReceptorNoExterior));
            objQuery.Append(string.Format(StringResources.GetString(87706622), objFieldNames.ReceptorPais, objFieldNames.ReceptorRazonSocial, objFieldNames.ReceptorRFC));
            objQuery.Append(string.Format(StringResources.GetString(87706622), objFieldNames.SelloCFD, objFieldNames.SelloSAT, objFieldNames.Serie));
            objQuery.Append(string.Format(StringResources.GetString(87706622), objFieldNames.Subtotal, objFieldNames.Total, objFieldNames.uuid));
            objQuery.Append(string.Format(StringResources.GetString(87706622), objFieldNames.Confirmacion, objFieldNames.CfdiRelacionadoTipoRelacion, objFieldNames.CfdiRelacionadoUUID));
            // The last column group uses its own format, so this group and the value group at 651
            // have to stay together at the end.
            objQuery.Append(string.Format(StringResources.GetString(87706603), objFieldNames.ReceptorResidenciafiscal, objFieldNames.ReceptorNumregidtrib, objFieldNames.ReceptorUsoCFDI));
            // The current user's initials are passed here, between the column list and the values.
            objQuery.AppendLine(string.Format(StringResources.GetString(87706564), GLOBAL.gUsuario.Iniciales));
            // Values follow the same groups as the columns at 624 to 636. The resource at 87705610
            // takes three escaped text values, the counterpart of 87706622 for the columns.
            objQuery.Append(string.Format(StringResources.GetString(87705629), Funciones.sqlEscape(ComprobanteInfo.CantidadConLetra), Funciones.sqlEscape(ComprobanteInfo.CondicionesDePago), ComprobanteInfo.Descuento));
            objQuery.Append(string.Format(StringResources.GetString(87705610), Funciones.sqlEscape(ComprobanteInfo.EmisorCalle), Funciones.sqlEscape(Convert.ToString(ComprobanteInfo.EmisorCodigoPostal)), Funciones.sqlEscape(ComprobanteInfo.EmisorColonia)));
            objQuery.Append(string.Format(StringResources.GetString(87705610), Funciones.sqlEscape(ComprobanteInfo.EmisorEstado), Funciones.sqlEscape(ComprobanteInfo.EmisorMunicipio), Funciones.sqlEscape(ComprobanteInfo.EmisorNoExterior)));
            objQuery.Append(string.Format(StringResources.GetString(87705610), Funciones.sqlEscape(ComprobanteInfo.EmisorPais), Funciones.sqlEscape(ComprobanteInfo.EmisorRazonSocial), Funciones.sqlEscape(ComprobanteInfo.EmisorRFC)));
            date = ComprobanteInfo.FechaTimbrado;
            objQuery.Append(string.Format(StringResources.GetString(87705610), date.ToString("dd-MM-yyyy HH:mm:ss"), Funciones.sqlEscape(Convert.ToString(ComprobanteInfo.Folio)), Funciones.sqlEscape(ComprobanteInfo.FormaDePago)));
            // Only Iva and NoCertificadoSAT are passed, though the matching column group at 629
            // has three names. The FormaDePagoLey slot gets no argument from this call.
            objQuery.Append(string.Format(StringResources.GetString(87705709), ComprobanteInfo.Iva, Funciones.sqlEscape(ComprobanteInfo.NoCertificadoSAT)));
            objQuery.Append(string.Format(StringResources.GetString(87705610), Funciones.sqlEscape(ComprobanteInfo.ReceptorCalle), Funciones.sqlEscape(Convert.ToString(ComprobanteInfo.ReceptorCodigoPostal)), Funciones.sqlEscape(ComprobanteInfo.ReceptorColonia)));
            objQuery.Append(string.Format(StringResources.GetString(87705610), Funciones.sqlEscape(ComprobanteInfo.ReceptorEstado), Funciones.sqlEscape(ComprobanteInfo.ReceptorMunicipio), Funciones.sqlEscape(ComprobanteInfo.ReceptorNoExterior)));
            objQuery.Append(string.Format(StringResources.GetString(87705610), Funciones.sqlEscape(ComprobanteInfo.ReceptorPais), Funciones.sqlEscape(ComprobanteInfo.ReceptorRazonSocial), Funciones.sqlEscape(ComprobanteInfo.ReceptorRFC)));
            objQuery.Append(string.Format(StringResources.GetString(87705610), Funciones.sqlEscape(ComprobanteInfo.SelloCFD), Funciones.sqlEscape(ComprobanteInfo.SelloSAT), Funciones.sqlEscape(Convert.ToString(ComprobanteInfo.Serie))));
            // Convert.ToString turns a null UUID into an empty string before it is escaped.
            objQuery.Append(string.Format(StringResources.GetString(87705665), Subtotal, Total, Funciones.sqlEscape(Convert.ToString(ComprobanteInfo.UUID))));
            objQuery.Append(string.Format(StringResources.GetString(87705610), Funciones.sqlEscape(ComprobanteInfo.Confirmacion), Funciones.sqlEscape(ComprobanteInfo.CfdiRelacionadoTipoRelacion), Funciones.sqlEscape(ComprobanteInfo.CfdiRelacionadoUUID)));
            objQuery.Append(string.Format(StringResources.GetString(87705788), Funciones.sqlEscape(ComprobanteInfo.ReceptorResidenciafiscal), Funciones.sqlEscape(ComprobanteInfo.ReceptorNumregidtrib), Funciones.sqlEscape(ComprobanteInfo.ReceptorUsoCFDI)));
            objQuery.AppendLine(StringResources.GetString(87705750));
            objQuery.AppendLine(StringResources.GetString(87733561));
            objQuery.AppendLine(StringResources.GetString(87749761));
            // The detail table name and a resource value are passed into this fragment before any
            // line is written.
            objQuery.AppendLine(string.Format(StringResources.GetString(87705848), ComprobanteDetailTableName, StringResources.GetString(87749630)));
            // A null or empty Detalle writes no detail rows. Note that the payroll branches above
            // already required at least one item.
            if (ComprobanteInfo.Detalle != null && ComprobanteInfo.Detalle.Count > 0)
            {
                foreach (CLS_gComprobanteDetalleInfo comprobanteDetalleInfo in ComprobanteInfo.Detalle)
                {
                    // Each detail line becomes its own insert, followed right away by the inserts
                    // for its own taxes. The column names are grouped in twos and threes by the
                    // formats at 87705974, 87706622 and 87705959.
                    objQuery.AppendLine(string.Format(StringResources.GetString(87711373), StringResources.GetString(87615373)));
                    objQuery.AppendLine(string.Format(StringResources.GetString(87705804), ComprobanteDetailTableName));
                    objQuery.Append(string.Format(StringResources.GetString(87705974), objFieldNames.Cantidad, objFieldNames.Descripcion));
                    objQuery.Append(string.Format(StringResources.GetString(87706622), objFieldNames.Importe, objFieldNames.NoIdentificacion, objFieldNames.Unidad));
                    objQuery.Append(string.Format(StringResources.GetString(87658138), objFieldNames.ValorUnitario));
                    objQuery.Append(string.Format(StringResources.GetString(87706622), objFieldNames.Clave, objFieldNames.ClaveProdServ, objFieldNames.ClaveUnidad));
                    objQuery.Append(string.Format(StringResources.GetString(87706622), objFieldNames.DescuentoC, objFieldNames.Tras_Base, objFieldNames.Tras_Impuesto));
                    objQuery.Append(string.Format(StringResources.GetString(87706622), objFieldNames.Tras_TipoFactor, objFieldNames.Tras_TasaoCuota, objFieldNames.Tras_Importe));
                    objQuery.Append(string.Format(StringResources.GetString(87705974), objFieldNames.Tras_Iva, objFieldNames.Tras_IEPS));
                    objQuery.Append(string.Format(StringResources.GetString(87706622), objFieldNames.Ret_Base, objFieldNames.Ret_Impuesto, objFieldNames.Ret_TipoFactor));
                    objQuery.Append(string.Format(StringResources.GetString(87705959), objFieldNames.Ret_TasaoCuota, objFieldNames.Ret_Importe));
                    objQuery.AppendLine(string.Format(StringResources.GetString(87705940), GLOBAL.gUsuario.Iniciales));
                    // The value groups must follow the same pattern as the column groups at 662 to
                    // 670, two or three at a time, in the same order.
                    objQuery.Append(string.Format(StringResources.GetString(87706004), comprobanteDetalleInfo.Cantidad, Funciones.sqlEscape(comprobanteDetalleInfo.Descripcion)));
                    // An empty NoIdentificacion passes the word null in place of an escaped value.
                    // Whether it reaches SQL as NULL or as text depends on the quoting inside the
                    // format resource.
                    objQuery.Append(string.Format(StringResources.GetString(87705991), comprobanteDetalleInfo.Importe, (!string.IsNullOrEmpty(comprobanteDetalleInfo.NoIdentificacion) ? Funciones.sqlEscape(comprobanteDetalleInfo.NoIdentificacion) : "null"), Funciones.sqlEscape(Convert.ToString(comprobanteDetalleInfo.Unidad))));
                    objQuery.Append(string.Format(StringResources.GetString(87658138), comprobanteDetalleInfo.valorUnitario));
                    objQuery.Append(string.Format(StringResources.GetString(87705610), Funciones.sqlEscape(Convert.ToString(comprobanteDetalleInfo.Clave)), Funciones.sqlEscape(Convert.ToString(comprobanteDetalleInfo.ClaveProdServ)), Funciones.sqlEscape(Convert.ToString(comprobanteDetalleInfo.ClaveUnidad))));
                    objQuery.Append(string.Format(StringResources.GetString(87705665), comprobanteDetalleInfo.DescuentoC, comprobanteDetalleInfo.Tras_Base, comprobanteDetalleInfo.Tras_Impuesto));
                    objQuery.Append(string.Format(StringResources.GetString(87706108), comprobanteDetalleInfo.Tras_TipoFactor, comprobanteDetalleInfo.Tras_TasaoCuota, comprobanteDetalleInfo.Tras_Importe));
                    objQuery.Append(string.Format(StringResources.GetString(87705974), comprobanteDetalleInfo.Tras_Iva, comprobanteDetalleInfo.Tras_IEPS));
                    objQuery.Append(string.Format(StringResources.GetString(87705991), comprobanteDetalleInfo.Ret_Base, comprobanteDetalleInfo.Ret_Impuesto, comprobanteDetalleInfo.Ret_TipoFactor));
                    objQuery.Append(string.Format(StringResources.GetString(87706091), comprobanteDetalleInfo.Ret_TasaoCuota, comprobanteDetalleInfo.Ret_Importe));
                    objQuery.AppendLine(StringResources.GetString(87711527));
                    // The per-line tax table name and a resource value go into this fragment, once
                    // per detail line.
                    objQuery.AppendLine(string.Format(StringResources.GetString(87711499), ImpuestosProductoTableName, StringResources.GetString(87750192)));
                    if (comprobanteDetalleInfo.Impuesto != null && comprobanteDetalleInfo.Impuesto.Count > 0)
                    {
                        foreach (CLS_ImpuestoProducto_Info impuestoProductoInfo in comprobanteDetalleInfo.Impuesto)
                        {
                            // Only taxes whose IdDetalle equals the current line's Id are written.
                            // A tax in this list with a different IdDetalle is skipped without
                            // notice.
                            if (impuestoProductoInfo.IdDetalle == comprobanteDetalleInfo.Id)
                            {
                                objQuery.AppendLine(string.Format(StringResources.GetString(87711582), StringResources.GetString(87678777)));
                                objQuery.Append(string.Format(StringResources.GetString(87706545), ImpuestosProductoTableName));
                                objQuery.Append(string.Format(StringResources.GetString(87711702), new object[] { objFieldNames.Base, objFieldNames.Importe, objFieldNames.Impuesto, objFieldNames.TasaOCuota }));
                                objQuery.Append(string.Format(StringResources.GetString(87711688), objFieldNames.Tipo, objFieldNames.TipoFactor, StringResources.GetString(87750192)));
                                objQuery.Append(string.Format(StringResources.GetString(87710759), GLOBAL.gUsuario.Iniciales));
                                // Six values fill the six column names given at 691 and 692, in
                                // the same order: Base, Importe, Impuesto, TasaOCuota, Tipo and
                                // TipoFactor.
                                objQuery.Append(string.Format(StringResources.GetString(87710840), new object[] { impuestoProductoInfo.Base, impuestoProductoInfo.Importe, impuestoProductoInfo.Impuesto, impuestoProductoInfo.TasaOCuota, impuestoProductoInfo.Tipo, impuestoProductoInfo.TipoFactor }));
                                objQuery.AppendLine(StringResources.GetString(87733561));
                            }
                        }
                    }
                }
            }
            // The condition 1 = 2 is never true, so each of these statements returns the table's
            // columns with no rows. An invalid table name still makes the batch fail.
            objQuery.AppendLine("Select * from " + ImpuestosTrasladadosTableName + " where 1 = 2");
            objQuery.AppendLine("Select * from " + ImpuestosRetenidosTableName + " where 1 = 2");
            // One insert per transferred tax. An empty list writes none. The tax name is quoted
            // and escaped, while tasa and importe are written unquoted with their default
            // ToString.
            foreach (LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.CLS_ImpuestosTrasladosInfo trasladadosInfo in ImpuestosTrasladados)
            {
                objQuery.AppendLine(string.Format(StringResources.GetString(87707154), StringResources.GetString(87619196)));
                objQuery.AppendLine(StringResources.GetString(87707301) + ImpuestosTrasladadosTableName + StringResources.GetString(87707286));
                objQuery.Append(StringResources.GetString(87707294));
                objQuery.Append(StringResources.GetString(87707381));
                objQuery.Append(StringResources.GetString(87707365));
                objQuery.Append(StringResources.GetString(87707369));
                objQuery.Append(StringResources.GetString(87707358));
                objQuery.AppendLine(StringResources.GetString(87707396));
                objQuery.Append(StringResources.GetString(87707511) + Funciones.sqlEscape(Convert.ToString(trasladadosInfo.impuesto)) + "', " + trasladadosInfo.tasa + ", " + trasladadosInfo.importe + ", ");
                date = DateTime.Now;
                objQuery.Append(StringResources.GetString(87707488) + date.ToString("yyyy-MM-dd") + StringResources.GetString(87657673) + GLOBAL.gUsuario.Iniciales + StringResources.GetString(87707484));
                // The closing parenthesis is written directly, right after the fragment that
                // carries the date and initials.
                objQuery.Append(')');
                objQuery.AppendLine(StringResources.GetString(87733561));
            }
            // One insert per withheld tax. Unlike the transferred taxes, no tasa value is written,
            // only impuesto and importe. AppendLine puts each fragment on its own line, which SQL
            // treats as ordinary whitespace.
            foreach (LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.CLS_ImpuestosRetencionesInfo retencionesInfo in ImpuestosRetenidos)
            {
                objQuery.AppendLine(string.Format(StringResources.GetString(87707154), StringResources.GetString(87617814)));
                objQuery.AppendLine(StringResources.GetString(87707301) + ImpuestosRetenidosTableName + StringResources.GetString(87707286));
                objQuery.AppendLine(StringResources.GetString(87707294));
                objQuery.AppendLine(StringResources.GetString(87707381));
                objQuery.AppendLine(StringResources.GetString(87707369));
                objQuery.AppendLine(StringResources.GetString(87707358));
                objQuery.AppendLine(StringResources.GetString(87707396));
                // This line ends with ", ", so the value list continues on the next line with the
                // date and initials.
                objQuery.AppendLine(StringResources.GetString(87707511) + Funciones.sqlEscape(Convert.ToString(retencionesInfo.impuesto)) + "', " + retencionesInfo.importe + ", ");
                date = DateTime.Now;
                objQuery.AppendLine(StringResources.GetString(87707488) + date.ToString("yyyy-MM-dd") + StringResources.GetString(87657673) + GLOBAL.gUsuario.Iniciales + StringResources.GetString(87707484));
                objQuery.AppendLine(StringResources.GetString(87733553));
                objQuery.AppendLine(StringResources.GetString(87733561));
            }
            // This try covers only the building of the text, since nothing runs on the server
            // here. Rewrapping keeps only the message, prefixed with a Spanish description, so
            // callers lose the original exception type and stack.
            try
            {
                // An empty Pagos list skips the whole payment section, the preamble from 738 to
                // 770 included.
                if (Pagos.Count > 0)
                {
                    objQuery.AppendLine(StringResources.GetString(87707458));
                    objQuery.AppendLine(StringResources.GetString(87707567));
                    objQuery.AppendLine(StringResources.GetString(87707639));
                    objQuery.AppendLine(StringResources.GetString(87707603));
                    objQuery.AppendLine(StringResources.GetString(87706682));
                    objQuery.AppendLine(StringResources.GetString(87706639));
                    objQuery.AppendLine(StringResources.GetString(87706707));
                    objQuery.AppendLine(StringResources.GetString(87706790));
                    objQuery.AppendLine(StringResources.GetString(87706762));
                    objQuery.AppendLine(StringResources.GetString(87706846));
                    objQuery.AppendLine(StringResources.GetString(87706915));
                    // The preamble formats in the payment table names. The payment tax table
                    // appears twice, at 754 and 765, and the documents, withholdings and transfers
                    // tables once each.
                    objQuery.AppendLine(string.Format(StringResources.GetString(87706993), PagosHeaderTableName));
                    objQuery.AppendLine(StringResources.GetString(87707046));
                    objQuery.AppendLine(StringResources.GetString(87707032));
                    objQuery.AppendLine(StringResources.GetString(87707115));
                    objQuery.AppendLine(StringResources.GetString(87704118));
                    objQuery.AppendLine(string.Format(StringResources.GetString(87704079), ImpuestosPagosHeaderTableName));
                    objQuery.AppendLine(StringResources.GetString(87704243));
                    objQuery.AppendLine(StringResources.GetString(87704220));
                    objQuery.AppendLine(StringResources.GetString(87704281));
                    objQuery.AppendLine(string.Format(StringResources.GetString(87704365), RetencionesPagosHeaderTableName));
                    objQuery.AppendLine(string.Format(StringResources.GetString(87704365), TrasladosPagosHeaderTableName));
                    objQuery.AppendLine(StringResources.GetString(87704422));
                    objQuery.AppendLine(StringResources.GetString(87704495));
                    objQuery.AppendLine(StringResources.GetString(87704476));
                    objQuery.AppendLine(StringResources.GetString(87704568));
                    objQuery.AppendLine(string.Format(StringResources.GetString(87704515), DoctosPagosHeaderTableName));
                    objQuery.AppendLine(string.Format(StringResources.GetString(87704515), ImpuestosPagosHeaderTableName));
                    objQuery.AppendLine(StringResources.GetString(87703580));
                    objQuery.AppendLine(StringResources.GetString(87589905));
                    objQuery.AppendLine(StringResources.GetString(87703658));
                    objQuery.AppendLine(StringResources.GetString(87703631));
                    objQuery.AppendLine("Select * from " + PagosHeaderTableName + StringResources.GetString(87703727));
                    // The script nests by payment: first the payment insert, then all of its
                    // related documents, then each tax group followed by that group's withholdings
                    // and then its transfers. That order lets each child statement follow its
                    // parent.
                    foreach (CLS_PagoSATInfo pagoSatInfo in Pagos)
                    {
                        objQuery.AppendLine(string.Format(StringResources.GetString(87703796), StringResources.GetString(87614466)));
                        objQuery.AppendLine(string.Format(StringResources.GetString(87703814), PagosHeaderTableName));
                        // Column names in this section come from resource text, unlike the header
                        // and detail inserts. Only Folio at 793 and Serie at 796 use
                        // objFieldNames.
                        objQuery.Append(string.Format(StringResources.GetString(87706622), StringResources.GetString(87703884), StringResources.GetString(87703999), StringResources.GetString(87703977)));
                        objQuery.Append(string.Format(StringResources.GetString(87706622), StringResources.GetString(87703936), StringResources.GetString(87573636), StringResources.GetString(87704062)));
                        objQuery.Append(string.Format(StringResources.GetString(87706622), StringResources.GetString(87704020), StringResources.GetString(87704007), StringResources.GetString(87705140)));
                        objQuery.Append(string.Format(StringResources.GetString(87706622), StringResources.GetString(87705132), StringResources.GetString(87578972), StringResources.GetString(87574088)));
                        objQuery.Append(string.Format(StringResources.GetString(87706622), StringResources.GetString(87705114), StringResources.GetString(87705213), StringResources.GetString(87705172)));
                        objQuery.Append(string.Format(StringResources.GetString(87705959), StringResources.GetString(87705153), StringResources.GetString(87705276)));
                        objQuery.AppendLine(string.Format(StringResources.GetString(87705259), GLOBAL.gUsuario.Iniciales));
                        // Missing text fields become empty strings before escaping. Amounts stay
                        // as the text they came with and are not converted to numbers.
                        objQuery.Append(string.Format(StringResources.GetString(87705610), Funciones.sqlEscape(!string.IsNullOrEmpty(pagoSatInfo.CadPago) ? pagoSatInfo.CadPago : string.Empty), Funciones.sqlEscape(!string.IsNullOrEmpty(pagoSatInfo.CertPago) ? pagoSatInfo.CertPago : string.Empty), Funciones.sqlEscape(!string.IsNullOrEmpty(pagoSatInfo.CtaBeneficiario) ? pagoSatInfo.CtaBeneficiario : string.Empty)));
                        objQuery.Append(string.Format(StringResources.GetString(87705610), Funciones.sqlEscape(!string.IsNullOrEmpty(pagoSatInfo.CtaOrdenante) ? pagoSatInfo.CtaOrdenante : string.Empty), Funciones.sqlEscape(!string.IsNullOrEmpty(pagoSatInfo.FechaPago) ? pagoSatInfo.FechaPago : string.Empty), Funciones.sqlEscape(!string.IsNullOrEmpty(pagoSatInfo.FormaDePagoP) ? pagoSatInfo.FormaDePagoP : string.Empty)));
                        // An empty Monto is written as "0", which matches MontoPago falling back
                        // to 0 at 478.
                        objQuery.Append(string.Format(StringResources.GetString(87705610), Funciones.sqlEscape(!string.IsNullOrEmpty(pagoSatInfo.MonedaP) ? pagoSatInfo.MonedaP : string.Empty), Funciones.sqlEscape(!string.IsNullOrEmpty(pagoSatInfo.Monto) ? pagoSatInfo.Monto : "0"), Funciones.sqlEscape(!string.IsNullOrEmpty(pagoSatInfo.NomBancoOrdExt) ? pagoSatInfo.NomBancoOrdExt : string.Empty)));
                        // The middle slot receives a fixed resource value, not a field of the
                        // payment.
                        objQuery.Append(string.Format(StringResources.GetString(87705318), Funciones.sqlEscape(!string.IsNullOrEmpty(pagoSatInfo.NumOperacion) ? pagoSatInfo.NumOperacion : string.Empty), StringResources.GetString(87705305), Funciones.sqlEscape(!string.IsNullOrEmpty(pagoSatInfo.RFC) ? pagoSatInfo.RFC : string.Empty)));
                        objQuery.Append(string.Format(StringResources.GetString(87705610), Funciones.sqlEscape(!string.IsNullOrEmpty(pagoSatInfo.RfcEmisorCtaBen) ? pagoSatInfo.RfcEmisorCtaBen : string.Empty), Funciones.sqlEscape(!string.IsNullOrEmpty(pagoSatInfo.RfcEmisorCtaOrd) ? pagoSatInfo.RfcEmisorCtaOrd : string.Empty), Funciones.sqlEscape(!string.IsNullOrEmpty(pagoSatInfo.SelloPago) ? pagoSatInfo.SelloPago : string.Empty)));
                        // An empty TipoCambioP is written as "1".
                        objQuery.Append(string.Format(StringResources.GetString(87705288), Funciones.sqlEscape(!string.IsNullOrEmpty(pagoSatInfo.TipoCadPago) ? pagoSatInfo.TipoCadPago : string.Empty), Funciones.sqlEscape(!string.IsNullOrEmpty(pagoSatInfo.TipoCambioP) ? pagoSatInfo.TipoCambioP : "1")));
                        objQuery.AppendLine(StringResources.GetString(87705380));
                        // Each related document becomes its own insert, right after its payment.
                        // An empty Documentos list writes none.
                        foreach (CLS_DoctoRelacionadoSATInfo relacionadoSatInfo in pagoSatInfo.Documentos)
                        {
                            objQuery.AppendLine(string.Format(StringResources.GetString(87705431), StringResources.GetString(87614563)));
                            objQuery.AppendLine(string.Format(StringResources.GetString(87703814), DoctosPagosHeaderTableName));
                            objQuery.Append(string.Format(StringResources.GetString(87706622), objFieldNames.Folio, StringResources.GetString(87705571), StringResources.GetString(87705566)));
                            objQuery.Append(string.Format(StringResources.GetString(87706622), StringResources.GetString(87705547), StringResources.GetString(87704614), StringResources.GetString(87704600)));
                            objQuery.Append(string.Format(StringResources.GetString(87706622), StringResources.GetString(87562977), StringResources.GetString(87704688), StringResources.GetString(87578972)));
                            objQuery.Append(string.Format(StringResources.GetString(87705959), objFieldNames.Serie, StringResources.GetString(87562963)));
                            objQuery.AppendLine(string.Format(StringResources.GetString(87704680), GLOBAL.gUsuario.Iniciales));
                            // Empty amounts become "0" here and at 799. Text fields such as Folio
                            // and IdDocumento become empty strings.
                            objQuery.Append(string.Format(StringResources.GetString(87705610), Funciones.sqlEscape(!string.IsNullOrEmpty(relacionadoSatInfo.Folio) ? relacionadoSatInfo.Folio : string.Empty), Funciones.sqlEscape(!string.IsNullOrEmpty(relacionadoSatInfo.IdDocumento) ? relacionadoSatInfo.IdDocumento : string.Empty), Funciones.sqlEscape(!string.IsNullOrEmpty(relacionadoSatInfo.ImpPagado) ? relacionadoSatInfo.ImpPagado : "0")));
                            objQuery.Append(string.Format(StringResources.GetString(87705610), Funciones.sqlEscape(!string.IsNullOrEmpty(relacionadoSatInfo.ImpSaldoAnt) ? relacionadoSatInfo.ImpSaldoAnt : "0"), Funciones.sqlEscape(!string.IsNullOrEmpty(relacionadoSatInfo.ImpSaldoInsoluto) ? relacionadoSatInfo.ImpSaldoInsoluto : "0"), Funciones.sqlEscape(!string.IsNullOrEmpty(relacionadoSatInfo.MetodoDePagoDR) ? relacionadoSatInfo.MetodoDePagoDR : string.Empty)));
                            // The third slot is a fixed resource value, and the same resource is
                            // passed first at 810.
                            objQuery.Append(string.Format(StringResources.GetString(87704736), Funciones.sqlEscape(!string.IsNullOrEmpty(relacionadoSatInfo.MonedaDR) ? relacionadoSatInfo.MonedaDR : string.Empty), Funciones.sqlEscape(!string.IsNullOrEmpty(relacionadoSatInfo.NumParcialidad) ? relacionadoSatInfo.NumParcialidad : string.Empty), StringResources.GetString(87704731)));
                            // An empty TipoCambioDR is written as "1", the same fallback the
                            // payment's TipoCambioP uses at 787.
                            objQuery.Append(string.Format(StringResources.GetString(87705288), Funciones.sqlEscape(!string.IsNullOrEmpty(relacionadoSatInfo.Serie) ? relacionadoSatInfo.Serie : string.Empty), Funciones.sqlEscape(!string.IsNullOrEmpty(relacionadoSatInfo.TipoCambioDR) ? relacionadoSatInfo.TipoCambioDR : "1")));
                            objQuery.AppendLine(StringResources.GetString(87704713));
                        }
                        // Each tax group of a payment gets one insert, followed by inserts for its
                        // own withholdings and transfers.
                        foreach (CLS_ImpuestosSATInfo impuestosSatInfo in pagoSatInfo.Impuestos)
                        {
                            objQuery.AppendLine(string.Format(StringResources.GetString(87704891), StringResources.GetString(87614644)));
                            objQuery.AppendLine(string.Format(StringResources.GetString(87705017), ImpuestosPagosHeaderTableName));
                            objQuery.Append(string.Format(StringResources.GetString(87706603), StringResources.GetString(87578972), StringResources.GetString(87705062), StringResources.GetString(87705025)));
                            objQuery.AppendLine(string.Format(StringResources.GetString(87710242), GLOBAL.gUsuario.Iniciales));
                            // Empty withheld or transferred totals are written as "0".
                            objQuery.Append(string.Format(StringResources.GetString(87710316), StringResources.GetString(87704731), Funciones.sqlEscape(!string.IsNullOrEmpty(impuestosSatInfo.TotalImpuestosRetenidos) ? impuestosSatInfo.TotalImpuestosRetenidos : "0"), Funciones.sqlEscape(!string.IsNullOrEmpty(impuestosSatInfo.TotalImpuestosTrasladados) ? impuestosSatInfo.TotalImpuestosTrasladados : "0")));
                            objQuery.AppendLine(StringResources.GetString(87710276));
                            foreach (CLS_RetencionSATInfo retencionSatInfo in impuestosSatInfo.Retenciones)
                            {
                                objQuery.AppendLine(string.Format(StringResources.GetString(87710451), StringResources.GetString(87614608)));
                                objQuery.AppendLine(string.Format(StringResources.GetString(87705017), RetencionesPagosHeaderTableName));
                                objQuery.Append(string.Format(StringResources.GetString(87706603), StringResources.GetString(87578972), StringResources.GetString(87710579), StringResources.GetString(87710562)));
                                objQuery.AppendLine(string.Format(StringResources.GetString(87710556), GLOBAL.gUsuario.Iniciales));
                                // Each withholding writes an import and a tax name. An empty
                                // Importe becomes "0", and an empty Impuesto becomes an empty
                                // string.
                                objQuery.Append(string.Format(StringResources.GetString(87710316), StringResources.GetString(87710616), Funciones.sqlEscape(!string.IsNullOrEmpty(retencionSatInfo.Importe) ? retencionSatInfo.Importe : "0"), Funciones.sqlEscape(!string.IsNullOrEmpty(retencionSatInfo.Impuesto) ? retencionSatInfo.Impuesto : string.Empty)));
                                objQuery.AppendLine(StringResources.GetString(87710710));
                            }
                            foreach (CLS_TrasladoSATInfo clsTrasladoSatInfo in impuestosSatInfo.Traslados)
                            {
                                objQuery.AppendLine(string.Format(StringResources.GetString(87709740), StringResources.GetString(87614716)));
                                objQuery.AppendLine(string.Format(StringResources.GetString(87705017), TrasladosPagosHeaderTableName));
                                objQuery.Append(string.Format(StringResources.GetString(87706622), StringResources.GetString(87578972), StringResources.GetString(87710579), StringResources.GetString(87710562)));
                                objQuery.Append(string.Format(StringResources.GetString(87705959), StringResources.GetString(87709858), StringResources.GetString(87709854)));
                                objQuery.AppendLine(string.Format(StringResources.GetString(87709834), GLOBAL.gUsuario.Iniciales));
                                objQuery.Append(string.Format(StringResources.GetString(87710004), StringResources.GetString(87710616), Funciones.sqlEscape(!string.IsNullOrEmpty(clsTrasladoSatInfo.Importe) ? clsTrasladoSatInfo.Importe : "0"), Funciones.sqlEscape(!string.IsNullOrEmpty(clsTrasladoSatInfo.Impuesto) ? clsTrasladoSatInfo.Impuesto : string.Empty)));
                                // An empty TasaOCuota or TipoFactor is written as "0".
                                objQuery.Append(string.Format(StringResources.GetString(87705288), Funciones.sqlEscape(!string.IsNullOrEmpty(clsTrasladoSatInfo.TasaOCuota) ? clsTrasladoSatInfo.TasaOCuota : "0"), Funciones.sqlEscape(!string.IsNullOrEmpty(clsTrasladoSatInfo.TipoFactor) ? clsTrasladoSatInfo.TipoFactor : "0")));
                                objQuery.AppendLine(StringResources.GetString(87709999));
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Ocurrió una excepción al recorrer los pagos SAT : " + ex.Message);
            }
            try
            {
                // The 1.1 payroll text is added whenever Nomina11 reports version 1.1, without
                // checking Nomina12. If both are passed, both texts go into the batch, even though
                // the header totals above take the 1.2 data first.
                if (Nomina11 != null && Nomina11.Version == "1.1")
                {
                    string nomina11Query = this.BuildNomina11String(MaestraInfo, ComprobanteHeaderTableName, Nomina11, gReciboSATTablename, ComprobanteNomina);
                    objQuery.AppendLine(string.Format("{0}", nomina11Query));
                }
                if (Nomina12 != null && Nomina12.Count >= 1 && Nomina12[0].Version == "1.2")
                {
                    foreach (CFDLib.Entities.Complementos.Nomina12.NominaEntity nominaEntity in Nomina12)
                    {
                        // These totals are written onto the shared ComprobanteNomina before each
                        // entity's text is built. Example: percepciones 10000, deducciones 1500
                        // and otros pagos 500 give total 9000 and subTotal 10500. After the loop
                        // the object holds the last entity's totals, and the caller sees this
                        // change.
                        ComprobanteNomina.total = nominaEntity.TotalPercepciones - nominaEntity.TotalDeducciones + nominaEntity.TotalOtrosPagos;
                        ComprobanteNomina.subTotal = nominaEntity.TotalPercepciones + nominaEntity.TotalOtrosPagos;
                        // Each entity is built against the same ComprobanteNomina, so
                        // BuildNomina12String sees the totals just set for that entity.
                        nomina12Query = this.BuildNomina12String(MaestraInfo, ComprobanteHeaderTableName, nominaEntity, gReciboSATTablename, ComprobanteNomina);
                        objQuery.AppendLine(nomina12Query);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Ocurrió una exception en el Complemento de tipo Nomina. Detalle: " + ex.Message);
            }
            try
            {
                if (ComplementoComercioExteriorList != null && ComplementoComercioExteriorList.Count > 0)
                {
                    // The three table names go to the helper unchecked, and the text it returns is
                    // appended after the payroll text.
                    string comercioExteriorQuery = this.BuildComplementoComercioExterior(ComplementoComercioExteriorList, htnComercioExt, htnComercioExtMercancia, htnMercanciaDescEspecificas);
                    objQuery.AppendLine(string.Format("{0}", comercioExteriorQuery));
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Ocurrió una exception en el Complemento Comercio exterior. Detalle: " + ex.Message);
            }
            // IsMISATIX is read from this instance, so the addenda section depends on how the
            // object was set up, not on the arguments.
            if (this.IsMISATIX)
            {
                try
                {
                    // Both the addenda object and a non-blank table name are needed. If either is
                    // missing, the section is skipped without an error.
                    if (AddendanumOrden != null && !string.IsNullOrWhiteSpace(TablaNameAddendanumOrden))
                    {
                        string addendaQuery = this.BuildAddendanumOrden(AddendanumOrden, TablaNameAddendanumOrden);
                        objQuery.AppendLine(addendaQuery);
                    }
                }
                catch (Exception ex)
                {
                    throw new Exception("Ocurrió una exception en la clase BuildAddendanumOrden. Detalle: " + ex.Message);
                }
            }
            try
            {
                // The voucher object and both table names must be present. If any is missing, this
                // complement is left out without an error.
                if (ValesDeDespensa != null && !string.IsNullOrWhiteSpace(htnValesDeDespensa) && !string.IsNullOrWhiteSpace(dtnValesDeDespensa))
                {
                    string complementoValesDeDespensa = this.BuildComplementoValesDeDespensa(ValesDeDespensa, htnValesDeDespensa, dtnValesDeDespensa);
                    // Concatenating an empty string leaves the text unchanged and turns a null
                    // result into an empty string.
                    objQuery.AppendLine("" + complementoValesDeDespensa);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Ocurrió una exception en los ValesDeDespensa e/: " + ex.Message);
            }
            // The closing fragments end the batch. The row that the code below reads comes from
            // what this batch returns.
            objQuery.AppendLine(StringResources.GetString(87710940));
            objQuery.AppendLine(StringResources.GetString(87710042));
            objQuery.AppendLine(StringResources.GetString(87723557));
            objQuery.AppendLine(StringResources.GetString(87723563));
            objQuery.AppendLine(StringResources.GetString(87711089));
            objQuery.AppendLine(StringResources.GetString(87710132));
            objQuery.AppendLine(StringResources.GetString(87711137));
            // Every statement built above goes to the server in this one call. An exception thrown
            // while building the text therefore leaves the database unchanged.
            DataTable dataTable = SqlHelper.ExecuteDatatable(objQuery.ToString(), this.ConnectionString, 999);
            // The Id of the first result row goes back through the ref parameter. An empty result
            // makes Rows[0] throw, and a null Id gives empty text that Convert.ToInt32 cannot
            // read.
            IdMaestra = Convert.ToInt32(dataTable.Rows[0]["Id"].ToString());
            // Returns the uuid column of the same row as the Id, as stored by the batch.
            return dataTable.Rows[0]["uuid"].ToString();
        }
    }
}
