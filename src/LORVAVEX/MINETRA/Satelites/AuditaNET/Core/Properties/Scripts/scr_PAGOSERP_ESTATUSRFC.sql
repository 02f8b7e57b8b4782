SELECT P_RFC, P_Titular, P_EstatusSAT, COUNT(*) AS Pagos, SUM(P_Importe) AS Importe
FROM PagosConciliados
WHERE (@RFC = '' OR P_RFC = @RFC) AND (@P_Origen = '' OR P_OrigenPago = @P_Origen) AND (@RepetidosOpcion = 0 OR P_RepetidoADP = 1)
GROUP BY P_RFC, P_Titular, P_EstatusSAT
