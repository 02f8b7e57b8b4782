SELECT C.Num_Doc, C.UUIDSAT, C.SerieSAT, C.FolioSAT, C.FechaTimbradoSAT, C.SubtotalSAT, C.IvaSAT, C.TotalSAT
FROM %TEMPLATE% C WHERE C.EmisorRFCSAT = @VALUE
ORDER BY C.FechaTimbradoSAT
