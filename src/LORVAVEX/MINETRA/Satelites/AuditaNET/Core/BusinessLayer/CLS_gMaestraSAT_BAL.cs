/*
 * Business-layer wrapper for the SAT master table of receipts. Each public method forwards either
 * to the inherited gMaestraDAL field or to a freshly created CLS_gMaestraSAT_DAL, and rewraps any
 * exception as a plain Exception that carries only the original message. The IsMISATIX flag is set
 * through the second constructor or SetIsMisatix, and it reaches the database only through
 * gMaestraDAL. It therefore affects the overridden members, GetEntityObjectsByFechas and
 * ChangeDatetype, but not the methods that build their own DAL. Save inserts or updates a record
 * and, for new records, attaches a matching PDF file and writes the attachment id back, while
 * GetMaestraOutputFileName fills a configured name template with the record's column values.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.BusinessLayer;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects;
using LORVAVEX.PROCNASA.BackgroundTask;
using System.IO;
using System.Linq;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer
{
    public partial class CLS_gMaestraSAT_BAL : CLS_gMaestraBAL
    {
        /// <summary>
        /// Mirrors the flag handed to the DAL so IsMISATIX can be read back, but changing it
        /// through the property setter alone does not reconfigure gMaestraDAL.
        /// </summary>
        private bool isMisatix = false;
        private string templateVersion = "AUDITANET";
        /// <summary>
        /// Uses a DAL with its default IsMISATIX setting, and isMisatix stays false.
        /// </summary>
        public CLS_gMaestraSAT_BAL() 
        {
            this.gMaestraDAL = new CLS_gMaestraSAT_DAL();
        }

        /// <summary>
        /// Sets the flag on this object and on the new DAL together, so the two agree from the
        /// start.
        /// </summary>
        public CLS_gMaestraSAT_BAL(bool _IsMISATIX)
        {
            this.isMisatix = _IsMISATIX;
            this.gMaestraDAL = new CLS_gMaestraSAT_DAL()
            {
                IsMISATIX = _IsMISATIX
            };
        }
        public bool IsMISATIX { get => isMisatix; set => isMisatix = value; }

        /// <summary>
        /// Acts only when passed true, replacing gMaestraDAL with a new DAL that carries the flag.
        /// Passing false leaves both the flag and the current DAL unchanged, so this method cannot
        /// switch an instance back.
        /// </summary>
        public void SetIsMisatix(bool _IsMisatix)
        {
            if (_IsMisatix)
            {
                this.IsMISATIX = _IsMisatix;
                this.gMaestraDAL = new CLS_gMaestraSAT_DAL()
                {
                    IsMISATIX = _IsMisatix
                };
            }
        }

        /// <summary>
        /// Forwards to the DAL's GetComprobantesConPagosNotas. Any failure is rethrown with an
        /// "Error:" prefix and without the original exception as its inner exception, so the type
        /// and stack trace are lost.
        /// </summary>
        public DataTable GetComprobantesDetails(int Anio, int Mes, DateTime DateDay)
        {
            try
            {
                // A fresh DAL, not gMaestraDAL, so whatever SetIsMisatix configured on
                // gMaestraDAL is not used here. The same holds for every method that creates its
                // own CLS_gMaestraSAT_DAL.
                CLS_gMaestraSAT_DAL gMaestraSATDAL = new CLS_gMaestraSAT_DAL();
                return gMaestraSATDAL.GetComprobantesConPagosNotas(Anio, Mes, DateDay);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Error:{0}", ex.Message));
            }
        }

        /// <summary>
        /// Passes the paging arguments through unchanged. The meaning of Numero_pagina,
        /// TamañoPagina and count is decided by the DAL query, so no range check happens here.
        /// </summary>
        public DataTable GetNomiExcelPaginado(DateTime Fecha_inicial, DateTime fecha_final, int Numero_pagina, int TamañoPagina, int count)
        {
            try
            {
                CLS_gMaestraSAT_DAL dAL = new CLS_gMaestraSAT_DAL();
                return dAL.GetNomiExcelPaginado(Fecha_inicial, fecha_final, Numero_pagina, TamañoPagina, count);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Error:{0}", ex.Message));
            }
        }

        /// <summary>
        /// The header query here and GetDetalleComprobantesSAT below take the same six filters.
        /// Strings are forwarded as given, including null or empty values.
        /// </summary>
        public DataTable GetEncabezadoComprobantesSAT(DateTime Fecha_inicial, DateTime fecha_final, string origen, string TDocumento, string RFCEmisor, string RFCReceptor)
        {
            try
            {
                CLS_gMaestraSAT_DAL dAL = new CLS_gMaestraSAT_DAL();
                return dAL.GetEncabezadoComprobantesSAT(Fecha_inicial, fecha_final, origen, TDocumento, RFCEmisor, RFCReceptor);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Error:{0}", ex.Message));
            }
        }

        public DataTable GetDetalleComprobantesSAT(DateTime Fecha_inicial, DateTime fecha_final, string origen, string TDocumento, string RFCEmisor, string RFCReceptor)
        {
            try
            {
                CLS_gMaestraSAT_DAL dAL = new CLS_gMaestraSAT_DAL();
                return dAL.GetDetalleComprobantesSAT(Fecha_inicial, fecha_final, origen, TDocumento, RFCEmisor, RFCReceptor);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Error:{0}", ex.Message));
            }
        }

        public DataTable GetRecibosNomina(DateTime FistDate, DateTime LastDate, DateTime DayDate)
        {
            try
            {
                CLS_gMaestraSAT_DAL dAL = new CLS_gMaestraSAT_DAL();
                return dAL.GetRecibosNomina(FistDate, LastDate, DayDate);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Error:{0}", ex.Message));
            }
        }

        /// <summary>
        /// From here on, the overrides go through the inherited gMaestraDAL, so they honour
        /// whatever the constructor or SetIsMisatix configured.
        /// </summary>
        public override void AltergMaestra()
        {
            try
            {
                base.gMaestraDAL.AltergMaestra();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Returns the DAL's integer result untouched. If the DAL throws, only the message survives
        /// the rethrow.
        /// </summary>
        public override int Delete(int Id)
        {
            int result;
            try
            {
                result = base.gMaestraDAL.Delete(Id);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Has no try/catch, so DAL exceptions reach the caller with their original type and stack.
        /// </summary>
        public override bool DesmarcarPoliza(List<string> Ids)
        {
            return base.gMaestraDAL.DesmarcarPoliza(Ids);
        }

        public override bool ExistComprobante(string UUID)
        {
            bool result;
            try
            {
                result = base.gMaestraDAL.ExistComprobante(UUID);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return result;
        }

        public override List<CLS_gMaestraInfo> GetEntityObjects()
        {
            List<CLS_gMaestraInfo> result;
            try
            {
                result = base.gMaestraDAL.GetEntityObjects();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Although it is not an override, this method still uses gMaestraDAL rather than a fresh
        /// DAL.
        /// </summary>
        public DataTable GetEntityObjectsByFechas(DateTime FechaInicial, DateTime FechaFinal, string TipoComprobante, string Rfc)
        {
            DataTable result;
            try
            {
                result = base.gMaestraDAL.GetEntityObjectsByFechas(FechaInicial, FechaFinal, TipoComprobante, Rfc);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return result;
        }

        public override CLS_gMaestraInfo GetEntityObjects(int Id)
        {
            CLS_gMaestraInfo result;
            try
            {
                result = base.gMaestraDAL.GetEntityObjects(Id);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Like DesmarcarPoliza, lets exceptions pass through unwrapped.
        /// </summary>
        public override List<CLS_gMaestraInfo> GetEntityObjectsNoContablilizadas()
        {
            return base.gMaestraDAL.GetEntityObjectsNoContablilizadas();
        }

        /// <summary>
        /// Updates when ID is positive and returns that ID; otherwise it inserts and returns the
        /// new ID. A null gMaestraInfo returns 0 without touching the database.
        /// </summary>
        public override int Save(CLS_gMaestraInfo gMaestraInfo, string FullFileName, LORVAVEX.PROCNASA.DataAccess.CLS_SqlCommandWithTransaction Transaction)
        {
            int newId = 0;
            int result;
            try
            {
                if (gMaestraInfo != null)
                {
                    // An existing record is saved with the SAT field-name set and gets no
                    // attachment handling.
                    if (gMaestraInfo.ID > 0)
                    {
                        base.gMaestraDAL.Update(gMaestraInfo, new CLS_gMaestraSATFieldNames());
                        result = gMaestraInfo.ID;
                    }
                    else
                    {
                        newId = base.gMaestraDAL.Insert(gMaestraInfo, new CLS_gMaestraSATFieldNames());
                        // The attachment step and the second update run only when the insert
                        // produced an id and a file name was supplied. Otherwise the bare insert
                        // result, possibly 0, is returned.
                        if (newId > 0 && !string.IsNullOrEmpty(FullFileName))
                        {
                            // ID is set first so that the follow-up Update targets the row just
                            // inserted.
                            gMaestraInfo.ID = newId;
                            // Only an upper-case ".PDF" is rewritten: a name ending in A1.PDF is
                            // checked and read as A1.pdf, while a spelling such as ".Pdf" is used
                            // as given.
                            if (File.Exists(FullFileName.Replace(".PDF", ".pdf")))
                            {
#pragma warning disable CS0618 // Type or member is obsolete
                                CLS_FileAttach fileAttach = new CLS_FileAttach();
#pragma warning restore CS0618 // Type or member is obsolete
                                fileAttach.ConnectionString = this.ConnectionString;
                                CLS_FileAttachInfo fileAttachInfo = new CLS_FileAttachInfo();
                                fileAttachInfo.AttachDate = DateTime.Now.Date;
                                fileAttachInfo.IdSec = newId;
                                fileAttachInfo.ProgramSec = "AUDITANET";
                                // Keeps only the segment after the last DirectorySeparatorChar, so
                                // a path ending in docs\A1.PDF yields the stored name A1.pdf.
                                fileAttachInfo.FileName = FullFileName
                                    .Split(new char[]
                                    {
                                    Path.DirectorySeparatorChar
                                    }).Last().Replace(".PDF", ".pdf");
                                fileAttachInfo.FileData = File.ReadAllBytes(FullFileName.Replace(".PDF", ".pdf"));
                                fileAttachInfo.ContentType = "Documentos PDF,application/pdf";
                                // A non-positive attachment id leaves IdPDF as it was, and the
                                // record is still updated below.
                                int attachmentId = fileAttach.Save(fileAttachInfo);
                                if (attachmentId > 0)
                                {
                                    gMaestraInfo.IdPDF = attachmentId;
                                }
                            }
                            // This second update uses the CLS_gMaestraInfo.FieldNames set rather
                            // than the SAT set used for the insert. It runs whether or not a PDF
                            // was found.
                            base.gMaestraDAL.Update(gMaestraInfo, new CLS_gMaestraInfo.FieldNames());
                        }
                        result = newId;
                    }
                }
                else
                {
                    result = newId;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Matches by uuid rather than by the incoming ID. The ID is overwritten with the lookup
        /// result, so a record whose uuid is already known is updated and any other record is
        /// inserted.
        /// </summary>
        public int SaveMetadata(CLS_gMaestraInfo gMaestraInfo)
        {
            int result;
            try
            {
                if (gMaestraInfo != null)
                {
                    CLS_gMaestraSAT_DAL gMaestraSATDAL = new CLS_gMaestraSAT_DAL();
                    gMaestraInfo.ID = gMaestraSATDAL.GetIDByUUID(gMaestraInfo.uuid);
                    if (gMaestraInfo.ID > 0)
                    {
                        gMaestraSATDAL.UpdataMetadata(gMaestraInfo);
                        result = gMaestraInfo.ID;
                    }
                    else
                    {
                        result = gMaestraSATDAL.InsertMetadata(gMaestraInfo);
                    }
                }
                else
                {
                    // This is caught just below and rewrapped, so callers see it after the "Error
                    // al guardar la metadata en maestra sat:" prefix.
                    throw new Exception("No se recibió información para guardar.");
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Error al guardar la metadata en maestra sat:{0}", ex.Message));
            }
            return result;
        }

        /// <summary>
        /// Hands conn to the DAL together with the UUID; how the connection string is used is
        /// decided there.
        /// </summary>
        public CLS_gMaestraInfo GetEntityObjectByUUID(string UUID, string conn)
        {
            try
            {
                CLS_gMaestraSAT_DAL gMaestraSATDAL = new CLS_gMaestraSAT_DAL();
                return gMaestraSATDAL.GetEntityObjectsByUUID(UUID, conn);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Error:{0}", ex.Message));
            }
        }

        /// <summary>
        /// Same as GetEntityObjectByUUID but calls the DAL's GetEntityObjectsByUUID_Estatus
        /// variant.
        /// </summary>
        public CLS_gMaestraInfo GetEntityObjectByUUID_StatusCFDI(string UUID, string conn)
        {
            try
            {
                CLS_gMaestraSAT_DAL gMaestraSATDAL = new CLS_gMaestraSAT_DAL();
                return gMaestraSATDAL.GetEntityObjectsByUUID_Estatus(UUID, conn);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Error:{0}", ex.Message));
            }
        }

        public DataTable GetDTComprobantesAutotimbrados()
        {
            try
            {
                CLS_gMaestraSAT_DAL gMaestraSATDAL = new CLS_gMaestraSAT_DAL();
                return gMaestraSATDAL.GetDTComprobantesAutotimbrados();
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Error al buscar desde mostraSAT:{0}", ex.Message));
            }
        }

        public void ActualizarFechaEstatusSAT(CLS_gMaestraInfo gMaestraInfo)
        {
            try
            {
                CLS_gMaestraSAT_DAL gMaestraSATDAL = new CLS_gMaestraSAT_DAL();
                gMaestraSATDAL.ActualizarFechaEstatusSAT(gMaestraInfo);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Error al Actualizar Fecha de Estatus SAT:{0}", ex.Message));
            }
        }

        /// <summary>
        /// Recomputes Mes as a Spanish month name and Año, then saves through gMaestraDAL. For
        /// TipoFecha "FechaFacturacion" the values come from FechaTimbrado via Convert.ToDateTime,
        /// and only records with a positive ID are saved; any other non-empty TipoFecha uses
        /// FechaFacturacion with no ID check. A null or empty TipoFecha, or the first case with ID
        /// 0, returns false, and the comparison is ordinal and case-sensitive.
        /// </summary>
        public bool ChangeDatetype(CLS_gMaestraInfo gMaestraInfo, string TipoFecha)
        {
            try
            {
                if (string.Equals(TipoFecha, "FechaFacturacion"))
                {
                    if (gMaestraInfo.ID > 0)
                    {
                        // Example: a FechaTimbrado in March gives Mes "MARZO" and Año equal to
                        // that stamp's year.
                        gMaestraInfo.Mes = GetMonthName(Convert.ToDateTime(gMaestraInfo.FechaTimbrado));
                        gMaestraInfo.Año = Convert.ToDateTime(gMaestraInfo.FechaTimbrado).Year;
                        // This Update overload takes no field-name set, unlike the calls in Save.
                        gMaestraDAL.Update(gMaestraInfo);

                        return true;
                    }
                }
                else if (!string.IsNullOrEmpty(TipoFecha))
                {
                    gMaestraInfo.Mes = GetMonthName(gMaestraInfo.FechaFacturacion);
                    gMaestraInfo.Año = gMaestraInfo.FechaFacturacion.Year;

                    gMaestraDAL.Update(gMaestraInfo);
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Error al ChangeDatetype:{0}", ex.Message));
            }
        }

        /// <summary>
        /// Forwards all sixteen arguments in order. BackgroundCallBack is passed by ref, so any
        /// instance the DAL assigns to it comes back to the caller.
        /// </summary>
        public List<CLS_gMaestraInfo> GetEntityObjectsbyMesAñoNewSP_AUD(string Mes,
                                                                            int Anio,
                                                                            bool IncludeXML,
                                                                            string USUARIO,
                                                                             DateTime pFrom,
                                                                             DateTime pTo,
                                                                             bool pPorFechas,
                                                                             int pPagina,
                                                                             int pRows,
                                                                             string Origen,
                                                                             List<int> AgrupacionIdList,
                                                                             bool IsCancelledVisible, ref CLS_BackgroundCallBack BackgroundCallBack, string pRFCReceptor,
                                                                            string pRFCEmisor,
                                                                            string pUUID)
        {
            try
            {
                CLS_gMaestraSAT_DAL dAL = new CLS_gMaestraSAT_DAL();
                return dAL.GetEntityObjectsbyMesAñoNewSP(Mes, Anio, IncludeXML, USUARIO, pFrom, pTo, pPorFechas, pPagina, pRows, Origen, AgrupacionIdList, IsCancelledVisible, ref BackgroundCallBack, pRFCReceptor,
                                                                            pRFCEmisor,
                                                                            pUUID);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Error:{0}", ex.Message));
            }
        }

        /// <summary>
        /// Maps Month to the upper-case Spanish name stored in Mes. DateTime.Month is always 1 to
        /// 12, so the empty default is never returned.
        /// </summary>
        private string GetMonthName(DateTime dtFecha)
        {
            string mo = string.Empty;
            switch (dtFecha.Month)
            {
                case 1:
                    mo = "ENERO";
                    break;
                case 2:
                    mo = "FEBRERO";
                    break;
                case 3:
                    mo = "MARZO";
                    break;
                case 4:
                    mo = "ABRIL";
                    break;
                case 5:
                    mo = "MAYO";
                    break;
                case 6:
                    mo = "JUNIO";
                    break;
                case 7:
                    mo = "JULIO";
                    break;
                case 8:
                    mo = "AGOSTO";
                    break;
                case 9:
                    mo = "SEPTIEMBRE";
                    break;
                case 10:
                    mo = "OCTUBRE";
                    break;
                case 11:
                    mo = "NOVIEMBRE";
                    break;
                case 12:
                    mo = "DICIEMBRE";
                    break;
            }
            return mo;

        }

        /// <summary>
        /// Starts from the record's uuid as the fallback name. If the general config has a
        /// FormatOutputName, the record is reloaded by ID and each column's value replaces a
        /// placeholder of the form {COLUMNNAME}. Any exception, including one from loading the
        /// config, yields the uuid.
        /// </summary>
        public string GetMaestraOutputFileName(CLS_gMaestraInfo gMaestraInfo)
        {
            string maestraOutputFileName = gMaestraInfo.uuid;
            try
            {
                CLS_GeneralConfig_Info generalConfigInfo = new CLS_GeneralConfig_BAL().GetGeneralConfigInfo();

                if (generalConfigInfo != null
                    && !string.IsNullOrEmpty(generalConfigInfo.FormatOutputName))
                {
                    DataTable dt = new CLS_gMaestraSAT_DAL().GetEntityObject(gMaestraInfo.ID);
                    // If no row comes back for the ID, the uuid stays as the name even though a
                    // template exists.
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        maestraOutputFileName = generalConfigInfo.FormatOutputName;

                        foreach (DataColumn col in dt.Columns)
                        {
                            // The placeholder is upper-cased before matching and string.Replace is
                            // case-sensitive, so the template must spell placeholders in upper
                            // case. For example, column RfcEmisor with value ABC turns
                            // {RFCEMISOR}_X into ABC_X, while {RfcEmisor} stays unchanged. Values
                            // are trimmed, DBNull becomes an empty string, and placeholders that
                            // name no column stay in the result.
                            string key = $"{{{col.ColumnName}}}";
                            string val = dt.Rows[0][col.ColumnName].ToString();
                            maestraOutputFileName = maestraOutputFileName.Replace(key.ToString().Trim().ToUpper(), val.ToString().Trim());
                        }                        
                    }
                }

                return maestraOutputFileName;
            }
            catch
            {
                return gMaestraInfo.uuid;
            }
        }
    }
}
