/*
 * Exposes tax-per-product operations by forwarding to an AuditaNET CLS_ImpuestoProductoDAL that
 * the class owns. ConnectionString and CallBack store nothing here; they read and write the DAL's
 * own properties. The save methods and the three XML queries pass their arguments straight through
 * to that DAL. GetBookStructure builds the book from the base class's template fields and a fixed
 * catalogue version.
 */
using System;
using System.Data;
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects;
using LORVAVEX.PROCNASA.DataBridge;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.BusinessLayer;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer;
using LORVAVEX.PROCNASA.BackgroundTask;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer
{
    /// <summary>
    /// Extends the Guardata CLS_ImpuestoProducto_BAL; the name differs from the base only by the
    /// missing underscore.
    /// </summary>
    public class CLS_ImpuestoProductoBAL : Guardata.Core.BusinessLayer.CLS_ImpuestoProducto_BAL
    {
        /// <summary>
        /// The version label written into the template in GetBookStructure.
        /// </summary>
        private string _VersionCatalogos = "CQ_BM_IMP_v5.1.1.7";
        /// <summary>
        /// The type is fully qualified to the AuditaNET data layer, and this private instance is
        /// the one every method here talks to.
        /// </summary>
        private AuditaNET.Core.DataLayer.CLS_ImpuestoProductoDAL m_ImpuestoProductoDAL;
        public CLS_ImpuestoProductoBAL()
        {
            // Created once per instance, so connection string and callback settings persist on it
            // across calls.
            this.m_ImpuestoProductoDAL = new AuditaNET.Core.DataLayer.CLS_ImpuestoProductoDAL();
        }

        #region "Properties"
        public string ConnectionString
        {
            // A pure pass-through: the value lives on the DAL, and setting it here changes what
            // the DAL will use on its next call.
            get { return this.m_ImpuestoProductoDAL.ConnectionString; }
            set { this.m_ImpuestoProductoDAL.ConnectionString = value; }
        }

        public PROCNASA.BackgroundTask.CLS_BackgroundCallBack CallBack
        {
            get { return this.m_ImpuestoProductoDAL.CallBack; }
            set { this.m_ImpuestoProductoDAL.CallBack = value; }
        }

        #endregion

        #region "Métodos"

        /// <summary>
        /// Both overloads and the per-concept and same-detail variants hand the DataTable, and the
        /// buffer where one is given, to the DAL unchanged; how buffer is used is up to the DAL.
        /// </summary>
        public void GuardaImpuestosDeLosProductos(System.Data.DataTable dt, int buffer)
        {
            this.m_ImpuestoProductoDAL.GuardaImpuestosDeLosProductos(dt, buffer);
        }

        public void GuardaImpuestosDeLosProductos(System.Data.DataTable dt)
        {
            this.m_ImpuestoProductoDAL.GuardaImpuestosDeLosProductos(dt);
        }

        public void GuardaImpuestosPorConcepto(System.Data.DataTable dt, int buffer)
        {
            this.m_ImpuestoProductoDAL.GuardaImpuestosPorConcepto(dt, buffer);
        }

        public void GuardaImpuestosDeLosProductosMismoDetalle(System.Data.DataTable dt, int buffer)
        {
            this.m_ImpuestoProductoDAL.GuardaImpuestosDeLosProductosMismoDetalle(dt, buffer);
        }

        public void GetImpuestosProductos()
        {
            
        }

        /// <summary>
        /// Obtiene la estructura del libro eBook
        /// </summary>
        /// <returns></returns>
        public override CLS_BookStructure GetBookStructure(string AssemblyName)
        {
            try
            {
                CLS_BookInfo lxoBookInfo = new CLS_BookInfo();
                lxoBookInfo.Description = "Impuestos para los productos";
                // Unlike the group books, this one also records the assembly name as ModuleName.
                lxoBookInfo.ModuleName = AssemblyName;
                lxoBookInfo.IsForModule = true;
                lxoBookInfo.Name = this.m_ImpuestoProductoDAL.BookName;

                CLS_Template loTemplate = new CLS_Template();

                loTemplate.Description = "Estucura de la plantilla actual";
                // Calls the base implementation explicitly, so the field list is whatever
                // CLS_ImpuestoProducto_BAL defines, not a local override.
                loTemplate.Fields = base.GetTemplateFields();
                loTemplate.Version = _VersionCatalogos;

                // Third argument is a fixed description text for the book.
                CLS_BookStructure lxoBookStructure = new CLS_BookStructure(AssemblyName
                                                  , lxoBookInfo
                                                  , "libro con info del contenido de los XML."
                                                  , loTemplate);


                return lxoBookStructure;

            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Error al crear la estructura del libro eBook.\n\t{0}", ex.Message));
            }
        }

        /// <summary>
        /// Método que regresa los XML's para procesar.
        /// </summary>
        /// <param name="Year"></param>
        /// <param name="Month"></param>
        /// <param name="Origin"></param>
        /// <returns></returns>
        public System.Data.DataTable GetXMLs(int Year, int Month, string Origin)
        {
            System.Data.DataTable lodt;

            try
            {

                // Year, month and origin go to the DAL unchecked; any range or format rules are
                // the DAL's.
                lodt = this.m_ImpuestoProductoDAL.GetXMLs(Year, Month, Origin);

                return lodt;
            }
            catch (Exception e)
            {
                // All three query methods wrap failures with the same message, so the text alone
                // does not tell which query failed.
                throw new Exception(string.Format("ERR : Al obtener la tabla de XMLs para importar.\n\t{0}", e.Message));
            }
            finally
            {
            }
        }

        public System.Data.DataTable GetXMLsRangoFecha(string Fhaini, string FhaFin, string Origin)
        {

            System.Data.DataTable lodt;

            try
            {

                // The start and end dates are passed as strings without parsing, so their format
                // must match what the DAL expects.
                lodt = this.m_ImpuestoProductoDAL.GetXMLsRangoFecha(Fhaini, FhaFin, Origin);

                return lodt;
            }
            catch (Exception e)
            {
                throw new Exception(string.Format("ERR : Al obtener la tabla de XMLs para importar.\n\t{0}", e.Message));
            }
            finally
            {
            }
        }

        public System.Data.DataTable GetXMLImport(int Year, int Month, string Origin, string UUIDs)
        {
            System.Data.DataTable lodt;

            try
            {
                // Maps onto the DAL's ObtenerXMLS, passing the UUIDs string as a single value.
                lodt = this.m_ImpuestoProductoDAL.ObtenerXMLS(Year, Month, Origin, UUIDs);

                return lodt;
            }
            catch (Exception e)
            {
                throw new Exception(string.Format("ERR : Al obtener la tabla de XMLs para importar.\n\t{0}", e.Message));
            }
            finally
            {
            }
        }

        #endregion



    }
}
