CREATE PROCEDURE usp_RPT_GET_PAGOSSAT @FechaInicio DATETIME, @FechaFin DATETIME
AS
BEGIN
	SELECT P.EncabezadoId, P.Fecha, C.UUIDPago, C.FechaEmision FROM TM_Pago P
	INNER JOIN TC_PagoComprobante PC ON PC.PagoId = P.EncabezadoId
	INNER JOIN TM_Comprobante C ON C.EncabezadoId = PC.EncabezadoId
	WHERE P.Fecha BETWEEN @FechaInicio AND @FechaFin
END
