/*
 * Describes an operator with the point-of-sale settings attached to them: display description,
 * login user, password, permission to change price and discount, and an inactive flag. The class
 * is marked EDICachable under two card items, Operai and OperatoriCalendario. The three bools
 * default to false, so a new record is not a point-of-sale operator, cannot change prices or
 * discounts, and counts as active.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Anagrafiche
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [EDICachable(CardItemNames = new string[] { "Operai", "OperatoriCalendario" })]
    public class PersonalePuntoVendita : EntityDataInfoBase
    {
        public PersonalePuntoVendita()
        {
        }

        // Operatore is bound to the CodOperaio column, the same column name other records use for
        // their operator code.
        [DataMember]
        [Column(Name = "CodOperaio")]
        public string Operatore { get; set; }

        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione { get; set; }

        [DataMember]
        [Column(Name = "OperatorePuntoVendita")]
        public bool OperatorePuntoVendita { get; set; }

        [DataMember]
        [Column(Name = "UtenteLogin")]
        public string UtenteLogin { get; set; }

        // The password is a plain string bound to the Password column and serialized like every
        // other DataMember.
        [DataMember]
        [Column(Name = "Password")]
        public string Password { get; set; }

        [DataMember]
        [Column(Name = "PermettiModificaPrezzoSconto")]
        public bool PermettiModificaPrezzoSconto { get; set; }
        // Disattivo defaults to false, so a record counts as active unless the column sets it.
        [DataMember]
        [Column(Name = "Disattivo")]
        public bool Disattivo { get; set; }
    }
}
