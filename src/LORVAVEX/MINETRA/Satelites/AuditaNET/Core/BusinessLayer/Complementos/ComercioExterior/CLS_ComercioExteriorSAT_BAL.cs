using System.Linq;
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer.Complementos.ComercioExterior;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.Complementos.ComercioExterior
{
    /// <summary>
    /// Libros del complemento de comercio exterior del SAT (uno por versión del complemento), con
    /// los nombres de libro y de columnas de CLS_gComercioExteriorSAT_DAL.
    /// </summary>
    public class CLS_ComercioExteriorSAT_BAL
    {
        private CLS_gComercioExteriorSAT_DAL dal = new CLS_gComercioExteriorSAT_DAL();

        public CLS_BookStructure GetBookStructure(string AssemblyName)
        {
            return Estructura(AssemblyName, dal.BookName);
        }

        public CLS_BookStructure GetBookStructure2(string AssemblyName)
        {
            return Estructura(AssemblyName, dal.BookName2);
        }

        public CLS_BookStructure GetBookStructure3(string AssemblyName)
        {
            return Estructura(AssemblyName, dal.BookName3);
        }

        /// <summary>
        /// El complemento, su emisor, propietario, receptor, destinatario y domicilios en el
        /// encabezado; las mercancías y su descripción específica en el detalle.
        /// </summary>
        private CLS_BookStructure Estructura(string AssemblyName, string bookName)
        {
            CLS_BookInfo info = new CLS_BookInfo();
            info.Name = bookName;
            info.Description = "Complemento de comercio exterior";
            info.Status = CLS_BookInfo.eStatus.Activo;

            CLS_Template template = new CLS_Template();
            template.Description = bookName;
            template.Version = "1.0.0.0";
            template.Fields = new CLS_Template_Field_Collection();
            foreach (object nombres in new object[] { dal.FieldName, dal.FieldName4, dal.FieldName5, dal.FieldName6, dal.FieldName7, dal.FieldName8, dal.FieldName9, dal.FieldName10 })
                AgregarCampos(template.Fields, nombres, 'E');
            AgregarCampos(template.Fields, dal.FieldName2, 'D');
            AgregarCampos(template.Fields, dal.FieldName3, 'D');

            return new CLS_BookStructure(AssemblyName, info, bookName, template);
        }

        /// <summary>Un campo de texto por cada nombre de columna del conjunto de nombres.</summary>
        private static void AgregarCampos(CLS_Template_Field_Collection campos, object nombres, char seccion)
        {
            foreach (var propiedad in nombres.GetType().GetProperties().Where(p => p.PropertyType == typeof(string)))
            {
                string columna = (string)propiedad.GetValue(nombres, null);
                if (string.IsNullOrEmpty(columna) || columna == "NUM_DOC" || campos.GetField(columna, seccion) != null)
                    continue;
                campos.Add(new CLS_Template_Fields { FieldName = columna, Description = propiedad.Name, FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX, Length = 500, SectionType = seccion });
            }
        }
    }
}
