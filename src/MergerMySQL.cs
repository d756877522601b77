/*
 * Reads one database record and turns each of its columns into a Text node. It then fills the PDF,
 * writes XML, or does both from those nodes. Merge calls getDatas, which passes the lookup
 * settings inherited from Setting to getCollection; a null result stops the merge.
 */
using System;
using System.Collections;
using System.Data;
using MySql.Data.MySqlClient;

namespace Lorrevel
{
    public class MergerMySQL:Setting
    {
        #region Constructor
        public MergerMySQL(string PdfFile, string MySqlConnectionString, string PdfFileDes, bool isFlatern, string lookupTable, string lookupField, string lookupValue, string xmlFileDes)
            : base(PdfFile, MySqlConnectionString, "", PdfFileDes, isFlatern, lookupTable, lookupField, lookupValue, xmlFileDes)
        {
        }
        #endregion

        #region getData
        private ArrayList getDatas()
        {
            return getCollection(MySqlConnectionString, LookupTable, LookupField, LookupValue);
        }

        /// <summary>
        /// Returns one Text node per column of the table; if the query fails the error is printed
        /// and null is returned.
        /// </summary>
        private ArrayList getCollection(string connectionstring, string table, string lookupField, string lookupValue)
        {
             ArrayList temp = new ArrayList();
            string query = "select * from " + table + " where " + lookupField + "=@lookupValue";
            MySqlConnection conn = new MySqlConnection(connectionstring);
            try
            {
                conn.Open();
                MySqlCommand cmd = new MySqlCommand(query, conn);
                cmd.Parameters.AddWithValue("@lookupValue", lookupValue);
                MySqlDataReader reader = cmd.ExecuteReader();
                // The schema table has one row per result column, and its first cell is the column
                // name. The node list therefore holds every column in query order, even when no
                // record matches.
                DataTable dt = reader.GetSchemaTable();
                foreach (DataRow row in dt.Rows)
                {
                    temp.Add(new myNode(row[0].ToString(), "", myNode.NodeType.Text));
                }
                // Each matching row overwrites the same nodes, so the last row read wins. With no
                // match, every value stays an empty string, and a NULL column also becomes an
                // empty string.
                while (reader.Read())
                {
                    for (int i = 0; i < temp.Count; i++)
                    {
                        myNode node = temp[i] as myNode;
                        node.NodeValue = reader[node.NodeName].ToString();
                    }
                }
                reader.Close();
            }
            catch (Exception ex)
            {
                // Connection and query errors are printed here; the finally block still closes the
                // connection.
                Console.WriteLine("Error Occurred: " + ex);
                return null;
            }
            finally
            {
                conn.Close();
            }
            return temp;
        }
        #endregion

        #region Show Out
        /// <summary>
        /// Each output is written only when its path was given and the record could be read; with
        /// neither path set, the record is still read but nothing is saved.
        /// </summary>
        public override void Merge()
        {
            ArrayList temp = getDatas();
            if (temp == null)
                return;
            if (!string.IsNullOrEmpty(PdfFileDes))
            {
                // Every column reaches FillForm as a Text node, so it is set through SetField
                // under its column name.
                Common.FillForm(PdfFile, temp, PdfFileDes, IsFlattern);
            }
            if (!string.IsNullOrEmpty(XmlFileDes))
            {
                Common.ExportToXML(temp, XmlFileDes);
            }
        }
        #endregion

    }

}
