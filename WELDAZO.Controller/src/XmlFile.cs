/*
 * Reads single values from one XML file, reloading it on every call. It returns an empty string
 * when the file, tag or attribute can't be read.
 */
using System.Xml;

namespace WELDAZO.Controller
{
    public class XmlFile
    {
        string ConfigFilePath = string.Empty;

        public XmlFile(string FilePath)
        {
            ConfigFilePath = FilePath;
        }

        public string GetConfigByTagName(string TagName)
        {
            XmlDocument xdocObj = new XmlDocument();
            // With no resolver, external DTDs and entities referenced by the file are not fetched.
            xdocObj.XmlResolver = null;
            try
            {
                xdocObj.Load(ConfigFilePath);
                // Only the first element with that tag name counts; a missing tag makes Item(0)
                // null, and the exception falls into the catch.
                return xdocObj.GetElementsByTagName(TagName).Item(0).InnerText;
            }
            catch
            {
                return string.Empty;
            }
        }

        public string GetAttributeValue(string TagName, string AttributeName)
        {
            XmlDocument xdocObj = new XmlDocument();
            xdocObj.XmlResolver = null;
            try
            {
                xdocObj.Load(ConfigFilePath);
                return xdocObj.GetElementsByTagName(TagName).Item(0).Attributes[AttributeName].InnerText;
            }
            catch
            {
                return string.Empty;
            }
        }
    }
}
