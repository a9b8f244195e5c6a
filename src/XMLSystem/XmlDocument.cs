using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;

namespace XMLSystem.Xml
{
    /// <summary>
    /// An XML document read from text; it stands for its root element.
    /// </summary>
    public class XmlDocument : XmlDocumentNode
    {
        public void Load(string xml)
        {
            var document = new System.Xml.XmlDocument();
            document.LoadXml(xml);
            element = document.DocumentElement;
        }
    }

    public class XmlDocumentNode : IEnumerable<XmlDocumentNode>
    {
        public static CultureInfo CurrentCulture = CultureInfo.InvariantCulture;

        protected XmlElement element;

        public string Name => element.Name;

        /// <summary>
        /// The first child element of that name, or null.
        /// </summary>
        public XmlDocumentNode this[string name] => element[name] == null ? null : new XmlDocumentNode { element = element[name] };

        public XmlDocumentNode this[int index] => this.ElementAt(index);

        public int Count => this.Count();

        /// <summary>
        /// A text-only element's text, else its content as written.
        /// </summary>
        public string InnerText => Count > 0 ? element.InnerXml : element.InnerText;

        public string GetInnerTextValue(string name) => this[name].InnerText;

        /// <summary>
        /// The attribute's text, "" where it is missing.
        /// </summary>
        public string GetValue(string attribute) => element.GetAttribute(attribute);

        /// <summary>
        /// The attribute converted with CurrentCulture, default(T) where it is missing.
        /// </summary>
        public T GetValue<T>(string attribute) =>
            element.HasAttribute(attribute) ? (T)Convert.ChangeType(element.GetAttribute(attribute), typeof(T), CurrentCulture) : default(T);

        public IEnumerator<XmlDocumentNode> GetEnumerator() =>
            element.ChildNodes.OfType<XmlElement>().Select(e => new XmlDocumentNode { element = e }).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
