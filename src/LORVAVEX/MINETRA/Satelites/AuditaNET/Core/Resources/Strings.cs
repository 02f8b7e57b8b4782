namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.Resources
{
    /// <summary>Textos de los correos de Paper.</summary>
    public static class Strings
    {
        public const string HelloText = "Hola";
        public const string SendingEmailText01 = "Correo enviado de forma automática, favor de no responder.";
    }
}
