/*
 * Holds the header of a vales de despensa record together with its list of
 * CLS_ValesDeDespensaDET_Info detail rows. Every property is a plain get and set over its field
 * with no checks, and FieldNames gives the column name behind each scalar property.
 */
using System.Collections.Generic;


namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects
{
    public class CLS_ValesDeDespensa_Info
    {
        private int m_Id;
        public int Id
        {
            get { return m_Id; }
            set { m_Id = value; }
        }

        private double m_version;
        public double version
        {
            get { return m_version; }
            set { m_version = value; }
        }

        private string m_tipoOperacion;
        public string tipoOperacion
        {
            get { return m_tipoOperacion; }
            set { m_tipoOperacion = value; }
        }

        private string m_registroPatronal;
        public string registroPatronal
        {
            get { return m_registroPatronal; }
            set { m_registroPatronal = value; }
        }

        private string m_numeroDeCuenta;
        public string numeroDeCuenta
        {
            get { return m_numeroDeCuenta; }
            set { m_numeroDeCuenta = value; }
        }

        private double m_total;
        public double total
        {
            get { return m_total; }
            set { m_total = value; }
        }

        private string m_UUID;
        public string UUID
        {
            get { return m_UUID; }
            set { m_UUID = value; }
        }

        /// <summary>
        /// Starts as null, not as an empty list, so callers must assign a list before adding rows.
        /// Nothing here keeps total equal to the sum of the importe values in the detail rows.
        /// </summary>
        private List<CLS_ValesDeDespensaDET_Info> m_Detalles;
        public List<CLS_ValesDeDespensaDET_Info> Detalles
        {
            get { return m_Detalles; }
            set { m_Detalles = value; }
        }


        /// <summary>
        /// Id maps to NUM_DOC and the rest append SAT to the property name. There is no entry for
        /// Detalles.
        /// </summary>
        public class FieldNames
        {
            public const string Id = "NUM_DOC";
            public const string version = "versionSAT";
            public const string tipoOperacion = "tipoOperacionSAT";
            public const string registroPatronal = "registroPatronalSAT";
            public const string numeroDeCuenta = "numeroDeCuentaSAT";
            public const string total = "totalSAT";
            public const string UUID = "UUIDSAT";

        }

    }
}
