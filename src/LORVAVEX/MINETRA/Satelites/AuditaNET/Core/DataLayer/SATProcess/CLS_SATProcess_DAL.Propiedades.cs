using System.Collections.Generic;
using System.Reflection;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.SATProcess;


namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer.SATProcess
{
    public partial class CLS_SATProcess_DAL
    {
        /// <summary>
        /// Returns the public properties of the runtime type of MaestraProc, so a derived instance
        /// also yields the derived type's properties. Reflection does not promise any particular
        /// order in this array.
        /// </summary>
        private static PropertyInfo[] GetPropertyInfos(CLS_SATProcess_Info MaestraProc)
        {
            try
            {
                return MaestraProc.GetType().GetProperties();
            }
            catch
            {
                // A null MaestraProc makes GetType throw, and this catch turns that or any other
                // failure into a null result that callers have to check for.
                return null;
            }
        }
        /// <summary>
        /// Hands out the stored list itself rather than a copy, so changes made through the
        /// returned list show up here. Assigning null stores null.
        /// </summary>
        public List<SATBooks> BooksList
        {
            get { return BookList; }
            set { BookList = value; }
        }

        //SET AND GET PARA TABLAS
        public int IdMaestra { get => idMaestra; set => idMaestra = value; }
        /// <summary>
        /// Each identifier is kept in the private field named after it (IdComprobante in
        /// idComprobante). No two properties here share a member, so setting one never
        /// overwrites another.
        /// </summary>
        public int IdComprobante { get => idComprobante; set => idComprobante = value; }
        public int IdImpuestoTras { get => idImpuestoTras; set => idImpuestoTras = value; }
        public int IdImpuestoRet { get => idImpuestoRet; set => idImpuestoRet = value; }
        public int IdPago { get => idPago; set => idPago = value; }
        public int IdPagoDocto { get => idPagoDocto; set => idPagoDocto = value; }
        public int IdPagoImpuesto { get => idPagoImpuesto; set => idPagoImpuesto = value; }
        public int IdPagoTras { get => idPagoTras; set => idPagoTras = value; }
        public int IdPagoRet { get => idPagoRet; set => idPagoRet = value; }
        public int IdRecibo { get => idRecibo; set => idRecibo = value; }
        public int IdBitacora { get => idBitacora; set => idBitacora = value; }
        public int IdComercioExteriorSAT { get => idComercioExteriorSAT; set => idComercioExteriorSAT = value; }
        public int IdComercioExteriorMercanciaSAT { get => idComercioExteriorMercanciaSAT; set => idComercioExteriorMercanciaSAT = value; }
        public int IdMercanciaDescripcionEspecificaSAT { get => idMercanciaDescripcionEspecificaSAT; set => idMercanciaDescripcionEspecificaSAT = value; }
        public int IdImpuestoProducto { get => idImpuestoProducto; set => idImpuestoProducto = value; }
        public int IdDetalleComprobante { get => idDetalleComprobante; set => idDetalleComprobante = value; }
        public int IdnumOrden { get => idNumOrden; set => idNumOrden = value; }
        public int IdValesDeDespensa { get => idValesDeDespensa; set => idValesDeDespensa = value; }
        public int IdValesDeDespensaDET { get => idValesDeDespensaDET; set => idValesDeDespensaDET = value; }

        //SET AND GET COLUMNAS TABLAS
        public int Cve_Maestra { get => cveMaestra; set => cveMaestra = value; }
        /// <summary>
        /// The key columns follow the same rule: Cve_Comprobante is kept in cveComprobante.
        /// </summary>
        public int Cve_Comprobante { get => cveComprobante; set => cveComprobante = value; }
        public int Cve_ImpuestoTras { get => cveImpuestoTras; set => cveImpuestoTras = value; }
        public int Cve_ImpuestoRet { get => cveImpuestoRet; set => cveImpuestoRet = value; }
        public int Cve_Pago { get => cvePago; set => cvePago = value; }
        public int Cve_PagoDocto { get => cvePagoDocto; set => cvePagoDocto = value; }
        public int Cve_PagoImpuesto { get => cvePagoImpuesto; set => cvePagoImpuesto = value; }
        public int Cve_PagoTras { get => cvePagoTras; set => cvePagoTras = value; }
        public int Cve_PagoRet { get => cvePagoRet; set => cvePagoRet = value; }
        public int Cve_Recibo { get => cveRecibo; set => cveRecibo = value; }
        public int Cve_Bitacora { get => cveBitacora; set => cveBitacora = value; }
        public int Cve_ComercioExteriorSAT { get => cveComercioExteriorSAT; set => cveComercioExteriorSAT = value; }
        public int Cve_ComercioExteriorMercanciaSAT { get => cveComercioExteriorMercanciaSAT; set => cveComercioExteriorMercanciaSAT = value; }
        public int Cve_MercanciaDescripcionEspecificaSAT { get => cveMercanciaDescripcionEspecificaSAT; set => cveMercanciaDescripcionEspecificaSAT = value; }
        public int Cve_ImpuestoProducto { get => cveImpuestoProducto; set => cveImpuestoProducto = value; }
        public int Cve_numOrden { get => cveNumOrden; set => cveNumOrden = value; }
        public int Cve_ValesDeDespensa { get => cveValesDeDespensa; set => cveValesDeDespensa = value; }
        public int Cve_ValesDeDespensaDET { get => cveValesDeDespensaDET; set => cveValesDeDespensaDET = value; }

        //SET AND GET NOMBRES TABLAS
        public string MaestraTableName { get => CookieValue; set => CookieValue = value; }
        /// <summary>
        /// Table names live in string members such as StringTable, so any code that reads or
        /// changes those members reads or changes the table name used here.
        /// </summary>
        public string ComprobanteTableName { get => StringTable; set => StringTable = value; }
        public string ComprobanteDETTableName { get => StatusValue; set => StatusValue = value; }
        public string ImpuestoTrasTableName { get => CommentsValue; set => CommentsValue = value; }
        public string ImpuestoRetTableName { get => MessageValue; set => MessageValue = value; }
        public string PagoTableName { get => SessionValue; set => SessionValue = value; }
        public string PagoDoctoTableName { get => DestinationTable; set => DestinationTable = value; }
        public string PagoImpuestoTableName { get => ConnectionText; set => ConnectionText = value; }
        public string PagoTrasTableName { get => FilterText; set => FilterText = value; }
        public string PagoRetTableName { get => SortText; set => SortText = value; }
        public string ReciboTableName { get => SearchText; set => SearchText = value; }
        public string BitacoraTableName { get => ExportPath; set => ExportPath = value; }
        public string ComercioExteriorSATTableName { get => ImportPath; set => ImportPath = value; }
        public string ComercioExteriorMercanciaSATTableName { get => TempPath; set => TempPath = value; }
        public string MercanciaDescripcionEspecificaSATTableName { get => BackupPath; set => BackupPath = value; }
        public string ImpuestoProductoTableName { get => LogPath; set => LogPath = value; }
        public string numOrdenTableName { get => ErrorText; set => ErrorText = value; }
        public string ValesDeDespensaTableName { get => StateText; set => StateText = value; }
        public string ValesDeDespensaTableNameDET { get => ResultText; set => ResultText = value; }

        //FOR MISATIX
        public bool IsMISATIX { get => IsRunning; set => IsRunning = value; }
    }
}
