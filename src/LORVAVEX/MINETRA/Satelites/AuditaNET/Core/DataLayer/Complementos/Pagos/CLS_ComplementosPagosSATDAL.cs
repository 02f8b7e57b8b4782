namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer.Complementos.Pagos
{
    /// <summary>
    /// Capa de datos de los libros del complemento de pagos del SAT: los mismos libros que instala
    /// CLS_ComplementosPagosSATBAL.
    /// </summary>
    public class CLS_ComplementosPagosSATDAL
    {
        /// <summary>Libro de los pagos del complemento.</summary>
        public string BookName2
        {
            get { return "iDoc_ComplementoPagos20Ver_SAT"; }
        }

        /// <summary>Libro de los documentos relacionados de cada pago.</summary>
        public string BookName3
        {
            get { return "eDoc_ComplementoPagos20Generar_SAT_Repet"; }
        }
    }
}
