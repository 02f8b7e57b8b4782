SELECT TipoComprobanteSAT AS Tipo, COUNT(*) AS Comprobantes, SUM(TotalSAT) AS Total
FROM AUDITA WHERE AnioSAT = @ANIO AND MesSAT = @MES AND OrigenSAT = @ORIGEN AND CanceladoSAT = 1
GROUP BY TipoComprobanteSAT
