/*
 * Writes one fiscal-document header record into an electronic book and reads summary reports
 * through stored procedures. Update turns the info object into a flat list of field name, text
 * value and type tag. It writes that list by ID with Functions.UpdateinBook, but only after
 * CLS_MAESTRA finds a header table for BookName. The report methods put their arguments into a
 * Hashtable keyed by parameter name, add the current user's initials from gUsuario, and run a
 * stored procedure on CONFIG.SystemConnectionString, returning the resulting DataTable.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data;
using LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer;
using static LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.ModEnums;
using LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.DataLayer;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects;
using LORVAVEX.PROCNASA.DataAccess;
using LORVAVEX.PROCNASA.GLOBAL;
using LORVAVEX.PROCNASA.Utilities;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer
{
    public partial class CLS_gMaestraSAT_DAL : CLS_gMaestraDAL
    {
        /// <summary>
        /// Returns whatever Functions.UpdateinBook returns. It returns 0 without touching the
        /// database when gMaestraInfo is null or the book has no header table name.
        /// </summary>
        public override int Update(CLS_gMaestraInfo gMaestraInfo, CLS_gMaestraInfo.FieldNames FieldName)
        {
            if (gMaestraInfo != null)
            {
                List<CLS_FieldValues> Fields = new List<CLS_FieldValues>();

                // Every value is sent as a string, and the FieldType tag beside it says whether it
                // is a date, text, numeric value or counter.
                Fields.Add(new CLS_FieldValues(FieldName.FechaTimbrado, gMaestraInfo.FechaTimbrado.ToString(), FieldType.ftDate));
                Fields.Add(new CLS_FieldValues(FieldName.Folio, gMaestraInfo.Folio, FieldType.ftText));
                Fields.Add(new CLS_FieldValues(FieldName.Iva, gMaestraInfo.Iva.ToString(), FieldType.ftValue));
                Fields.Add(new CLS_FieldValues(FieldName.Origen, gMaestraInfo.Origen, FieldType.ftText));
                Fields.Add(new CLS_FieldValues(FieldName.IdPDF, gMaestraInfo.IdPDF.ToString(), FieldType.ftValue));
                Fields.Add(new CLS_FieldValues(FieldName.RazonSocialEmisor, gMaestraInfo.RazonSocialEmisor, FieldType.ftText));
                Fields.Add(new CLS_FieldValues(FieldName.RazonSocialReceptor, gMaestraInfo.RazonSocialReceptor, FieldType.ftText));
                Fields.Add(new CLS_FieldValues(FieldName.RFCEmisor, gMaestraInfo.RFCEmisor, FieldType.ftText));
                Fields.Add(new CLS_FieldValues(FieldName.RFCReceptor, gMaestraInfo.RFCReceptor, FieldType.ftText));
                Fields.Add(new CLS_FieldValues(FieldName.Serie, gMaestraInfo.Serie, FieldType.ftText));
                Fields.Add(new CLS_FieldValues(FieldName.Subtotal, gMaestraInfo.Subtotal.ToString(), FieldType.ftValue));
                Fields.Add(new CLS_FieldValues(FieldName.Total, gMaestraInfo.Total.ToString(), FieldType.ftValue));
                Fields.Add(new CLS_FieldValues(FieldName.XML, gMaestraInfo.XML, FieldType.ftText));
                // The ID goes into the field list tagged ftCounter and is also passed separately
                // to UpdateinBook as the row key.
                Fields.Add(new CLS_FieldValues(FieldName.ID, gMaestraInfo.ID.ToString(), FieldType.ftCounter));
                Fields.Add(new CLS_FieldValues(FieldName.TipoComprobante, gMaestraInfo.TipoComprobante, FieldType.ftText));
                Fields.Add(new CLS_FieldValues(FieldName.AgrupacionId, gMaestraInfo.AgrupacionId.ToString(), FieldType.ftValue));
                Fields.Add(new CLS_FieldValues(FieldName.Año, gMaestraInfo.Año.ToString(), FieldType.ftValue));
                Fields.Add(new CLS_FieldValues(FieldName.Mes, gMaestraInfo.Mes, FieldType.ftText));
                // Booleans are stored as numeric text, so Cancelado true becomes "1" and false
                // becomes "0"; IsValid and CanceladoContabilizado follow the same rule.
                Fields.Add(new CLS_FieldValues(FieldName.Cancelado, (gMaestraInfo.Cancelado ? 1 : 0).ToString(), FieldType.ftValue));
                Fields.Add(new CLS_FieldValues(FieldName.Moneda, gMaestraInfo.Moneda, FieldType.ftText));
                Fields.Add(new CLS_FieldValues(FieldName.TipoDeCambio, gMaestraInfo.TipoDeCambio.ToString(), FieldType.ftValue));
                Fields.Add(new CLS_FieldValues(FieldName.Informacion, gMaestraInfo.Informacion, FieldType.ftText));
                Fields.Add(new CLS_FieldValues(FieldName.IsValid, (gMaestraInfo.IsValid ? 1 : 0).ToString(), FieldType.ftValue));

                Fields.Add(new CLS_FieldValues(FieldName.ClaveNomina, gMaestraInfo.ClaveNomina, FieldType.ftText));
                Fields.Add(new CLS_FieldValues(FieldName.TipoNomina, gMaestraInfo.TipoNomina, FieldType.ftText));
                Fields.Add(new CLS_FieldValues(FieldName.PeriodicidadPago, gMaestraInfo.PeriodicidadPago, FieldType.ftText));
                // FechaPago is added only when its year is after 1900. An unset default DateTime,
                // whose year is 1, is therefore left out of the field list instead of being
                // written.
                if (gMaestraInfo.FechaPago.Year > 1900)
                {
                    Fields.Add(new CLS_FieldValues(FieldName.FechaPago, gMaestraInfo.FechaPago.ToString(), FieldType.ftDate));
                }
                // FechaFacturacion uses the same rule: a year of 1900 or earlier keeps the field
                // out of the list.
                if (gMaestraInfo.FechaFacturacion.Year > 1900)
                {
                    Fields.Add(new CLS_FieldValues(FieldName.FechaFacturacion, gMaestraInfo.FechaFacturacion.ToString(), FieldType.ftDate));
                }
                Fields.Add(new CLS_FieldValues(FieldName.CanceladoContabilizado, (gMaestraInfo.CanceladoContabilizado ? 1 : 0).ToString(), FieldType.ftValue));
                Fields.Add(new CLS_FieldValues(FieldName.Descuento, gMaestraInfo.Descuento.ToString(), FieldType.ftValue));
                Fields.Add(new CLS_FieldValues(FieldName.ISHPorcentaje, gMaestraInfo.ISHPorcentaje.ToString(), FieldType.ftValue));
                Fields.Add(new CLS_FieldValues(FieldName.ISHImporte, gMaestraInfo.ISHImporte.ToString(), FieldType.ftValue));
                // A null LugarExpedicion is sent as an empty string rather than null.
                Fields.Add(new CLS_FieldValues(FieldName.LugarExpedicion, gMaestraInfo.LugarExpedicion == null ? string.Empty : gMaestraInfo.LugarExpedicion.ToString(), FieldType.ftText));

                // This update writes header fields only, so the detail-row argument to
                // UpdateinBook is null.
                List<List<CLS_FieldValues>> ListDetailFields = null;

                // The lookup helper uses this DAL's own connection string to resolve the book's
                // header table.
                CLS_MAESTRA dal = new CLS_MAESTRA() { ConnectionString = this.ConnectionString };
                // The resolved name is stored in the class-level headerTableName field, so other
                // members of the class see the value set by the last Update call.
                headerTableName = dal.GetHeaderTableName(BookName);
                // If the name is null, empty or whitespace, the write is skipped and the method
                // falls through to return 0.
                if (!string.IsNullOrWhiteSpace(headerTableName))
                {
                    return Functions.UpdateinBook(BookName, Fields, ListDetailFields, gMaestraInfo.ID, ConnectionString);
                }
            }
            return 0;
        }

        /// <summary>
        /// A null or empty Origen is replaced with "CMF" before the parameters are built.
        /// </summary>
        public DataTable GetResumenAnual(int Anio, string Origen)
        {
            Hashtable paramHash = new Hashtable();
            if (string.IsNullOrEmpty(Origen))
                Origen = "CMF";
            paramHash.Add("anio", Anio);
            paramHash.Add("origen", Origen);
            paramHash.Add("inicialesusuario", gUsuario.Iniciales);

            // The fourth argument, 900, is passed as-is to SqlHelper.GetTableFromStoredProcedure.
            return SqlHelper.GetTableFromStoredProcedure("SP_CONSULTAREPORTEANUAL", paramHash, CONFIG.SystemConnectionString, 900);
        }
        /// <summary>
        /// Takes the same parameters as GetResumanAnual plus fechaPago, which is passed on as the
        /// caller's string without any parsing. A missing Origen again defaults to "CMF".
        /// </summary>
        public DataTable GetResumenAnualPagos(int Anio, string Origen, string FechaPago)
        {
            Hashtable paramHash = new Hashtable();
            if (string.IsNullOrEmpty(Origen))
                Origen = "CMF";
            paramHash.Add("anio", Anio);
            paramHash.Add("origen", Origen);
            paramHash.Add("inicialesusuario", gUsuario.Iniciales);
            paramHash.Add("fechaPago", FechaPago);

            return SqlHelper.GetTableFromStoredProcedure("SP_CONSULTAREPORTEANUALPAGOSSAT", paramHash, CONFIG.SystemConnectionString, 900);
        }

        /// <summary>
        /// Unlike GetResumenAnualPagos, this method gives Origen no default, so a null or empty
        /// value reaches SP_CONSULTAREPORTEANUALPAGOSSAT2 unchanged.
        /// </summary>
        public DataTable GetResumenAnualPagos2(int Anio, string Origen, string FechaPago)
        {
            Hashtable paramHash = new Hashtable();
            paramHash.Add("anio", Anio);
            paramHash.Add("origen", Origen);
            paramHash.Add("inicialesusuario", gUsuario.Iniciales);
            paramHash.Add("fechaPago", FechaPago);

            return SqlHelper.GetTableFromStoredProcedure("SP_CONSULTAREPORTEANUALPAGOSSAT2", paramHash, CONFIG.SystemConnectionString, 900);
        }

        /// <summary>
        /// Mes is sent as an integer, and MostrarCancelados is converted to 1 or 0 for the
        /// "cancelados" parameter. A missing Origen defaults to "CMF".
        /// </summary>
        public DataTable GetResumenMensual(int Anio, int Mes, bool MostrarCancelados, string Origen)
        {
            Hashtable paramHash = new Hashtable();
            if (string.IsNullOrEmpty(Origen))
                Origen = "CMF";
            paramHash.Add("anio", Anio);
            paramHash.Add("mes", Mes);
            paramHash.Add("cancelados", MostrarCancelados ? 1 : 0);
            paramHash.Add("origen", Origen);
            paramHash.Add("inicialesusuario", gUsuario.Iniciales);

            return SqlHelper.GetTableFromStoredProcedure("SP_CONSULTAREPORTEMENSUALRESUMIDO", paramHash, CONFIG.SystemConnectionString, 999);
        }
        /// <summary>
        /// Reporte Mensual de comprobantes cancelados
        /// </summary>
        public DataTable GetResumenMensualCancelados(int Anio, int Mes, string Origen, string NombreReporte)
        {
            // Origen has no default here; the value is passed to the procedure exactly as given.
            Hashtable paramHash = new Hashtable();
            paramHash.Add("anio", Anio);
            paramHash.Add("mes", Mes);
            paramHash.Add("origen", Origen);
            paramHash.Add("inicialesusuario", gUsuario.Iniciales);

            // The procedure name is built from NombreReporte, so "X" runs
            // SP_CONSULTAREPORTEMENSUAL_X. This is the only call in the file made without a fourth
            // argument.
            return SqlHelper.GetTableFromStoredProcedure(string.Format("SP_CONSULTAREPORTEMENSUAL_{0}", NombreReporte), paramHash, CONFIG.SystemConnectionString);
        }
    }
}
