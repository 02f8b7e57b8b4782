/*
 * Catalog entry naming a DoctoPago39 value to exclude, with an Id and a Motivo string. All three
 * properties are pass-throughs, and FieldNames holds their name text, with Id again as NUM_DOC.
 */
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects;
using System.Data.OleDb;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.Paper.Catalogos
{
    public class CLS_ExcluirComplementosPaper_Info
    {
        #region Miembros

        private int _Id;
        private string _DoctoPago39;
        private string _Motivo;

        #endregion
        #region Clases Embebidas

        public class FieldNames
        {
            public const string Id = "NUM_DOC";
            public const string DoctoPago39 = "DoctoPago39";
            public const string Motivo = "Motivo";

		}

        #endregion
        #region Propiedades

        public int Id
        {
            get { return _Id; }
            set { _Id = value; }
        }
        /// <summary>
        /// DoctoPago39 is kept as a string, so any characters or leading zeros survive unchanged.
        /// </summary>
        public string DoctoPago39
        {
            get { return _DoctoPago39; }
            set { _DoctoPago39 = value; }
        }
        public string Motivo
        {
            get { return _Motivo; }
            set { _Motivo = value; }
        }
        #endregion

    }
}
