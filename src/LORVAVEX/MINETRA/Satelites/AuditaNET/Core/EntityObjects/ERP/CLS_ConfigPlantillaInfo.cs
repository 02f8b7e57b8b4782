/*
 * Holds one template's day range, an id with minimum and maximum day counts, as plain int
 * properties; CLS_ConfigERPInfo keeps a list of these and reuses the column names below.
 */
namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.ERP
{
    public class CLS_ConfigPlantillaInfo
    {
        private int IdPlantillaField;

        /// <summary>
        /// Both bounds default to 0, and this class leaves any ordering between minimum and maximum
        /// to the caller.
        /// </summary>
        private int DiasMinimoField;

        private int DiasMaximoField;

        public int IdPlantilla
        {
            get
            {
                return IdPlantillaField;
            }
            set
            {
                IdPlantillaField = value;
            }
        }

        public int DiasMinimo
        {
            get
            {
                return DiasMinimoField;
            }
            set
            {
                DiasMinimoField = value;
            }
        }

        public int DiasMaximo
        {
            get
            {
                return DiasMaximoField;
            }
            set
            {
                DiasMaximoField = value;
            }
        }

        /// <summary>
        /// DiasMinimo and DiasMaximo map to the shorter columns DMinimo and DMaximo.
        /// </summary>
        public class FieldNames
        {
            public const string IdPlantilla = "IdPlantilla";

            public const string DiasMinimo = "DMinimo";

            public const string DiasMaximo = "DMaximo";
        }
    }
}
