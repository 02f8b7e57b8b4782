CREATE PROCEDURE usp_RPT_GET_FACTURABYPAGOSSAT @UUIDPago VARCHAR(40)
AS
BEGIN
	-- Documentos relacionados (OperacionIdSAT = NUM_DOC del pago) de los pagos del CFDI de pago con ese UUID.
	SELECT D.* FROM eDoc_ComplementoPagos20Generar_SAT_Repet D
	INNER JOIN iDoc_ComplementoPagos20Ver_SAT P ON D.OperacionIdSAT = CONVERT(VARCHAR(20), P.NUM_DOC)
	INNER JOIN AUDITA M ON P.OperacionIdSAT = CONVERT(VARCHAR(20), M.Num_doc)
	WHERE M.UUIDSAT = @UUIDPago
END
