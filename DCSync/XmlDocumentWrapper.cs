using VALBERIO.Xml;
using System.Xml;

internal sealed class XmlDocumentWrapper
{
    private XmlDocument document = null;

    /// <summary>
    /// This starts from a new document that already holds the declaration.
    /// </summary>
    internal XmlDocumentWrapper()
    {
        this.document = XmlDocHelp.GetNewDoc();
    }

    internal XmlDocumentWrapper(string filename)
    {
        this.document = new XmlDocument();
        // External resources are not resolved while the file loads.
        this.document.XmlResolver = null;
        this.document.Load(filename);
    }

    /// <summary>
    /// The given document is stored as it is, so changes through either reference affect the same
    /// object.
    /// </summary>
    internal XmlDocumentWrapper(XmlDocument document)
    {
        this.document = document;
    }

    /// <summary>
    /// This pairs a node with the document it was created from, which is needed for creating
    /// further nodes.
    /// </summary>
    internal sealed class NodeContext
    {
        private XmlNode node;
        private XmlDocument document;

        internal NodeContext(XmlDocument document, XmlNode node)
        {
            this.document = document;
            this.node = node;
        }
    }
}
