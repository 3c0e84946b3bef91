/*
 * Describes one SQLite cache file for a QuickBooks company. The constructor copies the name, app
 * and directory from a NetDCDataFile, company details are read through its QBAppInfo, and
 * RealFileName builds the path. Subclasses supply the queries and table.
 */
using System.Data.Common;
using System.IO;
using VALBERIO.Database2;
using VALBERIO.QuickBooks;
using VALBERIO.Sync;

namespace RALNEZO.QB.QBDbCache;

public abstract class QBDataFile
{
	private string friendlyName;

	private string appName;

	private string dir;

	private QBAppInfo qb;

	public string FriendlyName
	{
		get
		{
			return friendlyName;
		}
		set
		{
			friendlyName = value;
		}
	}

	public string AppName
	{
		get
		{
			return appName;
		}
		set
		{
			appName = value;
		}
	}

	public string Dir
	{
		get
		{
			return dir;
		}
		set
		{
			dir = value;
		}
	}

	public int CompanyID
	{
		get
		{
			return qb.QBCo.ID;
		}
	}

	public string CompanyFile
	{
		get
		{
			return qb.QBCo.CompanyFile;
		}
	}

	public QBAppType QBType
	{
		get
		{
			return qb.QBType;
		}
	}

	public string RealFileName
	{
		get
		{
			// Casting QBType to byte puts its number in the name. For example, Items, App, company
			// 3 and PO give Items-App-3-2-seek.db3 under Dir.
			string fileName = string.Join("-", FriendlyName, AppName, CompanyID, (byte)QBType, "seek.db3");
			return Path.Combine(Dir, fileName);
		}
	}

	public QBDataFile(NetDCDataFile file, string dir)
	{
		FriendlyName = file.FriendlyName;
		AppName = file.AssociatedApp;
		Dir = dir;
		// Company reads need App to be a QBAppInfo; otherwise qb stays null.
		qb = file.App as QBAppInfo;
	}

	public abstract string GetSelectQuery();

	public abstract string GetInsertQuery(DbDataReader reader);

	public abstract SQLiteTable GetTable(SQLiteHandler db);
}
