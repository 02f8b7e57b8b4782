SELECT TipoComprobanteSAT AS Tipo, COUNT(*) AS Comprobantes, SUM(SubtotalSAT) AS Subtotal, SUM(IvaSAT) AS Iva, SUM(TotalSAT) AS Total
FROM AUDITA WHERE AnioSAT = @ANIO AND MesSAT = @MES AND OrigenSAT = @ORIGEN AND ISNULL(CanceladoSAT, 0) = 0
GROUP BY TipoComprobanteSAT
