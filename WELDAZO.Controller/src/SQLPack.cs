/*
 * Pairs an SQL text with a DBParam and two user-context strings. Each value is held as it was set,
 * without checks.
 */
namespace WELDAZO.Controller
{
    public class SQLPack
    {
        private string prog;
        private DBParam dbp;

        public string SQL
        {
            get { return prog; }
            set { prog = value; }
        }

        public DBParam DBParam
        {
            get { return dbp; }
        }

        public SQLPack()
        {
            // A new DBParam is created here, so the DBParam property is not null after this
            // constructor.
            dbp = new DBParam();
        }

        /// <summary>
        /// This constructor leaves DBParam null; the other two provide one. Code that uses a pack
        /// built this way must not read DBParam as if it were set.
        /// </summary>
        public SQLPack(string sql)
        {
            this.SQL = sql;
        }

        public SQLPack(string _sql, DBParam _dbp)
        {
            this.SQL = _sql;
            this.dbp = _dbp;
        }

        /// <summary>
        /// 當要對 資料庫端 下達 session 連線設定及 context_info 指令時需使用
        /// </summary>
        public string UserSysNo
        {
            get
            {
                return _UserSysNo;
            }
            set
            {
                _UserSysNo = value;
            }
        }

        /// <summary>
        /// 當要對 資料庫端 下達 session 連線設定及 context_info 指令時需使用
        /// </summary>
        public string UserHostAddress
        {
            get
            {
                return _UserHostAddress;
            }
            set
            {
                _UserHostAddress = value;
            }
        }

        private string _UserSysNo;
        private string _UserHostAddress;
    }
}
