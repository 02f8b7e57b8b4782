SELECT M.UUIDSAT, R.FolioSAT, R.NumEmpleadoSAT, R.RFCSAT, R.RazonSocialSAT, R.FechaPagoSAT, R.TipoPercepcion_DeduccionSAT, R.ClaveSAT, R.ConceptoSAT, R.ImporteGravadoSAT, R.ImporteExentoSAT
FROM gMaestra M INNER JOIN @@@@@@@@ C ON C.UUIDSAT = M.UUIDSAT INNER JOIN @@@@@@@ R ON R.ComprobanteIdSAT = C.Num_Doc
WHERE R.FechaPagoSAT >= @FECHA_FILTROMIN AND R.FechaPagoSAT <= @FECHA_FILTROMAX
ORDER BY R.FolioSAT, R.TipoPercepcion_DeduccionSAT
