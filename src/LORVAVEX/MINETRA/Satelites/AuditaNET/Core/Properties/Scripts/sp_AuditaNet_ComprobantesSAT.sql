CREATE OR ALTER PROCEDURE sp_AuditaNet_ComprobantesSAT @pFechaInicio DATETIME, @pFechaFin DATETIME, @pOrigen VARCHAR(50), @pTipoFecha VARCHAR(20), @pTablaATrabajar VARCHAR(50), @pUUIDs VARCHAR(MAX), @pRFCs VARCHAR(MAX)
AS
BEGIN
	SELECT M.UUIDSAT AS UUID, M.Num_doc, M.RFCEmisorSAT, M.RFCReceptorSAT, M.FechaFacturacionSAT, M.FechaTimbradoSAT, M.TotalSAT, M.CanceladoSAT,
		C.Num_Doc AS IdComprobante, C.SubtotalSAT AS SubtotalCFDI, C.IvaSAT AS IvaCFDI, C.TotalSAT AS TotalCFDI, @pTablaATrabajar AS Tabla
	INTO #CFDI
	FROM AUDITA M
INNER JOIN SISCFDI C ON C.UUIDSAT = M.UUIDSAT
	WHERE (CASE WHEN @pTipoFecha = 'TIMBRADO' THEN M.FechaTimbradoSAT ELSE M.FechaFacturacionSAT END) BETWEEN @pFechaInicio AND @pFechaFin
	AND (ISNULL(@pOrigen, '') = '' OR M.OrigenSAT = @pOrigen) AND (ISNULL(@pUUIDs, '') = '' OR CHARINDEX(M.UUIDSAT, @pUUIDs) > 0)
	AND (ISNULL(@pRFCs, '') = '' OR CHARINDEX(M.RFCEmisorSAT, @pRFCs) > 0 OR CHARINDEX(M.RFCReceptorSAT, @pRFCs) > 0)
	IF @pTablaATrabajar = 'IDCFDI_Complemento'
		SELECT DISTINCT UUID, IdComprobante, SubtotalCFDI, IvaCFDI, TotalCFDI FROM #CFDI
	ELSE
		SELECT UUID, Num_doc, RFCEmisorSAT, RFCReceptorSAT, FechaFacturacionSAT, FechaTimbradoSAT, TotalSAT, CanceladoSAT FROM #CFDI
	DROP TABLE #CFDI
END
