/*
 * End-to-end tests that start the tool through its assembly entry point with command-line style
 * arguments. Each test then opens the PDF it wrote with iTextSharp, or the XML it exported with
 * XmlDocument, and checks the values. xUnit makes a new instance per test, so each test gets its
 * own temp folder for data files and outputs, and Dispose removes that folder. Run captures what
 * the tool prints by swapping Console.Out during the call. The database test needs a server
 * reachable through the connection string.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Xml;
using iTextSharp.text.pdf;
using Xunit;

// The tests swap Console output and the working folder, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Lorrevel.Tests
{
    public class LorrevelTests : IDisposable
    {
        /// <summary>
        /// Four levels up from the output folder: with the usual
        /// tests/bin/&lt;config&gt;/&lt;framework&gt; layout this lands beside the tests folder,
        /// where example sits.
        /// </summary>
        static readonly string Example = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "..", "..", "..", "..", "example"));
        // test.sh creates this database and user; LORREVEL_CONNECTION points the tests elsewhere.
        static readonly string Connection = Environment.GetEnvironmentVariable("LORREVEL_CONNECTION")
            ?? "Server=localhost;Database=lorrevel;Uid=lorrevel;Pwd=lorrevel";
        static readonly string Form = Path.Combine(Example, "form.pdf");
        /// <summary>
        /// The initializer runs once per instance, so every test writes into a fresh, uniquely
        /// named folder.
        /// </summary>
        readonly string dir = Directory.CreateTempSubdirectory("lorrevel").FullName;

        public void Dispose()
        {
            // Recursive, because tests leave data and output files inside the folder.
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// Starts the tool through its entry point, as a command line does, and returns what it printed.
        /// </summary>
        static string Run(params string[] args)
        {
            StringWriter output = new StringWriter();
            TextWriter console = Console.Out;
            // Everything the tool writes through Console goes to the StringWriter until the
            // finally block puts the old writer back.
            Console.SetOut(output);
            try
            {
                // A run that does not end fails the test.
                Task run = Task.Run(() => typeof(MergerClient).Assembly.EntryPoint.Invoke(null, new object[] { args }));
                Assert.True(run.Wait(TimeSpan.FromSeconds(60)), "the tool did not finish");
            }
            finally
            {
                // Restored even when the assert fails, so later tests don't print into this test's
                // StringWriter.
                Console.SetOut(console);
            }
            // Holds every printed line, including any help text.
            return output.ToString();
        }

        string Write(string name, string text)
        {
            string path = Path.Combine(dir, name);
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void XmlRouteFillsTextImageAndRichText()
        {
            // name comes after the rich text, whose write into the XFA must not lose it.
            string data = Write("data.xml", "<?xml version=\"1.0\" encoding=\"UTF-8\"?><form1>"
                + "<notes><body xmlns=\"http://www.w3.org/1999/xhtml\"><p>Café</p></body></notes><name>Ada</name><city>London</city>"
                + "<photo href=\"" + Path.Combine(Example, "photo.png") + "\"/></form1>");
            string pdf = Path.Combine(dir, "out.pdf");
            Run("-i=" + Form, "-x=" + data, "-d=" + pdf);
            AcroFields fields = new PdfReader(pdf).AcroFields;
            Assert.Equal("Ada", fields.GetField("name"));
            Assert.Equal("London", fields.GetField("city"));
            Assert.True(fields.GetFieldItem("photo").GetWidget(0).GetAsDict(PdfName.Mk).Contains(PdfName.I));
            // Café was written as UTF-8, and this assert expects it to come back in the XFA as
            // Caf?.
            Assert.Contains("<p>Caf?</p>", fields.Xfa.DomDocument.GetElementsByTagName("notes")[0].InnerXml);
            Assert.Equal("Ada", fields.Xfa.DomDocument.GetElementsByTagName("name")[0].InnerText);
        }

        [Fact]
        public void XmlDataRootIsTheDocumentElement()
        {
            string pdf = Path.Combine(dir, "out.pdf");
            // The second text starts with a comment node, so the data root must be taken as the
            // document element, not the first child. Both passes overwrite the same data.xml and
            // out.pdf.
            foreach (string text in new[] { "<form1><name>A</name></form1>", "<!-- data --><form1><name>A</name></form1>" })
            {
                Run("-i=" + Form, "-x=" + Write("data.xml", text), "-d=" + pdf);
                Assert.Equal("A", new PdfReader(pdf).AcroFields.GetField("name"));
            }
        }

        [Fact]
        public void RichTextReplacesOnlyItsOwnFieldEvenWhenItWasEmpty()
        {
            // The XFA name is empty and gets the very body that notes holds; notes then changes alone.
            string data = Write("data.xml", "<form1><name><body xmlns=\"http://www.w3.org/1999/xhtml\"><p>Notes</p></body></name>"
                + "<notes><body xmlns=\"http://www.w3.org/1999/xhtml\"><p>New</p></body></notes></form1>");
            string pdf = Path.Combine(dir, "out.pdf");
            Run("-i=" + Form, "-x=" + data, "-d=" + pdf);
            XmlDocument xfa = new PdfReader(pdf).AcroFields.Xfa.DomDocument;
            // Both asserts together show that writing the notes body did not also change name,
            // which held identical markup.
            Assert.Contains("<p>Notes</p>", xfa.GetElementsByTagName("name")[0].InnerXml);
            Assert.Contains("<p>New</p>", xfa.GetElementsByTagName("notes")[0].InnerXml);
        }

        [Fact]
        public void RelativePathsStayWithTheStartFolderWhenAnImageIsPlaced()
        {
            Write("data.xml", "<form1><photo href=\"" + Path.Combine(Example, "photo.png") + "\"/></form1>");
            string start = Environment.CurrentDirectory;
            // Every path from here on is relative to dir. The finally block restores the folder so
            // other tests resolve paths as before.
            Environment.CurrentDirectory = dir;
            try
            {
                Run("-i=" + Path.GetRelativePath(dir, Form), "-x=data.xml", "-d=out.pdf");
            }
            finally
            {
                Environment.CurrentDirectory = start;
            }
            // The output is looked for in dir, so -d must still resolve against the start folder
            // after the image was placed.
            Assert.True(new PdfReader(Path.Combine(dir, "out.pdf")).AcroFields.GetFieldItem("photo").GetWidget(0).GetAsDict(PdfName.Mk).Contains(PdfName.I));
        }

        [Fact]
        public void FlattenLeavesNoFields()
        {
            string pdf = Path.Combine(dir, "out.pdf");
            // -f flattens the form, so the written PDF should keep no fields.
            Run("-i=" + Form, "-x=" + Path.Combine(Example, "data.xml"), "-d=" + pdf, "-f");
            Assert.Empty(new PdfReader(pdf).AcroFields.Fields);
        }

        [Fact]
        public void DatabaseRouteFillsPdfAndExportsXml()
        {
            string pdf = Path.Combine(dir, "out.pdf");
            string xml = Path.Combine(dir, "out.xml");
            // -c joins the connection string with people, id and the key value by commas; -xd
            // names the XML export.
            Run("-i=" + Form, "-c=" + Connection + ",people,id,2", "-d=" + pdf, "-xd=" + xml);
            Assert.Equal("Alan Turing", new PdfReader(pdf).AcroFields.GetField("name"));
            XmlDocument doc = new XmlDocument();
            doc.Load(xml);
            Assert.Equal("Manchester", doc.SelectSingleNode("/form1/city").InnerText);

            // Key 999 is expected to find no row. The export is still written, with an empty name.
            Run("-i=" + Form, "-c=" + Connection + ",people,id,999", "-xd=" + xml);
            doc.Load(xml);
            Assert.Equal("", doc.SelectSingleNode("/form1/name").InnerText);

            Run("-i=" + Form, "-c=" + Connection + ",people,id,3", "-xd=" + xml);
            doc.Load(xml);
            // The name holds & and <. doc.Load would fail on unescaped markup, so reading them
            // back through InnerText shows the export escaped them.
            Assert.Equal("Smith & Co <Ltd>", doc.SelectSingleNode("/form1/name").InnerText);

            // Without -i the template can't be read: the tool gives up on it and still exports the record.
            Run("-c=" + Connection + ",people,id,2", "-d=" + pdf + ".new", "-xd=" + xml);
            doc.Load(xml);
            Assert.Equal("Manchester", doc.SelectSingleNode("/form1/city").InnerText);
            // The .new suffix keeps this check apart from the PDF written by the first run.
            Assert.False(File.Exists(pdf + ".new"));
        }

        [Fact]
        public void WrongArgumentsPrintTheMessageAndHelpAndWriteNothing()
        {
            string pdf = Path.Combine(dir, "out.pdf");
            string missing = Path.Combine(dir, "missing.pdf");
            (string[] args, string message)[] cases =
            {
                (new[] { "-i=" + Form, "-d=" + pdf }, "Please read help or mistake in param"),
                (new[] { "-i=" + missing, "-x=" + Path.Combine(Example, "data.xml"), "-d=" + pdf }, "Pdf template file '" + missing + "' is not Exists"),
                (new[] { "-i=" + Form, "-c=" + Connection + ",people", "-d=" + pdf }, "Connecting string and Necessary parameters are not given"),
            };
            // Each case must print its own message plus the usage line, and must not create the
            // output PDF. The third case gives -c only two of its comma parts.
            foreach ((string[] args, string message) in cases)
            {
                string output = Run(args);
                Assert.Contains(message, output);
                Assert.Contains("-i=InputPdfTemplate -d=DestinationPdf [-f] -x=xmlsourcefile", output);
                Assert.False(File.Exists(pdf));
            }
        }
    }
}
