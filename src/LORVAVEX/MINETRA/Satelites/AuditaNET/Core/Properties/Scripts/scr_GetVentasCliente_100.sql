SELECT TOP 100 RFCReceptorSAT AS RFC, RazonSocialReceptorSAT AS Cliente, COUNT(*) AS Facturas, SUM(TotalSAT) AS Total
FROM @@TABLENAMEHEADER WHERE OrigenSAT = '0' AND FechaFacturacionSAT >= @TRANSFECHA AND FechaFacturacionSAT < DATEADD(DAY, 1, @TRANSFECHA1) AND ISNULL(CanceladoSAT, 0) = 0 AND TipoComprobanteSAT = 'Ingreso'
GROUP BY RFCReceptorSAT, RazonSocialReceptorSAT ORDER BY Total DESC
