CREATE OR ALTER PROCEDURE sp_AuditaNet_ComplementosPagoSAT @pFechaInicio DATETIME, @pFechaFin DATETIME, @pOrigen VARCHAR(50), @pTipoFecha VARCHAR(20), @pTablaATrabajar VARCHAR(50), @pUUIDs VARCHAR(MAX), @pRFCs VARCHAR(MAX)
AS
BEGIN
	-- Un renglón por CFDI de pago (los pagos de su complemento: OperacionIdSAT = Num_doc) y, para IDCFDI_ComPago20DOCTO, sus documentos relacionados (OperacionIdSAT = NUM_DOC del pago).
	SELECT M.UUIDSAT AS UUID, M.Num_doc, M.RFCEmisorSAT, M.RFCReceptorSAT, MIN(CONVERT(DATETIME, P.FechaPagoSAT, 126)) AS FechaPagoSAT,
		CAST(SUM(CAST(P.MontoSAT AS DECIMAL(18, 6))) AS DECIMAL(18, 6)) AS MontoPagoSAT, MIN(P.MonedaPSAT) AS MonedaPSAT
	INTO #PAGOS
	FROM AUDITA M INNER JOIN iDoc_ComplementoPagos20Ver_SAT P ON P.OperacionIdSAT = CONVERT(VARCHAR(20), M.Num_doc)
	WHERE (CASE WHEN @pTipoFecha = 'TIMBRADO' THEN M.FechaTimbradoSAT ELSE CONVERT(DATETIME, P.FechaPagoSAT, 126) END) BETWEEN @pFechaInicio AND @pFechaFin
	AND (ISNULL(@pOrigen, '') = '' OR M.OrigenSAT = @pOrigen) AND (ISNULL(@pUUIDs, '') = '' OR CHARINDEX(M.UUIDSAT, @pUUIDs) > 0)
	AND (ISNULL(@pRFCs, '') = '' OR CHARINDEX(M.RFCEmisorSAT, @pRFCs) > 0 OR CHARINDEX(M.RFCReceptorSAT, @pRFCs) > 0)
	GROUP BY M.UUIDSAT, M.Num_doc, M.RFCEmisorSAT, M.RFCReceptorSAT
	IF @pTablaATrabajar = 'IDCFDI_ComPago20'
		SELECT * FROM #PAGOS
	ELSE
		SELECT T.UUID AS CN_ID_ComPago20DOCTO32, D.* FROM #PAGOS T INNER JOIN iDoc_ComplementoPagos20Ver_SAT P ON P.OperacionIdSAT = CONVERT(VARCHAR(20), T.Num_doc) INNER JOIN eDoc_ComplementoPagos20Generar_SAT_Repet D ON D.OperacionIdSAT = CONVERT(VARCHAR(20), P.NUM_DOC)
	DROP TABLE #PAGOS
END
