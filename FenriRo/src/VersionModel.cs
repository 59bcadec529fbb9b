/*
 * sqlite-net table row holding a version number, keyed by an ID the database auto-increments on
 * insert.
 */
namespace FenriRo
{
    public class VersionModel
    {
        #region [ -- Database -- ]

        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public int ID { get; set; }

        #endregion [ -- Database -- ]

        #region [ -- Qualifiers -- ]

        public int Version { get; set; }

        #endregion [ -- Qualifiers -- ]
    }
}
