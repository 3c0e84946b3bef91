/*
 * Derives product-specific names, a registry key, device-side paths and local storage folders from
 * the entry executable's file name. The static constructor splits that name into a two-letter
 * acronym and a variation, and throws for anything other than DC or AT combined with Sync or
 * Console, so every other member can rely on both being valid. Most storage properties go through
 * RootConst.GetRootStorageDir2, which builds a folder under the machine-wide application data
 * folder named after NAME and creates it if missing on every access. The per-device helpers nest
 * folders below those roots and create them too.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Reflection;

namespace VALBERIO.Sync
{
    public static class Const
    {
        #region Basic Properties

        public const string CONFIG_FILENAME = "Config.xml";

        /// <summary>
        /// Assigned only in the static constructor; because unsupported acronyms throw there first,
        /// it always holds one of the two company constants once the class is usable.
        /// </summary>
        public static readonly string COMPANY;

        /// <summary>
        /// "DC" or "AT".
        /// </summary>
        public static readonly string ACRONYM;
        /// <summary>
        /// "Sync" or "Console".
        /// </summary>
        public static readonly string VARIATION2;

        /// <summary>
        /// For an entry executable named DCSync.exe, FRIENDLY_NAME is "DC Sync" and NAME is
        /// "DCSync".
        /// </summary>
        public static string FRIENDLY_NAME { get { return ACRONYM + " " + VARIATION2; } }
        public static string NAME { get { return ACRONYM + VARIATION2; } }

        /// <summary>
        /// These are device-side paths with backslashes and no drive letter; for acronym DC the
        /// root is "\Program Files\DCSuite\", so REMOTE_DB_DIR is "\Program
        /// Files\DCSuite\Database\".
        /// </summary>
        public static string REMOTE_ROOT_DIR { get { return "\\Program Files\\" + ACRONYM + "Suite\\"; } }

        public static string REMOTE_DB_DIR { get { return REMOTE_ROOT_DIR + "Database\\"; } }

        public static string REMOTE_APP_DIR { get { return REMOTE_ROOT_DIR + "Bin\\"; } }

        public static string REMOTE_APP_FILEPATH { get { return REMOTE_APP_DIR + "VALBERIO_App.xml"; } }

        public static string DCSUITE_EXE_NAME { get { return ACRONYM + "Suite.exe"; } }

        public static string DEVICE_SUITE_PACK_NAME { get { return "VALBERIO_App.suite"; } }

        public static string DCSUITE_REG_KEY { get { return @"Software\" + COMPANY + "\\" + ACRONYM + "Suite"; } }
        
        public const string QB_NAME = "QB";

        public const int DEFAULT_PORT = 10021;
        #endregion

        #region Directories

        public static readonly string MAIN_EXE_DIR;

        /// <summary>
        /// Each access rebuilds the path and creates the folder if missing; with NAME "DCSync",
        /// APP_STORAGE_DIR ends in "\DCSync\App\", while QB_DIR and DEVICE_DIR, whose sub-folder
        /// strings lack a trailing backslash, end in "\DCSync\QB" and "\DCSync\Devices".
        /// </summary>
        public static string ROOT_STORAGE_DIR { get { return RootConst.GetRootStorageDir2(NAME, null, true); } }

        /// <summary>
        /// Ex: App (folder in ROOT main folder).
        /// </summary>
        public static string APP_STORAGE_DIR { get { return RootConst.GetRootStorageDir2(NAME, "App\\", true); } }

        /// <summary>
        /// Ex: Sync (folder in ROOT main folder).
        /// </summary>
        public static string SYNC_STORAGE_DIR { get { return RootConst.GetRootStorageDir2(NAME, "Sync\\", true); } }

        /// <summary>
        /// Ex: Database (folder in ROOT main folder).
        /// </summary>
        public static string FETCH_STORAGE_DIR { get { return RootConst.GetRootStorageDir2(NAME, "Database\\", true); } }
                        
        /// <summary>
        /// Ex: Temp (folder in ROOT main folder).
        /// </summary>
        public static string TEMP_STORAGE_DIR { get { return RootConst.GetRootStorageDir2(NAME, "Temp\\", true); } }

        public static string NETWORK_STORAGE_DIR { get { return RootConst.GetRootStorageDir2(NAME, "Network\\", true); } }

        public static string QB_DIR { get { return RootConst.GetRootStorageDir2(NAME, QB_NAME, true); } }

        #endregion

        public static string LISTENER_DB_FILE_PATH { get { return Path.Combine(NETWORK_STORAGE_DIR, "DeviceNetReport.db"); } }

        /// <summary>
        /// Cache filename.
        /// </summary>
        public static string APP_SUITE_CACHE_FILE_PATH { get { return APP_STORAGE_DIR + APP_SUITE_CACHE_FILE_NAME; } }

        public const string APP_SUITE_CACHE_FILE_NAME = "VALBERIO_App.xml";

        #region Device Methods

        public static string DEVICE_DIR { get { return RootConst.GetRootStorageDir2( NAME, "Devices", true ); } }
        
        /// <summary>
        /// Get directory for one serial number.
        /// </summary>
        /// <param name="serialNum"></param>
        /// <returns></returns>
        public static string GetOneDeviceDir( string serialNum )
        {
            // Asking for the path creates both the device folder and the Devices folder above it;
            // Path.Combine supplies the separator DEVICE_DIR lacks, so serial "123" gives
            // "...\DCSync\Devices\123".
            string dir = Path.Combine( DEVICE_DIR, serialNum );
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// Get the QB directory for a specific device.
        /// </summary>
        /// <param name="serialNum"></param>
        /// <returns></returns>
        public static string GetQBFilesDir(string serialNum)
        {
            // Goes through GetOneDeviceDir so the device folder exists before its QB sub-folder is
            // created.
            string dir = Path.Combine( GetOneDeviceDir(serialNum), QB_NAME );
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// Get a sub directory of the network storage directory.
        /// </summary>
        public static string GetNetworkStorageDir(string subFolder)
        {
            string dir = Path.Combine( NETWORK_STORAGE_DIR, subFolder );
            Directory.CreateDirectory( dir );
            return dir;
        }
        
        #endregion

        public static string CAB_DIR { get { return MAIN_EXE_DIR; } }
        
        public static string INSTALLER_DIR { get { return MAIN_EXE_DIR; } }

        public static string TEMPLATE_APP_XML_FILE_NAME2 { get { return Path.Combine(MAIN_EXE_DIR, "VALBERIO_App_Factory.xml"); } }
        public static string ADMIN_RAPIFIX_EXE { get { return Path.Combine(MAIN_EXE_DIR, "DCAdmin.exe");} }

        /// <summary>
        /// Static constructor.
        /// </summary>
        static Const()
        {
            // The entry assembly's file name drives all configuration, so this class takes
            // different values depending on which executable loaded it.
            string asFilePath = Assembly.GetEntryAssembly().Location;
            string name = Path.GetFileNameWithoutExtension(asFilePath);
            // The first two characters become the acronym and the rest the variation: "ATConsole"
            // gives "AT" and "Console".
            ACRONYM = name.Substring(0, 2);
            VARIATION2 = name.Substring(2);

            // Both checks run before MAIN_EXE_DIR and COMPANY are assigned; an exception thrown
            // here surfaces as a TypeInitializationException on the first use of Const.
            if (ACRONYM != RootConst.DC && ACRONYM != RootConst.AT)
                throw new NotSupportedException("Current config not supported");
            if (VARIATION2 != RootConst.Console && VARIATION2 != RootConst.Sync)
                throw new NotSupportedException("Current config not supported");
                
            MAIN_EXE_DIR = Path.GetDirectoryName( asFilePath );
            if (ACRONYM == RootConst.AT)
                COMPANY = RootConst.CO_BELNEMEX;
            else if (ACRONYM == RootConst.DC)
                COMPANY = RootConst.CO_VALBERIO;
        }
    }

    /// <summary>
    /// Internal use only.
    /// </summary>
    class RootConst
    {
        internal const string CO_BELNEMEX = "BelneMex";
        internal const string CO_VALBERIO = "VALBERIO";
        internal const string AT = "AT";
        internal const string DC = "DC";
        internal const string Console = "Console";
        internal const string Sync = "Sync";

        internal static string GetRootStorageDir2(string variation, string subDir, bool create)
        {
            return _GetDir2(Environment.SpecialFolder.CommonApplicationData, variation, subDir, create);
        }
        internal static string _GetDir2( Environment.SpecialFolder folder, string variation, string subDir, bool create )
        {
            // The result is the special folder + "\" + variation + "\" + optional subDir, with
            // subDir appended as given, so it ends in a separator only if the caller's subDir
            // does.
            StringBuilder sb = new StringBuilder( Environment.GetFolderPath( folder ) );
            sb.Append("\\").Append( variation ).Append("\\");
            if (!string.IsNullOrEmpty(subDir))
                sb.Append( subDir );

            string result = sb.ToString();
            // Directory.CreateDirectory also creates any missing parent folders.
            if (create && !Directory.Exists( result ))
                Directory.CreateDirectory( result );

            return result;
        }
    }
}
