/*
 * Overrides every string property of the base FieldNames type that this class redefines, giving
 * each one a fixed value. Each getter returns whatever p.jm yields for its own integer constant,
 * so no property holds state and none depends on another or on call order. Callers reach these
 * values through the base type.
 */
using LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects;

namespace LORVAVEX.MINETRA.Satelites.Guardata.BEPPS
{
    /// <summary>
    /// Being sealed and internal, this class is reached from outside the assembly only through its
    /// base FieldNames type, whose overridable properties it supplies.
    /// </summary>
    internal sealed class ComprobanteDetalleFieldNames : CLS_gComprobanteDetalleInfo.FieldNames
    {

        /// <summary>
        /// Each getter calls p.jm again on every read, because this class caches nothing; callers
        /// that read a name often pay for a call each time.
        /// </summary>
        public override string Cantidad
        {
            get { return p.jm(1386351563); }
        }

        public override string ComprobanteId
        {
            get { return p.jm(1386375109); }
        }

        public override string Descripcion
        {
            get { return p.jm(1386377657); }
        }

        public override string Importe
        {
            get { return p.jm(1386365060); }
        }

        public override string NoIdentificacion
        {
            get { return p.jm(1386351576); }
        }

        public override string Unidad
        {
            get { return p.jm(1386351601); }
        }

        public override string ValorUnitario
        {
            get { return p.jm(1386351612); }
        }

        /// <summary>
        /// Id follows the same pattern as the other properties: only its integer argument differs.
        /// </summary>
        public override string Id
        {
            get { return p.jm(1386306205); }
        }

        public override string Clave
        {
            get { return p.jm(1386351376); }
        }

        public override string ClaveProdServ
        {
            get { return p.jm(1386351396); }
        }

        public override string ClaveUnidad
        {
            get { return p.jm(1386351416); }
        }

        public override string DescuentoC
        {
            get { return p.jm(1386351434); }
        }

        /// <summary>
        /// The Tras_ group and the Ret_ group each override separate base properties, so editing
        /// one constant changes only the string returned by that single property.
        /// </summary>
        public override string Tras_Base
        {
            get { return p.jm(1386351458); }
        }

        public override string Tras_Impuesto
        {
            get { return p.jm(1386351479); }
        }

        public override string Tras_TipoFactor
        {
            get { return p.jm(1386349708); }
        }

        public override string Tras_TasaoCuota
        {
            get { return p.jm(1386349735); }
        }

        public override string Tras_Importe
        {
            get { return p.jm(1386349758); }
        }

        public override string Tras_Iva
        {
            get { return p.jm(1386349780); }
        }

        public override string Tras_IEPS
        {
            get { return p.jm(1386349798); }
        }

        public override string Ret_Base
        {
            get { return p.jm(1386349819); }
        }

        public override string Ret_Impuesto
        {
            get { return p.jm(1386349583); }
        }

        public override string Ret_TipoFactor
        {
            get { return p.jm(1386349607); }
        }

        public override string Ret_TasaoCuota
        {
            get { return p.jm(1386349633); }
        }

        public override string Ret_Importe
        {
            get { return p.jm(1386349659); }
        }

        /// <summary>
        /// Reserved has no fields or methods, only an empty public parameterless constructor.
        /// </summary>
        public sealed class Reserved {
			public Reserved() {
			}
		}
    }
}
