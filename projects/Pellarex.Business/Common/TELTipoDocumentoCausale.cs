/*
 * Maps a code, a description and a causale code, each to its own column, as a serializable entity.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using System.Web.Script.Serialization;

namespace Pellarex.Common
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class TELTipoDocumentoCausale : EntityDataInfoBase
        //Tabella di riferimento per CausaleConfigurata
    {
        [DataMember, Column(Name = "Codice")]
        public string Codice
        {
            // The setters are protected, so outside code can read these values but only this class
            // or derived types can assign them.
            get;
            protected set;
        }

        [DataMember, Column(Name = "Descrizione")]
        public string Descrizione
        {
            get;
            protected set;
        }

        [DataMember, Column(Name = "CodCausale")]
        public string CodCausale
        {
            get;
            protected set;
        }
    }


}
