/*
 * Maps receipt record field names to strings in two separate ways: a nested class of string
 * constants naming database columns, and property overrides whose values come from
 * StringResources.a. The constants are fixed when callers compile and are picked by the type name
 * a caller writes. The overrides are picked by virtual dispatch on the runtime object. Each
 * constant has an override of the same name, but neither set is derived from the other, so
 * changing one does not change its partner. Nothing holds state and no call order is required.
 */
using System;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects
{
    /// <summary>
    /// Derives from CLS_ReciboInfo.FieldNames and overrides its name properties, so code holding a
    /// base-typed reference to an instance of this class reads the strings produced here, not the
    /// base ones.
    /// </summary>
    public class CLS_RecbioSATFieldNames : CLS_ReciboInfo.FieldNames

    {

        /// <summary>
        /// The new modifier hides the base class's nested DataBaseFieldNames.
        /// CLS_RecbioSATFieldNames.DataBaseFieldNames.Folio reads the constant below, while
        /// CLS_ReciboInfo.FieldNames.DataBaseFieldNames.Folio still reads the base one. Which one a
        /// caller gets depends only on the type name written in its source, never on an instance,
        /// and the class holds nothing but public string constants.
        /// </summary>
        public new class DataBaseFieldNames
        {

            /// <summary>
            /// Has no SAT suffix, unlike every other constant in this class.
            /// </summary>
            public const string Id = "NUM_DOC";

            /// <summary>
            /// Because these are const, their text is copied into each caller when that caller
            /// compiles. A changed value reaches already compiled callers only after they are
            /// rebuilt. Until then, they keep addressing the old column name.
            /// </summary>
            public const string Series_Folios = "Series_FoliosSAT";

            /// <summary>
            /// Apart from Id and the Jubilacion and Separacion entries further down, each constant
            /// is its member name with SAT appended, as here where IdOperation becomes
            /// IdOperationSAT.
            /// </summary>
            public const string IdOperation = "IdOperationSAT";

            public const string Serie = "SerieSAT";

            public const string Folio = "FolioSAT";

            public const string Sucursal = "SucursalSAT";

            public const string Moneda = "MonedaSAT";

            public const string TipodeCambio = "TipodeCambioSAT";

            public const string Version = "VersionSAT";

            public const string NoControl = "NoControlSAT";

            public const string RFC = "RFCSAT";

            public const string RazonSocial = "RazonSocialSAT";

            public const string Calle = "CalleSAT";

            public const string NoExterior = "NoExteriorSAT";

            public const string NoInterior = "NoInteriorSAT";

            public const string Referencia = "ReferenciaSAT";

            public const string Colonia = "ColoniaSAT";

            public const string Localidad = "LocalidadSAT";

            public const string Municipio = "MunicipioSAT";

            public const string Estado = "EstadoSAT";

            public const string Pais = "PaisSAT";

            public const string CodigoPostal = "CodigoPostalSAT";

            public const string Email = "EmailSAT";

            public const string Subtotal = "SubtotalSAT";

            public const string IVAImporte = "IVAImporteSAT";

            public const string Total = "TotalSAT";

            public const string RegistroPatronal = "RegistroPatronalSAT";

            public const string NumEmpleado = "NumEmpleadoSAT";

            public const string CURP = "CURPSAT";

            public const string TipoRegimen = "TipoRegimenSAT";

            public const string NumSeguridadSocial = "NumSeguridadSocialSAT";

            public const string FechaPago = "FechaPagoSAT";

            public const string FechaInicialPago = "FechaInicialPagoSAT";

            public const string FechaFinalPago = "FechaFinalPagoSAT";

            public const string NumDiasPagados = "NumDiasPagadosSAT";

            public const string Departamento = "DepartamentoSAT";

            public const string CLABE = "CLABESAT";

            public const string Banco = "BancoSAT";

            public const string FechaInicioRelLaboral = "FechaInicioRelLaboralSAT";

            public const string Antiguedad = "AntiguedadSAT";

            public const string Puesto = "PuestoSAT";

            public const string TipoContrato = "TipoContratoSAT";

            public const string TipoJornada = "TipoJornadaSAT";

            public const string PeriodicidadPago = "PeriodicidadPagoSAT";

            public const string SalarioBaseCotApor = "SalarioBaseCotAporSAT";

            public const string RiesgoPuesto = "RiesgoPuestoSAT";

            public const string SalarioDiarioIntegrado = "SalarioDiarioIntegradoSAT";

            public const string TipoMovimiento = "TipoMovimientoSAT";

            /// <summary>
            /// The underscore in the member name is kept unchanged in the column text.
            /// </summary>
            public const string TipoPercepcion_Deduccion = "TipoPercepcion_DeduccionSAT";

            public const string Clave = "ClaveSAT";

            public const string Concepto = "ConceptoSAT";

            public const string ImporteGravado = "ImporteGravadoSAT";

            public const string ImporteExento = "ImporteExentoSAT";

            public const string DiasIncapacidad = "DiasIncapacidadSAT";

            public const string TipoIncapacidad = "TipoIncapacidadSAT";

            public const string DescuentoIncapacidad = "DescuentoIncapacidadSAT";

            public const string DiasHorasExtra = "DiasHorasExtraSAT";

            public const string TipoHorasExtra = "TipoHorasExtraSAT";

            public const string HorasExtra = "HorasExtraSAT";

            public const string ImportePagadoHorasExtra = "ImportePagadoHorasExtraSAT";

            public const string Procesado = "ProcesadoSAT";

            public const string IdBitacora = "IdBitacoraSAT";

            public const string ErrorMessage = "ErrorMessageSAT";

            public const string MetodoPago = "MetodoPagoSAT";

            public const string CondicionesDePago = "CondicionesDePagoSAT";

            public const string FormaPago = "FormaPagoSAT";

            public const string ClaveNomina = "ClaveNominaSAT";

            public const string ConceptoPago = "ConceptoPagoSAT";

            public const string ComprobanteId = "ComprobanteIdSAT";

            public const string ComprobanteBookId = "ComprobanteBookIdSAT";

            public const string IsCanceled = "IsCanceledSAT";

            public const string IsInGuardata = "IsInGuardataSAT";

            #region "Datos para Recibos de Nómina 1.2"

            /// <summary>
            /// The constants from here to the end of the nested class form the group the region
            /// label names. They follow the same member name plus SAT rule, except for the
            /// Jubilacion and Separacion entries.
            /// </summary>
            public const string CuentaBancaria = "CuentaBancariaSAT";

            public const string TipoNomina = "TipoNominaSAT";

            public const string EmisorCurp = "EmisorCurpSAT";

            public const string RfcPatronOrigen = "RfcPatronOrigenSAT";

            public const string OrigenRecurso = "OrigenRecursoSAT";

            public const string MontoRecursoPropio = "MontoRecursoPropioSAT";

            public const string Sindicalizado = "SindicalizadoSAT";

            public const string ClaveEntFed = "ClaveEntFedSAT";

            public const string SubRFCLabora = "SubRFCLaboraSAT";

            public const string SubPorcentajeTiempo = "SubPorcentajeTiempoSAT";

            public const string AccionValorMercado = "AccionValorMercadoSAT";

            public const string AccionPrecioAlOtorgarse = "AccionPrecioAlOtorgarseSAT";

            /// <summary>
            /// The Jubilacion entries map to columns with a shortened Jub prefix. Searching the
            /// schema by member name will not find them, so search by the string value.
            /// </summary>
            public const string JubilacionTotalPagado = "JubTotalPagadoSAT";

            /// <summary>
            /// The member name reads Pacialidad while the column text reads Parcialidad, so code
            /// and schema have to be searched with each spelling separately.
            /// </summary>
            public const string JubilacionTotalPacialidad = "JubTotalParcialidadSAT";

            public const string JubilacionMontoDiario = "JubMontoDiarioSAT";

            public const string JubilacionIngresoAcumulable = "JubIngresoAcumulableSAT";

            public const string JubilacionIngresoNoAcumulable = "JubIngresoNoAcumulableSAT";

            /// <summary>
            /// The Separacion entries likewise use a shortened Sep prefix in their column names.
            /// </summary>
            public const string SeparacionTotalPagado = "SepTotalPagadoSAT";

            public const string SeparacionNumAniosServicio = "SepNumAniosServicioSAT";

            public const string SeparacionUltimoSueldoMensOrd = "SepUltimoSueldoMensOrdSAT";

            public const string SeparacionIngresoAcumulable = "SepIngresoAcumulableSAT";

            public const string SeparacionIngresoNoAcumulable = "SepIngresoNoAcumulableSAT";

            public const string TipoOtroPago = "TipoOtroPagoSAT";

            public const string OtroPagoClave = "OtroPagoClaveSAT";

            public const string OtroPagoConcepto = "OtroPagoConceptoSAT";

            public const string OtroPagoImporte = "OtroPagoImporteSAT";

            public const string OtroPagoSubsidioCausado = "OtroPagoSubsidioCausadoSAT";

            public const string CompensacionSaldoAFavor = "CompensacionSaldoAFavorSAT";

            public const string CompensacionAnio = "CompensacionAnioSAT";

            public const string CompensacionRemanenteSalFav = "CompensacionRemanenteSalFavSAT";

            public const string ImporteMonetario = "ImporteMonetarioSAT";

            public const string DeduccionImporte = "DeduccionImporteSAT";

            #endregion


        }

        /// <summary>
        /// Each override is an expression-bodied getter, so StringResources.a runs with its fixed
        /// integer on every read and the result is not kept. Reading the same name inside a loop
        /// makes one call per iteration, not one call overall.
        /// </summary>
        public override string Antiguedad => StringResources.a(87573593);

        /// <summary>
        /// The overrides are ordered roughly alphabetically by member name, unlike the constants
        /// above, so pair an override with its constant by name, not by position.
        /// </summary>
        public override string Banco => StringResources.a(87573616);

        public override string Calle => StringResources.a(87573507);

        public override string CLABE => StringResources.a(87573522);

        public override string Clave => StringResources.a(87573549);

        public override string ClaveNomina => StringResources.a(87572861);

        public override string CodigoPostal => StringResources.a(87573559);

        public override string Colonia => StringResources.a(87574468);

        public override string ComprobanteBookId => StringResources.a(87573770);

        public override string ComprobanteId => StringResources.a(87573871);

        public override string Concepto => StringResources.a(87574506);

        public override string ConceptoPago => StringResources.a(87572743);

        public override string CondicionesDePago => StringResources.a(87604898);

        public override string CURP => StringResources.a(87574500);

        public override string Departamento => StringResources.a(87574414);

        public override string DescuentoIncapacidad => StringResources.a(87579377);

        public override string DiasHorasExtra => StringResources.a(87579289);

        public override string DiasIncapacidad => StringResources.a(87579302);

        public override string Email => StringResources.a(87574425);

        public override string ErrorMessage => StringResources.a(87572913);

        public override string Estado => StringResources.a(87574441);

        public override string FechaFinalPago => StringResources.a(87573704);

        public override string FechaInicialPago => StringResources.a(87573718);

        public override string FechaInicioRelLaboral => StringResources.a(87573745);

        public override string FechaPago => StringResources.a(87573636);

        public override string Folio => StringResources.a(87609684);

        public override string FormaPago => StringResources.a(87572840);

        public override string HorasExtra => StringResources.a(87579210);

        /// <summary>
        /// This Id property and DataBaseFieldNames.Id are separate members. The constant is the
        /// fixed column name, while this getter returns whatever its StringResources.a call gives,
        /// and nothing in this class ties the two values together.
        /// </summary>
        public override string Id => StringResources.a(87609713);

        public override string IdBitacora => StringResources.a(87573828);

        public override string IdOperation => StringResources.a(87572891);

        public override string ImporteExento => StringResources.a(87579229);

        public override string ImporteGravado => StringResources.a(87579237);

        public override string ImportePagadoHorasExtra => StringResources.a(87579162);

        public override string IsCanceled => StringResources.a(87573790);

        public override string IsInGuardata => StringResources.a(87573792);

        public override string IVAImporte => StringResources.a(87579182);

        public override string Localidad => StringResources.a(87574460);

        public override string MetodoPago => StringResources.a(87572805);

        public override string Moneda => StringResources.a(87614266);

        public override string Municipio => StringResources.a(87574339);

        public override string NoControl => StringResources.a(87574358);

        public override string NoExterior => StringResources.a(87574394);

        public override string NoInterior => StringResources.a(87572911);

        public override string NumDiasPagados => StringResources.a(87579190);

        public override string NumSeguridadSocial => StringResources.a(87574315);

        public override string NumEmpleado => StringResources.a(87574287);

        public override string Pais => StringResources.a(87574309);

        public override string PeriodicidadPago => StringResources.a(87574211);

        public override string Procesado => StringResources.a(87573936);

        public override string Puesto => StringResources.a(87574227);

        public override string RazonSocial => StringResources.a(87574244);

        public override string Referencia => StringResources.a(87574152);

        public override string RegistroPatronal => StringResources.a(87574207);

        public override string RFC => StringResources.a(87574088);

        public override string RiesgoPuesto => StringResources.a(87574098);

        public override string SalarioBaseCotApor => StringResources.a(87573970);

        public override string SalarioDiarioIntegrado => StringResources.a(87574002);

        public override string Serie => StringResources.a(87609703);

        public override string Series_Folios => StringResources.a(87572782);

        public override string Subtotal => StringResources.a(87614250);

        public override string Sucursal => StringResources.a(87574112);

        public override string TipoContrato => StringResources.a(87574026);

        public override string TipodeCambio => StringResources.a(87573892);

        public override string TipoHorasExtra => StringResources.a(87574034);

        public override string TipoIncapacidad => StringResources.a(87573933);

        public override string TipoJornada => StringResources.a(87574055);

        public override string TipoMovimiento => StringResources.a(87572943);

        public override string TipoPercepcion_Deduccion => StringResources.a(87572973);

        public override string TipoRegimen => StringResources.a(87572982);

        public override string Total => StringResources.a(87609832);

        public override string Version => StringResources.a(87609817);
        #region "Datos para Recibos de Nómina 1.2"

        /// <summary>
        /// Overrides for the same region group as the constants. Every member here has a same-named
        /// constant inside DataBaseFieldNames, and the reverse holds too.
        /// </summary>
        public override string CuentaBancaria => StringResources.a(87573601);

        public override string TipoNomina => StringResources.a(87572657);

        public override string EmisorCurp => StringResources.a(87572653);

        public override string RfcPatronOrigen => StringResources.a(87574161);

        public override string OrigenRecurso => StringResources.a(87573685);

        public override string MontoRecursoPropio => StringResources.a(87579351);

        public override string Sindicalizado => StringResources.a(87572633);

        public override string ClaveEntFed => StringResources.a(87572726);

        public override string SubRFCLabora => StringResources.a(87572717);

        public override string SubPorcentajeTiempo => StringResources.a(87579339);

        public override string AccionValorMercado => StringResources.a(87579438);

        public override string AccionPrecioAlOtorgarse => StringResources.a(87579394);

        public override string JubilacionTotalPagado => StringResources.a(87579501);

        public override string JubilacionTotalPacialidad => StringResources.a(87579461);

        public override string JubilacionMontoDiario => StringResources.a(87579576);

        public override string JubilacionIngresoAcumulable => StringResources.a(87579536);

        public override string JubilacionIngresoNoAcumulable => StringResources.a(87579638);

        public override string SeparacionTotalPagado => StringResources.a(87579606);

        public override string SeparacionNumAniosServicio => StringResources.a(87579598);

        public override string SeparacionUltimoSueldoMensOrd => StringResources.a(87578669);

        public override string SeparacionIngresoAcumulable => StringResources.a(87578637);

        public override string SeparacionIngresoNoAcumulable => StringResources.a(87578723);

        public override string TipoOtroPago => StringResources.a(87572699);

        public override string OtroPagoClave => StringResources.a(87572785);

        public override string OtroPagoConcepto => StringResources.a(87573666);

        public override string OtroPagoImporte => StringResources.a(87578691);

        public override string OtroPagoSubsidioCausado => StringResources.a(87578810);

        public override string CompensacionSaldoAFavor => StringResources.a(87578757);

        public override string CompensacionAnio => StringResources.a(87578852);

        public override string CompensacionRemanenteSalFav => StringResources.a(87578846);

        public override string ImporteMonetario => StringResources.a(87578911);

        /// <summary>
        /// The constants and overrides currently pair one to one by name across the whole class.
        /// Adding a member to one set without the other breaks that pairing for code that looks a
        /// name up in both.
        /// </summary>
        public override string DeduccionImporte => StringResources.a(87578917);

        #endregion


    }
}
