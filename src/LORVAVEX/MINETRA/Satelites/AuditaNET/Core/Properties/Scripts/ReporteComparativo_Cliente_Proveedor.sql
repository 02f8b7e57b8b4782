SELECT ISNULL(A.RFC, B.RFC) AS RFC, ISNULL(A.Nombre, B.Nombre) AS Nombre, ISNULL(A.Total, 0) AS Periodo1, ISNULL(B.Total, 0) AS Periodo2, ISNULL(B.Total, 0) - ISNULL(A.Total, 0) AS Diferencia
FROM (SELECT RFCReceptorSAT AS RFC, MAX(RazonSocialReceptorSAT) AS Nombre, SUM(TotalSAT) AS Total FROM AUDITA WHERE FechaFacturacionSAT BETWEEN @pInit1 AND @pFin1 GROUP BY RFCReceptorSAT) A
FULL OUTER JOIN (SELECT RFCReceptorSAT AS RFC, MAX(RazonSocialReceptorSAT) AS Nombre, SUM(TotalSAT) AS Total FROM AUDITA WHERE FechaFacturacionSAT BETWEEN @pInit2 AND @pFin2 GROUP BY RFCReceptorSAT) B ON B.RFC = A.RFC
ORDER BY Periodo2 DESC
