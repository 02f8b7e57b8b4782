SELECT D.NoIdentificacion AS Producto, D.Descripcion, SUM(D.Cantidad) AS Cantidad, SUM(D.Importe) AS Importe
FROM SISCFDI C INNER JOIN SISCFDI_DET D ON D.ComprobanteId = C.Num_Doc
WHERE C.ReceptorRFCSAT = @r_Codigo
GROUP BY D.NoIdentificacion, D.Descripcion
