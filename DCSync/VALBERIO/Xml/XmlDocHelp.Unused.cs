using VALBERIO.Xml.Serialize;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;

namespace VALBERIO.Xml
{
    public static class XmlDocHelp
    {
        /// <summary>
        /// This polls every 100 ms until the file can be opened with FileShare.None. That open
        /// succeeds only when no other handle is held. There is no timeout, and it returns at once
        /// if the file does not exist.
        /// </summary>
        public static void WaitForFileRelease(string filename)
        {
            if (!File.Exists(filename))
            {
                return;
            }
            while (true)
            {
                Thread.Sleep(100);
                try
                {
                    using (FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.None))
                    {
                        break;
                    }
                }
                catch (IOException) { }
            }
        }

        public static void Save(XmlDocument doc, string filename)
        {
            // The document is written to a temporary file and then moved over the target. A failed
            // save therefore leaves the old file untouched.
            string temp = Path.GetTempFileName();
            try
            {
                string x = doc.OuterXml;
                using (StreamWriter sw = File.CreateText(temp))
                {
                    doc.Save(sw);
                }

                // File.Delete does not throw when the target is absent. File.Move needs the name
                // to be free.
                File.Delete(filename);
                File.Move(temp, filename);
            }
            finally
            {
                // The temporary file still exists only if an earlier step threw before the move.
                if (File.Exists(temp))
                {
                    File.Delete(temp);
                }
            }
        }

        public static XmlDocument GetNewDoc()
        {
            XmlDocument xd = new XmlDocument();
            // The declaration is the document's only child, and the first AddNewNode without a
            // parent becomes the root.
            XmlDeclaration decl = xd.CreateXmlDeclaration("1.0", "Shift_JIS", null);
            xd.AppendChild(decl);
            return xd;
        }

        public static XmlDocument GetDoc(string filename)
        {
            XmlDocument doc = new XmlDocument();
            // A null resolver keeps external DTDs and entities from being fetched while loading.
            doc.XmlResolver = null;
            doc.Load(filename);
            return doc;
        }

        /// <summary>
        /// Any failure, such as a missing file or malformed XML, yields null rather than an
        /// exception.
        /// </summary>
        public static XmlDocument TryGetDoc(string filename)
        {
            try
            {
                return GetDoc(filename);
            }
            catch
            {
                return null;
            }
        }

        public static XmlNode AddNewNode(XmlDocument doc, string name)
        {
            return AddNewNode(doc, name, null, null);
        }

        public static XmlNode AddNewNode(XmlDocument doc, string name, XmlNode addToThisNode)
        {
            return AddNewNode(doc, name, addToThisNode, null);
        }

        public static XmlNode AddNewNode(XmlDocument doc, string name, XmlNode addToThisNode, string innerText)
        {
            XmlNode node = doc.CreateElement(name);
            // A null or empty innerText adds no text node, so the element stays empty.
            if (!string.IsNullOrEmpty(innerText))
            {
                node.AppendChild(doc.CreateTextNode(innerText));
            }
            // With no parent the element is appended to the document, which accepts only one root
            // element. A second such call throws.
            return addToThisNode != null ? addToThisNode.AppendChild(node) : doc.AppendChild(node);
        }

        public static Dictionary<string, string> ChildNodesToDictionary(XmlNode node, params string[] childNodeNames)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            foreach (XmlNode n in node.ChildNodes)
            {
                // A null or empty list takes every child, including text and comment nodes.
                // Dictionary.Add throws on a repeated child name.
                if (childNodeNames == null || childNodeNames.Length == 0 || childNodeNames.Contains(n.Name))
                {
                    dic.Add(n.Name, n.InnerText.Trim());
                }
            }
            return dic;
        }

        /// <summary>
        /// The three loaders share FindNodes but differ by list capacity. FindNodes reads 1 as first
        /// match only, 5 as stop after the first branch that yields results, and anything else as
        /// collect every match.
        /// </summary>
        public static List<XmlNode> GetAllXmlNodes(string fileAndPath, string nodeSequence)
        {
            List<XmlNode> nodes = new List<XmlNode>(10);
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(fileAndPath);
            FindNodes(doc.ChildNodes, nodes, nodeSequence.Split('/'));
            return nodes;
        }

        public static List<XmlNode> GetXmlNodes(string fileAndPath, string nodeSequence)
        {
            // Capacity 5 makes FindNodes skip later branches once nodes is non-empty.
            List<XmlNode> nodes = new List<XmlNode>(5);
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(fileAndPath);
            FindNodes(doc.ChildNodes, nodes, nodeSequence.Split('/'));
            return nodes;
        }

        public static XmlNode GetXmlNode(string fileAndPath, string nodeSequence)
        {
            return LoadNodeByPath(fileAndPath, nodeSequence.Split('/'));
        }

        internal static XmlNode LoadNodeByPath(string fileAndPath, string[] paths)
        {
            // Capacity 1 selects single-match mode in FindNodes.
            List<XmlNode> nodes = new List<XmlNode>(1);
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(fileAndPath);
            FindNodes(doc.ChildNodes, nodes, paths);
            return nodes.Count > 0 ? nodes[0] : null;
        }

        internal static XmlNode FindNodeByPath(XmlNodeList childNodes, string path)
        {
            return FindFirstNode(childNodes, path.Split('/'));
        }

        internal static XmlNode FindFirstNode(XmlNodeList childNodes, string[] paths)
        {
            List<XmlNode> nodes = new List<XmlNode>(1);
            FindNodes(childNodes, nodes, paths);
            return nodes.Count > 0 ? nodes[0] : null;
        }

        #region (Node, List<Node>, Path[])
        /// <summary>
        /// Each path step has the form "name" or "name,attr=value". For example,
        /// "root/item,id=3/val" gives names root, item, val and a token only for item. Text after a
        /// second comma is ignored.
        /// </summary>
        private static void FindNodes(XmlNodeList childNodes, List<XmlNode> nodes, string[] paths)
        {
            //allPaths[]の順番と同じlistになる
            string[] names = new string[paths.Length];//Docnameリスト
            NameValueToken[] tokens = new NameValueToken[paths.Length];//attribute-valueのペア,xml文書の順番ではない
            for (var i = 0; i < paths.Length; i++)//ノード指定リストから検索
            {
                var parts = paths[i].Split(',');
                names[i] = parts[0];
                if (parts.Length > 1) { tokens[i] = new NameValueToken(parts[1]); }
            }
            FindNodes(childNodes, names, tokens, nodes, 0, nodes.Capacity);
        }

        //pathで指定されたdocを捜す
        private static void FindNodes(XmlNodeList childNodes, string[] names, NameValueToken[] tokens, List<XmlNode> nodelist, int depth, int mode)
        {
            // Recursion is limited to 20 levels, so a longer path throws.
            if (depth > 19)
            {
                throw new Exception("too deep");
            }
            int count = childNodes.Count;
            string name = names[depth];
            NameValueToken token = tokens[depth];
            // When a step has no token, its name matches are used directly. Otherwise, siblings
            // whose name differs are passed to the token's isExist, and this level's matches count
            // only if one of them returns true.
            bool found = token == null;//属性がnullだったら、とりあえず該当Nodeはあるようなもの(found==true)
            List<XmlNode> matches = new List<XmlNode>();
            if (depth + 1 < names.Length)//最後の階層じゃなかったら
            {
                // In the first-match and first-branch modes, descending stops once any result
                // exists. Later siblings are not searched.
                if (nodelist.Count == 0 || mode != 1 && mode != 5)
                {
                    for (int i = 0; i < count; i++)
                    {
                        var child = childNodes[i];
                        if (child.Name == name)//名前が目的文書(names)の名前と一致したら
                        {
                            matches.Add(child);
                        }
                        else if (!found)
                        {
                            found = token.isExist(child);
                        }
                    }

                    if (found)
                    {
                        count = matches.Count;
                        for (int i = 0; i < count; i++)
                        {
                            FindNodes(matches[i].ChildNodes, names, tokens, nodelist, depth + 1, mode);
                        }
                    }
                }
            }
            else//最後の階層だったら
            {
                // The mode is the list's Capacity when the search began, not its grown one.
                int size = mode;
                for (int i = 0; i < count; i++)
                {
                    var node = childNodes[i];
                    if (node.Name == name)//名前発見
                    {
                        // matches is flushed into nodelist only after the loop, so during the loop
                        // this condition holds whenever nodelist started empty.
                        if (size != 1 || nodelist.Count == 0)//singleじゃないか、未発見
                        {
                            matches.Add(node);
                        }
                    }
                    else if (!found)
                    {
                        found = token.isExist(node);
                    }

                    // A single-match search that already has a result stops scanning once the
                    // token condition is met.
                    if (size == 1 && nodelist.Count > 0)
                    {
                        if (found)
                        {
                            break;
                        }
                    }
                }
                
                if (found) { nodelist.AddRange(matches); }
            }
        }
        #endregion

        /// <summary>
        /// 文書無しのxml文字列を取得
        /// </summary>
        public static XmlNode CreateXmlNode(string name, string innerText)
        {
            // The element belongs to a throwaway document. Inserting it into another document
            // requires ImportNode.
            XmlDocument doc = new XmlDocument();
            XmlNode newElem = doc.CreateElement(name);

            if (!string.IsNullOrEmpty(innerText))
            {
                newElem.InnerText = innerText;
            }
            return newElem;
        }

        public static XmlNode CreateXmlNode(string name, string[] attributeAndValues)
        {
            XmlDocument doc = new XmlDocument();
            XmlNode newElem = doc.CreateElement(name);
            if (attributeAndValues != null)
            {
                // Entries are name/value pairs. An odd count gives the last attribute an empty
                // value, so {"a","1","b"} yields a="1" b="".
                for (int i = 0; i < attributeAndValues.Length; i += 2)
                {
                    XmlAttribute newAttr = doc.CreateAttribute(attributeAndValues[i]);
                    if (attributeAndValues.Length > i + 1)
                    {
                        newAttr.Value = attributeAndValues[i + 1];
                    }
                    else
                    {
                        newAttr.Value = string.Empty;
                    }
                    newElem.Attributes.Append(newAttr);
                }
            }
            return newElem;
        }

        public static void SaveToXmlFile(string filename, object obj)
        {
            XmlSerializer serializer = new XmlSerializer(obj.GetType());
            // Default writer settings are used, and an existing file is overwritten.
            using (XmlWriter xw = XmlWriter.Create(filename))
            {
                serializer.Serialize(xw, obj);
            }
        }

        public static object ReadFromXmlFile(string filename, Type type)
        {
            XmlSerializer serializer = new XmlSerializer(type);
            object obj;
            // A missing file returns null, while a malformed one throws.
            if (File.Exists(filename))
            {
                using (XmlReader xr = XmlReader.Create(filename))
                {
                    obj = serializer.Deserialize(xr);
                }
            }
            else
            {
                return null;
            }
            return obj;
        }

        public static XmlNode StringToXmlNode(string str)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(str);
            // Only the root element is returned. The declaration and comments outside it are
            // dropped.
            return doc.DocumentElement;
        }

        public static XmlNodeList StringToXmlNodes(string str)
        {
            try
            {
                // Wrapping the text in a root element lets a fragment with several top-level
                // elements parse. Only element children are returned, and any parse error gives
                // null.
                str = "<root>" + str + "</root>";
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.LoadXml(str);
                return doc.SelectNodes("./root/*");
            }
            catch
            {
                return null;
            }
        }
    }
}
