SELECT TOP 100 RFCEmisorSAT AS RFC, RazonSocialEmisorSAT AS Proveedor, COUNT(*) AS Facturas, SUM(TotalSAT) AS Total
FROM @@TABLENAMEHEADER WHERE OrigenSAT = '3' AND FechaFacturacionSAT >= @TRANSFECHA AND FechaFacturacionSAT < DATEADD(DAY, 1, @TRANSFECHA1) AND ISNULL(CanceladoSAT, 0) = 0 AND TipoComprobanteSAT = 'Ingreso'
GROUP BY RFCEmisorSAT, RazonSocialEmisorSAT ORDER BY Total DESC
