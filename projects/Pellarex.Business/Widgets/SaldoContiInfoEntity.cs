/*
 * Describes the request and result for an account balance widget: account code, registry type and
 * id, and valuation date, plus description, balance and document type. After base() has run, the
 * constructor fills defaults through the property setters: the valuation date comes from
 * UserContext.Current.DataApplicazione, the id is 0 and the registry type is Nessuna. All seven
 * properties are data members of the EntityHelper.NAMESPACE contract and notify through
 * AbstractWidgetEntity only on a real change.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;


namespace Pellarex.Widgets
{
    /// <summary>
    /// Informazioni sul profilo Saldo conti
    /// </summary>
    [DataContractAttribute(Namespace = EntityHelper.NAMESPACE)]
    public class SaldoContiInfoEntity : AbstractWidgetEntity
    {
        #region Attributi
        /// <summary>
        /// Codice conto
        /// </summary>
        private string mCodiceConto;
        /// <summary>
        /// Tipo anagrafica (Cliente - Fornitore - Azienda - Agente)
        /// </summary>
        private TipoAnagraficaOperativa mTipoAnagrafica;
        /// <summary>
        /// Codice anagrafica
        /// </summary>
        private int mIdAnagrafica;
        /// <summary>
        /// Data valutazione dal frontend
        /// </summary>
        private DateTime mDataValutazione;
        /// <summary>
        /// mDescrizione
        /// </summary>
        private string mDescrizione;
        /// <summary>
        /// Saldo
        /// </summary>
        private decimal mSaldo;
        /// <summary>
        /// TipologiaDocumento
        /// </summary>
        private TipologiaDocumento mTipoDocumento;
        #endregion

        #region Costruttori

        /// <summary>
        /// Costruttore di SaldoContiInfoEntity
        /// </summary>
        public SaldoContiInfoEntity()
            : base()
        {
            // Data valutazione alla data applicazione
            this.DataValutazione = UserContext.Current.DataApplicazione;
            // 0 equals the int default, so this assignment stops at the setter's guard and raises
            // no notification; it only states the default explicitly.
            IdAnagrafica = 0;
            // Goes through the setter, so notifications fire only if Nessuna differs from the
            // enum's default value. DataContractSerializer does not run constructors, so a
            // deserialized instance takes these three values from the payload instead.
            this.TipoAnagrafica = TipoAnagraficaOperativa.Nessuna;

        }
        #endregion

        #region Properties

        /// <summary>
        /// Codice conto
        /// </summary>
        [DataMember]
        public string CodiceConto
        {
            get { return this.mCodiceConto; }
            set
            {
                // Account codes compare by content and case; an identical code set again leaves
                // listeners unnotified.
                if (this.mCodiceConto != value)
                {
                    this.RaiseNotifyPropertyChanging("CodiceConto");

                    this.mCodiceConto = value;

                    this.RaiseNotifyPropertyChanged("CodiceConto");
                }
            }
        }

        /// <summary>
        /// Tipo anagrafica (Cliente - Fornitore - Azienda - Agente)
        /// </summary>
        [DataMember]
        public TipoAnagraficaOperativa TipoAnagrafica
        {
            get { return this.mTipoAnagrafica; }
            set
            {
                // This property uses the TipoAnagraficaOperativa enum rather than the
                // TipoAnagrafica type used by the other registry entities; its values compare by
                // number.
                if (this.mTipoAnagrafica != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoAnagrafica");

                    this.mTipoAnagrafica = value;

                    this.RaiseNotifyPropertyChanged("TipoAnagrafica");
                }
            }
        }

        /// <summary>
        /// Codice anagrafica
        /// </summary>
        [DataMember]
        public int IdAnagrafica
        {
            get { return this.mIdAnagrafica; }
            set
            {
                if (this.mIdAnagrafica != value)
                {
                    // Fired before mIdAnagrafica changes, including when a caller replaces the
                    // constructor's 0.
                    this.RaiseNotifyPropertyChanging("IdAnagrafica");

                    this.mIdAnagrafica = value;

                    this.RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        /// <summary>
        /// Data valutazione
        /// </summary>
        [DataMember]
        public DateTime DataValutazione
        {
            get { return this.mDataValutazione; }
            set
            {
                // DateTime compares by ticks: replacing the constructor's date with the same
                // instant notifies nothing, whatever its Kind.
                if (this.mDataValutazione != value)
                {
                    // Raised while the old valuation date is still stored.
                    this.RaiseNotifyPropertyChanging("DataValutazione");

                    this.mDataValutazione = value;

                    this.RaiseNotifyPropertyChanged("DataValutazione");
                }
            }
        }

        /// <summary>
        /// Descrizione
        /// </summary>
        [DataMember]
        public string Descrizione
        {
            get
            {
                return this.mDescrizione;
            }
            set
            {
                // Description text is stored as given, with no trimming or null replacement.
                if (this.mDescrizione != value)
                {
                    this.RaiseNotifyPropertyChanging("Descrizione");

                    this.mDescrizione = value;

                    this.RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }
        /// <summary>
        /// Saldo
        /// </summary>
        [DataMember]
        public decimal Saldo
        {
            get
            {
                return this.mSaldo;
            }
            set
            {
                // Decimal compare ignores scale: 10.5 replacing 10.50 is no change, so the stored
                // scale stays.
                if (this.mSaldo != value)
                {
                    this.RaiseNotifyPropertyChanging("Saldo");

                    this.mSaldo = value;

                    this.RaiseNotifyPropertyChanged("Saldo");
                }
            }
        }
        /// <summary>
        /// Tipo documento
        /// </summary>
        [DataMember]
        public TipologiaDocumento TipoDocumento
        {
            get { return this.mTipoDocumento; }
            set
            {
                // Independent of TipoAnagrafica; changing the document type does not touch the
                // registry fields.
                if (this.mTipoDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoDocumento");

                    this.mTipoDocumento = value;

                    this.RaiseNotifyPropertyChanged("TipoDocumento");
                }
            }
        }
        #endregion

    }
}
