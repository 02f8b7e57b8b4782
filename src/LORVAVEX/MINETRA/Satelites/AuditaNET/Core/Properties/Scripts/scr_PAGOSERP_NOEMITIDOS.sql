SELECT P_NoDocumentoPago, P_FechaPago, P_RFC, P_Titular, P_Importe, P_OrigenPago, Comentario
FROM PagosConciliados
WHERE P_FechaPago BETWEEN @PV_FechaInicio AND @PV_FechaFin AND (@P_Origen = '' OR P_OrigenPago = @P_Origen) AND ISNULL(P_UUID, '') = ''
