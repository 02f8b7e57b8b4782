/*
 * Assigns database keys to the in-memory tables held in BooksList and bulk-copies them into the
 * book database, and also updates CFDI status by UUID and reads back loaded records. Each row
 * arrives with a small local number in its key columns. A base folio from CLS_gMaestraSAT_DAL is
 * added to that number, and foreign-key columns get the parent table's base, so child rows point
 * at parents written in the same run. The base values live in the partial class's Id* fields, so
 * key assignment must finish before BulkIns is called for the same tables. The query helpers build
 * SQL text and run it through SqlHelper against CONFIG.CONN_STRING_BOOK.
 */
using System;
using LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer;
using LORVAVEX.PROCNASA.DataAccess;
using LORVAVEX.PROCNASA.GLOBAL;
using System.Data.SqlClient;
using System.Data;
using LORVAVEX.PROCNASA;
using System.Xml.XPath;


namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer.SATProcess
{
    public partial class CLS_SATProcess_DAL
    {
        #region Public methods
        /// <summary>
        /// Carga dato a la bitacora de carga y conexionSATgmaestra
        /// </summary>
        public void InsertBitacoraSAT(string Mssg)
        {
            // If any step fails, the exception is caught and the method returns normally, so the
            // caller gets no result telling whether the log rows were written.
            try
            {
                CLS_gMaestraSAT_DAL folios = new CLS_gMaestraSAT_DAL();
                // GetFolio returns a base key. Adding each row's local number turns it into a
                // database key, for example base 500 and local 3 give 503.
                IdBitacora = folios.GetFolio("IdBitacora", this.IdBitacora);

                // This count from the fixed folio key is used only when Mssg equals "1233".
                // Otherwise every rewritten NumCol starts at 0.
                int Count = folios.GetFolioOnly("200216");

                // CountToLoad starts at the number of ft_gmaestra rows and drops by one per log
                // row. With Count 1000 and 3 rows, the NumCol values become 997, 998 and 999.
                int CountToLoad = BooksList.Find(x => x.TableName.ToLower().Split('.')[1] == "ft_gmaestra").DataContent.Rows.Count;
                // Tables are looked up by the lowercased text after the first dot of TableName,
                // for example "dbo.ft_gbitacoracarga". A name without a dot makes Split(...)[1]
                // throw, and a missing table makes Find return null, so DataContent throws.
                foreach (DataRow dr1 in BooksList.Find(x => x.TableName.ToLower().Split('.')[1] == "ft_gbitacoracarga").DataContent.Rows)
                {
                    // The original NumCol is read before it is overwritten below, so a negative
                    // incoming value can still be restored afterwards.
                    int nCount = dr1["NumCol"] != DBNull.Value ? Convert.ToInt32(dr1["NumCol"].ToString()) : 0;

                    dr1["IdBitacoraCarga"] = IdBitacora + Convert.ToInt32(dr1["IdBitacoraCarga"].ToString());
                    // An existing non-empty message on the row is kept. Only rows with a null or
                    // empty cMensaje take Mssg.
                    dr1["cMensaje"] = dr1["cMensaje"] != DBNull.Value && !string.IsNullOrEmpty(dr1["cMensaje"].ToString()) ? dr1["cMensaje"] : Mssg;

                    dr1["NumCol"] = Mssg == "1233" ? Count - CountToLoad : 0;
                    // A negative original value overrides the computed one with its absolute
                    // value, for example -7 becomes 7 whatever Mssg is.
                    if (nCount < 0)
                    {
                        dr1["NumCol"] = nCount  * -1;
                    }
                    CountToLoad--;
                }
                // All log rows are rewritten in memory first and then sent in one bulk copy.
                BulkIns(BitacoraTableName, BooksList.Find(x => x.TableName.ToLower().Split('.')[1] == "ft_gbitacoracarga").DataContent);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Metodo que inserta las tablas de gMaestra, gComprobante, impuestoRetenido,
        /// impuestoTrasladado, pago, pagoDctorelacionado,pagoImpuesto,pagoImpuestoRetenido,
        /// pagoImpuestoTraslado, comercioExteriorSAT, a las tablas correspondientes en la Base de Datos
        /// </summary>
        public string InsertBooksSAT()
        {
            // Returns an empty string on success and the exception message on failure. Each
            // BulkIns commits on its own connection, so tables copied before a failure stay
            // written.
            try
            {
                CLS_gMaestraSAT_DAL folios = new CLS_gMaestraSAT_DAL();

                // Each base folio below is read once per call, and every row of the matching table
                // is offset by it.
                IdMaestra = folios.GetFolio("IdMaestra", this.IdMaestra);
                IdComprobante = folios.GetFolio("IdComprobante", this.IdComprobante);
                // This base comes from GetNextId on the detail table name rather than from
                // GetFolio. Product-tax rows add it to their IdComprobanteDet.
                IdDetalleComprobante = folios.GetNextId(new CLS_MAESTRA().GetDetailTableName(("IdComprobante")));
                IdImpuestoProducto = folios.GetFolio("IdImpuestoProducto", this.IdImpuestoProducto);

                IdImpuestoTras = folios.GetFolio("IdImpuestoTras", this.IdImpuestoTras);
                IdImpuestoRet = folios.GetFolio("IdImpuestoRet", this.IdImpuestoRet);

                IdPago = folios.GetFolio("IdPago", this.IdPago);
                IdPagoDocto = folios.GetFolio("IdPagoDocto", this.IdPagoDocto);
                IdPagoImpuesto = folios.GetFolio("IdPagoImpuesto", this.IdPagoImpuesto);
                IdPagoTras = folios.GetFolio("IdPagoTras", this.IdPagoTras);
                IdPagoRet = folios.GetFolio("IdPagoRet", this.IdPagoRet);
                IdRecibo = folios.GetFolio("IdRecibo", this.IdRecibo);
                IdComercioExteriorSAT = folios.GetFolio("IdComercioExteriorSAT", this.IdComercioExteriorSAT);
                IdComercioExteriorMercanciaSAT = folios.GetFolio("IdComercioExteriorMercanciaSAT", this.IdComercioExteriorMercanciaSAT);
                IdMercanciaDescripcionEspecificaSAT = folios.GetFolio("IdMercanciaDescripcionEspecificaSAT", this.IdMercanciaDescripcionEspecificaSAT);
                // IdnumOrden is fetched only under IsMISATIX. The ft_gnumorden table is offset and
                // inserted only under the same flag.
                if (IsMISATIX)
                    IdnumOrden = folios.GetFolio("IdnumOrden", this.IdnumOrden);

                //vales de despensa 
                IdValesDeDespensa = folios.GetFolio("IdValesDeDespensa", this.IdValesDeDespensa);
                // Header and detail vouchers share one base, so a header with local 2 and a detail
                // with local 2 both become base + 2.
                IdValesDeDespensaDET = IdValesDeDespensa;


                // The gMaestra rows are offset first. Their IdMaestra base is reused below by
                // every table whose foreign key points at gMaestra.
                foreach (DataRow dr in BooksList.Find(x => x.TableName.ToLower().Split('.')[1] == "ft_gmaestra").DataContent.Rows)
                {

                    dr["IdGMaestra"] = IdMaestra + Convert.ToInt32(dr["IdGMaestra"].ToString());
                }
                foreach (DataRow dr in BooksList.Find(x => x.TableName.ToLower().Split('.')[1] == "ft_gcomprobante").DataContent.Rows)
                {
                    dr["IdComprobante"] = IdComprobante + Convert.ToInt32(dr["IdComprobante"].ToString());
                    // The foreign key gets the same base as the header keys, so a row with local
                    // IdGMaestra 4 points at the header that became IdMaestra + 4.
                    dr["IdGMaestra"] = IdMaestra + Convert.ToInt32(dr["IdGMaestra"].ToString());

                }
                foreach (DataRow dr in BooksList.Find(x => x.TableName.ToLower().Split('.')[1] == "ft_gcomprobantedet").DataContent.Rows)
                {
                    // The detail key is offset by the IdComprobante base.
                    dr["IdComprobanteDet"] = IdComprobante + Convert.ToInt32(dr["IdComprobanteDet"].ToString());
                }

                foreach (DataRow dr in BooksList.Find(x => x.TableName.ToLower().Split('.')[1] == "ft_gimpuestoproductodet").DataContent.Rows)
                {
                    dr["IdImpuestoProducto"] = IdImpuestoProducto + Convert.ToInt32(dr["IdImpuestoProducto"].ToString());
                    // The detail reference here uses the GetNextId base, not IdComprobante.
                    dr["IdComprobanteDet"] = IdDetalleComprobante + Convert.ToInt32(dr["IdComprobanteDet"].ToString());
                }

                foreach (DataRow dr in BooksList.Find(x => x.TableName.ToLower().Split('.')[1] == "ft_gimpuestotrasladado").DataContent.Rows)
                {
                    dr["IdImpuestoTras"] = IdImpuestoTras + Convert.ToInt32(dr["IdImpuestoTras"].ToString());
                    dr["IdGMaestra"] = IdMaestra + Convert.ToInt32(dr["IdGMaestra"].ToString());
                }
                foreach (DataRow dr in BooksList.Find(x => x.TableName.ToLower().Split('.')[1] == "ft_gimpuestoretenido").DataContent.Rows)
                {
                    dr["IdImpuestoRet"] = IdImpuestoRet + Convert.ToInt32(dr["IdImpuestoRet"].ToString());
                    dr["IdGMaestra"] = IdMaestra + Convert.ToInt32(dr["IdGMaestra"].ToString());
                }
                foreach (DataRow dr in BooksList.Find(x => x.TableName.ToLower().Split('.')[1] == "ft_gpago").DataContent.Rows)
                {
                    dr["IdPago"] = IdPago + Convert.ToInt32(dr["IdPago"].ToString());
                    // In ft_gpago, IdUsuario is offset by IdMaestra, so it is read as the local
                    // number of a ft_gmaestra row.
                    dr["IdUsuario"] = IdMaestra + Convert.ToInt32(dr["IdUsuario"].ToString());
                }
                foreach (DataRow dr in BooksList.Find(x => x.TableName.ToLower().Split('.')[1] == "ft_gpagodocto").DataContent.Rows)
                {
                    dr["IdPagoDocto"] = IdPagoDocto + Convert.ToInt32(dr["IdPagoDocto"].ToString());
                    // For payment documents, IdUsuario is offset by IdPago and so links each row
                    // to a ft_gpago row from this run.
                    dr["IdUsuario"] = IdPago + Convert.ToInt32(dr["IdUsuario"].ToString());
                }
                foreach (DataRow dr in BooksList.Find(x => x.TableName.ToLower().Split('.')[1] == "ft_gpagoimpuesto").DataContent.Rows)
                {
                    dr["IdPagoImpuesto"] = IdPagoImpuesto + Convert.ToInt32(dr["IdPagoImpuesto"].ToString());
                    dr["IdUsuario"] = IdPago + Convert.ToInt32(dr["IdUsuario"].ToString());
                }
                foreach (DataRow dr in BooksList.Find(x => x.TableName.ToLower().Split('.')[1] == "ft_gpagotrasladado").DataContent.Rows)
                {
                    dr["IdPagoTras"] = IdPagoTras + Convert.ToInt32(dr["IdPagoTras"].ToString());
                    // Transferred and withheld payment taxes take the IdPagoImpuesto base in
                    // IdUsuario, so they link to ft_gpagoimpuesto rows.
                    dr["IdUsuario"] = IdPagoImpuesto + Convert.ToInt32(dr["IdUsuario"].ToString());
                }
                foreach (DataRow dr in BooksList.Find(x => x.TableName.ToLower().Split('.')[1] == "ft_gpagoimpuestoretenido").DataContent.Rows)
                {
                    dr["IdPagoRet"] = IdPagoRet + Convert.ToInt32(dr["IdPagoRet"].ToString());
                    dr["IdUsuario"] = IdPagoImpuesto + Convert.ToInt32(dr["IdUsuario"].ToString());
                }
                foreach (DataRow dr in BooksList.Find(x => x.TableName.ToLower().Split('.')[1] == "ft_grecibos").DataContent.Rows)
                {
                    dr["IdRecibo"] = IdRecibo + Convert.ToInt32(dr["IdRecibo"].ToString());
                    dr["IdComprobante"] = IdComprobante + Convert.ToInt32(dr["IdComprobante"].ToString());
                }
                foreach (DataRow dr in BooksList.Find(x => x.TableName.ToLower().Split('.')[1] == "ft_gcomercioexteriorsat").DataContent.Rows)
                {
                    dr["IdComercioExteriorSAT"] = IdComercioExteriorSAT + Convert.ToInt32(dr["IdComercioExteriorSAT"].ToString());
                    // The foreign-trade header links to gMaestra through IdUsuario offset by
                    // IdMaestra.
                    dr["IdUsuario"] = IdMaestra + Convert.ToInt32(dr["IdUsuario"].ToString());
                }
                foreach (DataRow dr in BooksList.Find(x => x.TableName.ToLower().Split('.')[1] == "ft_gcomercioexteriormercanciasat").DataContent.Rows)
                {
                    dr["IdComercioExteriorMercanciaSAT"] = IdComercioExteriorMercanciaSAT + Convert.ToInt32(dr["IdComercioExteriorMercanciaSAT"].ToString());
                    // Goods rows and their specific descriptions both take the
                    // IdComercioExteriorSAT base in IdUsuario, so they link to the foreign-trade
                    // header.
                    dr["IdUsuario"] = IdComercioExteriorSAT + Convert.ToInt32(dr["IdUsuario"].ToString());
                }
                foreach (DataRow dr in BooksList.Find(x => x.TableName.ToLower().Split('.')[1] == "ft_gmercdescesp_sat").DataContent.Rows)
                {
                    dr["IdMercanciaDescripcionEspecificaSAT"] = IdMercanciaDescripcionEspecificaSAT + Convert.ToInt32(dr["IdMercanciaDescripcionEspecificaSAT"].ToString());
                    dr["IdUsuario"] = IdComercioExteriorSAT + Convert.ToInt32(dr["IdUsuario"].ToString());
                }
                if (IsMISATIX)
                {
                    foreach (DataRow dr in BooksList.Find(x => x.TableName.ToLower().Split('.')[1] == "ft_gnumorden").DataContent.Rows)
                    {
                        // A null IdnumOrden counts as local 0 and therefore receives the base
                        // value itself.
                        dr["IdnumOrden"] = IdnumOrden + (dr["IdnumOrden"] != DBNull.Value ? Convert.ToInt32(dr["IdnumOrden"].ToString()) : 0);
                    }
                }
                foreach (DataRow dr in BooksList.Find(x => x.TableName.ToLower().Split('.')[1] == "ft_gvalesdedespensa").DataContent.Rows)
                {
                    // In the voucher header, the key column is IdDetalleComprobante, and it is
                    // offset by the IdValesDeDespensa base.
                    dr["IdDetalleComprobante"] = IdValesDeDespensa + Convert.ToInt32(dr["IdDetalleComprobante"].ToString());
                }
                foreach (DataRow dr in BooksList.Find(x => x.TableName.ToLower().Split('.')[1] == "ft_gvalesdedespensadet").DataContent.Rows)
                {
                    dr["IdComprobanteDet"] = IdValesDeDespensaDET + Convert.ToInt32(dr["IdComprobanteDet"].ToString());
                }
                // Tables are written with parents before the children whose offset columns refer
                // to them: gMaestra, then vouchers and their details, taxes, payments, receipts,
                // foreign trade, order numbers and meal vouchers.
                BulkIns(MaestraTableName, BooksList.Find(x => x.TableName.ToLower().Split('.')[1] == "ft_gmaestra").DataContent);
                BulkIns(ComprobanteTableName, BooksList.Find(x => x.TableName.ToLower().Split('.')[1] == "ft_gcomprobante").DataContent);
                BulkIns(ComprobanteDETTableName, BooksList.Find(x => x.TableName.ToLower().Split('.')[1] == "ft_gcomprobantedet").DataContent);
                BulkIns(ImpuestoProductoTableName, BooksList.Find(x => x.TableName.ToLower().Split('.')[1] == "ft_gimpuestoproductodet").DataContent);
                BulkIns(ImpuestoTrasTableName, BooksList.Find(x => x.TableName.ToLower().Split('.')[1] == "ft_gimpuestotrasladado").DataContent);
                BulkIns(ImpuestoRetTableName, BooksList.Find(x => x.TableName.ToLower().Split('.')[1] == "ft_gimpuestoretenido").DataContent);
                BulkIns(PagoTableName, BooksList.Find(x => x.TableName.ToLower().Split('.')[1] == "ft_gpago").DataContent);
                BulkIns(PagoDoctoTableName, BooksList.Find(x => x.TableName.ToLower().Split('.')[1] == "ft_gpagodocto").DataContent);
                BulkIns(PagoImpuestoTableName, BooksList.Find(x => x.TableName.ToLower().Split('.')[1] == "ft_gpagoimpuesto").DataContent);
                BulkIns(PagoTrasTableName, BooksList.Find(x => x.TableName.ToLower().Split('.')[1] == "ft_gpagotrasladado").DataContent);
                BulkIns(PagoRetTableName, BooksList.Find(x => x.TableName.ToLower().Split('.')[1] == "ft_gpagoimpuestoretenido").DataContent);
                BulkIns(ReciboTableName, BooksList.Find(x => x.TableName.ToLower().Split('.')[1] == "ft_grecibos").DataContent);
                BulkIns(ComercioExteriorSATTableName, BooksList.Find(x => x.TableName.ToLower().Split('.')[1] == "ft_gcomercioexteriorsat").DataContent);
                BulkIns(ComercioExteriorMercanciaSATTableName, BooksList.Find(x => x.TableName.ToLower().Split('.')[1] == "ft_gcomercioexteriormercanciasat").DataContent);
                BulkIns(MercanciaDescripcionEspecificaSATTableName, BooksList.Find(x => x.TableName.ToLower().Split('.')[1] == "ft_gmercdescesp_sat").DataContent);
                if (IsMISATIX)
                    BulkIns(numOrdenTableName, BooksList.Find(x => x.TableName.ToLower().Split('.')[1] == "ft_gnumorden").DataContent);
                BulkIns(ValesDeDespensaTableName, BooksList.Find(x => x.TableName.ToLower().Split('.')[1] == "ft_gvalesdedespensa").DataContent);
                BulkIns(ValesDeDespensaTableNameDET, BooksList.Find(x => x.TableName.ToLower().Split('.')[1] == "ft_gvalesdedespensadet").DataContent);

                return String.Empty;
            }
            catch (Exception ex)
            {
                // Only the message is returned. The caller decides whether an empty string means
                // success.
                return ex.Message;
            }
        }

        /// <summary>
        /// Copia masiva de tablas con la clase SqlBulkCopy
        /// </summary>
        /// <param name="tableName">Tabla destino</param>
        /// <param name="dt">Registros a copiar</param>
        public void BulkIns(string tableName, DataTable dt)
        {
            // Each call opens its own SqlBulkCopy from the connection string, so separate calls
            // share no connection or transaction.
            using (SqlBulkCopy bulkCopy = new SqlBulkCopy(CONFIG.CONN_STRING_BOOK))
            {
                bulkCopy.DestinationTableName = tableName;
                // The batch size equals the row count, so the whole table goes as one batch. With
                // zero rows the size is 0, which SqlBulkCopy treats as a single batch.
                bulkCopy.BatchSize = dt.Rows.Count;
                // The timeout is in seconds.
                bulkCopy.BulkCopyTimeout = 9999;
                // No ColumnMappings are set, so columns map by ordinal. The DataTable's column
                // order must match the destination table.
                bulkCopy.WriteToServer(dt);
                bulkCopy.Close();
            }

        }

        /// <summary>
        /// MARK CFDIs in SAT AS FALSE CFDI: SNAP
        /// UNNMARK CFDIs in SAT AS TRUE
        /// </summary>
        public bool SetCFDIStatusByUUIDs(int SessionId, string UUIDs, bool Status, string Mssg)
        {
            // The result comes from Convert.ToBoolean on the helper's return value, so a zero
            // result gives false even when no error was thrown.
            bool ok = false;
            try
            {
                string StrUUIDs;

                // A null or empty UUID list does nothing and reports success without touching the
                // database.
                if (String.IsNullOrEmpty(UUIDs))
                {
                    return true;
                }

                // UUIDs is a '|'-separated list that STRING_SPLIT turns into rows of the temp
                // table, and its quotes are doubled before embedding. The first two updates use
                // the Status argument and the session: child rows joined through
                // ft_gemisor.IdSesion, then 'CP' headers whose IdGMaestra belongs to the session.
                // Rows already at that status are skipped.
                StrUUIDs = string.Format("{0}", UUIDs);

                // The message becomes @Cadena and is placed before each updated row's Cadena as
                // "message; old". The last two updates ignore the Status argument and the session:
                // 'G', 'N' and 'D' headers get Status 0 when StatusOLD is 0 and gsStatus is
                // REGISTRADO, and Status 1 when gsStatus is PAGADO.
                if (String.IsNullOrEmpty(Mssg))
                {
                    Mssg = "Procesado";
                }
                else
                {

                    // The prefixed text is passed to StringLimit with a limit of 100. @Cadena is
                    // declared varchar(100) in the batch, so longer text would be cut there.
                    Mssg = Funciones.StringLimit("SAT " + Mssg, 100, "...");
                }

                // The temp table is local to this connection, so it is dropped first in case an
                // earlier run on the same connection left it and dropped again at the end.
                ok = Convert.ToBoolean(

                    SqlHelper.ExecuteNonQuery(string.Empty +
                        string.Format("IF EXISTS (SELECT * FROM tempdb.dbo.sysobjects o WHERE o.XTYPE IN ('U') AND o.ID = OBJECT_ID(N'tempdb..#{0}'))", "CFDIs") +
                          string.Format(" DROP TABLE #{0}", "CFDIs") +
                          string.Format(" SELECT CAST(value as varchar(50)) as UUID INTO #{0} FROM STRING_SPLIT('{3}', '|')" +
                                        " DECLARE @IdSesion int = {2}, @Status int = {5}, @Cadena varchar(100) = '{4}'" +
                                        " update g set g.Status=@Status,g.Cadena=@Cadena + '; ' + ISNULL(g.Cadena, '') from {1} em join gmaestrav2 g on g.ChildOf_IdGMaestra=em.IdGMaestra where g.UUID in (select UUID from #{0}) and em.IdSesion=@IdSesion and g.Status<>@Status",
                                        "CFDIs", "[ixvotiacloud.database.windows.net,1433].conconet.dbo.ft_gemisor", SessionId, StrUUIDs.Replace("'", "''"), Mssg.Replace("'", "''"), Status ? 1 : 0) +
                          String.Format(" update g set g.Status=@Status,g.Cadena=@Cadena + '; ' + ISNULL(g.Cadena, '') from gmaestrav2 g where g.ChildOf_IdGMaestra=0 and g.TipoDocto in ('CP') and g.IdGMaestra in (select IdGMaestra from [ixvotiacloud.database.windows.net,1433].conconet.dbo.ft_gemisor where IdSesion=@IdSesion) and g.Status<>@Status and g.UUID in (select UUID from #{0})", "CFDIs") +
                          String.Format(" update g set g.Status=0,g.Cadena=@Cadena + '; ' + ISNULL(g.Cadena, '') from gmaestrav2 g where g.ChildOf_IdGMaestra=0 and g.TipoDocto in ('G','N','D') and g.UUID in (select UUID from #{0}) and g.StatusOLD=0 and g.gsStatus in ('REGISTRADO')", "CFDIs") +
                          String.Format(" update g set g.Status=1,g.Cadena=@Cadena + '; ' + ISNULL(g.Cadena, '') from gmaestrav2 g where g.ChildOf_IdGMaestra=0 and g.TipoDocto in ('G','N','D') and g.UUID in (select UUID from #{0}) and g.gsStatus in ('PAGADO')", "CFDIs") +
                          string.Format(" IF EXISTS (SELECT * FROM tempdb.dbo.sysobjects o WHERE o.XTYPE IN ('U') AND o.ID = OBJECT_ID(N'tempdb..#{0}'))", "CFDIs") +
                          string.Format(" DROP TABLE #{0}", "CFDIs"),
                          CONFIG.CONN_STRING_BOOK));
            }
            catch (Exception ex)
            {
                // Errors are written to the console and the method returns false.
                Console.WriteLine(String.Format("Message: {0}", ex.Message));
                ok = false;
            }
            return ok;
        }


        /// <summary>
        /// Retrive CFDIs that  dodn't hace been Upload SAT
        /// </summary>
        public DataTable GetDownloadedCFDIs(int SessionId, int CFDIType, int Top)
        {
            DataTable dt;
            try
            {
                // Top is placed in the TOP clause, so 0 returns no rows. Only IdSesion filters the
                // rows.
                dt = SqlHelper.ExecuteDatatable(
                                    string.Format("select top {3} * from {0} where IdSesion={1}", "[ixvotiacloud.database.windows.net,1433].conconet.dbo.ft_gemisor", SessionId, CFDIType, Top),
                                    CONFIG.CONN_STRING_BOOK);
            }
            catch (Exception)
            {
                // Any query failure returns null instead of throwing, so callers must check for
                // null.
                dt = null;
            }
            return dt;
        }

        /// <summary>
        /// This methosd retrievw the downlaoded and bowloaded CFDIs by UUID 
        /// </summary>
        public DataTable GetDownloadedCFDIsByUUID(int SessionId, int CFDIType, string UUID)
        {
            DataTable dt;
            try
            {
                // A null UUID is replaced by an empty string and its quotes are doubled, so the
                // query then matches rows whose UUID is empty.
                dt = SqlHelper.ExecuteDatatable(
                                    string.Format("select * from {0} where IdSesion={1} and UUID='{3}'", "[ixvotiacloud.database.windows.net,1433].conconet.dbo.ft_gemisor", SessionId, CFDIType, (UUID ?? string.Empty).Replace("'", "''")), CONFIG.CONN_STRING_BOOK);
            }
            catch (Exception ex)
            {
                // Only the original message is kept in the new exception. The original exception
                // is not attached as InnerException.
                throw new Exception(string.Format("CLS_SATProces_Dal.GetDownLoagCFDIsByUUID: {0}", ex.Message));
            }
            return dt;

        }

        /// <summary>
        /// Metodo para validar si un comprobante existe en la base booktemp
        /// </summary>
        /// <param name="IsReceived">Valida si existen los comprobanntes que recibio el rfc</param>
        public DataTable GetCFDIsInserted(DateTime fhaini, DateTime fhafin, bool IsReceived)
        {
            try
            {
                // The table name comes from CLS_MAESTRA's header table for "IdComprobante".
                string table = new CLS_MAESTRA().GetHeaderTableName("IdComprobante");
                // Dates use the yyyy-MM-dd HH:mm:ss format and BETWEEN includes both ends.
                // IsReceived true filters on Status=1 only, and false also requires TipoOper=1.
                string strSQL = string.Format("select * from {0} where fh_Valida between '{1}' and '{2}' and {3}", table, fhaini.ToString("yyyy-MM-dd HH:mm:ss"), fhafin.ToString("yyyy-MM-dd HH:mm:ss"), IsReceived ? "Status=1" : "TipoOper=1 and Status=1");
                DataTable dt = SqlHelper.ExecuteDatatable(strSQL, CONFIG.CONN_STRING_BOOK);
                return dt;
            }
            catch (Exception ex)
            {
                // Errors come back wrapped in a new exception that carries only the original
                // message text.
                throw new Exception(string.Format("ChechInsertedCfdis.CheckCFDIsInserted: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Reports whether gMaestraV2 holds at least one row with the given UUID.
        /// </summary>
        public bool ExistgMaestra(string UUID)
        {
            try
            {
                // A null UUID is looked up as an empty string.
                DataTable dt = SqlHelper.ExecuteDatatable("SELECT* FROM gMaestraV2 WHERE UUID='" + (UUID ?? string.Empty).Replace("'", "''") + "'", CONFIG.CONN_STRING_BOOK);
                // A null table from the helper is turned into an exception, which the catch below
                // wraps again.
                if (dt == null)
                    throw new Exception("No se puede acceder a la tabla de gMaestraV2 verificar la base de datos");
                // Duplicates still return true, since any count above zero counts as existing.
                return dt.Rows.Count > 0;
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("ChechInsertedCfdis.CheckCFDIsInserted: {0}", ex.Message));
            }

        }

        #endregion Public methods
    }
}
