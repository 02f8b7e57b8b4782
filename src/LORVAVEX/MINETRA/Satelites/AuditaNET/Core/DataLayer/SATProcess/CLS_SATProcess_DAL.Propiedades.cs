/*
 * Holds the data layer's per-table values as plain properties and offers a reflection helper that
 * lists the public properties of a CLS_SATProcess_Info instance. Each property reads and writes
 * one backing member directly, with no checks or conversion, so whatever a caller sets is returned
 * unchanged on the next read. The members fall into integer identifiers, integer key-column
 * values, table-name strings, a SATBooks list and one flag.
 */
using System.Collections.Generic;
using System.Reflection;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.SATProcess;


namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer.SATProcess
{
    public partial class CLS_SATProcess_DAL
    {
        /// <summary>
        /// Returns the public properties of the argument's runtime type, so a subclass instance
        /// also yields the subclass's own public properties. Because any exception yields null
        /// instead of an exception, callers must check for null before iterating.
        /// </summary>
        private static PropertyInfo[] GetPropertyInfos(CLS_SATProcess_Info MaestraProc)
        {
            // A null MaestraProc makes the GetType call throw NullReferenceException, which the
            // catch below turns into a null result.
            try
            {
                return MaestraProc.GetType().GetProperties();
            }
            catch
            {
                // Null here means the property list could not be obtained. It is different from an
                // empty array, which GetProperties returns for a type with no public properties.
                return null;
            }
        }
        /// <summary>
        /// Passes the list reference straight through in both directions, so a caller that sets
        /// this property and then adds items changes the same list that BookList returns. Setting
        /// null is stored as is.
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
        /// <summary>
        /// Like the identifiers above, these accept any int, including zero and negatives. Setting
        /// IdImpuestoTras = 7 stores 7 in idImpuestoTras and reads back as 7.
        /// </summary>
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
        /// <summary>
        /// The Cve_ key properties below have no DetalleComprobante entry, so this identifier has
        /// no key-column value beside it in this class.
        /// </summary>
        public int IdDetalleComprobante { get => idDetalleComprobante; set => idDetalleComprobante = value; }
        /// <summary>
        /// The property is spelled with a lowercase n (IdnumOrden) while its field is idNumOrden.
        /// Code that looks the property up by name must use this exact spelling.
        /// </summary>
        public int IdnumOrden { get => idNumOrden; set => idNumOrden = value; }
        public int IdValesDeDespensa { get => idValesDeDespensa; set => idValesDeDespensa = value; }
        /// <summary>
        /// The DET identifier has its own field, so setting IdValesDeDespensaDET leaves
        /// IdValesDeDespensa unchanged.
        /// </summary>
        public int IdValesDeDespensaDET { get => idValesDeDespensaDET; set => idValesDeDespensaDET = value; }

        //SET AND GET COLUMNAS TABLAS
        public int Cve_Maestra { get => cveMaestra; set => cveMaestra = value; }
        /// <summary>
        /// The key columns follow the same rule: Cve_Comprobante is kept in cveComprobante.
        /// </summary>
        public int Cve_Comprobante { get => cveComprobante; set => cveComprobante = value; }
        /// <summary>
        /// Like the other key properties, these are plain ints with no range checks. Each Cve_
        /// value sits beside the matching Id value above, and the two are stored separately.
        /// </summary>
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
        /// <summary>
        /// The spelling mismatch matches IdnumOrden: the property is Cve_numOrden, with a lowercase
        /// n, and its field is cveNumOrden.
        /// </summary>
        public int Cve_numOrden { get => cveNumOrden; set => cveNumOrden = value; }
        public int Cve_ValesDeDespensa { get => cveValesDeDespensa; set => cveValesDeDespensa = value; }
        public int Cve_ValesDeDespensaDET { get => cveValesDeDespensaDET; set => cveValesDeDespensaDET = value; }

        //SET AND GET NOMBRES TABLAS
        public string MaestraTableName { get => maestraTableName; set => maestraTableName = value; }
        /// <summary>
        /// Table names live in string fields named after their properties, such as
        /// comprobanteTableName.
        /// </summary>
        public string ComprobanteTableName { get => comprobanteTableName; set => comprobanteTableName = value; }
        /// <summary>
        /// ComprobanteDETTableName has no matching Id or Cve_ property in this class. Table names
        /// are stored as given: null or empty strings are kept without any check.
        /// </summary>
        public string ComprobanteDETTableName { get => comprobanteDETTableName; set => comprobanteDETTableName = value; }
        public string ImpuestoTrasTableName { get => impuestoTrasTableName; set => impuestoTrasTableName = value; }
        public string ImpuestoRetTableName { get => impuestoRetTableName; set => impuestoRetTableName = value; }
        public string PagoTableName { get => pagoTableName; set => pagoTableName = value; }
        public string PagoDoctoTableName { get => pagoDoctoTableName; set => pagoDoctoTableName = value; }
        public string PagoImpuestoTableName { get => pagoImpuestoTableName; set => pagoImpuestoTableName = value; }
        public string PagoTrasTableName { get => pagoTrasTableName; set => pagoTrasTableName = value; }
        public string PagoRetTableName { get => pagoRetTableName; set => pagoRetTableName = value; }
        public string ReciboTableName { get => reciboTableName; set => reciboTableName = value; }
        public string BitacoraTableName { get => bitacoraTableName; set => bitacoraTableName = value; }
        public string ComercioExteriorSATTableName { get => comercioExteriorSATTableName; set => comercioExteriorSATTableName = value; }
        public string ComercioExteriorMercanciaSATTableName { get => comercioExteriorMercanciaSATTableName; set => comercioExteriorMercanciaSATTableName = value; }
        public string MercanciaDescripcionEspecificaSATTableName { get => mercanciaDescripcionEspecificaSATTableName; set => mercanciaDescripcionEspecificaSATTableName = value; }
        public string ImpuestoProductoTableName { get => impuestoProductoTableName; set => impuestoProductoTableName = value; }
        /// <summary>
        /// This property starts with a lowercase letter, and its field takes a Value suffix
        /// (numOrdenTableNameValue) instead of following the pattern of the other names.
        /// </summary>
        public string numOrdenTableName { get => numOrdenTableNameValue; set => numOrdenTableNameValue = value; }
        public string ValesDeDespensaTableName { get => valesDeDespensaTableName; set => valesDeDespensaTableName = value; }
        /// <summary>
        /// The DET marker comes at the end of the property name but in the middle of its field
        /// name, valesDeDespensaDETTableName.
        /// </summary>
        public string ValesDeDespensaTableNameDET { get => valesDeDespensaDETTableName; set => valesDeDespensaDETTableName = value; }

        //FOR MISATIX
        public bool IsMISATIX { get => isMISATIX; set => isMISATIX = value; }
    }
}
