/*
 * Keeps manual reconciliations of ERP payments as one book: a header row with the payment data and
 * one detail row per related invoice. The constructor looks up the header and detail table names
 * for the book through CLS_MAESTRA. Delete and GetEntityObjectByNoDocumentoPago build SQL from
 * those names, while Insert hands the field lists to Functions.InsertinBook by book name. Detail
 * rows are read and deleted by matching their Id column to the header's Id. Every method rethrows
 * failures as a new Exception that keeps only the inner message.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.ERP;
using LORVAVEX.PROCNASA.DataAccess;
using FieldType = LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer.ERP
{
    /// <summary>
    /// Conciliaciones manuales de pagos del ERP: el pago y su UUID en el encabezado y las facturas
    /// relacionadas en el detalle.
    /// </summary>
    public class CLS_ConciliacionManualREP_DAL
    {
        public const string BookName = "Aud_ConciliacionManualREP";
        private string _TableName;
        private string _DetailTableName;

        public CLS_ConciliacionManualREP_DAL()
        {
            // When the system connection string is null or empty, ConnectionString and both table
            // names stay null. Delete then returns 0 and the lookup returns null. Setting
            // ConnectionString afterwards does not fill in the table names.
            if (!String.IsNullOrEmpty(LORVAVEX.PROCNASA.GLOBAL.CONFIG.SystemConnectionString))
            {
                ConnectionString = LORVAVEX.PROCNASA.GLOBAL.CONFIG.SystemConnectionString;
                CLS_MAESTRA maestra = new CLS_MAESTRA();
                _TableName = maestra.GetHeaderTableName(BookName);
                _DetailTableName = maestra.GetDetailTableName(BookName);
            }
        }

        public string ConnectionString { get; set; }

        #region Metodos

        /// <summary>
        /// Inserta la conciliación con sus facturas; regresa el Id del registro.
        /// </summary>
        public int Insert(CLS_ConciliacionManualREP_Info Info)
        {
            try
            {
                // This throw happens inside the try, so the caller gets it wrapped as "Error al
                // insertar la conciliación manual: No se recibió la conciliación manual."
                if (Info == null)
                    throw new Exception("No se recibió la conciliación manual.");

                List<CLS_FieldValues> header = new List<CLS_FieldValues>();
                header.Add(new CLS_FieldValues(CLS_ConciliacionManualREP_Info.FieldNames.NoDocumentoPago, Info.NoDocumentoPago, FieldType.String));
                header.Add(new CLS_FieldValues(CLS_ConciliacionManualREP_Info.FieldNames.UUID, Info.UUID, FieldType.String));
                header.Add(new CLS_FieldValues(CLS_ConciliacionManualREP_Info.FieldNames.Descripcion, Info.Descripcion, FieldType.String));
                header.Add(new CLS_FieldValues(CLS_ConciliacionManualREP_Info.FieldNames.MensajeAnterior, Info.MensajeAnterior, FieldType.String));
                header.Add(new CLS_FieldValues(CLS_ConciliacionManualREP_Info.FieldNames.ErrorAnterior, Info.ErrorAnterior, FieldType.String));
                header.Add(new CLS_FieldValues(CLS_ConciliacionManualREP_Info.FieldNames.Accion, Info.Accion, FieldType.String));

                // A null Detalles leaves detail null, so only the header is sent. An empty
                // Detalles list sends an empty detail list instead.
                List<List<CLS_FieldValues>> detail = null;
                if (Info.Detalles != null)
                {
                    detail = new List<List<CLS_FieldValues>>();
                    foreach (CLS_ConciliacionManualFacturasREP_Info factura in Info.Detalles)
                        detail.Add(new List<CLS_FieldValues>
                        {
                            new CLS_FieldValues(CLS_ConciliacionManualFacturasREP_Info.FieldNames.Mensaje, factura.Mensajes, FieldType.String),
                            new CLS_FieldValues(CLS_ConciliacionManualFacturasREP_Info.FieldNames.Error, factura.Errores, FieldType.String),
                            new CLS_FieldValues(CLS_ConciliacionManualFacturasREP_Info.FieldNames.FacturaUUID, factura.FacturaUUID, FieldType.String)
                        });
                }

                return Functions.InsertinBook(BookName, header, detail, ConnectionString);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Error al insertar la conciliación manual: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Elimina la conciliación y sus facturas; regresa los registros eliminados.
        /// </summary>
        public int Delete(int Id)
        {
            try
            {
                // With no header table name, nothing is deleted and 0 is returned, even if a
                // detail table name exists.
                if (string.IsNullOrEmpty(_TableName))
                    return 0;

                // Detail rows are deleted first. When the detail table name is empty they are
                // skipped and only the header is deleted. The returned count covers only the
                // header statement.
                if (!string.IsNullOrEmpty(_DetailTableName))
                    SqlHelper.ExecuteNonQuery(string.Format("DELETE FROM [{0}] WHERE [Id] = {1}", _DetailTableName, Id), ConnectionString);
                return SqlHelper.ExecuteNonQuery(string.Format("DELETE FROM [{0}] WHERE [Id] = {1}", _TableName, Id), ConnectionString);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Error al eliminar la conciliación manual: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Última conciliación del documento de pago, UUID y descripción dados, con sus facturas; o
        /// null si no hay.
        /// </summary>
        public CLS_ConciliacionManualREP_Info GetEntityObjectByNoDocumentoPago(string NoDocumentoPago, string UUID, string Descripcion)
        {
            try
            {
                if (string.IsNullOrEmpty(_TableName))
                    return null;

                // All three filters are required, and each value goes through Escapar, so a null
                // argument matches an empty column value. TOP 1 with ORDER BY Id DESC picks the
                // highest matching Id; for example, if rows 5 and 9 both match, row 9 is returned.
                DataTable table = SqlHelper.ExecuteDatatable(string.Format("SELECT TOP 1 * FROM [{0}] WHERE [{1}] = '{2}' AND [{3}] = '{4}' AND [{5}] = '{6}' ORDER BY [Id] DESC",
                    _TableName,
                    CLS_ConciliacionManualREP_Info.FieldNames.NoDocumentoPago, Escapar(NoDocumentoPago),
                    CLS_ConciliacionManualREP_Info.FieldNames.UUID, Escapar(UUID),
                    CLS_ConciliacionManualREP_Info.FieldNames.Descripcion, Escapar(Descripcion)), ConnectionString);
                if (table == null || table.Rows.Count == 0)
                    return null;

                DataRow row = table.Rows[0];
                CLS_ConciliacionManualREP_Info info = new CLS_ConciliacionManualREP_Info();
                // The string columns are read with ToString, so a DBNull value becomes an empty
                // string rather than null.
                info.Id = Convert.ToInt32(row["Id"]);
                info.NoDocumentoPago = row[CLS_ConciliacionManualREP_Info.FieldNames.NoDocumentoPago].ToString();
                info.UUID = row[CLS_ConciliacionManualREP_Info.FieldNames.UUID].ToString();
                info.Descripcion = row[CLS_ConciliacionManualREP_Info.FieldNames.Descripcion].ToString();
                info.MensajeAnterior = row[CLS_ConciliacionManualREP_Info.FieldNames.MensajeAnterior].ToString();
                info.ErrorAnterior = row[CLS_ConciliacionManualREP_Info.FieldNames.ErrorAnterior].ToString();
                info.Accion = row[CLS_ConciliacionManualREP_Info.FieldNames.Accion].ToString();

                // Detalles is always a new list here. If no detail rows share the header's Id, it
                // stays empty rather than null.
                info.Detalles = new List<CLS_ConciliacionManualFacturasREP_Info>();
                foreach (DataRow detalle in SqlHelper.ExecuteDatatable(string.Format("SELECT * FROM [{0}] WHERE [Id] = {1}", _DetailTableName, info.Id), ConnectionString).Rows)
                    info.Detalles.Add(new CLS_ConciliacionManualFacturasREP_Info
                    {
                        Mensajes = detalle[CLS_ConciliacionManualFacturasREP_Info.FieldNames.Mensaje].ToString(),
                        Errores = detalle[CLS_ConciliacionManualFacturasREP_Info.FieldNames.Error].ToString(),
                        FacturaUUID = detalle[CLS_ConciliacionManualFacturasREP_Info.FieldNames.FacturaUUID].ToString()
                    });

                return info;
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Error al obtener la conciliación manual: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Doubles single quotes so the value can sit inside a quoted SQL literal; for example, d'a
        /// becomes d''a. Null becomes an empty string.
        /// </summary>
        private static string Escapar(string value)
        {
            return value == null ? string.Empty : value.Replace("'", "''");
        }

        #endregion
    }
}
