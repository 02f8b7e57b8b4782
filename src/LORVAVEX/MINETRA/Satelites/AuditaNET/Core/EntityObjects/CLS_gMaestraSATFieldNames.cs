/*
 * Supplies SAT-suffixed column names for the entity described by CLS_gMaestraInfo.FieldNames, in
 * two forms that carry the same strings. DataBaseFieldName holds them as compile-time constants,
 * usable wherever C# demands a constant, such as a case label or an attribute argument. The
 * overrides replace the base class's virtual name properties, so code that receives an instance
 * through a base FieldNames reference reads these names without knowing the subclass. Every
 * override returns the same text as its matching constant, so renaming a column means changing
 * both places, or the two forms drift apart.
 */
using System;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects
{
    /// <summary>
    /// Propiedades y métodos para manejar la entidad Maestra
    /// </summary>
    public class CLS_gMaestraSATFieldNames : CLS_gMaestraInfo.FieldNames
    {
        #region Nombres de Campos Base de Datos
        /// <summary>
        /// Nombre de Campos en la Base de Datos
        /// </summary>
        public class DataBaseFieldName
        {
            /// <summary>
            /// The key column keeps the casing Num_doc and has none of the SAT suffix that every
            /// other name here carries.
            /// </summary>
            public const string ID = "Num_doc";
            public const string IdPDF = "IdPDFSAT";
            public const string AgrupacionId = "AgrupacionIdSAT";
            /// <summary>
            /// The column is spelled AnioSAT, without the ñ of the constant name Año. The Año
            /// override returns the same spelling.
            /// </summary>
            public const string Año = "AnioSAT";
            public const string Mes = "MesSAT";
            public const string Cancelado = "CanceladoSAT";
            public const string FechaTimbrado = "FechaTimbradoSAT";
            public const string FechaFacturacion = "FechaFacturacionSAT";
            public const string Origen = "OrigenSAT";
            /// <summary>
            /// The lowercase constant name uuid maps to the upper-case column UUIDSAT.
            /// </summary>
            public const string uuid = "UUIDSAT";
            public const string Serie = "SerieSAT";
            public const string Folio = "FolioSAT";
            public const string RFCEmisor = "RFCEmisorSAT";
            public const string RFCReceptor = "RFCReceptorSAT";
            public const string RazonSocialEmisor = "RazonSocialEmisorSAT";
            public const string RazonSocialReceptor = "RazonSocialReceptorSAT";
            public const string Subtotal = "SubtotalSAT";
            public const string Iva = "IvaSAT";
            public const string Total = "TotalSAT";
            /// <summary>
            /// The constant XML maps to XmlSAT, whose casing differs from the constant name.
            /// </summary>
            public const string XML = "XmlSAT";
            public const string TipoComprobante = "TipoComprobanteSAT";
            public const string Moneda = "MonedaSAT";
            /// <summary>
            /// TipoDeCambio maps to TipoCambioSAT, dropping the De, so this column name cannot be
            /// built by appending SAT to the property name.
            /// </summary>
            public const string TipoDeCambio = "TipoCambioSAT";
            public const string Informacion = "InformacionSAT";
            public const string IsValid = "IsValidSAT";
            public const string ClaveNomina = "ClaveNominaSAT";
            public const string TipoNomina = "TipoNominaSAT";
            public const string PeriodicidadPago = "PeriodicidadPagoSAT";
            public const string FechaPago = "FechaPagoSAT";
            public const string PolizaGenerada = "PolizaGeneradaSAT";
            public const string FechaGeneracionPoliza = "FechaGeneracionPolizaSAT";
            public const string CanceladoContabilizado = "CanceladoContabilizadoSAT";
            public const string AcuseCancelado = "AcuseCanceladoSAT";
            public const string Descuento = "DescuentoSAT";
            public const string ISHPorcentaje = "ISHPorcentajeSAT";
            public const string ISHImporte = "ISHImporteSAT";
            /// <summary>
            /// The constant named Version pairs with the override VersionCFDI, and both give
            /// VersionSAT.
            /// </summary>
            public const string Version = "VersionSAT";
            public const string FormaDePago = "FormaDePagoSAT";
            public const string MetodoDePago = "MetodoDePagoSAT";
            /// <summary>
            /// Names that already end in SAT are not suffixed again, so EstatusSAT and FechaIniSAT
            /// stay as they are.
            /// </summary>
            public const string EstatusSAT = "EstatusSAT";
            public const string FechaIniSAT = "FechaIniSAT";
            /// <summary>
            /// FechaUltSAT maps to FechaActualizacionSAT, so a search for a column by this
            /// constant's name finds nothing.
            /// </summary>
            public const string FechaUltSAT = "FechaActualizacionSAT";
            public const string MontoPago = "MontoPagoSAT";
            public const string FechaCancelacion = "FechaCancelacionSAT";
            public const string FechaCambioEstatus = "FechaCambioEstatusSAT";

            public const string LugarExpedicion = "LugarExpedicionSAT";

            /// <summary>
            /// The SAT suffix sits before the digit, so Observaciones1 becomes ObservacionesSAT1,
            /// not Observaciones1SAT.
            /// </summary>
            public const string Observaciones1 = "ObservacionesSAT1";
            public const string Observaciones2 = "ObservacionesSAT2";
            public const string Observaciones3 = "ObservacionesSAT3";
            public const string Observaciones4 = "ObservacionesSAT4";
            public const string Observaciones5 = "ObservacionesSAT5";

        }
        #endregion


        /// <summary>
        /// Constante de nombre de propiedad para id. de agrupación
        /// </summary>
        public override string AgrupacionId
        {
            get { return "AgrupacionIdSAT"; }
        }
        /// <summary>
        /// Like AgrupacionId above, each override returns a fixed literal and reads no state. An
        /// instance therefore carries no data, and any instance yields the same names.
        /// </summary>
        public override string Cancelado
        {
            get { return "CanceladoSAT"; }
        }
        public override string ClaveNomina
        {
            get { return "ClaveNominaSAT"; }
        }
        /// <summary>
        /// Matches the AnioSAT constant: the property keeps the ñ while the column does not.
        /// </summary>
        public override string Año
        {
            get { return "AnioSAT"; }
        }
        public override string CanceladoContabilizado
        {
            get { return "CanceladoContabilizadoSAT"; }
        }
        public override string FechaFacturacion
        {
            get { return "FechaFacturacionSAT"; }
        }
        public override string FechaGeneracionPoliza
        {
            get { return "FechaGeneracionPolizaSAT"; }
        }
        public override string FechaPago
        {
            get { return "FechaPagoSAT"; }
        }
        public override string FechaTimbrado
        {
            get { return "FechaTimbradoSAT"; }
        }
        public override string Folio
        {
            get { return "FolioSAT"; }
        }
        /// <summary>
        /// Returns Num_doc, the only name in this class with no SAT in it, matching the ID constant
        /// exactly, including its casing.
        /// </summary>
        public override string ID
        {
            get { return "Num_doc"; }
        }
        public override string IdPDF
        {
            get { return "IdPDFSAT"; }
        }
        public override string Informacion
        {
            get { return "InformacionSAT"; }
        }
        public override string IsValid
        {
            get { return "IsValidSAT"; }
        }
        public override string Iva
        {
            get { return "IvaSAT"; }
        }
        public override string Mes
        {
            get { return "MesSAT"; }
        }
        public override string Moneda
        {
            get { return "MonedaSAT"; }
        }
        public override string Origen
        {
            get { return "OrigenSAT"; }
        }
        public override string PeriodicidadPago
        {
            get { return "PeriodicidadPagoSAT"; }
        }
        public override string PolizaGenerada
        {
            get { return "PolizaGeneradaSAT"; }
        }
        public override string RazonSocialEmisor
        {
            get { return "RazonSocialEmisorSAT"; }
        }
        public override string RazonSocialReceptor
        {
            get { return "RazonSocialReceptorSAT"; }
        }
        public override string RFCEmisor
        {
            get { return "RFCEmisorSAT"; }
        }
        public override string RFCReceptor
        {
            get { return "RFCReceptorSAT"; }
        }
        public override string Subtotal
        {
            get { return "SubtotalSAT"; }
        }
        public override string Serie
        {
            get { return "SerieSAT"; }
        }
        public override string TipoComprobante
        {
            get { return "TipoComprobanteSAT"; }
        }
        /// <summary>
        /// Returns TipoCambioSAT, the same text as the TipoDeCambio constant, not TipoDeCambioSAT.
        /// </summary>
        public override string TipoDeCambio
        {
            get { return "TipoCambioSAT"; }
        }
        public override string TipoNomina
        {
            get { return "TipoNominaSAT"; }
        }
        public override string Total
        {
            get { return "TotalSAT"; }
        }
        /// <summary>
        /// The property name uuid is lowercase, so callers going through the base FieldNames must
        /// use that exact casing.
        /// </summary>
        public override string uuid
        {
            get { return "UUIDSAT"; }
        }
        public override string XML
        {
            get { return "XmlSAT"; }
        }
        public override string AcuseCancelado
        {
            get { return "AcuseCanceladoSAT"; }
        }
        public override string Descuento
        {
            get { return "DescuentoSAT"; }
        }
        public override string ISHPorcentaje
        {
            get { return "ISHPorcentajeSAT"; }
        }
        public override string ISHImporte
        {
            get { return "ISHImporteSAT"; }
        }
        /// <summary>
        /// Through a base reference this name is reached as VersionCFDI, not Version, although the
        /// column is VersionSAT.
        /// </summary>
        public override string VersionCFDI
        {
            get { return "VersionSAT"; }
        }
        public override string FormaDePago
        {
            get { return "FormaDePagoSAT"; }
        }
        public override string MetodoDePago
        {
            get { return "MetodoDePagoSAT"; }
        }

        /// <summary>
        /// Returns its own property name unchanged, as FechaIniSAT below does.
        /// </summary>
        public override string EstatusSAT
        {
            get { return "EstatusSAT"; }
        }
        public override string FechaIniSAT
        {
            get { return "FechaIniSAT"; }
        }
        /// <summary>
        /// Returns FechaActualizacionSAT, so the name FechaUltSAT, shared by the property and the
        /// constant, does not appear in the column name.
        /// </summary>
        public override string FechaUltSAT
        {
            get { return "FechaActualizacionSAT"; }
        }
        public override string MontoPago
        {
            get { return "MontoPagoSAT"; }
        }
        public override string FechaCancelacion
        {
            get { return "FechaCancelacionSAT"; }
        }
        public override string FechaCambioEstatus
        {
            get { return "FechaCambioEstatusSAT"; }
        }
        /// <summary>
        /// Same text as the LugarExpedicion constant. CLS_SucursalInfo uses the unsuffixed column
        /// name LugarExpedicion for its own field.
        /// </summary>
        public override string LugarExpedicion
        {
            get
            {
                return "LugarExpedicionSAT";
            }
        }

        /// <summary>
        /// Each of the five Observaciones overrides returns ObservacionesSAT followed by its own
        /// digit, matching the constants of the same names.
        /// </summary>
        public override string Observaciones1
        {
            get
            {
                return "ObservacionesSAT1";
            }
        }

        public override string Observaciones2
        {
            get
            {
                return "ObservacionesSAT2";
            }
        }

        public override string Observaciones3
        {
            get
            {
                return "ObservacionesSAT3";
            }
        }

        public override string Observaciones4
        {
            get
            {
                return "ObservacionesSAT4";
            }
        }

        /// <summary>
        /// The last of the five: Observaciones5 returns ObservacionesSAT5, the same text as its
        /// constant.
        /// </summary>
        public override string Observaciones5
        {
            get
            {
                return "ObservacionesSAT5";
            }
        }
    }
}
