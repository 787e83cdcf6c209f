using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Data.Sql;
using System.IO;
using System.Diagnostics;

namespace WELDAZO.Controller
{
    /// <summary>
    /// 資料存取 Controller
    /// </summary>
    public class CtrlDB
    {

        #region Log

        /// <summary>
        /// Writes the start of a SQL log entry for prog and its parameters, tagged with the
        /// logged-in user number (or "NotLogin") and the client address when an HTTP context
        /// exists.
        /// </summary>
        private static void WriteToLog(string prog, DBParam @params)
        {
            SQLPack pack = null;
            if (@params != null)
            {
                pack = new SQLPack(prog, @params);
            }
            else
            {
                pack = new SQLPack(prog);
            }

            // Session can be null, for example in handlers without session state. Any exception
            // from reading Session or Request is swallowed, so a log entry is still written, just
            // without the user fields.
            try
            {
                if (HttpContext.Current != null)
                {
                    pack.UserSysNo = HttpContext.Current.Session["login_UserSysNo"] != null ? HttpContext.Current.Session["login_UserSysNo"].ToString() : "NotLogin";
                    pack.UserHostAddress = (HttpContext.Current != null ? HttpContext.Current.Request.UserHostAddress : "");
                }
            }
            catch { }

            CtrlSysLog.AddSqlLog(pack);
        }

        /// <summary>
        /// Closes the entry opened by WriteToLog. Here it records the elapsed milliseconds.
        /// </summary>
        private static void WriteEndRegionToLog(string comment)
        {
            CtrlSysLog.AppendEndRegionToLog(comment);
        }

        /// <summary>
        /// Same fields as WriteToLog, but written to the error log. It is called from the catch
        /// blocks before the exception is rethrown.
        /// </summary>
        private static void WriteToErrorLog(string prog, DBParam @params)
        {
            SQLPack pack = null;
            if (@params != null)
            {
                pack = new SQLPack(prog, @params);
            }
            else
            {
                pack = new SQLPack(prog);
            }

            try
            {
                if (HttpContext.Current != null)
                {
                    pack.UserSysNo = HttpContext.Current.Session["login_UserSysNo"] != null ? HttpContext.Current.Session["login_UserSysNo"].ToString() : "NotLogin";
                    pack.UserHostAddress = (HttpContext.Current != null ? HttpContext.Current.Request.UserHostAddress : "");
                }
            }
            catch { }
            
            CtrlSysLog.AddErrorSqlLog(pack);
        }

        #endregion

        #region Generic Query Run Operation
        
        /// <summary>
        /// Runs a query and returns its rows as a DataTable. With a non-null SqlTran it runs on
        /// that transaction's connection, and the caller keeps owning the connection and the
        /// transaction. With a null SqlTran it opens its own connection from ConnString, or from
        /// the default connection string when ConnString is null, and closes it before returning.
        /// </summary>
        private static DataTable RunQ(string prog, ref DBParam @params, CommandType cmdType, string ConnString, ref SqlTransaction SqlTran)
        {
            // The entry is written before the command is built, so a statement that fails still
            // has its start line in the log. The error entry written in the catch follows it, and
            // no elapsed-time line is written.
            WriteToLog(prog, @params);  //SqlLog 紀錄

            DataTable dt = new DataTable();
            SqlCommand cmd;
            Stopwatch stopwatch;
            
            if (SqlTran != null)
            {  //在交易中      
                try
                {
                    cmd = SqlTran.Connection.CreateCommand();
                    cmd.CommandText = prog;
                    cmd.CommandType = cmdType;
                    cmd.Transaction = SqlTran;

                    if (@params != null)
                    {  //基本上不太可能沒有參數的情況...但這裡會把沒有參數的情況做判斷...
                        if (@params.Count > 0) cmd.Parameters.AddRange(@params.ToDbParameters());
                    }

                    stopwatch = new Stopwatch();
                    stopwatch.Reset();
                    stopwatch.Start();
                    using (SqlDataAdapter da = new SqlDataAdapter(cmd))
                    {
                        da.Fill(dt);
                    }
                    stopwatch.Stop();
                    WriteEndRegionToLog(stopwatch.Elapsed.TotalMilliseconds.ToString() + "ms");  //SqlLog 紀錄結束

                    // Clearing the command's parameters releases the SqlParameter objects, so the
                    // same parameter objects can be attached to another command later. On this
                    // path @params itself is not cleared.
                    cmd.Parameters.Clear();
                }
                catch
                {
                    // A failure rolls back the caller's whole transaction, not just this
                    // statement. After this throws, the caller's SqlTran can no longer be
                    // committed. Any exception from Rollback itself is swallowed so that the
                    // original exception is the one rethrown.
                    try { SqlTran.Rollback(); } catch { }
                    WriteToErrorLog(prog, @params);
                    throw;
                }

                return dt;
            }
            else  //不需在交易中
            {
                // A null ConnString falls back to the default connection string. An empty string
                // is passed through unchanged and is not treated as null.
                string defSqlConnString = ConnString == null ? DefaultSqlConnection.ConnectionString : ConnString;
                using (SqlConnection SqlConn = new SqlConnection(defSqlConnString))
                {
                    cmd = SqlConn.CreateCommand();
                    cmd.CommandText = prog;
                    cmd.CommandType = cmdType;

                    if (@params != null)
                    {  //基本上不太可能沒有參數的情況...但這裡會把沒有參數的情況做判斷...
                        if (@params.Count > 0) cmd.Parameters.AddRange(@params.ToDbParameters());
                    }

                    try
                    {
                        SqlConn.Open();

                        stopwatch = new Stopwatch();
                        stopwatch.Reset();
                        stopwatch.Start();
                        // The stopwatch starts after Open, so the logged time covers execution and
                        // reading only, not connecting.
                        dt.Load(cmd.ExecuteReader());
                        stopwatch.Stop();
                        WriteEndRegionToLog(stopwatch.Elapsed.TotalMilliseconds.ToString() + "ms");  //SqlLog 紀錄結束
                    }
                    catch
                    {
                        WriteToErrorLog(prog, @params);
                        throw;
                    }
                    finally
                    {
                        cmd.Dispose();
                        dt.Dispose();
                        SqlConn.Close();
                        // The caller's DBParam is emptied even on failure, so one DBParam instance
                        // cannot be passed to a second call without refilling it.
                        if (@params != null) @params.Clear();
                    }
                }

                return dt;
            }
        }

        #endregion

        #region Generic NonQuery Run Operation

        /// <summary>
        /// Runs a statement that returns no rows and returns the affected-row count from
        /// ExecuteNonQuery. Both SqlConn and SqlTran must be non-null to join the caller's
        /// transaction. If either is null, the statement runs on a fresh connection inside a
        /// transaction of its own, which is committed on success and rolled back on failure.
        /// </summary>
        private static int RunNonQ(string prog, ref DBParam @params, CommandType cmdType, string ConnString, ref SqlConnection SqlConn, ref SqlTransaction SqlTran)
        {
            WriteToLog(prog, @params);  //SqlLog 紀錄

            // Stays -1 only if ExecuteNonQuery never returns. ExecuteNonQuery itself also yields
            // -1 for statements that report no row count.
            int effectedRows = -1;
            SqlCommand cmd;
            Stopwatch stopwatch;

            // Only SqlTran.Connection is used on this path. The SqlConn argument just acts as a
            // flag, so a connection that differs from the transaction's connection is ignored.
            if (SqlConn != null && SqlTran != null)
            {  //在交易中】(都有傳遞物件參數)
                try
                {
                    cmd = SqlTran.Connection.CreateCommand();
                    cmd.CommandText = prog;
                    cmd.CommandType = cmdType;
                    cmd.Transaction = SqlTran;

                    if (@params != null)
                    {  //確定有傳遞參數
                        if (@params.Count > 0) cmd.Parameters.AddRange(@params.ToDbParameters());
                    }

                    stopwatch = new Stopwatch();
                    stopwatch.Reset();
                    stopwatch.Start();
                    effectedRows = cmd.ExecuteNonQuery();
                    stopwatch.Stop();
                    WriteEndRegionToLog(stopwatch.Elapsed.TotalMilliseconds.ToString() + "ms");  //SqlLog 紀錄結束

                    cmd.Parameters.Clear();
                }
                catch
                {
                    // As in RunQ, a failure here rolls back the caller's entire transaction before
                    // the exception is rethrown.
                    try { SqlTran.Rollback(); } catch { }
                    WriteToErrorLog(prog, @params);
                    throw;
                }
                finally
                {
                    if (@params != null) @params.Clear();
                }

                return effectedRows;
            }

            //【不需在交易中】(部分或全部沒有傳遞物件參數)
            string defSqlConnString = ConnString == null ? DefaultSqlConnection.ConnectionString : ConnString;
            using (SqlConnection sqlConn = new SqlConnection(defSqlConnString))
            {
                cmd = sqlConn.CreateCommand();
                cmd.CommandText = prog;
                cmd.CommandType = cmdType;

                if (@params != null)
                {  //確定有傳遞參數
                    if (@params.Count > 0) cmd.Parameters.AddRange(@params.ToDbParameters());
                }

                try
                {
                    sqlConn.Open();
                    // The new transaction is assigned through the ref parameter. Every public
                    // overload passes in a local copy, so this transaction never reaches the
                    // public caller.
                    SqlTran = sqlConn.BeginTransaction();
                    cmd.Transaction = SqlTran;

                    stopwatch = new Stopwatch();
                    stopwatch.Reset();
                    stopwatch.Start();
                    effectedRows = cmd.ExecuteNonQuery();
                    stopwatch.Stop();
                    WriteEndRegionToLog(stopwatch.Elapsed.TotalMilliseconds.ToString() + "ms");  //SqlLog 紀錄結束

                    // The commit happens only after the end-of-region log line, so a failure
                    // during commit goes to the error log after a timing line has already been
                    // written.
                    cmd.Transaction.Commit();
                }
                catch
                {
                    // cmd.Transaction is still null if Open or BeginTransaction failed, and in
                    // that case there is nothing to roll back.
                    if (cmd.Transaction != null)
                    {
                        try { cmd.Transaction.Rollback(); } catch { }
                    }
                    WriteToErrorLog(prog, @params);
                    throw;
                }
                finally
                {
                    if (@params != null) @params.Clear();
                }
            }

            return effectedRows;
        }

        #endregion

        #region Generic Scalar Run Operation

        /// <summary>
        /// Returns the first column of the first row, cast to T. A null result (no rows) or DBNull
        /// becomes string.Empty when T is string, and default(T) otherwise, so 0 for int. A
        /// transaction passed in is used and rolled back on failure, as in RunQ.
        /// </summary>
        private static T RunScalar<T>(string prog, ref DBParam @params, CommandType cmdType, string ConnString, ref SqlTransaction SqlTran)
        {
            WriteToLog(prog, @params);  //SqlLog 紀錄

            object Value = null;
            SqlCommand cmd;
            Stopwatch stopwatch;
            
            if (SqlTran != null)
            {  //在交易中    
                try
                {
                    cmd = SqlTran.Connection.CreateCommand();
                    cmd.CommandText = prog;
                    cmd.CommandType = cmdType;
                    cmd.Transaction = SqlTran;

                    if (@params != null)
                    {  //確定有傳遞參數
                        if (@params.Count > 0) cmd.Parameters.AddRange(@params.ToDbParameters());
                    }

                    stopwatch = new Stopwatch();
                    stopwatch.Reset();
                    stopwatch.Start();
                    Value = cmd.ExecuteScalar();
                    stopwatch.Stop();
                    WriteEndRegionToLog(stopwatch.Elapsed.TotalMilliseconds.ToString() + "ms");  //SqlLog 紀錄結束

                    cmd.Parameters.Clear();

                    // The string case is handled first, so that the check below sees a non-null
                    // value and string callers never receive null.
                    if (Value == DBNull.Value || Value == null)
                    {
                        if (typeof(T) == typeof(string))
                        {
                            Value = string.Empty;
                        }
                    }
                    if (Value == DBNull.Value || Value == null)
                    {
                        // Returning from inside the try still runs the finally block, so @params
                        // is cleared on this early exit too.
                        return default(T);
                    }
                }
                catch
                {
                    try { SqlTran.Rollback(); } catch { }
                    WriteToErrorLog(prog, @params);
                    throw;
                }
                finally
                {
                    if (@params != null) @params.Clear();
                }

                // This is an unboxing cast, so T must match the exact CLR type that SQL Server
                // returns. For example, COUNT(*) yields int and COUNT_BIG yields long, and asking
                // for long on an int result throws InvalidCastException. Because that cast is
                // outside the try, that exception is not logged as a SQL error and does not roll
                // back the transaction.
                return (T)Value;
            }
            else  //不需在交易中
            {
                string defSqlConnString = ConnString == null ? DefaultSqlConnection.ConnectionString : ConnString;
                using (SqlConnection sqlConn = new SqlConnection(defSqlConnString))
                {
                    cmd = sqlConn.CreateCommand();
                    cmd.CommandText = prog;
                    cmd.CommandType = cmdType;

                    if (@params != null)
                    {  //確定有傳遞參數
                        if (@params.Count > 0) cmd.Parameters.AddRange(@params.ToDbParameters());
                    }

                    try
                    {
                        sqlConn.Open();

                        stopwatch = new Stopwatch();
                        stopwatch.Reset();
                        stopwatch.Start();
                        Value = cmd.ExecuteScalar();
                        stopwatch.Stop();
                        WriteEndRegionToLog(stopwatch.Elapsed.TotalMilliseconds.ToString() + "ms");  //SqlLog 紀錄結束

                        cmd.Parameters.Clear();

                        if (Value == DBNull.Value || Value == null)
                        {
                            if (typeof(T) == typeof(string))
                            {
                                Value = string.Empty;
                            }
                        }
                        if (Value == DBNull.Value || Value == null)
                        {
                            return default(T);
                        }
                    }
                    catch
                    {
                        WriteToErrorLog(prog, @params);
                        throw;
                    }
                    finally
                    {
                        // The connection is also disposed by the enclosing using block. Calling
                        // Close and Dispose again on an already closed connection is harmless.
                        cmd.Dispose();
                        sqlConn.Close();
                        sqlConn.Dispose();
                        if (@params != null) @params.Clear();
                    }
                }

                // The same exact-type cast rule applies here, and here too a failed cast is not
                // written to the error log.
                return (T)Value;
            }
        }
        
        /// <summary>
        /// Same lookup as the method above, but it reports success through the return value. It
        /// returns false and sets Value to default(T) when the result is null or DBNull. When T is
        /// string, a null or DBNull result becomes string.Empty and the method returns true.
        /// </summary>
        private static Boolean RunScalar<T>(ref T Value, string prog, ref DBParam @params, CommandType cmdType, string ConnString, ref SqlTransaction SqlTran)
        {
            WriteToLog(prog, @params);  //SqlLog 紀錄

            object _Value = null;
            SqlCommand cmd;
            Stopwatch stopwatch;
            
            if (SqlTran != null)
            {  //在交易中      
                try
                {
                    cmd = SqlTran.Connection.CreateCommand();
                    cmd.CommandText = prog;
                    cmd.CommandType = cmdType;
                    cmd.Transaction = SqlTran;

                    if (@params != null)
                    {  //確定有傳遞參數
                        if (@params.Count > 0) cmd.Parameters.AddRange(@params.ToDbParameters());
                    }

                    stopwatch = new Stopwatch();
                    stopwatch.Reset();
                    stopwatch.Start();
                    _Value = cmd.ExecuteScalar();
                    stopwatch.Stop();
                    WriteEndRegionToLog(stopwatch.Elapsed.TotalMilliseconds.ToString() + "ms");  //SqlLog 紀錄結束

                    cmd.Parameters.Clear();

                    if (_Value == DBNull.Value || _Value == null)
                    {
                        if (typeof(T) == typeof(string))
                        {
                            _Value = string.Empty;
                        }
                    }

                    if (_Value == DBNull.Value || _Value == null)
                    {
                        Value = default(T);
                        return false;
                    }
                }
                catch
                {
                    try { SqlTran.Rollback(); } catch { }
                    WriteToErrorLog(prog, @params);
                    throw;
                }
                finally
                {
                    if (@params != null) @params.Clear();
                }

                // The exact-type cast rule from RunScalar<T> applies here too. An
                // InvalidCastException at this point propagates after @params has been cleared.
                Value = (T)_Value;
            }
            else  //不需在交易中
            {
                string connString = string.Empty;

                if (ConnString == null)
                {
                    // This connection string comes from the same source as
                    // DefaultSqlConnection.ConnectionString, so this path behaves like the other
                    // Run methods when ConnString is null.
                    connString = CtrlWebConfig.GetConnectionString();
                }
                else
                {
                    connString = ConnString;
                }

                using (SqlConnection sqlconn = new SqlConnection(connString))
                {
                    cmd = sqlconn.CreateCommand();
                    cmd.CommandText = prog;
                    cmd.CommandType = cmdType;

                    if (@params != null)
                    {  //確定有傳遞參數
                        if (@params.Count > 0) cmd.Parameters.AddRange(@params.ToDbParameters());
                    }

                    try
                    {
                        sqlconn.Open();

                        stopwatch = new Stopwatch();
                        stopwatch.Reset();
                        stopwatch.Start();
                        _Value = cmd.ExecuteScalar();
                        stopwatch.Stop();
                        WriteEndRegionToLog(stopwatch.Elapsed.TotalMilliseconds.ToString() + "ms");  //SqlLog 紀錄結束

                        cmd.Parameters.Clear();

                        if (_Value == DBNull.Value || _Value == null)
                        {
                            if (typeof(T) == typeof(string))
                            {
                                _Value = string.Empty;
                            }
                        }

                        if (_Value == DBNull.Value || _Value == null)
                        {
                            Value = default(T);
                            return false;
                        }
                    }
                    catch
                    {
                        // The connection is closed here before the error is logged. The using
                        // block disposes it again afterwards, which is harmless.
                        sqlconn.Close();
                        sqlconn.Dispose();
                        WriteToErrorLog(prog, @params);
                        throw;
                    }
                    finally
                    {
                        if (@params != null) @params.Clear();
                    }
                }

                Value = (T)_Value;
            }

            return true;
        }
        
        #endregion
        
        #region Helper T
        
        #region GetVal

        /// <summary>
        /// 取得資料庫查詢結果單一欄位的值
        /// </summary>        
        /// <param name="Value">回傳值的參照</param>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <returns>有 true / 無 false</returns>
        public static Boolean GetVal<T>(ref T Value, string prog)
        {
            // With no transaction, each call opens and closes its own connection.
            DBParam nullDbParams = null;
            SqlTransaction nullSqlTran = null;
            return RunScalar<T>(ref Value, prog, ref nullDbParams, CommandType.Text, null, ref nullSqlTran);
        }
        
        /// <summary>
        /// 取得資料庫查詢結果單一欄位的值
        /// </summary>
        /// <param name="Value">回傳值的參照</param>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="SqlTran">SQL 交易物件參照</param>
        /// <returns>有 true / 無 false</returns>
        public static Boolean GetVal<T>(ref T Value, string prog, ref SqlTransaction SqlTran)
        {
            DBParam nullDbParams = null;
            return RunScalar<T>(ref Value, prog, ref nullDbParams, CommandType.Text, null, ref SqlTran);
        }
        
        /// <summary>
        /// 取得資料庫查詢結果單一欄位的值
        /// </summary>
        /// <param name="Value">回傳值的參照</param>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="ConnString">Connection string</param>
        /// <returns>有 true / 無 false</returns>
        public static Boolean GetVal<T>(ref T Value, string prog, string ConnString)
        {
            DBParam nullDbParams = null;
            SqlTransaction nullSqlTran = null;
            return RunScalar<T>(ref Value, prog, ref nullDbParams, CommandType.Text, ConnString, ref nullSqlTran);
        }
        
        /// <summary>
        /// 取得資料庫查詢結果單一欄位的值
        /// </summary>
        /// <param name="Value">回傳值的參照</param>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="CmdType">CommandType 列舉值</param>
        /// <returns>有 true / 無 false</returns>
        public static Boolean GetVal<T>(ref T Value, string prog, CommandType CmdType)
        {
            DBParam nullDbParams = null;
            SqlTransaction nullSqlTran = null;
            return RunScalar<T>(ref Value, prog, ref nullDbParams, CmdType, null, ref nullSqlTran);
        }
        
        /// <summary>
        /// 取得資料庫查詢結果單一欄位的值
        /// </summary>
        /// <param name="Value">回傳值的參照</param>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="CmdType">CommandType 列舉值</param>
        /// <param name="ConnString">Connection string</param>
        /// <returns>有 true / 無 false</returns>
        public static Boolean GetVal<T>(ref T Value, string prog, CommandType CmdType, string ConnString)
        {
            DBParam nullDbParams = null;
            SqlTransaction nullSqlTran = null;
            return RunScalar<T>(ref Value, prog, ref nullDbParams, CmdType, ConnString, ref nullSqlTran);
        }

        /// <summary>
        /// 取得資料庫查詢結果單一欄位的值
        /// </summary>
        /// <param name="Value">回傳值的參照</param>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="params">DbParams 參數集合</param>
        /// <returns>有 true / 無 false</returns>
        public static Boolean GetVal<T>(ref T Value, string prog, DBParam @params)
        {
            SqlTransaction nullSqlTran = null;
            return RunScalar<T>(ref Value, prog, ref @params, CommandType.Text, null, ref nullSqlTran);
        }

        /// <summary>
        /// 取得資料庫查詢結果單一欄位的值
        /// </summary>
        /// <param name="Value">回傳值的參照</param>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="params">DbParams 參數集合</param>
        /// <param name="ConnString">Connection string</param>
        /// <returns>有 true / 無 false</returns>
        public static Boolean GetVal<T>(ref T Value, string prog, DBParam @params, string ConnString)
        {
            SqlTransaction nullSqlTran = null;
            return RunScalar<T>(ref Value, prog, ref @params, CommandType.Text, ConnString, ref nullSqlTran);
        }

        /// <summary>
        /// 取得資料庫查詢結果單一欄位的值
        /// </summary>
        /// <param name="Value">回傳值的參照</param>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="params">DbParams 參數集合</param>
        /// <param name="CmdType">CommandType 列舉值</param>
        /// <returns>有 true / 無 false</returns>
        public static Boolean GetVal<T>(ref T Value, string prog, DBParam @params, CommandType CmdType)
        {
            SqlTransaction nullSqlTran = null;
            return RunScalar<T>(ref Value, prog, ref @params, CmdType, null, ref nullSqlTran);
        }

        /// <summary>
        /// 取得資料庫查詢結果單一欄位的值
        /// </summary>
        /// <param name="Value">回傳值的參照</param>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="params">DbParams 參數集合</param>
        /// <param name="CmdType">CommandType 列舉值</param>
        /// <param name="ConnString">Connection string</param>
        /// <returns>有 true / 無 false</returns>
        public static Boolean GetVal<T>(ref T Value, string prog, DBParam @params, CommandType CmdType, string ConnString)
        {
            SqlTransaction nullSqlTran = null;
            return RunScalar<T>(ref Value, prog, ref @params, CmdType, ConnString, ref nullSqlTran);
        }

        /// <summary>
        /// 取得資料庫查詢結果單一欄位的值
        /// </summary>
        /// <param name="Value">回傳值的參照</param>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="params">DbParams 參數集合</param>
        /// <param name="SqlTran">SQL 交易物件參照</param>
        /// <returns>有 true / 無 false</returns>
        public static Boolean GetVal<T>(ref T Value, string prog, DBParam @params, ref SqlTransaction SqlTran)
        {
            return RunScalar<T>(ref Value, prog, ref @params, CommandType.Text, null, ref SqlTran);
        }
        
        /// <summary>
        /// 取得資料庫查詢結果單一欄位的值
        /// </summary>
        /// <param name="Value">回傳值的參照</param>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <returns>有 true / 無 false</returns>
        public static Boolean GetVal<T>(ref T Value, SQLScript prog)
        {
            DBParam nullDbParams = null;
            SqlTransaction nullSqlTran = null;
            return RunScalar<T>(ref Value, prog.SQL, ref nullDbParams, CommandType.Text, null, ref nullSqlTran);
        }

        /// <summary>
        /// 取得資料庫查詢結果單一欄位的值
        /// </summary>
        /// <param name="Value">回傳值的參照</param>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="ConnString">Connection string</param>
        /// <returns>有 true / 無 false</returns>
        public static Boolean GetVal<T>(ref T Value, SQLScript prog, string ConnString)
        {
            DBParam nullDbParams = null;
            SqlTransaction nullSqlTran = null;
            return RunScalar<T>(ref Value, prog.SQL, ref nullDbParams, CommandType.Text, ConnString, ref nullSqlTran);
        }

        /// <summary>
        /// 取得資料庫查詢結果單一欄位的值
        /// </summary>
        /// <param name="Value">回傳值的參照</param>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="params">DbParams 參數集合</param>
        /// <param name="CmdType">CommandType 列舉值</param>
        /// <returns>有 true / 無 false</returns>
        public static Boolean GetVal<T>(ref T Value, SQLScript prog, DBParam @params, CommandType CmdType)
        {
            SqlTransaction nullSqlTran = null;
            return RunScalar<T>(ref Value, prog.SQL, ref @params, CmdType, null, ref nullSqlTran);
        }

        /// <summary>
        /// 取得資料庫查詢結果單一欄位的值
        /// </summary>
        /// <param name="Value">回傳值的參照</param>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="params">DbParams 參數集合</param>
        /// <param name="SqlTran">SQL 交易物件參照</param>
        /// <returns>有 true / 無 false</returns>
        public static Boolean GetVal<T>(ref T Value, SQLScript prog, DBParam @params, ref SqlTransaction SqlTran)
        {
            return RunScalar<T>(ref Value, prog.SQL, ref @params, CommandType.Text, null, ref SqlTran);
        }
        
        /// <summary>
        /// 取得資料庫查詢結果單一欄位的值
        /// </summary>
        /// <param name="Value">回傳值的參照</param>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="params">DbParams 參數集合</param>
        /// <param name="CmdType">CommandType 列舉值</param>
        /// <param name="ConnString">Connection string</param>
        /// <returns>有 true / 無 false</returns>
        public static Boolean GetVal<T>(ref T Value, SQLScript prog, DBParam @params, CommandType CmdType, string ConnString)
        {
            SqlTransaction nullSqlTran = null;
            return RunScalar<T>(ref Value, prog.SQL, ref @params, CmdType, ConnString, ref nullSqlTran);
        }
        
        /// <summary>
        /// 取得資料庫查詢結果單一欄位的值
        /// </summary>
        /// <param name="Value">回傳值的參照</param>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="params">DbParams 參數集合</param>
        /// <returns>有 true / 無 false</returns>
        public static Boolean GetVal<T>(ref T Value, SQLScript prog, DBParam @params)
        {
            SqlTransaction nullSqlTran = null;
            return RunScalar<T>(ref Value, prog.SQL, ref @params, CommandType.Text, null, ref nullSqlTran);
        }

        /// <summary>
        /// 取得資料庫查詢結果單一欄位的值
        /// </summary>
        /// <param name="Value">回傳值的參照</param>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="params">DbParams 參數集合</param>
        /// <param name="ConnString">Connection string</param>
        /// <returns>有 true / 無 false</returns>
        public static Boolean GetVal<T>(ref T Value, SQLScript prog, DBParam @params, string ConnString)
        {
            SqlTransaction nullSqlTran = null;
            return RunScalar<T>(ref Value, prog.SQL, ref @params, CommandType.Text, ConnString, ref nullSqlTran);
        }
        
        /// <summary>
        /// 取得資料庫查詢結果單一欄位的值
        /// </summary>
        /// <param name="Value">回傳值的參照</param>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="SqlTran">SQL 交易物件參照</param>
        /// <returns>有 true / 無 false</returns>
        public static Boolean GetVal<T>(ref T Value, SQLScript prog, ref SqlTransaction SqlTran)
        {
            DBParam nullDbParams = null;
            return RunScalar<T>(ref Value, prog.SQL, ref nullDbParams, CommandType.Text, null, ref SqlTran);
        }

        /// <summary>
        /// 取得資料庫查詢結果單一欄位的值
        /// </summary>
        /// <param name="Value">回傳值的參照</param>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="CmdType">CommandType 列舉值</param>
        /// <returns>有 true / 無 false</returns>
        public static Boolean GetVal<T>(ref T Value, SQLScript prog, CommandType CmdType)
        {
            DBParam nullDbParams = null;
            SqlTransaction nullSqlTran = null;
            return RunScalar<T>(ref Value, prog.SQL, ref nullDbParams, CmdType, null, ref nullSqlTran);
        }
        
        /// <summary>
        /// 取得資料庫查詢結果單一欄位的值
        /// </summary>
        /// <param name="Value">回傳值的參照</param>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="CmdType">CommandType 列舉值</param>
        /// <param name="SqlTran">SQL 交易物件參照</param>
        /// <returns>有 true / 無 false</returns>
        public static Boolean GetVal<T>(ref T Value, SQLScript prog, CommandType CmdType, ref SqlTransaction SqlTran)
        {
            DBParam nullDbParams = null;
            return RunScalar<T>(ref Value, prog.SQL, ref nullDbParams, CmdType, null, ref SqlTran);
        }

        /// <summary>
        /// 取得資料庫查詢結果單一欄位的值
        /// </summary>
        /// <param name="Value">回傳值的參照</param>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="CmdType">CommandType 列舉值</param>
        /// <param name="ConnString">Connection string</param>
        /// <returns>有 true / 無 false</returns>
        public static Boolean GetVal<T>(ref T Value, SQLScript prog, CommandType CmdType, string ConnString)
        {
            DBParam nullDbParams = null;
            SqlTransaction nullSqlTran = null;
            return RunScalar<T>(ref Value, prog.SQL, ref nullDbParams, CmdType, ConnString, ref nullSqlTran);
        }
        
        #endregion Get Value Operation

        #region 執行不取結果 Operation

        /// <summary>
        /// 執行不取值的 Routine Program
        /// </summary>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <returns>影響行數</returns>
        public static int ExecNonQuery(string prog)
        {
            DBParam nullDbParams = null;
            SqlConnection nullSqlConn = null;
            SqlTransaction nullSqlTran = null;
            return RunNonQ(prog, ref nullDbParams, CommandType.Text, null, ref nullSqlConn, ref nullSqlTran);
        }

        /// <summary>
        /// 執行不取值的 Routine Program
        /// </summary>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="ConnString">Connection string</param>
        /// <returns>影響行數</returns>
        public static int ExecNonQuery(string prog, string ConnString)
        {
            DBParam nullDbParams = null;
            SqlConnection nullSqlConn = null;
            SqlTransaction nullSqlTran = null;
            return RunNonQ(prog, ref nullDbParams, CommandType.Text, ConnString, ref nullSqlConn, ref nullSqlTran);
        }

        /// <summary>
        /// 執行不取值的 Routine Program
        /// </summary>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="params">DbParams 參數集合</param>
        /// <param name="CmdType">CommandType 列舉值</param>
        /// <returns>影響行數</returns>
        public static int ExecNonQuery(string prog, DBParam @params, CommandType CmdType)
        {
            SqlConnection nullSqlConn = null;
            SqlTransaction nullSqlTran = null;
            return RunNonQ(prog, ref @params, CmdType, null, ref nullSqlConn, ref nullSqlTran);
        }

        /// <summary>
        /// 執行不取值的 Routine Program
        /// </summary>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="params">DbParams 參數集合</param>
        /// <param name="CmdType">CommandType 列舉值</param>
        /// <param name="SqlTran">SQL 交易物件參照</param>
        /// <returns>影響行數</returns>
        public static int ExecNonQuery(string prog, DBParam @params, CommandType CmdType, ref SqlTransaction SqlTran)
        {
            // Only a transaction is supplied, so the connection is taken from it. This makes both
            // values non-null, which RunNonQ needs in order to join the transaction. A null
            // SqlTran makes the statement run on its own committed transaction instead.
            SqlConnection sqlconn = SqlTran != null ? SqlTran.Connection : null;
            SqlTransaction sqltran = SqlTran;
            return RunNonQ(prog, ref @params, CmdType, null, ref sqlconn, ref sqltran);
        }

        /// <summary>
        /// 執行不取值的 Routine Program
        /// </summary>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="params">DbParams 參數集合</param>
        /// <param name="SqlTran">SQL 交易物件參照</param>
        /// <returns>影響行數</returns>
        public static int ExecNonQuery(string prog, DBParam @params, ref SqlTransaction SqlTran)
        {
            SqlConnection sqlconn = SqlTran != null ? SqlTran.Connection : null;
            SqlTransaction sqltran = SqlTran;
            return RunNonQ(prog, ref @params, CommandType.Text, null, ref sqlconn, ref sqltran);
        }

        /// <summary>
        /// 執行不取值的 Routine Program
        /// </summary>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="params">DbParams 參數集合</param>
        /// <param name="SqlConn">SQL Connection 物件參照</param>
        /// <param name="SqlTran">SQL 交易物件參照</param>
        /// <returns>影響行數</returns>
        public static int ExecNonQuery(string prog, DBParam @params, ref SqlConnection SqlConn, ref SqlTransaction SqlTran)
        {
            // The local copies keep RunNonQ's reassignment of its ref arguments from reaching the
            // caller's variables.
            SqlConnection sqlconn = SqlConn;
            SqlTransaction sqltran = SqlTran;
            return RunNonQ(prog, ref @params, CommandType.Text, null, ref sqlconn, ref sqltran);
        }

        /// <summary>
        /// 執行不取值的 Routine Program
        /// </summary>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="params">DbParams 參數集合</param>
        /// <param name="CmdType">CommandType 列舉值</param>
        /// <param name="ConnString">Connection string</param>
        /// <returns>影響行數</returns>
        public static int ExecNonQuery(string prog, DBParam @params, CommandType CmdType, string ConnString)
        {
            SqlConnection nullSqlConn = null;
            SqlTransaction nullSqlTran = null;
            return RunNonQ(prog, ref @params, CmdType, ConnString, ref nullSqlConn, ref nullSqlTran);
        }

        /// <summary>
        /// 執行不取值的 Routine Program
        /// </summary>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="params">DbParams 參數集合</param>
        /// <param name="CmdType">CommandType 列舉值</param>
        /// <param name="ConnString">Connection string</param>
        /// <param name="SqlTran">SQL 交易物件參照</param>
        /// <returns>影響行數</returns>
        public static int ExecNonQuery(string prog, DBParam @params, CommandType CmdType, string ConnString, ref SqlTransaction SqlTran)
        {
            SqlConnection sqlconn = (SqlTran != null ? SqlTran.Connection : null);
            SqlTransaction sqltran = SqlTran;
            return RunNonQ(prog, ref @params, CmdType, ConnString, ref sqlconn, ref sqltran);
        }

        /// <summary>
        /// 執行不取值的 Routine Program
        /// </summary>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="params">DbParams 參數集合</param>
        /// <returns>影響行數</returns>
        public static int ExecNonQuery(string prog, DBParam @params)
        {
            SqlConnection nullSqlConn = null;
            SqlTransaction nullSqlTran = null;
            return RunNonQ(prog, ref @params, CommandType.Text, null, ref nullSqlConn, ref nullSqlTran);
        }

        /// <summary>
        /// 執行不取值的 Routine Program
        /// </summary>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="params">DbParams 參數集合</param>
        /// <param name="ConnString">Connection string</param>
        /// <returns>影響行數</returns>
        public static int ExecNonQuery(string prog, DBParam @params, string ConnString)
        {
            SqlConnection nullSqlConn = null;
            SqlTransaction nullSqlTran = null;
            return RunNonQ(prog, ref @params, CommandType.Text, ConnString, ref nullSqlConn, ref nullSqlTran);
        }

        /// <summary>
        /// 執行不取值的 Routine Program
        /// </summary>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="SqlConn">SQL Connection 物件參照</param>
        /// <param name="SqlTran">SQL 交易物件參照</param>
        /// <returns>影響行數</returns>
        public static int ExecNonQuery(string prog, ref SqlConnection SqlConn, ref SqlTransaction SqlTran)
        {
            DBParam nullDbParams = null;
            SqlConnection sqlconn = SqlConn;
            SqlTransaction sqltran = SqlTran;
            return RunNonQ(prog, ref nullDbParams, CommandType.Text, null, ref sqlconn, ref sqltran);
        }

        /// <summary>
        /// 執行不取值的 Routine Program
        /// </summary>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="SqlTran">SQL 交易物件參照</param>
        /// <returns>影響行數</returns>
        public static int ExecNonQuery(string prog, ref SqlTransaction SqlTran)
        {
            DBParam nullDbParams = null;
            SqlConnection sqlconn = (SqlTran != null ? SqlTran.Connection : null);
            SqlTransaction sqltran = SqlTran;
            return RunNonQ(prog, ref nullDbParams, CommandType.Text, null, ref sqlconn , ref sqltran);
        }

        /// <summary>
        /// 執行不取值的 Routine Program
        /// </summary>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="CmdType">CommandType 列舉值</param>
        /// <returns>影響行數</returns>
        public static int ExecNonQuery(string prog, CommandType CmdType)
        {
            DBParam nullDbParams = null;
            SqlConnection nullSqlConn = null;
            SqlTransaction nullSqlTran = null;
            return RunNonQ(prog, ref nullDbParams, CmdType, null, ref nullSqlConn, ref nullSqlTran);
        }

        /// <summary>
        /// 執行不取值的 Routine Program
        /// </summary>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="CmdType">CommandType 列舉值</param>
        /// <param name="SqlConn">SQL Connection 物件參照</param>
        /// <param name="SqlTran">SQL 交易物件參照</param>
        /// <returns>影響行數</returns>
        public static int ExecNonQuery(string prog, CommandType CmdType, ref SqlConnection SqlConn, ref SqlTransaction SqlTran)
        {
            DBParam nullDbParams = null;
            // The SqlConn argument is ignored, and the transaction's own connection is used
            // instead.
            SqlConnection sqlconn = (SqlTran != null ? SqlTran.Connection : null);
            SqlTransaction sqltran = SqlTran;
            return RunNonQ(prog, ref nullDbParams, CmdType, null, ref sqlconn, ref sqltran);
        }

        /// <summary>
        /// 執行不取值的 Routine Program
        /// </summary>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="CmdType">CommandType 列舉值</param>
        /// <param name="SqlTran">SQL 交易物件參照</param>
        /// <returns>影響行數</returns>
        public static int ExecNonQuery(string prog, CommandType CmdType, ref SqlTransaction SqlTran)
        {
            DBParam nullDbParams = null;
            SqlConnection sqlconn = (SqlTran != null ? SqlTran.Connection : null);
            SqlTransaction sqltran = SqlTran;
            return RunNonQ(prog, ref nullDbParams, CmdType, null, ref sqlconn, ref sqltran);
        }

        /// <summary>
        /// 執行不取值的 Routine Program
        /// </summary>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="CmdType">CommandType 列舉值</param>
        /// <param name="ConnString">Connection string</param>
        /// <returns>影響行數</returns>
        public static int ExecNonQuery(string prog, CommandType CmdType, string ConnString)
        {
            DBParam nullDbParams = null;
            SqlConnection nullSqlConn = null;
            SqlTransaction nullSqlTran = null;
            return RunNonQ(prog, ref nullDbParams, CmdType, ConnString, ref nullSqlConn, ref nullSqlTran);
        }

        /// <summary>
        /// 執行不取值的 Routine Program
        /// </summary>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="CmdType">CommandType 列舉值</param>
        /// <param name="ConnString">Connection string</param>
        /// <param name="SqlConn">SQL Connection 物件參照</param>
        /// <param name="SqlTran">SQL 交易物件參照</param>
        /// <returns>影響行數</returns>
        public static int ExecNonQuery(string prog, CommandType CmdType, string ConnString, ref SqlConnection SqlConn, ref SqlTransaction SqlTran)
        {
            // If either SqlConn or SqlTran is null, ConnString picks the database for a standalone
            // run. Otherwise ConnString is ignored.
            DBParam nullDbParams = null;
            SqlConnection sqlconn = SqlConn;
            SqlTransaction sqltran = SqlTran;
            return RunNonQ(prog, ref nullDbParams, CmdType, ConnString, ref sqlconn, ref sqltran);
        }

        /// <summary>
        /// 執行不取值的 Routine Program
        /// </summary>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="CmdType">CommandType 列舉值</param>
        /// <param name="ConnString">Connection string</param>
        /// <param name="SqlTran">SQL 交易物件參照</param>
        /// <returns>影響行數</returns>
        public static int ExecNonQuery(string prog, CommandType CmdType, string ConnString, ref SqlTransaction SqlTran)
        {
            DBParam nullDbParams = null;
            SqlConnection sqlconn = (SqlTran != null ? SqlTran.Connection : null);
            SqlTransaction sqltran = SqlTran;
            return RunNonQ(prog, ref nullDbParams, CmdType, ConnString, ref sqlconn, ref sqltran);
        }
        
        /// <summary>
        /// 執行不取值的 Routine Program
        /// </summary>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <returns>影響行數</returns>
        public static int ExecNonQuery(SQLScript prog)
        {
            DBParam nullDbParams = null;
            SqlConnection nullSqlConn = null;
            SqlTransaction nullSqlTran = null;
            return RunNonQ(prog.SQL, ref nullDbParams, CommandType.Text, null, ref nullSqlConn, ref nullSqlTran);
        }

        /// <summary>
        /// 執行不取值的 Routine Program
        /// </summary>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="ConnString">Connection string</param>
        /// <returns>影響行數</returns>
        public static int ExecNonQuery(SQLScript prog, string ConnString)
        {
            DBParam nullDbParams = null;
            SqlConnection nullSqlConn = null;
            SqlTransaction nullSqlTran = null;
            return RunNonQ(prog.SQL, ref nullDbParams, CommandType.Text, ConnString, ref nullSqlConn, ref nullSqlTran);
        }

        /// <summary>
        /// 執行不取值的 Routine Program
        /// </summary>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="params">DbParams 參數集合</param>
        /// <param name="CmdType">CommandType 列舉值</param>
        /// <returns>影響行數</returns>
        public static int ExecNonQuery(SQLScript prog, DBParam @params, CommandType CmdType)
        {
            SqlConnection nullSqlConn = null;
            SqlTransaction nullSqlTran = null;
            return RunNonQ(prog.SQL, ref @params, CmdType, null, ref nullSqlConn, ref nullSqlTran);
        }

        /// <summary>
        /// 執行不取值的 Routine Program
        /// </summary>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="params">DbParams 參數集合</param>
        /// <param name="SqlConn">SQL Connection 物件參照</param>
        /// <param name="SqlTran">SQL 交易物件參照</param>
        /// <returns>影響行數</returns>
        public static int ExecNonQuery(SQLScript prog, DBParam @params, ref SqlConnection SqlConn, ref SqlTransaction SqlTran)
        {
            SqlConnection sqlconn = SqlConn;
            SqlTransaction sqltran = SqlTran;
            return RunNonQ(prog.SQL, ref @params, CommandType.Text, null, ref sqlconn, ref sqltran);
        }
        
        /// <summary>
        /// 執行不取值的 Routine Program
        /// </summary>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="params">DbParams 參數集合</param>
        /// <param name="SqlTran">SQL 交易物件參照</param>
        /// <returns>影響行數</returns>
        public static int ExecNonQuery(SQLScript prog, DBParam @params, ref SqlTransaction SqlTran)
        {
            SqlConnection sqlconn = (SqlTran != null ? SqlTran.Connection : null);
            SqlTransaction sqltran = SqlTran;
            return RunNonQ(prog.SQL, ref @params, CommandType.Text, null, ref sqlconn, ref sqltran);
        }

        /// <summary>
        /// 執行不取值的 Routine Program
        /// </summary>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="params">DbParams 參數集合</param>
        /// <param name="CmdType">CommandType 列舉值</param>
        /// <param name="ConnString">Connection string</param>
        /// <returns>影響行數</returns>
        public static int ExecNonQuery(SQLScript prog, DBParam @params, CommandType CmdType, string ConnString)
        {
            SqlConnection nullSqlConn = null;
            SqlTransaction nullSqlTran = null;
            return RunNonQ(prog.SQL, ref @params, CmdType, ConnString, ref nullSqlConn, ref nullSqlTran);
        }

        /// <summary>
        /// 執行不取值的 Routine Program
        /// </summary>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="params">DbParams 參數集合</param>
        /// <param name="CmdType">CommandType 列舉值</param>
        /// <param name="ConnString">Connection string</param>
        /// <param name="SqlConn">SQL Connection 物件參照</param>
        /// <param name="SqlTran">SQL 交易物件參照</param>
        /// <returns>影響行數</returns>
        public static int ExecNonQuery(SQLScript prog, DBParam @params, CommandType CmdType, string ConnString, ref SqlConnection SqlConn, ref SqlTransaction SqlTran)
        {
            SqlConnection sqlconn = SqlConn;
            SqlTransaction sqltran = SqlTran;
            return RunNonQ(prog.SQL, ref @params, CmdType, ConnString, ref sqlconn, ref sqltran);
        }
        
        /// <summary>
        /// 執行不取值的 Routine Program
        /// </summary>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="params">DbParams 參數集合</param>
        /// <param name="CmdType">CommandType 列舉值</param>
        /// <param name="ConnString">Connection string</param>
        /// <param name="SqlTran">SQL 交易物件參照</param>
        /// <returns>影響行數</returns>
        public static int ExecNonQuery(SQLScript prog, DBParam @params, CommandType CmdType, string ConnString, ref SqlTransaction SqlTran)
        {
            SqlConnection sqlconn = (SqlTran != null ? SqlTran.Connection : null);
            SqlTransaction sqltran = SqlTran;
            return RunNonQ(prog.SQL, ref @params, CmdType, ConnString, ref sqlconn, ref sqltran);
        }

        /// <summary>
        /// 執行不取值的 Routine Program
        /// </summary>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="params">DbParams 參數集合</param>
        /// <returns>影響行數</returns>
        public static int ExecNonQuery(SQLScript prog, DBParam @params)
        {
            SqlConnection nullSqlConn = null;
            SqlTransaction nullSqlTran = null;
            return RunNonQ(prog.SQL, ref @params, CommandType.Text, null, ref nullSqlConn, ref nullSqlTran);
        }

        /// <summary>
        /// 執行不取值的 Routine Program
        /// </summary>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="params">DbParams 參數集合</param>
        /// <param name="ConnString">Connection string</param>
        /// <returns>影響行數</returns>
        public static int ExecNonQuery(SQLScript prog, DBParam @params, string ConnString)
        {
            SqlConnection nullSqlConn = null;
            SqlTransaction nullSqlTran = null;
            return RunNonQ(prog.SQL, ref @params, CommandType.Text, ConnString, ref nullSqlConn, ref nullSqlTran);
        }

        /// <summary>
        /// 執行不取值的 Routine Program
        /// </summary>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="SqlConn">SQL Connection 物件參照</param>
        /// <param name="SqlTran">SQL 交易物件參照</param>
        /// <returns>影響行數</returns>
        public static int ExecNonQuery(SQLScript prog, ref SqlConnection SqlConn, ref SqlTransaction SqlTran)
        {
            DBParam nullDbParams = null;
            SqlConnection sqlconn = SqlConn;
            SqlTransaction sqltran = SqlTran;
            return RunNonQ(prog.SQL, ref nullDbParams, CommandType.Text, null, ref sqlconn, ref sqltran);
        }

        /// <summary>
        /// 執行不取值的 Routine Program
        /// </summary>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="SqlTran">SQL 交易物件參照</param>
        /// <returns>影響行數</returns>
        public static int ExecNonQuery(SQLScript prog, ref SqlTransaction SqlTran)
        {
            DBParam nullDbParams = null;
            SqlConnection sqlconn = (SqlTran != null ? SqlTran.Connection : null);
            SqlTransaction sqltran = SqlTran;
            return RunNonQ(prog.SQL, ref nullDbParams, CommandType.Text, null, ref sqlconn, ref sqltran);
        }

        /// <summary>
        /// 執行不取值的 Routine Program
        /// </summary>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="CmdType">CommandType 列舉值</param>
        /// <returns>影響行數</returns>
        public static int ExecNonQuery(SQLScript prog, CommandType CmdType)
        {
            DBParam nullDbParams = null;
            SqlConnection nullSqlConn = null;
            SqlTransaction nullSqlTran = null;
            return RunNonQ(prog.SQL, ref nullDbParams, CmdType, null, ref nullSqlConn, ref nullSqlTran);
        }

        /// <summary>
        /// 執行不取值的 Routine Program
        /// </summary>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="CmdType">CommandType 列舉值</param>
        /// <param name="SqlConn">SQL Connection 物件參照</param>
        /// <param name="SqlTran">SQL 交易物件參照</param>
        /// <returns>影響行數</returns>
        public static int ExecNonQuery(SQLScript prog, CommandType CmdType, ref SqlConnection SqlConn, ref SqlTransaction SqlTran)
        {
            DBParam nullDbParams = null;
            SqlConnection sqlconn = SqlConn;
            SqlTransaction sqltran = SqlTran;
            return RunNonQ(prog.SQL, ref nullDbParams, CmdType, null, ref sqlconn, ref sqltran);
        }

        /// <summary>
        /// 執行不取值的 Routine Program
        /// </summary>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="CmdType">CommandType 列舉值</param>
        /// <param name="SqlTran">SQL 交易物件參照</param>
        /// <returns>影響行數</returns>
        public static int ExecNonQuery(SQLScript prog, CommandType CmdType, ref SqlTransaction SqlTran)
        {
            DBParam nullDbParams = null;
            SqlConnection sqlconn = (SqlTran != null ? SqlTran.Connection : null);
            SqlTransaction sqltran = SqlTran;
            return RunNonQ(prog.SQL, ref nullDbParams, CmdType, null, ref sqlconn, ref sqltran);
        }
        
        /// <summary>
        /// 執行不取值的 Routine Program
        /// </summary>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="CmdType">CommandType 列舉值</param>
        /// <param name="ConnString">Connection string</param>
        /// <returns>影響行數</returns>
        public static int ExecNonQuery(SQLScript prog, CommandType CmdType, string ConnString)
        {
            DBParam nullDbParams = null;
            SqlConnection nullSqlConn = null;
            SqlTransaction nullSqlTran = null;
            return RunNonQ(prog.SQL, ref nullDbParams, CmdType, ConnString, ref nullSqlConn, ref nullSqlTran);
        }

        /// <summary>
        /// 執行不取值的 Routine Program
        /// </summary>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="CmdType">CommandType 列舉值</param>
        /// <param name="ConnString">Connection string</param>
        /// <param name="SqlConn">SQL Connection 物件參照</param>
        /// <param name="SqlTran">SQL 交易物件參照</param>
        /// <returns>影響行數</returns>
        public static int ExecNonQuery(SQLScript prog, CommandType CmdType, string ConnString, ref SqlConnection SqlConn, ref SqlTransaction SqlTran)
        {
            DBParam nullDbParams = null;
            SqlConnection sqlconn = SqlConn;
            SqlTransaction sqltran = SqlTran;
            return RunNonQ(prog.SQL, ref nullDbParams, CmdType, ConnString, ref sqlconn, ref sqltran);
        }

        /// <summary>
        /// 執行不取值的 Routine Program
        /// </summary>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="CmdType">CommandType 列舉值</param>
        /// <param name="ConnString">Connection string</param>
        /// <param name="SqlTran">SQL 交易物件參照</param>
        /// <returns>影響行數</returns>
        public static int ExecNonQuery(SQLScript prog, CommandType CmdType, string ConnString, ref SqlTransaction SqlTran)
        {
            DBParam nullDbParams = null;
            SqlConnection sqlconn = (SqlTran != null ? SqlTran.Connection : null);
            SqlTransaction sqltran = SqlTran;
            return RunNonQ(prog.SQL, ref nullDbParams, CmdType, ConnString, ref sqlconn, ref sqltran);
        }

        #endregion Execute without query result Operation
        
        #region 取得 DataTable Operation

        /// <summary>
        /// 取得 Routine Program 的資料查詢結果
        /// </summary>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <returns>DataTable 查詢結果</returns>
        public static DataTable ExecQuery(string prog)
        {
            DBParam nullDbParams = null;
            SqlTransaction nullSqlTran = null;
            return RunQ(prog, ref nullDbParams, CommandType.Text, null, ref nullSqlTran);
        }

        /// <summary>
        /// 取得 Routine Program 的資料查詢結果
        /// </summary>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="SqlConn">SQL Connection 物件參照</param>
        /// <param name="SqlTran">SQL 交易物件參照</param>
        /// <returns>DataTable 查詢結果</returns>
        [Obsolete("請呼叫僅需傳入 SqlTransaction 物件的方法。")]
        public static DataTable ExecQuery(string prog, ref SqlConnection SqlConn, ref SqlTransaction SqlTran)
        {
            DBParam nullDbParams = null;
            // SqlConn is ignored. RunQ needs only the transaction.
            return RunQ(prog, ref nullDbParams, CommandType.Text, null, ref SqlTran);
        }

        /// <summary>
        /// 取得 Routine Program 的資料查詢結果
        /// </summary>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="SqlTran">SQL 交易物件參照</param>
        /// <returns>DataTable 查詢結果</returns>
        public static DataTable ExecQuery(string prog, ref SqlTransaction SqlTran)
        {
            DBParam nullDbParams = null;
            return RunQ(prog, ref nullDbParams, CommandType.Text, null, ref SqlTran);
        }

        /// <summary>
        /// 取得 Routine Program 的資料查詢結果
        /// </summary>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="ConnString">Connection string</param>
        /// <returns>DataTable 查詢結果</returns>
        public static DataTable ExecQuery(string prog, string ConnString)
        {
            DBParam nullDbParams = null;
            SqlTransaction nullSqlTran = null;
            return RunQ(prog, ref nullDbParams, CommandType.Text, ConnString, ref nullSqlTran);
        }

        /// <summary>
        /// 取得 Routine Program 的資料查詢結果
        /// </summary>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="CmdType">CommandType 列舉值</param>
        /// <returns>DataTable 查詢結果</returns>
        public static DataTable ExecQuery(string prog, CommandType CmdType)
        {
            DBParam nullDbParams = null;
            SqlTransaction nullSqlTran = null;
            return RunQ(prog, ref nullDbParams, CmdType, null, ref nullSqlTran);
        }

        /// <summary>
        /// 取得 Routine Program 的資料查詢結果
        /// </summary>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="CmdType">CommandType 列舉值</param>
        /// <param name="ConnString">Connection string</param>
        /// <returns>DataTable 查詢結果</returns>
        public static DataTable ExecQuery(string prog, CommandType CmdType, string ConnString)
        {
            DBParam nullDbParams = null;
            SqlTransaction nullSqlTran = null;
            return RunQ(prog, ref nullDbParams, CmdType, ConnString, ref nullSqlTran);
        }

        /// <summary>
        /// 取得 Routine Program 的資料查詢結果
        /// </summary>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="params">DbParams 參數集合</param>
        /// <returns>DataTable 查詢結果</returns>
        public static DataTable ExecQuery(string prog, DBParam @params)
        {
            SqlTransaction nullSqlTran = null;
            return RunQ(prog, ref @params, CommandType.Text, null, ref nullSqlTran);
        }
        
        /// <summary>
        /// 取得 Routine Program 的資料查詢結果
        /// </summary>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="params">DbParams 參數集合</param>
        /// <param name="ConnString">Connection string</param>
        /// <returns>DataTable 查詢結果</returns>
        public static DataTable ExecQuery(string prog, DBParam @params, string ConnString)
        {
            SqlTransaction nullSqlTran = null;
            return RunQ(prog, ref @params, CommandType.Text, ConnString, ref nullSqlTran);
        }
        
        /// <summary>
        /// 取得 Routine Program 的資料查詢結果
        /// </summary>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="params">DbParams 參數集合</param>
        /// <param name="CmdType">CommandType 列舉值</param>
        /// <returns>DataTable 查詢結果</returns>
        public static DataTable ExecQuery(string prog, DBParam @params, CommandType CmdType)
        {
            SqlTransaction nullSqlTran = null;
            return RunQ(prog, ref @params, CmdType, null, ref nullSqlTran);
        }

        /// <summary>
        /// 取得 Routine Program 的資料查詢結果
        /// </summary>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="params">DbParams 參數集合</param>
        /// <param name="CmdType">CommandType 列舉值</param>
        /// <param name="ConnString">Connection string</param>
        /// <returns>DataTable 查詢結果</returns>
        public static DataTable ExecQuery(string prog, DBParam @params, CommandType CmdType, string ConnString)
        {
            SqlTransaction nullSqlTran = null;
            return RunQ(prog, ref @params, CmdType, ConnString, ref nullSqlTran);
        }

        /// <summary>
        /// 取得 Routine Program 的資料查詢結果
        /// </summary>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="params">DbParams 參數集合</param>
        /// <param name="SqlConn">SQL Connection 物件參照</param>
        /// <param name="SqlTran">SQL 交易物件參照</param>
        /// <returns>DataTable 查詢結果</returns>
        [Obsolete("請呼叫僅需傳入 SqlTransaction 物件的方法。")]
        public static DataTable ExecQuery(string prog, DBParam @params, ref SqlConnection SqlConn, ref SqlTransaction SqlTran)
        {
            // SqlConn is ignored, as in the other obsolete overloads.
            return RunQ(prog, ref @params, CommandType.Text, null, ref SqlTran);
        }

        /// <summary>
        /// 取得 Routine Program 的資料查詢結果
        /// </summary>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="params">DbParams 參數集合</param>
        /// <param name="SqlTran">SQL 交易物件參照</param>
        /// <returns>DataTable 查詢結果</returns>
        public static DataTable ExecQuery(string prog, DBParam @params, ref SqlTransaction SqlTran)
        {
            return RunQ(prog, ref @params, CommandType.Text, null, ref SqlTran);
        }

        /// <summary>
        /// 取得 Routine Program 的資料查詢結果
        /// </summary>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <returns>DataTable 查詢結果</returns>
        public static DataTable ExecQuery(SQLScript prog)
        {
            DBParam nullDbParams = null;
            SqlTransaction nullSqlTran = null;
            return RunQ(prog.SQL, ref nullDbParams, CommandType.Text, null, ref nullSqlTran);
        }

        /// <summary>
        /// 取得 Routine Program 的資料查詢結果
        /// </summary>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="SqlConn">SQL Connection 物件參照</param>
        /// <param name="SqlTran">SQL 交易物件參照</param>
        /// <returns>DataTable 查詢結果</returns>
        [Obsolete("請呼叫僅需傳入 SqlTransaction 物件的方法。")]
        public static DataTable ExecQuery(SQLScript prog, ref SqlConnection SqlConn, ref SqlTransaction SqlTran)
        {
            DBParam nullDbParams = null;
            return RunQ(prog.SQL, ref nullDbParams, CommandType.Text, null, ref SqlTran);
        }

        /// <summary>
        /// 取得 Routine Program 的資料查詢結果
        /// </summary>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="SqlTran">SQL 交易物件參照</param>
        /// <returns>DataTable 查詢結果</returns>
        public static DataTable ExecQuery(SQLScript prog, ref SqlTransaction SqlTran)
        {
            DBParam nullDbParams = null;
            return RunQ(prog.SQL, ref nullDbParams, CommandType.Text, null, ref SqlTran);
        }
        
        /// <summary>
        /// 取得 Routine Program 的資料查詢結果
        /// </summary>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="ConnString">Connection string</param>
        /// <returns>DataTable 查詢結果</returns>
        public static DataTable ExecQuery(SQLScript prog, string ConnString)
        {
            DBParam nullDbParams = null;
            SqlTransaction nullSqlTran = null;
            return RunQ(prog.SQL, ref nullDbParams, CommandType.Text, ConnString, ref nullSqlTran);
        }

        /// <summary>
        /// 取得 Routine Program 的資料查詢結果
        /// </summary>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="CmdType">CommandType 列舉值</param>
        /// <returns>DataTable 查詢結果</returns>
        public static DataTable ExecQuery(SQLScript prog, CommandType CmdType)
        {
            DBParam nullDbParams = null;
            SqlTransaction nullSqlTran = null;
            return RunQ(prog.SQL, ref nullDbParams, CmdType, null, ref nullSqlTran);
        }

        /// <summary>
        /// 取得 Routine Program 的資料查詢結果
        /// </summary>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="CmdType">CommandType 列舉值</param>
        /// <param name="ConnString">Connection string</param>
        /// <returns>DataTable 查詢結果</returns>
        public static DataTable ExecQuery(SQLScript prog, CommandType CmdType, string ConnString)
        {
            DBParam nullDbParams = null;
            SqlTransaction nullSqlTran = null;
            return RunQ(prog.SQL, ref nullDbParams, CmdType, ConnString, ref nullSqlTran);
        }

        /// <summary>
        /// 取得 Routine Program 的資料查詢結果
        /// </summary>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="params">DbParams 參數集合</param>
        /// <returns>DataTable 查詢結果</returns>
        public static DataTable ExecQuery(SQLScript prog, DBParam @params)
        {
            SqlTransaction nullSqlTran = null;
            return RunQ(prog.SQL, ref @params, CommandType.Text, null, ref nullSqlTran);
        }

        /// <summary>
        /// 取得 Routine Program 的資料查詢結果
        /// </summary>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="params">DbParams 參數集合</param>
        /// <param name="SqlConn">SQL Connection 物件參照</param>
        /// <param name="SqlTran">SQL 交易物件參照</param>
        /// <returns>DataTable 查詢結果</returns>
        [Obsolete("請呼叫僅需傳入 SqlTransaction 物件的方法。")]
        public static DataTable ExecQuery(SQLScript prog, DBParam @params, ref SqlConnection SqlConn, ref SqlTransaction SqlTran)
        {
            return RunQ(prog.SQL, ref @params, CommandType.Text, null, ref SqlTran);
        }

        /// <summary>
        /// 取得 Routine Program 的資料查詢結果
        /// </summary>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="params">DbParams 參數集合</param>
        /// <param name="SqlTran">SQL 交易物件參照</param>
        /// <returns>DataTable 查詢結果</returns>
        public static DataTable ExecQuery(SQLScript prog, DBParam @params, ref SqlTransaction SqlTran)
        {
            return RunQ(prog.SQL, ref @params, CommandType.Text, null, ref SqlTran);
        }
        
        /// <summary>
        /// 取得 Routine Program 的資料查詢結果
        /// </summary>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="params">DbParams 參數集合</param>
        /// <param name="ConnString">Connection string</param>
        /// <returns>DataTable 查詢結果</returns>
        public static DataTable ExecQuery(SQLScript prog, DBParam @params, string ConnString)
        {
            SqlTransaction nullSqlTran = null;
            return RunQ(prog.SQL, ref @params, CommandType.Text, ConnString, ref nullSqlTran);
        }

        /// <summary>
        /// 取得 Routine Program 的資料查詢結果
        /// </summary>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="params">DbParams 參數集合</param>
        /// <param name="CmdType">CommandType 列舉值</param>
        /// <returns>DataTable 查詢結果</returns>
        public static DataTable ExecQuery(SQLScript prog, DBParam @params, CommandType CmdType)
        {
            SqlTransaction nullSqlTran = null;
            return RunQ(prog.SQL, ref @params, CmdType, null, ref nullSqlTran);
        }
        
        /// <summary>
        /// 取得 Routine Program 的資料查詢結果
        /// </summary>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="params">DbParams 參數集合</param>
        /// <param name="CmdType">CommandType 列舉值</param>
        /// <param name="ConnString">Connection string</param>
        /// <returns>DataTable 查詢結果</returns>
        public static DataTable ExecQuery(SQLScript prog, DBParam @params, CommandType CmdType, string ConnString)
        {
            SqlTransaction nullSqlTran = null;
            return RunQ(prog.SQL, ref @params, CmdType, ConnString, ref nullSqlTran);
        }

        #endregion Query Result Operation
        
        #region Helper T ...

        #region GetVal

        /// <summary>
        /// 取得資料庫查詢結果單一欄位的值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <returns>資料庫回傳值（已確認非 DBNull）</returns>
        public static T GetVal<T>(string prog)
        {
            DBParam nullDbParams = null;
            SqlTransaction nullSqlTran = null;
            // Returns default(T) when there are no rows or the value is DBNull, so a real 0 and a
            // missing row both give 0 for int.
            return RunScalar<T>(prog, ref nullDbParams, CommandType.Text, null, ref nullSqlTran);
        }
        
        /// <summary>
        /// 取得資料庫查詢結果單一欄位的值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="SqlTran">SQL 交易物件參照</param>
        /// <returns>資料庫回傳值（已確認非 DBNull）</returns>
        public static T GetVal<T>(string prog, ref SqlTransaction SqlTran)
        {
            DBParam nullDbParams = null;
            return RunScalar<T>(prog, ref nullDbParams, CommandType.Text, null, ref SqlTran);
        }

        /// <summary>
        /// 取得資料庫查詢結果單一欄位的值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="ConnString">Connection string</param>
        /// <returns>指定類型資料庫回傳值（已確認非 DBNull）</returns>
        public static T GetVal<T>(string prog, string ConnString)
        {
            DBParam nullDbParams = null;
            SqlTransaction nullSqlTran = null;
            return RunScalar<T>(prog, ref nullDbParams, CommandType.Text, ConnString, ref nullSqlTran);
        }

        /// <summary>
        /// 取得資料庫查詢結果單一欄位的值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="CmdType">CommandType 列舉值</param>
        /// <returns>資料庫回傳值（已確認非 DBNull）</returns>
        public static T GetVal<T>(string prog, CommandType CmdType)
        {
            DBParam nullDbParams = null;
            SqlTransaction nullSqlTran = null;
            return RunScalar<T>(prog, ref nullDbParams, CmdType, null, ref nullSqlTran);
        }
        
        /// <summary>
        /// 取得資料庫查詢結果單一欄位的值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="CmdType">CommandType 列舉值</param>
        /// <param name="ConnString">Connection string</param>
        /// <returns>指定類型資料庫回傳值（已確認非 DBNull）</returns>
        public static T GetVal<T>(string prog, CommandType CmdType, string ConnString)
        {
            DBParam nullDbParams = null;
            SqlTransaction nullSqlTran = null;
            return RunScalar<T>(prog, ref nullDbParams, CmdType, ConnString, ref nullSqlTran);
        }

        /// <summary>
        /// 取得資料庫查詢結果單一欄位的值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="params">DbParams 參數集合</param>
        /// <returns>指定類型資料庫回傳值（已確認非 DBNull）</returns>
        public static T GetVal<T>(string prog, DBParam @params)
        {
            SqlTransaction nullSqlTran = null;
            return RunScalar<T>(prog, ref @params, CommandType.Text, null, ref nullSqlTran);
        }

        /// <summary>
        /// 取得資料庫查詢結果單一欄位的值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="params">DbParams 參數集合</param>
        /// <param name="ConnString">Connection string</param>
        /// <returns>指定類型的資料庫回傳值（已確認非 DBNull）</returns>
        public static T GetVal<T>(string prog, DBParam @params, string ConnString)
        {
            SqlTransaction nullSqlTran = null;
            return RunScalar<T>(prog, ref @params, CommandType.Text, ConnString, ref nullSqlTran);
        }

        /// <summary>
        /// 取得資料庫查詢結果單一欄位的值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="params">DbParams 參數集合</param>
        /// <param name="CmdType">CommandType 列舉值</param>
        /// <returns></returns>
        public static T GetVal<T>(string prog, DBParam @params, CommandType CmdType)
        {
            SqlTransaction nullSqlTran = null;
            return RunScalar<T>(prog, ref @params, CmdType, null, ref nullSqlTran);
        }

        /// <summary>
        /// 取得資料庫查詢結果單一欄位的值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="params">DbParams 參數集合</param>
        /// <param name="CmdType">CommandType 列舉值</param>
        /// <param name="ConnString">Connection string</param>
        /// <returns></returns>
        public static T GetVal<T>(string prog, DBParam @params, CommandType CmdType, string ConnString)
        {
            SqlTransaction nullSqlTran = null;
            return RunScalar<T>(prog, ref @params, CmdType, ConnString, ref nullSqlTran);
        }

        /// <summary>
        /// 取得資料庫查詢結果單一欄位的值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="params">DbParams 參數集合</param>
        /// <param name="SqlTran">SQL 交易物件參照</param>
        /// <returns>指定類型的資料庫回傳值（已確認非 DBNull）</returns>
        public static T GetVal<T>(string prog, DBParam @params, ref SqlTransaction SqlTran)
        {
            return RunScalar<T>(prog, ref @params, CommandType.Text, null, ref SqlTran);
        }
        
        /// <summary>
        /// 取得資料庫查詢結果單一欄位的值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="params">DbParams 參數集合</param>
        /// <param name="CmdType">CommandType 列舉值</param>
        /// <param name="SqlTran">SQL 交易物件參照</param>
        /// <returns>指定類型的資料庫回傳值（已確認非 DBNull）</returns>
        public static T GetVal<T>(string prog, DBParam @params, CommandType CmdType, ref SqlTransaction SqlTran)
        {
            return RunScalar<T>(prog, ref @params, CmdType, null, ref SqlTran);
        }
        
        /// <summary>
        /// 取得資料庫查詢結果單一欄位的值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <returns>指定類型的資料庫回傳值（已確認非 DBNull）</returns>
        public static T GetVal<T>(SQLScript prog)
        {
            DBParam nullDbParams = null;
            SqlTransaction nullSqlTran = null;
            return RunScalar<T>(prog.SQL, ref nullDbParams, CommandType.Text, null, ref nullSqlTran);
        }

        /// <summary>
        /// 取得資料庫查詢結果單一欄位的值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="ConnString">Connection string</param>
        /// <returns>指定類型的資料庫回傳值（已確認非 DBNull）</returns>
        public static T GetVal<T>(SQLScript prog, string ConnString)
        {
            DBParam nullDbParams = null;
            SqlTransaction nullSqlTran = null;
            return RunScalar<T>(prog.SQL, ref nullDbParams, CommandType.Text, ConnString, ref nullSqlTran);
        }

        /// <summary>
        /// 取得資料庫查詢結果單一欄位的值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="params">DbParams 參數集合</param>
        /// <param name="CmdType">CommandType 列舉值</param>
        /// <returns>指定類型的資料庫回傳值（已確認非 DBNull）</returns>
        public static T GetVal<T>(SQLScript prog, DBParam @params, CommandType CmdType)
        {
            SqlTransaction nullSqlTran = null;
            return RunScalar<T>(prog.SQL, ref @params, CmdType, null, ref nullSqlTran);
        }
        
        /// <summary>
        /// 取得資料庫查詢結果單一欄位的值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="params">DbParams 參數集合</param>
        /// <param name="SqlTran">SQL 交易物件參照</param>
        /// <returns>指定類型的資料庫回傳值（已確認非 DBNull）</returns>
        public static T GetVal<T>(SQLScript prog, DBParam @params, ref SqlTransaction SqlTran)
        {
            return RunScalar<T>(prog.SQL, ref @params, CommandType.Text, null, ref SqlTran);
        }
        
        /// <summary>
        /// 取得資料庫查詢結果單一欄位的值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="params">DbParams 參數集合</param>
        /// <param name="CmdType">CommandType 列舉值</param>
        /// <param name="ConnString">Connection string</param>
        /// <returns>指定類型的資料庫回傳值（已確認非 DBNull）</returns>
        public static T GetVal<T>(SQLScript prog, DBParam @params, CommandType CmdType, string ConnString)
        {
            SqlTransaction nullSqlTran = null;
            return RunScalar<T>(prog.SQL, ref @params, CmdType, ConnString, ref nullSqlTran);
        }

        /// <summary>
        /// 取得資料庫查詢結果單一欄位的值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="params">DbParams 參數集合</param>
        /// <param name="CmdType">CommandType 列舉值</param>
        /// <param name="SqlTran">SQL 交易物件參照</param>
        /// <returns>指定類型的資料庫回傳值（已確認非 DBNull）</returns>
        public static T GetVal<T>(SQLScript prog, DBParam @params, CommandType CmdType, ref SqlTransaction SqlTran)
        {
            return RunScalar<T>(prog.SQL, ref @params, CmdType, null, ref SqlTran);
        }
        
        /// <summary>
        /// 取得資料庫查詢結果單一欄位的值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="params">DbParams 參數集合</param>
        /// <returns>指定類型的資料庫回傳值（已確認非 DBNull）</returns>
        public static T GetVal<T>(SQLScript prog, DBParam @params)
        {
            SqlTransaction nullSqlTran = null;
            return RunScalar<T>(prog.SQL, ref @params, CommandType.Text, null, ref nullSqlTran);
        }

        /// <summary>
        /// 取得資料庫查詢結果單一欄位的值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="params">DbParams 參數集合</param>
        /// <param name="ConnString">Connection string</param>
        /// <returns>指定類型的資料庫回傳值（已確認非 DBNull）</returns>
        public static T GetVal<T>(SQLScript prog, DBParam @params, string ConnString)
        {
            SqlTransaction nullSqlTran = null;
            return RunScalar<T>(prog.SQL, ref @params, CommandType.Text, ConnString, ref nullSqlTran);
        }
        
        /// <summary>
        /// 取得資料庫查詢結果單一欄位的值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="SqlTran">SQL 交易物件參照</param>
        /// <returns>指定類型的資料庫回傳值（已確認非 DBNull）</returns>
        public static T GetVal<T>(SQLScript prog, ref SqlTransaction SqlTran)
        {
            DBParam nullDbParams = null;
            return RunScalar<T>(prog.SQL, ref nullDbParams, CommandType.Text, null, ref SqlTran);
        }
        
        /// <summary>
        /// 取得資料庫查詢結果單一欄位的值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="CmdType">CommandType 列舉值</param>
        /// <returns>指定類型的資料庫回傳值（已確認非 DBNull）</returns>
        public static T GetVal<T>(SQLScript prog, CommandType CmdType)
        {
            DBParam nullDbParams = null;
            SqlTransaction nullSqlTran = null;
            return RunScalar<T>(prog.SQL, ref nullDbParams, CmdType, null, ref nullSqlTran);
        }

        /// <summary>
        /// 取得資料庫查詢結果單一欄位的值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="CmdType">CommandType 列舉值</param>
        /// <param name="SqlTran">SQL 交易物件參照</param>
        /// <returns>指定類型的資料庫回傳值（已確認非 DBNull）</returns>
        public static T GetVal<T>(SQLScript prog, CommandType CmdType, ref SqlTransaction SqlTran)
        {
            DBParam nullDbParams = null;
            return RunScalar<T>(prog.SQL, ref nullDbParams, CmdType, null, ref SqlTran);
        }
        
        /// <summary>
        /// 取得資料庫查詢結果單一欄位的值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="prog">Routine Program(SQL Statement) Name</param>
        /// <param name="CmdType">CommandType 列舉值</param>
        /// <param name="ConnString">Connection string</param>
        /// <returns>指定類型的資料庫回傳值（已確認非 DBNull）</returns>
        public static T GetVal<T>(SQLScript prog, CommandType CmdType, string ConnString)
        {
            DBParam nullDbParams = null;
            SqlTransaction nullSqlTran = null;
            return RunScalar<T>(prog.SQL, ref nullDbParams, CmdType, ConnString, ref nullSqlTran);
        }

        #endregion 取得單一值方法
        
        #endregion

        #endregion

        #region 檢查連線

        /// <summary>
        /// 檢查資料庫連線狀態(存取)
        /// </summary>
        /// <param name="ConnectionString">DB的Connection String</param>
        public static void DetectSqlConnectionString(string ConnectionString)
        {
            // Opening the connection is the whole test. The connection is disposed on leaving the
            // using block, and any failure propagates to the caller.
            using (SqlConnection conn = new SqlConnection(ConnectionString))
            {
                using (SqlCommand cmd = conn.CreateCommand())
                {
                    // A timeout of 0 means no limit, but this command is never executed. Only Open
                    // runs, and Open follows the connection string's Connect Timeout.
                    cmd.CommandTimeout = 0;
                    
                    try
                    {
                        cmd.Connection.Open();
                    }
                    catch
                    {
                        throw;
                    }
                }
            }
        }

        #endregion 檢查連線

        #region 關閉連線

        /// <summary>
        /// Closes a connection that is not already closed. Exceptions from Close propagate
        /// unchanged.
        /// </summary>
        public void ClostConnection(ref SqlConnection SqlConn)
        {
            if (SqlConn != null)
            {
                if (SqlConn.State != ConnectionState.Closed)
                {
                    try
                    {
                        SqlConn.Close();
                    }
                    catch
                    {
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Disposal happens only when the connection was open. An already closed connection is left
        /// undisposed.
        /// </summary>
        public void ClostConnectionAndDispose(ref SqlConnection SqlConn)
        {
            if (SqlConn != null)
            {
                if (SqlConn.State != ConnectionState.Closed)
                {
                    try
                    {
                        SqlConn.Close();
                        SqlConn.Dispose();
                    }
                    catch
                    {
                        throw;
                    }
                }
            }
        }

        #endregion 關閉連線

        #region 備份

        /// <summary>
        /// 備份指定資料庫到檔案
        /// </summary>
        /// <param name="DatabaseName">要備份的資料庫名稱</param>
        /// <param name="SavePath">実ち使電腦上的儲存路徑</param>
        /// <returns>成功或失敗</returns>
        public static bool BackupDatabase(string DatabaseName, string SavePath)
        {
            // The folder that holds the backup file is created on the web server's file system,
            // while BACKUP DATABASE writes to a path on the SQL Server machine. The two only match
            // when both run on the same host or share that path.
            if (!System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(SavePath)))
            {
                System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(SavePath));
            }

            //修剪頭尾空白
            DatabaseName = DatabaseName.Trim();

            // Doubling "]" keeps the name inside the bracketed identifier, so "a]b" becomes
            // [a]]b]. Doubling "'" keeps the path inside the string literal, so "D:\o'k" becomes
            // 'D:\o''k'. SavePath is used as the whole target file name.
            string sql = string.Format("BACKUP DATABASE [{0}] TO DISK = '{1}'", DatabaseName.Replace("]", "]]"), SavePath.Replace("'", "''"));

            // Every failure, whatever its cause, is reduced to false. The details are only in the
            // SQL error log. GetVal runs the statement outside a transaction, which a backup
            // needs; ExecNonQuery would wrap it in one.
            try { GetVal<object>(sql); return true; } catch { return false; }
        }

        /// <summary>
        /// 備份交易連線所在的資料庫到指定檔案
        /// </summary>
        /// <param name="sqlTran">SQL 交易物件參照</param>
        /// <param name="SavePath">欲儲存在伺服器上的路徑位置</param>
        /// <param name="bakFileName">要備份命名的檔名</param>
        public void BackupDatabaseByDefine1(ref SqlTransaction sqlTran, string SavePath, string bakFileName)
        {
            if (!Directory.Exists(SavePath))
            {
                Directory.CreateDirectory(SavePath);
            }

            // In the C# literal, "\\\\" is two backslash characters. For example, SavePath
            // "D:\bak" with bakFileName "x.bak" gives D:\bak\\x.bak. The database backed up is the
            // one that the transaction's connection is currently using.
            string backSql = string.Format("BACKUP DATABASE [{0}] TO DISK = '{1}'", sqlTran.Connection.Database.Replace("]", "]]"), (SavePath + "\\\\" + bakFileName).Replace("'", "''"));
            // A backup cannot run inside a transaction, so this runs on a default connection of
            // its own, outside the caller's transaction; a failure throws to the caller and
            // leaves that transaction as it is.
            GetVal<object>(backSql);
        }

        #endregion 備份

        #region 取得 DB Connection

        /// <summary>
        /// 取得預設資料庫連線(未開啟連線)
        /// </summary>
        public static SqlConnection DefaultSqlConnection
        {
            // A new, unopened connection is returned on every access. The caller owns it and must
            // dispose it.
            get { return new SqlConnection(CtrlWebConfig.GetConnectionString());}
        }

        /// <summary>
        /// 取得預設資料庫連線(已開啟連線)
        /// </summary>
        public static SqlConnection DefaultOpenedSqlConnection
        {
            get
            {
                // This connection is already open when returned, and the caller is responsible for
                // closing it. If Open throws, the connection is not returned.
                SqlConnection sqlConn = DefaultSqlConnection;
                sqlConn.Open();
                return sqlConn;
            }
        }

        /// <summary>
        /// Get Database SQLConnection
        /// </summary>
        /// <returns></returns>
        /// <param name="ConnectionStringName">ConnectionString Parameter</param>
        public static SqlConnection GetSqlConnection(string ConnectionStringName)
        {
            // The name is resolved through CtrlWebConfig. The returned connection is not opened.
            return new SqlConnection(CtrlWebConfig.GetConnectionString(ConnectionStringName));
        }

        #endregion
    }
}
