/*
 * Keeps one signer's certificate bytes, encrypted private-key bytes, password and RFC, and can
 * write the two byte arrays to temp files, read them back, delete them, or merge them into a
 * PKCS#12 bundle with BouncyCastle. File names come from the current RFC plus an eFileType suffix
 * under one shared temp folder. RFC must therefore be set before SaveToDisk, ReadFromDisk or
 * DeleteFromDisk and left unchanged between them, or they address different files. The nested
 * PfxBundle follows the same save, read, delete and dispose pattern for the merged PFX bytes.
 * Dispose deletes the files and clears every field.
 */
using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using LORVAVEX.PROCNASA.GLOBAL;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects
{
    public class CLS_FIEL_Info : IDisposable
    {
        private string _RFC;
        /// <summary>
        /// Despite its name, this field backs DataCer and so holds the certificate bytes; the outer
        /// class keeps no separate PFX data.
        /// </summary>
        private byte[] _DataPfx = null;
        private byte[] _DataKey = null;
        private string _Password;
        private string _CerFilePath;
        private string _KeyFilePath;
        private bool disposedValue;

        public byte[] DataCer
        {
            get { return _DataPfx; }
            set { _DataPfx = value; }
        }

        public byte[] DataKey
        {
            get { return _DataKey; }
            set { _DataKey = value; }
        }

        public string Password
        {
            get { return _Password; }
            set { _Password = value; }
        }

        /// <summary>
        /// Input is normalized on the way in and again on the way out: null or blank becomes empty,
        /// and " abc010101xy1 " is stored as "ABC010101XY1".
        /// </summary>
        public string RFC
        {
            get { return (string.IsNullOrWhiteSpace(_RFC) ? string.Empty : _RFC.Trim().ToUpper()); }
            set { _RFC = (string.IsNullOrWhiteSpace(value) ? string.Empty : value.Trim().ToUpper()); }
        }

        /// <summary>
        /// Null until a successful SaveToDisk or ReadFromDisk sets it. It is set to empty by
        /// DeleteFromDisk, a failed SaveToDisk and Dispose.
        /// </summary>
        public string CerFilePath
        {
            get { return _CerFilePath; }
        }

        private void _SetCerFilePath(string value)
        {
            _CerFilePath = value;
        }

        public string KeyFilePath
        {
            get { return _KeyFilePath; }
        }

        private void _SetKeyFilePath(string value)
        {
            _KeyFilePath = value;
        }

        /// <summary>
        /// Shared by the outer class and PfxBundle. It builds a folder under the user temp path
        /// keyed by CONFIG.ProjectCode and creates it on first use, so callers never see a missing
        /// directory.
        /// </summary>
        protected static string GetTempPath()
        {
            string _path = string.Format(@"{0}\Minetra\{1}\Temp", System.IO.Path.GetTempPath(), CONFIG.ProjectCode);

            if (!Directory.Exists(_path))
            {
                Directory.CreateDirectory(_path);
            }

            return _path;
        }

        private string _GetCerFilePath()
        {
            string _pathTemp = GetTempPath();

            // Example: RFC "ABC010101XY1" gives "minetra_abc010101xy1_94.tmp". An empty RFC gives
            // "minetra__94.tmp", which all empty-RFC instances share.
            string _Path = System.IO.Path.Combine(_pathTemp, string.Format("minetra_{0}_{1}.tmp", RFC.Trim().ToLower(), (int)eFileType.Certificate));

            return _Path;
        }

        private string _GetKeyFilePath()
        {
            string _pathTemp = GetTempPath();

            string _Path = System.IO.Path.Combine(_pathTemp, string.Format("minetra_{0}_{1}.tmp", RFC.Trim().ToLower(), (int)eFileType.KEY));

            return _Path;
        }

        /// <summary>
        /// Writes the certificate first and then the key, overwriting any existing files
        /// (FileMode.Create). A null DataCer or DataKey throws and lands in the catch block. The
        /// catch deletes whichever paths were already computed, clears both path properties and
        /// rethrows a new Exception that carries only the original message.
        /// </summary>
        public void SaveToDisk()
        {
            string _CER = string.Empty;
            string _KEY = string.Empty;

            try
            {
                _CER = _GetCerFilePath();

                using (FileStream writeStream = new FileStream(_CER, FileMode.Create, FileAccess.Write))
                {
                    writeStream.Write(this.DataCer, 0, this.DataCer.Length);
                    writeStream.Flush();
                    writeStream.Close();
                }

                System.IO.FileInfo _fileCER = new System.IO.FileInfo(_CER);
                // Assigning Attributes replaces the whole set, so the file ends up with only the
                // Temporary flag.
                _fileCER.Attributes = FileAttributes.Temporary;

                _KEY = _GetKeyFilePath();

                using (FileStream writeStream = new FileStream(_KEY, FileMode.Create, FileAccess.Write))
                {
                    writeStream.Write(this.DataKey, 0, this.DataKey.Length);
                    writeStream.Flush();
                    writeStream.Close();
                }

                System.IO.FileInfo _fileKEY = new System.IO.FileInfo(_KEY);
                _fileKEY.Attributes = FileAttributes.Temporary;

                // The paths are published only after both files were written, so a non-empty
                // CerFilePath implies the key file exists too.
                _SetCerFilePath(_CER);
                _SetKeyFilePath(_KEY);
            }
            catch (Exception ex)
            {
                try
                {
                    if (!string.IsNullOrWhiteSpace(_CER))
                    {
                        File.Delete(_CER);
                    }
                }
                catch { }

                try
                {
                    if (!string.IsNullOrWhiteSpace(_KEY))
                    {
                        File.Delete(_KEY);
                    }
                }
                catch { }

                _SetCerFilePath(string.Empty);
                _SetKeyFilePath(string.Empty);

                throw new Exception("Error al guardar los archivos de la e.firma" + ex.Message);
            }

        }

        /// <summary>
        /// Loads both files named from the current RFC into DataCer and DataKey. If either open or
        /// read throws, for example because a file is missing, both arrays are set to null, false
        /// is returned and the path properties are left as they were.
        /// </summary>
        public bool ReadFromDisk()
        {
            string _CER;
            System.IO.FileStream fs;
            int _FileSizeCER = 0;

            try
            {
                _CER = _GetCerFilePath();

                using (fs = new System.IO.FileStream(_CER, FileMode.Open, FileAccess.Read))
                {
                    // The length is narrowed to int to size the buffer; the whole file is read in
                    // one call.
                    _FileSizeCER = (int)fs.Length;
                    byte[] _DATA_CER = new byte[_FileSizeCER];

                    _FileSizeCER = fs.Read(_DATA_CER, 0, _FileSizeCER);
                    fs.Close();

                    DataCer = _DATA_CER;
                }

                string _KEY = _GetKeyFilePath();

                using (fs = new System.IO.FileStream(_KEY, FileMode.Open, FileAccess.Read))
                {

                    int _FileSize = (int)fs.Length;
                    byte[] _DATA = new byte[_FileSize];

                    _FileSize = fs.Read(_DATA, 0, _FileSize);
                    fs.Close();

                    DataKey = _DATA;
                }

                _SetCerFilePath(_CER);
                _SetKeyFilePath(_KEY);

                return true;
            }
            catch
            {
                DataCer = null;

                DataKey = null;

                return false;
            }
        }

        /// <summary>
        /// Paths are recomputed from the current RFC rather than taken from CerFilePath. Each
        /// delete has its own try, so a failure on the certificate still lets the key delete run.
        /// File.Delete is a no-op for a missing file.
        /// </summary>
        public void DeleteFromDisk()
        {
            try
            {
                string _CER = _GetCerFilePath();

                if (!string.IsNullOrWhiteSpace(_CER))
                {
                    File.Delete(_CER);
                }
            }
            catch { }

            try
            {
                string _KEY = _GetKeyFilePath();

                if (!string.IsNullOrWhiteSpace(_KEY))
                {
                    File.Delete(_KEY);
                }
            }
            catch { }

            _SetCerFilePath(string.Empty);
            _SetKeyFilePath(string.Empty);
        }

        /// <summary>
        /// Returns null when either byte array is empty or missing, when the password is blank, or
        /// when any step throws (a wrong password or unparsable data). Otherwise it returns a new
        /// bundle that holds PFX bytes, not a file.
        /// </summary>
        public PfxBundle GetPfx()
        {
            PfxBundle _Pfx = null;

            try
            {
                if ((DataCer == null || DataCer.Length == 0) || (DataKey == null || DataKey.Length == 0) ||
                    string.IsNullOrWhiteSpace(Password)) { return _Pfx = null; }

                byte[] _PFX = null;


                // X509Certificate2 parses the certificate bytes; the result is then re-wrapped as
                // a BouncyCastle certificate for the store.
                X509Certificate2 x509Cert = new X509Certificate2(DataCer);

                // DecryptKey reads an encrypted PKCS#8 key with the same password that later
                // protects the PFX.
                AsymmetricKeyParameter key = PrivateKeyFactory.DecryptKey(Password.ToCharArray(), new MemoryStream(DataKey));

                Org.BouncyCastle.X509.X509Certificate bouncyCert = new Org.BouncyCastle.X509.X509Certificate(DotNetUtilities.FromX509Certificate(x509Cert).CertificateStructure);

                Org.BouncyCastle.Pkcs.X509CertificateEntry[] chain = new Org.BouncyCastle.Pkcs.X509CertificateEntry[1];
                chain[0] = new Org.BouncyCastle.Pkcs.X509CertificateEntry(bouncyCert);

                // The store holds a single key entry under an empty alias, with a one-certificate
                // chain.
                Pkcs12Store store = new Pkcs12Store();
                store.SetKeyEntry(string.Empty, new AsymmetricKeyEntry(key), chain);
                using (MemoryStream stream = new MemoryStream())
                {
                    store.Save(stream, Password.ToCharArray(), new Org.BouncyCastle.Security.SecureRandom());
                    _PFX = stream.ToArray();
                }

                // The saved bytes are re-encoded to definite-length form. The bundle copies
                // Password and RFC so it can build its own temp file name.
                return _Pfx = new PfxBundle()
                {
                    DataPfx = Pkcs12Utilities.ConvertToDefiniteLength(_PFX, Password.ToCharArray()),
                    Password = Password,
                    RFC = RFC
                };
            }
            catch { _Pfx = null; }

            return _Pfx;
        }

        /// <summary>
        /// DeleteFromDisk must run before RFC is cleared; otherwise it would target the shared
        /// "minetra__94.tmp" names instead of this signer's files. disposedValue makes repeat calls
        /// no-ops.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                DeleteFromDisk();

                DataCer = null;
                DataKey = null;

                _SetCerFilePath(string.Empty);
                _SetKeyFilePath(string.Empty);

                RFC = string.Empty;
                Password = string.Empty;

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Each value becomes the numeric file suffix, for example 95 gives
        /// "minetra_&lt;rfc&gt;_95.tmp". Changing a value means ReadFromDisk and DeleteFromDisk no
        /// longer find files saved under the old number.
        /// </summary>
        public enum eFileType
        {
            Certificate = 94,
            KEY = 95,
            Pkcs12 = 96
        }

        /// <summary>
        /// Carries the PFX produced by GetPfx and uses the same temp folder with suffix 96. Its RFC
        /// must match the one used when saving for reads and deletes to find the file.
        /// </summary>
        public class PfxBundle : IDisposable
        {
            private string _RFC;
            private byte[] _DataPfx = null;
            private string _Password;
            private string _PfxFilePath;
            private bool disposedValue;

            public byte[] DataPfx
            {
                get { return _DataPfx; }
                set { _DataPfx = value; }
            }

            public string Password
            {
                get { return _Password; }
                set { _Password = value; }
            }

            public string RFC
            {
                get { return (string.IsNullOrWhiteSpace(_RFC) ? string.Empty : _RFC.Trim().ToUpper()); }
                set { _RFC = (string.IsNullOrWhiteSpace(value) ? string.Empty : value.Trim().ToUpper()); }
            }

            public string PfxFilePath
            {
                get { return _PfxFilePath; }
            }

            private void _SetPfxFilePath(string value)
            {
                _PfxFilePath = value;
            }

            private string _GetPfxFilePath()
            {
                string _pathTemp = GetTempPath();

                // Example: RFC "ABC010101XY1" gives "minetra_abc010101xy1_96.tmp".
                string _Path = System.IO.Path.Combine(_pathTemp, string.Format("minetra_{0}_{1}.tmp", RFC.Trim().ToLower(), (int)eFileType.Pkcs12));

                return _Path;
            }

            /// <summary>
            /// Overwrites any existing PFX file. A null DataPfx throws into the catch block, which
            /// removes the partial file, clears PfxFilePath and rethrows with the original message
            /// appended.
            /// </summary>
            public void SaveToDisk()
            {
                string _PFX = string.Empty;

                try
                {
                    _PFX = _GetPfxFilePath();

                    using (FileStream _Stream = new FileStream(_PFX, FileMode.Create, FileAccess.Write))
                    {
                        _Stream.Write(this.DataPfx, 0, this.DataPfx.Length);
                        _Stream.Flush();
                        _Stream.Close();
                    }

                    System.IO.FileInfo _filePFX = new System.IO.FileInfo(_PFX);
                    _filePFX.Attributes = FileAttributes.Temporary;

                    _SetPfxFilePath(_PFX);
                }
                catch (Exception ex)
                {
                    try
                    {
                        if (!string.IsNullOrWhiteSpace(_PFX))
                        {
                            File.Delete(_PFX);
                        }
                    }
                    catch { }

                    _SetPfxFilePath(string.Empty);

                    throw new Exception("Error al guardar los archivos de la e.firma" + ex.Message);
                }
            }

            /// <summary>
            /// On any failure, such as a missing file, DataPfx becomes null and false is returned;
            /// PfxFilePath is updated only on success.
            /// </summary>
            public bool ReadFromDisk()
            {
                string _PFX;
                System.IO.FileStream fs;
                int _FileSizeCER = 0;

                try
                {
                    _PFX = _GetPfxFilePath();

                    using (fs = new System.IO.FileStream(_PFX, FileMode.Open, FileAccess.Read))
                    {
                        _FileSizeCER = (int)fs.Length;
                        byte[] _DATA_PFX = new byte[_FileSizeCER];

                        _FileSizeCER = fs.Read(_DATA_PFX, 0, _FileSizeCER);

                        fs.Close();

                        DataPfx = _DATA_PFX;
                    }

                    _SetPfxFilePath(_PFX);

                    return true;
                }
                catch
                {
                    DataPfx = null;

                    return false;
                }
            }

            /// <summary>
            /// Deletes by the RFC-derived name, not by PfxFilePath, and swallows any delete error.
            /// </summary>
            public void DeleteFromDisk()
            {
                try
                {
                    string _PFX = _GetPfxFilePath();

                    if (!string.IsNullOrWhiteSpace(_PFX))
                    {
                        File.Delete(_PFX);
                    }
                }
                catch { }

                _SetPfxFilePath(string.Empty);
            }

            /// <summary>
            /// Same order as the outer Dispose: the file is deleted while RFC still names it, and
            /// then the fields are cleared.
            /// </summary>
            protected virtual void Dispose(bool disposing)
            {
                if (!disposedValue)
                {
                    DeleteFromDisk();

                    DataPfx = null;

                    _SetPfxFilePath(string.Empty);

                    RFC = string.Empty;
                    Password = string.Empty;

                    disposedValue = true;
                }
            }

            public void Dispose()
            {
                Dispose(disposing: true);
                GC.SuppressFinalize(this);
            }
        }
    }
}
