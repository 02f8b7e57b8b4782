/*
 * Reads supplier and client tax IDs (RFC) through CLS_Articulo69BDAL, checks them against a remote
 * Articulo 69-B service, and turns the results into tables, plain-text email bodies, email
 * templates, book and template structures, and Excel workbooks. Most query methods pass straight
 * through to the shared Articulo69Dal, so the ConnectionString set on this instance applies to all
 * of them. The main flow is SendEmailResult: it loads company and mail configuration and calls
 * GetListaNegra, which visits each listed company division and fills dtListaNegra, dsListaNeg and
 * dsFacturas. It then calls crearArchivoListaNegra to write the workbook, attaches that file and
 * sends it. Those fields keep growing for as long as the instance lives.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Drawing;
using System.IO;
using System.Linq;

using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer.DefaultBooks;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer.Articulo69;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Articulo69;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects.DefaultBooks;
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer.InternalBooks;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects.InternalBooks;
using LORVAVEX.MINETRA.CoreFoundation.Estuder.BusinessLayer;
using LORVAVEX.MINETRA.CoreFoundation.Estuder.EntityObjects;
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer;
using LORVAVEX.MINETRA.CoreFoundation.Chk_Net.BusinessLayer;
using LORVAVEX.MINETRA.CoreFoundation.CHK_NET.EntityObjects;
using SG = SpreadsheetGear;
using Sst = SpreadsheetGear.Styles;
using RG = System.Text.RegularExpressions;

using System.Data.SqlClient;
using SpreadsheetGear.Data;

#endregion

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.Articulo69
{
    /// <summary>
    /// Business-layer facade over CLS_Articulo69BDAL that also holds per-run report state. Create a
    /// fresh instance for each SendEmailResult run, because the list tables and datasets it fills
    /// are held in fields and are not emptied between calls.
    /// </summary>
    public class CLS_Articulo69B_BAL
    {
        #region Structures

        public struct EmailTemplateNames
        {
            public const string EnvioCorreoListaNegra = "EnvioCorreoArt69B";
        }
        #endregion

        #region Constants

        public const string BookName = "RFCArticulo69B";
        public const string TemplateVersion = "4.2.1.8";

        #endregion

        #region Members

        /// <summary>
        /// Set by SendEmailResult from the local company database. The GetOrCreateTemplate methods
        /// declare a local with the same name, so they neither read nor change this field.
        /// </summary>
        private CLS_CompaniaInfo gInfoCompania;

        /// <summary>
        /// Shared data-access object that every pass-through method uses. The supplier and client
        /// builders swap it for a new instance that copies the current ConnectionString, so any
        /// setting made earlier is kept.
        /// </summary>
        private CLS_Articulo69BDAL Articulo69Dal = new CLS_Articulo69BDAL();

        /// <summary>
        /// Combined list of every division processed by GetListaNegra. It starts with no columns
        /// and takes its schema from the first table merged into it, so CrearObjetoVacio only works
        /// after at least one Merge has run.
        /// </summary>
        private DataTable dtListaNegra = new DataTable();

        /// <summary>
        /// Working table of company, division, project id and one more value, read from the XML
        /// file. reformatearDataTable replaces it at the start of each GetListaNegra call.
        /// </summary>
        private DataTable dtSalida = new DataTable();
        /// <summary>
        /// One table per company RFC, added by GetListaNegra. Table names matter here:
        /// crearArchivoListaNegra uses each name as a sheet name and as the key for finding the
        /// matching invoice table in dsFacturas.
        /// </summary>
        private DataSet dsListaNeg = new DataSet();
        public const string PlantillaArticulo69B = "Notificacion De Estatus Articulo69B";
        public const string PlantillaArticulo69BIncidencias = "Notificacion de Incidencias De Estatus Articulo69B";



        /// <summary>
        /// Invoice tables keyed by the same company RFC names as dsListaNeg. The detailed workbook
        /// looks up invoices by table name, so the two datasets must share their names.
        /// </summary>
        private DataSet dsFacturas = new DataSet();



        /// <summary>
        /// Holds the most recent per-division invoice table before it is added to dsFacturas. After
        /// that step each table belongs to the dataset.
        /// </summary>
        private DataTable dtCallbackInvoices = new DataTable();


        #endregion

        #region Constructors
        public CLS_Articulo69B_BAL()
        {
        }
        #endregion

        #region Properties
        /// <summary>
        /// Passes straight through to the DAL, so the value lives in Articulo69Dal. Set it before
        /// calling any query method, because none of them supply a connection of their own
        /// (GetListaRFCSucursales excepted).
        /// </summary>
        public string ConnectionString
        {
            get { return Articulo69Dal.ConnectionString; }
            set { Articulo69Dal.ConnectionString = value; }
        }
        #endregion

        #region METODOS

        #region Consultas
        /// <summary>
        /// Turns a data row into an entity through the DAL. Any failure is thrown again as a plain
        /// Exception that carries only the message, so callers cannot catch the DAL's original
        /// exception type.
        /// </summary>
        public CLS_Articulo69BInfo GetEntityObject(DataRow row)
        {
            try
            {
                return Articulo69Dal.GetEntityObject(row);
            }
            catch (Exception err) { throw new Exception(err.Message); }
        }
        /// <summary>
        /// A null row inserts nothing and returns 0. Otherwise it returns whatever the DAL insert
        /// reports.
        /// </summary>
        public int Insertar(DataRow Dr)
        {
            if (Dr != null)
            {
                return Articulo69Dal.Insert(Dr);
            }
            return 0;
        }
        /// <summary>
        /// Loads one entity by id. Failures are wrapped the same way as in the row overload.
        /// </summary>
        public CLS_Articulo69BInfo GetEntityObject(int id)
        {
            try
            {
                return Articulo69Dal.GetEntityObject(id);
            }
            catch (Exception err) { throw new Exception(err.Message); }
        }
        /// <summary>
        /// Chooses between update and insert from the entity's Id. A null entity returns 0 and
        /// never reaches the DAL.
        /// </summary>
        public int Save(CLS_Articulo69BInfo Articulo69Info)
        {
            try
            {
                if (Articulo69Info != null)
                {
                    // Any positive Id means an existing record, so Id 15 updates and Id 0 or -1
                    // inserts. A new entity must keep a non-positive Id until it has been saved.
                    if (Articulo69Info.Id > 0)
                    {
                        return Articulo69Dal.Update(Articulo69Info);
                    }
                    else
                    {
                        return Articulo69Dal.Insert(Articulo69Info);
                    }
                }
                return 0;
            }
            catch (Exception err) { throw new Exception(err.Message); }
        }
        /// <summary>
        /// Returns the supplier list in the wide layout from
        /// CreateDefaultResultTableStructureArticulo69B. Only the Id, RFC and RazonSocial columns
        /// are filled, and every other column is left as DBNull.
        /// </summary>
        public DataTable GetSuppliers()
        {
            try
            {
                DataTable dtSale = CreateDefaultResultTableStructureArticulo69B();

                // Replacing Articulo69Dal keeps any value set through ConnectionString on this
                // instance. This call and every later one use that same setting.
                Articulo69Dal = new CLS_Articulo69BDAL() { ConnectionString = Articulo69Dal.ConnectionString };
                List<CLS_SupplierInfo> laList = Articulo69Dal.GetSuppliers();

                // A null or empty supplier list still returns the table with all its columns and
                // no rows, so callers can bind it without a null check.
                if (laList != null && laList.Count > 0)
                {
                    DataRow dr;
                    foreach (CLS_SupplierInfo li in laList)
                    {
                        dr = dtSale.NewRow();
                        // The Id column is Int64, so any integer Id fits. Column keys come from
                        // StringResources and must match the ones used by
                        // CreateDefaultResultTableStructureArticulo69B.
                        dr[StringResources.a(87608807)] = li.Id;
                        dr[StringResources.a(87608814)] = li.RFC;
                        dr[StringResources.a(87608784)] = li.RazonSocial;

                        dtSale.Rows.Add(dr);
                    }
                }
                return dtSale;
            }
            catch (Exception err)
            {
                // The original message goes into a formatted resource message, and the exception
                // type and stack are not kept.
                throw new Exception(string.Format(StringResources.a(87608770), err.Message));
            }
        }
        /// <summary>
        /// Validates every row in place through the single-row overload, one service call per row.
        /// A null table does nothing, and an exception on one row stops the rows after it.
        /// </summary>
        public void ValidateArticulo69B(DataTable DtProveedores)
        {

            if (DtProveedores != null)
            {
                foreach (DataRow Drow in DtProveedores.Rows)
                {
                    ValidateArticulo69B(Drow);
                }
            }
        }
        /// <summary>
        /// Writes a boolean into the row's status column from the remote check. The row's table
        /// must already have that column, because CreateDefaultResultTableStructureArticulo69B does
        /// not create it; without it, the assignment throws.
        /// </summary>
        public void ValidateArticulo69B(DataRow row)
        {
            if (row != null)
            {
                // A new service proxy is created for each row, so validating N rows makes N
                // proxies and N remote calls.
                mx.com.dalvatix.www.DalvatixService dalvatixService = new mx.com.dalvatix.www.DalvatixService();
                // Spaces are removed from the RFC first and dots second before the call, so a
                // value written with spaces and dots reaches the service as one run of characters.
                // Service exceptions are not caught here.
                mx.com.dalvatix.www.Articulo69Bresponse response = dalvatixService.ValidateArticulo69BEx(LORVAVEX.PROCNASA.BusinessLayer.CLS_Funciones.EliminarPuntos(LORVAVEX.PROCNASA.BusinessLayer.CLS_Funciones.EliminarEspacios(row[StringResources.a(87608814)].ToString())));
                if (response != null)
                {


                    // The stored value is the opposite of the service flag: a listed RFC gets
                    // false, and an unlisted one gets true. A null response also counts as true.
                    if (response.IsArticulo69)
                    { row[StringResources.a(87605780)] = false; }
                    else
                    { row[StringResources.a(87605780)] = true; }



                }
                else
                { row[StringResources.a(87605780)] = true; }


            }
        }
        /// <summary>
        /// Pass-through invoice queries. They use the instance connection and return whatever table
        /// the DAL builds.
        /// </summary>
        public DataTable GetRelatedInvoices()
        {
            return Articulo69Dal.GetRelatedInvoices();
        }

        public DataTable GetRelatedInvoicesByRFC(string RFC)
        {
            return Articulo69Dal.GetRelatedInvoicesByRFC(RFC);
        }

        /// <summary>
        /// Both arguments go to the DAL unchanged. GetListaNegra calls the same-named method on
        /// CLS_Articulo69DAL with 1 and 0 for each division connection.
        /// </summary>
        public DataTable GetRelatedInvoicesCallBack(int CurrentArticle, int Origin)
        {
            return Articulo69Dal.GetRelatedInvoicesCallBack(CurrentArticle, Origin);
        }

        /// <summary>
        /// Overloads differ only in which DAL query they reach. The optional JustNew flag defaults
        /// to false and is passed on unchanged.
        /// </summary>
        public DataTable GetListaRFC()
        {
            return Articulo69Dal.GetListaRFC();
        }

        public DataTable GetListaRFC2(bool JustNew = false)
        {
            return Articulo69Dal.GetListaRFC2(JustNew);
        }

        /// <summary>
        /// Date bounds, field and origin are passed through as strings, so the DAL decides their
        /// format.
        /// </summary>
        public DataTable GetListaRFC(string FHAINI, string FHAFIN, string Campo, string Origen)
        {
            return Articulo69Dal.GetListaRFC(FHAINI, FHAFIN, Campo, Origen);
        }


        /// <summary>
        /// Despite the name, this overload calls the DAL's GetListaNegraRFC with the caller's RFC
        /// list, not GetListaRFC.
        /// </summary>
        public DataTable GetListaRFC(string ListaRFCs)
        {
            return Articulo69Dal.GetListaNegraRFC(ListaRFCs);
        }

        public DataTable GetListaRFCById(string ListaRFCs)
        {
            return Articulo69Dal.GetListaRFCById(ListaRFCs);
        }

        /// <summary>
        /// Returns the DAL's integer result for the RFC and type pair, with no checks in this
        /// layer.
        /// </summary>
        public int ValidarRFC(string RFC, string Tipo)
        {
            return Articulo69Dal.ValidarRFC(RFC, Tipo);
        }

        public int Update(DataRow nRow)
        {
            return Articulo69Dal.Update(nRow);
        }
        /// <summary>
        /// Changes the status for every id in the list string. Both the list format and the return
        /// count are defined by the DAL.
        /// </summary>
        public int CambiarEstatusInvestigacion(string ListaID, string Estatus)
        {
            return Articulo69Dal.CambiarEstatusInvestigacion(ListaID, Estatus);
        }

        /// <summary>
        /// Status lookups by RFC. The second overload also passes an origin code.
        /// </summary>
        public DataTable ValidarEstatusRFC(string RFC)
        {
            return Articulo69Dal.ValidarEstatusRFC(RFC);
        }

        public DataTable ValidarEstatusRFC(string RFC, int Origen)
        {
            return Articulo69Dal.ValidarEstatusRFC(RFC, Origen);
        }
        #endregion

        #region Plantilla
        /// <summary>
        /// Builds a plain-text summary. It starts with fixed header lines and the row count, then
        /// writes one block per row and ends with two closing lines. The table is required, because
        /// a null dt throws at the count line.
        /// </summary>
        public string GetPlantillaArticulo69B(DataTable dt)
        {
            StringBuilder cad_subject = new StringBuilder(StringResources.a(87609883));
            cad_subject.AppendLine();
            // The row count is placed into the second line. For a table of 3 rows the value
            // written is 3.
            cad_subject.AppendLine(string.Format(StringResources.a(87605936), dt.Rows.Count));
            cad_subject.AppendLine(StringResources.a(87605890));
            cad_subject.AppendLine(StringResources.a(87605961));
            cad_subject.AppendLine(StringResources.a(87606062));
            cad_subject.AppendLine(StringResources.a(87606138));
            cad_subject.AppendLine(StringResources.a(87606092));
            cad_subject.AppendLine(StringResources.a(87606169));
            cad_subject.AppendLine(StringResources.a(87606242));
            cad_subject.AppendLine(StringResources.a(87609930));
            cad_subject.AppendLine(StringResources.a(87609984));
            cad_subject.AppendLine(StringResources.a(87610055));
            cad_subject.AppendLine(StringResources.a(87610140));
            cad_subject.AppendLine(StringResources.a(87605479));
            cad_subject.AppendLine(StringResources.a(87605560));
            // Each row adds an opening line, ten formatted fields and a separator line. The
            // columns read here must exist in dt; otherwise the indexer throws.
            foreach (DataRow Dr in dt.Rows)
            {
                cad_subject.AppendLine(StringResources.a(87605550));
                cad_subject.AppendLine(string.Format(StringResources.a(87605533), Dr[StringResources.a(87608807)].ToString()));
                cad_subject.AppendLine(string.Format(StringResources.a(87605603), Dr[StringResources.a(87608814)].ToString()));
                cad_subject.AppendLine(string.Format(StringResources.a(87605580), Dr[StringResources.a(87608784)].ToString()));
                cad_subject.AppendLine(string.Format(StringResources.a(87605673), Dr[StringResources.a(87605642)].ToString()));
                // The flag column is compared as text with ToString, so the value's string form
                // must match the resource exactly to get the first label. Anything else, DBNull
                // included, gets the second label.
                cad_subject.AppendLine(string.Format(StringResources.a(87605759), (Dr[StringResources.a(87605721)].ToString() == StringResources.a(87605706)) ? StringResources.a(87606823) : StringResources.a(87606847)));
                cad_subject.AppendLine(string.Format(StringResources.a(87606804), Dr[StringResources.a(87610219)].ToString()));
                cad_subject.AppendLine(string.Format(StringResources.a(87610177), Dr[StringResources.a(87610283)].ToString()));
                cad_subject.AppendLine(string.Format(StringResources.a(87606804), Dr[StringResources.a(87613145)].ToString()));
                cad_subject.AppendLine(string.Format(StringResources.a(87606852), Dr[StringResources.a(87613238)].ToString()));
                cad_subject.AppendLine(string.Format(StringResources.a(87606942), Dr[StringResources.a(87607035)].ToString()));
                cad_subject.AppendLine(StringResources.a(87605560));
            }
            // The same two closing lines end GetBodyPlantillaArticulo69 as well.
            cad_subject.AppendLine(StringResources.a(87607004));
            cad_subject.AppendLine(StringResources.a(87606989));
            return cad_subject.ToString();
        }
        #endregion

        #region Listas

        /// <summary>
        /// Writes the detailed workbook: one sheet per company table, and for each listed RFC a
        /// header with one data row, followed by that RFC's invoices when there are any. It returns
        /// false on bad arguments or on any exception, so callers learn of a failure only by the
        /// result.
        /// </summary>
        private bool crearArchivoListaNegra(DataSet dsLista, DataSet dsFacturasRFC, string Path, string FileName)
        {

            DataTable dtSiExisteFactura;
            DataTable dtTEMP;
            DataRow[] drSelect;
            int Row, Col;
            int filaEncabezados, filaEncabezadosFacturas;
            char[] Letras;
            SpreadsheetGear.IWorksheet hoja;
            SpreadsheetGear.IWorkbook miExcel;

            try
            {
                // Both datasets, the path and a non-blank file name are required. An empty path
                // string passes this check.
                if ((dsLista != null) && (dsFacturasRFC != null) && (Path != null) && (FileName != null) && (FileName.Trim() != String.Empty))
                {


                    // The new workbook already has one sheet, which the loop uses for the first
                    // table.
                    miExcel = SpreadsheetGear.Factory.GetWorkbook(System.Globalization.CultureInfo.CurrentCulture);
                    Row = 0;
                    Col = 0;

                    // Letters used to build the right edge of each header range from a column
                    // count. The column count must not be larger than this array, or the index
                    // throws and the method returns false.
                    Letras = StringResources.a(87612186).ToCharArray();
                    filaEncabezados = 0;

                    // The clones keep only the schema, copied from the first table of each
                    // dataset. Every list table must match that schema, and so must every invoice
                    // table, for ImportRow and Merge to line up.
                    dtSiExisteFactura = dsLista.Tables[0].Clone();

                    dtSiExisteFactura.TableName = StringResources.a(87612261);

                    dtTEMP = dsFacturasRFC.Tables[0].Clone();

                    dtTEMP.TableName = StringResources.a(87612139);

                    // Col doubles as the sheet index and the count of sheets created. It goes up
                    // for every table, including empty ones, so the sheets stay in the same order
                    // as the tables.
                    foreach (DataTable dt in dsLista.Tables)
                    {
                        string NombreTabla = dt.TableName;
                        // A new sheet is added only after the first table, because the workbook's
                        // starting sheet serves the first one.
                        if (Col != 0)
                        {
                            miExcel.Worksheets.Add();
                        }
                        hoja = miExcel.Worksheets[Col];

                        if (dt.Rows.Count > 0)
                        {
                            // Each RFC becomes its own small block. The one-row helper table is
                            // written, then cleared before the next RFC.
                            foreach (DataRow dr in dt.Rows)
                            {
                                // After the previous row's Clear, the helper table holds exactly
                                // this one row.
                                dtSiExisteFactura.ImportRow(dr);
                                // Row is raised before it is used. For the first RFC on a sheet
                                // the block starts at row 1, which holds the header, and the data
                                // goes in row 2.
                                SpreadsheetGear.IRange rango = hoja.Cells[string.Format(StringResources.a(87612247), Row = Row + 1)];
                                // SetDataFlags.None keeps the column headers, so every block
                                // repeats its own header line above its single data row.
                                rango.CopyFromDataTable(dtSiExisteFactura, SG.Data.SetDataFlags.None);
                                // The address is relative to rango, so with filaEncabezados at 0
                                // it points at the block's own first row, which is the header.
                                rango[string.Format(StringResources.a(87612248), filaEncabezados + 1, Letras[dtSiExisteFactura.Columns.Count - 1])].Font.Bold = true;
                                rango[string.Format(StringResources.a(87612248), filaEncabezados + 1, Letras[dtSiExisteFactura.Columns.Count - 1])].Interior.Color = Color.LightGray;
                                // Only the column letter of this address matters, because
                                // EntireColumn widens it to the whole sheet column. That column
                                // gets the number format on every row of the sheet.
                                rango[string.Format(StringResources.a(87612234), filaEncabezados + 2, dtSiExisteFactura.Rows.Count.ToString())].EntireColumn.NumberFormat = StringResources.a(87612346);
                                filaEncabezadosFacturas = filaEncabezados;

                                // Finds invoices for this RFC in the invoice table whose name
                                // equals the list table's name. If no such table exists, the
                                // lookup returns null and the method returns false.
                                drSelect = dsFacturasRFC.Tables[NombreTabla].Select(String.Format(StringResources.a(87612373), dr[StringResources.a(87608814)]));
                                if (drSelect != null && drSelect.Length > 0)
                                {
                                    // dtTEMP holds only this RFC's invoices, because it is cleared
                                    // at the end of every row.
                                    dtTEMP.Merge(drSelect.CopyToDataTable());

                                    // Row goes up by 2. With the RFC block at rows 1–2, the
                                    // invoice header lands on row 3 and the invoices follow from
                                    // row 4.
                                    SpreadsheetGear.IRange rango2 = hoja.Cells[string.Format(StringResources.a(87612359), Row = Row + 2)];
                                    rango2.CopyFromDataTable(dtTEMP, SG.Data.SetDataFlags.None);
                                    rango2[string.Format(StringResources.a(87612248), filaEncabezadosFacturas + 1, Letras[dtTEMP.Columns.Count - 1])].Font.Bold = true;
                                    rango2[string.Format(StringResources.a(87612248), filaEncabezadosFacturas + 1, Letras[dtTEMP.Columns.Count - 1])].Interior.Color = Color.LightGray;


                                    // Applies the same whole-column format to two more columns
                                    // whenever invoices were written.
                                    rango[string.Format(StringResources.a(87612360), filaEncabezados + 2, dtSiExisteFactura.Rows.Count.ToString())].EntireColumn.NumberFormat = StringResources.a(87612346);
                                    rango[string.Format(StringResources.a(87611448), filaEncabezados + 2, dtSiExisteFactura.Rows.Count.ToString())].EntireColumn.NumberFormat = StringResources.a(87612346);

                                    // With 2 invoices, Row goes from 3 to 5. The next RFC block
                                    // then starts at Row+1 = 6, right below the last invoice on
                                    // row 5.
                                    Row = Row + dtTEMP.Rows.Count;


                                    // Rows.Count is 1 at this point, so filaEncabezados becomes 0
                                    // again, and every header address stays relative to its own
                                    // block's first row.
                                    filaEncabezados = dtSiExisteFactura.Rows.Count - 1;
                                    dtSiExisteFactura.Clear();
                                    dtTEMP.Clear();

                                }
                                else
                                {
                                    // With no invoices, Row goes from 1 to 2, which is the data
                                    // row. The next RFC's header then follows directly on row 3.
                                    Row++;
                                    filaEncabezados = dtSiExisteFactura.Rows.Count - 1;
                                    dtSiExisteFactura.Clear();
                                    dtTEMP.Clear();
                                }


                            }



                            // Column widths are fitted once per sheet, after all blocks are
                            // written. Row goes back to 0 so the next sheet starts again at row 1.
                            hoja.UsedRange.Columns.AutoFit();
                            hoja.Name = dt.TableName;
                            Row = 0;
                            Col = Col + 1;
                        }
                        else
                        {
                            // An empty table still gets a named blank sheet, so every company
                            // shows up in the workbook.
                            hoja.UsedRange.Columns.AutoFit();
                            hoja.Name = dt.TableName;
                            Row = 0;
                            Col = Col + 1;


                        }

                    }

                    // The extension comes from a resource, and the path goes through mod_path_
                    // before FileName is added. SendEmailResult builds its attachment path
                    // separately and must end up with the same full file name.
                    string strArchivo = LORVAVEX.PROCNASA.Funciones.mod_path_(Path) + FileName + StringResources.a(87611432);

                    // Saved in the legacy Excel 97-2003 binary format, which SpreadsheetGear names
                    // Excel8.
                    miExcel.SaveAs(strArchivo, SpreadsheetGear.FileFormat.Excel8);
                    miExcel.Close();




                    return true;

                }
                else
                {
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }

        }


        /// <summary>
        /// Writes the summary workbook: each company table goes onto its own sheet as one block
        /// with a header. Unlike the detailed overload, exceptions are printed to the console and
        /// thrown again, so they reach SendEmailResult's outer handler.
        /// </summary>
        private bool crearArchivoListaNegra(DataSet dsLista, string Path, string FileName)
        {


            int HojaCol;
            SpreadsheetGear.IWorksheet Excel_Hoja;
            SpreadsheetGear.IWorkbook miExcel;




            try
            {
                // Needs only the list dataset, the path and a non-blank file name.
                if ((dsLista != null) && (Path != null) && (FileName != null) && (FileName.Trim() != String.Empty))
                {


                    miExcel = SpreadsheetGear.Factory.GetWorkbook(System.Globalization.CultureInfo.CurrentCulture);
                    HojaCol = 0;
                    char[] Letras = StringResources.a(87612186).ToCharArray();

                    foreach (System.Data.DataTable dt in dsLista.Tables)
                    {


                        if (HojaCol != 0)
                        {
                            miExcel.Worksheets.Add();
                        }
                        // Same sheet indexing as the detailed overload: the starting sheet serves
                        // the first table, and each later table gets an added sheet.
                        Excel_Hoja = miExcel.Worksheets[HojaCol];

                        if (dt.Rows.Count > 0)
                        {
                            // The whole table, with its header, is copied in starting at one fixed
                            // cell.
                            SpreadsheetGear.IRange rango = Excel_Hoja.Cells[StringResources.a(87611421)];
                            rango.CopyFromDataTable(dt, SG.Data.SetDataFlags.None);

                            // The header range stretches to the letter for the last column. Tables
                            // wider than Letras throw here, and that exception propagates.
                            rango[string.Format(StringResources.a(87611396), Letras[dt.Columns.Count - 1])].Font.Bold = true;
                            rango[string.Format(StringResources.a(87611396), Letras[dt.Columns.Count - 1])].Interior.Color = Color.LightGray;
                            // Each of these formats covers an entire column, so only the letter in
                            // each address matters. The row count in the address does not limit
                            // it.
                            rango[string.Format(StringResources.a(87611402), dt.Rows.Count.ToString())].EntireColumn.NumberFormat = StringResources.a(87612346);
                            rango[string.Format(StringResources.a(87611484), dt.Rows.Count.ToString())].EntireColumn.NumberFormat = StringResources.a(87612346);
                            rango[string.Format(StringResources.a(87611458), dt.Rows.Count.ToString())].EntireColumn.NumberFormat = StringResources.a(87612346);
                            rango[string.Format(StringResources.a(87609392), dt.Rows.Count.ToString())].EntireColumn.NumberFormat = StringResources.a(87612346);
                            rango[string.Format(StringResources.a(87609382), dt.Rows.Count.ToString())].EntireColumn.NumberFormat = StringResources.a(87612346);
                            rango[string.Format(StringResources.a(87609364), dt.Rows.Count.ToString())].EntireColumn.NumberFormat = StringResources.a(87612346);
                            rango[string.Format(StringResources.a(87609370), dt.Rows.Count.ToString())].EntireColumn.NumberFormat = StringResources.a(87612346);
                            rango[string.Format(StringResources.a(87609352), dt.Rows.Count.ToString())].EntireColumn.NumberFormat = StringResources.a(87612346);
                            rango[string.Format(StringResources.a(87609470), dt.Rows.Count.ToString())].EntireColumn.NumberFormat = StringResources.a(87612346);

                            Excel_Hoja.UsedRange.Columns.AutoFit();

                            Excel_Hoja.Name = dt.TableName;

                            // HojaCol goes up for empty and non-empty tables alike, keeping sheets
                            // in step with the tables.
                            HojaCol = HojaCol + 1;
                        }
                        else
                        {
                            Excel_Hoja.UsedRange.Columns.AutoFit();
                            Excel_Hoja.Name = dt.TableName;

                            HojaCol = HojaCol + 1;
                        }


                    }


                    string strArchivo = LORVAVEX.PROCNASA.Funciones.mod_path_(Path) + FileName + StringResources.a(87611432);

                    miExcel.SaveAs(strArchivo, SpreadsheetGear.FileFormat.Excel8);
                    miExcel.Close();




                    return true;

                }
                else
                {
                    return false;
                }
            }
            catch (Exception err)
            {

                // The full exception text is written to standard output before the same exception
                // object is thrown again.
                Console.WriteLine(String.Format(StringResources.a(87609452), err.ToString()));
                throw err;

            }

        }
        #endregion

        /// <summary>
        /// Makes sure the email template that SendEmailResult looks up exists. SendEmailResult
        /// throws when that template is missing, so this must run first at least once.
        /// </summary>
        public void VerifyMailTemplate()
        {
            try
            {
                CLS_EmailTemplate gEmailTemplate = new CLS_EmailTemplate();
                CLS_EmailTemplateInfo gEmailTemplateInfo = gEmailTemplate.GetEmailTemplate(StringResources.a(87610336));

                // Only a missing template is created. An existing one is left as it is, without
                // refreshing its fields.
                if (gEmailTemplateInfo == null)
                {
                    gEmailTemplateInfo = new CLS_EmailTemplateInfo();

                    gEmailTemplateInfo.Name = StringResources.a(87610336);
                    gEmailTemplateInfo.EmailSender = StringResources.a(87606661);
                    gEmailTemplateInfo.DisplayName = StringResources.a(87606782);
                    gEmailTemplateInfo.Subject = StringResources.a(87606767);
                    gEmailTemplateInfo.Body = StringResources.a(87609415);

                    // The new template gets fixed sender, display name, subject and body values
                    // from resources.
                    gEmailTemplate.Save(gEmailTemplateInfo);
                }
            }
            catch (Exception err) { throw new Exception(string.Format(StringResources.a(87612075), err.Message)); }
        }

        /// <summary>
        /// Queries a branch database using the connection string given by the caller, not the
        /// instance one. GetListaNegra calls it once per division.
        /// </summary>
        public DataTable GetListaRFCSucursales(string ConexionSucursales, string Empresa, string Division)
        {


            return Articulo69Dal.GetRFCSListaNegra(ConexionSucursales, Empresa, Division);
        }

        /// <summary>
        /// Detailed form of the same per-branch query, with the same explicit connection.
        /// </summary>
        public DataTable GetListaRFCSucursalesDetallado(string ConexionSucursales, string Empresa, string Division)
        {


            return Articulo69Dal.GetRFCSListaNegraDetallado(ConexionSucursales, Empresa, Division);
        }

        /// <summary>
        /// Supplier rows come first, then client rows, all in the default wide layout. The origin
        /// column of each row is tagged with one of two fixed values, which GetSuppliersOrClient
        /// also accepts as its filter.
        /// </summary>
        public DataTable GetSuppliersAndClient()
        {
            try
            {
                DataTable dtSale = CreateDefaultResultTableStructureArticulo69B();

                // Replacing Articulo69Dal here keeps any ConnectionString set on this instance,
                // the same as in GetSuppliers.
                Articulo69Dal = new CLS_Articulo69BDAL() { ConnectionString = Articulo69Dal.ConnectionString };
                List<CLS_SupplierInfo> laList = Articulo69Dal.GetSuppliers();
                // Both lists are loaded before any row is built, so a client query failure stops
                // the call even if the suppliers loaded.
                List<CLS_ClientInfo> lcList = Articulo69Dal.GetClients();
                if (laList != null && laList.Count > 0)
                {
                    DataRow dr;
                    foreach (CLS_SupplierInfo li in laList)
                    {
                        dr = dtSale.NewRow();
                        dr[StringResources.a(87608807)] = li.Id;
                        dr[StringResources.a(87608814)] = li.RFC;
                        dr[StringResources.a(87608784)] = li.RazonSocial;
                        // Supplier rows get the same origin value that crearArchivoListaNegra uses
                        // as the supplier table name.
                        dr[StringResources.a(87607243)] = StringResources.a(87612261);
                        dtSale.Rows.Add(dr);
                    }
                }

                if (lcList != null && lcList.Count > 0)
                {
                    DataRow dr;
                    foreach (CLS_ClientInfo li in lcList)
                    {
                        dr = dtSale.NewRow();
                        dr[StringResources.a(87608807)] = li.Id;
                        dr[StringResources.a(87608814)] = li.RFC;
                        dr[StringResources.a(87608784)] = li.RazonSocial;
                        // Client rows get the second origin value, the one GetSuppliersOrClient
                        // compares against for clients.
                        dr[StringResources.a(87607243)] = StringResources.a(87611729);
                        dtSale.Rows.Add(dr);
                    }
                }
                return dtSale;
            }
            catch (Exception err)
            {
                throw new Exception(string.Format(StringResources.a(87608770), err.Message));
            }
        }


        /// <summary>
        /// Loads only suppliers or only clients, chosen by exact match of Origen against the two
        /// origin values. Any other value, null included, returns the empty table shape without
        /// querying the DAL.
        /// </summary>
        public DataTable GetSuppliersOrClient(string Origen)
        {
            try
            {
                DataTable dtSale = CreateDefaultResultTableStructureArticulo69B();

                // Replacing Articulo69Dal here also keeps any ConnectionString set on this
                // instance.
                Articulo69Dal = new CLS_Articulo69BDAL() { ConnectionString = Articulo69Dal.ConnectionString };
                List<CLS_SupplierInfo> laList;
                // Only one of the two lists can be non-null, because Origen cannot equal both
                // values.
                if (Origen == StringResources.a(87612261))
                { laList = Articulo69Dal.GetSuppliers(); }
                else { laList = null; }

                List<CLS_ClientInfo> lcList;
                if (Origen == StringResources.a(87611729))
                { lcList = Articulo69Dal.GetClients(); }
                else { lcList = null; }

                if (laList != null && laList.Count > 0)
                {
                    DataRow dr;
                    foreach (CLS_SupplierInfo li in laList)
                    {
                        dr = dtSale.NewRow();
                        dr[StringResources.a(87608807)] = li.Id;
                        dr[StringResources.a(87608814)] = li.RFC;
                        dr[StringResources.a(87608784)] = li.RazonSocial;
                        dr[StringResources.a(87607243)] = StringResources.a(87612261);
                        dtSale.Rows.Add(dr);
                    }
                }

                if (lcList != null && lcList.Count > 0)
                {
                    DataRow dr;
                    foreach (CLS_ClientInfo li in lcList)
                    {
                        dr = dtSale.NewRow();
                        dr[StringResources.a(87608807)] = li.Id;
                        dr[StringResources.a(87608814)] = li.RFC;
                        dr[StringResources.a(87608784)] = li.RazonSocial;
                        dr[StringResources.a(87607243)] = StringResources.a(87611729);
                        dtSale.Rows.Add(dr);
                    }
                }
                // Rows carry the same origin tags as GetSuppliersAndClient, so both results can be
                // combined or filtered alike.
                return dtSale;
            }
            catch (Exception err)
            {
                throw new Exception(string.Format(StringResources.a(87608770), err.Message));
            }
        }


        /// <summary>
        /// Returns the DAL's origin text for one RFC.
        /// </summary>
        public string ValidarOrigenRFC(string RFC)
        {

            return Articulo69Dal.ValidarOrigenRFC(RFC);
        }

        public DataTable GetListaRFC(string FHAINI, string FHAFIN, string Campo, string Origen, string ListaRFCs)
        {
            return Articulo69Dal.GetListaRFC(FHAINI, FHAFIN, Campo, Origen, ListaRFCs);
        }

        /// <summary>
        /// Deletes by RFC and returns the DAL's result count.
        /// </summary>
        public int DeleteByRFC(string RFC)
        {
            return Articulo69Dal.DeleteByRFC(RFC);
        }

        /// <summary>
        /// Wraps the DAL query so that errors come back with a fixed prefix message. The returned
        /// table is the DAL's own object.
        /// </summary>
        public DataTable GetBoletinados(int tipo)
        {
            DataTable lr_rows = null;
            try
            {

                DataTable laList = Articulo69Dal.GetBoletinados(tipo);

                lr_rows = laList;
            }
            catch (Exception err)
            {
                throw new Exception(string.Format(StringResources.a(87611718), err.Message));
            }
            return lr_rows;
        }

        /// <summary>
        /// Same wrapping as GetBoletinados, using an RFC list string.
        /// </summary>
        public DataTable GetBoletinadosRFC(string RFCS)
        {
            DataTable lr_rows = null;
            try
            {

                DataTable laList = Articulo69Dal.GetBoletinadosRFC(RFCS);

                lr_rows = laList;
            }
            catch (Exception err)
            {
                throw new Exception(string.Format(StringResources.a(87611832), err.Message));
            }
            return lr_rows;
        }

        /// <summary>
        /// Returns the DAL's answer unchanged. False is returned only when the DAL says so, because
        /// errors throw instead.
        /// </summary>
        public bool isVerifiedToday()
        {
            bool isVeri = false;
            try
            {

                bool laList = Articulo69Dal.isVerifiedToday();

                isVeri = laList;
            }
            catch (Exception err)
            {
                throw new Exception(string.Format(StringResources.a(87611807), err.Message));
            }
            return isVeri;
        }

        /// <summary>
        /// Returns the DAL's delete count, with any failure wrapped in a resource message.
        /// </summary>
        public int DeleteRFC()
        {
            int delVer = 0;
            try
            {

                int laList = Articulo69Dal.DeleteRFC();

                delVer = laList;
            }
            catch (Exception err)
            {
                throw new Exception(string.Format(StringResources.a(87611888), err.Message));
            }
            return delVer;
        }
        #region CreacionDeEstructuras
        /// <summary>
        /// Shape used by the supplier and client builders and by the text templates. It has 21
        /// columns, which keep the leading selection bool, an Int64 Id, string fields, a bool flag
        /// column and a trailing origin column.
        /// </summary>
        public DataTable CreateDefaultResultTableStructureArticulo69B()
        {

            DataTable lr_table = new System.Data.DataTable(StringResources.a(87608820));
            DataColumn Idbool = lr_table.Columns.Add(StringResources.a(87613021), typeof(Boolean));
            // Int64, unlike the Int16 Id in the related-invoices shape, so large ids fit here.
            DataColumn Idobj = lr_table.Columns.Add(StringResources.a(87608807), typeof(System.Int64));
            DataColumn Descr = lr_table.Columns.Add(StringResources.a(87608814), typeof(System.String));
            DataColumn Cant = lr_table.Columns.Add(StringResources.a(87608784), typeof(System.String));
            DataColumn Tasa = lr_table.Columns.Add(StringResources.a(87605642), typeof(System.String));
            lr_table.Columns.Add(StringResources.a(87613173), typeof(System.String));
            lr_table.Columns.Add(StringResources.a(87613155), typeof(System.String));
            lr_table.Columns.Add(StringResources.a(87613145), typeof(System.String));
            lr_table.Columns.Add(StringResources.a(87613238), typeof(System.String));
            lr_table.Columns.Add(StringResources.a(87613229), typeof(System.String));
            lr_table.Columns.Add(StringResources.a(87613210), typeof(System.String));
            lr_table.Columns.Add(StringResources.a(87613299), typeof(System.String));
            lr_table.Columns.Add(StringResources.a(87613268), typeof(System.String));
            lr_table.Columns.Add(StringResources.a(87613257), typeof(System.String));
            lr_table.Columns.Add(StringResources.a(87613344), typeof(System.String));
            lr_table.Columns.Add(StringResources.a(87612992), typeof(System.String));
            lr_table.Columns.Add(StringResources.a(87613116), typeof(System.String));
            lr_table.Columns.Add(StringResources.a(87613074), typeof(System.String));
            // This bool column is the one that GetPlantillaArticulo69B compares as text.
            lr_table.Columns.Add(StringResources.a(87605721), typeof(bool));
            lr_table.Columns.Add(StringResources.a(87607035), typeof(System.String));
            lr_table.Columns.Add(StringResources.a(87607243), typeof(System.String));
            return lr_table;
        }


        /// <summary>
        /// Related-invoice layout with Decimal amount columns and a trailing Boolean.
        /// </summary>
        public DataTable CreateDefaultResultTableStructureRelatedInvoices()
        {

            DataTable lr_table = new System.Data.DataTable(StringResources.a(87611887));
            // Int16 limits the Id to -32768..32767. Setting an Id of 40000 on this column throws.
            DataColumn Idobj = lr_table.Columns.Add(StringResources.a(87608807), typeof(System.Int16));
            DataColumn Descr = lr_table.Columns.Add(StringResources.a(87608814), typeof(System.String));
            DataColumn Cant = lr_table.Columns.Add(StringResources.a(87608784), typeof(System.String));
            lr_table.Columns.Add(StringResources.a(87611847), typeof(System.String));
            lr_table.Columns.Add(StringResources.a(87611851), typeof(System.String));
            lr_table.Columns.Add(StringResources.a(87612991), typeof(System.String));
            lr_table.Columns.Add(StringResources.a(87612960), typeof(Decimal));
            lr_table.Columns.Add(StringResources.a(87612948), typeof(Decimal));
            lr_table.Columns.Add(StringResources.a(87612933), typeof(Decimal));
            lr_table.Columns.Add(StringResources.a(87613045), typeof(Decimal));
            lr_table.Columns.Add(StringResources.a(87613055), typeof(Decimal));
            lr_table.Columns.Add(StringResources.a(87609636), typeof(Boolean));

            return lr_table;
        }

        /// <summary>
        /// Invoice layout with no table name. It shares the RFC and origin column keys with the
        /// supplier layout, so rows can be matched by those two columns.
        /// </summary>
        public DataTable CreateDefaulFacturas()
        {

            DataTable lr_table = new System.Data.DataTable();
            DataColumn Idbool = lr_table.Columns.Add(StringResources.a(87613021), typeof(Boolean));
            lr_table.Columns.Add(StringResources.a(87609620), typeof(Boolean));
            lr_table.Columns.Add(StringResources.a(87609606), typeof(Boolean));
            lr_table.Columns.Add(StringResources.a(87609713), typeof(Int16));
            lr_table.Columns.Add(StringResources.a(87609703), typeof(System.String));
            lr_table.Columns.Add(StringResources.a(87609684), typeof(System.String));
            lr_table.Columns.Add(StringResources.a(87609669), typeof(System.String));
            lr_table.Columns.Add(StringResources.a(87609791), typeof(System.String));
            lr_table.Columns.Add(StringResources.a(87608814), typeof(System.String));
            lr_table.Columns.Add(StringResources.a(87609748), typeof(System.String));
            lr_table.Columns.Add(StringResources.a(87609737), typeof(System.String));
            lr_table.Columns.Add(StringResources.a(87609855), typeof(Decimal));
            lr_table.Columns.Add(StringResources.a(87609832), typeof(Decimal));
            lr_table.Columns.Add(StringResources.a(87609817), typeof(System.String));
            lr_table.Columns.Add(StringResources.a(87609800), typeof(System.String));
            lr_table.Columns.Add(StringResources.a(87610919), typeof(System.String));
            lr_table.Columns.Add(StringResources.a(87607243), typeof(System.String));
            lr_table.Columns.Add(StringResources.a(87610909), typeof(System.Boolean));
            lr_table.Columns.Add(StringResources.a(87610883), typeof(System.String));


            return lr_table;
        }
        #endregion

        #region Template Fields
        /// <summary>
        /// Builds the 19 entry fields for the book template, one per report column. Each is placed
        /// 20 units lower than the one before, and all sit in section 'E' at the same width.
        /// </summary>
        public CLS_Template_Field_Collection GetFieldCollectionStructure()
        {
            CLS_Template_Fields gTemplateFields = null;

            CLS_Template_Field_Collection gCollection = new CLS_Template_Field_Collection();

            // Every field follows the same pattern: a new object, fixed X of 5, rising Y,
            // identical Description and FieldName, a type key from resources and a length limit.
            gTemplateFields = new CLS_Template_Fields();
            // Y runs from 20 to 380 in steps of 20, which gives one slot for each of the 19
            // fields.
            gTemplateFields.Coord_X = 5;
            gTemplateFields.Coord_Y = 20;
            gTemplateFields.Description = StringResources.a(87608814);
            gTemplateFields.Documentation = string.Empty;
            gTemplateFields.FieldName = StringResources.a(87608814);
            gTemplateFields.FieldType = StringResources.a(87613339);
            gTemplateFields.Length = 50;
            gTemplateFields.Width = 112;
            gTemplateFields.SectionType = 'E';
            gTemplateFields.TabIndex = 1;
            // Add must run for each object, because a fresh object is made for every field instead
            // of reusing one.
            gCollection.Add(gTemplateFields);

            gTemplateFields = new CLS_Template_Fields();
            gTemplateFields.Coord_X = 5;
            gTemplateFields.Coord_Y = 40;
            gTemplateFields.Description = StringResources.a(87608784);
            gTemplateFields.Documentation = string.Empty;
            gTemplateFields.FieldName = StringResources.a(87608784);
            gTemplateFields.FieldType = StringResources.a(87613339);
            gTemplateFields.Length = 1000;
            gTemplateFields.Width = 112;
            gTemplateFields.SectionType = 'E';
            gTemplateFields.TabIndex = 2;
            gCollection.Add(gTemplateFields);

            gTemplateFields = new CLS_Template_Fields();
            gTemplateFields.Coord_X = 5;
            gTemplateFields.Coord_Y = 60;
            gTemplateFields.Description = StringResources.a(87605721);
            gTemplateFields.Documentation = string.Empty;
            gTemplateFields.FieldName = StringResources.a(87605721);
            gTemplateFields.FieldType = StringResources.a(87613327);
            gTemplateFields.Length = 2;
            gTemplateFields.Width = 112;
            gTemplateFields.SectionType = 'E';
            gTemplateFields.TabIndex = 3;
            gCollection.Add(gTemplateFields);

            gTemplateFields = new CLS_Template_Fields();
            gTemplateFields.Coord_X = 5;
            gTemplateFields.Coord_Y = 80;
            gTemplateFields.Description = StringResources.a(87605642);
            gTemplateFields.Documentation = string.Empty;
            gTemplateFields.FieldName = StringResources.a(87605642);
            gTemplateFields.FieldType = StringResources.a(87613339);
            gTemplateFields.Length = 50;
            gTemplateFields.Width = 112;
            gTemplateFields.SectionType = 'E';
            gTemplateFields.TabIndex = 4;
            gCollection.Add(gTemplateFields);

            gTemplateFields = new CLS_Template_Fields();
            gTemplateFields.Coord_X = 5;
            gTemplateFields.Coord_Y = 100;
            gTemplateFields.Description = StringResources.a(87610219);
            gTemplateFields.Documentation = string.Empty;
            gTemplateFields.FieldName = StringResources.a(87610219);
            gTemplateFields.FieldType = StringResources.a(87613339);
            gTemplateFields.Length = 500;
            gTemplateFields.Width = 112;
            gTemplateFields.SectionType = 'E';
            gTemplateFields.TabIndex = 5;
            gCollection.Add(gTemplateFields);

            gTemplateFields = new CLS_Template_Fields();
            gTemplateFields.Coord_X = 5;
            gTemplateFields.Coord_Y = 120;
            gTemplateFields.Description = StringResources.a(87610283);
            gTemplateFields.Documentation = string.Empty;
            gTemplateFields.FieldName = StringResources.a(87610283);
            gTemplateFields.FieldType = StringResources.a(87613339);
            gTemplateFields.Length = 500;
            gTemplateFields.Width = 112;
            gTemplateFields.SectionType = 'E';
            gTemplateFields.TabIndex = 6;
            gCollection.Add(gTemplateFields);

            gTemplateFields = new CLS_Template_Fields();
            gTemplateFields.Coord_X = 5;
            gTemplateFields.Coord_Y = 140;
            gTemplateFields.Description = StringResources.a(87613145);
            gTemplateFields.Documentation = string.Empty;
            gTemplateFields.FieldName = StringResources.a(87613145);
            gTemplateFields.FieldType = StringResources.a(87613339);
            gTemplateFields.Length = 500;
            gTemplateFields.Width = 112;
            gTemplateFields.SectionType = 'E';
            gTemplateFields.TabIndex = 7;
            gCollection.Add(gTemplateFields);

            gTemplateFields = new CLS_Template_Fields();
            gTemplateFields.Coord_X = 5;
            gTemplateFields.Coord_Y = 160;
            gTemplateFields.Description = StringResources.a(87613238);
            gTemplateFields.Documentation = string.Empty;
            gTemplateFields.FieldName = StringResources.a(87613238);
            gTemplateFields.FieldType = StringResources.a(87613339);
            gTemplateFields.Length = 500;
            gTemplateFields.Width = 112;
            gTemplateFields.SectionType = 'E';
            gTemplateFields.TabIndex = 8;
            gCollection.Add(gTemplateFields);

            gTemplateFields = new CLS_Template_Fields();
            gTemplateFields.Coord_X = 5;
            gTemplateFields.Coord_Y = 180;
            gTemplateFields.Description = StringResources.a(87611001);
            gTemplateFields.Documentation = string.Empty;
            gTemplateFields.FieldName = StringResources.a(87611001);
            gTemplateFields.FieldType = StringResources.a(87613424);
            gTemplateFields.Length = 1100;
            gTemplateFields.Width = 112;
            gTemplateFields.SectionType = 'E';
            gTemplateFields.TabIndex = 9;
            gCollection.Add(gTemplateFields);

            gTemplateFields = new CLS_Template_Fields();
            gTemplateFields.Coord_X = 5;
            gTemplateFields.Coord_Y = 200;
            gTemplateFields.Description = StringResources.a(87610966);
            gTemplateFields.Documentation = string.Empty;
            gTemplateFields.FieldName = StringResources.a(87610966);
            gTemplateFields.FieldType = StringResources.a(87613424);
            gTemplateFields.Length = 100;
            gTemplateFields.Width = 112;
            gTemplateFields.SectionType = 'E';
            gTemplateFields.TabIndex = 10;
            gCollection.Add(gTemplateFields);

            gTemplateFields = new CLS_Template_Fields();
            gTemplateFields.Coord_X = 5;
            gTemplateFields.Coord_Y = 220;
            gTemplateFields.Description = StringResources.a(87610959);
            gTemplateFields.Documentation = string.Empty;
            gTemplateFields.FieldName = StringResources.a(87610959);
            gTemplateFields.FieldType = StringResources.a(87613424);
            gTemplateFields.Length = 100;
            gTemplateFields.Width = 112;
            gTemplateFields.SectionType = 'E';
            gTemplateFields.TabIndex = 11;
            gCollection.Add(gTemplateFields);

            gTemplateFields = new CLS_Template_Fields();
            gTemplateFields.Coord_X = 5;
            gTemplateFields.Coord_Y = 240;
            gTemplateFields.Description = StringResources.a(87611040);
            gTemplateFields.Documentation = string.Empty;
            gTemplateFields.FieldName = StringResources.a(87611040);
            gTemplateFields.FieldType = StringResources.a(87613424);
            gTemplateFields.Length = 100;
            gTemplateFields.Width = 112;
            gTemplateFields.SectionType = 'E';
            gTemplateFields.TabIndex = 12;
            gCollection.Add(gTemplateFields);

            gTemplateFields = new CLS_Template_Fields();
            gTemplateFields.Coord_X = 5;
            gTemplateFields.Coord_Y = 260;
            gTemplateFields.Description = StringResources.a(87611013);
            gTemplateFields.Documentation = string.Empty;
            gTemplateFields.FieldName = StringResources.a(87611013);
            gTemplateFields.FieldType = StringResources.a(87613424);
            gTemplateFields.Length = 100;
            gTemplateFields.Width = 112;
            gTemplateFields.SectionType = 'E';
            gTemplateFields.TabIndex = 13;
            gCollection.Add(gTemplateFields);

            gTemplateFields = new CLS_Template_Fields();
            gTemplateFields.Coord_X = 5;
            gTemplateFields.Coord_Y = 280;
            gTemplateFields.Description = StringResources.a(87611132);
            gTemplateFields.Documentation = string.Empty;
            gTemplateFields.FieldName = StringResources.a(87611132);
            gTemplateFields.FieldType = StringResources.a(87613424);
            gTemplateFields.Length = 100;
            gTemplateFields.Width = 112;
            gTemplateFields.SectionType = 'E';
            gTemplateFields.TabIndex = 14;
            gCollection.Add(gTemplateFields);

            gTemplateFields = new CLS_Template_Fields();
            gTemplateFields.Coord_X = 5;
            gTemplateFields.Coord_Y = 300;
            gTemplateFields.Description = StringResources.a(87612992);
            gTemplateFields.Documentation = string.Empty;
            gTemplateFields.FieldName = StringResources.a(87612992);
            gTemplateFields.FieldType = StringResources.a(87613424);
            gTemplateFields.Length = 100;
            gTemplateFields.Width = 112;
            gTemplateFields.SectionType = 'E';
            // This field and the next two all have TabIndex 19, while the last two have 15 and 16,
            // so sorting by tab index puts these three after those two.
            gTemplateFields.TabIndex = 19;
            gCollection.Add(gTemplateFields);

            gTemplateFields = new CLS_Template_Fields();
            gTemplateFields.Coord_X = 5;
            gTemplateFields.Coord_Y = 320;
            gTemplateFields.Description = StringResources.a(87613116);
            gTemplateFields.Documentation = string.Empty;
            gTemplateFields.FieldName = StringResources.a(87613116);
            gTemplateFields.FieldType = StringResources.a(87613424);
            gTemplateFields.Length = 100;
            gTemplateFields.Width = 112;
            gTemplateFields.SectionType = 'E';
            gTemplateFields.TabIndex = 19;
            gCollection.Add(gTemplateFields);

            gTemplateFields = new CLS_Template_Fields();
            gTemplateFields.Coord_X = 5;
            gTemplateFields.Coord_Y = 340;
            gTemplateFields.Description = StringResources.a(87613074);
            gTemplateFields.Documentation = string.Empty;
            gTemplateFields.FieldName = StringResources.a(87613074);
            gTemplateFields.FieldType = StringResources.a(87613424);
            gTemplateFields.Length = 100;
            gTemplateFields.Width = 112;
            gTemplateFields.SectionType = 'E';
            gTemplateFields.TabIndex = 19;
            gCollection.Add(gTemplateFields);

            gTemplateFields = new CLS_Template_Fields();
            gTemplateFields.Coord_X = 5;
            gTemplateFields.Coord_Y = 360;
            gTemplateFields.Description = StringResources.a(87607035);
            gTemplateFields.Documentation = string.Empty;
            gTemplateFields.FieldName = StringResources.a(87607035);
            gTemplateFields.FieldType = StringResources.a(87613339);
            gTemplateFields.Length = 500;
            gTemplateFields.Width = 112;
            gTemplateFields.SectionType = 'E';
            gTemplateFields.TabIndex = 15;
            gCollection.Add(gTemplateFields);

            gTemplateFields = new CLS_Template_Fields();
            gTemplateFields.Coord_X = 5;
            gTemplateFields.Coord_Y = 380;
            gTemplateFields.Description = StringResources.a(87607243);
            gTemplateFields.Documentation = string.Empty;
            gTemplateFields.FieldName = StringResources.a(87607243);
            gTemplateFields.FieldType = StringResources.a(87613339);
            gTemplateFields.Length = 50;
            gTemplateFields.Width = 112;
            gTemplateFields.SectionType = 'E';
            gTemplateFields.TabIndex = 16;
            gCollection.Add(gTemplateFields);
            // The collection keeps fields in the order they were added, not in TabIndex order.
            return gCollection;


        }
        #endregion

        /// <summary>
        /// Builds the book definition: book info with folios starting at 1, a template with fixed
        /// description and version, and the field collection from GetFieldCollectionStructure. The
        /// caller's assembly name is passed to the structure unchanged.
        /// </summary>
        public CLS_BookStructure GetBookStructure(string AssemblyName)
        {
            string obsRichText = StringResources.a(87611095);

            CLS_BookInfo gBookInfo = new CLS_BookInfo();

            // Actual and initial folio both begin at 1.
            gBookInfo.ActualFolio = 1;
            gBookInfo.InitialFolio = 1;
            // Records the login of the global current user. That global must be set before this
            // runs.
            gBookInfo.LastUser = LORVAVEX.PROCNASA.GLOBAL.gUsuario.Login;
            gBookInfo.Name = StringResources.a(87611177);
            gBookInfo.Description = StringResources.a(87611140);
            gBookInfo.HeaderTableName = StringResources.a(87611177);
            gBookInfo.Status = CLS_BookInfo.eStatus.NoDefinido;


            CLS_Template gTemplate = new CLS_Template();
            gTemplate.Description = StringResources.a(87611177);

            // The version text comes from a resource and is not read from the TemplateVersion
            // constant.
            gTemplate.Version = StringResources.a(87612539);
            gTemplate.Fields = GetFieldCollectionStructure();

            CLS_BookStructure gBookStructure = new CLS_BookStructure(AssemblyName, gBookInfo, obsRichText, gTemplate);

            return gBookStructure;
        }

        /// <summary>
        /// Short fixed body that the GetOrCreateTemplate methods store in both templates. It lists
        /// no rows.
        /// </summary>
        public string GetBodyArticulo69B()
        {
            StringBuilder cad_subject = new StringBuilder(StringResources.a(87609883));
            cad_subject.AppendLine();
            cad_subject.AppendLine(StringResources.a(87611223));
            cad_subject.AppendLine(StringResources.a(87612583));
            return cad_subject.ToString();
        }

        /// <summary>
        /// Same row table as GetPlantillaArticulo69B, but without the opening lines or the row
        /// count. An empty or null table gives one fixed message instead of throwing.
        /// </summary>
        public string GetBodyPlantillaArticulo69(DataTable dt)
        {
            try
            {
                System.Text.StringBuilder cad_subject = new StringBuilder();

                // Header lines are written only when there is at least one row.
                if (dt != null && dt.Rows.Count > 0)
                {
                    cad_subject.AppendLine(StringResources.a(87605890));
                    cad_subject.AppendLine(StringResources.a(87605961));
                    cad_subject.AppendLine(StringResources.a(87606062));
                    cad_subject.AppendLine(StringResources.a(87606138));
                    cad_subject.AppendLine(StringResources.a(87606092));
                    cad_subject.AppendLine(StringResources.a(87606169));
                    cad_subject.AppendLine(StringResources.a(87606242));
                    cad_subject.AppendLine(StringResources.a(87609930));
                    cad_subject.AppendLine(StringResources.a(87609984));
                    cad_subject.AppendLine(StringResources.a(87610055));
                    cad_subject.AppendLine(StringResources.a(87610140));
                    cad_subject.AppendLine(StringResources.a(87605479));
                    cad_subject.AppendLine(StringResources.a(87605560));
                    foreach (DataRow Dr in dt.Rows)
                    {
                        cad_subject.AppendLine(StringResources.a(87605550));
                        cad_subject.AppendLine(string.Format(StringResources.a(87605533), Dr[StringResources.a(87608807)].ToString()));
                        cad_subject.AppendLine(string.Format(StringResources.a(87605603), Dr[StringResources.a(87608814)].ToString()));
                        cad_subject.AppendLine(string.Format(StringResources.a(87605580), Dr[StringResources.a(87608784)].ToString()));
                        cad_subject.AppendLine(string.Format(StringResources.a(87605673), Dr[StringResources.a(87605642)].ToString()));
                        cad_subject.AppendLine(string.Format(StringResources.a(87605759), (Dr[StringResources.a(87605721)].ToString() == StringResources.a(87605706)) ? StringResources.a(87606823) : StringResources.a(87606847)));
                        cad_subject.AppendLine(string.Format(StringResources.a(87606804), Dr[StringResources.a(87610219)].ToString()));
                        cad_subject.AppendLine(string.Format(StringResources.a(87610177), Dr[StringResources.a(87610283)].ToString()));
                        cad_subject.AppendLine(string.Format(StringResources.a(87606804), Dr[StringResources.a(87613145)].ToString()));
                        cad_subject.AppendLine(string.Format(StringResources.a(87606852), Dr[StringResources.a(87613238)].ToString()));
                        cad_subject.AppendLine(string.Format(StringResources.a(87606942), Dr[StringResources.a(87607035)].ToString()));
                        cad_subject.AppendLine(StringResources.a(87605560));
                    }
                    cad_subject.AppendLine(StringResources.a(87607004));
                    cad_subject.AppendLine(StringResources.a(87606989));
                }
                else
                {
                    // A null and an empty table both end up on this single message line.
                    cad_subject.AppendLine(StringResources.a(87612563));
                }
                return cad_subject.ToString();
            }
            catch (Exception err)
            {
                throw new Exception(string.Format(StringResources.a(87612638), err.Message));
            }
        }

        /// <summary>
        /// Creates the notification template or refreshes its body, then returns the id from Save.
        /// It returns 0 without touching templates when no company record exists.
        /// </summary>
        public int GetOrCreateTemplateArticulo69B()
        {
            int res_id;

            try
            {
                CLS_CompaniaInfo gInfoCompania = new CLS_CompaniaBAL().GetCompaniaInfo();

                if (gInfoCompania == null)
                { return 0; }
                CLS_ClientConfiguration gConfig = new CLS_ClientConfiguration();
                // The configuration is only read in the creation branch, so a missing
                // configuration fails only when the template is new.
                CLS_EstuderConfigurationInfo gConfigurationInfo = gConfig.GetConfig();


                CLS_EmailTemplate gEmailTemplate = new CLS_EmailTemplate();
                CLS_EmailTemplateInfo gEmailTemplateInfo = gEmailTemplate.GetEmailTemplate(StringResources.a(87611299));

                // A new template takes its name, display name and subject from resources.
                if (gEmailTemplateInfo == null)
                {
                    gEmailTemplateInfo = new CLS_EmailTemplateInfo();

                    gEmailTemplateInfo.Name = StringResources.a(87611299);
                    gEmailTemplateInfo.DisplayName = StringResources.a(87611381);
                    gEmailTemplateInfo.Body = GetBodyArticulo69B();
                    gEmailTemplateInfo.EmailSender = StringResources.a(87612785);
                    // The configured SMTP login replaces the default sender only when it is
                    // non-empty and different from that default.
                    if (!string.IsNullOrEmpty(gConfigurationInfo.SmtpLogin) && gConfigurationInfo.SmtpLogin != StringResources.a(87612785))
                    { gEmailTemplateInfo.EmailSender = gConfigurationInfo.SmtpLogin; }

                    gEmailTemplateInfo.Subject = StringResources.a(87611366);
                }
                else
                {
                    // An existing template keeps its sender and subject, and only its body is
                    // reset to GetBodyArticulo69B.
                    gEmailTemplateInfo.Body = GetBodyArticulo69B();
                }
                // Save returns the template id, and the method returns the same value.
                res_id = gEmailTemplate.Save(gEmailTemplateInfo);
            }
            catch (Exception err)
            {
                throw new Exception(string.Format(StringResources.a(87612833), err.Message));
            }



            return res_id;
        }
        /// <summary>
        /// Same flow as GetOrCreateTemplateArticulo69B, with its own template name and subject. It
        /// shares the display name, body and sender rule.
        /// </summary>
        public int GetOrCreateTemplateArticulo69BIncidencias()
        {
            int res_id;

            try
            {
                CLS_CompaniaInfo gInfoCompania = new CLS_CompaniaBAL().GetCompaniaInfo();

                if (gInfoCompania == null)
                { return 0; }
                CLS_ClientConfiguration gConfig = new CLS_ClientConfiguration();
                CLS_EstuderConfigurationInfo gConfigurationInfo = gConfig.GetConfig();


                CLS_EmailTemplate gEmailTemplate = new CLS_EmailTemplate();
                CLS_EmailTemplateInfo gEmailTemplateInfo = gEmailTemplate.GetEmailTemplate(StringResources.a(87610428));

                if (gEmailTemplateInfo == null)
                {
                    gEmailTemplateInfo = new CLS_EmailTemplateInfo();

                    gEmailTemplateInfo.Name = StringResources.a(87610428);
                    gEmailTemplateInfo.DisplayName = StringResources.a(87611381);
                    gEmailTemplateInfo.Body = GetBodyArticulo69B();
                    gEmailTemplateInfo.EmailSender = StringResources.a(87612785);
                    if (!string.IsNullOrEmpty(gConfigurationInfo.SmtpLogin) && gConfigurationInfo.SmtpLogin != StringResources.a(87612785))
                    { gEmailTemplateInfo.EmailSender = gConfigurationInfo.SmtpLogin; }
                    gEmailTemplateInfo.Subject = StringResources.a(87610487);
                }
                else
                {
                    gEmailTemplateInfo.Body = GetBodyArticulo69B();
                }
                res_id = gEmailTemplate.Save(gEmailTemplateInfo);
            }
            catch (Exception err)
            {
                throw new Exception(string.Format(StringResources.a(87612833), err.Message));
            }



            return res_id;
        }

        #endregion





        #region Methodos
        /// <summary>
        /// Builds the combined list for SendEmailResult. It reads companies and divisions from an
        /// XML file, resolves each division's project into a database connection, and fills
        /// dtListaNegra, dsListaNeg and dsFacturas with one RFC-named table per company. A missing
        /// file returns dtListaNegra as it stands.
        /// </summary>
        private DataTable GetListaNegra()
        {
            DataSet dsCompanias;
            DataRow dtTemp;
            int i;
            string cad_temp;
            DataTable dtLista = createDataTable();
            // Resets dtSalida to an empty four-column table so that rows from an earlier call do
            // not remain.
            reformatearDataTable();
            try
            {
                cad_temp = StringResources.a(87607101);
                // The XML path comes from a resource. Without the file, nothing is queried and no
                // exception is raised.
                if (File.Exists(cad_temp))
                {
                    dsCompanias = new DataSet();

                    dsCompanias.ReadXml(cad_temp);
                    i = 1;

                    if (dsCompanias != null && dsCompanias.Tables.Count > 0)
                    {
                        // Work on companies happens only if the company table exists in the file.
                        if (dsCompanias.Tables.Contains(StringResources.a(87607071)))
                        {
                            foreach (DataRow dr1 in dsCompanias.Tables[StringResources.a(87607071)].Rows)
                            {
                                // One row is started per company, and the company value is copied
                                // in when its column exists.
                                dtTemp = dtSalida.NewRow();

                                if (dsCompanias.Tables[StringResources.a(87607071)].Columns.Contains(StringResources.a(87607053)))
                                    dtTemp[StringResources.a(87607071)] = dr1[StringResources.a(87607053)];
                                if (dsCompanias.Tables.Contains(StringResources.a(87607167)) && dsCompanias.Tables[StringResources.a(87607167)].Rows.Count > 0)
                                {
                                    // Division rows are matched to the company through this shared
                                    // id column. Both values are cast straight to int, so the
                                    // column must contain Int32 values or the cast throws.
                                    int IdCompania = (int)dr1[StringResources.a(87607148)];

                                    foreach (DataRow drT in dsCompanias.Tables[StringResources.a(87607167)].Rows)
                                    {
                                        // i counts rows added for the current company. The first
                                        // matching division fills the row started above, and each
                                        // later division gets a fresh row that carries the same
                                        // company value.
                                        if (i > 1)
                                        {
                                            dtTemp = dtSalida.NewRow();
                                            dtTemp[StringResources.a(87607071)] = dr1[StringResources.a(87607053)];
                                        }
                                        // Divisions for other companies are skipped. A row created
                                        // for a skipped division is never added.
                                        if ((int)drT[StringResources.a(87607148)] == IdCompania)
                                        {
                                            if (dsCompanias.Tables[StringResources.a(87607167)].Columns.Contains(StringResources.a(87607053)))
                                                dtTemp[StringResources.a(87607167)] = drT[StringResources.a(87607053)];
                                            if (dsCompanias.Tables[StringResources.a(87607167)].Columns.Contains(StringResources.a(87607135)))
                                                dtTemp[StringResources.a(87607116)] = drT[StringResources.a(87607135)];
                                            if (dsCompanias.Tables[StringResources.a(87607167)].Columns.Contains(StringResources.a(87607228)))
                                                dtTemp[StringResources.a(87607228)] = drT[StringResources.a(87607228)];

                                            dtSalida.Rows.Add(dtTemp);

                                            i++;
                                        }
                                    }

                                    i = 1; //No esta dentro del foreach para que no incremente durante el mismo registro
                                }
                            }
                        }

                        string conexion = string.Empty;
                        // Each collected division is then processed on its own.
                        if (dtSalida != null && dtSalida.Rows.Count > 0)
                        {
                            foreach (DataRow dr in dtSalida.Rows)
                            {
                                // A new license proxy is activated for each division, and it looks
                                // up that division's project to get the book database credentials.
                                CLS_LicenseServiceProxy gLicenseProxy = new CLS_LicenseServiceProxy();
                                gLicenseProxy.LicenseServiceActive();
                                int IdProyecto = (int)dr[StringResources.a(87607116)];
                                CLS_ProjectInfo gProjectInfo = gLicenseProxy.GetProject(IdProyecto);
                                // The project's server, database, user and password are formatted
                                // into the connection string used for every query on this
                                // division.
                                conexion = string.Format(StringResources.a(87607213), gProjectInfo.EbookServer, gProjectInfo.EbookDatabase, gProjectInfo.EbookUser, gProjectInfo.EbookPassword);
                                // Any failure below for one division is swallowed, and the loop
                                // moves on. That division then adds nothing to any table, or only
                                // part of its tables if the failure comes later.
                                try
                                {
                                    CLS_CompaniaInfo gInfoCompaniaSucursal = new CLS_CompaniaBAL() { ConnectionString = conexion }.GetCompaniaInfo();

                                    // dtLista is replaced with the branch query result. The table
                                    // made by createDataTable earlier is discarded.
                                    dtLista = GetListaRFCSucursales(conexion, dr[StringResources.a(87607071)].ToString(), dr[StringResources.a(87607228)].ToString());
                                    // Tables are named after the branch company's RFC. If two
                                    // divisions share one RFC, the second Tables.Add throws a
                                    // duplicate-name error, which the empty catch absorbs, so that
                                    // division's rows are skipped.
                                    dtLista.TableName = gInfoCompaniaSucursal.Rfc;
                                    dsListaNeg.Tables.Add(dtLista);
                                    dtListaNegra.Merge(dtLista);

                                    // Invoices come from a CLS_Articulo69DAL on the same division
                                    // connection, and are stored under the same RFC name so the
                                    // detailed workbook can pair them.
                                    CLS_Articulo69DAL gArt69Dal = new CLS_Articulo69DAL() { ConnectionString = conexion };
                                    dtCallbackInvoices = gArt69Dal.GetRelatedInvoicesCallBack(1, 0);
                                    dtCallbackInvoices.TableName = gInfoCompaniaSucursal.Rfc;
                                    dsFacturas.Tables.Add(dtCallbackInvoices);

                                    // A division with no listed RFCs still gets a placeholder row
                                    // in dtListaNegra. That row is not added to dsListaNeg, so the
                                    // workbook stays empty for that company, yet SendEmailResult's
                                    // row-count check still passes.
                                    if (dtLista == null || dtLista.Rows.Count == 0)
                                    {
                                        CrearObjetoVacio(dr[StringResources.a(87607071)].ToString(), dr[StringResources.a(87607228)].ToString());
                                    }
                                }
                                catch { }
                            }
                        }
                    }
                }

            }
            catch (Exception err)
            {
                // Only failures outside the per-division try reach here, such as reading the XML
                // or calling the license service.
                throw new Exception(string.Format(StringResources.a(87610241), err.Message));
            }


            // Returns the shared field itself, so the caller gets the same object the instance
            // keeps adding to.
            return dtListaNegra;
        }

        /// <summary>
        /// Recreates dtSalida with the company, division, project id and final columns that
        /// GetListaNegra fills. The project id column is int because GetListaNegra casts it with
        /// (int).
        /// </summary>
        private void reformatearDataTable()
        {
            dtSalida = new DataTable(StringResources.a(87607278));
            dtSalida.Columns.Add(StringResources.a(87607071), typeof(string));
            dtSalida.Columns.Add(StringResources.a(87607167), typeof(string));
            dtSalida.Columns.Add(StringResources.a(87607116), typeof(int));
            dtSalida.Columns.Add(StringResources.a(87607228), typeof(string));

        }
        /// <summary>
        /// Column set for one division's list, including a DateTime column. Its only caller
        /// replaces the result before use.
        /// </summary>
        private DataTable createDataTable()
        {
            DataTable dt = new DataTable(StringResources.a(87607257));
            DataColumn uuidRef = dt.Columns.Add(StringResources.a(87608807), typeof(int));
            DataColumn uuidRefa = dt.Columns.Add(StringResources.a(87608814), typeof(string));
            dt.Columns.Add(StringResources.a(87608784), typeof(string));
            dt.Columns.Add(StringResources.a(87605642), typeof(string));
            dt.Columns.Add(StringResources.a(87607243), typeof(string));
            dt.Columns.Add(StringResources.a(87607071), typeof(string));
            dt.Columns.Add(StringResources.a(87607035), typeof(string));
            dt.Columns.Add(StringResources.a(87606334), typeof(string));
            dt.Columns.Add(StringResources.a(87606316), typeof(DateTime));
            dt.Columns.Add(StringResources.a(87607228), typeof(string));
            return dt;
        }




        /// <summary>
        /// Adds one row with blank text fields holding only the company and division, so divisions
        /// with no results still appear in the combined list. The Id and the DateTime column stay
        /// DBNull.
        /// </summary>
        private void CrearObjetoVacio(string Empresa, string Division)
        {

            // NewRow uses dtListaNegra's merged schema, so every column set below must already
            // exist there. The one call site always merges first.
            DataRow dr = dtListaNegra.NewRow();
            dr[StringResources.a(87608814)] = string.Empty;
            dr[StringResources.a(87608784)] = string.Empty;
            dr[StringResources.a(87605642)] = string.Empty;
            dr[StringResources.a(87607243)] = string.Empty;
            dr[StringResources.a(87607071)] = Empresa;
            dr[StringResources.a(87607035)] = string.Empty;
            dr[StringResources.a(87606334)] = string.Empty;
            dr[StringResources.a(87607228)] = Division;
            dtListaNegra.Rows.Add(dr);

        }
        /// <summary>
        /// Builds and optionally emails the Articulo 69-B report. WithDetails picks the detailed or
        /// summary workbook, SendMail controls sending, and DeleteFile controls removing the file
        /// afterwards. Each is a string compared exactly with a resource value. Every error, apart
        /// from the swallowed delete error, comes back wrapped in one formatted message.
        /// </summary>
        public void SendEmailResult(string WithDetails, string SendMail, string DeleteFile)
        {
            CLS_EmailTemplateInfo gEmailTemplateInfo;
            CLS_EstuderConfigurationInfo gConfigurationInfo;
            string path;
            string TempFile = string.Empty;
            DataTable dt;
            string FileName;
            CLS_CompaniaBAL gCompaniaBalLocal;
            DateTime Dia;
            try
            {
                gCompaniaBalLocal = new CLS_CompaniaBAL();

                // A missing local company record stops the run before any list is built.
                gInfoCompania = gCompaniaBalLocal.GetCompaniaInfo();
                if (gInfoCompania == null)
                {
                    throw new Exception(StringResources.a(87606302));
                }

                CLS_ClientConfiguration gConfig = new CLS_ClientConfiguration();
                gConfigurationInfo = gConfig.GetConfig();
                if (gConfigurationInfo == null) { throw new Exception(StringResources.a(87606357)); }
                // The SMTP login must be a valid address, because it is the account, the sender
                // and the fallback recipient.
                if (string.IsNullOrWhiteSpace(gConfigurationInfo.SmtpLogin) || !LORVAVEX.PROCNASA.BusinessLayer.CLS_Email.IsValidEmailAddress(gConfigurationInfo.SmtpLogin)) { throw new Exception(StringResources.a(87606442)); }

                // Fills the instance datasets that the workbook writers read below. They must run
                // after this call.
                dt = GetListaNegra();
                // An empty combined list ends the run quietly: no file is written and no mail is
                // sent.
                if (dt == null || dt.Rows.Count <= 0) { return; }


                // The template created by VerifyMailTemplate must exist, or the run stops with an
                // error naming it.
                gEmailTemplateInfo = new CLS_EmailTemplate().GetEmailTemplate(StringResources.a(87610336));
                if (gEmailTemplateInfo == null) { throw new Exception(string.Format(StringResources.a(87606494), StringResources.a(87610336))); }

                DataSet dsTables = new DataSet();

                dsTables.Tables.Add(dt);



                // Files go into a subfolder of the current working directory, which is created on
                // first use.
                path = System.IO.Path.Combine(Environment.CurrentDirectory, StringResources.a(87606569));
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }

                // The type part of the file name depends on WithDetails. The same comparison later
                // picks the writer.
                string TipoComplemento = WithDetails == StringResources.a(87606539) ? StringResources.a(87606651) : StringResources.a(87606643);
                Dia = DateTime.Now;
                // The file name combines the type with the current time in a resource format, so
                // two runs with different timestamps do not overwrite each other.
                FileName = string.Format(StringResources.a(87610328), TipoComplemento, Dia.ToString(StringResources.a(87606627)));
                TempFile = Path.Combine(path, FileName);
                try
                {
                    List<string> attachments = new List<string>();

                    // The detailed writer returns false on any error, while the summary writer
                    // throws instead. In both cases the file is attached only after a true result.
                    if (WithDetails == StringResources.a(87606539))
                    {
                        // The writer gets the name without its extension and adds its own, so
                        // TempFile must end with that same extension for the attachment to point
                        // at the written file.
                        if (crearArchivoListaNegra(dsListaNeg, dsFacturas, path, Path.GetFileNameWithoutExtension(FileName)))
                        {
                            attachments.Add(TempFile);
                        }
                    }
                    else
                    {
                        if (crearArchivoListaNegra(dsListaNeg, path, Path.GetFileNameWithoutExtension(FileName)))
                        {
                            attachments.Add(TempFile);
                        }
                    }

                    // Recipients come first from a file with one address per line. Without that
                    // file they come from the configured administrator list, and then from the
                    // SMTP login.
                    string path_temp = StringResources.a(87606619);
                    var cc = new List<string>();

                    // Only lines that pass the address check are kept, with surrounding spaces
                    // trimmed.
                    if (File.Exists(path_temp) && !string.IsNullOrEmpty(File.ReadAllText(path_temp)))
                    {
                        foreach (string item in File.ReadAllText(path_temp).Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries))
                        {
                            if (!string.IsNullOrWhiteSpace(item) && LORVAVEX.PROCNASA.BusinessLayer.CLS_Email.IsValidEmailAddress(item))
                            {
                                cc.Add(item.Trim());
                            }
                        }
                        // A file that exists but holds no valid address falls back to the SMTP
                        // login, so at least one recipient remains.
                        if (cc.Count == 0)
                        {
                            cc.Add(gConfigurationInfo.SmtpLogin.ToString());
                        }
                    }
                    else if (!string.IsNullOrEmpty(gConfigurationInfo.AdministratorEmail.ToString()))
                    {
                        // Administrator addresses are split on a resource separator. If none of
                        // them is valid, cc stays empty, because this branch has no fallback.
                        foreach (string item in gConfigurationInfo.AdministratorEmail.ToString().Split(new string[] { StringResources.a(87606704) }, StringSplitOptions.RemoveEmptyEntries))
                        {
                            if (!string.IsNullOrWhiteSpace(item) && LORVAVEX.PROCNASA.BusinessLayer.CLS_Email.IsValidEmailAddress(item))
                            {
                                cc.Add(item.Trim());
                            }
                        }
                    }
                    else
                    {
                        // The final fallback sends only to the SMTP login address.
                        cc.Add(gConfigurationInfo.SmtpLogin.ToString());
                    }

                    // Sends through the configured SMTP server with the login as the sender. The
                    // body is the template's stored text, and the list details are only in the
                    // attachment.
                    if (SendMail == StringResources.a(87606712))
                        LORVAVEX.PROCNASA.BusinessLayer.CLS_Email.SendEmailMessage(gConfigurationInfo.SmtpServer, gConfigurationInfo.SmtpPort,
                        gConfigurationInfo.SmtpLogin, gConfigurationInfo.SmtpPass, gConfigurationInfo.SmtpLogin,
                        gEmailTemplateInfo.Subject, cc, gEmailTemplateInfo.Subject, gEmailTemplateInfo.Body, false, true, attachments,
                        gConfigurationInfo.SmtpSSL);

                }
                finally
                {
                    // This runs even when building or sending failed. A delete error is ignored so
                    // that it does not hide the original outcome.
                    try
                    {
                        // The temporary workbook is removed only when DeleteFile matches. TempFile
                        // starts empty, so nothing is deleted before a name has been set.
                        if (File.Exists(TempFile) && DeleteFile == StringResources.a(87606712)) { File.Delete(TempFile); }
                    }
                    catch {/*NO HAY QUE HACER NADA*/}
                }
            }
            catch (Exception err)
            {
                // All failures, including those already wrapped by GetListaNegra, come back inside
                // one more formatted message.
                throw new Exception(string.Format(StringResources.a(87606688), err.Message));
            }
        }
        #endregion

    }
}
