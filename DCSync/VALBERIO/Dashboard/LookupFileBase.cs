using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using VALBERIO.Sync;
using VALBERIO.Xml;


namespace VALBERIO.Dashboard
{
	/// <summary>Base lookup file exchanged between server and client
	/// </summary>
	public class LookupFileBase : Network.ServerTaskAbs, IDbSearchFile
	{
		/// <summary>DBase table name
		/// </summary>
		public const string TABLE_NAME = "Lookup";

		public const string REAL_FILE_NAME = "RealFileName";

		/// <summary>This is not the External file; It is the file that gets included in a DataFile
		/// </summary>
		private string realFileName;

		/// <summary>set via Flags
		/// </summary>
		protected LookupFlags m_flags;

		public LookupFileBase()
			: base(null)
		{}
		public LookupFileBase(XmlNode node) : base(node)
		{}

		public string GetTableName()
		{
			return LookupFileBase.TABLE_NAME;
		}

		public string RealFileName
		{
			get { return realFileName; }
			set { realFileName = value; }
		}

		public LookupFlags Flags
		{
			get { return m_flags; }
			set
			{
				if (m_flags != value)
				{
				    m_flags = value;
                    OnModified(EventArgs.Empty);
				}
			}
		}

		public bool FlagsExist(LookupFlags flags)
		{
			return (m_flags & flags) == flags;
		}
        
		/// <summary>Called after Flags has been set.
		/// </summary>
		/// <param name="e">See EventArgs.</param>
        protected virtual void OnModified(EventArgs e)
        {}
        
        /// <summary>Initializes the file name.
        /// </summary>
        /// <param name="node">Set the file name from this node's value.</param>
        public virtual void Init(XmlNode node)
        {
        	foreach (XmlNode child in node.ChildNodes)
				SetIncomingTaskValue(child.Name, child.InnerText);
        }

		protected override void SetIncomingTaskValue(string name, string val)
		{
			// Empty values are skipped, and so is anything after Trim.
			if (val.Length == 0)
				return;
			switch (name)
			{
				case LookupFileBase.REAL_FILE_NAME:
					RealFileName = val.Trim();
					break;
				case LookupDB.FLAGS:
					byte bitValue = 0;
					// A flags value that doesn't parse becomes 0, meaning no flags. It is set
					// through the field, so OnModified is not raised.
					try { bitValue = Byte.Parse(val.Trim()); }
					catch {}
				    m_flags = (LookupFlags)bitValue;
					break;
			}
		}

		protected override Network.SvrTaskType SetOutgoingValues(XmlDocument doc, XmlNode node)
		{
			XmlDocHelp.AddNewNode(doc, LookupFileBase.REAL_FILE_NAME, node, RealFileName);
			return Network.SvrTaskType.LookupUpdate;
		}
	}
}
