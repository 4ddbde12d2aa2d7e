/*
 * Holds the accounting settings of a distinta: sezionale, prima nota property, causale, three
 * dates and a comment. The setters are protected, so code outside this class and its subclasses
 * can change the values only through SetImpostazioniContabiliDistinta, which overwrites all seven
 * together. The class raises no change notifications.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Contabilita
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class ImpostazioniContabiliDistinta
	{
        /// <summary>
        /// DataMember on auto-properties with protected setters still lets the data contract
        /// serializer fill them on deserialization.
        /// </summary>
        [DataMember]
        public string SezionaleRegistrazioni { get; protected set; }

        [DataMember]
        public string CodProprietaRegistrazioni { get; protected set; }

        [DataMember]
        public string Causale { get; protected set; }

        [DataMember]
        public DateTime DataRegistrazione { get; protected set; }

        [DataMember]
        public DateTime DataDocumento { get; protected set; }

        [DataMember]
        public DateTime DataCompetenza { get; protected set; }

        [DataMember]
        public string Commento { get; protected set; }

        /// <summary>
        /// The parameters come in a different order from the properties: causale comes before
        /// proprietaPN. Since both are strings, swapping them in a positional call still compiles
        /// but stores each value in the other property.
        /// </summary>
        public void SetImpostazioniContabiliDistinta(string sezionale, string causale, string proprietaPN,
            DateTime dataRegistrazione, DateTime dataDocumento, DateTime dataCompetenza, string commento)
        {
            SezionaleRegistrazioni = sezionale;
            Causale = causale;
            CodProprietaRegistrazioni = proprietaPN;
            DataRegistrazione = dataRegistrazione;
            DataDocumento = dataDocumento;
            DataCompetenza = dataCompetenza;
            Commento = commento;
        }
    }
}
