/*
 * Builds flat JSON object text from key/value pairs added one at a time. Add stores the pairs in a
 * dictionary. ToString writes each pair as "key":value, with the value produced by GetVal, and
 * joins the pairs through a StringOf created with a comma.
 */
using System;
using System.Collections.Generic;
using System.Web;

namespace WELDAZO.Controller
{
    /// <summary>
    /// Object to JSON service.
    /// </summary>
    public class JSONObject
    {
        private Dictionary<string, Object> _pairs = null;

        public JSONObject()
        {
            this._pairs = new Dictionary<string, Object>();
        }
        /// <summary>
        /// add your data row.
        /// </summary>
        /// <param name="key">string:key value.</param>
        /// <param name="value">object:data</param>
        public void Add(string key, object value)
        {
            // Dictionary.Add throws ArgumentException for a key that was already added, so each
            // key can appear once.
            _pairs.Add(key, value);
        }
        #region ToString
        public override string ToString()
        {
            StringOf s = new StringOf(",");
            foreach (KeyValuePair<string, Object> pair in _pairs)
            {
                // Keys are put between quotes as they are, with no escaping.
                s.Add(String.Format("\"{0}\":{1}", pair.Key, GetVal(pair.Value)));
            }
            return "{" + s.ToStringOf() + "}";
        }

        #endregion
        /// <summary>
        /// Only the ten integer and floating-point types checked below are written bare. Any other
        /// value, including decimal, bool and DateTime, becomes a quoted string that is URL-encoded
        /// twice, with '+' turned into %20 in between. For example, "a b" becomes "a+b", then
        /// "a%20b", then "a%2520b", so a reader must decode twice. A null value throws at
        /// val.GetType().
        /// </summary>
        private string GetVal(Object val)
        {
            byte TmpDataType = 0;

            if (ReferenceEquals(val.GetType(), typeof(Int16)))
                TmpDataType = 1;
            else if (ReferenceEquals(val.GetType(), typeof(Int32)))
                TmpDataType = 1;
            else if (ReferenceEquals(val.GetType(), typeof(Int64)))
                TmpDataType = 1;
            else if (ReferenceEquals(val.GetType(), typeof(Double)))
                TmpDataType = 1;
            else if (ReferenceEquals(val.GetType(), typeof(Byte)))
                TmpDataType = 1;
            else if (ReferenceEquals(val.GetType(), typeof(Single)))
                TmpDataType = 1;
            else if (ReferenceEquals(val.GetType(), typeof(SByte)))
                TmpDataType = 1;
            else if (ReferenceEquals(val.GetType(), typeof(UInt16)))
                TmpDataType = 1;
            else if (ReferenceEquals(val.GetType(), typeof(UInt32)))
                TmpDataType = 1;
            else if (ReferenceEquals(val.GetType(), typeof(UInt64)))
                TmpDataType = 1;

            if (TmpDataType == 1)
            {
                return val.ToString();
            }
            else
            {
                return String.Format("\"{0}\"",
                    HttpUtility.UrlEncode(HttpUtility.UrlEncode(val.ToString()).Replace("+", "%20")));
            }
        }
    }
}
