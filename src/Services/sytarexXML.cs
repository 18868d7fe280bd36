using System.Xml;

namespace SYTAREX.Services
{
    /// <summary>
    /// Attribute helpers: a missing attribute reads as the given default.
    /// </summary>
    public static class sytarexXML
    {
        public static string GetAttribute(XmlElement node, string name, string defaultValue)
        {
            return node.HasAttribute(name) ? node.GetAttribute(name) : defaultValue;
        }

        public static bool GetAttributeBool(XmlElement node, string name, bool defaultValue)
        {
            bool value;
            return bool.TryParse(GetAttribute(node, name, ""), out value) ? value : defaultValue;
        }

        public static void AddAttribute(XmlElement node, string name, bool value)
        {
            node.SetAttribute(name, value.ToString());
        }
    }
}
