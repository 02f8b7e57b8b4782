CREATE PROCEDURE usp_RPT_PAGOS_AUDITANET @StartDate VARCHAR(30), @EndDate VARCHAR(30)
AS
BEGIN
	-- Los CFDI de pago timbrados (TipoComprobanteSAT 'Pago', como los guarda la importación), un renglón por pago de su complemento
	-- (OperacionIdSAT = Num_doc del CFDI), con la fecha, el monto y la moneda del pago, en el periodo de la fecha de pago.
	SELECT S.Num_doc, S.UUIDSAT, S.SerieSAT, S.FolioSAT, S.RFCEmisorSAT, S.RazonSocialEmisorSAT, S.RFCReceptorSAT, S.RazonSocialReceptorSAT,
		CONVERT(DATETIME, P.FechaPagoSAT, 126) AS FechaPagoSAT, CAST(P.MontoSAT AS FLOAT) AS MontoPagoSAT, P.MonedaPSAT AS MonedaSAT, S.EstatusSAT
	FROM AUDITA S
	INNER JOIN iDoc_ComplementoPagos20Ver_SAT P ON P.OperacionIdSAT = CONVERT(VARCHAR(20), S.Num_doc)
	WHERE S.TipoComprobanteSAT = 'Pago' AND CONVERT(DATETIME, P.FechaPagoSAT, 126) BETWEEN CONVERT(DATETIME, @StartDate) AND CONVERT(DATETIME, @EndDate)
END
