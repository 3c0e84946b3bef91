using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;

namespace RALNEZO.Common
{
    /// <summary>
    /// 定义 <see cref="Serializer" /> 的公共成员。
    /// 对象序列化操作类
    /// </summary>
    public class Serializer
    {

        #region 构造函数

        /// <summary>
        /// 初始化 <see cref="Serializer" /> 的新实例。
        /// </summary>
        private Serializer()
        {
        }

        #endregion 构造函数

        #region  克隆对象

        /// <summary>
        /// Clones the object.
        /// </summary>
        /// <param name="obj">The obj.</param>
        /// <returns></returns>
        public static object CloneObject(object obj)
        {
            using (MemoryStream stream = new MemoryStream(1000))
            {
                BinaryFormatter formatter = new BinaryFormatter(null,
                                                        new System.Runtime.Serialization.StreamingContext(
                                                        System.Runtime.Serialization.StreamingContextStates.Clone));
                formatter.Serialize(stream, obj);
                stream.Seek(0, SeekOrigin.Begin);
                object de = formatter.Deserialize(stream);
                stream.Close();

                return de;
            }
        }

        #endregion 克隆对象

        #region  二进制序列化

        /// <summary>
        /// Serialize an object to the specified stream.
        /// </summary>
        /// <param name="obj">A System.Object reference to an object in memory that should be .</param>
        /// <returns>A base64 string containing the serialized object.</returns>
        public static string Serialize(object obj)
        {
            string serializedObject = null;

            if (null != obj)
            {
                System.Runtime.Serialization.IFormatter formatter = new BinaryFormatter();
                Stream stream = new MemoryStream();
                using (stream)
                {
                    formatter.Serialize(stream, obj);
                    long streamLength = stream.Length;

                    byte[] bytes = new byte[streamLength];
                    stream.Seek(0, SeekOrigin.Begin);
                    stream.Read(bytes, 0, Convert.ToInt32(streamLength));
                    stream.Close();

                    serializedObject = Convert.ToBase64String(bytes);
                }
            }
            return serializedObject;
        }

        /// <summary>
        /// Deserialize a System.Object from a string.
        /// </summary>
        /// <param name="serializedObject">A string containing the serialized object data.</param>
        /// <returns>A reference to a System.Object.</returns>
        public static object Deserialize(string serializedObject)
        {
            object deserializedObject = null;
            if (!string.IsNullOrEmpty(serializedObject))
            {
                System.Runtime.Serialization.IFormatter formatter = new BinaryFormatter();
                byte[] bytes = Convert.FromBase64String(serializedObject);
                Stream stream = new MemoryStream(bytes);
                using (stream)
                {
                    deserializedObject = formatter.Deserialize(stream);
                    stream.Close();
                }
            }
            return deserializedObject;
        }

        /// <summary>
        /// Deserialize a System.Object from a string.
        /// </summary>
        /// <typeparam name="TObject"></typeparam>
        /// <param name="serializedObject">A string containing the serialized object data.</param>
        /// <returns>A reference to a System.Object.</returns>
        public static TObject Deserialize<TObject>(string serializedObject)
        {
            object mObject = Deserialize(serializedObject);
            return mObject != null ? (TObject)mObject : default(TObject);
        }


        #endregion 二进制序列化

        #region  XML序列化

        /// <summary>
        /// Xmls the serialize.
        /// xml格式序列化对象
        /// </summary>
        /// <param name="obj">The obj.</param>
        /// <returns></returns>
        public static string XmlSerialize(object obj)
        {
            if (obj == null)
                return string.Empty;

            XmlSerializer serializer = new XmlSerializer(obj.GetType());
            using (StringWriter sw = new StringWriter())
            {
                serializer.Serialize(sw, obj);
                return sw.GetStringBuilder().ToString();
            }
        }

        /// <summary>
        /// Des the xml serialize.
        /// xml格式反序列对象
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="xml">The XML.</param>
        /// <returns></returns>
        public static object DeXmlSerialize(Type type, string xml)
        {
            if (type == null)
                throw new ArgumentNullException("Xml反序列化参数 \"type\" 不可以为空!");
            if (string.IsNullOrEmpty(xml))
                return null;

            XmlSerializer serializer = new XmlSerializer(type);
            using (StringReader sr = new StringReader(xml))
            {
                return serializer.Deserialize(sr);
            }
        }

        /// <summary>
        /// Des the xml serialize.
        /// xml格式反序列化对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="xml">The XML.</param>
        /// <returns></returns>
        public static T DeXmlSerialize<T>(string xml)
        {
            object mObject = DeXmlSerialize(typeof(T), xml);
            return mObject != null ? (T)mObject : default(T);
        }

        /// <summary>
        /// xml格式反序列对象
        /// </summary>
        /// <param name="type"></param>
        /// <param name="xmls"></param>
        /// <returns></returns>
        public static List<object> DeXmlSerialize(Type type, string[] xmls)
        {
            if (type == null)
                throw new ArgumentNullException("Xml反序列化参数 \"Type\" 不可以为空!");
            if (xmls == null || xmls.Length == 0)
                return new List<object>();

            List<object> list = new List<object>();
            XmlSerializer serializer = new XmlSerializer(type);

            foreach (string xml in xmls)
            {
                using (StringReader sr = new StringReader(xml))
                {
                    list.Add(serializer.Deserialize(sr));
                }
            }
            return list;
        }

        /// <summary>
        /// xml格式反序列化对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="xmls"></param>
        /// <returns></returns>
        public static List<T> DeXmlSerialize<T>(string[] xmls)
        {
            if (xmls == null || xmls.Length == 0)
                return new List<T>();

            List<T> list = new List<T>();
            XmlSerializer serializer = new XmlSerializer(typeof(T));

            foreach (string xml in xmls)
            {
                using (StringReader sr = new StringReader(xml))
                {
                    try
                    {
                        list.Add((T)serializer.Deserialize(sr));
                    }
                    catch (Exception ex)
                    {
                        string x = ex.Message;
                        throw;
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// 随机表名
        /// </summary>
        /// <returns></returns>
        public static string RandomTableName(int len)
        {
            return ("TMP_DC" + DateTime.Now.ToString("yyyyMMdd_HHmmssFFFFF") + Guid.NewGuid().ToString("N")).Substring(0, len);//表名
        }


        #endregion XML序列化

    }
}
