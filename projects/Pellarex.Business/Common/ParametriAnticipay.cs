/*
 * Holds the Anticipay connection settings as an entity registered under the Anticipay cache item:
 * hub type, credentials, the last export date and file number, and the try-and-buy end date.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;


namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [EDICachable(CardItemNames = new string[] { "Anticipay" })]

    public class ParametriAnticipay : EntityDataInfoBase
    {
        public ParametriAnticipay() { }

        [DataMember()]
        [Column(Name = "TipoHub")]
        public short TipoHub { get; set; }

        [DataMember()]
        [Column(Name = "UserName")]
        public string UserName { get; set; }

        [DataMember()]
        [Column(Name = "Password")]
        public string Password { get; set; }

        // The property DataUltimaEsportazione maps to the column DataUltimaExp. Both dates here
        // are non-nullable, so an unset one reads as DateTime.MinValue.
        [DataMember()]
        [Column(Name = "DataUltimaExp")]
        public DateTime DataUltimaEsportazione { get; set; }

        [DataMember()]
        [Column(Name = "UltimoNrFile")]
        public short UltimoNrFile { get; set; }

        [DataMember()]
        [Column(Name = "DataFineTryAndBuy")]
        public DateTime DataFineTryAndBuy { get; set; }
    }
}
