SELECT R.NumEmpleadoSAT, R.RFCSAT, R.RazonSocialSAT, COUNT(*) AS Nominas, SUM(R.TotalSAT) AS Total
FROM gMaestra M INNER JOIN @@@@@@@@ C ON C.UUIDSAT = M.UUIDSAT INNER JOIN @@@@@@@ R ON R.ComprobanteIdSAT = C.Num_Doc
WHERE M.EstatusSAT = 'Vigente' AND R.FechaPagoSAT >= @FECHA_FILTROMIN AND R.FechaPagoSAT <= @FECHA_FILTROMAX
GROUP BY R.NumEmpleadoSAT, R.RFCSAT, R.RazonSocialSAT
