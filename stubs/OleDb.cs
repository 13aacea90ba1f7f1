// Stand-in for the Windows-only Jet OLE DB provider, with just the members that DBOption calls:
// the file named as Data Source is opened as an SQLite database through Microsoft.Data.Sqlite.
using System.Data.Common;
using Microsoft.Data.Sqlite;

namespace System.Data.OleDb
{
    class OleDbConnection
    {
        internal readonly SqliteConnection Sqlite;

        public OleDbConnection(string connectionString)
        {
            var given = new DbConnectionStringBuilder { ConnectionString = connectionString };
            var sqlite = new SqliteConnectionStringBuilder { DataSource = (string)given["Data Source"], Mode = SqliteOpenMode.ReadWrite };
            Sqlite = new SqliteConnection(sqlite.ToString());
        }

        public void Open() => Sqlite.Open();

        public void Close() => Sqlite.Close();
    }

    class OleDbDataAdapter
    {
        readonly SqliteCommand command;

        public OleDbDataAdapter(string sql, OleDbConnection connection) => command = new SqliteCommand(sql, connection.Sqlite);

        public void Fill(DataTable table)
        {
            using var reader = command.ExecuteReader();
            table.Load(reader);
        }
    }
}
