/*
 * Describes the ERP configuration kept in the ConfigERP book: three path strings, a quantity
 * difference and a pending-delivery tolerance as decimals, two dates, and a list of per-template
 * day ranges held as CLS_ConfigPlantillaInfo. The FIELDNAME_ constants give the column names for
 * header and detail, mostly by aliasing the nested FieldNames and
 * CLS_ConfigPlantillaInfo.FieldNames, so a rename there flows into them. The properties only read
 * and write their fields.
 */
namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.ERP
{
    using System;
    using System.Collections.Generic;

    public class CLS_ConfigERPInfo
    {
        private int IdField;

        private string TxtPathField;

        private string ErroresPathField;

        private string ExitososPathField;

        private decimal DiferenciaCantidadesField;

        /// <summary>
        /// DateTime fields start at DateTime.MinValue and decimals at 0 until set, so an unset date
        /// cannot be told apart from a stored MinValue.
        /// </summary>
        private DateTime FechaEntradaVigorField;

        private decimal ToleranciaEntregaPendienteField;

        private DateTime FechaInicioValidacionField;

        /// <summary>
        /// Null until assigned; this class never creates the template list itself.
        /// </summary>
        private List<CLS_ConfigPlantillaInfo> PlantillasField;

        #region Libro de la configuración del ERP

        /// <summary>Nombre del libro de la configuración del ERP.</summary>
        public const string MODULENAME = "ConfigERP";

        /// <summary>Id del encabezado; el detalle de plantillas se liga por la misma columna.</summary>
        public const string FIELDNAME_ID = "Id";
        /// <summary>
        /// These are const values, so other assemblies copy them in at compile time and must be
        /// rebuilt when a referenced FieldNames value changes.
        /// </summary>
        public const string FIELDNAME_TXTPATH = FieldNames.TxtPath;
        public const string FIELDNAME_ERRORESPATH = FieldNames.ErroresPath;
        public const string FIELDNAME_EXITOSOSPATH = FieldNames.ExitososPath;
        /// <summary>
        /// Despite its name, FIELDNAME_DIFERENCIAPRECIOS resolves to the DiferenciaCantidades
        /// column.
        /// </summary>
        public const string FIELDNAME_DIFERENCIAPRECIOS = FieldNames.DiferenciaCantidades;
        public const string FIELDNAME_FECHAENTRADAVIGOR = FieldNames.FechaEntradaVigor;
        public const string FIELDNAME_TOLERANCIAENTREGAPENDIENTE = FieldNames.ToleranciaEntregaPendiente;
        public const string FIELDNAME_FECHAINICIOVALIDACION = FieldNames.FechaInicioValidacion;
        /// <summary>
        /// Detail columns come from CLS_ConfigPlantillaInfo.FieldNames, so FIELDNAME_DIASMINIMOINFO
        /// is DMinimo and FIELDNAME_DIASMAXIMOINFO is DMaximo, not the property names DiasMinimo
        /// and DiasMaximo.
        /// </summary>
        public const string FIELDNAME_IDPLANTILLA = CLS_ConfigPlantillaInfo.FieldNames.IdPlantilla;
        public const string FIELDNAME_DIASMINIMOINFO = CLS_ConfigPlantillaInfo.FieldNames.DiasMinimo;
        public const string FIELDNAME_DIASMAXIMOINFO = CLS_ConfigPlantillaInfo.FieldNames.DiasMaximo;

        #endregion

        public int Id
        {
            get
            {
                return IdField;
            }
            set
            {
                IdField = value;
            }
        }

        public string TxtPath
        {
            get
            {
                return TxtPathField;
            }
            set
            {
                TxtPathField = value;
            }
        }

        public string ErroresPath
        {
            get
            {
                return ErroresPathField;
            }
            set
            {
                ErroresPathField = value;
            }
        }

        public string ExitososPath
        {
            get
            {
                return ExitososPathField;
            }
            set
            {
                ExitososPathField = value;
            }
        }

        public decimal DiferenciaCantidades
        {
            get
            {
                return DiferenciaCantidadesField;
            }
            set
            {
                DiferenciaCantidadesField = value;
            }
        }

        public DateTime FechaEntradaVigor
        {
            get
            {
                return FechaEntradaVigorField;
            }
            set
            {
                FechaEntradaVigorField = value;
            }
        }

        public decimal ToleranciaEntregaPendiente
        {
            get
            {
                return ToleranciaEntregaPendienteField;
            }
            set
            {
                ToleranciaEntregaPendienteField = value;
            }
        }

        public DateTime FechaInicioValidacion
        {
            get
            {
                return FechaInicioValidacionField;
            }
            set
            {
                FechaInicioValidacionField = value;
            }
        }

        public List<CLS_ConfigPlantillaInfo> Plantillas
        {
            get
            {
                return PlantillasField;
            }
            set
            {
                PlantillasField = value;
            }
        }

        /// <summary>
        /// FieldNames.Id is NUM_DOC while FIELDNAME_ID is Id, so the header key has two different
        /// column names and callers must use the constant that matches the table they work with.
        /// </summary>
        public class FieldNames
        {
            public const string Id = "NUM_DOC";

            public const string TxtPath = "TxtPath";

            public const string ErroresPath = "ErroresPath";

            public const string ExitososPath = "ExitososPath";

            public const string DiferenciaCantidades = "DiferenciaCantidades";

            public const string FechaEntradaVigor = "FechaEntradaVigor";

            public const string ToleranciaEntregaPendiente = "ToleranciaEntregaPendiente";

            public const string FechaInicioValidacion = "FechaInicioValidacion";
        }
    }
}
