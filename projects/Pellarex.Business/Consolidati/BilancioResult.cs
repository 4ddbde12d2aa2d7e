/*
 * Carries a database name, server, user, password and table name together with a binary file
 * payload as one serializable result. Every member is a plain auto-property marked for
 * data-contract serialization, and the class has no logic or validation.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Consolidati
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class BilancioResult : ResultEntity
    {
        [DataMember]
        public string NomeDataBase
        {
            get; set;
        }

        [DataMember]
        public string NomeServer
        {
            get; set;
        }

        [DataMember]
        public string Utente
        {
            get; set;
        }

        [DataMember]
        public string Password
        {
            get; set;
        }

        [DataMember]
        public string NomeTabella
        {
            get; set;
        }

        [DataMember]
        public BinaryResultEntity File
        {
            get; set;
        }

        public BilancioResult() { }
    }
}
