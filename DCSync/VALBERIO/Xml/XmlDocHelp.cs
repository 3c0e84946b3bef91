using System;
using System.Linq;
using System.Xml;
using System.IO;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace VALBERIO.Xml
{
    /// <summary>
    /// Static helpers for loading, saving, building and querying XmlDocument instances.
    /// </summary>
    public static class XmlDocHelp
    {
        /// <summary>
        /// Blocks until the file can be opened with no sharing, retrying every 100 ms with no upper
        /// limit. A missing file returns at once.
        /// </summary>
        public static void WaitForFileRelease(String filename)
        {
            if (!File.Exists(filename)) { return; }

            while (true)
            {
                // The sleep comes before the first attempt, so even a free file costs at least 100
                // ms.
                System.Threading.Thread.Sleep(100);
                try
                {
                    // FileShare.None succeeds only when no other handle is open on the file. An I/O
                    // failure (the file in use) is retried; others, such as no read right, throw.
                    FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.None);
                    fs.Close();
                    break;
                }
                catch (IOException) { }
            }


        }
        /// <summary>
        /// Save an XML doc to file using our conventions. This uses a temp file and overwrites the destination.
        /// This is done as a safty measure to avoid corrupting or screwing around with the entitled get.xml.
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="filename"></param>
        public static void Save(XmlDocument doc, String filename)
        {
            // GetTempFileName creates an empty file, so the document is written there first and
            // the destination is replaced only after writing succeeds.
            String tempFile = Path.GetTempFileName();
            try
            {
                String s = doc.OuterXml;
                using (StreamWriter writer = File.CreateText(tempFile))
                {
                    doc.Save(writer);
                }
                // File.Delete does not throw when the file is absent, so the first save to a new
                // path works.
                File.Delete(filename);
                File.Move(tempFile, filename);
            }
            finally
            {
                // After a successful Move the temp file no longer exists, so this only cleans up
                // after a failure.
                if (File.Exists(tempFile)) { File.Delete(tempFile); }
            }
        }
        /// <summary>
        /// Returns a New XML doc with the first child node set as the XML declaration.
        /// </summary>
        /// <returns></returns>
        public static XmlDocument GetNewDoc()
        {
            XmlDocument doc = new XmlDocument();
            // No standalone attribute is written; the declaration must stay the first child,
            // before any element is appended.
            var node = doc.CreateXmlDeclaration("1.0", "UTF-8", null);
            doc.AppendChild(node);
            return doc;
        }
        /// <summary>
        /// Returns an XML doc from a real XML file.
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public static XmlDocument GetDoc(String filename)
        {
            XmlDocument doc = new XmlDocument();
            // A null resolver stops external DTDs and entities from being fetched while loading.
            doc.XmlResolver = null;
            doc.Load(filename);
            return doc;
        }
        /// <summary>
        /// Doesn't throw exceptions. If the operation fails, null is returned.
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public static XmlDocument TryGetDoc(String filename)
        {
            try
            {
                return GetDoc(filename);
            }
            catch { return null; }
        }

        /// <summary>
        /// Create a new node with the name provided into the doc and returns it.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static XmlNode AddNewNode(XmlDocument doc, String name)
        {
            return AddNewNode(doc, name, null, null);
        }
        /// <summary>
        /// As a child of the addToThisNode.
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="name"></param>
        /// <param name="addToThisNode"></param>
        /// <returns></returns>
        public static XmlNode AddNewNode(XmlDocument doc, String name, XmlNode addToThisNode)
        {
            return AddNewNode(doc, name, addToThisNode, null);
        }
        /// <summary>
        /// As a child of the addToThisNode and with innerText as the text of the node.
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="name"></param>
        /// <param name="addToThisNode"></param>
        /// <param name="innerText"></param>
        /// <returns></returns>
        public static XmlNode AddNewNode(XmlDocument doc, String name, XmlNode addToThisNode, String innerText)
        {
            XmlNode node = doc.CreateElement(name);
            // Null or empty text leaves the element with no child nodes.
            if (!String.IsNullOrEmpty(innerText))
            {
                node.AppendChild(doc.CreateTextNode(innerText));
            }
            if (addToThisNode != null)
            {
                return addToThisNode.AppendChild(node);
            }
            else
            {
                // A document holds only one root element, so calling this twice without a parent
                // throws.
                return doc.AppendChild(node);
            }
        }

        /// <summary>
        /// Returns a Dictionary of the child nodes found within the specified XmlNode. If child node names are not
        /// specified, all child node are returned.
        /// </summary>
        /// <param name="node"></param>
        /// <param name="childNodeNames">An array of child nodes to return</param>
        /// <returns></returns>
        public static Dictionary<String, String> ChildNodesToDictionary(XmlNode node, params String[] childNodeNames)
        {
            Dictionary<String, String> dict = new Dictionary<String, String>();
            foreach (XmlNode cn in node.ChildNodes)
            {
                if (childNodeNames == null || childNodeNames.Length == 0 || childNodeNames.Contains(cn.Name))
                {
                    // Values are trimmed inner text. Two children with the same name make Add
                    // throw ArgumentException.
                    dict.Add(cn.Name, cn.InnerText.Trim());
                }
            }
            return dict;
        }

        /// <summary>
        /// Navigates to an XML node listing. Use a slash '/' to separate nodes as in:
        /// {rootNode}/{childNode}/{childNode}
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="nodeSequence"></param>
        /// <returns></returns>
        public static List<XmlNode> GetAllXmlNodes(String fileAndPath, String nodeSequence)
        {
            // Capacity 10 is a mode flag read by CollectXmlNodes: any capacity other than 1 or 5
            // descends every matching branch.
            List<XmlNode> nodes = new List<XmlNode>(10);
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(fileAndPath);

            // The search starts at the document's children, so the first path segment must be the
            // root element name.
            CollectXmlNodes(doc.ChildNodes, nodes, nodeSequence.Split('/'));
            return nodes;
        }
        public static List<XmlNode> GetXmlNodes(String fileAndPath, String nodeSequence)
        {
            // Capacity 5 is a mode flag: once a node has been collected, no further branches are
            // entered.
            List<XmlNode> nodes = new List<XmlNode>(5);
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(fileAndPath);

            CollectXmlNodes(doc.ChildNodes, nodes, nodeSequence.Split('/'));
            return nodes;
        }
        /// <summary>
        /// OBSOLETE, Use GetXmlNodes instead.
        /// Navigates to an XML node. Use a slash '/' to separate nodes as in:
        /// {rootNode}/{childNode}/{childNode}
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="nodeSequence"></param>
        /// <returns></returns>
        public static XmlNode GetXmlNode(String fileAndPath, String nodeSequence)
        {
            return GetXmlNode(fileAndPath, nodeSequence.Split('/'));
        }
        internal static XmlNode GetXmlNode(String fileAndPath, params String[] nodeSequence)
        {
            // Capacity 1 is the single-node mode flag; only the first collected node is returned.
            List<XmlNode> nodes = new List<XmlNode>(1);
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(fileAndPath);


            CollectXmlNodes(doc.ChildNodes, nodes, nodeSequence);
            return nodes.Count > 0 ? nodes[0] : null;

        }
        internal static XmlNode GetXmlNode(XmlNodeList nodeList, String nodeSequence)
        {
            return GetXmlNode(nodeList, nodeSequence.Split('/'));
        }
        internal static XmlNode GetXmlNode(XmlNodeList nodeList, params String[] nodeSequence)
        {
            List<XmlNode> nodes = new List<XmlNode>(1);

            CollectXmlNodes(nodeList, nodes, nodeSequence);
            return nodes.Count > 0 ? nodes[0] : null;
        }
        private static void CollectXmlNodes(XmlNodeList nodeList, List<XmlNode> targetNodes, String[] nodeArr)
        {
            // A segment may be "name,condition". Text after the first comma becomes that level's
            // XmlCondition, and anything after a second comma is dropped.
            String[] justNodes = new String[nodeArr.Length];
            XmlCondition[] conditions = new XmlCondition[nodeArr.Length];
            String[] parts;
            for (int i = 0; i < nodeArr.Length; i++)
            {
                parts = nodeArr[i].Split(',');
                justNodes[i] = parts[0];
                if (parts.Length > 1)
                {
                    conditions[i] = new XmlCondition(parts[1]);
                }
            }
            CollectXmlNodes(nodeList, justNodes, conditions, targetNodes, 0, targetNodes.Capacity);

        }
        private static void CollectXmlNodes(XmlNodeList nodeList, String[] nodeSequence, XmlCondition[] conditions, List<XmlNode> targetNodes, int index, int mode)
        {
            // Paths deeper than 20 segments throw, e.g. a 21-segment path fails at index 20.
            if (index > 19) { throw new Exception("Limit is 20 tags deep"); }

            XmlCondition condition = conditions[index];
            String nodeName = nodeSequence[index];
            int len = nodeList.Count;

            // A level without a condition counts as met. Otherwise the condition is tested only
            // against siblings whose name differs from nodeName, and it stops being tested once
            // any of them satisfies it.
            bool conditionsMet = condition == null;
            List<XmlNode> listOfChidNodes = new List<XmlNode>();

            if (index + 1 < nodeSequence.Length)
            { //Need more data so do recursion call.
                // The mode is the list's capacity when the search began. With 1 or 5, no new branch
                // is entered once targetNodes holds a node.
                if (targetNodes.Count == 0 || mode != 1 && mode != 5)
                {
                    for (int i = 0; i < len; i++)
                    {
                        XmlNode node = nodeList[i];

                        if (node.Name == nodeName)
                        {
                            listOfChidNodes.Add(node);
                        }
                        else if (!conditionsMet)
                        {
                            conditionsMet = condition.Valid(node);
                        }
                    }
                    if (conditionsMet)
                    {
                        //For each Node we found that matches our nodeName, call function again.
                        len = listOfChidNodes.Count;
                        for (int i = 0; i < len; i++)
                        {
                            CollectXmlNodes(listOfChidNodes[i].ChildNodes, nodeSequence, conditions, targetNodes, index + 1, mode);
                        }
                    }
                }
            }
            else
            {
                int capacity = mode;
                for (int i = 0; i < len; i++)
                {
                    XmlNode newNode = nodeList[i];
                    //At the end of our search, simply go through the list and add all nodes that match the name.
                    if (newNode.Name == nodeName)
                    {
                        //If targetNodes is the same size (1) and we already have a match, then abort.
                        if (capacity != 1 || targetNodes.Count == 0)
                        {
                            listOfChidNodes.Add(newNode);
                        }
                    }
                    //If our last condition did match, then break.
                    else if (!conditionsMet)
                    {
                        conditionsMet = condition.Valid(newNode);
                    }

                    if ((capacity == 1 && targetNodes.Count > 0) & conditionsMet) { break; }
                }
                //Add this list of nodes that were found.
                if (conditionsMet)
                {
                    // Matches at this level are kept only when some sibling satisfied the
                    // condition.
                    targetNodes.AddRange(listOfChidNodes);
                }
            }
        }
        /// <summary>
        /// Create a new XML node with the specified name and text.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="innerText"></param>
        /// <returns></returns>
        public static XmlNode CreateXmlNode(String name, String innerText)
        {
            // The node belongs to a throwaway document. Appending it to another document without
            // ImportNode throws.
            XmlDocument doc = new XmlDocument();
            XmlNode node = doc.CreateElement(name);
            if (String.IsNullOrEmpty(innerText)) { return node; }

            node.InnerText = innerText;
            return node;
        }
        /// <summary>
        /// Create a new node with the name and pairs of attribute/values.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="attributeAndValues"></param>
        /// <returns></returns>
        public static XmlNode CreateXmlNode(String name, String[] attributeAndValues)
        {
            XmlDocument doc = new XmlDocument();
            XmlNode node = doc.CreateElement(name);
            if (attributeAndValues == null) { return node; }

            //There must be a name and value for each attribute. So iterate through them all by two.
            for (int i = 0; i < attributeAndValues.Length; i += 2)
            {
                XmlAttribute att = doc.CreateAttribute(attributeAndValues[i]);
                if (attributeAndValues.Length > i + 1)
                {
                    att.Value = attributeAndValues[i + 1];
                }
                else
                {
                    att.Value = "";
                }
                node.Attributes.Append(att);
            }
            return node;
        }
        /// <summary>
        /// Serializes and saves an object to an XmlFile.
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="obj"></param>
        public static void SaveToXmlFile(String filename, Object obj)
        {
            // The type comes from the runtime object, so reading back needs that same type. A null
            // obj throws here. The target file is overwritten directly, with no temp file.
            XmlSerializer ser = new XmlSerializer(obj.GetType());
            using (XmlWriter writer = XmlWriter.Create(filename))
            {
                ser.Serialize(writer, obj);
            }
        }
        /// <summary>
        /// Deserializes and returns an Object from an Xml file.
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static Object ReadFromXmlFile(String filename, Type type)
        {
            Object obj;
            XmlSerializer tempSerializer = new XmlSerializer(type);
            // A missing file returns null instead of throwing.
            if (File.Exists(filename))
            {
                using (XmlReader reader = XmlReader.Create(filename))
                {
                    obj = tempSerializer.Deserialize(reader);
                }
            }
            else { return null; }
            
            return obj;
        }

        /// <summary>
        /// Returns an XML node from a string. You must encap the result in another element. 
        /// The XML declaration (<?xml!> is NOT retained.
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static XmlNode StringToXmlNode(string str)
        {
            var doc = new XmlDocument();
            doc.XmlResolver = null;
            // Malformed input or more than one top-level element throws XmlException.
            doc.LoadXml(str);
            return doc.DocumentElement;
        }
        /// <summary>
        /// Returns a collection of XML nodes from a string. Raw-text is ignored... must be xml elements.
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static XmlNodeList StringToXmlNodes(string str)
        {
            try
            {
                str = "<r>" + str + "</r>";
                var doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.LoadXml(str);
                return doc.SelectNodes("/r/*");
            }
            catch { return null; }
        }
    }
}
