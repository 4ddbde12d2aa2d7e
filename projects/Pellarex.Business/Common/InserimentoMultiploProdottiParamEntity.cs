/*
 * Holds, as a data contract, the inputs for adding several products to one document at once:
 * dates, causale and deposit, the target document and detail ids, two causale flags, three stock
 * display switches and the party type and id.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.Enum;

namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class InserimentoMultiploProdottiParamEntity : Pellarex.EstroAF.GenericParamEntity
    {
        /// <summary>
        /// These members have no Name, so each is serialized under its property name; renaming a
        /// property changes the contract.
        /// </summary>
        [DataMember]
        public DateTime DataDocumento { get; set; }

        [DataMember]
        public DateTime DataRegistrazione { get; set; }

        [DataMember]
        public string Causale { get; set; }

        [DataMember]
        public string Deposito { get; set; }

        [DataMember]
        public TipologiaDocumento TipoDocumento { get; set; }

        /// <summary>
        /// Plain Int32, so an unset id arrives as 0 rather than null.
        /// </summary>
        [DataMember]
        public Int32 IdDocumento { get; set; }

        [DataMember]
        public Int32 NrDettaglio { get; set; }

        [DataMember]
        public bool Causale1_MovimentoDaDepositoADeposito { get; set; }

        [DataMember]
        public Segno Causale1_FlagQtaDisponibile { get; set; }

        [DataMember]
        public bool VisualizzaDisponibile { get; set; }

        [DataMember]
        public bool VisualizzaPresuntoDisponibile { get; set; }

        [DataMember]
        public bool VisualizzaVendibile { get; set; }

        [DataMember]
        public TipoAnagrafica TipoAnagrafica { get; set; }

        [DataMember]
        public int IdAnagrafica { get; set; }

        [DataMember]
        public TipoFamigliaDocumento TipoFamiglia { get; set; }
    }
}
