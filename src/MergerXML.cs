/*
 * Builds the node list from an XML data file by walking its element tree, then fills the PDF with
 * it. getDatas loads the file and passes the root element to getNode, which collects nodes into
 * the temp field.
 */
using System;
using System.Collections;
using System.Xml;

namespace Lorrevel
{
    public class MergerXML:Setting
    {
        #region variables
        /// <summary>
        /// This list is never cleared, so each getDatas call adds to earlier results.
        /// </summary>
        ArrayList temp = new ArrayList();
        #endregion
        #region Constructor
        public MergerXML(string PdfFile, string PdfXml, string PdfFileDes, bool isFlatern)
            : base(PdfFile, "", PdfXml, PdfFileDes, isFlatern, "", "", "", "")
        {
        }
        #endregion
        #region merging methods
        ArrayList getDatas()
        {

            XmlDocument config = new XmlDocument();
            // With no resolver, external DTDs and entities are not fetched during loading.
            config.XmlResolver = null;
            config.Load(PdfXml);
            XmlNode rootElement = config.DocumentElement;
            XmlNodeList doc = config.GetElementsByTagName(rootElement.Name);
            XmlReader reader = XmlReader.Create(PdfXml);
            config.ReadNode(reader);
            reader.Close();
            if (doc.Count == 0)
                throw new Exception("not Valid xml");
            getNode(doc[0]);
            // getNode adds a parent after its children, so the last entry is the root element,
            // which is dropped here.
            temp.RemoveAt(temp.Count - 1);
            return temp;
        }
        void getNode(XmlNode x)
        {
            myNode.NodeType type = myNode.NodeType.Text;
            if (x.HasChildNodes)
            {
                // An element whose first child is named body is kept whole as RichText, markup
                // included, and its children are not visited.
                if (x.FirstChild.Name.ToLower() == "body")
                {
                    type = myNode.NodeType.RichText;
                    temp.Add(new myNode(x.Name, x.InnerXml, type));
                    return;
                }
            }
            // Children are added before their parent. Example: <form1><name>Ann</name><pic
            // href='a.png'/></form1> yields name='Ann' (Text), pic='a.png' (Image), then form1.
            foreach (XmlNode childNode in x.ChildNodes)
            {
                getNode(childNode);
            }

            if (x.NodeType == XmlNodeType.Element)
            {
                string value = x.InnerXml;
                if (x.Attributes!=null && x.Attributes["href"]!=null)
                {
                    type = myNode.NodeType.Image;
                    value = x.Attributes["href"].Value;
                }
                temp.Add(new myNode(x.Name, value, type));
            }
        }
        #endregion
        #region show on console
        public override void Merge()
        {
            Common.FillForm(PdfFile, getDatas(), PdfFileDes, IsFlattern);
        }
        #endregion
    }

}
