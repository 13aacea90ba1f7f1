using System.Data;
using System.IO;
using System.Linq;
using Microsoft.Data.Sqlite;
using MySql.Data.MySqlClient;
using Xunit;
using 百度主动推送;

public class DBOptionTests
{
    const string Ms = "Server=127.0.0.1;Database=demo;User Id=demo;Password=demo";
    const string My = "server=127.0.0.1;user id=demo;password=demo;database=demo";
    static readonly string SqliteFile = Path.Combine(Path.GetTempPath(), "dboption-tests.db");
    static readonly string Acc = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + SqliteFile;
    readonly DBOption db = new DBOption();

    static DBOptionTests()
    {
        using var my = new MySqlConnection(My);
        my.Open();
        // DELETE clears rows from earlier runs, since the table persists, so queries see exactly
        // ann and bob.
        new MySqlCommand("CREATE TABLE IF NOT EXISTS people (id INT, name VARCHAR(20)); DELETE FROM people", my).ExecuteNonQuery();
        Insert(new MySqlCommand("INSERT INTO people VALUES (1, @a), (2, @b)", my));
        // Starting from a new file lets the plain CREATE TABLE succeed on every run.
        File.Delete(SqliteFile);
        using var sqlite = new SqliteConnection("Data Source=" + SqliteFile);
        sqlite.Open();
        new SqliteCommand("CREATE TABLE people (id INT, name TEXT)", sqlite).ExecuteNonQuery();
        Insert(new SqliteCommand("INSERT INTO people VALUES (1, @a), (2, @b)", sqlite));
    }

    /// <summary>
    /// dynamic because MySqlCommand and SqliteCommand share no base type with
    /// Parameters.AddWithValue, so the calls bind at run time.
    /// </summary>
    static void Insert(dynamic command)
    {
        command.Parameters.AddWithValue("@a", "ann");
        command.Parameters.AddWithValue("@b", "bob");
        command.ExecuteNonQuery();
    }

    static string[] Names(DataTable table) => table.Rows.Cast<DataRow>().Select(r => r["name"].ToString()).ToArray();

    [Fact]
    public void SqlServerCheck()
    {
        Assert.True(db.ISMSConnection(Ms));
        // errMessage must hold the server's refusal text, here containing Access denied.
        Assert.False(db.ISMSConnection(Ms.Replace("Password=demo", "Password=wrong")));
        Assert.Contains("Access denied", db.errMessage);
    }

    [Fact]
    public void SqlServerQuery()
    {
        Assert.Equal(new[] { "ann", "bob" }, Names(db.getMSTable(Ms, "select name from people order by id")));
        // A missing table gives null rather than an exception, with the table name in errMessage.
        Assert.Null(db.getMSTable(Ms, "select * from missing"));
        Assert.Contains("missing", db.errMessage);
    }

    [Fact]
    public void MySqlCheck()
    {
        Assert.True(db.ISMYConnection(My));
        Assert.False(db.ISMYConnection(My.Replace("password=demo", "password=wrong")));
        Assert.Contains("Access denied", db.errMessage);
    }

    [Fact]
    public void MySqlQuery()
    {
        Assert.Equal(new[] { "ann", "bob" }, Names(db.getMyTable(My, "select name from people order by id")));
        Assert.Null(db.getMyTable(My, "select * from missing"));
        Assert.Contains("missing", db.errMessage);
    }

    [Fact]
    public void AccessCheck()
    {
        Assert.True(db.ISAccConnection(Acc));
        // Appending .missing names a file that does not exist; the connection opens read-write
        // without creating it, so the check fails.
        Assert.False(db.ISAccConnection(Acc + ".missing"));
        Assert.Contains("unable to open", db.errMessage);
    }

    [Fact]
    public void AccessQuery()
    {
        Assert.Equal(new[] { "ann", "bob" }, Names(db.getAccTable(Acc, "select name from people order by id")));
        Assert.Null(db.getAccTable(Acc, "select * from missing"));
        Assert.Contains("no such table", db.errMessage);
    }

    [Fact]
    public void QueryMatchingNoRowsGivesEmptyTableNotNull()
    {
        // A query with no matching rows still yields a table, so callers can tell no rows from a
        // failure.
        Assert.Empty(db.getMSTable(Ms, "select name from people where id = 0").Rows);
        Assert.Empty(db.getAccTable(Acc, "select name from people where id = 0").Rows);
        Assert.Empty(db.getMyTable(My, "select name from people where id = 0").Rows);
    }

    [Fact]
    public void MalformedConnectionStringThrowsToCallerAndSetsNoErrMessage()
    {
        // A malformed string throws out of these methods instead of giving false or null.
        Assert.ThrowsAny<System.ArgumentException>(() => db.ISMSConnection("nonsense"));
        Assert.ThrowsAny<System.ArgumentException>(() => db.getAccTable("nonsense", "select 1"));
        Assert.ThrowsAny<System.ArgumentException>(() => db.ISMYConnection("nonsense"));
        // The fresh DBOption's errMessage starts null, and the throws above leave it unset.
        Assert.Null(db.errMessage);
    }
}
