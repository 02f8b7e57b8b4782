CREATE PROCEDURE SP_RP_CFDPaper02 @FechaInicial VARCHAR(20), @FechaFinal VARCHAR(20), @Status VARCHAR(20), @Tipo VARCHAR(20), @CampoFecha VARCHAR(50), @Incluir VARCHAR(MAX), @Excluir VARCHAR(MAX), @Inter_Ini VARCHAR(20), @Inter_Fin VARCHAR(20)
AS
BEGIN
	SELECT * FROM MaestraSAP
	WHERE (CASE WHEN @CampoFecha = 'CfdiFechaRegistroSAP' THEN CfdiFechaRegistroSAP ELSE ReceptionDate END) BETWEEN CONVERT(DATETIME, @FechaInicial) AND CONVERT(DATETIME, @FechaFinal)
	AND (ISNULL(@Tipo, '') = '' OR CfdiDocumentType = @Tipo)
	AND (ISNULL(@Incluir, '') = '' OR CHARINDEX(VendorRFC, @Incluir) > 0) AND (ISNULL(@Excluir, '') = '' OR CHARINDEX(VendorRFC, @Excluir) = 0)
END
