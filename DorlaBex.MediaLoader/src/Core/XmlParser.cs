using System.IO;
using System.Xml;
using System.Xml.XPath;

namespace DorlaBex.MediaLoader.Core
{
    public sealed class XmlParser
    {
        private string xmlFilePath;

        public XmlParser(string xmlFilePath)
        {
            this.xmlFilePath = xmlFilePath;
        }

        /// <summary>
        /// Returns an empty string when the file or its folder does not exist. Other failures still
        /// throw, such as malformed XML.
        /// </summary>
        public string ReadXmlElement(string xmlPath)
        {
            string xmlContent = string.Empty;

            try
            {
                using (XmlReader tmpReader = XmlReader.Create(xmlFilePath))
                {
                    var doc = new XPathDocument(tmpReader);
                    XPathNavigator docNav = doc.CreateNavigator();
                    // The result is null when the path matches nothing, and the next line then
                    // throws.
                    docNav = docNav.SelectSingleNode(xmlPath);
                    xmlContent = docNav.TypedValue.ToString();
                }
            }
            catch (FileNotFoundException)
            {
            }
            catch (DirectoryNotFoundException)
            {
            }

            return xmlContent;
        }

    }
}
