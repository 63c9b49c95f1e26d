using System.IO;
using Xunit;

namespace Startup3.Tests
{
    public class XmlTests
    {
        private readonly string file = Path.Combine(WorkDir.Path, "xml-test.xml");

        public XmlTests()
        {
            File.WriteAllText(file, "<Root><Net><Port Value=\"9000\" /><Name>交易</Name></Net></Root>");
        }

        [Fact]
        public void ReadsHitsAndMisses()
        {
            xml.XML doc = new xml.XML();
            Assert.Equal("9000", doc.readAttribute(file, "//Root//Net", "Port", "Value"));
            Assert.Equal("", doc.readAttribute(file, "//Root//Net", "Port", "Other"));
            Assert.Equal("Attribute not Found", doc.readAttribute(file, "//Root//Net", "Host", "Value"));
            Assert.Equal("交易", doc.readNode("", "//Root//Net", "Name"));
            Assert.Equal("Node not Found", doc.readNode("", "//Root//Net", "Host"));
            Assert.Equal(2, doc.SonNodeNumber("//Root//Net"));
            Assert.Equal("Name", doc.SonNodeName("//Root//Net", 1));
        }

        [Fact]
        public void EditsAreSavedToXmlFilePath()
        {
            xml.XML doc = new xml.XML();
            doc.XmlFilePath = file;
            Assert.True(doc.addNode(file, "//Root", "Host"));
            doc.loadFile(file);
            Assert.True(doc.addAttribute("//Root", "Host", "Ip", "127.0.0.1"));
            Assert.False(doc.addAttribute("//Root", "Missing", "Ip", "127.0.0.1"));
            Assert.True(doc.modifyAttribute("//Root//Net", "Port", "Value", "9100"));
            doc.modifyNode("//Root//Net", "Name", "行情");
            xml.XML reread = new xml.XML();
            Assert.Equal("127.0.0.1", reread.readAttribute(file, "//Root", "Host", "Ip"));
            Assert.Equal("9100", reread.readAttribute(file, "//Root//Net", "Port", "Value"));
            Assert.Equal("行情", reread.readNode("", "//Root//Net", "Name"));
        }

        [Fact]
        public void BuildsMessagesInMemory()
        {
            xml.XML doc = new xml.XML();
            doc.clear();
            doc.addNodeInMem("Message", "A001");
            doc.addNodeInMem("//Data", "License", "KEY");
            Assert.Equal("<Data><Message>A001</Message><License>KEY</License></Data>", doc.doc());
        }
    }
}
