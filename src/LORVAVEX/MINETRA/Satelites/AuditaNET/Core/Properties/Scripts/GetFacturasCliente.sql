SELECT C.Num_Doc, C.UUIDSAT, C.SerieSAT, C.FolioSAT, C.FechaTimbradoSAT, C.SubtotalSAT, C.IvaSAT, C.TotalSAT
FROM $(HeaderTable) C WHERE C.ReceptorRFCSAT = @r_Codigo
ORDER BY C.FechaTimbradoSAT
