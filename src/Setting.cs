/*
 * Holds every option of both merge routes and leaves Merge to the subclasses, so MergerClient can
 * run either route through one type. Each route fills only its own options and passes empty
 * strings for the rest. The XML route leaves the connection, lookup and XML output empty, and the
 * database route leaves PdfXml empty.
 */
namespace Lorrevel
{
    public abstract class Setting:IMerger
    {
        #region Variables
        private string pdfFile;
        private string mySqlConnectionString;
        private string pdfXml;
        private string pdfFileDes;
        private string lookupTable;
        private string lookupField;
        private string lookupValue;
        private string xmlFileDes;
        private bool isFlattern;
        #endregion
        #region abstract_methods
        /// <summary>
        /// Implements IMerger; each subclass reads its inputs and writes its outputs here.
        /// </summary>
        public abstract void Merge();
        #endregion
        #region AccessMethods
        /// <summary>
        /// The lookup settings and the XML output path are public, while the file paths and the
        /// flattening flag are visible only to subclasses.
        /// </summary>
        public string XmlFileDes
        {
            get { return xmlFileDes; }
            set { xmlFileDes = value; }
        }
        public string LookupValue
        {
            get { return lookupValue; }
            set { lookupValue = value; }
        }
        public string LookupField
        {
            get { return lookupField; }
            set { lookupField = value; }
        }
        public string LookupTable
        {
            get { return lookupTable; }
            set { lookupTable = value; }
        }
        #endregion
        #region Constructor
        /// <summary>
        /// Arguments are stored as given and nothing is validated here; Program checks only that
        /// the input files exist.
        /// </summary>
        public Setting(string PdfFile,string MySqlConnectionString,string PdfXml,string PdfFileDes,bool IsFlatern, string lookupTable, string lookupField, string lookupValue,string xmlFileDes)
        {
            pdfFile = PdfFile;
            mySqlConnectionString = MySqlConnectionString;
            pdfXml = PdfXml;
            pdfFileDes = PdfFileDes;
            isFlattern = IsFlatern;
            this.lookupTable = lookupTable;
            this.lookupField = lookupField;
            this.lookupValue = lookupValue;
            this.xmlFileDes = xmlFileDes;
        }
        #endregion
        #region protected
        protected bool IsFlattern
        {
            get { return isFlattern; }
            set { isFlattern = value; }
        }
        protected string PdfFileDes
        {
            get { return pdfFileDes; }
            set { pdfFileDes = value; }
        }
        protected string PdfXml
        {
            get { return pdfXml; }
            set { pdfXml = value; }
        }
        protected string MySqlConnectionString
        {
            get { return mySqlConnectionString; }
            set { mySqlConnectionString = value; }
        }
        protected string PdfFile
        {
            get { return pdfFile; }
            set { pdfFile = value; }
        }
        #endregion
    }

}
