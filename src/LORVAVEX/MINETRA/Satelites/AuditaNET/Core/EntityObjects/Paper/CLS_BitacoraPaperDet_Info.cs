namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Paper
{
    /// <summary>
    /// Una línea de un archivo importado de Paper (detalle de la bitácora). Id es el del encabezado.
    /// </summary>
    public class CLS_BitacoraPaperDet_Info
    {
        /// <summary>Nombre de columna de cada propiedad en el detalle del libro BitacoraPaper.</summary>
        public class FielNames
        {
            public string Linea => "Linea";
            public string Origen => "Origen";
            public string CfdiUUID => "CfdiUUID";
            public string Importado => "Importado";
            public string ErrorPaper => "ErrorPaper";
            public string CFDINumRegistroSAP => "CFDINumRegistroSAP";
            public string PaymentNumRegistroSAP => "PaymentNumRegistroSAP";
        }

        public int Id { get; set; }
        public int Linea { get; set; }
        public string Origen { get; set; }
        public string CfdiUUID { get; set; }
        public bool Importado { get; set; }
        public string ErrorPaper { get; set; }
        public string CFDINumRegistroSAP { get; set; }
        public string PaymentNumRegistroSAP { get; set; }
    }
}
