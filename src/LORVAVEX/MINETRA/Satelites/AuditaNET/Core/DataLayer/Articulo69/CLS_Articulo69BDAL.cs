/*
 * Reads and writes a table of RFC records with their status fields, and builds report queries that
 * join it with invoice, issuer and customer tables. Almost every method first creates a
 * CLS_MAESTRA bound to the instance connection string and asks it for the table name behind a book
 * name. SQL is built and run through SqlHelper only when that name is non-empty; otherwise the
 * method returns an empty table, null, 0, -1 or int.MinValue, depending on the method. Caller text
 * reaches the SQL through EscapeSql, QuoteIdentifier, BuildRfcList and BuildIdList, while inserts
 * and updates hand a CLS_FieldValues list to Functions.InsertinBook or UpdateinBook. Most methods
 * overwrite the shared _tableName field, so its value reflects the last call made on that
 * instance.
 */
using LORVAVEX.PROCNASA.BusinessLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects.DefaultBooks;
using LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.DefaultBooks;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Articulo69;
using LORVAVEX.PROCNASA.DataAccess;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Text;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer.Articulo69
{

    /// <summary>
    /// Carries no state besides the connection string and two table-name fields. An instance can be
    /// reused across calls as long as ConnectionString stays valid. The Sucursales and ListaNegra
    /// methods take their own connection string argument instead of using the property.
    /// </summary>
    public class CLS_Articulo69BDAL
    {
        #region Const
        /// <summary>
        /// Book name passed to CLS_MAESTRA.GetHeaderTableName to find the table of inspected
        /// documents. Its resolved name gets the suffix Header appended inside the LastChange
        /// subqueries of the list methods.
        /// </summary>
        public const string BookName = "RFCArticulo69B";
        /// <summary>
        /// Holds the same text as BookName, but every insert, update, delete, lookup and list
        /// method resolves the RFC table through this constant. Changing one constant therefore
        /// does not change the other.
        /// </summary>
        public const string BookName2 = "RFCArticulo69B";
        public const string BookNamegMaestra = "gMaestra";
        #endregion

        #region Properties

        /// <summary>
        /// Backing field for ConnectionString; it stays null when the global configuration string
        /// is empty and no caller sets the property.
        /// </summary>
        private string _connectionString;
        /// <summary>
        /// Overwritten by most methods with the table name resolved for BookName2. It is mainly
        /// used to gate whether the method goes on to build SQL, and CambiarEstatusInvestigacion
        /// uses a local of the same name instead.
        /// </summary>
        private string _tableName = string.Empty;
        /// <summary>
        /// Assigned by GetRelatedInvoicesCallBack from the BookName2 lookup.
        /// </summary>
        private string _tableHist = string.Empty;

        /// <summary>
        /// Underlying values are 0, 1 and 2. GetRelatedInvoicesCallBack compares them to its int
        /// Origin argument by casting each member to int in the switch labels.
        /// </summary>
        public enum OriginType
        {
            All,
            Suppliers,
            Clients,

        }

        /// <summary>
        /// Copies the global system connection string only when it is non-empty, so a new instance
        /// can be used at once in the usual setup. Otherwise the caller must assign
        /// ConnectionString before calling any query method.
        /// </summary>
        public CLS_Articulo69BDAL()
        {
            if (!string.IsNullOrEmpty(PROCNASA.GLOBAL.CONFIG.SystemConnectionString))
            {
                ConnectionString = PROCNASA.GLOBAL.CONFIG.SystemConnectionString;
            }
        }
        public string ConnectionString
        {
            get
            {
                return _connectionString;
            }
            set
            {
                _connectionString = value;
            }
        }
        #endregion

        /// <summary>
        /// Doubles every single quote so the value can be placed between quotes in a SQL literal,
        /// for example O'Neil becomes O''Neil. A null value becomes an empty string, which turns
        /// into the literal '' in the built query.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? string.Empty : value.Replace("'", "''");
        }

        /// <summary>
        /// Splits a possibly dotted name at each period and wraps every part in square brackets.
        /// For example " dbo . FechaListaSAT" becomes [dbo].[FechaListaSAT], and a null name
        /// becomes [].
        /// </summary>
        private static string QuoteIdentifier(string name)
        {
            string[] parts = (name ?? string.Empty).Split('.');
            for (int i = 0; i < parts.Length; i++)
            {
                // The order matters: whitespace is trimmed first, then one layer of existing
                // brackets, then any remaining closing bracket is doubled. So [Fecha] stays
                // [Fecha] instead of [[Fecha]], and a]b becomes [a]]b].
                parts[i] = "[" + parts[i].Trim().TrimStart('[').TrimEnd(']').Replace("]", "]]") + "]";
            }
            return string.Join(".", parts);
        }

        /// <summary>
        /// Rebuilds a comma-separated RFC list as quoted SQL literals, whether or not the caller
        /// already quoted the items. For example "'AAA', BBB" becomes 'AAA','BBB'. An empty or null
        /// input yields a single empty literal '', so an IN (...) built from it still has one
        /// element.
        /// </summary>
        private static string BuildRfcList(string lista)
        {
            List<string> items = new List<string>();
            foreach (string part in (lista ?? string.Empty).Split(','))
            {
                string item = part.Trim();
                // The length check keeps a lone quote character from being treated as a quoted
                // pair. Only one outer pair is removed, and doubled quotes inside are collapsed
                // before EscapeSql doubles them again, so 'O''N' ends up as 'O''N' rather than
                // being escaped twice.
                if (item.Length >= 2 && item.StartsWith("'") && item.EndsWith("'"))
                {
                    item = item.Substring(1, item.Length - 2).Replace("''", "'");
                }
                items.Add("'" + EscapeSql(item) + "'");
            }
            return string.Join(",", items);
        }

        /// <summary>
        /// Turns a comma-separated id list into plain integers joined by commas, for example "
        /// '12', 7 ,," becomes 12,7. Blank items are skipped, so an input with no numbers yields an
        /// empty string.
        /// </summary>
        private static string BuildIdList(string lista)
        {
            List<string> items = new List<string>();
            foreach (string part in (lista ?? string.Empty).Split(','))
            {
                string item = part.Trim().Trim('\'').Trim();
                if (item.Length == 0) { continue; }
                // int.Parse with NumberStyles.Integer accepts surrounding whitespace and a leading
                // sign, and re-printing normalises the text, so "007" becomes 7. Anything that is
                // not a whole number throws FormatException, and a value outside the int range
                // throws OverflowException. Either exception reaches the caller's catch block.
                items.Add(int.Parse(item, NumberStyles.Integer, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture));
            }
            return string.Join(",", items);
        }

        #region InvoiceMethods
        /// <summary>
        /// Delegates to CLS_SupplierDAO. Any failure is rethrown as a plain Exception whose message
        /// starts with a Spanish prefix followed by the original message text.
        /// </summary>
        public List<CLS_SupplierInfo> GetSuppliers()
        {
            try
            {
                List<CLS_SupplierInfo> list = new CLS_SupplierDAO().GetEntityObjects();
                return list;
            }
            catch (Exception Ex)
            {
                throw new Exception("Ocurrió un error al cargar los Proveedores. " + Ex.Message);
            }
        }

        /// <summary>
        /// Runs the invoice script built for an empty RFC and passes an extra argument of 900 to
        /// SqlHelper.ExecuteDatatable, which GetRelatedInvoicesByRFC does not pass. Errors are
        /// rethrown with a Spanish prefix.
        /// </summary>
        public DataTable GetRelatedInvoices()
        {
            DataTable Facturas;
            try
            {
                Facturas = SqlHelper.ExecuteDatatable(GetRelatedinvoicesScript(string.Empty), ConnectionString, 900);
                return Facturas;
            }
            catch (Exception Ex)
            {
                throw new Exception("Ocurrió un error al cargar las Facturas. " + Ex.Message);
            }
        }
        /// <summary>
        /// Same query path as GetRelatedInvoices, but the script is built for the given RFC and
        /// SqlHelper is called without the extra numeric argument.
        /// </summary>
        public DataTable GetRelatedInvoicesByRFC(string RFC)
        {
            DataTable Facturas;
            try
            {
                Facturas = SqlHelper.ExecuteDatatable(GetRelatedinvoicesScript(RFC), ConnectionString);
                return Facturas;
            }
            catch (Exception Ex)
            {
                throw new Exception("Ocurrió un error al cargar las Facturas por RFC. " + Ex.Message);
            }
        }

        /// <summary>
        /// Gets the base script from CLS_Articulo69DAL and then replaces every occurrence of the
        /// text InOp with TC16. Replace is ordinal and case-sensitive, so any InOp in the returned
        /// text is rewritten, including inside names or literals, while inop in lower case is left
        /// alone.
        /// </summary>
        public string GetRelatedinvoicesScript(string RFC)
        {
            const string tableInspected = "TC16";
            if (string.IsNullOrEmpty(tableInspected))
            {
                throw new Exception(string.Format(@"No se gerencio la variable tipo de documento ""{0}""", tableInspected));
            }
            // The helper DAL receives this instance's connection string, so the script it builds
            // comes from the same database that later runs it.
            CLS_Articulo69DAL Articulo69DAL = new CLS_Articulo69DAL
            {
                ConnectionString = ConnectionString
            };
            string strRelatedInvoices = Articulo69DAL.GetRelatedinvoicesScript(RFC).ToString().Replace("InOp", tableInspected);

            return strRelatedInvoices;

        }
        #endregion
        #region callbackmetho
        /// <summary>
        /// Builds one fixed four-part UNION query over the ibTC16 invoice table and runs it. The
        /// rows returned do not depend on the arguments: Origin only decides which SQL comment line
        /// is written, and both CurrentArticle branches make the same call. An error is rethrown
        /// with a Spanish prefix.
        /// </summary>
        public DataTable GetRelatedInvoicesCallBack(int CurrentArticle, int Origin)
        {
            DataTable Facturas;
            try
            {

                StringBuilder script = new StringBuilder();
                CLS_MAESTRA maestra = new CLS_MAESTRA();
                maestra.ConnectionString = ConnectionString;

                // Stores the BookName2 table name in the shared _tableHist field.
                _tableHist = maestra.GetHeaderTableName(BookName2);
                if (CurrentArticle == 0)
                {
                    maestra.GetHeaderTableName(BookName);
                }
                else { maestra.GetHeaderTableName(BookName); }

                script.AppendLine();
                // The date variable declared here is set and read inside the literal appended
                // below, so this declaration must stay before that text.
                script.AppendLine("declare @fechainicio date");
                // An Origin value outside 0 to 2 matches no case and writes no comment line; the
                // query itself is the same either way.
                switch (Origin)
                {
                    case ((int)OriginType.All):
                        script.AppendLine(" --Todos los Proveedores - 0 ");
                        break;
                    case ((int)OriginType.Suppliers):
                        script.AppendLine("--Proveedores - 1");
                        break;
                    case ((int)OriginType.Clients):
                        script.AppendLine("--Clientes -2 ");
                        break;
                }
                // Parts one and two take issuers from hoEMP joined by RFC; parts three and four
                // take counterparts from hoPER joined by CvePer and are labelled CFDI Rec. All
                // four require TipoDocumento '2' and a date on or after the fixed start date.
                // Parts one and three keep unblocked entries with RFC length 12 or more, no
                // RfcOrigen, and a ClaveSAT outside the listed set. Parts two and four keep
                // entries whose first digit sits in positions 1 to 9 and that are blocked, have an
                // RfcOrigen, or have a listed ClaveSAT. UNION drops duplicate rows across all
                // parts.
                script.AppendLine(@"
set @fechainicio = '2011-01-01' 

SELECT distinct
 left(CFDI.Rfc,2) + '-' +  CFDI.Rfc as Rfc,  --[Rfc del Emisor de la nómina]
 REPLACE(Emisor.Nombre,'/','') as [Nombre Emisor],   --	[Nombre del Emisor de la nómina]
CFDI.Serie AS Serie,	--Serie del Comprobante
CFDI.NoFactura AS NumFac,--	Número de Comprobante
case when Emisor.Tipo = 1 then cast(319 as int) else cast(320 as int) end as PaisEmisor,	--	País Emisor de la nómina
case when Emisor.Tipo = 1 then cast('MEXICO' as varchar(max)) else cast(D.nombe as varchar(max)) end as PaisEmisorDefinicion,	--País Emisor de la nómina
--Emisor.fisjur AS Carácter,--	Regimen del Emisor de la nómina
Emisor.Fisjur AS TipoPersona,--	Persona Fisica o Moral de la nómina
REPLACE(SUBSTRING(TipoGasto.Leyenda, 4, LEN(TipoGasto.Leyenda)),'/','') AS Giro,	--Giro de la empresa 
CFDI.Fecha as Fecha,
CFDI.FechaTimbrado as FechaCertificacion,
'CFDI Gen' [Lb_Tipo CFD],
NULL [estado],
IIF (Emisor.Bloqueado = 1,'Bloqueado','Desbloqueado') as [Lb_Bloqueado],
CFDI.IdCFDI,
NULL AS UUIDRelacionado,
'' as conta

From 
ibTC16 AS CFDI
INNER JOIN hoEMP Emisor			ON Emisor.Rfce = CFDI.Rfc 
LEFT JOIN ccCAT TipoGasto				ON TipoGasto.Clave COLLATE Japanese_BIN = Emisor.SectorUsuario AND TipoGasto.Clave like 'E%'
LEFT JOIN hoDIC D ON D.Tipo = 'EXPNS' and d.tipo = 'expns' AND D.Codi = Emisor.Pais

Where CFDI.Fecha >= @FechaInicio
  and CFDI.TipoDocumento = '2' 
  and left(Emisor.RFCE,4) <> 'XAXX' and len(Emisor.rfce) >= 12 
           
  and Emisor.ClaveSAT not in('601','603','605')
  and Emisor.RfcOrigen is null
  and Emisor.Bloqueado = 0
UNION 
SELECT distinct
 left(CFDI.Rfc,2) + '-' +  CFDI.Rfc as Rfc,  --[Rfc del Emisor de la nómina]
 REPLACE(Emisor.Nombre,'/','') as [Nombre Emisor],   --	[Nombre del Emisor de la nómina]
CFDI.Serie AS Serie,	--Serie del Comprobante
CFDI.NoFactura AS NumFac,--	Número de Comprobante
case when Emisor.Tipo = 1 then cast(319 as int) else cast(320 as int) end as PaisEmisor,	--	País Emisor de la nómina
case when Emisor.Tipo = 1 then cast('MEXICO' as varchar(max)) else cast(D.nombe as varchar(max)) end as PaisEmisorDefinicion,	--País Emisor de la nómina
Emisor.fisjur AS TipoPersona,--	Regimen Fiscal del Emisor de la nómina
--Emisor.fisjur AS Carácter,--	Persona Fisica o Moral de la nómina
REPLACE(SUBSTRING(TipoGasto.Leyenda, 4, LEN(TipoGasto.Leyenda)),'/','') AS Giro,	--Giro de la empresa
CFDI.Fecha as Fecha,
CFDI.FechaTimbrado as FechaCertificacion,
'CFDI Gen' [Lb_Tipo CFD],
NULL [estado],
IIF (Emisor.Bloqueado = 1,'Bloqueado','Desbloqueado') as [Lb_Bloqueado],
CFDI.IdCFDI,
NULL AS UUIDRelacionado,
'' as conta
From 
ibTC16 AS CFDI
INNER JOIN hoEMP Emisor			ON Emisor.Rfce = CFDI.Rfc
LEFT JOIN ccCAT TipoGasto				ON TipoGasto.Clave COLLATE Japanese_BIN = Emisor.SectorUsuario AND TipoGasto.Clave like 'E%'
LEFT JOIN hoDIC D ON D.Tipo = 'EXPNS' and d.tipo = 'expns' AND D.Codi = Emisor.Pais


Where CFDI.Fecha >= @FechaInicio
  and CFDI.TipoDocumento = '2' 
  and left(Emisor.RFCE,4) <> 'XAXX'
  and PATINDEX('%[0-9]%',CFDI.Rfc) between 1 and 9 

  and (Emisor.ClaveSAT in ('616','603','605')       --auxiliares de obras y servicios
   or Emisor.bloqueado =1
   or Emisor.RfcOrigen is not null)
UNION
SELECT
 IIF(Cte.NomOSueldos = 'XAXX010101000',Rfce,IIF(LEN(Cte.NomOSueldos) < 13,Left(Cte.NomOSueldos,2)+'-'+Cte.NomOSueldos,Left(Cte.NomOSueldos,3) + '-' + Cte.NomOSueldos)) as Rfc,  --[Rfc del Receptor de la nómina]
 REPLACE(Cte.NombreFiscales,'/','') as [Nombre Emisor],   --	[Nombre del Emisor de la nómina]
CFDI.Serie AS Serie,	--Serie del Comprobante
CFDI.NoFactura AS NumFac,--	Número de Comprobante
case when Cte.Tipo = 1 then cast(319 as int) else cast(320 as int) end as PaisEmisor,	--	País Emisor de la nómina
case when Cte.Tipo = 1 then cast('MEXICO' as varchar(max)) else cast(D.nombe as varchar(max)) end as PaisEmisorDefinicion,	--País Emisor de la nómina
Cte.Tipo AS TipoPersona,--	Regimen Fiscal del Emisor de la nómina
REPLACE(SUBSTRING(TipoGasto.Leyenda, 4, LEN(TipoGasto.Leyenda)),'/','') AS Giro,	--Giro de la empresa --Giro de la empresa
CFDI.Fecha as Fecha,
CFDI.FechaTimbrado as FechaCertificacion,
--	Tipo	de CFD -- CFDI Gen
'CFDI Rec' [Lb_Tipo CFD],
NULL [estado],
IIF (cte.Bloqueado = 1,'Bloqueado','Desbloqueado') as [Lb_Bloqueado],
CFDI.IdCFDI,
NULL AS UUIDRelacionado,
'' as conta

FROM 
ibTC16 AS CFDI
INNER JOIN hoPER Cte ON Cte.CvePer = CFDI.CvePer
LEFT JOIN ccCAT TipoGasto  ON Cte.SectorUsuario COLLATE Japanese_BIN = TipoGasto.Clave COLLATE Japanese_BIN
LEFT JOIN hoDIC D ON D.Tipo = 'EXPNS' and d.tipo = 'expns' AND D.Codi = Cte.Pais

Where CFDI.Fecha >= @FechaInicio
  and CFDI.TipoDocumento = '2' 
  and left(Cte.RFCE,4) <> 'XAXX' and len(Cte.rfce) >= 12
  and Cte.ClaveSAT not in('601','603','605')
   and Cte.RfcOrigen is null
   and Cte.Bloqueado = 0
UNION
SELECT
 IIF(Cte.NomOSueldos = 'XAXX010101000',Rfce,IIF(LEN(Cte.NomOSueldos) < 13,Left(Cte.NomOSueldos,2)+'-'+Cte.NomOSueldos,Left(Cte.NomOSueldos,3) + '-' + Cte.NomOSueldos)) as Rfc,  --[Rfc del Receptor de la nómina]
 REPLACE(Cte.NombreFiscales,'/','') as [Nombre Emisor],   --	[Nombre del Emisor de la nómina]
CFDI.Serie AS Serie,	--Serie del Comprobante
CFDI.NoFactura AS NumFac,--	Número de Comprobante
case when Cte.Tipo = 1 then cast(319 as int) else cast(320 as int) end as PaisEmisor,	--	País Emisor de la 
case when Cte.Tipo = 1 then cast('MEXICO' as varchar(max)) else cast(D.nombe as varchar(max)) end as PaisEmisorDefinicion,	--País Emisor de la nómina
Cte.FisJur AS TipoPersona,--	Regimen Fiscal del Emisor de la nómina	--Persona Fisica o Moral de la nómina
REPLACE(SUBSTRING(TipoGasto.Leyenda, 4, LEN(TipoGasto.Leyenda)),'/','') AS Giro,	--Giro de la empresa --Giro de la empresa
CFDI.Fecha as Fecha,
CFDI.FechaTimbrado as FechaCertificacion,
--	Tipo	de CFD -- CFDI Gen
'CFDI Rec' [Lb_Tipo CFD],
NULL [estado],
IIF (cte.Bloqueado = 1,'Bloqueado','Desbloqueado') as [Lb_Bloqueado],
CFDI.IdCFDI,
NULL AS UUIDRelacionado,
'' as conta
FROM 
ibTC16 AS CFDI
INNER JOIN hoPER Cte ON Cte.CvePer = CFDI.CvePer
LEFT JOIN ccCAT TipoGasto  ON Cte.SectorUsuario COLLATE Japanese_BIN = TipoGasto.Clave COLLATE Japanese_BIN
LEFT JOIN hoDIC D ON D.Tipo = 'EXPNS' and d.tipo = 'expns' AND D.Codi = Cte.Pais

Where CFDI.Fecha >= @FechaInicio
  and CFDI.TipoDocumento = '2' 
  and left(Cte.RFCE,4) <> 'XAXX'
  and PATINDEX('%[0-9]%',Cte.nomOSueldos) between 1 and 9
    and (Cte.ClaveSAT in ('616','603','605')
	-- auxiliares de obras y servicios
	or Cte.Bloqueado =1
	or Cte.RfcOrigen is not null)");
                // Passes 999 as the extra numeric argument to ExecuteDatatable, as DeleteRFC also
                // does.
                DataTable dtbl = SqlHelper.ExecuteDatatable(script.ToString(), ConnectionString, 999);
                Facturas = dtbl;

                return Facturas;
            }
            catch (Exception Ex)
            {
                throw new Exception("Ocurrió un error al cargar las Facturas por RFC. " + Ex.Message);
            }
        }

        #endregion
        #region Private Methods
        /// <summary>
        /// Maps one row onto a CLS_Articulo69BInfo. The row's table must contain every column named
        /// here, even when a value is null, because the DataRow indexer throws ArgumentException
        /// for a missing column name. A DBNull value leaves the matching property at its default.
        /// </summary>
        public CLS_Articulo69BInfo GetEntityObject(DataRow row)
        {
            try
            {
                CLS_Articulo69BInfo entity = new CLS_Articulo69BInfo();

                // Convert.ToInt32 accepts any numeric column type or numeric text for InspectedId.
                if (row["InspectedId"] != DBNull.Value) { entity.Id = Convert.ToInt32(row["InspectedId"]); }
                if (row["rfc"] != DBNull.Value) { entity.RFC = row["rfc"].ToString(); }
                if (row["RazSoc"] != DBNull.Value) { entity.RazonSocial = row["RazSoc"].ToString(); }
                // The direct cast to bool requires the column to hold a boolean, such as a SQL bit
                // column. An integer value would throw InvalidCastException, and that exception is
                // rethrown by the catch block below.
                if (row["isArticulo69"] != DBNull.Value) { entity.IsArticulo69 = (bool)row["isArticulo69"]; }
                if (row["tipo"] != DBNull.Value) { entity.Tipo = row["tipo"].ToString(); }
                if (row["InfoSATPresunto"] != DBNull.Value) { entity.InfoSATPresunto = row["InfoSATPresunto"].ToString(); }
                if (row["InfoDOFPresunto"] != DBNull.Value) { entity.InfoDOFPresunto = row["InfoDOFPresunto"].ToString(); }
                if (row["InfoDesvirtuaron"] != DBNull.Value) { entity.InfoDesvirtuaron = row["InfoDesvirtuaron"].ToString(); }
                if (row["InfoDefinitivo"] != DBNull.Value) { entity.InfoDefinitivo = row["InfoDefinitivo"].ToString(); }
                // Each date column gets the same three-way handling: DBNull leaves the property
                // unset, text that converts to an empty string yields DateTime.MinValue, and
                // anything else goes through Convert.ToDateTime. When the column holds text, such
                // as the dd/mm/yyyy strings produced by the list queries, Convert.ToDateTime
                // parses it with the current culture.
                if (row["FechaSATPresunto"] != DBNull.Value)
                {
                    if (!string.IsNullOrEmpty(row["FechaSATPresunto"].ToString()))
                    {
                        entity.FechaSATPresunto = Convert.ToDateTime(row["FechaSATPresunto"]);
                    }
                    else
                    {
                        entity.FechaSATPresunto = DateTime.MinValue;
                    }
                }
                if (row["FechaDOFPresunto"] != DBNull.Value)
                {
                    if (!string.IsNullOrEmpty(row["FechaDOFPresunto"].ToString()))
                    {
                        entity.FechaDOFPresunto = Convert.ToDateTime(row["FechaDOFPresunto"]);
                    }
                    else
                    {
                        entity.FechaDOFPresunto = DateTime.MinValue;
                    }
                }
                if (row["FechaSATDesvirtuaron"] != DBNull.Value)
                {
                    if (!string.IsNullOrEmpty(row["FechaSATDesvirtuaron"].ToString()))
                    {
                        entity.FechaSATDesvirtuaron = Convert.ToDateTime(row["FechaSATDesvirtuaron"]);
                    }
                    else
                    {
                        entity.FechaSATDesvirtuaron = DateTime.MinValue;
                    }
                }
                if (row["FechaDOFDesvirtuaron"] != DBNull.Value)
                {
                    if (!string.IsNullOrEmpty(row["FechaDOFDesvirtuaron"].ToString()))
                    {
                        entity.FechaDOFDesvirtuaron = Convert.ToDateTime(row["FechaDOFDesvirtuaron"]);
                    }
                    else
                    {
                        entity.FechaDOFDesvirtuaron = DateTime.MinValue;
                    }
                }
                if (row["FechaSATDefinitivo"] != DBNull.Value)
                {
                    if (!string.IsNullOrEmpty(row["FechaSATDefinitivo"].ToString()))
                    {
                        entity.FechaSATDefinitivo = Convert.ToDateTime(row["FechaSATDefinitivo"]);
                    }
                    else
                    {
                        entity.FechaSATDefinitivo = DateTime.MinValue;
                    }
                }
                if (row["FechaDOFDefinitivo"] != DBNull.Value)
                {
                    if (!string.IsNullOrEmpty(row["FechaDOFDefinitivo"].ToString()))
                    {
                        entity.FechaDOFDefinitivo = Convert.ToDateTime(row["FechaDOFDefinitivo"]);
                    }
                    else
                    {
                        entity.FechaDOFDefinitivo = DateTime.MinValue;
                    }
                }
                // Text columns are copied with ToString, so a non-string column such as a number
                // is stored as its text form.
                if (row["EstatusInvestigacion"] != DBNull.Value) { entity.EstatusInvestigacion = row["EstatusInvestigacion"].ToString(); }
                if (row["Origen"] != DBNull.Value) { entity.Origen = row["Origen"].ToString(); }
                return entity;
            }
            catch (Exception Ex)
            {
                // The replacement exception keeps only the message text; the original exception
                // type and stack trace are not passed on to the caller.
                throw new Exception(Ex.Message);
            }
        }

        /// <summary>
        /// Loads a single record by InspectedId. It returns null when the BookName2 table cannot be
        /// resolved, when the query returns no table, or when no row matches. If several rows share
        /// the id, only the first one returned is mapped.
        /// </summary>
        public CLS_Articulo69BInfo GetEntityObject(int id)
        {
            try
            {
                CLS_Articulo69BInfo entityObject = new CLS_Articulo69BInfo();
                CLS_MAESTRA maestra = new CLS_MAESTRA { ConnectionString = ConnectionString };
                string tableName = maestra.GetHeaderTableName(BookName2);
                if (!string.IsNullOrEmpty(tableName))
                {
                    // The id is an int, so string.Format writes it as plain digits, for example
                    // InspectedId= 42. The with(nolock) hint makes SQL Server read without taking
                    // shared locks, so rows from uncommitted transactions can be returned.
                    DataTable data = SqlHelper.ExecuteDatatable(string.Format(@"
                    declare @id int
                    select * from {0} with(nolock) where 
                    {0}.InspectedId= {1}", tableName, id), ConnectionString);
                    if (data != null)
                    {
                        if (data.Rows.Count > 0)
                        {
                            // Reuses the row mapper, so the selected columns must include every
                            // name that GetEntityObject(DataRow) reads.
                            entityObject = GetEntityObject(data.Rows[0]);
                        }
                        else
                        {
                            entityObject = null;
                        }
                    }
                    else { entityObject = null; }
                }
                else { entityObject = null; }
                return entityObject;
            }
            catch (Exception Ex)
            {
                throw new Exception(Ex.Message);
            }
        }

        /// <summary>
        /// Builds 19 name, value and type entries from the entity and inserts them through
        /// Functions.InsertinBook under the book name. It returns the value InsertinBook gives
        /// back, or 0 when the entity is null or the table lookup comes back empty. The looked-up
        /// table name only decides whether the insert runs; the name itself is not passed on.
        /// </summary>
        public int Insert(CLS_Articulo69BInfo Articulo69Info)
        {
            try
            {
                if (Articulo69Info != null)
                {
                    List<CLS_FieldValues> fields = new List<CLS_FieldValues>();
                    fields.Add(new CLS_FieldValues("rfc", Articulo69Info.RFC, ModEnums.FieldType.Text));
                    // Calling ToString on RazonSocial throws NullReferenceException when it is
                    // null. The catch block turns that into a plain Exception carrying the same
                    // message.
                    fields.Add(new CLS_FieldValues("RazSoc", Articulo69Info.RazonSocial.ToString(), ModEnums.FieldType.Text));
                    // The flag is written as the text 1 or 0 and tagged NumericInteger, so the
                    // book layer receives a number rather than True or False.
                    fields.Add(new CLS_FieldValues("isArticulo69", Convert.ToBoolean(Articulo69Info.IsArticulo69) == true ? "1" : "0", ModEnums.FieldType.NumericInteger));
                    fields.Add(new CLS_FieldValues("tipo", Articulo69Info.Tipo, ModEnums.FieldType.Text));
                    fields.Add(new CLS_FieldValues("InfoSATPresunto", Articulo69Info.InfoSATPresunto, ModEnums.FieldType.Text));
                    fields.Add(new CLS_FieldValues("InfoDOFPresunto", Articulo69Info.InfoDOFPresunto, ModEnums.FieldType.Text));
                    fields.Add(new CLS_FieldValues("InfoDesvirtuaron", Articulo69Info.InfoDesvirtuaron, ModEnums.FieldType.Text));
                    fields.Add(new CLS_FieldValues("InfoDefinitivo", Articulo69Info.InfoDefinitivo, ModEnums.FieldType.Text));
                    // Each date is turned into text with the current culture's default format. An
                    // entity whose date was set to DateTime.MinValue by the row mapper sends that
                    // minimum date as text too.
                    fields.Add(new CLS_FieldValues("FechaSATPresunto", Articulo69Info.FechaSATPresunto.ToString(), ModEnums.FieldType.Date));
                    fields.Add(new CLS_FieldValues("FechaDOFPresunto", Articulo69Info.FechaDOFPresunto.ToString(), ModEnums.FieldType.Date));
                    fields.Add(new CLS_FieldValues("FechaSATDesvirtuaron", Articulo69Info.FechaSATDesvirtuaron.ToString(), ModEnums.FieldType.Date));
                    fields.Add(new CLS_FieldValues("FechaDOFDesvirtuaron", Articulo69Info.FechaDOFDesvirtuaron.ToString(), ModEnums.FieldType.Date));
                    fields.Add(new CLS_FieldValues("FechaSATDefinitivo", Articulo69Info.FechaSATDefinitivo.ToString(), ModEnums.FieldType.Date));
                    fields.Add(new CLS_FieldValues("FechaDOFDefinitivo", Articulo69Info.FechaDOFDefinitivo.ToString(), ModEnums.FieldType.Date));
                    fields.Add(new CLS_FieldValues("FechaListaSAT", Articulo69Info.FechaListaSAT.ToString(), ModEnums.FieldType.Date));
                    fields.Add(new CLS_FieldValues("FechaActualizacionLista", Articulo69Info.FechaActualizacionLista.ToString(), ModEnums.FieldType.Date));
                    fields.Add(new CLS_FieldValues("FechaValidacionRFC", Articulo69Info.FechaValidacionRFC.ToString(), ModEnums.FieldType.Date));
                    fields.Add(new CLS_FieldValues("EstatusInvestigacion", Articulo69Info.EstatusInvestigacion, ModEnums.FieldType.Text));
                    fields.Add(new CLS_FieldValues("Origen", Articulo69Info.Origen, ModEnums.FieldType.Text));
                    // A fresh CLS_MAESTRA is created on every call. The resolved name is also
                    // stored in the shared _tableName field.
                    CLS_MAESTRA maestra = new CLS_MAESTRA { ConnectionString = ConnectionString };
                    _tableName = maestra.GetHeaderTableName(BookName2);
                    if (!string.IsNullOrEmpty(_tableName))
                    {
                        // The null third argument and the connection string are passed straight
                        // through; the return value is given back to the caller unchanged.
                        return Functions.InsertinBook(BookName2, fields, null, ConnectionString);
                    }
                }
                return 0;
            }
            catch (Exception Ex) { throw new Exception(Ex.Message); }
        }

        /// <summary>
        /// Same 19 fields as the entity overload, but read from a DataRow that must contain every
        /// listed column. ToString on a DBNull value gives an empty string, so null text and date
        /// columns are sent as empty values.
        /// </summary>
        public int Insert(DataRow nRow)
        {
            try
            {
                if (nRow != null)
                {
                    List<CLS_FieldValues> fields = new List<CLS_FieldValues>();
                    fields.Add(new CLS_FieldValues("rfc", nRow["rfc"].ToString(), ModEnums.FieldType.Text));
                    fields.Add(new CLS_FieldValues("RazSoc", nRow["RazSoc"].ToString(), ModEnums.FieldType.Text));
                    // Convert.ToBoolean accepts bool, numeric or True/False text, but a DBNull
                    // value throws InvalidCastException, so isArticulo69 must not be null here.
                    fields.Add(new CLS_FieldValues("isArticulo69", Convert.ToBoolean(nRow["isArticulo69"]) == true ? "1" : "0", ModEnums.FieldType.NumericInteger));
                    fields.Add(new CLS_FieldValues("tipo", nRow["tipo"].ToString(), ModEnums.FieldType.Text));
                    fields.Add(new CLS_FieldValues("InfoSATPresunto", nRow["InfoSATPresunto"].ToString(), ModEnums.FieldType.Text));
                    fields.Add(new CLS_FieldValues("InfoDOFPresunto", nRow["InfoDOFPresunto"].ToString(), ModEnums.FieldType.Text));
                    fields.Add(new CLS_FieldValues("InfoDesvirtuaron", nRow["InfoDesvirtuaron"].ToString(), ModEnums.FieldType.Text));
                    fields.Add(new CLS_FieldValues("InfoDefinitivo", nRow["InfoDefinitivo"].ToString(), ModEnums.FieldType.Text));
                    // A DateTime column is written with the current culture's format, and a DBNull
                    // column is written as an empty string.
                    fields.Add(new CLS_FieldValues("FechaSATPresunto", nRow["FechaSATPresunto"].ToString(), ModEnums.FieldType.Date));
                    fields.Add(new CLS_FieldValues("FechaDOFPresunto", nRow["FechaDOFPresunto"].ToString(), ModEnums.FieldType.Date));
                    fields.Add(new CLS_FieldValues("FechaSATDesvirtuaron", nRow["FechaSATDesvirtuaron"].ToString(), ModEnums.FieldType.Date));
                    fields.Add(new CLS_FieldValues("FechaDOFDesvirtuaron", nRow["FechaDOFDesvirtuaron"].ToString(), ModEnums.FieldType.Date));
                    fields.Add(new CLS_FieldValues("FechaSATDefinitivo", nRow["FechaSATDefinitivo"].ToString(), ModEnums.FieldType.Date));
                    fields.Add(new CLS_FieldValues("FechaDOFDefinitivo", nRow["FechaDOFDefinitivo"].ToString(), ModEnums.FieldType.Date));
                    fields.Add(new CLS_FieldValues("FechaListaSAT", nRow["FechaListaSAT"].ToString(), ModEnums.FieldType.Date));
                    fields.Add(new CLS_FieldValues("FechaActualizacionLista", nRow["FechaActualizacionLista"].ToString(), ModEnums.FieldType.Date));
                    fields.Add(new CLS_FieldValues("FechaValidacionRFC", nRow["FechaValidacionRFC"].ToString(), ModEnums.FieldType.Date));
                    fields.Add(new CLS_FieldValues("EstatusInvestigacion", nRow["EstatusInvestigacion"].ToString().ToString(), ModEnums.FieldType.Text));
                    fields.Add(new CLS_FieldValues("Origen", nRow["Origen"].ToString().ToString(), ModEnums.FieldType.Text));
                    CLS_MAESTRA maestra = new CLS_MAESTRA();
                    maestra.ConnectionString = ConnectionString;
                    _tableName = maestra.GetHeaderTableName(BookName2);
                    if (!string.IsNullOrEmpty(_tableName))
                    {
                        // The value from InsertinBook goes back to the caller unchanged; without a
                        // resolved table name, or with a null row, the method returns 0.
                        int rowsAffected = Functions.InsertinBook(BookName2, fields, null, ConnectionString);
                        return rowsAffected;
                    }
                }
                return 0;
            }
            catch (Exception Ex) { throw new Exception(Ex.Message); }
        }

        /// <summary>
        /// Sends the same 19 fields to Functions.UpdateinBook and identifies the record by the
        /// entity's Id. A null entity or an unresolved table returns int.MinValue instead of 0, so
        /// callers can tell that case apart from an update that reports zero.
        /// </summary>
        public int Update(CLS_Articulo69BInfo Articulo69Info)
        {
            try
            {
                if (Articulo69Info != null)
                {
                    List<CLS_FieldValues> fields = new List<CLS_FieldValues>();
                    fields.Add(new CLS_FieldValues("rfc", Articulo69Info.RFC, ModEnums.FieldType.Text));
                    fields.Add(new CLS_FieldValues("RazSoc", Articulo69Info.RazonSocial.ToString(), ModEnums.FieldType.Text));
                    fields.Add(new CLS_FieldValues("isArticulo69", Convert.ToBoolean(Articulo69Info.IsArticulo69) == true ? "1" : "0", ModEnums.FieldType.NumericInteger));
                    fields.Add(new CLS_FieldValues("tipo", Articulo69Info.Tipo, ModEnums.FieldType.Text));
                    fields.Add(new CLS_FieldValues("InfoSATPresunto", Articulo69Info.InfoSATPresunto, ModEnums.FieldType.Text));
                    fields.Add(new CLS_FieldValues("InfoDOFPresunto", Articulo69Info.InfoDOFPresunto, ModEnums.FieldType.Text));
                    fields.Add(new CLS_FieldValues("InfoDesvirtuaron", Articulo69Info.InfoDesvirtuaron, ModEnums.FieldType.Text));
                    fields.Add(new CLS_FieldValues("InfoDefinitivo", Articulo69Info.InfoDefinitivo, ModEnums.FieldType.Text));
                    fields.Add(new CLS_FieldValues("FechaSATPresunto", Articulo69Info.FechaSATPresunto.ToString(), ModEnums.FieldType.Date));
                    fields.Add(new CLS_FieldValues("FechaDOFPresunto", Articulo69Info.FechaDOFPresunto.ToString(), ModEnums.FieldType.Date));
                    fields.Add(new CLS_FieldValues("FechaSATDesvirtuaron", Articulo69Info.FechaSATDesvirtuaron.ToString(), ModEnums.FieldType.Date));
                    fields.Add(new CLS_FieldValues("FechaDOFDesvirtuaron", Articulo69Info.FechaDOFDesvirtuaron.ToString(), ModEnums.FieldType.Date));
                    fields.Add(new CLS_FieldValues("FechaSATDefinitivo", Articulo69Info.FechaSATDefinitivo.ToString(), ModEnums.FieldType.Date));
                    fields.Add(new CLS_FieldValues("FechaDOFDefinitivo", Articulo69Info.FechaDOFDefinitivo.ToString(), ModEnums.FieldType.Date));
                    fields.Add(new CLS_FieldValues("FechaListaSAT", Articulo69Info.FechaListaSAT.ToString(), ModEnums.FieldType.Date));
                    fields.Add(new CLS_FieldValues("FechaActualizacionLista", Articulo69Info.FechaActualizacionLista.ToString(), ModEnums.FieldType.Date));
                    fields.Add(new CLS_FieldValues("FechaValidacionRFC", Articulo69Info.FechaValidacionRFC.ToString(), ModEnums.FieldType.Date));
                    fields.Add(new CLS_FieldValues("EstatusInvestigacion", Articulo69Info.EstatusInvestigacion, ModEnums.FieldType.Text));
                    fields.Add(new CLS_FieldValues("Origen", Articulo69Info.Origen, ModEnums.FieldType.Text));
                    CLS_MAESTRA maestra = new CLS_MAESTRA { ConnectionString = ConnectionString };
                    _tableName = maestra.GetHeaderTableName(BookName2);
                    if (!string.IsNullOrEmpty(_tableName))
                    {
                        // The key passed to UpdateinBook is the entity Id, which GetEntityObject
                        // fills from InspectedId.
                        return Functions.UpdateinBook(BookName2, fields, null, Articulo69Info.Id, ConnectionString);
                    }
                    else { return int.MinValue; }
                }
                return int.MinValue;
            }
            catch (Exception Ex) { throw new Exception(Ex.Message); }
        }
        /// <summary>
        /// Row-based update. The key comes from a column named IdRow, not InspectedId, so the row
        /// must carry that column. A DBNull key makes Convert.ToInt32 throw InvalidCastException.
        /// </summary>
        public int Update(DataRow nRow)
        {
            try
            {
                if (nRow != null)
                {
                    List<CLS_FieldValues> fields = new List<CLS_FieldValues>();
                    fields.Add(new CLS_FieldValues("rfc", nRow["rfc"].ToString(), ModEnums.FieldType.Text));
                    fields.Add(new CLS_FieldValues("RazSoc", nRow["RazSoc"].ToString(), ModEnums.FieldType.Text));
                    fields.Add(new CLS_FieldValues("isArticulo69", Convert.ToBoolean(nRow["isArticulo69"]) == true ? "1" : "0", ModEnums.FieldType.NumericInteger));
                    fields.Add(new CLS_FieldValues("tipo", nRow["tipo"].ToString(), ModEnums.FieldType.Text));
                    fields.Add(new CLS_FieldValues("InfoSATPresunto", nRow["InfoSATPresunto"].ToString(), ModEnums.FieldType.Text));
                    fields.Add(new CLS_FieldValues("InfoDOFPresunto", nRow["InfoDOFPresunto"].ToString(), ModEnums.FieldType.Text));
                    fields.Add(new CLS_FieldValues("InfoDesvirtuaron", nRow["InfoDesvirtuaron"].ToString(), ModEnums.FieldType.Text));
                    fields.Add(new CLS_FieldValues("InfoDefinitivo", nRow["InfoDefinitivo"].ToString(), ModEnums.FieldType.Text));
                    fields.Add(new CLS_FieldValues("FechaSATPresunto", nRow["FechaSATPresunto"].ToString(), ModEnums.FieldType.Date));
                    fields.Add(new CLS_FieldValues("FechaDOFPresunto", nRow["FechaDOFPresunto"].ToString(), ModEnums.FieldType.Date));
                    fields.Add(new CLS_FieldValues("FechaSATDesvirtuaron", nRow["FechaSATDesvirtuaron"].ToString(), ModEnums.FieldType.Date));
                    fields.Add(new CLS_FieldValues("FechaDOFDesvirtuaron", nRow["FechaDOFDesvirtuaron"].ToString(), ModEnums.FieldType.Date));
                    fields.Add(new CLS_FieldValues("FechaSATDefinitivo", nRow["FechaSATDefinitivo"].ToString(), ModEnums.FieldType.Date));
                    fields.Add(new CLS_FieldValues("FechaDOFDefinitivo", nRow["FechaDOFDefinitivo"].ToString(), ModEnums.FieldType.Date));
                    fields.Add(new CLS_FieldValues("FechaListaSAT", nRow["FechaListaSAT"].ToString(), ModEnums.FieldType.Date));
                    fields.Add(new CLS_FieldValues("FechaActualizacionLista", nRow["FechaActualizacionLista"].ToString(), ModEnums.FieldType.Date));
                    fields.Add(new CLS_FieldValues("FechaValidacionRFC", nRow["FechaValidacionRFC"].ToString(), ModEnums.FieldType.Date));
                    fields.Add(new CLS_FieldValues("EstatusInvestigacion", nRow["EstatusInvestigacion"].ToString().ToString(), ModEnums.FieldType.Text));
                    fields.Add(new CLS_FieldValues("Origen", nRow["Origen"].ToString().ToString(), ModEnums.FieldType.Text));
                    CLS_MAESTRA maestra = new CLS_MAESTRA();
                    maestra.ConnectionString = ConnectionString;
                    _tableName = maestra.GetHeaderTableName(BookName2);
                    if (!string.IsNullOrEmpty(_tableName))
                    {
                        // Returns the UpdateinBook result; a null row or an unresolved table falls
                        // through to int.MinValue.
                        int rowsAffected = Functions.UpdateinBook(BookName2, fields, null, Convert.ToInt32(nRow["IdRow"]), ConnectionString);
                        return rowsAffected;
                    }
                }
                return int.MinValue;
            }
            catch (Exception Ex) { throw new Exception(Ex.Message); }
        }

        public int Delete(int id)
        {
            try
            {
                CLS_MAESTRA maestra = new CLS_MAESTRA();
                maestra.ConnectionString = ConnectionString;
                _tableName = maestra.GetHeaderTableName(BookName2);
                if (!string.IsNullOrEmpty(_tableName))
                {
                    // select @@ROWCOUNT right after the delete gives the number of rows that
                    // delete removed. ExecuteScalar reads that single value, and Convert.ToInt32
                    // turns it into the return value.
                    int rowsAffected = Convert.ToInt32(SqlHelper.ExecuteScalar(string.Format(@"
                declare @id int
                set @id = {1}
                delete from {0} 
                where [InspectedId] = @id
                select @@ROWCOUNT", _tableName, id), ConnectionString));
                    return rowsAffected;
                }
                else return int.MinValue;
            }
            catch (Exception Ex) { throw new Exception(Ex.Message); }
        }

        /// <summary>
        /// Lists the newest record for each RFC, with every date column rendered by CONVERT style
        /// 103, which is dd/mm/yyyy text. An unresolved table returns an empty DataTable with no
        /// columns. The result does not depend on any argument.
        /// </summary>
        public DataTable GetListaRFC()
        {
            DataTable Lista = new DataTable();
            StringBuilder script = new StringBuilder();
            try
            {
                CLS_MAESTRA maestra = new CLS_MAESTRA();
                maestra.ConnectionString = ConnectionString;
                _tableName = maestra.GetHeaderTableName(BookName2);
                string _tableInspectedDocuments = maestra.GetHeaderTableName(BookName);
                if (!string.IsNullOrEmpty(_tableName))
                {
                    // Lines that start with -- are sent as SQL comments and do not filter
                    // anything; the same pattern repeats in the other list builders.
                    script.AppendLine("--declare @FHAINI datetime, @FHAFIN datetime,@id int");
                    script.AppendLine(string.Format("select INSPECTEDID, RFC,ISARTICULO69,TIPO,InfoSATPresunto,InfoDOFPresunto,InfoDesvirtuaron,InfoDefinitivo,FECHASATPRESUNTO=CONVERT(VARCHAR(10),FechaSATPresunto,103),FECHADOFPRESUNTO=CONVERT(VARCHAR(10),FechaDOFPresunto,103),FECHASATDESVIRTUARON=CONVERT(VARCHAR(10),FechaSATDesvirtuaron,103),FECHADOFDESVIRTUARON=CONVERT(VARCHAR(10),FechaDOFDesvirtuaron,103),FECHASATDEFINITIVO=CONVERT(VARCHAR(10),FechaSATDefinitivo,103),FECHADOFDEFINITIVO=CONVERT(VARCHAR(10),FechaDOFDefinitivo,103),FECHALISTASAT=CONVERT(VARCHAR(10),FechaListaSAT,103), FECHAACTUALIZACIONLISTA = CONVERT(VARCHAR(10), FechaActualizacionLista, 103), ORIGEN, EstatusInvestigacion, FECHAVALIDACIONRFC = CONVERT(VARCHAR(10), FechaValidacionRFC, 103) from {0} as rf", _tableName));
                    script.AppendLine();

                    // Keeps only the highest InspectedId per rfc: an RFC stored with ids 5 and 9
                    // appears once, as row 9.
                    script.AppendLine("inner join ( select max(InspectedId) InspectedId, RFC from " + _tableName + " group by rfc ) fil on fil.InspectedId = rf.InspectedId");
                    // A left join on 1=1 attaches a single-row subquery to every row. If
                    // hoListaSAT is empty, the rows are still returned, with NULL in that column.
                    script.AppendLine("left join ( select top 1 FechaSAT from hoListaSAT order by FechaSAT desc ) hol on 1=1");
                    // The history table name is formed by appending History to the resolved table
                    // name, so a table named T is read as THistory.
                    script.AppendLine("left join ( select top 1 LastChange from " + _tableName + "History order by LastChange desc) hrf on 1=1");
                    // The inspected-documents table is read as its resolved name with Header
                    // appended. Its newest LastChange is attached to every row the same way,
                    // through the 1=1 join.
                    script.AppendLine("left join ( select top 1 LastChange from " + _tableInspectedDocuments + "Header order by LastChange desc) rec on 1=1");

                    script.AppendLine();
                    script.AppendLine("--and FechaSATPresunto between @FHAINI and @fhafin");
                    script.AppendLine();
                    script.AppendLine("--and Origen IN (@origen)");
                    script.AppendLine();
                    script.AppendLine("--and Origen = @origen");
                    script.AppendLine();
                    script.AppendLine("--and InspectedId = @id");
                    script.AppendLine();
                    script.AppendLine(@"
                    order by LastChange desc , LastChange desc, LastChange desc,FECHASATPRESUNTO desc, FECHADOFPRESUNTO DESC, 
                    FECHASATDESVIRTUARON DESC, 
                    FECHADOFDESVIRTUARON DESC, 
                    FECHASATDEFINITIVO DESC, 
                    FECHADOFDEFINITIVO DESC");
                    // The returned table holds whatever columns the query yields; callers read
                    // them by the names in the select list.
                    DataTable dtbl = SqlHelper.ExecuteDatatable(script.ToString(), ConnectionString);
                    Lista = dtbl;
                    return Lista;
                }
                else { return Lista; }
            }
            catch (Exception Ex) { throw new Exception(Ex.Message); }
        }

        /// <summary>
        /// Lists the newest record per RFC with raw date columns and keeps only records that have
        /// at least one of the nine dates set. Sorting is by the six SAT and DOF dates in
        /// descending order, and SQL Server places NULLs last in a descending sort.
        /// </summary>
        public DataTable GetListaRFC2(bool JustNew = false)
        {
            DataTable Lista = new DataTable();
            StringBuilder script = new StringBuilder();
            try
            {
                CLS_MAESTRA maestra = new CLS_MAESTRA();
                maestra.ConnectionString = ConnectionString;
                _tableName = maestra.GetHeaderTableName(BookName2);
                string _tableInspectedDocuments = maestra.GetHeaderTableName(BookName);
                if (!string.IsNullOrEmpty(_tableName))
                {
                    script.AppendLine("--declare @FHAINI datetime, @FHAFIN datetime,@id int");
                    script.AppendLine(string.Format("select INSPECTEDID, RFC,ISARTICULO69,TIPO,InfoSATPresunto,InfoDOFPresunto,InfoDesvirtuaron,InfoDefinitivo,FechaSATPresunto,FechaDOFPresunto,FechaSATDesvirtuaron,FechaDOFDesvirtuaron,FechaSATDefinitivo,FechaDOFDefinitivo,FechaListaSAT,FechaActualizacionLista, Origen, EstatusInvestigacion, FechaValidacionRFC from {0} as rf", _tableName));
                    script.AppendLine();
                    script.AppendLine("inner join ( select max(InspectedId) InspectedId, RFC from " + _tableName + " group by rfc ) fil on fil.InspectedId = rf.InspectedId");
                    script.AppendLine("left join ( select top 1 FechaSAT from hoListaSAT order by FechaSAT desc ) hol on 1=1");
                    script.AppendLine("left join ( select top 1 LastChange from " + _tableName + "History order by LastChange desc) hrf on 1=1");
                    script.AppendLine("left join ( select top 1 LastChange from " + _tableInspectedDocuments + "Header order by LastChange desc) rec on 1=1");

                    script.AppendLine();
                    script.AppendLine("--and FechaSATPresunto between @FHAINI and @fhafin");
                    // The appended text starts with --, so JustNew only adds a SQL comment, and
                    // the result is the same for true and false.
                    if (JustNew) { script.AppendLine("--and InspectedId>59344"); }
                    script.AppendLine(@"/*and (FechaSATPresunto between rec.LastChange and getdate()
                    or FechaDOFPresunto between rec.LastChange and getdate()
                    or FechaSATDesvirtuaron between rec.LastChange and getdate()
                    or FechaDOFDesvirtuaron between rec.LastChange and getdate()
                    or FechaSATDefinitivo between rec.LastChange and getdate()
                    or FechaDOFDefinitivo between rec.LastChange and getdate()
                    or FechaListaSAT between rec.LastChange and getdate()
                    or FechaActualizacionLista between rec.LastChange and getdate()
                    or FechaValidacionRFC between rec.LastChange and getdate())*/");
                    script.AppendLine();
                    // The WHERE comes after all the join lines, so the four joins above stay in
                    // the FROM clause. A record whose nine dates are all NULL is dropped.
                    script.AppendLine("where (FechaSATPresunto is not null ");
                    script.AppendLine("    or FechaDOFPresunto is not null");
                    script.AppendLine("    or FechaSATDesvirtuaron is not null ");
                    script.AppendLine("    or FechaDOFDesvirtuaron is not null");
                    script.AppendLine("    or FechaSATDefinitivo is not null");
                    script.AppendLine("    or FechaDOFDefinitivo is not null");
                    script.AppendLine("    or FechaListaSAT is not null");
                    script.AppendLine("    or FechaActualizacionLista is not null");
                    script.AppendLine("    or FechaValidacionRFC is not null)");
                    script.AppendLine();
                    script.AppendLine("--and Origen IN (@origen)");
                    script.AppendLine();
                    script.AppendLine("--and Origen = @origen");
                    script.AppendLine();
                    script.AppendLine("--and InspectedId = @id");
                    script.AppendLine();
                    script.AppendLine(@"order by FechaSATPresunto desc, FechaDOFPresunto DESC,FechaSATDesvirtuaron DESC, FechaDOFDesvirtuaron DESC,FechaSATDefinitivo DESC, FechaDOFDefinitivo DESC");
                    DataTable dtbl = SqlHelper.ExecuteDatatable(script.ToString(), ConnectionString);
                    Lista = dtbl;
                    return Lista;
                }
                else { return Lista; }
            }
            catch (Exception Ex) { throw new Exception(Ex.Message); }
        }
        public DataTable GetListaRFC(string FHAINI, string FHAFIN, string Campo, string Origen)
        {
            
            DataTable Lista = new DataTable();
            StringBuilder script = new StringBuilder();
            string origen = "";
            string wefecha = "";

            try
            {
                if (Campo == "Todos") {
                    wefecha = "";
                    // Without a date filter, the origin condition must start the WHERE clause
                    // itself, so it begins with where rather than and.
                    if (Origen == "Todos") { origen = ""; } else { origen = string.Format(@"where Origen in ( '{0}')", EscapeSql(Origen)); }
                }
                else
                {
                    // Campo is used as a column name in brackets, and the dates go in as quoted
                    // text. For example, Campo FechaListaSAT with Origen Proveedor produces "where
                    // [FechaListaSAT] between '<FHAINI>' and '<FHAFIN>'", followed by "and Origen
                    // in ( 'Proveedor')".
                    wefecha = string.Format(@"where {0} between '{1}' and '{2}'", QuoteIdentifier(Campo), EscapeSql(FHAINI), EscapeSql(FHAFIN));
                    if (Origen == "Todos") { origen = ""; } else { origen = string.Format(@"and Origen in ( '{0}')", EscapeSql(Origen)); }
                }
                CLS_MAESTRA maestra = new CLS_MAESTRA { ConnectionString = ConnectionString };
                _tableName = maestra.GetHeaderTableName(BookName2);
                string _tableInspectedDocuments = maestra.GetHeaderTableName(BookName);
                if (!string.IsNullOrEmpty(_tableName))
                {
                    script.AppendLine("--declare @FHAINI datetime, @FHAFIN datetime,@id int");
                    // The outer FROM names RFCArticulo69B directly, while the max(InspectedId)
                    // subquery uses the resolved table name.
                    script.AppendLine(@"select InspectedId, RfcDOF, rf.Rfc, hez.nomdef RazSoc, IsArticulo69, Tipo, InfoSATPresunto, InfoDOFPresunto, InfoDesvirtuaron, InfoDefinitivo, FechaSATPresunto,FechaDOFPresunto,FechaSATDesvirtuaron,FechaDOFDesvirtuaron,FechaSATDefinitivo,FechaDOFDefinitivo, FechaListaSAT, FechaActualizacionLista, Origen, EstatusInvestigacion, FechaValidacionRFC from RFCArticulo69B as rf");
                    script.AppendLine();
                    script.AppendLine("inner join ( select max(InspectedId) InspectedId, Rfc from " + _tableName + " group by Rfc ) fil on fil.InspectedId = rf.InspectedId");
                    // The grouping is by RfcE and nomdef together, so an RfcE that has two
                    // different nomdef values joins twice and its record appears twice.
                    script.AppendLine("left join ( select RfcE, nomdef from hoEMP group by RfcE,nomdef )hez on hez.RfcE = rf.Rfc");
                    script.AppendLine("left join ( select top 1 FechaSAT from hoListaSAT order by FechaSAT desc ) hol on 1=1");
                    script.AppendLine("left join ( select top 1 LastChange from " + _tableName + "History order by LastChange desc) hrf on 1=1");
                    script.AppendLine("left join ( select top 1 LastChange from " + _tableInspectedDocuments + "Header order by LastChange desc) rec on 1=1");

                    // The date filter and then the origin filter are written on separate lines
                    // between the joins and ORDER BY. Either one may be empty, which leaves no
                    // WHERE clause at all.
                    script.AppendLine(" " + wefecha);
                    script.AppendLine(@" ");
                    script.AppendLine(origen);
                    script.AppendLine(@"
                    order by LastChange desc , LastChange desc, LastChange desc,FECHASATPRESUNTO desc,
                    FECHADOFPRESUNTO DESC, FECHASATDESVIRTUARON DESC, FECHADOFDESVIRTUARON DESC,
                    FECHASATDEFINITIVO DESC, FECHADOFDEFINITIVO DESC");
                    return Lista = SqlHelper.ExecuteDatatable(script.ToString(), ConnectionString);
                }
                else { return Lista; }
            }
            catch (Exception Ex) { throw new Exception(Ex.Message); }
        }
        #endregion
        /// <summary>
        /// Returns the InspectedId of the first row for the RFC whose tipo matches Tipo, ignoring
        /// case. It returns 0 when no row matches and -1 when the table cannot be resolved. The
        /// query has no ORDER BY, so with several matching rows the id returned follows the
        /// server's row order.
        /// </summary>
        public int ValidarRFC(string RFC, string Tipo)
        {
            CLS_MAESTRA maestra = new CLS_MAESTRA();
            DataTable dtbl = new DataTable();

            int idRfc;
            try
            {
                maestra.ConnectionString = ConnectionString;
                _tableName = maestra.GetHeaderTableName(BookName2);
                if (!string.IsNullOrEmpty(_tableName))
                {
                    // The RFC goes in as an escaped literal. All columns are fetched because the
                    // loop reads both tipo and InspectedId.
                    dtbl = SqlHelper.ExecuteDatatable(string.Format(@"select * from {0} where rfc = '{1}'", _tableName, EscapeSql(RFC)), ConnectionString);
                    if (dtbl != null && dtbl.Rows.Count > 0)
                    {
                        foreach (DataRow Registro in dtbl.Rows)
                        {
                            // string.Compare with ignoreCase true uses the current culture. For
                            // example, rows (7, Proveedor) and (9, Cliente) with Tipo cliente
                            // return 9.
                            if (string.Compare(Registro["tipo"].ToString(), Tipo, true) == 0)
                            {
                                // The id is converted from its text form, so any numeric column
                                // type works.
                                idRfc = Convert.ToInt32(Registro["InspectedId"].ToString());
                                return idRfc;
                            }
                        }
                        return 0;
                    }
                    else { return 0; }

                }
                else { return -1; }
            }
            catch (Exception Ex) { throw new Exception(Ex.Message); }
        }

        /// <summary>
        /// Sets EstatusInvestigacion to Estatus for every InspectedId in ListaID. For example,
        /// "'3','15'" becomes "in (3,15)". The local BookName and _tableName hide the class
        /// constant and field, so this method leaves the shared _tableName untouched. An unresolved
        /// table returns -1.
        /// </summary>
        public int CambiarEstatusInvestigacion(string ListaID, string Estatus)
        {
            const string BookName = "RFCArticulo69B";
            string _tableName = "";
            try
            {
                int rowsAffected = 0;
                CLS_MAESTRA maestra = new CLS_MAESTRA();
                maestra.ConnectionString = ConnectionString;
                _tableName = maestra.GetHeaderTableName(BookName);
                if (!string.IsNullOrEmpty(_tableName))
                {
                    // BuildIdList runs while the SQL string is being formatted, so a non-numeric
                    // id throws before anything is sent to the server.
                    rowsAffected = Convert.ToInt32(SqlHelper.ExecuteScalar(string.Format(@"
                    Update {0} set 
                    [EstatusInvestigacion] = '{1}'
                    where [InspectedId] in ({2})", _tableName, EscapeSql(Estatus), BuildIdList(ListaID)), ConnectionString));
                    return rowsAffected;
                }
                else { return -1; }
            }
            catch (Exception Ex) { throw new Exception(Ex.Message); }
        }

        /// <summary>
        /// Returns the EstatusInvestigacion column for every row with the given RFC, or null when
        /// the table cannot be resolved. It does not resolve conflicts between several rows.
        /// </summary>
        public DataTable ValidarEstatusRFC(string RFC)
        {
            CLS_MAESTRA maestra = new CLS_MAESTRA();
            try
            {
                maestra.ConnectionString = ConnectionString;
                _tableName = maestra.GetHeaderTableName(BookName2);
                if (!string.IsNullOrEmpty(_tableName))
                {
                    DataTable dtbl = SqlHelper.ExecuteDatatable(string.Format(@"select EstatusInvestigacion from {0} where rfc = '{1}'", _tableName, EscapeSql(RFC)), ConnectionString);
                    return dtbl;
                }
                else return null;
            }
            catch (Exception Ex) { throw new Exception(Ex.Message); }
        }

        public DataTable ValidarEstatusRFC(string RFC, int Origen)
        {

            try
            {
                // The Hashtable keys are the parameter names, including the @ sign; Origen is
                // passed as an int.
                Hashtable htbl = new Hashtable();
                htbl.Add("@SPName", "Validar_EstatusArticulo69B");
                htbl.Add("@Rfc", RFC);
                htbl.Add("@Origen", Origen);

                // Errors are rethrown with a Spanish prefix followed by the original message.
                DataTable estatusRFC = SqlHelper.GetTableFromStoredProcedure("sp_Agora_Inicializar", htbl, ConnectionString);
                return estatusRFC;
            }
            catch (Exception Ex)
            {
                throw new Exception(string.Format("Ocurrio un error al consultar el sp_: {0}".ToString(), Ex.Message));
            }

        }

        /// <summary>
        /// Builds the same newest-per-RFC query as GetListaRFC() and appends an RFC IN list made
        /// from ListaRFC. The date columns come back as dd/mm/yyyy text.
        /// </summary>
        public DataTable GetListaRFC(string ListaRFC)
        {
            CLS_MAESTRA maestra = new CLS_MAESTRA();
            DataTable data = new DataTable();
            StringBuilder script = new StringBuilder();
            try
            {
                maestra.ConnectionString = ConnectionString;
                _tableName = maestra.GetHeaderTableName(BookName2);
                string _tableInspectedDocuments = maestra.GetHeaderTableName(BookName);
                // An empty or null list becomes the literal '', so the IN clause receives one
                // empty string instead of nothing.
                if (string.IsNullOrEmpty(ListaRFC)) { ListaRFC = "''"; }
                if (!string.IsNullOrEmpty(_tableName))
                {
                    script.AppendLine("--declare @FHAINI datetime, @FHAFIN datetime,@id int");
                    script.AppendLine(string.Format("select INSPECTEDID, RFC,ISARTICULO69,TIPO,InfoSATPresunto,InfoDOFPresunto,InfoDesvirtuaron,InfoDefinitivo,FECHASATPRESUNTO=CONVERT(VARCHAR(10),FechaSATPresunto,103),FECHADOFPRESUNTO=CONVERT(VARCHAR(10),FechaDOFPresunto,103),FECHASATDESVIRTUARON=CONVERT(VARCHAR(10),FechaSATDesvirtuaron,103),FECHADOFDESVIRTUARON=CONVERT(VARCHAR(10),FechaDOFDesvirtuaron,103),FECHASATDEFINITIVO=CONVERT(VARCHAR(10),FechaSATDefinitivo,103),FECHADOFDEFINITIVO=CONVERT(VARCHAR(10),FechaDOFDefinitivo,103),FECHALISTASAT=CONVERT(VARCHAR(10),FechaListaSAT,103), FECHAACTUALIZACIONLISTA = CONVERT(VARCHAR(10), FechaActualizacionLista, 103), ORIGEN, EstatusInvestigacion, FECHAVALIDACIONRFC = CONVERT(VARCHAR(10), FechaValidacionRFC, 103) from {0} as rf", _tableName));
                    script.AppendLine();

                    script.AppendLine("inner join ( select max(InspectedId) InspectedId, RFC from " + _tableName + " group by rfc ) fil on fil.InspectedId = rf.InspectedId");
                    script.AppendLine("left join ( select top 1 FechaSAT from hoListaSAT order by FechaSAT desc ) hol on 1=1");
                    script.AppendLine("left join ( select top 1 LastChange from " + _tableName + "History order by LastChange desc) hrf on 1=1");
                    script.AppendLine("left join ( select top 1 LastChange from " + _tableInspectedDocuments + "Header order by LastChange desc) rec on 1=1");

                    script.AppendLine();
                    script.AppendLine("--and FechaSATPresunto between @FHAINI and @fhafin");
                    // BuildRfcList accepts quoted or unquoted items. For example, AAA,'BBB' is
                    // written as in ('AAA','BBB').
                    script.AppendFormat(@" and Rfc  in ({0})
                    ",BuildRfcList(ListaRFC));
                    script.AppendLine();
                    script.AppendLine("--and InspectedId = @id");
                    script.AppendLine();
                    script.AppendLine(@"
                    order by LastChange desc , LastChange desc, LastChange desc,FECHASATPRESUNTO desc, FECHADOFPRESUNTO DESC, 
                    FECHASATDESVIRTUARON DESC, 
                    FECHADOFDESVIRTUARON DESC, 
                    FECHASATDEFINITIVO DESC, 
                    FECHADOFDEFINITIVO DESC");
                    DataTable dtbl = SqlHelper.ExecuteDatatable(script.ToString(), ConnectionString);
                    return data = dtbl;
                }
                else { return data; }
            }
            catch (Exception Ex) { throw new Exception(Ex.Message); }

        }

        /// <summary>
        /// Builds exactly the same script as GetListaRFC(string ListaRFC), so a change made to one
        /// has to be repeated in the other for both to keep matching.
        /// </summary>
        public DataTable GetListaNegraRFC(string ListaRFC)
        {
            CLS_MAESTRA maestra = new CLS_MAESTRA();
            DataTable data = new DataTable();
            StringBuilder script = new StringBuilder();
            try
            {
                maestra.ConnectionString = ConnectionString;
                _tableName = maestra.GetHeaderTableName(BookName2);
                string _tableInspectedDocuments = maestra.GetHeaderTableName(BookName);
                // Replaces an empty list with the literal '' for the same reason as in
                // GetListaRFC(string).
                if (string.IsNullOrEmpty(ListaRFC)) { ListaRFC = "''"; }
                if (!string.IsNullOrEmpty(_tableName))
                {
                    script.AppendLine("--declare @FHAINI datetime, @FHAFIN datetime,@id int");
                    script.AppendLine(string.Format("select INSPECTEDID, RFC,ISARTICULO69,TIPO,InfoSATPresunto,InfoDOFPresunto,InfoDesvirtuaron,InfoDefinitivo,FECHASATPRESUNTO=CONVERT(VARCHAR(10),FechaSATPresunto,103),FECHADOFPRESUNTO=CONVERT(VARCHAR(10),FechaDOFPresunto,103),FECHASATDESVIRTUARON=CONVERT(VARCHAR(10),FechaSATDesvirtuaron,103),FECHADOFDESVIRTUARON=CONVERT(VARCHAR(10),FechaDOFDesvirtuaron,103),FECHASATDEFINITIVO=CONVERT(VARCHAR(10),FechaSATDefinitivo,103),FECHADOFDEFINITIVO=CONVERT(VARCHAR(10),FechaDOFDefinitivo,103),FECHALISTASAT=CONVERT(VARCHAR(10),FechaListaSAT,103), FECHAACTUALIZACIONLISTA = CONVERT(VARCHAR(10), FechaActualizacionLista, 103), ORIGEN, EstatusInvestigacion, FECHAVALIDACIONRFC = CONVERT(VARCHAR(10), FechaValidacionRFC, 103) from {0} as rf", _tableName));
                    script.AppendLine();

                    script.AppendLine("inner join ( select max(InspectedId) InspectedId, RFC from " + _tableName + " group by rfc ) fil on fil.InspectedId = rf.InspectedId");
                    script.AppendLine("left join ( select top 1 FechaSAT from hoListaSAT order by FechaSAT desc ) hol on 1=1");
                    script.AppendLine("left join ( select top 1 LastChange from " + _tableName + "History order by LastChange desc) hrf on 1=1");
                    script.AppendLine("left join ( select top 1 LastChange from " + _tableInspectedDocuments + "Header order by LastChange desc) rec on 1=1");

                    script.AppendLine();
                    script.AppendLine("--and FechaSATPresunto between @FHAINI and @fhafin");
                    script.AppendFormat(@" and Rfc  in ({0})
                    ", BuildRfcList(ListaRFC));
                    script.AppendLine();
                    script.AppendLine("--and InspectedId = @id");
                    script.AppendLine();
                    script.AppendLine(@"
                    order by LastChange desc , LastChange desc, LastChange desc,FECHASATPRESUNTO desc, FECHADOFPRESUNTO DESC, 
                    FECHASATDESVIRTUARON DESC, 
                    FECHADOFDESVIRTUARON DESC, 
                    FECHASATDEFINITIVO DESC, 
                    FECHADOFDEFINITIVO DESC");
                    DataTable dtbl = SqlHelper.ExecuteDatatable(script.ToString(), ConnectionString);
                    return data = dtbl;
                }
                else { return data; }
            }
            catch (Exception Ex) { throw new Exception(Ex.Message); }

        }
        /// <summary>
        /// Runs against ConexionSucursales for both the table lookup and the query; the instance
        /// ConnectionString is not used. It keeps records whose RFC appears in a remote table's RFC
        /// list for a CvePer that contains Empresa followed by Division, and whose RFC also appears
        /// in a second RFCArticulo69B table. DISTINCT removes the duplicate rows these joins
        /// produce.
        /// </summary>
        public DataTable GetListaRFCSucursales(string ConexionSucursales, string Empresa, string Division)
        {
            CLS_MAESTRA maestra = new CLS_MAESTRA();
            DataTable dtbl = new DataTable();
            StringBuilder script = new StringBuilder();
            try
            {
                maestra.ConnectionString = ConexionSucursales;
                _tableName = maestra.GetHeaderTableName(BookName2);
                string _tableInspectedDocuments = maestra.GetHeaderTableName(BookName);
                if (!string.IsNullOrEmpty(_tableName))
                {
                    // The resolved table name is qualified with the schema inConav3SN, so that
                    // schema must exist on the branch connection.
                    script.AppendLine(string.Format("select distinct INSPECTEDID, art69.RFC,ISARTICULO69,TIPO,InfoSATPresunto,InfoDOFPresunto,InfoDesvirtuaron,InfoDefinitivo,FECHASATPRESUNTO=CONVERT(VARCHAR(10),FechaSATPresunto,103),FECHADOFPRESUNTO=CONVERT(VARCHAR(10),FechaDOFPresunto,103),FECHASATDESVIRTUARON=CONVERT(VARCHAR(10),FechaSATDesvirtuaron,103),FECHADOFDESVIRTUARON=CONVERT(VARCHAR(10),FechaDOFDesvirtuaron,103),FECHASATDEFINITIVO=CONVERT(VARCHAR(10),FechaSATDefinitivo,103),FECHADOFDEFINITIVO=CONVERT(VARCHAR(10),FechaDOFDefinitivo,103),FECHALISTASAT=CONVERT(VARCHAR(10),FechaListaSAT,103),FECHAACTUALIZACIONLISTA=CONVERT(VARCHAR(10),FechaActualizacionLista,103),ORIGEN,EstatusInvestigacion,FECHAVALIDACIONRFC=CONVERT(VARCHAR(10),FechaValidacionRFC,103) from inConav3SN.{0} as art69", _tableName));
                    // The match is a contains test on Empresa and Division joined together. For
                    // example, Empresa 01 and Division A produce CvePer like '%01A%'. The
                    // Japanese_BIN collation makes the RFC comparison binary, so case and accents
                    // must match exactly.
                    script.AppendLine("inner join ( select RFC from saa0003008SN.inomegua.dbo.hocfd where CvePer like '%" + EscapeSql(Empresa) + EscapeSql(Division) + "%' group by rfc) HCFD on HCFD.Rfc = art69.RFC collate Japanese_BIN");
                    // Four-part and three-part names point at other servers or databases, so the
                    // branch connection must be able to reach them.
                    script.AppendLine("inner join ( select rf.RFC, LastChange from SAA070305.inConav3SN.RFCArticulo69B as rf inner join (select rfc, max(LastChange) LastChange from SAA070305.inConav3SN.RFCArticulo69B group by rfc)fi on rf.RFC = fi.RFC ) fil on fil.rfc = art69.RFC");
                    script.AppendLine("left join ( select top 1 FechaSAT from hoListaSAT order by FechaSAT desc ) hol on 1=1");
                    script.AppendLine("left join ( select top 1 LastChange from " + _tableName + "History order by LastChange desc) hrf on 1=1");
                    script.AppendLine("left join ( select top 1 LastChange from " + _tableInspectedDocuments + "Header order by LastChange desc) rec on 1=1");

                    script.AppendLine("where fil.rfc is not null");
                    script.AppendLine("order by FECHASATPRESUNTO desc, FECHADOFPRESUNTO DESC, FECHASATDESVIRTUARON DESC, FECHADOFDESVIRTUARON DESC, FECHASATDEFINITIVO DESC, FECHADOFDEFINITIVO DESC");
                    DataTable sucursales = SqlHelper.ExecuteDatatable(script.ToString(), ConexionSucursales);
                    return sucursales;
                }
                else { return dtbl; }
            }
            catch (Exception Ex) { throw new Exception(Ex.Message); }
        }

        /// <summary>
        /// Same query as GetListaRFCSucursales, limited to records whose EstatusInvestigacion is
        /// Definitivo. Before running the query, it passes the full script text to
        /// CLS_FileAccess.WriteTextFile under the name cadenaengerto.txt.
        /// </summary>
        public DataTable GetRFCSListaNegra(string ConexionSucursales, string Empresa, string Division)
        {
            CLS_MAESTRA maestra = new CLS_MAESTRA();
            DataTable dtbl = new DataTable();
            StringBuilder script = new StringBuilder();
            try
            {
                maestra.ConnectionString = ConexionSucursales;
                _tableName = maestra.GetHeaderTableName(BookName2);
                string _tableInspectedDocuments = maestra.GetHeaderTableName(BookName);
                if (!string.IsNullOrEmpty(_tableName))
                {
                    script.AppendLine(string.Format("select distinct INSPECTEDID, art69.RFC,ISARTICULO69,TIPO,InfoSATPresunto,InfoDOFPresunto,InfoDesvirtuaron,InfoDefinitivo,FECHASATPRESUNTO=CONVERT(VARCHAR(10),FechaSATPresunto,103),FECHADOFPRESUNTO=CONVERT(VARCHAR(10),FechaDOFPresunto,103),FECHASATDESVIRTUARON=CONVERT(VARCHAR(10),FechaSATDesvirtuaron,103),FECHADOFDESVIRTUARON=CONVERT(VARCHAR(10),FechaDOFDesvirtuaron,103),FECHASATDEFINITIVO=CONVERT(VARCHAR(10),FechaSATDefinitivo,103),FECHADOFDEFINITIVO=CONVERT(VARCHAR(10),FechaDOFDefinitivo,103),FECHALISTASAT=CONVERT(VARCHAR(10),FechaListaSAT,103),FECHAACTUALIZACIONLISTA=CONVERT(VARCHAR(10),FechaActualizacionLista,103),ORIGEN,EstatusInvestigacion,FECHAVALIDACIONRFC=CONVERT(VARCHAR(10),FechaValidacionRFC,103) from inConav3SN.{0} as art69", _tableName));
                    script.AppendLine("inner join ( select RFC from saa0003008SN.inomegua.dbo.hocfd where CvePer like '%" + EscapeSql(Empresa) + EscapeSql(Division) + "%' group by rfc) HCFD on HCFD.Rfc = art69.RFC collate Japanese_BIN");
                    script.AppendLine("inner join ( select rf.RFC, LastChange from SAA070305.inConav3SN.RFCArticulo69B as rf inner join (select rfc, max(LastChange) LastChange from SAA070305.inConav3SN.RFCArticulo69B group by rfc)fi on rf.RFC = fi.RFC ) fil on fil.rfc = art69.RFC");
                    script.AppendLine("left join ( select top 1 FechaSAT from hoListaSAT order by FechaSAT desc ) hol on 1=1");
                    script.AppendLine("left join ( select top 1 LastChange from " + _tableName + "History order by LastChange desc) hrf on 1=1");
                    script.AppendLine("left join ( select top 1 LastChange from " + _tableInspectedDocuments + "Header order by LastChange desc) rec on 1=1");

                    // The IN list holds a single value, so this works like an equality test on
                    // Definitivo.
                    script.AppendLine("where fil.rfc is not null and EstatusInvestigacion in ('Definitivo')");
                    script.AppendLine("order by FECHASATPRESUNTO desc, FECHADOFPRESUNTO DESC, FECHASATDESVIRTUARON DESC, FECHADOFDESVIRTUARON DESC, FECHASATDEFINITIVO DESC, FECHADOFDEFINITIVO DESC");
                    // Any exception raised while writing the file reaches the catch block before
                    // the query is sent.
                    LORVAVEX.PROCNASA.BusinessLayer.CLS_FileAccess.WriteTextFile("cadenaengerto.txt", script.ToString());
                    DataTable sucursales = SqlHelper.ExecuteDatatable(script.ToString(), ConexionSucursales);
                    return sucursales;
                }
                else { return dtbl; }
            }
            catch (Exception Ex) { throw new Exception(Ex.Message); }
        }

        /// <summary>
        /// Returns Definitivo records for the branch by combining two queries with UNION ALL. The
        /// first matches branch RFCs as in GetRFCSListaNegra. The second takes every Definitivo
        /// record that has a RfcDof and relabels its TIPO. UNION ALL keeps rows that appear in both
        /// parts, and each DISTINCT applies only within its own part.
        /// </summary>
        public DataTable GetRFCSListaNegraDetallado(string ConexionSucursales, string Empresa, string Division)
        {
            CLS_MAESTRA maestra = new CLS_MAESTRA();
            DataTable dtbl = new DataTable();
            StringBuilder script = new StringBuilder();
            try
            {
                maestra.ConnectionString = ConexionSucursales;
                _tableName = maestra.GetHeaderTableName(BookName2);
                string _tableInspectedDocuments = maestra.GetHeaderTableName(BookName);
                if (!string.IsNullOrEmpty(_tableName))
                {
                    script.AppendLine(string.Format("select distinct INSPECTEDID, art69.RFC,ISARTICULO69,TIPO,InfoSATPresunto,InfoDOFPresunto,InfoDesvirtuaron,InfoDefinitivo,FECHASATPRESUNTO=CONVERT(VARCHAR(10),FechaSATPresunto,103),FECHADOFPRESUNTO=CONVERT(VARCHAR(10),FechaDOFPresunto,103),FECHASATDESVIRTUARON=CONVERT(VARCHAR(10),FechaSATDesvirtuaron,103),FECHADOFDESVIRTUARON=CONVERT(VARCHAR(10),FechaDOFDesvirtuaron,103),FECHASATDEFINITIVO=CONVERT(VARCHAR(10),FechaSATDefinitivo,103),FECHADOFDEFINITIVO=CONVERT(VARCHAR(10),FechaDOFDefinitivo,103),FECHALISTASAT=CONVERT(VARCHAR(10),FechaListaSAT,103),FECHAACTUALIZACIONLISTA=CONVERT(VARCHAR(10),FechaActualizacionLista,103),ORIGEN,EstatusInvestigacion,FECHAVALIDACIONRFC=CONVERT(VARCHAR(10),FechaValidacionRFC,103) from inConav3SN.{0} as art69", _tableName));
                    // The -- makes this line a comment inside the FROM clause; the joins that
                    // follow still apply.
                    script.AppendLine("--where RfcDof is not null");
                    script.AppendLine("inner join ( select RFC from saa0003008SN.inomegua.dbo.hocfd where CvePer like '%" + EscapeSql(Empresa) + EscapeSql(Division) + "%' group by rfc) HCFD on HCFD.Rfc = art69.RFC collate Japanese_BIN");
                    script.AppendLine("inner join ( select rf.RFC, LastChange from SAA070305.inConav3SN.RFCArticulo69B as rf inner join (select rfc, max(LastChange) LastChange from SAA070305.inConav3SN.RFCArticulo69B group by rfc)fi on rf.RFC = fi.RFC ) fil on fil.rfc = art69.RFC");
                    script.AppendLine("left join ( select top 1 FechaSAT from hoListaSAT order by FechaSAT desc ) hol on 1=1");
                    script.AppendLine("left join ( select top 1 LastChange from " + _tableName + "History order by LastChange desc) hrf on 1=1");
                    script.AppendLine("left join ( select top 1 LastChange from " + _tableInspectedDocuments + "Header order by LastChange desc) rec on 1=1");

                    script.AppendLine("where EstatusInvestigacion in ('Definitivo')");
                    // The file is written before the UNION ALL part is appended, so it receives
                    // only the first query.
                    LORVAVEX.PROCNASA.BusinessLayer.CLS_FileAccess.WriteTextFile("cadenaengerto.txt", script.ToString());
                    script.AppendLine();
                    // IIF turns a TIPO of Proveedor into Receptor and every other value into
                    // Emisor, including NULL, because a LIKE test on NULL is not true. The ORDER
                    // BY at the end sorts the combined result.
                    script.Append(@"
                                    union all
                                    select distinct INSPECTEDID, art69.RFC,ISARTICULO69, IIF(TIPO like 'Proveedor', 'Receptor', 'Emisor') Tipo,InfoSATPresunto,InfoDOFPresunto,InfoDesvirtuaron,InfoDefinitivo,FECHASATPRESUNTO=CONVERT(VARCHAR(10),FechaSATPresunto,103),FECHADOFPRESUNTO=CONVERT(VARCHAR(10),FechaDOFPresunto,103),FECHASATDESVIRTUARON=CONVERT(VARCHAR(10),FechaSATDesvirtuaron,103),FECHADOFDESVIRTUARON=CONVERT(VARCHAR(10),FechaDOFDesvirtuaron,103),FECHASATDEFINITIVO=CONVERT(VARCHAR(10),FechaSATDefinitivo,103),FECHADOFDEFINITIVO=CONVERT(VARCHAR(10),FechaDOFDefinitivo,103),FECHALISTASAT=CONVERT(VARCHAR(10),FechaListaSAT,103),FECHAACTUALIZACIONLISTA=CONVERT(VARCHAR(10),FechaActualizacionLista,103),ORIGEN,EstatusInvestigacion,FECHAVALIDACIONRFC=CONVERT(VARCHAR(10),FechaValidacionRFC,103) from inConav3SN.RFCArticulo69B as art69 where RfcDof is not null and EstatusInvestigacion in ('Definitivo')
                                    order by FECHASATPRESUNTO desc, FECHADOFPRESUNTO DESC, FECHASATDESVIRTUARON DESC, FECHADOFDESVIRTUARON DESC, FECHASATDEFINITIVO DESC, FECHADOFDEFINITIVO DESC");
                    DataTable sucursales = SqlHelper.ExecuteDatatable(script.ToString(), ConexionSucursales);
                    return sucursales;
                }
                else { return dtbl; }
            }
            catch (Exception Ex) { throw new Exception(Ex.Message); }
        }
        #region Clients
        /// <summary>
        /// Delegates to CLS_ClientDAL and rethrows any error with a Spanish prefix.
        /// </summary>
        public List<CLS_ClientInfo> GetClients()
        {
            try
            {
                List<CLS_ClientInfo> list = new CLS_ClientDAL().GetClients();
                return list;
            }
            catch (Exception Ex) { throw new Exception(string.Format("Ocurrió un error al cargar los Clientes. {0} ", Ex.Message)); }
        }
        #endregion
        #region Suppliers
        /// <summary>
        /// Classifies an RFC by looking it up in two tables. The table resolved for RfcRFC001v with
        /// R appended is checked first and yields Cliente; the table resolved for Emisores with E
        /// appended yields Proveedor. An RFC present in both is reported as Cliente.
        /// </summary>
        public string ValidarOrigenRFC(string RFC)
        {
            DataTable dtbl = new DataTable();
            string emisores = string.Empty;
            string receptores = string.Empty;
            try
            {
                CLS_MAESTRA maestra = new CLS_MAESTRA { ConnectionString = ConnectionString };
                receptores = maestra.GetHeaderTableName("RfcRFC001v");
                emisores = maestra.GetHeaderTableName("Emisores");
                if (!string.IsNullOrEmpty(receptores))
                {
                    // The suffix letter is added after the resolved name, so a name T is queried
                    // as TR. with (nolock) reads without shared locks.
                    dtbl = SqlHelper.ExecuteDatatable(string.Format(@"select rfc from {0}R with (nolock) where Rfc = '{1}'", receptores, EscapeSql(RFC)), ConnectionString);
                    if (dtbl != null && dtbl.Rows.Count > 0)
                    {
                        return "Cliente";
                    }
                }
                if (!string.IsNullOrEmpty(emisores))
                {
                    dtbl = SqlHelper.ExecuteDatatable(string.Format(@"select rfc from {0}E with (nolock) where Rfc = '{1}'", emisores, EscapeSql(RFC)), ConnectionString);
                    if (dtbl != null && dtbl.Rows.Count > 0)
                    {
                        return "Proveedor";
                    }
                }
                // Returns an empty string when neither table has the RFC or neither name could be
                // resolved.
                return string.Empty;
            }
            catch (Exception) { return string.Empty; }
        }

        /// <summary>
        /// Like the four-argument GetListaRFC, but it always filters by an RFC list and also
        /// returns FECHADOF, taken from a FechaDesvirtuaron column. Because "Where Rfc in (...)"
        /// always opens the WHERE clause, both the date filter and the origin filter start with
        /// and.
        /// </summary>
        public DataTable GetListaRFC(string FHAINI, string FHAFIN, string Campo, string Origen, string ListaRFC)
        {
            DataTable Lista = new DataTable();
            StringBuilder script = new StringBuilder();
            string origen = "";
            string wefecha = "";
            try
            {
                if(Campo == "Todos")
                {
                    wefecha = "";
                    if (Origen == "Todos") { origen = ""; } else { origen = string.Format(@"and Origen in ( '{0}')", EscapeSql(Origen)); }
                }
                else
                {
                    wefecha = string.Format(@"and {0} between '{1}' and '{2}'", QuoteIdentifier(Campo), EscapeSql(FHAINI), EscapeSql(FHAFIN));
                    if (Origen == "Todos") { origen = ""; } else { origen = string.Format(@"and Origen in ( '{0}')", EscapeSql(Origen)); }
                }
                CLS_MAESTRA maestra = new CLS_MAESTRA { ConnectionString = ConnectionString };
                _tableName = maestra.GetHeaderTableName(BookName2);
                string _tableInspectedDocuments = maestra.GetHeaderTableName(BookName);
                // An empty list becomes the literal '', so only rows whose Rfc is an empty string
                // can match.
                if (string.IsNullOrEmpty(ListaRFC))
                {
                    ListaRFC = "''";
                }

                if (!string.IsNullOrEmpty(_tableName))
                {
                    script.AppendLine("--declare @FHAINI datetime, @FHAFIN datetime,@id int");
                    script.AppendLine(string.Format(@"select INSPECTEDID, RFC,ISARTICULO69,TIPO,InfoSATPresunto,InfoDOFPresunto,InfoDesvirtuaron,InfoDefinitivo,FECHASATPRESUNTO=CONVERT(VARCHAR(10),FechaSATPresunto,103),FECHADOFPRESUNTO=CONVERT(VARCHAR(10),FechaDOFPresunto,103),FECHASATDESVIRTUARON=CONVERT(VARCHAR(10),FechaSATDesvirtuaron,103),FECHADOFDESVIRTUARON=CONVERT(VARCHAR(10),FechaDOFDesvirtuaron,103),FECHASATDEFINITIVO=CONVERT(VARCHAR(10),FechaSATDefinitivo,103),FECHADOFDEFINITIVO=CONVERT(VARCHAR(10),FechaDOFDefinitivo,103),FECHALISTASAT=CONVERT(VARCHAR(10),FechaListaSAT,103), FECHAACTUALIZACIONLISTA = CONVERT(VARCHAR(10), FechaActualizacionLista, 103), ORIGEN, EstatusInvestigacion, FECHAVALIDACIONRFC = CONVERT(VARCHAR(10), FechaValidacionRFC, 103), FECHADOF=FechaDesvirtuaron from {0} as rf                    ", _tableName));
                    script.AppendLine();
                    script.AppendLine("inner join ( select max(InspectedId) InspectedId, RFC from " + _tableName + " group by rfc ) fil on fil.InspectedId = rf.InspectedId");
                    script.AppendLine("left join ( select top 1 FechaSAT from hoListaSAT order by FechaSAT desc ) hol on 1=1");
                    script.AppendLine("left join ( select top 1 LastChange from " + _tableName + "History order by LastChange desc) hrf on 1=1");
                    script.AppendLine("left join ( select top 1 LastChange from " + _tableInspectedDocuments + "Header order by LastChange desc) rec on 1=1");

                    script.AppendLine();
                    script.AppendLine("--and FechaSATPresunto between @FHAINI and @fhafin");
                    script.AppendFormat(@" Where Rfc in ({0})
                    ",BuildRfcList(ListaRFC));

                    script.AppendLine(wefecha);
                    script.AppendLine(@"");
                    script.AppendLine(origen);
                    script.AppendLine();
                    script.AppendLine("--and Origen = @origen");

                    script.AppendLine();
                    script.AppendLine("--and InspectedId = @id");
                    script.AppendLine();
                    script.AppendLine(@"
                    order by LastChange desc , LastChange desc, LastChange desc,FECHASATPRESUNTO desc,
                    FECHADOFPRESUNTO DESC, FECHASATDESVIRTUARON DESC, FECHADOFDESVIRTUARON DESC,
                    FECHASATDEFINITIVO DESC, FECHADOFDEFINITIVO DESC");

                    // Errors are rethrown with a prefix naming this method, which the other
                    // overloads do not add.
                    return Lista = SqlHelper.ExecuteDatatable(script.ToString(), ConnectionString);
                }
                else { return Lista; }
            }
            catch (Exception Ex) { throw new Exception(string.Format("Ocurrio un error en GetListaRFC/L: {0}", Ex.Message)); }
        }

        public int DeleteByRFC(string RFC)
        {
            try
            {
                CLS_MAESTRA maestra = new CLS_MAESTRA();
                maestra.ConnectionString = ConnectionString;
                _tableName = maestra.GetHeaderTableName(BookName2);
                if (!string.IsNullOrEmpty(_tableName))
                {
                    int rowsAffected = Convert.ToInt32(SqlHelper.ExecuteScalar(string.Format(@"
                    Delete from {0} where Rfc = '{1}';
                    select @@ROWCOUNT", _tableName, EscapeSql(RFC)), ConnectionString));
                    return rowsAffected;
                }
                else return int.MinValue;
            }
            catch (Exception Ex) { throw new Exception(Ex.Message); }
        }

        /// <summary>
        /// Returns up to 1000 of the most recent history entries, each joined to its current record
        /// by InspectedId. The table names are fixed in the text; the lookup only decides whether
        /// the query runs at all. Because the join is a left join, a history entry whose record no
        /// longer exists still appears, with NULL record columns.
        /// </summary>
        public DataTable GetListaRFCHistorial()
        {
            CLS_MAESTRA maestra = new CLS_MAESTRA();
            DataTable dtbl = new DataTable();
            StringBuilder script = new StringBuilder();
            try
            {
                maestra.ConnectionString = ConnectionString;
                _tableName = maestra.GetHeaderTableName(BookName2);
                maestra.GetHeaderTableName(BookName);
                if (!string.IsNullOrEmpty(_tableName))
                {
                    script.Clear();
                    // TOP 1000 together with ORDER BY LastChange desc keeps the newest 1000
                    // entries.
                    script.AppendLine("select top 1000 RFCHistory.Description,InspectedId,RFCArticulo69B.Rfc,Tipo,InfoSATPresunto,InfoDOFPresunto,InfoDesvirtuaron,InfoDefinitivo");
                    script.AppendLine();
                    script.AppendLine("from inConav3SN.RFCArticulo69BHistory RFCHistory");
                    script.AppendLine("left join inConav3SN.RFCArticulo69B on RFCHistory.InspectedId = RFCArticulo69B.InspectedId");
                    script.AppendLine();
                    script.AppendLine("order by RFCHistory.LastChange desc");
                    DataTable dtblHist = SqlHelper.ExecuteDatatable(script.ToString(), ConnectionString);
                    return dtblHist;
                }
                else { return dtbl; }
            }
            catch (Exception Ex) { throw new Exception(Ex.Message); }
        }

        /// <summary>
        /// Returns up to 10 of the newest history entries for one RFC. The argument is treated as a
        /// single value, not a list, so A,B matches only the literal text A,B. A WHERE test on the
        /// left-joined table's RFC drops history entries that have no matching record.
        /// </summary>
        public DataTable GetListaRFCById(string ListaRFC)
        {
            CLS_MAESTRA maestra = new CLS_MAESTRA();
            DataTable dtbl = new DataTable();
            StringBuilder script = new StringBuilder();
            try
            {
                maestra.ConnectionString = ConnectionString;
                _tableName = maestra.GetHeaderTableName(BookName2);
                maestra.GetHeaderTableName(BookName);
                if (!string.IsNullOrEmpty(_tableName))
                {
                    script.Clear();
                    script.AppendLine("select top 10 RFCHistory.Description,InspectedId,RFCArticulo69B.Rfc,Tipo,InfoSATPresunto,InfoDOFPresunto,InfoDesvirtuaron,InfoDefinitivo");
                    script.AppendLine();
                    script.AppendLine("from inConav3SN.RFCArticulo69BHistory RFCHistory");
                    // The WHERE text is emitted on its own line right after the join.
                    script.AppendFormat(@"left join inConav3SN.RFCArticulo69B on RFCHistory.InspectedId = RFCArticulo69B.InspectedId
                    where RFC = '{0}'", EscapeSql(ListaRFC));
                    script.AppendLine();
                    script.AppendLine("order by RFCHistory.LastChange desc");
                    DataTable dtblHist = SqlHelper.ExecuteDatatable(script.ToString(), ConnectionString);
                    return dtblHist;
                }
                else { return dtbl; }
            }
            catch (Exception Ex) { throw new Exception(Ex.Message); }
        }
        #endregion
        #region boletinados
        /// <summary>
        /// Builds one begin/end batch of invoice queries. Tipo 0 emits both the Emi part and the
        /// Rec parts, 1 only the Rec parts, and 2 only the Emi part. Any other value leaves just
        /// the variable set-up. It returns null when the result is empty or the table cannot be
        /// resolved.
        /// </summary>
        public DataTable GetBoletinados(int tipo)
        {
            StringBuilder script;
            string wInspected;
            CLS_MAESTRA maestra;
            string CFDI;
            try
            {
                maestra = new CLS_MAESTRA { ConnectionString = ConnectionString };
                _tableName = maestra.GetHeaderTableName(BookName2);
                // The RfcRFC001v table name is the base for the Emi, Rec, Pkp, pkd and 01 tables
                // joined below. It is also substituted as {1}, where it is read as a column of the
                // RFC table in the a.{1} date comparisons.
                CFDI = maestra.GetHeaderTableName("RfcRFC001v");

                script = new StringBuilder();
                // This set-up text is built before the table name is checked. With an empty name
                // it is discarded, because the method returns null before running anything.
                script.AppendLine(string.Format(@"
                begin
	            declare @idInspeccion int
	            select top 1 @idInspeccion = InspectedId from {0} where (chkdEmitidas = 1 or chkdRecibidas = 1) order by LastChange", _tableName));
                wInspected = string.Empty;
                if (!string.IsNullOrEmpty(_tableName))
                {
                    // In this part, {0} in the select line takes the table name, while in the FROM
                    // and GROUP BY text {0} takes wInspected. Since wInspected is a line comment
                    // here, the text after {0} on that GROUP BY line becomes part of the comment.
                    if (tipo == 2 || tipo == 0)
                    {
                        wInspected = "--[Rfc del Receptor de la nómina]";
                        script.AppendFormat(@"
                        insert into #CFD
                        select {0} selec,emi.FechaSaldoFavorUlt,emi.FechaTimbrado,emi.RazSoc,emi.rfc,emi.Rfcrec,emi.Rfcrec as m, em.Nombre [Nombre Emisor]", _tableName);
                        script.Append(@",rec.Nombre [Nombre Receptor],emi.Conceptos, emi.serie, emi.NoFactura, emi.tipocambio, emi.totpesos, 
                        COUNT(*) cuantos,SUM(
							   [pk].Monto*
							   [pk].TIPOCAMBIO2_
							   ) TotalComplemento 
                        ,SUM(emi.Total) Total67,SUM(emi.totalimpuestosretenidos) RetIVA67, 
                        h.Descripcion,emi.fecha,emi.ResFis,emi.Tipo,emi.idcfdi,'0' EsCanceladaSat");
                        script.AppendLine();
                        script.AppendFormat(@"--into #cfd
                        from " +
                            CFDI + @"Emi emi
                        inner join " + _tableName + @" a on emi.RFC = a.Rfc collate Japanese_BIN
                        inner join hoemp em with(nolock) on em.RFCE = emi.RFC
                        left join hodic m with(nolock) on m.Tipo = 'EXPNS' and m.codi = em.pais
                        left join hoper rec with(nolock) on rec.CvePer = emi.CvePer
                        left join " + CFDI + @"Pkp pkp with (nolock) on pkp.IdCFDI = emi.IdCFDI
                        left join [ibtc16pkd] pk with (nolock)  on pk.IdCFDIComplemento = pkp.IdCFDIComplemento and emi.UUID = pk.UUIDRelacionado and pkp.Activo = 1 
                        left join " + CFDI + @"01 h on h.Cve = rec.ClaveSAT and h.Tabla = 'c_RegimenFiscal'
                        where (rec.Tipo = 1 or rec.NacPer = 'EXP' ) 
                         and RfcRec like 'XA%'  
                         and Serie <> h.Descripcion
                         AND cast(emi.Fecha as DATE) > a.{1}
                         and (a.bol = 0 or a.chkdEmitidas = 1)
                        group by emi.IdCFDI,{0},emi.RFC,emi.RFCREC,ResFis,fisjur,rec.Nombre,Diferencia,emi.PaisEmisorDefinicion,
                        emi.conceptos,Serie,NoFactura,tipocambio,TotPesos,em.nombre,em.Nombre,em.Tipo,m.Nombe,Descripcion,h.Descripcion,FechaSaldoFavorUlt,emi.FechaTimbrado,emi.Fecha,emi.FechaCancelacion,emi.RazSoc,
                        emi.Tipo,emi.idcfdi
                        having COUNT(*) > 0 
                        and cast(emi.Fecha as DATE) > max(emi.FechaSaldoFavorUlt)
                        ", wInspected, CFDI);
                        script.AppendLine();
                    }
                    if (tipo == 1 || tipo == 0)
                    {
                        // With tipo 0, wInspected still holds the previous part's comment, so it
                        // is cleared and {0} disappears from the Rec text. With tipo 1 alone, it
                        // becomes a different comment line.
                        if (string.IsNullOrEmpty(wInspected)) { wInspected = "--,LastChange FechaProcesoArt69b"; }
                        else { wInspected = string.Empty; }
                        // Each Rec part starts with union all, so its rows are added to the rows
                        // of the previous select without removing duplicates.
                        script.AppendFormat(@"
                        union all
                        select {0} selec,trp.FechaSaldoFavorUlt,trp.FechaTimbrado,emi.RazSoc,emi.rfc,emi.Rfcrec,emi.Rfcrec as m,em.Nombre [Nombre Emisor]", _tableName);
                        script.AppendLine(@"
                        ,rec.Nombre [Nombre Receptor],emi.conceptos, emi.serie, emi.NoFactura, emi.tipocambio, emi.totpesos, COUNT(*) cuantos,SUM([pk].Monto*[pk].TIPOCAMBIO2_) TotalComplemento,SUM(emi.Total) Total67,SUM(emi.totalimpuestosretenidos) RetIVA67,
                        h.Descripcion,
                        emi.fecha,emi.ResFis,trp.Tipo,trp.idcfdi,trp.EsCanceladaSAT");

                        // The second Rec select fills the count and total columns with 0 and
                        // Descripcion with null, so its column count matches the first.
                        script.AppendFormat(@"
                        --into #cfd
                        from " + CFDI + @"Rec emi
                        inner join " + _tableName + @" a on emi.RFC = a.Rfc collate Japanese_BIN
                        left join hoper em with(nolock) on em.CvePer = emi.CvePer
                        left join hodic m with(nolock) on m.Tipo = 'EXPNS' and m.codi = em.pais
                        left join hoemp rec with(nolock) on rec.RfcE = emi.RFCRec
                        left join " + CFDI + @"Pkp pkp with (nolock) on pkp.IdCFDI = emi.IdCFDI
                        left join " + CFDI + @"pkd [pk] with (nolock) on pk.IdCFDIComplemento = pkp.IdCFDIComplemento and emi.UUID = pk.UUIDRelacionado and pkp.Activo = 1
                        left join " + CFDI + @"01 h on h.Cve = em.ClaveSAT and h.Tabla = 'c_RegimenFiscal'

                        Where (a.chkdRecibidas = 1 or a.bol = 0)
                          
                          and rfc not like 'XA%' and rec.Tipo = 2 and rec.NacPer = 'NAC' 
                         AND cast(emi.Fecha as DATE)  > a.{1}
                        group by emi.IdCFDI,{0},emi.RFC,emi.RFCREC,ResFis,fisjur,rec.Nombre,Diferencia,emi.PaisEmisorDefinicion,
                        emi.conceptos,Serie,NoFactura,tipocambio,TotPesos,em.nombre,em.Nombre,em.Tipo,m.Nombe,Descripcion,trp.FechaSaldoFavorUlt,emi.FechaTimbrado,emi.Fecha,emi.FechaCancelacion,emi.RazSoc
                        ,trp.Tipo,trp.idcfdi,trp.EsCanceladaSAT,h.Descripcion
                        having COUNT(*) > 0
						union all
						select {0} selec,trp.FechaSaldoFavorUlt,trp.FechaTimbrado,emi.RazSoc,emi.rfc,emi.Rfcrec,emi.Rfcrec as m,em.Nombre [Nombre Emisor],rec.Nombre [Nombre Receptor],emi.Conceptos, emi.serie, emi.NoFactura,
						emi.tipocambio, emi.totpesos, 0 cuantos,0 TotalComplemento, 0 Total67, 0 RetIVA67, null [Descripcion],				
                        emi.fecha,emi.ResFis,trp.Tipo,trp.idcfdi,trp.EsCanceladaSAT 
						--into #cfd

                        from " + CFDI + @"Rec emi
                        inner join " + _tableName + @" a on emi.RFC = a.Rfc collate Japanese_BIN
                        left join hoper em with(nolock) on em.CvePer = emi.CvePer
                        left join hodic m with(nolock) on m.Tipo = 'EXPNS' and m.codi = em.pais
                        left join hoemp rec with(nolock) on rec.RfcE = emi.RFCRec
                        
						Where (a.chkdRecibidas = 1 or a.bol = 0)
                          and emi.Rfc like 'XA%'  
                         and rec.Tipo = 2 and rec.NacPer = 'NAC' 
                         AND cast(emi.Fecha as DATE)  > a.{1}", wInspected, CFDI);
                    }
                    script.AppendLine();
                    // The closing end matches the begin written in the set-up text, so every part
                    // must be appended between the two.
                    script.AppendLine("end");
                    // A result with zero rows is turned into null below, so callers must check for
                    // null rather than for an empty table.
                    DataTable dtbl = SqlHelper.ExecuteDatatable(script.ToString(), ConnectionString);
                    if (dtbl != null && dtbl.Rows.Count > 0)
                    {
                        return dtbl;
                    }
                    return null;
                }
                else { return null; }
            
            }

            catch (Exception Ex) { throw new Exception(String.Format("Ocurrio un error al obtener los RFC Boletinados. {0}",Ex.Message)); }
        }

        /// <summary>
        /// Returns the rfc values whose mes column equals the given text, or null when there are no
        /// rows or the table cannot be resolved. The argument is compared as one escaped literal.
        /// </summary>
        public DataTable GetBoletinadosRFC(string RFCs)
        {
            CLS_MAESTRA maestra = new CLS_MAESTRA();
            try
            {
                maestra.ConnectionString = ConnectionString;
                _tableName = maestra.GetHeaderTableName(BookName2);
                if (!string.IsNullOrEmpty(_tableName))
                {
                    DataTable dtbl = SqlHelper.ExecuteDatatable(string.Format(@"
                    select rfc from {0} where mes = '{1}'", _tableName, EscapeSql(RFCs)), ConnectionString);
                    if (dtbl != null)
                    {
                        if (dtbl.Rows.Count > 0)
                        { return dtbl; }
                    }
                    return null;
                }
                else return null;
            }
            catch (Exception Ex) { throw new Exception(string.Format(@"Ocurrio un error al consultar los RFC boletinados ""{0}"" ", Ex.Message)); }
        }

        #endregion


        /// <summary>
        /// Reads a single LastVerification value and returns true only when DateTime.Today minus
        /// that value has a Days part of 0. For example, a value two days old gives Days 2 and
        /// false. A null result, or a value whose text is empty such as DBNull, returns false.
        /// </summary>
        public bool isVerifiedToday()
        {
            object result;
            DateTime tDate;
            TimeSpan ts;
            try
            {
                CLS_MAESTRA maestra = new CLS_MAESTRA();
                maestra.ConnectionString = ConnectionString;
                result = SqlHelper.ExecuteScalar(string.Format(@"select top 1 LastVerification from listaRFCMaestraFiscalD effective end LastVerification asc"), ConnectionString);
                if (result != null)
                {
                    if (!string.IsNullOrEmpty(result.ToString()))
                    {
                        tDate = Convert.ToDateTime(result);
                        // TimeSpan.Days truncates toward zero, so a value ten hours after midnight
                        // today gives minus ten hours, Days 0, and true.
                        ts = DateTime.Today - tDate;
                        if (ts.Days == 0)
                        {
                            return true;
                        }
                        else { return false; }
                    }
                }
                else return false;
                // Reached when the scalar was not null but converted to empty text.
                return false;
            }
            catch (Exception Ex) { throw new Exception(string.Format("Ocurrió un error al validar la fecha de la actualización en la base de datos: {0} ", Ex.Message)); }

        }
        /// <summary>
        /// Clears data in three tables: every row of the BookName2 table, and the rows of the
        /// Emisores and RfcRFC001v tables whose RFC appears in hoEmp. It returns 1 after the batch
        /// runs and 0 when neither of the two latter names could be resolved. Any error is rethrown
        /// with a Spanish prefix.
        /// </summary>
        public int DeleteRFC()
        {
            try
            {
                CLS_MAESTRA maestra = new CLS_MAESTRA();
                maestra.ConnectionString = ConnectionString;
                _tableName = maestra.GetHeaderTableName(BookName2);

                string _tableHistory = maestra.GetHeaderTableName("Emisores");
                string _tableSupplier = maestra.GetHeaderTableName("RfcRFC001v");

                if (!string.IsNullOrEmpty(_tableHistory) || !string.IsNullOrEmpty(_tableSupplier))
                {
                    // All three deletes run as one batch through ExecuteDatatable with the extra
                    // argument 999. The first statement has no WHERE, so it removes every row of
                    // that table.
                    SqlHelper.ExecuteDatatable(string.Format(@"
                    Delete from {0};
                    delete from {1}
                    where RFC in(select rfc from hoEmp);
                    delete from {2}
                    where RFC in(select rfc from hoEmp);
                    ", _tableName, _tableHistory, _tableSupplier), ConnectionString, 999);
                    return 1;
                }
                return 0;
            }
            catch (Exception Ex) { throw new Exception(String.Format("Ocurrió un error al limpiar los RFC's {0}", Ex.Message)); }
        }
    }
}
