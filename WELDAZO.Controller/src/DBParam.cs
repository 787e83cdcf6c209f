/*
 * Collects named query parameters for either SQL Server or OLE DB and hands them out as arrays for
 * a command. The kind set in the constructor or through CurrentDBKind decides which provider's
 * parameter class each Add creates. Remove and ToSqlParameters cast the stored objects back to
 * that class, so the kind must stay the same once parameters exist. A null value is stored as
 * DBNull.Value, except in AddBinary.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Data.Common;
using System.Runtime.CompilerServices;

namespace WELDAZO.Controller
{
    public class DBParam
    {
        /// <summary>
        /// Holds SqlParameter or OleDbParameter objects, typed as object so one list serves both
        /// providers.
        /// </summary>
        private List<object> _ParamList;
        private DBKind _CurrentDBKind;
        /// <summary>
        /// A kind other than SqlServer or OleDb creates nothing, and the call adds no parameter.
        /// </summary>
        private void _Add(string ParamName, object ParamValue)
        {
            object objParam = null;

            switch (_CurrentDBKind)
            {
                case DBKind.SqlServer:
                    objParam = new SqlParameter(ParamName, ParamValue == null ? DBNull.Value : ParamValue);
                    break;

                case DBKind.OleDb:
                    objParam = new OleDbParameter(ParamName, ParamValue == null ? DBNull.Value : ParamValue);
                    break;
            }

            if (null != _ParamList && null != objParam)
            {
                _ParamList.Add(objParam);
            }
        }

        /// <summary>
        /// Same as the other _Add, but sets DbType explicitly instead of leaving the provider to
        /// infer it from the value.
        /// </summary>
        private void _Add(string ParamName, object ParamValue, DbType ParamType)
        {
            object objParam = null;

            switch (_CurrentDBKind)
            {
                case DBKind.SqlServer:
                    SqlParameter sqlParam = new SqlParameter(ParamName, ParamValue == null ? DBNull.Value : ParamValue);
                    sqlParam.DbType = ParamType;
                    objParam = sqlParam;
                    break;

                case DBKind.OleDb:
                    OleDbParameter oleParam = new OleDbParameter(ParamName, ParamValue == null ? DBNull.Value : ParamValue);
                    oleParam.DbType = ParamType;
                    objParam = oleParam;
                    break;
            }

            if (null != _ParamList && null != objParam)
            {
                _ParamList.Add(objParam);
            }
        }

        /// <summary>
        /// Only SQL Server gets a binary parameter; for any other kind nothing is added. The value
        /// is passed as is, so null is not turned into DBNull.Value.
        /// </summary>
        private void _AddBinary(string ParamName, object ParamValue)
        {
            object objParam = null;
            switch (_CurrentDBKind)
            {
                case DBKind.SqlServer:
                    SqlParameter sqlParam = new SqlParameter(ParamName, ParamValue);
                    sqlParam.DbType = DbType.Binary;
                    objParam = sqlParam;
                    break;
            }

            if (null != _ParamList && null != objParam)
            {
                _ParamList.Add(objParam);
            }
        }

        /// <summary>
        /// Removes only the first parameter whose name matches exactly, case included, and an
        /// unknown name leaves the list unchanged. The cast follows the current kind, so entries
        /// created under another kind make it throw InvalidCastException.
        /// </summary>
        private void _Remove(string ParamName)
        {
            for (int Idx = 0; Idx < _ParamList.Count; Idx++)
            {
                switch (_CurrentDBKind)
                {
                    case DBKind.SqlServer:
                        if (((SqlParameter)_ParamList[Idx]).ParameterName == ParamName)
                        {
                            _ParamList.Remove(_ParamList[Idx]);
                            return;
                        }
                        break;

                    case DBKind.OleDb:
                        if (((OleDbParameter)_ParamList[Idx]).ParameterName == ParamName)
                        {
                            _ParamList.Remove(_ParamList[Idx]);
                            return;
                        }
                        break;

                    default:
                        return;
                }
            }
        }

        #region Properties
        public DBKind CurrentDBKind
        {
            get
            {
                return _CurrentDBKind;
            }
            set
            {
                _CurrentDBKind = value;
            }
        }
        public int Count
        {
            get
            {
                return this._ParamList.Count;
            }
        }
        #endregion Properties

        public DBParam()
        {
            _CurrentDBKind = DBKind.SqlServer;
            this.CreateList();
        }
        public DBParam(DBKind dbKind)
        {
            _CurrentDBKind = dbKind;
            this.CreateList();
        }
        /// <summary>
        /// This constructor does not set the kind, so the field keeps the default value of DBKind
        /// when Add runs.
        /// </summary>
        public DBParam(string ParaName, object ParaValue)
        {
            this.CreateList();
            this.Add(ParaName, ParaValue);
        }

        private void CreateList()
        {
            _ParamList = new List<object>();
        }

        public void Add(string ParamName, object ParamValue)
        {
            this._Add(ParamName, ParamValue);
        }
        /// <summary>
        /// Maps the CLR type by its Name to a DbType; for example, typeof(int) has Name Int32 and
        /// gives DbType.Int32. Char maps to String and TimeSpan to DateTime. Any name not listed,
        /// such as Guid or Byte[], falls back to DbType.String, and a null ParamType throws.
        /// </summary>
        public void Add(string ParamName, object ParamValue, Type ParamType)
        {
            DbType dbType = DbType.String;

            switch (ParamType.Name)
            {
                case "Boolean":
                    dbType = DbType.Boolean;
                    break;
                case "Byte":
                    dbType = DbType.Byte;
                    break;
                case "Char":
                    dbType = DbType.String;
                    break;
                case "DateTime":
                    dbType = DbType.DateTime;
                    break;
                case "Decimal":
                    dbType = DbType.Decimal;
                    break;
                case "Double":
                    dbType = DbType.Double;
                    break;
                case "Int16":
                    dbType = DbType.Int16;
                    break;
                case "Int32":
                    dbType = DbType.Int32;
                    break;
                case "Int64":
                    dbType = DbType.Int64;
                    break;
                case "SByte":
                    dbType = DbType.SByte;
                    break;
                case "Single":
                    dbType = DbType.Single;
                    break;
                case "String":
                    dbType = DbType.String;
                    break;
                case "TimeSpan":
                    dbType = DbType.DateTime;
                    break;
                case "UInt16":
                    dbType = DbType.UInt16;
                    break;
                case "UInt32":
                    dbType = DbType.UInt32;
                    break;
                case "UInt64":
                    dbType = DbType.UInt64;
                    break;
            }

            this._Add(ParamName, ParamValue, dbType);
        }

        /// <summary>
        /// Being protected internal, it is callable only from this assembly and from derived
        /// classes.
        /// </summary>
        protected internal void AddBinary(string ParamName, object ParamValue)
        {
            this._AddBinary(ParamName, ParamValue);
        }

        public void Remove(string ParamName)
        {
            this._Remove(ParamName);
        }
        public void Remove(Enum ParamName)
        {
            this._Remove(ParamName.ToString());
        }
        public void Clear()
        {
            _ParamList.Clear();
        }
        /// <summary>
        /// Both provider classes derive from DbParameter, so this cast works for either kind. The
        /// array holds the same parameter objects as the list, in insertion order.
        /// </summary>
        public DbParameter[] ToDbParameters()
        {
            DbParameter[] dbParamList;

            dbParamList = new DbParameter[_ParamList.Count];
            for (int Idx = 0; Idx <= _ParamList.Count - 1; Idx++)
            {
                dbParamList[Idx] = (DbParameter)_ParamList[Idx];
            }

            return dbParamList;
        }
        /// <summary>
        /// Works only when every stored parameter is a SqlParameter; an OleDb entry makes the cast
        /// throw InvalidCastException.
        /// </summary>
        public SqlParameter[] ToSqlParameters()
        {
            SqlParameter[] sqlParamList = new SqlParameter[_ParamList.Count];
            for (int idx = 0; idx <= sqlParamList.Length - 1; idx++)
            {
                sqlParamList[idx] = (SqlParameter)_ParamList[idx];
            }
            return sqlParamList;
        }
    }
}
