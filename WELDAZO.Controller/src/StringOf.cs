/*
 * Collects strings in order and joins them with a fixed separator, refusing values that contain
 * the separator so each separator in the output marks an item boundary; duplicates can be kept or
 * silently dropped. The list can be trimmed, cleared or reversed before joining.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;


namespace WELDAZO.Controller
{
    public class StringOf
    {
        string _separator = string.Empty;
        /// <summary>
        /// Duplicates are kept unless the two-argument constructor passes false.
        /// </summary>
        bool allowRepeat = true;
        List<string> _list = new List<string>();

        /// <summary>
        /// 計數
        /// </summary>
        public int Count
        {
            get
            {
                return _list.Count;
            }
        }

        /// <summary>
        /// 實例化時設定字串連接符號
        /// </summary>
        /// <param name="symbol"></param>
        public StringOf(string symbol)
        {
            _separator = symbol;
            
        }

        /// <summary>
        /// 實例化時設定字串連接符號與是否允許重複
        /// </summary>
        /// <param name="symbol"></param>
        /// <param name="IsAllowRepeat"></param>
        public StringOf(string symbol, bool IsAllowRepeat)
        {
            _separator = symbol;
            allowRepeat = IsAllowRepeat;
        }

        /// <summary>
        /// 加入字串
        /// </summary>
        /// <param name="value"></param>
        public void Add(string value)
        {
            // A null value throws NullReferenceException here, and with an empty separator IndexOf
            // returns 0, so every Add throws.
            if (value.IndexOf(_separator) > -1)
                throw new Exception(string.Format("加入的字串不可包含 '{0}' 字元。", _separator));
            if (_list.Contains(value)) //檢查重複
            {
                if(!allowRepeat) //如果不容許重複就不加入
                {
                    return;
                }
            }
            _list.Add(value);
        }

        /// <summary>
        /// 移除字串
        /// </summary>
        /// <param name="value"></param>
        public void Remove(string value)
        {
            // Removes every copy and keeps the order of the rest: [a, b, a] minus a leaves [b].
            if (_list.Count > 0)
            {
                if (_list.Contains(value))
                {
                    string[] ss = new string[_list.Count];
                    _list.CopyTo(ss);
                    _list.Clear();
                    foreach (string m in ss)
                    {
                        if (m != value)
                        {
                            _list.Add(m);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 清除
        /// </summary>
        public void Clear()
        {
            _list.Clear();
        }

        /// <summary>
        /// 反轉
        /// </summary>
        public void Reverse()
        {
            _list.Reverse();
        }

        /// <summary>
        /// 轉換為字串輸出，可直接字串操作
        /// </summary>
        /// <returns></returns>
        public string ToStringOf()
        {
            // With separator "_" and items app and x.aspx this gives app_x.aspx; an empty list
            // gives an empty string.
            return string.Join(_separator, _list.ToArray());
        }

        /// <summary>
        /// 轉換為字串輸出，可直接字串操作
        /// </summary>
        /// <returns></returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override string ToString()
        {
            // Forwards to ToStringOf, so string concatenation and formatting produce the joined
            // text.
            return ToStringOf();
        }

    }
}
