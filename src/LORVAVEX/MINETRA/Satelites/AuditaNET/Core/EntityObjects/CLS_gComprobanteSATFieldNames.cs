using LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects
{
    /// <summary>
    /// Propiedades y métodos para manejar la entidad Comprobante
    /// </summary>
    public class CLS_gComprobanteSATFieldNames : CLS_gComprobanteInfo.FieldNames
    {
        /// <summary>
        /// Nombre de las propiedades en la base de datos
        /// </summary>
        public class DatabaseFieldNames
        {
            /// <summary>
            /// Constants for places that need compile-time values. The overrides below return the
            /// same strings to callers holding a CLS_gComprobanteInfo.FieldNames reference. Change
            /// a column in both places, since nothing ties them together.
            /// </summary>
            public const string Id = "Num_Doc";
            /// <summary>
            /// Most columns are the property name plus SAT; for example, Folio gives FolioSAT. Id,
            /// NoCertificadoSAT, SelloSAT and CfdiRelacionadoTipoRelacion do not follow that rule,
            /// so names cannot be built by appending SAT.
            /// </summary>
            public const string IdgMaestra = "IdgMaestraSAT";
            public const string Serie = "SerieSAT";
            public const string Folio = "FolioSAT";
            public const string UUID = "UUIDSAT";
            /// <summary>
            /// SAT is both prefixed and suffixed here: NoCertificadoSAT becomes
            /// SATNoCertificadoSAT.
            /// </summary>
            public const string NoCertificadoSAT = "SATNoCertificadoSAT";
            public const string FechaTimbrado = "FechaTimbradoSAT";
            public const string Confirmacion = "ConfirmacionSAT";
            /// <summary>
            /// This drops the CfdiRelacionado prefix, unlike CfdiRelacionadoUUID on the next line.
            /// </summary>
            public const string CfdiRelacionadoTipoRelacion = "TipoRelacionSAT";
            public const string CfdiRelacionadoUUID = "CfdiRelacionadoUUIDSAT";
            public const string EmisorRFC = "EmisorRFCSAT";
            public const string EmisorRazonSocial = "EmisorRazonSocialSAT";
            public const string EmisorCalle = "EmisorCalleSAT";
            public const string EmisorNoExterior = "EmisorNoExteriorSAT";
            public const string EmisorColonia = "EmisorColoniaSAT";
            public const string EmisorCodigoPostal = "EmisorCodigoPostalSAT";
            public const string EmisorMunicipio = "EmisorMunicipioSAT";
            public const string EmisorEstado = "EmisorEstadoSAT";
            public const string EmisorPais = "EmisorPaisSAT";
            public const string ReceptorRFC = "ReceptorRFCSAT";
            public const string ReceptorRazonSocial = "ReceptorRazonSocialSAT";
            public const string ReceptorCalle = "ReceptorCalleSAT";
            public const string ReceptorNoExterior = "ReceptorNoExteriorSAT";
            public const string ReceptorColonia = "ReceptorColoniaSAT";
            public const string ReceptorCodigoPostal = "ReceptorCodigoPostalSAT";
            public const string ReceptorMunicipio = "ReceptorMunicipioSAT";
            public const string ReceptorEstado = "ReceptorEstadoSAT";
            public const string ReceptorPais = "ReceptorPaisSAT";
            /// <summary>
            /// The lower-case f in Residenciafiscal matches the base member. The override below
            /// must keep that spelling or it will not compile.
            /// </summary>
            public const string ReceptorResidenciafiscal = "ReceptorResidenciafiscalSAT";
            public const string ReceptorNumRegIdTrib = "ReceptorNumRegIdTribSAT";
            public const string ReceptorUsoCFDI = "ReceptorUsoCFDISAT";
            public const string CondicionesDePago = "CondicionesDePagoSAT";
            public const string FormaDePago = "FormaDePagoSAT";
            public const string CantidadConLetra = "CantidadConLetraSAT";
            public const string Subtotal = "SubtotalSAT";
            public const string Descuento = "DescuentoSAT";
            public const string Iva = "IvaSAT";
            public const string Total = "TotalSAT";
            public const string SelloCFD = "SelloCFDSAT";
            /// <summary>
            /// SelloSAT becomes SATSelloSAT, the same prefix-and-suffix form as the certificate
            /// number. SelloCFD above follows the plain rule.
            /// </summary>
            public const string SelloSAT = "SATSelloSAT";
        }

        /// <summary>
        /// Constante de nombre de propiedad de Cantidad con letra
        /// </summary>
        public override string CantidadConLetra
        {
            // Each override must match a virtual or abstract member of the base class by exact
            // name. A misspelled name fails to compile instead of adding a new property. A base
            // member not overridden here keeps the value the base class returns.
            get { return "CantidadConLetraSAT"; }
        }
        /// <summary>
        /// Constante de nombre de propiedad de condiciones de pago
        /// </summary>
        public override string CondicionesDePago
        {
            get { return "CondicionesDePagoSAT"; }
        }
        
        /// <summary>
        /// Constante de nombre de propiedad de descuento
        /// </summary>
        public override string Descuento
        {
            get { return "DescuentoSAT"; }
        }

        /// <summary>
        /// Constante de nombre de propiedad de emisor Calle
        /// </summary>
        public override string EmisorCalle
        {
            get { return "EmisorCalleSAT"; }
        }
        /// <summary>
        /// Constante de nombre de propiedad de emisor Codigo Postal
        /// </summary>
        public override string EmisorCodigoPostal
        {
            get { return "EmisorCodigoPostalSAT"; }
        }
        /// <summary>
        /// Constante de nombre de propiedad de emisor Colonia
        /// </summary>
        public override string EmisorColonia
        {
            get { return "EmisorColoniaSAT"; }
        }
        /// <summary>
        /// Constante de nombre de propiedad de emisor Estado
        /// </summary>
        public override string EmisorEstado
        {
            get { return "EmisorEstadoSAT"; }
        }
        /// <summary>
        /// Constante de nombre de propiedad de emisor Municipio
        /// </summary>
        public override string EmisorMunicipio
        {
            get { return "EmisorMunicipioSAT"; }
        }
        /// <summary>
        /// Constante de nombre de propiedad de emisor No. Exterior
        /// </summary>
        public override string EmisorNoExterior
        {
            get { return "EmisorNoExteriorSAT"; }
        }
        /// <summary>
        /// Constante de nombre de propiedad de emisor Pais
        /// </summary>
        public override string EmisorPais
        {
            get { return "EmisorPaisSAT"; }
        }
        /// <summary>
        /// Constante de nombre de propiedad de emisor Razon Social
        /// </summary>
        public override string EmisorRazonSocial
        {
            get { return "EmisorRazonSocialSAT"; }
        }
        /// <summary>
        /// Constante de nombre de propiedad de emisor RFC
        /// </summary>
        public override string EmisorRFC
        {
            get { return "EmisorRFCSAT"; }
        }
        
        /// <summary>
        /// Constante de nombre de propiedad de Fecha Timbrado
        /// </summary>
        public override string FechaTimbrado
        {
            get { return "FechaTimbradoSAT"; }
        }
        /// <summary>
        /// Constante de nombre de propiedad de Folio
        /// </summary>
        public override string Folio
        {
            get { return "FolioSAT"; }
        }
        /// <summary>
        /// Constante de nombre de propiedad de forma de pago
        /// </summary>
        public override string FormaDePago
        {
            get { return "FormaDePagoSAT"; }
        }
        /// <summary>
        /// Constante de nombre de propiedad de Id.
        /// </summary>
        public override string Id
        {
            // The key column has no SAT suffix.
            get { return "Num_Doc"; }
        }
        /// <summary>
        /// Constante de nombre de propiedad de IdgMaestra
        /// </summary>
        public override string IdgMaestra
        {
            get { return "IdgMaestraSAT"; }
        }
        /// <summary>
        /// Constante de nombre de propiedad de iva
        /// </summary>
        public override string Iva
        {
            get { return "IvaSAT"; }
        }
        /// <summary>
        /// Constante de nombre de propiedad de NoCertficadoSAT
        /// </summary>
        public override string NoCertificadoSAT
        {
            // The column is SATNoCertificadoSAT, not NoCertificadoSATSAT.
            get { return "SATNoCertificadoSAT"; }
        }

        /// <summary>
        /// Constante de nombre de propiedad de Receptor Calle
        /// </summary>
        public override string ReceptorCalle
        {
            get { return "ReceptorCalleSAT"; }
        }
        /// <summary>
        /// Constante de nombre de propiedad de Receptor Codigo Postal
        /// </summary>
        public override string ReceptorCodigoPostal
        {
            get { return "ReceptorCodigoPostalSAT"; }
        }
        /// <summary>
        /// Constante de nombre de propiedad de Receptor Colonia
        /// </summary>
        public override string ReceptorColonia
        {
            get { return "ReceptorColoniaSAT"; }
        }
        /// <summary>
        /// Constante de nombre de propiedad de Receptor Estado
        /// </summary>
        public override string ReceptorEstado
        {
            get { return "ReceptorEstadoSAT"; }
        }
        /// <summary>
        /// Constante de nombre de propiedad de Receptor Municipio
        /// </summary>
        public override string ReceptorMunicipio
        {
            get { return "ReceptorMunicipioSAT"; }
        }
        /// <summary>
        /// Constante de nombre de propiedad de Receptor No. Exterior
        /// </summary>
        public override string ReceptorNoExterior
        {
            get { return "ReceptorNoExteriorSAT"; }
        }
        /// <summary>
        /// Constante de nombre de propiedad de Receptor Pais
        /// </summary>
        public override string ReceptorPais
        {
            get { return "ReceptorPaisSAT"; }
        }
        /// <summary>
        /// Constante de nombre de propiedad de Receptor Razon Social
        /// </summary>
        public override string ReceptorRazonSocial
        {
            get { return "ReceptorRazonSocialSAT"; }
        }
        /// <summary>
        /// Constante de nombre de propiedad de Receptor RFC
        /// </summary>
        public override string ReceptorRFC
        {
            get { return "ReceptorRFCSAT"; }
        }
        /// <summary>
        /// Constante de nombre de  propiedad de Sello CFD
        /// </summary>
        public override string SelloCFD
        {
            get { return "SelloCFDSAT"; }
        }
        /// <summary>
        /// Constante de nombre de propiedad de Sello SAT
        /// </summary>
        public override string SelloSAT
        {
            // This matches SelloSAT in DatabaseFieldNames, with SAT at both ends.
            get { return "SATSelloSAT"; }
        }

        /// <summary>
        /// Constante de nombre de propiedad de Serie
        /// </summary>
        public override string Serie
        {
            get { return "SerieSAT"; }
        }
        /// <summary>
        /// Constante de nombre de propiedad de Subtotal
        /// </summary>
        public override string Subtotal
        {
            get { return "SubtotalSAT"; }
        }
        /// <summary>
        /// Constante de nombre de propiedad de Total
        /// </summary>
        public override string Total
        {
            get { return "TotalSAT"; }
        }
        /// <summary>
        /// Constante de nombre de propiedad de UUID
        /// </summary>
        public override string UUID
        {
            // This is the invoice's own UUID, kept apart from CfdiRelacionadoUUID below.
            get { return "UUIDSAT"; }
        }

        /// <summary>
        /// Constante de nombre de propiedad de Confirmacion
        /// </summary>
        public override string Confirmacion
        {
            get
            {
                return "ConfirmacionSAT";
            }
        }


        /// <summary>
        /// Constante de nombre de propiedad de TipoRelacion
        /// </summary>
        public override string CfdiRelacionadoTipoRelacion
        {
            get
            {
                // The column name is shorter than the property name; see DatabaseFieldNames.
                return "TipoRelacionSAT";
            }
        }

        /// <summary>
        /// Constante de nombre de propiedad de UUID
        /// </summary>
        public override string CfdiRelacionadoUUID
        {
            get
            {
                // The related UUID has its own column, CfdiRelacionadoUUIDSAT, separate from this
                // invoice's UUIDSAT.
                return "CfdiRelacionadoUUIDSAT";
            }
        }


        /// <summary>
        /// Constante de nombre de propiedad de ReceptorResidenciafiscal
        /// </summary>
        public override string ReceptorResidenciafiscal
        {
            get
            {
                return "ReceptorResidenciafiscalSAT";
            }
        }

        /// <summary>
        /// Constante de nombre de propiedad de ReceptorNumRegIdTrib
        /// </summary>
        public override string ReceptorNumRegIdTrib
        {
            get
            {
                return "ReceptorNumRegIdTribSAT";
            }
        }


        /// <summary>
        /// Constante de nombre de propiedad de ReceptorUsoCFDI
        /// </summary>
        public override string ReceptorUsoCFDI
        {
            get
            {
                return "ReceptorUsoCFDISAT";
            }
        }


    }
}
