/*
 * Overrides twelve key-name properties inherited from the log FieldNames type, so each returns a
 * SAT-specific key. DataBaseFieldName then lists the same twelve strings as constants.
 */
namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects
{
    public class CLS_BitacoraSATFieldNames : Guardata.Core.EntityObjects.CLS_BitacoraInfo.FieldNames
    {
        public override string Evento => "EventoSAT";

        public override string FechaDeEvento => "FechaDeEventoSAT";

        public override string FechaImportacion => "FechaImportacionSAT";

        public override string FileName => "FileNameSAT";

        public override string FullFileName => "FullFileNameSAT";

        public override string Id => "Num_Doc";

        public override string IdgMaestra => "IdgMaestraSAT";

        public override string Message => "MessageSAT";

        public override string Origen => "OrigenSAT";

        /// <summary>
        /// Apart from Id, Usuario is the only key not formed as its property name plus "SAT"; its
        /// value is "gUsuarioSAT", and DataBaseFieldName.Usuario repeats it.
        /// </summary>
        public override string Usuario => "gUsuarioSAT";

        public override string XML => "XMLSAT";

        public override string SolicitudId => "SolicitudIdSAT";

        /// <summary>
        /// Esta clase es utilizada para hacer query's directos a la base de datos ya que así es mas simple hacer cada campo único
        /// </summary>
        public class DataBaseFieldName
        {
            /// <summary>
            /// Each constant must hold the same string as the matching override above. For example,
            /// Evento is "EventoSAT" in both places, and editing only one makes the two lookups
            /// disagree.
            /// </summary>
            public const string Id = "Num_Doc";
            public const string FechaImportacion = "FechaImportacionSAT";
            public const string FileName = "FileNameSAT";
            public const string FullFileName = "FullFileNameSAT";
            public const string XML = "XMLSAT";
            public const string Message = "MessageSAT";
            public const string IdgMaestra = "IdgMaestraSAT";
            public const string Origen = "OrigenSAT";
            public const string Usuario = "gUsuarioSAT";
            public const string Evento = "EventoSAT";
            public const string FechaDeEvento = "FechaDeEventoSAT";
            public const string SolicitudId = "SolicitudIdSAT";
        }
    }
}
