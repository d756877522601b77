/*
 * Fills a PDF form template from a list of myNode entries, and can also write the same list as a
 * flat XML file. FillForm opens the template with a PdfReader and stamps it into a new output
 * file. It handles each node by type: Image nodes give a pushbutton a picture, RichText nodes are
 * spliced as text into the XFA XML, and every other node sets an AcroForm field. Both merger
 * classes call FillForm; only the database route calls ExportToXML.
 */
using System;
using System.Collections;
using iTextSharp.text.pdf;
using System.IO;
using iTextSharp.text;
using System.Text;
using System.Threading;

namespace Lorrevel
{
    class Common
    {
        #region Abstracts Methods
        /// <summary>
        /// Only IOException leads to the retry below; any other exception propagates to the caller.
        /// Each retry starts from scratch and recreates the output file.
        /// </summary>
        public static void FillForm(string PdfFileFrom, ArrayList temp, string PdfFileDes, bool isFlatern, int retries = 3)
        {
            PdfReader pdfReader = null;
            FileStream pdfOutput = null;
            try
            {
                pdfReader = new PdfReader(PdfFileFrom);
                pdfOutput = new FileStream(PdfFileDes,
                            FileMode.Create);
                PdfStamper pdfStamper = new PdfStamper(pdfReader, pdfOutput);

                AcroFields pdfFields = pdfStamper.AcroFields;

                // A failing image or rich-text node is printed and skipped, so the remaining
                // fields are still filled.
                foreach (myNode node in temp)
                {
                    if (node.nodeType == myNode.NodeType.Image)
                    {
                        try
                        {

                            // Image paths are resolved against the executable's folder, not the
                            // current directory.
                            FileInfo info = new FileInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, node.NodeValue));
                            PushbuttonField button = pdfStamper.AcroFields.GetNewPushbuttonFromField(node.NodeName);
                            button.Layout = PushbuttonField.LAYOUT_ICON_ONLY;
                            button.ProportionalIcon = true;
                            iTextSharp.text.Image img = iTextSharp.text.Image.GetInstance(info.FullName);
                            button.Image = img;
                            pdfStamper.AcroFields.ReplacePushbuttonField(node.NodeName, button.Field);
                        }
                        catch (Exception ex)
                        {
                            System.Console.WriteLine(ex.Message);
                        }
                    }
                    else if (node.nodeType == myNode.NodeType.RichText)
                    {
                        
                        try
                        {
                            Encoding ascii = System.Text.Encoding.ASCII;
                            Encoding unicode = System.Text.Encoding.UTF8;
                            // Converting to ASCII turns each non-ASCII character into '?', so
                            // accented letters are lost before the text is written.
                            byte[] unicodeBytes = unicode.GetBytes(node.NodeValue);
                            byte[] asciiBytes = Encoding.Convert(unicode, ascii, unicodeBytes);
                            node.NodeValue = Encoding.ASCII.GetString(asciiBytes);
                            string finalText = pdfFields.Xfa.DomDocument.InnerXml;
                            string startNode = "<" + node.NodeName+">";
                            string closeNode = "</" + node.NodeName+">";
                            // The value replaces whatever lies between the first opening tag and
                            // the first closing tag of that name. Example: name 'note' with
                            // '<note>' found at index 100 gives start 106. An opening tag that
                            // carries attributes or is absent, or a missing closing tag, makes
                            // IndexOf return -1; Substring then throws, and the catch prints the
                            // error.
                            int start = finalText.IndexOf(startNode)+startNode.Length;
                            int close = finalText.IndexOf(closeNode);
                            pdfFields.Xfa.DomDocument.InnerXml = finalText.Substring(0, start) + node.NodeValue + finalText.Substring(close);
                            // Close writes the XFA back only when it is marked as changed.
                            pdfFields.Xfa.Changed = true;
                            // Setting the document again finds its new template and datasets
                            // nodes, which later fields and Close use.
                            pdfFields.Xfa.DomDocument = pdfFields.Xfa.DomDocument;
                        }
                        catch (Exception ex)
                        {
                            System.Console.WriteLine(ex.Message);
                        }
                    }
                    else
                    {
                        pdfFields.SetField(node.NodeName, node.NodeValue);
                    }

                }


                // Flattening must be set before Close, which writes the output and closes the
                // output stream.
                pdfStamper.FormFlattening = isFlatern;
                pdfStamper.Close();
            }
            catch (IOException ex)
            {
                // An IO error, for example a locked output file, closes both files, waits one second
                // and retries, at most retries times; then its message is printed.
                if (pdfReader != null)
                    pdfReader.Close();
                if (pdfOutput != null)
                    pdfOutput.Close();
                // With the default of 3, the work is attempted at most four times, one second
                // apart.
                if (retries == 0)
                {
                    System.Console.WriteLine(ex.Message);
                    return;
                }
                Thread.Sleep(1000);
                FillForm(PdfFileFrom, temp, PdfFileDes, isFlatern, retries - 1);
            }
        }
        /// <summary>
        /// Writes one element a field under form1, the layout the XML route reads; values are escaped.
        /// </summary>
        public static void ExportToXML(ArrayList temp, string XMLFileDes)
        {
            // Creates or overwrites the target file. Node names are written as element names
            // exactly as they are.
            StreamWriter sw = new StreamWriter(XMLFileDes);
            sw.WriteLine("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
            sw.WriteLine("<form1>");
            foreach (myNode n in temp)
            {
                sw.WriteLine("\t<" + n.NodeName + ">" + System.Security.SecurityElement.Escape(n.NodeValue) + "</" + n.NodeName + ">");
            }
            sw.WriteLine("</form1>");
            sw.Close();
        }
        #endregion

    }
}
