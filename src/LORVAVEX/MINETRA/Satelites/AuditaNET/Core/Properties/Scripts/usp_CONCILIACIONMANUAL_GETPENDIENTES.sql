CREATE PROCEDURE usp_CONCILIACIONMANUAL_GETPENDIENTES @FechaInicio DATETIME, @FechaFin DATETIME
AS
BEGIN
	SELECT P_NoDocumentoPago, P_FechaPago, P_RFC, P_Titular, P_Importe, P_UUID FROM PagosConciliados
	WHERE P_FechaPago BETWEEN @FechaInicio AND @FechaFin AND ISNULL(P_UUID, '') = ''
END
