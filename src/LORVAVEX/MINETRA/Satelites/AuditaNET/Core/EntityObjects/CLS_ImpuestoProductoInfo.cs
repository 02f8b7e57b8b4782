namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects
{
    /// <summary>
    /// Un impuesto (traslado o retención) de un concepto, acumulado por impuesto, tasa y tipo de
    /// factor, tal como se guarda en el libro de impuestos por producto.
    /// </summary>
    public class CLS_ImpuestoProductoInfo
    {
        public int Id { get; set; }
        public int IdDetalle { get; set; }
        public string Tipo { get; set; }
        public string Impuesto { get; set; }
        public string TipoFactor { get; set; }
        public decimal TasaOCuota { get; set; }
        public decimal Base { get; set; }
        public decimal Importe { get; set; }
    }
}
