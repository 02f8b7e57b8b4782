namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer
{
    public partial class CLS_gMaestraSAT_DAL
    {
        /// <summary>
        /// Nombres de libro (los mismos folios que usa CLS_SATProcess_DAL.InsertBooksSAT) y tipos de
        /// tabla que reciben GetFolio, BulkIns y UpdateLock. Los tipos son las mismas claves que
        /// BulkIns compara: encabezado o detalle del libro.
        /// </summary>
        public static class TN
        {
            public const string MAESTRA = "IdMaestra";
            public const string COMPROB = "IdComprobante";
            public const string COMPROBDETALLE = "IdDetalleComprobante";
            public const string IMPUESTOSTRAS = "IdImpuestoTras";
            public const string IMPUESTOSRET = "IdImpuestoRet";
            public const string PAGO = "IdPago";
            public const string PAGODOC = "IdPagoDocto";
            public const string PAGOIMPUESTOS = "IdPagoImpuesto";
            public const string PAGOIMPUESTOSTRAS = "IdPagoTras";
            public const string PAGOIMPUESTOSRET = "IdPagoRet";
            public const string BITACORA = "IdBitacora";
            public const string RECIBOIMPORT = "IdRecibo";

            /// <summary>Tabla de encabezado del libro.</summary>
            public static readonly string TEMP = global::StringResources.a(87606712);
            public static readonly string MAESTRATMP = TEMP;
            /// <summary>Tabla de detalle del libro.</summary>
            public static readonly string COMPROBDETTMP = global::StringResources.a(87579050);
        }
    }
}
