/*
 * Redirects the foreign-trade field names defined by the base Guardata FieldNames class to a
 * SAT-suffixed set. Each override returns a constant from the nested DataBaseFieldName class. Code
 * that holds a base-class FieldNames reference to an instance of this type gets these names
 * through virtual dispatch, so one routine can read either naming set without knowing which one it
 * has. To add a field, declare the constant and an override that returns it.
 */
using System;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Complementos.ComercioExterior
{
    public class CLS_ComercioExteriorSATFieldNames : Guardata.Core.EntityObjects.Complementos.CLS_ComercioExteriorInfo.FieldNames
    {
        /// <summary>
        /// Every override has the same shape: the base property name maps to the same name with
        /// "SAT" appended. For example, Incoterm returns "IncotermSAT".
        /// </summary>
        public override string CertificadoOrigen => DataBaseFieldName.CertificadoOrigen;

        public override string ClaveDePedimento => DataBaseFieldName.ClaveDePedimento;

        public override string Incoterm => DataBaseFieldName.Incoterm;

        public override string MotivoTraslado => DataBaseFieldName.MotivoTraslado;

        public override string NumCertificadoOrigen => DataBaseFieldName.NumCertificadoOrigen;

        public override string NumeroExportadorConfiable => DataBaseFieldName.NumeroExportadorConfiable;

        public override string Observaciones => DataBaseFieldName.Observaciones;

        public override string OperacionBookId => DataBaseFieldName.OperacionBookId;

        public override string OperacionGenericId => DataBaseFieldName.OperacionGenericId;

        public override string OperacionId => DataBaseFieldName.OperacionId;

        public override string Subdivision => DataBaseFieldName.Subdivision;

        public override string TipoCambioUSD => DataBaseFieldName.TipoCambioUSD;

        public override string TipoOperacion => DataBaseFieldName.TipoOperacion;

        public override string TotalUSD => DataBaseFieldName.TotalUSD;

        /// <summary>
        /// Version returns "VersionSAT". The Pagos field-name classes return the same string for
        /// their own Version property.
        /// </summary>
        public override string Version => DataBaseFieldName.Version;

        /// <summary>
        /// The values are const, so C# compiles them into every assembly that references them.
        /// After changing a value, rebuild those assemblies, or they keep the old string.
        /// </summary>
        public class DataBaseFieldName{
            /// <summary>
            /// ID follows the "NUM_DOC" key used by the other classes. Unlike its neighbours it has
            /// no "SAT" suffix, and no override above returns it.
            /// </summary>
            public const string ID = "NUM_DOC";
            public const string CertificadoOrigen = "CertificadoOrigenSAT";
            public const string ClaveDePedimento = "ClaveDePedimentoSAT";
            public const string Incoterm = "IncotermSAT";
            public const string MotivoTraslado = "MotivoTrasladoSAT";
            public const string NumCertificadoOrigen = "NumCertificadoOrigenSAT";
            public const string NumeroExportadorConfiable = "NumeroExportadorConfiableSAT";
            public const string Observaciones = "ObservacionesSAT";
            public const string OperacionBookId = "OperacionBookIdSAT";
            public const string OperacionGenericId = "OperacionGenericIdSAT";
            public const string OperacionId = "OperacionIdSAT";
            public const string Subdivision = "SubdivisionSAT";
            public const string TipoCambioUSD = "TipoCambioUSDSAT";
            public const string TipoOperacion = "TipoOperacionSAT";
            public const string TotalUSD = "TotalUSDSAT";
            public const string Version = "VersionSAT";
        }
    }
}
