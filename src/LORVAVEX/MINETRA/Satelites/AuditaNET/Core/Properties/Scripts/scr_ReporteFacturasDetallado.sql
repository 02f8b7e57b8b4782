SELECT H.UUIDSAT, H.SerieSAT, H.FolioSAT, H.ReceptorRFCSAT, H.ReceptorRazonSocialSAT, D.NoIdentificacion, D.Descripcion, D.Cantidad, D.ValorUnitario, D.Importe
FROM @@TABLENAMEHEADERPDV H INNER JOIN @@TABLENAMEDETAIL D ON D.ComprobanteId = H.Num_Doc
WHERE H.FechaTimbradoSAT BETWEEN @DE AND @HASTA
