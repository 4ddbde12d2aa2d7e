/*
 * Adds three persisted fields to the inherited purchase-document class:
 * IdIndirizzoCaricoProdottoFinito, TerzistaCaricoProdottoFinito and
 * IndirizzoTerzistaCaricoProdottoFinito. Each property is mapped to a database column through
 * Column and serialized through DataMember. Each setter first compares the new value with the
 * stored field. Only when they differ does it raise the inherited changing notification, store the
 * value and raise the changed notification, so assigning the same value raises no notification.
 */
using Pellarex.Acquisti;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Terzisti
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class CodaOrdineDiLavorazione : CodaDocumentoAcquisto
    {
        private short mIdIndirizzoCaricoProdottoFinito;
        private int mTerzistaCaricoProdottoFinito;
        private short mIndirizzoTerzistaCaricoProdottoFinito;

        /// <summary>
        /// Serialized under the short name COL01, while the other two properties keep their own
        /// names. The column name IdIndirizzoCaricoPF also differs from the property name, so a
        /// rename on either side must keep the attribute in step.
        /// </summary>
        [DataMember(Name = "COL01")]
        [Column(Name = "IdIndirizzoCaricoPF")]
        public short IdIndirizzoCaricoProdottoFinito
        {
            get => this.mIdIndirizzoCaricoProdottoFinito;
            set
            {
                if (this.mIdIndirizzoCaricoProdottoFinito != value)
                {
                    base.RaiseNotifyPropertyChanging("IdIndirizzoCaricoProdottoFinito");
                    this.mIdIndirizzoCaricoProdottoFinito = value;
                    base.RaiseNotifyPropertyChanged("IdIndirizzoCaricoProdottoFinito");
                }
            }
        }

        /// <summary>
        /// The property name lacks the Id prefix, but it reads and writes column IdTerzistaCaricoPF
        /// and holds an int identifier.
        /// </summary>
        [DataMember]
        [Column(Name = "IdTerzistaCaricoPF")]
        public int TerzistaCaricoProdottoFinito
        {
            get => this.mTerzistaCaricoProdottoFinito;
            set
            {
                if (this.mTerzistaCaricoProdottoFinito != value)
                {
                    base.RaiseNotifyPropertyChanging("TerzistaCaricoProdottoFinito");
                    this.mTerzistaCaricoProdottoFinito = value;
                    base.RaiseNotifyPropertyChanged("TerzistaCaricoProdottoFinito");
                }
            }
        }

        [DataMember]
        [Column(Name = "IdIndirizzoTerzistaCaricoPF")]
        public short IndirizzoTerzistaCaricoProdottoFinito
        {
            get => this.mIndirizzoTerzistaCaricoProdottoFinito;
            set
            {
                if (this.mIndirizzoTerzistaCaricoProdottoFinito != value)
                {
                    this.RaiseNotifyPropertyChanging("IndirizzoTerzistaCaricoProdottoFinito");
                    this.mIndirizzoTerzistaCaricoProdottoFinito = value;
                    this.RaiseNotifyPropertyChanged("IndirizzoTerzistaCaricoProdottoFinito");
                }
            }
        }
    }
}
