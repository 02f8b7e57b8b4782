/*
 * Builds the eBook book definition for the group-name catalogue. The constructor places a
 * CLS_GruposNombresSAT_DAL in the inherited m_GruposNombreDal field. GetBookStructure then reads
 * the book name from it and asks GetTemplateFieldCollection for four fields. Field names come from
 * the DAL, but the visible labels are Spanish literals written here.
 */
using System;
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.BusinessLayer;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer
{
    /// <summary>
    /// Overrides only the two book-layout members of CLS_GruposNombresBAL; the DAL field and all
    /// other behaviour belong to the base class.
    /// </summary>
    public class CLS_GruposNombresSAT_BAL : CLS_GruposNombresBAL
    {
        #region Constructors
        public CLS_GruposNombresSAT_BAL()
        {
            // Both overrides dereference m_GruposNombreDal, so this assignment in the constructor
            // is what makes them usable on any new instance.
            this.m_GruposNombreDal = new CLS_GruposNombresSAT_DAL();
        }
        #endregion

        /// <summary>
        /// Obtiene la estructura del libro eBook
        /// </summary>
        /// <returns></returns>
        public override CLS_BookStructure GetBookStructure(string AssemblyName)
        {
            // Failures come back as a plain Exception carrying the Spanish prefix and the inner
            // message, with no inner exception attached.
            try
            {
                CLS_BookInfo lxoBookInfo = new CLS_BookInfo();
                lxoBookInfo.Description = "Grupos de Conseptos de Pólizas";
                    lxoBookInfo.IsForModule = true;
                // The DAL's book name is also copied into the template description, so both show
                // the same name.
                lxoBookInfo.Name = this.m_GruposNombreDal.BookName;

                CLS_Template loTemplate = new CLS_Template();

                loTemplate.Description = lxoBookInfo.Name;
                // A virtual call that reaches this class's override and returns the four fields
                // built below.
                loTemplate.Fields = GetTemplateFieldCollection();
                // Same fixed version label as the voucher-group book.
                loTemplate.Version = "CQ_BM_FIC_v5.1.0.11";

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
                // Four fields are added in display order: name, description, month and year of the
                // group.
                CLS_Template_Field_Collection lxoTempleteCol = new CLS_Template_Field_Collection();

                CLS_Template_Fields lxoTempleteFields = new CLS_Template_Fields();

                lxoTempleteFields = new CLS_Template_Fields();

                lxoTempleteFields.Coord_X = 5;
                lxoTempleteFields.Coord_Y = 25;
                // The label is the literal "Grupo" while the stored column name comes from the
                // DAL, so renaming the column in the DAL does not change the label.
                lxoTempleteFields.Description = "Grupo";
                lxoTempleteFields.FieldName = m_GruposNombreDal.FieldName.Nombre;
                lxoTempleteFields.FieldType = "TEXTBOX";
                lxoTempleteFields.Hide = false;
                // Only this field is flagged Unique; it is also the only mandatory one, a visible
                // single-line box of length 100 at (5, 25) with tab index 3.
                lxoTempleteFields.Unique = true;
                lxoTempleteFields.Length = 100;
                lxoTempleteFields.Letter = "";
                lxoTempleteFields.Read_Only = false;
                lxoTempleteFields.SectionType = 'E';
                lxoTempleteFields.TabIndex = 3;
                lxoTempleteFields.isMandatory = true;
                lxoTempleteFields.Width = 150;

                lxoTempleteCol.Add(lxoTempleteFields);

                lxoTempleteFields = new CLS_Template_Fields();

                lxoTempleteFields.Coord_X = 5;
                lxoTempleteFields.Coord_Y = 45;
                // Description: visible, optional multiline box of length 1000 at (5, 45), tab
                // index 4.
                lxoTempleteFields.Description = "Descripción";
                lxoTempleteFields.FieldName = m_GruposNombreDal.FieldName.Descripcion;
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

                lxoTempleteFields = new CLS_Template_Fields();

                lxoTempleteFields.Coord_X = 5;
                lxoTempleteFields.Coord_Y = 65;
                lxoTempleteFields.Description = "Mes del grupo";
                // MesGrupo and the AnioGrupo field after it are hidden single-line boxes of length
                // 100, placed at Y = 65 and Y = 85 with tab indexes 8 and 12.
                lxoTempleteFields.FieldName = m_GruposNombreDal.FieldName.MesGrupo;
                lxoTempleteFields.FieldType = "TEXTBOX";
                lxoTempleteFields.Hide = true;
                lxoTempleteFields.Length = 100;
                lxoTempleteFields.Letter = "";
                lxoTempleteFields.Read_Only = false;
                lxoTempleteFields.SectionType = 'E';
                lxoTempleteFields.TabIndex = 8;
                lxoTempleteFields.Width = 250;
                lxoTempleteFields.isMandatory = false;

                lxoTempleteCol.Add(lxoTempleteFields);

                lxoTempleteFields = new CLS_Template_Fields();

                lxoTempleteFields.Coord_X = 5;
                lxoTempleteFields.Coord_Y = 85;
                lxoTempleteFields.Description = "Año del grupo";
                lxoTempleteFields.FieldName = m_GruposNombreDal.FieldName.AnioGrupo;
                lxoTempleteFields.FieldType = "TEXTBOX";
                lxoTempleteFields.Hide = true;
                lxoTempleteFields.Length = 100;
                lxoTempleteFields.Letter = "";
                lxoTempleteFields.Read_Only = false;
                lxoTempleteFields.SectionType = 'E';
                lxoTempleteFields.TabIndex = 12;
                lxoTempleteFields.Width = 250;
                lxoTempleteFields.isMandatory = false;

                lxoTempleteCol.Add(lxoTempleteFields);



                return lxoTempleteCol;
            }
            catch (Exception ex)
            {
                // Rethrows with the message only, so the caller loses the original exception type
                // and stack.
                throw new Exception(ex.Message);
            }
        }
    }
}
