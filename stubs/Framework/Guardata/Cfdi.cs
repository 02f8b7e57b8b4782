// Stand-in for the host platform's CFDI 3.2 and 3.3 classes (Guardata.Core.EntityObjects.cfdv3_2 and
// cfdv3_3): the nodes of the SAT's public schemas cfdv32.xsd and cfdv33.xsd (namespace
// http://www.sat.gob.mx/cfd/3) that the satellite reads, with their XmlSerializer attributes, so that a
// stamped CFDI file deserializes into them. Catalog values are kept as the text of the file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects
{
    /// <summary>Lectura de un comprobante con XmlSerializer.</summary>
    internal static class CFDSerializer
    {
        public static T Deserialize<T>(string xml)
        {
            using (StringReader reader = new StringReader(xml))
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
        }

        public static T LoadFromFile<T>(string fileName)
        {
            using (FileStream stream = File.OpenRead(fileName))
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
        }
    }
}

namespace LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects.cfdv3_2
{
    /// <summary>Comprobante fiscal digital 3.2.</summary>
    [XmlRoot("Comprobante", Namespace = "http://www.sat.gob.mx/cfd/3")]
    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/cfd/3")]
    public class Comprobante
    {
        public ComprobanteEmisor Emisor { get; set; } = new ComprobanteEmisor();
        public ComprobanteReceptor Receptor { get; set; } = new ComprobanteReceptor();
        [XmlArrayItem("Concepto", IsNullable = false)]
        public List<ComprobanteConcepto> Conceptos { get; set; } = new List<ComprobanteConcepto>();
        public ComprobanteImpuestos Impuestos { get; set; } = new ComprobanteImpuestos();
        public ComprobanteComplemento Complemento { get; set; } = new ComprobanteComplemento();
        [XmlAttribute] public string version { get; set; }
        [XmlAttribute] public string serie { get; set; }
        [XmlAttribute] public string folio { get; set; }
        [XmlAttribute] public DateTime fecha { get; set; }
        [XmlAttribute] public string formaDePago { get; set; }
        [XmlAttribute] public string condicionesDePago { get; set; }
        [XmlAttribute] public decimal subTotal { get; set; }
        [XmlAttribute] public decimal descuento { get; set; }
        [XmlAttribute] public string TipoCambio { get; set; }
        [XmlAttribute] public string Moneda { get; set; }
        [XmlAttribute] public decimal total { get; set; }
        [XmlAttribute] public ComprobanteTipoDeComprobante tipoDeComprobante { get; set; }
        [XmlAttribute] public string metodoDePago { get; set; }
        [XmlAttribute] public string LugarExpedicion { get; set; }

        public static Comprobante Deserialize(string xml) { return CFDSerializer.Deserialize<Comprobante>(xml); }

        public static Comprobante LoadFromFile(string fileName) { return CFDSerializer.LoadFromFile<Comprobante>(fileName); }
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/cfd/3")]
    public enum ComprobanteTipoDeComprobante { ingreso, egreso, traslado }

    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/cfd/3")]
    public class ComprobanteEmisor
    {
        public t_Ubicacion DomicilioFiscal { get; set; } = new t_Ubicacion();
        [XmlAttribute] public string rfc { get; set; }
        [XmlAttribute] public string nombre { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/cfd/3")]
    public class ComprobanteReceptor
    {
        public t_Ubicacion Domicilio { get; set; } = new t_Ubicacion();
        [XmlAttribute] public string rfc { get; set; }
        [XmlAttribute] public string nombre { get; set; }
    }

    /// <summary>Domicilio (tipo t_Ubicacion del esquema).</summary>
    [XmlType(Namespace = "http://www.sat.gob.mx/cfd/3")]
    public class t_Ubicacion
    {
        [XmlAttribute] public string calle { get; set; }
        [XmlAttribute] public string noExterior { get; set; }
        [XmlAttribute] public string noInterior { get; set; }
        [XmlAttribute] public string colonia { get; set; }
        [XmlAttribute] public string localidad { get; set; }
        [XmlAttribute] public string referencia { get; set; }
        [XmlAttribute] public string municipio { get; set; }
        [XmlAttribute] public string estado { get; set; }
        [XmlAttribute] public string pais { get; set; }
        [XmlAttribute] public string codigoPostal { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/cfd/3")]
    public class ComprobanteConcepto
    {
        [XmlAttribute] public decimal cantidad { get; set; }
        [XmlAttribute] public string unidad { get; set; }
        [XmlAttribute] public string noIdentificacion { get; set; }
        [XmlAttribute] public string descripcion { get; set; }
        [XmlAttribute] public decimal valorUnitario { get; set; }
        [XmlAttribute] public decimal importe { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/cfd/3")]
    public class ComprobanteImpuestos
    {
        [XmlArrayItem("Retencion", IsNullable = false)]
        public List<ComprobanteImpuestosRetencion> Retenciones { get; set; } = new List<ComprobanteImpuestosRetencion>();
        [XmlArrayItem("Traslado", IsNullable = false)]
        public List<ComprobanteImpuestosTraslado> Traslados { get; set; } = new List<ComprobanteImpuestosTraslado>();
        [XmlAttribute] public decimal totalImpuestosRetenidos { get; set; }
        [XmlAttribute] public decimal totalImpuestosTrasladados { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/cfd/3")]
    public class ComprobanteImpuestosRetencion
    {
        [XmlAttribute] public string impuesto { get; set; }
        [XmlAttribute] public decimal importe { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/cfd/3")]
    public class ComprobanteImpuestosTraslado
    {
        [XmlAttribute] public ComprobanteImpuestosTrasladoImpuesto impuesto { get; set; }
        [XmlAttribute] public decimal tasa { get; set; }
        [XmlAttribute] public decimal importe { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/cfd/3")]
    public enum ComprobanteImpuestosTrasladoImpuesto { IVA, IEPS }

    /// <summary>Tipo de factor del impuesto (catalogo c_TipoFactor).</summary>
    [XmlType(Namespace = "http://www.sat.gob.mx/sitio_internet/cfd/catalogos")]
    public enum c_TipoFactor { Tasa, Cuota, Exento }

    /// <summary>Tipo de comprobante (catalogo c_TipoDeComprobante): el nombre es el que compara el complemento, el valor XML la clave del SAT.</summary>
    [XmlType(Namespace = "http://www.sat.gob.mx/sitio_internet/cfd/catalogos")]
    public enum c_TipoDeComprobante { [XmlEnum("I")] Ingreso, [XmlEnum("E")] Egreso, [XmlEnum("T")] Traslado, [XmlEnum("N")] Nómina, [XmlEnum("P")] Págo }

    /// <summary>Impuesto (catalogo c_Impuesto): el nombre es el que compara el complemento, el valor XML la clave del SAT.</summary>
    [XmlType(Namespace = "http://www.sat.gob.mx/sitio_internet/cfd/catalogos")]
    public enum c_Impuesto { [XmlEnum("001")] ISR, [XmlEnum("002")] IVA, [XmlEnum("003")] IEPS }

    /// <summary>Complementos del comprobante (timbre, nomina, pagos...) como nodos XML.</summary>
    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/cfd/3")]
    public class ComprobanteComplemento
    {
        [XmlAnyElement]
        public List<XmlElement> Any { get; set; } = new List<XmlElement>();
    }
}

namespace LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects.cfdv3_3
{
    /// <summary>Comprobante fiscal digital 3.3.</summary>
    [XmlRoot("Comprobante", Namespace = "http://www.sat.gob.mx/cfd/3")]
    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/cfd/3")]
    public class Comprobante
    {
        public ComprobanteCfdiRelacionados CfdiRelacionados { get; set; } = new ComprobanteCfdiRelacionados();
        public ComprobanteEmisor Emisor { get; set; } = new ComprobanteEmisor();
        public ComprobanteReceptor Receptor { get; set; } = new ComprobanteReceptor();
        [XmlArrayItem("Concepto", IsNullable = false)]
        public List<ComprobanteConcepto> Conceptos { get; set; } = new List<ComprobanteConcepto>();
        public ComprobanteImpuestos Impuestos { get; set; } = new ComprobanteImpuestos();
        public ComprobanteComplemento Complemento { get; set; } = new ComprobanteComplemento();
        [XmlAttribute] public string Version { get; set; }
        [XmlAttribute] public string Serie { get; set; }
        [XmlAttribute] public string Folio { get; set; }
        [XmlAttribute] public DateTime Fecha { get; set; }
        [XmlAttribute] public string Sello { get; set; }
        [XmlAttribute] public string FormaPago { get; set; }
        [XmlAttribute] public string NoCertificado { get; set; }
        [XmlAttribute] public string CondicionesDePago { get; set; }
        [XmlAttribute] public decimal SubTotal { get; set; }
        [XmlAttribute] public decimal Descuento { get; set; }
        [XmlAttribute] public string Moneda { get; set; }
        [XmlAttribute] public decimal TipoCambio { get; set; }
        [XmlAttribute] public decimal Total { get; set; }
        [XmlAttribute] public c_TipoDeComprobante TipoDeComprobante { get; set; }
        [XmlAttribute] public string MetodoPago { get; set; }
        [XmlAttribute] public string LugarExpedicion { get; set; }
        [XmlAttribute] public string Confirmacion { get; set; }

        public static Comprobante Deserialize(string xml) { return CFDSerializer.Deserialize<Comprobante>(xml); }

        public static Comprobante LoadFromFile(string fileName) { return CFDSerializer.LoadFromFile<Comprobante>(fileName); }
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/cfd/3")]
    public class ComprobanteCfdiRelacionados
    {
        [XmlElement("CfdiRelacionado")]
        public List<ComprobanteCfdiRelacionadosCfdiRelacionado> CfdiRelacionado { get; set; } = new List<ComprobanteCfdiRelacionadosCfdiRelacionado>();
        [XmlAttribute] public string TipoRelacion { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/cfd/3")]
    public class ComprobanteCfdiRelacionadosCfdiRelacionado
    {
        [XmlAttribute] public string UUID { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/cfd/3")]
    public class ComprobanteEmisor
    {
        [XmlAttribute] public string Rfc { get; set; }
        [XmlAttribute] public string Nombre { get; set; }
        [XmlAttribute] public string RegimenFiscal { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/cfd/3")]
    public class ComprobanteReceptor
    {
        [XmlAttribute] public string Rfc { get; set; }
        [XmlAttribute] public string Nombre { get; set; }
        [XmlAttribute] public string ResidenciaFiscal { get; set; }
        [XmlAttribute] public string NumRegIdTrib { get; set; }
        [XmlAttribute] public string UsoCFDI { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/cfd/3")]
    public class ComprobanteConcepto
    {
        public ComprobanteConceptoImpuestos Impuestos { get; set; } = new ComprobanteConceptoImpuestos();
        [XmlAttribute] public string ClaveProdServ { get; set; }
        [XmlAttribute] public string NoIdentificacion { get; set; }
        [XmlAttribute] public decimal Cantidad { get; set; }
        [XmlAttribute] public string ClaveUnidad { get; set; }
        [XmlAttribute] public string Unidad { get; set; }
        [XmlAttribute] public string Descripcion { get; set; }
        [XmlAttribute] public decimal ValorUnitario { get; set; }
        [XmlAttribute] public decimal Importe { get; set; }
        [XmlAttribute] public decimal Descuento { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/cfd/3")]
    public class ComprobanteConceptoImpuestos
    {
        [XmlArrayItem("Traslado", IsNullable = false)]
        public List<ComprobanteConceptoImpuestosTraslado> Traslados { get; set; } = new List<ComprobanteConceptoImpuestosTraslado>();
        [XmlArrayItem("Retencion", IsNullable = false)]
        public List<ComprobanteConceptoImpuestosRetencion> Retenciones { get; set; } = new List<ComprobanteConceptoImpuestosRetencion>();
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/cfd/3")]
    public class ComprobanteConceptoImpuestosTraslado
    {
        [XmlAttribute] public decimal Base { get; set; }
        [XmlAttribute] public c_Impuesto Impuesto { get; set; }
        [XmlAttribute] public string TipoFactor { get; set; }
        [XmlAttribute] public decimal TasaOCuota { get; set; }
        [XmlAttribute] public decimal Importe { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/cfd/3")]
    public class ComprobanteConceptoImpuestosRetencion
    {
        [XmlAttribute] public decimal Base { get; set; }
        [XmlAttribute] public c_Impuesto Impuesto { get; set; }
        [XmlAttribute] public string TipoFactor { get; set; }
        [XmlAttribute] public decimal TasaOCuota { get; set; }
        [XmlAttribute] public decimal Importe { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/cfd/3")]
    public class ComprobanteImpuestos
    {
        [XmlArrayItem("Retencion", IsNullable = false)]
        public List<ComprobanteImpuestosRetencion> Retenciones { get; set; } = new List<ComprobanteImpuestosRetencion>();
        [XmlArrayItem("Traslado", IsNullable = false)]
        public List<ComprobanteImpuestosTraslado> Traslados { get; set; } = new List<ComprobanteImpuestosTraslado>();
        [XmlAttribute] public decimal TotalImpuestosRetenidos { get; set; }
        [XmlAttribute] public decimal TotalImpuestosTrasladados { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/cfd/3")]
    public class ComprobanteImpuestosRetencion
    {
        [XmlAttribute] public c_Impuesto Impuesto { get; set; }
        [XmlAttribute] public decimal Importe { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/cfd/3")]
    public class ComprobanteImpuestosTraslado
    {
        [XmlAttribute] public c_Impuesto Impuesto { get; set; }
        [XmlAttribute] public c_TipoFactor TipoFactor { get; set; }
        [XmlAttribute] public decimal TasaOCuota { get; set; }
        [XmlAttribute] public decimal Importe { get; set; }
    }

    /// <summary>Tipo de factor del impuesto (catalogo c_TipoFactor).</summary>
    [XmlType(Namespace = "http://www.sat.gob.mx/sitio_internet/cfd/catalogos")]
    public enum c_TipoFactor { Tasa, Cuota, Exento }

    /// <summary>Tipo de comprobante (catalogo c_TipoDeComprobante): el nombre es el que compara el complemento, el valor XML la clave del SAT.</summary>
    [XmlType(Namespace = "http://www.sat.gob.mx/sitio_internet/cfd/catalogos")]
    public enum c_TipoDeComprobante { [XmlEnum("I")] Ingreso, [XmlEnum("E")] Egreso, [XmlEnum("T")] Traslado, [XmlEnum("N")] Nómina, [XmlEnum("P")] Págo }

    /// <summary>Impuesto (catalogo c_Impuesto): el nombre es el que compara el complemento, el valor XML la clave del SAT.</summary>
    [XmlType(Namespace = "http://www.sat.gob.mx/sitio_internet/cfd/catalogos")]
    public enum c_Impuesto { [XmlEnum("001")] ISR, [XmlEnum("002")] IVA, [XmlEnum("003")] IEPS }

    /// <summary>Complementos del comprobante (timbre, nomina, pagos...) como nodos XML.</summary>
    [XmlType(AnonymousType = true, Namespace = "http://www.sat.gob.mx/cfd/3")]
    public class ComprobanteComplemento
    {
        [XmlAnyElement]
        public List<XmlElement> Any { get; set; } = new List<XmlElement>();
    }
}
