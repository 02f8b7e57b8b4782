/*
 * Reads and writes invoice metadata records in one master table, with one instance per connection.
 * InsertMetadata and UpdateMetadata turn a CLS_MetadatosInfo into a list of column, text and type
 * triples and pass it to the InsertinBook and UpdateinBook helpers. GetMetadataById, FindMetadata
 * and ListMetadata run SELECT queries against the table name resolved in the constructor and turn
 * each returned row into an entity through MapMetadata. The write path and MapMetadata use the
 * same column constants, so a column added or renamed must change in all three places. Every
 * public method catches any exception and throws a new one whose message carries a prefix.
 */
using System;
using System.Collections.Generic;
using AuditaNET.Core;
using AuditaNET.Core.Utils;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Globalization;
using LORVAVEX.PROCNASA.GLOBAL;

/// <summary>
/// Clase Principal de Registro de CFDIs.
/// </summary>
internal sealed class MetadataRepository
{

    /// <summary>
    /// Public field used to resolve the physical name of the master table from its logical
    /// constant, both in the constructor and again in ListMetadata.
    /// </summary>
    public LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.CLS_MAESTRA MasterData;
    /// <summary>
    /// Table name cached by the constructor; GetMetadataById and FindMetadata read this cached
    /// value, while ListMetadata resolves it again and overwrites it. An empty or null value makes
    /// every read method throw "La tabla ... no existe." before any query runs.
    /// </summary>
    string maestraTableName;

    /// <summary>
    /// Starts empty and is replaced in the constructor; every method reads it at call time, so the
    /// value set last is the one used.
    /// </summary>
    string connectionString = string.Empty;

    public string GetConnectionString()
    {
        return connectionString;
    }

    /// <summary>
    /// Setting this after construction sends all later inserts, updates and queries of this
    /// instance to the new connection, because no method keeps its own copy.
    /// </summary>
    public void SetConnectionString(string value)
    {
        connectionString = value;
    }

    /// <summary>
    /// Constructor de la Clase DAO.
    /// </summary>
    public MetadataRepository()
    {
        // The connection comes from the global CONFIG value, so two instances built with no other
        // setup point at the same database.
        SetConnectionString(CONFIG.SystemConnectionString);
        MasterData = new LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.CLS_MAESTRA();
        // Resolved once here; if it comes back empty the object still builds, and the failure only
        // appears when a read method is first called.
        maestraTableName = MasterData.GetHeaderTableName(DroidSatLibrary.Constantes.MaestraAuditaNET);
    }

    #region Registro en Maestra

    /// <summary>
    /// Registrar CFDI en Base de Datos.
    /// </summary>
    /// <param name="pCFDI">Entidad de CFDI para Guardar.</param>
    /// <returns>Resultado de la Operacion.</returns>
    public int InsertMetadata(LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.SATWSProcess.CLS_MetadatosInfo pCFDI)
    {
        List<LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer.CLS_FieldValues> fieldValues;
        DateTime Fecha;
        double conTotal;
        // Placeholder only: on a non-null entity the value returned by InsertinBook replaces it,
        // and a null entity throws, so -1 reaches the caller only if InsertinBook itself returns
        // it.
        int iResult = -1;
        ///CONSTRUIMOS LOS CAMPOS DE FORMA MANUAL
        try
        {
            // A null entity is rejected before any field is built, so InsertinBook is never called
            // with an empty list.
            if (pCFDI != null)
            {
                // Each entry pairs a column constant with the value as text and a field type;
                // UpdateMetadata builds the same eleven entries in the same order.
                fieldValues = new List<LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer.CLS_FieldValues>();
                //IZQ..ID FILE:
                fieldValues.Add(new LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer.CLS_FieldValues(AppConstants.Fields.CLS_fase_documentofac_pk_auditanet_comp, pCFDI.UUID, LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.ALFAN));
                //EMISOR
                fieldValues.Add(new LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer.CLS_FieldValues(AppConstants.Fields.CLS_fase_documentofac_nom_emi, pCFDI.NombreEmisor, LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.ALFAN));
                // The issuer RFC goes to the codfol_emi column, which FindMetadata later matches
                // with LIKE.
                fieldValues.Add(new LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer.CLS_FieldValues(AppConstants.Fields.CLS_fase_documentofac_codfol_emi, pCFDI.RFCEmisor, LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.ALFAN));
                //RECEPTOR
                fieldValues.Add(new LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer.CLS_FieldValues(AppConstants.Fields.CLS_fase_documentofac_nom_rec, pCFDI.NombreReceptor, LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.ALFAN));
                fieldValues.Add(new LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer.CLS_FieldValues(AppConstants.Fields.CLS_fase_documentofac_codfol_rec, pCFDI.RFCReceptor, LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.ALFAN));
                //PAC
                fieldValues.Add(new LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer.CLS_FieldValues(AppConstants.Fields.CLS_fase_documentofac_name_serv, pCFDI.RFCPac.ToString(), LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.TEXTO));
                //FECHA EMISION
                Fecha = pCFDI.FechaEmision;
                // Dates are typed FECHA but passed as the text from DateTime.ToString() with no
                // format or culture given, so the text follows the current culture's default date
                // and time pattern.
                fieldValues.Add(new LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer.CLS_FieldValues(AppConstants.Fields.CLS_fase_documentofac_py8b, Fecha.ToString(), LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.FECHA));
                //FECHA CERTIFICACION
                Fecha = pCFDI.FechaCertificacionSat;
                // Same conversion as the issue date, read from FechaCertificacionSat; MapMetadata
                // reads this column back with Convert.ToDateTime.
                fieldValues.Add(new LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer.CLS_FieldValues(AppConstants.Fields.CLS_fase_documentofac_CLS_fec_con, Fecha.ToString(), LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.FECHA));
                //MONTO                    
                conTotal = pCFDI.Monto;

                // The amount is written in round-trip form with the invariant culture, so all
                // digits are kept and the decimal separator is always a point.
                fieldValues.Add(new LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer.CLS_FieldValues(AppConstants.Fields.CLS_fase_documentofac_con_iva, conTotal.ToString("R", CultureInfo.InvariantCulture), LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.TEXTO));
                //EFECTO CFDi
                fieldValues.Add(new LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer.CLS_FieldValues(AppConstants.Fields.CLS_fase_documentofac_pitch, pCFDI.EfectoComprobante, LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.TEXTO));
                //ESTATUS
                fieldValues.Add(new LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer.CLS_FieldValues(AppConstants.Fields.CLS_fase_documentofac_pax2, pCFDI.Estatus, LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.TEXTO));
                //FECHA CANCELACION
                Fecha = pCFDI.FechaCancelacion;
                // The cancellation date goes to the ingresos_hasta column, and MapMetadata reads
                // that column back into FechaCancelacion, so the two must stay paired.
                fieldValues.Add(new LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer.CLS_FieldValues(AppConstants.Fields.CLS_fase_documentofac_ingresos_hasta, Fecha.ToString(), LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.FECHA));
                //ESCRITURA EN BASE DE DATOS
                iResult = LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.Functions.InsertinBook(DroidSatLibrary.Constantes.MaestraAuditaNET, fieldValues, null, GetConnectionString());
            }
            else
            {
                // Thrown inside the try block, so the catch below wraps it and the caller sees
                // "ERROR AL REGISTRAR CFDI EN MAESTRA: Error Al Intentar Guardar CFDI en Base de
                // Datos."
                throw new Exception("Error Al Intentar Guardar CFDI en Base de Datos.");
            }
        }
        catch (Exception ex)
        {
            // Only the message of the first exception is copied into the new one; its type and
            // stack trace are not attached.
            throw new Exception(string.Format("ERROR AL REGISTRAR CFDI EN MAESTRA: {0}", ex.Message));
        }
        // Returns the value from InsertinBook unchanged; this class gives it no meaning of its
        // own.
        return iResult;
    }

    /// <summary>
    /// Actualizar CFDI en Base de Datos.
    /// </summary>
    /// <param name="pCFDI">Entidad de CFDI para Guardar.</param>
    /// <returns>Resultado de la Operacion.</returns>
    public int UpdateMetadata(LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.SATWSProcess.CLS_MetadatosInfo pCFDI)
    {
        List<LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer.CLS_FieldValues> fieldValues;
        DateTime Fecha;
        double conTotal;
        // As in InsertMetadata, the value returned by UpdateinBook replaces this placeholder
        // whenever the entity is not null.
        int iResult = -1;
        try
        {
            // A null entity throws before any field is built or any update is attempted.
            if (pCFDI != null)
            {
                // Same field list, same order and same conversions as InsertMetadata; the row to
                // change is chosen by pCFDI.Id, not by UUID, so an entity without a loaded Id does
                // not point at its stored row.
                fieldValues = new List<LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer.CLS_FieldValues>();
                //IZQ..ID FILE:
                fieldValues.Add(new LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer.CLS_FieldValues(AppConstants.Fields.CLS_fase_documentofac_pk_auditanet_comp, pCFDI.UUID, LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.ALFAN));
                //EMISOR
                fieldValues.Add(new LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer.CLS_FieldValues(AppConstants.Fields.CLS_fase_documentofac_nom_emi, pCFDI.NombreEmisor, LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.ALFAN));
                fieldValues.Add(new LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer.CLS_FieldValues(AppConstants.Fields.CLS_fase_documentofac_codfol_emi, pCFDI.RFCEmisor, LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.ALFAN));
                //RECEPTOR
                fieldValues.Add(new LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer.CLS_FieldValues(AppConstants.Fields.CLS_fase_documentofac_nom_rec, pCFDI.NombreReceptor, LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.ALFAN));
                fieldValues.Add(new LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer.CLS_FieldValues(AppConstants.Fields.CLS_fase_documentofac_codfol_rec, pCFDI.RFCReceptor, LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.ALFAN));
                //PAC
                fieldValues.Add(new LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer.CLS_FieldValues(AppConstants.Fields.CLS_fase_documentofac_name_serv, pCFDI.RFCPac.ToString(), LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.TEXTO));
                //FECHA EMISION
                Fecha = pCFDI.FechaEmision;
                fieldValues.Add(new LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer.CLS_FieldValues(AppConstants.Fields.CLS_fase_documentofac_py8b, Fecha.ToString(), LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.FECHA));
                //FECHA CERTIFICACION
                Fecha = pCFDI.FechaCertificacionSat;
                fieldValues.Add(new LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer.CLS_FieldValues(AppConstants.Fields.CLS_fase_documentofac_CLS_fec_con, Fecha.ToString(), LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.FECHA));
                //MONTO                    
                conTotal = pCFDI.Monto;

                // Round-trip form with the invariant culture: a Monto of 1234.5 is sent as
                // "1234.5" on any machine, which is the form MapMetadata parses back with the same
                // culture.
                fieldValues.Add(new LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer.CLS_FieldValues(AppConstants.Fields.CLS_fase_documentofac_con_iva, conTotal.ToString("R", CultureInfo.InvariantCulture), LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.TEXTO));
                //EFECTO CFDi
                fieldValues.Add(new LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer.CLS_FieldValues(AppConstants.Fields.CLS_fase_documentofac_pitch, pCFDI.EfectoComprobante, LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.TEXTO));
                //ESTATUS
                fieldValues.Add(new LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer.CLS_FieldValues(AppConstants.Fields.CLS_fase_documentofac_pax2, pCFDI.Estatus, LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.TEXTO));
                //FECHA CANCELACION
                Fecha = pCFDI.FechaCancelacion;
                // Last of the eleven fields; UpdateinBook then receives this list, pCFDI.Id and
                // the current connection string.
                fieldValues.Add(new LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer.CLS_FieldValues(AppConstants.Fields.CLS_fase_documentofac_ingresos_hasta, Fecha.ToString(), LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType.FECHA));
                //ESCRITURA EN BASE DE DATOS
                iResult = LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.Functions.UpdateinBook(DroidSatLibrary.Constantes.MaestraAuditaNET, fieldValues, null, pCFDI.Id, GetConnectionString());
            }
            else
            {
                // Caught by the catch below and wrapped with the same "ERROR AL REGISTRAR CFDI EN
                // MAESTRA" prefix that InsertMetadata uses.
                throw new Exception("Error Al Intentar Guardar CFDI en Base de Datos.");
            }
        }
        catch (Exception ex)
        {
            // Insert and update failures carry the same prefix, so the message alone does not tell
            // which of the two operations failed.
            throw new Exception(string.Format("ERROR AL REGISTRAR CFDI EN MAESTRA: {0}", ex.Message));
        }
        // Returns the value from UpdateinBook unchanged.
        return iResult;
    }

    /// <summary>
    /// Regresar un CFDI del Maestra
    /// </summary>
    /// <param name="ID">Identificador de respaldo en el Maestra.</param>
    /// <returns>Entidad de CFDI</returns>
    public LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.SATWSProcess.CLS_MetadatosInfo GetMetadataById(long ID)
    {
        System.Data.DataTable dT = null;
        // Stays null only on paths that throw, so a normal return always gives a mapped entity.
        LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.SATWSProcess.CLS_MetadatosInfo resultCFDI = null;
        try
        {
            //Validamos que la tabla exista.
            if (!String.IsNullOrEmpty(maestraTableName))
            {
                // ID is a long, so the text put into the query is only digits and an optional
                // minus sign; for ID 42 the WHERE clause reads "id =42".
                dT = LORVAVEX.PROCNASA.DataAccess.SqlHelper.ExecuteDatatable(string.Format("SELECT * FROM {0} WHERE id ={1}", maestraTableName, ID), GetConnectionString());
                // A null table and an empty result are handled alike: both throw "No se encontro
                // el registro buscado.", which the catch wraps as "ERROR AL BUSCAR REGISTRO: No se
                // encontro el registro buscado."
                if (dT != null && dT.Rows.Count > 0)
                {
                    // Only the first row is mapped; any further rows with the same id are ignored.
                    resultCFDI = MapMetadata(dT.Rows[0]);
                }
                else
                    throw new Exception("No se encontro el registro buscado.");
            }
            else
                throw new Exception(string.Format("La tabla {0} no existe.", DroidSatLibrary.Constantes.MaestraAuditaNET));
        }
        catch (Exception ioEx)
        {
            // A failure inside MapMetadata already carries the "ERROR AL BUSCAR REGISTRO" prefix,
            // so it reaches the caller with that prefix twice.
            throw new Exception(string.Format("ERROR AL BUSCAR REGISTRO: {0}", ioEx.Message));
        }


        return resultCFDI;
    }

    /// <summary>
    /// Regresar los CFDI del Maestra por RFC del emisor.
    /// </summary>
    /// <param name="rfc">RFC del emisor del comprobante fiscal.</param>
    /// <returns>Lista de Entidades de CFDI</returns>
    public List<LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.SATWSProcess.CLS_MetadatosInfo> FindMetadata(string rfc)
    {
        System.Data.DataTable dT = null;
        // Created before the query, so a null table or zero matches return an empty list rather
        // than null.
        List<LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.SATWSProcess.CLS_MetadatosInfo> resultCFDI = new List<LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.SATWSProcess.CLS_MetadatosInfo>();
        try
        {
            //Validamos que la tabla exista.
            if (!String.IsNullOrEmpty(maestraTableName))
            {
                // Single quotes are doubled, so "O'X" becomes 'O''X', and a null rfc becomes an
                // empty pattern. No % is added, so LIKE matches the whole value unless the caller
                // adds % or _ wildcards.
                dT = LORVAVEX.PROCNASA.DataAccess.SqlHelper.ExecuteDatatable(string.Format("SELECT * FROM {0} WHERE {1} like '{2}'", maestraTableName, AppConstants.Fields.CLS_fase_documentofac_codfol_emi, (rfc ?? string.Empty).Replace("'", "''")), GetConnectionString());
                // A null table and a table with no rows both leave the list empty, and neither
                // throws.
                if (dT != null)
                {
                    if (dT.Rows.Count > 0)
                    {
                        foreach (System.Data.DataRow oRow in dT.Rows)
                        {
                            // Any row that fails to map stops the whole call, so the caller gets
                            // an exception and no partial list.
                            resultCFDI.Add(MapMetadata(oRow));
                        }
                    }
                }
            }
            else
                throw new Exception(string.Format("La tabla {0} no existe.", DroidSatLibrary.Constantes.MaestraAuditaNET));
        }
        catch (Exception ioEx)
        {
            // Same prefix as GetMetadataById, so a search failure and a lookup failure show the
            // same message start.
            throw new Exception(string.Format("ERROR AL BUSCAR REGISTRO: {0}", ioEx.Message));
        }

        // Rows come in the order the database returned them, since the query has no ORDER BY.
        return resultCFDI;
    }

    /// <summary>
    /// Regresar un CFDI del Maestra de la base de datos
    /// </summary>
    /// <param name="dr">Objeto DataRow</param>
    /// <returns>Entidad de CFDI.</returns>
    public LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.SATWSProcess.CLS_MetadatosInfo MapMetadata(System.Data.DataRow dr)
    {
        try
        {
            // A null row throws "No Existe el Registro de la Tabla Maestra.", which the catch here
            // wraps.
            if (dr != null)
            {
                // Properties whose column is skipped below keep the values the parameterless
                // constructor gave them.
                LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.SATWSProcess.CLS_MetadatosInfo resultCFDI = new LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.SATWSProcess.CLS_MetadatosInfo();

                //ID SQL
                if (dr[AppConstants.Fields.CLS_fase_documentofac_pk] != null)
                {
                    // The primary key is parsed from its text with int.Parse, so a DBNull value
                    // (empty text) or a key above Int32.MaxValue throws and the whole mapping
                    // fails.
                    resultCFDI.Id = int.Parse(dr[AppConstants.Fields.CLS_fase_documentofac_pk].ToString());
                }

                //Id file UUID
                if (dr[AppConstants.Fields.CLS_fase_documentofac_pk_auditanet_comp] != null)
                {
                    // The DataRow indexer returns DBNull.Value, not null, for an empty cell, so
                    // this check and the other text checks pass for every existing column.
                    // DBNull.ToString() gives an empty string, and a column name that is not in
                    // the table throws ArgumentException.
                    resultCFDI.UUID = dr[AppConstants.Fields.CLS_fase_documentofac_pk_auditanet_comp].ToString();
                }

                //NOMBRE EMISOR.
                if (dr[AppConstants.Fields.CLS_fase_documentofac_nom_emi] != null)
                {
                    resultCFDI.NombreEmisor = dr[AppConstants.Fields.CLS_fase_documentofac_nom_emi].ToString();
                }

                //RFC EMISOR
                if (dr[AppConstants.Fields.CLS_fase_documentofac_codfol_emi] != null)
                {
                    resultCFDI.RFCEmisor = dr[AppConstants.Fields.CLS_fase_documentofac_codfol_emi].ToString();
                }

                //NOMBRE RECEPTOR
                if (dr[AppConstants.Fields.CLS_fase_documentofac_nom_rec] != null)
                {
                    resultCFDI.NombreReceptor = dr[AppConstants.Fields.CLS_fase_documentofac_nom_rec].ToString();
                }

                //RFC RECEPTOR
                if (dr[AppConstants.Fields.CLS_fase_documentofac_codfol_rec] != null)
                {
                    resultCFDI.RFCReceptor = dr[AppConstants.Fields.CLS_fase_documentofac_codfol_rec].ToString();
                }

                //RFC PAC
                if (dr[AppConstants.Fields.CLS_fase_documentofac_name_serv] != null)
                {
                    // The stored text goes straight into RFCPac, the same property InsertMetadata
                    // writes out with ToString().
                    resultCFDI.RFCPac = dr[AppConstants.Fields.CLS_fase_documentofac_name_serv].ToString();
                }

                //FECHA EMISION
                if (dr[AppConstants.Fields.CLS_fase_documentofac_py8b] != DBNull.Value)
                {
                    // The date columns are checked against DBNull.Value, so an empty date leaves
                    // the property at its constructed value instead of failing in
                    // Convert.ToDateTime.
                    resultCFDI.FechaEmision = Convert.ToDateTime(dr[AppConstants.Fields.CLS_fase_documentofac_py8b]);
                }

                //FECHA CERTIFICACION
                if (dr[AppConstants.Fields.CLS_fase_documentofac_CLS_fec_con] != DBNull.Value)
                {
                    // Convert.ToDateTime accepts a DateTime cell as it is, and parses a text cell
                    // with the current culture.
                    resultCFDI.FechaCertificacionSat = Convert.ToDateTime(dr[AppConstants.Fields.CLS_fase_documentofac_CLS_fec_con]);
                }

                //MONTO
                if (dr[AppConstants.Fields.CLS_fase_documentofac_con_iva] != DBNull.Value)
                {
                    // Written in round-trip form with the invariant culture, so it is read back the same way.
                    resultCFDI.Monto = double.Parse(dr[AppConstants.Fields.CLS_fase_documentofac_con_iva].ToString(), CultureInfo.InvariantCulture);
                }

                //EFECTO CFDi
                if (dr[AppConstants.Fields.CLS_fase_documentofac_pitch] != null)
                {
                    // Read back as text, with no check against the values that were written.
                    resultCFDI.EfectoComprobante = dr[AppConstants.Fields.CLS_fase_documentofac_pitch].ToString();
                }

                //ESTATUS
                if (dr[AppConstants.Fields.CLS_fase_documentofac_pax2] != null)
                {
                    // An empty status cell becomes an empty string, not null.
                    resultCFDI.Estatus = dr[AppConstants.Fields.CLS_fase_documentofac_pax2].ToString();
                }

                //FECHA CANCELACION
                if (dr[AppConstants.Fields.CLS_fase_documentofac_ingresos_hasta] != DBNull.Value)
                {
                    // Same DBNull guard as the other dates; this is the ingresos_hasta column
                    // filled from FechaCancelacion on insert and update.
                    resultCFDI.FechaCancelacion = Convert.ToDateTime(dr[AppConstants.Fields.CLS_fase_documentofac_ingresos_hasta]);
                }
                // Returned only when every read and parse succeeded; any single failing column
                // discards the whole entity.
                return resultCFDI;
            }
            else
                throw new Exception("No Existe el Registro de la Tabla Maestra.");
        }
        catch (Exception iEx)
        {
            // Callers wrap this message again with their own prefix.
            throw new Exception(string.Format("ERROR AL BUSCAR REGISTRO: {0}", iEx.Message));
        }

    }

    /// <summary>
    /// Regresar los CFDI registrados en el Maestra.
    /// </summary>
    /// <param name="ids">Identificadores de los registros.</param>
    /// <returns>Lista de Entidades de CFDI.</returns>
    public List<LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.SATWSProcess.CLS_MetadatosInfo> ListMetadata(int[] ids)
    {
        System.Data.DataTable dT = null;
        // Stays null only when the method throws; after a normal run it is always a list, possibly
        // empty.
        List<LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.SATWSProcess.CLS_MetadatosInfo> resultCFDI = null;
        string query;
        try
        {
            // Resolves the table name again on each call and stores it in the shared field, so a
            // later GetMetadataById or FindMetadata uses this newer value.
            maestraTableName = MasterData.GetHeaderTableName(DroidSatLibrary.Constantes.MaestraAuditaNET);
            //Validamos que la tabla exista.
            if (!String.IsNullOrEmpty(maestraTableName))
            {
                // The list is created only after the table name check passes, so a missing table
                // never returns a list.
                resultCFDI = new List<LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.SATWSProcess.CLS_MetadatosInfo>();
                query = string.Format("SELECT * FROM {0}", maestraTableName);
                // Runs on the connection string current at call time.
                dT = LORVAVEX.PROCNASA.DataAccess.SqlHelper.ExecuteDatatable(query, GetConnectionString());
                if (dT != null)
                {
                    // A null table returns an empty list, and every returned row goes through
                    // MapMetadata, so one bad row fails the whole listing.
                    foreach (System.Data.DataRow oRow in dT.Rows)
                    {
                        resultCFDI.Add(MapMetadata(oRow));
                    }
                }
            }
            else
                throw new Exception(string.Format("La tabla {0} no existe.", DroidSatLibrary.Constantes.MaestraAuditaNET));
        }
        catch (Exception ex)
        {
            // Failures from MapMetadata reach the caller as "ERROR AL LISTAR REGISTROS: ERROR AL
            // BUSCAR REGISTRO: ...".
            throw new Exception(string.Format("ERROR AL LISTAR REGISTROS: {0}", ex.Message));
        }

        // Rows keep the order the database returned them in.
        return resultCFDI;
    }

    #endregion

}
