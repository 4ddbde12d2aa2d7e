using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Runtime.Serialization;

namespace Pellarex.Agenti
{
    /// <summary>
    /// Master row of the document selection. Each setter notifies only on a real change, raising
    /// Changing before the field is written and Changed after.
    /// </summary>
    [DataContract]
    public class RigaSelezioneDocumentoFirrMaster : AbstractTempTableItem
    {
        #region Fields
        private string mRagioneSociale;
        private int mIdAnagrafica;
        private TipologiaMandatoAgente mTipoMandato;
        private decimal mTotaleFirr;
        private decimal mBaseDiCalcolo;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the ragione sociale.
        /// </summary>
        /// <value>
        /// The ragione sociale.
        /// </value>
        [DataMember, Column(Name = "RagioneSociale")]
        public string RagioneSociale
        {
            get { return this.mRagioneSociale; }
            set
            {
                if (this.mRagioneSociale != value)
                {
                    this.RaiseNotifyPropertyChanging("RagioneSociale");
                    this.mRagioneSociale = value;
                    this.RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }

        /// <summary>
        /// Gets or sets the id anagrafica.
        /// </summary>
        /// <value>
        /// The id anagrafica.
        /// </value>
        [DataMember, Column(Name = "IdAnagrafica")]
        public int IdAnagrafica
        {
            get { return this.mIdAnagrafica; }
            set
            {
                if (this.mIdAnagrafica != value)
                {
                    this.RaiseNotifyPropertyChanging("IdAnagrafica");
                    this.mIdAnagrafica = value;
                    this.RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        /// <summary>
        /// Gets or sets the type of the mandato.
        /// </summary>
        /// <value>
        /// The type of the mandato.
        /// </value>
        [DataMember, Column(Name = "TipoMandato")]
        public TipologiaMandatoAgente TipoMandato
        {
            get { return this.mTipoMandato; }
            set
            {
                // Until assigned, the mandate type is the enum's zero value, so setting that value
                // on a new row raises nothing.
                if (this.mTipoMandato != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoMandato");
                    this.mTipoMandato = value;
                    this.RaiseNotifyPropertyChanged("TipoMandato");
                }
            }
        }

        /// <summary>
        /// Gets or sets the totale firr.
        /// </summary>
        /// <value>
        /// The totale firr.
        /// </value>
        [DataMember, Column(Name = "TotaleFirr")]
        public decimal TotaleFirr
        {
            get { return this.mTotaleFirr; }
            set
            {
                // Decimal equality ignores scale. After 1.0 is stored, assigning 1.00 counts as
                // unchanged, so the stored value keeps one decimal place and nothing fires.
                if (this.mTotaleFirr != value)
                {
                    this.RaiseNotifyPropertyChanging("TotaleFirr");
                    this.mTotaleFirr = value;
                    this.RaiseNotifyPropertyChanged("TotaleFirr");
                }
            }
        }

        /// <summary>
        /// Gets or sets the base di calcolo.
        /// </summary>
        /// <value>
        /// The base di calcolo.
        /// </value>
        [DataMember, Column(Name = "BaseDiCalcolo")]
        public decimal BaseDiCalcolo
        {
            get { return this.mBaseDiCalcolo; }
            set
            {
                // Same scale rule as TotaleFirr. Nothing here derives one amount from the other.
                if (this.mBaseDiCalcolo != value)
                {
                    this.RaiseNotifyPropertyChanging("BaseDiCalcolo");
                    this.mBaseDiCalcolo = value;
                    this.RaiseNotifyPropertyChanged("BaseDiCalcolo");
                }
            }
        }
        #endregion
    }
}
