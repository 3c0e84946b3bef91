using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace VALBERIO.Xml.Serialize
{
    /// <summary>
    /// Every member is static, so the public constructor only allows instances that carry no state.
    /// </summary>
    public class SerializeHelp
    {
        public SerializeHelp()
        {
        }

        /// <summary>
        /// 出力した XML ファイルから XML を復元
        /// </summary>
        public static T Deserialize<T>(string filename) where T : class
        {
            // Stays null when the file's root deserializes to a type that is not T, because the
            // cast uses "as".
            T obj = default(T);
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            try
            {
                // The true argument lets a byte order mark in the file override the UTF-8 default.
                using (StreamReader sr = new StreamReader(
                filename,
                Encoding.UTF8,
                true))
                {
                    obj = serializer.Deserialize(sr) as T;
                }
            }
            catch (Exception ex)
            {
                // A parse error arrives as an InvalidOperationException that wraps the real cause,
                // so the inner exception is thrown instead. It starts a new stack trace.
                if (ex.InnerException != null)
                {
                    throw ex.InnerException;
                }
                throw;
            }
            return obj;
        }

        /// <summary>
        /// 出力した XML ファイルから XML を復元
        /// </summary>
        public static T Deserialize<T>(Stream stream) where T : class
        {
            T obj = default(T);
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            try
            {
                // Disposing the reader also closes the caller's stream.
                using (StreamReader sr = new StreamReader(
                stream,
                Encoding.UTF8,
                true))
                {
                    obj = serializer.Deserialize(sr) as T;
                }
            }
            catch (Exception ex)
            {
                if (ex.InnerException != null)
                {
                    throw ex.InnerException;
                }
                throw;
            }
            return obj;
        }

        /// <summary>
        /// オブジェクトを XML シリアライズした結果を返す
        /// </summary>
        public static byte[] Serialize<T>(T obj)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                serializeInternal<T>(ms, obj);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// オブジェクトを XML シリアライズして出力する
        /// </summary>
        public static void Serialize<T>(string filename, T obj, bool deleteBackup)
        {
            string bakFile;

            using (MemoryStream ms = new MemoryStream())
            {
                // Serializing into memory first means a serializer failure happens before the
                // old file is moved to ".bak"; a failed write copies the backup back.
                serializeInternal<T>(ms, obj);
                bakFile = saveBackupFile(filename);

                // ファイル書き出し
                try
                {
                    using (FileStream fs = new FileStream(
                        filename, FileMode.Create, FileAccess.Write))
                    {
                        copyStream(ms, fs);
                        fs.Flush();
                    }
                }
                catch
                {
                    if (bakFile != null) { File.Copy(bakFile, filename, true); }
                    throw;
                }
            }

            // bakFile is null when no earlier file existed, so there is nothing to delete.
            if (deleteBackup && bakFile != null)
            {
                File.Delete(bakFile);
            }
        }

        private static void serializeInternal<T>(MemoryStream ms, T obj)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
            // An empty prefix and namespace stop the serializer from adding xmlns:xsi and
            // xmlns:xsd to the root.
            ns.Add(string.Empty, string.Empty);   // 名前空間のクリア

            XmlWriterSettings xws = new XmlWriterSettings();
            xws.Indent = true;
            xws.Encoding = Encoding.UTF8;

            using (XmlWriter writer = XmlWriter.Create(ms, xws))
            {
                try
                {
                    serializer.Serialize(writer, obj, ns);
                }
                catch (InvalidOperationException)
                {
                    throw;
                }
                // Flushing pushes the writer's buffered output into ms before the rewind.
                writer.Flush();
            }
            // copyStream reads from the current position, so it would copy nothing without this
            // rewind. ToArray ignores the position.
            ms.Seek(0, SeekOrigin.Begin);
        }

        private static void copyStream(Stream reader, Stream writer)
        {
            byte[] buff = new byte[1024];
            int len;
            // Read returns 0 only at end of stream. Each 1024-byte chunk is written with the
            // length actually read.
            while ((len = reader.Read(buff, 0, buff.Length)) > 0)
            {
                writer.Write(buff, 0, len);
            }
        }

        private static string saveBackupFile(string filename)
        {
            string backupFile = null;
            if (File.Exists(filename))
            {
                backupFile = filename + ".bak";
                // File.Move throws if the destination already exists, so an older backup is
                // removed first.
                if (File.Exists(backupFile))
                {
                    File.Delete(backupFile);
                }
                File.Move(filename, backupFile);
            }
            return backupFile;
        }
    }
}
