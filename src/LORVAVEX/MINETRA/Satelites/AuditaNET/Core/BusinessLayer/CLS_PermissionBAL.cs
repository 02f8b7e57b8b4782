using System;
using System.Collections.Generic;
using System.Linq;
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer;
using LORVAVEX.MINETRA.CoreFoundation.Estuder.EntityObjects;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer
{
    /// <summary>
    /// Permisos de AuditaNET en el host. El host da acceso a las opciones de menú registradas con su
    /// opción; aquí se comprueba que las del programa lo estén.
    /// </summary>
    public class CLS_PermissionBAL
    {
        /// <summary>
        /// Verifica que el menú del programa tenga opciones registradas en el host (leídas de nuevo
        /// del host); si no tiene ninguna, la instalación no puede dar acceso a AuditaNET.
        /// </summary>
        public void VerifyAuditaNetPermissions()
        {
            List<CLS_MenuInfo> lstMenus = new CLS_MENU().FindBy(new CLS_MenuInfo { ProgramCode = Properties.Resources.ProgramCode });
            List<CLS_MenuOptionInfo> lstOptions = new CLS_MENU_FILE().FindBy(new CLS_MenuOptionInfo(), false);
            if (!lstOptions.Any(o => lstMenus.Any(m => m.Id == o.MenuId)))
                throw new Exception(string.Format("No hay opciones de menú registradas para {0}.", Properties.Resources.ProgramCode));
        }
    }
}
