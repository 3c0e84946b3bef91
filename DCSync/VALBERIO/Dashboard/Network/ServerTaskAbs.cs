using System;
using System.Xml;
using VALBERIO.Xml;


namespace VALBERIO.Dashboard.Network
{
	/// <summary>Abstract class used for routine client-server messaging via Xml
	/// </summary>
	public abstract class ServerTaskAbs
	{
		private SvrTaskResult result;
		private string message;

		/// <summary>Task specific value.
		/// </summary>
		/// <param name="name">Parameter name.</param>
		/// <param name="val">Parameter value.</param>
		protected abstract void SetIncomingTaskValue(string name, string val);

		/// <summary>Adds the task specific values to the outgoing node.
		/// </summary>
		/// <param name="doc"></param>
		/// <param name="node"></param>
		/// <returns></returns>
		protected abstract SvrTaskType SetOutgoingValues(XmlDocument doc, XmlNode node);

		public ServerTaskAbs(XmlNode node)
		{
			// This runs inside the base constructor, before derived field initializers and
			// constructor bodies, so derived overrides see unset fields.
			SetIncomingTaskValues(node);
		}

		public string Message
		{
			get { if (message == null) return string.Empty; return message; }
			set { message = value; }
		}

		public void SetIncomingTaskValues(XmlNode node)
		{
			if (node == null)
				return;
			foreach (XmlNode child in node.ChildNodes)
			{
				switch (child.Name)
				{
                    case ServerTaskXml.MESSAGE:
						Message = child.InnerText.Trim();
						break;
                    case ServerTaskXml.RESULT:
						// A result that isn't a plain digit string becomes 0.
						result = (SvrTaskResult)(AppMainInfo.StrToIntElseZero(child.InnerText));
						break;
					default:
						SetIncomingTaskValue(child.Name, child.InnerText);
						break;
				}
			}
		}

		public SvrTaskResult GetMainResult()
		{
			// Masks out any extra flags that AppendResult may have added.
			return result & SvrTaskResult.MainResults;
		}

		public bool ContainsResult(SvrTaskResult result)
		{
			return (this.result & result) == result;
		}

		public void SetResult(SvrTaskResult result)
		{
			this.result = result;
		}

		/// <summary>Adds the given result flags to the current result.
		/// </summary>
		/// <param name="result"></param>
		public void AppendResult(SvrTaskResult result)
		{
			this.result |= result;
		}

		/// <summary>Derived classes will enter task specific data of this node's child nodes
		/// </summary>
		public XmlDocument ToServerTaskXmlDoc()
		{
			XmlDocument doc = XmlDocHelp.GetNewDoc();
            // Builds SERVER_TASK/HEADER. RESULT, MESSAGE and any task-specific values are all
            // children of HEADER, and TYPE is an attribute on HEADER.
            XmlNode node = XmlDocHelp.AddNewNode(doc, ServerTaskXml.SERVER_TASK);
            node = XmlDocHelp.AddNewNode (doc, ServerTaskXml.HEADER, node);
			XmlDocHelp.AddNewNode(doc, ServerTaskXml.RESULT, node, ((int)result).ToString());
			XmlDocHelp.AddNewNode(doc, ServerTaskXml.MESSAGE, node, Message);

			SvrTaskType serverTask = SetOutgoingValues(doc, node);
			XmlAttribute triggersClientOperation = doc.CreateAttribute(ServerTaskXml.TYPE);
			triggersClientOperation.Value = ((int)serverTask).ToString();
			node.Attributes.Append(triggersClientOperation);

			return doc;
		}

		public static XmlNode GetTaskNode(XmlDocument doc)
		{
			// Only the direct children of the document and of SERVER_TASK are searched.
			if (doc != null)
				foreach (XmlNode taskNode in doc.ChildNodes)
					if (taskNode.Name == ServerTaskXml.SERVER_TASK)
						foreach (XmlNode headerNode in taskNode.ChildNodes)
							if (headerNode.Name == ServerTaskXml.HEADER)
								return headerNode;
			return null;
		}

		public static int GetTaskTypeAsInt(XmlNode node)
		{
			foreach (XmlAttribute attr in node.Attributes)
			{
				if (attr.Name == ServerTaskXml.TYPE)
					return AppMainInfo.StrToIntElseZero(attr.InnerText);
			}
			// -1 means the TYPE attribute is missing; a TYPE value that is not a plain number
			// gives 0.
			return -1;
		}
	}
}
