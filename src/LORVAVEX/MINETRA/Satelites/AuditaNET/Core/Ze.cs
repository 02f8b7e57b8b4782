/*
 * Gives short aliases to the column names of the trial-balance entity. The aliases a through mn
 * come from the header fields of Balanza, and c through h come from the account fields of Ctas.
 * Each alias is a const copied from a FieldName constant, so its value always equals that field
 * name and follows it when the name changes. Nothing here is computed at run time.
 */
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.ContabilidadElectronica;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core
{
    /// <summary>Columnas del libro de la balanza de comprobación (encabezado y cuentas) que usa BalanceStore.</summary>
    internal static class Ze
    {
        public const string a = CLS_BalanzaComprobacion_v1_3.Balanza.FieldName.RFC;
        public const string b = CLS_BalanzaComprobacion_v1_3.Balanza.FieldName.AnioSAT;
        public const string d = CLS_BalanzaComprobacion_v1_3.Balanza.FieldName.MesSAT;
        public const string k = CLS_BalanzaComprobacion_v1_3.Balanza.FieldName.TipoEnvio;
        public const string l = CLS_BalanzaComprobacion_v1_3.Balanza.FieldName.Certificado;
        public const string m = CLS_BalanzaComprobacion_v1_3.Balanza.FieldName.noCertificado;
        public const string n = CLS_BalanzaComprobacion_v1_3.Balanza.FieldName.Sello;
        public const string hj = CLS_BalanzaComprobacion_v1_3.Balanza.FieldName.Version;
        public const string mn = CLS_BalanzaComprobacion_v1_3.Balanza.FieldName.XMLSAT;
        /// <summary>
        /// Account-level columns start here. They come from Ctas, not Balanza, so they name columns
        /// of the account rows rather than of the balance header.
        /// </summary>
        public const string c = CLS_BalanzaComprobacion_v1_3.Ctas.FieldName.SaldoIni;
        public const string e = CLS_BalanzaComprobacion_v1_3.Ctas.FieldName.SaldoFin;
        public const string f = CLS_BalanzaComprobacion_v1_3.Ctas.FieldName.Debe;
        public const string g = CLS_BalanzaComprobacion_v1_3.Ctas.FieldName.Haber;
        public const string h = CLS_BalanzaComprobacion_v1_3.Ctas.FieldName.NumCta;
    }
}
