CREATE PROCEDURE usp_CONCILIACIONPAGOSERP_CONCILIAR @Inicio VARCHAR(30), @Fin VARCHAR(30), @Tipo VARCHAR(20), @RFCs VARCHAR(MAX), @IdPago VARCHAR(50)
AS
BEGIN
	SELECT E.DoctoPago AS NoDocumentoPago, E.RFC, (SELECT TOP 1 RFC FROM guardataInformacionFiscalEmpresa) AS RFCEmpresa,
		CAST(CASE WHEN S.Num_doc IS NULL THEN 0 ELSE 1 END AS BIT) AS ExisteSAT, CAST(0 AS BIT) AS Conciliado, CAST(0 AS BIT) AS Importado,
		F.FechaFacturacionSAT AS FechaFacturacion, E.FechaPago_DoctoERP AS FechaPago, E.ultActualizacion AS FechaRegistro,
		E.MontoPago AS ImportePagado, S.MontoPagoSAT AS ImportePagadoSAT, E.MontoPago AS ImporteFactura, F.TotalSAT AS ImporteFacturaSAT,
		CAST(0 AS DECIMAL(18, 2)) AS DiferenciaPago, CAST(0 AS DECIMAL(18, 2)) AS DiferenciaFactura,
		S.RFCEmisorSAT, S.RFCReceptorSAT, E.MetodoPago, F.MetodoDePagoSAT AS MetodoPagoSAT, E.Moneda AS MonedaDR, F.MonedaSAT AS MonedaDRSAT,
		E.TipoCambio AS TipoCambioDR, F.TipoCambioSAT AS TipoCambioDRSAT, E.Correlacion_UUID_CFDI AS UUIDFactura, F.UUIDSAT AS UUIDFacturaSAT,
		E.UUID_ERP AS UUIDPago, S.UUIDSAT AS UUIDPagoSAT, CAST(0 AS BIT) AS NotificarEmisor, CAST(0 AS BIT) AS RequiereAccion
	FROM PagosERP E
	LEFT JOIN AUDITA S ON S.UUIDSAT = E.UUID_SAT
	LEFT JOIN AUDITA F ON F.UUIDSAT = E.Correlacion_UUID_CFDI
	WHERE E.FechaPago_DoctoERP BETWEEN CONVERT(DATETIME, @Inicio) AND CONVERT(DATETIME, @Fin)
	AND (ISNULL(@RFCs, '') = '' OR CHARINDEX(E.RFC, @RFCs) > 0) AND (ISNULL(@IdPago, '') = '' OR E.DoctoPago = @IdPago)
END
