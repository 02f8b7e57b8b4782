// Stand-in for the host platform's CFDI reader (Guardata.Core.BusinessLayer.CLS_IoXMLBAL), the base of
// the satellite's importer: it checks and reads a stamped CFDI file, tells its origin for the company,
// reads the local ISH tax and builds the comprobante entity (header, concepts and their taxes).
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects.DefaultBooks;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects;
using cfdv3_2 = LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects.cfdv3_2;
using cfdv3_3 = LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects.cfdv3_3;

namespace LORVAVEX.MINETRA.Satelites.Guardata.Core.BusinessLayer
{
    /// <summary>Lectura de comprobantes fiscales digitales (CFDI 3.2 y 3.3).</summary>
    public class CLS_IoXMLBAL
    {
        private const string NamespaceCFD = "http://www.sat.gob.mx/cfd/3";
        private string _connectionString;

        public string ConnectionString
        {
            get { return Libros.Conexion(_connectionString); }
            set { _connectionString = value; }
        }

        /// <summary>Empresa que importa: define si un comprobante es emitido o recibido.</summary>
        public CLS_CompaniaInfo DalvatixInfo { get; set; }

        /// <summary>Otras empresas cuyos comprobantes emitidos cuentan como propios.</summary>
        public List<CLS_CompConInfo> CompanyList { get; set; }

        /// <summary>Importacion desde el servicio web (sin usuario del host).</summary>
        public bool IsWebImporting { get; set; }

        /// <summary>Datos del ultimo archivo validado: tabla CFDI con uuid, FechaTimbrado, FechaFacturacion y Version.</summary>
        public DataSet ActualDataSet { get; set; }

        public string GetMonthName(DateTime fecha) { return Estructuras.NombreMes(fecha); }

        public string ReadTextFile(string FileName, Encoding encoding = null)
        {
            return encoding == null ? File.ReadAllText(FileName) : File.ReadAllText(FileName, encoding);
        }

        /// <summary>
        /// Verdadero si el archivo es un CFDI (Comprobante del espacio cfd/3) timbrado; deja sus
        /// datos de timbre en ActualDataSet.
        /// </summary>
        public bool IsValid(string FileName)
        {
            XmlDocument doc = new XmlDocument();
            try
            {
                doc.Load(FileName);
            }
            catch (XmlException)
            {
                return false;
            }
            XmlElement timbre = Nodo(doc.DocumentElement, "TimbreFiscalDigital");
            if (doc.DocumentElement.LocalName != "Comprobante" || doc.DocumentElement.NamespaceURI != NamespaceCFD || timbre == null)
                return false;
            DataTable table = new DataTable("CFDI");
            foreach (string column in new[] { "uuid", "FechaTimbrado", "FechaFacturacion", "Version" })
                table.Columns.Add(column);
            table.Rows.Add(Atributo(timbre, "UUID"), Atributo(timbre, "FechaTimbrado"), Atributo(doc.DocumentElement, "Fecha"), Atributo(doc.DocumentElement, "Version"));
            ActualDataSet = new DataSet();
            ActualDataSet.Tables.Add(table);
            return true;
        }

        /// <summary>Quita la addenda del XML del comprobante.</summary>
        public void RemoveAddendaNode(CLS_ComprobanteInfo ComprobanteInfo)
        {
            XmlDocument doc = new XmlDocument { PreserveWhitespace = true };
            doc.LoadXml(ComprobanteInfo.CFDXML);
            foreach (XmlNode addenda in doc.GetElementsByTagName("Addenda", NamespaceCFD).Cast<XmlNode>().ToList())
                addenda.ParentNode.RemoveChild(addenda);
            ComprobanteInfo.CFDXML = doc.OuterXml;
        }

        /// <summary>Origen: "0" emitido por la empresa, "4" nomina, "3" recibido.</summary>
        public string GetComprobanteOrigen(cfdv3_2.Comprobante Comprobante)
        {
            return Origen(Comprobante.Emisor.rfc, Comprobante.Complemento.Any);
        }

        public string GetComprobanteOrigen3_3(cfdv3_3.Comprobante Comprobante)
        {
            return Origen(Comprobante.Emisor.Rfc, Comprobante.Complemento.Any);
        }

        /// <summary>Importe y tasa del impuesto local sobre hospedaje (ISH) del complemento implocal.</summary>
        public void SetImpuestoISH(ref CLS_gMaestraInfo gMaestraInfo, cfdv3_2.Comprobante Comprobante)
        {
            ISH(gMaestraInfo, Comprobante.Complemento.Any);
        }

        public void SetImpuestoISH(ref CLS_gMaestraInfo gMaestraInfo, cfdv3_3.Comprobante Comprobante)
        {
            ISH(gMaestraInfo, Comprobante.Complemento.Any);
        }

        /// <summary>Comprobante con los datos de la maestra.</summary>
        public static CLS_gComprobanteInfo CreategComprobanteObject(CLS_gComprobanteInfo gComprobanteInfo, CLS_gMaestraInfo gMaestraInfo, int IdgMaestra = 0)
        {
            CLS_gComprobanteInfo c = gComprobanteInfo ?? new CLS_gComprobanteInfo();
            c.IdgMaestra = IdgMaestra != 0 ? IdgMaestra : gMaestraInfo.ID;
            c.UUID = gMaestraInfo.uuid;
            c.Serie = gMaestraInfo.Serie;
            c.Folio = gMaestraInfo.Folio;
            c.FormaDePago = gMaestraInfo.FormaDePago;
            c.InvoiceDate = gMaestraInfo.FechaFacturacion;
            c.FechaTimbrado = gMaestraInfo.FechaTimbrado;
            c.Subtotal = gMaestraInfo.Subtotal;
            c.Descuento = gMaestraInfo.Descuento;
            c.Iva = gMaestraInfo.Iva;
            c.Total = gMaestraInfo.Total;
            c.EmisorRFC = gMaestraInfo.RFCEmisor;
            c.EmisorRazonSocial = gMaestraInfo.RazonSocialEmisor;
            c.ReceptorRFC = gMaestraInfo.RFCReceptor;
            c.ReceptorRazonSocial = gMaestraInfo.RazonSocialReceptor;
            return c;
        }

        /// <summary>Comprobante con los datos de un CFDI 3.2 y del timbre de su archivo.</summary>
        public static CLS_gComprobanteInfo CreategComprobanteObject(CLS_gComprobanteInfo gComprobanteInfo, cfdv3_2.Comprobante Comprobante, string FileName)
        {
            CLS_gComprobanteInfo c = gComprobanteInfo ?? new CLS_gComprobanteInfo();
            c.Serie = Comprobante.serie;
            c.Folio = Comprobante.folio;
            c.FormaDePago = Comprobante.formaDePago;
            c.CondicionesDePago = Comprobante.condicionesDePago;
            c.InvoiceDate = Comprobante.fecha;
            c.Subtotal = (double)Comprobante.subTotal;
            c.Descuento = (double)Comprobante.descuento;
            c.Total = (double)Comprobante.total;
            c.Iva = (double)Comprobante.Impuestos.Traslados.Where(t => t.impuesto == cfdv3_2.ComprobanteImpuestosTrasladoImpuesto.IVA).Sum(t => t.importe);
            c.EmisorRFC = Comprobante.Emisor.rfc;
            c.EmisorRazonSocial = Comprobante.Emisor.nombre;
            cfdv3_2.t_Ubicacion e = Comprobante.Emisor.DomicilioFiscal;
            c.EmisorCalle = e.calle; c.EmisorNoExterior = e.noExterior; c.EmisorColonia = e.colonia; c.EmisorMunicipio = e.municipio;
            c.EmisorEstado = e.estado; c.EmisorPais = e.pais; c.EmisorCodigoPostal = e.codigoPostal;
            c.ReceptorRFC = Comprobante.Receptor.rfc;
            c.ReceptorRazonSocial = Comprobante.Receptor.nombre;
            cfdv3_2.t_Ubicacion r = Comprobante.Receptor.Domicilio;
            c.ReceptorCalle = r.calle; c.ReceptorNoExterior = r.noExterior; c.ReceptorColonia = r.colonia; c.ReceptorMunicipio = r.municipio;
            c.ReceptorEstado = r.estado; c.ReceptorPais = r.pais; c.ReceptorCodigoPostal = r.codigoPostal;
            c.Detalle = Comprobante.Conceptos.Select((k, i) => new CLS_gComprobanteDetalleInfo
            {
                Id = i + 1, Cantidad = k.cantidad, Unidad = k.unidad, NoIdentificacion = k.noIdentificacion, Descripcion = k.descripcion, valorUnitario = k.valorUnitario, Importe = k.importe
            }).ToList();
            Timbre(c, FileName);
            return c;
        }

        /// <summary>Comprobante con los datos de un CFDI 3.3 (conceptos con sus impuestos) y del timbre de su archivo.</summary>
        public CLS_gComprobanteInfo CreategComprobanteObject3_3(CLS_gComprobanteInfo gComprobanteInfo, cfdv3_3.Comprobante Comprobante, string FileName)
        {
            CLS_gComprobanteInfo c = gComprobanteInfo ?? new CLS_gComprobanteInfo();
            c.Serie = Comprobante.Serie;
            c.Folio = Comprobante.Folio;
            c.FormaDePago = Comprobante.FormaPago;
            c.CondicionesDePago = Comprobante.CondicionesDePago;
            c.Confirmacion = Comprobante.Confirmacion;
            c.InvoiceDate = Comprobante.Fecha;
            c.Subtotal = (double)Comprobante.SubTotal;
            c.Descuento = (double)Comprobante.Descuento;
            c.Total = (double)Comprobante.Total;
            c.Iva = (double)Comprobante.Impuestos.Traslados.Where(t => t.Impuesto == cfdv3_3.c_Impuesto.IVA).Sum(t => t.Importe);
            c.EmisorRFC = Comprobante.Emisor.Rfc;
            c.EmisorRazonSocial = Comprobante.Emisor.Nombre;
            c.ReceptorRFC = Comprobante.Receptor.Rfc;
            c.ReceptorRazonSocial = Comprobante.Receptor.Nombre;
            c.ReceptorResidenciafiscal = Comprobante.Receptor.ResidenciaFiscal;
            c.ReceptorNumregidtrib = Comprobante.Receptor.NumRegIdTrib;
            c.ReceptorUsoCFDI = Comprobante.Receptor.UsoCFDI;
            c.CfdiRelacionadoTipoRelacion = Comprobante.CfdiRelacionados.TipoRelacion;
            c.CfdiRelacionadoUUID = string.Join(",", Comprobante.CfdiRelacionados.CfdiRelacionado.Select(r => r.UUID));
            c.Detalle = new List<CLS_gComprobanteDetalleInfo>();
            foreach (cfdv3_3.ComprobanteConcepto k in Comprobante.Conceptos)
            {
                CLS_gComprobanteDetalleInfo d = new CLS_gComprobanteDetalleInfo
                {
                    Id = c.Detalle.Count + 1, Cantidad = k.Cantidad, Unidad = k.Unidad, NoIdentificacion = k.NoIdentificacion, Descripcion = k.Descripcion, valorUnitario = k.ValorUnitario,
                    Importe = k.Importe, Clave = k.ClaveProdServ, ClaveProdServ = k.ClaveProdServ, ClaveUnidad = k.ClaveUnidad, DescuentoC = k.Descuento
                };
                var traslado = k.Impuestos.Traslados.FirstOrDefault();
                if (traslado != null)
                {
                    d.Tras_Base = traslado.Base; d.Tras_Impuesto = traslado.Impuesto.ToString(); d.Tras_TipoFactor = traslado.TipoFactor; d.Tras_TasaoCuota = traslado.TasaOCuota; d.Tras_Importe = traslado.Importe;
                }
                d.Tras_Iva = k.Impuestos.Traslados.Where(t => t.Impuesto == cfdv3_3.c_Impuesto.IVA).Sum(t => t.Importe);
                d.Tras_IEPS = k.Impuestos.Traslados.Where(t => t.Impuesto == cfdv3_3.c_Impuesto.IEPS).Sum(t => t.Importe);
                var retencion = k.Impuestos.Retenciones.FirstOrDefault();
                if (retencion != null)
                {
                    d.Ret_Base = retencion.Base; d.Ret_Impuesto = retencion.Impuesto.ToString(); d.Ret_TipoFactor = retencion.TipoFactor; d.Ret_TasaoCuota = retencion.TasaOCuota; d.Ret_Importe = retencion.Importe;
                }
                d.Impuesto = k.Impuestos.Traslados.Select(t => new CLS_ImpuestoProducto_Info { IdDetalle = d.Id, Tipo = "Traslado", Base = t.Base, Impuesto = t.Impuesto.ToString(), TipoFactor = t.TipoFactor, TasaOCuota = t.TasaOCuota, Importe = t.Importe })
                    .Concat(k.Impuestos.Retenciones.Select(t => new CLS_ImpuestoProducto_Info { IdDetalle = d.Id, Tipo = "Retencion", Base = t.Base, Impuesto = t.Impuesto.ToString(), TipoFactor = t.TipoFactor, TasaOCuota = t.TasaOCuota, Importe = t.Importe })).ToList();
                c.Detalle.Add(d);
            }
            Timbre(c, FileName);
            return c;
        }

        /// <summary>UUID, fecha, sellos y certificado del timbre fiscal del archivo.</summary>
        private static void Timbre(CLS_gComprobanteInfo c, string FileName)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(FileName);
            XmlElement timbre = Nodo(doc.DocumentElement, "TimbreFiscalDigital");
            c.SelloCFD = Atributo(doc.DocumentElement, "Sello");
            if (timbre == null)
                return;
            c.UUID = Atributo(timbre, "UUID");
            c.SelloSAT = Atributo(timbre, "SelloSAT");
            c.NoCertificadoSAT = Atributo(timbre, "NoCertificadoSAT");
            DateTime fecha;
            if (DateTime.TryParse(Atributo(timbre, "FechaTimbrado"), CultureInfo.InvariantCulture, DateTimeStyles.None, out fecha))
                c.FechaTimbrado = fecha;
        }

        private string Origen(string rfcEmisor, List<XmlElement> complementos)
        {
            bool propio = DalvatixInfo != null && string.Equals(DalvatixInfo.Rfc, rfcEmisor, StringComparison.OrdinalIgnoreCase)
                || CompanyList != null && CompanyList.Any(e => string.Equals(e.Rfc, rfcEmisor, StringComparison.OrdinalIgnoreCase));
            bool nomina = complementos.Any(e => Nodo(e, "Nomina") != null);
            return nomina ? "4" : propio ? "0" : "3";
        }

        private static void ISH(CLS_gMaestraInfo gMaestraInfo, List<XmlElement> complementos)
        {
            foreach (XmlElement traslado in complementos.SelectMany(e => e.GetElementsByTagName("TrasladosLocales", "http://www.sat.gob.mx/implocal").Cast<XmlElement>()))
            {
                if (!string.Equals(Atributo(traslado, "ImpLocTrasladado"), "ISH", StringComparison.OrdinalIgnoreCase))
                    continue;
                gMaestraInfo.ISHImporte += double.Parse(Atributo(traslado, "Importe") ?? "0", CultureInfo.InvariantCulture);
                gMaestraInfo.ISHPorcentaje = double.Parse(Atributo(traslado, "TasadeTraslado") ?? "0", CultureInfo.InvariantCulture);
            }
        }

        /// <summary>El elemento mismo o su primer descendiente con ese nombre local, o null.</summary>
        private static XmlElement Nodo(XmlElement element, string localName)
        {
            if (element.LocalName == localName)
                return element;
            return element.GetElementsByTagName("*").Cast<XmlElement>().FirstOrDefault(e => e.LocalName == localName);
        }

        /// <summary>Valor del atributo sin distinguir mayusculas (los timbres 1.0 y 1.1 difieren), o null.</summary>
        private static string Atributo(XmlElement element, string name)
        {
            XmlAttribute attribute = element.Attributes.Cast<XmlAttribute>().FirstOrDefault(a => string.Equals(a.LocalName, name, StringComparison.OrdinalIgnoreCase));
            return attribute == null ? null : attribute.Value;
        }
    }
}
