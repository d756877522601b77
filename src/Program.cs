/*
 * Parses command-line flags of the form -key=value, checks that the given input files exist, and
 * chooses a merge route. The XML route runs when -x is given; otherwise the database route runs.
 * run returns an error message for bad arguments instead of throwing, and Main prints that message
 * followed by the usage text. Exceptions raised during the merge itself are not caught here.
 */
using System;
namespace Lorrevel
{
    class Program
    {
        #region Main
        static void Main(string[] args)
        {
            string str = run(args);
            if (!string.IsNullOrEmpty(str))
            {
                Console.WriteLine(str);
                showHelp();
            }
        }
        #endregion

        #region Start
        /// <summary>
        /// Returns an error message, or an empty string on success; Main prints the message and the
        /// help.
        /// </summary>
        static string run(string[] args)
        {
            string str = string.Empty;
            bool isFlattern = false;
            string connectionStr = "";
            string pdfFileSource="";
            string pdfFileDes="";
            string xmlFileDes = "";
            string mysqlTable = "";
            string mySqlField = "";
            string mySqlValue = "";
            string xmlsource = "";
            // Fewer than three arguments fails before any flag is checked, so a call with only -i
            // and -x is refused.
            if (args.Length < 3)
            {
                str = "Please read help or mistake in param";
                return str;
            }
            foreach (string s in args)
            {
               // Splitting at the first '=' only lets values contain '=', as connection strings
               // do. For example, '-c=Server=h;Uid=u,t,id,5' gives the key '-c' and the value
               // 'Server=h;Uid=u,t,id,5'.
               string[] keyValue=s.Split(new char[] { '=' }, 2);
                // A flag with no '=' stops parsing, except a bare -f, which takes no value.
                if (keyValue.Length < 2 && keyValue[0] != "-f")
                {
                    str = "After character '=' value is excepted";
                    break;
                }
                // Unknown keys are ignored. A later error overwrites an earlier message, and only
                // a missing '=' stops the loop.
                switch (keyValue[0])
                {
                    
                    case "-i":
                        pdfFileSource = keyValue[1];
                        if (!isFileExists(pdfFileSource))
                            str = "Pdf template file '" + pdfFileSource + "' is not Exists";
                        break;
                    case "-c":
                        // The value is split on commas into connection string, table, field and
                        // lookup value. Parts after the fourth are ignored, so a comma inside the
                        // connection string cuts it short.
                        string[] conn=keyValue[1].Split(',');
                        if (conn.Length < 4)
                        {
                            str = "Connecting string and Necessary parameters are not given";
                            break;
                        }
                        connectionStr = conn[0];
                        mysqlTable = conn[1];
                        mySqlField = conn[2];
                        mySqlValue = conn[3];
                        break;
                    case "-x":
                        xmlsource = keyValue[1];
                        if (!isFileExists(xmlsource))
                            str = "Pdf xml file '" + xmlsource + "' is not Exists";
                        break;
                    case "-d":
                        pdfFileDes = keyValue[1];
                        break;
                    case "-xd":
                        xmlFileDes = keyValue[1];
                        break;
                    // -f=anything also turns on flattening, because the value is never read.
                    case "-f":
                        isFlattern = true;
                        break;
                }
            }
            if(!string.IsNullOrEmpty(str))
                return str;
            MergerClient client=null;
            // When -x is set, any -c and -xd values go unused. Without -x, the database route runs
            // with empty settings even if -c was never given.
            if (!string.IsNullOrEmpty(xmlsource))
            {
                 client = new MergerClient(new MergerXML(pdfFileSource, xmlsource, pdfFileDes, isFlattern));
            }
            else
            {
                client = new MergerClient(new MergerMySQL(pdfFileSource, connectionStr, pdfFileDes, isFlattern, mysqlTable, mySqlField, mySqlValue, xmlFileDes));
            }
            client.DoMerge();
            return str;
        }
        #endregion

        #region Helper Methods
        /// <summary>
        /// Only the two input files are checked this way; output paths are not.
        /// </summary>
        static bool isFileExists(string filename)
        {
            return System.IO.File.Exists(filename);
        }

        static void showHelp()
        {
            Console.WriteLine("\n\n");
            Console.WriteLine("It Merges data and pdf file.\n");
            Console.WriteLine("LORREVEL\t-i=InputPdfTemplate -d=DestinationPdf [-f] -x=xmlsourcefile");
            Console.WriteLine("LORREVEL\t-i=InputPdfTemplate [-f] -c=connectionstring,LookUpTableName,\n\tLookUpTableFeild,LookUpTableValue[-d=DestinationPdf][-xd=DestinationXML]");
            Console.WriteLine("    -i=InputPdfTemplate\tSpecifies the Input Pdf Template File");
            Console.WriteLine("    -d=DestinationPdf\tSpecifies the Output Pdf File");
            Console.WriteLine("    -xd=DestinationXML\tSpecifies the Output Xml File");
            Console.WriteLine("    -f\t\t\tFlaterns the Pdf Output File");
            Console.WriteLine("    -x=xmlsourcefile\tSpecifies the Xml Source File");
            Console.WriteLine("    -c\t\t\tSpecifies the database connection and takes following\n\t\t\tparams");
            Console.WriteLine("\t:connectionstring\tSpecifies the connection string like\n\t\t\t\tServer=127.0.0.1;Uid=root;Pwd=;Database=test;");
            Console.WriteLine("\t:LookUpTableName\tSpecifies the Table Name");
            Console.WriteLine("\t:LookUpTableField\tSpecifies the Table Field Name");
            Console.WriteLine("\t:LookUpTableValue\tSpecifies the LookUp Value");
        }
        #endregion
    }
}
