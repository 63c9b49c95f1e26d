using System;
using System.Xml;
using System.Runtime.CompilerServices;

using System.Windows.Forms;
namespace xml
{
    /// <summary>
    /// Keeps one XmlDocument in memory. Node arguments are XPath expressions; edits that save write
    /// to XmlFilePath.
    /// </summary>
    public class XML//XML
    {
        private XmlDocument xmlDoc;
        private String xmlFilePath;

        public String XmlFilePath
        {
            get
            {
                return this.xmlFilePath;
            }

            set
            {
                this.xmlFilePath = value;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void xmlInit()//initialize this->xmlDoc
        {
            // Replaces the document, dropping any unsaved changes.
            xmlDoc = new XmlDocument();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void loadFile(String filePath)//load xml file
        {
            LoadFileCore(filePath);
        }
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void LoadFileCore(String xmlFilePath)//load xml file
		{
			this.xmlInit();
			this.xmlDoc.Load(xmlFilePath);
		}
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void createFile(String filePath, String rootName)// create an xml file
        {
            CreateFileCore(filePath, rootName);
        }
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CreateFileCore(String filePath, String rootName)// create an xml file
		{
			// Replaces the document in memory with a single empty root and saves it to filePath,
			// not XmlFilePath. The document must already exist, through xmlInit or a load.
			this.xmlDoc.LoadXml("<" + rootName + "/>");
			this.xmlDoc.Save(filePath);
		}
        [MethodImpl(MethodImplOptions.NoInlining)]
        public String readAttribute(String filepath, String nodeFather, String nodeName, String getAttribute)//read attribute
        {
            return ReadAttributeCore(filepath, nodeFather, nodeName, getAttribute);
        }
		[MethodImpl(MethodImplOptions.NoInlining)]
		private String ReadAttributeCore(String filepath, String nodeFather, String nodeName, String getAttribute)//read attribute
		{
			// An empty path reads from the document already in memory.
			if (filepath != "") {
				this.xmlInit();
				this.xmlDoc.Load(filepath);
			}
			// If nodeFather matches nothing, SelectSingleNode returns null and this line throws.
			XmlNodeList childNodes = this.xmlDoc.SelectSingleNode(nodeFather).ChildNodes;
			// The first child with that name wins; a missing attribute gives an empty string.
			foreach (XmlNode xmlNode in childNodes) {
				bool flag = xmlNode.Name == nodeName;
				if (flag) {
					XmlElement xmlElement = (XmlElement)xmlNode;
					return xmlElement.GetAttribute(getAttribute);
				}
			}
			// A miss comes back as this text, never as null.
			return "Attribute not Found";
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public String readNode(String filepath, String nodeFather, String nodeName)//read node
        {
            return ReadNodeCore(filepath, nodeFather, nodeName);
        }
		[MethodImpl(MethodImplOptions.NoInlining)]
		private String ReadNodeCore(String filepath, String nodeFather, String nodeName)//read node
		{
			if (filepath != "") {
				this.xmlInit();
				this.xmlDoc.Load(filepath);
			}
			XmlNodeList childNodes = this.xmlDoc.SelectSingleNode(nodeFather).ChildNodes;
			foreach (XmlNode xmlNode in childNodes) {
				bool flag = xmlNode.Name == nodeName;
				if (flag) {
					XmlElement xmlElement = (XmlElement)xmlNode;
					return xmlElement.InnerText;
				}
			}
			return "Node not Found";
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void createFileInMem()//create Mem Node
        {
            // A document holds only one root element, so this throws if one exists; clear starts
            // from an empty document first.
            XmlElement newChild = this.xmlDoc.CreateElement("", "Data", "");
            this.xmlDoc.AppendChild(newChild);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void addNodeInMem(String nodeName, String nodeText)//add Node in mem node
        {
            XmlElement newNode = this.xmlDoc.CreateElement("", nodeName, "");
            XmlText text = this.xmlDoc.CreateTextNode(nodeText);
            newNode.AppendChild(text);
            // Appends under the document's last child, which is the root element unless a comment
            // or processing instruction follows it.
            this.xmlDoc.ChildNodes.Item(this.xmlDoc.ChildNodes.Count - 1).AppendChild(newNode);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void addNodeInMem(String nodeFather, String nodeName, String nodeText)//add Node in mem node
        {
            XmlNode nodeF = this.xmlDoc.SelectSingleNode(nodeFather);
            XmlElement newNode = this.xmlDoc.CreateElement(nodeName);
            XmlText text = this.xmlDoc.CreateTextNode(nodeText);
            newNode.AppendChild(text);
            nodeF.AppendChild(newNode);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public String doc()//doc
        {
            return this.xmlDoc.InnerXml;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void clear()//clear mem node
        {
            // Leaves a fresh document holding only an empty Data root.
            this.xmlInit();
            createFileInMem();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void setdoc(String str)//set doc from an xml string; saving still uses XmlFilePath
        {
            this.xmlDoc = new XmlDocument();
            this.xmlDoc.LoadXml(str);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool addNode(String filePath, String root, String nodeName)//add Node
        {
			// Works on a fresh copy loaded from XmlFilePath and saves that copy; the document in
			// memory is not changed. Any exception returns false.
			return this.AddNodeCore(root, nodeName);
        }
		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool AddNodeCore(String root, String nodeName)//add Node
		{
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(this.xmlFilePath);
                XmlNode fatherNode = doc.SelectSingleNode(root);
                XmlElement newNode = doc.CreateElement(nodeName);
                fatherNode.AppendChild(newNode);
                doc.Save(this.xmlFilePath);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
		}
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool addAttribute(String nodeFather, String nodeName, String AttributeName, String AttributeText)//add new Attribute
        {
            return this.AddAttributeCore(nodeFather, nodeName, AttributeName, AttributeText);
        }
		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool AddAttributeCore(String nodeFather, String nodeName, String AttributeName, String AttributeText)
		{
            try
            {
                // The whole document is saved to XmlFilePath as soon as the first matching child
                // is set; any exception returns false.
                XmlNodeList rootList = this.xmlDoc.SelectSingleNode(nodeFather).ChildNodes;
                foreach (XmlNode xn in rootList)
                {
                    if (xn.Name == nodeName)
                    {
                        XmlElement xe = (XmlElement)xn;
                        xe.SetAttribute(AttributeName, AttributeText);
                        this.saveXmlFile();
                        return true;
                    }
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
		}
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool modifyAttribute(String root, String nodeName, String attribute, String attributeText)//modify Attribute
        {
            return this.ModifyAttributeCore(root, nodeName, attribute, attributeText);
        }
		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool ModifyAttributeCore(String root, String nodeName, String attribute, String attributeText)
		{
			// Every child of root must be an element, since each is cast before its name is
			// compared; exceptions are not caught here.
			XmlNodeList childNodes = this.xmlDoc.SelectSingleNode(root).ChildNodes;
			foreach (XmlNode xmlNode in childNodes) {
				XmlElement xmlElement = (XmlElement)xmlNode;
				bool flag = xmlElement.Name == nodeName;
				if (flag) {
					xmlElement.SetAttribute(attribute, attributeText);
					this.saveXmlFile();
					return true;
				}
			}
			return false;
		}
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void saveXmlFile()//save Xml file
        {
            // XmlFilePath must be set before any edit that saves.
            this.xmlDoc.Save(this.xmlFilePath);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int SonNodeNumber(String nodeFather)//nodeNumber
        {
            return CountChildNodes(nodeFather);
        }
		[MethodImpl(MethodImplOptions.NoInlining)]
		private int CountChildNodes(String nodeFather)
		{
			XmlNode xmlNode = this.xmlDoc.SelectSingleNode(nodeFather);
			// Counts all child nodes, text and comments included, not only elements.
			return xmlNode.ChildNodes.Count;
		}
        [MethodImpl(MethodImplOptions.NoInlining)]
        public String SonNodeName(String nodeFather, int index)//nodeName
        {
            return GetChildNodeName(nodeFather, index);
        }
		[MethodImpl(MethodImplOptions.NoInlining)]
		private String GetChildNodeName(String nodeFather, int index)
		{
			XmlNode xmlNode = this.xmlDoc.SelectSingleNode(nodeFather);
			// index is zero-based over all child nodes; outside 0..count-1 the indexer gives null
			// and this line throws.
			return xmlNode.ChildNodes[index].Name;
		}
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void modifyNode(String nodeFather, String nodeName, String nodeText)//modify Node
        {
			this.ModifyNodeCore(nodeFather, nodeName, nodeText);
        }
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ModifyNodeCore(String nodeFather, String nodeName, String nodeText)//modify Node
		{
			XmlNodeList childNodes = this.xmlDoc.SelectSingleNode(nodeFather).ChildNodes;
			// Same rule, all children must be elements. Every child with that name is updated, and
			// the file is saved after each one.
			foreach (XmlNode xmlNode in childNodes) {
				XmlElement xmlElement = (XmlElement)xmlNode;
				bool flag = xmlElement.Name == nodeName;
				if (flag) {
					xmlElement.InnerText = nodeText;
					this.saveXmlFile();
				}
			}
		}
    }
}
