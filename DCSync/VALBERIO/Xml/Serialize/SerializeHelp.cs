using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace VALBERIO.Xml.Serialize
{
    /// <summary>
    /// XML serialization helpers that write UTF-8 and keep a .bak copy when saving to a file.
    /// </summary>
    public class SerializeHelp
    {
        public static T Deserialize<T>(String filename) where T : class
        {
            T t = null;
            XmlSerializer serializer = new XmlSerializer(typeof(T)); //Id
            try
            {
                // A byte order mark in the file overrides the UTF-8 default.
                using (StreamReader sr = new StreamReader(filename, Encoding.UTF8, true))
                {
                    t = serializer.Deserialize(sr) as T;
                }
            }
            catch (Exception e)
            {
                // XmlSerializer wraps parse errors in InvalidOperationException; the inner
                // exception is rethrown so callers see the underlying error.
                if (e.InnerException != null) { throw e.InnerException;}
                throw;
            }
            return t;
        }
        public static T Deserialize<T>(Stream stream) where T : class
        {
            T t = null;
            XmlSerializer serializer = new XmlSerializer(typeof(T)); //Id
            try
            {
                // Disposing the reader also closes the caller's stream.
                using (StreamReader sr = new StreamReader(stream, Encoding.UTF8, true))
                {
                    t = serializer.Deserialize(sr) as T;
                }
            }
            catch (Exception e)
            {
                if (e.InnerException != null) { throw e.InnerException; }
                throw;
            }
            return t;
        }
        public static byte[] Serialize<T>(T obj) 
        {
            byte[] data;
            using (MemoryStream ms = new MemoryStream())
            {
                Serialize<T>(ms, obj);
                data = ms.ToArray();
            }
            return data;
        }
        public static void Serialize<T>(String filename, T obj, bool deleteBackup)
        {
            String backup;
            using (MemoryStream ms = new MemoryStream())
            {
                Serialize<T>(ms, obj);
                // The old file is renamed only once the object has serialized, e.g. data.xml to
                // data.xml.bak, and copied back if the new one cannot be written.
                backup = Backup(filename);
                try
                {
                    using (FileStream fs = new FileStream(filename, FileMode.Create, FileAccess.Write))
                    {
                        CopyTo(ms, fs);
                        fs.Flush();
                    }
                }
                catch
                {
                    if (backup != null) { File.Copy(backup, filename, true); }
                    throw;
                }
            }
            if (deleteBackup && backup != null) { File.Delete(backup); }
        }

        private static void Serialize<T>(MemoryStream ms, T obj)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T)); //Id
            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
            // An empty prefix and namespace keep the xsi and xsd declarations off the root
            // element.
            ns.Add("","");
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            // Encoding.UTF8 makes the output start with a byte order mark.
            settings.Encoding = Encoding.UTF8;
            using (XmlWriter writer = XmlWriter.Create(ms, settings))
            {
                try
                {
                    serializer.Serialize(writer, obj, ns);
                }
                catch (System.InvalidOperationException)
                {
                    throw;
                }
                writer.Flush();
            }
            // Rewinds so CopyTo reads from the start.
            ms.Seek(0, SeekOrigin.Begin);
        }

        private static void CopyTo(Stream input, Stream output)
        {
            byte[] buffer = new byte[1024];
            int read;

            while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
            {
                output.Write(buffer, 0, read);
            }
        }
        private static String Backup(String filename)
        {
            String backup = null;
            if (File.Exists(filename))
            {
                backup = filename + ".bak";
                if (File.Exists(backup)) { File.Delete(backup); }
                File.Move(filename, backup);
            }
            return backup;
        }
        /// <summary>
        /// Up to 11 exclusive-open attempts with 500 ms between failures, about 5 s in all; returns
        /// false after the 11th failure.
        /// </summary>
        private bool WaitForFile(string fullPath)
        {
            int numTries = 0;
            while (true)
            {
                ++numTries;
                try
                {
                    // Attempt to open the file exclusively.
                    using (FileStream fs = new FileStream(fullPath,
                        FileMode.Open, FileAccess.ReadWrite, FileShare.None, 100))
                    {
                        fs.ReadByte();

                        // If we got this far the file is ready
                        break;
                    }
                }
                catch
                {
                    if (numTries > 10)
                    {
                        // Waited 5 seconds and the file is still locked so give up.
                        return false;
                    }
                    // Wait for the lock to go away.
                    System.Threading.Thread.Sleep(500);
                }
            }
            return true;
        }

    }
}
