using System;
using System.Collections.Generic;
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.SATWSProcess;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.SATWSProcess
{
    /// <summary>
    /// Reglas de negocio de las solicitudes de descarga masiva al SAT. El acceso a datos es el de
    /// SolicitudRepository (libro de solicitudes).
    /// </summary>
    public class CLS_Solicitud_BAL
    {
        #region Atributos privados
        private SolicitudRepository dal = new SolicitudRepository();
        #endregion

        #region Métodos de selección

        /// <summary>
        /// Carga la solicitud con el Id indicado; lanza excepción si no existe.
        /// </summary>
        public CLS_SolicitudInfo GetEntityObject(int id)
        {
            return dal.Load((long)id);
        }

        /// <summary>
        /// Carga la solicitud con el Id indicado de la base de la cadena de conexión; null si no existe.
        /// </summary>
        public CLS_SolicitudInfo GetEntityObject(int id, string connectionString)
        {
            return dal.Load(id, connectionString);
        }

        /// <summary>
        /// Solicitudes con cualquiera de los estatus indicados.
        /// </summary>
        public List<CLS_SolicitudInfo> GetEntityObjectByEstatus(int[] estatus)
        {
            return dal.Load(estatus);
        }

        /// <summary>
        /// Id de una solicitud vigente con los mismos RFC, periodo, tipo y solicitante; 0 si no hay.
        /// </summary>
        public int SolicitudExist(CLS_SolicitudInfo solicitud)
        {
            return dal.BuscarSolicitudExistente(solicitud);
        }

        /// <summary>
        /// Estatus del servidor central equivalente al estatus local de una solicitud ya existente:
        /// una solicitud terminada (importada o recuperada) se debe reenviar; cualquier otra conserva
        /// el nombre de su estatus.
        /// </summary>
        public static string GetEstatusEquivalent(CLS_SolicitudInfo.Estatus estatus)
        {
            switch (estatus)
            {
                case CLS_SolicitudInfo.Estatus.Terminada:
                case CLS_SolicitudInfo.Estatus.Importada:
                case CLS_SolicitudInfo.Estatus.Recuperada:
                    return "SolReenviar";
                default:
                    return estatus.ToString();
            }
        }

        #endregion

        #region Métodos inserción y actualización

        /// <summary>
        /// Inserta la solicitud (Id 0) o la actualiza; regresa su Id.
        /// </summary>
        public int Save(CLS_SolicitudInfo solicitud)
        {
            if (solicitud.Id > 0)
            {
                dal.Update(solicitud);
                return solicitud.Id;
            }
            return dal.Insert(solicitud);
        }

        /// <summary>
        /// Quita la solicitud de la cola de descarga y recorre el orden de las que esperan.
        /// </summary>
        public void RemovePriority(int id)
        {
            dal.ContadorVerificaciones(id);
        }

        #endregion

        #region Estructura del libro

        /// <summary>
        /// Obtiene la estructura del libro eBook de solicitudes.
        /// </summary>
        public CLS_BookStructure GetBookStructure(string AssemblyName)
        {
            try
            {
                string[,] campos =
                {
                    { "FCH_Solicitud", "DATETIME" }, { "FCH_Desde", "DATETIME" }, { "FCH_Hasta", "DATETIME" },
                    { "RFC_Solicitante", "TEXTBOX" }, { "RFC_Emisor", "TEXTBOX" }, { "RFC_Receptor", "TEXTBOX" },
                    { "TipoSolicitud", "TEXTBOX" }, { "IdSolicitud", "TEXTBOX" }, { "COD_Estatus", "TEXTBOX" },
                    { "Mensaje", "TEXTBOXMULTILINE" }, { "NumVerificacionesSAT", "Int" }, { "COD_EstatusAuditaNET", "Int" },
                    { "ORDEN_Cola", "Int" }, { "ImportClientes", "YesNo" }, { "ImportEmpleados", "YesNo" },
                    { "ImportProductos", "YesNo" }, { "ImportProveedores", "YesNo" }, { "ImportEmpleadoVendeProducto", "YesNo" },
                    { "ImportClienteVendeProducto", "YesNo" }, { "Overwrite", "YesNo" }, { "KeepFiles", "YesNo" },
                    { "NumeroCFDIs", "Int" }, { "VerReporte", "YesNo" }
                };

                CLS_Template loTemplate = new CLS_Template();
                loTemplate.Description = StringResources.a(87576830);
                loTemplate.Version = "1.0.0.1";
                for (int i = 0; i < campos.GetLength(0); i++)
                {
                    loTemplate.Fields.Add(new CLS_Template_Fields
                    {
                        FieldName = campos[i, 0],
                        Description = campos[i, 0],
                        FieldType = campos[i, 1],
                        Length = campos[i, 1] == "TEXTBOXMULTILINE" ? 4000 : 100,
                        SectionType = 'E',
                        TabIndex = i + 1
                    });
                }

                CLS_BookInfo lxoBookInfo = new CLS_BookInfo();
                lxoBookInfo.Name = StringResources.a(87576830);
                lxoBookInfo.Description = "Solicitudes de descarga masiva SAT";
                lxoBookInfo.IsForModule = true;

                return new CLS_BookStructure(AssemblyName, lxoBookInfo, "Solicitudes de descarga SAT", loTemplate);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Error al crear la estructura del libro eBook.\n\t{0}", ex.Message));
            }
        }

        #endregion
    }
}
