using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using TalvoDex.Thesaurus;

namespace TalvoDex.Support
{
    sealed partial class StreamCallbacks
    {
        /// <summary>
        /// Holds delegate and struct types used for line-based file reading and writing.
        /// </summary>
        public StreamCallbacks()
        {
        }

        /** <summary>Handles one line read from a file</summary> */
        public delegate void LineHandler(byte[] line);
        /** <summary>Produces the lines to write to a file</summary> */
        public delegate IEnumerable<byte[]> LineProducer();
        /** <summary>Handles one line read from a project file</summary> */
        public delegate void ProjectLineHandler(byte[] line, string project);
        /** <summary>Produces the lines to write to a project file</summary> */
        public delegate IEnumerable<byte[]> ProjectLineProducer(string project);
        /** <summary>Produces words with their counts</summary> */
        public delegate IEnumerable<KeyValuePair<string, int>> WordCountProducer();

        /** <summary>Size and time of a file</summary> */
        public struct FileStamp
        {
            /// <summary>
            /// Size of the file in bytes.
            /// </summary>
            public long Length;
            public DateTime Timestamp;
        }

        /** <summary>Size of the buffer used when copying a download to disk</summary> */
        private const int BufferSize = 8192;

        #region Files

        // Every file written here is DES encrypted, with the ASCII bytes of the key and IV strings
        // (8 characters each), as UserInfo does for the user file. Inside, each line is one record:
        // a 4-byte big-endian length followed by that many bytes. A project file holds, for each
        // project, a record with the project name (UTF-8), a record with the 4-byte big-endian
        // number of lines, then the lines of that project.

        private static DESCryptoServiceProvider CreateProvider(string key, string IV)
        {
            DESCryptoServiceProvider provider = new DESCryptoServiceProvider();
            provider.Key = Encoding.ASCII.GetBytes(key);
            provider.IV = Encoding.ASCII.GetBytes(IV);
            return provider;
        }

        private static void WriteRecord(Stream stream, byte[] line)
        {
            stream.WriteByte((byte)(line.Length >> 24));
            stream.WriteByte((byte)(line.Length >> 16));
            stream.WriteByte((byte)(line.Length >> 8));
            stream.WriteByte((byte)line.Length);
            stream.Write(line, 0, line.Length);
        }

        /** <summary>Reads one record; null at the end of the stream</summary> */
        private static byte[] ReadRecord(Stream stream)
        {
            byte[] header = ReadExactly(stream, 4, true);
            if (header == null)
                return null;
            int length = (header[0] << 24) | (header[1] << 16) | (header[2] << 8) | header[3];
            if (length < 0)
                throw new InvalidDataException();
            return ReadExactly(stream, length, false);
        }

        private static byte[] ReadExactly(Stream stream, int count, bool endAllowed)
        {
            byte[] buffer = new byte[count];
            int read = 0;
            while (read < count)
            {
                int n = stream.Read(buffer, read, count - read);
                if (n <= 0)
                {
                    if (endAllowed && read == 0)
                        return null;
                    throw new EndOfStreamException();
                }
                read += n;
            }
            return buffer;
        }

        private static byte[] CountBytes(int count)
        {
            return new byte[] { (byte)(count >> 24), (byte)(count >> 16), (byte)(count >> 8), (byte)count };
        }

        /// <summary>
        /// Reads the encrypted file and hands every line to the handler. False when the file is
        /// missing, cannot be decrypted or a line cannot be handled.
        /// </summary>
        public static bool LoadFile(string filepath, string key, string IV, LineHandler handler)
        {
            return ReadEncrypted(filepath, key, IV, delegate(Stream cs)
            {
                byte[] line;
                while ((line = ReadRecord(cs)) != null)
                    handler(line);
            });
        }

        /// <summary>
        /// Writes the lines the producer gives to the encrypted file, replacing it.
        /// </summary>
        public static bool SaveFile(string filepath, string key, string IV, LineProducer producer)
        {
            return WriteEncrypted(filepath, key, IV, delegate(Stream cs)
            {
                foreach (byte[] line in producer())
                    WriteRecord(cs, line);
            });
        }

        /// <summary>
        /// Reads the encrypted project file and hands every line to the handler with the name of
        /// the project it belongs to.
        /// </summary>
        public static bool Load(string filepath, string key, string IV, ProjectLineHandler handler)
        {
            return ReadEncrypted(filepath, key, IV, delegate(Stream cs)
            {
                byte[] name;
                while ((name = ReadRecord(cs)) != null)
                {
                    string project = Encoding.UTF8.GetString(name);
                    byte[] count = ReadRecord(cs);
                    if (count == null || count.Length != 4)
                        throw new InvalidDataException();
                    int lines = (count[0] << 24) | (count[1] << 16) | (count[2] << 8) | count[3];
                    for (int i = 0; i < lines; i++)
                    {
                        byte[] line = ReadRecord(cs);
                        if (line == null)
                            throw new EndOfStreamException();
                        handler(line, project);
                    }
                }
            });
        }

        /// <summary>
        /// Writes every project the list names, with its lines, to the encrypted project file.
        /// </summary>
        public static void Save(string filepath, string key, string IV, WordCountProducer projects, ProjectLineProducer lines)
        {
            WriteEncrypted(filepath, key, IV, delegate(Stream cs)
            {
                foreach (KeyValuePair<string, int> project in projects())
                {
                    List<byte[]> projectLines = new List<byte[]>(lines(project.Key));
                    WriteRecord(cs, Encoding.UTF8.GetBytes(project.Key));
                    WriteRecord(cs, CountBytes(projectLines.Count));
                    foreach (byte[] line in projectLines)
                        WriteRecord(cs, line);
                }
            });
        }

        /// <summary>
        /// Decrypts the file and reads it through read. False when the file is missing or the
        /// reading fails.
        /// </summary>
        private static bool ReadEncrypted(string filepath, string key, string IV, Action<Stream> read)
        {
            try
            {
                if (!File.Exists(filepath))
                    return false;
                using (DESCryptoServiceProvider provider = CreateProvider(key, IV))
                using (FileStream fs = new FileStream(filepath, FileMode.Open, FileAccess.Read))
                using (CryptoStream cs = new CryptoStream(fs, provider.CreateDecryptor(), CryptoStreamMode.Read))
                    read(cs);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Writes the file encrypted through write, replacing it. The file is written beside the
        /// target first, so a failure leaves the old file in place.
        /// </summary>
        private static bool WriteEncrypted(string filepath, string key, string IV, Action<Stream> write)
        {
            string temp = filepath + ".tmp";
            try
            {
                string folder = Path.GetDirectoryName(filepath);
                if (!String.IsNullOrEmpty(folder))
                    Directory.CreateDirectory(folder);
                using (DESCryptoServiceProvider provider = CreateProvider(key, IV))
                using (FileStream fs = new FileStream(temp, FileMode.Create, FileAccess.Write))
                using (CryptoStream cs = new CryptoStream(fs, provider.CreateEncryptor(), CryptoStreamMode.Write))
                    write(cs);
                if (File.Exists(filepath))
                    File.Delete(filepath);
                File.Move(temp, filepath);
                return true;
            }
            catch
            {
                if (File.Exists(temp))
                    File.Delete(temp);
                return false;
            }
        }

        #endregion

        #region Server

        /// <summary>
        /// Decrypts a server reply: Base64 of the DES-encrypted UTF-8 text, with the service key
        /// and IV (SCThesaurus.GetCryptKeyAndIV). Null when the reply is not in that form.
        /// </summary>
        public static string Decrypt(string text)
        {
            if (String.IsNullOrEmpty(text))
                return null;
            try
            {
                string[] keys = SCThesaurus.GetCryptKeyAndIV();
                byte[] data = Convert.FromBase64String(text.Trim());
                using (DESCryptoServiceProvider provider = CreateProvider(keys[0], keys[1]))
                using (ICryptoTransform decryptor = provider.CreateDecryptor())
                {
                    byte[] plain = decryptor.TransformFinalBlock(data, 0, data.Length);
                    return Encoding.UTF8.GetString(plain);
                }
            }
            catch
            {
                return null;
            }
        }

        private static HttpWebRequest CreateRequest(string url, string method)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = method;
            request.UserAgent = "TalvoDex";
            return request;
        }

        /** <summary>The body of the reply to a GET of the address</summary> */
        public static string HttpGet(string url)
        {
            using (WebResponse response = CreateRequest(url, "GET").GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }

        /** <summary>Posts the text (UTF-8) to the address; the reply is not read</summary> */
        public static void HttpPost(string url, string data)
        {
            try
            {
                HttpWebRequest request = CreateRequest(url, "POST");
                byte[] body = Encoding.UTF8.GetBytes(data);
                request.ContentType = "text/plain; charset=utf-8";
                request.ContentLength = body.Length;
                using (Stream stream = request.GetRequestStream())
                    stream.Write(body, 0, body.Length);
                using (WebResponse response = request.GetResponse())
                {
                }
            }
            catch (WebException)
            {
            }
        }

        /** <summary>Size and time of the file at the address (HEAD request)</summary> */
        public static FileStamp GetFileStamp(string url)
        {
            FileStamp stamp = new FileStamp();
            using (HttpWebResponse response = (HttpWebResponse)CreateRequest(url, "HEAD").GetResponse())
            {
                stamp.Length = response.ContentLength;
                stamp.Timestamp = response.LastModified;
            }
            return stamp;
        }

        /// <summary>
        /// Downloads the file at the address to the local file, holding the lock while the file is
        /// written. Progress goes to the worker in percent of the expected length; a cancellation
        /// stops the download, removes the partial file and returns false.
        /// </summary>
        public static bool HttpGetFile(string url, string localFile, object fileLock, long length, BackgroundWorker worker, DoWorkEventArgs e)
        {
            lock (fileLock)
            {
                return Download(url, localFile, length, worker, e);
            }
        }

        /// <summary>
        /// Downloads the file at the address into the folder under the first name, checks that it
        /// reads with the key and IV, and installs it under the second name. False when the
        /// download is cancelled or fails, or the file does not read; the installed file is then
        /// left as it was.
        /// </summary>
        public static bool HttpGetFile(string url, string downloadName, string installName, string folder, string key, string IV, long length, BackgroundWorker worker, DoWorkEventArgs e, frmMain caller)
        {
            Directory.CreateDirectory(folder);
            string downloadFile = Path.Combine(folder, downloadName + ".download");
            string installFile = Path.Combine(folder, installName);
            if (!Download(url, downloadFile, length, worker, e))
                return false;
            int lines = 0;
            if (!LoadFile(downloadFile, key, IV, delegate(byte[] line) { lines++; }) || lines == 0)
            {
                if (caller != null)
                    caller.AddLogEntry("UpdateTest()", TalvoDex.Logging.LogMessageTypes.Error, "The downloaded thesaurus does not read: " + url);
                File.Delete(downloadFile);
                return false;
            }
            if (File.Exists(installFile))
                File.Delete(installFile);
            File.Move(downloadFile, installFile);
            return true;
        }

        private static bool Download(string url, string localFile, long length, BackgroundWorker worker, DoWorkEventArgs e)
        {
            bool complete = false;
            string folder = Path.GetDirectoryName(localFile);
            if (!String.IsNullOrEmpty(folder))
                Directory.CreateDirectory(folder);
            try
            {
                using (WebResponse response = CreateRequest(url, "GET").GetResponse())
                using (ProgressStream input = new ProgressStream(response.GetResponseStream()))
                using (FileStream output = new FileStream(localFile, FileMode.Create, FileAccess.Write))
                {
                    if (length <= 0)
                        length = response.ContentLength;
                    byte[] buffer = new byte[BufferSize];
                    int lastPercent = 0;
                    int read;
                    while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        if (worker != null && worker.CancellationPending)
                        {
                            if (e != null)
                                e.Cancel = true;
                            return false;
                        }
                        output.Write(buffer, 0, read);
                        if (length > 0 && worker != null && worker.WorkerReportsProgress)
                        {
                            int percent = (int)(input.BytesRead * 100 / length);
                            if (percent != lastPercent)
                            {
                                lastPercent = percent;
                                worker.ReportProgress(percent);
                            }
                        }
                    }
                }
                complete = true;
                return true;
            }
            finally
            {
                if (!complete && File.Exists(localFile))
                    File.Delete(localFile);
            }
        }

        #endregion
    }
}
