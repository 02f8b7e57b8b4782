/*
 * Supplies the general configuration for this satellite and describes its database "book" layout.
 * Reading goes through a CLS_ConfPaper_DAL instance created in the constructor. When no stored
 * record is found, it falls back to a default configuration, and building that default also
 * creates a set of working folders on disk. Saving picks insert or update depending on whether the
 * store is empty. GetBookStructure combines BookName, the satellite version, the current global
 * user and the field list from GetFieldCollectionStructure into the CLS_BookStructure that the
 * eBook layer consumes.
 */
using System;
using System.Xml.Serialization;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer.Paper;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Paper;
using System.IO;
using LORVAVEX.PROCNASA;
using GLOBAL = LORVAVEX.PROCNASA.GLOBAL;
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.Paper
{
    /// <summary>
    /// Each instance owns its own data-access object and book name, so settings changed on one
    /// instance do not affect another.
    /// </summary>
    public class CLS_ConfPaper_BAL
    {

        #region MiembrosPrivados

        /// <summary>
        /// Created once in the constructor and shared by GetGeneralConfigInfo, Save and Delete, so
        /// those methods are only usable on a constructed instance.
        /// </summary>
        private CLS_ConfPaper_DAL oConfigDAL;

        /// <summary>
        /// GetBookStructure uses this value three times: as the book name, as the header table name
        /// and as the template description.
        /// </summary>
        private string _bookName;
        private string connectionString2Dataprocnasa;

        /// <summary>
        /// Set from Msg.gsSATELITEVERSION when the instance is created and written into
        /// template.Version by GetBookStructure.
        /// </summary>
        private string _bookversion = Msg.gsSATELITEVERSION;

        #endregion MiembrosPrivados

        #region MetodosPublicos


        #region Constructores

        /// <summary>
        /// The DAL must exist before BookName is read from it, which is why the two steps come in
        /// this order.
        /// </summary>
        public CLS_ConfPaper_BAL()
        {
            oConfigDAL = new CLS_ConfPaper_DAL();
            // Copies the static CLS_ConfPaper_DAL.BookName once. Setting BookName afterwards
            // changes what GetBookStructure emits but not what the DAL uses.
            this.BookName = CLS_ConfPaper_DAL.BookName;
        }
        #endregion


        #region Propiedades

        /// <summary>
        /// Contiene el nombre del Book que hace referencia a la estructura de la base de datos
        /// </summary>
        public string BookName
        {
            get { return _bookName; }
            set { _bookName = value; }
        }


        /// <summary>
        /// Connectionstring  que hace referencia a la base de datos
        /// </summary>
        public string ConnectionString
        {
            get { return connectionString2Dataprocnasa; }
            set { connectionString2Dataprocnasa = value; }
        }
        #endregion Propiedades

        #region Métodos

        /// <summary>
        /// Obtiene la información de configuración general
        /// </summary>
        /// <returns></returns>
        public CLS_ConfPaper_Info GetGeneralConfigInfo()
        {
            CLS_ConfPaper_Info confInfo = new CLS_ConfPaper_Info();

            try
            {
                // Any exception from the DAL, or from the default builder below, goes to the catch
                // and comes back as a plain Exception.
                CLS_ConfPaper_Info configInfo = oConfigDAL.GetGeneralConfigInfo();

                // A record counts as present only if it is non-null and has a positive Id. For
                // example, a returned object with Id 0 is treated the same as no record, and
                // defaults are used instead.
                if (configInfo != null && configInfo.Id > 0)
                {
                    confInfo = configInfo;
                }
                else

                {
                    // The defaults are not saved here. Until Save is called, every call repeats
                    // this path and recreates any missing folders.
                    confInfo = FillDefaultDAtabase();
                }

            }
            catch (Exception ex)
            {
                // Callers get a plain Exception that carries only the original message. The
                // original exception type and stack trace are not passed along.
                throw new Exception(ex.Message);
            }

            return confInfo;
        }

        /// <summary>
        /// Guarda la cadena de conexión en base de datos
        /// </summary>
        /// <param name="gConfigInfo"></param>
        /// <returns></returns>
        public int Save(CLS_ConfPaper_Info gConfigInfo)
        {
            try
            {
                // A null argument skips the DAL completely, and the method falls through to return
                // 0.
                if (gConfigInfo != null)
                {
                    // Whether the general configuration store is empty decides the operation: an
                    // empty store gets an insert and a non-empty one gets an update. The returned
                    // int is whatever the chosen DAL call returns.
                    if (oConfigDAL.IsGeneralConfigEmpty())
                        return oConfigDAL.Insert(gConfigInfo);
                    else
                        return oConfigDAL.Update(gConfigInfo);

                }
            }
            catch (Exception ex)
            {
                // Same wrapping as GetGeneralConfigInfo: only the message of the DAL failure
                // survives.
                throw new Exception(ex.Message);
            }
            // Reached only when gConfigInfo is null.
            return 0;
        }

        /// <summary>
        /// Elimina la configuración 
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public int Delete(int id)
        {
            // There is no try/catch here, so DAL exceptions reach the caller with their original
            // type, unlike Save and GetGeneralConfigInfo.
            return oConfigDAL.Delete(id);
        }



        /// <summary>
        /// Método para obtener la estructura XML que requiere la Base de datos
        /// </summary>
        /// <param name="AssemblyName"></param>
        /// <returns></returns>
        public CLS_BookStructure GetBookStructure(string AssemblyName)
        {
            // Passed to CLS_BookStructure as a fixed literal, independent of BookName.
            string structureName = "BOOK_STRUCTURE_NAME";

            //Información general de la estructura
            CLS_BookInfo structinfo = new CLS_BookInfo();
            // GLOBAL.gUsuario must already be set to the logged-in user before this method runs,
            // because its Login is read directly.
            structinfo.LastUser = GLOBAL.gUsuario.Login;
            structinfo.Name = BookName;
            structinfo.Description = "BOOK_DESCRIPTION";
            // The header table name is the same value as the book name, so changing BookName also
            // changes the table this structure refers to.
            structinfo.HeaderTableName = BookName;
            structinfo.Status = CLS_BookInfo.eStatus.Activo;

            //Configuración de la columna del negocio
            CLS_Template template = new CLS_Template();
            template.Description = BookName;
            // Comes from the field set at construction, so it always reflects
            // Msg.gsSATELITEVERSION.
            template.Version = _bookversion;

            //Configuración de los campos de la base de datos
            template.Fields = GetFieldCollectionStructure();

            // The argument order is assembly name, book info, structure name, then the template
            // carrying the field list.
            return new CLS_BookStructure(AssemblyName, structinfo, structureName, template);
        }

        /// <summary>
        /// Obtiene una estructura por defecto para la información de configuración del satélite
        /// </summary>
        /// <returns></returns>
        public CLS_ConfPaper_Info FillDefaultDAtabase()
        {
            try
            {
                CLS_ConfPaper_Info infoConfigByDefault = new CLS_ConfPaper_Info();
                // Path.Combine skips empty segments, so the result is just gsCARPETA_INFO_USER
                // joined with gsCARPETA_SAP. If that first constant is not rooted, the path is
                // relative to the process's current working directory.
                infoConfigByDefault.DirectorioSAP = Path.Combine(string.Empty, Msg.gsCARPETA_INFO_USER, Msg.gsCARPETA_SAP);
                infoConfigByDefault.DirectorioB2B = Path.Combine(string.Empty, Msg.gsCARPETA_INFO_USER, Msg.gsCARPETA_B2B);
                infoConfigByDefault.DirectorioProcesados = Path.Combine(string.Empty, Msg.gsCARPETA_INFO_USER, Msg.gsCARPETA_PROCESADOS);
                infoConfigByDefault.DirectorioErrores = Path.Combine(string.Empty, Msg.gsCARPETA_INFO_USER, Msg.gsCARPETA_ERRORES);
                infoConfigByDefault.DirectorioProcesadosB2B = Path.Combine(string.Empty, Msg.gsCARPETA_INFO_USER, Msg.gsCARPETA_PROCESADOS_B2B);
                infoConfigByDefault.DirectorioErroresB2B = Path.Combine(string.Empty, Msg.gsCARPETA_INFO_USER, Msg.gsCARPETA_ERRORES_B2B);


                // Directory.CreateDirectory also creates missing parent folders. The first call
                // that runs therefore creates the shared gsCARPETA_INFO_USER folder too, and later
                // calls only add their own subfolder.
                if (!System.IO.Directory.Exists(infoConfigByDefault.DirectorioSAP))
                    System.IO.Directory.CreateDirectory(infoConfigByDefault.DirectorioSAP);
                if (!System.IO.Directory.Exists(infoConfigByDefault.DirectorioB2B))
                    System.IO.Directory.CreateDirectory(infoConfigByDefault.DirectorioB2B);

                if (!System.IO.Directory.Exists(infoConfigByDefault.DirectorioProcesados))
                    System.IO.Directory.CreateDirectory(infoConfigByDefault.DirectorioProcesados);

                if (!System.IO.Directory.Exists(infoConfigByDefault.DirectorioErrores))
                    System.IO.Directory.CreateDirectory(infoConfigByDefault.DirectorioErrores);

                if (!System.IO.Directory.Exists(infoConfigByDefault.DirectorioProcesadosB2B))
                    System.IO.Directory.CreateDirectory(infoConfigByDefault.DirectorioProcesadosB2B);

                if (!System.IO.Directory.Exists(infoConfigByDefault.DirectorioErroresB2B))
                    System.IO.Directory.CreateDirectory(infoConfigByDefault.DirectorioErroresB2B);


                // Takes the full current date and time at the moment the defaults are built, not a
                // fixed time of day.
                infoConfigByDefault.HoraProgramada = DateTime.Now;

                // Both margins start at zero.
                infoConfigByDefault.MargenError = decimal.Zero;
                infoConfigByDefault.MargenErrorDocto = decimal.Zero;


                return infoConfigByDefault;
            }
            catch (Exception ex)
            {
                // Directory-creation errors such as permission or path failures also end up here
                // and are rethrown with only their message.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Arma la estructura general de los campos del book 
        /// </summary>
        /// <returns></returns>
        public CLS_Template_Field_Collection GetFieldCollectionStructure()
        {
            // One variable is reused for every field. Each block assigns a new CLS_Template_Fields
            // before setting values, so reassigning it never changes an entry already added to the
            // collection.
            CLS_Template_Fields fieldtemplate;
            CLS_Template_Field_Collection templateFieldCollection = new CLS_Template_Field_Collection();


            // Every field uses Coord_X 5. Coord_Y starts at 25 and grows by 20 for each field, and
            // TabIndex runs from 1 to 18 in the same order the fields are added. For example, the
            // 13th field, HORAPROGRAMADA, gets Coord_Y 25 + 12 × 20 = 265 and TabIndex 13.
            fieldtemplate = new CLS_Template_Fields();
            fieldtemplate.Coord_X = 5;
            fieldtemplate.Coord_Y = 25;
            fieldtemplate.Description = "Dirección del catalogo de Activo Fijo";
            fieldtemplate.Documentation = "Dirección del catalogo de Activo Fijo";
            // The first four entries are text fields with Length 250 and isMandatory true.
            fieldtemplate.FieldName = "DirectorioSAP";
            fieldtemplate.FieldType = "STRING";
            fieldtemplate.isMandatory = true;
            fieldtemplate.Length = 250;
            fieldtemplate.SectionType = 'E';
            fieldtemplate.TabIndex = 1;
            templateFieldCollection.Add(fieldtemplate);


            fieldtemplate = new CLS_Template_Fields();
            fieldtemplate.Coord_X = 5;
            fieldtemplate.Coord_Y = 45;
            fieldtemplate.Description = "Dirección del directorio B2B";
            fieldtemplate.Documentation = "Dirección del directorio B2B";
            fieldtemplate.FieldName = "DirectorioB2B";
            fieldtemplate.FieldType = "STRING";
            fieldtemplate.isMandatory = true;
            fieldtemplate.Length = 250;
            fieldtemplate.SectionType = 'E';
            fieldtemplate.TabIndex = 2;
            templateFieldCollection.Add(fieldtemplate);


            fieldtemplate = new CLS_Template_Fields();
            fieldtemplate.Coord_X = 5;
            fieldtemplate.Coord_Y = 65;
            fieldtemplate.Description = "Dirección de archivos procesados";
            fieldtemplate.Documentation = "Dirección de archivos procesados";
            fieldtemplate.FieldName = "DirectorioProcesados";
            fieldtemplate.FieldType = "STRING";
            fieldtemplate.isMandatory = true;
            fieldtemplate.Length = 250;
            fieldtemplate.SectionType = 'E';
            fieldtemplate.TabIndex = 3;
            templateFieldCollection.Add(fieldtemplate);


            fieldtemplate = new CLS_Template_Fields();
            fieldtemplate.Coord_X = 5;
            fieldtemplate.Coord_Y = 85;
            fieldtemplate.Description = "Dirección donde se colocaran los errores encontrados";
            fieldtemplate.Documentation = "Dirección donde se colocaran los errores encontrados";
            fieldtemplate.FieldName = "DirectorioErrores";
            fieldtemplate.FieldType = "STRING";
            fieldtemplate.isMandatory = true;
            fieldtemplate.Length = 250;
            fieldtemplate.SectionType = 'E';
            fieldtemplate.TabIndex = 4;
            templateFieldCollection.Add(fieldtemplate);


            // From here through MARGENERRORDOCTO, every field has FieldType "AUTONUMERO", Length
            // 50 and isMandatory true.
            fieldtemplate = new CLS_Template_Fields();
            fieldtemplate.Coord_X = 5;
            fieldtemplate.Coord_Y = 105;
            fieldtemplate.Description = "IP o servidor servidor";
            fieldtemplate.Documentation = "Dirección IP o nombre del servidor donde se hospeda el SMTP";
            fieldtemplate.FieldName = "SVSSMTP";
            fieldtemplate.FieldType = "AUTONUMERO";
            fieldtemplate.isMandatory = true;
            fieldtemplate.Length = 50;
            fieldtemplate.SectionType = 'E';
            fieldtemplate.TabIndex = 5;
            templateFieldCollection.Add(fieldtemplate);



            fieldtemplate = new CLS_Template_Fields();
            fieldtemplate.Coord_X = 5;
            fieldtemplate.Coord_Y = 125;
            fieldtemplate.Description = "Usuario SMTP";
            fieldtemplate.Documentation = "Usuario SMTP";
            fieldtemplate.FieldName = "SMTPUSR";
            fieldtemplate.FieldType = "AUTONUMERO";
            fieldtemplate.isMandatory = true;
            fieldtemplate.Length = 50;
            fieldtemplate.SectionType = 'E';
            fieldtemplate.TabIndex = 6;
            templateFieldCollection.Add(fieldtemplate);



            fieldtemplate = new CLS_Template_Fields();
            fieldtemplate.Coord_X = 5;
            fieldtemplate.Coord_Y = 145;
            // Description is the field name itself rather than a readable label, as with the next
            // four fields.
            fieldtemplate.Description = "SMTPPDW";
            fieldtemplate.Documentation = "Password de SMTP";
            fieldtemplate.FieldName = "SMTPPDW";
            fieldtemplate.FieldType = "AUTONUMERO";
            fieldtemplate.isMandatory = true;
            fieldtemplate.Length = 50;
            fieldtemplate.SectionType = 'E';
            fieldtemplate.TabIndex = 7;
            templateFieldCollection.Add(fieldtemplate);


            fieldtemplate = new CLS_Template_Fields();
            fieldtemplate.Coord_X = 5;
            fieldtemplate.Coord_Y = 165;
            fieldtemplate.Description = "SMTPPRT";
            fieldtemplate.Documentation = "Puerto de SMTP";
            fieldtemplate.FieldName = "SMTPPRT";
            fieldtemplate.FieldType = "AUTONUMERO";
            fieldtemplate.isMandatory = true;
            fieldtemplate.Length = 50;
            fieldtemplate.SectionType = 'E';
            fieldtemplate.TabIndex = 8;
            templateFieldCollection.Add(fieldtemplate);


            fieldtemplate = new CLS_Template_Fields();
            fieldtemplate.Coord_X = 5;
            fieldtemplate.Coord_Y = 185;
            fieldtemplate.Description = "SMTPATHSSL";
            fieldtemplate.Documentation = "Usar SSL de SMTP";
            fieldtemplate.FieldName = "SMTPATHSSL";
            fieldtemplate.FieldType = "AUTONUMERO";
            fieldtemplate.isMandatory = true;
            fieldtemplate.Length = 50;
            fieldtemplate.SectionType = 'E';
            fieldtemplate.TabIndex = 9;
            templateFieldCollection.Add(fieldtemplate);


            fieldtemplate = new CLS_Template_Fields();
            fieldtemplate.Coord_X = 5;
            fieldtemplate.Coord_Y = 205;
            fieldtemplate.Description = "ENVIARCORREOS";
            fieldtemplate.Documentation = "Enviar correos";
            fieldtemplate.FieldName = "ENVIARCORREOS";
            fieldtemplate.FieldType = "AUTONUMERO";
            fieldtemplate.isMandatory = true;
            fieldtemplate.Length = 50;
            fieldtemplate.SectionType = 'E';
            fieldtemplate.TabIndex = 10;
            templateFieldCollection.Add(fieldtemplate);


            fieldtemplate = new CLS_Template_Fields();
            fieldtemplate.Coord_X = 5;
            fieldtemplate.Coord_Y = 225;
            fieldtemplate.Description = "MARGENERROR";
            fieldtemplate.Documentation = "Margen de Tolerancia Monto";
            fieldtemplate.FieldName = "MARGENERROR";
            fieldtemplate.FieldType = "AUTONUMERO";
            fieldtemplate.isMandatory = true;
            fieldtemplate.Length = 50;
            fieldtemplate.SectionType = 'E';
            fieldtemplate.TabIndex = 11;
            templateFieldCollection.Add(fieldtemplate);


            fieldtemplate = new CLS_Template_Fields();
            fieldtemplate.Coord_X = 5;
            fieldtemplate.Coord_Y = 245;
            fieldtemplate.Description = "Margen de Tolerancia por Documento";
            fieldtemplate.Documentation = "Margen de Tolerancia por Documento";
            fieldtemplate.FieldName = "MARGENERRORDOCTO";
            fieldtemplate.FieldType = "AUTONUMERO";
            fieldtemplate.isMandatory = true;
            fieldtemplate.Length = 50;
            fieldtemplate.SectionType = 'E';
            fieldtemplate.TabIndex = 12;
            templateFieldCollection.Add(fieldtemplate);


            // HORAPROGRAMADA uses FieldType "DATE", while the B2B variant after it uses
            // "DATETIME".
            fieldtemplate = new CLS_Template_Fields();
            fieldtemplate.Coord_X = 5;
            fieldtemplate.Coord_Y = 265;
            fieldtemplate.Description = "Hora Programada";
            fieldtemplate.Documentation = "Hora Programada";
            fieldtemplate.FieldName = "HORAPROGRAMADA";
            fieldtemplate.FieldType = "DATE";
            fieldtemplate.isMandatory = true;
            fieldtemplate.Length = 50;
            fieldtemplate.SectionType = 'E';
            fieldtemplate.TabIndex = 13;
            templateFieldCollection.Add(fieldtemplate);



            fieldtemplate = new CLS_Template_Fields();
            fieldtemplate.Coord_X = 5;
            fieldtemplate.Coord_Y = 285;
            fieldtemplate.Description = "Hora Programada B2B";
            fieldtemplate.Documentation = "Hora Programada B2B";
            fieldtemplate.FieldName = "HORAPROGRAMADAB2B";
            fieldtemplate.FieldType = "DATETIME";
            fieldtemplate.isMandatory = true;
            fieldtemplate.Length = 50;
            fieldtemplate.SectionType = 'E';
            fieldtemplate.TabIndex = 14;
            templateFieldCollection.Add(fieldtemplate);



            // isMandatory is not assigned for DIRSAP or for DIRBTOB below, so both keep whatever
            // default CLS_Template_Fields gives that property.
            fieldtemplate = new CLS_Template_Fields();
            fieldtemplate.Coord_X = 5;
            fieldtemplate.Coord_Y = 305;
            fieldtemplate.Description = "Directorio SAP";
            fieldtemplate.Documentation = "Directorio Activos Fijos";
            fieldtemplate.FieldName = "DIRSAP";
            fieldtemplate.FieldType = "STRING";
            fieldtemplate.Length = 250;
            fieldtemplate.SectionType = 'E';
            fieldtemplate.TabIndex = 15;
            templateFieldCollection.Add(fieldtemplate);



            fieldtemplate = new CLS_Template_Fields();
            fieldtemplate.Coord_X = 5;
            fieldtemplate.Coord_Y = 325;
            fieldtemplate.Description = "Directorio B2B";
            fieldtemplate.Documentation = "Directorio B2B";
            fieldtemplate.FieldName = "DIRBTOB";
            fieldtemplate.FieldType = "STRING";
            fieldtemplate.Length = 250;
            fieldtemplate.SectionType = 'E';
            fieldtemplate.TabIndex = 16;
            templateFieldCollection.Add(fieldtemplate);




            // DIRPROCESADOS and DIRERRORES are typed "DATETIME" with Length 250 and are marked
            // mandatory.
            fieldtemplate = new CLS_Template_Fields();
            fieldtemplate.Coord_X = 5;
            fieldtemplate.Coord_Y = 345;
            fieldtemplate.Description = "Directorio Procesados";
            fieldtemplate.Documentation = "Directorio de archivisticos procesados";
            fieldtemplate.FieldName = "DIRPROCESADOS";
            fieldtemplate.FieldType = "DATETIME";
            fieldtemplate.isMandatory = true;
            fieldtemplate.Length = 250;
            fieldtemplate.SectionType = 'E';
            fieldtemplate.TabIndex = 17;
            templateFieldCollection.Add(fieldtemplate);




            fieldtemplate = new CLS_Template_Fields();
            fieldtemplate.Coord_X = 5;
            fieldtemplate.Coord_Y = 365;
            fieldtemplate.Description = "Directorio de errores";
            fieldtemplate.Documentation = "Directorio de errores";
            fieldtemplate.FieldName = "DIRERRORES";
            fieldtemplate.FieldType = "DATETIME";
            fieldtemplate.isMandatory = true;
            fieldtemplate.Length = 250;
            fieldtemplate.SectionType = 'E';
            fieldtemplate.TabIndex = 18;
            templateFieldCollection.Add(fieldtemplate);


            // The collection holds 18 fields, in TabIndex order. Adding a field means continuing
            // both sequences: TabIndex 19 and Coord_Y 385.
            return templateFieldCollection;


        }


        #endregion 

        #endregion

    }
}
