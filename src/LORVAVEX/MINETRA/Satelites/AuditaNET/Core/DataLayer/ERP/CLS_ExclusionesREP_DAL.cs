/*
 * Provides insert, update, delete, query and column-change operations for one exclusion book, with
 * each record carried as a CLS_ExclusionesREP_Info. The constructor resolves the connection string
 * and the book's physical header table name once, and every later method relies on that shared
 * state. Insert and Update hand a list of column/value pairs to the Functions book helpers, while
 * Borrar, Delete, Select, GetEntityObject and AlterColumns build SQL text from resource format
 * strings and run it through SqlHelper. Every public operation catches any exception and rethrows
 * a new Exception whose message embeds only the inner message.
 */
using System;
using System.Collections.Generic;
using System.Data;
using LORVAVEX.MINETRA.CoreFoundation.Common;
using LORVAVEX.MINETRA.CoreFoundation.Common.DataLayer;
using LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.ERP;
using LORVAVEX.PROCNASA.DataAccess;
using FieldType = LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer.ModEnums.FieldType;
namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer.ERP
{
    public class CLS_ExclusionesREP_DAL
    {
        /// <summary>
        /// Within Select, the parameter of the same name hides this constant, so that method
        /// filters by the caller's value and not by this one.
        /// </summary>
        public const string BookName = "Aud_ExclusionesREP";
        public CLS_MAESTRA MaestraDAL;
        /// <summary>
        /// Physical table name resolved from the book's header; Borrar, Delete, Select and
        /// GetEntityObject(long) check it before building SQL, but AlterColumns does not.
        /// </summary>
        string _TableName;
        string _DBConnection;

        /// <summary>
        /// When the system connection string is null or empty, nothing is assigned, so
        /// ConnectionString, MaestraDAL and _TableName all stay null. In that state Borrar and
        /// Delete return 0, Select and GetEntityObject(long) throw, and Insert and Update still run
        /// with a null connection string.
        /// </summary>
        public CLS_ExclusionesREP_DAL()
        {

            if (!String.IsNullOrEmpty(LORVAVEX.PROCNASA.GLOBAL.CONFIG.SystemConnectionString))
            {
                ConnectionString = LORVAVEX.PROCNASA.GLOBAL.CONFIG.SystemConnectionString;
                MaestraDAL = new CLS_MAESTRA();
                // The same resource key is passed to Functions.InsertinBook and UpdateinBook, so
                // the table name used by the raw SQL methods and the book used by the helpers come
                // from the same identifier.
                _TableName = MaestraDAL.GetHeaderTableName(StringResources.a(87557747));
            }
        }

        /// <summary>
        /// The setter lets a caller switch connections after construction, but _TableName keeps the
        /// value read through the connection chosen in the constructor.
        /// </summary>
        public string ConnectionString
        {
            get { return _DBConnection; }
            set { _DBConnection = value; }
        }
        #region methods

        /// <summary>
        /// Método para insertar un registro a la tabla de exclusiones
        /// </summary>
        /// <param name="AudExclusionesERPInfo">Objeto CLS_ExclusionesREP_Info que contiene los datos de la tabla</param>
        /// <returns>Regresa el identificador único del registro insertado</returns>
        public int Insert(CLS_ExclusionesREP_Info AudExclusionesERPInfo)
        {
            List<CLS_FieldValues> _props; int _id;
            try
            {
                // A null argument throws here, and the catch below wraps that exception too, so
                // callers see the wrapping message with this text inside it.
                if (AudExclusionesERPInfo != null)
                {
                    _props = new List<CLS_FieldValues>();

                    // Eight column/value pairs are built; Update sends the same columns in the
                    // same order, so a new column must be added to both lists and to
                    // GetEntityObject(DataRow).
                    _props.Add(new CLS_FieldValues(StringResources.a(87557814), AudExclusionesERPInfo.condicional, FieldType.StringType));
                    _props.Add(new CLS_FieldValues(StringResources.a(87557792), AudExclusionesERPInfo.campo, FieldType.TextType));
                    _props.Add(new CLS_FieldValues(StringResources.a(87557780), AudExclusionesERPInfo.operador, FieldType.StringType));
                    _props.Add(new CLS_FieldValues(StringResources.a(87557765), AudExclusionesERPInfo.valor, FieldType.StringType));
                    _props.Add(new CLS_FieldValues(StringResources.a(87557769), AudExclusionesERPInfo.sql, FieldType.StringType));
                    _props.Add(new CLS_FieldValues(StringResources.a(87557875), AudExclusionesERPInfo.seccion, FieldType.StringType));
                    _props.Add(new CLS_FieldValues(StringResources.a(87557857), AudExclusionesERPInfo.BookName, FieldType.StringType));
                    // Estatus is turned into its string form before being tagged as IntType.
                    _props.Add(new CLS_FieldValues(StringResources.a(87610909), Convert.ToString(AudExclusionesERPInfo.Estatus), FieldType.IntType));

                    // The returned identifier comes straight from InsertinBook; a null third
                    // argument is passed here and in Update alike.
                    _id = Functions.InsertinBook(StringResources.a(87557747), _props, null, ConnectionString);

                    return _id;
                }
                else
                {
                    throw new Exception(StringResources.a(87690230));
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format(StringResources.a(87690202), ex.Message));
            }
        }

        /// <summary>
        ///  Método para actualizar un registro en la tabla de exclusiones
        /// </summary>
        /// <param name="AudExclusionesERPInfo">Objeto CLS_ExclusionesREP_Info que contiene los datos de la tabla</param>
        /// <returns>Regresa el número de registros afectados</returns>
        public int Update(CLS_ExclusionesREP_Info AudExclusionesERPInfo)
        {
            List<CLS_FieldValues> _props; int _AffectedRows;
            try
            {
                // Same null guard and wrapping as Insert, with a different outer message format.
                if (AudExclusionesERPInfo != null)
                {
                    _props = new List<CLS_FieldValues>();

                    _props.Add(new CLS_FieldValues(StringResources.a(87557814), AudExclusionesERPInfo.condicional, FieldType.StringType));
                    _props.Add(new CLS_FieldValues(StringResources.a(87557792), AudExclusionesERPInfo.campo, FieldType.StringType));
                    _props.Add(new CLS_FieldValues(StringResources.a(87557780), AudExclusionesERPInfo.operador, FieldType.StringType));
                    _props.Add(new CLS_FieldValues(StringResources.a(87557765), AudExclusionesERPInfo.valor, FieldType.StringType));
                    _props.Add(new CLS_FieldValues(StringResources.a(87557769), AudExclusionesERPInfo.sql, FieldType.StringType));
                    _props.Add(new CLS_FieldValues(StringResources.a(87557875), AudExclusionesERPInfo.seccion, FieldType.StringType));
                    _props.Add(new CLS_FieldValues(StringResources.a(87557857), AudExclusionesERPInfo.BookName, FieldType.StringType));
                    _props.Add(new CLS_FieldValues(StringResources.a(87610909), Convert.ToString(AudExclusionesERPInfo.Estatus), FieldType.IntType));



                    // The record to change is chosen only by AudExclusionesERPInfo.Id; every
                    // listed column is written, so fields left unset on the entity are sent as
                    // they are.
                    _AffectedRows = Functions.UpdateinBook(StringResources.a(87557747), _props, null, AudExclusionesERPInfo.Id, ConnectionString);

                    return _AffectedRows;
                }
                else
                {
                    throw new Exception(StringResources.a(87690230));
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format(StringResources.a(87689268), ex.Message));
            }
        }

        /// <summary>
        /// Metodo para marcar como borrado un registro de la tabla de exclusiones
        /// </summary>
        /// <param name="Id">Identificador único del registro a borrar</param>
        /// <returns>Regresa el resultado de la consulta</returns>
        public int Borrar(int Id)
        {
            // Borrar differs from Delete in that it passes a negated Id to its format string as
            // well as the original.
            int _AffectedRows; int _NegativeId;
            try
            {
                if (!string.IsNullOrEmpty(_TableName))
                {
                    // For Id 42 this gives -42; for int.MinValue the product wraps back to
                    // int.MinValue, because C# integer arithmetic is unchecked by default.
                    _NegativeId = Id * -1;
                    // The format receives the table name, the key column name, the negated Id, the
                    // key column name again and the original Id, in that order. Convert.ToInt32
                    // turns a null scalar into 0, while a DBNull scalar throws and is wrapped
                    // below.
                    _AffectedRows = Convert.ToInt32(SqlHelper.ExecuteScalar(string.Format(StringResources.a(87690537), _TableName, StringResources.a(87609713), _NegativeId, StringResources.a(87609713), Id), ConnectionString));
                    return _AffectedRows;
                }
                else
                {
                    return 0;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format(StringResources.a(87689268), ex.Message));
            }
        }
        /// <summary>
        /// Metodo para borrar un registro de la tabla de exclusiones
        /// </summary>
        /// <param name="Id">Identificador único del registro a borrar</param>
        /// <returns>Regresa el resultado de la consulta</returns>
        public int Delete(int Id)
        {
            int _AffectedRows;
            try
            {
                // A missing table name is reported as 0 affected rows rather than as an error, so
                // callers cannot tell it apart from a delete that matched nothing.
                if (!string.IsNullOrEmpty(_TableName))
                {
                    // The format receives the table name, the key column name and the Id; the
                    // scalar result is converted the same way as in Borrar.
                    _AffectedRows = Convert.ToInt32(SqlHelper.ExecuteScalar(string.Format(StringResources.a(87689254), _TableName, StringResources.a(87609713), Id), ConnectionString));
                    return _AffectedRows;
                }
                else
                {
                    return 0;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format(StringResources.a(87582786), ex.Message));
            }
        }

        /// <summary>
        /// Metodo para obtener un datatable de la tabla de exclusiones
        /// </summary>
        public DataTable Select(string BookName)
        {
            string _SQLStr;
            DataTable _DataTable;
            try
            {
                if (!string.IsNullOrEmpty(_TableName))
                {
                    // The base query format receives the table name followed by nine column names:
                    // the key column and the eight columns written by Insert.
                    _SQLStr = string.Format(StringResources.a(87690621), _TableName, StringResources.a(87609713), StringResources.a(87557814), StringResources.a(87557792), StringResources.a(87557780), StringResources.a(87557765), StringResources.a(87557875), StringResources.a(87557769), StringResources.a(87557857), StringResources.a(87610909));

                    // Whitespace-only or null values add no filter and return every row the base
                    // query yields.
                    if (!string.IsNullOrWhiteSpace(BookName))
                        _SQLStr += string.Format(StringResources.a(87690735),StringResources.a(87557857),BookName.Replace("'", "''"));

                    DataTable DataTable = SqlHelper.ExecuteDatatable(_SQLStr, ConnectionString);

                    return DataTable;
                }
                else
                {
                    // This throw lands in the catch below, so the caller receives it wrapped in
                    // the outer message format.
                    throw new Exception(StringResources.a(87690692));
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format(StringResources.a(87582786), ex.Message));
            }
        }

        /// <summary>
        /// Metodo para obtener todos lo campos del registro de la tabla de exclusiones por su identificador
        /// </summary>
        /// <param name="Id">Identificador único del registro de consulta</param>
        /// <returns>Regresa el Entity object agregado</returns>
        public CLS_ExclusionesREP_Info GetEntityObject(long Id)
        {
            DataTable _DataTable; CLS_ExclusionesREP_Info _AudEjecucionERPInfo;
            try
            {
                if (!string.IsNullOrEmpty(_TableName))
                {
                    // The format receives only the table name and Id; any extra rows returned are
                    // ignored and only the first is mapped.
                    _DataTable = SqlHelper.ExecuteDatatable(string.Format(StringResources.a(87727825), _TableName, Id), ConnectionString);

                    if ((_DataTable != null) && (_DataTable.Rows.Count > 0))
                    {
                        return GetEntityObject(_DataTable.Rows[0]);
                    }
                    else
                    {
                        // No match returns null rather than throwing, so callers must check the
                        // result.
                        return null;
                    }
                }
                else
                {
                    throw new Exception(string.Format(StringResources.a(87689229), StringResources.a(87557747)));
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format(StringResources.a(87689284), ex.Message));
            }
        }

        /// <summary>
        /// Metodo para obtener todos lo campos de un registro en formato renglón de la tabla de exclusiones
        /// </summary>
        /// <param name="Row">Renglón del datatable que contiene los datos del registro</param>
        /// <returns>Regresa el Entity object agregado</returns>
        public CLS_ExclusionesREP_Info GetEntityObject(DataRow Row)
        {
            CLS_ExclusionesREP_Info _AudEjecucionERPInfo;
            try
            {
                if (Row != null)
                {
                    _AudEjecucionERPInfo = new CLS_ExclusionesREP_Info();

                    if (Row[StringResources.a(87609713)] != null) { _AudEjecucionERPInfo.Id = int.Parse(Row[StringResources.a(87609713)].ToString()); }
                    if (Row[StringResources.a(87557814)] != null) { _AudEjecucionERPInfo.condicional = Row[StringResources.a(87557814)].ToString(); }
                    if (Row[StringResources.a(87557792)] != null) { _AudEjecucionERPInfo.campo = Row[StringResources.a(87557792)].ToString(); }
                    if (Row[StringResources.a(87557780)] != null) { _AudEjecucionERPInfo.operador = Row[StringResources.a(87557780)].ToString(); }
                    if (Row[StringResources.a(87557765)] != null) { _AudEjecucionERPInfo.valor = Row[StringResources.a(87557765)].ToString(); }
                    if (Row[StringResources.a(87557769)] != null) { _AudEjecucionERPInfo.sql = Row[StringResources.a(87557769)].ToString(); }
                    if (Row[StringResources.a(87557875)] != null) { _AudEjecucionERPInfo.seccion = Row[StringResources.a(87557875)].ToString(); }
                    // Estatus alone skips DBNull explicitly, so it keeps the entity's default
                    // value; a numeric cell maps nonzero to true, for example 1 becomes true and 0
                    // false.
                    if (Row[StringResources.a(87610909)] != null && Row[StringResources.a(87610909)] != DBNull.Value) { _AudEjecucionERPInfo.Estatus = Convert.ToBoolean(Row[StringResources.a(87610909)]); }
                    if (Row[StringResources.a(87557857)] != null) { _AudEjecucionERPInfo.BookName = Row[StringResources.a(87557857)].ToString(); }

                    return _AudEjecucionERPInfo;
                }
                else
                {
                    throw new Exception(StringResources.a(87689400));
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format(StringResources.a(87689284), ex.Message));
            }
        }
        #endregion

        /// <summary>
        /// Applies the same resource format to two columns, passing the table name and one column
        /// name each time; with a null _TableName, string.Format substitutes an empty string. The
        /// second statement runs only if the first succeeds.
        /// </summary>
        public void AlterColumns()
        {
            try
            {
                //Se alteran las columnas Valor y sql
                SqlHelper.ExecuteNonQuery(string.Format(StringResources.a(87687739),_TableName,StringResources.a(87557765)),ConnectionString);
                SqlHelper.ExecuteNonQuery(string.Format(StringResources.a(87687739),_TableName,StringResources.a(87557769)),ConnectionString);
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format(StringResources.a(87557824),ex.Message));
            }

        }
    }
}
