/*
 * Gives the comprobante data layer the SAT book pair SISCFDI (header) and SISCFDD (detail) and SAT
 * field names, and adds operations on those tables. Each data method first asks CLS_MAESTRA, on
 * this DAL's connection string, for the physical table name of the book and does nothing when that
 * lookup is empty. GetStoredProcedureScript only builds CREATE/ALTER text and runs nothing, while
 * the Alter methods run schema changes directly. InsertMetadata and UpdateMetadata write a fixed
 * subset of fields through Functions, and GetIDByUUID reads the master ID back with a formatted
 * SELECT.
 */
using LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.Resources;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.DataLayer;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.Messages;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.Resources;
using LORVAVEX.PROCNASA.DataAccess;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer
{
    /// <summary>
    /// Clase para el acceso a datos del libro SISCFDI
    /// </summary>
    public class CLS_gComprobanteSAT_DAL : CLS_gComprobanteDAL
    {


        #region Atributos

        /// <summary>
        /// SAT-specific header field names, handed out by the FieldName override so every column
        /// name in this class comes from this instance.
        /// </summary>
        private CLS_gComprobanteSATFieldNames fieldName = new CLS_gComprobanteSATFieldNames();
        /// <summary>
        /// Detail-table field names, handed out by DetalleFieldName and used for the detail columns
        /// of the generated script.
        /// </summary>
        private DetailFieldNames detalleFieldName = new DetailFieldNames();

        #endregion

        #region Constructor

        public CLS_gComprobanteSAT_DAL()
        {
        }

        #endregion

        #region Propiedades
        /// <summary>
        /// Nombre del libro de detalle de este catalogo
        /// </summary>
        public override object BookDetailName { get { return "SISCFDD"; } }
        public override object BookName { get { return "SISCFDI"; } }//Este nombre debe coincidir con el baseName especificado en el entity object 
        /// <summary>
        /// Because this is an override, base-class code that reads FieldName also gets the SAT
        /// field-name instance rather than a different set.
        /// </summary>
        public override CLS_gComprobanteInfo.FieldNames FieldName { get { return fieldName; } }
        public override CLS_gComprobanteDetalleInfo.FieldNames DetalleFieldName { get { return detalleFieldName; } }
        #endregion

        #region Métodos

        /// <summary>
        /// Regresa el script para crear las tablas de este catalogo.
        /// </summary>
        /// <returns>Texto del Script.</returns>
        public override string GetStoredProcedureScript()
        {
            string strNombreTablaSISCFDI = string.Empty;
            string strNombreTablaSISCFDD = string.Empty;

            // Table names are resolved at call time on this DAL's connection, so the script uses
            // whatever names that database returns; both the header and the detail lookups are
            // keyed by BookName, not BookDetailName.
            CLS_MAESTRA Metodos = new CLS_MAESTRA() { ConnectionString = ConnectionString };
            strNombreTablaSISCFDI = Metodos.GetHeaderTableName(BookName.ToString());
            strNombreTablaSISCFDD = Metodos.GetDetailTableName(BookName.ToString());

            // Both names are required. If either lookup yields null or empty, no script is built
            // and an empty string is returned, which callers must treat as nothing to run.
            if (!string.IsNullOrEmpty(strNombreTablaSISCFDD) && !string.IsNullOrEmpty(strNombreTablaSISCFDI))
            {
                // Used only for its BookName, which names a column and the PRMBOOK constraint
                // below.
                CLS_gMaestraSAT_DAL dal = new CLS_gMaestraSAT_DAL();
                // Opens the header table. Column names come from FieldName, upper-cased and
                // bracketed, and the closing parenthesis for this table is appended by the
                // SISMSTR_ID line further down.
                StringBuilder sb = new StringBuilder("CREATE TABLE [" + strNombreTablaSISCFDI + "](");
                sb.AppendLine();
                sb.Append(string.Format(@"[{1}] INT ,[{2}] FLOAT ,[{3}] FLOAT,", strNombreTablaSISCFDI.ToUpper(), FieldName.IdgMaestra.ToUpper(), FieldName.Total.ToUpper(), FieldName.Subtotal.ToUpper()));
                sb.Append(string.Format(@"[{1}] FLOAT ,[{2}] DATETIME,[{3}] VARCHAR(255),", strNombreTablaSISCFDI.ToUpper(), FieldName.Iva.ToUpper(), FieldName.FechaTimbrado.ToUpper(), FieldName.UUID.ToUpper()));
                sb.AppendLine(string.Format(@"[{1}] VARCHAR(10),[{2}] VARCHAR(MAX),[{3}] VARCHAR(MAX),", strNombreTablaSISCFDI.ToUpper(), FieldName.Serie.ToUpper(), FieldName.SelloSAT.ToUpper(), FieldName.SelloCFD.ToUpper()));
                sb.Append(string.Format(@"[{1}] VARCHAR(50),[{2}] VARCHAR(255),[{3}] VARCHAR(255),", strNombreTablaSISCFDI.ToUpper(), FieldName.ReceptorRFC.ToUpper(), FieldName.ReceptorRazonSocial.ToUpper(), FieldName.ReceptorPais.ToUpper()));
                sb.AppendLine(string.Format(@"[{1}] VARCHAR(255),[{2}] VARCHAR(255),[{3}] VARCHAR(255),", strNombreTablaSISCFDI.ToUpper(), FieldName.ReceptorNoExterior.ToUpper(), FieldName.ReceptorMunicipio.ToUpper(), FieldName.ReceptorEstado.ToUpper()));
                sb.AppendLine(string.Format(@"[{1}] VARCHAR(255),[{2}] VARCHAR(255),[{3}] VARCHAR(255),", strNombreTablaSISCFDI.ToUpper(), FieldName.ReceptorColonia.ToUpper(), FieldName.ReceptorCodigoPostal.ToUpper(), FieldName.ReceptorCalle.ToUpper(), FieldName.ReceptorUsoCFDI));
                sb.Append(string.Format(@"[{1}] VARCHAR(255),[{2}] VARCHAR(255),[{3}] VARCHAR(10),", strNombreTablaSISCFDI.ToUpper(), FieldName.NoCertificadoSAT.ToUpper(), FieldName.FormaDePago.ToUpper(), FieldName.Folio.ToUpper()));
                sb.AppendLine(string.Format(@"[{1}] VARCHAR(50),[{2}] VARCHAR(255),[{3}] VARCHAR(255),", strNombreTablaSISCFDI.ToUpper(), FieldName.EmisorRFC.ToUpper(), FieldName.EmisorRazonSocial.ToUpper(), FieldName.EmisorPais.ToUpper()));
                sb.Append(string.Format(@"[{1}] VARCHAR(255),[{2}] VARCHAR(255),[{3}] VARCHAR(255),", strNombreTablaSISCFDI.ToUpper(), FieldName.EmisorNoExterior.ToUpper(), FieldName.EmisorMunicipio.ToUpper(), FieldName.EmisorEstado.ToUpper()));
                sb.AppendLine(string.Format(@"[{1}] VARCHAR(255),[{2}] VARCHAR(255),[{3}] VARCHAR(255), {4} INT, {5} VARCHAR(2), {6} VARCHAR(255),", strNombreTablaSISCFDI.ToUpper(), FieldName.EmisorColonia.ToUpper(), FieldName.EmisorCodigoPostal.ToUpper(), FieldName.EmisorCalle.ToUpper(), FieldName.ReceptorUsoCFDI, FieldName.CfdiRelacionadoTipoRelacion, FieldName.CfdiRelacionadoUUID));

                // Ends the header table with a required UNIQUEIDENTIFIER column named after the
                // master book, a required SISMSTR_ID INT, and the RDOCUMENTO, RTIPODOC and
                // RNOMBREDOC columns.
                sb.AppendLine(string.Format(@"{0} UNIQUEIDENTIFIER NOT NULL, [{1}] INT NOT NULL ,[{2}] VARCHAR(255) ,[{3}] VARCHAR(MAX),[{4}] VARCHAR(255))",
                    dal.BookName.ToUpper(), "SISMSTR_ID".ToUpper(), "RDOCUMENTO", "RTIPODOC", "RNOMBREDOC"));

                // The second table is the header name plus a Z suffix, keyed by an identity column
                // named header plus _ID. For a header table T this is [TZ] with [T_ID], which the
                // foreign keys below reference.
                sb.AppendLine(string.Format("CREATE TABLE [{0}Z] ([{0}_ID] INT IDENTITY(1,1) NOT NULL, [{1}] FLOAT, [{2}] VARCHAR(255),", strNombreTablaSISCFDI.ToUpper(),
                    FieldName.Descuento.ToUpper(), FieldName.CondicionesDePago.ToUpper()));
                // The column names here are, in order, the detail table name, ValorUnitario and
                // Importe.
                sb.Append(string.Format(@"[{0}] FLOAT,[{1}] VARCHAR(255),[{2}] FLOAT,", strNombreTablaSISCFDD.ToUpper(), DetalleFieldName.ValorUnitario.ToUpper(), DetalleFieldName.Importe.ToUpper(), DetalleFieldName.Cantidad.ToUpper()));
                // Adds Unidad, NoIdentificacion, Descripcion, ClaveProdServ and ClaveUnidad, plus
                // a UNIQUEIDENTIFIER column named after the header table, then closes the Z table.
                sb.AppendLine(string.Format(@"[{0}] INT,[{1}] VARCHAR(100),[{2}] VARCHAR(255),[{3}] VARCHAR(255), {5} VARCHAR(255), {6} VARCHAR(255), [{4}] UNIQUEIDENTIFIER)", strNombreTablaSISCFDD.ToUpper(), DetalleFieldName.Unidad.ToUpper(), DetalleFieldName.NoIdentificacion.ToUpper(), DetalleFieldName.Descripcion.ToUpper(), strNombreTablaSISCFDI.ToUpper(), DetalleFieldName.ClaveProdServ, DetalleFieldName.ClaveUnidad));
                // For header T and detail D this produces ALTER TABLE [D] WITH CHECK ADD FOREIGN
                // KEY([T]) REFERENCES [TZ] ([T_ID]).
                sb.AppendLine(string.Format(@"ALTER TABLE [{0}] WITH CHECK ADD  FOREIGN KEY([{1}])REFERENCES [{1}Z] ([{1}_ID])", strNombreTablaSISCFDD.ToUpper(), strNombreTablaSISCFDI.ToUpper()));
                // Gives the master-book table the constraint FK_<book>_PRMBOOK, from its
                // SISMSTR_ID column to the Z table's identity column.
                sb.AppendLine(string.Format(@"ALTER TABLE [{0}] WITH CHECK ADD CONSTRAINT [FK_{0}_PRMBOOK] FOREIGN KEY([{1}]) REFERENCES [{2}Z] ([{3}])", dal.BookName.ToUpper(), @"SISMSTR_ID", strNombreTablaSISCFDI.ToUpper(), strNombreTablaSISCFDI.ToUpper() + "_ID"));
                // Gives the header table FK_<header>_SISMAESTRA, from a SISMAESTRA column to
                // [SISMAESTRAZ].[SISMAESTRA_ID], using the same Z and _ID naming pattern.
                sb.AppendLine(string.Format("ALTER TABLE [{0}] WITH CHECK ADD CONSTRAINT [FK_{0}_{1}] FOREIGN KEY([{1}]) REFERENCES[{1}Z] ([{1}_ID])", strNombreTablaSISCFDI.ToUpper(), "SISMAESTRA"));
                // The TITULO = SAT extended property is set on the fixed table name RSCFDI, not on
                // the names resolved above.
                sb.AppendLine(@"EXEC sys.sp_addextendedproperty @name = N'TITULO', @value = N'SAT', @level0type = N'SCHEMA', @level0name = N'dbo', @level1type = N'TABLE', @level1name = N'RSCFDI'");
                return sb.ToString();
            }

            return string.Empty;
        }

        /// <summary>
        /// Adds INFO_TEXTO29 as VARCHAR(MAX) to the header table when its name resolves. Any
        /// exception from the lookup or the statement is caught and discarded, so callers get no
        /// signal of success or failure.
        /// </summary>
        public void AltergComprobanteENC()
        {
            string TablaEnc = string.Empty;
            try
            {
                CLS_MAESTRA metodos = new CLS_MAESTRA() { ConnectionString = ConnectionString };
                TablaEnc = metodos.GetHeaderTableName(BookName.ToString());
                if (!string.IsNullOrEmpty(TablaEnc))
                {
                    SqlHelper.ExecuteNonQuery(string.Format("ALTER TABLE [{0}] ADD COLUMN [{1}] VARCHAR(MAX)", TablaEnc, "INFO_TEXTO29"), ConnectionString, 99);
                }
            }
            catch (Exception)
            { }
        }
        /// <summary>
        /// Actualiza el UUID, RFC del emisor y del receptor de un comprobante de acuerdo al ID de la Maestra
        /// </summary>
        /// <param name="gComprobanteSAT"></param>
        /// <returns>Regresa el resultado de la actualización, 0 si no se realizó.</returns>
        public int UpdateMetadata(CLS_gComprobanteInfo gComprobanteSAT)
        {
            List<CLS_FieldValues> firlds;
            try
            {
                if (gComprobanteSAT != null)
                {
                    // Eight fields are written. UUID, RFCs and company names go as String,
                    // FechaTimbrado as Date, and Total and IdgMaestra as Numeric, all passed as
                    // their ToString() text.
                    firlds = new List<CLS_FieldValues>();
                    firlds.Add(new CLS_FieldValues(FieldName.UUID, gComprobanteSAT.UUID, ModEnums.FieldType.String));
                    firlds.Add(new CLS_FieldValues(FieldName.EmisorRFC, gComprobanteSAT.EmisorRFC, ModEnums.FieldType.String));
                    firlds.Add(new CLS_FieldValues(FieldName.EmisorRazonSocial, gComprobanteSAT.EmisorRazonSocial, ModEnums.FieldType.String));
                    firlds.Add(new CLS_FieldValues(FieldName.ReceptorRFC, gComprobanteSAT.ReceptorRFC, ModEnums.FieldType.String));
                    firlds.Add(new CLS_FieldValues(FieldName.ReceptorRazonSocial, gComprobanteSAT.ReceptorRazonSocial, ModEnums.FieldType.String));
                    firlds.Add(new CLS_FieldValues(FieldName.FechaTimbrado, gComprobanteSAT.FechaTimbrado.ToString(), ModEnums.FieldType.Date));
                    firlds.Add(new CLS_FieldValues(FieldName.Total, gComprobanteSAT.Total.ToString(), ModEnums.FieldType.Numeric));
                    firlds.Add(new CLS_FieldValues(FieldName.IdgMaestra, gComprobanteSAT.IdgMaestra.ToString(), ModEnums.FieldType.Numeric));


                    // The header table must resolve before anything is written. When it does not,
                    // or the entity is null, 0 is returned and nothing changes.
                    if (!string.IsNullOrWhiteSpace(new CLS_MAESTRA() { ConnectionString = ConnectionString }.GetHeaderTableName(BookName.ToString())))
                    {
                        // The target row is chosen by the entity's Id cast to long, while
                        // IdgMaestra is written as an ordinary value. Whatever UpdateinBook
                        // returns is passed straight back.
                        return Functions.UpdateinBook(BookName.ToString(), firlds, null, (long)gComprobanteSAT.Id, ConnectionString);
                    }
                }
                return 0;
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as a plain Exception holding only the original message
                // behind a Spanish prefix; the original exception is not attached as
                // InnerException.
                throw new Exception(string.Format("Hubo un problema actualizando el comprobante: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Inserta el UUID, RFC del emisor y del receptor de un comprobante de acuerdo al id de la Maestra
        /// </summary>
        /// <param name="gComprobanteSAT"></param>
        /// <returns>Regresa el resultado de la inserción, 0 si no se realizó.</returns>
        public int InsertMetadata(CLS_gComprobanteInfo gComprobanteSAT)
        {
            List<CLS_FieldValues> firlds;
            try
            {
                if (gComprobanteSAT != null)
                {
                    firlds = new List<CLS_FieldValues>();
                    firlds.Add(new CLS_FieldValues(FieldName.UUID, gComprobanteSAT.UUID, ModEnums.FieldType.String));
                    firlds.Add(new CLS_FieldValues(FieldName.EmisorRFC, gComprobanteSAT.EmisorRFC, ModEnums.FieldType.String));
                    firlds.Add(new CLS_FieldValues(FieldName.EmisorRazonSocial, gComprobanteSAT.EmisorRazonSocial, ModEnums.FieldType.String));
                    firlds.Add(new CLS_FieldValues(FieldName.ReceptorRFC, gComprobanteSAT.ReceptorRFC, ModEnums.FieldType.String));
                    firlds.Add(new CLS_FieldValues(FieldName.ReceptorRazonSocial, gComprobanteSAT.ReceptorRazonSocial, ModEnums.FieldType.String));
                    firlds.Add(new CLS_FieldValues(FieldName.FechaTimbrado, gComprobanteSAT.FechaTimbrado.ToString(), ModEnums.FieldType.Date));
                    firlds.Add(new CLS_FieldValues(FieldName.Total, gComprobanteSAT.Total.ToString(), ModEnums.FieldType.Numeric));
                    // Differs from UpdateMetadata by also writing InvoiceDate, for nine fields in
                    // all.
                    firlds.Add(new CLS_FieldValues(FieldName.InvoiceDate, gComprobanteSAT.InvoiceDate.ToString(), ModEnums.FieldType.Date));
                    firlds.Add(new CLS_FieldValues(FieldName.IdgMaestra, gComprobanteSAT.IdgMaestra.ToString(), ModEnums.FieldType.Numeric));

                    if (!string.IsNullOrWhiteSpace(new CLS_MAESTRA() { ConnectionString = ConnectionString }.GetHeaderTableName(BookName.ToString())))
                    {
                        // No row id is passed, and the result of InsertinBook is returned as is. A
                        // result of 0 can also mean the entity was null or the header table did
                        // not resolve.
                        return Functions.InsertinBook(BookName.ToString(), firlds, null, ConnectionString);
                    }
                }
                return 0;
            }
            catch (Exception ex)
            {
                // Wrapped the same way as UpdateMetadata, so only the message text reaches the
                // caller.
                throw new Exception(string.Format("Hubo un problema insertando el comprobante: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Busca el id de la maestra por medio del UUID en la tabla de comprobante
        /// </summary>
        /// <param name="UUID"></param>
        /// <returns></returns>
        public int GetIDByUUID(string UUID)
        {
            string strNombreTablaSISCFDI = string.Empty;
            DataTable dt;

            try
            {
                CLS_MAESTRA Metodos = new CLS_MAESTRA() { ConnectionString = ConnectionString };
                strNombreTablaSISCFDI = Metodos.GetHeaderTableName(BookName.ToString());

                if (!string.IsNullOrEmpty(strNombreTablaSISCFDI))
                {
                    // The UUID is embedded in the SQL text inside single quotes. Null becomes an
                    // empty string and each quote is doubled, so ab'c is sent as 'ab''c'. The
                    // column names SISMSTR_ID and SISCFDI_UUID are fixed strings here, not taken
                    // from FieldName.
                    dt = SqlHelper.ExecuteDatatable(string.Format(@"SELECT {0} FROM {1} WHERE {2}= '{3}'", "SISMSTR_ID", strNombreTablaSISCFDI, "SISCFDI_UUID", (UUID ?? string.Empty).Replace("'", "''")), ConnectionString, 0);
                    if (dt != null)
                    {
                        if (dt.Rows.Count > 0)
                        {
                            // Only the first matching row is used. int.Parse throws if SISMSTR_ID
                            // is NULL or not an integer, and that error surfaces through the catch
                            // below.
                            return int.Parse(dt.Rows[0]["SISMSTR_ID"].ToString());
                        }
                    }
                }
                // A result of 0 means no table name, no DataTable, or no matching row.
                return 0;
            }
            catch (Exception ex)
            {
                // Same wrapping as the other methods: only the message survives.
                throw new Exception(string.Format("Hubo un problema obteniendo el ID Maestra de {0}", ex.Message));
            }
        }
        /// <summary>
        /// Altera la tabla adicionando el campo de Iva con su valor por default para que en los comprobantes en 
        /// los cuales haya alguno concepto que no tenga desglose de impuestos aparesca el calculo a  nivel comprobante que existe en la tabla de encabezado.
        /// </summary>
        public void AlterTableFieldIva()
        {
            string TablaEnc = string.Empty;
            // Unlike AltergComprobanteENC, errors from the lookup or the ALTER reach the caller.
            try
            {
                CLS_MAESTRA metodos = new CLS_MAESTRA() { ConnectionString = ConnectionString };
                TablaEnc = metodos.GetDetailTableName(BookName.ToString());
                if (!string.IsNullOrEmpty(TablaEnc))
                {
                    // Targets the detail table, not the header table. It adds the column named by
                    // FieldName.Iva with default 16, so inserts that omit the column store 16.
                    SqlHelper.ExecuteNonQuery(string.Format("ALTER TABLE [{0}] ADD [{1}] FLOAT DEFAULT 16", TablaEnc, FieldName.Iva), ConnectionString, 99);
                }
            }
            catch (Exception ex)
            { throw ex; }
        }
        /// <summary>
        /// Altera la tabla adicionando el campo de IEPS con su valor por default para que en los comprobantes en 
        /// los cuales haya alguno concepto que no tenga desglose de impuestos aparesca el calculo a  nivel comprobante que existe en la tabla de encabezado.
        /// </summary>
        public void AlterTableFieldIEPS()
        {
            string TablaEnc = string.Empty;
            try
            {
                CLS_MAESTRA metodos = new CLS_MAESTRA() { ConnectionString = ConnectionString };
                TablaEnc = metodos.GetDetailTableName(BookName.ToString());
                if (!string.IsNullOrEmpty(TablaEnc))
                {
                    // Same pattern as AlterTableFieldIva on the detail table, with FieldName.Ieps
                    // and a default of 0.
                    SqlHelper.ExecuteNonQuery(string.Format("ALTER TABLE [{0}] ADD [{1}] FLOAT DEFAULT 0", TablaEnc, FieldName.Ieps), ConnectionString, 99);
                }
            }
            catch (Exception ex)
            { throw ex; }
        }
        #endregion
    }
}
