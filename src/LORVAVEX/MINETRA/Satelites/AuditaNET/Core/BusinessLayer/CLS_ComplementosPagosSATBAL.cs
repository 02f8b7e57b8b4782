/*
 * Sets up the SAT variant of the payment-complement business layer on top of
 * CLS_ComplementosPagosBAL. The constructor swaps the data-access object held by the base class
 * for the SAT one. Overrides hand the base class six fixed book names, six field-name objects and
 * the module name taken from the program resources. One extra method passes report filters
 * straight to a report repository.
 */
using LORVAVEX.MINETRA.Satelites.Guardata.Core.BusinessLayer;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects;
using System.Data;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer.Complementos.Pagos;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Complementos.Pagos;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.Properties;


namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer
{
    public class CLS_ComplementosPagosSATBAL : CLS_ComplementosPagosBAL
    {
        /// <summary>
        /// Used only by GetRepSubPagosAnt; one repository lives as long as this object does.
        /// </summary>
        ReportRepository RootReport = new ReportRepository();
        /// <summary>
        /// Each field-name object is built once with the instance, so every read of FieldName
        /// through FieldName6 returns that same object.
        /// </summary>
        private CLS_ComplementosPagosSATFieldsName mFieldName = new CLS_ComplementosPagosSATFieldsName();
        private CLS_PagoSATFieldsName mFieldName2 = new CLS_PagoSATFieldsName();
        private CLS_DoctoRelacionadoSATFieldsName mFieldName3 = new CLS_DoctoRelacionadoSATFieldsName();
        private CLS_ImpuestosSATFieldsName mFieldName4 = new CLS_ImpuestosSATFieldsName();
        private CLS_RetencionSATFieldsName mFieldName5 = new CLS_RetencionSATFieldsName();
        private CLS_TrasladoSATFieldsName mFieldName6 = new CLS_TrasladoSATFieldsName();

        public CLS_ComplementosPagosSATBAL()
        {
            // Set in the constructor so that base-class code going through _ComplementoPagosDAL
            // reaches the SAT data layer from the first call on.
            this._ComplementoPagosDAL = new LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer.Complementos.Pagos.CLS_ComplementosPagosSATDAL();
        }

        /// <summary>
        /// The six book names are constant strings; lookups by these names only succeed when they
        /// match exactly.
        /// </summary>
        public override string BookName
        {
            get { return "eDoc_ComplementoPagos20Generar_SAT"; }
        }

        public override string BookName2
        {
            get { return "iDoc_ComplementoPagos20Ver_SAT"; }
        }

        public override string BookName3
        {
            get { return "eDoc_ComplementoPagos20Generar_SAT_Repet"; }
        }

        public override string BookName4
        {
            get { return "eDoc_ComplementoPagos20Generar_SAT_WhereUsed"; }
        }

        public override string BookName5
        {
            get { return "eDoc_ComplementoPagos20GenerarSAT_Q_Ocupado"; }
        }

        public override string BookName6
        {
            get { return "iDoc_ComplementoPagos20GenerarDirecto_SAT"; }
        }


        public override CLS_ComplementosPagosInfo.FieldNames FieldName
        {
            get { return mFieldName; }
        }

        public override CLS_Pago.FieldNames FieldName2
        {
            get { return mFieldName2; }
        }

        public override CLS_DoctoRelacionado.FieldNames FieldName3
        {
            get { return mFieldName3; }
        }

        public override CLS_Impuestos.FieldNames FieldName4
        {
            get { return mFieldName4; }
        }

        public override CLS_Retencion.FieldNames FieldName5
        {
            get { return mFieldName5; }
        }

        public override CLS_Traslado.FieldNames FieldName6
        {
            get { return mFieldName6; }
        }

        public override string Modulo
        {
            get { return LORVAVEX.MINETRA.Satelites.AuditaNET.Core.Properties.Resources.ProgramName; }
        }

        /// <summary>
        /// All five filters go to GetPaymentsReport unchanged and in the same order. No parsing or
        /// checking happens here, so empty or null strings reach the repository as given.
        /// </summary>
        public DataTable GetRepSubPagosAnt(string anio, string mes, string rfcemisor, string porfechapago, string vercancelados)
        {
            return RootReport.GetPaymentsReport(anio, mes, rfcemisor, porfechapago, vercancelados);
        }
    }
}
