// Stand-in for the host platform's LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects: the
// comprobante entities of the Guardata books and the FieldNames classes that give each book's column
// names (the satellite's *SATFieldNames classes override them with their own columns).
using System;
using System.Collections.Generic;

namespace LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects
{
    /// <summary>Registro de la maestra de comprobantes.</summary>
    public class CLS_gMaestraInfo
    {
        public int ID { get; set; }
        public int IdPDF { get; set; }
        public int AgrupacionId { get; set; }
        public int Año { get; set; }
        public string Mes { get; set; }
        public bool Cancelado { get; set; }
        public bool CanceladoContabilizado { get; set; }
        public DateTime FechaTimbrado { get; set; }
        public DateTime FechaFacturacion { get; set; }
        public DateTime FechaPago { get; set; }
        public DateTime FechaCancelacion { get; set; }
        public string FechaIniSAT { get; set; }
        public string FechaUltSAT { get; set; }
        public string EstatusSAT { get; set; }
        public string AcuseCancelado { get; set; }
        public string Origen { get; set; }
        public string uuid { get; set; }
        public string Serie { get; set; }
        public string Folio { get; set; }
        public string RFCEmisor { get; set; }
        public string RFCReceptor { get; set; }
        public string RazonSocialEmisor { get; set; }
        public string RazonSocialReceptor { get; set; }
        public double Subtotal { get; set; }
        public double Descuento { get; set; }
        public double Iva { get; set; }
        public double ISHImporte { get; set; }
        public double ISHPorcentaje { get; set; }
        public double Total { get; set; }
        public decimal MontoPago { get; set; }
        public string XML { get; set; }
        public string TipoComprobante { get; set; }
        public string Moneda { get; set; }
        public double TipoDeCambio { get; set; }
        public string Informacion { get; set; }
        public bool IsValid { get; set; }
        public string ClaveNomina { get; set; }
        public string TipoNomina { get; set; }
        public string PeriodicidadPago { get; set; }
        public string FormaDePago { get; set; }
        public string MetodoDePago { get; set; }
        public string LugarExpedicion { get; set; }
        public string VersionCFDI { get; set; }
        public string Observaciones1 { get; set; }

        /// <summary>Nombres de los campos del libro; cada satelite los cambia por los suyos.</summary>
        public class FieldNames
        {
            public virtual string AgrupacionId => "AgrupacionId";
            public virtual string Cancelado => "Cancelado";
            public virtual string ClaveNomina => "ClaveNomina";
            public virtual string Año => "Año";
            public virtual string CanceladoContabilizado => "CanceladoContabilizado";
            public virtual string FechaFacturacion => "FechaFacturacion";
            public virtual string FechaGeneracionPoliza => "FechaGeneracionPoliza";
            public virtual string FechaPago => "FechaPago";
            public virtual string FechaTimbrado => "FechaTimbrado";
            public virtual string Folio => "Folio";
            public virtual string ID => "NUM_DOC";
            public virtual string IdPDF => "IdPDF";
            public virtual string Informacion => "Informacion";
            public virtual string IsValid => "IsValid";
            public virtual string Iva => "Iva";
            public virtual string Mes => "Mes";
            public virtual string Moneda => "Moneda";
            public virtual string Origen => "Origen";
            public virtual string PeriodicidadPago => "PeriodicidadPago";
            public virtual string PolizaGenerada => "PolizaGenerada";
            public virtual string RazonSocialEmisor => "RazonSocialEmisor";
            public virtual string RazonSocialReceptor => "RazonSocialReceptor";
            public virtual string RFCEmisor => "RFCEmisor";
            public virtual string RFCReceptor => "RFCReceptor";
            public virtual string Subtotal => "Subtotal";
            public virtual string Serie => "Serie";
            public virtual string TipoComprobante => "TipoComprobante";
            public virtual string TipoDeCambio => "TipoDeCambio";
            public virtual string TipoNomina => "TipoNomina";
            public virtual string Total => "Total";
            public virtual string uuid => "uuid";
            public virtual string XML => "XML";
            public virtual string AcuseCancelado => "AcuseCancelado";
            public virtual string Descuento => "Descuento";
            public virtual string ISHPorcentaje => "ISHPorcentaje";
            public virtual string ISHImporte => "ISHImporte";
            public virtual string VersionCFDI => "VersionCFDI";
            public virtual string FormaDePago => "FormaDePago";
            public virtual string MetodoDePago => "MetodoDePago";
            public virtual string EstatusSAT => "EstatusSAT";
            public virtual string FechaIniSAT => "FechaIniSAT";
            public virtual string FechaUltSAT => "FechaUltSAT";
            public virtual string MontoPago => "MontoPago";
            public virtual string FechaCancelacion => "FechaCancelacion";
            public virtual string FechaCambioEstatus => "FechaCambioEstatus";
            public virtual string LugarExpedicion => "LugarExpedicion";
            public virtual string Observaciones1 => "Observaciones1";
            public virtual string Observaciones2 => "Observaciones2";
            public virtual string Observaciones3 => "Observaciones3";
            public virtual string Observaciones4 => "Observaciones4";
            public virtual string Observaciones5 => "Observaciones5";
            public virtual string Base => "Base";
            public virtual string Cantidad => "Cantidad";
            public virtual string CantidadConLetra => "CantidadConLetra";
            public virtual string CfdiRelacionadoTipoRelacion => "CfdiRelacionadoTipoRelacion";
            public virtual string CfdiRelacionadoUUID => "CfdiRelacionadoUUID";
            public virtual string Clave => "Clave";
            public virtual string ClaveProdServ => "ClaveProdServ";
            public virtual string ClaveUnidad => "ClaveUnidad";
            public virtual string CondicionesDePago => "CondicionesDePago";
            public virtual string Confirmacion => "Confirmacion";
            public virtual string Descripcion => "Descripcion";
            public virtual string DescuentoC => "DescuentoC";
            public virtual string EmisorCalle => "EmisorCalle";
            public virtual string EmisorCodigoPostal => "EmisorCodigoPostal";
            public virtual string EmisorColonia => "EmisorColonia";
            public virtual string EmisorEstado => "EmisorEstado";
            public virtual string EmisorMunicipio => "EmisorMunicipio";
            public virtual string EmisorNoExterior => "EmisorNoExterior";
            public virtual string EmisorPais => "EmisorPais";
            public virtual string EmisorRazonSocial => "EmisorRazonSocial";
            public virtual string EmisorRegimenFiscal => "EmisorRegimenFiscal";
            public virtual string EmisorRFC => "EmisorRFC";
            public virtual string FormaDePagoLey => "FormaDePagoLey";
            public virtual string Importe => "Importe";
            public virtual string Impuesto => "Impuesto";
            public virtual string NoCertificadoSAT => "NoCertificadoSAT";
            public virtual string NoIdentificacion => "NoIdentificacion";
            public virtual string ReceptorCalle => "ReceptorCalle";
            public virtual string ReceptorCodigoPostal => "ReceptorCodigoPostal";
            public virtual string ReceptorColonia => "ReceptorColonia";
            public virtual string ReceptorEstado => "ReceptorEstado";
            public virtual string ReceptorMunicipio => "ReceptorMunicipio";
            public virtual string ReceptorNoExterior => "ReceptorNoExterior";
            public virtual string ReceptorNumregidtrib => "ReceptorNumregidtrib";
            public virtual string ReceptorPais => "ReceptorPais";
            public virtual string ReceptorRazonSocial => "ReceptorRazonSocial";
            public virtual string ReceptorResidenciafiscal => "ReceptorResidenciafiscal";
            public virtual string ReceptorRFC => "ReceptorRFC";
            public virtual string ReceptorUsoCFDI => "ReceptorUsoCFDI";
            public virtual string Ret_Base => "Ret_Base";
            public virtual string Ret_Importe => "Ret_Importe";
            public virtual string Ret_Impuesto => "Ret_Impuesto";
            public virtual string Ret_TasaoCuota => "Ret_TasaoCuota";
            public virtual string Ret_TipoFactor => "Ret_TipoFactor";
            public virtual string SelloCFD => "SelloCFD";
            public virtual string SelloSAT => "SelloSAT";
            public virtual string TasaOCuota => "TasaOCuota";
            public virtual string Tipo => "Tipo";
            public virtual string TipoFactor => "TipoFactor";
            public virtual string Tras_Base => "Tras_Base";
            public virtual string Tras_IEPS => "Tras_IEPS";
            public virtual string Tras_Importe => "Tras_Importe";
            public virtual string Tras_Impuesto => "Tras_Impuesto";
            public virtual string Tras_Iva => "Tras_Iva";
            public virtual string Tras_TasaoCuota => "Tras_TasaoCuota";
            public virtual string Tras_TipoFactor => "Tras_TipoFactor";
            public virtual string Unidad => "Unidad";
            public virtual string ValorUnitario => "ValorUnitario";
        }
    }

    /// <summary>Encabezado de un comprobante (emisor, receptor, importes y timbre).</summary>
    public class CLS_gComprobanteInfo
    {
        public int Id { get; set; }
        public int IdgMaestra { get; set; }
        public string UUID { get; set; }
        public DateTime InvoiceDate { get; set; }
        public DateTime FechaTimbrado { get; set; }
        public string Serie { get; set; }
        public string Folio { get; set; }
        public string FormaDePago { get; set; }
        public string CondicionesDePago { get; set; }
        public string CantidadConLetra { get; set; }
        public string Confirmacion { get; set; }
        public double Subtotal { get; set; }
        public double Descuento { get; set; }
        public double Iva { get; set; }
        public double Total { get; set; }
        public string NoCertificadoSAT { get; set; }
        public string SelloCFD { get; set; }
        public string SelloSAT { get; set; }
        public string CfdiRelacionadoTipoRelacion { get; set; }
        public string CfdiRelacionadoUUID { get; set; }
        public string EmisorRFC { get; set; }
        public string EmisorRazonSocial { get; set; }
        public string EmisorCalle { get; set; }
        public string EmisorNoExterior { get; set; }
        public string EmisorColonia { get; set; }
        public string EmisorMunicipio { get; set; }
        public string EmisorEstado { get; set; }
        public string EmisorPais { get; set; }
        public string EmisorCodigoPostal { get; set; }
        public string ReceptorRFC { get; set; }
        public string ReceptorRazonSocial { get; set; }
        public string ReceptorCalle { get; set; }
        public string ReceptorNoExterior { get; set; }
        public string ReceptorColonia { get; set; }
        public string ReceptorMunicipio { get; set; }
        public string ReceptorEstado { get; set; }
        public string ReceptorPais { get; set; }
        public string ReceptorCodigoPostal { get; set; }
        public string ReceptorResidenciafiscal { get; set; }
        public string ReceptorNumregidtrib { get; set; }
        public string ReceptorUsoCFDI { get; set; }
        public List<CLS_gComprobanteDetalleInfo> Detalle { get; set; } = new List<CLS_gComprobanteDetalleInfo>();

        /// <summary>Nombres de los campos del libro; cada satelite los cambia por los suyos.</summary>
        public class FieldNames
        {
            public virtual string CantidadConLetra => "CantidadConLetra";
            public virtual string CondicionesDePago => "CondicionesDePago";
            public virtual string Descuento => "Descuento";
            public virtual string EmisorCalle => "EmisorCalle";
            public virtual string EmisorCodigoPostal => "EmisorCodigoPostal";
            public virtual string EmisorColonia => "EmisorColonia";
            public virtual string EmisorEstado => "EmisorEstado";
            public virtual string EmisorMunicipio => "EmisorMunicipio";
            public virtual string EmisorNoExterior => "EmisorNoExterior";
            public virtual string EmisorPais => "EmisorPais";
            public virtual string EmisorRazonSocial => "EmisorRazonSocial";
            public virtual string EmisorRFC => "EmisorRFC";
            public virtual string FechaTimbrado => "FechaTimbrado";
            public virtual string Folio => "Folio";
            public virtual string FormaDePago => "FormaDePago";
            public virtual string Id => "NUM_DOC";
            public virtual string IdgMaestra => "IdgMaestra";
            public virtual string Iva => "Iva";
            public virtual string NoCertificadoSAT => "NoCertificadoSAT";
            public virtual string ReceptorCalle => "ReceptorCalle";
            public virtual string ReceptorCodigoPostal => "ReceptorCodigoPostal";
            public virtual string ReceptorColonia => "ReceptorColonia";
            public virtual string ReceptorEstado => "ReceptorEstado";
            public virtual string ReceptorMunicipio => "ReceptorMunicipio";
            public virtual string ReceptorNoExterior => "ReceptorNoExterior";
            public virtual string ReceptorPais => "ReceptorPais";
            public virtual string ReceptorRazonSocial => "ReceptorRazonSocial";
            public virtual string ReceptorRFC => "ReceptorRFC";
            public virtual string SelloCFD => "SelloCFD";
            public virtual string SelloSAT => "SelloSAT";
            public virtual string Serie => "Serie";
            public virtual string Subtotal => "Subtotal";
            public virtual string Total => "Total";
            public virtual string UUID => "UUID";
            public virtual string Confirmacion => "Confirmacion";
            public virtual string CfdiRelacionadoTipoRelacion => "CfdiRelacionadoTipoRelacion";
            public virtual string CfdiRelacionadoUUID => "CfdiRelacionadoUUID";
            public virtual string ReceptorResidenciafiscal => "ReceptorResidenciafiscal";
            public virtual string ReceptorNumRegIdTrib => "ReceptorNumRegIdTrib";
            public virtual string ReceptorUsoCFDI => "ReceptorUsoCFDI";
            public virtual string Ieps => "Ieps";
            public virtual string InvoiceDate => "InvoiceDate";
        }
    }

    /// <summary>Concepto (partida) de un comprobante, con sus impuestos.</summary>
    public class CLS_gComprobanteDetalleInfo
    {
        public int Id { get; set; }
        public decimal Cantidad { get; set; }
        public string Unidad { get; set; }
        public string NoIdentificacion { get; set; }
        public string Descripcion { get; set; }
        public decimal valorUnitario { get; set; }
        public decimal Importe { get; set; }
        public string Clave { get; set; }
        public string ClaveProdServ { get; set; }
        public string ClaveUnidad { get; set; }
        public decimal DescuentoC { get; set; }
        public decimal Tras_Base { get; set; }
        public string Tras_Impuesto { get; set; }
        public string Tras_TipoFactor { get; set; }
        public decimal Tras_TasaoCuota { get; set; }
        public decimal Tras_Importe { get; set; }
        public decimal Tras_Iva { get; set; }
        public decimal Tras_IEPS { get; set; }
        public decimal Ret_Base { get; set; }
        public string Ret_Impuesto { get; set; }
        public string Ret_TipoFactor { get; set; }
        public decimal Ret_TasaoCuota { get; set; }
        public decimal Ret_Importe { get; set; }
        public List<CLS_ImpuestoProducto_Info> Impuesto { get; set; } = new List<CLS_ImpuestoProducto_Info>();

        /// <summary>Nombres de los campos del libro; cada satelite los cambia por los suyos.</summary>
        public class FieldNames
        {
            public virtual string Cantidad => "Cantidad";
            public virtual string ComprobanteId => "ComprobanteId";
            public virtual string Descripcion => "Descripcion";
            public virtual string Importe => "Importe";
            public virtual string NoIdentificacion => "NoIdentificacion";
            public virtual string Unidad => "Unidad";
            public virtual string ValorUnitario => "ValorUnitario";
            public virtual string Id => "NUM_DOC";
            public virtual string Clave => "Clave";
            public virtual string ClaveProdServ => "ClaveProdServ";
            public virtual string ClaveUnidad => "ClaveUnidad";
            public virtual string DescuentoC => "DescuentoC";
            public virtual string Tras_Base => "Tras_Base";
            public virtual string Tras_Impuesto => "Tras_Impuesto";
            public virtual string Tras_TipoFactor => "Tras_TipoFactor";
            public virtual string Tras_TasaoCuota => "Tras_TasaoCuota";
            public virtual string Tras_Importe => "Tras_Importe";
            public virtual string Tras_Iva => "Tras_Iva";
            public virtual string Tras_IEPS => "Tras_IEPS";
            public virtual string Ret_Base => "Ret_Base";
            public virtual string Ret_Impuesto => "Ret_Impuesto";
            public virtual string Ret_TipoFactor => "Ret_TipoFactor";
            public virtual string Ret_TasaoCuota => "Ret_TasaoCuota";
            public virtual string Ret_Importe => "Ret_Importe";
        }
    }

    /// <summary>Impuesto (traslado o retencion) de un concepto.</summary>
    public class CLS_ImpuestoProducto_Info
    {
        public int IdDetalle { get; set; }
        public string Tipo { get; set; }
        public decimal Base { get; set; }
        public string Impuesto { get; set; }
        public string TipoFactor { get; set; }
        public decimal TasaOCuota { get; set; }
        public decimal Importe { get; set; }
    }

    /// <summary>Evento de la bitacora de importacion.</summary>
    public class CLS_BitacoraInfo
    {
        public int Id { get; set; }
        public int IdgMaestra { get; set; }
        public int SolicitudId { get; set; }
        public string Evento { get; set; }
        public DateTime FechaDeEvento { get; set; }
        public DateTime FechaImportacion { get; set; }
        public string FileName { get; set; }
        public string FullFileName { get; set; }
        public string Message { get; set; }
        public string Origen { get; set; }
        public string Usuario { get; set; }
        public string XML { get; set; }

        /// <summary>Nombres de los campos del libro; cada satelite los cambia por los suyos.</summary>
        public class FieldNames
        {
            public virtual string Evento => "Evento";
            public virtual string FechaDeEvento => "FechaDeEvento";
            public virtual string FechaImportacion => "FechaImportacion";
            public virtual string FileName => "FileName";
            public virtual string FullFileName => "FullFileName";
            public virtual string Id => "NUM_DOC";
            public virtual string IdgMaestra => "IdgMaestra";
            public virtual string Message => "Message";
            public virtual string Origen => "Origen";
            public virtual string Usuario => "Usuario";
            public virtual string XML => "XML";
            public virtual string SolicitudId => "SolicitudId";
        }
    }

    /// <summary>Agrupacion (clasificacion) de comprobantes.</summary>
    public class CLS_AgrupacionesInfo
    {
        public int Id { get; set; }
        public string Nombre { get; set; }
        public string Origen { get; set; }
        public string TipoComprobante { get; set; }

        /// <summary>Nombres de los campos del libro; cada satelite los cambia por los suyos.</summary>
        public class FieldNames
        {
            public virtual string Descripcion => "Descripcion";
            public virtual string Id => "NUM_DOC";
            public virtual string IsDefault => "IsDefault";
            public virtual string Nombre => "Nombre";
            public virtual string Origen => "Origen";
            public virtual string ParentId => "ParentId";
            public virtual string PrintFormaName => "PrintFormaName";
            public virtual string TipoComprobante => "TipoComprobante";
        }
    }

    /// <summary>Comprobante leido de un archivo, como texto XML.</summary>
    public class CLS_ComprobanteInfo
    {
        public string CFDXML { get; set; }
    }

    /// <summary>Compania configurada para la contabilizacion de comprobantes.</summary>
    public class CLS_CompConInfo
    {
        public int Id { get; set; }
        public string Rfc { get; set; }
        public string RazonSocial { get; set; }
    }

    /// <summary>CFDI relacionado con un comprobante (nodo CfdiRelacionados).</summary>
    public class CLS_gCFDIRelacionado_SATInfo
    {
        public string UUID { get; set; }
        public string TipoRelacion { get; set; }
    }

    /// <summary>Libro de CFDI relacionados.</summary>
    public class CLS_gCFDIRelacionadoInfo
    {
        /// <summary>Nombres de los campos del libro; cada satelite los cambia por los suyos.</summary>
        public class FieldNames
        {
            public virtual string Id => "NUM_DOC";
            public virtual string UUID => "UUID";
            public virtual string OperacionId => "OperacionId";
        }
    }

    /// <summary>Libro de grupos de comprobantes.</summary>
    public class CLS_GruposComprobantesInfo
    {
        /// <summary>Nombres de los campos del libro; cada satelite los cambia por los suyos.</summary>
        public class FieldNames
        {
            public virtual string Año => "Año";
            public virtual string gMaestraId => "gMaestraId";
            public virtual string GruposNombreId => "GruposNombreId";
            public virtual string Id => "NUM_DOC";
            public virtual string Mes => "Mes";
            public virtual string UUID => "UUID";
            public virtual string RFC => "RFC";
            public virtual string Monto => "Monto";
        }
    }

    /// <summary>Libro de nombres de grupos.</summary>
    public class CLS_GruposNombresInfo
    {
        /// <summary>Nombres de los campos del libro; cada satelite los cambia por los suyos.</summary>
        public class FieldNames
        {
            public virtual string Descripcion => "Descripcion";
            public virtual string Id => "NUM_DOC";
            public virtual string Nombre => "Nombre";
            public virtual string MesGrupo => "MesGrupo";
            public virtual string AnioGrupo => "AnioGrupo";
        }
    }

    /// <summary>Libro de recibos de nomina.</summary>
    public class CLS_ReciboInfo
    {
        /// <summary>Nombres de los campos del libro; cada satelite los cambia por los suyos.</summary>
        public class FieldNames
        {
            public virtual string Antiguedad => "Antiguedad";
            public virtual string Banco => "Banco";
            public virtual string Calle => "Calle";
            public virtual string CLABE => "CLABE";
            public virtual string Clave => "Clave";
            public virtual string ClaveNomina => "ClaveNomina";
            public virtual string CodigoPostal => "CodigoPostal";
            public virtual string Colonia => "Colonia";
            public virtual string ComprobanteBookId => "ComprobanteBookId";
            public virtual string ComprobanteId => "ComprobanteId";
            public virtual string Concepto => "Concepto";
            public virtual string ConceptoPago => "ConceptoPago";
            public virtual string CondicionesDePago => "CondicionesDePago";
            public virtual string CURP => "CURP";
            public virtual string Departamento => "Departamento";
            public virtual string DescuentoIncapacidad => "DescuentoIncapacidad";
            public virtual string DiasHorasExtra => "DiasHorasExtra";
            public virtual string DiasIncapacidad => "DiasIncapacidad";
            public virtual string Email => "Email";
            public virtual string ErrorMessage => "ErrorMessage";
            public virtual string Estado => "Estado";
            public virtual string FechaFinalPago => "FechaFinalPago";
            public virtual string FechaInicialPago => "FechaInicialPago";
            public virtual string FechaInicioRelLaboral => "FechaInicioRelLaboral";
            public virtual string FechaPago => "FechaPago";
            public virtual string Folio => "Folio";
            public virtual string FormaPago => "FormaPago";
            public virtual string HorasExtra => "HorasExtra";
            public virtual string Id => "NUM_DOC";
            public virtual string IdBitacora => "IdBitacora";
            public virtual string IdOperation => "IdOperation";
            public virtual string ImporteExento => "ImporteExento";
            public virtual string ImporteGravado => "ImporteGravado";
            public virtual string ImportePagadoHorasExtra => "ImportePagadoHorasExtra";
            public virtual string IsCanceled => "IsCanceled";
            public virtual string IsInGuardata => "IsInGuardata";
            public virtual string IVAImporte => "IVAImporte";
            public virtual string Localidad => "Localidad";
            public virtual string MetodoPago => "MetodoPago";
            public virtual string Moneda => "Moneda";
            public virtual string Municipio => "Municipio";
            public virtual string NoControl => "NoControl";
            public virtual string NoExterior => "NoExterior";
            public virtual string NoInterior => "NoInterior";
            public virtual string NumDiasPagados => "NumDiasPagados";
            public virtual string NumSeguridadSocial => "NumSeguridadSocial";
            public virtual string NumEmpleado => "NumEmpleado";
            public virtual string Pais => "Pais";
            public virtual string PeriodicidadPago => "PeriodicidadPago";
            public virtual string Procesado => "Procesado";
            public virtual string Puesto => "Puesto";
            public virtual string RazonSocial => "RazonSocial";
            public virtual string Referencia => "Referencia";
            public virtual string RegistroPatronal => "RegistroPatronal";
            public virtual string RFC => "RFC";
            public virtual string RiesgoPuesto => "RiesgoPuesto";
            public virtual string SalarioBaseCotApor => "SalarioBaseCotApor";
            public virtual string SalarioDiarioIntegrado => "SalarioDiarioIntegrado";
            public virtual string Serie => "Serie";
            public virtual string Series_Folios => "Series_Folios";
            public virtual string Subtotal => "Subtotal";
            public virtual string Sucursal => "Sucursal";
            public virtual string TipoContrato => "TipoContrato";
            public virtual string TipodeCambio => "TipodeCambio";
            public virtual string TipoHorasExtra => "TipoHorasExtra";
            public virtual string TipoIncapacidad => "TipoIncapacidad";
            public virtual string TipoJornada => "TipoJornada";
            public virtual string TipoMovimiento => "TipoMovimiento";
            public virtual string TipoPercepcion_Deduccion => "TipoPercepcion_Deduccion";
            public virtual string TipoRegimen => "TipoRegimen";
            public virtual string Total => "Total";
            public virtual string Version => "Version";
            public virtual string CuentaBancaria => "CuentaBancaria";
            public virtual string TipoNomina => "TipoNomina";
            public virtual string EmisorCurp => "EmisorCurp";
            public virtual string RfcPatronOrigen => "RfcPatronOrigen";
            public virtual string OrigenRecurso => "OrigenRecurso";
            public virtual string MontoRecursoPropio => "MontoRecursoPropio";
            public virtual string Sindicalizado => "Sindicalizado";
            public virtual string ClaveEntFed => "ClaveEntFed";
            public virtual string SubRFCLabora => "SubRFCLabora";
            public virtual string SubPorcentajeTiempo => "SubPorcentajeTiempo";
            public virtual string AccionValorMercado => "AccionValorMercado";
            public virtual string AccionPrecioAlOtorgarse => "AccionPrecioAlOtorgarse";
            public virtual string JubilacionTotalPagado => "JubilacionTotalPagado";
            public virtual string JubilacionTotalPacialidad => "JubilacionTotalPacialidad";
            public virtual string JubilacionMontoDiario => "JubilacionMontoDiario";
            public virtual string JubilacionIngresoAcumulable => "JubilacionIngresoAcumulable";
            public virtual string JubilacionIngresoNoAcumulable => "JubilacionIngresoNoAcumulable";
            public virtual string SeparacionTotalPagado => "SeparacionTotalPagado";
            public virtual string SeparacionNumAniosServicio => "SeparacionNumAniosServicio";
            public virtual string SeparacionUltimoSueldoMensOrd => "SeparacionUltimoSueldoMensOrd";
            public virtual string SeparacionIngresoAcumulable => "SeparacionIngresoAcumulable";
            public virtual string SeparacionIngresoNoAcumulable => "SeparacionIngresoNoAcumulable";
            public virtual string TipoOtroPago => "TipoOtroPago";
            public virtual string OtroPagoClave => "OtroPagoClave";
            public virtual string OtroPagoConcepto => "OtroPagoConcepto";
            public virtual string OtroPagoImporte => "OtroPagoImporte";
            public virtual string OtroPagoSubsidioCausado => "OtroPagoSubsidioCausado";
            public virtual string CompensacionSaldoAFavor => "CompensacionSaldoAFavor";
            public virtual string CompensacionAnio => "CompensacionAnio";
            public virtual string CompensacionRemanenteSalFav => "CompensacionRemanenteSalFav";
            public virtual string ImporteMonetario => "ImporteMonetario";
            public virtual string DeduccionImporte => "DeduccionImporte";
        }
    }

    /// <summary>Complemento de recepcion de pagos.</summary>
    public class CLS_ComplementosPagosInfo
    {
        /// <summary>Nombres de los campos del libro; cada satelite los cambia por los suyos.</summary>
        public class FieldNames
        {
            public virtual string Id => "NUM_DOC";
            public virtual string Version => "Version";
            public virtual string OperacionId => "OperacionId";
            public virtual string OperacionBookId => "OperacionBookId";
            public virtual string OperacionGenericId => "OperacionGenericId";
        }
    }

    /// <summary>Pago del complemento de recepcion de pagos.</summary>
    public class CLS_Pago
    {
        /// <summary>Nombres de los campos del libro; cada satelite los cambia por los suyos.</summary>
        public class FieldNames
        {
            public virtual string ID => "NUM_DOC";
            public virtual string FechaPago => "FechaPago";
            public virtual string FormaDePagoP => "FormaDePagoP";
            public virtual string MonedaP => "MonedaP";
            public virtual string TipoCambioP => "TipoCambioP";
            public virtual string Monto => "Monto";
            public virtual string NumOperacion => "NumOperacion";
            public virtual string RfcEmisorCtaOrd => "RfcEmisorCtaOrd";
            public virtual string NomBancoOrdExt => "NomBancoOrdExt";
            public virtual string CtaOrdenante => "CtaOrdenante";
            public virtual string RfcEmisorCtaBen => "RfcEmisorCtaBen";
            public virtual string CtaBeneficiario => "CtaBeneficiario";
            public virtual string TipoCadPago => "TipoCadPago";
            public virtual string CertPago => "CertPago";
            public virtual string CadPago => "CadPago";
            public virtual string SelloPago => "SelloPago";
            public virtual string OperacionId => "OperacionId";
            public virtual string RFC => "RFC";
            public virtual string IsGenerated => "IsGenerated";
            public virtual string ComprobanteId => "ComprobanteId";
            public virtual string ComprobanteBookId => "ComprobanteBookId";
        }
    }

    /// <summary>Documento relacionado de un pago.</summary>
    public class CLS_DoctoRelacionado
    {
        /// <summary>Nombres de los campos del libro; cada satelite los cambia por los suyos.</summary>
        public class FieldNames
        {
            public virtual string ID => "NUM_DOC";
            public virtual string IdDocumento => "IdDocumento";
            public virtual string Serie => "Serie";
            public virtual string Folio => "Folio";
            public virtual string MonedaDR => "MonedaDR";
            public virtual string TipoCambioDR => "TipoCambioDR";
            public virtual string MetodoDePagoDR => "MetodoDePagoDR";
            public virtual string NumParcialidad => "NumParcialidad";
            public virtual string ImpSaldoAnt => "ImpSaldoAnt";
            public virtual string ImpPagado => "ImpPagado";
            public virtual string ImpSaldoInsoluto => "ImpSaldoInsoluto";
            public virtual string OperacionId => "OperacionId";
        }
    }

    /// <summary>Impuestos de un pago.</summary>
    public class CLS_Impuestos
    {
        /// <summary>Nombres de los campos del libro; cada satelite los cambia por los suyos.</summary>
        public class FieldNames
        {
            public virtual string ID => "NUM_DOC";
            public virtual string TotalImpuestosRetenidos => "TotalImpuestosRetenidos";
            public virtual string TotalImpuestosTrasladados => "TotalImpuestosTrasladados";
            public virtual string OperacionId => "OperacionId";
        }
    }

    /// <summary>Traslado de los impuestos de un pago.</summary>
    public class CLS_Traslado
    {
        /// <summary>Nombres de los campos del libro; cada satelite los cambia por los suyos.</summary>
        public class FieldNames
        {
            public virtual string ID => "NUM_DOC";
            public virtual string Impuesto => "Impuesto";
            public virtual string TipoFactor => "TipoFactor";
            public virtual string TasaOCuota => "TasaOCuota";
            public virtual string Importe => "Importe";
            public virtual string OperacionId => "OperacionId";
        }
    }

    /// <summary>Retencion de los impuestos de un pago.</summary>
    public class CLS_Retencion
    {
        /// <summary>Nombres de los campos del libro; cada satelite los cambia por los suyos.</summary>
        public class FieldNames
        {
            public virtual string ID => "NUM_DOC";
            public virtual string Impuesto => "Impuesto";
            public virtual string Importe => "Importe";
            public virtual string OperacionId => "OperacionId";
        }
    }
}

namespace LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects.Complementos
{
    /// <summary>Complemento de comercio exterior.</summary>
    public class CLS_ComercioExteriorInfo
    {
        /// <summary>Nombres de los campos del libro; cada satelite los cambia por los suyos.</summary>
        public class FieldNames
        {
            /// <summary>Objeto de base de datos del complemento.</summary>
            public virtual string _DataBaseObjectName_ => "ComercioExterior";
            public virtual string CertificadoOrigen => "CertificadoOrigen";
            public virtual string ClaveDePedimento => "ClaveDePedimento";
            public virtual string Incoterm => "Incoterm";
            public virtual string MotivoTraslado => "MotivoTraslado";
            public virtual string NumCertificadoOrigen => "NumCertificadoOrigen";
            public virtual string NumeroExportadorConfiable => "NumeroExportadorConfiable";
            public virtual string Observaciones => "Observaciones";
            public virtual string OperacionBookId => "OperacionBookId";
            public virtual string OperacionGenericId => "OperacionGenericId";
            public virtual string OperacionId => "OperacionId";
            public virtual string Subdivision => "Subdivision";
            public virtual string TipoCambioUSD => "TipoCambioUSD";
            public virtual string TipoOperacion => "TipoOperacion";
            public virtual string TotalUSD => "TotalUSD";
            public virtual string Version => "Version";
        }
    }

    /// <summary>Mercancia del complemento de comercio exterior.</summary>
    public class CLS_Mercancia
    {
        /// <summary>Nombres de los campos del libro; cada satelite los cambia por los suyos.</summary>
        public class FieldNames
        {
            public virtual string NoIdentificacion => "NoIdentificacion";
            public virtual string FraccionArancelaria => "FraccionArancelaria";
            public virtual string CantidadAduana => "CantidadAduana";
            public virtual string UnidadAduana => "UnidadAduana";
            public virtual string ValorUnitarioAduana => "ValorUnitarioAduana";
            public virtual string ValorDolares => "ValorDolares";
            public virtual string OperacionId => "OperacionId";
        }
    }

    /// <summary>Descripcion especifica de una mercancia.</summary>
    public class CLS_DescripcionEspecifica
    {
        /// <summary>Nombres de los campos del libro; cada satelite los cambia por los suyos.</summary>
        public class FieldNames
        {
            public virtual string Marca => "Marca";
            public virtual string Modelo => "Modelo";
            public virtual string SubModelo => "SubModelo";
            public virtual string NumeroSerie => "NumeroSerie";
            public virtual string OperacionId => "OperacionId";
        }
    }

    /// <summary>Emisor del complemento de comercio exterior.</summary>
    public class CLS_Emisor
    {
        /// <summary>Nombres de los campos del libro; cada satelite los cambia por los suyos.</summary>
        public class FieldNames
        {
            public virtual string Curp => "Curp";
        }
    }

    /// <summary>Propietario de las mercancias.</summary>
    public class CLS_Propietario
    {
        /// <summary>Nombres de los campos del libro; cada satelite los cambia por los suyos.</summary>
        public class FieldNames
        {
            public virtual string PropietarioNumRegIdTrib => "PropietarioNumRegIdTrib";
            public virtual string ResidenciaFiscal => "ResidenciaFiscal";
        }
    }

    /// <summary>Receptor del complemento de comercio exterior.</summary>
    public class CLS_Receptor
    {
        /// <summary>Nombres de los campos del libro; cada satelite los cambia por los suyos.</summary>
        public class FieldNames
        {
            public virtual string Curp => "Curp";
            public virtual string NumRegIdTrib => "NumRegIdTrib";
        }
    }

    /// <summary>Destinatario de las mercancias.</summary>
    public class CLS_Destinatario
    {
        /// <summary>Nombres de los campos del libro; cada satelite los cambia por los suyos.</summary>
        public class FieldNames
        {
            public virtual string NumRegIdTrib => "NumRegIdTrib";
            public virtual string Rfc => "Rfc";
            public virtual string Curp => "Curp";
            public virtual string Nombre => "Nombre";
        }
    }

    /// <summary>Domicilio del emisor.</summary>
    public class CLS_DomicilioEmisor
    {
        /// <summary>Nombres de los campos del libro; cada satelite los cambia por los suyos.</summary>
        public class FieldNames
        {
            public virtual string Calle => "Calle";
            public virtual string NumeroExterior => "NumeroExterior";
            public virtual string NumeroInterior => "NumeroInterior";
            public virtual string Colonia => "Colonia";
            public virtual string Localidad => "Localidad";
            public virtual string Referencia => "Referencia";
            public virtual string Municipio => "Municipio";
            public virtual string Estado => "Estado";
            public virtual string Pais => "Pais";
            public virtual string CodigoPostal => "CodigoPostal";
        }
    }

    /// <summary>Domicilio del receptor.</summary>
    public class CLS_DomicilioReceptor
    {
        /// <summary>Nombres de los campos del libro; cada satelite los cambia por los suyos.</summary>
        public class FieldNames
        {
            public virtual string Calle => "Calle";
            public virtual string NumeroExterior => "NumeroExterior";
            public virtual string NumeroInterior => "NumeroInterior";
            public virtual string Colonia => "Colonia";
            public virtual string Localidad => "Localidad";
            public virtual string Referencia => "Referencia";
            public virtual string Municipio => "Municipio";
            public virtual string Estado => "Estado";
            public virtual string Pais => "Pais";
            public virtual string CodigoPostal => "CodigoPostal";
        }
    }

    /// <summary>Domicilio del destinatario.</summary>
    public class CLS_DomicilioDestinatario
    {
        /// <summary>Nombres de los campos del libro; cada satelite los cambia por los suyos.</summary>
        public class FieldNames
        {
            public virtual string Calle => "Calle";
            public virtual string NumeroExterior => "NumeroExterior";
            public virtual string NumeroInterior => "NumeroInterior";
            public virtual string Colonia => "Colonia";
            public virtual string Localidad => "Localidad";
            public virtual string Referencia => "Referencia";
            public virtual string Municipio => "Municipio";
            public virtual string Estado => "Estado";
            public virtual string Pais => "Pais";
            public virtual string CodigoPostal => "CodigoPostal";
        }
    }
}
