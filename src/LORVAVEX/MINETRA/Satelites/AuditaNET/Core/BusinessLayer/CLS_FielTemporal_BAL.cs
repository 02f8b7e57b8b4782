/*
 * Describes the temporary FIEL book as an eBook structure: four mandatory text fields and the
 * book's info, wrapped into a CLS_BookStructure for the given assembly. The field names are the
 * columns CLS_FIEL_BAL.GetPfx reads from the newest row of this book's header table, so a rename
 * here must be matched there.
 */
using System;
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer
{
    /// <summary>
    /// Libro de la FIEL temporal (Aud_FielTemporal): rutas del certificado y la llave, RFC y clave
    /// privada, con las columnas que lee y escribe CLS_FielTemporal_DAL.
    /// </summary>
    public class CLS_FielTemporal_BAL
    {
        /// <summary>
        /// Obtiene la estructura del libro eBook
        /// </summary>
        public CLS_BookStructure GetBookStructure(string AssemblyName)
        {
            // Any failure while building the template or the structure is rethrown as a plain
            // Exception whose text carries only the original message.
            try
            {
                // The 500-character lengths hold full paths to the .cer and .key files, which
                // GetPfx opens with File.ReadAllBytes. isPassword marks the key password field,
                // and RFC is capped at 13 characters.
                CLS_Template loTemplate = new CLS_Template { Description = CLS_FielTemporal_DAL.BookName, Version = "1.0.0.1", Fields = new CLS_Template_Field_Collection
                {
                    new CLS_Template_Fields { FieldName = "RUTA_CERTIFICADO", Description = "Certificado (.cer)", FieldType = "TEXTBOX", Length = 500, SectionType = 'E', TabIndex = 1, isMandatory = true },
                    new CLS_Template_Fields { FieldName = "RUTA_KEY", Description = "Llave privada (.key)", FieldType = "TEXTBOX", Length = 500, SectionType = 'E', TabIndex = 2, isMandatory = true },
                    new CLS_Template_Fields { FieldName = "CLAVE_PRIVADA", Description = "Contraseña de la llave privada", FieldType = "TEXTBOX", Length = 250, SectionType = 'E', TabIndex = 3, isMandatory = true, isPassword = true },
                    new CLS_Template_Fields { FieldName = "RFC", Description = "RFC", FieldType = "TEXTBOX", Length = 13, SectionType = 'E', TabIndex = 4, isMandatory = true }
                } };

                // Naming the book with the DAL constant keeps it equal to the name GetPfx passes
                // to GetHeaderTableName.
                CLS_BookInfo lxoBookInfo = new CLS_BookInfo { Name = CLS_FielTemporal_DAL.BookName, Description = "FIEL temporal para la descarga masiva SAT", IsForModule = true };

                return new CLS_BookStructure(AssemblyName, lxoBookInfo, "FIEL temporal", loTemplate);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Error al crear la estructura del libro eBook.\n\t{0}", ex.Message));
            }
        }
    }
}
