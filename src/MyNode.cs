/*
 * Holds one form field's name, value and kind, as read from XML or from the database.
 */
namespace Lorrevel
{
    public class myNode
    {
        public string NodeName;
        public string NodeValue;
        public NodeType nodeType;
        public myNode(string nodeName,string nodeValue,NodeType NodeType)
        {
            NodeName = nodeName;
            NodeValue = nodeValue;
            nodeType = NodeType;
        }
        /// <summary>
        /// FillForm handles Image and RichText specially; Text and Number both go through SetField.
        /// </summary>
        public enum NodeType
        {
            Image,
            Text,
            Number,
            RichText
        }
   
    }
    
}
