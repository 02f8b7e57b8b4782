/*
 * Manages the groupings used to classify SAT receipts, kept in an eBook book in the system
 * database. GetBookStructure describes the book. FillDefaulDataBase and GetAgreupacionesDefault
 * work on the default "unclassified" groupings through GetAgrupacionSinClasificar and Consultar.
 * GetAgrupacionSinClasificar looks up the grouping for an origin and receipt type and inserts it
 * when it is missing, so calling it is also how a missing default gets created. Consultar finds
 * the book's header table and maps each matching row to a CLS_AgrupacionesInfo.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects;
using LORVAVEX.PROCNASA;
using LORVAVEX.PROCNASA.DataAccess;
using LORVAVEX.PROCNASA.GLOBAL;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer
{
    /// <summary>
    /// Agrupaciones (clasificaciones) de los comprobantes del SAT, con los campos de
    /// CLS_AgrupacionesSATFieldNames. Cada origen y tipo de comprobante tiene una agrupación por
    /// omisión "sin clasificar" (IsDefault), a la que se asigna un comprobante nuevo.
    /// </summary>
    public class CLS_AgrupacionesSAT_BAL
    {
        /// <summary>
        /// Nombre del libro de agrupaciones del SAT
        /// </summary>
        public const string BookName = "AgrupacionesSAT";

        /// <summary>
        /// Holds the column names that the template, the SQL filters, the insert and the row
        /// mapping all use, so these stay in step.
        /// </summary>
        private CLS_AgrupacionesSATFieldNames FieldName = new CLS_AgrupacionesSATFieldNames();

        /// <summary>Nombre de la agrupación por omisión.</summary>
        private static string SinClasificar { get { return StringResources.a(87619301); } }

        /// <summary>
        /// Obtiene la estructura del libro eBook
        /// </summary>
        public CLS_BookStructure GetBookStructure(string AssemblyName)
        {
            // Any failure while the structure is built is rethrown as a new Exception that carries
            // the original message after a Spanish prefix; the new exception has no inner
            // exception attached.
            try
            {
                // Template version is 1.0.0.1. Nombre is the only mandatory field. IsDefault is a
                // YesNo field, and ParentId is an integer described as the parent grouping.
                CLS_Template loTemplate = new CLS_Template { Description = BookName, Version = "1.0.0.1", Fields = new CLS_Template_Field_Collection
                {
                    new CLS_Template_Fields { FieldName = FieldName.Nombre, Description = "Nombre", FieldType = "TEXTBOX", Length = 100, SectionType = 'E', TabIndex = 1, isMandatory = true },
                    new CLS_Template_Fields { FieldName = FieldName.Descripcion, Description = "Descripción", FieldType = "TEXTBOXMULTILINE", Length = 1000, SectionType = 'E', TabIndex = 2 },
                    new CLS_Template_Fields { FieldName = FieldName.Origen, Description = "Origen", FieldType = "TEXTBOX", Length = 50, SectionType = 'E', TabIndex = 3 },
                    new CLS_Template_Fields { FieldName = FieldName.TipoComprobante, Description = "Tipo de comprobante", FieldType = "TEXTBOX", Length = 50, SectionType = 'E', TabIndex = 4 },
                    new CLS_Template_Fields { FieldName = FieldName.IsDefault, Description = "Por omisión", FieldType = "YesNo", SectionType = 'E', TabIndex = 5 },
                    new CLS_Template_Fields { FieldName = FieldName.ParentId, Description = "Agrupación padre", FieldType = "Int", SectionType = 'E', TabIndex = 6 },
                    new CLS_Template_Fields { FieldName = FieldName.PrintFormaName, Description = "Formato de impresión", FieldType = "TEXTBOX", Length = 100, SectionType = 'E', TabIndex = 7 }
                } };
                // Only the name, the description and IsForModule are set, and the structure's name
                // argument is the readable "Agrupaciones SAT" rather than BookName.
                CLS_BookInfo lxoBookInfo = new CLS_BookInfo { Name = BookName, Description = "Agrupaciones de comprobantes SAT", IsForModule = true };
                return new CLS_BookStructure(AssemblyName, lxoBookInfo, "Agrupaciones SAT", loTemplate);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Error al crear la estructura del libro eBook.\n\t{0}", ex.Message));
            }
        }

        /// <summary>
        /// Da de alta las agrupaciones sin clasificar que falten, para los comprobantes emitidos
        /// ("Invoice") y recibidos ("Received") de cada tipo.
        /// </summary>
        public void FillDefaulDataBase()
        {
            // Two origins times four types make eight calls. Each call inserts its grouping only
            // when the lookup finds none, so a second run inserts nothing.
            foreach (string origen in new[] { "Invoice", "Received" })
                foreach (string tipo in new[] { "Ingreso", "Egreso", "Traslado", "Pago" })
                    GetAgrupacionSinClasificar(origen, tipo);
        }

        /// <summary>
        /// Agrupaciones por omisión (sin clasificar) de todos los orígenes y tipos.
        /// </summary>
        public List<CLS_AgrupacionesInfo> GetAgreupacionesDefault()
        {
            // Returns every row whose IsDefault equals 1, in Id order, including any default rows
            // that FillDefaulDataBase did not create.
            return Consultar(string.Format("[{0}] = 1", FieldName.IsDefault));
        }

        /// <summary>
        /// Agrupación sin clasificar del origen y tipo de comprobante; se da de alta si aún no existe.
        /// </summary>
        public CLS_AgrupacionesInfo GetAgrupacionSinClasificar(string origen, string tipoComprobante)
        {
            // All four conditions must hold: the default flag, the origin, the type and the
            // unclassified name. For example, origen "Received" with tipo "Pago" matches only the
            // default Received/Pago row that carries the SinClasificar name. The values go through
            // Funciones.sqlEscape and are written as N'' Unicode literals.
            string filtro = string.Format("[{0}] = 1 AND [{1}] = N'{2}' AND [{3}] = N'{4}' AND [{5}] = N'{6}'",
                FieldName.IsDefault, FieldName.Origen, Funciones.sqlEscape(origen), FieldName.TipoComprobante, Funciones.sqlEscape(tipoComprobante),
                FieldName.Nombre, Funciones.sqlEscape(SinClasificar));
            List<CLS_AgrupacionesInfo> agrupaciones = Consultar(filtro);
            // If duplicates exist, Consultar orders by Id, so the one with the lowest Id is
            // returned.
            if (agrupaciones.Count > 0)
                return agrupaciones[0];

            // The returned object holds the four values written here plus the new Id, and nothing
            // else that is stored.
            CLS_AgrupacionesInfo info = new CLS_AgrupacionesInfo { Nombre = SinClasificar, Origen = origen, TipoComprobante = tipoComprobante };
            // IsDefault is set to true so that later lookups filtering on IsDefault = 1 can find
            // this row. The insert goes to the system connection, the same one Consultar reads.
            info.Id = Functions.InsertinBook(BookName, new List<CLS_FieldValues>
            {
                new CLS_FieldValues(FieldName.Nombre, info.Nombre),
                new CLS_FieldValues(FieldName.Origen, origen),
                new CLS_FieldValues(FieldName.TipoComprobante, tipoComprobante),
                new CLS_FieldValues(FieldName.IsDefault, true)
            }, null, CONFIG.SystemConnectionString);
            return info;
        }

        /// <summary>Agrupaciones que cumplen la condición SQL, por Id.</summary>
        private List<CLS_AgrupacionesInfo> Consultar(string filtro)
        {
            List<CLS_AgrupacionesInfo> agrupaciones = new List<CLS_AgrupacionesInfo>();
            // The physical table name is looked up by book name on every call. A null or empty
            // result throws, so the book must be registered before any lookup or default install.
            string tabla = new CLS_MAESTRA().GetHeaderTableName(BookName);
            if (string.IsNullOrEmpty(tabla))
                throw new Exception(string.Format("No se obtiene tabla del libro {0}", BookName));

            // filtro is placed into the WHERE clause exactly as given, so callers must escape
            // their values the way GetAgrupacionSinClasificar does. Rows come back in Id order.
            DataTable dt = SqlHelper.ExecuteDatatable(string.Format("SELECT * FROM [{0}] WHERE {1} ORDER BY [{2}]", tabla, filtro, FieldName.Id), CONFIG.SystemConnectionString);
            // Only Id, Nombre, Origen and TipoComprobante are mapped. Id must convert to an
            // integer, or Convert.ToInt32 throws.
            foreach (DataRow row in dt.Rows)
                agrupaciones.Add(new CLS_AgrupacionesInfo
                {
                    Id = Convert.ToInt32(row[FieldName.Id]),
                    Nombre = row[FieldName.Nombre].ToString(),
                    Origen = row[FieldName.Origen].ToString(),
                    TipoComprobante = row[FieldName.TipoComprobante].ToString()
                });
            return agrupaciones;
        }
    }
}
