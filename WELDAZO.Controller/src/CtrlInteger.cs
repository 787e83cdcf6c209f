/*
 * Set difference over integer lists and arrays. Each FindNotIn overload walks the first collection
 * in order and keeps every value that the second does not contain, so the order and duplicates of
 * the first survive. For example, a = {1, 2, 2, 3} and b = {2} give {1, 3}.
 */
using System;
using System.Collections.Generic;

namespace WELDAZO.Controller
{
    public class CtrlInteger
    {
        /// <summary> 
        /// 从第一个数组剔除在第二个数组中存在的值，并返回剩余的值 
        /// </summary> 
        /// <param name="a">数组 a</param> 
        /// <param name="b">数组 b</param> 
        /// <returns>返回剔除b后剩余的a数组的值</returns> 
        public static int[] FindNotIn(List<int> a, List<int> b)
        {
            List<int> r = new List<int>();
            foreach (int v in a)
            {
                // Contains scans b from the start for each value of a, so the cost grows with the
                // product of both lengths. An empty b keeps all of a.
                if (!b.Contains(v))
                {
                    r.Add(v);
                }
            }
            return r.ToArray();
        }
        public static short[] FindNotIn(List<short> a, List<short> b)
        {
            List<short> r = new List<short>();
            foreach (short v in a)
            {
                if (!b.Contains(v))
                {
                    r.Add(v);
                }
            }
            return r.ToArray();
        }
        /// <summary> 
        /// 从第一个数组剔除在第二个数组中存在的值，并返回剩余的值 
        /// </summary> 
        /// <param name="a">数组 a</param> 
        /// <param name="b">数组 b</param> 
        /// <returns>返回剔除b后剩余的a数组的值</returns> 
        public static int[] FindNotIn(int[] a, int[] b)
        {
            List<int> r = new List<int>();
            List<int> cc = new List<int>();
            // The array b is copied into a list, and the lookup below searches that copy.
            cc.AddRange(b);
            foreach (int v in a)
            {
                if (!cc.Contains(v))
                {
                    r.Add(v);
                }
            }
            return r.ToArray();
        }
    }
}
