using System.Data.SqlClient;
using System.Text;

namespace WELDAZO.Controller
{
    /// <summary>
    /// 腳本主體
    /// </summary>
    public class SQLScript
    {
        private StringBuilder sb = new StringBuilder(); //預存區

        #region _Descript
        private string _description = string.Empty;

        /// <summary>
        /// [叙述]腳本描述
        /// </summary>
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }
        #endregion
        #region _callname
        private string _callname = string.Empty;

        /// <summary>
        /// [引用]呼叫名稱
        /// </summary>
        public string CallerName
        {
            get { return _callname; }
            set { _callname = value; }
        }
        #endregion
        #region _authorname
        private string _authorname = string.Empty;

        /// <summary>
        /// [作者]作者名稱
        /// </summary>
        public string AuthorName
        {
            get { return _authorname; }
            set { _authorname = value; }
        }
        #endregion
        #region _edition
        private string _edition = string.Empty;

        /// <summary>
        /// [版本]作者版本
        /// </summary>
        public string Edition
        {
            get { return _edition; }
            set { _edition = value; }
        }
        #endregion
        #region SQL
        /// <summary>
        /// Sql指令
        /// </summary>
        public string SQL
        {
            get
            {
                // With no SQL appended, the result is empty even when the header fields are set.
                if (sb.Length > 0)
                {
                    string ReturnString = string.Empty;

                    // The header comments come first. When Description is set, a matching END
                    // comment closes the script after the body.
                    if (!string.IsNullOrEmpty(_description))
                    {
                        ReturnString = "--Descript:" + _description + " (BEGIN)\r\n";
                    }
                    if (!string.IsNullOrEmpty(_callname))
                    {
                        ReturnString = ReturnString + "--Caller:" + _callname + "\r\n";
                    }
                    if (!string.IsNullOrEmpty(_authorname))
                    {
                        ReturnString = ReturnString + "--Author:" + _authorname + "\r\n";
                    }
                    if (!string.IsNullOrEmpty(_edition))
                    {
                        ReturnString = ReturnString + "--Edition:" + _edition + "\r\n";
                    }

                    ReturnString += sb.ToString();

                    if (!string.IsNullOrEmpty(_description))
                    {
                        // No newline follows the END comment; AppendSQLScript adds one after
                        // the whole text, so SQL appended later is not inside the comment.
                        ReturnString = ReturnString + "--Descript:" + _description + " (END)";
                    }

                    return ReturnString;
                }
                return string.Empty;

            }
            // The setter appends instead of replacing. Each assignment adds text separated by a
            // newline, and the reader also gets the header comments back, so assigning the read
            // value back duplicates them.
            set
            {
                if (this._EnableSpaceChar)
                {
                    sb.Append(sb.Length == 0 ? value : " \r\n" + value);
                }
                else
                {
                    sb.Append(sb.Length == 0 ? value : "\r\n" + value);
                }
            }
        }
        #endregion
        #region _EnableSpaceChar
        private bool _EnableSpaceChar = true;

        /// <summary>
        /// 是否自動增加一個空白字串在兩個附加的SQL腳本之間<para>true是(預設)/false否</para>
        /// </summary>
        public bool EnableSpaceChar
        {
            get { return _EnableSpaceChar; }
            set { _EnableSpaceChar = value; }
        }
        #endregion

        //方法

        public SQLScript(){}

        /// <summary>
        /// 腳本主體
        /// </summary>
        /// <param name="Description">[叙述]腳本描述</param>
        public SQLScript(string Description)
        {
            _description = Description;
        }
        /// <summary>
        /// 腳本主體
        /// </summary>
        /// <param name="Descript">[叙述]腳本描述</param>
        /// <param name="CallerName">[引用]呼叫名稱</param>
        /// <param name="AuthorName">[作者]作者名稱</param>
        /// <param name="Edition">[版本]版本號碼</param>
        public SQLScript(string Descript, string CallerName, string AuthorName, string Edition)
        {
            _description = Descript;
            _callname = CallerName;
            _authorname = AuthorName;
            _edition = Edition;
        }


        /// <summary>
        /// 追加腳本
        /// </summary>
        /// <param name="SQL">Sql指令</param>
        public void Append(string SQL)
        {
            // Append always adds a trailing space and a newline, whatever EnableSpaceChar is set
            // to.
            sb.Append(SQL + " \r\n");
        }

        /// <summary>
        /// 附加SQLScript
        /// </summary>
        /// <param name="obj">WELDAZO.Controller.SQLScript</param>
        public void AppendSQLScript(SQLScript obj)
        {
            // Takes the other script's SQL text, including its header and END comments, then a
            // newline, so what is appended next starts on a line of its own.
            sb.Append((_EnableSpaceChar ? " " : string.Empty) + obj.SQL + "\r\n");
        }

        /// <summary>
        /// 清空腳本
        /// </summary>
        public void Clear()
        {
            if (sb.Length > 0)
            {
                sb.Remove(0, sb.Length);
            }
        }

        /// <summary>
        /// 回傳Sql指令
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return SQL;
        }



    }
}
