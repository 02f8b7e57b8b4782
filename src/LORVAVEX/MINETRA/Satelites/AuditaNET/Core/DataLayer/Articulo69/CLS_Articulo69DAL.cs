using System;
using System.Collections.Generic;
using System.Text;
using System.Data;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer.Articulo69
{
    using System.Collections;
    using System.Data.SqlClient;
    using DevExpress.XtraSplashScreen;
    using LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer;
    using LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer;
    using static LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.ModEnums;
    using LORVAVEX.MINETRA.CoreFoundation.eBOOK.EntityObjects.DefaultBooks;
    using LORVAVEX.MINETRA.CoreFoundation.eBook.DataLayer.DefaultBooks;
    using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects.DefaultBooks;
    using LORVAVEX.MINETRA.CoreFoundation.Estuder.BusinessLayer;
    using LORVAVEX.MINETRA.CoreFoundation.Estuder.EntityObjects;
    using LORVAVEX.MINETRA.CoreFoundation.Members.DataLayer;
    using LORVAVEX.MINETRA.CoreFoundation.Members.EntityObjects;
    using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Articulo69;
    using LORVAVEX.PROCNASA;
    using GLOBAL = LORVAVEX.PROCNASA.GLOBAL;
    using LORVAVEX.PROCNASA.BackgroundTask;
    using LORVAVEX.PROCNASA.BusinessLayer;
    using LORVAVEX.PROCNASA.DataAccess;
    using LORVAVEX.PROCNASA.GLOBAL;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Reflection;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;

    /// <summary>
    /// Clase que gestiona los acceso al origen de datos del módulo Articulo69.
    /// </summary>
    public class CLS_Articulo69DAL
    {
        #region ENUM

        /// <summary>
        /// Origin filter taken by GetRelatedInvoicesCallBack, which casts its int argument to this
        /// enum; an int outside 0 to 2 matches no member.
        /// </summary>
        public enum OriginType
        {
            All = 0,
            Suppliers = 1,
            Clients = 2
        }

        #endregion ENUM

        #region Private Attributes

        /// <summary>
        /// Logical book names. Methods pass them to CLS_MAESTRA.GetHeaderTableName to get the
        /// physical table, and an empty result is taken to mean the book does not exist. BookName2
        /// is used only by GetRelatedInvoicesCallBack, when CurrentArticle is non-zero.
        /// </summary>
        public const string BookName = "RFCArticulo69";
        public const string BookName2 = "RFCArticulo69B";
        public const string BookNamegMaestra = "gMaestra";

        /// <summary>
        /// Backing field for ConnectionString. The constructor fills it from
        /// CONFIG.SystemConnectionString when that value is non-empty; otherwise it stays null
        /// until a caller assigns it.
        /// </summary>
        private string _connectionString;

        /// <summary>
        /// Cached physical table names that almost every method overwrites. ValidarRFC,
        /// CambiarEstatusInvestigacion, ValidarEstatusRFC and DeleteByRFC store the BookName table
        /// in _BookEbook, while the other methods store the gMaestra table there. Read these fields
        /// only right after they are assigned in the same method.
        /// </summary>
        string _BookSAT = string.Empty;
        string _BookEbook = string.Empty;

        /// <summary>
        /// Summary and sample tables for the import run. EstructuraResult69B and
        /// EstructuraTablaPruebas give them their columns. InsertDataToList adds one summary row
        /// per file and at most one sample row per file, and EnviarResultadosDescargas reads both.
        /// </summary>
        DataTable _reporte = new DataTable();
        DataTable _Result69B;
        DataTable _ResultPruebas = new DataTable();
        /// <summary>
        /// Set in the 69B branch of InsertDataToList to the same table object that method disposes
        /// before it returns.
        /// </summary>
        DataTable _Articulos69 = new DataTable();

        /// <summary>
        /// Update texts that VerificarFechaActualizaionSAT scrapes in LoadBlacklistIndividual.
        /// _FechaActualizacion comes from URLCatalogo69B and goes into the URL column of 69B rows.
        /// _FechaActualizacion69B comes from URLCatalogo69 and goes into Article69 rows.
        /// </summary>
        private string _FechaActualizacion = string.Empty;
        private string _FechaActualizacion69B = string.Empty;
        /// <summary>
        /// In the 69B branch, strLibro2 gets the destination table, and _FechaArchivo gets the
        /// first cell of the CSV's first line with its first 27 characters dropped; _FechaArchivo
        /// is written to the DOF-related column of every 69B row.
        /// </summary>
        private string strLibro2 = string.Empty;
        private string _FechaArchivo = string.Empty;
        
        /// <summary>
        /// Running total of rows loaded across all files imported by this instance. Nothing resets
        /// it between runs.
        /// </summary>
        int _NoTotalRegistrosImportados = 0;

        /// <summary>
        /// Assigned by getGlobalSetting, which GetFile calls for every download.
        /// VerificarFechaActualizaionSAT and EnviarResultadosDescargas dereference it, so at least
        /// one GetFile call must come before them.
        /// </summary>
        CLS_ConfigListasNegrasInfo _configListasNegras = null;
        SplashScreenManager sSplashScreenManager;
        
        #endregion Private Attributes

        #region Public Constructors

        /// <summary>
        /// Copies the system connection string only when it is non-empty. Callers that need another
        /// database set ConnectionString after construction.
        /// </summary>
        public CLS_Articulo69DAL()
        {
            if (!string.IsNullOrEmpty(CONFIG.SystemConnectionString))
            {
                this.ConnectionString = CONFIG.SystemConnectionString;
            }
        }

        #endregion Public Constructors

        #region Public Properties

        public string ConnectionString
        {
            get { return this._connectionString; }
            set { _connectionString = value; }
        }

        /// <summary>
        /// Delegates to CLS_SupplierDAO and returns its list as is; a failure is rethrown with the
        /// text "Articulo69DAL GetAll" in front of the inner message.
        /// </summary>
        public List<CLS_SupplierInfo> GetSuppliers ()
        {
            try
            {
                var suppliers = new CLS_SupplierDAO().GetEntityObjects ();

                return suppliers;
            }
            catch ( Exception ex )
            {
                throw new Exception ( string.Format ( "Articulo69DAL GetAll: ''{0}''", ex.Message ) );
            }
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Builds the unfiltered script with an empty RFC, so no RFC condition is added. It logs
        /// the SQL through sp_WriteLog before running it, so the text is recorded even when
        /// execution then fails.
        /// </summary>
        public DataTable GetRelatedInvoices ()
        {
            string cmdText = string.Empty;

            try
            {
                cmdText = this.GetRelatedinvoicesScript ( string.Empty );

                this.sp_WriteLog ( cmdText );
                DataTable dt = SqlHelper.ExecuteDatatable ( cmdText, this.ConnectionString );

                return dt;
            }
            catch ( Exception ex )
            {
                throw new Exception ( string.Format ( "CLS_Articulo69DAL.GetRelatedInvoices => {0}", ex.Message ) );
            }
        }

        /// <summary>
        /// Método para obtener una datable con la cadena de conexión almacenada como propiedad de la clase CLS_Articulo69Info.
        /// </summary>
        public DataTable GetRelatedInvoicesByRFC ( string RFC )
        {
            try
            {
                // Table names are resolved with this.ConnectionString inside
                // GetRelatedinvoicesScript, but the query runs on CONFIG.SystemConnectionString
                // with a timeout argument of 999. Both strings must reach a database that holds
                // the same books.
                return SqlHelper.ExecuteDatatable ( this.GetRelatedinvoicesScript ( RFC ).ToString (), CONFIG.SystemConnectionString, tOut: 999 );
            }
            catch ( Exception ex )
            {
                throw new Exception ( string.Format ( "GetRelatedInvoicesByRFC => '{0}'", ex.Message ) );
            }
        }

        /// <summary>
        /// Returns SQL text without running it. The result lists the rows of the BookName book that
        /// match an active gMaestra row, optionally for one RFC. It also stores both resolved table
        /// names in _BookSAT and _BookEbook as a side effect.
        /// </summary>
        public string GetRelatedinvoicesScript ( string RFC )
        {
            CLS_MAESTRA ebookBook = new CLS_MAESTRA { ConnectionString = ConnectionString };

            // Only the gMaestra table is required here; if it resolves to empty, the method throws
            // with a message naming the missing book. The BookName result is used as returned.
            this._BookSAT = ebookBook.GetHeaderTableName ( CLS_Articulo69DAL.BookName );
            _BookEbook = ebookBook.GetHeaderTableName ( BookNamegMaestra );

            if ( string.IsNullOrEmpty ( _BookEbook ) )
                throw new Exception ( string.Format ( "El libro {0} es requerido para esta operación.", BookNamegMaestra ) );

            // A non-empty RFC adds one equality condition to the inner gMaestra query. For
            // example, ABC'1 becomes AND gM.[08RFC] = 'ABC''1' once the quote is doubled. An empty
            // or null RFC adds nothing.
            string filtro = !string.IsNullOrEmpty ( RFC )
                    ? string.Format ( "AND gM.[08RFC] = '{0}'", EscapeSqlValue ( RFC ) )
                    : string.Empty;

            // Each bracketed token, brackets included, is replaced by a column constant or a table
            // name. The closing bracket stops [{1}] from matching inside [{10}] to [{16}]. [{2}]
            // appears twice, and String.Replace changes every occurrence, so the supplier column
            // feeds both the select list and the join. The outer WHERE keeps rows where either
            // status column is -2 and a GlobalId was matched.
            StringBuilder sb = new StringBuilder ( @"
SELECT  g.Id
      , g.[{0}]	        AS Cuenta
      , g.[{1}]	        AS RFC         
      , g.[{2}]	        AS NombreProv
      , g.[{3}]	        AS Fecha      
      , g.[{4}]	        AS ImporteMov
      , g.[{5}]	        AS Moneda        
      , g.[{6}]	        AS TipoCambio
      , g.[{7}]	        AS Campo19
      , g.[{8}]	        AS Descripcion
      , g.[{9}]	        AS UUID
      , m.[GlobalId]    AS Articulo69
      , m.[ContactoId]
FROM    [{10}] g
        LEFT JOIN
        (
            SELECT DISTINCT gM.[{11}] AS RFC
                  , gM.[{12}] AS GlobalId
                  , gM.[{13}] AS ContactoId FROM [{14}] gM
            WHERE gM.[{15}] = -1 {16}
         ) m ON g.[{2}] = m.RFC COLLATE SQL_Latin1_General_CP1_CI_AI
WHERE (g.[07Status] = -2 OR g.[11Status] = -2) AND (m.[GlobalId] IS NOT NULL /*OR RTRIM(g.[08RFC]) <> '' */)"
        .Replace ( "[{0}]", CLS_FieldNames.Col_03Payment_No )
        .Replace ( "[{1}]", CLS_FieldNames.Col_08RFC )
        .Replace ( "[{2}]", CLS_FieldNames.Col_05Supplier )
        .Replace ( "[{3}]", CLS_FieldNames.Col_06Performance_Date )
        .Replace ( "[{4}]", CLS_FieldNames.Col_04Payment_Amount )
        .Replace ( "[{5}]", CLS_FieldNames.Col_09Currency )
        .Replace ( "[{6}]", CLS_FieldNames.Col_10Exchange_Rate )
        .Replace ( "[{7}]", CLS_FieldNames.Col_19LOCALIZATION_FISCAL )
        .Replace ( "[{8}]", CLS_FieldNames.Col_13Forma_Pago_Descripcion )
        .Replace ( "[{9}]", CLS_FieldNames.Col_07UUID )
        .Replace ( "[{10}]", this._BookSAT )
        .Replace ( "[{11}]", CLS_FieldNames.Col_08RFC ) // [08RFC]
        .Replace ( "[{12}]", CLS_FieldNames.Col_01GlobalId ) // [01GlobalId]
        .Replace ( "[{13}]", CLS_FieldNames.Col_03Codigo ) // [03Codigo]
        .Replace ( "[{14}]", this._BookEbook ) // gMaestra
        .Replace ( "[{15}]", CLS_FieldNames.Col_08Inactivo ) // [08Inactivo]
        .Replace ( "[{16}]", filtro )
        );

            return sb.Replace ( "[TableNameLibro2]", this._BookEbook ).ToString ();
        }

        /// <summary>
        /// Builds and runs a two-part UNION ALL over the chosen book. The first part joins gMaestra
        /// on the supplier-name column and the second on the RFC column. The parts are wrapped as
        /// tmpTable, kept when matched or when the RFC is non-blank, and sorted by supplier name.
        /// Column names here are written as literals, not through CLS_FieldNames.
        /// </summary>
        public DataTable GetRelatedInvoicesCallBack ( int CurrentArticle , int Origin )
        {
            string bookName = string.Empty;

            try
            {
                StringBuilder cmdText = new StringBuilder ();
                CLS_MAESTRA ebookBook = new CLS_MAESTRA ();
                ebookBook.ConnectionString = ConnectionString;
                this._BookEbook = ebookBook.GetHeaderTableName ( BookNamegMaestra );

                // CurrentArticle 0 selects the BookName table; any other value selects the
                // BookName2 table.
                if ( CurrentArticle == 0 )
                {
                    bookName = ebookBook.GetHeaderTableName ( CLS_Articulo69DAL.BookName );
                }
                else
                {
                    bookName = ebookBook.GetHeaderTableName ( CLS_Articulo69DAL.BookName2 );
                }

                cmdText.AppendLine ();
                cmdText.AppendLine ( "SELECT  *" );

                // Each defined OriginType appends the same opening of the derived table, so the
                // three values produce the same query. An int outside the enum appends nothing at
                // this point.
                switch ( ( OriginType ) Origin )
                {
                    case OriginType.All:
                        cmdText.AppendLine ( "  FROM (" );
                        break;
                    case OriginType.Suppliers:
                        cmdText.AppendLine ( "  FROM (" );
                        break;
                    case OriginType.Clients:
                        cmdText.AppendLine ( "  FROM (" );
                        break;
                }

                // First part of the union. Each invoice row is matched to gMaestra by the
                // supplier-name column, and the row is kept if its status is -2 and it either
                // matched or has a non-blank RFC.
                cmdText.AppendLine ( " SELECT g.Id" );
                cmdText.AppendLine ( " ,g.[03Payment_No] as Cuenta" );
                cmdText.AppendLine ( " ,g.[08RFC] as RFC" );
                cmdText.AppendLine ( " ,g.[05Supplier] as NombreProv" );
                cmdText.AppendLine ( " ,g.[06Performance_Date] as Fecha" );
                cmdText.AppendLine ( " ,g.[04Payment_Amount] as ImporteMov" );
                cmdText.AppendLine ( " ,g.[09Currency] as Moneda" );
                cmdText.AppendLine ( " ,g.[10Exchange_Rate] as TipoCambio" );
                cmdText.AppendLine ( " ,g.[19LOCALIZATION_FISCAL] as Campo19" );
                cmdText.AppendLine ( " ,g.[13_Forma_Pago_Descripcion] as Descripcion" );
                cmdText.AppendLine ( " ,g.[07UUID] as UUID" );
                cmdText.AppendLine ( " ,Articulo69.[RFC] as Articulo69" );
                cmdText.AppendLine ( " ,Articulo69.[BID] as BookID" );
                cmdText.AppendLine ( " ,Articulo69.[CID] as ContactID" );
                cmdText.AppendLine ( "  FROM[" + bookName + "] g" );
                cmdText.AppendLine ( "   left join" );
                cmdText.AppendLine ( " (select distinct gM.[08RFC] as RFC,gM.[01GlobalId] as BID, gM.[03Codigo] as CID from [" + this._BookEbook + "] gM where gM.[08Inactivo] = -1 ) Articulo69" );
                // The SQL_Latin1_General_CP1_CI_AI collation makes the comparison ignore case and
                // accents, so a supplier written PEREZ matches an RFC value written Pérez.
                cmdText.AppendLine ( " ON g.[05Supplier] COLLATE SQL_Latin1_General_CP1_CI_AI = Articulo69.RFC" );
                cmdText.AppendLine ( " WHERE (g.[07Status] = -2 OR g.[11Status] = -2) AND (Articulo69.BID IS NOT NULL OR RTRIM(g.[08RFC]) <> '' ) " );
                // UNION ALL keeps duplicates, so an invoice that matches in both parts (by name
                // and by RFC) appears twice in the result.
                cmdText.AppendLine ( " UNION ALL" );
                cmdText.AppendLine ( " SELECT Id" );
                cmdText.AppendLine ( "  ,[03Payment_No] as Cuenta" );
                cmdText.AppendLine ( "  ,[08RFC] as RFC" );
                cmdText.AppendLine ( "  ,[05Supplier] as NombreProv" );
                cmdText.AppendLine ( "  ,[06Performance_Date] as Fecha" );
                cmdText.AppendLine ( "  ,[04Payment_Amount] as ImporteMov" );
                cmdText.AppendLine ( "  ,[09Currency] as Moneda" );
                cmdText.AppendLine ( "  ,[10Exchange_Rate] as TipoCambio" );
                cmdText.AppendLine ( "  ,[19LOCALIZATION_FISCAL] as Campo19" );
                cmdText.AppendLine ( "  ,[13_Forma_Pago_Descripcion] as Descripcion" );
                cmdText.AppendLine ( "  ,[07UUID] as UUID" );
                cmdText.AppendLine ( "  ,Articulo69.[RFC] as Articulo69" );
                cmdText.AppendLine ( "  ,Articulo69.[BID] as BookID" );
                cmdText.AppendLine ( "  ,Articulo69.[CID] as ContactID" );
                cmdText.AppendLine ( "  FROM[" + bookName + "] g" );
                cmdText.AppendLine ( "   left join" );
                cmdText.AppendLine ( " (select distinct gM.[08RFC] as RFC,gM.[01GlobalId] as BID, gM.[03Codigo] as CID from [" + this._BookEbook + "] gM where gM.[08Inactivo] = -1 ) Articulo69" );
                // Second part of the union. It is the same projection, but the join uses the
                // invoice's RFC column instead of the supplier name.
                cmdText.AppendLine ( " ON g.[08RFC] COLLATE SQL_Latin1_General_CP1_CI_AI = Articulo69.RFC" );
                cmdText.AppendLine ( " WHERE (g.[07Status] = -2 OR g.[11Status] = -2) AND (Articulo69.BID IS NOT NULL OR RTRIM(g.[08RFC]) <> '' ) ) as tmpTable" );
                // The outer filter repeats the match-or-non-blank-RFC rule on the combined rows,
                // using the Articulo69 and RFC aliases of the derived table.
                cmdText.AppendLine ( " WHERE (tmpTable.Articulo69 IS NOT NULL OR RTRIM(tmpTable.RFC) <> '' )" );

                cmdText.AppendLine ( " ORDER BY tmpTable.NombreProv" );
                // The SQL is logged before execution, and the query runs with a timeout argument
                // of 999. Any failure is rethrown under the name GetRelatedinvoicesScript, not
                // this method's name.
                this.sp_WriteLog ( cmdText.ToString () );
                return SqlHelper.ExecuteDatatable ( cmdText.ToString (), ConnectionString, 999 );
            }
            catch ( Exception ex )
            {
                throw new Exception ( string.Format ( "GetRelatedinvoicesScript => '{0}'", ex.Message ) );
            }
        }

        /// <summary>
        /// Appends the text to the application log file, prefixed with the current user's login.
        /// Every exception is swallowed, including one raised when GLOBAL.gUsuario is null, so
        /// logging never stops the query that follows it.
        /// </summary>
        void sp_WriteLog ( string txt )
        {
            try
            {
                string d = string.Format ( "{0} ::> {1}", GLOBAL.gUsuario.Login, txt );
                CLS_EventLog.AppendToLogFile ( d );
            }
            catch { }
        }

        /// <summary>
        /// Maps a result row to CLS_Articulo69Info. Every column read here must exist in the row,
        /// because indexing a missing DataRow column throws. DBNull values leave the property at
        /// its default. EsArticulo69 is cast straight to bool, so that column must hold a Boolean
        /// or bit value.
        /// </summary>
        public CLS_Articulo69Info GetEntityObject ( DataRow row )
        {
            try
            {
                var Articulo69Info = new CLS_Articulo69Info ();

                if ( row [ "Id" ] != DBNull.Value )
                    Articulo69Info.Id = Convert.ToInt32 ( row [ "Id" ] );
                if ( row [ "RFC" ] != DBNull.Value )
                    Articulo69Info.RFC = row [ "RFC" ].ToString ();
                if ( row [ "RazonSocial" ] != DBNull.Value )
                    Articulo69Info.RazonSocial = row [ "RazonSocial" ].ToString ();
                // A direct cast: an int or string value in EsArticulo69 raises
                // InvalidCastException, and that is rethrown with its message only.
                if ( row [ "EsArticulo69" ] != DBNull.Value )
                    Articulo69Info.IsArticulo69 = ( bool ) row [ "EsArticulo69" ];
                if ( row [ "Tipo" ] != DBNull.Value )
                    Articulo69Info.Tipo = row [ "Tipo" ].ToString ();
                if ( row [ "EstatusInvestigacion" ] != DBNull.Value )
                    Articulo69Info.EstatusInvestigacion = row [ "EstatusInvestigacion" ].ToString ();
                if ( row [ "Mensaje" ] != DBNull.Value )
                    Articulo69Info.Message = row [ "Mensaje" ].ToString ();
                if ( row [ "Persona" ] != DBNull.Value )
                    Articulo69Info.Persona = row [ "Persona" ].ToString ();
                // A non-null value whose text is empty becomes DateTime.MinValue. Any other text
                // must convert with Convert.ToDateTime, or the mapping fails.
                if ( row [ "FechaInicial" ] != DBNull.Value )
                {
                    if ( !string.IsNullOrEmpty ( row [ "FechaInicial" ].ToString () ) )
                        Articulo69Info.FechaInicial = Convert.ToDateTime ( row [ "FechaInicial" ] );
                    else
                        Articulo69Info.FechaInicial = DateTime.MinValue;
                }
                if ( row [ "FechaPublicacion" ] != DBNull.Value )
                {
                    if ( !string.IsNullOrEmpty ( row [ "FechaPublicacion" ].ToString () ) )
                        Articulo69Info.FechaPublicacion = Convert.ToDateTime ( row [ "FechaPublicacion" ] );
                    else
                        Articulo69Info.FechaPublicacion = DateTime.MinValue;
                }
                if ( row [ "Origen" ] != DBNull.Value )
                    Articulo69Info.Origen = row [ "Origen" ].ToString ();

                return Articulo69Info;
            }
            catch ( Exception ex )
            {
                throw new Exception ( ex.Message );
            }
        }

        /// <summary>
        /// Resolves the BookName table, runs CLS_MAESTRA.SCRP_GETROW formatted with that table and
        /// the id, and maps the first row through the DataRow overload. The result is null when the
        /// book is missing or no row comes back.
        /// </summary>
        public CLS_Articulo69Info GetEntityObject ( int id )
        {
            try
            {
                CLS_Articulo69Info Articulo69Info = new CLS_Articulo69Info ();

                var bm = new CLS_MAESTRA { ConnectionString = this.ConnectionString };
                string bookSAT = bm.GetHeaderTableName ( CLS_Articulo69DAL.BookName );

                if ( !string.IsNullOrEmpty ( bookSAT ) )
                {
                    // SCRP_GETROW receives the table as {0} and the id as {1}. The id is an int,
                    // so no escaping is needed.
                    var ad = SqlHelper.ExecuteDatatable ( string.Format ( CLS_MAESTRA.SCRP_GETROW, bookSAT, id ), ConnectionString );

                    if ( ad != null && ad.Rows.Count > 0 )
                        Articulo69Info = GetEntityObject ( ad.Rows [ 0 ] );
                    else
                        Articulo69Info = null;
                }
                else
                {
                    Articulo69Info = null;
                }

                return Articulo69Info;
            }
            catch ( Exception ex )
            {
                throw new Exception ( ex.Message );
            }
        }

        /// <summary>
        /// Builds the column/value list for the BookName book and passes it, with the logical
        /// BookName, to Functions.InsertinBook. It returns 0 when the argument is null or the book
        /// is missing, and InsertinBook's result otherwise. RazonSocial is dereferenced with
        /// ToString, so a null RazonSocial throws and is rethrown.
        /// </summary>
        public int Insert ( CLS_Articulo69Info Articulo69Info )
        {
            try
            {
                if ( Articulo69Info != null )
                {
                    List<CLS_FieldValues> fieldValues = new List<CLS_FieldValues> ();

                    fieldValues.Add ( new CLS_FieldValues ( CLS_FieldNames.Col_08RFC , Articulo69Info.RFC , FieldType.StringPH ) );
                    fieldValues.Add ( new CLS_FieldValues ( CLS_FieldNames.Col_05RAZON_SOCIAL , Articulo69Info.RazonSocial.ToString () , FieldType.StringPH ) );
                    // Convert.ToBoolean turns the flag into 1 or 0, which is sent as NoFormatPH,
                    // unlike the string fields tagged StringPH.
                    int gp = ( Convert.ToBoolean ( Articulo69Info.IsArticulo69 ) == true ) ? 1 : 0 ;
                    fieldValues.Add ( new CLS_FieldValues ( CLS_FieldNames.Col_23ES_ARTICULO_69 , gp.ToString () , FieldType.NoFormatPH ) );
                    fieldValues.Add ( new CLS_FieldValues ( CLS_FieldNames.Col_09TIPO , Articulo69Info.Tipo , FieldType.StringPH ) );
                    fieldValues.Add ( new CLS_FieldValues ( CLS_FieldNames.Col_25ESTATUS_INVESTIGACION , Articulo69Info.EstatusInvestigacion , FieldType.StringPH ) );
                    fieldValues.Add ( new CLS_FieldValues ( CLS_FieldNames.Col_27MENSAJE , Articulo69Info.Message , FieldType.StringPH ) );
                    fieldValues.Add ( new CLS_FieldValues ( CLS_FieldNames.Col_06PERSONA , Articulo69Info.Persona , FieldType.StringPH ) );

                    // Dates are sent as DateTime.ToString() in the current culture and tagged
                    // FieldType.Date. A property never set gives the text of DateTime.MinValue,
                    // not an empty value.
                    fieldValues.Add ( new CLS_FieldValues ( CLS_FieldNames.Col_14FECHA_INICIAL , Articulo69Info.FechaInicial.ToString () , FieldType.Date ) );
                    fieldValues.Add ( new CLS_FieldValues ( CLS_FieldNames.Col_54FECHA_PUBLICACION_ART69 , Articulo69Info.FechaPublicacion.ToString () , FieldType.Date ) );
                    fieldValues.Add ( new CLS_FieldValues ( CLS_FieldNames.Col_21FECHA_ACTUAL_SAT , Articulo69Info.FechaListaSAT.ToString () , FieldType.Date ) );
                    fieldValues.Add ( new CLS_FieldValues ( CLS_FieldNames.Col_22FECHA_ACTUAL_SYSTEM , Articulo69Info.FechaActualizacionLista.ToString () , FieldType.Date ) );
                    fieldValues.Add ( new CLS_FieldValues ( CLS_FieldNames.Col_20FECHA_VALIDA_RFC , Articulo69Info.FechaValidacionRFC.ToString () , FieldType.Date ) );
                    fieldValues.Add ( new CLS_FieldValues ( CLS_FieldNames.Col_55Articulo69_ORIGEN , Articulo69Info.Origen , FieldType.StringPH ) );

                    CLS_MAESTRA ebookBook = new CLS_MAESTRA { ConnectionString = this.ConnectionString };
                    // The table name is resolved only to check that the book exists. The insert
                    // itself is addressed by the logical name BookName.
                    this._BookSAT = ebookBook.GetHeaderTableName ( CLS_Articulo69DAL.BookName );

                    if ( !string.IsNullOrEmpty ( this._BookSAT ) )
                    {
                        return Functions.InsertinBook ( CLS_Articulo69DAL.BookName , fieldValues ,
                                                        null , this.ConnectionString );
                    }
                    else
                    {
                        return 0;
                    }
                }
                else
                {
                    return 0;
                }
            }
            catch ( Exception ex )
            {
                throw new Exception ( ex.Message );
            }
        }

        /// <summary>
        /// Same mapping as the entity overload, but each value is read from the nRow column named
        /// by the matching CLS_FieldNames constant. All thirteen of those columns must be present
        /// in nRow. Returns 0 for a null row or a missing book.
        /// </summary>
        public int Insert ( DataRow nRow )
        {
            try
            {
                if ( nRow != null )
                {
                    List<CLS_FieldValues> fieldValues = new List<CLS_FieldValues> ();

                    fieldValues.Add ( new CLS_FieldValues ( CLS_FieldNames.Col_08RFC , nRow [ CLS_FieldNames.Col_08RFC ].ToString () , FieldType.StringPH ) );
                    fieldValues.Add ( new CLS_FieldValues ( CLS_FieldNames.Col_05RAZON_SOCIAL , nRow [ CLS_FieldNames.Col_05RAZON_SOCIAL ].ToString () , FieldType.StringPH ) );

                    // Convert.ToBoolean throws on DBNull, so this column must hold a value. True
                    // gives 1 and false gives 0.
                    int gp = ( Convert.ToBoolean ( nRow [ CLS_FieldNames.Col_23ES_ARTICULO_69 ] ) == true ) ? 1 : 0 ;
                    fieldValues.Add ( new CLS_FieldValues ( CLS_FieldNames.Col_23ES_ARTICULO_69 , gp.ToString () , FieldType.NoFormatPH ) );

                    fieldValues.Add ( new CLS_FieldValues ( CLS_FieldNames.Col_09TIPO , nRow [ CLS_FieldNames.Col_09TIPO ].ToString () , FieldType.StringPH ) );
                    fieldValues.Add ( new CLS_FieldValues ( CLS_FieldNames.Col_25ESTATUS_INVESTIGACION , nRow [ CLS_FieldNames.Col_25ESTATUS_INVESTIGACION ].ToString ().ToString () , FieldType.StringPH ) );
                    fieldValues.Add ( new CLS_FieldValues ( CLS_FieldNames.Col_27MENSAJE , nRow [ CLS_FieldNames.Col_27MENSAJE ].ToString ().ToString () , FieldType.StringPH ) );
                    fieldValues.Add ( new CLS_FieldValues ( CLS_FieldNames.Col_06PERSONA , nRow [ CLS_FieldNames.Col_06PERSONA ].ToString ().ToString () , FieldType.StringPH ) );
                    fieldValues.Add ( new CLS_FieldValues ( CLS_FieldNames.Col_14FECHA_INICIAL , nRow [ CLS_FieldNames.Col_14FECHA_INICIAL ].ToString ().ToString () , FieldType.Date ) );
                    fieldValues.Add ( new CLS_FieldValues ( CLS_FieldNames.Col_54FECHA_PUBLICACION_ART69 , nRow [ CLS_FieldNames.Col_54FECHA_PUBLICACION_ART69 ].ToString ().ToString () , FieldType.Date ) );
                    fieldValues.Add ( new CLS_FieldValues ( CLS_FieldNames.Col_21FECHA_ACTUAL_SAT , nRow [ CLS_FieldNames.Col_21FECHA_ACTUAL_SAT ].ToString ().ToString () , FieldType.Date ) );
                    fieldValues.Add ( new CLS_FieldValues ( CLS_FieldNames.Col_22FECHA_ACTUAL_SYSTEM , nRow [ CLS_FieldNames.Col_22FECHA_ACTUAL_SYSTEM ].ToString ().ToString () , FieldType.Date ) );
                    fieldValues.Add ( new CLS_FieldValues ( CLS_FieldNames.Col_20FECHA_VALIDA_RFC , nRow [ CLS_FieldNames.Col_20FECHA_VALIDA_RFC ].ToString ().ToString () , FieldType.Date ) );

                    fieldValues.Add ( new CLS_FieldValues ( CLS_FieldNames.Col_55Articulo69_ORIGEN , nRow [ CLS_FieldNames.Col_55Articulo69_ORIGEN ].ToString ().ToString () , FieldType.StringPH ) );

                    CLS_MAESTRA ebookBook = new CLS_MAESTRA { ConnectionString = this.ConnectionString };
                    this._BookSAT = ebookBook.GetHeaderTableName ( CLS_Articulo69DAL.BookName );

                    if ( !string.IsNullOrEmpty ( this._BookSAT ) )
                    {
                        return Functions.InsertinBook ( CLS_Articulo69DAL.BookName , fieldValues ,
                                                        null , this.ConnectionString );
                    }
                    else
                    {
                        return 0;
                    }
                }
                else
                {
                    return 0;
                }
            }
            catch ( Exception ex )
            {
                throw new Exception ( ex.Message );
            }
        }

        /// <summary>
        /// Mirrors Insert, but calls Functions.UpdateinBook with Articulo69Info.Id as the target
        /// row. It returns int.MinValue, not 0, for a null argument or a missing book.
        /// </summary>
        public int Update ( CLS_Articulo69Info Articulo69Info )
        {
            try
            {
                if ( Articulo69Info != null )
                {
                    List<CLS_FieldValues> fieldValues = new List<CLS_FieldValues> ();

                    fieldValues.Add ( new CLS_FieldValues ( CLS_FieldNames.Col_08RFC , Articulo69Info.RFC , FieldType.StringPH ) );
                    fieldValues.Add ( new CLS_FieldValues ( CLS_FieldNames.Col_05RAZON_SOCIAL , Articulo69Info.RazonSocial.ToString () , FieldType.StringPH ) );
                    int gp = ( Convert.ToBoolean ( Articulo69Info.IsArticulo69 ) == true ) ? 1 : 0 ;
                    fieldValues.Add ( new CLS_FieldValues ( CLS_FieldNames.Col_23ES_ARTICULO_69 , gp.ToString () , FieldType.NoFormatPH ) );
                    fieldValues.Add ( new CLS_FieldValues ( CLS_FieldNames.Col_09TIPO , Articulo69Info.Tipo , FieldType.StringPH ) );
                    fieldValues.Add ( new CLS_FieldValues ( CLS_FieldNames.Col_25ESTATUS_INVESTIGACION , Articulo69Info.EstatusInvestigacion , FieldType.StringPH ) );
                    fieldValues.Add ( new CLS_FieldValues ( CLS_FieldNames.Col_27MENSAJE , Articulo69Info.Message , FieldType.StringPH ) );
                    fieldValues.Add ( new CLS_FieldValues ( CLS_FieldNames.Col_06PERSONA , Articulo69Info.Persona , FieldType.StringPH ) );

                    // Only ten fields are sent. Unlike Insert, this list leaves out FechaListaSAT,
                    // FechaActualizacionLista and FechaValidacionRFC.
                    fieldValues.Add ( new CLS_FieldValues ( CLS_FieldNames.Col_14FECHA_INICIAL , Articulo69Info.FechaInicial.ToString () , FieldType.Date ) );
                    fieldValues.Add ( new CLS_FieldValues ( CLS_FieldNames.Col_54FECHA_PUBLICACION_ART69 , Articulo69Info.FechaPublicacion.ToString () , FieldType.Date ) );

                    fieldValues.Add ( new CLS_FieldValues ( CLS_FieldNames.Col_55Articulo69_ORIGEN , Articulo69Info.Origen , FieldType.StringPH ) );

                    CLS_MAESTRA ebookBook = new CLS_MAESTRA { ConnectionString = this.ConnectionString };
                    this._BookSAT = ebookBook.GetHeaderTableName ( CLS_Articulo69DAL.BookName );

                    if ( !string.IsNullOrEmpty ( this._BookSAT ) )
                    {
                        return Functions.UpdateinBook ( CLS_Articulo69DAL.BookName , fieldValues ,
                                                        null , Articulo69Info.Id , this.ConnectionString );
                    }
                    else
                    {
                        return int.MinValue;
                    }
                }
                else
                {
                    return int.MinValue;
                }
            }
            catch ( Exception ex )
            {
                throw new Exception ( ex.Message );
            }
        }

        /// <summary>
        /// Sends the same thirteen fields as Insert(DataRow), read from nRow, and identifies the
        /// row to update by the integer in the Col_08NPROVEEDOR column. Returns int.MinValue for a
        /// null row or a missing book.
        /// </summary>
        public int Update ( DataRow nRow )
        {
            try
            {
                if ( nRow != null )
                {
                    List<CLS_FieldValues> fieldValues = new List<CLS_FieldValues> ();

                    fieldValues.Add ( new CLS_FieldValues ( CLS_FieldNames.Col_08RFC , nRow [ CLS_FieldNames.Col_08RFC ].ToString () , FieldType.StringPH ) );
                    fieldValues.Add ( new CLS_FieldValues ( CLS_FieldNames.Col_05RAZON_SOCIAL , nRow [ CLS_FieldNames.Col_05RAZON_SOCIAL ].ToString () , FieldType.StringPH ) );

                    int gp = ( Convert.ToBoolean ( nRow [ CLS_FieldNames.Col_23ES_ARTICULO_69 ] ) == true ) ? 1 : 0 ;
                    fieldValues.Add ( new CLS_FieldValues ( CLS_FieldNames.Col_23ES_ARTICULO_69 , gp.ToString () , FieldType.NoFormatPH ) );

                    fieldValues.Add ( new CLS_FieldValues ( CLS_FieldNames.Col_09TIPO , nRow [ CLS_FieldNames.Col_09TIPO ].ToString () , FieldType.StringPH ) );
                    fieldValues.Add ( new CLS_FieldValues ( CLS_FieldNames.Col_25ESTATUS_INVESTIGACION , nRow [ CLS_FieldNames.Col_25ESTATUS_INVESTIGACION ].ToString ().ToString () , FieldType.StringPH ) );
                    fieldValues.Add ( new CLS_FieldValues ( CLS_FieldNames.Col_27MENSAJE , nRow [ CLS_FieldNames.Col_27MENSAJE ].ToString ().ToString () , FieldType.StringPH ) );
                    fieldValues.Add ( new CLS_FieldValues ( CLS_FieldNames.Col_06PERSONA , nRow [ CLS_FieldNames.Col_06PERSONA ].ToString ().ToString () , FieldType.StringPH ) );
                    fieldValues.Add ( new CLS_FieldValues ( CLS_FieldNames.Col_14FECHA_INICIAL , nRow [ CLS_FieldNames.Col_14FECHA_INICIAL ].ToString ().ToString () , FieldType.Date ) );
                    fieldValues.Add ( new CLS_FieldValues ( CLS_FieldNames.Col_54FECHA_PUBLICACION_ART69 , nRow [ CLS_FieldNames.Col_54FECHA_PUBLICACION_ART69 ].ToString ().ToString () , FieldType.Date ) );
                    fieldValues.Add ( new CLS_FieldValues ( CLS_FieldNames.Col_21FECHA_ACTUAL_SAT , nRow [ CLS_FieldNames.Col_21FECHA_ACTUAL_SAT ].ToString () , FieldType.Date ) );
                    fieldValues.Add ( new CLS_FieldValues ( CLS_FieldNames.Col_22FECHA_ACTUAL_SYSTEM , nRow [ CLS_FieldNames.Col_22FECHA_ACTUAL_SYSTEM ].ToString () , FieldType.Date ) );
                    fieldValues.Add ( new CLS_FieldValues ( CLS_FieldNames.Col_20FECHA_VALIDA_RFC , nRow [ CLS_FieldNames.Col_20FECHA_VALIDA_RFC ].ToString () , FieldType.Date ) );

                    fieldValues.Add ( new CLS_FieldValues ( CLS_FieldNames.Col_55Articulo69_ORIGEN , nRow [ CLS_FieldNames.Col_55Articulo69_ORIGEN ].ToString ().ToString () , FieldType.StringPH ) );

                    CLS_MAESTRA ebookBook = new CLS_MAESTRA { ConnectionString = this.ConnectionString };
                    this._BookSAT = ebookBook.GetHeaderTableName ( CLS_Articulo69DAL.BookName );

                    if ( !string.IsNullOrEmpty ( this._BookSAT ) )
                    {
                        // Convert.ToInt32 throws on DBNull, so Col_08NPROVEEDOR must hold the
                        // row's id for the update to run.
                        return Functions.UpdateinBook ( CLS_Articulo69DAL.BookName , fieldValues ,
                                                        null , Convert.ToInt32 ( nRow [ CLS_FieldNames.Col_08NPROVEEDOR ] ) , this.ConnectionString );
                    }
                    else
                    {
                        return int.MinValue;
                    }
                }
                else
                {
                    return int.MinValue;
                }
            }
            catch ( Exception ex )
            {
                throw new Exception ( ex.Message );
            }
        }

        /// <summary>
        /// Formats CLS_MAESTRA.SCRP_DELETE_BYID with the table and the id and returns the scalar
        /// the script produces. Returns int.MinValue when the book is missing.
        /// </summary>
        public int Delete ( int id )
        {
            try
            {
                CLS_MAESTRA ebookBook = new CLS_MAESTRA { ConnectionString = this.ConnectionString };
                this._BookSAT = ebookBook.GetHeaderTableName ( CLS_Articulo69DAL.BookName );

                if ( !string.IsNullOrEmpty ( this._BookSAT ) )
                {
                    // Convert.ToInt32 turns a null scalar into 0, but throws on DBNull, so the
                    // script must return a numeric value or nothing at all.
                    return Convert.ToInt32 ( SqlHelper.ExecuteScalar ( string.Format ( CLS_MAESTRA.SCRP_DELETE_BYID , this._BookSAT , id ) , this.ConnectionString ) );
                }
                else
                {
                    return int.MinValue;
                }
            }
            catch ( Exception ex )
            {
                throw new Exception ( ex.Message );
            }
        }

        /// <summary>
        /// Returns the list of RFCs from two UNION ALL parts: BookName rows tied to active gMaestra
        /// rows, then gMaestra rows without an RFC. The combined result is sorted by RazonSocial.
        /// The query runs with a timeout argument of 999.
        /// </summary>
        public DataTable GetListaRFC ()
        {
            try
            {
                CLS_MAESTRA ebookBook = new CLS_MAESTRA { ConnectionString = this.ConnectionString };

                string bookName = ebookBook.GetHeaderTableName ( CLS_Articulo69DAL.BookName );
                string bookEbook = ebookBook.GetHeaderTableName ( BookNamegMaestra );

                // Only the BookName table is checked. When it is missing, an empty DataTable with
                // no columns comes back; an unresolved gMaestra name is used as returned.
                if ( string.IsNullOrEmpty ( bookName ) )
                    return new DataTable ();

                StringBuilder sb = new StringBuilder ();
                // The CASE maps type names: Presumido becomes Presunto, and both Sentencias and
                // SentenciasFavorables become Sentencia; any other value passes through unchanged.
                // Date columns holding the placeholder base date are returned as NULL.
                sb.AppendLine ( @" 
SELECT DISTINCT Articulo69.[RFC]  AS RFC
      , Articulo69.[EsArticulo69] AS EsArticulo69 
      , Articulo69.[RazonSocial]  AS RazonSocial
      , Articulo69.[Persona] 
      , Articulo69.[Origen]
      
      , CASE Articulo69.[Tipo]          
          WHEN 'Presumido' THEN 'Presunto' 
          WHEN 'Presunto' THEN 'Presunto' 
          WHEN 'Definitivo' THEN 'Definitivo' 
          WHEN 'Desvirtuado' THEN 'Desvirtuado' 
          WHEN 'Sentencia' THEN 'Sentencia' 
          WHEN 'Sentencias' THEN 'Sentencia' 
          WHEN 'SentenciasFavorables' THEN 'Sentencia'
        ELSE Articulo69.[Tipo] END AS Tipo

      , Articulo69.[EstatusInvestigacion] 
      , Articulo69.[Mensaje]	
      
      , CASE WHEN Articulo69.[FechaInicial] = N'1900-01-01 00:00:00.000'
				THEN NULL
				ELSE Articulo69.[FechaInicial]                 
			END       AS FechaInicial
	
      , CASE WHEN Articulo69.	[FechaPublicacion] = N'1900-01-01 00:00:00.000'
				THEN NULL
				ELSE Articulo69.	[FechaPublicacion]                 
			END       AS FechaPublicacion                    

FROM [" + bookName + @"] as Articulo69
INNER JOIN  [" + bookEbook + @"] gM ON  Articulo69.[RFC] = gM.[08RFC]
WHERE gM.[08Inactivo] = -1 AND gM.[07Status] = -2" );

                sb.AppendLine ();
                sb.AppendLine ( "UNION ALL" );
                sb.AppendLine ();
                // Second part of the union. The INNER JOIN to MAX(Id) per [08Codigo_Interno] keeps
                // one RFC-less gMaestra row per internal code: ids 4 and 9 for the same code yield
                // only 9. UNION ALL takes its column names from the first SELECT, and the final
                // ORDER BY sorts both parts together.
                sb.AppendLine ( @"
SELECT GProv.[08RFC]                                      AS RFC
      , Articulo69.[EsArticulo69] 
      , GProv.[05RAZON_SOCIAL]    AS RazonSocial
      , Articulo69.[Persona] 
      , Articulo69.[Origen]
      , Articulo69.[Tipo] 
      , Articulo69.[EstatusInvestigacion] 
      , Articulo69.[Mensaje]		
      , Articulo69.[FechaInicial] 
      , Articulo69.[FechaPublicacion] 
FROM [" + bookEbook + @"] GProv 
LEFT JOIN [" + bookName + @"] Articulo69 ON GProv.[08RFC] = Articulo69.[RFC]
INNER JOIN (SELECT Max(g.Id) 'LatesID' FROM [" + bookEbook + @"] g
            WHERE g.[08RFC] IS NULL
            GROUP BY g.[08Codigo_Interno]) list ON GProv.ID= list.LatesID
            WHERE GProv.[08RFC] IS NULL AND GProv.[08Codigo_Interno] IS NOT NULL
ORDER BY [RazonSocial]" );

                return SqlHelper.ExecuteDatatable ( sb.ToString () , this.ConnectionString , tOut: 999 );
            }
            catch ( Exception ex )
            {
                throw new Exception ( ex.Message );
            }
        }

        /// <summary>
        /// Same shape as GetListaRFC(), but reads the BookName columns by their numbered names such
        /// as [08RFC] and [23ES_ARTICULO_69]. Where no alias is given, those raw names become the
        /// output column names.
        /// </summary>
        public DataTable GetLista_RFC ()
        {
            try
            {
                CLS_MAESTRA ebookBook = new CLS_MAESTRA { ConnectionString = this.ConnectionString };
                string bookName = ebookBook.GetHeaderTableName ( CLS_Articulo69DAL.BookName );
                string bookEbook = ebookBook.GetHeaderTableName ( BookNamegMaestra );

                if ( string.IsNullOrEmpty ( bookName ) )
                    return new DataTable ();

                StringBuilder sb = new StringBuilder ();
                // The Tipo mapping and the placeholder-date handling are the same as in
                // GetListaRFC(). The join and the active-status filter run against gMaestra on
                // [08RFC].
                sb.AppendLine ( @" 
SELECT DISTINCT Articulo69.[08RFC] AS RFC
      , Articulo69.[23ES_ARTICULO_69] 
      , Articulo69.[05RAZON_SOCIAL] AS RazonSocial
      , Articulo69.[06PERSONA] 
      , Articulo69.[55Articulo69_ORIGEN]  as Origen
      , CASE Articulo69.[09TIPO]          
          WHEN 'Presumido' THEN 'Presunto' 
          WHEN 'Presunto' THEN 'Presunto' 
          WHEN 'Definitivo' THEN 'Definitivo' 
          WHEN 'Desvirtuado' THEN 'Desvirtuado' 
          WHEN 'Sentencia' THEN 'Sentencia' 
          WHEN 'Sentencias' THEN 'Sentencia' 
          WHEN 'SentenciasFavorables' THEN 'Sentencia'
        ELSE Articulo69.[09TIPO] END AS Tipo
      , Articulo69.[25ESTATUS_INVESTIGACION] 
      , Articulo69.[27MENSAJE]	
      , CASE WHEN Articulo69.[14FECHA_INICIAL] = N'1900-01-01 00:00:00.000'
				THEN NULL
				ELSE Articulo69.[14FECHA_INICIAL]                 
			END AS FechaInicial
	  , CASE WHEN Articulo69.	[54FECHA_PUBLICACION_ART69] = N'1900-01-01 00:00:00.000'
				THEN NULL
				ELSE Articulo69.	[54FECHA_PUBLICACION_ART69]                 
			END 		AS FechaPublicacion      
FROM [" + bookName + @"] as Articulo69
INNER JOIN [" + bookEbook + @"] gM ON Articulo69.[08RFC] = gM.[08RFC]
WHERE gM.[08Inactivo] = -1 AND gM.[07Status] = -2" );

                sb.AppendLine ();
                sb.AppendLine ( @" UNION ALL" );
                sb.AppendLine ();
                sb.AppendLine ( @"
SELECT GProv.[08RFC]                                  AS RFC
      , Articulo69.[23ES_ARTICULO_69] 
      , GProv.[05RAZON_SOCIAL]      AS RazonSocial
      , Articulo69.[06PERSONA] 
      , Articulo69.[55Articulo69_ORIGEN]  as Origen
      , Articulo69.[09TIPO] 
      , Articulo69.[25ESTATUS_INVESTIGACION] 
      , Articulo69.[27MENSAJE]		
      , Articulo69.[14FECHA_INICIAL] 
      , Articulo69.[54FECHA_PUBLICACION_ART69] 
FROM [" + bookEbook + @"] GProv 
LEFT JOIN [" + bookName + @"] Articulo69 ON GProv.[08RFC] = Articulo69.[08RFC]
INNER JOIN (SELECT Max(g.Id) 'LatesID' FROM [" + bookEbook + @"] g
            WHERE g.[08RFC] IS NULL
            GROUP BY g.[08Codigo_Interno]) list ON GProv.ID= list.LatesID
            WHERE GProv.[08RFC] IS NULL AND GProv.[08Codigo_Interno] IS NOT NULL
ORDER BY [RazonSocial]" );

                return SqlHelper.ExecuteDatatable ( sb.ToString () , this.ConnectionString , tOut: 999 );
            }
            catch ( Exception ex )
            {
                throw new Exception ( ex.Message );
            }
        }

        /// <summary>
        /// Puts the first part into the baseData CTE and also returns [08Inactivo]. JustNew adds
        /// the condition [08Inactivo] = -1 inside the CTE, and the outer SELECT from baseData
        /// applies that same condition in every case.
        /// </summary>
        public DataTable GetListaRFC2 ( bool JustNew = false )
        {
            try
            {
                CLS_MAESTRA ebookBook = new CLS_MAESTRA { ConnectionString = this.ConnectionString };
                string bookName = ebookBook.GetHeaderTableName ( CLS_Articulo69DAL.BookName );
                string bookEbook = ebookBook.GetHeaderTableName ( BookNamegMaestra );

                if ( string.IsNullOrEmpty ( bookName ) )
                    return new DataTable ();

                StringBuilder sb = new StringBuilder ();
                // The CTE keeps only rows whose gMaestra match has [07Status] = -2. JustNew adds
                // its condition here by string concatenation, producing either the extra AND
                // clause or nothing.
                sb.AppendLine ( @" 
WITH baseData 
AS (
    SELECT DISTINCT Articulo69.[RFC]  AS RFC
          , Articulo69.[EsArticulo69] AS EsArticulo69 
          , Articulo69.[RazonSocial]  AS RazonSocial
          , Articulo69.[Persona] 
          , Articulo69.[Origen]
          
          , CASE Articulo69.[Tipo]          
              WHEN 'Presumido' THEN 'Presunto' 
              WHEN 'Presunto' THEN 'Presunto' 
              WHEN 'Definitivo' THEN 'Definitivo' 
              WHEN 'Desvirtuado' THEN 'Desvirtuado' 
              WHEN 'Sentencia' THEN 'Sentencia' 
              WHEN 'Sentencias' THEN 'Sentencia' 
              WHEN 'SentenciasFavorables' THEN 'Sentencia'
            ELSE Articulo69.[Tipo] END AS Tipo
    
          , Articulo69.[EstatusInvestigacion] 
          , Articulo69.[Mensaje]	
          
          , CASE WHEN Articulo69.[FechaInicial] = N'1900-01-01 00:00:00.000'
    				THEN NULL
    				ELSE Articulo69.[FechaInicial]                 
    			END       AS FechaInicial
    	
          , CASE WHEN Articulo69.	[FechaPublicacion] = N'1900-01-01 00:00:00.000'
    				THEN NULL
    				ELSE Articulo69.	[FechaPublicacion]                 
    			END       AS FechaPublicacion    
          , gM.[08Inactivo]              
    FROM [" + bookName + @"] as Articulo69
    INNER JOIN [" + bookEbook + @"] gM ON Articulo69.[RFC] = gM.[08RFC]
    WHERE gM.[07Status] = -2 " + ( JustNew == true ? "AND gM.[08Inactivo] = -1" : string.Empty ) + @") 
" );
                // Reads back from baseData, keeping only rows whose [08Inactivo] is -1.
                sb.AppendLine ( @" 
SELECT [RFC]                        AS RFC
      , [EsArticulo69] 
      , [RazonSocial]               AS RazonSocial
      , [Persona] 
      , [Origen]      
      , [Tipo] 
      , [EstatusInvestigacion] 
      , [Mensaje] 
      , [FechaInicial] 
      , [FechaPublicacion] 
      , [08Inactivo]
FROM baseData
WHERE [08Inactivo] = -1
" );

                sb.AppendLine ();
                sb.AppendLine ( @" UNION ALL" );
                sb.AppendLine ();
                sb.AppendLine ( @"
SELECT GProv.[08RFC]                                  		    AS RFC
      , Articulo69.[23ES_ARTICULO_69] 
      , GProv.[05RAZON_SOCIAL]      		AS RazonSocial
      , Articulo69.[06PERSONA] 
      , Articulo69.[55Articulo69_ORIGEN]  		AS Origen
      , Articulo69.[09TIPO] 
      , Articulo69.[25ESTATUS_INVESTIGACION] 
      , Articulo69.[27MENSAJE]		
      , Articulo69.[14FECHA_INICIAL] 
      , Articulo69.[54FECHA_PUBLICACION_ART69] 
      , GProv.[08Inactivo]
FROM [" + bookEbook + @"] GProv 
LEFT JOIN [" + bookName + @"] Articulo69 ON GProv.[08RFC] = Articulo69.[08RFC]
INNER JOIN (SELECT Max(g.Id) 'LatesID' FROM [" + bookEbook + @"] g
            WHERE g.[08RFC] IS NULL
            GROUP BY g.[08Codigo_Interno]) list ON GProv.ID= list.LatesID
            WHERE GProv.[08RFC] IS NULL AND GProv.[08Codigo_Interno] IS NOT NULL
ORDER BY [RazonSocial]" );

                // Writes the generated script to a fixed file path before running it. A failure to
                // write the file is rethrown like a query failure, and the query is then not run.
                LORVAVEX.PROCNASA.BusinessLayer.CLS_FileAccess.WriteTextFile ( @"c:\temp\ScriptListaFinalResult.sql" , sb.ToString () );

                return SqlHelper.ExecuteDatatable ( sb.ToString () , this.ConnectionString , tOut: 999 );
            }
            catch ( Exception ex )
            {
                throw new Exception ( ex.Message );
            }
        }

        /// <summary>
        /// Returns active gMaestra rows matched to the BookName book, plus RFC-less gMaestra rows.
        /// Campo names a date column to filter between FHAINI and FHAFIN, or is "0" for no date
        /// filter. Origen is a value that [41CORREO] or [44CORREO] must differ from, or "0" for no
        /// origin filter.
        /// </summary>
        public DataTable GetListaRFC ( string FHAINI , string FHAFIN , string Campo , string Origen )
        {
            DataTable result = new DataTable ();
            // Campo ends up inside square brackets, so every ']' in it is doubled. The value "0"
            // is unchanged and selects the path without a date filter.
            Campo = EscapeSqlIdentifier ( Campo );
            StringBuilder sb = new StringBuilder ();
            string filtro = string.Empty;
            string FiltroOrigen = string.Empty;

            try
            {
                // With Campo "0", filtro is empty. The fixed AND conditions after it in the
                // template then join the INNER JOIN's ON clause, and FiltroOrigen, when present,
                // supplies the only WHERE.
                if ( Campo == "0" ) //Creado
                {
                    filtro = "";

                    // The condition != drops rows whose [41CORREO] equals Origen. Rows where
                    // [41CORREO] is NULL are dropped as well, because the comparison is not true
                    // for NULL.
                    if ( Origen == "0" )
                        FiltroOrigen = "";
                    else
                        FiltroOrigen = string.Format ( "WHERE GMeastra.[41CORREO] != '" + EscapeSqlValue ( Origen ) + "' " );
                }
                else //Modificado
                {
                    // Otherwise filtro reads WHERE GMeastra.[<Campo>] BETWEEN '<FHAINI>' AND
                    // '<FHAFIN>', with both bounds quote-escaped. The bounds stay string literals,
                    // so SQL Server must be able to convert them to the column's type.
                    filtro = string.Format ( "WHERE GMeastra.[{0}] BETWEEN '" + EscapeSqlValue ( FHAINI ) + "' AND '" + EscapeSqlValue ( FHAFIN ) + "'" , Campo );

                    if ( Origen == "0" )
                        FiltroOrigen = "";
                    else
                        FiltroOrigen = string.Format ( "AND GMeastra.[41CORREO] != '" + EscapeSqlValue ( Origen ) + "' " );
                }

                CLS_MAESTRA ebookBook = new CLS_MAESTRA { ConnectionString = ConnectionString };
                this._BookEbook = ebookBook.GetHeaderTableName ( CLS_Articulo69DAL.BookNamegMaestra );
                string bookName69 = ebookBook.GetHeaderTableName ( CLS_Articulo69DAL.BookName );

                if ( !string.IsNullOrEmpty ( bookName69 ) )
                {
                    // The batch starts with CLS_MAESTRA.Script_RemoveCrestel and a USE statement
                    // for the connection's Initial Catalog. The rest of the batch therefore runs
                    // in that database whatever the login's default database is.
                    sb.AppendLine ( CLS_MAESTRA.Script_RemoveCrestel );
                    sb.AppendLine ( string.Format ( "USE [{0}]" , new SqlConnectionStringBuilder ( ConnectionString ).InitialCatalog ) );
                    sb.AppendLine ();
                    // These CASE expressions compare text and flag columns with the placeholder
                    // date, returning NULL on a match and the column value otherwise. The select
                    // list names Origen and EsArticulo69 twice, so the DataTable receives a second
                    // column under a generated name.
                    sb.AppendLine ( @"
SELECT DISTINCT RTRIM(LTRIM(GMeastra.[08RFC])) as RFC
                , GMeastra.[05RAZON_SOCIAL] as RazonSocial 
                , Articulo69.[09TIPO] as Tipo  
                , Articulo69.[45Mensaje]  as Origen	

                , CASE WHEN Articulo69.[23ES_ARTICULO_69] = N'1900-01-01 00:00:00.000'
				        THEN NULL
				        ELSE Articulo69.[23ES_ARTICULO_69]                 
			      END       AS EsArticulo69

				, CASE WHEN Articulo69.[25ESTATUS_INVESTIGACION] = N'1900-01-01 00:00:00.000'
				        THEN NULL
				        ELSE Articulo69.[25ESTATUS_INVESTIGACION]                 
			      END       AS EstatusInvestigacion

                , CASE WHEN Articulo69.[27MENSAJE] = N'1900-01-01 00:00:00.000'
				        THEN NULL
				        ELSE Articulo69.[27MENSAJE]                 
			      END       AS Mensaje

				, CASE WHEN Articulo69.[06PERSONA] = N'1900-01-01 00:00:00.000'
				        THEN NULL
				        ELSE Articulo69.[06PERSONA]                 
			      END       AS Persona

				, CASE WHEN Articulo69.[14FECHA_INICIAL] = N'1900-01-01 00:00:00.000'
				        THEN NULL
				        ELSE Articulo69.[14FECHA_INICIAL]                 
			      END       AS FechaInicial

				, CASE WHEN Articulo69.[54FECHA_PUBLICACION_ART69] = N'1900-01-01 00:00:00.000'
				        THEN NULL
				        ELSE Articulo69.[54FECHA_PUBLICACION_ART69]                 
			      END       AS FechaPublicacion	
				
				, CASE WHEN Articulo69.[21FECHA_ACTUAL_SAT] = N'1900-01-01 00:00:00.000'
				        THEN NULL
				        ELSE Articulo69.[21FECHA_ACTUAL_SAT]                 
			      END       AS FechaListaSAT

				, CASE WHEN Articulo69.[22FECHA_ACTUAL_SYSTEM] = N'1900-01-01 00:00:00.000'
				        THEN NULL
				        ELSE Articulo69.[22FECHA_ACTUAL_SYSTEM]                 
			      END       AS FechaActualizacionLista

				, CASE WHEN Articulo69.[20FECHA_VALIDA_RFC] = N'1900-01-01 00:00:00.000'
				        THEN NULL
				        ELSE Articulo69.[20FECHA_VALIDA_RFC]                 
			      END       AS FechaValidacionRFC
				  
                , Articulo69.[55Articulo69_ORIGEN] as Origen
                , Articulo69.[23ES_ARTICULO_69] as EsArticulo69

FROM [" + this._BookEbook + @"] as GMeastra
INNER JOIN [" + bookName69 + @"] as Articulo69 ON Articulo69.[08RFC] = GMeastra.[08RFC]
" + filtro + @"
AND GMeastra.[08Inactivo] = -1 
AND GMeastra.[07Status] = -2
/*AND GMeastra.[08RFC] IS NOT NULL */
" + FiltroOrigen + @"

UNION ALL 

SELECT DISTINCT RTRIM(LTRIM(GMeastra.[08RFC])) as RFC
                , GMeastra.[05RAZON_SOCIAL] as RazonSocial 
                , Articulo69.[09TIPO] as Tipo  
                , Articulo69.[45Mensaje]  as Origen
				
				, CASE WHEN Articulo69.[23ES_ARTICULO_69] = N'1900-01-01 00:00:00.000'
				        THEN NULL
				        ELSE Articulo69.[23ES_ARTICULO_69]                 
			      END       AS EsArticulo69

				, CASE WHEN Articulo69.[25ESTATUS_INVESTIGACION] = N'1900-01-01 00:00:00.000'
				        THEN NULL
				        ELSE Articulo69.[25ESTATUS_INVESTIGACION]                 
			      END       AS EstatusInvestigacion

                , CASE WHEN Articulo69.[27MENSAJE] = N'1900-01-01 00:00:00.000'
				        THEN NULL
				        ELSE Articulo69.[27MENSAJE]                 
			      END       AS Mensaje

				, CASE WHEN Articulo69.[06PERSONA] = N'1900-01-01 00:00:00.000'
				        THEN NULL
				        ELSE Articulo69.[06PERSONA]                 
			      END       AS Persona

				, CASE WHEN Articulo69.[14FECHA_INICIAL] = N'1900-01-01 00:00:00.000'
				        THEN NULL
				        ELSE Articulo69.[14FECHA_INICIAL]                 
			      END       AS FechaInicial

				, CASE WHEN Articulo69.[54FECHA_PUBLICACION_ART69] = N'1900-01-01 00:00:00.000'
				        THEN NULL
				        ELSE Articulo69.[54FECHA_PUBLICACION_ART69]                 
			      END       AS FechaPublicacion	
				
				, CASE WHEN Articulo69.[21FECHA_ACTUAL_SAT] = N'1900-01-01 00:00:00.000'
				        THEN NULL
				        ELSE Articulo69.[21FECHA_ACTUAL_SAT]                 
			      END       AS FechaListaSAT

				, CASE WHEN Articulo69.[22FECHA_ACTUAL_SYSTEM] = N'1900-01-01 00:00:00.000'
				        THEN NULL
				        ELSE Articulo69.[22FECHA_ACTUAL_SYSTEM]                 
			      END       AS FechaActualizacionLista

				, CASE WHEN Articulo69.[20FECHA_VALIDA_RFC] = N'1900-01-01 00:00:00.000'
				        THEN NULL
				        ELSE Articulo69.[20FECHA_VALIDA_RFC]                 
			      END       AS FechaValidacionRFC
				  
                , Articulo69.[55Articulo69_ORIGEN] as Origen
                , Articulo69.[23ES_ARTICULO_69] as EsArticulo69
                
FROM [" + this._BookEbook + @"] as GMeastra
INNER JOIN [" + bookName69 + @"] as Articulo69 ON Articulo69.[08RFC] = GMeastra.[08RFC] 
" + filtro + @"
AND GMeastra.[08Inactivo] = -1 
AND GMeastra.[07Status] = -2
/*AND GMeastra.[08RFC] IS NOT NULL */
" + FiltroOrigen + @"
" );
                    sb.AppendLine ();
                    sb.AppendLine ( @" UNION ALL " );
                    sb.AppendLine ();

                    FiltroOrigen = string.Empty;

                    // The RFC-less part rebuilds both filters. Here filtro for Campo "0" becomes
                    // WHERE 1 = 1, so the fixed AND conditions always have a WHERE to extend, and
                    // the origin filter checks GProv.[44CORREO].
                    if ( Campo == "0" ) //Creado
                    {
                        filtro = "WHERE 1 = 1";

                        if ( Origen == "0" )
                            FiltroOrigen = "";
                        else
                            FiltroOrigen = string.Format ( "AND GProv.[44CORREO] != '" + EscapeSqlValue ( Origen ) + "' " );
                    }
                    else //Modificado
                    {
                        filtro = string.Format ( "WHERE GProv.[{0}] BETWEEN '" + EscapeSqlValue ( FHAINI ) + "' AND '" + EscapeSqlValue ( FHAFIN ) + "'" , Campo );

                        if ( Origen == "0" )
                            FiltroOrigen = "";
                        else
                            FiltroOrigen = string.Format ( "AND GProv.[44CORREO] != '" + EscapeSqlValue ( Origen ) + "' " );
                    }

                    // Returns gMaestra rows with no RFC and a non-null [08Codigo_Interno]. The
                    // LEFT JOIN keeps them even without a BookName match. WITH(READPAST) skips
                    // rows locked by other transactions instead of waiting for them.
                    sb.AppendLine ( @"
SELECT DISTINCT RTRIM(LTRIM(GProv.[08RFC])) as RFC
                , GProv.[05RAZON_SOCIAL] as RazonSocial 
                , Articulo69.[09TIPO] as Tipo /*Se elimina porque este campo o se investiga en gMaestra*/
                , Articulo69.[55Articulo69_ORIGEN] as Origen	
				
				, CASE WHEN Articulo69.[23ES_ARTICULO_69] = N'1900-01-01 00:00:00.000'
				        THEN NULL
				        ELSE Articulo69.[23ES_ARTICULO_69]                 
			      END       AS EsArticulo69

				, CASE WHEN Articulo69.[25ESTATUS_INVESTIGACION] = N'1900-01-01 00:00:00.000'
				        THEN NULL
				        ELSE Articulo69.[25ESTATUS_INVESTIGACION]                 
			      END       AS EstatusInvestigacion

                , CASE WHEN Articulo69.[27MENSAJE] = N'1900-01-01 00:00:00.000'
				        THEN NULL
				        ELSE Articulo69.[27MENSAJE]                 
			      END       AS Mensaje

				, CASE WHEN Articulo69.[06PERSONA] = N'1900-01-01 00:00:00.000'
				        THEN NULL
				        ELSE Articulo69.[06PERSONA]                 
			      END       AS Persona

				, CASE WHEN Articulo69.[14FECHA_INICIAL] = N'1900-01-01 00:00:00.000'
				        THEN NULL
				        ELSE Articulo69.[14FECHA_INICIAL]                 
			      END       AS FechaInicial

				, CASE WHEN Articulo69.[54FECHA_PUBLICACION_ART69] = N'1900-01-01 00:00:00.000'
				        THEN NULL
				        ELSE Articulo69.[54FECHA_PUBLICACION_ART69]                 
			      END       AS FechaPublicacion	
				
				, CASE WHEN Articulo69.[21FECHA_ACTUAL_SAT] = N'1900-01-01 00:00:00.000'
				        THEN NULL
				        ELSE Articulo69.[21FECHA_ACTUAL_SAT]                 
			      END       AS FechaListaSAT

				, CASE WHEN Articulo69.[22FECHA_ACTUAL_SYSTEM] = N'1900-01-01 00:00:00.000'
				        THEN NULL
				        ELSE Articulo69.[22FECHA_ACTUAL_SYSTEM]                 
			      END       AS FechaActualizacionLista

				, CASE WHEN Articulo69.[20FECHA_VALIDA_RFC] = N'1900-01-01 00:00:00.000'
				        THEN NULL
				        ELSE Articulo69.[20FECHA_VALIDA_RFC]                 
			      END       AS FechaValidacionRFC				  
                
FROM [" + this._BookEbook + @"] as GProv WITH(READPAST)
LEFT JOIN [" + bookName69 + @"] as Articulo69 WITH(READPAST) ON Articulo69.[08RFC] = GProv.[08RFC] 
" + filtro + @"
AND GProv.[08RFC] IS NULL
AND GProv.[07Status] = -2
AND GProv.[08Codigo_Interno] IS NOT NULL
" + FiltroOrigen );

                    return result = SqlHelper.ExecuteDatatable ( sb.ToString () , ConnectionString , tOut: 999 );
                }
                else
                {
                    // When the BookName table is missing, the method returns the empty DataTable
                    // created at the start rather than null.
                    return result;
                }
            }
            catch ( Exception ex )
            {
                throw new Exception ( ex.Message );
            }
        }

        /// <summary>
        /// Validar que el RFC exista y que este validado o no en lista 69
        /// </summary>
        /// <param name="RFC">Registro Federal de contribuyentes</param>
        /// <returns>-1 = NoExisteRFC, 0 = No Se encuentra en la lista 69, 1 = Se encuentra en la lista 69</returns>
        public int ValidarRFC ( string RFC , string Tipo )
        {
            string[] listaVaciosnulos = { "null" ,
                                          "NULL" ,
                                          "undefined" ,
                                          "UNDEFINED" ,
                                          "NINGUNO" ,
                                          "N/A" ,
                                          "n/a" };

            CLS_MAESTRA ebookBook = null;
            DataTable dt = new DataTable ();

            try
            {
                // Stores the BookName table in _BookEbook and returns -1 when it is missing.
                // Otherwise it loads every row for the RFC and returns the Col_02NPROVEEDOR number
                // of the first row whose [09TIPO] equals Tipo, ignoring case. It returns 0 when no
                // row matches or the RFC has no rows. For example, rows typed Definitivo and
                // Presunto with Tipo "presunto" return the second row's number.
                ebookBook = new CLS_MAESTRA { ConnectionString = this.ConnectionString };
                this._BookEbook = ebookBook.GetHeaderTableName ( CLS_Articulo69DAL.BookName );

                if ( !string.IsNullOrEmpty ( this._BookEbook ) )
                {
                    // The RFC is quote-escaped before it goes into the literal; the table name is
                    // placed in brackets as resolved.
                    dt = SqlHelper.ExecuteDatatable ( string.Format ( "SELECT * FROM [{0}] WHERE [08RFC] = '{1}'" , _BookEbook , EscapeSqlValue ( RFC ) ) , ConnectionString );

                    if ( dt != null && dt.Rows.Count > 0 )
                    {
                        foreach ( DataRow row in dt.Rows )
                        {
                            // string.Compare with ignoreCase true: "PRESUNTO" and "Presunto" count
                            // as equal. Col_02NPROVEEDOR must parse as an int, or the conversion
                            // throws and is rethrown.
                            if ( string.Compare ( row [ "09TIPO" ].ToString () , Tipo , true ) == 0 )
                                return Convert.ToInt32 ( row [ CLS_FieldNames.Col_02NPROVEEDOR ].ToString () );
                        }

                        return 0;
                    }
                    else
                    {
                        return 0;
                    }
                }
                else
                {
                    return -1;
                }
            }
            catch ( Exception ex )
            {
                throw new Exception ( ex.Message );
            }
        }

        /// <summary>
        /// Validar que el RFC exista y que este validado o no en lista 69
        /// </summary>
        /// <param name="RFC">Registro Federal de contribuyentes</param>
        /// <returns>-1 = NoExisteRFC, 0 = No Se encuentra en la lista 69, 1 = Se encuentra en la lista 69</returns>
        public int ValidarRFC ( string RFC , string Tipo , DateTime FechaInicial )
        {
            string[] listaVaciosnulos = { "null" ,
                                          "NULL" ,
                                          "undefined" ,
                                          "UNDEFINED" ,
                                          "NINGUNO" ,
                                          "N/A" ,
                                          "n/a" };

            CLS_MAESTRA ebookBook = null;
            DataTable dt = new DataTable();

            try
            {
                // Same lookup as the two-argument overload, but every branch inside the loop
                // returns, so only the first row for the RFC decides. If FechaInicial is on or
                // after that row's [14FECHA_INICIAL] and [09TIPO] equals Tipo exactly, its
                // Col_02NPROVEEDOR number is returned. Any other case returns 0, as does an RFC
                // with no rows.
                ebookBook = new CLS_MAESTRA { ConnectionString = this.ConnectionString };
                this._BookEbook = ebookBook.GetHeaderTableName ( CLS_Articulo69DAL.BookName );

                if ( !string.IsNullOrEmpty ( this._BookEbook ) )
                {
                    DataTable dtt = SqlHelper.ExecuteDatatable ( string.Format ( "SELECT * FROM [{0}] WHERE [08RFC] = '{1}'" , _BookEbook , EscapeSqlValue ( RFC ) ) , ConnectionString );

                    if ( dtt != null && dtt.Rows.Count > 0 )
                    {
                        foreach ( DataRow row in dtt.Rows )
                        {
                            // A DBNull start date counts as DateTime.MinValue, so any FechaInicial
                            // passes. Other values are parsed from their ToString() text in the
                            // current culture.
                            if ( FechaInicial >= ( row [ CLS_FieldNames.Col_14FECHA_INICIAL ] == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime ( row [ CLS_FieldNames.Col_14FECHA_INICIAL ].ToString () ) ) )
                            {
                                // This comparison uses ==, so it is case-sensitive, unlike the
                                // two-argument overload.
                                if ( row [ CLS_FieldNames.Col_09TIPO ].ToString () == Tipo )
                                    return Convert.ToInt32 ( row [ CLS_FieldNames.Col_02NPROVEEDOR ].ToString () );
                                else
                                    return 0;
                            }
                            else
                            {
                                return 0;
                            }
                        }

                        return -1;
                    }
                    else
                    {
                        return 0;
                    }
                }
                else
                {
                    return -1;
                }
            }
            catch ( Exception ex )
            {
                throw new Exception ( ex.Message );
            }
        }

        /// <summary>
        /// Sets the investigation status of the ids in ListaID through
        /// CLS_MAESTRA.SCRPT_UPDATESTATUSINVESTIGACION and returns the script's scalar as an int.
        /// Returns -1 when the book is missing. The book lookup runs before the try block, so its
        /// exceptions reach the caller unwrapped.
        /// </summary>
        public int CambiarEstatusInvestigacion ( string ListaID , string Estatus )
        {
            CLS_EstatusInvestigacionInfo _EstatusInvestigacionInfo = new CLS_EstatusInvestigacionInfo ();
            CLS_MAESTRA ebookBook = new CLS_MAESTRA { ConnectionString = this.ConnectionString };
            this._BookEbook = ebookBook.GetHeaderTableName ( CLS_Articulo69DAL.BookName );

            try
            {
                if ( !string.IsNullOrEmpty ( this._BookEbook ) )
                {
                    // ListaID is comma-separated and requoted by QuoteSqlList, so 12, '15' becomes
                    // '12','15'. Estatus is quote-escaped. The template receives the table, the
                    // status and the list as {0}, {1} and {2}.
                    int rows = Convert.ToInt32 ( SqlHelper.ExecuteScalar ( string.Format ( CLS_MAESTRA.SCRPT_UPDATESTATUSINVESTIGACION , _BookEbook , EscapeSqlValue ( Estatus ) , QuoteSqlList ( ListaID ) ) , ConnectionString ) );

                    return rows;
                }
                else
                {
                    int rows = -1;

                    return rows;
                }
            }
            catch ( Exception ex )
            {
                throw new Exception ( ex.Message );
            }
        }

        /// <summary>
        /// Runs CLS_MAESTRA.SCRPT_VALIDARESTATUSRFC for one RFC. The book lookup is outside the try
        /// block.
        /// </summary>
        public DataTable ValidarEstatusRFC ( string RFC )
        {
            CLS_MAESTRA ebookBook = new CLS_MAESTRA { ConnectionString = this.ConnectionString };
            this._BookEbook = ebookBook.GetHeaderTableName ( CLS_Articulo69DAL.BookName );
            DataTable dt = new DataTable ();

            try
            {
                if ( !string.IsNullOrEmpty ( this._BookEbook ) )
                {
                    dt = SqlHelper.ExecuteDatatable ( string.Format ( CLS_MAESTRA.SCRPT_VALIDARESTATUSRFC , _BookEbook , EscapeSqlValue ( RFC ) ) , ConnectionString );
                }
                else
                {
                    // A missing book returns null rather than an empty table, so callers must
                    // check for null.
                    dt = null;
                }

                return dt;
            }
            catch ( Exception ex )
            {
                throw new Exception ( ex.Message );
            }
        }

        public DataTable ValidarEstatusRFC ( string RFC , int Origen )
        {
            // The stored-procedure arguments go in a Hashtable keyed by the logical book-name
            // constant and two column-name constants. Hashtable.Add throws on a duplicate key, so
            // these three keys must stay distinct.
            Hashtable ht = new Hashtable ();
            ht.Add ( CLS_Articulo69DAL.BookName , CLS_MAESTRA.BookName_Articulo69 );
            ht.Add ( CLS_FieldNames.Col_08RFC , RFC );
            ht.Add ( CLS_FieldNames.Col_55Articulo69_ORIGEN , Origen );

            try
            {
                // Runs CLS_MAESTRA.StoreProedure_ValidarEstatusRFC with those arguments on
                // ConnectionString. Any failure is reported with the same table-not-found text
                // appended to the runtime-error message.
                DataTable result = SqlHelper.GetTableFromStoredProcedure ( CLS_MAESTRA.StoreProedure_ValidarEstatusRFC , ht , ConnectionString );
                return result;
            }
            catch ( Exception ex )
            {
                throw new Exception ( string.Format ( CLS_MAESTRA.MSSG_MINETRARUNTIMEERROR + "\r\nTabla no encontrda." , ex.Message ) );
            }
        }

        /// <summary>
        /// Same union as the four-argument GetListaRFC, limited to the given comma-separated RFCs
        /// and without date or origin filters. The query runs with SqlHelper's default timeout.
        /// </summary>
        public DataTable GetListaRFC ( string ListaRFC )
        {
            CLS_MAESTRA ebookBook = new CLS_MAESTRA { ConnectionString = this.ConnectionString };

            string bookName = ebookBook.GetHeaderTableName ( CLS_Articulo69DAL.BookName );
            string bookEbook = ebookBook.GetHeaderTableName ( BookNamegMaestra );
            DataTable dt = new DataTable ();
            StringBuilder sb = new StringBuilder ();

            try
            {
                // A null or empty list becomes '' because QuoteSqlList cannot take null. The
                // result is IN (''), which matches only blank RFCs, instead of the empty IN (),
                // which is invalid SQL.
                if ( string.IsNullOrEmpty ( ListaRFC ) )
                {
                    ListaRFC = "''";
                }

                ListaRFC = QuoteSqlList ( ListaRFC );

                if ( !string.IsNullOrEmpty ( bookName ) )
                {
                    sb.AppendLine ( CLS_MAESTRA.Script_RemoveCrestel );
                    sb.AppendLine ( string.Format ( "USE [{0}]" , new SqlConnectionStringBuilder ( ConnectionString ).InitialCatalog ) );
                    sb.AppendLine ();
                    // The first part keeps BookName rows whose RFC is in the list and whose
                    // gMaestra match is active with status -2.
                    sb.AppendLine ( @"
SELECT DISTINCT RTRIM(LTRIM(GMeastra.[08RFC])) as RFC
                , GMeastra.[05RAZON_SOCIAL] as RazonSocial 
                , Articulo69.[09TIPO] as Tipo  
                , Articulo69.[45Mensaje]  as Origen	

                , CASE WHEN Articulo69.[23ES_ARTICULO_69] = N'1900-01-01 00:00:00.000'
				        THEN NULL
				        ELSE Articulo69.[23ES_ARTICULO_69]                 
			      END       AS EsArticulo69

				, CASE WHEN Articulo69.[25ESTATUS_INVESTIGACION] = N'1900-01-01 00:00:00.000'
				        THEN NULL
				        ELSE Articulo69.[25ESTATUS_INVESTIGACION]                 
			      END       AS EstatusInvestigacion

                , CASE WHEN Articulo69.[27MENSAJE] = N'1900-01-01 00:00:00.000'
				        THEN NULL
				        ELSE Articulo69.[27MENSAJE]                 
			      END       AS Mensaje

				, CASE WHEN Articulo69.[06PERSONA] = N'1900-01-01 00:00:00.000'
				        THEN NULL
				        ELSE Articulo69.[06PERSONA]                 
			      END       AS Persona

				, CASE WHEN Articulo69.[14FECHA_INICIAL] = N'1900-01-01 00:00:00.000'
				        THEN NULL
				        ELSE Articulo69.[14FECHA_INICIAL]                 
			      END       AS FechaInicial

				, CASE WHEN Articulo69.[54FECHA_PUBLICACION_ART69] = N'1900-01-01 00:00:00.000'
				        THEN NULL
				        ELSE Articulo69.[54FECHA_PUBLICACION_ART69]                 
			      END       AS FechaPublicacion	
				
				, CASE WHEN Articulo69.[21FECHA_ACTUAL_SAT] = N'1900-01-01 00:00:00.000'
				        THEN NULL
				        ELSE Articulo69.[21FECHA_ACTUAL_SAT]                 
			      END       AS FechaListaSAT

				, CASE WHEN Articulo69.[22FECHA_ACTUAL_SYSTEM] = N'1900-01-01 00:00:00.000'
				        THEN NULL
				        ELSE Articulo69.[22FECHA_ACTUAL_SYSTEM]                 
			      END       AS FechaActualizacionLista

				, CASE WHEN Articulo69.[20FECHA_VALIDA_RFC] = N'1900-01-01 00:00:00.000'
				        THEN NULL
				        ELSE Articulo69.[20FECHA_VALIDA_RFC]                 
			      END       AS FechaValidacionRFC
				  
                , Articulo69.[55Articulo69_ORIGEN] as Origen
                , Articulo69.[23ES_ARTICULO_69] as EsArticulo69

FROM [" + bookEbook + @"] as GMeastra
INNER JOIN [" + bookName + @"] as Articulo69 ON Articulo69.[08RFC] = GMeastra.[08RFC] 
WHERE Articulo69.[08RFC] IN (" + ListaRFC + @")
AND GMeastra.[08Inactivo] = -1 
AND GMeastra.[07Status] = -2
/*AND GMeastra.[08RFC] IS NOT NULL */" );

                    sb.AppendLine ();
                    sb.AppendLine ( @" UNION ALL " );
                    sb.AppendLine ();

                    sb.AppendLine ( @"
SELECT DISTINCT RTRIM(LTRIM(GProv.[08RFC])) as RFC
                , GProv.[05RAZON_SOCIAL] as RazonSocial 
                , Articulo69.[09TIPO] as Tipo /*Se elimina porque este campo o se investiga en gMaestra*/
                , Articulo69.[55Articulo69_ORIGEN] as Origen	
				
				, CASE WHEN Articulo69.[23ES_ARTICULO_69] = N'1900-01-01 00:00:00.000'
				        THEN NULL
				        ELSE Articulo69.[23ES_ARTICULO_69]                 
			      END       AS EsArticulo69

				, CASE WHEN Articulo69.[25ESTATUS_INVESTIGACION] = N'1900-01-01 00:00:00.000'
				        THEN NULL
				        ELSE Articulo69.[25ESTATUS_INVESTIGACION]                 
			      END       AS EstatusInvestigacion

                , CASE WHEN Articulo69.[27MENSAJE] = N'1900-01-01 00:00:00.000'
				        THEN NULL
				        ELSE Articulo69.[27MENSAJE]                 
			      END       AS Mensaje

				, CASE WHEN Articulo69.[06PERSONA] = N'1900-01-01 00:00:00.000'
				        THEN NULL
				        ELSE Articulo69.[06PERSONA]                 
			      END       AS Persona

				, CASE WHEN Articulo69.[14FECHA_INICIAL] = N'1900-01-01 00:00:00.000'
				        THEN NULL
				        ELSE Articulo69.[14FECHA_INICIAL]                 
			      END       AS FechaInicial

				, CASE WHEN Articulo69.[54FECHA_PUBLICACION_ART69] = N'1900-01-01 00:00:00.000'
				        THEN NULL
				        ELSE Articulo69.[54FECHA_PUBLICACION_ART69]                 
			      END       AS FechaPublicacion	
				
				, CASE WHEN Articulo69.[21FECHA_ACTUAL_SAT] = N'1900-01-01 00:00:00.000'
				        THEN NULL
				        ELSE Articulo69.[21FECHA_ACTUAL_SAT]                 
			      END       AS FechaListaSAT

				, CASE WHEN Articulo69.[22FECHA_ACTUAL_SYSTEM] = N'1900-01-01 00:00:00.000'
				        THEN NULL
				        ELSE Articulo69.[22FECHA_ACTUAL_SYSTEM]                 
			      END       AS FechaActualizacionLista

				, CASE WHEN Articulo69.[20FECHA_VALIDA_RFC] = N'1900-01-01 00:00:00.000'
				        THEN NULL
				        ELSE Articulo69.[20FECHA_VALIDA_RFC]                 
			      END       AS FechaValidacionRFC				  
                
FROM [" + bookEbook + @"] as GProv
INNER JOIN [" + bookName + @"] as Articulo69 ON Articulo69.[08RFC] = GProv.[08RFC] 
WHERE Articulo69.[08RFC] IN (" + ListaRFC + @")
AND GProv.[08RFC] IS NULL
AND GProv.[07Status] = -2
AND GProv.[08Codigo_Interno] IS NOT NULL" );

                    return dt = SqlHelper.ExecuteDatatable ( sb.ToString () , ConnectionString );
                }
                else
                {
                    return dt;
                }
            }
            catch ( Exception ex )
            {
                throw new Exception ( ex.Message );
            }
        }

        /// <summary>
        /// Queries a branch database: the book lookup and the query both use ConexionSucursales,
        /// not ConnectionString. The result lists BookName rows whose RFC belongs to an active
        /// gSocios partner of the given company and division, sorted by RazonSocial.
        /// </summary>
        public DataTable GetListaRFCSucursales ( string ConexionSucursales , string Empresa , string Division )
        {
            // The CLS_MAESTRA instance gets the branch connection, so GetHeaderTableName resolves
            // BookName in that database.
            CLS_MAESTRA ebookBook = new CLS_MAESTRA { ConnectionString = ConexionSucursales };

            string bookName = ebookBook.GetHeaderTableName ( CLS_Articulo69DAL.BookName );
            DataTable dt = new DataTable ();
            StringBuilder sb = new StringBuilder ();

            try
            {
                if ( !string.IsNullOrEmpty ( bookName ) )
                {
                    // Script_RemoveCrestelAll runs before the query and
                    // Script_RemoveCrestelALLTEMPTABLES after it, in the same batch.
                    sb.AppendLine ( CLS_MAESTRA.Script_RemoveCrestelAll );
                    sb.AppendLine ( @"
SELECT DISTINCT Articulo69.[08RFC] AS RFC
                , Articulo69.[23ES_ARTICULO_69] as EsArticulo69 
                , Articulo69.[05RAZON_SOCIAL] AS RazonSocial
                , Articulo69.[06PERSONA] as Persona
                , Articulo69.[55Articulo69_ORIGEN] as Origen
                , Articulo69.[09TIPO] as Tipo
                , Articulo69.[25ESTATUS_INVESTIGACION] as EstatusInvestigacion
                , Articulo69.[27MENSAJE] as Mensaje		
                , CASE WHEN Articulo69.[14FECHA_INICIAL] = N'1900-01-01 00:00:00.000'
						THEN NULL
						ELSE Articulo69.[14FECHA_INICIAL]                 
					END      AS FechaInicial
				, CASE WHEN Articulo69.[54FECHA_PUBLICACION_ART69] = N'1900-01-01 00:00:00.000'
						THEN NULL
						ELSE Articulo69.[54FECHA_PUBLICACION_ART69]                 
					END      AS FechaPublicacion       
FROM [" + bookName + @"] as Articulo69" );
                    // The gSocios table is named by the CLS_MAESTRA.BookName_gSocios constant
                    // directly, without a header lookup. COLLATE DATABASE_DEFAULT lets the RFC
                    // columns compare even if their collations differ.
                    sb.AppendLine ( string.Format ( "INNER JOIN [{0}] gM ON Articulo69.[08RFC] COLLATE DATABASE_DEFAULT = gM.[08RFC]" , CLS_MAESTRA.BookName_gSocios ) );
                    // Empresa must match [51EMPRESAS_FISCALES] exactly. Division is matched as a
                    // substring with LIKE, and only quotes are escaped, so % or _ in Division
                    // still act as wildcards. A NULL [22FilialVarios] matches every division.
                    sb.AppendLine ( @" WHERE RTRIM(gM.[08RFC]) <> '' AND gM.08Inactivo = -1 AND gM.07Status = -2  AND gM.[51EMPRESAS_FISCALES] = '" + EscapeSqlValue ( Empresa ) + "'AND (gM.[22FilialVarios] IS NULL OR gM.[22FilialVarios] LIKE '%" + EscapeSqlValue ( Division ) + "%') ORDER BY [05RAZON_SOCIAL]" );
                    sb.AppendLine ( CLS_MAESTRA.Script_RemoveCrestelALLTEMPTABLES );

                    return dt = SqlHelper.ExecuteDatatable ( sb.ToString () , ConexionSucursales );
                }
                else
                {
                    return dt;
                }
            }
            catch ( Exception ex )
            {
                throw new Exception ( ex.Message );
            }
        }

        /// <summary>
        /// Same query and filters as GetListaRFCSucursales on the branch connection. The SQL is
        /// also written to a fixed file path before the trailing cleanup script is added.
        /// </summary>
        public DataTable GetRFCSListaNegra ( string ConexionSucursales , string Empresa , string Division )
        {
            CLS_MAESTRA ebookBook = new CLS_MAESTRA { ConnectionString = ConexionSucursales };

            string bookName = ebookBook.GetHeaderTableName ( CLS_Articulo69DAL.BookName );
            DataTable dt = new DataTable ();
            StringBuilder sb = new StringBuilder ();

            try
            {
                if ( !string.IsNullOrEmpty ( bookName ) )
                {
                    sb.AppendLine ( CLS_MAESTRA.Script_RemoveCrestelAll );

                    sb.AppendLine ( @"
SELECT DISTINCT Articulo69.[08RFC] AS RFC
                , Articulo69.[23ES_ARTICULO_69] as EsArticulo69 
                , Articulo69.[05RAZON_SOCIAL] AS RazonSocial
               
                , Articulo69.[06PERSONA] as Persona
                , Articulo69.[55Articulo69_ORIGEN] as Origen
                , Articulo69.[09TIPO] as Tipo
                , Articulo69.[25ESTATUS_INVESTIGACION] as EstatusInvestigacion
                , Articulo69.[27MENSAJE] as Mensaje		
                , CASE WHEN Articulo69.[14FECHA_INICIAL] = N'1900-01-01 00:00:00.000'
						THEN NULL
						ELSE Articulo69.[14FECHA_INICIAL]                 
					END      AS FechaInicial
				, CASE WHEN Articulo69.[54FECHA_PUBLICACION_ART69] = N'1900-01-01 00:00:00.000'
						THEN NULL
						ELSE Articulo69.[54FECHA_PUBLICACION_ART69]                 
					END      AS FechaPublicacion       

FROM [" + bookName + @"] as Articulo69" );
                    sb.AppendLine ( string.Format ( "INNER JOIN [{0}] gM ON Articulo69.[08RFC] COLLATE DATABASE_DEFAULT = gM.[08RFC]" , CLS_MAESTRA.BookName_gSocios ) );
                    sb.AppendLine ( @" WHERE RTRIM(gM.[08RFC]) <> '' AND gM.08Inactivo = -1 AND gM.07Status = -2  AND gM.[51EMPRESAS_FISCALES] = '" + EscapeSqlValue ( Empresa ) + "'AND (gM.[22FilialVarios] IS NULL OR gM.[22FilialVarios] LIKE '%" + EscapeSqlValue ( Division ) + "%') ORDER BY [05RAZON_SOCIAL]" );

                    LORVAVEX.PROCNASA.BusinessLayer.CLS_FileAccess.WriteTextFile ( @"c:\temp\ScriptListaFinal.sql" , sb.ToString () );

                    sb.AppendLine ( CLS_MAESTRA.Script_RemoveCrestelALLTEMPTABLES );

                    // Both branches of the check that follows return the same table, whether or
                    // not it has rows.
                    dt = SqlHelper.ExecuteDatatable ( sb.ToString () , ConexionSucursales );

                    if ( dt != null && dt.Rows.Count > 0 )
                    {
                        return dt;
                    }

                    return dt;
                }
                else
                {
                    return dt;
                }
            }
            catch ( Exception ex )
            {
                throw new Exception ( ex.Message );
            }
        }

        /// <summary>
        /// Detailed variant for the branch connection. It first lists one entry per RFC and company
        /// name from gSocios, taking the highest Codigo in each group. It then adds BookName rows
        /// joined to both gSocios and gProveedores under the same company and division filters.
        /// </summary>
        public DataTable GetRFCSListaNegraDetallado ( string ConexionSucursales , string Empresa , string Division )
        {
            CLS_MAESTRA ebookBook = new CLS_MAESTRA { ConnectionString = ConexionSucursales };

            string bookName = ebookBook.GetHeaderTableName ( CLS_Articulo69DAL.BookName );
            DataTable dt = new DataTable ();
            StringBuilder sb = new StringBuilder ();

            try
            {
                if ( !string.IsNullOrEmpty ( bookName ) )
                {
                    sb.AppendLine ( CLS_MAESTRA.Script_RemoveCrestelAll );

                    // The CTE reads gSocios WITH(NOLOCK), so rows in uncommitted transactions are
                    // read too. Each bracketed token is replaced together with its brackets by the
                    // constant's value.
                    sb.AppendLine ( @"
/*-- Crea un tabla temporal para identificar registros repetidos */
WITH GM 
AS 
(
    SELECT  m.[{10}]
          , m.[05RAZON_SOCIAL]     
    FROM    [{8}] m WITH(NOLOCK)    
)
SELECT  GM.[{9}]                  AS RFC
	 	, GM.[05RAZON_SOCIAL]     AS RazonSocial
	 	, MAX(GM.[{10}])		  AS Codigo
FROM GM 
GROUP BY GM.[05RAZON_SOCIAL]
		, GM.[{9}] 
ORDER BY GM.[{9}]"
                    .Replace("[{8}]", CLS_MAESTRA.BookName_gSocios)
                    .Replace("[{9}]", CLS_FieldNames.Col_08RFC)
                    .Replace("[{10}]", CLS_FieldNames.Col_01Codigo) );

                    sb.AppendLine ();
                    sb.AppendLine ( "UNION" );
                    sb.AppendLine ( "/*-- Regresa el resultado final en dos consultas distintas (resueltos y con inconsistencias*/" );
                    // UNION, unlike UNION ALL, removes duplicate rows across the two parts. The
                    // first part lists placeholder tokens only for the BookName table here.
                    sb.AppendLine ( @"
SELECT DISTINCT Articulo69.[08RFC]              AS RFC
	            , Articulo69.[23ES_ARTICULO_69] as EsArticulo69 
	            , Articulo69.[05RAZON_SOCIAL]   AS RazonSocial               	 
	            , Articulo69.[06PERSONA]        as Persona
	            --, Articulo69.[55Articulo69_ORIGEN] as Origen
	            , Articulo69.[09TIPO]           as Tipo
	            , Articulo69.[25ESTATUS_INVESTIGACION] as EstatusInvestigacion
	            , Articulo69.[27MENSAJE]        as Mensaje		
	            , CASE WHEN Articulo69.[14FECHA_INICIAL] = N'1900-01-01 00:00:00.000'
							THEN NULL
							ELSE Articulo69.[14FECHA_INICIAL]                 
				  END                   AS FechaInicial
				, CASE WHEN Articulo69.[54FECHA_PUBLICACION_ART69] = N'1900-01-01 00:00:00.000'
							THEN NULL
							ELSE Articulo69.[54FECHA_PUBLICACION_ART69]                 
			      END                   AS FechaPublicacion
	            , gProv.[01Codigo]		AS Codigo
FROM [{0}] as Articulo69"
                    .Replace("[{0}]", bookName) );

                    sb.AppendLine ( string.Format ( "INNER JOIN [{0}] gM ON Articulo69.[08RFC] COLLATE DATABASE_DEFAULT = gM.[08RFC]" , CLS_MAESTRA.BookName_gSocios ) );
                    // The extra join to gProveedores on RFC supplies the supplier Codigo column. A
                    // BookName row with several supplier rows for one RFC appears once per
                    // supplier row.
                    sb.AppendLine ( string.Format ( "INNER JOIN[{0}] gProv ON Articulo69.[08RFC] COLLATE DATABASE_DEFAULT = gProv.[08RFC]" , CLS_MAESTRA.BookName_gProveedores ) );
                    sb.AppendLine ( @" WHERE RTRIM(gM.[08RFC]) <> '' 
AND gM.[08Inactivo] = -1 
AND gM.[07Status] = -2  
AND gM.[51EMPRESAS_FISCALES] = '" + EscapeSqlValue ( Empresa ) + "'" );

                    sb.AppendLine ( @"
AND (gM.[22FilialVarios] IS NULL OR gM.[22FilialVarios] LIKE '%" + EscapeSqlValue ( Division ) + "%') " );

                    sb.AppendLine ( @"
ORDER BY [05RAZON_SOCIAL]" );

                    LORVAVEX.PROCNASA.BusinessLayer.CLS_FileAccess.WriteTextFile ( @"c:\temp\ScriptListaFinal.sql" , sb.ToString () );

                    sb.AppendLine ( CLS_MAESTRA.Script_RemoveCrestelALLTEMPTABLES );

                    dt = SqlHelper.ExecuteDatatable ( sb.ToString () , ConexionSucursales );

                    if ( dt != null && dt.Rows.Count > 0 )
                    {
                        return dt;
                    }

                    return dt;
                }
                else
                {
                    return dt;
                }
            }
            catch ( Exception ex )
            {
                throw new Exception ( ex.Message );
            }
        }

        /// <summary>
        /// Delegates to CLS_ClientDAL.GetClients; a failure is rethrown with the text
        /// "Articulo69DAL GetClient" in front of the inner message.
        /// </summary>
        public List<CLS_ClientInfo> GetClients ()
        {
            try
            {
                var clients = new CLS_ClientDAL ().GetClients();

                return clients;
            }
            catch ( Exception ex )
            {
                throw new Exception ( string.Format ( "Articulo69DAL GetClient: '{0}'" , ex.Message ) );
            }
        }

        /// <summary>
        /// Returns "Proveedor" when the RFC exists in the gProveedores book, otherwise "Cliente"
        /// when it exists in gSocios, otherwise an empty string. The supplier check runs first, so
        /// an RFC found in both books is reported as "Proveedor".
        /// </summary>
        public string ValidarOrigenRFC ( string RFC )
        {
            DataTable dt = new DataTable ();
            CLS_MAESTRA ebookBook = null;
            string bookProveedoresName = default ( string );
            string bookSociosName = default ( string );

            try
            {
                ebookBook = new CLS_MAESTRA { ConnectionString = this.ConnectionString };
                // Each lookup is skipped when its book name does not resolve, so with both books
                // missing the method returns an empty string.
                bookProveedoresName = ebookBook.GetHeaderTableName ( CLS_MAESTRA.BookName_gProveedores );
                bookSociosName = ebookBook.GetHeaderTableName ( CLS_MAESTRA.BookName_gSocios );

                if ( !string.IsNullOrEmpty ( bookProveedoresName ) )
                {
                    dt = SqlHelper.ExecuteDatatable ( string.Format ( "SELECT * FROM [{0}] WHERE [08RFC] = '{1}'" , bookProveedoresName , EscapeSqlValue ( RFC ) ) , ConnectionString );

                    if ( dt != null && dt.Rows.Count > 0 )
                        return "Proveedor";
                }

                if ( !string.IsNullOrEmpty ( bookSociosName ) )
                {
                    dt = SqlHelper.ExecuteDatatable ( string.Format ( "SELECT * FROM [{0}] WHERE [08RFC] = '{1}'" , bookSociosName , EscapeSqlValue ( RFC ) ) , ConnectionString );

                    if ( dt != null && dt.Rows.Count > 0 )
                        return "Cliente";
                }

                return string.Empty;
            }
            catch ( Exception )
            {
                // Every exception, from the lookup or either query, is swallowed and reported as
                // an empty string, the same value as "not found".
                return string.Empty;
            }
        }

        /// <summary>
        /// The same three-part union as GetListaRFC(string) by list, with an origin filter added to
        /// both parts. The filtro text built from Campo is not placed into either query.
        /// </summary>
        public DataTable GetListaRFC ( string FHAINI , string FHAFIN , string Campo , string Origen , string ListaRFC )
        {
            DataTable result = new DataTable ();
            Campo = EscapeSqlIdentifier ( Campo );
            StringBuilder sb = new StringBuilder ();
            string filtro = string.Empty;
            string FiltroOrigen = string.Empty;

            try
            {
                if ( Campo == "0" ) //Creado
                {
                    filtro = "";

                    if ( Origen == "0" )
                        FiltroOrigen = "";
                    else
                        FiltroOrigen = string.Format ( "AND GMeastra.[41CORREO] != '" + EscapeSqlValue ( Origen ) + "' " );
                }
                else //Modificado
                {
                    filtro = string.Format ( "WHERE GMeastra.[{0}] BETWEEN '" + EscapeSqlValue ( FHAINI ) + "' AND '" + EscapeSqlValue ( FHAFIN ) + "'" , Campo );

                    if ( Origen == "0" )
                        FiltroOrigen = "";
                    else
                        FiltroOrigen = string.Format ( "AND GMeastra.[41CORREO] != '" + EscapeSqlValue ( Origen ) + "' " );
                }

                CLS_MAESTRA ebookBook = new CLS_MAESTRA { ConnectionString = ConnectionString };
                this._BookEbook = ebookBook.GetHeaderTableName ( CLS_Articulo69DAL.BookNamegMaestra );
                string bookName69 = ebookBook.GetHeaderTableName ( CLS_Articulo69DAL.BookName );

                // A null or empty list is replaced by '' before quoting, so the query gets IN ('')
                // rather than an empty IN list.
                if ( string.IsNullOrEmpty ( ListaRFC ) )
                {
                    ListaRFC = "''";
                }

                ListaRFC = QuoteSqlList ( ListaRFC );

                if ( !string.IsNullOrEmpty ( bookName69 ) )
                {
                    sb.AppendLine ( CLS_MAESTRA.Script_RemoveCrestel );
                    sb.AppendLine ( string.Format ( "USE [{0}]" , new SqlConnectionStringBuilder ( ConnectionString ).InitialCatalog ) );
                    sb.AppendLine ();
                    // The RFC list forms the WHERE here, so FiltroOrigen starts with AND when
                    // Origen is not "0".
                    sb.AppendLine ( @"
SELECT DISTINCT RTRIM(LTRIM(GMeastra.[08RFC])) as RFC
                , GMeastra.[05RAZON_SOCIAL] as RazonSocial 
                , Articulo69.[09TIPO] as Tipo  
                , Articulo69.[45Mensaje]  as Origen	

                , CASE WHEN Articulo69.[23ES_ARTICULO_69] = N'1900-01-01 00:00:00.000'
				        THEN NULL
				        ELSE Articulo69.[23ES_ARTICULO_69]                 
			      END       AS EsArticulo69

				, CASE WHEN Articulo69.[25ESTATUS_INVESTIGACION] = N'1900-01-01 00:00:00.000'
				        THEN NULL
				        ELSE Articulo69.[25ESTATUS_INVESTIGACION]                 
			      END       AS EstatusInvestigacion

                , CASE WHEN Articulo69.[27MENSAJE] = N'1900-01-01 00:00:00.000'
				        THEN NULL
				        ELSE Articulo69.[27MENSAJE]                 
			      END       AS Mensaje

				, CASE WHEN Articulo69.[06PERSONA] = N'1900-01-01 00:00:00.000'
				        THEN NULL
				        ELSE Articulo69.[06PERSONA]                 
			      END       AS Persona

				, CASE WHEN Articulo69.[14FECHA_INICIAL] = N'1900-01-01 00:00:00.000'
				        THEN NULL
				        ELSE Articulo69.[14FECHA_INICIAL]                 
			      END       AS FechaInicial

				, CASE WHEN Articulo69.[54FECHA_PUBLICACION_ART69] = N'1900-01-01 00:00:00.000'
				        THEN NULL
				        ELSE Articulo69.[54FECHA_PUBLICACION_ART69]                 
			      END       AS FechaPublicacion	
				
				, CASE WHEN Articulo69.[21FECHA_ACTUAL_SAT] = N'1900-01-01 00:00:00.000'
				        THEN NULL
				        ELSE Articulo69.[21FECHA_ACTUAL_SAT]                 
			      END       AS FechaListaSAT

				, CASE WHEN Articulo69.[22FECHA_ACTUAL_SYSTEM] = N'1900-01-01 00:00:00.000'
				        THEN NULL
				        ELSE Articulo69.[22FECHA_ACTUAL_SYSTEM]                 
			      END       AS FechaActualizacionLista

				, CASE WHEN Articulo69.[20FECHA_VALIDA_RFC] = N'1900-01-01 00:00:00.000'
				        THEN NULL
				        ELSE Articulo69.[20FECHA_VALIDA_RFC]                 
			      END       AS FechaValidacionRFC
				  
                , Articulo69.[55Articulo69_ORIGEN] as Origen
                , Articulo69.[23ES_ARTICULO_69] as EsArticulo69

FROM [" + this._BookEbook + @"] as GMeastra
INNER JOIN [" + bookName69 + @"] as Articulo69 ON Articulo69.[08RFC] = GMeastra.[08RFC] 
WHERE Articulo69.[08RFC] IN (" + ListaRFC + @")
AND GMeastra.[08Inactivo] = -1 
AND GMeastra.[07Status] = -2
/*AND GMeastra.[08RFC] IS NOT NULL */
" + FiltroOrigen + @"
" );

                    sb.AppendLine ();
                    sb.AppendLine ( @" UNION ALL " );
                    sb.AppendLine ();

                    FiltroOrigen = string.Empty;

                    // Both origin filters are rebuilt for the RFC-less part, and they check
                    // GProv.[44CORREO] instead of [41CORREO].
                    if ( Campo == "0" ) //Creado
                    {
                        filtro = "";

                        if ( Origen == "0" )
                            FiltroOrigen = "";
                        else
                            FiltroOrigen = string.Format ( "AND GProv.[44CORREO] != '" + EscapeSqlValue ( Origen ) + "' " );
                    }
                    else //Modificado
                    {
                        filtro = string.Format ( "WHERE GProv.[{0}] BETWEEN '" + EscapeSqlValue ( FHAINI ) + "' AND '" + EscapeSqlValue ( FHAFIN ) + "'" , Campo );

                        if ( Origen == "0" )
                            FiltroOrigen = "";
                        else
                            FiltroOrigen = string.Format ( "AND GProv.[44CORREO] != '" + EscapeSqlValue ( Origen ) + "' " );
                    }

                    sb.AppendLine ( @"
SELECT DISTINCT RTRIM(LTRIM(GProv.[08RFC])) as RFC
                , GProv.[05RAZON_SOCIAL] as RazonSocial 
                , Articulo69.[09TIPO] as Tipo /*Se elimina porque este campo o se investiga en gMaestra*/
                , Articulo69.[55Articulo69_ORIGEN] as Origen	
				
				, CASE WHEN Articulo69.[23ES_ARTICULO_69] = N'1900-01-01 00:00:00.000'
				        THEN NULL
				        ELSE Articulo69.[23ES_ARTICULO_69]                 
			      END       AS EsArticulo69

				, CASE WHEN Articulo69.[25ESTATUS_INVESTIGACION] = N'1900-01-01 00:00:00.000'
				        THEN NULL
				        ELSE Articulo69.[25ESTATUS_INVESTIGACION]                 
			      END       AS EstatusInvestigacion

                , CASE WHEN Articulo69.[27MENSAJE] = N'1900-01-01 00:00:00.000'
				        THEN NULL
				        ELSE Articulo69.[27MENSAJE]                 
			      END       AS Mensaje

				, CASE WHEN Articulo69.[06PERSONA] = N'1900-01-01 00:00:00.000'
				        THEN NULL
				        ELSE Articulo69.[06PERSONA]                 
			      END       AS Persona

				, CASE WHEN Articulo69.[14FECHA_INICIAL] = N'1900-01-01 00:00:00.000'
				        THEN NULL
				        ELSE Articulo69.[14FECHA_INICIAL]                 
			      END       AS FechaInicial

				, CASE WHEN Articulo69.[54FECHA_PUBLICACION_ART69] = N'1900-01-01 00:00:00.000'
				        THEN NULL
				        ELSE Articulo69.[54FECHA_PUBLICACION_ART69]                 
			      END       AS FechaPublicacion	
				
				, CASE WHEN Articulo69.[21FECHA_ACTUAL_SAT] = N'1900-01-01 00:00:00.000'
				        THEN NULL
				        ELSE Articulo69.[21FECHA_ACTUAL_SAT]                 
			      END       AS FechaListaSAT

				, CASE WHEN Articulo69.[22FECHA_ACTUAL_SYSTEM] = N'1900-01-01 00:00:00.000'
				        THEN NULL
				        ELSE Articulo69.[22FECHA_ACTUAL_SYSTEM]                 
			      END       AS FechaActualizacionLista

				, CASE WHEN Articulo69.[20FECHA_VALIDA_RFC] = N'1900-01-01 00:00:00.000'
				        THEN NULL
				        ELSE Articulo69.[20FECHA_VALIDA_RFC]                 
			      END       AS FechaValidacionRFC				  
                
FROM [" + this._BookEbook + @"] as GProv
INNER JOIN [" + bookName69 + @"] as Articulo69 ON Articulo69.[08RFC] = GProv.[08RFC] 
WHERE Articulo69.[08RFC] IN (" + ListaRFC + @")
AND GProv.[08RFC] IS NULL
AND GProv.[07Status] = -2
AND GProv.[08Codigo_Interno] IS NOT NULL
" + FiltroOrigen );

                    return result = SqlHelper.ExecuteDatatable ( sb.ToString () , ConnectionString );
                }
                else
                {
                    return result;
                }
            }
            catch ( Exception ex )
            {
                throw new Exception ( ex.Message );
            }
        }

        /// <summary>
        /// Formats CLS_MAESTRA.SCRPT_DELETE_BYRFC with the BookName table and the quote-escaped
        /// RFC, and returns the script's scalar as an int. Returns int.MinValue when the book is
        /// missing.
        /// </summary>
        public int DeleteByRFC ( string RFC )
        {
            try
            {
                CLS_MAESTRA ebookBook = new CLS_MAESTRA { ConnectionString = this.ConnectionString };
                this._BookEbook = ebookBook.GetHeaderTableName ( CLS_Articulo69DAL.BookName );

                if ( !string.IsNullOrEmpty ( this._BookEbook ) )
                {
                    // A null scalar converts to 0, and a DBNull scalar makes the conversion throw.
                    int id = Convert.ToInt32 ( SqlHelper.ExecuteScalar (

                        string.Format ( CLS_MAESTRA.SCRPT_DELETE_BYRFC ,
                                        _BookEbook ,
                                        EscapeSqlValue ( RFC ) ) ,

                        ConnectionString ) );

                    return id;
                }
                else
                {
                    return int.MinValue;
                }
            }
            catch ( Exception ex )
            {
                throw new Exception ( ex.Message );
            }
        }

        /// <summary>
        /// Reads the fixed table [Articulo69-ESTATUS], not a resolved book. The BookName lookup
        /// only decides whether the query runs, and an empty table is returned when that book is
        /// missing.
        /// </summary>
        public DataTable GetLista_RFCHistorialEstatus ()
        {
            CLS_MAESTRA ebookBook = new CLS_MAESTRA { ConnectionString = this.ConnectionString };

            string bookName = ebookBook.GetHeaderTableName ( CLS_Articulo69DAL.BookName );
            string bookEbook = ebookBook.GetHeaderTableName ( BookNamegMaestra );
            DataTable dt = new DataTable ();
            StringBuilder sb = new StringBuilder ();

            try
            {
                if ( !string.IsNullOrEmpty ( bookName ) )
                {
                    sb.Clear ();
                    // RTRIM strips trailing spaces from the text columns. Mensaje and the two
                    // dates come back as NULL when they hold the placeholder base date. Rows are
                    // sorted by RazonSocial.
                    sb.AppendLine ( @"
SELECT [RFC]
,RTRIM([EsArticulo69]) as [EsArticulo69]
,RTRIM([RazonSocial]) as [RazonSocial]
,RTRIM([EstatusInvestigacion]) as [EstatusInvestigacion] 
,CASE WHEN [Mensaje] = N'1900-01-01 00:00:00.000'
	        THEN NULL
	        ELSE [Mensaje]                 
      END       AS [Mensaje]
,RTRIM([Persona]) AS [Persona]
,CASE WHEN [FechaInicial] = N'1900-01-01 00:00:00.000'
	        THEN NULL
	        ELSE [FechaInicial]                 
      END       AS [FechaInicial]
,CASE WHEN [FechaPublicacion] = N'1900-01-01 00:00:00.000'
	        THEN NULL
	        ELSE [FechaPublicacion]                 
      END       AS [FechaPublicacion]	
FROM [Articulo69-ESTATUS]
ORDER BY RazonSocial
/*ORDER BY FechaPublicacion DESC*/
" );

                    return dt = SqlHelper.ExecuteDatatable ( sb.ToString () , ConnectionString , tOut: 999 );
                }
                else
                {
                    return dt;
                }
            }
            catch ( Exception ex )
            {
                throw new Exception ( ex.Message );
            }
        }

        /// <summary>
        /// Same projection from [Articulo69-ESTATUS], limited to the RFCs in ListaRFC and run with
        /// SqlHelper's default timeout.
        /// </summary>
        public DataTable GetListaRFCById ( string ListaRFC )
        {
            CLS_MAESTRA ebookBook = new CLS_MAESTRA { ConnectionString = this.ConnectionString };

            string bookName = ebookBook.GetHeaderTableName ( CLS_Articulo69DAL.BookName );
            string bookEbook = ebookBook.GetHeaderTableName ( BookNamegMaestra );
            DataTable dt = new DataTable ();
            StringBuilder sb = new StringBuilder ();

            try
            {
                // Null or empty input becomes '' so that QuoteSqlList yields IN (''), which
                // matches only blank RFCs.
                if ( string.IsNullOrEmpty ( ListaRFC ) )
                {
                    ListaRFC = "''";
                }

                ListaRFC = QuoteSqlList ( ListaRFC );

                if ( !string.IsNullOrEmpty ( bookName ) )
                {
                    sb.Clear ();
                    sb.AppendLine ( @"
SELECT [RFC]
,RTRIM([EsArticulo69]) as [EsArticulo69]
,RTRIM([RazonSocial]) as [RazonSocial]
,RTRIM([EstatusInvestigacion]) as [EstatusInvestigacion] 
,CASE WHEN [Mensaje] = N'1900-01-01 00:00:00.000'
	        THEN NULL
	        ELSE [Mensaje]                 
      END       AS [Mensaje]
,RTRIM([Persona]) AS [Persona]
,CASE WHEN [FechaInicial] = N'1900-01-01 00:00:00.000'
	        THEN NULL
	        ELSE [FechaInicial]                 
      END       AS [FechaInicial]
,CASE WHEN [FechaPublicacion] = N'1900-01-01 00:00:00.000'
	        THEN NULL
	        ELSE [FechaPublicacion]                 
      END       AS [FechaPublicacion]	
FROM [Articulo69-ESTATUS]
WHERE [RFC] IN (" + ListaRFC + @") 
ORDER BY RazonSocial
/*ORDER BY FechaPublicacion DESC*/
" );

                    return dt = SqlHelper.ExecuteDatatable ( sb.ToString () , ConnectionString );
                }
                else
                {
                    return dt;
                }
            }
            catch ( Exception ex )
            {
                throw new Exception ( ex.Message );
            }
        }

        /// <summary>
        /// Runs the whole blacklist refresh and reports progress through CallBack.FireEvent. Any
        /// exception ends the run and is reported as an event with StepCustom set to
        /// ErrorArticulo69, not thrown. The steps must keep this order, because GetFile loads the
        /// configuration that the date checks and the later email step read.
        /// </summary>
        public void LoadBlacklistIndividual ( CLS_BackgroundCallBack CallBack )
        {
            List<string> files = new List<string> ();
            string ruta = "", rutaCompleta = "";
            string CurrentRow = string.Empty;

            try
            {
                CallBack.FireEvent ( new CLS_BackgroundResponseInfo () { StepCustom = "Articulo69" , MssgGral = "Iniciando proceso para actualizar 69 y 69B" } );

                // Runs the table-creation script from resources, so the staging tables exist
                // before they are truncated and bulk-loaded.
                this.guardaListaNegrasDesdePgLocal ();

                CallBack.FireEvent ( new CLS_BackgroundResponseInfo () { StepCustom = "Articulo69" , MssgGral = "Inicializando Datos" } );
                // Each title constant is a '|'-separated descriptor read by position. Index 0 is
                // the file name on disk, 1 the destination table, 2 the article kind compared with
                // CLS_Common.Article69 or Article69B, and 3 the name of the
                // CLS_ConfigListasNegrasInfo property that holds the download URL.
                List<string> l = new List<string> ();
                l.Add ( CLS_ConfigListasNegrasInfo.Title_Cancelado );
                l.Add ( CLS_ConfigListasNegrasInfo.Title_RetornoInversiones );
                l.Add ( CLS_ConfigListasNegrasInfo.Title_Exigible );
                l.Add ( CLS_ConfigListasNegrasInfo.Title_CondonadosMultas );
                l.Add ( CLS_ConfigListasNegrasInfo.Title_CondonadosRecargos );

                //additional Files
                l.Add ( CLS_ConfigListasNegrasInfo.Title_Eliminado );
                l.Add ( CLS_ConfigListasNegrasInfo.Title_Sentencia );
                l.Add ( CLS_ConfigListasNegrasInfo.Title_EmpresaSentencia );
                l.Add ( CLS_ConfigListasNegrasInfo.Title_Desvirtuado );
                l.Add ( CLS_ConfigListasNegrasInfo.Title_FirmePVA );
                l.Add ( CLS_ConfigListasNegrasInfo.Title_NoLocalizado );
                l.Add ( CLS_ConfigListasNegrasInfo.Title_Definitivo );
                l.Add ( CLS_ConfigListasNegrasInfo.Title_Presunto );

                files = l;

                CallBack.FireEvent ( new CLS_BackgroundResponseInfo () { StepCustom = "Articulo69" , MssgGral = "Estableciendo directorios" } );
                // These add columns to the report tables. Adding a column name that already exists
                // throws, so a second run on the same instance fails at this step.
                this.EstructuraResult69B ();
                this.EstructuraTablaPruebas ();

                CallBack.FireEvent ( new CLS_BackgroundResponseInfo () { StepCustom = "Articulo69" , MssgGral = "Limpiando directorios" } );

                // ruta is the startup folder itself. GetFile and InsertDataToList both build file
                // paths as ruta followed by the file name, so they must receive the same ruta.
                ruta = string.Format ( @"{0}" , Application.StartupPath );
                rutaCompleta = string.Format ( @"{0}\Temp\" , Application.StartupPath );

                System.IO.Directory.CreateDirectory ( ruta );
                System.IO.Directory.CreateDirectory ( rutaCompleta );

                // Each download overwrites the local file. One failed download aborts the whole
                // run, because GetFile rethrows.
                foreach ( string file in files )
                {
                    this.GetFile ( ruta , file );
                }

                // Needs _configListasNegras, which the GetFile loop has just filled. The page from
                // URLCatalogo69B goes into _FechaActualizacion and the page from URLCatalogo69
                // into _FechaActualizacion69B.
                this._FechaActualizacion = this.VerificarFechaActualizaionSAT ( this._configListasNegras.URLCatalogo69B , CLS_Common.Article69B );
                this._FechaActualizacion69B = VerificarFechaActualizaionSAT ( this._configListasNegras.URLCatalogo69 , CLS_Common.Article69 );

                CallBack.FireEvent ( new CLS_BackgroundResponseInfo () { StepCustom = "Articulo69" , MssgGral = "Mover archivos a carpeta de descargas y compresión" } );

                // The archive is disposed in the finally block, so its handles are released even
                // when adding or saving fails.
                Ionic.Zip.ZipFile zip = new Ionic.Zip.ZipFile();
              
                try
                {
                    zip.AddDirectory ( ruta);
                    // The file is named VL69_ followed by the four-digit year and the two-digit
                    // month and day, an underscore, and the two-digit hour, minute and second of
                    // the moment it is saved.
                    zip.Save(string.Format(@"{0}/Descargas/VL69_{1}{2}{3}_{4}{5}{6}.zip"
                                            , rutaCompleta
                                            , DateTime.Now.Year
                                            , DateTime.Now.Month.ToString("00")
                                            , DateTime.Now.Day.ToString("00")
                                            , DateTime.Now.Hour.ToString("00")
                                            , DateTime.Now.Minute.ToString("00")
                                            , DateTime.Now.Second.ToString("00")));
                }
                finally
                {
                    zip.Dispose();
                }

                CallBack.FireEvent ( new CLS_BackgroundResponseInfo () { StepCustom = "Articulo69" , MssgGral = "Cargar informacion" } );

                // Each file is truncated into its own table, loaded and counted in order, and the
                // first failing file stops the loop.
                foreach ( string fileN in files )
                    this.InsertDataToList ( ruta , fileN );

                // Runs the UpdateOrInsertLN script from resources after all staging tables are
                // loaded. The log text it returns is discarded here.
                this.InsertOrUpdateLN ();

                CallBack.FireEvent ( new CLS_BackgroundResponseInfo () { StepCustom = "21Executing UpdateValidationSP" , MssgGral = "Terminado" } );
            }
            catch ( Exception ex )
            {
                // CurrentRow is never assigned in this method, so it adds an empty string after
                // the exception message.
                string messageError = string.Format ("Error al obtener la información desde el DOF. Intente mas tarde.({0}){1}" , ex.Message , CurrentRow );
                Console.WriteLine ( messageError );

                CallBack.FireEvent ( new CLS_BackgroundResponseInfo ()
                {
                    StepCustom = "ErrorArticulo69" ,
                    MssgError = messageError
                } );
            }
        }

        /// <summary>
        /// Deletes the file named by index 0 of the descriptor from ruta, if present. Nothing is
        /// downloaded, and errors are rethrown with their message.
        /// </summary>
        private void GetLegacyFile(string ruta, string file)
        {
            string[] aux = file.Split('|');

            string archivo = aux[0];

            try
            {
                string Url = string.Format("{0}{1}", ruta, archivo);

                if (File.Exists(Url))
                {
                    File.Delete(Url);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Downloads one file: it reloads the settings, reads the URL from the property named in
        /// the descriptor, deletes any existing local copy, and saves the download as ruta plus the
        /// file name.
        /// </summary>
        private void GetFile ( string ruta , string file )
        {
            string URLDescarga = "" , archivo = "";

            try
            {
                // Called for every file, so _configListasNegras is rebuilt each time with a new
                // object holding the current settings.
                this._configListasNegras = getGlobalSetting ();

                string[] aux = file.Split ( '|' );
                archivo = aux [ 0 ];

                // Reflection reads the property named by index 3 of the descriptor. If no such
                // property exists, GetProperty returns null and the next line throws; a null
                // property value throws as well.
                PropertyInfo propiedad = this._configListasNegras.GetType ().GetProperty ( aux [ 3 ] );
                URLDescarga = propiedad.GetValue ( this._configListasNegras , null ).ToString ();

                string rutaArchivo = string.Format ( "{0}{1}" , ruta , archivo );

                if ( File.Exists ( rutaArchivo ) )
                {
                    File.Delete ( rutaArchivo );
                }

                WebClient WC = new WebClient ();
                WC.DownloadFile ( URLDescarga , string.Format ( "{0}{1}" , ruta , archivo ) );
            }
            catch ( Exception ex )
            {
                throw new Exception ( ex.Message );
            }
        }

        /// <summary>
        /// Runs the resource script that creates the blacklist tables. A failure is rethrown with a
        /// message about saving the published list.
        /// </summary>
        private void guardaListaNegrasDesdePgLocal()
        {
            try
            {
                SqlHelper.ExecuteNonQuery(Properties.Resources.script_CreateTablesLN.ToString(),this.ConnectionString);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format( "Error al guardar la lista negra publicada en pgLocal. {0}", ex.Message));
            }
        }

        /// <summary>
        /// Tries the download up to 3 times. Each failure is swallowed and decrements the counter,
        /// so after 3 failures the method returns without error and without a file.
        /// </summary>
        private void DownloadFile(string URLDownload, string Archive)
        {
            try
            {
                bool bln;
                int i;
                bln = false;
                i = 3;
                WebClient WC = new WebClient();
                //To avoid the problem in Test case downloaded the file
                while (!bln && i > 0)
                {
                    try
                    {
                        WC.DownloadFile(URLDownload, Archive); //Download the file
                        bln = true;
                    }
                    catch (Exception)
                    {
                        i--;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Error al descargar los archivos. {0}", ex.Message));
            }
        }

        /// <summary>
        /// Copies every blacklist setting from Properties.Settings into a new
        /// CLS_ConfigListasNegrasInfo and returns it.
        /// </summary>
        private CLS_ConfigListasNegrasInfo getGlobalSetting()
        {
            CLS_ConfigListasNegrasInfo result = null;

            try
            {
                // The chained assignment also stores the new object in _configListasNegras before
                // the copy starts, so a failure part way through leaves that field partly filled.
                CLS_ConfigListasNegrasInfo _ConfigListasNegrasInfo = this._configListasNegras = new CLS_ConfigListasNegrasInfo();
               
                //Leer el archivo config y obtner  
                _ConfigListasNegrasInfo.Listado69B = Properties.Settings.GetInstance().Listado69B;
                _ConfigListasNegrasInfo.Listado69 = Properties.Settings.GetInstance().Listado69;
                _ConfigListasNegrasInfo.Cancelados = Properties.Settings.GetInstance().Cancelados;
                _ConfigListasNegrasInfo.CondonadosMultas = Properties.Settings.GetInstance().CondonadosMultas;
                _ConfigListasNegrasInfo.CondonadosConcursoMercantil = Properties.Settings.GetInstance().CondonadosConcursoMercantil;
                _ConfigListasNegrasInfo.CondonadosRecargos = Properties.Settings.GetInstance().CondonadosRecargos;
                _ConfigListasNegrasInfo.CondonadosDecreto = Properties.Settings.GetInstance().CondonadosDecreto;
                _ConfigListasNegrasInfo.RetornoInversiones = Properties.Settings.GetInstance().RetornoInversiones;
                _ConfigListasNegrasInfo.Exigibles = Properties.Settings.GetInstance().Exigibles;
                _ConfigListasNegrasInfo.Firmes = Properties.Settings.GetInstance().Firmes;
                _ConfigListasNegrasInfo.NoLocalizados = Properties.Settings.GetInstance().NoLocalizados;
                _ConfigListasNegrasInfo.Sentencias = Properties.Settings.GetInstance().Sentencias;
                _ConfigListasNegrasInfo.Eliminados = Properties.Settings.GetInstance().Eliminados;
                _ConfigListasNegrasInfo.URLCatalogo69 = Properties.Settings.GetInstance().URLCatalogo69;
                _ConfigListasNegrasInfo.Definitivos = Properties.Settings.GetInstance().Definitivos;
                _ConfigListasNegrasInfo.Desvirtuados = Properties.Settings.GetInstance().Desvirtuados;
                _ConfigListasNegrasInfo.Presuntos = Properties.Settings.GetInstance().Presuntos;
                _ConfigListasNegrasInfo.SentenciasFavorables = Properties.Settings.GetInstance().SentenciasFavorables;
                _ConfigListasNegrasInfo.URLCatalogo69B = Properties.Settings.GetInstance().URLCatalogo69B;
                _ConfigListasNegrasInfo.TemporalPath = Properties.Settings.GetInstance().TempPath;
                _ConfigListasNegrasInfo.EmailArticulo69 = Properties.Settings.GetInstance().EmailArticulo69;

                result = _ConfigListasNegrasInfo;

            }
            catch (Exception)
            {
                // Any failure while reading settings is replaced by a generic retry message, and
                // the original exception is not kept.
                throw new Exception(string.Format("Error al obtener la configuración. Intente de nuevo."));
            }

            return result;
        }

        /// <summary>
        /// Adds the columns of the per-file summary: name, article kind, record counts, and the
        /// three column-count values plus the extra column names from VerificarColumnasDocAndBD.
        /// </summary>
        public void EstructuraResult69B ()
        {
            this._reporte.Columns.Add ( CLS_Common.strServidor , typeof ( string ) );
            this._reporte.Columns.Add ( CLS_Common.strArticulo69 , typeof ( string ) );
            this._reporte.Columns.Add ( CLS_Common.strRegistrosArchivo , typeof ( int ) );
            this._reporte.Columns.Add ( CLS_Common.strActualizados , typeof ( int ) );
            this._reporte.Columns.Add ( CLS_Common.strNoActualizados , typeof ( int ) );
            this._reporte.Columns.Add ( CLS_Common.stEI_Gap , typeof ( int ) );
            this._reporte.Columns.Add ( CLS_Common.stES_Gap , typeof ( int ) );
            this._reporte.Columns.Add ( CLS_Common.stCF_Gap , typeof ( int ) );
            this._reporte.Columns.Add ( CLS_Common.stDF_Existing , typeof ( string ) );
        }

        /// <summary>
        /// Adds the columns of the sample table, which gets one randomly chosen imported row per
        /// file for the email check.
        /// </summary>
        public void EstructuraTablaPruebas ()
        {
            this._ResultPruebas.Columns.Add ( CLS_Common.strPrueba , typeof ( string ) );
            this._ResultPruebas.Columns.Add ( CLS_Common.strServidor , typeof ( string ) );
            this._ResultPruebas.Columns.Add ( CLS_Common.strArticulo69 , typeof ( string ) );
            this._ResultPruebas.Columns.Add ( CLS_Common.strRFC , typeof ( string ) );
            this._ResultPruebas.Columns.Add ( CLS_Common.strExiste , typeof ( string ) );
        }

        /// <summary>
        /// Loads one downloaded CSV into its staging table. It truncates the table, builds rows by
        /// fixed column positions for the 69B or the 69 layout, bulk-copies them, and then records
        /// a summary row, a random sample row and a column-count comparison.
        /// </summary>
        private void InsertDataToList ( string Ruta , string File )
        {
            string fileName = "" , Articulo = "" , URLDownloaded = "";
            string[] aux = File.Split ( '|' );

            Articulo = aux [ 0 ];
            fileName = aux [ 1 ];
            URLDownloaded = aux [ 2 ];

            DataRow row = null;
            DataTable dt69 = null;
            DataTable dt = null;
            string fileCSV, FiltroRFC = "";
            string origen = string.Empty;
            DateTime fecha = DateTime.Now;
            CultureInfo culinfo = new CultureInfo ( "es-MX" );
            string FechaArchivo = "";

            try
            {
                fecha = DateTime.Now;
                // Every row of this file gets today's date as FechaArchivo, formatted as the short
                // date of the current culture and parsed back with Convert.ToDateTime in that same
                // culture.
                FechaArchivo = fecha.ToShortDateString ();

                // The table is emptied first, so each run replaces the previous contents instead
                // of appending to them.
                this.TruncateTable ( fileName );

                //Leer el archivo 
                fileCSV = string.Format ( "{0}{1}" , Ruta , Articulo );

                // dt69 is the table SqlHelper returns for SP_Columns with the destination table
                // name. The rows to import are added to that table and it is bulk-copied as a
                // whole.
                dt69 = SqlHelper.ExecuteDatatable ( string.Format ( "SP_Columns {0}" , fileName ) , ConnectionString );

                dt = CLS_Excel.GetCSVFileData ( fileCSV );

                // Pads the CSV table to 7 columns, so indexes 0 to 6 can be read on short rows
                // without an out-of-range error.
                while ( dt.Columns.Count < 7 )
                    dt.Columns.Add ();

                if ( URLDownloaded == CLS_Common.Article69B )
                {
                    strLibro2 = fileName;

                    // Reads the raw first line separately to get the text for _FechaArchivo. A
                    // first cell shorter than 27 characters makes Substring throw and fails this
                    // file.
                    string [ ] rutaArchivo = System.IO.File.ReadAllLines ( fileCSV ) [ 0 ].Split ( new [] { ',' } , StringSplitOptions.RemoveEmptyEntries );

                    _FechaArchivo = rutaArchivo [ 0 ].Substring ( 27 );

                    foreach ( DataRow Fila in dt.Rows )
                    {
                        // Skips rows whose column 1 is empty, blank or contains "RFC", which drops
                        // the header lines and empty rows.
                        if ( !string.IsNullOrEmpty ( Fila [ 1 ].ToString () ) && !Fila [ 1 ].ToString ().Contains ( "RFC" ) && !( Fila [ 1 ].ToString ().Trim () == string.Empty ) )
                        {
                            row = dt69.NewRow ();
                            origen = Fila [ 0 ].ToString ();
                            string SituacionContiy = Fila [ 5 ].ToString ();
                            // Single quotes are removed from the document number before it is
                            // stored.
                            string NoOficioProd = Fila [ 2 ].ToString ().Replace ( "'" , string.Empty );

                            row [ CLS_FieldNames.Col_14FECHA_INICIAL ] = Convert.ToDateTime ( FechaArchivo );
                            row [ CLS_FieldNames.Col_09TIPO ] = CLS_Common.Pre3rafo69B;
                            row [ CLS_FieldNames.Col_08RFC ] = Fila [ 1 ].ToString ();
                            row [ CLS_FieldNames.Col_28NrVII ] = NoOficioProd;
                            row [ CLS_FieldNames.Col_06PERSONA ] = Fila [ 3 ].ToString ();
                            row [ CLS_FieldNames.Col_07NOMBRE ] = Fila [ 4 ].ToString ();
                            row [ CLS_FieldNames.Col_41SituacionContribuyente ] = SituacionContiy;
                            row [ CLS_FieldNames.Col_16FECHA ] = Fila [ 6 ].ToString ();
                            row [ CLS_FieldNames.Col_18FECHA_DOF ] = FechaArchivo;

                            // Each 69B file name overrides Tipo and fills its own extra columns
                            // from fixed positions. A file name matching none of the four cases
                            // keeps the generic Pre3rafo69B values set above.
                            if ( fileName == CLS_Common.Presuntos )
                            {
                                row [ CLS_FieldNames.Col_09TIPO ] = CLS_Common.Presuntos;
                                row [ CLS_FieldNames.Col_42NOMBRE_CONTRIBUYENTE_PRODUCCION ] = Fila [ 5 ].ToString ();
                                row [ CLS_FieldNames.Col_44CONTRIBUYENTE_PRODUCCION ] = Fila [ 3 ].ToString ();
                                row [ CLS_FieldNames.Col_43SITUACION_CONTRIBUYENTE_PRODUCCION ] = Fila [ 6 ].ToString ();
                                // Articulo is the file name on disk. Only a file named exactly
                                // Definitivos.csv is tagged CLS_Common.Articulo69, and every other
                                // file is tagged Articulo69B.
                                row [ CLS_FieldNames.Col_55Articulo69_ORIGEN ] = Articulo == "Definitivos.csv" ? CLS_Common.Articulo69 : CLS_Common.Articulo69B;
                                row [ CLS_FieldNames.Col_46FECHA_RESULTADO_PRODUCCION ] = Fila [ 7 ].ToString ();
                            }
                            else if ( fileName == CLS_Common.Desvirtuados )
                            {
                                row [ CLS_FieldNames.Col_09TIPO ] = CLS_Common.Desvirtuados;
                                row [ CLS_FieldNames.Col_47NRVII ] = NoOficioProd;

                                row [ CLS_FieldNames.Col_55Articulo69_ORIGEN ] = Articulo == "Definitivos.csv" ? CLS_Common.Articulo69 : CLS_Common.Articulo69B;
                                row [ CLS_FieldNames.Col_51NOMBRE_TODOS_CONTRIBUYENTE_DESVIRTUADO ] = Fila [ 3 ];
                                row [ CLS_FieldNames.Col_52TODOS_CONTRIBUYENTE_DESVIRTUADO ] = Fila [ 4 ];
                                row [ CLS_FieldNames.Col_16FECHA ] = Fila [ 5 ];
                                row [ CLS_FieldNames.Col_18FECHA_DOF ] = Fila [ 0 ].ToString ().ToString ();
                            }
                            else if ( fileName == CLS_Common.Definitivos )
                            {
                                row [ CLS_FieldNames.Col_09TIPO ] = CLS_Common.Definitivo;
                                row [ CLS_FieldNames.Col_55Articulo69_ORIGEN ] = Articulo == "Definitivos.csv" ? CLS_Common.Articulo69 : CLS_Common.Articulo69B;
                                row [ CLS_FieldNames.Col_48FECHA_ENLISTA_PROVEEDIO ] = Fila [ 2 ].ToString ();
                                row [ CLS_FieldNames.Col_49FECHA_CONTRIBUYENTE_DEFINITIVO ] = Fila [ 3 ].ToString ();
                                row [ CLS_FieldNames.Col_50FECHA_PUBLICACION_SAT ] = Fila [ 4 ].ToString ();
                                row [ CLS_FieldNames.Col_16FECHA ] = Fila [ 5 ].ToString ();
                                row [ CLS_FieldNames.Col_18FECHA_DOF ] = FechaArchivo;
                            }
                            else if ( fileName == CLS_Common.SentenciasFavorables )
                            {
                                row [ CLS_FieldNames.Col_09TIPO ] = CLS_Common.SentenciaFavorable;
                                row [ CLS_FieldNames.Col_55Articulo69_ORIGEN ] = Articulo == "Definitivos.csv" ? CLS_Common.Articulo69 : CLS_Common.Articulo69B;
                                row [ CLS_FieldNames.Col_53NOMBRE_TODOS_CONTRIBUYENTE_SENTENCIAS ] = Fila [ 3 ].ToString ();
                                row [ CLS_FieldNames.Col_54FECHA_PUBLICACION_ART69 ] = Fila [ 5 ].ToString ();
                                row [ CLS_FieldNames.Col_16FECHA ] = Fila [ 6 ].ToString ();
                                row [ CLS_FieldNames.Col_18FECHA_DOF ] = FechaArchivo;
                            }

                            // These two flag columns are set to false for every imported row of
                            // both layouts.
                            row [ CLS_FieldNames.Col_26ACTIVIDAD_ECONOMICA ] = false;
                            row [ CLS_FieldNames.Col_34INACTIVO ] = false;

                            row [ CLS_FieldNames.Col_21FECHA_ACTUAL_SAT ] = Convert.ToDateTime ( FechaArchivo );
                            row [ CLS_FieldNames.Col_24URL ] = this._FechaActualizacion;
                            row [ CLS_FieldNames.Col_56DOF_RELACIONADO ] = this._FechaArchivo;

                            dt69.Rows.Add ( row );
                        }
                    }

                    _Articulos69 = dt69;

                    // The bulk copy runs only when at least one row was built, so an all-header
                    // file leaves the truncated table empty.
                    if ( ( dt69 != null ) && ( dt69.Rows.Count > 0 ) )
                        BulkIns ( dt69 , fileName );
                }
                else if ( URLDownloaded == CLS_Common.Article69 )
                {
                    // For the 69 layout a row is kept when column 3 is non-empty and is not the
                    // header text, and column 0 is non-blank.
                    foreach ( DataRow Fila in dt.Rows )
                    {
                        if ( !string.IsNullOrEmpty ( Fila [ 3 ].ToString () ) && !Fila [ 3 ].ToString ().Contains ( "RFC del contribuyente" ) && !( Fila [ 0 ].ToString ().Trim () == string.Empty ) )
                        {
                            row = dt69.NewRow ();
                            string SentenciaFechaPublica = Fila [ 4 ].ToString ();

                            row [ CLS_FieldNames.Col_14FECHA_INICIAL ] = Convert.ToDateTime ( FechaArchivo );
                            row [ CLS_FieldNames.Col_09TIPO ] = CLS_Common.Sentencia;
                            row [ CLS_FieldNames.Col_55Articulo69_ORIGEN ] = Articulo == "Definitivos.csv" ? CLS_Common.Articulo69 : CLS_Common.Articulo69B;
                            row [ CLS_FieldNames.Col_08RFC ] = Fila [ 3 ].ToString ();
                            row [ CLS_FieldNames.Col_06PERSONA ] = Fila [ 1 ].ToString ();
                            row [ CLS_FieldNames.Col_07NOMBRE ] = Fila [ 2 ].ToString ().Replace ( "'" , string.Empty );
                            row [ CLS_FieldNames.Col_04ID_CONTRIBUYENTE ] = SentenciaFechaPublica;
                            row [ CLS_FieldNames.Col_29NRSEN ] = Fila [ 5 ].ToString ();

                            // A failure while setting this column is ignored, and the column stays
                            // unset for this row.
                            try { row [ CLS_FieldNames.Col_30TIPO ] = Fila [ 6 ].ToString (); } catch { };

                            row [ CLS_FieldNames.Col_34INACTIVO ] = false;
                            row [ CLS_FieldNames.Col_26ACTIVIDAD_ECONOMICA ] = false;

                            row [ CLS_FieldNames.Col_21FECHA_ACTUAL_SAT ] = Convert.ToDateTime ( FechaArchivo );
                            row [ CLS_FieldNames.Col_24URL ] = this._FechaActualizacion69B;
                            row [ CLS_FieldNames.Col_56DOF_RELACIONADO ] = string.Empty;

                            dt69.Rows.Add ( row );
                        }
                    }

                    if ( ( dt69 != null ) && ( dt69.Rows.Count > 0 ) )
                        BulkIns ( dt69 , fileName );
                }

                row = _reporte.NewRow ();
                this._NoTotalRegistrosImportados += dt69.Rows.Count;

                if ( dt69.Rows.Count > 0 )
                {
                    //Insert Page Test
                    Random ran = new Random();
                    // Random.Next excludes its upper bound. With one row, Next(0, 0) returns 0, so
                    // the sample is still that row.
                    int index = ran.Next ( 0 , dt69.Rows.Count-1 );
                    // The sampled row's Tipo is stored under the strServidor column of the sample
                    // table; EnviarResultadosDescargas later compares it with the value returned
                    // for the RFC.
                    string ty = dt69.Rows [ index ] [ CLS_FieldNames.Col_09TIPO ].ToString ();

                    DataRow rowp = _ResultPruebas.NewRow ();
                    rowp [ CLS_Common.strPrueba ] = Articulo;
                    rowp [ CLS_Common.strServidor ] = ty;
                    rowp [ CLS_Common.strArticulo69 ] = URLDownloaded;
                    rowp [ CLS_Common.strRFC ] = dt69.Rows [ index ] [ CLS_FieldNames.Col_08RFC ].ToString ();
                    rowp [ CLS_Common.strExiste ] = string.Empty;
                    rowp [ CLS_Common.strExiste ] = string.Empty;
                    _ResultPruebas.Rows.Add ( rowp );
                }

                List<string> ListResult = new List<string> ();

                if ( URLDownloaded == CLS_Common.Article69 )
                {
                    ListResult = this.VerificarColumnasDocAndBD ( fileCSV , 0 , fileName );
                }
                else
                {
                    ListResult = this.VerificarColumnasDocAndBD ( fileCSV , 3 , fileName );
                }

                // Records the file's counts: every built row is counted as updated, and the
                // not-updated count is always 0. The four column-comparison values come back as
                // strings and are converted into the int and string columns of _reporte.
                row [ CLS_Common.strServidor ] = fileName;
                row [ CLS_Common.strArticulo69 ] = URLDownloaded;
                row [ CLS_Common.strRegistrosArchivo ] = dt69.Rows.Count;
                row [ CLS_Common.strActualizados ] = dt69.Rows.Count;
                row [ CLS_Common.strNoActualizados ] = 0;
                row [ CLS_Common.stEI_Gap ] = ListResult [ 0 ];
                row [ CLS_Common.stES_Gap ] = ListResult [ 1 ];
                row [ CLS_Common.stCF_Gap ] = ListResult [ 2 ];
                row [ CLS_Common.stDF_Existing ] = ListResult [ 3 ];

                this._reporte.Rows.Add ( row );

                // The table is disposed after use. _Articulos69 may still reference it from the
                // 69B branch.
                dt69.Dispose ();
            }
            catch ( Exception ex )
            {
                // The rethrown message joins the file name, a fixed text, the last origin value
                // read from column 0 (69B only) and the inner message.
                throw new Exception ( CLS_Common.strArchivo + Articulo + CLS_Common.MessageException + origen + ex.Message );
            }
        }

        /// <summary>
        /// Builds an HTML summary from _reporte and _ResultPruebas, fills the resource template,
        /// and emails it to every address in the EmailArticulo69 setting. It needs
        /// _configListasNegras loaded and the import tables filled, and it sets a warning prefix on
        /// the subject whenever a check fails or Msg is given.
        /// </summary>
        public void EnviarResultadosDescargas ( string Msg , List<string> ListArchivos )
        {
            try
            {
                string strDF = string.Empty, strReg = string.Empty;

                // The _reporte rows are split into two sections by filter expressions taken from
                // CLS_FieldNames constants; DataTable.Select throws if an expression does not
                // parse.
                DataRow[] Rows = _reporte.Select(CLS_FieldNames.Col_85Nuevos_Validados);
                DataRow[] Rows2 = _reporte.Select(CLS_FieldNames.Col_82Nuevos_Validados);

                StringBuilder _strHTML = new StringBuilder();

                bool msgWarning = false;

                for (int i = 0; i < Rows.Length; i++)
                {
                    DataRow rowReg = Rows[i];

                    _strHTML.AppendFormat(CLS_Common.strHTML1, Environment.NewLine);
                    _strHTML.AppendFormat(CLS_Common.strHTML2, rowReg[CLS_Common.strServidor].ToString().Replace(CLS_Common.NameArchivo, string.Empty), Environment.NewLine);
                    _strHTML.AppendFormat(CLS_Common.strHTML2, rowReg[CLS_Common.strRegistrosArchivo].ToString(), Environment.NewLine);
                    _strHTML.AppendFormat(CLS_Common.strHTML2, rowReg[CLS_Common.strActualizados].ToString(), Environment.NewLine);
                    _strHTML.AppendFormat(CLS_Common.strHTMLOnly, rowReg[CLS_Common.strNoActualizados].ToString(), Environment.NewLine);
                    _strHTML.AppendFormat(CLS_Common.strHTMLGap, rowReg[CLS_Common.stEI_Gap].ToString(), Environment.NewLine);
                    _strHTML.AppendFormat(CLS_Common.strHTMLGap, rowReg[CLS_Common.stES_Gap].ToString(), Environment.NewLine);
                    _strHTML.AppendFormat(CLS_Common.strHTMLGap, rowReg[CLS_Common.stCF_Gap].ToString(), Environment.NewLine);
                    _strHTML.AppendFormat(CLS_Common.strEBHTML, rowReg[CLS_Common.stDF_Existing].ToString(), Environment.NewLine);

                    // A file warns when its not-updated count or its column difference is any
                    // value other than "0". A difference of -1 (fewer file columns) also warns.
                    if (rowReg[CLS_Common.strNoActualizados].ToString() != "0" || rowReg[CLS_Common.stCF_Gap].ToString() != "0")
                    {
                        if (!msgWarning)
                        {
                            msgWarning = true;
                        }
                    }

                    _strHTML.AppendFormat(CLS_Common.strHTML3, Environment.NewLine);
                }

                strReg = _strHTML.ToString();

                _strHTML = new StringBuilder();

                foreach (DataRow rowDef in Rows2)
                {
                    _strHTML.AppendFormat(CLS_Common.strHTML1, Environment.NewLine);
                    _strHTML.AppendFormat(CLS_Common.strHTML2, rowDef[CLS_Common.strServidor].ToString(), Environment.NewLine);
                    _strHTML.AppendFormat(CLS_Common.strHTML2, rowDef[CLS_Common.strRegistrosArchivo].ToString(), Environment.NewLine);
                    _strHTML.AppendFormat(CLS_Common.strHTML2, rowDef[CLS_Common.strActualizados].ToString(), Environment.NewLine);
                    _strHTML.AppendFormat(CLS_Common.strHTMLOnly, rowDef[CLS_Common.strNoActualizados].ToString(), Environment.NewLine);
                    _strHTML.AppendFormat(CLS_Common.strHTMLGap, rowDef[CLS_Common.stEI_Gap].ToString(), Environment.NewLine);
                    _strHTML.AppendFormat(CLS_Common.strHTMLGap, rowDef[CLS_Common.stES_Gap].ToString(), Environment.NewLine);
                    _strHTML.AppendFormat(CLS_Common.strHTMLGap, rowDef[CLS_Common.stCF_Gap].ToString(), Environment.NewLine);
                    _strHTML.AppendFormat(CLS_Common.strEBHTML, rowDef[CLS_Common.stDF_Existing].ToString(), Environment.NewLine);

                    if (rowDef[CLS_Common.strNoActualizados].ToString() != "0" || rowDef[CLS_Common.stCF_Gap].ToString() != "0")
                    {
                        if (!msgWarning)
                        {
                            msgWarning = true;
                        }
                    }

                    _strHTML.AppendFormat(CLS_Common.strHTML3, Environment.NewLine);
                }

                strDF = _strHTML.ToString();
                _strHTML = new StringBuilder();

                string A_Val = string.Empty;
                string R_Val = string.Empty;

                // For each sample row, A_Val comes from GetAriculo69 when the row's kind is
                // Article69 and from GetArticulo69B otherwise.
                if (_ResultPruebas.Rows.Count > 0)
                {
                    foreach (DataRow Fila in _ResultPruebas.Rows)
                    {
                        _strHTML.AppendFormat(CLS_Common.strHTML1, Environment.NewLine);
                        _strHTML.AppendFormat(CLS_Common.strHTML2OnlyRecord, Fila[CLS_Common.strPrueba].ToString(), Environment.NewLine);
                        _strHTML.AppendFormat(CLS_Common.strFilaDosRecord, Fila[CLS_Common.strServidor].ToString(), Environment.NewLine);
                        _strHTML.AppendFormat(CLS_Common.strHTML2OnlyRecord, Fila[CLS_Common.strArticulo69].ToString(), Environment.NewLine);
                        _strHTML.AppendFormat(CLS_Common.strHTML2OnlyRecord, Fila[CLS_Common.strRFC].ToString(), Environment.NewLine);

                        if (Fila[CLS_Common.strArticulo69].ToString() == CLS_Common.Article69)
                        {
                            A_Val = GetAriculo69 (Fila[CLS_Common.strRFC].ToString());
                        }
                        else
                        {
                            A_Val = GetArticulo69B(Fila[CLS_Common.strRFC].ToString());
                        }

                        // A Definitivos sample passes ("Si") when A_Val is blank. Any other sample
                        // passes when A_Val equals the stored Tipo after trimming. A "No" sets the
                        // warning.
                        if (Fila[CLS_Common.strPrueba].ToString() == CLS_Common.Definitivos)
                        {
                            R_Val = A_Val.Trim() == string.Empty ? "Si" : "No";
                        }
                        else
                        {
                            R_Val = A_Val.Trim() == Fila[CLS_Common.strServidor].ToString().Trim() ? "Si" : "No";
                        }

                        _strHTML.AppendFormat(CLS_Common.strHTML2OnlyRecord, A_Val, Environment.NewLine);
                        _strHTML.AppendFormat(CLS_Common.strHTML2OnlyRecord, R_Val, Environment.NewLine);
                        _strHTML.AppendFormat(CLS_Common.strHTML3, Environment.NewLine);

                        if (R_Val == "No" && !msgWarning)
                        {
                            msgWarning = true;
                        }
                    }
                }

                string strPR = _strHTML.ToString();
                string strA = string.Empty;

                // An empty Msg adds only a line break; any text in Msg is shown in bold and also
                // sets the warning.
                if (string.IsNullOrEmpty(Msg))
                {
                    strA = "<br />";
                }
                else
                {
                    strA = string.Format("<br /><B>{0}<B />", Msg);
                    msgWarning = true;
                }

                string strBodyHTML = Properties.Resources.BodyListasNegrasResumen.Replace(CLS_Common.RhtmlHeadColor, CLS_Common.hexHtmlHeadColor);
                strBodyHTML = strBodyHTML.Replace(CLS_Common.RhtmlHeadText, strA);
                strBodyHTML = strBodyHTML.Replace(CLS_Common.RhtmlTemplateTitle, CLS_Common.htmlResumeTitle);
                strBodyHTML = strBodyHTML.Replace(CLS_Common.RhtmlListaDescargas, strReg);
                strBodyHTML = strBodyHTML.Replace(CLS_Common.RhtmlListaDef, strDF);
                strBodyHTML = strBodyHTML.Replace(CLS_Common.RhtmlListaPrueba, strPR);

                // Recipients are split on ';'. An empty setting still yields one empty entry, and
                // a null setting throws.
                List<string> ListEmail = this._configListasNegras.EmailArticulo69.Split(';').ToList<string>();

                if (ListEmail != null && ListEmail.Count > 0)
                {
                    CLS_ClientConfiguration _ClientConfiguration = new CLS_ClientConfiguration();
                    CLS_EstuderConfigurationInfo clientConfig = _ClientConfiguration.GetConfig();

                    if ((clientConfig != null))
                    {
                        string strEmailP = CLS_Common.Email_SubjectListaNegra;
                        string strEmailH = CLS_Common.Email_SubjectListaNegraResultados;

                        // The first address in the list is passed as the sender argument, and the
                        // full list as recipients. When a warning was raised, both subject texts
                        // get the MsgWarning prefix.
                        CLS_Email.SendEmailMessage(clientConfig.SmtpServer, clientConfig.SmtpPort, clientConfig.SmtpLogin, clientConfig.SmtpPass, ListEmail[0], msgWarning ? CLS_Common.MsgWarning + strEmailP : strEmailP, ListEmail, msgWarning ? CLS_Common.MsgWarning + strEmailH : strEmailH, strBodyHTML);
                    }
                }
            }
            catch ( Exception ex )
            {
                string messageError = string.Format ( "No se envio el Emial. Error this.EnviarResultados" + ex.Message );
                Console.WriteLine ( messageError );
                throw new Exception ( string.Format ( "Error consFactEmpChecker '{0}'" , messageError ) );
            }
        }

        /// <summary>
        /// Downloads the catalogue page, writes it to a temporary HTML file, and scans it line by
        /// line for the first line containing both "Fecha" and "actualizaci". It returns the text
        /// after the first '&gt;' with the closing tags and &amp;nbsp; removed, or an empty string
        /// when no line matches.
        /// </summary>
        public string VerificarFechaActualizaionSAT ( string URL , string Articulo )
        {
            string fechaActualizacion = string.Empty;
            WebClient WC = new WebClient ();

            // All spaces are removed from the URL before it is downloaded.
            string url = URL.Replace ( " " , string.Empty );
            string contenido = WC.DownloadString ( url );

            // The file path is DescargasPath followed by the article name and .html, so
            // _configListasNegras must already be loaded.
            string rutaArchivo = string.Format ( "{0}{1}.html" , this._configListasNegras.DescargasPath , Articulo );

            if ( File.Exists ( rutaArchivo ) )
            {
                File.Delete ( rutaArchivo );
            }

            using ( StreamWriter writer = File.CreateText ( rutaArchivo ) )
            {
                writer.WriteLine ( contenido );
            }

            StreamReader reader = new StreamReader ( rutaArchivo );
            bool encontrado = false;
            string linea;

            while ( !encontrado && ( linea = reader.ReadLine () ) != null )
            {
                if ( linea.Contains ( "Fecha" ) && linea.Contains ( "actualizaci" ) )
                {
                    encontrado = true;
                    // Example: the line <p>Fecha de actualización X</span></p> splits on '>' into
                    // "<p", "Fecha de actualización X</span" and "</p". Element 1, with "</span"
                    // removed, gives "Fecha de actualización X".
                    fechaActualizacion = linea.Split ( new [] { '>' } , StringSplitOptions.RemoveEmptyEntries ) [ 1 ].ToString ()
                                              .Replace ( "</span" , string.Empty )
                                              .Replace ( "</p" , string.Empty )
                                              .Replace ( "&nbsp;" , string.Empty );
                }
            }

            reader.Close ();

            if ( File.Exists ( rutaArchivo ) )
            {
                File.Delete ( rutaArchivo );
            }

            return fechaActualizacion;
        }

        /// <summary>
        /// Compares the number of non-empty header cells in the CSV with the column count of the
        /// staging table. It returns four strings: the table's count, the file's count, the file
        /// count minus the table count, and the comma-joined extra header names when the file has
        /// more columns.
        /// </summary>
        public List<string> VerificarColumnasDocAndBD ( string FilePath , int Fila , string BookNameP )
        {
            int diferencia = 0;
            int columnasArchivo = 0;
            int columnasBD = 0;
            CLS_Articulo69DAL articulo69DAL = new CLS_Articulo69DAL ();
            List<string> result = new List<string> ();
            // The file is read with code page 1252, so the header names are decoded with that
            // encoding.
            StreamReader reader = new StreamReader ( FilePath , Encoding.GetEncoding ( 1252 ) );
            string[] columnas = { string.Empty };
            string columnasExtra = string.Empty;

            // With Fila 0, the first line is the header, and all its non-empty cells are counted.
            if ( Fila == 0 )
            {
                columnas = reader.ReadLine ().Split ( ',' );

                foreach ( string columna in columnas )
                {
                    if ( !string.IsNullOrEmpty ( columna ) )
                        columnasArchivo++;
                }
            }
            else
            {
                for ( int i = 1 ; i <= Fila ; i++ )
                {
                    columnas = reader.ReadLine ().Split ( ',' );

                    if ( Fila == i )
                    {
                        foreach ( string columna in columnas )
                        {
                            if ( !string.IsNullOrEmpty ( columna ) )
                                columnasArchivo++;
                        }

                        // One is subtracted from the count of a non-first header line: 8 non-empty
                        // cells give 7.
                        columnasArchivo--;
                    }
                }
            }

            reader.Close ();

            // The count runs on a new instance, which uses the constructor's
            // CONFIG.SystemConnectionString, not any ConnectionString set on this instance.
            columnasBD = articulo69DAL.TotalColumnasBD ( BookNameP );
            diferencia = columnasArchivo - columnasBD;

            result.Add ( columnasBD.ToString () );
            result.Add ( columnasArchivo.ToString () );
            result.Add ( diferencia.ToString () );

            // With 5 table columns and 7 file columns, the difference is 2, and cells 5 through 7
            // are cleaned and joined. An index past the end of the row is skipped by the empty
            // catch, and the trailing comma is removed.
            if ( diferencia > 0 )
            {
                for ( int i = columnasBD ; i <= columnasArchivo ; i++ )
                {
                    try
                    {
                        columnasExtra = columnasExtra + RemoveSpecialCharacters ( columnas [ i ].ToString () ) + ",";
                    }
                    catch { }
                }

                if ( !string.IsNullOrWhiteSpace ( columnasExtra ) )
                {
                    columnasExtra = columnasExtra.Substring ( 0 , columnasExtra.Length - 1 );
                }
            }

            result.Add ( columnasExtra );

            return result;
        }

        public string RemoveSpecialCharacters ( string Str )
        {
            try
            {
                if ( !string.IsNullOrWhiteSpace ( Str ) )
                {
                    // Converts the text to ISO-8859-8 bytes and decodes them as UTF-8; the regex
                    // then keeps only ASCII letters, digits, underscore and space. For example,
                    // "RFC-2 #" becomes "RFC2 ". Null or blank input returns an empty string.
                    byte[] bytes = Encoding.GetEncoding ( "ISO-8859-8" ).GetBytes ( Str );
                    string texto = Encoding.UTF8.GetString ( bytes );
                    Regex regex = new Regex ( "[^a-zA-Z0-9_ ]" );

                    return regex.Replace ( texto , string.Empty );
                }

                return string.Empty;
            }
            catch ( Exception ex )
            {
                throw new Exception ( string.Format ( "Error al remover caracteres especiales: {0}" , ex.Message ) );
            }
        }

        public string GetArticulo69B ( string RFC )
        {
            string result;

            try
            {
                result = string.Empty;
            }
            catch ( Exception ex )
            {
                result = ex.ToString ();
            }

            return result;
        }

        public string GetAriculo69 ( string RFC )
        {
            string result;

            try
            {
                result = string.Empty;
            }
            catch ( Exception ex )
            {
                result = ex.ToString ();
            }

            return result;
        }

        public string InsertOrUpdateLN()
        {
            try
            {
                // Runs the resource script and returns the Log column of its first row. A result
                // with no rows makes Rows[0] throw, and that is rethrown with the Listas Negras
                // message.
                string UpdateLog = SqlHelper.ExecuteDatatable(Properties.Resources.UpdateOrInsertLN.ToString(), ConnectionString).Rows[0]["Log"].ToString();

                return UpdateLog;
            }
            catch (Exception ex)
            {
                throw new Exception("Error al actualizar las tablas de Listas Negras." + ex.Message);
            }
        }

        public void BulkIns(DataTable dt, string TableName)
        {
            // With no column mappings set, SqlBulkCopy maps columns by position, so the columns of
            // dt must match the destination table in order and type. The copy object is disposed
            // in the finally block even when the write fails.
            SqlBulkCopy Bulk = new SqlBulkCopy(ConnectionString);
            try
            {
                Bulk.DestinationTableName = TableName;
                Bulk.WriteToServer(dt);
                Bulk.Close();
            }
            finally
            {
                ((IDisposable)Bulk).Dispose();
            }
        }

        public void TruncateTable(string TableName)
        {
            try
            {
                // Formats CLS_MAESTRA.TRUNCATE_TABLE with the raw table name. Errors are rethrown
                // with the text "SP_Columns / " in front of the message.
                SqlHelper.ExecuteNonQuery ( string.Format ( CLS_MAESTRA.TRUNCATE_TABLE , TableName ) , ConnectionString );
            }
            catch ( Exception ex )
            {
                throw new Exception ( "SP_Columns / " + ex.Message );
            }
        }

        public int TotalColumnasBD(string BookNameP)
        {
            string TablaBD = string.Empty;
            string cnsgMaetroCentral = ConnectionString;

            // Definitivos, Presuntos, Desvirtuados and SentenciasFavorables use the
            // TableDefinitivos resource as the second argument. Exigibles uses TablePresuntos. Any
            // other name passes an empty string.
            if (BookNameP == CLS_Common.Definitivos || BookNameP == CLS_Common.Presuntos || BookNameP == CLS_Common.Desvirtuados ||
                BookNameP == CLS_Common.SentenciasFavorables)
                TablaBD = Properties.Resources.TableDefinitivos;

            if (BookNameP == CLS_Common.Exigibles)
                TablaBD = Properties.Resources.TablePresuntos;

            // The CountColumnasBD resource is formatted with the table name as {0} and the chosen
            // resource text as {1}, and its scalar becomes the column count.
            int TotalBD = Convert.ToInt32(SqlHelper.ExecuteScalar(string.Format(Properties.Resources.CountColumnasBD,
                                                                                BookNameP, TablaBD), cnsgMaetroCentral));
            return TotalBD;
        }

        /// <summary>
        /// Método para obtner los boletinados que existen en la Maestra
        /// </summary>
        /// <param name="tipo">0 = Todos los proveedores, 1 = Articulo69 , 2 = Articulo69B</param>
        public DataTable GetBoletinados ( int tipo )
        {
            // Builds a BaseData CTE from one or both blocks over the BookName table, each
            // left-joined to the latest gProveedores row per RFC. It keeps only rows that have a
            // supplier code. It returns null when the book is missing or no rows come back, never
            // an empty table.
            StringBuilder sb = new StringBuilder ();
            string filtro = string.Empty;
            CLS_MAESTRA ebookBook = new CLS_MAESTRA ();
            string bookProveedores = default ( string );
            string bookSAT = default ( string );

            try
            {
                ebookBook.ConnectionString = ConnectionString;
                bookSAT = ebookBook.GetHeaderTableName ( CLS_Articulo69DAL.BookName );
                this._BookSAT = bookSAT;
                bookProveedores = ebookBook.GetHeaderTableName ( CLS_MAESTRA.BookName_gProveedores );

                StringBuilder consulta = new StringBuilder ();
                consulta.AppendLine ( @"" );
                // This USE line goes into the CTE text, and the outer batch adds its own USE as
                // well. The CTE therefore has to start right after the semicolon that ends this
                // statement.
                consulta.AppendLine ( string.Format ( @"use [{0}];", new SqlConnectionStringBuilder ( ConnectionString ).InitialCatalog ) );

                string condicional = string.Empty;

                if ( !string.IsNullOrEmpty ( bookSAT ) )
                {
                    // tipo 2 or 0 opens the CTE with the first block and sets condicional to AND
                    // 1=0. With tipo 2, the second block is skipped and this block alone fills
                    // BaseData.
                    if (tipo == 2 || tipo == 0 )
                    {
                        condicional = "AND 1=0";
                        consulta.Append ( @" WITH BaseData 
AS (
SELECT DISTINCT    	   m.[23ES_ARTICULO_69] AS Articulo_69
		             , m.[08RFC]                AS RFC		      
                  	 , m.[05RAZON_SOCIAL]       AS RAZON_SOCIAL                                                      
		             , m.[09TIPO]               AS TIPO			      
		             , m.[55Articulo69_ORIGEN]  AS LIBRO_ORIGEN		      
		             , CASE WHEN m.[14FECHA_INICIAL] = N'1900-01-01 00:00:00.000'
                                THEN NULL
                                ELSE m.[14FECHA_INICIAL] 
            			END                AS FECHA_INICIAL			      
		             , CASE WHEN m.[54FECHA_PUBLICACION_ART69] = N'1900-01-01 00:00:00.000'
                                THEN NULL
                                ELSE m.[54FECHA_PUBLICACION_ART69]
            			END                AS FECHA_PUBLICACION_ART69			 		        
		            , m.[56DOF_RELACIONADO] AS DOF_RELACIONADO				      
		             , CASE WHEN m.[21FECHA_ACTUAL_SAT] = N'1900-01-01 00:00:00.000'
                                THEN NULL
                                ELSE m.[21FECHA_ACTUAL_SAT]
            			END                AS FECHA_ACTUAL_SAT	
		             /*, p.[01Codigo]             AS PROVEEDORES_CODIGO*/                
		             , CASE WHEN p.[01GlobalId] IS NULL
                                THEN '--'
                                ELSE CASE WHEN p.[01Codigo] = 0
                                                THEN 'ND'
                                                ELSE p.[01Codigo] COLLATE SQL_Latin1_General_CP1_CI_AS
                                           END
                        END                AS PROVEEDORES_CODIGO
		 		                                                                     
               FROM [{0}] as m  WITH(NOLOCK)
               LEFT JOIN  

               (SELECT    p.[08RFC]															AS RFC
		                , p.[01Codigo]                                                          AS Codigo
		                /*, RTRIM(COALESCE(p.[05RAZON_SOCIAL], p.[07MORAL_FISICA] + ' ' + p.[29APELLIDO_PATERNO])) AS Nombre*/
                        , p.[01GlobalId]
               FROM [{1}] as p WITH(NOLOCK)
               WHERE p.[08RFC] IS NOT NULL AND p.[08RFC] <> '' AND p.[07Status] = -2
               AND p.[01Codigo] in (Select Max(g2.[01Codigo]) as [01Codigo]
                                from [{1}] g2 WITH(NOLOCK)
                                where g2.[08RFC] IS NOT NULL AND g2.[08RFC] <> ''
                                and g2.[07Status] = -2
                                group by g2.[08RFC])
                ) as p   on p.RFC = m.[08RFC] COLLATE DATABASE_DEFAULT WHERE (m.[23ES_ARTICULO_69] is not NULL OR p.[01GlobalId] is NOT NULL)"
                .Replace("[{0}]", bookSAT)
                .Replace("[{1}]", bookProveedores) );
                    }


                    // If the first block ran (tipo 0), condicional is cleared, so the second block
                    // is unfiltered and joined with UNION ALL. If it did not run (tipo 1),
                    // condicional becomes AND 1=0 and the block opens the CTE itself.
                    if (tipo == 1 || tipo == 0 )
                    {
                        if ( string.IsNullOrEmpty ( condicional ) )
                        {
                            condicional = "AND 1=0";
                        }
                        else
                        {
                            condicional = string.Empty;
                        }

                        // Format arguments: {0} is the BookName table, {1} the gProveedores table,
                        // {2} the condicional text, and {3} either UNION ALL or the opening of the
                        // CTE.
                        consulta.AppendFormat ( @" {3}
SELECT DISTINCT     l.[23ES_ARTICULO_69] AS Articulo_69,
l.[08RFC]              AS RFC,
l.[05RAZON_SOCIAL]     AS RAZON_SOCIAL,
l.[09TIPO]             AS TIPO,
l.[55Articulo69_ORIGEN] AS LIBRO_ORIGEN,
CASE WHEN l.[14FECHA_INICIAL] = N'1900-01-01 00:00:00.000'
                        THEN NULL
                        ELSE l.[14FECHA_INICIAL] 
						END                 AS FECHA_INICIAL,
CASE WHEN l.[54FECHA_PUBLICACION_ART69] = N'1900-01-01 00:00:00.000'
                        THEN NULL
                        ELSE l.[54FECHA_PUBLICACION_ART69]
						END                 AS FECHA_PUBLICACION_ART69,
l.[56DOF_RELACIONADO] AS DOF_RELACIONADO,
CASE WHEN l.[21FECHA_ACTUAL_SAT] = N'1900-01-01 00:00:00.000'
                        THEN NULL
                        ELSE l.[21FECHA_ACTUAL_SAT]
						END                   AS FECHA_ACTUAL_SAT	

/*p.[01Codigo]              AS PROVEEDORES_CODIGO*/

,  CASE WHEN p.[01GlobalId] IS NULL 
            THEN '--' 
            ELSE CASE WHEN p.[01Codigo] = 0 
                            THEN 'ND' 
                            ELSE p.[01Codigo] COLLATE SQL_Latin1_General_CP1_CI_AS 
                       END 
            END AS PROVEEDORES_CODIGO
FROM [{0}] as l  WITH(NOLOCK)
LEFT JOIN  
(SELECT  p.[08RFC] AS RFC,
p.[01Codigo]       AS [Codigo]								,
/*RTRIM(COALESCE(p.[05RAZON_SOCIAL], p.[07MORAL_FISICA] + ' ' + p.[29APELLIDO_PATERNO]))	AS Nombre*/
        p.[01GlobalId]

FROM [{1}] as p WITH(NOLOCK)
WHERE p.[08RFC] IS NOT NULL AND p.[08RFC] <> '' AND p.[07Status] = -2
AND [p].[01Codigo] in (Select Max([g2].[01Codigo]) as [01Codigo]  
from [{1}] as g2 WITH(NOLOCK)
where g2.[08RFC] IS NOT NULL AND g2.[08RFC] <> ''
and g2.[07Status] = -2
group by g2.[08RFC])

) as p ON p.RFC = l.[08RFC] COLLATE DATABASE_DEFAULT
WHERE (l.[23ES_ARTICULO_69] is not NULL OR p.[01GlobalId] is NOT NULL) {2}
" , this._BookSAT, bookProveedores , condicional , tipo == 0 ? "UNION ALL" : "WITH BaseData AS (" );
                    }

                    // Closes the CTE, which either block may have opened.
                    consulta.AppendLine ( @") 
" );

                    sb.AppendLine ( CLS_MAESTRA.Script_RemoveCrestel );
                    sb.AppendLine ( string.Format ( "USE [{0}]" , new SqlConnectionStringBuilder ( ConnectionString ).InitialCatalog ) );
                    sb.AppendLine ();
                    sb.AppendLine ( consulta.ToString () );
                    // Rows whose supplier code is '--' (no matching supplier) are dropped. A NULL
                    // type is shown as 'Proveedor'. A supplier Codigo of 0 appears as 'ND'.
                    // Results are sorted by type, then by supplier code descending.
                    sb.AppendLine ( @" SELECT DISTINCT BD.[RFC]                
			,RTRIM(BD.[RAZON_SOCIAL]) AS [RAZON_SOCIAL]
			,ISNULL(RTRIM(BD.[TIPO]), 'Proveedor') as [TIPO]
			,RTRIM(BD.[LIBRO_ORIGEN]) as [LIBRO_ORIGEN]
			,BD.[FECHA_INICIAL]			                     
			,BD.[FECHA_PUBLICACION_ART69]			            	
			,BD.[DOF_RELACIONADO]
			/*,BD.[Articulo_69]*/
			,RTRIM(BD.[PROVEEDORES_CODIGO]) AS [PROVEEDORES_CODIGO]
			,BD.[FECHA_ACTUAL_SAT]
	    FROM BaseData BD
	    WHERE ([PROVEEDORES_CODIGO] <> '--')
        ORDER BY [tipo], [PROVEEDORES_CODIGO] DESC " );

                    DataTable dt = SqlHelper.ExecuteDatatable ( sb.ToString () , ConnectionString );

                    if ( ( dt != null ) && ( dt.Rows.Count > 0 ) )
                    {
                        return dt;
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                }
            }
            catch ( Exception ex )
            {
                throw new Exception ( string.Format ( "Error al obtener los boletinados '{0}'" , ex.Message ) );
            }
        }

        /// <summary>
        /// Método para obtner los boletinados que existen en la Maestra
        /// </summary>
        public DataTable GetBoletinadosRFC ( string RFCs )
        {
            CLS_MAESTRA ebookBook = null;
            try
            {
                // Returns the SCRP_TBLBOLETINADORFC rows for a comma-separated RFC list, run with
                // parameters and a 30-second timeout argument. Returns null when the book is
                // missing, the result is null or it has no rows.
                ebookBook = new CLS_MAESTRA { ConnectionString = this.ConnectionString };
                this._BookSAT = ebookBook.GetHeaderTableName ( CLS_Articulo69DAL.BookName );

                if ( !string.IsNullOrEmpty ( this._BookSAT ) )
                {
                    // Each entry is trimmed of spaces and single quotes and bound as @RFC0, @RFC1
                    // and so on. For example, A, 'B' gives @RFC0 = A and @RFC1 = B, and the
                    // placeholder list @RFC0,@RFC1 goes into the template.
                    string[] listaRFC = RFCs.Split ( ',' );
                    Hashtable parametros = new Hashtable ();
                    for ( int i = 0 ; i < listaRFC.Length ; i++ )
                        parametros.Add ( "@RFC" + i , listaRFC[i].Trim ().Trim ( '\'' ) );
                    DataTable dt = SqlHelper.ExecuteDatatable ( string.Format ( CLS_MAESTRA.SCRP_TBLBOLETINADORFC , this._BookSAT , string.Join ( "," , listaRFC.Select ( ( r , i ) => "@RFC" + i ) ) ) , parametros , ConnectionString , 30 );

                    if ( dt != null )
                    {
                        if ( dt.Rows.Count > 0 )
                        {
                            return dt;
                        }
                        else
                        {
                            return null;
                        }
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                }
            }
            catch ( Exception ex )
            {
                throw new Exception ( string.Format ( "Error al obtener los boletinados: {0}" , ex.Message ) );
            }
        }

        public bool isVerifiedToday()
        {
            // Compares the latest log date with today's midnight. The result is true when the
            // TimeSpan's Days part is 0. With no log row, FechaActualizacion returns
            // DateTime.MinValue, so the result is false.
            DateTime LastUpdate = this.FechaActualizacion();

            if ((DateTime.Today - LastUpdate).Days == 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Método para obtener verificar la fecha de actualización de las lista negras
        /// </summary>
        public DateTime FechaActualizacion()
        {
            object objMaxDate = null;

            try
            {
                // Reads the newest FM_FECHA from Dof_Bitacora. A null result or an empty value
                // leaves the default DateTime, which is DateTime.MinValue.
                objMaxDate = SqlHelper.ExecuteScalar(string.Format("SELECT TOP 1 [FM_FECHA] FROM [Dof_Bitacora] ORDER BY [FM_FECHA] DESC"), ConnectionString);

                DateTime MaxVal = new DateTime();

                if (null != objMaxDate)
                    if (!string.IsNullOrEmpty(objMaxDate.ToString()))
                        MaxVal = Convert.ToDateTime(objMaxDate);

                return MaxVal;
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Error al obtener los boletinados: {0}", ex.Message));
            }
        }

        public int DeleteRFC ()
        {
            CLS_MAESTRA ebookBook = default ( CLS_MAESTRA );
            string bookSAT = default ( string );
            string bookProveedor = default ( string );
            string bookSocios = default ( string );

            try
            {
                ebookBook = new CLS_MAESTRA { ConnectionString = ConnectionString };
                bookSAT = ebookBook.GetHeaderTableName ( CLS_Articulo69DAL.BookName );
                bookSocios = ebookBook.GetHeaderTableName ( CLS_MAESTRA.BookName_gSocios );
                bookProveedor = ebookBook.GetHeaderTableName ( CLS_MAESTRA.BookName_gProveedores);

                // Runs SCRP_DELETEMATCHRFC when either the gSocios or the gProveedores book
                // resolves, passing the BookName, gSocios and gProveedores tables as {0}, {1} and
                // {2}, and returns 1. Returns 0 when neither book exists.
                if ( !string.IsNullOrEmpty ( bookSocios ) || !string.IsNullOrEmpty ( bookProveedor ) )
                {
                    SqlHelper.ExecuteDatatable (
                        string.Format ( CLS_MAESTRA.SCRP_DELETEMATCHRFC ,
                                        bookSAT ,
                                        bookSocios ,
                                        bookProveedor
                                      ) ,
                        ConnectionString, tOut: 999 );

                    // The result is 1 however many rows the script removes; the DataTable it
                    // returns is not inspected.
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
            catch ( Exception ex )
            {
                throw new Exception ( string.Format ( CLS_MAESTRA.MSSG_MINETRARUNTIMEERROR + "\r\nRegistro no eliminado {0}" , ex.Message ) );
            }
        }

        #endregion Public Methods

        #region Private Methods

        private static string EscapeSqlValue ( string value )
        {
            // Doubles each single quote for use inside a SQL string literal: O'Brien becomes
            // O''Brien. Null comes back as null.
            return value == null ? null : value.Replace ( "'" , "''" );
        }

        private static string EscapeSqlIdentifier ( string value )
        {
            // Doubles each ']' so the value can sit inside [ ] as an identifier: a]b becomes a]]b.
            return value == null ? null : value.Replace ( "]" , "]]" );
        }

        private static string QuoteSqlList ( string values )
        {
            // Splits on commas, trims each entry of spaces and surrounding single quotes, escapes
            // it and wraps it in quotes. Input 'AAA', BBB gives 'AAA','BBB', and input '' gives
            // ''. A null argument throws, so callers replace null first.
            return string.Join ( "," , values.Split ( ',' ).Select ( v => "'" + EscapeSqlValue ( v.Trim ().Trim ( '\'' ) ) + "'" ) );
        }

        #endregion Private Methods
    }
}
