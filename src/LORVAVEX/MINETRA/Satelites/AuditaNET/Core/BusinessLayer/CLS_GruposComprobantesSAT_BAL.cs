/*
 * Builds the eBook book definition for the voucher-group catalogue from fixed layout values and
 * from names supplied by a data-access object. The constructor puts a
 * CLS_GruposComprobantesSAT_DAL into the inherited m_GruposComprobantesDAL field. Both overrides
 * read BookName and FieldName from that one instance. GetBookStructure fills a CLS_BookInfo and a
 * CLS_Template, then pulls the template's field list from GetTemplateFieldCollection and wraps
 * everything in a CLS_BookStructure. Each call creates new objects and changes no shared state
 * beyond that DAL reference.
 */
using Ionic.Zip;
using System;
using System.Windows.Forms;
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.BusinessLayer;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer
{
    /// <summary>
    /// Overrides only the two book-layout members of CLS_GruposComprobantesBAL; all other
    /// behaviour, and the DAL field itself, come from the base class.
    /// </summary>
    public class CLS_GruposComprobantesSAT_BAL : CLS_GruposComprobantesBAL
    {
        #region "constructors"

        public CLS_GruposComprobantesSAT_BAL()
        {
            // This assignment must happen before either override runs, since both dereference
            // m_GruposComprobantesDAL for BookName and FieldName; the constructor guarantees that
            // for every instance.
            m_GruposComprobantesDAL = new CLS_GruposComprobantesSAT_DAL();
        }

        #endregion

        /// <summary>
        /// Obtiene la estructura del libro eBook
        /// </summary>
        /// <returns></returns>
        public override CLS_BookStructure GetBookStructure(string AssemblyName)
        {
            // Any failure is rethrown as a plain Exception whose message is the Spanish prefix
            // plus the inner message, so callers can only catch Exception and read text.
            try
            {

                CLS_BookInfo lxoBookInfo = new CLS_BookInfo();
                lxoBookInfo.Description = "Grupos Para Comprobantes";
                lxoBookInfo.IsForModule = true;
                // The book name comes from the DAL and is copied into the template description
                // below, so both carry the same name.
                lxoBookInfo.Name = m_GruposComprobantesDAL.BookName;

                CLS_Template loTemplate = new CLS_Template();

                loTemplate.Description = lxoBookInfo.Name;
                // A fixed version label stored with the template; it is the same literal used by
                // CLS_GruposNombresSAT_BAL.
                loTemplate.Version = "CQ_BM_FIC_v5.1.0.11";

                // A virtual call, so it reaches this class's override and gets the seven-field
                // list built below.
                loTemplate.Fields = GetTemplateFieldCollection();

                // Arguments are the caller's assembly name, the book info, a literal description
                // text and the template.
                CLS_BookStructure lxoBookStructure = new CLS_BookStructure(AssemblyName
                                                  , lxoBookInfo
                                                  , "Grupos Para Comprobantes"
                                                  , loTemplate);

                return lxoBookStructure;

            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Error al crear la estructura del libro eBook.\n\t{0}", ex.Message));
            }
        }

        /// <summary>
        /// Obtiene la estructura de la plantilla del libro ebook
        /// </summary>
        /// <returns></returns>
        public override CLS_Template_Field_Collection GetTemplateFieldCollection()
        {
            try
            {
                // Fields are added in the order they appear here, which is also the order they sit
                // in the returned collection; seven fields in all.
                CLS_Template_Field_Collection lxoTempleteCol = new CLS_Template_Field_Collection();

                CLS_Template_Fields lxoTempleteFields = new CLS_Template_Fields();

                lxoTempleteFields = new CLS_Template_Fields();

                // First field, gMaestraId: a visible, mandatory single-line textbox at (5, 25),
                // length 100, width 150, tab index 3. In every field here, Description and
                // FieldName both take the DAL's column name.
                lxoTempleteFields.Coord_X = 5;
                lxoTempleteFields.Coord_Y = 25;
                lxoTempleteFields.Description = this.m_GruposComprobantesDAL.FieldName.gMaestraId;
                lxoTempleteFields.FieldName = this.m_GruposComprobantesDAL.FieldName.gMaestraId;
                lxoTempleteFields.FieldType = "TEXTBOX";
                lxoTempleteFields.Hide = false;
                lxoTempleteFields.Length = 100;
                lxoTempleteFields.Letter = "";
                lxoTempleteFields.Read_Only = false;
                // Every field in this method uses SectionType 'E' and Letter "" and is not
                // read-only.
                lxoTempleteFields.SectionType = 'E';
                lxoTempleteFields.TabIndex = 3;
                lxoTempleteFields.isMandatory = true;
                lxoTempleteFields.Width = 150;

                lxoTempleteCol.Add(lxoTempleteFields);

                // UUID: visible, optional multiline box at (5, 45), length 1000, width 250, tab
                // index 4.
                lxoTempleteFields = new CLS_Template_Fields();

                lxoTempleteFields.Coord_X = 5;
                lxoTempleteFields.Coord_Y = 45;
                lxoTempleteFields.Description = this.m_GruposComprobantesDAL.FieldName.UUID;
                lxoTempleteFields.FieldName = this.m_GruposComprobantesDAL.FieldName.UUID;
                lxoTempleteFields.FieldType = "TEXTBOXMULTILINE";
                lxoTempleteFields.Hide = false;
                lxoTempleteFields.Length = 1000;
                lxoTempleteFields.Letter = "";
                lxoTempleteFields.Read_Only = false;
                lxoTempleteFields.SectionType = 'E';
                lxoTempleteFields.TabIndex = 4;
                lxoTempleteFields.Width = 250;
                lxoTempleteFields.isMandatory = false;
                lxoTempleteFields.MultiLine = true;

                lxoTempleteCol.Add(lxoTempleteFields);

                // GruposNombreId, Mes and Año follow with Hide = true, all at (5, 45) with tab
                // index 4, length 1000 and width 250.
                lxoTempleteFields = new CLS_Template_Fields();

                lxoTempleteFields.Coord_X = 5;
                lxoTempleteFields.Coord_Y = 45;
                lxoTempleteFields.Description = this.m_GruposComprobantesDAL.FieldName.GruposNombreId;
                lxoTempleteFields.FieldName = this.m_GruposComprobantesDAL.FieldName.GruposNombreId;
                lxoTempleteFields.FieldType = "TEXTBOX";
                lxoTempleteFields.Hide = true;
                lxoTempleteFields.Length = 1000;
                lxoTempleteFields.Letter = "";
                lxoTempleteFields.Read_Only = false;
                lxoTempleteFields.SectionType = 'E';
                lxoTempleteFields.TabIndex = 4;
                lxoTempleteFields.Width = 250;
                lxoTempleteFields.isMandatory = false;
                // MultiLine is set to true even though FieldType is "TEXTBOX"; the two properties
                // are set separately.
                lxoTempleteFields.MultiLine = true;

                lxoTempleteCol.Add(lxoTempleteFields);

                lxoTempleteFields = new CLS_Template_Fields();

                lxoTempleteFields.Coord_X = 5;
                lxoTempleteFields.Coord_Y = 45;
                lxoTempleteFields.Description = this.m_GruposComprobantesDAL.FieldName.Mes;
                lxoTempleteFields.FieldName = this.m_GruposComprobantesDAL.FieldName.Mes;
                lxoTempleteFields.FieldType = "TEXTBOXMULTILINE";
                lxoTempleteFields.Hide = true;
                lxoTempleteFields.Length = 1000;
                lxoTempleteFields.Letter = "";
                lxoTempleteFields.Read_Only = false;
                lxoTempleteFields.SectionType = 'E';
                lxoTempleteFields.TabIndex = 4;
                lxoTempleteFields.Width = 250;
                lxoTempleteFields.isMandatory = false;
                lxoTempleteFields.MultiLine = true;

                lxoTempleteCol.Add(lxoTempleteFields);

                lxoTempleteFields = new CLS_Template_Fields();

                lxoTempleteFields.Coord_X = 5;
                lxoTempleteFields.Coord_Y = 45;
                lxoTempleteFields.Description = this.m_GruposComprobantesDAL.FieldName.Año;
                lxoTempleteFields.FieldName = this.m_GruposComprobantesDAL.FieldName.Año;
                lxoTempleteFields.FieldType = "TEXTBOX";
                lxoTempleteFields.Hide = true;
                lxoTempleteFields.Length = 1000;
                lxoTempleteFields.Letter = "";
                lxoTempleteFields.Read_Only = false;
                lxoTempleteFields.SectionType = 'E';
                lxoTempleteFields.TabIndex = 4;
                lxoTempleteFields.Width = 250;
                lxoTempleteFields.isMandatory = false;
                lxoTempleteFields.MultiLine = true;

                lxoTempleteCol.Add(lxoTempleteFields);

                // RFC: hidden, length 50, placed at Y = 65 with tab index 8.
                lxoTempleteFields = new CLS_Template_Fields();

                lxoTempleteFields.Coord_X = 5;
                lxoTempleteFields.Coord_Y = 65;
                lxoTempleteFields.Description = this.m_GruposComprobantesDAL.FieldName.RFC;
                lxoTempleteFields.FieldName = this.m_GruposComprobantesDAL.FieldName.RFC;
                lxoTempleteFields.FieldType = "TEXTBOXMULTILINE";
                lxoTempleteFields.Hide = true;
                lxoTempleteFields.Length = 50;
                lxoTempleteFields.Letter = "";
                lxoTempleteFields.Read_Only = false;
                lxoTempleteFields.SectionType = 'E';
                lxoTempleteFields.TabIndex = 8;
                lxoTempleteFields.Width = 250;
                lxoTempleteFields.isMandatory = false;
                lxoTempleteFields.MultiLine = true;

                lxoTempleteCol.Add(lxoTempleteFields);

                // Monto: hidden, length 50, placed at Y = 85 with tab index 12, the last field
                // added.
                lxoTempleteFields = new CLS_Template_Fields();

                lxoTempleteFields.Coord_X = 5;
                lxoTempleteFields.Coord_Y = 85;
                lxoTempleteFields.Description = this.m_GruposComprobantesDAL.FieldName.Monto;
                lxoTempleteFields.FieldName = this.m_GruposComprobantesDAL.FieldName.Monto;
                lxoTempleteFields.FieldType = "TEXTBOX";
                lxoTempleteFields.Hide = true;
                lxoTempleteFields.Length = 50;
                lxoTempleteFields.Letter = "";
                lxoTempleteFields.Read_Only = false;
                lxoTempleteFields.SectionType = 'E';
                lxoTempleteFields.TabIndex = 12;
                lxoTempleteFields.Width = 250;
                lxoTempleteFields.isMandatory = false;
                lxoTempleteFields.MultiLine = true;

                lxoTempleteCol.Add(lxoTempleteFields);



                return lxoTempleteCol;
            }
            catch (Exception ex)
            {
                // Only the message is kept; the original exception type and stack are not passed
                // on.
                throw new Exception(ex.Message);
            }
        }


    }
}
