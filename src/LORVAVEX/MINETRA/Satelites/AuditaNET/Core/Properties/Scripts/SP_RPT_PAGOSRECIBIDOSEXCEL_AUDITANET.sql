SELECT M.UUIDSAT AS UUIDPago, M.SerieSAT, M.FolioSAT, M.RFCReceptorSAT, M.RazonSocialReceptorSAT, M.FechaPagoSAT, M.MontoPagoSAT, M.MonedaSAT, M.EstatusSAT, D.*
FROM AUDITA M
LEFT JOIN TM_Comprobante C ON C.UUIDPago = M.UUIDSAT
LEFT JOIN TC_PagoComprobante PC ON PC.EncabezadoId = C.EncabezadoId
LEFT JOIN TM_PagoDocRelacionado D ON D.EncabezadoId = PC.EncabezadoId
WHERE M.TipoComprobanteSAT = 'P' AND M.RFCEmisorSAT = '@_EMPRESA'
AND M.FechaPagoSAT BETWEEN CONVERT(DATETIME, @_DESDE) AND CONVERT(DATETIME, @_HASTA)
AND ('@_ACTUALIZADO' = '' OR M.FechaActualizacionSAT >= CONVERT(DATETIME, '@_ACTUALIZADO'))
ORDER BY M.FechaPagoSAT
