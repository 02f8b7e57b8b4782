SELECT Num_doc, UUIDSAT, SerieSAT, FolioSAT, RFCEmisorSAT, RazonSocialEmisorSAT, RFCReceptorSAT, RazonSocialReceptorSAT, FechaPagoSAT, MontoPagoSAT, MonedaSAT, EstatusSAT, FechaActualizacionSAT
FROM AUDITA
WHERE TipoComprobanteSAT = 'P' AND (RFCEmisorSAT = '@_EMPRESA' OR RFCReceptorSAT = '@_EMPRESA')
AND FechaPagoSAT BETWEEN CONVERT(DATETIME, @_DESDE) AND CONVERT(DATETIME, @_HASTA)
AND ('@_ACTUALIZADO' = '' OR FechaActualizacionSAT >= CONVERT(DATETIME, '@_ACTUALIZADO'))
ORDER BY FechaPagoSAT
