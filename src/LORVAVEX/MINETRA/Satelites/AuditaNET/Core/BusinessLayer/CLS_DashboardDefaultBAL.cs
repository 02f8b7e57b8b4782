/*
 * Makes sure the yearly company-versus-SAT statistic dashboard exists and returns its Id. The
 * record is fetched by its code name, and a new one is built when none is found. Name,
 * description, XML definition from the resources and dashboard type are then set on it, and three
 * required filter questions are prepared. Both are stored only under the condition stated above
 * the save, and the Id that comes back depends on whether the record was new.
 */
using System;
using System.Collections.Generic;
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer.InternalBooks;
using LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects.InternalBooks;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.Properties;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer
{
    public class CLS_DashboardDefaultBAL
    {
        #region Consts

        /// <summary>
        /// Holds the same text as the code name in GetOrCreateEmpresaVsSATAnual, which uses its own
        /// literal rather than this constant.
        /// </summary>
        public const string EmpresaVsSATAnual = "eDash_EmpresaVsSATAnual";

        #endregion

        public int GetOrCreateEmpresaVsSATAnual()
        {
            int DashAlueId = 0;
            CLS_MAESTRA objMaestra = new CLS_MAESTRA();
            CLS_DashboardBAL objDashboardBAL = new CLS_DashboardBAL();
            String DasbAluecCodeName = "eDash_EmpresaVsSATAnual";
            // Busca la si existe la configuracion
            CLS_DashboardInfo objDashboardConfig = objDashboardBAL.GetEntityObject(objDashboardBAL.GetId(DasbAluecCodeName));
            // A null result and an Id of zero or less both count as not found, and the fresh
            // object then takes the create path.
            if (objDashboardConfig == null || objDashboardConfig.Id <= 0)
            {
                objDashboardConfig = new CLS_DashboardInfo();
            }

            // These fields are also overwritten on a fetched record, but they reach the store only
            // if the save below runs.
            objDashboardConfig.Name = DasbAluecCodeName;
            objDashboardConfig.Description = "[Kernel] Timbrados Statistict";
            objDashboardConfig.XMLName = "eDash_EmpresaVsSATAnual-1.0.0.xml";
            objDashboardConfig.XMLContent = Properties.Resources.Dash_EmpresaVsSATAnual;
            objDashboardConfig.DashboardType = CLS_DashboardInfo.eDashboardType.Statisctic;

            // Agregar las Configuraciones por Filtros
            List<CLS_DashboardQuestionInfo> lQuestions = new List<CLS_DashboardQuestionInfo>();
            var QestionItem = new CLS_DashboardQuestionInfo();
            QestionItem.FilterName = "DashBoardYearEmAudita";
            QestionItem.FilterPrompt = "Ejer1/Ej1";
            QestionItem.FieldType = "nvarchar";
            QestionItem.CompareOperator = "=";
            QestionItem.Obligatorio = true;
            lQuestions.Add(QestionItem);var QestionItem2 = new CLS_DashboardQuestionInfo();
            QestionItem2.FilterName = "DasbAlueBookId";
            QestionItem2.FilterPrompt = "rep_bk";
            QestionItem2.FieldType = "int";
            QestionItem2.CompareOperator = "=";
            QestionItem2.Obligatorio = true;
            lQuestions.Add(QestionItem2);var QestionItem3 = new CLS_DashboardQuestionInfo();
            QestionItem3.FilterName = "DashBoardYearSatName";
            QestionItem3.FilterPrompt = "Ejer2/Ej2";
            QestionItem3.FieldType = "varchar";
            QestionItem3.CompareOperator = "=";
            QestionItem3.Obligatorio = true;
            lQuestions.Add(QestionItem3);

            // Writes when UpdateByChk is set or the record is new. Otherwise a stored dashboard
            // keeps its settings.
            if (objDashboardConfig.UpdateByChk || objDashboardConfig.Id <= 0)
            {
                DashAlueId = objDashboardBAL.Save(objDashboardConfig, lQuestions);
            }

            // A stored record's own Id wins over Save's result. For a new record, the value Save
            // returned is what comes back.
            if (objDashboardConfig.Id > 0)
            {
                DashAlueId = objDashboardConfig.Id;
            }

            return DashAlueId;
        }
    }
}
