SELECT UUIDSAT, FechaFacturacionSAT, RFCEmisorSAT, RFCReceptorSAT, TotalSAT, CanceladoSAT, FechaCancelacionSAT, EstatusSAT
FROM AUDITA WHERE AnioSAT = @ANIO AND MesSAT = @MES AND OrigenSAT = @ORIGEN AND (CanceladoSAT = 1 OR EstatusSAT = 'Cancelado')
