/*
 * Builds the fixed list of field definitions that this satellite's override of
 * GetTemplateFieldCollection returns in place of the base CLS_gMaestraBAL version. The method
 * takes no input and reads no shared state. Every call creates a fresh
 * CLS_Template_Field_Collection and appends fifty CLS_Template_Fields rows, each set up by plain
 * property assignments and then added, so the collection order is the order of the blocks below.
 * Field names come either from CLS_gMaestraCtrl constants or from string literals typed inline.
 * Any failure while building is rethrown as a new Exception that keeps only the original message.
 */
using System;
using System.Data.SqlClient;
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.BusinessLayer;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer
{
	public partial class CLS_gMaestraSAT_BAL : CLS_gMaestraBAL
	{
		/// <summary>
		/// Nothing is cached: the collection and every row in it are created anew on each call, so
		/// a caller that adds to or edits the result does not change what later calls return.
		/// </summary>
		public override CLS_Template_Field_Collection GetTemplateFieldCollection()
		{
			// Declared outside the try block and reassigned at the start of every field block. All
			// properties of a row are set before its Add call, so each row enters the collection
			// fully populated.
			CLS_Template_Fields row;
			try
			{
				// The only collection that receives rows and the only value returned.
				CLS_Template_Field_Collection listTemplate = new CLS_Template_Field_Collection();
				CLS_Template_Fields templateField = new CLS_Template_Fields();

				// The brace pair after each assignment is an ordinary statement block, not an
				// object initializer. It only groups the assignments, which run in sequence
				// exactly as if the braces were absent. Every block sets the same twelve
				// properties.
				row = new CLS_Template_Fields();
				{
					row.Coord_X = 5;
					row.Coord_Y = 5;
					// In every row, Description and FieldName get the same value, whether it is a
					// CLS_gMaestraCtrl constant or a literal. Changing one without the other makes
					// the two differ for that field only.
					row.Description = CLS_gMaestraCtrl.TIPO_REGISTRO;
					row.FieldName = CLS_gMaestraCtrl.TIPO_REGISTRO;
					// Across the whole list, FieldType is always one of three lowercase strings:
					// "boolean", "text" or "numeric". A new row should reuse one of these
					// spellings exactly as written.
					row.FieldType = "boolean";
					row.Hide = true;
					row.Length = 100;
					// Letter is non-empty only on five boolean rows: this one, TIPO_ARCHIVO,
					// INCLUIR_EN_PAIS, INCLUIR_EN_PDV and DOCUMENTO_SISTEMA. Each of the five has
					// a different single letter, and every other row, including the remaining
					// boolean ones, uses an empty string.
					row.Letter = "T";
					row.Read_Only = false;
					// Read_Only is false and SectionType is 'E' in every row of this list, so all
					// fields share one section value and none is marked read-only.
					row.SectionType = 'E';
					// TabIndex is not a unique key. Values repeat (this row and the next both use
					// 1, and later rows share 12, 15, 16 or 20), and some numbers between 1 and 47
					// are never used, such as 11. Code that sorts or looks up by TabIndex must
					// allow for ties and gaps.
					row.TabIndex = 1;
					row.Width = 112;

					listTemplate.Add(row);
				}

				row = new CLS_Template_Fields();
				{
					row.Coord_X = 5;
					row.Coord_Y = 5;
					row.Description = CLS_gMaestraCtrl.CALIFICACION;
					row.FieldName = CLS_gMaestraCtrl.CALIFICACION;
					row.FieldType = "text";
					// Hide is set on the row only. A row with Hide true is still added, so hidden
					// fields remain part of the returned collection.
					row.Hide = true;
					// Length and Width are set independently of each other. For example, this row
					// pairs Length 255 with Width 112, while NOMBRE_DOCUMENTO pairs 500 with 250.
					// The largest Length in the list is 4000, on CONTENIDO, Session_ID and
					// CAMPO_ANEXO_3.
					row.Length = 255;
					row.Letter = "";
					row.Read_Only = false;
					row.SectionType = 'E';
					row.TabIndex = 1;
					row.Width = 112;

					listTemplate.Add(row);
				}

				row = new CLS_Template_Fields();
				{
					// Rows with Hide false use Coord_X 0, 305 or 306, while hidden rows use 0 or
					// 5.
					row.Coord_X = 305;
					row.Coord_Y = 23;
					row.Description = CLS_gMaestraCtrl.TIPO_DOCUMENTO;
					row.FieldName = CLS_gMaestraCtrl.TIPO_DOCUMENTO;
					row.FieldType = "numeric";
					row.Hide = false;
					row.Length = 100;
					row.Letter = "";
					row.Read_Only = false;
					row.SectionType = 'E';
					row.TabIndex = 2;
					row.Width = 112;

					listTemplate.Add(row);
				}

				row = new CLS_Template_Fields();
				{
					row.Coord_X = 0;
					row.Coord_Y = 95;
					row.Description = CLS_gMaestraCtrl.TIPO_DOCUMENTO_AUX;
					row.FieldName = CLS_gMaestraCtrl.TIPO_DOCUMENTO_AUX;
					row.FieldType = "text";
					row.Hide = false;
					row.Length = 100;
					row.Letter = "";
					row.Read_Only = false;
					row.SectionType = 'E';
					row.TabIndex = 3;
					row.Width = 112;

					listTemplate.Add(row);
				}

				// TIPO_ARCHIVO is hidden but still takes TabIndex 4 in the run from 1 to 10 that
				// the first eleven rows follow.
				row = new CLS_Template_Fields();
				{
					row.Coord_X = 5;
					row.Coord_Y = 65;
					row.Description = CLS_gMaestraCtrl.TIPO_ARCHIVO;
					row.FieldName = CLS_gMaestraCtrl.TIPO_ARCHIVO;
					row.FieldType = "boolean";
					row.Hide = true;
					row.Length = 100;
					row.Letter = "P";
					row.Read_Only = false;
					row.SectionType = 'E';
					row.TabIndex = 4;
					row.Width = 112;

					listTemplate.Add(row);
				}

				row = new CLS_Template_Fields();
				{
					row.Coord_X = 306;
					row.Coord_Y = 118;
					row.Description = CLS_gMaestraCtrl.INCLUIR_EN_PAIS;
					row.FieldName = CLS_gMaestraCtrl.INCLUIR_EN_PAIS;
					row.FieldType = "boolean";
					row.Hide = false;
					row.Length = 100;
					row.Letter = "I";
					row.Read_Only = false;
					row.SectionType = 'E';
					row.TabIndex = 5;
					row.Width = 112;

					listTemplate.Add(row);
				}

				row = new CLS_Template_Fields();
				{
					row.Coord_X = 0;
					row.Coord_Y = 25;
					row.Description = CLS_gMaestraCtrl.NOMBRE_GENERICO;
					row.FieldName = CLS_gMaestraCtrl.NOMBRE_GENERICO;
					row.FieldType = "text";
					row.Hide = false;
					row.Length = 100;
					row.Letter = "";
					row.Read_Only = false;
					row.SectionType = 'E';
					row.TabIndex = 6;
					row.Width = 112;

					listTemplate.Add(row);
				}

				row = new CLS_Template_Fields();
				{
					// This row and the NOMBRE_TEMP row after it share Coord_X 305, Coord_Y 300,
					// Length 500 and Width 250. They differ only in name and TabIndex (7 and 8).
					row.Coord_X = 305;
					row.Coord_Y = 300;
					row.Description = CLS_gMaestraCtrl.NOMBRE_DOCUMENTO;
					row.FieldName = CLS_gMaestraCtrl.NOMBRE_DOCUMENTO;
					row.FieldType = "text";
					row.Hide = false;
					row.Length = 500;
					row.Letter = "";
					row.Read_Only = false;
					row.SectionType = 'E';
					row.TabIndex = 7;
					row.Width = 250;

					listTemplate.Add(row);
				}

				row = new CLS_Template_Fields();
				{
					row.Coord_X = 305;
					row.Coord_Y = 300;
					// NOMBRE_TEMP and the other literal names are not taken from CLS_gMaestraCtrl.
					// Anything that matches these fields by name must use the same text, including
					// case and underscores.
					row.Description = "NOMBRE_TEMP";
					row.FieldName = "NOMBRE_TEMP";
					row.FieldType = "text";
					row.Hide = false;
					row.Length = 500;
					row.Letter = "";
					row.Read_Only = false;
					row.SectionType = 'E';
					row.TabIndex = 8;
					row.Width = 250;

					listTemplate.Add(row);
				}

				row = new CLS_Template_Fields();
				{
					row.Coord_X = 0;
					row.Coord_Y = 47;
					// Usuario_Creador_ID at Coord_Y 47 and Usuario_Autorizador_ID at Coord_Y 71
					// are both visible text rows with Length 300 and Width 170.
					row.Description = "Usuario_Creador_ID";
					row.FieldName = "Usuario_Creador_ID";
					row.FieldType = "text";
					row.Hide = false;
					row.Length = 300;
					row.Letter = "";
					row.Read_Only = false;
					row.SectionType = 'E';
					row.TabIndex = 9;
					row.Width = 170;

					listTemplate.Add(row);
				}

				row = new CLS_Template_Fields();
				{
					row.Coord_X = 0;
					row.Coord_Y = 71;
					row.Description = "Usuario_Autorizador_ID";
					row.FieldName = "Usuario_Autorizador_ID";
					row.FieldType = "text";
					row.Hide = false;
					row.Length = 300;
					row.Letter = "";
					row.Read_Only = false;
					row.SectionType = 'E';
					row.TabIndex = 10;
					row.Width = 170;

					listTemplate.Add(row);
				}

				row = new CLS_Template_Fields();
				{
					row.Coord_X = 0;
					row.Coord_Y = 117;
					row.Description = CLS_gMaestraCtrl.TAMANO_ARCHIVO;
					row.FieldName = CLS_gMaestraCtrl.TAMANO_ARCHIVO;
					row.FieldType = "text";
					row.Hide = false;
					row.Length = 100;
					row.Letter = "";
					row.Read_Only = false;
					row.SectionType = 'E';
					// TabIndex jumps from 10 on the previous row to 12 here. HASH_ARCHIVO further
					// down reuses TabIndex 12, the same position (0, 117), Length 100 and Width
					// 112.
					row.TabIndex = 12;
					row.Width = 112;

					listTemplate.Add(row);
				}

				row = new CLS_Template_Fields();
				{
					row.Coord_X = 306;
					row.Coord_Y = 95;
					row.Description = CLS_gMaestraCtrl.INCLUIR_EN_PDV;
					row.FieldName = CLS_gMaestraCtrl.INCLUIR_EN_PDV;
					row.FieldType = "boolean";
					row.Hide = false;
					row.Length = 100;
					row.Letter = "A";
					row.Read_Only = false;
					row.SectionType = 'E';
					row.TabIndex = 13;
					row.Width = 112;

					listTemplate.Add(row);
				}

				row = new CLS_Template_Fields();
				{
					row.Coord_X = 306;
					row.Coord_Y = 141;
					row.Description = CLS_gMaestraCtrl.DOCUMENTO_SISTEMA;
					row.FieldName = CLS_gMaestraCtrl.DOCUMENTO_SISTEMA;
					row.FieldType = "boolean";
					row.Hide = false;
					row.Length = 100;
					row.Letter = "S";
					row.Read_Only = false;
					row.SectionType = 'E';
					row.TabIndex = 14;
					row.Width = 112;

					listTemplate.Add(row);
				}

				row = new CLS_Template_Fields();
				{
					row.Coord_X = 0;
					row.Coord_Y = 180;
					// Ruta_Documento and the hidden CONTENIDO row that follows share Coord_X 0,
					// Coord_Y 180, TabIndex 15 and Width 420. CONTENIDO differs by being hidden
					// and by its Length of 4000.
					row.Description = "Ruta_Documento";
					row.FieldName = "Ruta_Documento";
					row.FieldType = "text";
					row.Hide = false;
					row.Length = 300;
					row.Letter = "";
					row.Read_Only = false;
					row.SectionType = 'E';
					row.TabIndex = 15;
					row.Width = 420;

					listTemplate.Add(row);
				}

				row = new CLS_Template_Fields();
				{
					row.Coord_X = 0;
					row.Coord_Y = 180;
					row.Description = CLS_gMaestraCtrl.CONTENIDO;
					row.FieldName = CLS_gMaestraCtrl.CONTENIDO;
					row.FieldType = "text";
					row.Hide = true;
					row.Length = 4000;
					row.Letter = "";
					row.Read_Only = false;
					row.SectionType = 'E';
					row.TabIndex = 15;
					row.Width = 420;

					listTemplate.Add(row);
				}

				// From here through Solo_Operaciones, every row is hidden, placed at Coord_X 0 and
				// Coord_Y 200, and given Width 150. TabIndex is 15 up to Host_Address and 16 from
				// Visibilidad on.
				row = new CLS_Template_Fields();
				{
					row.Coord_X = 0;
					row.Coord_Y = 200;
					row.Description = CLS_gMaestraCtrl.ESTADO_CARGA;
					row.FieldName = CLS_gMaestraCtrl.ESTADO_CARGA;
					row.FieldType = "boolean";
					row.Hide = true;
					row.Length = 255;
					row.Letter = "";
					row.Read_Only = false;
					row.SectionType = 'E';
					row.TabIndex = 15;
					row.Width = 150;

					listTemplate.Add(row);
				}

				row = new CLS_Template_Fields();
				{
					row.Coord_X = 0;
					row.Coord_Y = 200;
					row.Description = "Clave_Usuario_Autorizador";
					row.FieldName = "Clave_Usuario_Autorizador";
					row.FieldType = "text";
					row.Hide = true;
					row.Length = 255;
					row.Letter = "";
					row.Read_Only = false;
					row.SectionType = 'E';
					row.TabIndex = 15;
					row.Width = 150;

					listTemplate.Add(row);
				}

				row = new CLS_Template_Fields();
				{
					row.Coord_X = 0;
					row.Coord_Y = 200;
					row.Description = "Clave_Usuario_Creador";
					row.FieldName = "Clave_Usuario_Creador";
					row.FieldType = "boolean";
					row.Hide = true;
					row.Length = 255;
					row.Letter = "";
					row.Read_Only = false;
					row.SectionType = 'E';
					row.TabIndex = 15;
					row.Width = 150;

					listTemplate.Add(row);
				}

				row = new CLS_Template_Fields();
				{
					row.Coord_X = 0;
					row.Coord_Y = 200;
					row.Description = "No_Documento";
					row.FieldName = "No_Documento";
					row.FieldType = "text";
					row.Hide = true;
					row.Length = 500;
					row.Letter = "";
					row.Read_Only = false;
					row.SectionType = 'E';
					row.TabIndex = 15;
					row.Width = 150;

					listTemplate.Add(row);
				}

				row = new CLS_Template_Fields();
				{
					row.Coord_X = 0;
					row.Coord_Y = 200;
					row.Description = "Celula";
					row.FieldName = "Celula";
					row.FieldType = "boolean";
					row.Hide = true;
					row.Length = 255;
					row.Letter = "";
					row.Read_Only = false;
					row.SectionType = 'E';
					row.TabIndex = 15;
					row.Width = 150;

					listTemplate.Add(row);
				}

				// Session_ID has Length 4000. The rest of this hidden (0, 200) group use 255, 300
				// or 500.
				row = new CLS_Template_Fields();
				{
					row.Coord_X = 0;
					row.Coord_Y = 200;
					row.Description = "Session_ID";
					row.FieldName = "Session_ID";
					row.FieldType = "text";
					row.Hide = true;
					row.Length = 4000;
					row.Letter = "";
					row.Read_Only = false;
					row.SectionType = 'E';
					row.TabIndex = 15;
					row.Width = 150;

					listTemplate.Add(row);
				}

				row = new CLS_Template_Fields();
				{
					row.Coord_X = 0;
					row.Coord_Y = 200;
					row.Description = "Host_Address";
					row.FieldName = "Host_Address";
					row.FieldType = "boolean";
					row.Hide = true;
					row.Length = 255;
					row.Letter = "";
					row.Read_Only = false;
					row.SectionType = 'E';
					row.TabIndex = 15;
					row.Width = 150;

					listTemplate.Add(row);
				}

				row = new CLS_Template_Fields();
				{
					row.Coord_X = 0;
					row.Coord_Y = 200;
					row.Description = "Visibilidad";
					row.FieldName = "Visibilidad";
					row.FieldType = "text";
					row.Hide = true;
					row.Length = 300;
					row.Letter = "";
					row.Read_Only = false;
					row.SectionType = 'E';
					row.TabIndex = 16;
					row.Width = 150;

					listTemplate.Add(row);
				}

				row = new CLS_Template_Fields();
				{
					row.Coord_X = 0;
					row.Coord_Y = 200;
					row.Description = "Descarga";
					row.FieldName = "Descarga";
					row.FieldType = "text";
					row.Hide = true;
					row.Length = 300;
					row.Letter = "";
					row.Read_Only = false;
					row.SectionType = 'E';
					row.TabIndex = 16;
					row.Width = 150;

					listTemplate.Add(row);
				}

				row = new CLS_Template_Fields();
				{
					row.Coord_X = 0;
					row.Coord_Y = 200;
					row.Description = "Operaciones";
					row.FieldName = "Operaciones";
					row.FieldType = "text";
					row.Hide = true;
					row.Length = 300;
					row.Letter = "";
					row.Read_Only = false;
					row.SectionType = 'E';
					row.TabIndex = 16;
					row.Width = 150;

					listTemplate.Add(row);
				}

				// Solo_Operaciones is the only numeric row in the hidden (0, 200) group. The
				// others are text or boolean.
				row = new CLS_Template_Fields();
				{
					row.Coord_X = 0;
					row.Coord_Y = 200;
					row.Description = "Solo_Operaciones";
					row.FieldName = "Solo_Operaciones";
					row.FieldType = "numeric";
					row.Hide = true;
					row.Length = 300;
					row.Letter = "";
					row.Read_Only = false;
					row.SectionType = 'E';
					row.TabIndex = 16;
					row.Width = 150;

					listTemplate.Add(row);
				}

				// The name here is the value of the CAMPO_ANEXO_1 constant. CampoAnexo2 below, and
				// the visible CampoAnexo1, CampoAnexo3 and CampoAnexo4 rows near the end, use
				// literal strings instead.
				row = new CLS_Template_Fields();
				{
					row.Coord_X = 0;
					row.Coord_Y = 220;
					row.Description = CLS_gMaestraCtrl.CAMPO_ANEXO_1;
					row.FieldName = CLS_gMaestraCtrl.CAMPO_ANEXO_1;
					row.FieldType = "text";
					row.Hide = true;
					row.Length = 50;
					row.Letter = "";
					row.Read_Only = false;
					row.SectionType = 'E';
					row.TabIndex = 20;
					row.Width = 112;

					listTemplate.Add(row);
				}

				row = new CLS_Template_Fields();
				{
					row.Coord_X = 0;
					row.Coord_Y = 240;
					row.Description = "CampoAnexo2";
					row.FieldName = "CampoAnexo2";
					row.FieldType = "numeric";
					row.Hide = true;
					row.Length = 50;
					row.Letter = "";
					row.Read_Only = false;
					row.SectionType = 'E';
					row.TabIndex = 25;
					row.Width = 112;

					listTemplate.Add(row);
				}

				// Firma_Electronica and Sistema_Contable use Coord_Y 200, TabIndex 16 and Width
				// 150 like the hidden group above, even though they are added after annex rows.
				// Position in the collection and these values are set separately.
				row = new CLS_Template_Fields();
				{
					row.Coord_X = 0;
					row.Coord_Y = 200;
					row.Description = "Firma_Electronica";
					row.FieldName = "Firma_Electronica";
					row.FieldType = "numeric";
					row.Hide = true;
					row.Length = 300;
					row.Letter = "";
					row.Read_Only = false;
					row.SectionType = 'E';
					row.TabIndex = 16;
					row.Width = 150;

					listTemplate.Add(row);
				}

				row = new CLS_Template_Fields();
				{
					row.Coord_X = 0;
					row.Coord_Y = 200;
					row.Description = "Sistema_Contable";
					row.FieldName = "Sistema_Contable";
					row.FieldType = "boolean";
					row.Hide = true;
					row.Length = 300;
					row.Letter = "";
					row.Read_Only = false;
					row.SectionType = 'E';
					row.TabIndex = 16;
					row.Width = 150;

					listTemplate.Add(row);
				}

				row = new CLS_Template_Fields();
				{
					row.Coord_X = 0;
					row.Coord_Y = 220;
					row.Description = CLS_gMaestraCtrl.CAMPO_ANEXO_3;
					row.FieldName = CLS_gMaestraCtrl.CAMPO_ANEXO_3;
					row.FieldType = "text";
					row.Hide = true;
					row.Length = 4000;
					row.Letter = "";
					row.Read_Only = false;
					row.SectionType = 'E';
					row.TabIndex = 17;
					row.Width = 420;

					listTemplate.Add(row);
				}

				// CAMPO_ANEXO_5, 6 and 7 form a run of hidden boolean rows with Length 250 and
				// Width 50. They step Coord_Y by 20 (240, 260, 280) while all sharing TabIndex 20.
				row = new CLS_Template_Fields();
				{
					row.Coord_X = 0;
					row.Coord_Y = 240;
					row.Description = CLS_gMaestraCtrl.CAMPO_ANEXO_5;
					row.FieldName = CLS_gMaestraCtrl.CAMPO_ANEXO_5;
					row.FieldType = "boolean";
					row.Hide = true;
					row.Length = 250;
					row.Letter = "";
					row.Read_Only = false;
					row.SectionType = 'E';
					row.TabIndex = 20;
					row.Width = 50;

					listTemplate.Add(row);
				}

				row = new CLS_Template_Fields();
				{
					row.Coord_X = 0;
					row.Coord_Y = 260;
					row.Description = CLS_gMaestraCtrl.CAMPO_ANEXO_6;
					row.FieldName = CLS_gMaestraCtrl.CAMPO_ANEXO_6;
					row.FieldType = "boolean";
					row.Hide = true;
					row.Length = 250;
					row.Letter = "";
					row.Read_Only = false;
					row.SectionType = 'E';
					row.TabIndex = 20;
					row.Width = 50;

					listTemplate.Add(row);
				}

				row = new CLS_Template_Fields();
				{
					row.Coord_X = 0;
					row.Coord_Y = 280;
					row.Description = CLS_gMaestraCtrl.CAMPO_ANEXO_7;
					row.FieldName = CLS_gMaestraCtrl.CAMPO_ANEXO_7;
					row.FieldType = "boolean";
					row.Hide = true;
					row.Length = 250;
					row.Letter = "";
					row.Read_Only = false;
					row.SectionType = 'E';
					row.TabIndex = 20;
					row.Width = 50;

					listTemplate.Add(row);
				}

				// From this row to the end, every row has Hide false.
				row = new CLS_Template_Fields();
				{
					row.Coord_X = 0;
					row.Coord_Y = 117;
					row.Description = CLS_gMaestraCtrl.HASH_ARCHIVO;
					row.FieldName = CLS_gMaestraCtrl.HASH_ARCHIVO;
					row.FieldType = "text";
					row.Hide = false;
					row.Length = 100;
					row.Letter = "";
					row.Read_Only = false;
					row.SectionType = 'E';
					row.TabIndex = 12;
					row.Width = 112;

					listTemplate.Add(row);
				}

				row = new CLS_Template_Fields();
				{
					// Subproceso at Coord_Y 138 and Proceso at 159 fall between HASH_ARCHIVO at
					// 117 and GlobalID at 180, with each step adding 21: 117 + 21 = 138, 138 + 21
					// = 159, 159 + 21 = 180.
					row.Coord_X = 0;
					row.Coord_Y = 138;
					row.Description = "Subproceso";
					row.FieldName = "Subproceso";
					row.FieldType = "text";
					row.Hide = false;
					row.Length = 500;
					row.Letter = "";
					row.Read_Only = false;
					row.SectionType = 'E';
					row.TabIndex = 16;
					row.Width = 112;

					listTemplate.Add(row);
				}

				row = new CLS_Template_Fields();
				{
					row.Coord_X = 0;
					row.Coord_Y = 159;
					row.Description = "Proceso";
					row.FieldName = "Proceso";
					row.FieldType = "text";
					row.Hide = false;
					row.Length = 500;
					row.Letter = "";
					row.Read_Only = false;
					row.SectionType = 'E';
					row.TabIndex = 20;
					row.Width = 112;

					listTemplate.Add(row);
				}

				row = new CLS_Template_Fields();
				{
					row.Coord_X = 0;
					row.Coord_Y = 180;
					row.Description = "GlobalID";
					row.FieldName = "GlobalID";
					row.FieldType = "text";
					row.Hide = false;
					row.Length = 50;
					row.Letter = "";
					row.Read_Only = false;
					row.SectionType = 'E';
					// TabIndex resumes at 36 here and then rises by one per row, reaching 47 on
					// User_Agent, the last row.
					row.TabIndex = 36;
					row.Width = 112;

					listTemplate.Add(row);
				}

				row = new CLS_Template_Fields();
				{
					row.Coord_X = 0;
					row.Coord_Y = 200;
					row.Description = "Connection_Point";
					row.FieldName = "Connection_Point";
					row.FieldType = "text";
					row.Hide = false;
					row.Length = 50;
					row.Letter = "";
					row.Read_Only = false;
					row.SectionType = 'E';
					row.TabIndex = 37;
					row.Width = 112;

					listTemplate.Add(row);
				}

				row = new CLS_Template_Fields();
				{
					row.Coord_X = 0;
					row.Coord_Y = 220;
					row.Description = "ID_Computer_Host";
					row.FieldName = "ID_Computer_Host";
					row.FieldType = "text";
					row.Hide = false;
					row.Length = 50;
					row.Letter = "";
					row.Read_Only = false;
					row.SectionType = 'E';
					row.TabIndex = 38;
					row.Width = 112;

					listTemplate.Add(row);
				}

				// Unlike the hidden annex rows above, CampoAnexo1, CampoAnexo3 and CampoAnexo4
				// have Hide false. CampoAnexo3 and CampoAnexo4 are both numeric at Coord_Y 260
				// with Length 100 and Width 112, and differ only in name and TabIndex (40 and 41).
				row = new CLS_Template_Fields();
				{
					row.Coord_X = 0;
					row.Coord_Y = 240;
					row.Description = "CampoAnexo1";
					row.FieldName = "CampoAnexo1";
					row.FieldType = "boolean";
					row.Hide = false;
					row.Length = 250;
					row.Letter = "";
					row.Read_Only = false;
					row.SectionType = 'E';
					row.TabIndex = 39;
					row.Width = 112;

					listTemplate.Add(row);
				}

				row = new CLS_Template_Fields();
				{
					row.Coord_X = 0;
					row.Coord_Y = 260;
					row.Description = "CampoAnexo3";
					row.FieldName = "CampoAnexo3";
					row.FieldType = "numeric";
					row.Hide = false;
					row.Length = 100;
					row.Letter = "";
					row.Read_Only = false;
					row.SectionType = 'E';
					row.TabIndex = 40;
					row.Width = 112;

					listTemplate.Add(row);
				}

				row = new CLS_Template_Fields();
				{
					row.Coord_X = 0;
					row.Coord_Y = 260;
					row.Description = "CampoAnexo4";
					row.FieldName = "CampoAnexo4";
					row.FieldType = "numeric";
					row.Hide = false;
					row.Length = 100;
					row.Letter = "";
					row.Read_Only = false;
					row.SectionType = 'E';
					row.TabIndex = 41;
					row.Width = 112;

					listTemplate.Add(row);
				}

				row = new CLS_Template_Fields();
				{
					// The five Perfil_Seguridad rows and User_Agent step Coord_Y by 20 per row,
					// from 280 on Perfil_Seguridad_VP to 380 on User_Agent. Each has Length 500
					// and Width 112.
					row.Coord_X = 0;
					row.Coord_Y = 280;
					row.Description = "Perfil_Seguridad_VP";
					row.FieldName = "Perfil_Seguridad_VP";
					row.FieldType = "text";
					row.Hide = false;
					row.Length = 500;
					row.Letter = "";
					row.Read_Only = false;
					row.SectionType = 'E';
					row.TabIndex = 42;
					row.Width = 112;

					listTemplate.Add(row);
				}

				row = new CLS_Template_Fields();
				{
					row.Coord_X = 0;
					row.Coord_Y = 300;
					row.Description = "Perfil_Seguridad_VW";
					row.FieldName = "Perfil_Seguridad_VW";
					row.FieldType = "text";
					row.Hide = false;
					row.Length = 500;
					row.Letter = "";
					row.Read_Only = false;
					row.SectionType = 'E';
					row.TabIndex = 43;
					row.Width = 112;

					listTemplate.Add(row);
				}

				row = new CLS_Template_Fields();
				{
					row.Coord_X = 0;
					row.Coord_Y = 320;
					row.Description = "Perfil_Seguridad_VM";
					row.FieldName = "Perfil_Seguridad_VM";
					row.FieldType = "text";
					row.Hide = false;
					row.Length = 500;
					row.Letter = "";
					row.Read_Only = false;
					row.SectionType = 'E';
					row.TabIndex = 44;
					row.Width = 112;

					listTemplate.Add(row);
				}

				row = new CLS_Template_Fields();
				{
					row.Coord_X = 0;
					row.Coord_Y = 340;
					row.Description = "Perfil_Seguridad_EO";
					row.FieldName = "Perfil_Seguridad_EO";
					row.FieldType = "text";
					row.Hide = false;
					row.Length = 500;
					row.Letter = "";
					row.Read_Only = false;
					row.SectionType = 'E';
					row.TabIndex = 45;
					row.Width = 112;

					listTemplate.Add(row);
				}

				row = new CLS_Template_Fields();
				{
					row.Coord_X = 0;
					row.Coord_Y = 360;
					row.Description = "Perfil_Seguridad_CP";
					row.FieldName = "Perfil_Seguridad_CP";
					row.FieldType = "text";
					row.Hide = false;
					row.Length = 500;
					row.Letter = "";
					row.Read_Only = false;
					row.SectionType = 'E';
					row.TabIndex = 46;
					row.Width = 112;

					listTemplate.Add(row);
				}

				// Last row added. A field appended after this block lands at the end of the
				// collection.
				row = new CLS_Template_Fields();
				{
					row.Coord_X = 0;
					row.Coord_Y = 380;
					row.Description = "User_Agent";
					row.FieldName = "User_Agent";
					row.FieldType = "text";
					row.Hide = false;
					row.Length = 500;
					row.Letter = "";
					row.Read_Only = false;
					row.SectionType = 'E';
					row.TabIndex = 47;
					row.Width = 112;

					listTemplate.Add(row);
				}

				// Reached only when every Add call has completed. The caller receives all fifty
				// rows in the order they were added.
				return listTemplate;

			}
			catch (Exception e)
			{
				// Any exception raised while building is replaced by a new System.Exception that
				// carries only the original message. The caller therefore sees neither the
				// original exception type nor an inner exception, and a catch for a more specific
				// type will not match what is thrown here.
				throw new Exception(e.Message);
			}
		}
	}
}
