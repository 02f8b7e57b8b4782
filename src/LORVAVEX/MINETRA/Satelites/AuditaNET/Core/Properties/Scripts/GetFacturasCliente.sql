SELECT C.Num_Doc, C.uuid, C.Serie, C.Folio, C.FechaTimbrado, C.Subtotal, C.Iva, C.Total
FROM $(HeaderTable) C WHERE C.RFCReceptor = @r_Codigo
ORDER BY C.FechaTimbrado
