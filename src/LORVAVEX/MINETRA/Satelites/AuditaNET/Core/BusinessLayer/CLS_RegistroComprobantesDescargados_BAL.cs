using System;
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer
{
    /// <summary>
    /// Libro del registro de comprobantes descargados por día (RegistroDescargadosSAT), con las
    /// columnas que lee y escribe CLS_RegistroComprobantesDescargados_DAL.
    /// </summary>
    public class CLS_RegistroComprobantesDescargados_BAL
    {
        /// <summary>
        /// Obtiene la estructura del libro eBook
        /// </summary>
        public CLS_BookStructure GetBookStructure(string AssemblyName)
        {
            try
            {
                string[,] campos =
                {
                    // La llave la numera el host (campo Identity).
                    { "regdesca_iIDPK", "Identity" }, { "regdesca_vAño", "Int" }, { "regdesca_vMes", "Int" }, { "regdesca_vDía", "Int" },
                    { "regdesca_iDescargado", "Int" }, { "regdesca_vTotalComprobantes", "Int" },
                    // Fecha, que el DAL compara con fechas 'yyyy-MM-dd HH:mm:ss'.
                    { "regdesca_dFechaUltimoComprobante", "DATETIME" }, { "regdesca_cNumeroComprobante", "TEXTBOX" },
                    { "regdesca_vTipoComprobante", "TEXTBOX" }
                };

                CLS_Template loTemplate = new CLS_Template { Description = CLS_RegistroComprobantesDescargados_DAL.BookName, Version = "1.0.0.1" };
                for (int i = 0; i < campos.GetLength(0); i++)
                    loTemplate.Fields.Add(new CLS_Template_Fields { FieldName = campos[i, 0], Description = campos[i, 0], FieldType = campos[i, 1], Length = 100, SectionType = 'E', TabIndex = i + 1 });

                CLS_BookInfo lxoBookInfo = new CLS_BookInfo { Name = CLS_RegistroComprobantesDescargados_DAL.BookName, Description = "Registro de comprobantes descargados del SAT", IsForModule = true };

                return new CLS_BookStructure(AssemblyName, lxoBookInfo, "Comprobantes descargados SAT", loTemplate);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Error al crear la estructura del libro eBook.\n\t{0}", ex.Message));
            }
        }
    }
}
