SELECT RFCReceptorSAT, RazonSocialReceptorSAT, COUNT(*) AS Facturas, SUM(SubtotalSAT) AS Subtotal, SUM(IvaSAT) AS Iva, SUM(TotalSAT) AS Total
FROM @@TABLENAMEHEADER WHERE FechaFacturacionSAT BETWEEN @DE AND @HASTA AND ISNULL(CanceladoSAT, 0) = 0 AND TipoComprobanteSAT = 'Ingreso'
GROUP BY RFCReceptorSAT, RazonSocialReceptorSAT ORDER BY Total DESC
