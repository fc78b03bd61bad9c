/*
 * Builds and saves a flat XML file: a root element with direct child elements holding text. The
 * two-argument constructor deletes any existing file at the path and creates the root, and
 * createNode appends children to that root. saveXML writes to the stored path and reports success
 * as a bool, so failures never leave these methods as exceptions. The parameterless constructor
 * leaves the document empty for loading.
 */
using System;
using System.IO;
using System.Xml;

namespace ServiceManager
{
    internal class XMLHelper : XmlDocument, IDisposable
    {
        

        public string _file;

        /// <summary>
        /// If either argument is null, nothing is set: _file stays null and no root exists, so
        /// later createNode calls return null and saveXML returns false.
        /// </summary>
        public XMLHelper(string pathfile, string rootname)
        {
            if (pathfile != null && rootname != null)
            {
                _file = pathfile;
                if (File.Exists(pathfile))
                    File.Delete(pathfile);
                // The root uses a default namespace built from its name; for example, rootname
                // "config" gives <config xmlns="ns-config">.
                base.AppendChild(CreateNode(XmlNodeType.Element, "", rootname, "ns-" + rootname));
            }
        }

        public XMLHelper()
        {
            ;
        }

        private void KillMe()
        {

        }

        public XmlNode createNode(string nodeName, string value)
        {
            XmlElement node = null;
            try
            {
                // A null or empty name returns null without changing the document.
                if (nodeName == null || nodeName.Length <= 0)
                    return null;
                node = CreateElement(nodeName);

                if (value != null)
                    node.InnerText = value;
                // Needs the root created by the two-argument constructor; without it, the
                // exception is caught and the method returns null.
                DocumentElement.AppendChild(node);
                return node;
            }
            catch (Exception err)
            {
                string ss = err.Message;
            }
            finally
            {
                if (node != null)
                {
                    IDisposable disposable = node as IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
            }
            return null;
        }

        public XmlNode createNode(string nodeName)
        {
            return createNode(nodeName, null);
        }

        public bool saveXML()
        {
            try
            {
                Save(_file);
                // Success is judged by the file existing after Save, and any exception gives
                // false.
                if (File.Exists(_file))
                    return true;
            }
            catch (Exception e)
            {
                string ss = e.Message;
            }
            return false;
        }

        protected virtual void Dispose(bool bDisposing)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
