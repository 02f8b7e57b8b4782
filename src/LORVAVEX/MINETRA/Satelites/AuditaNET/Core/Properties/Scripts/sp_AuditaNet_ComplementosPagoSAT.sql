CREATE OR ALTER PROCEDURE sp_AuditaNet_ComplementosPagoSAT @pFechaInicio DATETIME, @pFechaFin DATETIME, @pOrigen VARCHAR(50), @pTipoFecha VARCHAR(20), @pTablaATrabajar VARCHAR(50), @pUUIDs VARCHAR(MAX), @pRFCs VARCHAR(MAX)
AS
BEGIN
	SELECT M.UUIDSAT AS UUID, M.Num_doc, M.RFCEmisorSAT, M.RFCReceptorSAT, M.FechaPagoSAT, M.MontoPagoSAT, M.MonedaSAT
	INTO #PAGOS
	FROM AUDITA M
	WHERE M.TipoComprobanteSAT = 'P'
	AND (CASE WHEN @pTipoFecha = 'TIMBRADO' THEN M.FechaTimbradoSAT ELSE M.FechaPagoSAT END) BETWEEN @pFechaInicio AND @pFechaFin
	AND (ISNULL(@pOrigen, '') = '' OR M.OrigenSAT = @pOrigen) AND (ISNULL(@pUUIDs, '') = '' OR CHARINDEX(M.UUIDSAT, @pUUIDs) > 0)
	AND (ISNULL(@pRFCs, '') = '' OR CHARINDEX(M.RFCEmisorSAT, @pRFCs) > 0 OR CHARINDEX(M.RFCReceptorSAT, @pRFCs) > 0)
	IF @pTablaATrabajar = 'IDCFDI_ComPago20'
		SELECT * FROM #PAGOS
	ELSE
		SELECT P.UUID AS CN_ID_ComPago20DOCTO32, D.* FROM #PAGOS P
INNER JOIN TM_Comprobante C ON C.UUIDPago = P.UUID
INNER JOIN TC_PagoComprobante PC ON PC.EncabezadoId = C.EncabezadoId
INNER JOIN TM_PagoDocRelacionado D ON D.EncabezadoId = PC.EncabezadoId
	DROP TABLE #PAGOS
END
