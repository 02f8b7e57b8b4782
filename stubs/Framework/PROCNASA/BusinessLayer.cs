// Stand-in for the host platform's LORVAVEX.PROCNASA.BusinessLayer helpers (mail, encryption,
// files, text and images) and the LORVAVEX.PROCNASA.Funciones module.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Net.Mail;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace LORVAVEX.PROCNASA.BusinessLayer
{
    /// <summary>Envio de correo por SMTP.</summary>
    public static class CLS_Email
    {
        public static bool IsValidEmailAddress(string email)
        {
            return !string.IsNullOrWhiteSpace(email) && Regex.IsMatch(email.Trim(), @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
        }

        public static void SendEmailMessage(string server, int port, string login, string password, string from,
            string subject, List<string> to, string title, string body)
        {
            SendEmailMessage(server, port, login, password, from, subject, to, title, body, false, true, null, false);
        }

        public static void SendEmailMessage(string server, int port, string login, string password, string from,
            string subject, List<string> to, string title, string body, bool async, bool isHtml, List<string> attachments, bool ssl)
        {
            using (MailMessage message = new MailMessage())
            using (SmtpClient client = new SmtpClient(server, port))
            {
                message.From = new MailAddress(from, title);
                foreach (string address in to)
                    message.To.Add(address);
                message.Subject = subject;
                message.Body = body;
                message.IsBodyHtml = isHtml;
                if (attachments != null)
                    foreach (string file in attachments)
                        message.Attachments.Add(new Attachment(file));
                client.EnableSsl = ssl;
                client.Credentials = new NetworkCredential(login, password);
                client.Send(message);
            }
        }
    }

    /// <summary>Cifrado simetrico (AES-256) de cadenas, en base 64.</summary>
    public static class CLS_Encryption
    {
        // Stand-in key: the host's own key is not part of this source.
        private static readonly byte[] Key = SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes("HostFramework stand-in key"));

        public static string Encrypt(string text)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = Key;
                aes.IV = new byte[16];
                byte[] data = Encoding.UTF8.GetBytes(text ?? string.Empty);
                return Convert.ToBase64String(aes.CreateEncryptor().TransformFinalBlock(data, 0, data.Length));
            }
        }

        /// <summary>Texto descifrado; cadena vacia si el texto no es un cifrado de esta llave.</summary>
        public static string Decrypt(string text)
        {
            try
            {
                return AES256_Decrypt(text);
            }
            catch (FormatException)
            {
                return string.Empty;
            }
            catch (CryptographicException)
            {
                return string.Empty;
            }
        }

        /// <summary>Texto descifrado; falla si el texto no es un cifrado de esta llave.</summary>
        public static string AES256_Decrypt(string text)
        {
            if (string.IsNullOrEmpty(text))
                return string.Empty;
            using (Aes aes = Aes.Create())
            {
                aes.Key = Key;
                aes.IV = new byte[16];
                byte[] data = Convert.FromBase64String(text);
                return Encoding.UTF8.GetString(aes.CreateDecryptor().TransformFinalBlock(data, 0, data.Length));
            }
        }
    }

    /// <summary>Lectura y escritura de archivos.</summary>
    public static class CLS_FileAccess
    {
        public static byte[] GetFileAsByteArray(string fileName)
        {
            return File.ReadAllBytes(fileName);
        }

        public static bool WriteFile(string fileName, byte[] content)
        {
            try
            {
                File.WriteAllBytes(fileName, content);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static void WriteTextFile(string fileName, string content)
        {
            File.WriteAllText(fileName, content);
        }
    }

    /// <summary>Funciones de texto.</summary>
    public static class CLS_Funciones
    {
        public static string EliminarEspacios(string text)
        {
            return (text ?? string.Empty).Replace(" ", string.Empty);
        }

        public static string EliminarPuntos(string text)
        {
            return (text ?? string.Empty).Replace(".", string.Empty);
        }
    }

    /// <summary>Imagenes.</summary>
    public static class CLS_Image
    {
        public static byte[] ConvertImageToByteArray(Image image, ImageFormat format)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                image.Save(stream, format);
                return stream.ToArray();
            }
        }
    }
}

namespace LORVAVEX.PROCNASA
{
    /// <summary>Funciones generales del host.</summary>
    public static class Funciones
    {
        /// <summary>Regresa la ruta con el separador final.</summary>
        public static string mod_path_(string path)
        {
            if (string.IsNullOrEmpty(path) || path.EndsWith("\\") || path.EndsWith("/"))
                return path;
            return path + Path.DirectorySeparatorChar;
        }

        /// <summary>Escapa las comillas simples para una literal de SQL.</summary>
        public static string sqlEscape(string text)
        {
            return (text ?? string.Empty).Replace("'", "''");
        }

        /// <summary>Recorta el texto a la longitud indicada; el sufijo marca el recorte.</summary>
        public static string StringLimit(string text, int length, string suffix)
        {
            if (text == null || text.Length <= length)
                return text;
            return text.Substring(0, Math.Max(0, length - (suffix ?? string.Empty).Length)) + suffix;
        }
    }
}
