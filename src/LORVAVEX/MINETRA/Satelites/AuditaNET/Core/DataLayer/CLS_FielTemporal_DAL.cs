using System;
using System.Collections.Generic;
using System.Data;
using LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects;
using LORVAVEX.PROCNASA.DataAccess;
using CONFIG = LORVAVEX.PROCNASA.GLOBAL.CONFIG;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer
{
/// <summary >
/// DAO para el libro: FielTemporal
/// </summary>
	
	public class CLS_FielTemporal_DAL
	{
        #region Miembros

      	/// <summary>
      	/// Name of the book this DAL serves.
      	/// </summary>
      	public const string BookName = "Aud_FielTemporal";
		private string _mConectionString ;
		/// <summary>
		/// Holds the header table name from the latest Insert or Update on this instance. Calls
		/// sharing an instance overwrite it.
		/// </summary>
		string hoja = string.Empty;	
        #endregion
        #region Propiedades

         /// <summary>
        /// Propiedad ConectionString
        /// </summary>
        public string ConnectionString
        {
            get { return _mConectionString; }
            set { _mConectionString = value; }
        }

        #endregion
        #region Constructor

       	/// <summary>
        /// Constructor de la clase
        /// </summary>
		/// <remarks>
		///  Método responsable de crear una nueva instancia de la clase.
		/// </remarks>
        public CLS_FielTemporal_DAL()
        {            
            // With no configured connection string, ConnectionString stays null and Insert/Update
            // pass null on.
            if (!string.IsNullOrEmpty(CONFIG.SystemConnectionString))
            {
                this.ConnectionString = CONFIG.SystemConnectionString;
            }
        }  
        #endregion

        #region Métodos


		/// <summary>
		/// Obtiene un registro de la tabla "AUD_FIELTEMPORAL" FIEL Temporal
		/// </summary>
		/// <remarks>
		///  Método responsable de obtener un registro de la tabla "AUD_FIELTEMPORAL" 
		/// </remarks>
		public CLS_FielTemporalInfo GetFIEL()
		{
			// Reads through CONFIG.SystemConnectionString directly, so a ConnectionString set
			// later has no effect here.
			var bookDAL = new CLS_MAESTRA();
			bookDAL.ConnectionString = LORVAVEX.PROCNASA.GLOBAL.CONFIG.SystemConnectionString;
			string tabla = bookDAL.GetHeaderTableName(BookName);
			if (string.IsNullOrEmpty(tabla)) return null;
			System.Data.DataTable dt = SqlHelper.ExecuteDatatable(string.Format("SELECT FIEL.* FROM {0} FIEL", tabla), LORVAVEX.PROCNASA.GLOBAL.CONFIG.SystemConnectionString);
            if (dt != null)
            {
			    if (dt.Rows.Count > 0)
			    {
				    // Only the first row is loaded; any further rows are ignored. A null table or
				    // no rows returns null.
				    return this.LoadFiel(dt.Rows[0]);
			    }
            }
			return null;
		}

		/// <summary>
        /// Obtiene una propiedad de CLS_FielTemporalInfo a partir de un DataRow
		/// </summary>
		/// <remarks>
		///  Método responsable de obtener una propiedad de clase 
		///  CLS_FielTemporalInfo a partir de un DataRow.
		/// </remarks>
		private Core.EntityObjects.CLS_FielTemporalInfo LoadFiel(DataRow row)
		{
            if (row == null) throw new ArgumentNullException(string.Format("No se encontró registro al cargar la \"FielTemporal\" "));

			CLS_FielTemporalInfo info = new CLS_FielTemporalInfo();
			// A missing or NULL ID throws here. NULL text columns come back as empty strings
			// through ToString.
			info.Id = Convert.ToInt32(row["ID"]);			
			info.RutaCertificado = row["RUTA_CERTIFICADO"].ToString();
			info.RutaKey = row["RUTA_KEY"].ToString();
			info.ClavePrivada = row["CLAVE_PRIVADA"].ToString();
            info.RFC = row["RFC"].ToString();
			
			return info;
		}


		/// <summary>
		/// Inserta registro en la tabla "AUD_FIELTEMPORAL" FIEL Temporal.
		/// </summary>
		/// <remarks>
		///  Inserta un registro en la tabla "AUD_FIELTEMPORAL" 
		/// </remarks>
		public int Insert(CLS_FielTemporalInfo FielInfo)
		{
			try
			{
				if (FielInfo != null)
				{
					// ID is not in the value list. Update passes it separately to pick the row.
					List<CLS_FieldValues> values = new List<CLS_FieldValues>();
					values.Add(new CLS_FieldValues("RUTA_CERTIFICADO", FielInfo.RutaCertificado, ModEnums.FieldType.String));
					values.Add(new CLS_FieldValues("RUTA_KEY", FielInfo.RutaKey, ModEnums.FieldType.String));
					values.Add(new CLS_FieldValues("RFC", FielInfo.RFC, ModEnums.FieldType.String));
					// The private key password is sent as Complex, unlike the String path and RFC
					// fields.
					values.Add(new CLS_FieldValues("CLAVE_PRIVADA", FielInfo.ClavePrivada, ModEnums.FieldType.Complex));										
					var bookDAL = new CLS_MAESTRA();
					bookDAL.ConnectionString = this.ConnectionString;
					this.hoja = bookDAL.GetHeaderTableName(BookName);
					// Without a header table name nothing is written and the method returns 0.
					if (string.IsNullOrEmpty(hoja) == false)
					{
						return Functions.InsertinBook(BookName, values, null, this.ConnectionString);
					}
				}
			}
			catch (Exception ex) 
			{ 
				// Callers get a plain Exception carrying only the original message, so they can
				// only catch Exception.
				throw new Exception(ex.Message); 
				
			}
			return 0;	
		}


		/// <summary>
		/// Actualiza registro en la tabla "AUD_FIELTEMPORAL" FIEL Temporal
		/// </summary>
		/// <remarks>
		///  Actualiza un registro en la tabla "AUD_FIELTEMPORAL" .
		/// </remarks>
		public int Update(CLS_FielTemporalInfo FielInfo)
		{
			try
			{
				if (FielInfo != null)
				{					
					List<CLS_FieldValues> values = new List<CLS_FieldValues>();
					values.Add(new CLS_FieldValues("RUTA_CERTIFICADO", FielInfo.RutaCertificado, ModEnums.FieldType.String));
					values.Add(new CLS_FieldValues("RUTA_KEY", FielInfo.RutaKey, ModEnums.FieldType.String));
					values.Add(new CLS_FieldValues("RFC", FielInfo.RFC, ModEnums.FieldType.String));
					values.Add(new CLS_FieldValues("CLAVE_PRIVADA", FielInfo.ClavePrivada, ModEnums.FieldType.Complex));														
					var bookDAL = new CLS_MAESTRA();
					bookDAL.ConnectionString = this.ConnectionString;
					this.hoja = bookDAL.GetHeaderTableName(BookName);
					
					if (string.IsNullOrEmpty(this.hoja) == false)
					{
						// Id is widened to long to name the row to update.
						return Functions.UpdateinBook(BookName, values, null, (long)FielInfo.Id, this.ConnectionString);
					}
				}
			}
			catch (Exception ex) 
			{ 
				throw new Exception(ex.Message); 
				
			}
			return 0;	
		}

		#endregion
	}
}
