CREATE PROCEDURE usp_RPT_GET_FACTURABYPAGOSSAT @UUIDPago VARCHAR(40)
AS
BEGIN
	SELECT D.* FROM TM_PagoDocRelacionado D
	INNER JOIN TC_PagoComprobante PC ON PC.EncabezadoId = D.EncabezadoId
	INNER JOIN TM_Comprobante C ON C.EncabezadoId = PC.EncabezadoId
	WHERE C.UUIDPago = @UUIDPago
END
