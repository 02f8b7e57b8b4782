/*
 * Defines the ERP payment-import configuration book and seeds it once. GetBookStructure lays out
 * eight header columns (the id, three folders, the quantity difference, two dates and the
 * pending-delivery tolerance) and three detail columns per template (the id, minimum days and
 * maximum days). FillDefaultDatabase uses the dal field to read the stored configuration. Only
 * when none exists does it insert a default one, which it returns carrying the id the insert
 * reports.
 */
using System.Collections.Generic;
using System.IO;
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.ERP;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.ERP
{
    /// <summary>
    /// Configuración de la importación de pagos del ERP (libro ConfigERP): carpetas, tolerancias,
    /// fechas de validación y los rangos de días de cada plantilla.
    /// </summary>
    public class CLS_ConfigERP_BAL
    {
        /// <summary>
        /// There is one data-access object per BAL instance, shared by the read and the insert in
        /// FillDefaultDatabase.
        /// </summary>
        private ErpConfigDataAccess dal = new ErpConfigDataAccess();

        /// <summary>
        /// Estructura del libro: la configuración en el encabezado y una plantilla (rango de días)
        /// por renglón del detalle.
        /// </summary>
        public CLS_BookStructure GetBookStructure(string AssemblyName)
        {
            CLS_BookInfo info = new CLS_BookInfo();
            info.Name = CLS_ConfigERPInfo.MODULENAME;
            info.Description = "Configuración de pagos del ERP";
            info.Status = CLS_BookInfo.eStatus.Activo;

            CLS_Template template = new CLS_Template();
            template.Description = CLS_ConfigERPInfo.MODULENAME;
            template.Version = "1.0.0.0";
            // Header columns ('E') describe the single configuration record. Detail columns ('D')
            // hold one template row each, matching the CLS_ConfigPlantillaInfo list that
            // FillDefaultDatabase fills.
            template.Fields = new CLS_Template_Field_Collection
            {
                // La consulta de la configuración vigente ordena por esta columna.
                new CLS_Template_Fields { FieldName = "IdConfigERP", Description = "Id de configuración", FieldType = "Entero", SectionType = 'E' },
                new CLS_Template_Fields { FieldName = CLS_ConfigERPInfo.FIELDNAME_TXTPATH, Description = "Carpeta de archivos", FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX, Length = 500, SectionType = 'E' },
                new CLS_Template_Fields { FieldName = CLS_ConfigERPInfo.FIELDNAME_EXITOSOSPATH, Description = "Carpeta de exitosos", FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX, Length = 500, SectionType = 'E' },
                new CLS_Template_Fields { FieldName = CLS_ConfigERPInfo.FIELDNAME_ERRORESPATH, Description = "Carpeta de errores", FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX, Length = 500, SectionType = 'E' },
                new CLS_Template_Fields { FieldName = CLS_ConfigERPInfo.FIELDNAME_DIFERENCIAPRECIOS, Description = "Diferencia de cantidades", FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX_NUMERIC, SectionType = 'E' },
                new CLS_Template_Fields { FieldName = CLS_ConfigERPInfo.FIELDNAME_FECHAENTRADAVIGOR, Description = "Fecha de entrada en vigor", FieldType = CLS_Template_Fields.FIELD_TYPE_DATE, SectionType = 'E' },
                new CLS_Template_Fields { FieldName = CLS_ConfigERPInfo.FIELDNAME_TOLERANCIAENTREGAPENDIENTE, Description = "Tolerancia de entrega pendiente", FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX_NUMERIC, SectionType = 'E' },
                new CLS_Template_Fields { FieldName = CLS_ConfigERPInfo.FIELDNAME_FECHAINICIOVALIDACION, Description = "Fecha de inicio de validación", FieldType = CLS_Template_Fields.FIELD_TYPE_DATE, SectionType = 'E' },
                new CLS_Template_Fields { FieldName = CLS_ConfigERPInfo.FIELDNAME_IDPLANTILLA, Description = "Plantilla", FieldType = "Entero", SectionType = 'D' },
                new CLS_Template_Fields { FieldName = CLS_ConfigERPInfo.FIELDNAME_DIASMINIMOINFO, Description = "Días mínimo", FieldType = "Entero", SectionType = 'D' },
                new CLS_Template_Fields { FieldName = CLS_ConfigERPInfo.FIELDNAME_DIASMAXIMOINFO, Description = "Días máximo", FieldType = "Entero", SectionType = 'D' }
            };

            return new CLS_BookStructure(AssemblyName, info, CLS_ConfigERPInfo.MODULENAME, template);
        }

        /// <summary>
        /// Guarda la configuración por omisión cuando el libro aún no tiene una: carpetas bajo
        /// Pagos_ERP, sin tolerancias y seis plantillas (0 a 5) sin límite de días.
        /// </summary>
        public CLS_ConfigERPInfo FillDefaultDatabase()
        {
            // An existing configuration is returned as stored, so repeated calls do not overwrite
            // values already saved and do not insert another default.
            CLS_ConfigERPInfo config = dal.GetConfig();
            if (config != null)
                return config;

            config = new CLS_ConfigERPInfo();
            // Path.Combine skips the empty first segment, so each folder becomes a relative path,
            // for example Pagos_ERP\Procesar with the Windows separator.
            config.TxtPath = Path.Combine(string.Empty, "Pagos_ERP", "Procesar");
            config.ExitososPath = Path.Combine(string.Empty, "Pagos_ERP", "Procesados");
            config.ErroresPath = Path.Combine(string.Empty, "Pagos_ERP", "Errores");
            config.Plantillas = new List<CLS_ConfigPlantillaInfo>();
            // Six template rows get IdPlantilla 0 through 5. Their day limits, along with the
            // header tolerances and dates, are left at the defaults of their Info classes.
            for (int i = 0; i < 6; i++)
                config.Plantillas.Add(new CLS_ConfigPlantillaInfo { IdPlantilla = i });

            // The id returned by the insert is stored on the object, so the caller holds the
            // configuration together with its key without reading it back.
            config.Id = dal.InsertConfig(config);
            return config;
        }
    }
}
