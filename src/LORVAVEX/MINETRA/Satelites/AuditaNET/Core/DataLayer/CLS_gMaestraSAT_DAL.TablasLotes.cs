/*
 * Stages one parsed invoice and everything attached to it as new rows in DataTables the caller
 * owns, without opening any connection itself. Save3 adds one master row and one comprobante
 * header row, then line-item rows, invoice-level transferred and withheld tax rows, and, when
 * payment data is given, payment rows with their related documents, tax groups, withholdings and
 * transfers. Children point to parents through ids: the caller fixes the master and header ids,
 * while the ref counters hand out one id per added row and come back advanced for the next
 * invoice. Text columns pass through Funciones.sqlEscape and usually Truncate with a per-column
 * limit.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects;
using LORVAVEX.PROCNASA;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer
{
    public partial class CLS_gMaestraSAT_DAL : LORVAVEX.MINETRA.Satelites.Guardata.Core.DataLayer.CLS_gMaestraDAL
    {
        /// <summary>
        /// Only adds rows: each table must already carry the named columns, and the ref DataTable
        /// parameters are never reassigned. idmaestra and idcomprob are used as given and not
        /// advanced. Each ref counter holds the next id to use; after return it has grown by the
        /// number of rows added to its own table. Note that idpagoimpret numbers withholding rows
        /// and idpagoimptras numbers transfer rows. ImpuestosTrasladados and ImpuestosRetenidos are
        /// enumerated without a null check, so they must be non-null (empty is fine). Pagos may be
        /// null or empty, which leaves every payment table untouched.
        /// </summary>
        public string Save3(CLS_gMaestraInfo MaestraInfo, CLS_gComprobanteInfo ComprobanteInfo, List<LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.CLS_ImpuestosTrasladosInfo> ImpuestosTrasladados, List<LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.CLS_ImpuestosRetencionesInfo> ImpuestosRetenidos, ref DataTable dtGmaestrasat, ref DataTable dtComprobantesH, ref DataTable dtComprobantesD, ref DataTable dtImpuestosTras, ref DataTable dtImpuestosRet, ref DataTable dtPagos, ref DataTable dtPagosDocs, ref DataTable dtPagosImpuestos, ref DataTable dtPagosTraslados, ref DataTable dtPagosRetenciones, int idmaestra, int idcomprob, ref int idimptras, ref int idimpret, ref int idpago, ref int idpagodoc, ref int idpagoimp, ref int idpagoimpret, ref int idpagoimptras, List<LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Complementos.Pagos.CLS_PagoSATInfo> Pagos = null)
        {
            // Null text properties become empty strings, mainly so the Replace calls on the
            // emisor, receptor and acuse values below cannot throw; the rest are only escaped or
            // truncated. XML gets no such treatment and must be non-null.
            MaestraInfo.RazonSocialEmisor = MaestraInfo.RazonSocialEmisor != null ? MaestraInfo.RazonSocialEmisor : string.Empty;
            MaestraInfo.RazonSocialReceptor = MaestraInfo.RazonSocialReceptor != null ? MaestraInfo.RazonSocialReceptor : string.Empty;
            MaestraInfo.Serie = MaestraInfo.Serie != null ? MaestraInfo.Serie : string.Empty;
            MaestraInfo.Folio = MaestraInfo.Folio != null ? MaestraInfo.Folio : string.Empty;
            MaestraInfo.Informacion = MaestraInfo.Informacion != null ? MaestraInfo.Informacion : string.Empty;
            // IsNullOrEmpty gives the same result as the null checks around it, since an empty
            // value is replaced by an empty value.
            MaestraInfo.AcuseCancelado = !string.IsNullOrEmpty(MaestraInfo.AcuseCancelado) ? MaestraInfo.AcuseCancelado : string.Empty;
            MaestraInfo.ClaveNomina = MaestraInfo.ClaveNomina != null ? MaestraInfo.ClaveNomina : string.Empty;
            MaestraInfo.TipoNomina = MaestraInfo.TipoNomina != null ? MaestraInfo.TipoNomina : string.Empty;
            MaestraInfo.PeriodicidadPago = MaestraInfo.PeriodicidadPago != null ? MaestraInfo.PeriodicidadPago : string.Empty;
            var dr = dtGmaestrasat.NewRow();
            // The "/" in a custom format is the current culture's date separator, so the text
            // depends on the thread culture. Formatting happens even when the result is discarded
            // on the next line.
            string FechaTemp = MaestraInfo.FechaPago.ToString("MM/dd/yyyy");
            // Year 1 is what an unset DateTime holds; such a date is stored as an empty string
            // instead of a year-one date text.
            string GPagoTemp = MaestraInfo.FechaPago.Year == 1 ? "" : FechaTemp;
            // The audit columns take the same fixed pattern on every row this method builds:
            // creation user 0, today's date as text, the global user's initials, then 0, 0 and 1
            // for the remaining three.
            dr["idGmaestra"] = idmaestra;
            dr["idGUsuarioA"] = 0;
            dr["GFechaA"] = DateTime.Now.ToString("MM/dd/yyyy");
            dr["GUsuarioM"] = LORVAVEX.PROCNASA.GLOBAL.gUsuario.Iniciales;
            dr["GFechaM"] = 0;
            dr["GUsuarioB"] = 0;
            dr["GFechaB"] = 1;
            dr["FechaTimbrado"] = MaestraInfo.FechaTimbrado.ToString("MM/dd/yyyy");
            dr["folio"] = Truncate(MaestraInfo.Folio, 100);
            dr["tipo"] = Truncate(Funciones.sqlEscape(MaestraInfo.Origen), 100);
            dr["PDFId"] = MaestraInfo.IdPDF;
            // Apostrophes are replaced by the literal marker "<COMILLA>" before escaping, so the
            // stored text carries the marker, not a quote. The same is done for the receptor, the
            // cancellation acuse and the XML.
            dr["emisor"] = Truncate(Funciones.sqlEscape(MaestraInfo.RazonSocialEmisor.Replace("'", "<COMILLA>")), 500);
            dr["receptor"] = Truncate(Funciones.sqlEscape(MaestraInfo.RazonSocialReceptor.Replace("'", "<COMILLA>")), 500);
            dr["EmisorRFC"] = Truncate(Funciones.sqlEscape(MaestraInfo.RFCEmisor), 300);
            dr["ReceptorRFC"] = Truncate(Funciones.sqlEscape(MaestraInfo.RFCReceptor), 300);
            dr["Serie"] = Truncate(MaestraInfo.Serie, 100);
            dr["SubTotal"] = MaestraInfo.Subtotal;
            dr["Total"] = MaestraInfo.Total;
            // Escaped but not truncated, unlike most neighbouring text columns.
            dr["TipoComprobante"] = Funciones.sqlEscape(MaestraInfo.TipoComprobante);
            dr["AgrupacionId"] = MaestraInfo.AgrupacionId;
            dr["Año"] = MaestraInfo.Año;
            dr["Mes"] = MaestraInfo.Mes;
            // Booleans are written as the strings "1" and "0"; the anom column below follows the
            // same rule from IsValid.
            dr["Cancelado"] = MaestraInfo.Cancelado == true ? "1" : "0";
            dr["Moneda"] = Truncate(Funciones.sqlEscape(MaestraInfo.Moneda), 500);
            dr["TipoDeCambio"] = MaestraInfo.TipoDeCambio;
            dr["Informacion"] = Funciones.sqlEscape(MaestraInfo.Informacion);
            dr["anom"] = MaestraInfo.IsValid ? "1" : "0";
            dr["ClaveNomina"] = Truncate(Funciones.sqlEscape(Convert.ToString(MaestraInfo.ClaveNomina)), 300);
            dr["TipoNomina"] = Truncate(Funciones.sqlEscape(Convert.ToString(MaestraInfo.TipoNomina)), 300);
            dr["PeriodicidadPago"] = Truncate(Funciones.sqlEscape(Convert.ToString(MaestraInfo.PeriodicidadPago)), 300);
            dr["GPagoFecha"] = GPagoTemp;
            dr["FechaFacturacion"] = MaestraInfo.FechaFacturacion.ToString("MM/dd/yyyy");
            dr["CanceladoContabilizado"] = MaestraInfo.CanceladoContabilizado == true ? "1" : "0";
            dr["AcuseCancelado"] = Funciones.sqlEscape(MaestraInfo.AcuseCancelado.Replace("'", "<COMILLA>"));
            dr["Iva"] = MaestraInfo.Iva;
            dr["uuid"] = MaestraInfo.uuid;
            dr["Descuento"] = MaestraInfo.Descuento;
            dr["ISHPorcentaje"] = MaestraInfo.ISHPorcentaje;
            dr["ISHImporte"] = MaestraInfo.ISHImporte;
            dr["VersionCFDI"] = MaestraInfo.VersionCFDI;
            dr["FormaDePago"] = MaestraInfo.FormaDePago;
            dr["MetodoDePago"] = MaestraInfo.MetodoDePago;
            dr["LugarExpedicion"] = MaestraInfo.LugarExpedicion;
            // The full XML is escaped but not truncated, so its length is bounded only by the
            // column.
            dr["xml"] = Funciones.sqlEscape(MaestraInfo.XML.Replace("'", "<COMILLA>"));
            dtGmaestrasat.Rows.Add(dr);
            // One header row per call, keyed by idcomprob and tied to the master row through
            // GmaestraId further down.
            var dh = dtComprobantesH.NewRow();
            dh["idcomprobante"] = idcomprob;
            dh["idGUsuarioA"] = 0;
            dh["GFechaA"] = DateTime.Now.ToString("MM/dd/yyyy");
            dh["GUsuarioM"] = LORVAVEX.PROCNASA.GLOBAL.gUsuario.Iniciales;
            dh["GFechaM"] = 0;
            dh["GUsuarioB"] = 0;
            dh["GFechaB"] = 1;
            dh["CadenaOrigCampoInt"] = Truncate(Funciones.sqlEscape(ComprobanteInfo.CantidadConLetra), 500);
            dh["CondicionesDePago"] = Truncate(Funciones.sqlEscape(ComprobanteInfo.CondicionesDePago), 255);
            dh["Descuento"] = ComprobanteInfo.Descuento;
            dh["EmisorCalle"] = Truncate(Funciones.sqlEscape(ComprobanteInfo.EmisorCalle), 500);
            dh["EmisorCP"] = Truncate(Funciones.sqlEscape(ComprobanteInfo.EmisorCodigoPostal), 300);
            dh["EmisorColonia"] = Truncate(Funciones.sqlEscape(ComprobanteInfo.EmisorColonia), 500);
            dh["EmisorEstado"] = Truncate(Funciones.sqlEscape(ComprobanteInfo.EmisorEstado), 500);
            dh["EmisorMunicipio"] = Truncate(Funciones.sqlEscape(ComprobanteInfo.EmisorMunicipio), 500);
            dh["EmisorNoExterior"] = Truncate(Funciones.sqlEscape(ComprobanteInfo.EmisorNoExterior), 500);
            dh["EmisorPais"] = Truncate(Funciones.sqlEscape(ComprobanteInfo.EmisorPais), 500);
            dh["EmisorRazonSocial"] = Truncate(Funciones.sqlEscape(ComprobanteInfo.EmisorRazonSocial), 500);
            dh["EmisorRFC"] = Truncate(Funciones.sqlEscape(ComprobanteInfo.EmisorRFC), 500);
            // Stored as the raw value, whereas the master row receives a month/day/year string for
            // the same kind of date.
            dh["FechaTimbrado"] = ComprobanteInfo.FechaTimbrado;
            dh["Folio"] = Truncate(Funciones.sqlEscape(ComprobanteInfo.Folio), 255);
            dh["FormaDePago"] = Truncate(Funciones.sqlEscape(ComprobanteInfo.FormaDePago), 500);
            dh["GmaestraId"] = idmaestra;
            dh["Iva"] = ComprobanteInfo.Iva;
            dh["NoCertificadoSAT"] = Truncate(Funciones.sqlEscape(ComprobanteInfo.NoCertificadoSAT), 500);
            dh["ReceptorCalle"] = Truncate(Funciones.sqlEscape(ComprobanteInfo.ReceptorCalle), 500);
            dh["ReceptorCP"] = Truncate(Funciones.sqlEscape(ComprobanteInfo.ReceptorCodigoPostal), 500);
            dh["ReceptorColonia"] = Truncate(Funciones.sqlEscape(ComprobanteInfo.ReceptorColonia), 500);
            dh["ReceptorEstado"] = Truncate(Funciones.sqlEscape(ComprobanteInfo.ReceptorEstado), 500);
            dh["ReceptorMunicipio"] = Truncate(Funciones.sqlEscape(ComprobanteInfo.ReceptorMunicipio), 500);
            dh["ReceptorNoExterior"] = Truncate(Funciones.sqlEscape(ComprobanteInfo.ReceptorNoExterior), 500);
            dh["ReceptorPais"] = Truncate(Funciones.sqlEscape(ComprobanteInfo.ReceptorPais), 500);
            dh["ReceptorRazonSocial"] = Truncate(Funciones.sqlEscape(ComprobanteInfo.ReceptorRazonSocial), 500);
            dh["ReceptorRFC"] = Truncate(Funciones.sqlEscape(ComprobanteInfo.ReceptorRFC), 500);
            dh["SelloCFD"] = Funciones.sqlEscape(ComprobanteInfo.SelloCFD);
            dh["SelloSAT"] = Funciones.sqlEscape(ComprobanteInfo.SelloSAT);
            dh["Serie"] = Truncate(Funciones.sqlEscape(ComprobanteInfo.Serie), 255);
            dh["SubTotal"] = ComprobanteInfo.Subtotal;
            dh["Total"] = ComprobanteInfo.Total;
            dh["UUID"] = Funciones.sqlEscape(ComprobanteInfo.UUID);
            dh["Confirmacion"] = Truncate(Funciones.sqlEscape(ComprobanteInfo.Confirmacion), 255);
            dh["CfdiRelacionado_TipoRelacion"] = Truncate(Funciones.sqlEscape(ComprobanteInfo.CfdiRelacionadoTipoRelacion), 255);
            dh["CfdiRelacionado_UUID"] = Truncate(Funciones.sqlEscape(ComprobanteInfo.CfdiRelacionadoUUID), 255);
            dh["Receptor_ResidenciaFiscal"] = Truncate(Funciones.sqlEscape(ComprobanteInfo.ReceptorResidenciafiscal), 255);
            dh["Receptor_NumRegIdTrib"] = Truncate(Funciones.sqlEscape(ComprobanteInfo.ReceptorNumregidtrib), 255);
            dh["Receptor_UsoCFDI"] = Truncate(Funciones.sqlEscape(ComprobanteInfo.ReceptorUsoCFDI), 255);
            dtComprobantesH.Rows.Add(dh);
            // Line items are optional: a null or empty Detail adds no rows.
            if (ComprobanteInfo.Detalle != null && ComprobanteInfo.Detalle.Count > 0)
            {
                foreach (CLS_gComprobanteDetalleInfo row in ComprobanteInfo.Detalle)
                {
                    var dd = dtComprobantesD.NewRow();
                    // Every line item shares idcomprob, and Partida is the constant 1 for all of
                    // them, so it does not number the lines.
                    dd["idcomprobante"] = idcomprob;
                    dd["idGUsuarioA"] = 0;
                    dd["GFechaA"] = DateTime.Now.ToString("MM/dd/yyyy");
                    dd["GUsuarioM"] = LORVAVEX.PROCNASA.GLOBAL.gUsuario.Iniciales;
                    dd["Partida"] = 1;
                    dd["Cantidad"] = row.Cantidad;
                    dd["Descripcion"] = Truncate(Funciones.sqlEscape(row.Descripcion), 500);
                    dd["Importe"] = row.Importe;
                    dd["NoIdentificacion"] = Truncate(Funciones.sqlEscape(row.NoIdentificacion), 500);
                    dd["Unidad"] = Truncate(Funciones.sqlEscape(row.Unidad), 500);
                    dd["valorUnitario"] = row.valorUnitario;
                    dd["Clave"] = Truncate(Funciones.sqlEscape(row.Clave), 500);
                    dd["ClaveProdServ"] = Truncate(Funciones.sqlEscape(row.ClaveProdServ), 500);
                    dd["ClaveUnidad"] = Truncate(Funciones.sqlEscape(row.ClaveUnidad), 500);
                    dd["DescuentoC"] = row.DescuentoC;
                    dd["Tras_Base"] = row.Tras_Base;
                    dd["Tras_Impuesto"] = Truncate(Funciones.sqlEscape(row.Tras_Impuesto), 500);
                    dd["Tras_TipoFactor"] = Truncate(Funciones.sqlEscape(row.Tras_TipoFactor), 500);
                    dd["Tras_TasaoCuota"] = row.Tras_TasaoCuota;
                    dd["Tras_Importe"] = row.Tras_Importe;
                    dd["Ret_Base"] = row.Ret_Base;
                    dd["Ret_Impuesto"] = Truncate(Funciones.sqlEscape(row.Ret_Impuesto), 500);
                    dd["Ret_TipoFactor"] = Truncate(Funciones.sqlEscape(row.Ret_TipoFactor), 500);
                    dd["Ret_TasaoCuota"] = row.Ret_TasaoCuota;
                    dd["Ret_Importe"] = row.Ret_Importe;
                    dtComprobantesD.Rows.Add(dd);
                }
            }
            // Each tax row takes the current counter and then bumps it. Example: idimptras 10 with
            // three taxes yields rows 10, 11 and 12, and the caller gets 13 back.
            foreach (LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.CLS_ImpuestosTrasladosInfo impt in ImpuestosTrasladados)
            {
                var drti = dtImpuestosTras.NewRow();
                drti["idGimptraslado"] = idimptras;
                drti["idGUsuarioA"] = 0;
                drti["GFechaA"] = DateTime.Now.ToString("MM/dd/yyyy");
                drti["GUsuarioM"] = LORVAVEX.PROCNASA.GLOBAL.gUsuario.Iniciales;
                drti["GFechaM"] = 0;
                drti["GUsuarioB"] = 0;
                drti["GFechaB"] = 1;
                drti["maestra"] = idmaestra;
                // Only impuesto is escaped and truncated; tasa and importe go in as given.
                drti["impuesto"] = Truncate(Funciones.sqlEscape(impt.impuesto), 250);
                drti["tasa"] = impt.tasa;
                drti["importe"] = impt.importe;
                dtImpuestosTras.Rows.Add(drti);
                ++idimptras;
            }
            // Same numbering as the transferred taxes, using idimpret; withheld rows carry no rate
            // column.
            foreach (LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.CLS_ImpuestosRetencionesInfo impr in ImpuestosRetenidos)
            {
                var drir = dtImpuestosRet.NewRow();
                drir["idGimpretenido"] = idimpret;
                drir["idGUsuarioA"] = 0;
                drir["GFechaA"] = DateTime.Now.ToString("MM/dd/yyyy");
                drir["GUsuarioM"] = LORVAVEX.PROCNASA.GLOBAL.gUsuario.Iniciales;
                drir["GFechaM"] = 0;
                drir["GUsuarioB"] = 0;
                drir["GFechaB"] = 1;
                drir["maestra"] = idmaestra;
                drir["impuesto"] = Truncate(Funciones.sqlEscape(impr.impuesto), 250);
                drir["importe"] = impr.importe;
                dtImpuestosRet.Rows.Add(drir);
                ++idimpret;
            }
            // Payment complement rows are built only when at least one payment is supplied.
            if (Pagos != null && Pagos.Count > 0)
            {
                foreach (LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Complementos.Pagos.CLS_PagoSATInfo pago in Pagos)
                {
                    var drp = dtPagos.NewRow();
                    drp["idPago"] = idpago;
                    drp["idGUsuarioA"] = 0;
                    drp["GFechaA"] = DateTime.Now.ToString("MM/dd/yyyy");
                    drp["GUsuarioM"] = LORVAVEX.PROCNASA.GLOBAL.gUsuario.Iniciales;
                    drp["GFechaM"] = 0;
                    drp["GUsuarioB"] = 0;
                    drp["GFechaB"] = 1;
                    // CadPago is escaped but not truncated; the other payment text fields are
                    // capped between 50 and 500 characters.
                    drp["CadPago"] = Funciones.sqlEscape(pago.CadPago);
                    drp["CertPago"] = Truncate(Funciones.sqlEscape(pago.CertPago), 500);
                    drp["CtaBeneficiario"] = Truncate(Funciones.sqlEscape(pago.CtaBeneficiario), 50);
                    drp["CtaOrdenante"] = Truncate(Funciones.sqlEscape(pago.CtaOrdenante), 50);
                    // The payment date goes in as escaped text, not reformatted like the master
                    // row dates.
                    drp["FechaPago"] = Funciones.sqlEscape(pago.FechaPago);
                    drp["FormaDePagoP"] = Truncate(Funciones.sqlEscape(pago.FormaDePagoP), 50);
                    drp["MonedaP"] = Truncate(Funciones.sqlEscape(pago.MonedaP), 50);
                    drp["Monto"] = Truncate(Funciones.sqlEscape(pago.Monto), 50);
                    drp["NomBancoOrdExt"] = Truncate(Funciones.sqlEscape(pago.NomBancoOrdExt), 300);
                    drp["NumOperacion"] = Truncate(Funciones.sqlEscape(pago.NumOperacion), 100);
                    drp["idGmaestra"] = idmaestra;
                    drp["RFC"] = Truncate(Funciones.sqlEscape(pago.RFC), 50);
                    drp["RfcEmisorCtaBen"] = Truncate(Funciones.sqlEscape(pago.RfcEmisorCtaBen), 50);
                    drp["RfcEmisorCtaOrd"] = Truncate(Funciones.sqlEscape(pago.RfcEmisorCtaOrd), 50);
                    drp["SelloPago"] = Truncate(Funciones.sqlEscape(pago.SelloPago), 500);
                    drp["TipoCadPago"] = Truncate(Funciones.sqlEscape(pago.TipoCadPago), 50);
                    drp["TipoCambioP"] = Truncate(Funciones.sqlEscape(pago.TipoCambioP), 50);
                    dtPagos.Rows.Add(drp);
                    // The counter is bumped right after the payment row is added, so every child
                    // of this payment refers to it as idpago - 1. Example: idpago 5 gives the
                    // payment id 5, the counter becomes 6, and its documents and tax groups store
                    // 5.
                    ++idpago;
                    // Documents are enumerated outside the try below, so a null Documents
                    // collection or a failure here leaves the method with an exception and stops
                    // all later payments.
                    foreach (LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Complementos.Pagos.CLS_DoctoRelacionadoSATInfo doc in pago.Documentos)
                    {
                        var drpd = dtPagosDocs.NewRow();
                        drpd["idPagoDoc"] = idpagodoc;
                        drpd["idGUsuarioA"] = 0;
                        drpd["GFechaA"] = DateTime.Now.ToString("MM/dd/yyyy");
                        drpd["GUsuarioM"] = LORVAVEX.PROCNASA.GLOBAL.gUsuario.Iniciales;
                        drpd["GFechaM"] = 0;
                        drpd["GUsuarioB"] = 0;
                        drpd["GFechaB"] = 1;
                        drpd["Folio"] = Truncate(Funciones.sqlEscape(doc.Folio), 50);
                        drpd["IdDocumento"] = Truncate(Funciones.sqlEscape(doc.IdDocumento), 50);
                        drpd["ImpPagado"] = Truncate(Funciones.sqlEscape(doc.ImpPagado), 50);
                        drpd["ImpSaldoAnt"] = Truncate(Funciones.sqlEscape(doc.ImpSaldoAnt), 50);
                        drpd["ImpSaldoInsoluto"] = Truncate(Funciones.sqlEscape(doc.ImpSaldoInsoluto), 50);
                        drpd["MetodoDePagoDR"] = Truncate(Funciones.sqlEscape(doc.MetodoDePagoDR), 50);
                        drpd["MonedaDR"] = Truncate(Funciones.sqlEscape(doc.MonedaDR), 50);
                        drpd["NumParcialidad"] = Truncate(Funciones.sqlEscape(doc.NumParcialidad), 50);
                        // Links the document to the payment row just added, per the counter order
                        // described above.
                        drpd["idPago"] = idpago - 1;
                        drpd["Serie"] = Truncate(Funciones.sqlEscape(doc.Serie), 50);
                        drpd["TipoCambioDR"] = Truncate(Funciones.sqlEscape(doc.TipoCambioDR), 50);
                        dtPagosDocs.Rows.Add(drpd);
                        ++idpagodoc;
                    }
                    // Any exception while building tax rows for this payment is swallowed. Rows
                    // already added stay in their tables, counters already bumped stay bumped, and
                    // the loop moves on to the next payment.
                    try
                    {
                        foreach (LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Complementos.Pagos.CLS_ImpuestosSATInfo imp in pago.Impuestos)
                        {
                            var drpi = dtPagosImpuestos.NewRow();
                            // Same add-then-increment order as the payment counter: withholding
                            // and transfer rows of this group refer to it as idpagoimp - 1.
                            drpi["idPagoImpuestos"] = idpagoimp;
                            drpi["idGUsuarioA"] = 0;
                            drpi["GFechaA"] = DateTime.Now.ToString("MM/dd/yyyy");
                            drpi["GUsuarioM"] = LORVAVEX.PROCNASA.GLOBAL.gUsuario.Iniciales;
                            drpi["GFechaM"] = 0;
                            drpi["GUsuarioB"] = 0;
                            drpi["GFechaB"] = 1;
                            drpi["idPago"] = idpago - 1;
                            // Totals are escaped but not truncated.
                            drpi["TotalImpuestosRetenidos"] = Funciones.sqlEscape(imp.TotalImpuestosRetenidos);
                            drpi["TotalImpuestosTrasladados"] = Funciones.sqlEscape(imp.TotalImpuestosTrasladados);
                            dtPagosImpuestos.Rows.Add(drpi);
                            ++idpagoimp;

                            // Withholdings and transfers each take their own counter, idpagoimpret
                            // and idpagoimptras, while both point back to the same tax group.
                            foreach (LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Complementos.Pagos.CLS_RetencionSATInfo ret in imp.Retenciones)
                            {
                                var drpir = dtPagosRetenciones.NewRow();
                                drpir["idPagoImpuestosRetenidos"] = idpagoimpret;
                                drpir["idGUsuarioA"] = 0;
                                drpir["GFechaA"] = DateTime.Now.ToString("MM/dd/yyyy");
                                drpir["GUsuarioM"] = LORVAVEX.PROCNASA.GLOBAL.gUsuario.Iniciales;
                                drpir["GFechaM"] = 0;
                                drpir["GUsuarioB"] = 0;
                                drpir["GFechaB"] = 1;
                                // Example: idpagoimp 7 gives the group id 7 and becomes 8, so
                                // every withholding and transfer of that group stores 7.
                                drpir["idPagoImpuestos"] = idpagoimp - 1;
                                drpir["Importe"] = Funciones.sqlEscape(ret.Importe);
                                drpir["Impuesto"] = Funciones.sqlEscape(ret.Impuesto);
                                dtPagosRetenciones.Rows.Add(drpir);
                                ++idpagoimpret;
                            }
                            foreach (LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Complementos.Pagos.CLS_TrasladoSATInfo tra in imp.Traslados)
                            {
                                var drpit = dtPagosTraslados.NewRow();
                                drpit["idPagoImpuestosTrasladados"] = idpagoimptras;
                                drpit["idGUsuarioA"] = 0;
                                drpit["GFechaA"] = DateTime.Now.ToString("MM/dd/yyyy");
                                drpit["GUsuarioM"] = LORVAVEX.PROCNASA.GLOBAL.gUsuario.Iniciales;
                                drpit["GFechaM"] = 0;
                                drpit["GUsuarioB"] = 0;
                                drpit["GFechaB"] = 1;
                                drpit["idPagoImpuestos"] = idpagoimp - 1;
                                drpit["Importe"] = Funciones.sqlEscape(tra.Importe);
                                drpit["Impuesto"] = Funciones.sqlEscape(tra.Impuesto);
                                drpit["TasaOCuota"] = Funciones.sqlEscape(tra.TasaOCuota);
                                drpit["TipoFactor"] = Funciones.sqlEscape(tra.TipoFactor);
                                dtPagosTraslados.Rows.Add(drpit);
                                ++idpagoimptras;
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            // Completion always returns an empty string. Errors reach the caller only as thrown
            // exceptions, other than those swallowed in the payment tax block.
            return string.Empty;
        }
    }
}
