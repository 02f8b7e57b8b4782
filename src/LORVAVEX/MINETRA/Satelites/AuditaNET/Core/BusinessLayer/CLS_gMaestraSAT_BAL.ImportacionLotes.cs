/*
 * Imports one CFDI invoice XML file, version 3.3 or otherwise treated as 3.2, into a batch of
 * in-memory DataTables that the caller owns and passes in by reference. The file is validated and
 * then parsed into a version-specific Comprobante object, which fills the gMaestra and
 * gComprobante objects and collects taxes and payments on a single CLS_IoXML_BAL instance.
 * CLS_gMaestraSAT_DAL.Save3 then appends the rows. For documents whose Origen is "Factura", a
 * payroll (nómina) receipt is also built, added to dtRecibos and written back onto the last
 * gMaestra row. The running id counters are ref parameters, so the caller's values continue from
 * one file to the next within a batch.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.DataLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects.DefaultBooks;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Complementos.Pagos;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.BusinessLayer;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects.cfdv3_2;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects.cfdv3_3;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects.RelacionDocumentos;
using LORVAVEX.PROCNASA.GLOBAL;
using FILE = System.IO.File;
using XmlElement = System.Xml.XmlElement;
using XmlTextReader = System.Xml.XmlTextReader;
using XmlNodeType = System.Xml.XmlNodeType;


#endregion

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer
{
    public partial class CLS_gMaestraSAT_BAL : CLS_gMaestraBAL
    {
        /// <summary>
        /// Importación de xml con versión 3.2 o 3.3.
        /// </summary>
        public string ImportComprobante2(ref CLS_gMaestraInfo gMaestraInfo, ref CLS_BitacoraInfo BitacoraInfo, CLS_CompaniaInfo CompanyInfo, FileInfo file, DataRow ResultRow, ref DataTable dtGmaestrasat, ref DataTable dtComprobantesH, ref DataTable dtComprobantesD, ref DataTable dtImpuestosTras, ref DataTable dtImpuestosRet, ref DataTable dtPagos, ref DataTable dtPagosDocs, ref DataTable dtPagosImpuestos, ref DataTable dtPagosTraslados, ref DataTable dtPagosRetenciones, ref DataTable dtRecibos, int maestra, int comprob, ref int idimptras, ref int idimpret, ref int idpago, ref int idpagodoc, ref int idpagoimp, ref int idpagoimpret, ref int idpagoimptras, ref int idrecibo)
        {
            // The returned message stays empty on every path shown. Failures are reported only
            // through ResultRow["gmaestra_Aerrorimportacion"] in the catch block.
            var importmessage = string.Empty;
            try
            {
                // A fresh log object replaces the caller's instance through the ref parameter on
                // every call. The version branch below passes this new object into GetXMLInfo or
                // GetXMLInfo3_3, so each file starts with its own log state.
                BitacoraInfo = new CLS_BitacoraInfo();
                CLS_IoXML_BAL ioxml = new CLS_IoXML_BAL
                {
                    DalvatixInfo = CompanyInfo
                };
                // If validation fails, nothing is read or saved, ResultRow is not touched, and the
                // method returns the empty message. A rejected file therefore leaves no trace in
                // the tables.
                if (ioxml.IsValid(file.FullName))
                {
                    // The raw XML text is stored on gMaestraInfo before anything else because
                    // GetVersionComprobante reads the version from this text rather than from the
                    // file.
                    gMaestraInfo.XML = ioxml.ReadTextFile(file.FullName);
                    // This creates the base gComprobante object from gMaestraInfo with no source
                    // comprobante. Each version branch then passes it back in to be completed.
                    var gComprobanteInfo =
                        CLS_IoXMLBAL.CreategComprobanteObject(null, gMaestraInfo);
                    // Both version objects are created up front so that the "Factura" block can
                    // refer to comprobante33 whichever branch ran. Only the one matching the
                    // version is loaded from the file.
                    Guardata.Core.EntityObjects.cfdv3_3.Comprobante comprobante33 = new Guardata.Core.EntityObjects.cfdv3_3.Comprobante();
                    var comprobante32 = new Guardata.Core.EntityObjects.cfdv3_2.Comprobante();
                    // Only the exact string "3.3" selects the 3.3 path. Any other value, including
                    // an empty or unexpected one, falls through to the 3.2 loader.
                    var version = GetVersionComprobante(gMaestraInfo.XML);
                    if (version == "3.3")
                    {
                        // The 3.3 path loads the typed object, copies its data into gMaestraInfo,
                        // registers local transfer taxes on ioxml, and then completes
                        // gComprobanteInfo. Unlike the 3.2 path, it makes no separate ISH tax
                        // call.
                        comprobante33 = Guardata.Core.EntityObjects.cfdv3_3.Comprobante.LoadFromFile(file.FullName);
                        //Actualiza datos del objeto gMaestra con los datos del comprobante 33
                        gMaestraInfo = ioxml.GetXMLInfo3_3(gMaestraInfo, comprobante33, BitacoraInfo);
                        //Actualiza datos del objeto gcomprobante con los datos del comprobante 33
                        ioxml.SetTrasladosLocales33(comprobante33);
                        gComprobanteInfo = ioxml.CreategComprobanteObject3_3(gComprobanteInfo, comprobante33, file.FullName);
                       
                    }
                    else
                    {
                        //carga objeto comprobante v3.2
                        comprobante32 = Guardata.Core.EntityObjects.cfdv3_2.Comprobante.LoadFromFile(file.FullName);
                        //Actualiza datos del objeto gMaestra con los datos del comprobante 32
                        gMaestraInfo = ioxml.GetXMLInfo(gMaestraInfo, comprobante32, BitacoraInfo);
                        // ISH tax handling exists only on the 3.2 path and updates gMaestraInfo in
                        // place through ref, after GetXMLInfo has replaced it.
                        ioxml.SetImpuestoISH(ref gMaestraInfo, comprobante32);
                        //Actualiza datos del objeto gcomprobante con los datos del comprobante 32
                        ioxml.SetTrasladosLocales32(comprobante32);
                        // The 3.2 gComprobante builder is called statically on CLS_IoXMLBAL, while
                        // the 3.3 builder is an instance call on ioxml. Both receive the file
                        // path.
                        gComprobanteInfo = CLS_IoXMLBAL.CreategComprobanteObject(gComprobanteInfo, comprobante32, file.FullName);
                    }

                    // Recupera información de impuestos
                    var impuestosTraslados = ioxml.GetImpuestosTrasladados();
                    // The withheld-tax and payment collections are read from the same ioxml
                    // instance that the version branch just used, and only after that branch has
                    // run.
                    var impuestosRetenidos = ioxml.GetImpuestosRetenidos();
                    // Pagos is handed to Save3 as its own argument, separate from the tax lists.
                    // Save3 uses it with the payment tables and their id counters.
                    var pagos = ioxml.GetPagos();

                    // A new data-layer object is created for each file. The state that persists
                    // across the batch lives only in the ref DataTables and counters.
                    CLS_gMaestraSAT_DAL gmaestrasaSatDal = new CLS_gMaestraSAT_DAL();

                    // Save3 appends this file's rows to the shared tables and advances the ref id
                    // counters. maestra and comprob are passed by value, so the caller must
                    // advance them itself. The "Factura" block below relies on Save3 having added
                    // this file's gMaestra row as the last row of dtGmaestrasat.
                    gmaestrasaSatDal.Save3(gMaestraInfo, gComprobanteInfo, impuestosTraslados, impuestosRetenidos, ref dtGmaestrasat, ref dtComprobantesH, ref dtComprobantesD, ref dtImpuestosTras, ref dtImpuestosRet, ref dtPagos, ref dtPagosDocs, ref dtPagosImpuestos, ref dtPagosTraslados, ref dtPagosRetenciones, maestra, comprob, ref idimptras, ref idimpret, ref idpago, ref idpagodoc, ref idpagoimp, ref idpagoimpret, ref idpagoimptras, pagos);


                    // The payroll receipt processing runs only when Origen equals "Factura"
                    // exactly. Other origins stop after Save3.
                    if (gMaestraInfo.Origen == "Factura")
                    {
                        // leyenda receives cuniqueid from each receipt header row. It stays empty
                        // when no book dataset is produced, and that empty value is still written
                        // to the gMaestra row.
                        string leyenda = string.Empty;
                        CLS_ReciboSAT_BAL reciboSatBal = new CLS_ReciboSAT_BAL();
                        // The receipt helpers below take a 3.2 Comprobante, so a 3.3 document is
                        // first projected into that shape. A 3.2 document is used directly.
                        Guardata.Core.EntityObjects.cfdv3_2.Comprobante compRec = new Guardata.Core.EntityObjects.cfdv3_2.Comprobante();
                        if (version == "3.3")
                        {
                            compRec.Complemento = new Guardata.Core.EntityObjects.cfdv3_2.ComprobanteComplemento();
                            // The complement elements carry the nómina nodes that the 1.2 account
                            // lookup scans later, so they must be carried over into the 3.2-shaped
                            // copy.
                            compRec.Complemento.Any = comprobante33.Complemento.Any;
                            compRec.Emisor = new Guardata.Core.EntityObjects.cfdv3_2.ComprobanteEmisor();
                            compRec.Emisor.rfc = comprobante33.Emisor.Rfc;
                            compRec.Emisor.nombre = comprobante33.Emisor.Nombre;
                            compRec.Receptor = new Guardata.Core.EntityObjects.cfdv3_2.ComprobanteReceptor();
                            compRec.Receptor.rfc = comprobante33.Receptor.Rfc;
                            compRec.Receptor.nombre = comprobante33.Receptor.Nombre;
                            // The 3.2 receiver address is filled with empty strings for every
                            // field, presumably so that later code reading Domicilio does not find
                            // nulls.
                            compRec.Receptor.Domicilio = new Guardata.Core.EntityObjects.cfdv3_2.t_Ubicacion();
                            compRec.Receptor.Domicilio.calle = string.Empty;
                            compRec.Receptor.Domicilio.noExterior = string.Empty;
                            compRec.Receptor.Domicilio.noInterior = string.Empty;
                            compRec.Receptor.Domicilio.referencia = string.Empty;
                            compRec.Receptor.Domicilio.colonia = string.Empty;
                            compRec.Receptor.Domicilio.localidad = string.Empty;
                            compRec.Receptor.Domicilio.municipio = string.Empty;
                            compRec.Receptor.Domicilio.estado = string.Empty;
                            compRec.Receptor.Domicilio.pais = string.Empty;
                            compRec.Receptor.Domicilio.codigoPostal = string.Empty;
                            compRec.serie = comprobante33.Serie;
                            compRec.folio = comprobante33.Folio;
                            compRec.Moneda = comprobante33.Moneda;
                            // TipoCambio is converted with ToString(), so the text follows the
                            // current culture's number formatting.
                            compRec.TipoCambio = comprobante33.TipoCambio.ToString();
                            // The 3.3 MetodoPago and FormaPago values are placed directly into
                            // metodoDePago and formaDePago with no mapping between the two
                            // versions' code sets.
                            compRec.metodoDePago = comprobante33.MetodoPago;
                            compRec.condicionesDePago = comprobante33.CondicionesDePago;
                            compRec.formaDePago = comprobante33.FormaPago;
                            compRec.subTotal = comprobante33.SubTotal;
                            compRec.total = comprobante33.Total;
                            compRec.Conceptos = new List<Guardata.Core.EntityObjects.cfdv3_2.ComprobanteConcepto>();
                            // Each 3.3 concept is copied field by field. ClaveUnidad goes into the
                            // 3.2 unidad field, and the 3.3 Unidad attribute is not used.
                            foreach (Guardata.Core.EntityObjects.cfdv3_3.ComprobanteConcepto row in comprobante33.Conceptos)
                            {
                                Guardata.Core.EntityObjects.cfdv3_2.ComprobanteConcepto crow = new Guardata.Core.EntityObjects.cfdv3_2.ComprobanteConcepto();
                                crow.cantidad = row.Cantidad;
                                crow.descripcion = row.Descripcion;
                                crow.importe = row.Importe;
                                crow.noIdentificacion = row.NoIdentificacion;
                                crow.unidad = row.ClaveUnidad;
                                crow.valorUnitario = row.ValorUnitario;
                                compRec.Conceptos.Add(crow);
                            }
                            // Indexing Conceptos[0] requires at least one concept. With none, this
                            // line throws and the error goes to ResultRow, after Save3 has already
                            // added this file's rows.
                            compRec.Conceptos[0].descripcion = comprobante33.Conceptos[0].Descripcion;
                        }
                        else
                        {
                            // For 3.2 documents, compRec is the same object loaded earlier. The
                            // receipt helpers operate on that instance directly, without a copy.
                            compRec = comprobante32;
                        }
                        CLS_BookDataset bookDataset = null;
                        var cadena = string.Empty;
                        var tipoNom = string.Empty;

                        // The whole file is also loaded as an untyped DataSet so the nómina
                        // version and dates can be read from a "Nomina" table inferred from the
                        // XML element names.
                        DataSet dataSet = new DataSet();

                        // DTDs are ignored and no XmlResolver is set, so loading the DataSet does
                        // not fetch external resources referenced by the document.
                        using (XmlReader xmlReader = XmlReader.Create(file.FullName, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }))
                        {
                            dataSet.ReadXml(xmlReader);
                        }

                        // A payroll receipt is built only when a non-empty "Nomina" table with a
                        // "Version" column exists. Otherwise bookDataset stays null, cadena and
                        // tipoNom stay empty, and only the gMaestra row update and the
                        // FillgMaestraObjectWithRecibo call below still run.
                        if (dataSet != null && dataSet.Tables.Contains("Nomina") && dataSet.Tables["Nomina"].Rows.Count > 0 && dataSet.Tables["Nomina"].Columns.Contains("Version"))
                        {
                            // Only the first Nomina row's Version is checked. "1.2" takes the 1.2
                            // path, and any other value is treated as 1.1.
                            if (dataSet.Tables["Nomina"].Rows[0]["Version"].ToString() == "1.2")
                            {
                                tipoNom = "1.2";
                                bookDataset = reciboSatBal.GetNomina12BookDataSet(file.FullName, compRec, gMaestraInfo.uuid);

                                string account = string.Empty;
                                // For nómina 1.2, the bank is not in the Nomina table itself, so
                                // it is read from the Banco attribute of the nomina12:Receptor
                                // element inside the complement.
                                if (compRec.Complemento.Any != null && compRec.Complemento.Any.Count > 0)
                                {
                                    // Every complement element is scanned. If several
                                    // nomina12:Nomina elements match, account ends up holding the
                                    // Banco value from the last one.
                                    foreach (XmlElement element in compRec.Complemento.Any)
                                    {
                                        if (element.Name == "nomina12:Nomina" && element.GetElementsByTagName("nomina12:Receptor").Count > 0)
                                        {
                                            // The first Receptor element's outer XML is parsed as
                                            // a fragment into a small DataSet. The Receptor
                                            // attributes become columns of Tables[0], so a
                                            // Receptor without Banco throws here and the error
                                            // goes to ResultRow.
                                            XmlTextReader readxml = new XmlTextReader(element.GetElementsByTagName("nomina12:Receptor").Item(0).OuterXml, XmlNodeType.Element, null);
                                            var datasetnom = new DataSet();
                                            datasetnom.ReadXml(readxml);
                                            account = datasetnom.Tables[0].Rows[0]["Banco"].ToString();
                                        }
                                    }
                                }

                                // The legend text interpolates the receiver RFC, the account,
                                // FechaPago and FechaFinalPago (each parsed with
                                // Convert.ToDateTime and reformatted as dd/MM/yyyy), and the first
                                // concept description. A missing or unparsable date column throws
                                // into the catch block.
                                cadena = string.Format("Acreditar al RFC {0} y cuenta {1} lo correspondiente por el pago de nómina del periodo del {2} al {3} por {4}", compRec.Receptor.rfc, account, Convert.ToDateTime(dataSet.Tables["Nomina"].Rows[0]["FechaPago"]).ToString("dd/MM/yyyy"), Convert.ToDateTime(dataSet.Tables["Nomina"].Rows[0]["FechaFinalPago"]).ToString("dd/MM/yyyy"), compRec.Conceptos[0].descripcion);
                            }
                            else
                            {
                                tipoNom = "1.1";
                                // Nómina 1.1 uses its own book builder. Here Banco is read
                                // directly from the first Nomina row, and a missing column makes
                                // the indexer throw.
                                bookDataset = reciboSatBal.GetNominaBookDataSet(file.FullName, compRec, gMaestraInfo.uuid);
                                cadena = string.Format("Acreditar al RFC {0} y cuenta {1} lo correspondiente por el pago de nómina del periodo del {2} al {3} por {4}", compRec.Receptor.rfc, dataSet.Tables["Nomina"].Rows[0]["Banco"], Convert.ToDateTime(dataSet.Tables["Nomina"].Rows[0]["FechaPago"]).ToString("dd/MM/yyyy"), Convert.ToDateTime(dataSet.Tables["Nomina"].Rows[0]["FechaFinalPago"]).ToString("dd/MM/yyyy"), compRec.Conceptos[0].descripcion);
                            }
                        }

                        // Each header row of the book dataset becomes one dtRecibos row. Any
                        // column that the header table lacks is stored as DBNull, so header tables
                        // with different shapes are tolerated.
                        if (bookDataset != null)
                        {
                            foreach (DataRow row in bookDataset.HeaderTable.Rows)
                            {
                                var newRow = dtRecibos.NewRow();
                                // The row takes the current idrecibo and the counter is
                                // incremented after the row is filled. For example, a start value
                                // of 10 with three header rows gives ids 10, 11 and 12 and leaves
                                // the caller's counter at 13.
                                newRow["idrecibo"] = idrecibo;
                                newRow["iddocumento"] = 0;
                                // The receipt date is today's local date written as a yyyy-MM-dd
                                // string, not a value taken from the XML.
                                newRow["ffecha"] = DateTime.Now.ToString("yyyy-MM-dd");
                                // The user initials come from gUsuario, which this method uses but
                                // never assigns.
                                newRow["dusuario"] = gUsuario.Iniciales;
                                newRow["nsaldo"] = 0;
                                newRow["iddocnasa"] = 0;
                                // The fixed values iddocumento 0, nsaldo 0, iddocnasa 0 and
                                // cpaquete 1 are written regardless of the header row's contents.
                                newRow["cpaquete"] = 1;
                                newRow["ctblasoc"] = row.Table.Columns.Contains("ctblasoc") ? row["ctblasoc"] : DBNull.Value;
                                newRow["cnomasoc"] = row.Table.Columns.Contains("cnomasoc") ? row["cnomasoc"] : DBNull.Value;
                                newRow["ftblasoc"] = row.Table.Columns.Contains("ftblasoc") ? row["ftblasoc"] : DBNull.Value;
                                newRow["ccodigoconcepto"] = row.Table.Columns.Contains("ccodigoconcepto") ? row["ccodigoconcepto"] : DBNull.Value;
                                newRow["cnomcon"] = row.Table.Columns.Contains("cnomcon") ? row["cnomcon"] : DBNull.Value;
                                newRow["cuuid"] = row.Table.Columns.Contains("cuuid") ? row["cuuid"] : DBNull.Value;
                                newRow["clybusard"] = row.Table.Columns.Contains("clybusard") ? row["clybusard"] : DBNull.Value;
                                newRow["cnomlyb"] = row.Table.Columns.Contains("cnomlyb") ? row["cnomlyb"] : DBNull.Value;
                                newRow["cnumctr"] = row.Table.Columns.Contains("cnumctr") ? row["cnumctr"] : DBNull.Value;
                                newRow["clybact"] = row.Table.Columns.Contains("clybact") ? row["clybact"] : DBNull.Value;
                                // cnomencarguser receives the legend built above, not the header's
                                // own value. It is empty for documents without a Nomina table.
                                newRow["cnomencarguser"] = cadena;
                                newRow["cnomlybact"] = row.Table.Columns.Contains("cnomlybact") ? row["cnomlybact"] : DBNull.Value;
                                newRow["crfcmoral"] = row.Table.Columns.Contains("crfcmoral") ? row["crfcmoral"] : DBNull.Value;
                                newRow["cnommoral"] = row.Table.Columns.Contains("cnommoral") ? row["cnommoral"] : DBNull.Value;
                                newRow["cdescomcli"] = row.Table.Columns.Contains("cdescomcli") ? row["cdescomcli"] : DBNull.Value;
                                newRow["cclvprod"] = row.Table.Columns.Contains("cclvprod") ? row["cclvprod"] : DBNull.Value;
                                newRow["cclvequiv"] = row.Table.Columns.Contains("cclvequiv") ? row["cclvequiv"] : DBNull.Value;
                                newRow["cbancocli"] = row.Table.Columns.Contains("cbancocli") ? row["cbancocli"] : DBNull.Value;
                                newRow["cnombancocli"] = row.Table.Columns.Contains("cnombancocli") ? row["cnombancocli"] : DBNull.Value;
                                newRow["cembacli"] = row.Table.Columns.Contains("cembacli") ? row["cembacli"] : DBNull.Value;
                                newRow["cmonedaextcli"] = row.Table.Columns.Contains("cmonedaextcli") ? row["cmonedaextcli"] : DBNull.Value;
                                newRow["ctmonlis32"] = row.Table.Columns.Contains("ctmonlis32") ? row["ctmonlis32"] : DBNull.Value;
                                newRow["crenprod"] = row.Table.Columns.Contains("crenprod") ? row["crenprod"] : DBNull.Value;
                                newRow["cgroupprod"] = row.Table.Columns.Contains("cgroupprod") ? row["cgroupprod"] : DBNull.Value;
                                newRow["ccodigounicli"] = row.Table.Columns.Contains("ccodigounicli") ? row["ccodigounicli"] : DBNull.Value;
                                newRow["ccodigointercli"] = row.Table.Columns.Contains("ccodigointercli") ? row["ccodigointercli"] : DBNull.Value;
                                newRow["ccodigoarancli"] = row.Table.Columns.Contains("ccodigoarancli") ? row["ccodigoarancli"] : DBNull.Value;
                                newRow["cumfiscli"] = row.Table.Columns.Contains("cumfiscli") ? row["cumfiscli"] : DBNull.Value;
                                newRow["cnumlocdescli"] = row.Table.Columns.Contains("cnumlocdescli") ? row["cnumlocdescli"] : DBNull.Value;
                                newRow["cnumlocorigcli"] = row.Table.Columns.Contains("cnumlocorigcli") ? row["cnumlocorigcli"] : DBNull.Value;
                                newRow["idunicampclidesc"] = row.Table.Columns.Contains("idunicampclidesc") ? row["idunicampclidesc"] : DBNull.Value;
                                newRow["cnommrcli"] = row.Table.Columns.Contains("cnommrcli") ? row["cnommrcli"] : DBNull.Value;
                                newRow["cuuidprov"] = row.Table.Columns.Contains("cuuidprov") ? row["cuuidprov"] : DBNull.Value;
                                newRow["cnominst"] = row.Table.Columns.Contains("cnominst") ? row["cnominst"] : DBNull.Value;
                                newRow["crfcprov"] = row.Table.Columns.Contains("crfcprov") ? row["crfcprov"] : DBNull.Value;
                                newRow["cnomcprov"] = row.Table.Columns.Contains("cnomcprov") ? row["cnomcprov"] : DBNull.Value;
                                newRow["cconfimp"] = row.Table.Columns.Contains("cconfimp") ? row["cconfimp"] : DBNull.Value;
                                newRow["cimpven"] = row.Table.Columns.Contains("cimpven") ? row["cimpven"] : DBNull.Value;
                                newRow["ctaild"] = row.Table.Columns.Contains("ctaild") ? row["ctaild"] : DBNull.Value;
                                newRow["cpedimp"] = row.Table.Columns.Contains("cpedimp") ? row["cpedimp"] : DBNull.Value;
                                newRow["cpedgen"] = row.Table.Columns.Contains("cpedgen") ? row["cpedgen"] : DBNull.Value;
                                newRow["cperadu"] = row.Table.Columns.Contains("cperadu") ? row["cperadu"] : DBNull.Value;
                                newRow["ccliext"] = row.Table.Columns.Contains("ccliext") ? row["ccliext"] : DBNull.Value;
                                newRow["ccaltrib"] = row.Table.Columns.Contains("ccaltrib") ? row["ccaltrib"] : DBNull.Value;
                                newRow["ndocumento"] = row.Table.Columns.Contains("ndocumento") ? row["ndocumento"] : DBNull.Value;
                                newRow["actcont"] = row.Table.Columns.Contains("actcont") ? row["actcont"] : DBNull.Value;
                                newRow["proympres"] = row.Table.Columns.Contains("proympres") ? row["proympres"] : DBNull.Value;
                                newRow["aperiodoef"] = row.Table.Columns.Contains("aperiodoef") ? row["aperiodoef"] : DBNull.Value;
                                newRow["asignant"] = row.Table.Columns.Contains("asignant") ? row["asignant"] : DBNull.Value;
                                newRow["aasigalca"] = row.Table.Columns.Contains("aasigalca") ? row["aasigalca"] : DBNull.Value;
                                newRow["asaldoini"] = row.Table.Columns.Contains("asaldoini") ? row["asaldoini"] : DBNull.Value;
                                newRow["afacfconc"] = row.Table.Columns.Contains("afacfconc") ? row["afacfconc"] : DBNull.Value;
                                newRow["anocobrab"] = row.Table.Columns.Contains("anocobrab") ? row["anocobrab"] : DBNull.Value;
                                newRow["aresguardo"] = row.Table.Columns.Contains("aresguardo") ? row["aresguardo"] : DBNull.Value;
                                newRow["aretgarant"] = row.Table.Columns.Contains("aretgarant") ? row["aretgarant"] : DBNull.Value;
                                newRow["auuid"] = row.Table.Columns.Contains("auuid") ? row["auuid"] : DBNull.Value;
                                newRow["adescuentos"] = row.Table.Columns.Contains("adescuentos") ? row["adescuentos"] : DBNull.Value;
                                newRow["cuniqueid"] = row.Table.Columns.Contains("cuniqueid") ? row["cuniqueid"] : DBNull.Value;
                                // leyenda is read back from the cuniqueid value just stored,
                                // trimmed. DBNull becomes an empty string, and with several header
                                // rows the last row's value is what reaches the gMaestra row.
                                leyenda = newRow["cuniqueid"].ToString().Trim();
                                newRow["apercepcion"] = row.Table.Columns.Contains("apercepcion") ? row["apercepcion"] : DBNull.Value;
                                newRow["atotalpercep"] = row.Table.Columns.Contains("atotalpercep") ? row["atotalpercep"] : DBNull.Value;
                                newRow["atotaldeduc"] = row.Table.Columns.Contains("atotaldeduc") ? row["atotaldeduc"] : DBNull.Value;
                                newRow["aiva"] = row.Table.Columns.Contains("aiva") ? row["aiva"] : DBNull.Value;
                                newRow["aperiodorec"] = row.Table.Columns.Contains("aperiodorec") ? row["aperiodorec"] : DBNull.Value;
                                // asueldo is always 0 here, and aidcfd links the receipt to the
                                // comprobante id the caller passed in as comprob.
                                newRow["asueldo"] = 0;
                                newRow["aidcfd"] = comprob;
                                newRow["aanticipos"] = row.Table.Columns.Contains("aanticipos") ? row["aanticipos"] : DBNull.Value;
                                newRow["afactoriva"] = row.Table.Columns.Contains("afactoriva") ? row["afactoriva"] : DBNull.Value;
                                newRow["acfactip"] = row.Table.Columns.Contains("acfactip") ? row["acfactip"] : DBNull.Value;
                                newRow["aificruc"] = row.Table.Columns.Contains("aificruc") ? row["aificruc"] : DBNull.Value;
                                newRow["aglonificonc"] = row.Table.Columns.Contains("aglonificonc") ? row["aglonificonc"] : DBNull.Value;
                                newRow["aiscbol"] = row.Table.Columns.Contains("aiscbol") ? row["aiscbol"] : DBNull.Value;
                                newRow["aiiefpbol"] = row.Table.Columns.Contains("aiiefpbol") ? row["aiiefpbol"] : DBNull.Value;
                                newRow["aivabol"] = row.Table.Columns.Contains("aivabol") ? row["aivabol"] : DBNull.Value;
                                newRow["aivabolctip"] = row.Table.Columns.Contains("aivabolctip") ? row["aivabolctip"] : DBNull.Value;
                                newRow["aivadol"] = row.Table.Columns.Contains("aivadol") ? row["aivadol"] : DBNull.Value;
                                newRow["aipdol"] = row.Table.Columns.Contains("aipdol") ? row["aipdol"] : DBNull.Value;
                                newRow["aretenpag"] = row.Table.Columns.Contains("aretenpag") ? row["aretenpag"] : DBNull.Value;
                                newRow["aperiodop"] = row.Table.Columns.Contains("aperiodop") ? row["aperiodop"] : DBNull.Value;
                                newRow["aptoop"] = row.Table.Columns.Contains("aptoop") ? row["aptoop"] : DBNull.Value;
                                newRow["axml"] = row.Table.Columns.Contains("axml") ? row["axml"] : DBNull.Value;
                                newRow["aretginc"] = row.Table.Columns.Contains("aretginc") ? row["aretginc"] : DBNull.Value;
                                newRow["aivagen"] = row.Table.Columns.Contains("aivagen") ? row["aivagen"] : DBNull.Value;
                                newRow["aivahue"] = row.Table.Columns.Contains("aivahue") ? row["aivahue"] : DBNull.Value;
                                newRow["acostafact"] = row.Table.Columns.Contains("acostafact") ? row["acostafact"] : DBNull.Value;
                                newRow["acostneto"] = row.Table.Columns.Contains("acostneto") ? row["acostneto"] : DBNull.Value;
                                newRow["aretencion"] = row.Table.Columns.Contains("aretencion") ? row["aretencion"] : DBNull.Value;
                                newRow["aisr"] = row.Table.Columns.Contains("aisr") ? row["aisr"] : DBNull.Value;
                                newRow["aifechayhora"] = row.Table.Columns.Contains("aifechayhora") ? row["aifechayhora"] : DBNull.Value;
                                newRow["aifoliovalidado"] = row.Table.Columns.Contains("aifoliovalidado") ? row["aifoliovalidado"] : DBNull.Value;
                                newRow["atipocambioid"] = row.Table.Columns.Contains("atipocambioid") ? row["atipocambioid"] : DBNull.Value;
                                newRow["aivaundpomen"] = row.Table.Columns.Contains("aivaundpomen") ? row["aivaundpomen"] : DBNull.Value;
                                newRow["aivaundantpomen"] = row.Table.Columns.Contains("aivaundantpomen") ? row["aivaundantpomen"] : DBNull.Value;
                                newRow["aivaacredpomen"] = row.Table.Columns.Contains("aivaacredpomen") ? row["aivaacredpomen"] : DBNull.Value;
                                newRow["atimbradoCFD"] = row.Table.Columns.Contains("atimbradoCFD") ? row["atimbradoCFD"] : DBNull.Value;
                                newRow["acuentaspago"] = row.Table.Columns.Contains("acuentaspago") ? row["acuentaspago"] : DBNull.Value;
                                newRow["amcreada"] = row.Table.Columns.Contains("amcreada") ? row["amcreada"] : DBNull.Value;
                                newRow["aumod"] = row.Table.Columns.Contains("aumod") ? row["aumod"] : DBNull.Value;
                                newRow["adnumpol"] = row.Table.Columns.Contains("adnumpol") ? row["adnumpol"] : DBNull.Value;
                                newRow["acfecven"] = row.Table.Columns.Contains("acfecven") ? row["acfecven"] : DBNull.Value;
                                newRow["acprespol"] = row.Table.Columns.Contains("acprespol") ? row["acprespol"] : DBNull.Value;
                                newRow["afechadev"] = row.Table.Columns.Contains("afechadev") ? row["afechadev"] : DBNull.Value;
                                newRow["anfechaap"] = row.Table.Columns.Contains("anfechaap") ? row["anfechaap"] : DBNull.Value;
                                newRow["akfechaaut"] = row.Table.Columns.Contains("akfechaaut") ? row["akfechaaut"] : DBNull.Value;
                                idrecibo = idrecibo + 1;
                                // The row is added only after every column has been set. An
                                // exception partway through a row leaves it out of dtRecibos,
                                // though earlier rows stay added.
                                dtRecibos.Rows.Add(newRow);
                            }
                        }
                        // The last row of dtGmaestrasat is assumed to belong to this file because
                        // Save3 appended it. If the table were empty, Count - 1 would be -1 and
                        // the indexer would throw into the catch block.
                        dtGmaestrasat.Rows[dtGmaestrasat.Rows.Count - 1]["cnomencarguser"] = cadena;
                        // ctblasoc on the gMaestra row holds the first concept description, the
                        // same text used at the end of the legend.
                        dtGmaestrasat.Rows[dtGmaestrasat.Rows.Count - 1]["ctblasoc"] = compRec.Conceptos[0].descripcion;
                        dtGmaestrasat.Rows[dtGmaestrasat.Rows.Count - 1]["cuniqueid"] = leyenda;
                        // The 1.2 filler receives no uuid, while the other branch passes
                        // gMaestraInfo.uuid. Documents with tipoNom empty (no Nomina table) also
                        // take the else branch.
                        if (tipoNom == "1.2")
                        {
                            // Both fillers read ioxml.ActualDataSet and update gMaestraInfo
                            // through ref. This happens after the rows were saved, so the changes
                            // reach the caller's object but not the rows Save3 already wrote.
                            reciboSatBal.FillgMaestraObjectWithRecibo12(ref gMaestraInfo, compRec, ioxml.ActualDataSet);
                        }
                        else
                        {
                            reciboSatBal.FillgMaestraObjectWithRecibo(ref gMaestraInfo, compRec, ioxml.ActualDataSet, gMaestraInfo.uuid);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // Every exception is caught here, including invalid data, missing columns and
                // index errors. Its message is recorded only when a result row was supplied, and
                // any rows added to the tables before the failure remain in them.
                if (ResultRow != null)
                {
                    ResultRow["gmaestra_Aerrorimportacion"] = ex.Message;
                }
            }
            // The caller receives the message variable unchanged, which is an empty string, and
            // must inspect ResultRow to learn whether the import failed.
            return importmessage;

        }
    }
}
