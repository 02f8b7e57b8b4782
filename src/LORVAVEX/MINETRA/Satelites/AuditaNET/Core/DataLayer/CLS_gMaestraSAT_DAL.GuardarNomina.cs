/*
 * Saves payroll receipts to the database by building one SQL batch per payroll complement and
 * running it. Save5 walks the Nomina12 list only when VersionNomina matches a resource value. For
 * each entry it derives totals and payroll keys onto the shared MaestraInfo and ComprobanteInfo
 * objects, writes master, header, detail and tax statements into a fresh StringBuilder, appends
 * the text from BuildNomina12String, and runs the batch through SqlHelper.ExecuteDatatable. A
 * non-empty value in the first result row ends the loop and is returned; otherwise the next entry
 * is processed. SqlValue is the shared helper that turns nullable values into escaped text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SqlClient;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects;
using LORVAVEX.PROCNASA;
using LORVAVEX.PROCNASA.DataAccess;
using CFDLib.Entities;
using LORVAVEX.MINETRA.Data;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects.cfdv3_2;
using CFDLib.Entities.Complementos.Nomina12;
using System.Runtime.Serialization.Formatters.Binary;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects.Enums;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer
{
    public partial class CLS_gMaestraSAT_DAL : LORVAVEX.MINETRA.Satelites.Guardata.Core.DataLayer.CLS_gMaestraDAL
    {
        /// <summary>
        /// Returns the first non-empty value reported by a batch, or an empty string. The inputs
        /// are changed in place: MaestraInfo, ComprobanteInfo and ComprobanteNomina leave the call
        /// holding the values of the last processed entry. That includes a suffixed uuid when more
        /// than one entry was saved. The table-name arguments are inserted into the statement text
        /// as given, so they must be valid table names.
        /// </summary>
        public string Save5(CLS_gMaestraInfo MaestraInfo, CLS_gComprobanteInfo ComprobanteInfo, List<CLS_ImpuestosTrasladosInfo> ImpuestosTrasladados, List<CLS_ImpuestosRetencionesInfo> ImpuestosRetenidos, string ImpuestosTrasladadosTableName, string ImpuestosRetenidosTableName, string ComprobanteHeaderTableName, string ComprobanteDetailTableName, List<CFDLib.Entities.Complementos.Nomina12.NominaEntity> Nomina12 = null, string gReciboSATTablename = "", Comprobante ComprobanteNomina = null, string VersionNomina = null)
        {
            // Replaced at the start of every loop pass, so each payroll entry produces its own
            // batch and no text from a previous entry carries over.
            var query = new StringBuilder();
            // Zero-based position of the current payroll entry. It drives the uuid suffix and only
            // advances after a batch finishes without returning a value.
            var i = 0;
            // Keeps the caller's uuid so every suffix is built from the unsuffixed base, not from
            // the previous pass's already-suffixed value.
            var originalUUID = string.Empty;

            // When VersionNomina does not match, nothing is written and the method falls through
            // to the empty return. When it does match, Nomina12 must be non-null, because the
            // foreach over it would throw otherwise.
            if (VersionNomina == StringResources.a(87573357))
            {

                originalUUID = MaestraInfo.uuid;

                // Each entry is saved as a separate receipt: the first keeps the original uuid and
                // later ones get a derived uuid.
                foreach (var nomina in Nomina12)
                {
                    // The fixed opening lines of the batch come from resource strings, as do the
                    // closing lines appended just before execution.
                    query = new StringBuilder(StringResources.a(87710192));
                    query.AppendLine();
                    query.AppendLine(StringResources.a(87710149));
                    query.AppendLine(StringResources.a(87711229));
                    query.AppendLine(StringResources.a(87712480));
                    query.AppendLine(StringResources.a(87722291));
                    query.AppendLine(StringResources.a(87722274));

                    // Example: with originalUUID U and i = 1, the resource format is applied to U
                    // and 1; with i = 2, to U and 2. Entry 0 skips this and keeps U unchanged.
                    // ComprobanteInfo.UUID is kept equal so the header and detail rows carry the
                    // same key as the master row.
                    if (i > 0)
                    {
                        MaestraInfo.uuid = string.Format(StringResources.a(87678237), originalUUID, i);
                        ComprobanteInfo.UUID = MaestraInfo.uuid;
                    }

                    // Nullable text fields become empty strings because later lines call Replace
                    // and sqlEscape on them. The change stays on MaestraInfo for later passes and
                    // for the caller.
                    MaestraInfo.RazonSocialEmisor = MaestraInfo.RazonSocialEmisor ?? string.Empty;
                    MaestraInfo.RazonSocialReceptor = MaestraInfo.RazonSocialReceptor ?? string.Empty;
                    MaestraInfo.Serie = MaestraInfo.Serie ?? string.Empty;
                    MaestraInfo.Folio = MaestraInfo.Folio ?? string.Empty;
                    MaestraInfo.Informacion = MaestraInfo.Informacion ?? string.Empty;
                    // Null and empty both become empty, the same result as the ?? lines around it.
                    MaestraInfo.AcuseCancelado = !string.IsNullOrEmpty(MaestraInfo.AcuseCancelado) ? MaestraInfo.AcuseCancelado : string.Empty;
                    MaestraInfo.ClaveNomina = MaestraInfo.ClaveNomina ?? string.Empty;
                    MaestraInfo.TipoNomina = MaestraInfo.TipoNomina ?? string.Empty;
                    MaestraInfo.PeriodicidadPago = MaestraInfo.PeriodicidadPago ?? string.Empty;
                    // Amounts come from the payroll complement, not from the incoming MaestraInfo.
                    // Example: TotalPercepciones 10000, TotalOtrosPagos 500 and TotalDeducciones
                    // 1500 give Subtotal 10500, Descuento 1500 and Total 9000.
                    MaestraInfo.Subtotal = Convert.ToDouble(nomina.TotalPercepciones + nomina.TotalOtrosPagos);
                    MaestraInfo.Descuento = Convert.ToDouble(nomina.TotalDeducciones);
                    MaestraInfo.Total = Convert.ToDouble(nomina.TotalPercepciones + nomina.TotalOtrosPagos - nomina.TotalDeducciones);
                    // Only entries with a Receptor and a matching Version overwrite the payment
                    // date and payroll keys. Otherwise the values already on MaestraInfo, possibly
                    // set by a previous pass, are written.
                    if (nomina.Receptor != null && nomina.Version == StringResources.a(87573357))
                    {
                        // FechaPago is taken from the complement and later formatted into
                        // fechaPago; a default date on the complement leads to the resource
                        // literal chosen below.
                        MaestraInfo.FechaPago = nomina.FechaPago;
                        // PeriodicidadPago and TipoNomina are overwritten here, so the ?? defaults
                        // above only matter when this branch does not run.
                        MaestraInfo.PeriodicidadPago = nomina.Receptor.PeriodicidadPago;
                        // Reads the first detail line, so ComprobanteInfo.Detalle must hold at
                        // least one item whenever this branch runs.
                        MaestraInfo.TipoNomina = ComprobanteInfo.Detalle[0].Descripcion;
                        // The key combines the receptor RFC, the employee number, both period
                        // dates in the same resource pattern, the current uuid with one substring
                        // removed, and the payroll type with one substring removed. Because uuid
                        // is suffixed on each pass after the first, each entry gets a distinct key
                        // even when the other parts repeat.
                        MaestraInfo.ClaveNomina = string.Format(StringResources.a(87720560), MaestraInfo.RFCReceptor, nomina.Receptor.NumEmpleado, nomina.FechaInicialPago.ToString(StringResources.a(87573455)), nomina.FechaFinalPago.ToString(StringResources.a(87573455)), MaestraInfo.uuid.Replace(StringResources.a(87678211), string.Empty), MaestraInfo.TipoNomina.Replace(StringResources.a(87647650), string.Empty));
                    }

                    // A DateTime whose year is 1 is the default, unset value. In that case a fixed
                    // resource literal replaces the date; otherwise the formatted date is wrapped
                    // by a resource format.
                    var fechaPago = MaestraInfo.FechaPago.ToString(StringResources.a(87612144));
                    fechaPago = MaestraInfo.FechaPago.Year == 1 ? StringResources.a(87710095) : string.Format(StringResources.a(87710107), fechaPago);

                    // Supplies the column names used both in the name-and-value list and in the
                    // column list below, so both lists name the same columns.
                    var fieldNames = new CLS_gMaestraSATFieldNames();

                    // Opens the master-record section, formatting Origen, TipoComprobante and uuid
                    // into it.
                    query.AppendLine(string.Format(StringResources.a(87718722), SqlValue(MaestraInfo.Origen), SqlValue(MaestraInfo.TipoComprobante), SqlValue(MaestraInfo.uuid)));
                    query.AppendLine(StringResources.a(87734131));
                    query.AppendLine(StringResources.a(87750594));
                    query.AppendLine(StringResources.a(87734101));
                    // Each following line appends a column name, a separator and its value. Text
                    // values pass through sqlEscape or SqlValue, and some first have a resource
                    // substring replaced. Numeric values are appended as their ToString output
                    // between different separators.
                    query.Append(fieldNames.FechaTimbrado + StringResources.a(87734090) + MaestraInfo.FechaTimbrado.ToString(StringResources.a(87612144)) + StringResources.a(87734207));
                    query.Append(fieldNames.Folio + StringResources.a(87734090) + SqlValue(MaestraInfo.Folio) + StringResources.a(87734207));
                    query.Append(fieldNames.Origen + StringResources.a(87734090) + Funciones.sqlEscape(MaestraInfo.Origen) + StringResources.a(87734207));
                    query.Append(fieldNames.IdPDF + StringResources.a(87734182) + MaestraInfo.IdPDF + StringResources.a(87657827));
                    query.Append(fieldNames.RazonSocialEmisor + StringResources.a(87734090) + Funciones.sqlEscape(MaestraInfo.RazonSocialEmisor.Replace(StringResources.a(87584789), StringResources.a(87611568))) + StringResources.a(87734207));
                    query.Append(fieldNames.RazonSocialReceptor + StringResources.a(87734090) + Funciones.sqlEscape(MaestraInfo.RazonSocialReceptor.Replace(StringResources.a(87584789), StringResources.a(87611568))) + StringResources.a(87734207));
                    query.Append(fieldNames.RFCEmisor + StringResources.a(87734090) + Funciones.sqlEscape(MaestraInfo.RFCEmisor) + StringResources.a(87734207));
                    query.Append(fieldNames.RFCReceptor + StringResources.a(87734090) + Funciones.sqlEscape(MaestraInfo.RFCReceptor) + StringResources.a(87734207));
                    query.Append(fieldNames.Serie + StringResources.a(87734090) + SqlValue(MaestraInfo.Serie) + StringResources.a(87734207));
                    // Subtotal and Total here are the payroll-derived sums computed at the top of
                    // the pass, not the values the caller put on MaestraInfo.
                    query.Append(fieldNames.Subtotal + StringResources.a(87734182) + MaestraInfo.Subtotal + StringResources.a(87657827));
                    query.Append(fieldNames.Total + StringResources.a(87734182) + MaestraInfo.Total + StringResources.a(87657827));
                    query.Append(fieldNames.TipoComprobante + StringResources.a(87734090) + Funciones.sqlEscape(MaestraInfo.TipoComprobante) + StringResources.a(87734207));
                    query.Append(fieldNames.AgrupacionId + StringResources.a(87734182) + MaestraInfo.AgrupacionId + StringResources.a(87657827));
                    query.Append(fieldNames.Año + StringResources.a(87734182) + MaestraInfo.Año + StringResources.a(87657827));
                    query.Append(fieldNames.Mes + StringResources.a(87734090) + SqlValue(MaestraInfo.Mes) + StringResources.a(87734207));
                    // Boolean flags are written as one of two resource literals, chosen by the
                    // flag.
                    query.Append(string.Format(StringResources.a(87734184), fieldNames.Cancelado, MaestraInfo.Cancelado ? StringResources.a(87606712) : StringResources.a(87606539)));
                    query.Append(fieldNames.Moneda + StringResources.a(87734090) + Funciones.sqlEscape(MaestraInfo.Moneda) + StringResources.a(87734207));
                    query.Append(fieldNames.TipoDeCambio + StringResources.a(87734182) + MaestraInfo.TipoDeCambio + StringResources.a(87657827));
                    query.Append(fieldNames.Informacion + StringResources.a(87734090) + Funciones.sqlEscape(MaestraInfo.Informacion) + StringResources.a(87734207));
                    query.Append(string.Format(StringResources.a(87734184), fieldNames.IsValid, MaestraInfo.IsValid ? StringResources.a(87606712) : StringResources.a(87606539)));
                    query.Append(fieldNames.ClaveNomina + StringResources.a(87734090) + Funciones.sqlEscape(Convert.ToString(MaestraInfo.ClaveNomina)) + StringResources.a(87734207));
                    query.Append(fieldNames.TipoNomina + StringResources.a(87734090) + Funciones.sqlEscape(Convert.ToString(MaestraInfo.TipoNomina)) + StringResources.a(87734207));
                    query.Append(fieldNames.PeriodicidadPago + StringResources.a(87734090) + Funciones.sqlEscape(Convert.ToString(MaestraInfo.PeriodicidadPago)) + StringResources.a(87734207));
                    // fechaPago is already finished text, either the literal for an unset date or
                    // the wrapped date, so it is appended without further escaping.
                    query.Append(fieldNames.FechaPago + StringResources.a(87734182) + fechaPago + StringResources.a(87657827));
                    // FechaFacturacion and FechaTimbrado use the same resource pattern as
                    // FechaPago but without the year-1 check applied to FechaPago.
                    query.Append(fieldNames.FechaFacturacion + StringResources.a(87734090) + MaestraInfo.FechaFacturacion.ToString(StringResources.a(87612144)) + StringResources.a(87734207));
                    query.Append(string.Format(StringResources.a(87734184), fieldNames.CanceladoContabilizado, MaestraInfo.CanceladoContabilizado ? StringResources.a(87606712) : StringResources.a(87606539)));
                    query.Append(fieldNames.AcuseCancelado + StringResources.a(87734090) + Funciones.sqlEscape(MaestraInfo.AcuseCancelado.Replace(StringResources.a(87584789), StringResources.a(87611568))) + StringResources.a(87734207));
                    query.Append(fieldNames.Iva + StringResources.a(87734182) + MaestraInfo.Iva + StringResources.a(87657827));
                    query.Append(fieldNames.uuid + StringResources.a(87734090) + SqlValue(MaestraInfo.uuid) + StringResources.a(87734207));
                    query.Append(fieldNames.Descuento + StringResources.a(87734182) + MaestraInfo.Descuento + StringResources.a(87657827));
                    query.Append(fieldNames.ISHPorcentaje + StringResources.a(87734182) + MaestraInfo.ISHPorcentaje + StringResources.a(87657827));
                    query.Append(fieldNames.ISHImporte + StringResources.a(87734182) + MaestraInfo.ISHImporte + StringResources.a(87657827));
                    query.Append(fieldNames.VersionCFDI + StringResources.a(87734090) + SqlValue(MaestraInfo.VersionCFDI) + StringResources.a(87734207));
                    query.Append(fieldNames.FormaDePago + StringResources.a(87734090) + SqlValue(MaestraInfo.FormaDePago) + StringResources.a(87734207));
                    query.Append(fieldNames.MetodoDePago + StringResources.a(87734090) + SqlValue(MaestraInfo.MetodoDePago) + StringResources.a(87734207));
                    query.Append(fieldNames.LugarExpedicion + StringResources.a(87734090) + SqlValue(MaestraInfo.LugarExpedicion) + StringResources.a(87734207));
                    // The full XML gets the same replacement and escaping as the business names.
                    query.Append(fieldNames.XML + StringResources.a(87734090) + Funciones.sqlEscape(MaestraInfo.XML.Replace(StringResources.a(87584789), StringResources.a(87611568))) + StringResources.a(87734207));
                    // Stamps the write with the current local time and the logged-in user's
                    // initials from the global session object.
                    query.Append(StringResources.a(87734171) + DateTime.Now.ToString(StringResources.a(87612144)) + StringResources.a(87734260) + LORVAVEX.PROCNASA.GLOBAL.gUsuario.Iniciales + StringResources.a(87584789));
                    // Ties the preceding name-and-value pairs to the row whose uuid equals the
                    // current, possibly suffixed, uuid.
                    query.AppendLine(StringResources.a(87734243) + fieldNames.uuid + StringResources.a(87734230) + SqlValue(MaestraInfo.uuid) + StringResources.a(87584789));
                    query.AppendLine(StringResources.a(87749761));
                    query.AppendLine(StringResources.a(87734233));
                    query.AppendLine(StringResources.a(87750594));
                    // BookName comes from the base data-access class and is formatted into the
                    // line that starts the following column list.
                    query.AppendLine(string.Format(StringResources.a(87734210), BookName));
                    query.AppendLine(StringResources.a(87733330));
                    // Column list for the same master data. The value lines below must follow
                    // exactly this order, so adding a field means changing the name-and-value
                    // list, this column list and the value list.
                    query.Append(fieldNames.FechaTimbrado + StringResources.a(87657827) + fieldNames.Folio + StringResources.a(87657827) + fieldNames.Origen + StringResources.a(87657827) + fieldNames.IdPDF + StringResources.a(87657827) + fieldNames.RazonSocialEmisor + StringResources.a(87657827));
                    query.Append(fieldNames.RazonSocialReceptor + StringResources.a(87657827) + fieldNames.RFCEmisor + StringResources.a(87657827) + fieldNames.RFCReceptor + StringResources.a(87657827) + fieldNames.Serie + StringResources.a(87657827) + fieldNames.Subtotal + StringResources.a(87657827));
                    query.Append(fieldNames.Total + StringResources.a(87657827) + fieldNames.uuid + StringResources.a(87657827) + fieldNames.XML + StringResources.a(87657827) + fieldNames.TipoComprobante + StringResources.a(87657827) + fieldNames.AgrupacionId + StringResources.a(87657827));
                    query.Append(fieldNames.Año + StringResources.a(87657827) + fieldNames.Mes + StringResources.a(87657827) + fieldNames.Cancelado + StringResources.a(87657827) + fieldNames.Moneda + StringResources.a(87657827) + fieldNames.TipoDeCambio + StringResources.a(87657827));
                    query.Append(fieldNames.Informacion + StringResources.a(87657827) + fieldNames.IsValid + StringResources.a(87657827) + fieldNames.ClaveNomina + StringResources.a(87657827) + fieldNames.TipoNomina + StringResources.a(87657827) + fieldNames.PeriodicidadPago + StringResources.a(87657827));
                    query.Append(fieldNames.FechaPago + StringResources.a(87657827) + fieldNames.FechaFacturacion + StringResources.a(87657827) + fieldNames.CanceladoContabilizado + StringResources.a(87657827) + fieldNames.AcuseCancelado + StringResources.a(87657827) + fieldNames.Descuento + StringResources.a(87657827) + fieldNames.ISHPorcentaje + StringResources.a(87657827) + fieldNames.ISHImporte + StringResources.a(87657827) + fieldNames.Iva + StringResources.a(87657827) + fieldNames.VersionCFDI + StringResources.a(87657827) + fieldNames.FormaDePago + StringResources.a(87657827) + fieldNames.MetodoDePago + StringResources.a(87657827) + fieldNames.LugarExpedicion + StringResources.a(87657827));
                    query.Append(StringResources.a(87733437));
                    query.AppendLine(StringResources.a(87733488));
                    // Values in the same order as the column list above, with the same escaping
                    // and replacements as the name-and-value list, so both paths store identical
                    // text.
                    query.Append(StringResources.a(87584789) + MaestraInfo.FechaTimbrado.ToString(StringResources.a(87612144)) + StringResources.a(87657673) + SqlValue(MaestraInfo.Folio) + StringResources.a(87657673) + Funciones.sqlEscape(MaestraInfo.Origen) + StringResources.a(87734207) + MaestraInfo.IdPDF + StringResources.a(87733473) + Funciones.sqlEscape(MaestraInfo.RazonSocialEmisor.Replace(StringResources.a(87584789), StringResources.a(87611568))) + StringResources.a(87734207));
                    query.Append(StringResources.a(87584789) + Funciones.sqlEscape(MaestraInfo.RazonSocialReceptor.Replace(StringResources.a(87584789), StringResources.a(87611568))) + StringResources.a(87657673) + Funciones.sqlEscape(MaestraInfo.RFCEmisor) + StringResources.a(87657673) + Funciones.sqlEscape(MaestraInfo.RFCReceptor) + StringResources.a(87657673) + SqlValue(MaestraInfo.Serie) + StringResources.a(87734207) + MaestraInfo.Subtotal + StringResources.a(87657827));
                    query.Append(MaestraInfo.Total + StringResources.a(87733473) + SqlValue(MaestraInfo.uuid) + StringResources.a(87657673) + Funciones.sqlEscape(MaestraInfo.XML.Replace(StringResources.a(87584789), StringResources.a(87611568))) + StringResources.a(87657673) + Funciones.sqlEscape(MaestraInfo.TipoComprobante) + StringResources.a(87734207) + MaestraInfo.AgrupacionId + StringResources.a(87657827));
                    query.Append(MaestraInfo.Año + StringResources.a(87733473) + SqlValue(MaestraInfo.Mes) + StringResources.a(87734207) + (MaestraInfo.Cancelado ? StringResources.a(87606712) : StringResources.a(87606539)) + StringResources.a(87733473) + Funciones.sqlEscape(MaestraInfo.Moneda) + StringResources.a(87734207) + MaestraInfo.TipoDeCambio + StringResources.a(87657827));
                    query.Append(StringResources.a(87584789) + Funciones.sqlEscape(MaestraInfo.Informacion) + StringResources.a(87734207) + (MaestraInfo.IsValid ? StringResources.a(87606712) : StringResources.a(87606539)) + StringResources.a(87733473) + Funciones.sqlEscape(Convert.ToString(MaestraInfo.ClaveNomina)) + StringResources.a(87657673) + Funciones.sqlEscape(Convert.ToString(MaestraInfo.TipoNomina)) + StringResources.a(87657673) + Funciones.sqlEscape(Convert.ToString(MaestraInfo.PeriodicidadPago)) + StringResources.a(87734207));
                    query.Append(fechaPago + StringResources.a(87733473) + MaestraInfo.FechaFacturacion.ToString(StringResources.a(87612144)) + StringResources.a(87734207) + (MaestraInfo.CanceladoContabilizado ? StringResources.a(87606712) : StringResources.a(87606539)) + StringResources.a(87733473) + Funciones.sqlEscape(MaestraInfo.AcuseCancelado.Replace(StringResources.a(87584789), StringResources.a(87611568))) + StringResources.a(87734207) + MaestraInfo.Descuento + StringResources.a(87657827) + MaestraInfo.ISHPorcentaje + StringResources.a(87657827) + MaestraInfo.ISHImporte + StringResources.a(87657827) + MaestraInfo.Iva + StringResources.a(87733473) + SqlValue(MaestraInfo.VersionCFDI) + StringResources.a(87657673) + SqlValue(MaestraInfo.FormaDePago) + StringResources.a(87657673) + SqlValue(MaestraInfo.MetodoDePago) + StringResources.a(87657673) + SqlValue(MaestraInfo.LugarExpedicion) + StringResources.a(87734207));
                    // Same time-and-initials stamp as in the name-and-value list, but from a
                    // second DateTime.Now call, so the two times can differ slightly.
                    query.Append(StringResources.a(87733480) + DateTime.Now.ToString(StringResources.a(87612144)) + StringResources.a(87657673) + LORVAVEX.PROCNASA.GLOBAL.gUsuario.Iniciales + StringResources.a(87733464));
                    query.AppendLine(StringResources.a(87733553));
                    query.AppendLine(StringResources.a(87733561));
                    query.AppendLine(StringResources.a(87749761));
                    // Header section for ComprobanteHeaderTableName, keyed by
                    // ComprobanteInfo.UUID, which was synced with the master uuid earlier in this
                    // pass.
                    query.AppendLine(string.Format(StringResources.a(87733651), ComprobanteHeaderTableName, SqlValue(ComprobanteInfo.UUID)));
                    query.AppendLine(StringResources.a(87706134));
                    query.AppendLine(StringResources.a(87750594));
                    // The user's initials are formatted into this line along with the header table
                    // name.
                    query.AppendLine(string.Format(StringResources.a(87706228), ComprobanteHeaderTableName, LORVAVEX.PROCNASA.GLOBAL.gUsuario.Iniciales));
                    // Each line pairs a header column name from a resource string with its value
                    // through one shared format. Iva, Subtotal and Total use a separate format,
                    // while Descuento goes through the shared one without escaping.
                    query.Append(string.Format(StringResources.a(87706292), StringResources.a(87604808), Funciones.sqlEscape(ComprobanteInfo.CantidadConLetra)));
                    query.Append(string.Format(StringResources.a(87706292), StringResources.a(87604898), Funciones.sqlEscape(ComprobanteInfo.CondicionesDePago)));
                    query.Append(string.Format(StringResources.a(87706292), StringResources.a(87609855), ComprobanteInfo.Descuento));
                    query.Append(string.Format(StringResources.a(87706292), StringResources.a(87604871), Funciones.sqlEscape(ComprobanteInfo.EmisorCalle)));
                    query.Append(string.Format(StringResources.a(87706292), StringResources.a(87604978), SqlValue(ComprobanteInfo.EmisorCodigoPostal)));
                    query.Append(string.Format(StringResources.a(87706292), StringResources.a(87604950), Funciones.sqlEscape(ComprobanteInfo.EmisorColonia)));
                    query.Append(string.Format(StringResources.a(87706292), StringResources.a(87604943), Funciones.sqlEscape(ComprobanteInfo.EmisorEstado)));
                    query.Append(string.Format(StringResources.a(87706292), StringResources.a(87605029), Funciones.sqlEscape(ComprobanteInfo.EmisorMunicipio)));
                    query.Append(string.Format(StringResources.a(87706292), StringResources.a(87605020), Funciones.sqlEscape(ComprobanteInfo.EmisorNoExterior)));
                    query.Append(string.Format(StringResources.a(87706292), StringResources.a(87605110), Funciones.sqlEscape(ComprobanteInfo.EmisorPais)));
                    query.Append(string.Format(StringResources.a(87706292), StringResources.a(87605090), Funciones.sqlEscape(ComprobanteInfo.EmisorRazonSocial)));
                    query.Append(string.Format(StringResources.a(87706292), StringResources.a(87605063), Funciones.sqlEscape(ComprobanteInfo.EmisorRFC)));
                    // The stamping date uses a different resource pattern from the one used for
                    // the master record.
                    query.Append(string.Format(StringResources.a(87706292), StringResources.a(87609791), ComprobanteInfo.FechaTimbrado.ToString(StringResources.a(87706272))));
                    query.Append(string.Format(StringResources.a(87706292), StringResources.a(87609684), SqlValue(ComprobanteInfo.Folio)));
                    query.Append(string.Format(StringResources.a(87706292), StringResources.a(87609800), Funciones.sqlEscape(ComprobanteInfo.FormaDePago)));
                    // This column receives a resource constant rather than a value from
                    // ComprobanteInfo.
                    query.Append(string.Format(StringResources.a(87706266), StringResources.a(87616702)));
                    query.Append(string.Format(StringResources.a(87706365), StringResources.a(87614212), ComprobanteInfo.Iva));
                    query.Append(string.Format(StringResources.a(87706292), StringResources.a(87605168), Funciones.sqlEscape(ComprobanteInfo.NoCertificadoSAT)));
                    query.Append(string.Format(StringResources.a(87706292), StringResources.a(87605162), Funciones.sqlEscape(ComprobanteInfo.ReceptorCalle)));
                    query.Append(string.Format(StringResources.a(87706292), StringResources.a(87605123), SqlValue(ComprobanteInfo.ReceptorCodigoPostal)));
                    query.Append(string.Format(StringResources.a(87706292), StringResources.a(87605217), Funciones.sqlEscape(ComprobanteInfo.ReceptorColonia)));
                    query.Append(string.Format(StringResources.a(87706292), StringResources.a(87605208), Funciones.sqlEscape(ComprobanteInfo.ReceptorEstado)));
                    query.Append(string.Format(StringResources.a(87706292), StringResources.a(87604272), Funciones.sqlEscape(ComprobanteInfo.ReceptorMunicipio)));
                    query.Append(string.Format(StringResources.a(87706292), StringResources.a(87604245), Funciones.sqlEscape(ComprobanteInfo.ReceptorNoExterior)));
                    query.Append(string.Format(StringResources.a(87706292), StringResources.a(87604233), Funciones.sqlEscape(ComprobanteInfo.ReceptorPais)));
                    query.Append(string.Format(StringResources.a(87706292), StringResources.a(87604327), Funciones.sqlEscape(ComprobanteInfo.ReceptorRazonSocial)));
                    query.Append(string.Format(StringResources.a(87706292), StringResources.a(87604314), Funciones.sqlEscape(ComprobanteInfo.ReceptorRFC)));
                    query.Append(string.Format(StringResources.a(87706292), StringResources.a(87604401), Funciones.sqlEscape(ComprobanteInfo.SelloCFD)));
                    query.Append(string.Format(StringResources.a(87706292), StringResources.a(87604387), Funciones.sqlEscape(ComprobanteInfo.SelloSAT)));
                    query.Append(string.Format(StringResources.a(87706292), StringResources.a(87609703), SqlValue(ComprobanteInfo.Serie)));
                    query.Append(string.Format(StringResources.a(87706365), StringResources.a(87614250), ComprobanteInfo.Subtotal));
                    query.Append(string.Format(StringResources.a(87706365), StringResources.a(87609832), ComprobanteInfo.Total));
                    query.Append(string.Format(StringResources.a(87706292), StringResources.a(87604381), SqlValue(ComprobanteInfo.Confirmacion)));
                    query.Append(string.Format(StringResources.a(87706292), StringResources.a(87604363), SqlValue(ComprobanteInfo.CfdiRelacionadoTipoRelacion)));
                    query.Append(string.Format(StringResources.a(87706292), StringResources.a(87604449), SqlValue(ComprobanteInfo.CfdiRelacionadoUUID)));
                    query.Append(string.Format(StringResources.a(87706292), StringResources.a(87604420), SqlValue(ComprobanteInfo.ReceptorResidenciafiscal)));
                    query.Append(string.Format(StringResources.a(87706292), StringResources.a(87604518), SqlValue(ComprobanteInfo.ReceptorNumregidtrib)));
                    // The last pair uses its own format, and the next line ends the list with
                    // another resource literal.
                    query.Append(string.Format(StringResources.a(87706351), StringResources.a(87604484), SqlValue(ComprobanteInfo.ReceptorUsoCFDI)));
                    query.AppendLine(string.Format(StringResources.a(87706328), StringResources.a(87749630)));
                    query.AppendLine(StringResources.a(87749761));
                    query.AppendLine(StringResources.a(87734233));
                    query.AppendLine(StringResources.a(87750594));
                    // Second header path: a column list built three names at a time, followed by
                    // values three at a time in the same order.
                    query.AppendLine(string.Format(StringResources.a(87706405), StringResources.a(87615373)));
                    query.AppendLine(string.Format(StringResources.a(87706545), ComprobanteHeaderTableName));
                    query.Append(string.Format(StringResources.a(87706622), StringResources.a(87604808), StringResources.a(87604898), StringResources.a(87609855)));
                    query.Append(string.Format(StringResources.a(87706622), StringResources.a(87604871), StringResources.a(87604978), StringResources.a(87604950)));
                    query.Append(string.Format(StringResources.a(87706622), StringResources.a(87604943), StringResources.a(87605029), StringResources.a(87605020)));
                    query.Append(string.Format(StringResources.a(87706622), StringResources.a(87605110), StringResources.a(87605090), StringResources.a(87605063)));
                    query.Append(string.Format(StringResources.a(87706622), StringResources.a(87609791), StringResources.a(87609684), StringResources.a(87609800)));
                    query.Append(string.Format(StringResources.a(87706622), StringResources.a(87616702), StringResources.a(87614212), StringResources.a(87605168)));
                    query.Append(string.Format(StringResources.a(87706622), StringResources.a(87605162), StringResources.a(87605123), StringResources.a(87605217)));
                    query.Append(string.Format(StringResources.a(87706622), StringResources.a(87605208), StringResources.a(87604272), StringResources.a(87604245)));
                    query.Append(string.Format(StringResources.a(87706622), StringResources.a(87604233), StringResources.a(87604327), StringResources.a(87604314)));
                    query.Append(string.Format(StringResources.a(87706622), StringResources.a(87604401), StringResources.a(87604387), StringResources.a(87609703)));
                    query.Append(string.Format(StringResources.a(87706622), StringResources.a(87614250), StringResources.a(87609832), StringResources.a(87609737)));
                    query.Append(string.Format(StringResources.a(87706622), StringResources.a(87604381), StringResources.a(87604363), StringResources.a(87604449)));
                    query.Append(string.Format(StringResources.a(87706603), StringResources.a(87604420), StringResources.a(87604518), StringResources.a(87604484)));
                    // The user's initials are formatted into the line that ends the column list.
                    query.AppendLine(string.Format(StringResources.a(87706564), LORVAVEX.PROCNASA.GLOBAL.gUsuario.Iniciales));
                    query.Append(string.Format(StringResources.a(87705629), Funciones.sqlEscape(ComprobanteInfo.CantidadConLetra), Funciones.sqlEscape(ComprobanteInfo.CondicionesDePago), ComprobanteInfo.Descuento));
                    query.Append(string.Format(StringResources.a(87705610), Funciones.sqlEscape(ComprobanteInfo.EmisorCalle), SqlValue(ComprobanteInfo.EmisorCodigoPostal), Funciones.sqlEscape(ComprobanteInfo.EmisorColonia)));
                    query.Append(string.Format(StringResources.a(87705610), Funciones.sqlEscape(ComprobanteInfo.EmisorEstado), Funciones.sqlEscape(ComprobanteInfo.EmisorMunicipio), Funciones.sqlEscape(ComprobanteInfo.EmisorNoExterior)));
                    query.Append(string.Format(StringResources.a(87705610), Funciones.sqlEscape(ComprobanteInfo.EmisorPais), Funciones.sqlEscape(ComprobanteInfo.EmisorRazonSocial), Funciones.sqlEscape(ComprobanteInfo.EmisorRFC)));
                    query.Append(string.Format(StringResources.a(87705610), ComprobanteInfo.FechaTimbrado.ToString(StringResources.a(87706272)), SqlValue(ComprobanteInfo.Folio), Funciones.sqlEscape(ComprobanteInfo.FormaDePago)));
                    query.Append(string.Format(StringResources.a(87705709), ComprobanteInfo.Iva, Funciones.sqlEscape(ComprobanteInfo.NoCertificadoSAT)));
                    query.Append(string.Format(StringResources.a(87705610), Funciones.sqlEscape(ComprobanteInfo.ReceptorCalle), SqlValue(ComprobanteInfo.ReceptorCodigoPostal), Funciones.sqlEscape(ComprobanteInfo.ReceptorColonia)));
                    query.Append(string.Format(StringResources.a(87705610), Funciones.sqlEscape(ComprobanteInfo.ReceptorEstado), Funciones.sqlEscape(ComprobanteInfo.ReceptorMunicipio), Funciones.sqlEscape(ComprobanteInfo.ReceptorNoExterior)));
                    query.Append(string.Format(StringResources.a(87705610), Funciones.sqlEscape(ComprobanteInfo.ReceptorPais), Funciones.sqlEscape(ComprobanteInfo.ReceptorRazonSocial), Funciones.sqlEscape(ComprobanteInfo.ReceptorRFC)));
                    query.Append(string.Format(StringResources.a(87705610), Funciones.sqlEscape(ComprobanteInfo.SelloCFD), Funciones.sqlEscape(ComprobanteInfo.SelloSAT), SqlValue(ComprobanteInfo.Serie)));
                    // The third slot pairs with the third column name on the matching column-list
                    // line, so the UUID lands in that column.
                    query.Append(string.Format(StringResources.a(87705665), ComprobanteInfo.Subtotal, ComprobanteInfo.Total, SqlValue(ComprobanteInfo.UUID)));
                    query.Append(string.Format(StringResources.a(87705610), Funciones.sqlEscape(ComprobanteInfo.Confirmacion), Funciones.sqlEscape(ComprobanteInfo.CfdiRelacionadoTipoRelacion), Funciones.sqlEscape(ComprobanteInfo.CfdiRelacionadoUUID)));
                    query.Append(string.Format(StringResources.a(87705788), Funciones.sqlEscape(ComprobanteInfo.ReceptorResidenciafiscal), Funciones.sqlEscape(ComprobanteInfo.ReceptorNumregidtrib), Funciones.sqlEscape(ComprobanteInfo.ReceptorUsoCFDI)));
                    query.AppendLine(StringResources.a(87705750));
                    query.AppendLine(StringResources.a(87733561));
                    query.AppendLine(StringResources.a(87749761));
                    // Detail section for ComprobanteDetailTableName; a resource value is also
                    // formatted into its opening line.
                    query.AppendLine(string.Format(StringResources.a(87705848), ComprobanteDetailTableName, StringResources.a(87749630)));
                    // When Detalle is null or empty, no detail rows are written.
                    if (ComprobanteInfo.Detalle != null && ComprobanteInfo.Detalle.Count > 0)
                    {
                        // One column list and one value list are emitted per item, inside the
                        // loop, so each item becomes its own row statement.
                        foreach (var item in ComprobanteInfo.Detalle)
                        {
                            query.AppendLine(string.Format(StringResources.a(87705804), ComprobanteDetailTableName));
                            query.Append(string.Format(StringResources.a(87705974), StringResources.a(87604607), StringResources.a(87607053)));
                            query.Append(string.Format(StringResources.a(87706622), StringResources.a(87619120), StringResources.a(87604588), StringResources.a(87604549)));
                            query.Append(string.Format(StringResources.a(87658138), StringResources.a(87604552)));
                            query.Append(string.Format(StringResources.a(87706622), StringResources.a(87604644), StringResources.a(87604624), StringResources.a(87604620)));
                            query.Append(string.Format(StringResources.a(87706622), StringResources.a(87604734), StringResources.a(87604694), StringResources.a(87604675)));
                            query.Append(string.Format(StringResources.a(87706622), StringResources.a(87601720), StringResources.a(87601683), StringResources.a(87601674)));
                            query.Append(string.Format(StringResources.a(87706622), StringResources.a(87601743), StringResources.a(87601851), StringResources.a(87601811)));
                            query.Append(string.Format(StringResources.a(87705959), StringResources.a(87601909), StringResources.a(87601903)));
                            query.AppendLine(string.Format(StringResources.a(87705940), LORVAVEX.PROCNASA.GLOBAL.gUsuario.Iniciales));
                            // Cantidad, Importe and valorUnitario are numeric and appended as
                            // their ToString text; Descripcion is escaped.
                            query.Append(string.Format(StringResources.a(87706004), item.Cantidad, Funciones.sqlEscape(item.Descripcion)));
                            // A null or empty NoIdentificacion is replaced by a resource literal
                            // instead of an escaped empty string.
                            query.Append(string.Format(StringResources.a(87705991), item.Importe, !string.IsNullOrEmpty(item.NoIdentificacion) ? Funciones.sqlEscape(item.NoIdentificacion) : StringResources.a(87619301), SqlValue(item.Unidad)));
                            query.Append(string.Format(StringResources.a(87658138), item.valorUnitario));
                            query.Append(string.Format(StringResources.a(87705610), SqlValue(item.Clave), SqlValue(item.ClaveProdServ), SqlValue(item.ClaveUnidad)));
                            // Transfer and withholding tax fields of each line are written whether
                            // or not the line carries those taxes. Numbers go in as their ToString
                            // text, and text goes through SqlValue, which turns null into an empty
                            // string.
                            query.Append(string.Format(StringResources.a(87705665), item.DescuentoC, item.Tras_Base, SqlValue(item.Tras_Impuesto)));
                            query.Append(string.Format(StringResources.a(87706108), SqlValue(item.Tras_TipoFactor), item.Tras_TasaoCuota, item.Tras_Importe));
                            query.Append(string.Format(StringResources.a(87705991), item.Ret_Base, SqlValue(item.Ret_Impuesto), SqlValue(item.Ret_TipoFactor)));
                            query.Append(string.Format(StringResources.a(87706091), item.Ret_TasaoCuota, item.Ret_Importe));
                        }
                    }

                    // One statement per tax table is emitted before the loops, wrapping each table
                    // name in the same resource text, so it is present even when the matching list
                    // is empty.
                    query.AppendLine(StringResources.a(87706075) + ImpuestosTrasladadosTableName + StringResources.a(87707188));
                    query.AppendLine(StringResources.a(87706075) + ImpuestosRetenidosTableName + StringResources.a(87707188));
                    // ImpuestosTrasladados and ImpuestosRetenidos must be non-null; an empty list
                    // adds no rows. The lists are the same for every payroll entry, so each pass
                    // writes the same tax rows.
                    foreach (var impuestoT in ImpuestosTrasladados)
                    {
                        query.AppendLine(string.Format(StringResources.a(87707154), StringResources.a(87619196)));
                        // Each tax row repeats its column list with the table name, so every row
                        // is a separate statement.
                        query.AppendLine(StringResources.a(87707301) + ImpuestosTrasladadosTableName + StringResources.a(87707286));
                        query.Append(StringResources.a(87707294));
                        query.Append(StringResources.a(87707381));
                        query.Append(StringResources.a(87707365));
                        query.Append(StringResources.a(87707369));
                        query.Append(StringResources.a(87707358));
                        query.AppendLine(StringResources.a(87707396));
                        // Each transferred tax writes impuesto, tasa and importe, followed by a
                        // time-and-initials stamp.
                        query.Append(StringResources.a(87707511) + SqlValue(impuestoT.impuesto) + StringResources.a(87734207) + impuestoT.tasa + StringResources.a(87657827) + impuestoT.importe + StringResources.a(87657827));
                        // Each row takes a fresh DateTime.Now, so rows in one batch may carry
                        // slightly different times.
                        query.Append(StringResources.a(87707488) + DateTime.Now.ToString(StringResources.a(87612144)) + StringResources.a(87657673) + LORVAVEX.PROCNASA.GLOBAL.gUsuario.Iniciales + StringResources.a(87707484));
                        query.Append(')');
                        query.AppendLine(StringResources.a(87733561));
                    }

                    // Withheld taxes reuse the transferred-tax resource lines, but the values line
                    // holds only impuesto and importe, and each piece ends with a line break.
                    foreach (var impuestoR in ImpuestosRetenidos)
                    {
                        query.AppendLine(string.Format(StringResources.a(87707154), StringResources.a(87617814)));
                        query.AppendLine(StringResources.a(87707301) + ImpuestosRetenidosTableName + StringResources.a(87707286));
                        query.AppendLine(StringResources.a(87707294));
                        query.AppendLine(StringResources.a(87707381));
                        query.AppendLine(StringResources.a(87707369));
                        query.AppendLine(StringResources.a(87707358));
                        query.AppendLine(StringResources.a(87707396));
                        // Only impuesto and importe are written as values here.
                        query.AppendLine(StringResources.a(87707511) + SqlValue(impuestoR.impuesto) + StringResources.a(87734207) + impuestoR.importe + StringResources.a(87657827));
                        query.AppendLine(StringResources.a(87707488) + DateTime.Now.ToString(StringResources.a(87612144)) + StringResources.a(87657673) + LORVAVEX.PROCNASA.GLOBAL.gUsuario.Iniciales + StringResources.a(87707484));
                        query.AppendLine(StringResources.a(87733553));
                        query.AppendLine(StringResources.a(87733561));
                    }

                    // Failures while building the payroll text are rethrown as a plain Exception
                    // whose message is a resource prefix plus the original message; only that
                    // message is carried over.
                    try
                    {
                        // Same condition as the earlier receptor check, so the payroll keys set
                        // there and the payroll text describe the same entry.
                        if (nomina.Receptor != null && nomina.Version == StringResources.a(87573357))
                        {
                            // ComprobanteNomina must be non-null here, or the failure surfaces as
                            // the wrapped exception below. Its totals are overwritten with the
                            // same per-entry sums used for the master row, so they match
                            // MaestraInfo.Total and Subtotal.
                            ComprobanteNomina.total = nomina.TotalPercepciones + nomina.TotalOtrosPagos - nomina.TotalDeducciones;
                            ComprobanteNomina.subTotal = nomina.TotalPercepciones + nomina.TotalOtrosPagos;

                            // Receives the already-updated MaestraInfo, the header table name, the
                            // entry, the receipt table name and the adjusted ComprobanteNomina;
                            // its text is appended after the tax statements.
                            string nominaString = BuildNomina12String(MaestraInfo, ComprobanteHeaderTableName, nomina, gReciboSATTablename, ComprobanteNomina);
                            query.AppendLine(nominaString);
                        }
                    }
                    catch (Exception ex)
                    {
                        throw new Exception(StringResources.a(87710906) + ex.Message);
                    }

                    // Closing lines of the batch, all resource strings; they are the last text
                    // before execution.
                    query.AppendLine(StringResources.a(87711885));
                    query.AppendLine(StringResources.a(87710042));
                    query.AppendLine(StringResources.a(87723557));
                    query.AppendLine(StringResources.a(87723563));
                    query.AppendLine(StringResources.a(87711941));
                    query.AppendLine(StringResources.a(87710132));
                    query.AppendLine(StringResources.a(87711137));

                    // The whole batch for this entry runs as one command against the base class
                    // connection string, with the third argument passed as given.
                    var dt = SqlHelper.ExecuteDatatable(query.ToString(), base.ConnectionString, 999);

                    // Reads a named column from the first result row, so the batch must return at
                    // least one row or Rows[0] throws. A non-empty value stops the loop at once
                    // and is returned; later entries are not saved, and batches for earlier
                    // entries have already run.
                    if (dt.Rows[0][StringResources.a(87711104)].ToString() != string.Empty)
                        return dt.Rows[0][StringResources.a(87711104)].ToString();

                    // Advanced only after an entry's batch returns an empty value, so the next
                    // entry receives the next suffix.
                    i++;
                }                
            }

            // Reached when the version does not match, when Nomina12 is empty, or when every batch
            // returned an empty value.
            return string.Empty;
        }

        /// <summary>
        /// Converts any value to escaped text. Example: null gives an empty string, not SQL NULL;
        /// the number 5 gives the escaped text of "5"; a string goes through Funciones.sqlEscape
        /// unchanged in type.
        /// </summary>
        private static string SqlValue(object value)
        {
            return value != null ? Funciones.sqlEscape(value.ToString()) : string.Empty;
        }
    }
}
