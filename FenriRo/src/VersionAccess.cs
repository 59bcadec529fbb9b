/*
 * Stores one version number in a local SQLite table and compares it with the running app's
 * version. Init must run first to open the connection and create the table.
 */
using System;
using SQLite;
using Xamarin.Forms;
using System.Linq;
using FenriRo.PCL;
namespace FenriRo
{
	public static class VersionAccess
	{
		static object locker = new object ();
		static SQLiteConnection db;

		public static void Init()
		{
			db = DependencyService.Get<ISQLite >().GetConnection();

			db.CreateTable<VersionModel>();
		}

		public static bool NeedsUpdate()
		{
			lock (locker) {
				var stored = db.Table<VersionModel> ().FirstOrDefault ();
				if (stored == null) //version info not present means no update needed
					return false;
				else {
					// Only a strictly higher stored version asks for an update: stored 5 against
					// app version 4 gives true, and 4 against 4 gives false.
					if (stored.Version > WebConstants.AppVersion) {
						return true;
					} else {
						return false;
					}
				}

			} 
		}

		public static int UpdateVersion(int version)
		{
			lock (locker) {
				if (db.Table<VersionModel> ().Count () == 0) {
					db.Insert (new VersionModel () {Version = version});
				}
				var item = db.Table<VersionModel> ().FirstOrDefault ();
				item.Version = version;
				return db.Update (item);
			}
		}
	}
}
