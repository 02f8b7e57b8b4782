/*
 * Maps the base DescripcionEspecifica field names to SAT-suffixed constants. Each of the five
 * overrides returns a value from the nested Fields class, so callers that use the base FieldNames
 * type get the SAT names.
 */
using LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Complementos.ComercioExterior
{
    public class CLS_DescripcionEspecificaSATFieldNames: Guardata.Core.EntityObjects.Complementos.CLS_DescripcionEspecifica.FieldNames
    {
        /// <summary>
        /// For example, Marca resolves to "MarcaSAT" when read through a base-class reference.
        /// </summary>
        public override string Marca => Fields.Marca;

        public override string Modelo => Fields.Modelo;

        public override string SubModelo => Fields.SubModelo;

        public override string NumeroSerie => Fields.NumeroSerie;

        public override string OperacionId => Fields.OperacionId;

        /// <summary>
        /// These are const strings, so C# compiles them into the code of any assembly that uses
        /// them.
        /// </summary>
        public class Fields
        {
            public const string Marca = "MarcaSAT";
            public const string Modelo = "ModeloSAT";
            public const string SubModelo = "SubModeloSAT";
            public const string NumeroSerie = "NumeroSerieSAT";
            /// <summary>
            /// OperacionIdSAT has the same value as the OperacionId constants in the other SAT
            /// field-name classes.
            /// </summary>
            public const string OperacionId = "OperacionIdSAT";
        }
    }
}
