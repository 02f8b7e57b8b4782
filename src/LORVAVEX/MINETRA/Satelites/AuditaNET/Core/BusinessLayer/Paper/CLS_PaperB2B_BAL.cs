using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects;
using LORVAVEX.PROCNASA.GLOBAL;
using F = LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Paper.CLS_PaperB2B_Info.FielNames;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.Paper
{
    /// <summary>
    /// Maestra B2B de Paper: documentos de proveedores recibidos con su pago. Los registros se leen
    /// y escriben con PaperRepository, que resuelve el mismo libro.
    /// </summary>
    public class CLS_PaperB2B_BAL
    {
        /// <summary>
        /// Obtiene la estructura del libro, con las columnas de CLS_PaperB2B_Info
        /// </summary>
        public CLS_BookStructure GetBookStructure(string AssemblyName)
        {
            string bookName = StringResources.a(87595936);
            const string T = CLS_Template_Fields.FIELD_TYPE_TEXTBOX, N = CLS_Template_Fields.FIELD_TYPE_TEXTBOX_NUMERIC, D = CLS_Template_Fields.FIELD_TYPE_DATE, I = "Int";
            string[,] campos =
            {
                { F.DocumentCode, T }, { F.ReceptionDate, D }, { F.BatchNumber, I }, { F.CompanyCode, T }, { F.CompanyName, T }, { F.CompanyRFC, T },
                { F.CustomerNumber, T }, { F.CustomerName, T }, { F.CustomerRFC, T }, { F.VendorNumber, T }, { F.VendorName, T }, { F.VendorRFC, T },
                { F.CfdiDocumentType, T }, { F.CfdiUUID, T }, { F.CfdiMontoTotal, N }, { F.CfdiMoneda, T }, { F.CfdiTipodeCambio, N }, { F.CfdiTaxCode, I },
                { F.CfdiPaymentTerms, T }, { F.CfdiNumRegistroSAP, T }, { F.CfdiFechaRegistroSAP, D }, { F.PaymentBanckName, T }, { F.PaymentUUID, T },
                { F.PaymentMontoTotal, N }, { F.PaymentMoneda, T }, { F.PaymentTipodeCambio, N }, { F.PaymentNumRegistroSAP, T }, { F.PaymentFechaRegistroSAP, D }, { F.Factura, T }
            };
            CLS_Template_Field_Collection fields = new CLS_Template_Field_Collection();
            // Un campo por renglón, en una columna: Coord_Y = 5 + 20 * n.
            for (int i = 0; i < campos.GetLength(0); i++)
                fields.Add(new CLS_Template_Fields { FieldName = campos[i, 0], Description = campos[i, 0], FieldType = campos[i, 1], Length = campos[i, 1] == T ? 250 : 0, Width = 112, Coord_X = 5, Coord_Y = 25 + 20 * i, TabIndex = i + 1, SectionType = 'E' });
            CLS_BookInfo book = new CLS_BookInfo { Name = bookName, Description = "Maestra B2B", HeaderTableName = bookName, InitialFolio = 1, ActualFolio = 1, LastUser = gUsuario.Login, Status = CLS_BookInfo.eStatus.Connected };
            return new CLS_BookStructure(AssemblyName, book, "L", new CLS_Template { Description = bookName, Version = "1.0.0", Fields = fields });
        }

        /// <summary>
        /// Crea los objetos de la fecha de recepción sobre la tabla de la maestra B2B
        /// </summary>
        public int CreateMaestraB2BIndex()
        {
            return new PaperRepository().CreateReceptionDateObjects();
        }
    }
}
