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
	/// <summary>
	/// A data file named "friendly.app.EXT", where EXT is Const.EXTENSION, sent to the client as a
	/// NetDataFile task.
	/// </summary>
	public class DCDataFileDevice : Network.ServerTaskAbs
	{
		protected const string FILE_NAME = "FileName";

		private string fileName;
		private string fullPathAndFileName;
		private bool predefinedFriendlyName;
		private string associatedApp;
		private string friendlyName = string.Empty;
		private string friendlyNameDefault = string.Empty;

		protected DCDataFileDevice(XmlNode node, string pcStoragePath)
			: base(node)
		{
			// base(node) runs SetIncomingTaskValues first, and this class ignores incoming values,
			// so FileName is still null here unless a derived override sets it.
			fullPathAndFileName = pcStoragePath + FileName;
		}

		/// <summary>Initializes the device from a full path and file name.
		/// </summary>
		/// <param name="fullPathAndFileName">Full path and file name of the data file.
		/// </param>
		public DCDataFileDevice(string fullPathAndFileName)
			: base(null)
		{
			this.fullPathAndFileName = fullPathAndFileName;
			FileName = System.IO.Path.GetFileName(fullPathAndFileName);
		}

		public string FileName
		{
			get
			{
				return fileName;
			}
			protected set
			{
				if (string.IsNullOrEmpty(value) == true)
					return;
				// Only names with exactly three dot-separated parts and the expected extension are
				// accepted. Any other name is dropped without notice, so Valid() stays false.
				string[] sSplit = value.Split('.');
				if (sSplit.Length == 3 && sSplit[2] == Const.EXTENSION)
				{
					friendlyNameDefault = sSplit[0];
					associatedApp = sSplit[1];
					fileName = value;
				}
			}
		}

		public string FriendlyName
		{
			get
			{
				if (string.IsNullOrEmpty(friendlyName))
					return friendlyNameDefault;
				return friendlyName;
			}
			set
			{
				string[] sSplit = value.Split('.');
				// A value of the form "D_FILENAME.x" swaps the marker for the default friendly
				// name and leaves predefinedFriendlyName as it was.
				if (sSplit.Length == 2 && sSplit[0] == Const.D_FILENAME)
				{
					// A null value throws at Split.
					friendlyName = value.Replace(Const.D_FILENAME, friendlyNameDefault);
				}
				else
				{
					predefinedFriendlyName = string.IsNullOrEmpty(value) == false;
					friendlyName = value;
				}
			}
		}

		public string FullPathAndFileName
		{
			get { return fullPathAndFileName; }
		}

		public string DefaultFriendlyName
		{
			get { return friendlyNameDefault; }
		}

		public bool HasPredefinedFileName
		{
			get { return predefinedFriendlyName; }
		}

		public string AssociatedApp
		{
			get { return associatedApp; }
		}

		public bool Valid()
		{
			return !string.IsNullOrEmpty(FileName);
		}

		protected override void SetIncomingTaskValue(string name, string val)
		{
		}

		protected override Network.SvrTaskType SetOutgoingValues(XmlDocument doc, XmlNode node)
		{
			XmlDocHelp.AddNewNode(doc, FILE_NAME, node, FileName);
			return Network.SvrTaskType.NetDataFile;
		}
	}
}
