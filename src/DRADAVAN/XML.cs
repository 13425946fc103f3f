using System;
using System.Xml;

namespace DRADAVAN
{
    public class XML
    {
        //=====================================================================
        /// <summary>
        /// Creates an empty document with no declaration. A DTD path adds a document type naming
        /// theRootName and that path, so the root element must take that name.
        /// </summary>
        /// <param name="theRootName">Name of the document type (the root element).</param>
        /// <param name="theDTD_Path">Document Type Definition Path; empty for none.</param>
        public static XmlDocument XML_CreateDocument(string theRootName, string theDTD_Path)
        {
            XmlDocument TheXmlDocument = new XmlDocument();

            if (theDTD_Path.Length > 0)
            {
                // The DTD is named only, not loaded, so a missing file does not stop the document.
                TheXmlDocument.XmlResolver = null;
                TheXmlDocument.AppendChild(TheXmlDocument.CreateDocumentType(theRootName, null, theDTD_Path, null));
            }

            return TheXmlDocument;
        }
        //=====================================================================
    }
}
