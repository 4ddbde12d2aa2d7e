/*
 * Value key made of an anagrafica id and a document id. Equals and GetHashCode both use exactly
 * these two fields, so equal pairs match as dictionary or set keys.
 */
namespace Pellarex.Common
{
    using System;
    using System.Runtime.Serialization;

    [Serializable()]
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class KeyMailModificate
    {
        public KeyMailModificate(int idAnagrafica, int idDocumento)
        {
            IdDocumento = idDocumento;
            IdAnagrafica = idAnagrafica;
        }

        [DataMember()]
        public int IdAnagrafica { get; set; }

        [DataMember()]
        public int IdDocumento { get; set; }

        public override bool Equals(object obj)
        {
            var val = obj as KeyMailModificate;

            return val != null && this.IdAnagrafica == val.IdAnagrafica
                                && this.IdDocumento == val.IdDocumento;
        }

        public override int GetHashCode()
        {
            // Fixed constants mix both ids, and only the bracketed part is explicitly unchecked;
            // equal pairs always hash alike.
            return unchecked(156370345 * -1521134295 + IdAnagrafica.GetHashCode()) * -1521134295 + IdDocumento.GetHashCode();
        }
    }
}
