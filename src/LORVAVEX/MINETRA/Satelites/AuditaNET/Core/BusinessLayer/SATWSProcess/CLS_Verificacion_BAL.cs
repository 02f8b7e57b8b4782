using System;
using System.Collections;
using System.Data;
using System.Text.RegularExpressions;
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.SATWSProcess;
using LORVAVEX.PROCNASA.DataAccess;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.SATWSProcess
{
    /// <summary>
    /// Reglas de negocio del historial de verificaciones de solicitudes al SAT (libro
    /// "Verificacion", con los Id de paquete como renglones de detalle). El acceso a datos es el de
    /// VerificationRepository.
    /// </summary>
    public class CLS_Verificacion_BAL
    {
        #region Atributos privados
        private VerificationRepository dal = new VerificationRepository();
        #endregion

        #region Atributos públicos

        /// <summary>
        /// Columna que guarda el Id de la solicitud del SAT.
        /// </summary>
        public string EntityId
        {
            get { return CLS_VerificacionInfo.FieldNames.IdSolicitud; }
        }

        #endregion

        #region Métodos de selección

        /// <summary>
        /// Última verificación (mayor Id) de la solicitud del filtro, con sus paquetes; null si no
        /// hay. El filtro nombra el Id de la solicitud como EntityId ("IdSolicitud LIKE 'id'") o
        /// como "tblSWSAT_Solicitudes_Id=id": los dos son la columna EntityId, y el Id va como
        /// parámetro.
        /// </summary>
        public CLS_VerificacionInfo GetEntityObjectByFilter(string filtro)
        {
            Match condicion = Regex.Match(filtro ?? string.Empty, @"^\s*(?:" + EntityId + @"|tblSWSAT_Solicitudes_Id)\s*(?:=|LIKE)\s*'?(.*?)'?\s*$", RegexOptions.IgnoreCase);
            if (!condicion.Success)
                throw new ArgumentException("Filtro de verificación no válido: " + filtro);
            DataTable tabla = SqlHelper.ExecuteDatatable(string.Format("SELECT * FROM {0} WHERE {1} = @IdSolicitud ORDER BY Id DESC", dal.Master.GetHeaderTableName("Verificacion"), EntityId),
                new Hashtable { { "@IdSolicitud", condicion.Groups[1].Value.Replace("''", "'") } }, dal.GetConnectionString(), 0);
            return tabla != null && tabla.Rows.Count > 0 ? dal.MapVerification(tabla.Rows[0]) : null;
        }

        #endregion

        #region Métodos inserción y actualización

        /// <summary>
        /// Inserta la verificación (Id 0) o la actualiza; regresa su Id.
        /// </summary>
        public int Save(CLS_VerificacionInfo verificacion)
        {
            return verificacion.Id > 0 ? dal.UpdateVerification(verificacion) : dal.InsertVerification(verificacion);
        }

        /// <summary>
        /// Ajuste de la tabla por SQL al instalar: borra los encabezados que quedaron sin paquetes.
        /// </summary>
        public void AlterFieldsBySQL()
        {
            dal.ClearPackageIds();
        }

        #endregion

        #region Estructura del libro

        /// <summary>
        /// Obtiene la estructura del libro eBook de verificaciones.
        /// </summary>
        public CLS_BookStructure GetBookStructure(string AssemblyName)
        {
            try
            {
                string[,] campos =
                {
                    { CLS_VerificacionInfo.FieldNames.IdSolicitud, "TEXTBOX" }, { CLS_VerificacionInfo.FieldNames.RFCSolicitante, "TEXTBOX" },
                    { CLS_VerificacionInfo.FieldNames.IdsPaquete, "TEXTBOXMULTILINE" }, { CLS_VerificacionInfo.FieldNames.NumeroCFDIs, "Int" },
                    { CLS_VerificacionInfo.FieldNames.EstadoSolicitud, "TEXTBOX" }, { CLS_VerificacionInfo.FieldNames.CodigoEstadoSolicitud, "TEXTBOX" },
                    { CLS_VerificacionInfo.FieldNames.CodEstatus, "TEXTBOX" }, { CLS_VerificacionInfo.FieldNames.Mensaje, "TEXTBOXMULTILINE" },
                    { CLS_VerificacionInfo.FieldNames.EstatusAuditaNET, "Int" }, { CLS_PaqueteInfo.FieldNames.IdPaquete, "TEXTBOX" }
                };

                CLS_Template loTemplate = new CLS_Template();
                loTemplate.Description = "Verificacion";
                loTemplate.Version = "1.0.0.1";
                for (int i = 0; i < campos.GetLength(0); i++)
                {
                    loTemplate.Fields.Add(new CLS_Template_Fields
                    {
                        FieldName = campos[i, 0],
                        Description = campos[i, 0],
                        FieldType = campos[i, 1],
                        Length = campos[i, 1] == "TEXTBOXMULTILINE" ? 4000 : 100,
                        // El Id de paquete va en el detalle: un renglón por paquete.
                        SectionType = campos[i, 0] == CLS_PaqueteInfo.FieldNames.IdPaquete ? 'D' : 'E',
                        TabIndex = i + 1
                    });
                }

                CLS_BookInfo lxoBookInfo = new CLS_BookInfo();
                lxoBookInfo.Name = "Verificacion";
                lxoBookInfo.Description = "Verificaciones de solicitudes de descarga SAT";
                lxoBookInfo.IsForModule = true;

                return new CLS_BookStructure(AssemblyName, lxoBookInfo, "Verificaciones de solicitudes SAT", loTemplate);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Error al crear la estructura del libro eBook.\n\t{0}", ex.Message));
            }
        }

        #endregion
    }
}
