using System;
using System.Collections.Generic;
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.SATWSProcess;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.SATWSProcess
{
    /// <summary>
    /// Reglas de negocio de los paquetes descargados del SAT. El acceso a datos es el de
    /// DownloadInfoRepository (libro de descargas).
    /// </summary>
    public class CLS_Descarga_BAL
    {
        #region Atributos privados
        private DownloadInfoRepository dal = new DownloadInfoRepository();
        #endregion

        #region Métodos de selección

        /// <summary>
        /// Descargas que cumplen la condición indicada (texto "where ..." de SQL).
        /// </summary>
        public List<CLS_DescargaInfo> GetEntityObjectByFilter(string condicion)
        {
            return dal.GetDownloadInfosWhere(condicion);
        }

        #endregion

        #region Métodos inserción y actualización

        /// <summary>
        /// Inserta la descarga (Id 0) o la actualiza; regresa su Id.
        /// </summary>
        public int Save(CLS_DescargaInfo descarga)
        {
            return descarga.Id > 0 ? dal.UpdateDownloadInfo(descarga) : dal.InsertDownloadInfo(descarga);
        }

        #endregion

        #region Estructura del libro

        /// <summary>
        /// Obtiene la estructura del libro eBook de descargas, con los mismos nombres de campo que
        /// usa el repositorio.
        /// </summary>
        public CLS_BookStructure GetBookStructure(string AssemblyName)
        {
            try
            {
                string[,] campos =
                {
                    { StringResources.a(87608522), "TEXTBOX" }, { StringResources.a(87665374), "TEXTBOX" },
                    { StringResources.a(87609190), "TEXTBOX" }, { StringResources.a(87609301), "TEXTBOX" },
                    { StringResources.a(87609284), "TEXTBOXMULTILINE" }, { StringResources.a(87665426), "Int" },
                    { StringResources.a(87665507), "TEXTBOX" }, { StringResources.a(87665474), "TEXTBOXMULTILINE" }
                };

                CLS_Template loTemplate = new CLS_Template();
                loTemplate.Description = StringResources.a(87665325);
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
                lxoBookInfo.Name = StringResources.a(87665325);
                lxoBookInfo.Description = "Paquetes descargados del SAT";
                lxoBookInfo.IsForModule = true;

                return new CLS_BookStructure(AssemblyName, lxoBookInfo, "Descargas SAT", loTemplate);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Error al crear la estructura del libro eBook.\n\t{0}", ex.Message));
            }
        }

        #endregion
    }
}
