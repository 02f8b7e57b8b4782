/*
 * Maps the customs-related goods fields of the base Mercancia FieldNames class to SAT-suffixed
 * names. Each of the seven overrides returns a constant from the nested Fields class, so callers
 * that use the base type get these names.
 */
using LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Complementos.ComercioExterior
{
    public class CLS_MercanciaSATFieldNames : Guardata.Core.EntityObjects.Complementos.CLS_Mercancia.FieldNames
    {
        /// <summary>
        /// NoIdentificacion returns "NoIdentificacionSAT"; each of the other overrides adds the
        /// same suffix to its own name.
        /// </summary>
        public override string NoIdentificacion => Fields.NoIdentificacion;

        public override string FraccionArancelaria => Fields.FraccionArancelaria;

        public override string CantidadAduana => Fields.CantidadAduana;

        public override string UnidadAduana => Fields.UnidadAduana;

        public override string ValorUnitarioAduana => Fields.ValorUnitarioAduana;

        public override string ValorDolares => Fields.ValorDolares;

        public override string OperacionId => Fields.OperacionId;

        public class Fields
        {
            /// <summary>
            /// Id is spelled "Num_Doc", not "NUM_DOC", and no override here returns it. Any
            /// case-sensitive string comparison treats the two spellings as different names.
            /// </summary>
            public const string Id = "Num_Doc";
            public const string NoIdentificacion = "NoIdentificacionSAT";
            public const string FraccionArancelaria = "FraccionArancelariaSAT";
            public const string CantidadAduana = "CantidadAduanaSAT";
            public const string UnidadAduana = "UnidadAduanaSAT";
            public const string ValorUnitarioAduana = "ValorUnitarioAduanaSAT";
            public const string ValorDolares = "ValorDolaresSAT";
            public const string OperacionId = "OperacionIdSAT";
        }
    }
}
