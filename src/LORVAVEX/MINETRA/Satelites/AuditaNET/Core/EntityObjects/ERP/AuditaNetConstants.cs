/*
 * Supplies the column names, SQL templates, formats, messages and procedure names used by the ERP
 * payments import and reconciliation. CLS_CampoPagosERP pairs a column name with an optional table
 * alias, and AuditaNetConstants keeps one shared instance per column; AuditaNetFields,
 * AuditaNetFilters and AuditaNetMessages build their strings from those Name values, so editing a
 * Name changes every insert, filter and tag built from it. The SQL templates are composite format
 * strings whose numbered placeholders are filled by position before the text runs. Static readonly
 * values derived from other fields are computed once, before their class is first used.
 */
namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.ERP
{
    /// <summary>
    /// Columna del proceso de pagos del ERP: su nombre y el alias de la tabla en las consultas.
    /// </summary>
    public sealed class CLS_CampoPagosERP
    {
        /// <summary>
        /// tableName defaults to null; columns built without it, such as the control and report
        /// columns, carry no alias and their TableName stays null.
        /// </summary>
        public CLS_CampoPagosERP(string name, string tableName = null)
        {
            Name = name;
            TableName = tableName;
        }

        /// <summary>
        /// Both values are fixed at construction because the setters are private, so the shared
        /// instances in AuditaNetConstants cannot be altered by callers.
        /// </summary>
        public string Name { get; private set; }
        public string TableName { get; private set; }
    }

    /// <summary>
    /// Constantes del proceso de importación y conciliación de pagos del ERP (libro PagosERP).
    /// Los campos del pago son las columnas que crea la plantilla del libro
    /// (CLS_PagosERP_BAL.GetTemplateFields); las columnas de control son las del encabezado de un
    /// libro (las mismas que llena CLS_ImpuestoProductoDAL); las columnas *SAT y las de
    /// diferencias son las que regresa el procedimiento usp_RPT_PAGOS_ERP.
    /// </summary>
    public static class AuditaNetConstants
    {
        #region Alias de la tabla del libro en las consultas

        /// <summary>
        /// Alias given to every payment field and to _Identifier; it matches the P in
        /// Select_PagosERPSinExportar (FROM [PagosERP] P).
        /// </summary>
        private const string P = "P";

        #endregion

        #region Columnas de control del encabezado del libro

        /// <summary>
        /// _Identifier is the only control column built with the alias; the rest carry a null
        /// TableName.
        /// </summary>
        public static readonly CLS_CampoPagosERP _Identifier = new CLS_CampoPagosERP("PagosERP_ID", P);
        public static readonly CLS_CampoPagosERP _FechaCargue = new CLS_CampoPagosERP("FchaCaptura");
        public static readonly CLS_CampoPagosERP _AnalystId = new CLS_CampoPagosERP("Iniciales");
        public static readonly CLS_CampoPagosERP _DuplicatedBook = new CLS_CampoPagosERP("ID_Banco");
        public static readonly CLS_CampoPagosERP _DuplicatedData = new CLS_CampoPagosERP("Movimiento");
        public static readonly CLS_CampoPagosERP _Status = new CLS_CampoPagosERP("Estatus");
        /// <summary>
        /// _Num_doc names the ID column, yet Select_PagosERP and Select_NumDocByNoDoctoPago write
        /// [ID] literally, so renaming this field's column does not change those queries.
        /// </summary>
        public static readonly CLS_CampoPagosERP _Num_doc = new CLS_CampoPagosERP("ID");

        #endregion

        #region Campos del pago (columnas de la plantilla del libro PagosERP)

        // La plantilla tiene Folio_DocORigen_CFDI y Folio_DocOrigen_CFDI, que son una sola
        // columna en SQL Server (la del folio de la factura): la versión va en su propia columna,
        // que el libro agrega al guardar el primer pago.
        public static readonly CLS_CampoPagosERP _Version = new CLS_CampoPagosERP("Version", P);
        /// <summary>
        /// Queries and AuditaNetFields use only Name, never the field's identifier, so each field's
        /// meaning in SQL is set by the column string it carries; for example _RFCEmisor reads and
        /// writes RFC_CtaOrigen, and _TipoComprobante reads and writes Correlacion_UUID_SAT.
        /// </summary>
        public static readonly CLS_CampoPagosERP _RFCEmisor = new CLS_CampoPagosERP("RFC_CtaOrigen", P);
        public static readonly CLS_CampoPagosERP _OrigenComprobante = new CLS_CampoPagosERP("CURP", P);
        public static readonly CLS_CampoPagosERP _TipoComprobante = new CLS_CampoPagosERP("Correlacion_UUID_SAT", P);
        public static readonly CLS_CampoPagosERP _NoDocumentoPago = new CLS_CampoPagosERP("DoctoPago", P);
        public static readonly CLS_CampoPagosERP _SeriePago = new CLS_CampoPagosERP("Serie", P);
        public static readonly CLS_CampoPagosERP _FolioPago = new CLS_CampoPagosERP("Folio", P);
        public static readonly CLS_CampoPagosERP _UUIDPago = new CLS_CampoPagosERP("UUID_SAT", P);
        public static readonly CLS_CampoPagosERP _ClaveProveedor = new CLS_CampoPagosERP("Cliente", P);
        public static readonly CLS_CampoPagosERP _RFCProveedor = new CLS_CampoPagosERP("RFC", P);
        public static readonly CLS_CampoPagosERP _RazonSocialProveedor = new CLS_CampoPagosERP("RazonSocial", P);
        public static readonly CLS_CampoPagosERP _FechaPago = new CLS_CampoPagosERP("FechaPago_DoctoERP", P);
        public static readonly CLS_CampoPagosERP _FormaPago = new CLS_CampoPagosERP("ModalidadPersona", P);
        public static readonly CLS_CampoPagosERP _Moneda = new CLS_CampoPagosERP("Moneda", P);
        public static readonly CLS_CampoPagosERP _TipoCambio = new CLS_CampoPagosERP("TipoCambio", P);
        public static readonly CLS_CampoPagosERP _MontoPago = new CLS_CampoPagosERP("MontoPago", P);
        public static readonly CLS_CampoPagosERP _FechaRegistro = new CLS_CampoPagosERP("FechaAltaERP", P);
        public static readonly CLS_CampoPagosERP _SerieFactura = new CLS_CampoPagosERP("Folio_DocOrigen_SAT", P);
        public static readonly CLS_CampoPagosERP _FolioFactura = new CLS_CampoPagosERP("Folio_DocORigen_CFDI", P);
        public static readonly CLS_CampoPagosERP _UUIDFactura = new CLS_CampoPagosERP("Correlacion_UUID_CFDI", P);
        public static readonly CLS_CampoPagosERP _FechaFacturacion = new CLS_CampoPagosERP("ultActualizacion", P);
        public static readonly CLS_CampoPagosERP _MonedaDR = new CLS_CampoPagosERP("Cta_Abono", P);
        public static readonly CLS_CampoPagosERP _TipoCambioDR = new CLS_CampoPagosERP("NumParcialidad", P);
        public static readonly CLS_CampoPagosERP _Parcialidad = new CLS_CampoPagosERP("Tit_Cta_Abono", P);
        public static readonly CLS_CampoPagosERP _ImporteFactura = new CLS_CampoPagosERP("Cta_Origen_Correlacion_UUID_CFDI", P);
        public static readonly CLS_CampoPagosERP _ImportePagado = new CLS_CampoPagosERP("Cta_Origen_Correlacion_UUID_SAT", P);
        public static readonly CLS_CampoPagosERP _SaldoFactura = new CLS_CampoPagosERP("Cta_AbonoST", P);
        public static readonly CLS_CampoPagosERP _Departamento = new CLS_CampoPagosERP("Especialidad", P);
        public static readonly CLS_CampoPagosERP _ReferenciaERP = new CLS_CampoPagosERP("UUID_ERP", P);
        // Casilla: columna propia (BIT), que el libro agrega al guardar el primer pago.
        public static readonly CLS_CampoPagosERP _HasError = new CLS_CampoPagosERP("HasError", P);
        public static readonly CLS_CampoPagosERP _MetodoPago = new CLS_CampoPagosERP("MetodoPago", P);
        /// <summary>
        /// _MetododePago is the same instance as _MetodoPago, not a copy; static field initializers
        /// run in textual order, so this line must stay below _MetodoPago or it would read null.
        /// </summary>
        public static readonly CLS_CampoPagosERP _MetododePago = _MetodoPago;
        public static readonly CLS_CampoPagosERP _Comentarios = new CLS_CampoPagosERP("Observaciones", P);

        /// <summary>Id del pago en el ERP (tabla de importación desde SQL).</summary>
        public static readonly CLS_CampoPagosERP _IdPagoERP = new CLS_CampoPagosERP("IdPagoERP");

        #endregion

        #region Columnas del reporte usp_RPT_PAGOS_ERP (pago contra lo timbrado)

        /// <summary>
        /// None of the report columns has a TableName, so they cannot be qualified with the P alias
        /// the way the payment fields can.
        /// </summary>
        public static readonly CLS_CampoPagosERP _ErrorMessage = new CLS_CampoPagosERP("ErrorMessage");
        public static readonly CLS_CampoPagosERP _IncompletePayInformation = new CLS_CampoPagosERP("IncompletePayInformation");
        public static readonly CLS_CampoPagosERP _EstatusPago = new CLS_CampoPagosERP("EstatusPago");
        public static readonly CLS_CampoPagosERP _MonedaPago = new CLS_CampoPagosERP("MonedaPago");
        public static readonly CLS_CampoPagosERP _RFCEmisorPago = new CLS_CampoPagosERP("RFCEmisorPago");
        public static readonly CLS_CampoPagosERP _RFCReceptorPago = new CLS_CampoPagosERP("RFCReceptorPago");
        public static readonly CLS_CampoPagosERP _FechaTimbrado = new CLS_CampoPagosERP("FechaTimbrado");
        public static readonly CLS_CampoPagosERP _FechaCancelacion = new CLS_CampoPagosERP("FechaCancelacion");
        public static readonly CLS_CampoPagosERP _IdPagoSAT = new CLS_CampoPagosERP("IdPagoSAT");
        public static readonly CLS_CampoPagosERP _UUIDPagoSAT = new CLS_CampoPagosERP("UUIDPagoSAT");
        public static readonly CLS_CampoPagosERP _SeriePagoSAT = new CLS_CampoPagosERP("SeriePagoSAT");
        public static readonly CLS_CampoPagosERP _FolioPagoSAT = new CLS_CampoPagosERP("FolioPagoSAT");
        public static readonly CLS_CampoPagosERP _FormaPagoSAT = new CLS_CampoPagosERP("FormaPagoSAT");
        public static readonly CLS_CampoPagosERP _MonedaPagoSAT = new CLS_CampoPagosERP("MonedaPagoSAT");
        public static readonly CLS_CampoPagosERP _RFCReceptorSAT = new CLS_CampoPagosERP("RFCReceptorSAT");
        public static readonly CLS_CampoPagosERP _EstatusSAT = new CLS_CampoPagosERP("EstatusSAT");
        public static readonly CLS_CampoPagosERP _TipoComprobanteSAT = new CLS_CampoPagosERP("TipoComprobanteSAT");
        public static readonly CLS_CampoPagosERP _MontoPagoSAT = new CLS_CampoPagosERP("MontoPagoSAT");
        public static readonly CLS_CampoPagosERP _FechaPagoSAT = new CLS_CampoPagosERP("FechaPagoSAT");
        public static readonly CLS_CampoPagosERP _TipoCambioPagoSAT = new CLS_CampoPagosERP("TipoCambioPagoSAT");
        public static readonly CLS_CampoPagosERP _UUIDFacturaSAT = new CLS_CampoPagosERP("UUIDFacturaSAT");
        public static readonly CLS_CampoPagosERP _MonedaDRSAT = new CLS_CampoPagosERP("MonedaDRSAT");
        public static readonly CLS_CampoPagosERP _ImportePagadoDR = new CLS_CampoPagosERP("ImportePagadoDR");
        public static readonly CLS_CampoPagosERP _ImporteFacturaDR = new CLS_CampoPagosERP("ImporteFacturaDR");
        public static readonly CLS_CampoPagosERP _MetodoPagoSAT = new CLS_CampoPagosERP("MetodoPagoSAT");
        /// <summary>
        /// The identifiers end in AH and AI but the columns are DiferenciaImportePagado and
        /// DiferenciaImporteFactura; only the Name strings reach SQL.
        /// </summary>
        public static readonly CLS_CampoPagosERP _DiferenciaValoresAH = new CLS_CampoPagosERP("DiferenciaImportePagado");
        public static readonly CLS_CampoPagosERP _DiferenciaValoresAI = new CLS_CampoPagosERP("DiferenciaImporteFactura");

        /// <summary>
        /// RFCEmisorSAT is a plain string, not a CLS_CampoPagosERP, so it is used directly instead
        /// of through Name.
        /// </summary>
        public const string RFCEmisorSAT = "RFCEmisorSAT";

        #endregion

        #region Columnas que agrega la validación del reporte

        /// <summary>
        /// Plain strings rather than CLS_CampoPagosERP objects, so these columns carry no alias.
        /// </summary>
        public const string _Errores = "Errores";
        /// <summary>
        /// Estatus holds the column name EstatusValidacion, not the word Estatus; the header column
        /// actually named Estatus is _Status.
        /// </summary>
        public const string Estatus = "EstatusValidacion";
        public const string PaymentClass = "PaymentClass";
        public const string RemoveForValidation = "RemoveForValidation";
        public const string HasChanged = "HasChanged";
        public const string ERPIsNotActual = "ERPIsNotActual";
        public const string RENOVACION_PACE = "RENOVACION_PACE";
        public const string RENOVACION_PACE_PROX = "RENOVACION_PACE_PROX";
        public const string COMPROBACION_PACE = "COMPROBACION_PACE";
        public const string COMPROBACION_PACE_PROX = "COMPROBACION_PACE_PROX";
        public const string Validar_Solicitud_Activa = "Validar_Solicitud_Activa";
        public const string Validar_POC_Activa = "Validar_POC_Activa";
        public const string Seleccion_OutOfScope = "Seleccion_OutOfScope";

        #endregion

        #region Parámetros de los procedimientos

        /// <summary>
        /// The names already include the @ prefix that SQL Server parameter names use, so they can
        /// be passed as they stand.
        /// </summary>
        public const string StartDate = "@StartDate";
        public const string EndDate = "@EndDate";
        public const string Tipo = "@Tipo";
        public const string RFCEmisor = "@RFCEmisor";

        #endregion

        #region Mensajes de la validación (columna de estatus)

        /// <summary>
        /// WS_Added, WS_Omitted and WS_MessageSuccessful are whole sentences with no trailing
        /// space, unlike the error texts below.
        /// </summary>
        public const string WS_Added = "Pago del ERP sin CFDI timbrado.";
        public const string WS_Omitted = "Pago omitido: su fecha es anterior a la entrada en vigor.";
        /// <summary>
        /// Starts with a space instead of ending with one, so it reads correctly when appended
        /// after a text that ends without a space.
        /// </summary>
        public const string WS_AlreadyAdded = " El pago ya tiene un CFDI registrado.";
        public const string WS_MessageSuccessful = "Pago correcto.";
        /// <summary>
        /// Each error message ends with a space, so appending several to the status column keeps
        /// them separated, e.g. the moneda and RFC messages join as "...timbrada. El RFC
        /// emisor...".
        /// </summary>
        public const string WS_MessageErrorMonedaPago = "La moneda del pago es diferente a la timbrada. ";
        /// <summary>
        /// ABR variants are short tags: MonedaPago and RFCEmisor are fixed, while the others are
        /// format strings whose {0} takes one value, e.g. formatting with X gives "X " with its
        /// trailing space.
        /// </summary>
        public const string WS_MessageErrorMonedaPagoABR = "MonedaPago ";
        public const string WS_MessageErrorRFCEmisor = "El RFC emisor del pago es diferente al timbrado. ";
        public const string WS_MessageErrorRFCEmisorABR = "RFCEmisor ";
        public const string WS_MessageErrorDiferenteMonedaDR = "La moneda del documento relacionado es diferente a la timbrada. ";
        public const string WS_MessageErrorDiferenteMonedaDRABR = "{0} ";
        public const string WS_MessageErrorImportePagadoVacio = "El importe pagado del ERP está vacío. ";
        /// <summary>
        /// The empty-amount case has two texts, one for the ERP value and one for the stamped
        /// value; both end with a space like the other error texts.
        /// </summary>
        public const string WS_MessageErrorImportePagadoDRVacio = "El importe pagado timbrado está vacío. ";
        public const string WS_MessageErrorImportePagado = "El importe pagado es diferente al timbrado. ";
        public const string WS_MessageErrorImportePagadoABR = "{0} ";
        public const string WS_MessageErrorImporteFactura = "El importe de la factura es diferente al timbrado. ";
        public const string WS_MessageErrorImporteFacturaABR = "{0} ";
        public const string WS_MessageErrorDiferenteMetodoPago = "El método de pago es diferente al de la factura timbrada. ";
        public const string WS_MessageErrorDiferenteMetodoPagoABR = "{0} ";
        public const string WS_MessageErrorDiferenteUUIDFactura = "El UUID de la factura es diferente al timbrado. ";
        public const string WS_MessageErrorDiferenteUUIDFacturaABR = "{0} ";

        #endregion

        #region Pasos de la importación

        public const string StepProcessingFiles = "Procesando archivos";
        public const string StepImportingData = "Importando pagos del ERP";
        public const string StepAllRecordsAdded = "Todos los registros fueron agregados";

        #endregion

        #region Reporte en Excel

        public const string PayExcelGral = "General";
        public const string PayExcelPagos = "Pagos";
        public const string PayExcelDocumentos = "Documentos";
        public const string RelacionPagosDocumentos = "PagosDocumentos";

        #endregion

        #region Varios

        /// <summary>Fecha que se guarda cuando la del ERP no es válida.</summary>
        public const string ConfigNoTimbradoAging = "1900-01-01";
        /// <summary>
        /// Coma, Quotes and QuotesComa build quoted SQL lists: joining A and B with QuotesComa and
        /// wrapping the result in Quotes gives 'A','B', a form that fits the IN ({2}) of
        /// Delete_PagosERPByDocto.
        /// </summary>
        public const string Coma = ",";
        public const string Quotes = "'";
        public const string QuotesComa = "','";
        /// <summary>Texto del script que se cambia por ALTER cuando el procedimiento ya existe.</summary>
        public const string LineBreakTag = "CREATE PROCEDURE";

        // Consulta de existencia de un procedimiento: 1 + nombre + 2, 3, 4, 5, 6, 4.
        public const string QueryValidationTable1 = "IF EXISTS (SELECT 1 FROM sys.procedures sp WHERE sp.is_ms_shipped = 0 AND sp.name = '";
        /// <summary>
        /// Put together in the order noted above, the procedure name lands between the quote of
        /// piece 1 and the ')' of piece 2, and the batch returns 1 when a user procedure
        /// (is_ms_shipped = 0) of that name exists and 0 otherwise; the pieces carry no separators
        /// of their own.
        /// </summary>
        public const string QueryValidationTable2 = "')";
        public const string QueryValidationTable3 = "BEGIN  SELECT 1";
        public const string QueryValidationTable4 = "END";
        public const string QueryValidationTable5 = "ELSE";
        public const string QueryValidationTable6 = "BEGIN  SELECT 0";

        #endregion
    }

    /// <summary>Columnas del libro PagosERP para insertar y actualizar un pago.</summary>
    public static class AuditaNetFields
    {
        /// <summary>
        /// Each field copies the Name of the matching payment field of AuditaNetConstants once,
        /// before this class is first used; it covers every payment field except the _MetododePago
        /// alias and _IdPagoERP, and none of the control or report columns.
        /// </summary>
        public static readonly string Version = AuditaNetConstants._Version.Name;
        public static readonly string RFCEmisor = AuditaNetConstants._RFCEmisor.Name;
        public static readonly string OrigenComprobante = AuditaNetConstants._OrigenComprobante.Name;
        public static readonly string TipoComprobante = AuditaNetConstants._TipoComprobante.Name;
        public static readonly string NoDocumentoPago = AuditaNetConstants._NoDocumentoPago.Name;
        public static readonly string SeriePago = AuditaNetConstants._SeriePago.Name;
        public static readonly string FolioPago = AuditaNetConstants._FolioPago.Name;
        public static readonly string UUIDPago = AuditaNetConstants._UUIDPago.Name;
        public static readonly string ClaveProveedor = AuditaNetConstants._ClaveProveedor.Name;
        public static readonly string RFCProveedor = AuditaNetConstants._RFCProveedor.Name;
        public static readonly string RazonSocialProveedor = AuditaNetConstants._RazonSocialProveedor.Name;
        public static readonly string FechaPago = AuditaNetConstants._FechaPago.Name;
        public static readonly string FormaPago = AuditaNetConstants._FormaPago.Name;
        public static readonly string Moneda = AuditaNetConstants._Moneda.Name;
        public static readonly string TipoCambio = AuditaNetConstants._TipoCambio.Name;
        public static readonly string MontoPago = AuditaNetConstants._MontoPago.Name;
        public static readonly string FechaRegistro = AuditaNetConstants._FechaRegistro.Name;
        public static readonly string SerieFactura = AuditaNetConstants._SerieFactura.Name;
        public static readonly string FolioFactura = AuditaNetConstants._FolioFactura.Name;
        public static readonly string UUIDFactura = AuditaNetConstants._UUIDFactura.Name;
        public static readonly string FechaFacturacion = AuditaNetConstants._FechaFacturacion.Name;
        public static readonly string MonedaDR = AuditaNetConstants._MonedaDR.Name;
        public static readonly string TipoCambioDR = AuditaNetConstants._TipoCambioDR.Name;
        public static readonly string Parcialidad = AuditaNetConstants._Parcialidad.Name;
        public static readonly string ImporteFactura = AuditaNetConstants._ImporteFactura.Name;
        public static readonly string ImportePagado = AuditaNetConstants._ImportePagado.Name;
        public static readonly string SaldoFactura = AuditaNetConstants._SaldoFactura.Name;
        public static readonly string Departamento = AuditaNetConstants._Departamento.Name;
        public static readonly string ReferenciaERP = AuditaNetConstants._ReferenciaERP.Name;
        public static readonly string HasError = AuditaNetConstants._HasError.Name;
        public static readonly string MetodoPago = AuditaNetConstants._MetodoPago.Name;
        public static readonly string Comentarios = AuditaNetConstants._Comentarios.Name;
    }

    /// <summary>
    /// Consultas del libro PagosERP. {0} es la tabla del encabezado; los valores llegan ya
    /// escapados por el llamador.
    /// </summary>
    public static class AuditaNetFilters
    {
        public const string Delete_PagosERP = "DELETE FROM [{0}] WHERE [{1}] = '{2}'; SELECT @@ROWCOUNT";
        /// <summary>
        /// {2} is placed raw inside IN (...), so it must already hold a quoted, comma-separated
        /// list.
        /// </summary>
        public const string Delete_PagosERPByDocto = "DELETE FROM [{0}] WHERE [{1}] IN ({2}); SELECT @@ROWCOUNT";
        /// <summary>Vacía la tabla; regresa 0 cuando termina bien.</summary>
        public const string Delete_TablaPagoERP = "DELETE FROM [{0}]; SELECT 0";

        /// <summary>
        /// {1} goes in without quotes, so only a numeric ID fits.
        /// </summary>
        public const string Select_PagosERP = "SELECT * FROM [{0}] WHERE [ID] = {1}";
        /// <summary>
        /// Both lookups take column-value pairs ({1}={2}, {3}={4}, and also {5}={6} in the next
        /// one) and return at most one row because of TOP 1; with several matches, which row comes
        /// back is not fixed since there is no ORDER BY.
        /// </summary>
        public const string Select_PagosERPByDoctoPago = "SELECT TOP 1 * FROM [{0}] WHERE [{1}] = '{2}' AND [{3}] = '{4}'";
        public const string Select_PagoERPEsUnique = "SELECT TOP 1 * FROM [{0}] WHERE [{1}] = '{2}' AND [{3}] = '{4}' AND [{5}] = '{6}'";
        /// <summary>Mayor ID de los pagos que cumplen el filtro {1}, o 0.</summary>
        public const string Select_NumDocByNoDoctoPago = "SELECT ISNULL(MAX([ID]), 0) FROM [{0}] WHERE {1}";

        // Filtro de un pago importado desde SQL: el documento de pago y, si no trae UUID de la
        // factura, su forma de pago, monto, serie y folio.
        public static readonly string FilterPagoERPBase = "[" + AuditaNetConstants._NoDocumentoPago.Name + "] = '{0}'";
        /// <summary>
        /// Every filter uses {0}, so each piece must be formatted with its own value before being
        /// appended to the base; formatting the joined text once would put the same value in all of
        /// them. Example: the base with 123 plus the monto piece with 10.5 gives [DoctoPago] =
        /// '123' AND [MontoPago] = CONVERT(DECIMAL(18,6), '10.5'), which then fills {1} of
        /// Select_NumDocByNoDoctoPago.
        /// </summary>
        public static readonly string FilterPagoERPUUIDFactura = " AND [" + AuditaNetConstants._UUIDFactura.Name + "] = '{0}'";
        public static readonly string FilterPagoERPFormaPago = " AND [" + AuditaNetConstants._FormaPago.Name + "] = '{0}'";
        /// <summary>
        /// The value side becomes DECIMAL(18,6), so '10.5' and '10.500000' convert to the same
        /// number; text that is not a number makes the conversion, and with it the query, fail.
        /// </summary>
        public static readonly string FilterPagoERPMontoPago = " AND [" + AuditaNetConstants._MontoPago.Name + "] = CONVERT(DECIMAL(18,6), '{0}')";
        public static readonly string FilterPagoERPSerieFactura = " AND [" + AuditaNetConstants._SerieFactura.Name + "] = '{0}'";
        public static readonly string FilterPagoERPFolioFactura = " AND [" + AuditaNetConstants._FolioFactura.Name + "] = '{0}'";

        // Pagos del libro para la tabla externa del ERP. La lista de columnas queda como
        // comentario de la consulta.
        public const string Select_PagosERPSinExportar = "SELECT P.* FROM [PagosERP] P";
        public const string CommentedLibera_ERPPagosERP = "/* Columnas del pago que se llevan a la tabla externa:";
        public const string CommentedFromTablaPagoNoExisteTablePagES = "Se omiten en la tabla externa los pagos que ya tiene, por:";
        public const string CommentedFrom_ERPPagosERPTablePagoConcil = "y los pagos conciliados, por:";
        public const string CommentedFrom_ERPPagosERPTableScheduler = "y los programados, por:";
        public const string CommentedWhere_ERPPagosERPTablePagoConcil = "*/";

        /// <summary>Pagos de la tabla externa del ERP ({0}); ReadOnly 0 son los que se pueden cambiar.</summary>
        public const string Select_PagosParaExportar = "SELECT T.*, 0 AS [ReadOnly] FROM [{0}] T";
        /// <summary>Pagos de la tabla externa ({0}) del RFC {1} (todos si va vacío).</summary>
        public static readonly string Select_PagosParaExportarNoExceso = "SELECT * FROM [{0}] WHERE '{1}' = '' OR [" + AuditaNetConstants._RFCEmisor.Name + "] = '{1}'";
    }

    /// <summary>Formatos de fechas y cadenas de conexión.</summary>
    public static class AuditaNetFormats
    {
        /// <summary>
        /// The quoted parts are copied verbatim, so a day D formats as D 00:00:00.000 and D
        /// 23:59:59.997, bounds for a whole-day range; .997 is the last value the SQL Server
        /// datetime type stores before midnight, while .999 would round up to the next day.
        /// </summary>
        public const string DateTimeWith000 = "yyyy-MM-dd' 00:00:00.000'";
        public const string DateTimeWith999 = "yyyy-MM-dd' 23:59:59.997'";
        /// <summary>{0} servidor, {1} usuario, {2} contraseña, {3} base de datos.</summary>
        public const string ConnectionWithUser = "Data Source={0};User ID={1};Password={2};Initial Catalog={3};";
    }

    /// <summary>Nombres, etiquetas y mensajes del proceso de pagos del ERP.</summary>
    public static class AuditaNetMessages
    {
        /// <summary>
        /// BookPagosERP is the same text as the table named in Select_PagosERPSinExportar.
        /// </summary>
        public const string BookPagosERP = "PagosERP";
        /// <summary>Esquema del encabezado del libro (GetTableSchema).</summary>
        public const string SchemaPagosERP = "H";

        /// <summary>
        /// Tags reuse the column names from AuditaNetConstants, so they follow any change to those
        /// Names; TagNum_doc resolves to ID.
        /// </summary>
        public static readonly string TagDoctoPago = AuditaNetConstants._NoDocumentoPago.Name;
        public static readonly string TagSerieFactura = AuditaNetConstants._SerieFactura.Name;
        public static readonly string TagFolioFactura = AuditaNetConstants._FolioFactura.Name;
        public static readonly string TagUUIDFactura = AuditaNetConstants._UUIDFactura.Name;
        public static readonly string TagNum_doc = AuditaNetConstants._Num_doc.Name;

        public const string Dot = ".";
        /// <summary>
        /// SpaceEspecial is the ALTER PROCEDURE counterpart of the CREATE PROCEDURE text in
        /// AuditaNetConstants.LineBreakTag.
        /// </summary>
        public const string SpaceEspecial = "ALTER PROCEDURE";
        /// <summary>
        /// Ends in CR LF, so text appended after it starts on a new line; being a -- comment, it
        /// affects only its own line.
        /// </summary>
        public const string QueryComentedLastApply = "-- Pagos de la tabla externa del ERP\r\n";
        /// <summary>{0} base de datos, {1} servidor.</summary>
        public const string ConnectionWithoutUser = "Data Source={1};Initial Catalog={0};Integrated Security=True;";
        // Credenciales cifradas del servicio de licencias: no se incluyen.
        public const string SIGR = "";
        public const string SIGRLetter = "";

        public const string ConnectingToServer = "Conectando con el servidor...";
        public const string GeneratingTable = "Generando la tabla de pagos...";
        public const string GeneratingSchema = "Generando el esquema de la tabla...";
        /// <summary>
        /// {0} and {1} are filled by position, e.g. 3 and 10 give "Importando registro 3 de 10".
        /// </summary>
        public const string ImportingRecord = "Importando registro {0} de {1}";
        public const string LogErrorImportPagosERP = "ErrorImportPagosERP.log";
        public const string HSB_Error = "Error al preparar la importación de pagos: {0}";
        public const string NoGetProject = "No se encontró el proyecto {0}.";
        public const string NoDatabaseFind = "No se pudo conectar a la base de datos del proyecto {0}.";

        /// <summary>
        /// Messages with {0} need one argument when formatted; the rest are complete texts.
        /// </summary>
        public const string DAL_ParametrosVacios = "No se recibió la información del pago.";
        public const string DAL_TableNotFieldTemp = "No existe la tabla del libro {0}.";
        public const string DAL_ExceptionFillObject = "El registro de pago está vacío.";
        public const string DAL_ExceptionLoadConfigAging = "No se pudo cargar la configuración del ERP.";
        public const string DAL_ErrorSPNoControlado = "Error en el procedimiento del reporte: {0}";
        public const string DAL_ExceptionInsert = "Error al insertar el pago en la tabla PagosERP: {0}";
        public const string DAL_ExceptionUpdate = "Error al actualizar el pago en la tabla PagosERP: {0}";
        public const string DAL_ExceptionDelete = "Error al eliminar pagos de la tabla PagosERP: {0}";
        public const string DAL_ExceptionFind = "Error al buscar el pago en la tabla PagosERP: {0}";
        public const string DAL_ExceptionGet = "Error al obtener el pago de la tabla PagosERP: {0}";
        public const string DAL_ExceptionTruncate = "Error al vaciar la tabla PagosERP: {0}";
        public const string DAL_ExceptionResultReport = "Error al generar el reporte de pagos: {0}";
        public const string DAL_ExceptionReportPagos = "Error al obtener el reporte de pagos: {0}";
        public const string DAL_ExceptionLoadInformationConfigAging = "Error al validar los pagos con la configuración del ERP: {0}";
        public const string DAL_ExceptionGenerateDataSet = "Error al generar las tablas del reporte de pagos: {0}";
        public const string DAL_ExceptionGroupPayments = "Error al agrupar los pagos: {0}";
        public const string DAL_ExceptionImport = "Error al importar los pagos del ERP: {0}";
        public const string DAL_ExceptionBulkCopy = "Error al copiar los pagos a la tabla PagosERP: {0}";
        public const string DAL_ExceptionBulkCopyExt = "Error al copiar los pagos a la tabla externa del ERP: {0}";
        public const string DAL_ExceptionGetAging = "Error al obtener los pagos de la tabla PagosERP: {0}";
        public const string DAL_ExceptionGetExportAging = "Error al obtener los pagos de la tabla externa del ERP: {0}";
    }

    /// <summary>Procedimientos de los reportes de pagos del ERP (scripts en Properties.Resources).</summary>
    public static class AuditaNetStoredProcedures
    {
        /// <summary>
        /// Constants hold only procedure names, and identifiers and names differ (Gen_RPT_PagosSAT
        /// is usp_RPT_PAGOS_AUDITANET), so search for the string, not the identifier.
        /// </summary>
        public const string Liquidos_RPT_PAGOS_ERP = "usp_RPT_PAGOS_ERP";
        public const string Liquidos_RPT_ReportePagos = "usp_RPT_PAGOSERP_AUDITANET";
        public const string Gen_RPT_PagosSAT = "usp_RPT_PAGOS_AUDITANET";
        public const string Liquidos_RPT_PAGOSERP_NOEMITIDOS = "usp_RPT_PAGOSERP_NOEMITIDOS_AUDITANET";
        public const string Liquidos_RPT_REPORTERESUMIDOANUALPAGOS = "usp_RPT_REPORTERESUMIDOANUALPAGOS";
        public const string Liquidos_RPT_ERPPAGOSEJECUTIVO = "usp_RPT_ERPPAGOSEJECUTIVO";
    }

    /// <summary>Métodos de pago del SAT.</summary>
    public static class AuditaNetTypePayMethod
    {
        /// <summary>
        /// PPD and PagoParcialidades hold the same code, so comparing against either gives the same
        /// result; PagoUnaExhibicion is PUE.
        /// </summary>
        public const string PPD = "PPD";
        public const string PagoUnaExhibicion = "PUE";
        public const string PagoParcialidades = "PPD";
    }

    /// <summary>Tipos del reporte de pagos.</summary>
    public static class AuditaNetTypePayStatus
    {
        public const string Renovacion = "Renovacion";
    }
}
