/*
 * Collects JSONObject items in the order they are added and renders them as JSON array text built
 * from each item's own ToString output.
 */
using System.Collections.Generic;
using System.Linq;

namespace WELDAZO.Controller
{
    public class JSONArray
    {
        private List<JSONObject> list = null;
        public JSONArray()
        {
            list = new List<JSONObject>();
        }
        public void Add(JSONObject obj)
        {
            list.Add(obj);
        }
        public override string ToString()
        {
            List<string> res = new List<string>();
            foreach (JSONObject j in list)
            {
                res.Add(j.ToString());
            }
            // Items are joined with commas and no spaces; an empty list renders as "[]".
            return "[" + string.Join(",", res.ToArray()) + "]";
        }
    }
}
