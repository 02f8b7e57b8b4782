SELECT MesSAT AS Mes, TipoComprobanteSAT AS Tipo, COUNT(*) AS Comprobantes, SUM(SubtotalSAT) AS Subtotal, SUM(IvaSAT) AS Iva, SUM(TotalSAT) AS Total
FROM AUDITA WHERE AnioSAT = @ANIO AND OrigenSAT = @ORIGEN AND ISNULL(CanceladoSAT, 0) = 0
GROUP BY MesSAT, TipoComprobanteSAT ORDER BY MesSAT
