SELECT MONTH(FechaPagoSAT) AS Mes, RFCEmisorSAT, RazonSocialEmisorSAT, RFCReceptorSAT, RazonSocialReceptorSAT, COUNT(*) AS Pagos, SUM(MontoPagoSAT) AS Monto
FROM AUDITA WHERE TipoComprobanteSAT = 'P' AND YEAR(FechaPagoSAT) = @ANIO AND OrigenSAT = @ORIGEN AND ISNULL(CanceladoSAT, 0) = 0
GROUP BY MONTH(FechaPagoSAT), RFCEmisorSAT, RazonSocialEmisorSAT, RFCReceptorSAT, RazonSocialReceptorSAT ORDER BY Mes
