CREATE PROCEDURE SP_RP_CFDPaper @FechaInicial VARCHAR(20), @FechaFinal VARCHAR(20), @CampoFecha VARCHAR(50), @RFC VARCHAR(20), @UUID VARCHAR(40), @NumRef VARCHAR(50), @TipoReporte VARCHAR(20)
AS
BEGIN
	SELECT * FROM MaestraSAP
	WHERE (CASE WHEN @CampoFecha = 'CfdiFechaRegistroSAP' THEN CfdiFechaRegistroSAP ELSE ReceptionDate END) BETWEEN CONVERT(DATETIME, @FechaInicial) AND CONVERT(DATETIME, @FechaFinal)
	AND (ISNULL(@RFC, '') = '' OR VendorRFC = @RFC) AND (ISNULL(@UUID, '') = '' OR CfdiUUID = @UUID)
	AND (ISNULL(@NumRef, '') = '' OR CfdiNumRegistroSAP = @NumRef) AND (ISNULL(@TipoReporte, '') = '' OR CfdiDocumentType = @TipoReporte)
END
