/*
 * Wraps one XML tree string, set at construction and read back through TreeXml.
 */
using System.Runtime.Serialization;

namespace Pellarex.Contabilita
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class CausaliContabiliXML : Pellarex.EstroAF.EntityDataInfoBase
    {
        /// <summary>
        /// DataMember sits on the field because the property has no setter.
        /// </summary>
        [DataMember]
        private string mTreeXml;
        public string TreeXml
        {
            get
            {
                return mTreeXml;
            }
        }

        public CausaliContabiliXML(string treeXml)
        {
            mTreeXml = treeXml;
        }
    }
}
