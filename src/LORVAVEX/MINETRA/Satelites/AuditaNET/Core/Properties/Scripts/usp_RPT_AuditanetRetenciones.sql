CREATE PROCEDURE usp_RPT_AuditanetRetenciones @FechaInicio DATETIME, @FechaFin DATETIME
AS
BEGIN
	SELECT Num_doc, UUIDSAT, RFCEmisorSAT, RazonSocialEmisorSAT, FechaTimbradoSAT, TotalSAT FROM AUDITA
	WHERE FechaTimbradoSAT BETWEEN @FechaInicio AND @FechaFin AND TipoComprobanteSAT = 'RETENCIONES'
END
