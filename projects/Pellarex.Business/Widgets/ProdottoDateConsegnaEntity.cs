/*
 * Carries a registry identifier and type, a product code with its description, and a detail flag
 * as a DataContract entity built on AbstractWidgetEntity. Each stored property raises changing and
 * changed notices only when a different value is assigned.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Runtime.Serialization;


namespace Pellarex.Widgets
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ProdottoDateConsegnaEntity : AbstractWidgetEntity
    {
        #region Costruttore
        public ProdottoDateConsegnaEntity() : base()
        {
        }
        #endregion

        #region objects
        int mIdAnagrafica;
        [DataMember]
        public int IdAnagrafica
        {
            get { return mIdAnagrafica; }
            set
            {
                if (mIdAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("IdAnagrafica");
                    mIdAnagrafica = value;
                    RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        /// <summary>
        /// The enum starts at its zero value until assigned, because the constructor sets nothing.
        /// </summary>
        TipoAnagrafica mTipologiaAnagrafica;
        [DataMember]
        public TipoAnagrafica TipologiaAnagrafica
        {
            get { return mTipologiaAnagrafica; }
            set
            {
                if (mTipologiaAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("TipologiaAnagrafica");
                    mTipologiaAnagrafica = value;
                    RaiseNotifyPropertyChanged("TipologiaAnagrafica");
                }
            }
        }

        /// <summary>
        /// Only Prodotto and Dettaglio have a Column name here; the other properties are mapped
        /// only by their DataMember.
        /// </summary>
        string mProdotto;
        [DataMember]
        [Column(Name = "Prodotto")]
        public string Prodotto
        {
            get { return mProdotto; }
            set
            {
                if (mProdotto != value)
                {
                    RaiseNotifyPropertyChanging("Prodotto");
                    mProdotto = value;
                    RaiseNotifyPropertyChanged("Prodotto");
                }
            }
        }

        string mDescrizione;
        [DataMember]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        /// <summary>
        /// A plain flag with no logic attached; assigning the value it already holds raises no
        /// notification.
        /// </summary>
        bool mDettaglio;
        [DataMember]
        [Column(Name = "Dettaglio")]
        public bool Dettaglio
        {
            get { return mDettaglio; }
            set
            {
                if (mDettaglio != value)
                {
                    RaiseNotifyPropertyChanging("Dettaglio");
                    mDettaglio = value;
                    RaiseNotifyPropertyChanged("Dettaglio");
                }
            }
        }
        #endregion
    }
}
