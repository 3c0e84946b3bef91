/*
 * Describes one data file, parsing a name of the form "friendly.app.db" into a default friendly
 * name and an associated app. FileName must be set before a "*"-style FriendlyName is assigned,
 * because the asterisk is replaced with the default name parsed from the file name. Valid reports
 * whether a file name was accepted.
 */
using System;
using System.IO;
using VALBERIO.Xml.Serialize;
using System.Xml.Serialization;
using VALBERIO.Database2;

namespace VALBERIO.Dashboard
{
    public class DCDataFileDevice
    {
        #region Members
        private string m_fileName;
        private string m_friendlyName = "";
        private bool m_hasPredefinedFileName;
        private string m_associatedApp;
        private string _path = "";
        private string m_defaultFriendlyName = "";
        
        #endregion


        #region Properties

        public DCDataFileDevice()
        {
        }
        /// <summary>
        /// Only names with exactly three dot-separated parts whose last part is "db" in any case
        /// are accepted. "Orders.Sales.db" sets the default friendly name to "Orders" and the app
        /// to "Sales". Any other value, including null or empty, leaves all state unchanged.
        /// </summary>
        public string FileName { 
            get {return m_fileName;}
            set
            {
                if (string.IsNullOrEmpty(value))
                    return;

                string[] parts = value.Split('.');
                if (parts.Length == 3 && (parts[2].ToLower() == "db"))
                {
                    m_defaultFriendlyName = parts[0];
                    m_associatedApp = parts[1];
                    m_fileName = value;
                }
            }
        }
        public string FriendlyName { 
            get {
                return string.IsNullOrEmpty( m_friendlyName ) ? m_defaultFriendlyName : m_friendlyName; 
            }
            set 
            {
                string[] parts = value.Split('.');

                // A value like "*.old" has its asterisk replaced by the default friendly name,
                // giving "Orders.old", and returns without changing HasPredefinedFileName.
                if (parts.Length == 2 && parts[0] == "*")
                {
                    m_friendlyName = value.Replace("*", m_defaultFriendlyName);
                    return;
                }

                // Any other non-empty value marks the name as predefined; an empty value clears
                // that mark.
                m_hasPredefinedFileName = !string.IsNullOrEmpty( value );

                m_friendlyName = value;
            }
        
        }

        /// <summary>
        /// Joins Path and FileName; FileName stays null until an accepted name is set.
        /// </summary>
        public string FullPathAndFileName { get { return System.IO.Path.Combine(Path, FileName); } }
        public string Path { 
            get{ return _path; }
            set { _path = value; }
        }

        public string DefaultFriendlyName { get { return m_defaultFriendlyName; } }

        public bool HasPredefinedFileName { get { return m_hasPredefinedFileName; } }

        public string AssociatedApp { get { return m_associatedApp; } }

        #endregion

        public bool Valid()
        {
            return !string.IsNullOrEmpty(FileName);
        }

    }
}
