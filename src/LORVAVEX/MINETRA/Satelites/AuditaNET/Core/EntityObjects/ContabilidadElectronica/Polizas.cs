/*
 * Maps the root Polizas document of the period journal schema for XmlSerializer. Its Poliza list
 * holds the entries, each Poliza holds Transaccion items, and those hold the CompNal, CompExt,
 * Cheque and other child lists, so serializing one Polizas object writes the whole tree. Header
 * values such as Version, RFC, Mes, Anio, the request fields and the Sello, noCertificado and
 * Certificado attributes are all strings, copied without checks.
 */
namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.ContabilidadElectronica
{
    using System;
    using System.Collections.Generic;
    using System.Xml;
    using System.Xml.Serialization;

    [XmlRoot(ElementName = "Polizas", Namespace = "http://www.sat.gob.mx/esquemas/ContabilidadE/1_3/PolizasPeriodo")]
    public class Polizas
    {
        [XmlElement(ElementName = "Poliza", Namespace = "http://www.sat.gob.mx/esquemas/ContabilidadE/1_3/PolizasPeriodo")]
        public List<Poliza> Poliza { get; set; }
        /// <summary>
        /// Named xmlns with no namespace, this corresponds to the default namespace declaration on
        /// the root element.
        /// </summary>
        [XmlAttribute(AttributeName = "xmlns")]
        public string Xmlns { get; set; }
        /// <summary>
        /// PLZ and Xsi are placed in the reserved xmlns namespace, so they stand for the xmlns:PLZ
        /// and xmlns:xsi prefix declarations. Their values are namespace URIs, not document data.
        /// </summary>
        [XmlAttribute(AttributeName = "PLZ", Namespace = "http://www.w3.org/2000/xmlns/")]
        public string PLZ { get; set; }
        /// <summary>
        /// Belongs to the XML Schema instance namespace, so it is written as xsi:schemaLocation.
        /// Its value lists pairs of namespace and schema location.
        /// </summary>
        [XmlAttribute(AttributeName = "schemaLocation", Namespace = "http://www.w3.org/2001/XMLSchema-instance")]
        public string SchemaLocation { get; set; }
        [XmlAttribute(AttributeName = "Version")]
        public string Version { get; set; }
        [XmlAttribute(AttributeName = "RFC")]
        public string RFC { get; set; }
        [XmlAttribute(AttributeName = "Mes")]
        public string Mes { get; set; }
        [XmlAttribute(AttributeName = "Anio")]
        public string Anio { get; set; }
        [XmlAttribute(AttributeName = "TipoSolicitud")]
        public string TipoSolicitud { get; set; }
        [XmlAttribute(AttributeName = "NumOrden")]
        public string NumOrden { get; set; }
        [XmlAttribute(AttributeName = "NumTramite")]
        public string NumTramite { get; set; }
        [XmlAttribute(AttributeName = "Sello")]
        public string Sello { get; set; }
        [XmlAttribute(AttributeName = "noCertificado")]
        public string NoCertificado { get; set; }
        [XmlAttribute(AttributeName = "Certificado")]
        public string Certificado { get; set; }
        [XmlAttribute(AttributeName = "xsi", Namespace = "http://www.w3.org/2000/xmlns/")]
        public string Xsi { get; set; }

        public class FieldName
        {
            public const string ID = "NUM_DOC";
            public const string Version = "Version";
            public const string RFC = "RFC";
            public const string Mes = "Mes";
            public const string Anio = "Anio";
            public const string TipoSolicitud = "TipoSolicitud";
            public const string NumOrden = "NumOrden";
            public const string NumTramite = "NumTramite";
            public const string Sello = "Sello";
            public const string noCertificado = "noCertificado";
            public const string Certificado = "Certificado";
        }
    }
}
