/*
 * Serializable row holding a user name, three permission flags and an email address, each mapped
 * to a column. The EDICachable attribute associates the type with the card item name Anticipay.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;
using System.Web.Script.Serialization;

namespace Pellarex.Common
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    [EDICachable(CardItemNames = new[] { "Anticipay" })]
    public class UtenteAutorizzatoAnticipay : EntityDataInfoBase
    {
        // The properties are plain auto-properties without change notifications. The booleans
        // default to false on a new instance.
        public UtenteAutorizzatoAnticipay() { }

        [DataMember, Column(Name = "UtenteAutorizzato")]
        public String UtenteAutorizzato { get; set; }

        [DataMember, Column(Name = "AutorizzatoVisualizzazione")]
        public Boolean AutorizzatoVisualizzazione { get; set; }

        [DataMember, Column(Name = "AutorizzatoCreditCheck")]
        public Boolean AutorizzatoCreditCheck { get; set; }

        [DataMember, Column(Name = "AutorizzatoCreditReport")]
        public Boolean AutorizzatoCreditReport { get; set; }

        [DataMember, Column(Name = "EmailInvioCreditReport")]
        public String EmailInvioCreditReport { get; set; }
    }
}
