/*
 * Gives each Paper configuration column a second name whose prefix shows the kind of value it
 * holds. Every constant equals the matching key in CLS_ConfPaper_Info.FielNames, imported under
 * the alias F, so renaming a key there renames the column here as well.
 */
using F = LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Paper.CLS_ConfPaper_Info.FielNames;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer.Paper
{
    /// <summary>
    /// Columnas del libro de configuración de Paper (Config_Paper) que usa CLS_ConfPaper_DAL; son
    /// las claves de CLS_ConfPaper_Info.FielNames. Prefijo: I entero, S texto, B indicador, F importe.
    /// </summary>
    public static class CLS_ConfPaper_Constants
    {
        public const string I_Id = F.Id;
        public const string S_DirectoryEntry = F.DirectorioSAP;
        public const string S_DirectoryB2B = F.DirectorioB2B;
        public const string S_DirectoryProcesados = F.DirectorioProcesados;
        /// <summary>
        /// The source key is used exactly as it is spelled there, DirectoarioErrores.
        /// </summary>
        public const string S_DirectoryErrors = F.DirectoarioErrores;
        public const string B_IT_EveryDay = F.TodoslosDias;
        public const string B_IT_To_Monday = F.Lunes;
        public const string B_IT_To_Tuesday = F.Martes;
        public const string B_IT_To_Wednesday = F.Miercoles;
        public const string B_IT_To_Thursday = F.Jueves;
        public const string B_IT_To_Friday = F.Viernes;
        public const string B_IT_To_Saturday = F.Sabado;
        public const string B_IT_To_Sunday = F.Domingo;
        public const string S_IT_Declared_TimeScheduled = F.HoraProgramada;
        /// <summary>
        /// The I_ prefix marks this value as an integer.
        /// </summary>
        public const string I_IT_Declared_Interval = F.IntervalTask;
        public const string S_Paper_DirectoryProcesusb2b = F.DirectorioProcesadosB2B;
        public const string S_Paper_DirectoryErrorsb2b = F.DirectorioErroresB2B;
        /// <summary>
        /// Here the F_ prefix marks an amount and has nothing to do with the alias F used on the
        /// right-hand side.
        /// </summary>
        public const string F_MarginError = F.MargenError;
        public const string F_MarginErrorDocto = F.MargenErrorDocto;
    }
}
