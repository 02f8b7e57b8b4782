SELECT D.NoIdentificacion AS Producto, D.Descripcion, SUM(D.Cantidad) AS Cantidad, SUM(D.Importe) AS Importe
FROM AUDITA M INNER JOIN SISCFDI C ON C.UUIDSAT = M.UUIDSAT INNER JOIN SISCFDI_DET D ON D.Id = C.Id
WHERE M.OrigenSAT = '0' AND M.AnioSAT = @ANIO AND ISNULL(M.CanceladoSAT, 0) = 0 AND M.TipoComprobanteSAT = 'Ingreso'
GROUP BY D.NoIdentificacion, D.Descripcion ORDER BY Importe DESC
