CREATE PROCEDURE RPT_USP_GetDeduccionesAuditaNET @IdComprobante INT
AS
BEGIN
	SELECT ClaveSAT, ConceptoSAT, ImporteGravadoSAT, ImporteExentoSAT FROM [CFDIIMPRSAT-INGRESO]
	WHERE ComprobanteIdSAT = @IdComprobante AND TipoPercepcion_DeduccionSAT = 'D'
END
