/*
 * Holds a single code, exposed as CodiceServizioPrepagato but bound to the column named
 * ServizioPrepagato.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = @"http://www.pellarex.it/entity")]
    public class ServizioPrepagato : EntityDataInfoBase
    {
        public ServizioPrepagato()
        {

        }

        [DataMember]
        [Column( Name = "ServizioPrepagato")]
        public string CodiceServizioPrepagato { get; set; }
    }
}
