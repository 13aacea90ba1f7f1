using System;
using System.Data.SqlClient;//SQLServer数据库的驱动程序
using System.Data;//ADO.NET中数据对象及其集合要使用它
using System.Data.OleDb;//MS ACCESS数据库的驱动程序
using MySql.Data.MySqlClient;//MYSQL数据库的驱动程序
namespace 百度主动推送
{
    class DBOption
    {
        /// <summary>
        /// Holds the message of the most recent failure from any method. It is set only on failure and
        /// never cleared, so after a later success it still shows the old error.
        /// </summary>
        public string errMessage;
        public DBOption()
        {

        }
        /// <summary>
        /// 判断当前SQLServer数据库连接
        /// </summary>
        /// <param name="strCon">传入连接</param>
        /// <returns></returns>
        public bool ISMSConnection(string strCon)
        {
            // The connection is built outside the try, so a malformed connection string throws
            // here to the caller, and errMessage is not set.
            SqlConnection mssqlConn = new SqlConnection(strCon);
            try
            {
                mssqlConn.Open();//尝试打开数据库链接
                return true;
            }
            catch (Exception ex)
            {
                errMessage = ex.Message;
                return false;
            }
            finally
            {
                // Runs after both return paths, so the test connection is closed whether Open
                // succeeded or threw.
                mssqlConn.Close();//关闭
            }
        }
        /// <summary>
        /// 功能
        /// 结论
        /// 说明
        /// 使用SqlDataAdapter.Fill方法用Sql Server.NET Framework 数据提供程序 填充DataTable。
        /// [version7] 一个.NET Framework 数据提供程序用来与版本7.0(或更高版本)的Microsoft SQL Server 数据源进行交互。使用 SqlConnection 对象。
        /// MS SQL Server 数据提供程序可以用来连接Microsoft SQL Server 7.0 或更高版本的 Microsoft SQL Server 数据源。
        /// </summary>
        /// <param name="strCon">数据库连接字符串</param>
        /// <param name="sql">sql语句</param>
        /// <returns></returns>
        public DataTable getMSTable(string strCon, string sql)
        {
            // A query that matches no rows still returns this empty table, so null means only that
            // the query failed.
            DataTable dt = new DataTable();
            SqlConnection myConnection = new SqlConnection(strCon);
            try
            {
                myConnection.Open(); //连接数据库   
                //SqlDataAdapter用来从数据库中获取数据(即：将数据填充到DataSet、DataTable类的实例中+更新数据库)
                SqlDataAdapter da = new SqlDataAdapter(sql, myConnection);//（sql语句执行集）新建一个SqlDataAdapter的执行集合
                // The connection is already open, so Fill leaves it open, and the finally block
                // closes it.
                da.Fill(dt);//调用Fill方法，将数据库中的查询数据集，append到dt中*****Fill 调用多次时，更新dt
                return dt;
            }
            catch (Exception ex)
            {
                errMessage = ex.Message;
                // Callers must check for null and read errMessage, because the exception is not
                // rethrown.
                return null;
            }
            finally
            {
                myConnection.Close(); //关闭连接  
            }
        }

        /// <summary>
        /// 判断当前ACCESS数据库连接
        /// </summary>
        /// <param name="strCon">传入连接</param>
        /// <returns></returns>
        public bool ISAccConnection(string strCon)
        {
            // As with the SQL Server check, a malformed OLE DB string throws here, outside the
            // try.
            OleDbConnection myAcConn = new OleDbConnection(strCon);
            try
            {
                myAcConn.Open();//尝试打开数据库链接
                return true;
            }
            catch (Exception ex)
            {
                errMessage = ex.Message;
                return false;
            }
            finally
            {
                myAcConn.Close();//关闭数据库连接
            }
        }
        /// <summary>
        /// 功能
        /// 结论
        /// 以ACCESS为数据库
        /// ACCESS数据库声明方式为：Provider=Microsoft.Jet.OLEDB.4.0;Data Source=目标文件的绝对地址
        /// 说明
        /// 返回对应数据库中对应方法的调用的DataTable
        /// </summary>
        /// <param name="strCon">数据库连接字符串</param>
        /// <param name="sql">sql语句</param>
        /// <returns></returns>
        public DataTable getAccTable(string strCon, string sql)
        {
            // A bad connection string throws in this constructor to the caller, not into the catch
            // below.
            OleDbConnection objOleDbConnection = new OleDbConnection(strCon);//判断数据库连接字符串是否正确
            try
            {
                objOleDbConnection.Open();//打开数据库连接
                DataTable objDataTable = new DataTable();//在内存中新建一张表
                OleDbDataAdapter objOleDbDataAdapter = new OleDbDataAdapter(sql, objOleDbConnection);//从数据源返回一个执行集合
                objOleDbDataAdapter.Fill(objDataTable); //往指定的表中填充执行集合中的数据
                return objDataTable;
            }
            catch (Exception ex)
            {
                errMessage = ex.Message;
                // On failure this returns null, not an empty table, and the reason is kept in
                // errMessage.
                return null;
            }
            finally
            {
                objOleDbConnection.Close();//关闭数据库连接
            }
        }

        /// <summary>
        /// 判断当前MySQL数据库连接
        /// </summary>
        /// <param name="strCon">传入连接</param>
        /// <returns></returns>
        public bool ISMYConnection(string strCon)
        {
            // A malformed MySQL connection string throws here, outside the try, and errMessage is
            // not set.
            MySqlConnection myConn = new MySqlConnection(strCon);
            try
            {
                myConn.Open();//尝试打开数据库链接
                return true;
            }
            catch (Exception ex)
            {
                errMessage = ex.Message;
                return false;
            }
            finally
            {
                myConn.Close();//关闭
            }
        }

        /// <summary>
        /// 功能
        /// 结论
        /// 作用是用SQL语句在MySQL数据库中返回数据集
        /// 说明
        /// MySQL驱动程序为：server=数据库SERVER名;user id=登录用户名;password=登录密码;persist security info=False;database=数据库名称
        /// </summary>
        /// <returns>返回数据集</returns>
        public DataTable getMyTable(string strCon, string sql)
        {
            // A bad connection string throws to the caller here, not into the catch below.
            MySqlConnection myConnection = new MySqlConnection(strCon);
            try
            {
                myConnection.Open();//建立数据库连接
                DataTable dt = new DataTable();//创建内存表
                MySqlDataAdapter da = new MySqlDataAdapter(sql, myConnection);//新建数据集
                da.Fill(dt);//在内存表上填充数据集
                return dt;//返回内存表
            }
            catch (Exception ex)
            {
                errMessage = ex.Message;
                // Returns null on any failure, so callers must check for null before using the
                // table.
                return null;
            }
            finally
            {
                myConnection.Close();//关闭连接
            }
        }
        
    }
}
