SELECT P_NoDocumentoPago, P_FechaPago, P_RFC, P_Titular, P_Importe, P_UUID, P_OrigenPago, P_EstatusSAT, P_EstatusDatosCorrectos, DR_UUID, DR_MetodoPago, DR_Mensaje, Completado, Comentario
FROM PagosConciliados
WHERE P_FechaPago BETWEEN @PV_FechaInicio AND @PV_FechaFin AND (@P_Origen = '' OR P_OrigenPago = @P_Origen) AND (@RFC = '' OR P_RFC = @RFC)
AND (@NoDoctoUUID = '' OR P_NoDocumentoPago = @NoDoctoUUID OR P_UUID = @NoDoctoUUID)
AND (@Busqueda = '' OR P_Titular LIKE '%' + @Busqueda + '%') AND (@isSoloSAT = 0 OR ISNULL(P_UUID, '') <> '')
