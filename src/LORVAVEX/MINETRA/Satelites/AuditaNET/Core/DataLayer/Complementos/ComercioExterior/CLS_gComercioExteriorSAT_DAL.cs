/*
 * Adapts the shared comercio-exterior DAO to the SAT schema by overriding its book-name and
 * field-name properties, so the inherited data-access code works with SAT column names. The class
 * holds no logic of its own. Each field-name property returns an instance created once when the
 * DAL is built, so repeated reads hand back the same object, and the three book names are fixed
 * values.
 */
using eBook = LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Complementos.ComercioExterior;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.DataLayer;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects.Complementos;
using static LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects.CLS_gMaestraInfo;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer.Complementos.ComercioExterior
{
    public class CLS_gComercioExteriorSAT_DAL : CLS_gComercioExteriorDAO
    {
        private string _TableName = string.Empty;
        /// <summary>
        /// These ten field-name maps, one per node of the comercio-exterior complement, are each
        /// exposed through the matching FieldName override below.
        /// </summary>
        private CLS_ComercioExteriorSATFieldNames _FieldName = new CLS_ComercioExteriorSATFieldNames();
        private CLS_MercanciaSATFieldNames _FieldName2 = new CLS_MercanciaSATFieldNames();
        private CLS_DescripcionEspecificaSATFieldNames _FieldName3 = new CLS_DescripcionEspecificaSATFieldNames();
        private CLS_EmisorSATFieldNames _FieldName4 = new CLS_EmisorSATFieldNames();
        private CLS_PropietarioSATFieldNames _FieldName5 = new CLS_PropietarioSATFieldNames();
        private CLS_ReceptorSATFieldNames _FieldName6 = new CLS_ReceptorSATFieldNames();
        private CLS_DestinatarioSATFieldNames _FieldName7 = new CLS_DestinatarioSATFieldNames();
        private CLS_DomicilioEmisorSATFieldNames _FieldName8 = new CLS_DomicilioEmisorSATFieldNames();
        private CLS_DomicilioReceptorSATFieldNames _FieldName9 = new CLS_DomicilioReceptorSATFieldNames();
        private CLS_DomicilioDestinatarioSATFieldNames _FieldName10 = new CLS_DomicilioDestinatarioSATFieldNames();
        public CLS_gComercioExteriorSAT_DAL()
        {

        }
        //------------
        public override string BookName
        {
            // The primary and 3.0 book IDs come from the CFDI constants, so they follow any change
            // there; BookName3 is the only one given as a literal.
            get { return CFDI.Book_IDFieldValue; ; }
        }

        public override string BookName2
        {
            get { return CFDI.Book_IDFieldValue3_0; ; }
        }
        public override string BookName3
        {
            get { return "IDCFDI_ComercioExterior11"; ; }
        }

        /// <summary>
        /// Each override returns its SAT field-name instance typed as the base FieldNames class the
        /// DAO expects, so inherited code reads SAT column names through it.
        /// </summary>
        public override CLS_ComercioExteriorInfo.FieldNames FieldName
        {
            get { return _FieldName; }
        }

        public override CLS_Mercancia.FieldNames FieldName2
        {
            get { return _FieldName2; }
        }

        public override CLS_DescripcionEspecifica.FieldNames FieldName3
        {
            get { return _FieldName3; }
        }

        public override CLS_Emisor.FieldNames FieldName4
        {
            get { return _FieldName4; }
        }

        public override CLS_Propietario.FieldNames FieldName5
        {
            get { return _FieldName5; }
        }

        public override CLS_Receptor.FieldNames FieldName6
        {
            get { return _FieldName6; }
        }

        public override CLS_Destinatario.FieldNames FieldName7
        {
            get { return _FieldName7; }
        }

        public override CLS_DomicilioEmisor.FieldNames FieldName8
        {
            get { return _FieldName8; }
        }

        public override CLS_DomicilioReceptor.FieldNames FieldName9
        {
            get { return _FieldName9; }
        }

        public override CLS_DomicilioDestinatario.FieldNames FieldName10
        {
            get { return _FieldName10; }
        }
    }
}
