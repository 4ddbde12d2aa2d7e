/*
 * Represents one VAT variation row attached to a settlement through IdLiquidazione. The periodic
 * settlement sums VariazioneDebito and VariazioneCredito over its rows to adjust the amount due,
 * and its validation rejects rows without a CodiceVariazione.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Contabilita
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public sealed class VariazioniIvaRiga : AbstractUpdatableEntity
    {
        private int mIdLiquidazione;
        [DataMember]
        [Column(Name = "IdLiquidazione")]
        public int IdLiquidazione
        {
            get => mIdLiquidazione;
            set => Set(ref mIdLiquidazione, value, "IdLiquidazione");
        }

        private int mIdVariazione;
        [DataMember]
        [Column(Name = "IdVariazione")]
        public int IdVariazione
        {
            get => mIdVariazione;
            set => Set(ref mIdVariazione, value, "IdVariazione");
        }

        /// <summary>
        /// Stored in column CodVariazione. A blank value fails the settlement's row validation.
        /// </summary>
        private string mCodiceVariazione;
        [DataMember]
        [Column(Name = "CodVariazione")]
        public string CodiceVariazione
        {
            get => mCodiceVariazione;
            set => Set(ref mCodiceVariazione, value, "CodiceVariazione");
        }

        /// <summary>
        /// Added to the settlement amount, while VariazioneCredito below is subtracted from it.
        /// </summary>
        private decimal mVariazioneDebito;
        [DataMember]
        [Column(Name = "VariazioneDebito")]
        public decimal VariazioneDebito
        {
            get => mVariazioneDebito;
            set => Set(ref mVariazioneDebito, value, "VariazioneDebito");
        }

        private decimal mVariazioneCredito;
        [DataMember]
        [Column(Name = "VariazioneCredito")]
        public decimal VariazioneCredito
        {
            get => mVariazioneCredito;
            set => Set(ref mVariazioneCredito, value, "VariazioneCredito");
        }

        /// <summary>
        /// A plain auto-property with no Column attribute, unlike the other members, and it
        /// bypasses Set.
        /// </summary>
        [DataMember]
        public TipoNaturaVariazione Natura { get; set; }

        private string mDescrizione;
        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione
        {
            get => mDescrizione;
            set => Set(ref mDescrizione, value, "Descrizione");
        }
    }
}
