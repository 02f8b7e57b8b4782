CREATE PROCEDURE usp_RPT_GET_PAGOSSAT @FechaInicio DATETIME, @FechaFin DATETIME
AS
BEGIN
	-- Pagos del complemento (OperacionIdSAT = Num_doc del CFDI de pago) con fecha de pago en el periodo.
	SELECT P.NUM_DOC AS IdPago, CONVERT(DATETIME, P.FechaPagoSAT, 126) AS Fecha, M.UUIDSAT AS UUIDPago, M.FechaFacturacionSAT AS FechaEmision,
		P.FormaDePagoPSAT AS FormaDePagoP, P.MonedaPSAT AS MonedaP, CAST(P.MontoSAT AS DECIMAL(18, 6)) AS Monto
	FROM iDoc_ComplementoPagos20Ver_SAT P
	INNER JOIN AUDITA M ON CONVERT(VARCHAR(20), M.Num_doc) = P.OperacionIdSAT
	WHERE CONVERT(DATETIME, P.FechaPagoSAT, 126) BETWEEN @FechaInicio AND @FechaFin
END
