/*
 * Represents one price-list entry for a customer: article code, list type and description, unit
 * value and a validity window, plus a cache state. All seven properties are data members of the
 * EntityHelper.NAMESPACE contract. They share the change-notification sequence of
 * AbstractWidgetEntity (changing notification, field write, changed notification), run only when
 * the value differs. The start and end dates are stored independently; nothing here relates them
 * to each other or to the current date.
 */
using System;
using System.Runtime.Serialization;

using Pellarex.EstroAF;

namespace Pellarex.Widgets
{
    /// <summary>
    /// Prezzi di listino aziendale del cliente. 
    /// </summary>
    [DataContractAttribute(Namespace = EntityHelper.NAMESPACE)]
    public class PrezziListinoAziendaleClienteEntity : AbstractWidgetEntity
    {
        #region Attributi

        /// <summary>
        /// CodArt
        /// </summary>
        private string mCodArt;
        ///<summary>
        /// Tipologia Listino
        ///</summary>
        private int mTipoListino;
        ///<summary>
        /// Descrizione Listino
        ///</summary>
        private string mDescrizioneListino;
        ///<summary>
        /// Valore Unitario
        ///</summary>
        private decimal mValoreUnitario;
        ///<summary>
        /// Data Inizio Validità
        ///</summary>
        private DateTime mDataInizioValidita;
        ///<summary>
        /// Data Fine Validità
        ///</summary>
        private DateTime mDataFineValidita;
        /// <summary>
        /// Informazioni sullo stato dell'entity nella cache-view
        /// </summary>
        private CardEntityState mCardEntityState;

        #endregion

        #region Properties  
        ///<summary>
        /// CodArt
        ///</summary>
        [DataMember]
        public string CodArt
        {
            get { return mCodArt; }
            set
            {
                // Article codes compare case-sensitively, so "a1" and "A1" count as different and
                // both notify.
                if (mCodArt != value)
                {
                    // Raised before mCodArt changes, so a handler can still read the previous
                    // code.
                    this.RaiseNotifyPropertyChanging("CodArt");
                    mCodArt = value;
                    this.RaiseNotifyPropertyChanged("CodArt");
                }
            }
        }
        ///<summary>
        /// Tipologia Listino
        ///</summary>
        [DataMember]
        public int TipoListino
        {
            get { return mTipoListino; }
            set
            {
                // A plain int, stored without checking it against any list of known types.
                if (mTipoListino != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoListino");
                    mTipoListino = value;
                    this.RaiseNotifyPropertyChanged("TipoListino");
                }
            }
        }
        ///<summary>
        /// Descrizione Listino
        ///</summary>
        [DataMember]
        public string DescrizioneListino
        {
            get { return mDescrizioneListino; }
            set
            {
                // Description text is stored exactly as passed, null included.
                if (mDescrizioneListino != value)
                {
                    this.RaiseNotifyPropertyChanging("DescrizioneListino");
                    mDescrizioneListino = value;
                    this.RaiseNotifyPropertyChanged("DescrizioneListino");
                }
            }
        }
        ///<summary>
        /// Valore Unitario
        ///</summary>
        [DataMember]
        public decimal ValoreUnitario
        {
            get { return mValoreUnitario; }
            set
            {
                // Decimal equality ignores scale: 1.0 and 1.00 are equal, so that assignment
                // raises nothing and the stored value keeps its old scale.
                if (mValoreUnitario != value)
                {
                    this.RaiseNotifyPropertyChanging("ValoreUnitario");
                    mValoreUnitario = value;
                    this.RaiseNotifyPropertyChanged("ValoreUnitario");
                }
            }
        }

        ///<summary>
        /// Data Inizio Validità
        ///</summary>
        [DataMember]
        public DateTime DataInizioValidita
        {
            get { return mDataInizioValidita; }
            set
            {
                // DateTime equality compares ticks only and ignores Kind. The same clock time with
                // a different Kind is therefore treated as unchanged, and the old Kind is kept.
                if (mDataInizioValidita != value)
                {
                    this.RaiseNotifyPropertyChanging("DataInizioValidita");
                    // Written between the two notifications, like every other field here.
                    mDataInizioValidita = value;
                    this.RaiseNotifyPropertyChanged("DataInizioValidita");
                }
            }
        }
        ///<summary>
        /// Data Fine Validità
        ///</summary>
        [DataMember]
        public DateTime DataFineValidita
        {
            get { return mDataFineValidita; }
            set
            {
                // Uses the same tick comparison as DataInizioValidita; any date is accepted as
                // given, whatever the start date holds.
                if (mDataFineValidita != value)
                {
                    this.RaiseNotifyPropertyChanging("DataFineValidita");
                    mDataFineValidita = value;
                    this.RaiseNotifyPropertyChanged("DataFineValidita");
                }
            }
        }
        /// <summary>
        /// Stato dell'Entity in cache
        /// </summary>
        [DataMember]
        public CardEntityState CardEntityState
        {
            get { return this.mCardEntityState; }
            set
            {
                // Reassigning the current state is silent; only a different state reaches
                // listeners.
                if (this.mCardEntityState != value)
                {
                    this.RaiseNotifyPropertyChanging("CardEntityState");
                    this.mCardEntityState = value;
                    this.RaiseNotifyPropertyChanged("CardEntityState");
                }
            }
        }

        #endregion
    }
}
