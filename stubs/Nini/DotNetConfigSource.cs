// Stand-in for Nini.Config (not served by any registry): only what MobileSettings calls.
// It reads and writes the appSettings section of a .NET configuration file.
using System;
using System.IO;
using System.Xml;

namespace Nini.Config
{
    /// <summary>
    /// Reads each section under the configuration file's root element as "add" key/value entries,
    /// adds an entry when Set finds none, and writes the whole document back on Save; Nini's
    /// IConfig and IConfigSource also carry typed getters such as GetInt and further members, which
    /// these stub interfaces lack.
    /// </summary>
    public interface IConfig
    {
        string Get(string key);
        void Set(string key, object value);
    }

    public interface IConfigSource
    {
        ConfigCollection Configs { get; }
        void Save();
    }

    public class ConfigCollection
    {
        private readonly XmlDocument _document;

        internal ConfigCollection(XmlDocument document)
        {
            _document = document;
        }

        /// <summary>The section of the configuration element with this name.</summary>
        public IConfig this[string sectionName]
        {
            get
            {
                XmlElement section = _document.DocumentElement[sectionName];
                return section == null ? null : new SectionConfig(section);
            }
        }

        private class SectionConfig : IConfig
        {
            private readonly XmlElement _section;

            public SectionConfig(XmlElement section)
            {
                _section = section;
            }

            private XmlElement Find(string key)
            {
                foreach (XmlNode node in _section.ChildNodes)
                {
                    var element = node as XmlElement;
                    if (element != null && element.Name == "add" && element.GetAttribute("key") == key)
                        return element;
                }
                return null;
            }

            public string Get(string key)
            {
                XmlElement element = Find(key);
                return element == null ? null : element.GetAttribute("value");
            }

            public void Set(string key, object value)
            {
                XmlElement element = Find(key);
                if (element == null)
                {
                    element = _section.OwnerDocument.CreateElement("add");
                    element.SetAttribute("key", key);
                    _section.AppendChild(element);
                }
                element.SetAttribute("value", Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
            }
        }
    }

    public class DotNetConfigSource : IConfigSource
    {
        private readonly string _path;
        private readonly XmlDocument _document = new XmlDocument();

        /// <summary>
        /// Loads the file. A "file:" URI, as a CodeBase folder gives, and Windows separators are
        /// both accepted.
        /// </summary>
        public DotNetConfigSource(string path)
        {
            path = path.Replace('\\', Path.DirectorySeparatorChar);
            if (path.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
                path = path.Substring("file:".Length);
            _path = path;
            _document.Load(_path);
            Configs = new ConfigCollection(_document);
        }

        public ConfigCollection Configs { get; private set; }

        public void Save()
        {
            _document.Save(_path);
        }
    }
}
