/*
 * Business-layer wrapper around CLS_Paper_DAL for paper records: it saves and loads records, runs
 * report and lookup queries, clears a temp table, checks UUIDs, reads Excel input and deletes
 * records in a date range. Nearly every method hands its arguments straight to the single paperDAL
 * instance. The try/catch wrappers rethrow only the message text, while the shorter forwarders let
 * the DAL's exceptions pass through unchanged. The class also moves processed files into per-type,
 * per-day folders, writes log entries through CLS_Bitacora_BAL, builds plain-text email bodies,
 * and describes the eBook book and its 31-field template. ConnectionString is the only state
 * callers configure; it is stored on paperDAL, so every data call uses whatever value was last
 * assigned.
 */
#region Using Directives
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.IO;
using DevExpress.XtraEditors;
using System.Reflection;
using SpreadsheetGear;

using LORVAVEX.PROCNASA.GLOBAL;
using LORVAVEX.MINETRA.CoreToolsConstants;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Paper;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer.Paper;

using LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects;


using PROCNASA.CORE.ErrorHandler.Forms;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects;
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.BusinessLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer.Docs;
using DevExpress.XtraEditors.Repository;
using System.Drawing.Printing;
using DevExpress.LookAndFeel;
using LORVAVEX.MINETRA.CoreFoundation.Enums;
using System.Xml.Schema;
#endregion

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.Paper
{
    public class CLS_Paper_BAL      
    {
        /// <summary>
        /// Created once per BAL instance and shared by every data method below, so all calls made
        /// through one BAL object use the same DAL object and its connection string.
        /// </summary>
        CLS_Paper_DAL paperDAL = new CLS_Paper_DAL();
        /// <summary>
        /// Only GuardarBitacora uses this log-book layer; no other method in the class writes log
        /// entries.
        /// </summary>
        CLS_Bitacora_BAL oLogBookBAL = new CLS_Bitacora_BAL();

        /// <summary>
        /// No backing field here: reading and writing go straight to paperDAL, so the value set on
        /// the BAL is the value the DAL uses for its queries.
        /// </summary>
        public string ConnectionString
        {
            get { return paperDAL.ConnectionString; }
            set { paperDAL.ConnectionString = value; }
        }

        #region CONSTANTES
        /// <summary>
        /// Public so other code can refer to the book by name; GetBookStructure writes the same
        /// text as literals for Name, Description and HeaderTableName, so a rename must touch both
        /// places.
        /// </summary>
        public const string BookName = "MaestraSAP";


        /// <summary>
        /// Becomes the Version of the template built in GetBookStructure; the book structure itself
        /// receives a separate version literal declared inside that method.
        /// </summary>
        public const string TemplateVersion = "4.2.1.6";


        #endregion CONSTANTES


        #region Terminado

        #region Metodos de Consulta
        /// <summary>
        /// Maps one DataRow to a CLS_Paper_Info through the DAL. A failure is rethrown as a plain
        /// Exception that carries only the message, so callers lose the original exception type,
        /// inner exception and stack trace.
        /// </summary>
        public CLS_Paper_Info GetEntityObject(DataRow row)
        {
            CLS_Paper_Info reporte = null;

            try
            {
                // Whatever the DAL returns, including null, is passed back unchanged.
                reporte = paperDAL.GetEntityObject(row);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return reporte;
        }
        #endregion Metodos de Consulta
        #endregion Terminado








        /// <summary>
        /// Returns 0 for a null row without calling the DAL; otherwise it returns the DAL's insert
        /// result unchanged, so from the caller's side 0 can mean either "nothing to insert" or
        /// whatever 0 means to the DAL.
        /// </summary>
        public int Insertar(DataRow Dr)
        {
            if (Dr != null)
            {
                return paperDAL.Insert(Dr);
            }
            else
            {
                return 0;
            }
        }



        /// <summary>
        /// Same null guard as Insertar: a null row yields 0 and the DAL is never reached; Id is
        /// passed through untouched so the DAL picks the record to overwrite.
        /// </summary>
        public int Update(DataRow Dr, int Id)
        {
            if (Dr != null)
            {
                return paperDAL.Update(Dr, Id);
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Overload that loads by numeric id rather than by an existing row; errors are rewrapped
        /// the same way, keeping only the message.
        /// </summary>
        public CLS_Paper_Info GetEntityObject(int id)
        {
            CLS_Paper_Info Paperdatos = null;

            try
            {
                Paperdatos = paperDAL.GetEntityObject(id);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return Paperdatos;
        }

        /// <summary>
        /// Every filter is passed to paperDAL.ReportePaper as a string exactly as received, with no
        /// date parsing or trimming here, so the caller must use whatever date format and empty
        /// values the DAL query expects.
        /// </summary>
        public DataTable ReporteByFechaPaper( string Campo,  string FechaInicial,
             string FechaFinal,  string RFC,  string UUID,  string Numref, string TipoReporte)
        {
            DataTable Datos = null;

            try
            {
                Datos = paperDAL.ReportePaper(Campo, FechaInicial, FechaFinal, RFC, UUID, Numref, TipoReporte);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return Datos;
        }

        /// <summary>
        /// Forwards the nine filters in the same positional order to the DAL; because they are all
        /// strings, swapping two arguments compiles cleanly, so keep the order in step with the DAL
        /// signature.
        /// </summary>
        public DataTable ReportePaper02(string FechaInicial, string FechaFinal, string Status,
       string Tipo, string CampoFecha, string Incluir, string Excluir, string Inter_Ini, string Inter_Fin)
        {
            DataTable Datos = null;

            try
            {
                Datos = paperDAL.ReportePaper02(FechaInicial, FechaFinal, Status, Tipo, CampoFecha, Incluir, Excluir, Inter_Ini, Inter_Fin);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return Datos;
        }

        /// <summary>
        /// Picks insert or update from the Id: Id 12 goes to paperDAL.Update, while Id 0 or any
        /// negative Id goes to paperDAL.Insert. A null PaperInfo skips both and falls through to
        /// return 0.
        /// </summary>
        public int Save(CLS_Paper_Info PaperInfo)
        {
            try
            {
                if (PaperInfo != null)
                {
                    if (PaperInfo.Id > 0)
                    {
                        return paperDAL.Update(PaperInfo);
                    }
                    else
                    {
                        return paperDAL.Insert(PaperInfo);
                    }
                }
            }
            catch (Exception ex)
            {
                // Only DAL failures reach this catch; the null case never throws and simply
                // returns 0.
                throw new Exception(ex.Message);
            }
            return 0;
        }


        /// <summary>
        /// Returns the DAL's result as is; this layer does not check it or convert it.
        /// </summary>
        public int VaciarTemp()
        {
            int ban = 0;
            try
            {
                ban = paperDAL.VaciarTemp();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return ban;
        }

        /// <summary>
        /// Overload that checks a document code against an invoice UUID and a payment UUID together
        /// with their decimal totals; it is told apart from the three-string overload by its
        /// parameter count and types.
        /// </summary>
        public int VerificarUUID(String DocCode, String CFDIUUID, String PAYMENTUUID, Decimal CFDITotal, Decimal PaymentTotal)
        {
            int ban = 0;

            try
            {
                ban = paperDAL.VerificarUUID(DocCode, CFDIUUID, PAYMENTUUID, CFDITotal, PaymentTotal);

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return ban;
        }

        /// <summary>
        /// Overload that matches on registration numbers and a document code only, without totals;
        /// the integer result comes straight from the DAL.
        /// </summary>
        public int VerificarUUID(String CfdiNumRegistroSAP, String DocumentCode, String PaymentNumRegistroSAP)
        {
            int ban = 0;

            try
            {
                ban = paperDAL.VerificarUUID(CfdiNumRegistroSAP, DocumentCode, PaymentNumRegistroSAP);

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return ban;
        }
        /// <summary>
        /// Moves a processed file into OutputDirectory\Tipo\year\month\day and replaces any file of
        /// the same name already there. Nothing happens if either path argument is null or empty;
        /// every error is rethrown with a Spanish prefix.
        /// </summary>
        public void MoverArchivos(string OutputDirectory, string fullFileName, string Tipo)
        {
            string fileName = string.Empty;
            string DestinationDirectory = string.Empty;
            string destFile = string.Empty;

            try
            {
                if (!string.IsNullOrEmpty(OutputDirectory) && !string.IsNullOrEmpty(fullFileName))
                {
                    // Takes the text after the last backslash as the file name; a path that uses
                    // only forward slashes, or none at all, is kept whole and then combined with
                    // the destination folder.
                    fileName = fullFileName.Split('\\').Last();
                    if (OutputDirectory.Trim() != string.Empty)
                    {
                        // Month and day are zero-padded to two digits, so month 3 and day 7 give
                        // Tipo\<year>\03\07 under OutputDirectory, and folders sort in date order.
                        // A null Tipo produces an empty first segment.
                        DestinationDirectory = Path.Combine(OutputDirectory, string.Format("{0}\\{1}\\{2}\\{3}", Tipo, System.DateTime.Today.Year.ToString(), System.DateTime.Today.Month.ToString().PadLeft(2, '0'), System.DateTime.Today.Day.ToString().PadLeft(2, '0')));
                    }
                    // If OutputDirectory was only whitespace, DestinationDirectory is still empty
                    // here and CreateDirectory throws on the empty path; the catch below turns
                    // that into the wrapped error.
                    if (!Directory.Exists(DestinationDirectory))
                    {
                        Directory.CreateDirectory(DestinationDirectory);
                    }
                    // The folder is created before the source is checked, so a missing source file
                    // still leaves an empty dated folder behind.
                    destFile = Path.Combine(DestinationDirectory, fileName);
                    // A source file that is already gone is skipped silently: no exception and
                    // nothing moved.
                    if (File.Exists(fullFileName))
                    {
                        if (File.Exists(destFile))
                        {
                            // File.Move fails when the destination already exists, so an earlier
                            // copy with the same name is deleted first; processing the same file
                            // twice on one day keeps only the newest one.
                            System.IO.File.Delete(destFile);
                        }
                        System.IO.File.Move(fullFileName, destFile);

                    }
                }
            }
            catch (Exception ex)
            {
                // The original exception is reduced to its message under a Spanish heading and a
                // newline, so callers must read Message to find the cause.
                throw new Exception(string.Format("Error al mover los archivos \n {0}", ex.Message));
            }

        }

        /// <summary>
        /// Builds one log entry from the arguments and saves it through oLogBookBAL; both the
        /// import date and the event date come from the local clock at call time.
        /// </summary>
        public void GuardarBitacora(string FileName, string FullName, string Origen, string Evento, string mensaje)
        {
            // DateTime.Now.Date drops the time of day, so every entry logged on one day has the
            // same midnight timestamp in both date fields and entries cannot be ordered by time
            // within a day.
            CLS_BitacoraInfo Datos = new CLS_BitacoraInfo
            {
                FileName = string.Format("{0}", FileName),
                FechaImportacion = System.DateTime.Now.Date,
                FullFileName = FullName,
                Origen = Origen,
                FechaDeEvento = System.DateTime.Now.Date,
                Usuario = gUsuario.Login,
                Evento = Evento,
                Message = mensaje,
            };

            // The new Id is stored only on the local Datos object, which is not returned, so
            // callers get no handle to the saved entry.
            Datos.Id = oLogBookBAL.Save(Datos);
        }

        /// <summary>
        /// Plain-text body: a heading with the branch/company name, EMAIL_BR separator lines, a
        /// two-line result message, two more separators, and a signed closing taken from the
        /// SendingEmailText01 resource. Templates 02 to 05 follow the same layout.
        /// </summary>
        public string GetEmailBodyPapertemplate01(string SucursalCompany)
        {
            StringBuilder sb = new StringBuilder();
            // Each AppendFormat ends with Environment.NewLine, so the body uses the platform line
            // break as well as the EMAIL_BR markers.
            sb.AppendFormat("{0}: Layout Registros SAP{1}", SucursalCompany, System.Environment.NewLine);
            sb.AppendFormat("{0}{1}", UtilFiles.EMAIL_BR, System.Environment.NewLine);
            sb.AppendFormat("Se le comparte el resultado del Paper del layout de registros SAP {0}", System.Environment.NewLine);
            sb.AppendFormat("en donde no se encontraron facturas, por validar.{0}", System.Environment.NewLine);
            sb.AppendFormat("{0}{1}", UtilFiles.EMAIL_BR, System.Environment.NewLine);
            sb.AppendFormat("{0}{1}", UtilFiles.EMAIL_BR, System.Environment.NewLine);
            sb.AppendFormat("{0}: {1}{2}", SucursalCompany, Resources.Strings.SendingEmailText01, System.Environment.NewLine);

            return sb.ToString();
        }

        /// <summary>
        /// Closing block with a greeting from the HelloText resource followed by fixed sender
        /// lines; unlike the templates, it takes no company argument.
        /// </summary>
        public string GetEmailBodyPaperContactos()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("{0}!!{1}", Resources.Strings.HelloText, System.Environment.NewLine);
            sb.AppendFormat("{0}{1}", UtilFiles.EMAIL_BR, System.Environment.NewLine);
            sb.AppendFormat("Robot SAP{0}", System.Environment.NewLine);
            sb.AppendFormat("robot.sap@mail.example{0}", System.Environment.NewLine);
            return sb.ToString();
        }

        /// <summary>
        /// Same layout as template 01; only the second message line differs, naming pago39 as what
        /// was not found.
        /// </summary>
        public string GetEmailBodyPapertemplate02(string SucursalCompany)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("{0}: Layout Registros SAP{1}", SucursalCompany, System.Environment.NewLine);
            sb.AppendFormat("{0}{1}", UtilFiles.EMAIL_BR, System.Environment.NewLine);
            sb.AppendFormat("Se le comparte el resultado del Paper del layout de registros SAP {0}", System.Environment.NewLine);
            sb.AppendFormat("en donde no se encontraron pago39.{0}", System.Environment.NewLine);
            sb.AppendFormat("{0}{1}", UtilFiles.EMAIL_BR, System.Environment.NewLine);
            sb.AppendFormat("{0}{1}", UtilFiles.EMAIL_BR, System.Environment.NewLine);
            sb.AppendFormat("{0}: {1}{2}", SucursalCompany, Resources.Strings.SendingEmailText01, System.Environment.NewLine);

            return sb.ToString();
        }

        /// <summary>
        /// Same layout as template 01; the second message line names PagoD39 instead.
        /// </summary>
        public string GetEmailBodyPapertemplate03(string SucursalCompany)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("{0}: Layout Registros SAP{1}", SucursalCompany, System.Environment.NewLine);
            sb.AppendFormat("{0}{1}", UtilFiles.EMAIL_BR, System.Environment.NewLine);
            sb.AppendFormat("Se le comparte el resultado del Paper del layout de registros SAP {0}", System.Environment.NewLine);
            sb.AppendFormat("en donde no se encontraron PagoD39.{0}", System.Environment.NewLine);
            sb.AppendFormat("{0}{1}", UtilFiles.EMAIL_BR, System.Environment.NewLine);
            sb.AppendFormat("{0}{1}", UtilFiles.EMAIL_BR, System.Environment.NewLine);
            sb.AppendFormat("{0}: {1}{2}", SucursalCompany, Resources.Strings.SendingEmailText01, System.Environment.NewLine);

            return sb.ToString();
        }

        /// <summary>
        /// Same layout as template 01; here the message says the invoices did not exist, rather
        /// than that none were found.
        /// </summary>
        public string GetEmailBodyPapertemplate04(string SucursalCompany)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("{0}: Layout Registros SAP{1}", SucursalCompany, System.Environment.NewLine);
            sb.AppendFormat("{0}{1}", UtilFiles.EMAIL_BR, System.Environment.NewLine);
            sb.AppendFormat("Se le comparte el resultado del Paper del layout de registros SAP {0}", System.Environment.NewLine);
            sb.AppendFormat("en donde las facturas no existieron en SAP.{0}", System.Environment.NewLine);
            sb.AppendFormat("{0}{1}", UtilFiles.EMAIL_BR, System.Environment.NewLine);
            sb.AppendFormat("{0}{1}", UtilFiles.EMAIL_BR, System.Environment.NewLine);
            sb.AppendFormat("{0}: {1}{2}", SucursalCompany, Resources.Strings.SendingEmailText01, System.Environment.NewLine);

            return sb.ToString();
        }

        /// <summary>
        /// Same layout as template 01; the message says the pago39 entries did not exist.
        /// </summary>
        public string GetEmailBodyPapertemplate05(string SucursalCompany)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("{0}: Layout Registros SAP{1}", SucursalCompany, System.Environment.NewLine);
            sb.AppendFormat("{0}{1}", UtilFiles.EMAIL_BR, System.Environment.NewLine);
            sb.AppendFormat("Se le comparte el resultado del Paper del layout de registros SAP {0}", System.Environment.NewLine);
            sb.AppendFormat("en donde los pago39 no existieron en SAP.{0}", System.Environment.NewLine);
            sb.AppendFormat("{0}{1}", UtilFiles.EMAIL_BR, System.Environment.NewLine);
            sb.AppendFormat("{0}{1}", UtilFiles.EMAIL_BR, System.Environment.NewLine);
            sb.AppendFormat("{0}: {1}{2}", SucursalCompany, Resources.Strings.SendingEmailText01, System.Environment.NewLine);

            return sb.ToString();
        }

        /// <summary>
        /// Differs from the other templates: its first message line refers to the pago39 layout
        /// with Complemento, and only one EMAIL_BR separator comes before the closing line.
        /// </summary>
        public string GetEmailBodyPapertemplate06(string SucursalCompany)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("{0}: Layout Registros SAP{1}", SucursalCompany, System.Environment.NewLine);
            sb.AppendFormat("{0}{1}", UtilFiles.EMAIL_BR, System.Environment.NewLine);
            sb.AppendFormat("Se le comparte el resultado del Paper del layout de pago39 con Complemento {0}", System.Environment.NewLine);
            sb.AppendFormat("Con Discrepancias.{0}", System.Environment.NewLine);
            sb.AppendFormat("{0}{1}", UtilFiles.EMAIL_BR, System.Environment.NewLine);
            sb.AppendFormat("{0}Ã‚Â¡{1}{2}", SucursalCompany, Resources.Strings.SendingEmailText01, System.Environment.NewLine);

            return sb.ToString();
        }

        #region PAPER
        #region PAPER PARTIDAS PENDIENTES
        /// <summary>
        /// Abre el excel y te regresa el libro completo.
        /// </summary>
        /// <param name="FileName">Nombre completo del archivo a abrir</param>
        public DataSet CargarExcel(string FileName)
        {
            // Stays null unless the DAL returns a DataSet; a null return from the DAL is passed
            // back as is.
            DataSet dsExcel = null;
            try
            {
                dsExcel = paperDAL.CargarExcel(FileName);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return dsExcel;
        }

        /// <summary>
        /// Forwards the path to the DAL and returns its table; errors are rewrapped with the
        /// message only, like the other query wrappers.
        /// </summary>
        public DataTable ConvertToDataTable(string path)
        {
            DataTable dtef = null;
            try
            {
                dtef = paperDAL.ConvertToDataTable(path);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return dtef;
        }

        /// <summary>
        /// Looks up template rows for the given book name through the DAL and returns them
        /// unchanged.
        /// </summary>
        public DataTable GetTempletePaper(string BookNameTempletes)
        {
            DataTable dtef = null;
            try
            {
                dtef = paperDAL.GetTempletePaper(BookNameTempletes);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return dtef;
        }

        /// <summary>
        /// Dates are passed as strings in the caller's format; the result is the DAL's table of
        /// rows in that interval for the document code.
        /// </summary>
        public DataTable GetSAPbyIntervalosDocumentCode(string FechaInicial, string FechaFinal, string DocumentoCode)
        {
            DataTable result = null;
            try
            {
                result = paperDAL.GetSAPbyIntervalosDocumentCode(FechaInicial, FechaFinal, DocumentoCode);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Uses the same three filters as GetSAPbyIntervalosDocumentCode, so calling that method
        /// first with identical arguments shows which rows this delete will hit; the integer result
        /// comes from the DAL.
        /// </summary>
        public int EliminarSAPbyIntervalosDocumentCode(string FechaInicial, string FechaFinal, string DocumentoCode)
        {
            int result = 0;
            try
            {
                result = paperDAL.EliminarSAPbyIntervalosDocumentCode(FechaInicial, FechaFinal, DocumentoCode);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Unlike the wrappers above there is no try/catch, so the DAL's exception reaches the
        /// caller with its original type and stack trace.
        /// </summary>
        public int CreateMaestraSAPIndex()
        {
            return paperDAL.CreateMaestraSAPIndex();
        }

        #endregion
        #endregion

        #region paper14

        /// <summary>
        /// Direct pass-through: the DAL's result and any exception are returned unchanged.
        /// </summary>
        public int VerificarDoctoPago39(String DoctoPago39)
        {
            return paperDAL.VerificarDoctoPago39(DoctoPago39);
        }
        #endregion

        #region autorizacion
        /// <summary>
        /// Filtro is handed to the DAL untouched; the meaning of its values is set by the DAL
        /// query.
        /// </summary>
        public DataTable SearchNumRegistroSAP(String NumRegistro, String Filtro)
        {
            return paperDAL.SearchNumRegistroSAP(NumRegistro,Filtro);
        }
        /// <summary>
        /// Direct pass-through to the DAL routine with the same name; its integer result is
        /// returned as is.
        /// </summary>
        public int Alter_UTILfn_Split()
        {
            return paperDAL.Alter_UTILfn_Split();
        }
        #endregion

        #region migracion de schemas

        /// <summary>
        /// Returns the DAL's table of schema names unchanged; Cambiar_A_dbo takes a schema and
        /// table pair to act on.
        /// </summary>
        public DataTable getSchemaDistinct()
        {
            return paperDAL.getSchemaDistinct();
        }

        /// <summary>
        /// Passes the old schema and table name to the DAL; any failure propagates without
        /// rewrapping.
        /// </summary>
        public int Cambiar_A_dbo(string SchemaOld, string Tabla)
        {
            return paperDAL.Cambiar_A_dbo(SchemaOld, Tabla);
        }

        #endregion

        #region eBook Metadata


        /// <summary>
        /// Obtiene la estructura de los campos del template de la estructura.
        /// </summary>
        public CLS_Template_Field_Collection GetFieldCollectionStructure()
        {
            // Builds the 31 template fields in display order. Every field has Coord_X 5, Width 112
            // and SectionType 'E'; TabIndex counts up from 1 and Coord_Y is 20 times TabIndex, so
            // fields sit in one column 20 units apart.
            CLS_Template_Fields item = new CLS_Template_Fields();

            CLS_Template_Field_Collection fieldCollectionData = new CLS_Template_Field_Collection();
            item = new CLS_Template_Fields();

            // Worked case: TabIndex 1 gives Coord_Y 20, and the last field, TabIndex 31, gives
            // Coord_Y 620. A field inserted in the middle must shift the TabIndex and Coord_Y of
            // every field after it.
            item.Coord_X = 5;
            item.Coord_Y = 20;
            item.Description = "FILE ID";
            item.Documentation = string.Empty;
            item.FieldName = "FILE ID";
            item.FieldType = "Int";
            item.Length = 2;
            item.Width = 112;
            item.SectionType = 'E';
            item.TabIndex = 1;
            // Add keeps the order of calls, so the collection order matches TabIndex order.
            fieldCollectionData.Add(item);

            item = new CLS_Template_Fields();
            item.Coord_X = 5;
            item.Coord_Y = 40;
            item.Description = "DOCUMENT CODE";
            item.Documentation = string.Empty;
            item.FieldName = "DOCUMENT CODE";
            item.FieldType = "Decimal";
            item.Length = 100;
            item.Width = 112;
            item.SectionType = 'E';
            item.TabIndex = 2;
            fieldCollectionData.Add(item);

            item = new CLS_Template_Fields();
            item.Coord_X = 5;
            item.Coord_Y = 60;
            item.Description = "TRANSNUM";
            item.Documentation = string.Empty;
            item.FieldName = "TRANSNUM";
            item.FieldType = "Text";
            item.Length = 2;
            item.Width = 112;
            item.SectionType = 'E';
            item.TabIndex = 3;
            fieldCollectionData.Add(item);

            item = new CLS_Template_Fields();
            item.Coord_X = 5;
            item.Coord_Y = 80;
            item.Description = "DOCUMENTO";
            item.Documentation = string.Empty;
            item.FieldName = "DOCUMENTO";
            item.FieldType = "Int";
            item.Length = 4;
            item.Width = 112;
            item.SectionType = 'E';
            item.TabIndex = 4;
            fieldCollectionData.Add(item);

            item = new CLS_Template_Fields();
            item.Coord_X = 5;
            item.Coord_Y = 100;
            item.Description = "DOCTONUMREGISTROSAP";
            item.Documentation = string.Empty;
            item.FieldName = "DOCTONUMREGISTROSAP";
            item.FieldType = "Int";
            item.Length = 60;
            item.Width = 112;
            item.SectionType = 'E';
            item.TabIndex = 5;
            fieldCollectionData.Add(item);

            item = new CLS_Template_Fields();
            item.Coord_X = 5;
            item.Coord_Y = 120;
            item.Description = "DOC_TYPE";
            item.Documentation = string.Empty;
            item.FieldName = "DOC_TYPE";
            item.FieldType = "Int";
            item.Length = 16;
            item.Width = 112;
            item.SectionType = 'E';
            item.TabIndex = 6;
            fieldCollectionData.Add(item);

            item = new CLS_Template_Fields();
            item.Coord_X = 5;
            item.Coord_Y = 140;
            item.Description = "STATUS";
            item.Documentation = string.Empty;
            item.FieldName = "STATUS";
            item.FieldType = "Int";
            item.Length = 14;
            item.Width = 112;
            item.SectionType = 'E';
            item.TabIndex = 7;
            fieldCollectionData.Add(item);

            item = new CLS_Template_Fields();
            item.Coord_X = 5;
            item.Coord_Y = 160;
            item.Description = "CONCEPT";
            item.Documentation = string.Empty;
            item.FieldName = "CONCEPT";
            item.FieldType = "Int";
            item.Length = 50;
            item.Width = 112;
            item.SectionType = 'E';
            item.TabIndex = 8;
            fieldCollectionData.Add(item);

            item = new CLS_Template_Fields();
            item.Coord_X = 5;
            item.Coord_Y = 180;
            item.Description = "MOVEMENT";
            item.Documentation = string.Empty;
            item.FieldName = "MOVEMENT";
            item.FieldType = "Int";
            item.Length = 16;
            item.Width = 112;
            item.SectionType = 'E';
            item.TabIndex = 9;
            fieldCollectionData.Add(item);

            item = new CLS_Template_Fields();
            item.Coord_X = 5;
            item.Coord_Y = 200;
            item.Description = "IMPUTATION";
            item.Documentation = string.Empty;
            item.FieldName = "IMPUTATION";
            item.FieldType = "Int";
            item.Length = 15;
            item.Width = 112;
            item.SectionType = 'E';
            item.TabIndex = 10;
            fieldCollectionData.Add(item);

            item = new CLS_Template_Fields();
            item.Coord_X = 5;
            item.Coord_Y = 220;
            item.Description = "COSTCENTER";
            item.Documentation = string.Empty;
            item.FieldName = "COSTCENTER";
            item.FieldType = "Int";
            item.Length = 50;
            item.Width = 112;
            item.SectionType = 'E';
            item.TabIndex = 11;
            fieldCollectionData.Add(item);

            item = new CLS_Template_Fields();
            item.Coord_X = 5;
            item.Coord_Y = 240;
            item.Description = "COMPANY";
            item.Documentation = string.Empty;
            item.FieldName = "COMPANY";
            item.FieldType = "Int";
            item.Length = 16;
            item.Width = 112;
            item.SectionType = 'E';
            item.TabIndex = 12;
            fieldCollectionData.Add(item);

            item = new CLS_Template_Fields();
            item.Coord_X = 5;
            item.Coord_Y = 260;
            item.Description = "BRANCH";
            item.Documentation = string.Empty;
            item.FieldName = "BRANCH";
            item.FieldType = "Int";
            item.Length = 2;
            item.Width = 112;
            item.SectionType = 'E';
            item.TabIndex = 13;
            fieldCollectionData.Add(item);

            item = new CLS_Template_Fields();
            item.Coord_X = 5;
            item.Coord_Y = 280;
            item.Description = "COUNTRY";
            item.Documentation = string.Empty;
            item.FieldName = "COUNTRY";
            item.FieldType = "Int";
            item.Length = 50;
            item.Width = 112;
            item.SectionType = 'E';
            item.TabIndex = 14;
            fieldCollectionData.Add(item);

            item = new CLS_Template_Fields();
            item.Coord_X = 5;
            item.Coord_Y = 300;
            item.Description = "CL_BP_RFC";
            item.Documentation = string.Empty;
            item.FieldName = "CL_BP_RFC";
            item.FieldType = "Text";
            item.Length = 19;
            item.Width = 112;
            item.SectionType = 'E';
            item.TabIndex = 15;
            fieldCollectionData.Add(item);

            item = new CLS_Template_Fields();
            item.Coord_X = 5;
            item.Coord_Y = 320;
            item.Description = "CLIENTID";
            item.Documentation = string.Empty;
            item.FieldName = "CLIENTID";
            item.FieldType = "Int";
            item.Length = 3;
            item.Width = 112;
            item.SectionType = 'E';
            item.TabIndex = 16;
            fieldCollectionData.Add(item);

            item = new CLS_Template_Fields();
            item.Coord_X = 5;
            item.Coord_Y = 340;
            item.Description = "BPARTNER";
            item.Documentation = string.Empty;
            item.FieldName = "BPARTNER";
            item.FieldType = "Text";
            item.Length = 9;
            item.Width = 112;
            item.SectionType = 'E';
            item.TabIndex = 17;
            fieldCollectionData.Add(item);

            item = new CLS_Template_Fields();
            item.Coord_X = 5;
            item.Coord_Y = 360;
            item.Description = "BPTYPE";
            item.Documentation = string.Empty;
            item.FieldName = "BPTYPE";
            item.FieldType = "Text";
            item.Length = 2;
            item.Width = 112;
            item.SectionType = 'E';
            item.TabIndex = 18;
            fieldCollectionData.Add(item);

            item = new CLS_Template_Fields();
            item.Coord_X = 5;
            item.Coord_Y = 380;
            item.Description = "PRIMARYBP";
            item.Documentation = string.Empty;
            item.FieldName = "PRIMARYBP";
            item.FieldType = "Int";
            item.Length = 4;
            item.Width = 112;
            item.SectionType = 'E';
            item.TabIndex = 19;
            fieldCollectionData.Add(item);

            item = new CLS_Template_Fields();
            item.Coord_X = 5;
            item.Coord_Y = 400;
            item.Description = "BP_SIRE_CODE";
            item.Documentation = string.Empty;
            item.FieldName = "BP_SIRE_CODE";
            item.FieldType = "Int";
            item.Length = 10;
            item.Width = 112;
            item.SectionType = 'E';
            item.TabIndex = 20;
            fieldCollectionData.Add(item);

            item = new CLS_Template_Fields();
            item.Coord_X = 5;
            item.Coord_Y = 420;
            item.Description = "TRANSDATE";
            item.Documentation = string.Empty;
            item.FieldName = "TRANSDATE";
            item.FieldType = "Decimal";
            item.Length = 10;
            item.Width = 112;
            item.SectionType = 'E';
            item.TabIndex = 21;
            fieldCollectionData.Add(item);

            item = new CLS_Template_Fields();
            item.Coord_X = 5;
            item.Coord_Y = 440;
            item.Description = "CREDITOR";
            item.Documentation = string.Empty;
            item.FieldName = "CREDITOR";
            item.FieldType = "Int";
            item.Length = 5;
            item.Width = 112;
            item.SectionType = 'E';
            item.TabIndex = 22;
            fieldCollectionData.Add(item);

            item = new CLS_Template_Fields();
            item.Coord_X = 5;
            item.Coord_Y = 460;
            item.Description = "DESCRIPTION";
            item.Documentation = string.Empty;
            item.FieldName = "DESCRIPTION";
            item.FieldType = "Int";
            item.Length = 50;
            item.Width = 112;
            item.SectionType = 'E';
            item.TabIndex = 23;
            fieldCollectionData.Add(item);

            item = new CLS_Template_Fields();
            item.Coord_X = 5;
            item.Coord_Y = 480;
            item.Description = "IMPORTEMOV";
            item.Documentation = string.Empty;
            item.FieldName = "IMPORTEMOV";
            item.FieldType = "Text";
            item.Length = 19;
            item.Width = 112;
            item.SectionType = 'E';
            item.TabIndex = 24;
            fieldCollectionData.Add(item);

            item = new CLS_Template_Fields();
            item.Coord_X = 5;
            item.Coord_Y = 500;
            item.Description = "CURRENCY";
            item.Documentation = string.Empty;
            item.FieldName = "CURRENCY";
            item.FieldType = "Int";
            item.Length = 3;
            item.Width = 112;
            item.SectionType = 'E';
            item.TabIndex = 25;
            fieldCollectionData.Add(item);

            item = new CLS_Template_Fields();
            item.Coord_X = 5;
            item.Coord_Y = 520;
            item.Description = "DEBE_HABER";
            item.Documentation = string.Empty;
            item.FieldName = "DEBE_HABER";
            item.FieldType = "Text";
            item.Length = 9;
            item.Width = 112;
            item.SectionType = 'E';
            item.TabIndex = 26;
            fieldCollectionData.Add(item);

            item = new CLS_Template_Fields();
            item.Coord_X = 5;
            item.Coord_Y = 540;
            item.Description = "EXCHANGE";
            item.Documentation = string.Empty;
            item.FieldName = "EXCHANGE";
            item.FieldType = "Int";
            item.Length = 10;
            item.Width = 112;
            item.SectionType = 'E';
            item.TabIndex = 27;
            fieldCollectionData.Add(item);

            item = new CLS_Template_Fields();
            item.Coord_X = 5;
            item.Coord_Y = 560;
            item.Description = "FECPOSTEO";
            item.Documentation = string.Empty;
            item.FieldName = "FECPOSTEO";
            item.FieldType = "Decimal";
            item.Length = 20;
            item.Width = 112;
            item.SectionType = 'E';
            item.TabIndex = 28;
            fieldCollectionData.Add(item);

            item = new CLS_Template_Fields();
            item.Coord_X = 5;
            item.Coord_Y = 580;
            item.Description = "ENTITYID";
            item.Documentation = string.Empty;
            item.FieldName = "ENTITYID";
            item.FieldType = "Int";
            item.Length = 4;
            item.Width = 112;
            item.SectionType = 'E';
            item.TabIndex = 29;
            fieldCollectionData.Add(item);

            item = new CLS_Template_Fields();
            item.Coord_X = 5;
            item.Coord_Y = 600;
            item.Description = "ENTITY";
            item.Documentation = string.Empty;
            item.FieldName = "ENTITY";
            item.FieldType = "Int";
            item.Length = 16;
            item.Width = 112;
            item.SectionType = 'E';
            item.TabIndex = 30;
            fieldCollectionData.Add(item);

            item = new CLS_Template_Fields();
            item.Coord_X = 5;
            item.Coord_Y = 620;
            item.Description = "COMPLETIONMESSAGE";
            item.Documentation = string.Empty;
            item.FieldName = "COMPLETIONMESSAGE";
            item.FieldType = "Int";
            // At 5000, this is the longest field length in the template; all the other lengths are
            // 100 or less.
            item.Length = 5000;
            item.Width = 112;
            item.SectionType = 'E';
            item.TabIndex = 31;
            fieldCollectionData.Add(item);

            // A new collection is built on every call, so callers can change the returned fields
            // without affecting later calls.
            return fieldCollectionData;
        }
        /// <summary>
        /// Obtiene la estructura del libro.
        /// </summary>
        /// <param name="AssemblyName">Assembly name</param>
        public CLS_BookStructure GetBookStructure(string AssemblyName)
        {
            // This local literal is the version handed to CLS_BookStructure; it is separate from
            // TemplateVersion, which sets only the template's Version.
            string version = "4.2.1.3";
            // Both folio counters start at 1, LastUser is the current global login, and Status is
            // set to Connected before the structure is built.
            CLS_BookInfo book = new CLS_BookInfo()
            {
                ActualFolio = 1,
                InitialFolio = 1,
                LastUser = gUsuario.Login,
                Name = "MaestraSAP",
                Description = "Maestra SAP",
                HeaderTableName = "MaestraSAP",
                Status = CLS_BookInfo.eStatus.Connected
            };
            // The template gets a new field collection from GetFieldCollectionStructure, so each
            // book structure has its own 31 field objects.
            CLS_Template templateInfo = new CLS_Template()
            {
                Description = "MaestraSAP",
                Version = TemplateVersion,
                Fields = GetFieldCollectionStructure()
            };

            // Arguments go in the order assembly name, book, version literal, template.
            return new CLS_BookStructure(AssemblyName, book, version, templateInfo);
        }

        #endregion eBook Metadata
    }
}
