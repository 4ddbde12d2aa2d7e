/*
 * Describes one row of a temporary table of "distinte". Each property is mapped to a column by the
 * Column attribute's Name, and most are plain auto-properties with no change notification. Several
 * properties are named differently from their columns, so the column string, not the property
 * name, decides the binding. TipoIncasso is the only property with a backing field and
 * notifications.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Distinte
{
    /// <summary>
    /// Serialized as a data contract in the shared entity namespace. It inherits its row behaviour
    /// from AbstractTempTableItem, including the RaiseNotify methods used by TipoIncasso.
    /// </summary>
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class RigaTemporaneoDistinte : AbstractTempTableItem
    {

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "IdDistinta")]
        public int IdDistinta { get; set; }

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "NumeroDistinta")]
        public string NumeroDistinta { get; set; }

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "IdBancaDitta")]
        public int IdBancaDitta { get; set; }

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "DescrBancaDitta")]
        public string DescrBancaDitta { get; set; }

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "DistintaAccorpata")]
        public Boolean DistintaAccorpata { get; set; }


        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CodDivisa")]
        public string CodDivisa { get; set; }

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "DataDistinta")]
        public DateTime DataDistinta { get; set; }

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "Totale")]
        public Decimal Totale { get; set; }

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "TotaleVB")]
        public decimal TotaleVB { get; set; }

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "ArrotondamentoVB")]
        public decimal ArrotondamentoVB { get; set; }

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CodClasse")]
        public string CodClasse { get; set; }


        /// <summary>
        /// The property is named MetodoPagamento but is bound to the column "CodMetodoPagamento".
        /// Renaming the property keeps the mapping, while changing the attribute string breaks it.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CodMetodoPagamento")]
        public TipoMetodoPagamento MetodoPagamento { get; set; }


        [DataMember]
        [Pellarex.EstroAF.Column(Name = "TipologiaCommissioni")]
        public TipoCommissioni TipologiaCommissioni { get; set; }


        /// <summary>
        /// Bound to "CodIndicazionePriorita", not to the property name.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CodIndicazionePriorita")]
        public TipoIndicazionePriorita IndicazionePriorita { get; set; }

        /// <summary>
        /// A string, bound to the column "CodFinalita".
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CodFinalita")]
        public string Finalita { get; set; }


        /// <summary>
        /// StringLen caps this value at 4 characters.
        /// </summary>
        [DataMember]
        [StringLen(4)]
        [Pellarex.EstroAF.Column(Name = "CausaleBancaria")]
        public string CausaleBancaria { get; set; }


        [DataMember]
        [Pellarex.EstroAF.Column(Name = "DataValutaAzienda")]
        public DateTime DataValutaAzienda { get; set; }


        [DataMember]
        [Pellarex.EstroAF.Column(Name = "DataValutaBeneficiario")]
        public DateTime DataValutaBeneficiario { get; set; }


        [DataMember]
        [Pellarex.EstroAF.Column(Name = "DataScadenza")]
        public DateTime DataScadenza { get; set; }

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "RagioneSociale")]
        public string RagioneSociale { get; set; }

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "Partita")]
        public string Partita { get; set; }

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "NrRata")]
        public int NrRata { get; set; }

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "NumeroDocumento")]
        public string NumeroDocumento { get; set; }

        /// <summary>
        /// The column is "DataDoc", not "DataDocumento", so a query aliasing it otherwise leaves
        /// this field unfilled.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "DataDoc")]
        public DateTime DataDocumento { get; set; }

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "ImportoDareVB")]
        public decimal ImportoDareVB { get; set; }

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "ImportoAvereVB")]
        public decimal ImportoAvereVB { get; set; }

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "Annotazioni")]
        public string Annotazioni { get; set; }

        /// <summary>
        /// Bound to "DefaultTipoSequenza", so the column name and the property name differ.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "DefaultTipoSequenza")]
        public TipoSequenzaIncasso TipoSequenza { get; set; }

        private TipoIncassoRID mTipoIncasso;

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "TipoIncasso")]
        public TipoIncassoRID TipoIncasso
        {
            get { return mTipoIncasso; }
            set 
            {
                // Notifies only on an actual change. It uses the literal "TipoIncasso" rather than
                // nameof, so renaming the property requires updating both strings by hand.
                if (mTipoIncasso != value)
                {
                    RaiseNotifyPropertyChanging("TipoIncasso");
                    mTipoIncasso = value;
                    RaiseNotifyPropertyChanged("TipoIncasso");
                };
            }
        }
    }
}
