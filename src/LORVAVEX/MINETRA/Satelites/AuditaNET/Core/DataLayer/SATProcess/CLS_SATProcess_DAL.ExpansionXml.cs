/*
 * Turns one parsed invoice into new rows appended to in-memory DataTables that are looked up by
 * name in BooksList. The rows cover the master record, the voucher with its lines and product
 * taxes, invoice-level taxes, payment complements, foreign trade, an order-number addenda and
 * food-voucher data. Instance counters supply each row's id and carry over between calls. A child
 * row links to its parent by reading the parent's counter minus one after the parent row was added
 * and the counter stepped. Row counts are saved first so a failure can trim every table back, and
 * the method returns an empty string or the exception's message.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Data.OleDb;
using LORVAVEX.PROCNASA;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Complementos.Pagos;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Complementos.ComercioExterior;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer.SATProcess
{
    public partial class CLS_SATProcess_DAL
    {
        #region "Expansion XML"
        /// <summary>
        /// Loads one invoice into the in-memory tables held in BooksList and returns an empty
        /// string when every section was added, or the exception message otherwise. Pagos,
        /// ImpuestosTrasladados and ImpuestosRetenidos must not be null, though empty lists are
        /// fine. ComercioExterior, AddendanumOrden and ValesDeDespensa may be null. The running ids
        /// are members of this instance and carry on from one call to the next. The Cve_ values are
        /// never changed here, so every row of a table gets the same one within a call.
        /// </summary>
        public string BuildDataSATBooks(CLS_gMaestraInfo MaestraInfo,
            CLS_gComprobanteInfo ComprobanteInfo, List<CLS_ImpuestosTrasladosInfo> ImpuestosTrasladados, List<CLS_ImpuestosRetencionesInfo> ImpuestosRetenidos,
            List<CLS_PagoSATInfo> Pagos, List<CLS_ComercioExteriorSATInfo> ComercioExterior, CLS_AddendaNumOrden_Info AddendanumOrden,
            CLS_ValesDeDespensa_Info ValesDeDespensa)
        {
            // Declared outside the try so the catch can read it. It stays null when the snapshot
            // itself throws, for example when BooksList or one of its DataContent tables is null,
            // and the catch then has nothing to trim.
            List<int> rowCounts = null;
            try
            {
                // ConvertAll keeps BooksList's order, so rowCounts[i] is the starting row count of
                // BooksList[i]. The rollback relies on that pairing, so BooksList must not be
                // reordered, grown or shrunk while this call runs. For example, tables holding 5,
                // 0 and 12 rows give [5, 0, 12].
                rowCounts = BooksList.ConvertAll(b => b.DataContent.Rows.Count);
                #region "Maestra"
                // These defaults must run first, because the Replace calls below on
                // RazonSocialEmisor, RazonSocialReceptor and AcuseCancelado would throw on null.
                MaestraInfo.RazonSocialEmisor = MaestraInfo.RazonSocialEmisor != null ? MaestraInfo.RazonSocialEmisor : string.Empty;
                // These assignments write back into the caller's MaestraInfo object, so the
                // defaults stay on it after the method returns.
                MaestraInfo.RazonSocialReceptor = MaestraInfo.RazonSocialReceptor != null ? MaestraInfo.RazonSocialReceptor : string.Empty;
                // Serie and Folio get the same empty default, so StringLimit further down never
                // receives null for these two.
                MaestraInfo.Serie = MaestraInfo.Serie != null ? MaestraInfo.Serie : string.Empty;
                MaestraInfo.Folio = MaestraInfo.Folio != null ? MaestraInfo.Folio : string.Empty;
                // Informacion feeds the InfoCancelacion column further down, and the default means
                // sqlEscape gets an empty string there instead of null.
                MaestraInfo.Informacion = MaestraInfo.Informacion != null ? MaestraInfo.Informacion : string.Empty;
                // IsNullOrEmpty gives the same result as the null checks around it, since an empty
                // value stays empty.
                MaestraInfo.AcuseCancelado = !string.IsNullOrEmpty(MaestraInfo.AcuseCancelado) ? MaestraInfo.AcuseCancelado : string.Empty;
                // Complemento Nomina 
                MaestraInfo.ClaveNomina = MaestraInfo.ClaveNomina != null ? MaestraInfo.ClaveNomina : string.Empty;
                // The three payroll fields get the same default, so the Convert.ToString calls
                // further down receive a non-null string, which they return unchanged.
                MaestraInfo.TipoNomina = MaestraInfo.TipoNomina != null ? MaestraInfo.TipoNomina : string.Empty;
                MaestraInfo.PeriodicidadPago = MaestraInfo.PeriodicidadPago != null ? MaestraInfo.PeriodicidadPago : string.Empty;                
                // Complemento de Pagos 
                if (Pagos.Count > 0)
                {
                    // Only the first payment sets the master's payment date and amount. Later
                    // payments get their own rows below but do not change these fields. A date
                    // that cannot be converted throws, and the method returns that message before
                    // any row is added.
                    MaestraInfo.FechaPago = Convert.ToDateTime(Pagos[0].FechaPago);
                    // A null or empty Monto counts as 0.00. Otherwise Convert.ToDecimal parses
                    // with the current culture, so "1250.50" gives 1250.50 only where the decimal
                    // separator is a period. A non-numeric value throws before any row is added.
                    MaestraInfo.MontoPago = (!string.IsNullOrEmpty(Pagos[0].Monto) ? Convert.ToDecimal(Pagos[0].Monto) : 0.00m);
                }

                // DateTime is a value type, so FP is a copy of FechaPago as it stands after the
                // payment block. That is either the first payment's converted date or whatever the
                // caller had already set.
                DateTime FP = MaestraInfo.FechaPago;
                // The text is built before the year check below, but it is written only when that
                // check passes.
                var fechaPago = FP.ToString("yyyy-MM-dd HH:mm:ss");

                BooksList.Find(b => b.SATName.Equals("Maestra"));
                // Table names must match SATName exactly, including case. Find returns null for an
                // unknown name, and the member access that follows then throws.
                DataRow drMaestra = BooksList.Find(b => b.SATName.Equals("Maestra")).DataContent.NewRow();
                // Setting a column name the table lacks, or a value its column type cannot take,
                // makes the DataRow indexer throw. That lands in the catch and rolls the invoice
                // back, and the same holds for every column assignment in this method.
                drMaestra["Cve_Maestra"] = Cve_Maestra;
                // Each row reads DateTime.Now on its own, so rows of one invoice can differ by a
                // second. The value is local time with no offset. In a custom format ':' is the
                // current culture's time separator.
                drMaestra["DateCreated"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                drMaestra["UserCreatedBy"] = PROCNASA.GLOBAL.gUsuario.Iniciales;
                // IsChecked and IsCanceled start false here whatever the invoice says.
                // MaestraInfo.Cancelado reaches only the isCancelado column below.
                drMaestra["IsChecked"] = false;
                drMaestra["IsCanceled"] = false;
                drMaestra["WasActive"] = true;
                // IdMaestra is also written into the voucher, invoice-level tax, payment and
                // foreign trade rows, which is how those tables point back to this master row. The
                // order-number and food-voucher rows carry a UUID instead.
                drMaestra["IdMaestra"] = IdMaestra;
                // The uuid is assigned as given, with no escaping or limit, and its length decides
                // below whether the XML column is filled.
                drMaestra["Id_uuid"] = MaestraInfo.uuid;
                // There is no year check on these two dates, unlike FechaPago below, so they are
                // written whatever value they hold.
                drMaestra["fechaTimbrado"] = MaestraInfo.FechaTimbrado.ToString("yyyy-MM-dd HH:mm:ss");
                drMaestra["fechaFacturacion"] = MaestraInfo.FechaFacturacion.ToString("yyyy-MM-dd HH:mm:ss");
                // Serie and Folio go through StringLimit only, with a limit of 100. The defaults
                // at the top ensure it receives a string.
                drMaestra["serie"] = Funciones.StringLimit(MaestraInfo.Serie, 100, string.Empty);
                drMaestra["folio"] = Funciones.StringLimit(MaestraInfo.Folio, 100, string.Empty);
                // The TipoXML column is filled from MaestraInfo.Origen. sqlEscape runs first and
                // StringLimit wraps its result, so the limit applies to the escaped text.
                drMaestra["TipoXML"] = Funciones.StringLimit(Funciones.sqlEscape(MaestraInfo.Origen), 100, string.Empty);
                // TipoComprobante is escaped but has no StringLimit call.
                drMaestra["TipoComprobante"] = Funciones.sqlEscape(MaestraInfo.TipoComprobante);
                drMaestra["AgrupacionId"] = MaestraInfo.AgrupacionId;
                // RFC columns on the master row use a limit of 300, while the voucher row below
                // uses 500 for its RFC columns.
                drMaestra["EmisorRFC"] = Funciones.StringLimit(Funciones.sqlEscape(MaestraInfo.RFCEmisor), 300, string.Empty);
                // Single quotes are doubled by Replace before sqlEscape sees the text, so "A'B"
                // reaches sqlEscape as "A''B". The limit of 500 then applies to the result of both
                // steps.
                drMaestra["RazonSocialEmisor"] = Funciones.StringLimit(Funciones.sqlEscape(MaestraInfo.RazonSocialEmisor.Replace("'", "''")), 500, string.Empty);
                drMaestra["ReceptorRFC"] = Funciones.StringLimit(Funciones.sqlEscape(MaestraInfo.RFCReceptor), 300, string.Empty);
                drMaestra["RazonSocialReceptor"] = Funciones.StringLimit(Funciones.sqlEscape(MaestraInfo.RazonSocialReceptor.Replace("'", "''")), 500, string.Empty);
                // The amounts from MaestraInfo are assigned as they are, with no conversion or
                // rounding in this method.
                drMaestra["importe"] = MaestraInfo.Subtotal;
                drMaestra["Descuento"] = MaestraInfo.Descuento;
                drMaestra["importe_iva"] = MaestraInfo.Iva;
                drMaestra["ISHPorcentaje"] = MaestraInfo.ISHPorcentaje;
                drMaestra["ISHImporte"] = MaestraInfo.ISHImporte;
                drMaestra["total"] = MaestraInfo.Total;
                drMaestra["moneda"] = Funciones.StringLimit(Funciones.sqlEscape(MaestraInfo.Moneda), 500, string.Empty);
                // The TipoDeCambio property fills the TipoCambio column.
                drMaestra["TipoCambio"] = MaestraInfo.TipoDeCambio;
                // Año and Mes come straight from MaestraInfo and are not derived here from any
                // date, so nothing in this method checks them against fechaFacturacion.
                drMaestra["Año"] = MaestraInfo.Año;
                drMaestra["Mes"] = MaestraInfo.Mes;
                // After the defaults, Convert.ToString hands these three payroll values to
                // sqlEscape as non-null text, and each result is limited to 300.
                drMaestra["ClaveNomina"] = Funciones.StringLimit(Funciones.sqlEscape(Convert.ToString(MaestraInfo.ClaveNomina)), 300, string.Empty);
                drMaestra["TipoNomina"] = Funciones.StringLimit(Funciones.sqlEscape(Convert.ToString(MaestraInfo.TipoNomina)), 300, string.Empty);
                drMaestra["PeriodicidadPago"] = Funciones.StringLimit(Funciones.sqlEscape(Convert.ToString(MaestraInfo.PeriodicidadPago)), 300, string.Empty);
                // A DateTime left at its default has year 1, which here means no payment date was
                // set. In that case the column is left unset instead of receiving 0001-01-01
                // 00:00:00. The check reads MaestraInfo.FechaPago, so a date set by the caller is
                // stored even when Pagos is empty.
                if (MaestraInfo.FechaPago.Year > 1)
                    drMaestra["FechaPago"] = fechaPago;
                // These flags are stored as "S" or "N" text, while IsChecked, IsCanceled and
                // WasActive receive real booleans.
                drMaestra["isCancelado"] = (MaestraInfo.Cancelado) ? "S" : "N";
                // InfoCancelacion is escaped, but there is no StringLimit call on it.
                drMaestra["InfoCancelacion"] = Funciones.sqlEscape(MaestraInfo.Informacion);
                drMaestra["IsValid"] = (MaestraInfo.IsValid) ? "S" : "N";
                // 36 is the length of a UUID in its hyphenated 8-4-4-4-12 text form, and any other
                // length leaves the XML column unset. A null uuid throws here, before the master
                // row is added, so no row of this invoice is stored. A null XML with a
                // 36-character uuid throws in the same way.
                if (MaestraInfo.uuid.Length == 36)
                    drMaestra["XML"] = Funciones.sqlEscape(MaestraInfo.XML.Replace("'", "''"));
                // IdPDF is stored as given.
                drMaestra["IdPDF"] = MaestraInfo.IdPDF;
                drMaestra["IsCanceladoContabilizado"] = (MaestraInfo.CanceladoContabilizado) ? "S" : "N";
                drMaestra["AcuseCancelado"] = Funciones.sqlEscape(MaestraInfo.AcuseCancelado.Replace("'", "''"));
                // Version through LugarExpedicion are assigned as given, with no sqlEscape or
                // StringLimit call.
                drMaestra["Version"] = MaestraInfo.VersionCFDI;
                drMaestra["FormaDePago"] = MaestraInfo.FormaDePago;
                drMaestra["MetodoDePago"] = MaestraInfo.MetodoDePago;
                // MontoPago holds the first payment's amount when Pagos had entries. With no
                // payments it keeps whatever the caller set.
                drMaestra["MontoPago"] = MaestraInfo.MontoPago;
                drMaestra["LugarExpedicion"] = MaestraInfo.LugarExpedicion;
                // From here on the master row is in the table, and a later failure removes it
                // again through the catch.
                BooksList.Find(b => b.SATName.Equals("Maestra")).DataContent.Rows.Add(drMaestra);
                #endregion

                #region "Comprobante"
                BooksList.Find(b => b.SATName.Equals("Comprobante"));
                DataRow drCommprobante = BooksList.Find(b => b.SATName.Equals("Comprobante")).DataContent.NewRow();
                // Cve_Comprobante is shared by this row and each of its detail rows.
                drCommprobante["Cve_Comprobante"] = Cve_Comprobante;
                drCommprobante["DateCreated"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                // The user initials come from the global session user, which must be set before
                // this call or the access throws.
                drCommprobante["UserCreatedBy"] = PROCNASA.GLOBAL.gUsuario.Iniciales;
                drCommprobante["IsChecked"] = false;
                drCommprobante["IsCanceled"] = false;
                drCommprobante["WasActive"] = true;
                // IdComprobante and IdMaestra advance together at the end, and neither moves on
                // failure, so the gap between them stays the same. Starting at 10 and 10, a
                // successful call leaves 11 and 11, and a failed one leaves 10 and 10.
                drCommprobante["IdComprobante"] = IdComprobante;
                drCommprobante["IdMaestra"] = IdMaestra;
                // The voucher's Id_uuid comes from ComprobanteInfo.UUID and is escaped, while the
                // master's comes unescaped from MaestraInfo.uuid. Nothing here checks that the two
                // match.
                drCommprobante["Id_uuid"] = Funciones.sqlEscape(ComprobanteInfo.UUID);
                // These values get no empty default like the master's Serie and Folio, so
                // StringLimit receives them as ComprobanteInfo holds them.
                drCommprobante["serie"] = Funciones.StringLimit(Funciones.sqlEscape(ComprobanteInfo.Serie), 255, string.Empty);
                drCommprobante["folio"] = Funciones.StringLimit(Funciones.sqlEscape(ComprobanteInfo.Folio), 255, string.Empty);
                // FechaTimbrado is stored as the value given, while the master row stores it as
                // formatted text.
                drCommprobante["fechaTimbrado"] = ComprobanteInfo.FechaTimbrado;
                drCommprobante["EmisorRFC"] = Funciones.StringLimit(Funciones.sqlEscape(ComprobanteInfo.EmisorRFC), 500, string.Empty);
                drCommprobante["EmisorRazonSocial"] = Funciones.StringLimit(Funciones.sqlEscape(ComprobanteInfo.EmisorRazonSocial), 500, string.Empty);
                drCommprobante["EmisorCalle"] = Funciones.StringLimit(Funciones.sqlEscape(ComprobanteInfo.EmisorCalle), 500, string.Empty);
                // EmisorCodigoPostal is limited to 300, while ReceptorCodigoPostal below is
                // limited to 500.
                drCommprobante["EmisorCodigoPostal"] = Funciones.StringLimit(Funciones.sqlEscape(ComprobanteInfo.EmisorCodigoPostal), 300, string.Empty);
                drCommprobante["EmisorColonia"] = Funciones.StringLimit(Funciones.sqlEscape(ComprobanteInfo.EmisorColonia), 500, string.Empty);
                drCommprobante["EmisorEstado"] = Funciones.StringLimit(Funciones.sqlEscape(ComprobanteInfo.EmisorEstado), 500, string.Empty);
                drCommprobante["EmisorMunicipio"] = Funciones.StringLimit(Funciones.sqlEscape(ComprobanteInfo.EmisorMunicipio), 500, string.Empty);
                drCommprobante["EmisorNoExterior"] = Funciones.StringLimit(Funciones.sqlEscape(ComprobanteInfo.EmisorNoExterior), 500, string.Empty);
                drCommprobante["EmisorPais"] = Funciones.StringLimit(Funciones.sqlEscape(ComprobanteInfo.EmisorPais), 500, string.Empty);
                drCommprobante["ReceptorRFC"] = Funciones.StringLimit(Funciones.sqlEscape(ComprobanteInfo.ReceptorRFC), 500, string.Empty);
                drCommprobante["ReceptorRazonSocial"] = Funciones.StringLimit(Funciones.sqlEscape(ComprobanteInfo.ReceptorRazonSocial), 500, string.Empty);
                drCommprobante["ReceptorCalle"] = Funciones.StringLimit(Funciones.sqlEscape(ComprobanteInfo.ReceptorCalle), 500, string.Empty);
                drCommprobante["ReceptorCodigoPostal"] = Funciones.StringLimit(Funciones.sqlEscape(ComprobanteInfo.ReceptorCodigoPostal), 500, string.Empty);
                drCommprobante["ReceptorColonia"] = Funciones.StringLimit(Funciones.sqlEscape(ComprobanteInfo.ReceptorColonia), 500, string.Empty);
                drCommprobante["ReceptorEstado"] = Funciones.StringLimit(Funciones.sqlEscape(ComprobanteInfo.ReceptorEstado), 500, string.Empty);
                drCommprobante["ReceptorMunicipio"] = Funciones.StringLimit(Funciones.sqlEscape(ComprobanteInfo.ReceptorMunicipio), 500, string.Empty);
                drCommprobante["ReceptorNoExterior"] = Funciones.StringLimit(Funciones.sqlEscape(ComprobanteInfo.ReceptorNoExterior), 500, string.Empty);
                drCommprobante["ReceptorPais"] = Funciones.StringLimit(Funciones.sqlEscape(ComprobanteInfo.ReceptorPais), 500, string.Empty);
                // The voucher amounts are assigned as given, separate from the master's amounts,
                // and nothing here compares the two.
                drCommprobante["importe"] = ComprobanteInfo.Subtotal;
                drCommprobante["Descuento"] = ComprobanteInfo.Descuento;
                drCommprobante["importe_iva"] = ComprobanteInfo.Iva;
                drCommprobante["total"] = ComprobanteInfo.Total;
                drCommprobante["FormaDePago"] = Funciones.StringLimit(Funciones.sqlEscape(ComprobanteInfo.FormaDePago), 500, string.Empty);
                drCommprobante["Confirmacion"] = Funciones.StringLimit(Funciones.sqlEscape(ComprobanteInfo.Confirmacion), 255, string.Empty);
                drCommprobante["CfdiRelacionadoTipoRelacion"] = Funciones.StringLimit(Funciones.sqlEscape(ComprobanteInfo.CfdiRelacionadoTipoRelacion), 255, string.Empty);
                // CfdiRelacionadoUUID has the largest limit in this method, 4000.
                drCommprobante["CfdiRelacionadoUUID"] = Funciones.StringLimit(Funciones.sqlEscape(ComprobanteInfo.CfdiRelacionadoUUID), 4000, string.Empty);
                drCommprobante["ReceptorResidenciafiscal"] = Funciones.StringLimit(Funciones.sqlEscape(ComprobanteInfo.ReceptorResidenciafiscal), 255, string.Empty);
                drCommprobante["ReceptorNumregidtrib"] = Funciones.StringLimit(Funciones.sqlEscape(ComprobanteInfo.ReceptorNumregidtrib), 255, string.Empty);
                drCommprobante["ReceptorUsoCFDI"] = Funciones.StringLimit(Funciones.sqlEscape(ComprobanteInfo.ReceptorUsoCFDI), 255, string.Empty);
                // The two seals are escaped but have no StringLimit call.
                drCommprobante["selloCFD"] = Funciones.sqlEscape(ComprobanteInfo.SelloCFD);
                drCommprobante["selloSAT"] = Funciones.sqlEscape(ComprobanteInfo.SelloSAT);
                drCommprobante["noCertificadoSAT"] = Funciones.StringLimit(Funciones.sqlEscape(ComprobanteInfo.NoCertificadoSAT), 500, string.Empty);
                drCommprobante["CantidadConLetra"] = Funciones.StringLimit(Funciones.sqlEscape(ComprobanteInfo.CantidadConLetra), 500, string.Empty);
                drCommprobante["CondicionesDePago"] = Funciones.StringLimit(Funciones.sqlEscape(ComprobanteInfo.CondicionesDePago), 255, string.Empty);
                // The voucher row is added before any of its lines, so a failure inside the lines
                // makes the catch trim this row as well.
                BooksList.Find(b => b.SATName.Equals("Comprobante")).DataContent.Rows.Add(drCommprobante);
                #endregion

                #region "ComprobanteDetalle"
                // A null or empty Detalle adds no detail or product tax rows, and
                // IdDetalleComprobante does not move.
                if (ComprobanteInfo.Detalle != null && ComprobanteInfo.Detalle.Count > 0)
                {
                    // Each line gets one ComprobanteDetalle row, plus one
                    // ComprobanteImpuestoProducto row for each entry in its Impuesto list.
                    foreach (CLS_gComprobanteDetalleInfo gcd in ComprobanteInfo.Detalle)
                    {
                        // Every detail row of this invoice gets the same IdComprobante, because
                        // that id advances only at the end of the method.
                        DataRow drCommprobanteDetalle = BooksList.Find(b => b.SATName.Equals("ComprobanteDetalle")).DataContent.NewRow();
                        drCommprobanteDetalle["IdComprobante"] = IdComprobante;
                        // Detail rows reuse the voucher's Cve_Comprobante rather than a key of
                        // their own.
                        drCommprobanteDetalle["Cve_Comprobante"] = Cve_Comprobante;
                        drCommprobanteDetalle["DateCreated"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                        drCommprobanteDetalle["UserCreatedBy"] = PROCNASA.GLOBAL.gUsuario.Iniciales;
                        // This table uses a single IsActive flag instead of the IsChecked,
                        // IsCanceled and WasActive trio that most other rows get.
                        drCommprobanteDetalle["IsActive"] = true;
                        // IdDetalleComprobante is its own running counter, moved once per line at
                        // the end of the iteration. Starting at 40 with three lines, the rows get
                        // 40, 41 and 42, and the counter ends at 43.
                        drCommprobanteDetalle["IdComprobanteDetalle"] = IdDetalleComprobante;
                        drCommprobanteDetalle["Cantidad"] = gcd.Cantidad;
                        drCommprobanteDetalle["Descripcion"] = Funciones.StringLimit(Funciones.sqlEscape(gcd.Descripcion), 500, string.Empty);
                        drCommprobanteDetalle["importe"] = gcd.Importe;
                        drCommprobanteDetalle["NoIdentificacion"] = Funciones.StringLimit(Funciones.sqlEscape(gcd.NoIdentificacion), 500, string.Empty);
                        drCommprobanteDetalle["unidad"] = Funciones.StringLimit(Funciones.sqlEscape(gcd.Unidad), 500, string.Empty);
                        drCommprobanteDetalle["valorUnitario"] = gcd.valorUnitario;
                        drCommprobanteDetalle["Clave"] = Funciones.StringLimit(Funciones.sqlEscape(gcd.Clave), 500, string.Empty);
                        drCommprobanteDetalle["ClaveProdServ"] = Funciones.StringLimit(Funciones.sqlEscape(gcd.ClaveProdServ), 500, string.Empty);
                        drCommprobanteDetalle["ClaveUnidad"] = Funciones.StringLimit(Funciones.sqlEscape(gcd.ClaveUnidad), 500, string.Empty);
                        // The line's DescuentoC property fills the Descuento column.
                        drCommprobanteDetalle["Descuento"] = gcd.DescuentoC;
                        // The Tras_ and Ret_ columns hold one transferred and one retained tax per
                        // line as flat values. They are separate from the rows built from the
                        // Impuesto list below.
                        drCommprobanteDetalle["Tras_Base"] = gcd.Tras_Base;
                        drCommprobanteDetalle["Tras_Impuesto"] = Funciones.StringLimit(Funciones.sqlEscape(gcd.Tras_Impuesto), 500, string.Empty);
                        drCommprobanteDetalle["Tras_TipoFactor"] = Funciones.StringLimit(Funciones.sqlEscape(gcd.Tras_TipoFactor), 500, string.Empty);
                        drCommprobanteDetalle["Tras_TasaoCuota"] = gcd.Tras_TasaoCuota;
                        drCommprobanteDetalle["Tras_Importe"] = gcd.Tras_Importe;
                        drCommprobanteDetalle["Tras_Iva"] = gcd.Tras_Iva;
                        drCommprobanteDetalle["Tras_IEPS"] = gcd.Tras_IEPS;
                        drCommprobanteDetalle["Ret_Base"] = gcd.Ret_Base;
                        drCommprobanteDetalle["Ret_Impuesto"] = Funciones.StringLimit(Funciones.sqlEscape(gcd.Ret_Impuesto), 500, string.Empty);
                        drCommprobanteDetalle["Ret_TipoFactor"] = Funciones.StringLimit(Funciones.sqlEscape(gcd.Ret_TipoFactor), 500, string.Empty);
                        drCommprobanteDetalle["Ret_TasaoCuota"] = gcd.Ret_TasaoCuota;
                        drCommprobanteDetalle["Ret_Importe"] = gcd.Ret_Importe;
                        #region "ComprobanteImpuestoProducto"
                        // A null or empty Impuesto list adds no tax rows for this detail, and
                        // IdImpuestoProducto does not move.
                        if (gcd.Impuesto != null && gcd.Impuesto.Count > 0)
                        {
                            foreach (CLS_ImpuestoProducto_Info prod in gcd.Impuesto)
                            {
                                // NewRow only creates a detached row with the table's columns, and
                                // the row joins the table at the Rows.Add call further down.
                                DataRow drCommprobanteDetalleISH = BooksList.Find(b => b.SATName.Equals("ComprobanteImpuestoProducto")).DataContent.NewRow();
                                // Cve_ImpuestoProducto is shared by every product tax row in this
                                // call.
                                drCommprobanteDetalleISH["Cve_impuestoProducto"] = Cve_ImpuestoProducto;
                                drCommprobanteDetalleISH["DateCreated"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                                drCommprobanteDetalleISH["UserCreatedBy"] = PROCNASA.GLOBAL.gUsuario.Iniciales;
                                drCommprobanteDetalleISH["IsChecked"] = false;
                                drCommprobanteDetalleISH["IsCanceled"] = false;
                                drCommprobanteDetalleISH["WasActive"] = true;
                                drCommprobanteDetalleISH["IdImpuestoProducto"] = IdImpuestoProducto;
                                // Product tax rows take IdDetalleComprobante as it stands, not
                                // minus one. The counter only advances after the detail row is
                                // added at the end of this iteration, so it still holds this
                                // detail's id. As a result these tax rows enter their table before
                                // their detail row enters its own.
                                drCommprobanteDetalleISH["IdDetalleComprobante"] = IdDetalleComprobante;
                                drCommprobanteDetalleISH["Base"] = prod.Base;
                                drCommprobanteDetalleISH["Importe"] = prod.Importe;
                                // Impuesto, TasaOCuota, Tipo and TipoFactor are assigned without
                                // sqlEscape or StringLimit, unlike the text columns on the detail
                                // row.
                                drCommprobanteDetalleISH["Impuesto"] = prod.Impuesto;
                                drCommprobanteDetalleISH["TasaOCuota"] = prod.TasaOCuota;
                                drCommprobanteDetalleISH["Tipo"] = prod.Tipo;
                                drCommprobanteDetalleISH["TipoFactor"] = prod.TipoFactor;
                                BooksList.Find(b => b.SATName.Equals("ComprobanteImpuestoProducto")).DataContent.Rows.Add(drCommprobanteDetalleISH); 
                                // IdImpuestoProducto runs across all lines and all calls, not per
                                // line. With the counter at 100, a first line with two taxes takes
                                // 100 and 101, and a second line with one tax takes 102.
                                IdImpuestoProducto++;
                            }
                        }
                        #endregion
                        // The detail row is added only after all of its tax rows. If the inner
                        // loop throws, tax rows already added are removed with the rest of this
                        // invoice's rows.
                        BooksList.Find(b => b.SATName.Equals("ComprobanteDetalle")).DataContent.Rows.Add(drCommprobanteDetalle);
                        // The increment comes after both Rows.Add steps for this line, so the next
                        // line's detail row and its tax rows start from the same fresh id.
                        IdDetalleComprobante++;
                    }
                }
                #endregion

                #region "Impuestos Trasladados"
                // One row per entry. An empty list adds none and leaves IdImpuestoTras where it
                // was.
                foreach (CLS_ImpuestosTrasladosInfo traslado in ImpuestosTrasladados)
                {
                    DataRow drProductoImpTraslado = BooksList.Find(b => b.SATName.Equals("ComprobanteImpuestoTraslado")).DataContent.NewRow();
                    // These rows put their own running id in the column named IdComprobante, with
                    // IdMaestra linking them to the invoice. The retained tax rows below follow
                    // the same pattern with IdImpuestoRet.
                    drProductoImpTraslado["IdComprobante"] = IdImpuestoTras;
                    drProductoImpTraslado["IdMaestra"] = IdMaestra;
                    // The column named Cve_Comprobante receives Cve_ImpuestoTras here, not
                    // Cve_Comprobante.
                    drProductoImpTraslado["Cve_Comprobante"] = Cve_ImpuestoTras;
                    drProductoImpTraslado["DateCreated"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    drProductoImpTraslado["UserCreatedBy"] = PROCNASA.GLOBAL.gUsuario.Iniciales;
                    drProductoImpTraslado["IsChecked"] = false;
                    drProductoImpTraslado["IsCanceled"] = false;
                    drProductoImpTraslado["WasActive"] = true;
                    // The tax name is limited to 250, while tasa and importe are stored as given.
                    drProductoImpTraslado["impuesto"] = Funciones.StringLimit(Funciones.sqlEscape(traslado.impuesto), 250, string.Empty);
                    drProductoImpTraslado["tasa"] = traslado.tasa;
                    drProductoImpTraslado["importe"] = traslado.importe;
                    BooksList.Find(b => b.SATName.Equals("ComprobanteImpuestoTraslado")).DataContent.Rows.Add(drProductoImpTraslado);
                    // IdImpuestoTras keeps rising across invoices. Two transferred taxes on a call
                    // that starts at 7 get 7 and 8, and the next invoice starts at 9.
                    IdImpuestoTras++;
                }
                #endregion

                #region "Impuestos Retenidos"
                // Retained taxes follow the same steps as the transferred ones but store no tasa
                // column.
                foreach (CLS_ImpuestosRetencionesInfo retenido in ImpuestosRetenidos)
                {
                    DataRow drProductoImpRetenido = BooksList.Find(b => b.SATName.Equals("ComprobanteImpuestoRetenido")).DataContent.NewRow();
                    drProductoImpRetenido["IdComprobante"] = IdImpuestoRet;
                    drProductoImpRetenido["IdMaestra"] = IdMaestra;
                    // Cve_ImpuestoRet fills the column named Cve_Comprobante, as with the
                    // transferred taxes.
                    drProductoImpRetenido["Cve_Comprobante"] = Cve_ImpuestoRet;
                    drProductoImpRetenido["DateCreated"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    drProductoImpRetenido["UserCreatedBy"] = PROCNASA.GLOBAL.gUsuario.Iniciales;
                    drProductoImpRetenido["IsChecked"] = false;
                    drProductoImpRetenido["IsCanceled"] = false;
                    drProductoImpRetenido["WasActive"] = true;
                    drProductoImpRetenido["impuesto"] = Funciones.StringLimit(Funciones.sqlEscape(retenido.impuesto), 250, string.Empty);
                    drProductoImpRetenido["importe"] = retenido.importe;
                    BooksList.Find(b => b.SATName.Equals("ComprobanteImpuestoRetenido")).DataContent.Rows.Add(drProductoImpRetenido);
                    // Like the other counters, IdImpuestoRet is not reset between invoices.
                    IdImpuestoRet++;
                }
                #endregion

                #region "ComplementoPagos"

                // With no payments this section adds nothing, just as the earlier block leaves
                // FechaPago and MontoPago untouched in that case.
                if (Pagos.Count > 0)
                {
                    foreach (CLS_PagoSATInfo pagoInfo in Pagos)
                    {
                        // Each payment gets one Pago row, then its document rows, then its tax
                        // rows with their retained and transferred children.
                        DataRow drPago = BooksList.Find(b => b.SATName.Equals("Pago")).DataContent.NewRow();
                        // IdPago runs across payments and calls, so two payments in one call take
                        // consecutive ids.
                        drPago["IdPago"] = IdPago;
                        drPago["IdMaestra"] = IdMaestra;
                        drPago["Cve_Pago"] = Cve_Pago;
                        drPago["DateCreated"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                        drPago["UserCreatedBy"] = PROCNASA.GLOBAL.gUsuario.Iniciales;
                        drPago["IsChecked"] = false;
                        drPago["IsCanceled"] = false;
                        drPago["WasActive"] = true;
                        // CadPago and FechaPago are escaped with no StringLimit call. The other
                        // payment text columns have limits of 50, 100, 300 or 500.
                        drPago["CadPago"] = Funciones.sqlEscape(pagoInfo.CadPago);
                        drPago["CertPago"] = Funciones.StringLimit(Funciones.sqlEscape(pagoInfo.CertPago), 500, string.Empty);
                        drPago["CtaBeneficiario"] = Funciones.StringLimit(Funciones.sqlEscape(pagoInfo.CtaBeneficiario), 50, string.Empty);
                        drPago["CtaOrdenante"] = Funciones.StringLimit(Funciones.sqlEscape(pagoInfo.CtaOrdenante), 50, string.Empty);
                        // The payment date is stored here as the payment's own text. Only the
                        // master row holds the converted DateTime, and only for the first payment.
                        drPago["FechaPago"] = Funciones.sqlEscape(pagoInfo.FechaPago);
                        drPago["FormaDePagoP"] = Funciones.StringLimit(Funciones.sqlEscape(pagoInfo.FormaDePagoP), 50, string.Empty);
                        drPago["MonedaP"] = Funciones.StringLimit(Funciones.sqlEscape(pagoInfo.MonedaP), 50, string.Empty);
                        // Monto is stored as limited text with no decimal conversion, so culture
                        // settings do not affect this column. Only the master's MontoPago went
                        // through Convert.ToDecimal.
                        drPago["Monto"] = Funciones.StringLimit(Funciones.sqlEscape(pagoInfo.Monto), 50, string.Empty);
                        drPago["NomBancoOrdExt"] = Funciones.StringLimit(Funciones.sqlEscape(pagoInfo.NomBancoOrdExt), 300, string.Empty);
                        drPago["NumOperacion"] = Funciones.StringLimit(Funciones.sqlEscape(pagoInfo.NumOperacion), 100, string.Empty);
                        drPago["RFC"] = Funciones.StringLimit(Funciones.sqlEscape(pagoInfo.RFC), 50, string.Empty);
                        drPago["RfcEmisorCtaBen"] = Funciones.StringLimit(Funciones.sqlEscape(pagoInfo.RfcEmisorCtaBen), 50, string.Empty);
                        drPago["RfcEmisorCtaOrd"] = Funciones.StringLimit(Funciones.sqlEscape(pagoInfo.RfcEmisorCtaOrd), 50, string.Empty);
                        drPago["SelloPago"] = Funciones.StringLimit(Funciones.sqlEscape(pagoInfo.SelloPago), 500, string.Empty);
                        drPago["TipoCadPago"] = Funciones.StringLimit(Funciones.sqlEscape(pagoInfo.TipoCadPago), 50, string.Empty);
                        drPago["TipoCambioP"] = Funciones.StringLimit(Funciones.sqlEscape(pagoInfo.TipoCambioP), 50, string.Empty);
                        BooksList.Find(b => b.SATName.Equals("Pago")).DataContent.Rows.Add(drPago);
                        IdPago++;
                        // Documentos must not be null, while an empty list adds no document rows.
                        // The payment row itself is already added at this point.
                        foreach (CLS_DoctoRelacionadoSATInfo pagosinfo in pagoInfo.Documentos)
                        {
                            DataRow drPagoDocto = BooksList.Find(b => b.SATName.Equals("PagoDocto")).DataContent.NewRow();
                            // IdPagoDocto runs across payments and calls. Only the IdPago - 1
                            // below ties each document to its payment.
                            drPagoDocto["IdPagoDocto"] = IdPagoDocto;
                            // IdPago was advanced right after the payment row was added, so IdPago
                            // - 1 is that payment's id. For example, a payment stored with 7
                            // leaves the counter at 8, and every document under it gets 7. Moving
                            // the increment below this loop would link the documents to the next
                            // payment's id.
                            drPagoDocto["IdPago"] = (IdPago - 1);
                            drPagoDocto["Cve_PagoDocto"] = Cve_PagoDocto;
                            drPagoDocto["DateCreated"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                            drPagoDocto["UserCreatedBy"] = PROCNASA.GLOBAL.gUsuario.Iniciales;
                            drPagoDocto["IsChecked"] = false;
                            drPagoDocto["IsCanceled"] = false;
                            drPagoDocto["WasActive"] = true;
                            // Every document field, amounts included, is stored as escaped text
                            // with a limit of 50. ImpPagado, ImpSaldoAnt and ImpSaldoInsoluto are
                            // not parsed as numbers.
                            drPagoDocto["Folio"] = Funciones.StringLimit(Funciones.sqlEscape(pagosinfo.Folio), 50, string.Empty);
                            drPagoDocto["IdDocumento"] = Funciones.StringLimit(Funciones.sqlEscape(pagosinfo.IdDocumento), 50, string.Empty);
                            drPagoDocto["ImpPagado"] = Funciones.StringLimit(Funciones.sqlEscape(pagosinfo.ImpPagado), 50, string.Empty);
                            drPagoDocto["ImpSaldoAnt"] = Funciones.StringLimit(Funciones.sqlEscape(pagosinfo.ImpSaldoAnt), 50, string.Empty);
                            drPagoDocto["ImpSaldoInsoluto"] = Funciones.StringLimit(Funciones.sqlEscape(pagosinfo.ImpSaldoInsoluto), 50, string.Empty);
                            drPagoDocto["MetodoDePagoDR"] = Funciones.StringLimit(Funciones.sqlEscape(pagosinfo.MetodoDePagoDR), 50, string.Empty);
                            drPagoDocto["MonedaDR"] = Funciones.StringLimit(Funciones.sqlEscape(pagosinfo.MonedaDR), 50, string.Empty);
                            drPagoDocto["NumParcialidad"] = Funciones.StringLimit(Funciones.sqlEscape(pagosinfo.NumParcialidad), 50, string.Empty);
                            drPagoDocto["Serie"] = Funciones.StringLimit(Funciones.sqlEscape(pagosinfo.Serie), 50, string.Empty);
                            drPagoDocto["TipoCambioDR"] = Funciones.StringLimit(Funciones.sqlEscape(pagosinfo.TipoCambioDR), 50, string.Empty);
                            BooksList.Find(b => b.SATName.Equals("PagoDocto")).DataContent.Rows.Add(drPagoDocto);
                            // The document counter moves only after the row is added, so the
                            // stored id matches the counter's value before the step.
                            IdPagoDocto++;
                        }
                        

                        #region "ComplementoPagosImpuestosRetenidos"
                        // Impuestos may be null and then adds nothing. Each Retenciones and
                        // Traslados list inside it must not be null, or the loop throws after the
                        // PagoImpuesto row was added.
                        if (pagoInfo.Impuestos != null)
                        {
                            // Each entry adds one PagoImpuesto row and then its retained and
                            // transferred child rows.
                            foreach (CLS_ImpuestosSATInfo impsInfo in pagoInfo.Impuestos)
                            {
                                DataRow drPagoImps = BooksList.Find(b => b.SATName.Equals("PagoImpuesto")).DataContent.NewRow();
                                // IdPagoImpuesto runs across payments and calls, independent of
                                // IdPago.
                                drPagoImps["IdPagoImpuesto"] = IdPagoImpuesto;
                                // The document loop above changes only IdPagoDocto, so IdPago - 1
                                // still names the current payment here.
                                drPagoImps["IdPago"] = (IdPago - 1);
                                drPagoImps["Cve_PagoImpuesto"] = Cve_PagoImpuesto;
                                drPagoImps["DateCreated"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                                drPagoImps["UserCreatedBy"] = PROCNASA.GLOBAL.gUsuario.Iniciales;
                                drPagoImps["IsChecked"] = false;
                                drPagoImps["IsCanceled"] = false;
                                drPagoImps["WasActive"] = true;
                                // Both totals are stored as escaped text with no StringLimit call.
                                drPagoImps["TotalImpuestosRetenidos"] = Funciones.sqlEscape(impsInfo.TotalImpuestosRetenidos);
                                drPagoImps["TotalImpuestosTrasladados"] = Funciones.sqlEscape(impsInfo.TotalImpuestosTrasladados);
                                BooksList.Find(b => b.SATName.Equals("PagoImpuesto")).DataContent.Rows.Add(drPagoImps);
                                // The increment comes before the child loops, so IdPagoImpuesto -
                                // 1 inside them is this row's id. With the counter at 3, this row
                                // stores 3, the counter becomes 4, and each child stores 3.
                                IdPagoImpuesto++;

                                #region "Impuestos Retenidos"
                                // Retenciones is walked before Traslados, and an empty list adds
                                // nothing.
                                foreach (CLS_RetencionSATInfo reti in impsInfo.Retenciones)
                                {
                                    DataRow drProductoImpRetenido = BooksList.Find(b => b.SATName.Equals("PagoRetenido")).DataContent.NewRow();
                                    // IdPagoRet runs across all tax entries, payments and calls.
                                    drProductoImpRetenido["IdPagoRetencion"] = IdPagoRet;
                                    // This column is named IdPago but receives IdPagoImpuesto - 1,
                                    // the id of the PagoImpuesto row added just above, not the
                                    // payment's id. The traslado rows below follow the same rule.
                                    drProductoImpRetenido["IdPago"] = (IdPagoImpuesto - 1);
                                    drProductoImpRetenido["Cve_PagoRetencion"] = Cve_PagoRet;
                                    drProductoImpRetenido["DateCreated"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                                    drProductoImpRetenido["UserCreatedBy"] = PROCNASA.GLOBAL.gUsuario.Iniciales;
                                    drProductoImpRetenido["IsChecked"] = false;
                                    drProductoImpRetenido["IsCanceled"] = false;
                                    drProductoImpRetenido["WasActive"] = true;
                                    // Importe and Impuesto stay escaped text, with no numeric
                                    // parsing.
                                    drProductoImpRetenido["Importe"] = Funciones.sqlEscape(reti.Importe);
                                    drProductoImpRetenido["Impuesto"] = Funciones.sqlEscape(reti.Impuesto);
                                    BooksList.Find(b => b.SATName.Equals("PagoRetenido")).DataContent.Rows.Add(drProductoImpRetenido);
                                    IdPagoRet++;
                                }
                                #endregion
                                #region "Impuestos Trasladados"
                                foreach (CLS_TrasladoSATInfo traslado in impsInfo.Traslados)
                                {
                                    DataRow drProductoImpRetenido = BooksList.Find(b => b.SATName.Equals("PagoTraslado")).DataContent.NewRow();
                                    // IdPagoTras runs across all tax entries, payments and calls,
                                    // separate from IdPagoRet.
                                    drProductoImpRetenido["IdPagoTraslado"] = IdPagoTras;
                                    // IdPagoImpuesto - 1 is the impuesto row added above, since
                                    // that counter advanced right after its row was added.
                                    drProductoImpRetenido["IdPago"] = (IdPagoImpuesto - 1);
                                    drProductoImpRetenido["Cve_PagoTraslado"] = Cve_PagoTras;
                                    drProductoImpRetenido["DateCreated"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                                    drProductoImpRetenido["UserCreatedBy"] = PROCNASA.GLOBAL.gUsuario.Iniciales;
                                    drProductoImpRetenido["IsChecked"] = false;
                                    drProductoImpRetenido["IsCanceled"] = false;
                                    drProductoImpRetenido["WasActive"] = true;
                                    drProductoImpRetenido["Importe"] = Funciones.sqlEscape(traslado.Importe);
                                    drProductoImpRetenido["Impuesto"] = Funciones.sqlEscape(traslado.Impuesto);
                                    // TasaOCuota and TipoFactor are stored as escaped text, like
                                    // the amount.
                                    drProductoImpRetenido["TasaOCuota"] = Funciones.sqlEscape(traslado.TasaOCuota);
                                    drProductoImpRetenido["TipoFactor"] = Funciones.sqlEscape(traslado.TipoFactor);
                                    BooksList.Find(b => b.SATName.Equals("PagoTraslado")).DataContent.Rows.Add(drProductoImpRetenido);
                                    IdPagoTras++;
                                }
                                #endregion
                            }
                        }
                        #endregion


                    }
                }

                #endregion

                #region "Comercio Exterior"
                // Null and empty lists both skip the section, unlike Pagos, which must not be
                // null.
                if (ComercioExterior != null && ComercioExterior.Count > 0)
                {
                    // Each entry adds one ComercioExterior row, then one row per good, then one
                    // row per specific description of that good.
                    foreach (CLS_ComercioExteriorSATInfo cme in ComercioExterior)
                    {
                        DataRow drCommercioExteriorSAT = BooksList.Find(b => b.SATName.Equals("ComercioExterior")).DataContent.NewRow();
                        // IdComercioExteriorSAT runs across trade entries and calls.
                        drCommercioExteriorSAT["IdComercioExterior"] = IdComercioExteriorSAT;
                        drCommercioExteriorSAT["IdMaestra"] = IdMaestra;
                        drCommercioExteriorSAT["Cve_ComercioExterior"] = Cve_ComercioExteriorSAT;
                        drCommercioExteriorSAT["DateCreated"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                        drCommercioExteriorSAT["UserCreatedBy"] = PROCNASA.GLOBAL.gUsuario.Iniciales;
                        drCommercioExteriorSAT["IsChecked"] = false;
                        drCommercioExteriorSAT["IsCanceled"] = false;
                        drCommercioExteriorSAT["WasActive"] = true;
                        // Text columns in the foreign trade section are escaped, but none of them
                        // goes through StringLimit.
                        drCommercioExteriorSAT["Version"] = Funciones.sqlEscape(cme.Version);
                        drCommercioExteriorSAT["TipoOperacion"] = Funciones.sqlEscape(cme.TipoOperacion);
                        drCommercioExteriorSAT["ClaveDePedimento"] = Funciones.sqlEscape(cme.ClaveDePedimento);
                        drCommercioExteriorSAT["NumCertificadoOrigen"] = Funciones.sqlEscape(cme.NumCertificadoOrigen);
                        drCommercioExteriorSAT["NumeroExportadorConfiable"] = Funciones.sqlEscape(cme.NumeroExportadorConfiable);
                        drCommercioExteriorSAT["Incoterm"] = Funciones.sqlEscape(cme.Incoterm);
                        drCommercioExteriorSAT["MotivoTraslado"] = Funciones.sqlEscape(cme.MotivoTraslado);
                        // A missing CertificadoOrigen or Subdivision is stored as 0.
                        drCommercioExteriorSAT["CertificadoOrigen"] = (cme.CertificadoOrigen.HasValue) ? cme.CertificadoOrigen : 0;
                        drCommercioExteriorSAT["Subdivision"] = (cme.Subdivision.HasValue) ? cme.Subdivision : 0;
                        // A zero exchange rate is stored as 1. TotalUSD is stored as given,
                        // including zero.
                        drCommercioExteriorSAT["TipoCambioUSD"] = (cme.TipoCambioUSD != 0) ? cme.TipoCambioUSD : 1;
                        drCommercioExteriorSAT["TotalUSD"] = (cme.TotalUSD != 0) ? cme.TotalUSD : 0;
                        drCommercioExteriorSAT["Observaciones"] = Funciones.sqlEscape(cme.Observaciones);
                        // Propietario, Emisor, Receptor, Destinatario and each of their Domicilio
                        // objects must be set. A null one throws before this trade row is added,
                        // and rows from the earlier sections are then removed.
                        drCommercioExteriorSAT["Propietario_NumRegIdTrib"] = Funciones.sqlEscape(cme.Propietario.NumRegIdTrib);
                        // Propietario supplies only NumRegIdTrib and ResidenciaFiscal, and no
                        // Domicilio is read from it.
                        drCommercioExteriorSAT["Propietario_ResidenciaFiscal"] = Funciones.sqlEscape(cme.Propietario.ResidenciaFiscal);
                        // Emisor supplies a Curp and address fields but no NumRegIdTrib. Receptor
                        // adds NumRegIdTrib, and Destinatario adds Rfc and Nombre as well.
                        drCommercioExteriorSAT["Emisor_Curp"] = Funciones.sqlEscape(cme.Emisor.Curp);
                        drCommercioExteriorSAT["Emisor_Calle"] = Funciones.sqlEscape(cme.Emisor.Domicilio.Calle);
                        drCommercioExteriorSAT["Emisor_NumeroExterior"] = Funciones.sqlEscape(cme.Emisor.Domicilio.NumeroExterior);
                        drCommercioExteriorSAT["Emisor_NumeroInterior"] = Funciones.sqlEscape(cme.Emisor.Domicilio.NumeroInterior);
                        drCommercioExteriorSAT["Emisor_Colonia"] = Funciones.sqlEscape(cme.Emisor.Domicilio.Colonia);
                        drCommercioExteriorSAT["Emisor_Localidad"] = Funciones.sqlEscape(cme.Emisor.Domicilio.Localidad);
                        drCommercioExteriorSAT["Emisor_Referencia"] = Funciones.sqlEscape(cme.Emisor.Domicilio.Referencia);
                        drCommercioExteriorSAT["Emisor_Municipio"] = Funciones.sqlEscape(cme.Emisor.Domicilio.Municipio);
                        drCommercioExteriorSAT["Emisor_Estado"] = Funciones.sqlEscape(cme.Emisor.Domicilio.Estado);
                        drCommercioExteriorSAT["Emisor_Pais"] = Funciones.sqlEscape(cme.Emisor.Domicilio.Pais);
                        drCommercioExteriorSAT["Emisor_CodigoPostal"] = Funciones.sqlEscape(cme.Emisor.Domicilio.CodigoPostal);
                        drCommercioExteriorSAT["Receptor_Curp"] = Funciones.sqlEscape(cme.Receptor.Curp);
                        drCommercioExteriorSAT["Receptor_NumRegIdTrib"] = Funciones.sqlEscape(cme.Receptor.NumRegIdTrib);
                        drCommercioExteriorSAT["Receptor_Calle"] = Funciones.sqlEscape(cme.Receptor.Domicilio.Calle);
                        drCommercioExteriorSAT["Receptor_NumeroExterior"] = Funciones.sqlEscape(cme.Receptor.Domicilio.NumeroExterior);
                        drCommercioExteriorSAT["Receptor_NumeroInterior"] = Funciones.sqlEscape(cme.Receptor.Domicilio.NumeroInterior);
                        drCommercioExteriorSAT["Receptor_Colonia"] = Funciones.sqlEscape(cme.Receptor.Domicilio.Colonia);
                        drCommercioExteriorSAT["Receptor_Localidad"] = Funciones.sqlEscape(cme.Receptor.Domicilio.Localidad);
                        drCommercioExteriorSAT["Receptor_Referencia"] = Funciones.sqlEscape(cme.Receptor.Domicilio.Referencia);
                        drCommercioExteriorSAT["Receptor_Municipio"] = Funciones.sqlEscape(cme.Receptor.Domicilio.Municipio);
                        drCommercioExteriorSAT["Receptor_Estado"] = Funciones.sqlEscape(cme.Receptor.Domicilio.Estado);
                        drCommercioExteriorSAT["Receptor_Pais"] = Funciones.sqlEscape(cme.Receptor.Domicilio.Pais);
                        drCommercioExteriorSAT["Receptor_CodigoPostal"] = Funciones.sqlEscape(cme.Receptor.Domicilio.CodigoPostal);
                        drCommercioExteriorSAT["Destinatario_Curp"] = Funciones.sqlEscape(cme.Destinatario.Curp);
                        drCommercioExteriorSAT["Destinatario_NumRegIdTrib"] = Funciones.sqlEscape(cme.Destinatario.NumRegIdTrib);
                        drCommercioExteriorSAT["Destinatario_Rfc"] = Funciones.sqlEscape(cme.Destinatario.Rfc);
                        drCommercioExteriorSAT["Destinatario_Nombre"] = Funciones.sqlEscape(cme.Destinatario.Nombre);
                        drCommercioExteriorSAT["Destinatario_Calle"] = Funciones.sqlEscape(cme.Destinatario.Domicilio.Calle);
                        drCommercioExteriorSAT["Destinatario_NumeroExterior"] = Funciones.sqlEscape(cme.Destinatario.Domicilio.NumeroExterior);
                        drCommercioExteriorSAT["Destinatario_NumeroInterior"] = Funciones.sqlEscape(cme.Destinatario.Domicilio.NumeroInterior);
                        drCommercioExteriorSAT["Destinatario_Colonia"] = Funciones.sqlEscape(cme.Destinatario.Domicilio.Colonia);
                        drCommercioExteriorSAT["Destinatario_Localidad"] = Funciones.sqlEscape(cme.Destinatario.Domicilio.Localidad);
                        drCommercioExteriorSAT["Destinatario_Referencia"] = Funciones.sqlEscape(cme.Destinatario.Domicilio.Referencia);
                        drCommercioExteriorSAT["Destinatario_Municipio"] = Funciones.sqlEscape(cme.Destinatario.Domicilio.Municipio);
                        drCommercioExteriorSAT["Destinatario_Estado"] = Funciones.sqlEscape(cme.Destinatario.Domicilio.Estado);
                        drCommercioExteriorSAT["Destinatario_Pais"] = Funciones.sqlEscape(cme.Destinatario.Domicilio.Pais);
                        drCommercioExteriorSAT["Destinatario_CodigoPostal"] = Funciones.sqlEscape(cme.Destinatario.Domicilio.CodigoPostal);
                        // The trade row is added before its goods, so after the step below,
                        // IdComercioExteriorSAT - 1 points at it.
                        BooksList.Find(b => b.SATName.Equals("ComercioExterior")).DataContent.Rows.Add(drCommercioExteriorSAT);
                        // With the counter at 12, this row stores 12, the counter becomes 13, and
                        // each good below stores 12.
                        IdComercioExteriorSAT++;

                        #region "Mercancias"
                        // Each good adds one row and then its specific descriptions.
                        foreach (CLS_MercanciaSATInfo mms in cme.Mercancias)
                        {
                            DataRow drMercanciaSAT = BooksList.Find(b => b.SATName.Equals("ComercioExteriorMercancias")).DataContent.NewRow();
                            // IdComercioExteriorMercanciaSAT runs across trade rows and calls, not
                            // per trade row.
                            drMercanciaSAT["IdComercioExteriorMercancia"] = IdComercioExteriorMercanciaSAT;
                            // The counter advanced right after the trade row was added, so minus
                            // one is that row's id. Mercancias must not be null.
                            drMercanciaSAT["IdComercioExterior"] = (IdComercioExteriorSAT - 1);
                            drMercanciaSAT["Cve_ComercioExteriorMercancia"] = Cve_ComercioExteriorMercanciaSAT;
                            drMercanciaSAT["DateCreated"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                            drMercanciaSAT["UserCreatedBy"] = PROCNASA.GLOBAL.gUsuario.Iniciales;
                            drMercanciaSAT["IsChecked"] = false;
                            drMercanciaSAT["IsCanceled"] = false;
                            drMercanciaSAT["WasActive"] = true;
                            drMercanciaSAT["NoIdentificacion"] = Funciones.sqlEscape(mms.NoIdentificacion);
                            drMercanciaSAT["FraccionArancelaria"] = Funciones.sqlEscape(mms.FraccionArancelaria);
                            drMercanciaSAT["UnidadAduana"] = Funciones.sqlEscape(mms.UnidadAduana);
                            // CantidadAduana, ValorUnitarioAduana and ValorDolares are assigned as
                            // given, without conversion.
                            drMercanciaSAT["CantidadAduana"] = mms.CantidadAduana;
                            drMercanciaSAT["ValorUnitarioAduana"] = mms.ValorUnitarioAduana;
                            drMercanciaSAT["ValorDolares"] = mms.ValorDolares;
                            BooksList.Find(b => b.SATName.Equals("ComercioExteriorMercancias")).DataContent.Rows.Add(drMercanciaSAT);
                            // The increment comes before the description loop, so
                            // IdComercioExteriorMercanciaSAT - 1 there names this good. For a good
                            // stored as 20, the counter becomes 21 and its descriptions store 20.
                            IdComercioExteriorMercanciaSAT++;

                            #region MercanciasDescripEspecificas
                            foreach (CLS_DescipcionEspecificaSATInfo de in mms.DescripcionesEspecificas)
                            {
                                DataRow drMercanciaDescrip = BooksList.Find(b => b.SATName.Equals("ComercioExteriorMercanciasDescripcion")).DataContent.NewRow();
                                // IdMercanciaDescripcionEspecificaSAT runs across goods, trade
                                // rows and calls.
                                drMercanciaDescrip["IdMercanciaDescripcionEspecifica"] = IdMercanciaDescripcionEspecificaSAT;
                                // Minus one is the id of the goods row just added.
                                // DescripcionesEspecificas must not be null, while an empty list
                                // adds nothing.
                                drMercanciaDescrip["IdComercioExteriorMercancia"] = (IdComercioExteriorMercanciaSAT - 1);
                                drMercanciaDescrip["Cve_MercanciaDescripcionEspecifica"] = Cve_MercanciaDescripcionEspecificaSAT;
                                drMercanciaDescrip["DateCreated"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                                drMercanciaDescrip["UserCreatedBy"] = PROCNASA.GLOBAL.gUsuario.Iniciales;
                                drMercanciaDescrip["IsChecked"] = false;
                                drMercanciaDescrip["IsCanceled"] = false;
                                drMercanciaDescrip["WasActive"] = true;
                                // The four description fields are escaped, with no StringLimit
                                // call.
                                drMercanciaDescrip["Marca"] = Funciones.sqlEscape(de.Marca);
                                drMercanciaDescrip["Modelo"] = Funciones.sqlEscape(de.Modelo);
                                drMercanciaDescrip["SubModelo"] = Funciones.sqlEscape(de.SubModelo);
                                drMercanciaDescrip["NumeroSerie"] = Funciones.sqlEscape(de.NumeroSerie);
                                BooksList.Find(b => b.SATName.Equals("ComercioExteriorMercanciasDescripcion")).DataContent.Rows.Add(drMercanciaDescrip);
                                IdMercanciaDescripcionEspecificaSAT++;
                            }
                            #endregion
                        }
                        #endregion
                    }
                }
                #endregion
                #region Addendum MISATIX
                // The order number row is stored only when IsMISATIX is set and the addenda
                // carries a non-empty order number. Otherwise IdnumOrden does not move.
                if (IsMISATIX)
                {
                    if (AddendanumOrden != null && (!string.IsNullOrEmpty(AddendanumOrden.numOrden)))
                    {

                        DataRow numOrden_dr = BooksList.Find(b => b.SATName.Equals("numOrden")).DataContent.NewRow();
                        // IdnumOrden moves only when a row is written here.
                        numOrden_dr["IdnumOrden"] = IdnumOrden;
                        numOrden_dr["Cve_numOrden"] = Cve_numOrden;
                        numOrden_dr["DateCreated"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                        numOrden_dr["UserCreatedBy"] = PROCNASA.GLOBAL.gUsuario.Iniciales;
                        numOrden_dr["IsChecked"] = false;
                        numOrden_dr["IsCanceled"] = false;
                        numOrden_dr["WasActive"] = true;
                        // NumOrden and Id_uuid are assigned as given, with no sqlEscape call.
                        // Id_uuid comes from the addenda rather than from MaestraInfo.
                        numOrden_dr["NumOrden"] = AddendanumOrden.numOrden;
                        numOrden_dr["Id_uuid"] = AddendanumOrden.UUID;
                        BooksList.Find(b => b.SATName.Equals("numOrden")).DataContent.Rows.Add(numOrden_dr);
                        IdnumOrden++;
                    }
                }
                #endregion

                #region Vales De Despensa
                // The header row is written only when there is at least one detail. Detalles must
                // not be null whenever ValesDeDespensa is given.
                if (ValesDeDespensa != null && ValesDeDespensa.Detalles.Count > 0)
                {
                    // Because the detail count is checked first, an empty Detalles list writes no
                    // header and leaves IdValesDeDespensa unchanged.
                    DataRow ValesDeDespensa_dr = BooksList.Find(b => b.SATName.Equals("ValesDeDespensa")).DataContent.NewRow();
                    ValesDeDespensa_dr["IdValesDeDespensa"] = IdValesDeDespensa;
                    ValesDeDespensa_dr["Cve_ValesDeDespensa"] = Cve_ValesDeDespensa;
                    ValesDeDespensa_dr["DateCreated"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    ValesDeDespensa_dr["UserCreatedBy"] = PROCNASA.GLOBAL.gUsuario.Iniciales;
                    ValesDeDespensa_dr["IsChecked"] = false;
                    ValesDeDespensa_dr["IsCanceled"] = false;
                    ValesDeDespensa_dr["WasActive"] = true;
                    // Header fields are assigned as given, without sqlEscape or StringLimit.
                    ValesDeDespensa_dr["Version"] = ValesDeDespensa.version;
                    ValesDeDespensa_dr["TipoOperacion"] = ValesDeDespensa.tipoOperacion;
                    ValesDeDespensa_dr["RegistroPatronal"] = ValesDeDespensa.registroPatronal;
                    ValesDeDespensa_dr["NumeroCuenta"] = ValesDeDespensa.numeroDeCuenta;
                    ValesDeDespensa_dr["Total"] = ValesDeDespensa.total;
                    // The UUID is taken from ValesDeDespensa itself, and nothing here ties it to
                    // MaestraInfo.uuid.
                    ValesDeDespensa_dr["UUID"] = ValesDeDespensa.UUID;
                    BooksList.Find(b => b.SATName.Equals("ValesDeDespensa")).DataContent.Rows.Add(ValesDeDespensa_dr);
                    // The counter advances before the detail loop so that IdValesDeDespensa - 1
                    // below names this header.
                    IdValesDeDespensa++;



                    #region Vales De Despensa Detalle
                    foreach (CLS_ValesDeDespensaDET_Info detplt in ValesDeDespensa.Detalles)
                    {
                        DataRow ValesDeDespensaDET_dr = BooksList.Find(b => b.SATName.Equals("ValesDeDespensaDET")).DataContent.NewRow();
                        // IdValesDeDespensaDET runs across headers and calls.
                        ValesDeDespensaDET_dr["IdValesDeDespensaDET"] = IdValesDeDespensaDET;
                        // Minus one gives the header's id, since IdValesDeDespensa advanced right
                        // after the header row was added.
                        ValesDeDespensaDET_dr["IdValesDeDespensa"] = (IdValesDeDespensa - 1);
                        ValesDeDespensaDET_dr["Cve_ValesDeDespensaDET"] = Cve_ValesDeDespensaDET;
                        ValesDeDespensaDET_dr["DateCreated"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                        ValesDeDespensaDET_dr["UserCreatedBy"] = PROCNASA.GLOBAL.gUsuario.Iniciales;
                        // Like ComprobanteDetalle, this table gets a single IsActive flag.
                        ValesDeDespensaDET_dr["IsActive"] = true;
                        // Text fields are escaped, while fecha and importe are stored as given.
                        ValesDeDespensaDET_dr["identificador"] = Funciones.sqlEscape(detplt.identificador);
                        ValesDeDespensaDET_dr["fecha"] = detplt.fecha;
                        ValesDeDespensaDET_dr["rfc"] = Funciones.sqlEscape(detplt.rfc);
                        ValesDeDespensaDET_dr["curp"] = Funciones.sqlEscape(detplt.curp);
                        ValesDeDespensaDET_dr["nombre"] = Funciones.sqlEscape(detplt.nombre);
                        ValesDeDespensaDET_dr["numSeguridadSocial"] = Funciones.sqlEscape(detplt.numSeguridadSocial);
                        ValesDeDespensaDET_dr["importe"] = detplt.importe;
                        BooksList.Find(b => b.SATName.Equals("ValesDeDespensaDET")).DataContent.Rows.Add(ValesDeDespensaDET_dr);
                        IdValesDeDespensaDET++;
                    }
                    #endregion

                }


                #endregion
                // IdMaestra and IdComprobante advance only here, on the success path, so every row
                // of one invoice shares them. When an exception is thrown, these two stay
                // unchanged, while the other counters keep whatever increments they already made.
                // Rows added before the failure are removed from their tables.
                IdMaestra++;
                IdComprobante++;
                // No exception leaves this method, so callers tell success from failure only by
                // this returned value.
                return string.Empty;
            }
            catch (Exception ex)
            {
                // Only the message is returned, so the exception type and stack are lost. Rows
                // already added to the tables by this call are removed.
                if (rowCounts != null)
                {
                    // Every table in BooksList is walked, not only the ones this call touched. A
                    // table whose count did not change loses nothing.
                    for (int i = 0; i < rowCounts.Count; i++)
                    {
                        // The table is read by index, so it has to be the same list entry whose
                        // count was saved at rowCounts[i].
                        DataTable dt = BooksList[i].DataContent;
                        // Rows.Add appends at the end, so the rows from this call are the ones
                        // past the saved count, and they are removed newest first. A table saved
                        // at 120 rows that gained 3 has indexes 122, 121 and 120 removed, which
                        // brings it back to 120.
                        while (dt.Rows.Count > rowCounts[i])
                            dt.Rows.RemoveAt(dt.Rows.Count - 1);
                    }
                }
                // The values written into MaestraInfo at the top, including the empty defaults and
                // the first payment's date and amount, are not restored here.
                return ex.Message;
            }
        }


        #endregion
    }
}
