/*
 * Writes three kinds of log text to daily files: system entries, SQL statements with their
 * parameters, and SQL that failed. Each kind is gated by an appSetting that must equal "1". Each
 * public call builds a LogObject around the current HttpContext. The LogObject formats the entry
 * on the calling thread and hands the string to a new thread. That thread picks the file. The
 * first time, it maps a default path under the site root, or under the application startup folder
 * when there is no context. After that it keeps the resolved name and day in static fields shared
 * by all callers, and moves to a new dated file when the day changes. Write failures never reach
 * the caller; the last message is kept in ErrorMessage.
 */
using System;
using System.Data.Common;
using System.Text;
using System.Data;

using System.Web;

using System.IO;
using System.Windows.Forms;
using System.Threading;
namespace WELDAZO.Controller
{
    /// <summary>
    /// 后台系统日志操作
    /// </summary>
    /// <remarks>
    /// <para>最后更新日期：2010-09-09</para>
    /// <para>后台系统异常日志</para>
    /// <para>后台系统跟踪日志</para>
    /// </remarks>
    public class CtrlSysLog
    {
        /// <summary>
        /// 错误信息
        /// </summary>
        private static string _ErrorMessage;
        /// <summary>
        /// Full paths of the current SYS, SQL and ERRORSQL files. Each is empty until its writer
        /// first runs. The writer then stores the dated name it used, and later writes keep that
        /// folder.
        /// </summary>
        private static string _SqlLogFileFullName = string.Empty;
        private static string _ErrorSqlLogFileFullName = string.Empty;
        private static string _SysLogFileFullName = string.Empty;
        /// <summary>
        /// The day of each writer's current file, one each for the SYS, SQL and ERRORSQL writers,
        /// so each writer rolls its own file over to today's name when its own day changes.
        /// </summary>
        private static string _SysLogDate = string.Empty;
        private static string _SqlLogDate = string.Empty;
        private static string _ErrorSqlLogDate = string.Empty;
        /// <summary>
        /// Held around each file write, so that entries written at the same moment take turns on
        /// the file instead of failing on its lock.
        /// </summary>
        private static readonly object _WriteLock = new object();
        /// <summary>
        /// 获取或设置记录SQLLOG的完整文件名
        ///     修改后，之前的sqllog 将写入到最新的sqllog文件中，每条sqllog记录以日期开头，
        /// 格式为“--$TIME=2007-08-09 15:16:44	$USERID=name	$IP=::1	$WEBSITE=http://localhost/crmCenter/phone/EntrySatisfactionRegUI.aspx”
        /// 并以 “--(ExecuteTime=12.1)” 结尾。
        /// </summary>
        private static string SqlLogFileFullName
        {
            get
            {
                // Returns the stored name, or an empty string if it is null. The writers test
                // Length, so an empty string means that no file has been resolved yet.
                if (!string.IsNullOrEmpty(_SqlLogFileFullName))
                    return _SqlLogFileFullName;
                return string.Empty;
            }
            set
            {
                _SqlLogFileFullName = value;
            }
        }
        /// <summary>
        /// 获取或设置记录错误的SQL执行日志的完整文件名
        /// </summary>
        /// <value>记录错误的SQL执行日志的完整文件名</value>
        /// <returns>记录错误的SQL执行日志的完整文件名</returns>
        /// <remarks>
        /// <para>最后更新日期：2010-09-07</para>
        /// <para>若没有对此属性进行赋值，将记录到默认位置：~/#SQL.LOG/ERRORSQL.LOG</para>
        /// </remarks>
        private static string ErrorSqlLogFileFullName
        {
            get
            {
                if (!string.IsNullOrEmpty(_ErrorSqlLogFileFullName))
                    return _ErrorSqlLogFileFullName;
                return string.Empty;
            }
            set
            {
                _ErrorSqlLogFileFullName = value;
            }
        }
        /// <summary>
        /// 获取或设置记录SYSLOG的完整文件名
        /// </summary>
        /// <value>记录SYSLOG的完整文件名</value>
        /// <returns>记录SYSLOG的完整文件名</returns>
        private static string SysLogFileFullName
        {
            get
            {
                // Same empty-string rule as SqlLogFileFullName. The SYS writer tests this to
                // choose between its two branches.
                if (!string.IsNullOrEmpty(_SysLogFileFullName))
                    return _SysLogFileFullName;
                return string.Empty;
            }
            set
            {
                _SysLogFileFullName = value;
            }
        }
        /// <summary>
        /// 获取或设置最后记录SYSLOG的日期
        /// </summary>
        /// <value>最后记录SYSLOG的日期</value>
        /// <returns>最后记录SYSLOG的日期</returns>
        private static string SysLogDate
        {
            get
            {
                if (!string.IsNullOrEmpty(_SysLogDate))
                    return _SysLogDate;
                return string.Empty;
            }
            set
            {
                _SysLogDate = value;
            }
        }
        /// <summary>
        /// 获取或设置一个值以指示是否启用SQLLOG
        /// </summary>
        /// <value>是否启用SQLLOG</value>
        /// <returns>是否启用SQLLOG</returns>
        /// <remarks>
        /// 是/否由配置文件决定
        /// </remarks>
        private static bool EnableSqlLog
        {
            get
            {
                // Only the exact string "1" enables SQL logging. Each writer thread checks this
                // again, so an entry is dropped if the setting reads otherwise by the time its
                // thread runs.
                if (CtrlWebConfig.GetAppSetting("EnableSqlLog") == "1")
                    return true;
                return false;
            }
        }
        /// <summary>
        /// 获取或设置一个值以指示是否启用SysLog
        /// </summary>
        /// <value>是否启用SysLog</value>
        /// <returns>是否启用SysLog</returns>
        private static bool EnableSysLog
        {
            get
            {
                // Only "1" enables system logging. AddSysLog and Thread_WriteSysLog both check it.
                if (CtrlWebConfig.GetAppSetting("EnableSysLog") == "1")
                    return true;
                return false;
            }
        }
        /// <summary>
        /// 操作错误信息
        /// </summary>
        /// <value>错误信息</value>
        /// <returns>错误信息</returns>
        /// <remarks>
        /// <para>最后更新日期：2010-09-07</para>
        /// </remarks>
        public static string ErrorMessage
        {
            get
            {
                // One static value is shared across all requests and threads, so it holds the
                // failure recorded last, not necessarily one from the caller's own request.
                return _ErrorMessage;
            }
            set
            {
                _ErrorMessage = value;
            }
        }
        /// <summary>
        /// 记录后台系统日志（异常日志）
        /// </summary>
        /// <param name="log">需要记录的日志信息</param>
        /// <remarks>
        /// <para>最后更新日期：2010-12-23</para>
        /// <para>调用Thread_WriteSysLog线程进行日志记录</para>
        /// </remarks>
        public static void AddSysLog(string log)
        {
            // Returning here means no entry is built and no thread is started when system logging
            // is off.
            if (!EnableSysLog){
                return;
            }
            // HttpContext.Current is captured on the calling thread because a newly started thread
            // does not see it. It is null outside ASP.NET, and a null context makes the writers
            // fall back to the startup-folder paths.
            LogObject m = new LogObject(HttpContext.Current);
            m.AddSysLog(log);
        }
        /// <summary>
        /// 记录后台系统SQL执行日志
        /// </summary>
        /// <param name="sqlpack">需要记录的SQL信息</param>
        /// <remarks>
        /// <para>最后更新日期：2010-12-23</para>
        /// <para>调用Thread_WriteSqlLog线程进行日志记录</para>
        /// </remarks>
        public static void AddSqlLog(SQLPack sqlpack)
        {
            if (!EnableSqlLog)
            {
                return;
            }
            LogObject m = new LogObject(HttpContext.Current);
            // false sends the entry to the daily SQL file; AddErrorSqlLog passes true for the
            // ERRORSQL file.
            m.AddSqlLog(sqlpack, false);
        }
        /// <summary>
        /// 为SQLLOG追加区域结束块
        /// </summary>
        /// <param name="comment">SQL执行时间，执行时间为此次SQL语句执行持续时间，以秒为单位</param>
        /// <remarks>
        /// <para>最后更新日期：2010-09-09</para>
        /// </remarks>
        public static void AppendEndRegionToLog(string comment)
        {
            if (!EnableSqlLog)
            {
                return;
            }
            LogObject m = new LogObject(HttpContext.Current);
            // This call is meant to follow an AddSqlLog call, but nothing links the two. Under
            // concurrent requests the end block may land after another request's statement.
            m.AppendEndRegionBlock(comment);
        }
        /// <summary>
        /// 记录发生错误的SQL
        /// </summary>
        /// <param name="sqlpack">需要记录的SQL信息</param>
        /// <remarks>
        /// <para>最后更新日期：2010-09-09</para>
        /// </remarks>
        public static void AddErrorSqlLog(SQLPack sqlpack)
        {
            // Error SQL uses the same EnableSqlLog switch; it has no separate setting.
            if (!EnableSqlLog) { return; }
            LogObject m = new LogObject(HttpContext.Current);
            m.AddSqlLog(sqlpack, true);
        }
        #region 内部日志管理对象
        /// <summary>
        /// Each public call creates a new instance that holds the request context. Every write runs
        /// on its own new thread, with a lock on the file write but no queue, so concurrent
        /// entries may be written out of order.
        /// </summary>
        private class LogObject
        {
            /// <summary>
            /// 操作错误信息
            /// </summary>
            /// <value>错误信息</value>
            /// <returns>错误信息</returns>
            /// <remarks>
            /// <para>最后更新日期：2010-09-07</para>
            /// </remarks>
            private static string m_ErrorMessage;
            public static string ErrorMessage
            {
                get
                {
                    return m_ErrorMessage;
                }
                set
                {
                    m_ErrorMessage = value;
                }
            }
            /// <summary>
            /// The request context captured by the creating thread. The writer threads use it to
            /// map default paths and the formatters use it for the request URL.
            /// </summary>
            private HttpContext _context;
            public LogObject(HttpContext context)
            {
                _context = context;
            }

            /// <summary>
            /// Starts a writer on its own thread. An exception that the writer throws outside its
            /// own try, such as a path that can no longer be mapped once the request has ended,
            /// is kept in ErrorMessage instead of ending the process.
            /// </summary>
            /// <param name="writer">The writer to run</param>
            /// <param name="log">The entry it writes</param>
            private static void StartWriter(ParameterizedThreadStart writer, string log)
            {
                Thread t = new Thread(delegate (object entry)
                {
                    try
                    {
                        writer(entry);
                    }
                    catch (Exception ex)
                    {
                        CtrlSysLog.ErrorMessage = ex.Message;
                    }
                });
                // New threads are foreground threads by default, so a pending write keeps the
                // process alive until it ends. The caller returns without waiting.
                t.Start(log);
            }

            /// <summary>
            /// 记录异常时系统运行日志线程
            /// </summary>
            /// <param name="log">待写入日志的内容</param>
            /// <remarks>
            /// <para>最后更新日期：2010-12-23</para>
            /// </remarks>
            void Thread_WriteSysLog(object log)
            {
                // The entry arrives as object because ParameterizedThreadStart passes its single
                // argument that way.
                string entry = (string)log;
                if (!CtrlSysLog.EnableSysLog)
                {
                    return;
                }
                string LogFileName = string.Empty;
                FileInfo file = null;
                // Once a name has been resolved, every later write takes this branch. The folder
                // stays fixed and only the dated file name changes.
                if (CtrlSysLog.SysLogFileFullName.Length > 0)
                {
                    // The days are compared as "yyyy-MM-dd" text. When the stored day differs from
                    // today, for example on the first write after midnight, the name becomes <same
                    // folder>\<today>_SYS.log.
                    if (DateTime.Now.ToString("yyyy-MM-dd") != CtrlSysLog._SysLogDate)
                    {
                        CtrlSysLog._SysLogDate = DateTime.Now.ToString("yyyy-MM-dd");
                        CtrlSysLog._SysLogFileFullName =
                            new FileInfo(CtrlSysLog._SysLogFileFullName).Directory.FullName +"\\"+
                            CtrlSysLog._SysLogDate +"_SYS.log";
                    }
                    LogFileName = CtrlSysLog._SysLogFileFullName;
                    // file is used only for its folder, which the try block creates if it is
                    // missing.
                    file = new FileInfo(LogFileName);
                }
                else
                {
                    // The date is set here only if it is empty, so on the first resolution it
                    // becomes today.
                    if (string.IsNullOrEmpty(CtrlSysLog._SysLogDate))
                    {
                        CtrlSysLog._SysLogDate = DateTime.Now.ToString("yyyy-MM-dd");
                    }
                    // With a request context the default folder is mapped under the site root.
                    // Without one it comes from the Windows Forms Application.StartupPath, the
                    // executable's folder, whatever the current directory is.
                    if (_context != null)
                    {
                        if (string.IsNullOrEmpty(LogFileName.Trim()))
                        {
                            file = new FileInfo(_context.Server.MapPath("~/#SYS.LOG/SYS.log"));
                        }
                        else
                        {
                            file = new FileInfo(_context.Server.MapPath(LogFileName));
                        }
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(LogFileName.Trim()))
                        {
                            file = new FileInfo(Application.StartupPath + "\\#SYS.LOG/SYS.log");
                        }
                        else
                        {
                            file = new FileInfo(LogFileName);
                        }
                    }
                    // Only the folder of the default path is kept. The file name becomes the day
                    // followed by _SYS.log, for example <site>\#SYS.LOG\<day>_SYS.log, and it is
                    // stored as the shared name for later writes.
                    LogFileName = file.Directory.FullName + "\\" + CtrlSysLog._SysLogDate + "_SYS.log";
                    CtrlSysLog._SysLogFileFullName = LogFileName;
                }
                try
                {
                    // The folder is created on demand, so the log folder does not need to exist
                    // beforehand.
                    if (!Directory.Exists(file.Directory.FullName))
                    {
                        Directory.CreateDirectory(file.Directory.FullName);
                    }
                    // The file is opened in append mode and closed after each entry. Two threads
                    // writing at the same moment take turns on the write lock.
                    lock (CtrlSysLog._WriteLock)
                    using (StreamWriter w = new StreamWriter(LogFileName, true, Encoding.UTF8))
                    {
                        w.Write(entry);
                    }
                    // The sleep comes after the lock is released, so it delays only this thread's
                    // own exit.
                    Thread.Sleep(200);
                }
                catch (Exception ex)
                {
                    // A failure such as a denied path is recorded in the shared ErrorMessage, and
                    // the entry is lost.
                    CtrlSysLog.ErrorMessage = ex.Message;
                }
            }
            /// <summary>
            /// 记录系统操作日志
            /// </summary>
            /// <param name="log">需要记录的日志信息</param>
            /// <remarks>
            /// <para>最后更新日期：2010-12-23</para>
            /// </remarks>
            public void AddSysLog(string log)
            {
                bool HasContext = _context != null;
                string ExecutePath = _context != null ? _context.Request.Url.AbsoluteUri : Application.StartupPath;
                // Each entry opens with a separator line of asterisks.
                StringBuilder b = new StringBuilder("/*******************************************************************************/\r\n");
                // With a context, the header holds only the time and a tab, and the log text
                // continues on the same line. Without a context it adds ExecutePath and a line
                // break.
                if (HasContext)
                    b.Append("--$TIME=" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\t");
                else
                    b.Append("--$TIME=" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\t" + "$ExecutePath=" + ExecutePath + "\r\n");
                b.Append(log);
                // A trailing line break is added here because the writer appends the string
                // unchanged.
                StartWriter(Thread_WriteSysLog, b.ToString() + "\r\n");
            }
            /// <summary>
            /// 记录SQLLOG 线程
            /// </summary>
            /// <param name="log">SQLLOG</param>
            /// <remarks>
            /// <para>最后更新日期：2010-09-09</para>
            /// </remarks>
            void Thread_WriteSqlLog(object log)
            {
                string entry = (string)log;
                if (!CtrlSysLog.EnableSqlLog)
                {
                    return;
                }
                string LogFileName = string.Empty;
                FileInfo file = null;
                // Same resolution as Thread_WriteSysLog, but with the SQL name and day fields and
                // the #SQL.LOG folder. The default ends up as <folder>\<day>_SQL.log.
                if (CtrlSysLog.SqlLogFileFullName.Length > 0)
                {
                    if (DateTime.Now.ToString("yyyy-MM-dd") != CtrlSysLog._SqlLogDate)
                    {
                        CtrlSysLog._SqlLogDate = DateTime.Now.ToString("yyyy-MM-dd");
                        CtrlSysLog._SqlLogFileFullName =
                            new FileInfo(CtrlSysLog._SqlLogFileFullName).Directory.FullName +"\\"+
                            CtrlSysLog._SqlLogDate +"_SQL.log";
                    }
                    LogFileName = CtrlSysLog._SqlLogFileFullName;
                    file = new FileInfo(LogFileName);
                }
                else
                {
                    if (string.IsNullOrEmpty(CtrlSysLog._SqlLogDate))
                    {
                        CtrlSysLog._SqlLogDate = DateTime.Now.ToString("yyyy-MM-dd");
                    }
                    if (_context != null)
                    {
                        // Before the first resolution the context decides the default location:
                        // the site's #SQL.LOG folder, or #SQL.LOG beside the executable.
                        if (string.IsNullOrEmpty(LogFileName.Trim()))
                        {
                            file = new FileInfo(_context.Server.MapPath("~/#SQL.LOG/SQL.log"));
                        }
                        else
                        {
                            file = new FileInfo(_context.Server.MapPath(LogFileName));
                        }
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(LogFileName.Trim()))
                        {
                            file = new FileInfo(Application.StartupPath + "\\#SQL.LOG/SQL.log");
                        }
                        else
                        {
                            file = new FileInfo(LogFileName);
                        }
                    }
                    LogFileName = file.Directory.FullName + "\\" + CtrlSysLog._SqlLogDate + "_SQL.log";
                    // From here on every SQL entry and every end block goes to this shared name
                    // until the day changes.
                    CtrlSysLog._SqlLogFileFullName = LogFileName;
                }
                try
                {
                    if (!Directory.Exists(file.Directory.FullName))
                    {
                        Directory.CreateDirectory(file.Directory.FullName);
                    }
                    // All three writers take the same lock object, so a SQL write also waits for a
                    // system or error SQL write, even though each goes to a different file.
                    lock (CtrlSysLog._WriteLock)
                    using (StreamWriter w = new StreamWriter(LogFileName, true, Encoding.UTF8))
                    {
                        w.Write(entry);
                    }
                    // As in the SYS writer, the sleep falls outside the lock.
                    Thread.Sleep(200);
                }
                catch (Exception ex)
                {
                    CtrlSysLog.ErrorMessage = ex.Message;
                }
            }
            /// <summary>
            /// 记录发生错误时的SQLLOG 线程
            /// </summary>
            /// <param name="log">SQLLOG</param>
            /// <remarks>
            /// <para>最后更新日期：2010-09-09</para>
            /// </remarks>
            void Thread_WriteErrorSqlLog(object log)
            {
                string entry = (string)log;
                if (!CtrlSysLog.EnableSqlLog)
                {
                    return;
                }
                string logFileName = string.Empty;
                FileInfo file = null;
                // Error SQL shares the #SQL.LOG folder with the normal SQL log, but keeps its own
                // day and name fields and writes to <day>_ERRORSQL.log.
                if (CtrlSysLog.ErrorSqlLogFileFullName.Length > 0)
                {
                    if (DateTime.Now.ToString("yyyy-MM-dd") != CtrlSysLog._ErrorSqlLogDate)
                    {
                        CtrlSysLog._ErrorSqlLogDate = DateTime.Now.ToString("yyyy-MM-dd");
                        CtrlSysLog._ErrorSqlLogFileFullName =
                            new FileInfo(CtrlSysLog._ErrorSqlLogFileFullName).Directory.FullName +"\\"+
                            CtrlSysLog._ErrorSqlLogDate +"_ERRORSQL.log";
                    }
                    logFileName = CtrlSysLog._ErrorSqlLogFileFullName;
                    file = new FileInfo(logFileName);
                }
                else
                {
                    if (string.IsNullOrEmpty(CtrlSysLog._ErrorSqlLogDate))
                    {
                        CtrlSysLog._ErrorSqlLogDate = DateTime.Now.ToString("yyyy-MM-dd");
                    }
                    if (_context != null)
                    {
                        if (string.IsNullOrEmpty(logFileName.Trim()))
                        {
                            file = new FileInfo(_context.Server.MapPath("~/#SQL.LOG/ERRORSQL.log"));
                        }
                        else
                        {
                            file = new FileInfo(_context.Server.MapPath(logFileName));
                        }
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(logFileName.Trim()))
                        {
                            file = new FileInfo(Application.StartupPath + "\\#SQL.LOG/ERRORSQL.log");
                        }
                        else
                        {
                            file = new FileInfo(logFileName);
                        }
                    }
                    logFileName = file.Directory.FullName + "\\" + CtrlSysLog._ErrorSqlLogDate + "_ERRORSQL.log";
                    CtrlSysLog._ErrorSqlLogFileFullName = logFileName;
                }
                try
                {
                    if (!Directory.Exists(file.Directory.FullName))
                    {
                        Directory.CreateDirectory(file.Directory.FullName);
                    }
                    // Unlike the other two writers, this one does not sleep after writing.
                    lock (CtrlSysLog._WriteLock)
                    using (StreamWriter w = new StreamWriter(logFileName, true, Encoding.UTF8))
                    {
                        w.Write(entry);
                    }
                }
                catch (Exception ex)
                {
                    // A failed write is recorded in ErrorMessage and the entry is lost.
                    CtrlSysLog.ErrorMessage = ex.Message;
                }
            }
            /// <summary>
            /// 记录SQLLOG
            /// </summary>
            /// <param name="sqlpack">需要记录的SQL信息</param>
            /// <param name="IsErrorSql">是否为发生错误的SQL</param>
            /// <remarks>
            /// <para>最后更新日期：2010-12-23</para>
            /// </remarks>
            public void AddSqlLog(SQLPack sqlpack, bool IsErrorSql)
            {
                bool HasContext = _context != null;
                // This value goes into the header: the full request URL with a context, or the
                // startup folder without one.
                string ExecutePath = _context != null ? _context.Request.Url.AbsoluteUri : Application.StartupPath;
                StringBuilder b = new StringBuilder("/*******************************************************************************/\r\n");
                // The header line is tab separated. With a context it records the user number
                // (NotLogin when that is null or empty), the client address and the URL.
                if (HasContext)
                    b.Append("--$TIME=" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\t" +
                        "$USERID=" + (!string.IsNullOrEmpty(sqlpack.UserSysNo) ? sqlpack.UserSysNo : "NotLogin") + "\t" +
                        "$IP=" + sqlpack.UserHostAddress + "\t" +
                        "$WEBSITE=" + ExecutePath + "\r\n");
                else
                    b.Append("--$TIME=" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\t" + "$ExecutePath=" + ExecutePath + "\r\n");
                // Parameters are written as DECLARE and SET lines ahead of the statement, so the
                // block reads as a T-SQL batch with each parameter declared before the SQL that
                // uses it.
                DBParam p = sqlpack.DBParam;
                if (p != null)
                {
                    if (p.Count > 0)
                    {
                        DbParameter[] ps = p.ToDbParameters();
                        foreach (DbParameter pp in ps)
                        {
                            // A name without a leading @ gets one, so "id" and "@id" both declare
                            // @id.
                            string paramName = pp.ParameterName.StartsWith("@") ? pp.ParameterName : ("@" + pp.ParameterName);
                            switch (pp.DbType)
                            {
                                // The declared length is the length of the value's text, or 1 when
                                // the text is empty. Single quotes are doubled: O'Neil is declared
                                // VARCHAR(6) and set to N'O''Neil'. A DBNull value gives
                                // VARCHAR(1) and SET to NULL. A Boolean is written as text, so
                                // true becomes N'True'.
                                case DbType.AnsiStringFixedLength:
                                case DbType.AnsiString:
                                case DbType.Boolean:
                                    b.Append(string.Format("DECLARE {0} {1}({2})",
                                        paramName,
                                        "VARCHAR",
                                        (pp.Value.ToString().Length == 0 ? 1 : pp.Value.ToString().Length)) +
                                        string.Format(" SET {0} = {1}", paramName, (object.ReferenceEquals(pp.Value, DBNull.Value)) ? "NULL" : ("N'" + pp.Value.ToString().Replace("'", "''") + "'")) +
                                        "\r\n");
                                    break;
                                // Same rules as above, declared as NVARCHAR.
                                case DbType.String:
                                case DbType.StringFixedLength:
                                    b.Append(string.Format("DECLARE {0} {1}({2})",
                                        paramName,
                                        "NVARCHAR",
                                        (pp.Value.ToString().Length == 0 ? 1 : pp.Value.ToString().Length)) +
                                        string.Format(" SET {0} = {1}", paramName, (object.ReferenceEquals(pp.Value, DBNull.Value)) ? "NULL" : ("N'" + pp.Value.ToString().Replace("'", "''") + "'")) +
                                        "\r\n");
                                    break;
                                // The integer kinds map by size to SMALLINT, INT, BIGINT and
                                // TINYINT. Each unsigned kind shares the signed type of the same
                                // width, and values are written unquoted.
                                case DbType.Int16:
                                case DbType.UInt16:
                                    b.Append(string.Format("DECLARE {0} {1}",
                                        paramName,
                                        "SMALLINT") +
                                        string.Format(" SET {0} = {1}", paramName, (object.ReferenceEquals(pp.Value, DBNull.Value)) ? "NULL" : pp.Value.ToString()) +
                                        "\r\n");
                                    break;
                                case DbType.Int32:
                                case DbType.UInt32:
                                    b.Append(string.Format("DECLARE {0} {1}",
                                        paramName,
                                        "INT") +
                                        string.Format(" SET {0} = {1}", paramName, (object.ReferenceEquals(pp.Value, DBNull.Value)) ? "NULL" : pp.Value.ToString()) +
                                        "\r\n");
                                    break;
                                case DbType.Int64:
                                case DbType.UInt64:
                                    b.Append(string.Format("DECLARE {0} {1}",
                                        paramName,
                                        "BIGINT") +
                                        string.Format(" SET {0} = {1}", paramName, (object.ReferenceEquals(pp.Value, DBNull.Value)) ? "NULL" : pp.Value.ToString()) +
                                        "\r\n");
                                    break;
                                case DbType.Byte:
                                case DbType.SByte:
                                    b.Append(string.Format("DECLARE {0} {1}",
                                        paramName,
                                        "TINYINT") +
                                        string.Format(" SET {0} = {1}", paramName, (object.ReferenceEquals(pp.Value, DBNull.Value)) ? "NULL" : pp.Value.ToString()) +
                                        "\r\n");
                                    break;
                                // ToString uses the current culture, so a value such as 1.5 may be
                                // written with a comma as the decimal mark under some cultures.
                                case DbType.Double:
                                case DbType.Single:
                                    b.Append(string.Format("DECLARE {0} {1}",
                                        paramName,
                                        "FLOAT") +
                                        string.Format(" SET {0} = {1}", paramName, (object.ReferenceEquals(pp.Value, DBNull.Value)) ? "NULL" : pp.Value.ToString()) +
                                        "\r\n");
                                    break;
                                // Decimal and Currency both declare MONEY, whatever their
                                // precision.
                                case DbType.Decimal:
                                case DbType.Currency:
                                    b.Append(string.Format("DECLARE {0} {1}",
                                        paramName,
                                        "MONEY") +
                                        string.Format(" SET {0} = {1}", paramName, (object.ReferenceEquals(pp.Value, DBNull.Value)) ? "NULL" : pp.Value.ToString()) +
                                        "\r\n");
                                    break;
                                // All date and time kinds declare DATETIME.
                                case DbType.DateTime:
                                case DbType.Date:
                                case DbType.Time:
                                case DbType.DateTime2:
                                case DbType.DateTimeOffset:
                                    b.Append(string.Format("DECLARE {0} {1}",
                                        paramName,
                                        "DATETIME"));
                                    if (object.ReferenceEquals(pp.Value, DBNull.Value))
                                    {
                                        b.Append(string.Format(" SET {0} = {1}", paramName, "NULL") +
                                        "\r\n");
                                    }
                                    else
                                    {
                                        // Values are written as "yyyy/MM/dd HH:mm:ss", so
                                        // fractions of a second and any offset are dropped. In
                                        // this format "/" is replaced by the current culture's
                                        // date separator.
                                        b.Append(string.Format(" SET {0} = '{1}'", paramName, Convert.ToDateTime(pp.Value).ToString("yyyy/MM/dd HH:mm:ss")) +
                                        "\r\n");
                                    }
                                    break;
                                // Other kinds, such as Guid or binary, get no lines here, so the
                                // statement below may refer to a parameter that the block does not
                                // declare.
                                default:
                                    break;
                            }
                        }
                    }
                }
                // The statement text follows the declarations on its own line.
                b.Append(sqlpack.SQL + "\r\n");
                // The finished block goes to the error file when IsErrorSql is true, and otherwise
                // to the daily SQL file.
                if (!IsErrorSql)
                {
                    StartWriter(Thread_WriteSqlLog, b.ToString());
                }
                else
                {
                    StartWriter(Thread_WriteErrorSqlLog, b.ToString());
                }
            }
            /// <summary>
            /// 为SQLLOG追加区域结束块
            /// </summary>
            /// <param name="comment">SQL执行时间，执行时间为此次SQL语句执行持续时间，以秒为单位</param>
            /// <remarks>
            /// <para>最后更新日期：2010-09-09</para>
            /// </remarks>
            public void AppendEndRegionBlock(string comment)
            {
                // A null or empty execution time writes nothing, so that statement gets no end
                // block.
                if (!string.IsNullOrEmpty(comment))
                {
                    StartWriter(Thread_WriteSqlLog, "--(ExecuteTime=" + comment + ")\r\n");
                }
            }
        }
        #endregion
    }
}
