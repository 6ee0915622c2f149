using System;
using System.Linq;
using System.Xml.Linq;

namespace ProjectExporter
{
    /// <summary>
    /// Reads an IAR XML file (.ewp project, .eww workspace) into a TreeNodeEx tree, one node per
    /// element. Node stays null when the file is missing or not well-formed.
    /// </summary>
    public class TreeNodeExReader
    {
        public TreeNodeEx Node;

        public TreeNodeExReader(string filePath)
        {
            try
            {
                Node = Read(XDocument.Load(filePath, LoadOptions.PreserveWhitespace).Root);
            }
            catch (Exception)
            {
            }
        }

        private static TreeNodeEx Read(XElement element)
        {
            // The element's own text, without that of its children; white space alone is no text.
            string text = String.Concat(element.Nodes().OfType<XText>().Select(t => t.Value));
            TreeNodeEx node = new TreeNodeEx(text.Trim() == "" ? null : text);
            foreach (XElement child in element.Elements())
            {
                node.Children.Add(Read(child));
            }
            return node;
        }
    }
}
