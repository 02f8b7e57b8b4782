CREATE PROCEDURE usp_RPT_PAGOS_ERP @StartDate VARCHAR(30), @EndDate VARCHAR(30), @Tipo VARCHAR(20), @RFCEmisor VARCHAR(20)
AS
BEGIN
	SELECT E.DoctoPago AS NoDocumentoPago, E.Serie AS SeriePago, E.FechaPago_DoctoERP AS FechaPago, E.MontoPago, E.Moneda, E.TipoCambio,
		E.MetodoPago AS FormaPago, @RFCEmisor AS RFCEmisorPago, E.RFC AS RFCReceptorPago, E.UUID_ERP AS UUIDPago, @Tipo AS TipoComprobante,
		S.Num_doc AS IdPagoSAT, S.UUIDSAT AS UUIDPagoSAT, S.SerieSAT AS SeriePagoSAT, S.FolioSAT AS FolioPagoSAT, S.FechaPagoSAT, S.MontoPagoSAT,
		S.MonedaSAT AS MonedaPagoSAT, S.FormaDePagoSAT AS FormaPagoSAT, S.RFCReceptorSAT, S.TipoComprobanteSAT, S.EstatusSAT, S.FechaTimbradoSAT AS FechaTimbrado,
		S.FechaCancelacionSAT AS FechaCancelacion, CASE WHEN S.Num_doc IS NULL THEN 'NO TIMBRADO' ELSE 'TIMBRADO' END AS EstatusPago
	FROM PagosERP E
	LEFT JOIN AUDITA S ON S.UUIDSAT = E.UUID_SAT
	WHERE (@StartDate = '' OR E.FechaPago_DoctoERP BETWEEN CONVERT(DATETIME, @StartDate) AND CONVERT(DATETIME, @EndDate))
	AND (ISNULL(@RFCEmisor, '') = '' OR E.RFC = @RFCEmisor)
END
