/*
 * Static helpers that write entries to the Windows event log and manage one Windows service, whose
 * name is built as "{SolutionNamespace}.{ProjectCode}". Install, uninstall, start and stop each
 * run a hidden cmd process with the "runas" verb and block until it exits. Install and uninstall
 * then check installation again to confirm the change took effect. IsServiceInstalled is the
 * shared probe: every other service method calls it first and throws when the current state does
 * not suit the action. Exceptions caught in the service methods are thrown again to the caller.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.ServiceProcess;

using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.Properties;
using LORVAVEX.PROCNASA.GLOBAL;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.Service
{
    using Resources = LORVAVEX.MINETRA.Satelites.AuditaNET.Core.Properties.Resources;
    public class CLS_GeneralFunctions_BAL
    {
        #region Implementacion de métodos públicos estáticos
        public const string ServiceName = "AuditaNetService";
        public static bool EventLogWriteEntry(string msg, EventLogEntryType EntryType)
        {
            // Logs with event id 0.
            return EventLogWriteEntry(msg, EntryType, 0);
        }
        /// <summary>
        /// Creates the source under the log named by Resources.EventRegisterName if it does not
        /// exist yet, then writes the entry. Any failure, such as lacking the rights to create the
        /// source, is printed to the console and returned as false instead of thrown, so callers
        /// can log without a try block.
        /// </summary>
        public static bool EventLogWriteEntry(string msg, EventLogEntryType EntryType, int EventId)
        {
            bool result;
            try
            {
                if (!EventLog.SourceExists(Resources.EventSource))
                {
                    EventLog.CreateEventSource(Resources.EventSource, Resources.EventRegisterName);
                }
                EventLog eventLog = new EventLog(Resources.EventRegisterName)
                {
                    Source = Resources.EventSource,
                    Log = Resources.EventRegisterName
                };

                eventLog.WriteEntry(msg, EntryType, EventId);
                result = true;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error al escribir en el registro de eventos " + ex.Message);
                result = false;
            }
            return result;
        }

        public static void InstallService()
        {
            try
            {
                // For example, namespace "Ns" and project code "P1" give "Ns.P1". Every service
                // method builds the name the same way, so they all address the same service.
                String serviceName = String.Format("{0}.{1}", Global.GlobalResources.SolutionNamespace, CONFIG.ProjectCode);
                if (IsServiceInstalled())
                    throw new Exception("El servicio ya se encuentra instalado.");

                // InstallUtil.exe must sit in the application's base directory. If it is missing,
                // the method throws before any process starts.
                String installUtilPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "InstallUtil.exe");
                if (!File.Exists(installUtilPath))
                    throw new Exception("Microsoft InstallUtil.exe no se encuentra instalado correctamente junto con el proyecto.");

                Process process = new Process();
                process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                process.StartInfo.FileName = "cmd";
                // cmd /c runs the quoted service name as the command and passes it three quoted
                // arguments: the /unattendedInstall flag, the InstallUtil path and the
                // /ProjectCode value.
                process.StartInfo.Arguments = "/c \"" + serviceName + "\" \"/unattendedInstall\" \"" + installUtilPath + "\" \"/ProjectCode=" + CONFIG.ProjectCode + "\"";
                // The "runas" verb requests elevation. The exit code is never read, so the
                // installation check after the wait is the only test of success.
                process.StartInfo.Verb = "runas";

                process.Start();
                // Blocks the calling thread until cmd exits, so the check that follows sees the
                // finished result.
                process.WaitForExit();

                // If the service still does not exist after cmd exits, the method throws. This
                // covers a declined or failed installation.
                if (!IsServiceInstalled())
                    throw new Exception("El servicio no pudo ser instalado. Es posible que el usuario haya cancelado el proceso.");
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public static void UninstallService()
        {
            try
            {
                String serviceName;
                if (!IsServiceInstalled())
                    throw new Exception("El servicio no se encuentra instalado.");

                serviceName = String.Format("{0}.{1}", Global.GlobalResources.SolutionNamespace, CONFIG.ProjectCode);

                Process process = new Process();
                process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                process.StartInfo.FileName = "cmd";
                // sc delete is confirmed afterwards by checking installation again.
                process.StartInfo.Arguments = "/c sc delete " + serviceName;
                process.StartInfo.Verb = "runas";
                process.Start();
                process.WaitForExit();

                if (IsServiceInstalled())
                    throw new Exception("El servicio no pudo ser desinstalado, puede ser que el proceso fue cancelado por el usuario.");
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public static void StartService()
        {
            try
            {
                String serviceName;
                if (!IsServiceInstalled())
                    throw new Exception("El servicio no se encuentra instalado.");

                serviceName = String.Format("{0}.{1}", Global.GlobalResources.SolutionNamespace, CONFIG.ProjectCode);

                Process process = new Process();
                process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                process.StartInfo.FileName = "cmd";
                // Only the start request is issued; nothing here checks the resulting status.
                // Callers can poll IsServiceRunning if they need to know the outcome.
                process.StartInfo.Arguments = "/c sc start " + serviceName;
                process.StartInfo.Verb = "runas";
                process.Start();
                process.WaitForExit();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public static void StopService()
        {
            try
            {
                String serviceName;
                if (!IsServiceInstalled())
                    throw new Exception("El servicio no se encuentra instalado.");

                serviceName = String.Format("{0}.{1}", Global.GlobalResources.SolutionNamespace, CONFIG.ProjectCode);

                Process process = new Process();
                process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                process.StartInfo.FileName = "cmd";
                // As with start, the resulting status is not checked here; IsServiceStopped can be
                // used for that.
                process.StartInfo.Arguments = "/c sc stop " + serviceName;
                process.StartInfo.Verb = "runas";
                process.Start();
                process.WaitForExit();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public static bool IsServiceRunning()
        {
            bool result;

            try
            {
                if (!IsServiceInstalled())
                    throw new Exception("El servicio no se encuentra instalado.");
                // The status is read once. Transitional states such as StartPending or StopPending
                // make both IsServiceRunning and IsServiceStopped return false.
                result = new ServiceController(String.Format("{0}.{1}", Global.GlobalResources.SolutionNamespace, CONFIG.ProjectCode)).Status == ServiceControllerStatus.Running;
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return result;
        }

        public static bool IsServiceStopped()
        {
            bool result;

            try
            {
                if (!IsServiceInstalled())
                    throw new Exception("El servicio no se encuentra instalado.");
                result = new ServiceController(String.Format("{0}.{1}", Global.GlobalResources.SolutionNamespace, CONFIG.ProjectCode)).Status == ServiceControllerStatus.Stopped;
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return result;
        }

        /// <summary>
        /// Reads the service status and treats any exception as "not installed". A missing service
        /// therefore returns false, but so does any other lookup failure, such as an access error.
        /// </summary>
        public static bool IsServiceInstalled()
        {
            bool result;
            try
            {
                ServiceController controller = new ServiceController(String.Format("{0}.{1}", Global.GlobalResources.SolutionNamespace, CONFIG.ProjectCode));
                // The value itself is unused; reading Status forces the lookup that throws when
                // the service does not exist.
                ServiceControllerStatus status = controller.Status;
                result = true;
            }
            catch (Exception)
            {
                result = false;
            }

            return result;
        } 
        #endregion
    }
}
