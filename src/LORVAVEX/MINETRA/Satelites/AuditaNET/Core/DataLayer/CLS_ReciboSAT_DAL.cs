/*
 * Builds one-row DataTables that hold a payroll receipt read from a CFDI voucher and its payroll
 * complement, in either the 1.2 or the 1.1 complement layout, and links a payroll key to stored
 * documents in the database. Both fill methods start from the same empty column set made by
 * CreateSchema, fill one row and return the table. Fields the source leaves out are written as
 * empty strings, zeros or fixed dates. The update method resolves header table names and a book id
 * through CLS_MAESTRA, then sends two UPDATE statements in one call on the instance connection
 * string.
 */
using CFDLib;
using CFDLib.Entities;
using CFDLib.Entities.Complementos.Nomina12;
using LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer;
using LORVAVEX.PROCNASA;
using LORVAVEX.PROCNASA.DataAccess;
using LORVAVEX.PROCNASA.GLOBAL;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.BusinessObjects;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.DataLayer;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects.cfdv3_2;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.DataLayer.SAT;
using System;
using System.Data;
using System.Windows.Forms;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects;


namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer
{
	/// <summary>
	/// Data-access class for the receipt book named by BookName, built on CLS_ReciboDAL. Apart from
	/// the connection string, its only state is the header table name that
	/// ActualizarComprobanteIdXUUID looks up.
	/// </summary>
	public class CLS_ReciboSAT_DAL : CLS_ReciboDAL 
	{
		#region "Attributes"
		/// <summary>
		/// Field-name set handed out through the FieldName override; the override returns it as
		/// CLS_ReciboInfo.FieldNames, so this type derives from that class.
		/// </summary>
		CLS_RecbioSATFieldNames FNCLS_ReciboSAT = new CLS_RecbioSATFieldNames();
        /// <summary>
        /// Stays empty until ActualizarComprobanteIdXUUID runs, which replaces it with the header
        /// table of BookName on every call.
        /// </summary>
        string HeaderTableName = string.Empty; 
		 #endregion


		#region "Constructor and destructor"

		/// <summary>
		/// Constructor of the class
		/// </summary>
		public CLS_ReciboSAT_DAL()
		{
			// The global connection string is taken only when it is non-empty; otherwise the value
			// left by the base class is kept.
			if (!string.IsNullOrEmpty(LORVAVEX.PROCNASA.GLOBAL.CONFIG.SystemConnectionString)) {
				ConnectionString = LORVAVEX.PROCNASA.GLOBAL.CONFIG.SystemConnectionString;
			}
		}
		#endregion
		#region "public methods"

		#region "Public Properties"

		/// <summary>
		/// Gets the Book Name to be filled
		/// </summary>		
		public override string BookName {
			// This literal is also what ActualizarComprobanteIdXUUID passes to resolve its header
			// table, so both table lookups in that method name the same book.
			get { return "CFDIIMPRSAT-INGRESO"; }
		}

		/// <summary>
		/// Returns the Field Name class
		/// </summary>
		public override CLS_ReciboInfo.FieldNames FieldName {
			// Returns the instance created with the object, so every call hands back the same
			// field-name object.
			get { return FNCLS_ReciboSAT; }
		}
        #endregion
   
        /// <summary>
        /// Points rows of this book that carry the given payroll key at a live document in the same
        /// book and clears their cancelled state, then stores the uuid as the voucher id on
        /// matching rows of the CFD-INGRESOS book. Both statements go to the database in one
        /// ExecuteNonQuery call.
        /// </summary>
        public void ActualizarComprobanteIdXUUID(string claveNomina, string uuid)
        {
            // The lookup object must use this instance's connection string so the names it
            // resolves come from the same database that the UPDATE runs against.
            CLS_MAESTRA oMaster= new CLS_MAESTRA() { ConnectionString = this.ConnectionString };
            // Resolved from BookName and kept in the field; this gives the same table as tableName
            // two lines below, so the first UPDATE reads and writes one table.
            HeaderTableName = oMaster.GetHeaderTableName(this.BookName);
            string tableNameCmp = oMaster.GetHeaderTableName("CFD-INGRESOS");
            string tableName = oMaster.GetHeaderTableName("CFDIIMPRSAT-INGRESO");
            // The book id restricts the subquery to rows of this book, in case the header table
            // also holds rows of other books.
            int bookId = oMaster.GetBookIdbyTableName(tableName);

            // In the first statement, {3} fills in claveNomina both as the receipt number searched
            // in the subquery and as the key of the rows updated. TOP 1 has no ORDER BY, so when
            // several uncancelled rows match, any one of them may supply the id; with none,
            // uidDocInv becomes NULL. The second statement puts the uuid into c_idcomprobante.
            // Each value passes through sqlEscape before it is placed between quotes.
            SqlHelper.ExecuteNonQuery( 
            string.Format("UPDATE {0} SET uidDocInv = (SELECT TOP 1 iddoc FROM {1} WHERE bookid ={2} AND c_numrecibono = '{3}' AND fachacancelacion IS NULL), cancelado = 0, docdateofcancel = NULL WHERE c_cvenomina ='{3}' ;", HeaderTableName, tableName, bookId, LORVAVEX.PROCNASA.Funciones.sqlEscape(claveNomina), LORVAVEX.PROCNASA.Funciones.sqlEscape(uuid))
                + " " + string.Format("UPDATE {0} SET c_idcomprobante = '{2}' WHERE c_cvenomina = '{1}';", tableNameCmp, LORVAVEX.PROCNASA.Funciones.sqlEscape(claveNomina), LORVAVEX.PROCNASA.Funciones.sqlEscape(uuid)), 
            this.ConnectionString);
        }

        /// <summary>
        /// Maps a payroll 1.2 complement and its voucher to one row. Emisor, EntidadSNCF and
        /// Receptor may be null and then give blanks. Comprobante, its Receptor and Domicilio, the
        /// first concept and UUID are read without checks and must be present.
        /// </summary>
        public DataTable FillRecibo12SAT(CFDLib.Entities.Complementos.Nomina12.NominaEntity Nomina, LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects.cfdv3_2.Comprobante Comprobante, string UUID)
        {
            // Columns are added by name only, so they take the default string DataType, and any
            // column not set below stays DBNull.
            DataTable DT = CreateSchema();

            DataRow DRow = DT.NewRow();

            DateTime MiFecha = Nomina.FechaPago;
            MiFecha.ToString(String.Empty);
            DRow["c_Version"] = Nomina.Version;
            DRow["c_TipoNomina"] = Nomina.TipoNomina;
            // A payment date with a year before 1753 becomes DateTime.MinValue; the two period
            // dates below follow the same rule.
            DRow["d_FechaNomina"] = ((MiFecha.Year < 1753) ? DateTime.MinValue : Nomina.FechaPago);
            DRow["d_FechaInicialPago"] = ((Nomina.FechaInicialPago.Year < 1753 ) ? DateTime.MinValue : Nomina.FechaInicialPago);
            DRow["d_FechaFinalPago"]   = ((Nomina.FechaFinalPago.Year < 1753) ? DateTime.MinValue : Nomina.FechaFinalPago);
            DRow["c_NumDiasPagados"] = Nomina.NumDiasPagados;

            // With no Emisor, all employer fields are blanked and the own-resource amount is set
            // to zero, so the row never holds DBNull for them.
            if (Nomina.Emisor != null)
            {
                DRow["c_CURPEmp"] = (string.IsNullOrEmpty(Nomina.Emisor.Curp) ? string.Empty : Nomina.Emisor.Curp);
                DRow["c_RegEmp"] = (string.IsNullOrEmpty(Nomina.Emisor.RegistroPatronal) ? string.Empty : Nomina.Emisor.RegistroPatronal); 
                DRow["c_RfcEmp"] = (string.IsNullOrEmpty(Nomina.Emisor.RfcPatronOrigen) ? string.Empty : Nomina.Emisor.RfcPatronOrigen); 
                
                // EntidadSNCF is optional inside Emisor; when it is missing, the resource origin
                // is blank and its amount is 0.
                if (Nomina.Emisor.EntidadSNCF != null)
                {
                    DRow["c_Origenrecurso"] = (string.IsNullOrEmpty(Nomina.Emisor.EntidadSNCF.OrigenRecurso) ? string.Empty : Nomina.Emisor.EntidadSNCF.OrigenRecurso);
                    DRow["c_MontoRecursoPropio"] = Nomina.Emisor.EntidadSNCF.MontoRecursoPropio; 
                } else {
                    DRow["c_Origenrecurso"] = string.Empty;
                    DRow["c_MontoRecursoPropio"] = 0; 
                }
            } else {
                DRow["c_CURPEmp"] = string.Empty;
                DRow["c_RegEmp"] = string.Empty; 
                DRow["c_RfcEmp"] = string.Empty; 
                DRow["c_Origenrecurso"] = string.Empty; 
                DRow["c_MontoRecursoPropio"] = 0;
            }

            // Each optional Receptor string goes through IsNullOrEmpty, so null and empty both end
            // up as an empty string.
            if (Nomina.Receptor != null)
            {
                DRow["c_CURPReceptor"] = (string.IsNullOrEmpty(Nomina.Receptor.Curp) ? string.Empty : Nomina.Receptor.Curp);
                DRow["c_NSS"] = (string.IsNullOrEmpty(Nomina.Receptor.NumSeguridadSocial) ? string.Empty : Nomina.Receptor.NumSeguridadSocial);
                DRow["d_FechaIniRelLab"]    = ((Nomina.Receptor.FechaInicioRelLaboral.Year == 1) ? new DateTime(1754,1,1) : Nomina.Receptor.FechaInicioRelLaboral);
                DRow["c_Antiguedad"]        = (string.IsNullOrEmpty(Nomina.Receptor.Antigüedad) ? string.Empty : Nomina.Receptor.Antigüedad);
                DRow["c_TipoContrato"]      = (string.IsNullOrEmpty(Nomina.Receptor.TipoContrato) ? string.Empty : Nomina.Receptor.TipoContrato);
                DRow["c_Sindicalizado"]     = (string.IsNullOrEmpty(Nomina.Receptor.Sindicalizado) ? string.Empty : Nomina.Receptor.Sindicalizado);
                DRow["c_TipoJornada"]       = (string.IsNullOrEmpty(Nomina.Receptor.TipoJornada) ? string.Empty : Nomina.Receptor.TipoJornada);
                DRow["c_TipoRegimen"]       = (string.IsNullOrEmpty(Nomina.Receptor.TipoRegimen) ? string.Empty : Nomina.Receptor.TipoRegimen);
                DRow["c_NumEmpleado"]       = (string.IsNullOrEmpty(Nomina.Receptor.NumEmpleado) ? string.Empty : Nomina.Receptor.NumEmpleado);
                DRow["c_Departamento"]      = (string.IsNullOrEmpty(Nomina.Receptor.Departamento) ? string.Empty : Nomina.Receptor.Departamento);
                DRow["c_Puesto"]            = (string.IsNullOrEmpty(Nomina.Receptor.Puesto) ? string.Empty : Nomina.Receptor.Puesto);
                DRow["c_RiesgoPuesto"]      = (string.IsNullOrEmpty(Nomina.Receptor.RiesgoPuesto) ? string.Empty : Nomina.Receptor.RiesgoPuesto);
                DRow["c_PeriodicidadPago"]  = (string.IsNullOrEmpty(Nomina.Receptor.PeriodicidadPago) ? string.Empty : Nomina.Receptor.PeriodicidadPago);
                DRow["c_Banco"]             = (string.IsNullOrEmpty(Nomina.Receptor.Banco) ? string.Empty : Nomina.Receptor.Banco);
                DRow["c_CuentaBancaria"]    = (string.IsNullOrEmpty(Nomina.Receptor.CuentaBancaria) ? string.Empty : Nomina.Receptor.CuentaBancaria);
                DRow["c_SalarioBaseCotApor"] = Nomina.Receptor.SalarioBaseCotApor;
                DRow["c_SalaarioDiarioInt"] = Nomina.Receptor.SalarioDiarioIntegrado;
                DRow["c_ClaveEntFed"]       = (string.IsNullOrEmpty(Nomina.Receptor.ClaveEntFed) ? string.Empty : Nomina.Receptor.ClaveEntFed);  
                // Both branches set these two fields to fixed values; the complement is not read
                // for them.
                DRow["c_SalarioBase"]       = string.Empty;
                DRow["c_SalarioMensualErog"] = 0;
            }
            else
            {
                DRow["c_CURPReceptor"] = string.Empty;
                DRow["c_NSS"] = string.Empty;
                DRow["d_FechaIniRelLab"] = DateTime.MinValue;  
                DRow["c_Antiguedad"]        = string.Empty;
                DRow["c_TipoContrato"]      = string.Empty;
                DRow["c_Sindicalizado"]     = string.Empty;
                DRow["c_TipoJornada"]       = string.Empty;
                DRow["c_TipoRegimen"]       = string.Empty;
                DRow["c_NumEmpleado"]       = string.Empty;
                DRow["c_Departamento"]      = string.Empty;
                DRow["c_Puesto"]            = string.Empty;
                DRow["c_RiesgoPuesto"]      = string.Empty;
                DRow["c_PeriodicidadPago"]  = string.Empty;
                DRow["c_Banco"]             = string.Empty;
                DRow["c_CuentaBancaria"]    = string.Empty;
                DRow["c_SalarioBaseCotApor"] = 0;
                DRow["c_SalaarioDiarioInt"] = 0;
                DRow["c_ClaveEntFed"]       = string.Empty;  
                DRow["c_SalarioBase"]       = string.Empty;
                DRow["c_SalarioMensualErog"] = 0;
                DRow["c_SalaarioDiarioInt"] = 0;
                DRow["c_ClaveEntFed"]       = string.Empty; 
            }
            // The receipt number joins serie and folio with no separator: serie "A" and folio
            // "123" give "A123".
            DRow["c_NumRecibo"] = Comprobante.serie + Comprobante.folio;
            DRow["folio"] = Comprobante.folio;
            DRow["serie"] = Comprobante.serie;
            DRow["c_noCertificado"] = 1;
            DRow["c_Moneda"]     = Comprobante.Moneda;
            // A null exchange rate is stored as zero; otherwise it is converted to decimal, so a
            // non-numeric value throws here.
            DRow["c_TipCamb"] = ((Comprobante.TipoCambio == null) ? decimal.Zero : System.Convert.ToDecimal(Comprobante.TipoCambio));
            DRow["c_Regimen"] = string.Empty;
            // Some voucher text fields go through sqlEscape before they are stored in the row;
            // others, such as rfc, noExterior and codigoPostal, are copied as they come.
            DRow["c_MetPago"] = LORVAVEX.PROCNASA.Funciones.sqlEscape(Comprobante.metodoDePago);  
            DRow["c_CondicionesDePago"] = LORVAVEX.PROCNASA.Funciones.sqlEscape(Comprobante.condicionesDePago);
            DRow["c_FormaPago"] = LORVAVEX.PROCNASA.Funciones.sqlEscape(Comprobante.formaDePago);  
            DRow["c_RfcReceptor"]    = Comprobante.Receptor.rfc;
            DRow["c_NombreReceptor"] = LORVAVEX.PROCNASA.Funciones.sqlEscape(Comprobante.Receptor.nombre);
            
            DRow["c_CalleReceptor"]         = LORVAVEX.PROCNASA.Funciones.sqlEscape(Comprobante.Receptor.Domicilio.calle);
            DRow["c_NoExtReceptor"]         = Comprobante.Receptor.Domicilio.noExterior;
            DRow["c_NoIntReceptor"]         = Comprobante.Receptor.Domicilio.noInterior;
            DRow["c_RefReceptor"]           = LORVAVEX.PROCNASA.Funciones.sqlEscape(Comprobante.Receptor.Domicilio.referencia);
            DRow["c_ColoniaReceptor"]       = LORVAVEX.PROCNASA.Funciones.sqlEscape(Comprobante.Receptor.Domicilio.colonia);
            DRow["c_LocalidadReceptor"]     = LORVAVEX.PROCNASA.Funciones.sqlEscape(Comprobante.Receptor.Domicilio.localidad);
            DRow["c_MunicipioReceptor"]     = LORVAVEX.PROCNASA.Funciones.sqlEscape(Comprobante.Receptor.Domicilio.municipio);
            DRow["c_EstadoReceptor"]        = Comprobante.Receptor.Domicilio.estado;
            DRow["c_PaisReceptor"]          = Comprobante.Receptor.Domicilio.pais;
            DRow["c_CPReceptor"]            = Comprobante.Receptor.Domicilio.codigoPostal;
            DRow["c_usocfdireceptor"]       = string.Empty;
            
            // Subtotal is perceptions plus other payments: 10000 + 500 gives 10500.
            DRow["c_SubTotal"]  = Nomina.TotalPercepciones + Nomina.TotalOtrosPagos;
            DRow["c_DescuentosTotal"]   = 0;
            DRow["c_totImpuestosTrasladados"] = "0.00";
            // Net total subtracts deductions: 10000 − 1500 + 500 gives 9000. Discounts and
            // transferred taxes are fixed at zero just above.
            DRow["c_Total"] = Nomina.TotalPercepciones - Nomina.TotalDeducciones + Nomina.TotalOtrosPagos;
            // Reads the first concept, so a voucher with no concepts throws at this line.
            DRow["c_Desc1"] = LORVAVEX.PROCNASA.Funciones.sqlEscape(Comprobante.Conceptos[0].descripcion);
            // Builds a query string from the receiver RFC, the employee number (empty when
            // Receptor is null), both period dates as dd/MM/yyyy, the UUID with dots removed and
            // the first concept description with '?' removed. UUID and that description must not
            // be null, or Replace throws.
            DRow["c_Desc2"] = string.Format("?re={0}&nu={1}&fe={2}&fe2={3}&id={4}&Descripcion={5}", Comprobante.Receptor.rfc, (Nomina.Receptor == null ? string.Empty : Nomina.Receptor.NumEmpleado), Nomina.FechaInicialPago.ToString("dd/MM/yyyy"), Nomina.FechaFinalPago.ToString("dd/MM/yyyy"), UUID.Replace(".",string.Empty), Comprobante.Conceptos[0].descripcion.Replace("?",string.Empty));
            // These relation, encoding and QR columns are set to empty strings and are not filled
            // from the voucher.
            DRow["c_CfdRelacPago"]     = "";
            DRow["c_CfdRelacReciboAnt"]     = "";
            DRow["c_CfdRelac"]     = "";
            DRow["c_cfdEncode"]     = "";
            DRow["c_cfdEncodeQr"]     = "";
            DRow["c_cfdXMLQr"]     = "";
            DRow["c_conceptosPP"]     = "";
            // Only the new row is added, so the caller always gets a table with exactly one row.
            DT.Rows.Add(DRow);

            return DT;
        }

        /// <summary>
        /// Maps a payroll 1.1 complement and its voucher to the same column set used by
        /// FillRecibo12SAT. The 1.1 entity carries the employee fields directly, so this method has
        /// no null checks for them. Columns that only 1.2 fills, such as c_TipoNomina, c_RfcEmp and
        /// c_CuentaBancaria, stay DBNull here.
        /// </summary>
        public DataTable FillRecibo11SAT(CFDLib.Entities.NominaEntity Nomina11, LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects.cfdv3_2.Comprobante Comprobante, string UUID)
        {
            DataTable DT = CreateSchema();

            DataRow DRow = DT.NewRow();

            DateTime MiMinDate = new DateTime(1754, 1, 1, 12, 00, 00);

            DRow["c_Version"] = Nomina11.Version;
            DRow["c_NumRecibo"] = Comprobante.serie + Comprobante.folio;
            DRow["folio"] = Comprobante.folio;
            DRow["serie"] =  Comprobante.serie;
            DRow["c_noCertificado"] = 1;
            // Unlike the 1.2 method, currency, state and country go through sqlEscape here as
            // well.
            DRow["c_Moneda"] = LORVAVEX.PROCNASA.Funciones.sqlEscape(Comprobante.Moneda);
            DRow["c_TipCamb"] = ((Comprobante.TipoCambio == null) ? decimal.Zero : System.Convert.ToDecimal(Comprobante.TipoCambio));
            DRow["c_Regimen"] = string.Empty;
            DRow["c_MetPago"] = LORVAVEX.PROCNASA.Funciones.sqlEscape(Comprobante.metodoDePago);  
            DRow["c_CondicionesDePago"] = LORVAVEX.PROCNASA.Funciones.sqlEscape(Comprobante.condicionesDePago);
            DRow["c_FormaPago"] = LORVAVEX.PROCNASA.Funciones.sqlEscape(Comprobante.formaDePago);  
            DRow["c_RfcReceptor"]    = Comprobante.Receptor.rfc;
            DRow["c_NombreReceptor"] = LORVAVEX.PROCNASA.Funciones.sqlEscape(Comprobante.Receptor.nombre);
            
            DRow["c_CalleReceptor"]         = LORVAVEX.PROCNASA.Funciones.sqlEscape(Comprobante.Receptor.Domicilio.calle);
            DRow["c_NoExtReceptor"]         = Comprobante.Receptor.Domicilio.noExterior;
            DRow["c_NoIntReceptor"]         = Comprobante.Receptor.Domicilio.noInterior;
            DRow["c_RefReceptor"]           = LORVAVEX.PROCNASA.Funciones.sqlEscape(Comprobante.Receptor.Domicilio.referencia);
            DRow["c_ColoniaReceptor"]       = LORVAVEX.PROCNASA.Funciones.sqlEscape(Comprobante.Receptor.Domicilio.colonia);
            DRow["c_LocalidadReceptor"]     = LORVAVEX.PROCNASA.Funciones.sqlEscape(Comprobante.Receptor.Domicilio.localidad);
            DRow["c_MunicipioReceptor"]     = LORVAVEX.PROCNASA.Funciones.sqlEscape(Comprobante.Receptor.Domicilio.municipio);
            DRow["c_EstadoReceptor"]        = LORVAVEX.PROCNASA.Funciones.sqlEscape(Comprobante.Receptor.Domicilio.estado);
            DRow["c_PaisReceptor"]          = LORVAVEX.PROCNASA.Funciones.sqlEscape(Comprobante.Receptor.Domicilio.pais);
            DRow["c_CPReceptor"]            = Comprobante.Receptor.Domicilio.codigoPostal;
            DRow["c_usocfdireceptor"]       = string.Empty;
            
            // Subtotal is exempt plus taxed perceptions, with a missing Percepciones entity
            // counted as zero: 2000 + 8000 gives 10000.
            DRow["c_SubTotal"] = (((Nomina11.PercepcionesEntity != null) ? Nomina11.PercepcionesEntity.TotalExento : decimal.Zero) + ((Nomina11.PercepcionesEntity != null) ? Nomina11.PercepcionesEntity.TotalGravado : decimal.Zero));
            DRow["c_totImpuestosTrasladados"] = "0.00";
            // Total takes away exempt and taxed deductions as well: 10000 − 300 − 1200 gives 8500.
            // With no Deducciones entity it equals the subtotal.
            DRow["c_Total"] = (((Nomina11.PercepcionesEntity != null) ? Nomina11.PercepcionesEntity.TotalExento : decimal.Zero) + ((Nomina11.PercepcionesEntity != null) ? Nomina11.PercepcionesEntity.TotalGravado : decimal.Zero) - ((Nomina11.DeduccionesEntity != null) ? Nomina11.DeduccionesEntity.TotalExento : decimal.Zero)
                                                            - ((Nomina11.DeduccionesEntity != null) ? Nomina11.DeduccionesEntity.TotalGravado : decimal.Zero));
            DRow["c_Desc1"] = LORVAVEX.PROCNASA.Funciones.sqlEscape(Comprobante.Conceptos[0].descripcion);
            // From here on, values are copied from the 1.1 entity as they are, with no
            // empty-string substitution, so a null property becomes DBNull in the row.
            DRow["c_RegEmp"] = Nomina11.RegistroPatronal;
            DRow["c_NumEmpleado"] = Nomina11.NumEmpleado;
            DRow["c_CURPReceptor"] = Nomina11.Curp;
            DRow["c_TipoRegimen"] = Nomina11.TipoRegimen;
            DRow["c_NSS"] = Nomina11.NumSeguridadSocial;
            // Each of the four dates uses the same rule: year before 1753 means MiMinDate,
            // otherwise the value is kept.
            DRow["d_FechaNomina"] = ((Nomina11.FechaPago.Year < 1753) ? MiMinDate : Nomina11.FechaPago);
            DRow["d_FechaInicialPago"] = ((Nomina11.FechaInicialPago.Year < 1753) ? MiMinDate : Nomina11.FechaInicialPago);
            DRow["d_FechaFinalPago"] = ((Nomina11.FechaFinalPago.Year < 1753) ? MiMinDate : Nomina11.FechaFinalPago);
            DRow["c_NumDiasPagados"] = Nomina11.NumDiasPagados;
            DRow["c_Departamento"] = Nomina11.Departamento;
            DRow["c_Clabe"] = Nomina11.Clabe;
            DRow["c_Banco"] = Nomina11.Banco;
            // The 1.1 method checks this date with the year < 1753 rule; the 1.2 method replaces
            // only year 1.
            DRow["d_FechaIniRelLab"] = ((Nomina11.FechaInicioRelLaboral.Year < 1753) ? MiMinDate : Nomina11.FechaInicioRelLaboral);
            DRow["c_Antiguedad"] = Nomina11.Antiguedad;
            DRow["c_Puesto"] = Nomina11.Puesto;
            DRow["c_TipoContrato"] = Nomina11.TipoContrato;
            DRow["c_TipoJornada"] = Nomina11.TipoJornada;
            DRow["c_PeriodicidadPago"] = Nomina11.PeriodicidadPago;
            // Same query-string layout as the 1.2 method, but the employee number comes straight
            // from the 1.1 entity.
            DRow["c_Desc2"] = string.Format("?re={0}&nu={1}&fe={2}&fe2={3}&id={4}&Descripcion={5}", Comprobante.Receptor.rfc, Nomina11.NumEmpleado, Nomina11.FechaInicialPago.ToString("dd/MM/yyyy"), Nomina11.FechaFinalPago.ToString("dd/MM/yyyy"), UUID.Replace(".", string.Empty), Comprobante.Conceptos[0].descripcion.Replace("?", string.Empty));
            DRow["c_SalarioBaseCotApor"] = Nomina11.SalarioBaseCotApoor;
            DRow["c_RiesgoPuesto"] = Nomina11.RiesgoPuesto;
            DRow["c_SalaarioDiarioInt"] = Nomina11.SalarioDiarioIntegrado;
            DRow["c_CfdRelacPago"] = "";
            DRow["c_CfdRelacReciboAnt"] = "";
            DRow["c_CfdRelac"] = "";
            DRow["c_CfdRelacReciboAnt"] = "";
            DRow["c_cfdEncode"] = "";
            DRow["c_cfdEncodeQr"] = "";
            DRow["c_cfdXMLQr"] = "";
            DRow["c_conceptosPP"] = "";
            // These three columns get empty strings here, while the 1.2 method writes 0 into them.
            DRow["c_DescuentosTotal"] = "";
            DRow["c_MontoRecursoPropio"] = "";
            DRow["c_SalarioMensualErog"] = "";
            DT.Rows.Add(DRow);
            return DT;
        }
        #endregion


        #region "Private Methods"

        /// <summary>
        /// Creates the column layout shared by both fill methods. A column name written in either
        /// method must exist here, or the DataRow indexer throws when that field is set.
        /// </summary>
        private DataTable CreateSchema()
        {
            DataTable DT = new DataTable();
            // Each Add call creates a new column, and the returned column is not used afterwards.
            // Column order follows this list, not the order in which the fill methods set values.
            DataColumn column = DT.Columns.Add("c_Version");
            column = DT.Columns.Add("c_TipoNomina");
            column = DT.Columns.Add("d_FechaNomina");
            column = DT.Columns.Add("d_FechaInicialPago");
            column = DT.Columns.Add("d_FechaFinalPago");
            column = DT.Columns.Add("c_NumDiasPagados");
            column = DT.Columns.Add("c_CURPEmp");
            column = DT.Columns.Add("c_RegEmp");
            column = DT.Columns.Add("c_RfcEmp");
            column = DT.Columns.Add("c_Origenrecurso");
            column = DT.Columns.Add("c_MontoRecursoPropio");
            column = DT.Columns.Add("c_CURPReceptor");
            column = DT.Columns.Add("c_NSS");
            column = DT.Columns.Add("d_FechaIniRelLab");
            column = DT.Columns.Add("c_Antiguedad");
            column = DT.Columns.Add("c_TipoContrato");
            column = DT.Columns.Add("c_Sindicalizado");
            column = DT.Columns.Add("c_TipoJornada");
            column = DT.Columns.Add("c_TipoRegimen");
            column = DT.Columns.Add("c_NumEmpleado");
            column = DT.Columns.Add("c_Departamento");
            column = DT.Columns.Add("c_Puesto");
            column = DT.Columns.Add("c_RiesgoPuesto");
            column = DT.Columns.Add("c_PeriodicidadPago");
            column = DT.Columns.Add("c_Banco");
            column = DT.Columns.Add("c_CuentaBancaria");
            column = DT.Columns.Add("c_SalarioBaseCotApor");
            column = DT.Columns.Add("c_SalaarioDiarioInt");
            column = DT.Columns.Add("c_ClaveEntFed");
            column = DT.Columns.Add("c_SalarioBase");
            column = DT.Columns.Add("c_NumRecibo");
            column = DT.Columns.Add("folio");
            column = DT.Columns.Add("serie");
            column = DT.Columns.Add("c_noCertificado");
            column = DT.Columns.Add("c_Moneda");
            column = DT.Columns.Add("c_TipCamb");
            column = DT.Columns.Add("c_Regimen");
            column = DT.Columns.Add("c_MetPago");
            column = DT.Columns.Add("c_CondicionesDePago");
            column = DT.Columns.Add("c_FormaPago");
            column = DT.Columns.Add("c_RfcReceptor");
            column = DT.Columns.Add("c_NombreReceptor");
            column = DT.Columns.Add("c_CalleReceptor");
            column = DT.Columns.Add("c_NoExtReceptor");
            column = DT.Columns.Add("c_NoIntReceptor");
            column = DT.Columns.Add("c_RefReceptor");
            column = DT.Columns.Add("c_ColoniaReceptor");
            column = DT.Columns.Add("c_LocalidadReceptor");
            column = DT.Columns.Add("c_MunicipioReceptor");
            column = DT.Columns.Add("c_EstadoReceptor");
            column = DT.Columns.Add("c_PaisReceptor");
            column = DT.Columns.Add("c_CPReceptor");
            column = DT.Columns.Add("c_usocfdireceptor");
            column = DT.Columns.Add("c_SubTotal");
            column = DT.Columns.Add("c_DescuentosTotal");
            column = DT.Columns.Add("c_totImpuestosTrasladados");
            // Only FillRecibo11SAT writes this column, so it stays DBNull in rows built from a 1.2
            // complement.
            column = DT.Columns.Add("c_Clabe");
            column = DT.Columns.Add("c_Total");
            column = DT.Columns.Add("c_Desc1");
            column = DT.Columns.Add("c_Desc2");
            column = DT.Columns.Add("c_CfdRelacPago");
            column = DT.Columns.Add("c_CfdRelacReciboAnt");
            column = DT.Columns.Add("c_CfdRelac");
            column = DT.Columns.Add("c_cfdEncode");
            column = DT.Columns.Add("c_cfdEncodeQr");
            column = DT.Columns.Add("c_cfdXMLQr");
            column = DT.Columns.Add("c_conceptosPP");
            column = DT.Columns.Add("c_SalarioMensualErog");
            // Neither fill method sets this column, so it is DBNull in every row they return.
            column = DT.Columns.Add("c_Periodo");
            return DT;
        }

        #endregion
    }


}
