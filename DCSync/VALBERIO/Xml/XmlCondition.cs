/*
 * Parses a "name=text" condition and checks whether an XML node has exactly that name and inner
 * text.
 */
using System;
using System.Xml;

namespace VALBERIO.Xml
{
    internal class XmlCondition
    {
        string name;
        string text;        
        public XmlCondition(string condition)
        {
            // The split is at the first '=', so "a=b=c" gives name "a" and text "b=c".
            int pos = condition.IndexOf('=');
            name = condition.Substring(0, pos);
            text = condition.Substring(pos + 1, condition.Length - (pos + 1));            
        }
        public bool Valid(XmlNode node)
        {
            return node.Name == name && node.InnerText == text;
        }
    }
}
