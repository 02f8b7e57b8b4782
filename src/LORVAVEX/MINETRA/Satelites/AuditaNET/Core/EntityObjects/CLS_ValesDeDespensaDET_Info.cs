/*
 * Holds one detail row of a vales de despensa record as a plain data object. Each property only
 * reads or writes its backing field, with no validation, and FieldNames gives the column name
 * behind each property. Until they are assigned, text properties are null, fecha is
 * DateTime.MinValue, and Id and importe are zero.
 */
using System;


namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects
{
    public class CLS_ValesDeDespensaDET_Info
    {
        private int m_Id;
        public int Id
        {
            get { return m_Id; }
            set { m_Id = value; }
        }

        private string m_identificador;
        public string identificador
        {
            get { return m_identificador; }
            set { m_identificador = value; }
        }

        private DateTime m_fecha;
        public DateTime fecha
        {
            get { return m_fecha; }
            set { m_fecha = value; }
        }

        private string m_rfc;
        public string rfc
        {
            get { return m_rfc; }
            set { m_rfc = value; }
        }

        private string m_curp;
        public string curp
        {
            get { return m_curp; }
            set { m_curp = value; }
        }

        private string m_nombre;
        public string nombre
        {
            get { return m_nombre; }
            set { m_nombre = value; }
        }

        private string m_numSeguridadSocial;
        public string numSeguridadSocial
        {
            get { return m_numSeguridadSocial; }
            set { m_numSeguridadSocial = value; }
        }

        /// <summary>
        /// Stored as a double, so amounts are binary floating point: adding many importe values can
        /// leave small fractional differences from the exact decimal total.
        /// </summary>
        private double m_importe;
        public double importe
        {
            get { return m_importe; }
            set { m_importe = value; }
        }


        /// <summary>
        /// Id maps to Num_Doc, and every other constant is the property name with SAT appended. For
        /// example, importe becomes importeSAT.
        /// </summary>
        public class FieldNames
        {
            public const string Id = "Num_Doc";
            public const string identificador = "identificadorSAT";
            public const string fecha = "fechaSAT";
            public const string rfc = "rfcSAT";
            public const string curp = "curpSAT";
            public const string nombre = "nombreSAT";
            public const string numSeguridadSocial = "numSeguridadSocialSAT";
            public const string importe = "importeSAT";
        }



    }
}
