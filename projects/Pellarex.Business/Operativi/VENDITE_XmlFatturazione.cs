/*
 * Two data-contract types that carry XML text. One is a modal entity whose TestoXML raises
 * changing and changed notifications only when the text differs; the other is a parameter entity
 * whose TestoXML is a plain auto-property.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Operativi
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class VisualizzaXmlFatturazioneElettronicaEntity : AbstractModalEntity
    {
        #region private fields

        private string mTestoXML;

        #endregion

        #region Properties


        [DataMember]
        public string TestoXML
        {
            get
            {
                return this.mTestoXML;
            }
            set
            {
                if (mTestoXML != value)
                {
                    RaiseNotifyPropertyChanging("TestoXML");
                    mTestoXML = value;
                    RaiseNotifyPropertyChanged("TestoXML");
                }
            }
        }

        #endregion

    }

    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class VisualizzaXmlParam : Pellarex.EstroAF.GenericParamEntity
    {
        #region ctor

        public VisualizzaXmlParam()
        {

        }
        #endregion

        /// <summary>
        /// Plain auto-property: setting it raises no notification, unlike the modal entity's
        /// TestoXML.
        /// </summary>
        [DataMember]
        public string TestoXML { get; set; }
    }

    

}
