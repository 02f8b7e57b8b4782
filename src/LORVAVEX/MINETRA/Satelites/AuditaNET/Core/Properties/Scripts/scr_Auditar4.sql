SELECT UUIDSAT, SerieSAT, FolioSAT, FechaFacturacionSAT, RFCEmisorSAT, RazonSocialEmisorSAT, RFCReceptorSAT, RazonSocialReceptorSAT, SubtotalSAT, IvaSAT, TotalSAT, EstatusSAT
FROM AUDITA WHERE AnioSAT = @ANIO AND MesSAT = @MES AND OrigenSAT = @ORIGEN
ORDER BY FechaFacturacionSAT
