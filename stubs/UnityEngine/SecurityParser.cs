// Stand-in for Mono.Xml's SecurityParser: builds a SecurityElement tree with System.Xml,
// because SecurityElement.FromString returns null on .NET.
using System.Security;
using System.Xml;

namespace Mono.Xml
{
    public class SecurityParser
    {
        private SecurityElement root;

        public void LoadXml(string xml)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            root = ToElement(doc.DocumentElement);
        }

        public SecurityElement ToXml()
        {
            return root;
        }

        private static SecurityElement ToElement(XmlElement node)
        {
            SecurityElement element = new SecurityElement(node.Name);
            foreach (XmlAttribute a in node.Attributes)
            {
                element.AddAttribute(a.Name, SecurityElement.Escape(a.Value));
            }
            // Text content between tags is dropped in this stub, while Mono's SecurityParser keeps
            // it as the element's Text.
            foreach (XmlNode child in node.ChildNodes)
            {
                if (child is XmlElement e)
                {
                    element.AddChild(ToElement(e));
                }
            }
            return element;
        }
    }
}
