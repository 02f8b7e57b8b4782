using System;
using System.Collections.Generic;
using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer.SATWSProcess;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.SATWSProcess;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.SATWSProcess
{
    /// <summary>
    /// Reglas de negocio del registro diario de CFDI del SAT (libro SAT_CFDI_Diario): un registro
    /// por día y tipo (emitidos o recibidos).
    /// </summary>
    public class CLS_SatCfdiDiario_BAL
    {
        #region Atributos privados
        private CLS_SatCfdiDiario_DAL dal = new CLS_SatCfdiDiario_DAL();
        #endregion

        #region Métodos de selección

        /// <summary>
        /// Un registro (sin guardar) por cada día del periodo, con la fecha sin hora.
        /// </summary>
        public static List<CLS_SatCfdiDiarioInfo> GetDaysFromRank(DateTime fechaInicial, DateTime fechaFinal)
        {
            List<CLS_SatCfdiDiarioInfo> dias = new List<CLS_SatCfdiDiarioInfo>();
            for (DateTime dia = fechaInicial.Date; dia <= fechaFinal.Date; dia = dia.AddDays(1))
                dias.Add(new CLS_SatCfdiDiarioInfo { Fecha = dia });
            return dias;
        }

        public List<CLS_SatCfdiDiarioInfo> GetEntityObjectByRank(DateTime fechaInicial, DateTime fechaFinal)
        {
            return dal.GetEntityObjectByRank(fechaInicial, fechaFinal);
        }

        public List<CLS_SatCfdiDiarioInfo> GetEntityObjectByRankMultiEmpresa(DateTime fechaInicial, DateTime fechaFinal, string conexionSucursal)
        {
            return dal.GetEntityObjectByRankMultiEmpresa(fechaInicial, fechaFinal, conexionSucursal);
        }

        public List<CLS_SatCfdiDiarioInfo> GetEntityObjectByRankStatus(DateTime fechaInicial, DateTime fechaFinal, int tipo)
        {
            return dal.GetEntityObjectByRankStatus(fechaInicial, fechaFinal, tipo);
        }

        #endregion

        #region Métodos inserción y actualización

        /// <summary>
        /// Guarda el conteo del día: actualiza el registro existente del mismo día y tipo o lo da de
        /// alta. Regresa el Id.
        /// </summary>
        public int Save(CLS_SatCfdiDiarioInfo diario)
        {
            diario.Id = dal.GetIdCFDIDiario(diario);
            return diario.Id > 0 ? dal.Update(diario) : dal.Insert(diario);
        }

        /// <summary>
        /// Marca como existentes en el SAT, ligados a la solicitud, los días de su periodo; el tipo
        /// es recibidos cuando la solicitud lleva RFC receptor y emitidos en otro caso.
        /// </summary>
        public void ActualizarPorSolicitud(CLS_SolicitudInfo solicitud)
        {
            CLS_SatCfdiDiarioInfo.Tipo tipo = string.IsNullOrEmpty(solicitud.RFCReceptor)
                ? CLS_SatCfdiDiarioInfo.Tipo.Emitidos : CLS_SatCfdiDiarioInfo.Tipo.Recibidos;

            foreach (CLS_SatCfdiDiarioInfo diario in GetDaysFromRank(solicitud.FechaInicial, solicitud.FechaFinal))
            {
                diario.TipoComprobante = tipo;
                diario.Estatus = CLS_SatCfdiDiarioInfo.TEstatus.Existente;
                diario.IdSolicitud = solicitud.Id;
                diario.Id = dal.GetIdCFDIDiario(diario);
                if (diario.Id > 0)
                    dal.UpdateBySolicitud(diario);
                else
                    dal.InsertBySolicitud(diario);
            }
        }

        #endregion

        #region Estructura del libro

        /// <summary>
        /// Obtiene la estructura del libro eBook del registro diario, con las columnas que lee y
        /// escribe CLS_SatCfdiDiario_DAL: en el encabezado la llave CFDI_ID (el número del registro),
        /// los datos del día y BOOK_XML; en el detalle SAT_CFDI_DETALLE la llave CFDI_ID.
        /// </summary>
        public CLS_BookStructure GetBookStructure(string AssemblyName)
        {
            try
            {
                string[,] campos =
                {
                    { "CFDI_ID", "Identity", "E" }, { "CFDI_FECHA", "DATETIME", "E" }, { "CFDI_TIPO", "Int", "E" }, { "CFDI_CANTIDAD", "Int", "E" },
                    { "CFDI_QUINIENTOS", "YesNo", "E" }, { "CFDI_ESTATUS", "Int", "E" }, { "CFDI_ID_SOLICITUD", "Int", "E" },
                    { "BOOK_XML", "Text", "E" }, { "CFDI_ID", "Int", "D" }
                };

                CLS_Template loTemplate = new CLS_Template();
                loTemplate.Description = CLS_SatCfdiDiario_DAL.BookName;
                loTemplate.Version = "1.0.0.1";
                for (int i = 0; i < campos.GetLength(0); i++)
                {
                    loTemplate.Fields.Add(new CLS_Template_Fields
                    {
                        FieldName = campos[i, 0],
                        Description = campos[i, 0],
                        FieldType = campos[i, 1],
                        SectionType = campos[i, 2][0],
                        TabIndex = i + 1
                    });
                }

                CLS_BookInfo lxoBookInfo = new CLS_BookInfo();
                lxoBookInfo.Name = CLS_SatCfdiDiario_DAL.BookName;
                lxoBookInfo.DetailTableName = "SAT_CFDI_DETALLE";
                lxoBookInfo.Description = "CFDI diarios del SAT";
                lxoBookInfo.IsForModule = true;

                return new CLS_BookStructure(AssemblyName, lxoBookInfo, "CFDI diarios SAT", loTemplate);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Error al crear la estructura del libro eBook.\n\t{0}", ex.Message));
            }
        }

        #endregion
    }
}
