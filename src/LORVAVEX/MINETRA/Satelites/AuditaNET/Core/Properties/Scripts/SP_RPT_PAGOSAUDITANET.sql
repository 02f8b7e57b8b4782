-- Pagos del complemento: GetRepSubPagosAnt(anio, mes, rfcemisor, porfechapago, vercancelados) da los marcadores en orden: año, mes (vacío: todo el año), por fecha de pago (si no, por fecha de timbrado), con cancelados.
SELECT M.Num_doc, M.UUIDSAT, M.SerieSAT, M.FolioSAT, M.RFCEmisorSAT, M.RazonSocialEmisorSAT, M.RFCReceptorSAT, M.RazonSocialReceptorSAT, M.OrigenSAT, M.EstatusSAT, M.CanceladoSAT,
	CONVERT(DATETIME, P.FechaPagoSAT, 126) AS FechaPagoSAT, P.FormaDePagoPSAT, P.MonedaPSAT, P.TipoCambioPSAT, CAST(P.MontoSAT AS DECIMAL(18, 6)) AS MontoPagoSAT
FROM AUDITA M INNER JOIN iDoc_ComplementoPagos20Ver_SAT P ON P.OperacionIdSAT = CONVERT(VARCHAR(20), M.Num_doc)
WHERE YEAR(CASE WHEN @_DESDE IN ('TRUE', '1', 'SI', 'S') THEN CONVERT(DATETIME, P.FechaPagoSAT, 126) ELSE M.FechaTimbradoSAT END) = CONVERT(INT, '@_EMPRESA')
AND ('@_ACTUALIZADO' = '' OR MONTH(CASE WHEN @_DESDE IN ('TRUE', '1', 'SI', 'S') THEN CONVERT(DATETIME, P.FechaPagoSAT, 126) ELSE M.FechaTimbradoSAT END) = CONVERT(INT, '@_ACTUALIZADO'))
AND (@_HASTA IN ('TRUE', '1', 'SI', 'S') OR ISNULL(M.CanceladoSAT, 0) = 0)
ORDER BY CONVERT(DATETIME, P.FechaPagoSAT, 126), M.UUIDSAT
