CREATE PROCEDURE SP_GetQRCode @IdComprobante INT
AS
BEGIN
	SELECT Num_Doc, '?id=' + UUIDSAT + '&re=' + EmisorRFCSAT + '&rr=' + ReceptorRFCSAT + '&tt=' + CONVERT(VARCHAR(30), TotalSAT) AS QRCode
	FROM SISCFDI WHERE Num_Doc = @IdComprobante
END
