CREATE PROCEDURE RPT_USP_GetPercepcionesAuditaNET @IdComprobante INT
AS
BEGIN
	SELECT ClaveSAT, ConceptoSAT, ImporteGravadoSAT, ImporteExentoSAT FROM [CFDIIMPRSAT-INGRESO]
	WHERE ComprobanteIdSAT = @IdComprobante AND TipoPercepcion_DeduccionSAT = 'P'
END
