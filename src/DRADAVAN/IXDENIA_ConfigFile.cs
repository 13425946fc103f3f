using System;
using System.IO;
using System.Xml;

namespace DRADAVAN
{

	public class StringVector
	{
	
		// Holds an array of strings.
		private string[] m_StringVector;
		
		public StringVector(int theVectorLength)
		{
			// Every entry starts as null until it is set.
			m_StringVector = new string[theVectorLength];
		}
		
		public StringVector(params string[] theItems)
		{
		int i;

			// The items are copied into a new array, so later changes to the caller's array do not
			// reach this vector.
			m_StringVector = new string[theItems.Length];
			i = 0;
			while(i <= theItems.GetUpperBound(0))
			{
				m_StringVector[i] = theItems[i];
				i++;
			}
		}

		
		
		public string[] Vector
		{
			get { return m_StringVector; }
			set { m_StringVector = value; }
		}
		

		/* ToString -
		 *
		 * The string will end up looking like this:
		 * 
		 * {[0]=Data1,[1]=Data2}
		 * 
		 */
		public override string ToString()
		{
		string theReturnString;
		
			theReturnString = "";
			// This is with the "[0]=Data1,[1]=Data2", this
			// is the canonical method for storing/passing the
			// string in communications between a Client and Server.
			
			theReturnString = theReturnString + "{";
			
			int i = 0;
			// For an empty vector GetUpperBound(0) is -1, so the result is "{}". For the items "a"
			// and "b" it is "{[0]=a,[1]=b}".
			while(i <= m_StringVector.GetUpperBound(0))
			{
				if(i > 0)
					theReturnString = theReturnString + ",";
				theReturnString = theReturnString + String.Format("[{0}]={1}",i,m_StringVector[i]);
				i++;
			}
			theReturnString = theReturnString + "}";
			
			return theReturnString;
		}
		
	}
	
	/* XmlConfigFile
	 *
	 * Reads and writes parameters, grouped in sections, in an XML file.
	 */
	internal class XmlConfigFile
	{
		
	private const string c_DefaultFilename = "config.xml";
	private const string c_DocumentElement = "Parameters";
	private const string c_SectionElement = "Section";
	private const string c_SubSectionElement = "Parameter";
	private const string c_SectionNameAttribute = "Name";
	private const string c_SubSectionNameAttribute = "Name";
	private const string c_FileCreatedComment = "File Created: ";
	private const string c_FileChangedComment = "File Changed: ";
	private const string c_SectionCreatedComment = "Section Changed: ";
	private const string c_SectionChangedComment = "Section Changed: ";
	private const string c_SubSectionCreatedComment = "Parameter Changed: ";
	private const string c_SubSectionChangedComment = "Parameter Changed: ";
	private const int c_ArraySize = 1000;
	
	private string m_Filename;
	private XmlDocument m_XmlDocument;
	private XmlNamespaceManager m_XmlNamespaceManager;
	private string[] m_SectionList;
	private int iSection;
	private string[] m_KeyList;
	private int iKey;
		
		
	// Filename -
	// 
	// This is the nminal filename of the XML data file, including the extension.
	public string Filename
	{
		get { return m_Filename; }
		set { m_Filename = value; }
	}
		
		
	// Constructors
    public XmlConfigFile()
    {
    	Initialize();
	}
		
    public XmlConfigFile(string theFilename)
    {
    	Initialize();
    	this.Filename = theFilename;
    }
		
    // Initialize -
	// 
	// This function initializes all of the values of the class member
	// contained in the instance.
	private void Initialize()
	{

		m_Filename = "";
		m_XmlDocument = null;
		m_XmlNamespaceManager = null;
		ResetSectionAndKeyLists();
	}
		
		
    // ResetSectionAndKeyLists -
	// 
	// This function resets all of the variables associated with
	// navigating through the XML file, finding the Sections and
	// Parameters.
	private void ResetSectionAndKeyLists()
	{
		// Fresh arrays are allocated, so lists from a previous walk are not reused.
		m_KeyList = new string[c_ArraySize];
		m_SectionList = new string[c_ArraySize];
		iSection = 0;
		iKey = 0;
	}
		
		
		
	// Load -
	//
	// This function loads the XML document from the file.
	public void Load()
	{
	
		// Only the first call loads. Later calls keep the document in memory, and Create replaces
		// it. When the file is missing, the document stays empty and GetParameter returns "".
		if(m_XmlDocument == null)
		{
			m_XmlDocument = new XmlDocument();

			if(Filename.Length <= 0)
			{
				Filename = c_DefaultFilename;
			}
			
			if(System.IO.File.Exists(Filename))
			{
				m_XmlDocument.Load(Filename);
			}
		}
	}
		
		
	// RemoveOldChangedComments(m_XmlDocument) -
	//
	// For some reason, now putting in these "Changed" comments
	// takes up a large amount of the file.  I believe this is
	// due to the fact that we are re-creating it as a string
	// more and more each time.  So, this process will remove them.
	private void RemoveOldChangedComments(XmlDocument theXmlDocument)
	{
	XmlNode theXmlNode;
	
		int m = 0;
		while(m < m_XmlDocument.ChildNodes.Count)
		{

			theXmlNode = m_XmlDocument.ChildNodes[m];
				
			if(theXmlNode.NodeType == XmlNodeType.Comment)
				if(theXmlNode.Value.Contains(c_FileChangedComment))
				{
					m_XmlDocument.RemoveChild(theXmlNode);
					// Removing a node shifts the later indexes, so the scan restarts from the
					// first child. Only top-level comments holding "File Changed: " go, so the
					// "File Created: " comment stays.
					m = 0;
				}
				else
					m++;
			else
				m++;
		}
	}
		
		
	// Save -
	//
	// This function writes the XmlDocument out to the current Filename.
	public void Save()
	{
	XmlNode theXmlNode;
	string theTimestampAsString;
	DateTime theNow = DateTime.Now;
	
		// Built from the current culture's short date and time, so the comment text changes with
		// the machine's regional settings.
		theTimestampAsString = theNow.ToShortDateString() + " " + theNow.ToShortTimeString();
		if(m_XmlDocument != null)
		{
			// Save never creates the file. Only Create writes a file that does not exist yet.
			if(System.IO.File.Exists(Filename))
			{
		
				// Old "File Changed" comments are cleared before the new one is added, so a saved
				// file keeps only one of them.
				RemoveOldChangedComments(m_XmlDocument);
				
				// Create a new comment.
				theXmlNode = m_XmlDocument.CreateComment(c_FileChangedComment + theTimestampAsString);
		
				// Append the comment to the end of the document.
				m_XmlDocument.AppendChild(theXmlNode);
				
				m_XmlDocument.Save(Filename);
			}
		}
	}
	

	// GetParameter -
	//
	// This function extracts the parameter from the currently loaded
	// m_XmlDocument file, uingt the searching hierarchy of 
	// "Section" --> "Parameter".  Note that the entire file is loaded,
	// we aren't actually searching the XML file itself.
	// The loading of the entire file into memory is the only way that
	// we can edit it (again, both from this library, and past versions
	// of it).
	public string GetParameter(string theSectionName, string theParameterName)
	{
		
		if(m_XmlDocument != null) 
		{
			string theXPath = "/Parameters/Section[@Name=\"" + theSectionName + "\"]/Parameter[@Name=\"" + theParameterName + "\"]";
			XmlNode theNode = m_XmlDocument.SelectSingleNode(theXPath);
			if(theNode != null) 
				return theNode.InnerText;
			else 
				return "";
		}
		else
		{	
			return "";
		}
	}
	

	// SetParameter(Section, Key, Value)
	public void SetParameter(string theSectionName, string theParameterName, string theParameterValue)
	{
	string theXPath;
	XmlNode theXmlSectionNode;
	XmlElement theXmlSectionElement;
	XmlElement theXmlKeyElement;
	string theTimestampAsString;
	DateTime theNow = DateTime.Now;
		
		theTimestampAsString = theNow.ToShortDateString() + " " + theNow.ToShortTimeString();
		if(m_XmlDocument != null)
		{
			
			// Search for the "Parameter"
			theXPath = "/Parameters/Section[@Name=\"" + theSectionName + "\"]/Parameter[@Name=\"" + theParameterName + "\"]";
			theXmlKeyElement = (XmlElement) m_XmlDocument.SelectSingleNode(theXPath);
			
			if(theXmlKeyElement != null)
			{
				
				// If the value is zero length, we 
				// delete the key and value pair.  The section
				// is removed too when it has no children left.
				if(theParameterValue.Length <= 0)
				{
				XmlElement theParentElement;
				
					theParentElement = (XmlElement) theXmlKeyElement.ParentNode;
					theParentElement.RemoveChild(theXmlKeyElement);
					// Removing the last parameter of a section also removes the section, so later
					// lookups of that section return nothing.
					if(! theParentElement.HasChildNodes)
					{
						theParentElement.ParentNode.RemoveChild(theParentElement);
					}
				}
				else
				{
				
					// Set its value.
					theXmlKeyElement.InnerText = theParameterValue;

				}
			}
			else
			{
				
				// Search for the "Section"
				theXPath = "/Parameters/Section[@Name=\"" + theSectionName + "\"]";
				theXmlSectionElement = (XmlElement) m_XmlDocument.SelectSingleNode(theXPath);
				
				if(theXmlSectionElement != null)
				{
					// The section element exits.
					theXmlKeyElement = m_XmlDocument.CreateElement(c_SubSectionElement);
					theXmlKeyElement.SetAttribute(c_SubSectionNameAttribute, theParameterName);
					theXmlSectionElement.AppendChild(theXmlKeyElement);
					theXmlKeyElement.InnerText = theParameterValue;
				}
				else
				{
					// Neither the section, nor the parameter exist.
					theXmlSectionNode = m_XmlDocument.DocumentElement;
					// A document loaded from no file is empty: its "Parameters" root is made here.
					if(theXmlSectionNode == null)
						theXmlSectionNode = m_XmlDocument.AppendChild(m_XmlDocument.CreateElement(c_DocumentElement));
					theXmlSectionElement = m_XmlDocument.CreateElement(c_SectionElement);
					theXmlSectionElement.SetAttribute(c_SectionNameAttribute, theSectionName);
					theXmlSectionNode.AppendChild(theXmlSectionElement);
					theXmlKeyElement = m_XmlDocument.CreateElement(c_SubSectionElement);
					theXmlKeyElement.SetAttribute(c_SubSectionNameAttribute, theParameterName);
					theXmlSectionElement.AppendChild(theXmlKeyElement);
					theXmlKeyElement.InnerText = theParameterValue;
				}
			}

		}
		
	}
	
	
	// Create -
	//
	// This function create a bare bones version of a parameter XML file.
	public void Create()
	{
	XmlDeclaration xmldecl;
	XmlNode root;
	XmlNode theXmlNode;
	string ns;
	string version;
	string encoding;
	string standalone;
	string theTimestampAsString;
	DateTime theNow = DateTime.Now;

		theTimestampAsString = theNow.ToShortDateString() + " " + theNow.ToShortTimeString();
		
		if(Filename.Length <= 0)
		{
			Filename = c_DefaultFilename;
		}
	
		ns = "ixdenia-parameters";
		
		// Create our document object tree.
		m_XmlDocument = new XmlDocument();
		// The namespace is given to the root element here and then stripped by RemoveXmlns, so the
		// saved root carries no xmlns attribute.
		m_XmlNamespaceManager = new XmlNamespaceManager(m_XmlDocument.NameTable);

		// Create the xml declaration.
		version = "1.0";
		// The declaration names this encoding, and XmlDocument.Save writes the file in it.
		encoding = "iso-8859-1";
		standalone = "";
		xmldecl = m_XmlDocument.CreateXmlDeclaration(version, encoding, standalone);
		m_XmlDocument.PrependChild(xmldecl);

		// Create a new comment.
		theXmlNode = m_XmlDocument.CreateComment(c_FileCreatedComment + theTimestampAsString);

		// Append the comment after the xml declaration.
		m_XmlDocument.AppendChild(theXmlNode);
		
		// Create the root element.
		// "Parameters" can not contain a namespace.
		root = m_XmlDocument.CreateElement(c_DocumentElement, ns);
		m_XmlDocument.AppendChild(root);
		
		// Remove the silly Xmlns=...
		RemoveXmlns(m_XmlDocument);
		
		// Save the file.
		m_XmlDocument.Save(Filename);
	}
	
	
	// Create -
	//
	// This function create a bare bones version of a parameter XML file, the filename
	// is provided by an overloaded parameter.
	public void Create(string theFilename)
	{
	
		Filename = theFilename;
		Create();
	}

	
	// Delete -
	//
	// This function deletes the XML file.
	public void Delete()
	{
	
		// An empty Filename deletes nothing; it does not fall back to the default name as Load and
		// Create do.
		if(Filename.Length > 0)
		{
			if(System.IO.File.Exists(Filename))
			{
				System.IO.File.Delete(Filename);
			}
		}
	}
	
	
	// Delete -
	//
	// This function deletes the XML file.
	public void Delete(string theFilename)
	{
	
		Filename = theFilename;
		Delete();
	}

	
	
	//
	// The XmlDocument class requires a namespace for the support by
	// the XPath of the .NET Framework.  However, I don't
	// wanna have to support my namespace stuff.  So, I transfer
	// the document into a string, and the manually remove
	// all occurances of "Xmlns=\"whatever\"."  Sick and twisted.
	//
	private void RemoveXmlns(XmlDocument theXmlDocument)
	{
	
		if(theXmlDocument == null)
			return;
			
	string theOuterXml;
	int j;
	int k;
	bool isContinue;

		theOuterXml = theXmlDocument.OuterXml;
		
	// Repeats until no xmlns=" is left. A match at position 0 ends the loop, which cannot happen
	// in well-formed XML because it begins with a tag or declaration.
	do
	{
		j = theOuterXml.IndexOf("xmlns=\"");
		if(j >= 0)
			k = theOuterXml.IndexOf("\"", j + ("xmlns=\"").Length);
		else
			k = j;
			
		if(j > 0 && k > 0 && k > j)
		{
			// j-1 also drops the space before xmlns, and the closing quote is skipped after k, so
			// <Parameters xmlns="ixdenia-parameters" /> becomes <Parameters />.
			theOuterXml = theOuterXml.Substring(0, j-1) + theOuterXml.Substring(k+("\"").Length);
			isContinue = true;
		}
		else
			isContinue = false;
	}
	while(isContinue == true);
	
	// Reloading from the edited text replaces every node in the document. Node references held
	// from before this call no longer belong to it.
	theXmlDocument.LoadXml(theOuterXml);

	}

		
	// GetSections -
	//
	// This function returns a string vector with all of the sections.
	public string[] GetSections()
	{
	int Node;
	string xPath;
	XmlElement SectionElement;
	string[] theSectionList = new string[c_ArraySize];

		for(Node = 1, xPath = String.Format("/{0}/{1}[{2}]",
									c_DocumentElement,
									c_SectionElement,
									Node);
			(SectionElement = m_XmlDocument.SelectSingleNode(xPath) as XmlElement) != null;
			Node = Node + 1, xPath = String.Format("/{0}/{1}[{2}]",
											c_DocumentElement,
											c_SectionElement,
											Node))
		{
			string SectionElementAttributeValue = SectionElement.Attributes[c_SectionNameAttribute].Value;
			// XPath positions start at 1 and the array at 0. Unused slots stay null, and a null
			// slot marks the end of the list. More than c_ArraySize sections overflow the array.
			theSectionList[Node-1] = SectionElementAttributeValue;
		}
		return theSectionList;
	}
	
	
	
			
	// GetKeys -
	//
	// This function returns the parameter names of a given section.
	public string[] GetKeys(string theSection)
	{
	int Node;
	string xPath;
	XmlElement KeyElement;
	string[] theKeyList = new string[c_ArraySize];

		for(Node = 1, xPath = String.Format("/{0}/{1}[@{2}=\"{3}\"]/{4}[{5}]",
									c_DocumentElement,
									c_SectionElement,
									c_SectionNameAttribute,
									theSection,
									c_SubSectionElement,
									Node);
			(KeyElement = m_XmlDocument.SelectSingleNode(xPath) as XmlElement) != null;
			Node = Node + 1, xPath = String.Format("/{0}/{1}[@{2}=\"{3}\"]/{4}[{5}]",
											c_DocumentElement,
											c_SectionElement,
											c_SectionNameAttribute,
											theSection,
											c_SubSectionElement,
											Node))
		{
			string KeyElementAttributeValue = KeyElement.Attributes[c_SubSectionNameAttribute].Value;
			// Same layout as GetSections: a null slot ends the key list.
			theKeyList[Node-1] = KeyElementAttributeValue;
		}

		return theKeyList;
	}
	
	
	// GetFirstParameter -
	// 
	// This function moves to the first parameter of the first section.
	// If false, then there are no parameters to retrieve.
	public bool GetFirstParameter()
	{
	
		// Reset each of the section and key position indexes.
		this.ResetSectionAndKeyLists();
		
		// Get the list of sections.
		m_SectionList = GetSections();

			// False when the document has no section. A first section with no parameter is
			// passed over for the next one that has a parameter.
			if(m_SectionList[0] == null)
			{
				return false;
			}
				
			string theSection = m_SectionList[0];
			m_KeyList = GetKeys(theSection);
			
			if(m_KeyList[0] == null)
				return GetNextParameter();
			else
				return true;
		

	}
	
	
	// GetNextParameter -
	// 
	// This function moves to the next parameter, going on to the next
	// section when the current one is done.  If false, then there are no
	// more parameters to retrieve.
	public bool GetNextParameter()
	{
	string theSection;
	string theKey;

		// Blow it off, the call's been made and we must return.
		iKey++;
		theKey = m_KeyList[iKey];
		if(theKey == null)
		{
			
			// No more keys in the current section.
			iSection++;
			iKey = 0;
			theSection = m_SectionList[iSection];
			// A null section means every section has been visited.
			if(theSection == null)
			{
				return false;
			}
			else
			{
				m_KeyList = GetKeys(theSection);
				iKey = 0;
				theKey = m_KeyList[iKey];
				// A section with no keys is passed over for the sections after it.
				if(theKey == null)
					return GetNextParameter();
				else
					return true;
			}
		}
		else
		{
			return true;
		}
	}
	
	
	// GetCurrentSection -
	// 
	// This function retrieves the current section of the last calls to
	// GetFirstParameter or GetNextParameter.
	public string GetCurrentSection()
	{
		// Return the currently pointed at section.
		if(m_SectionList[iSection] == null)
			return "";
		else
			return m_SectionList[iSection];
	}
	
	
	// GetCurrentKey -
	// 
	// This function retrieves the current key of the last calls to
	// GetFirstParameter or GetNextParameter.
	public string GetCurrentKey()
	{
		// Return the currently pointed at key.
		if(m_KeyList[iKey] == null)
			return "";
		else
			return m_KeyList[iKey];
	}
	
	
	// GetCurrentValue -
	// 
	// This function retrieves the current value of the last calls to
	// GetFirstParameter or GetNextParameter.
	public string GetCurrentValue()
	{
	string theSection;
	string theKey;

		if(m_SectionList[iSection] == null)
			return "";
		else
			theSection = m_SectionList[iSection];
				
		if(m_KeyList[iKey] == null)
			return "";
		else
			theKey = m_KeyList[iKey];
			
		// Return the currently pointed to values.
		return GetParameter(theSection, theKey);
	}

	}
}
