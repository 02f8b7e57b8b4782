using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects.InternalBooks;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.CalculoDiesel;
using LORVAVEX.PROCNASA.GLOBAL;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.CalculoDiesel
{
    /// <summary>
    /// Catálogo de formas de pago aceptadas para el cálculo diesel (libro CLS_FormaDePagoDiesel).
    /// Los registros se leen y escriben con PaymentFormRepository.
    /// </summary>
    public class CLS_FormaDePagoDiesel_BAL
    {
        /// <summary>
        /// Nombre del libro del catálogo
        /// </summary>
        public const string BookName = "CLS_FormaDePagoDiesel";

        /// <summary>
        /// Formas de pago del catálogo del SAT distintas al efectivo (clave, descripción)
        /// </summary>
        private static readonly string[,] FormasDePago =
        {
            { "02", "Cheque nominativo" }, { "03", "Transferencia electrónica de fondos" },
            { "04", "Tarjeta de crédito" }, { "05", "Monedero electrónico" }, { "28", "Tarjeta de débito" }
        };

        /// <summary>
        /// Obtiene la estructura del libro eBook
        /// </summary>
        public CLS_BookStructure GetBookStructure(string AssemblyName)
        {
            CLS_Template template = new CLS_Template { Description = BookName, Version = "1.0.0", Fields = new CLS_Template_Field_Collection
            {
                new CLS_Template_Fields { FieldName = CLS_FormaDePagoDiesel_Info.FieldNames.Clave, Description = "Clave", FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX, Length = 10, Width = 100, Coord_X = 5, Coord_Y = 25, TabIndex = 1, SectionType = 'E', isMandatory = true, Unique = true },
                new CLS_Template_Fields { FieldName = CLS_FormaDePagoDiesel_Info.FieldNames.Descripcion, Description = "Descripción", FieldType = CLS_Template_Fields.FIELD_TYPE_TEXTBOX, Length = 250, Width = 250, Coord_X = 5, Coord_Y = 45, TabIndex = 2, SectionType = 'E', isMandatory = true }
            } };
            CLS_BookInfo book = new CLS_BookInfo { Name = BookName, Description = "Formas de pago para el cálculo diesel", HeaderTableName = BookName, InitialFolio = 1, ActualFolio = 1, LastUser = gUsuario.Login, Status = CLS_BookInfo.eStatus.Active };
            return new CLS_BookStructure(AssemblyName, book, "L", template);
        }

        /// <summary>
        /// Da de alta las formas de pago por defecto que aún no existen
        /// </summary>
        public void FillDefaultDatabase()
        {
            PaymentFormRepository dal = new PaymentFormRepository();
            for (int i = 0; i < FormasDePago.GetLength(0); i++)
                if (dal.GetPaymentFormByKey(FormasDePago[i, 0]) == null)
                    dal.InsertPaymentForm(new CLS_FormaDePagoDiesel_Info { Clave = FormasDePago[i, 0], Descripcion = FormasDePago[i, 1] });
        }

        /// <summary>
        /// Obtiene o crea el listado por defecto del catálogo
        /// </summary>
        public CLS_SubsetInfo GetOrCreateDefaultSubset()
        {
            return CLS_ClavesDiesel_BAL.GetOrCreateSubset("eSubSet_FormaDePagoDiesel", "Formas de pago diesel", BookName);
        }
    }
}
