/*
 * Reads single values from an XML file named by path, handing the lookup to XmlFile.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace WELDAZO.Controller
{
    public class CtrlXmlFile
    {
        /// <summary>
        /// A new XmlFile is built for every call, so nothing is kept between lookups.
        /// </summary>
        public static string GetVal(string FilePath, string TagName)
        {
            XmlFile xmlFile = new XmlFile(FilePath);
            return xmlFile.GetConfigByTagName(TagName);
        }
        public static string GetAttr(string FilePath, string TagName, string AttributeName)
        {
            XmlFile xmlFile = new XmlFile(FilePath);
            return xmlFile.GetAttributeValue(TagName, AttributeName);
        }
    }
}
