/*
 * Checks the connection string in the second argument with the DBOption method picked by the
 * first, then, given a third argument, runs it as a query and prints the table tab-separated.
 */
#:project ../src/DBOption.csproj
// dotnet run example/Example.cs -- ms|acc|my "connection string" ["query"]
using System.Data;
using 百度主动推送;

var db = new DBOption();
string kind = args[0], con = args[1];
// Anything but ms or acc, not just my, takes the My methods.
bool ok = kind switch { "ms" => db.ISMSConnection(con), "acc" => db.ISAccConnection(con), _ => db.ISMYConnection(con) };
Console.WriteLine(ok ? "True" : "False: " + db.errMessage);
if (args.Length > 2)
{
    DataTable? table = kind switch { "ms" => db.getMSTable(con, args[2]), "acc" => db.getAccTable(con, args[2]), _ => db.getMyTable(con, args[2]) };
    if (table == null)
        Console.WriteLine(db.errMessage);
    else
    {
        Console.WriteLine(string.Join("\t", table.Columns.Cast<DataColumn>()));
        foreach (DataRow row in table.Rows)
            Console.WriteLine(string.Join("\t", row.ItemArray));
    }
}
