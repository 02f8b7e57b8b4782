using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects.DefaultBooks;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.BusinessLayer;
using LORVAVEX.PROCNASA.BackgroundTask;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer
{
    /// <summary>
    /// Alimenta los catálogos de clientes, proveedores, empleados, productos, productos por
    /// proveedor y conceptos por trabajador con los terceros y conceptos de los CFDI importados.
    /// ReadXML junta en memoria lo que falta en los catálogos (CLS_AdditionalComponentsBAL);
    /// ImportData guarda los catálogos cuya importación está activada.
    /// </summary>
    public class CLS_UtilImport
    {
        #region Atributos privados
        private CLS_BookDataset clientes, proveedores, empleados, productos, productosProveedor, productosTrabajador;
        #endregion

        #region Atributos públicos
        public CLS_BackgroundCallBack CallBack { get; set; }
        /// <summary>Empresa: el CFDI que ella emite es propio y su receptor es cliente.</summary>
        public CLS_CompaniaInfo CompanyInfo { get; set; }
        public bool ImportClient { get; set; }
        public bool ImportSupplier { get; set; }
        public bool ImportEmployee { get; set; }
        public bool ImportProduct { get; set; }
        public bool ImportSupplierProduct { get; set; }
        public bool ImportEmployeeConcept { get; set; }
        #endregion

        /// <summary>
        /// Lee los terceros y conceptos de un CFDI (texto XML). El origen es nómina (clave 4 de
        /// gOrigen) si trae complemento de nómina, propio (0) si lo emite la empresa, y recibido (3)
        /// en otro caso. Los importadores pasan 0 como segundo valor; no cambia la lectura.
        /// </summary>
        public void ReadXML(string xml, int reservado = 0)
        {
            XDocument documento = XDocument.Parse(xml);
            XElement emisor = documento.Descendants().FirstOrDefault(e => e.Name.LocalName == "Emisor");
            XAttribute rfcEmisor = emisor == null ? null : emisor.Attributes().FirstOrDefault(a => string.Equals(a.Name.LocalName, "Rfc", StringComparison.OrdinalIgnoreCase));
            string origen = documento.Descendants().Any(e => e.Name.LocalName == "Nomina") ? "4"
                : CompanyInfo != null && rfcEmisor != null && string.Equals(rfcEmisor.Value, CompanyInfo.Rfc, StringComparison.OrdinalIgnoreCase) ? "0" : "3";

            // CLS_AdditionalComponentsBAL lee el CFDI de un archivo.
            string archivo = Path.GetTempFileName();
            try
            {
                File.WriteAllText(archivo, xml);
                new CLS_AdditionalComponentsBAL().FillAdditionalBooks(origen, archivo, ref clientes, ref proveedores, ref empleados,
                    ref productos, ref productosProveedor, ref productosTrabajador);
            }
            finally
            {
                File.Delete(archivo);
            }
        }

        /// <summary>
        /// Guarda en sus libros los renglones nuevos de cada catálogo cuya importación está activada.
        /// </summary>
        public void ImportData()
        {
            Guardar(ImportClient, clientes, "clientes");
            Guardar(ImportSupplier, proveedores, "proveedores");
            Guardar(ImportEmployee, empleados, "empleados");
            Guardar(ImportProduct, productos, "productos");
            Guardar(ImportSupplierProduct, productosProveedor, "productos por proveedor");
            Guardar(ImportEmployeeConcept, productosTrabajador, "conceptos por trabajador");
        }

        private void Guardar(bool importar, CLS_BookDataset catalogo, string nombre)
        {
            if (!importar || catalogo == null)
                return;
            if (CallBack != null)
                CallBack.FireEvent(new CLS_BackgroundResponseInfo { MssgGral = "Importando catálogos", MssgDet = "Guardando " + nombre });
            catalogo.Update();
        }
    }
}
