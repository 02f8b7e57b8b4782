using System;
using System.Collections.Generic;
using LORVAVEX.MINETRA.CoreFoundation.CHK_NET.EntityObjects;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.SATWSProcess;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.SATWSProcess;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.Service
{
    public partial class CLS_MonitorSolicitudesCFDI_BAL
    {
        /// <summary>
        /// Carga en exitEvents las solicitudes pendientes de verificar ante el SAT (aceptadas, en
        /// proceso o terminadas) de cada proyecto del archivo de proyectos, cada una con su
        /// ProjectId. Un proyecto que falla se registra en el log y se omite.
        /// </summary>
        private void CargarSolicitudes()
        {
            List<CLS_SolicitudInfo> solicitudes = new List<CLS_SolicitudInfo>();
            int[] pendientes = new int[] { (int)CLS_SolicitudInfo.Estatus.Aceptada, (int)CLS_SolicitudInfo.Estatus.EnProceso, (int)CLS_SolicitudInfo.Estatus.Terminada };

            foreach (CLS_ProjectInfo proyecto in DeserializeProjects() ?? new List<CLS_ProjectInfo>())
            {
                try
                {
                    SetProjectConfig(proyecto.Id);
                    foreach (CLS_SolicitudInfo solicitud in new CLS_Solicitud_BAL().GetEntityObjectByEstatus(pendientes))
                    {
                        solicitud.ProjectId = proyecto.Id;
                        solicitudes.Add(solicitud);
                    }
                }
                catch (Exception ex)
                {
                    Log(string.Format("[CargarSolicitudes] [IdProyecto: {0} | Error: {1}]", proyecto.Id, ex.Message));
                }
            }

            exitEvents = solicitudes;
        }
    }
}
