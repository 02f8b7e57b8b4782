CREATE PROCEDURE usp_RPT_PAGOS_ERP @StartDate VARCHAR(30), @EndDate VARCHAR(30), @Tipo VARCHAR(20), @RFCEmisor VARCHAR(20)
AS
BEGIN
	-- Un renglón por pago del ERP (libro PagosERP, con sus propios nombres de columna) y documento relacionado timbrado.
	-- IncompletePayInformation = 1: el pago tiene su CFDI de pago en AUDITA y se valida contra lo timbrado; 0: pago sin CFDI timbrado.
	SELECT E.Version, E.RFC_CtaOrigen, E.CURP, E.Correlacion_UUID_SAT, E.DoctoPago, E.Serie, E.Folio, E.UUID_SAT, E.Cliente, E.RFC, E.RazonSocial,
		CAST(E.FechaPago_DoctoERP AS DATETIME) AS FechaPago_DoctoERP, E.ModalidadPersona, E.Moneda, CAST(ISNULL(E.TipoCambio, 0) AS FLOAT) AS TipoCambio,
		CAST(ISNULL(E.MontoPago, 0) AS FLOAT) AS MontoPago, E.FechaAltaERP, E.Folio_DocOrigen_SAT, E.Folio_DocORigen_CFDI, E.Correlacion_UUID_CFDI,
		E.ultActualizacion, E.Cta_Abono, E.NumParcialidad, E.Tit_Cta_Abono, E.Cta_Origen_Correlacion_UUID_CFDI, E.Cta_Origen_Correlacion_UUID_SAT,
		E.Cta_AbonoST, E.Especialidad, E.UUID_ERP, E.MetodoPago, E.Observaciones,
		CAST(CASE WHEN S.Num_doc IS NULL THEN 0 ELSE 1 END AS BIT) AS IncompletePayInformation,
		CASE WHEN S.Num_doc IS NULL THEN 'NO TIMBRADO' ELSE 'TIMBRADO' END AS EstatusPago,
		E.Moneda AS MonedaPago, E.RFC_CtaOrigen AS RFCEmisorPago, E.RFC AS RFCReceptorPago,
		S.FechaTimbradoSAT AS FechaTimbrado, S.FechaCancelacionSAT AS FechaCancelacion, S.Num_doc AS IdPagoSAT, S.UUIDSAT AS UUIDPagoSAT,
		S.SerieSAT AS SeriePagoSAT, S.FolioSAT AS FolioPagoSAT, CAST(S.RFCEmisorSAT AS VARCHAR(20)) AS RFCEmisorSAT,
		CAST(P.FormaDePagoPSAT AS VARCHAR(50)) AS FormaPagoSAT, CAST(P.MonedaPSAT AS VARCHAR(10)) AS MonedaPagoSAT,
		CAST(S.RFCReceptorSAT AS VARCHAR(20)) AS RFCReceptorSAT, CAST(S.EstatusSAT AS VARCHAR(50)) AS EstatusSAT,
		CAST(S.TipoComprobanteSAT AS VARCHAR(20)) AS TipoComprobanteSAT, CAST(ISNULL(P.MontoSAT, '0') AS FLOAT) AS MontoPagoSAT,
		CONVERT(VARCHAR(30), CONVERT(DATETIME, P.FechaPagoSAT, 126), 120) AS FechaPagoSAT, CAST(NULLIF(P.TipoCambioPSAT, '') AS FLOAT) AS TipoCambioPagoSAT,
		D.IdDocumentoSAT AS UUIDFacturaSAT, D.MonedaDRSAT, CAST(D.ImpPagadoSAT AS FLOAT) AS ImportePagadoDR,
		CAST(D.ImpSaldoAntSAT AS FLOAT) AS ImporteFacturaDR, D.MetodoDePagoDRSAT AS MetodoPagoSAT,
		CAST(NULL AS FLOAT) AS DiferenciaImportePagado, CAST(NULL AS FLOAT) AS DiferenciaImporteFactura -- las calcula la validación
	FROM PagosERP E
	LEFT JOIN AUDITA S ON S.UUIDSAT = E.UUID_SAT
	-- El pago timbrado (moneda, monto, fecha) y su documento relacionado vienen del complemento de pagos: el pago del CFDI (OperacionIdSAT = Num_doc) que relaciona la factura del pago del ERP.
	LEFT JOIN (iDoc_ComplementoPagos20Ver_SAT P INNER JOIN eDoc_ComplementoPagos20Generar_SAT_Repet D ON D.OperacionIdSAT = CONVERT(VARCHAR(20), P.NUM_DOC))
		ON P.OperacionIdSAT = CONVERT(VARCHAR(20), S.Num_doc) AND D.IdDocumentoSAT = E.Correlacion_UUID_CFDI
	WHERE (ISNULL(@StartDate, '') = '' OR E.FechaPago_DoctoERP BETWEEN CONVERT(DATETIME, @StartDate) AND CONVERT(DATETIME, @EndDate))
	AND (ISNULL(@RFCEmisor, '') = '' OR E.RFC_CtaOrigen = @RFCEmisor)
END
