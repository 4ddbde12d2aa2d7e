/*
 * Row type for a temp table of scadenze awaiting authorization, each tied to an anagrafica, a
 * distinta id and a currency. Five amounts, dare, avere, rounding, closing and collected/paid,
 * each have a VB counterpart, while SaldoNetto has none. The row also holds an account code, a
 * sort key, a document type, an intragroup flag and an authorization state. Every property maps to
 * a column through the Column attribute and uses the same setter pattern: changing notification,
 * assignment, changed notification, all skipped when the value is equal. No member derives one
 * amount from another, so each value is stored exactly as assigned.
 */
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Distinte
{
    /// <summary>
    /// IdDistinta and the CodDivisa column are shared with RigaDistintaDaAutorizzare, giving rows
    /// of both tables a common distinta id and currency code.
    /// </summary>
    public class RigaScadenzaDaAutorizzare:AbstractTempTableItem
    {
        #region Membri Privati

        /// <summary>
        /// Until set, ints and decimals are 0, strings are null, the bool is false and each enum
        /// field holds its zero value.
        /// </summary>
        private int mIdAnagrafica;
        private TipoAnagrafica mTipoAnagrafica;
        private string mRagioneSociale;
        private decimal mImportoDare;
        private decimal mImportoAvere;
        private decimal mArrotondamento;
        private decimal mImportoDareVB;
        private decimal mImportoAvereVB;
        private decimal mArrotondamentoVB;
        private decimal mImportoChiusura;
        private decimal mImportoIncassatoPagato;
        private decimal mImportoIncassatoPagatoVB;
        private decimal mImportoChiusuraVB;
        private decimal mSaldoNetto;
        private string mContoContabile;
        private string mOrdinamento;
        private TipologiaDocumento mTipoScadenzaContabilizzata;
        private int mIdDistinta;
        private bool mSoggettoInfragruppo;
        private string mDivisa;
        private StatoAutorizzazioneScadenze mStatoAutorizzScad;
        #endregion

        #region Proprietà

        [DataMember]
        [Column(Name = "IdAnagrafica")]
        public int IdAnagrafica
        {
            get { return mIdAnagrafica; }
            set 
            {
                // Assigning the current value, such as 0 on a new row, raises neither
                // notification.
                if (mIdAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("IdAnagrafica");
                    mIdAnagrafica = value;
                    RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        [DataMember]
        [Column(Name = "TipoAnagrafica")]
        public TipoAnagrafica TipoAnagrafica
        {
            get { return mTipoAnagrafica; }
            set 
            {
                // Enum comparison uses the underlying number, so an undefined numeric value cast
                // to TipoAnagrafica is compared and stored like any other.
                if (mTipoAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("TipoAnagrafica");
                    mTipoAnagrafica = value;
                    RaiseNotifyPropertyChanged("TipoAnagrafica");
                }
            }
        }

        [DataMember]
        [Column(Name = "RagioneSociale")]
        public string RagioneSociale
        {
            get { return mRagioneSociale; }
            set 
            {
                // String comparison is ordinal and case-sensitive, so changing only the letter
                // case counts as a change.
                if (mRagioneSociale != value)
                {
                    RaiseNotifyPropertyChanging("RagioneSociale");
                    mRagioneSociale = value;
                    RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }

        /// <summary>
        /// ImportoDare and ImportoAvere are independent fields; setting one neither clears nor
        /// adjusts the other or its VB counterpart.
        /// </summary>
        [DataMember]
        [Column(Name = "ImportoDare")]
        public decimal ImportoDare
        {
            get { return mImportoDare; }
            set 
            {
                // Decimal equality ignores scale, so with 100.5 stored, assigning 100.50 raises
                // nothing and the stored value keeps one decimal place.
                if (mImportoDare != value)
                {
                    RaiseNotifyPropertyChanging("ImportoDare");
                    mImportoDare = value;
                    RaiseNotifyPropertyChanged("ImportoDare");
                }
            }
        }

        [DataMember]
        [Column(Name = "ImportoAvere")]
        public decimal ImportoAvere
        {
            get { return mImportoAvere; }
            set 
            {
                if (mImportoAvere != value)
                {
                    RaiseNotifyPropertyChanging("ImportoAvere");
                    mImportoAvere = value;
                    RaiseNotifyPropertyChanged("ImportoAvere");
                }
            }
        }

        /// <summary>
        /// Arrotondamento is stored on its own and is not applied to any other amount by this
        /// class.
        /// </summary>
        [DataMember]
        [Column(Name = "Arrotondamento")]
        public decimal Arrotondamento
        {
            get { return mArrotondamento; }
            set 
            {
                if (mArrotondamento != value)
                {
                    RaiseNotifyPropertyChanging("Arrotondamento");
                    mArrotondamento = value;
                    RaiseNotifyPropertyChanged("Arrotondamento");
                }
            }
        }

        /// <summary>
        /// The VB amounts are set separately: changing ImportoDare does not recompute
        /// ImportoDareVB, so the pair stays consistent only if the caller sets both.
        /// </summary>
        [DataMember]
        [Column(Name = "ImportoDareVB")]
        public decimal ImportoDareVB
        {
            get { return mImportoDareVB; }
            set 
            {
                if (mImportoDareVB != value)
                {
                    RaiseNotifyPropertyChanging("ImportoDareVB");
                    mImportoDareVB = value;
                    RaiseNotifyPropertyChanged("ImportoDareVB");
                }
            }
        }

        [DataMember]
        [Column(Name = "ImportoAvereVB")]
        public decimal ImportoAvereVB
        {
            get { return mImportoAvereVB; }
            set 
            {
                if (mImportoAvereVB != value)
                {
                    RaiseNotifyPropertyChanging("ImportoAvereVB");
                    mImportoAvereVB = value;
                    RaiseNotifyPropertyChanged("ImportoAvereVB");
                }
            }
        }

        [DataMember]
        [Column(Name = "ArrotondamentoVB")]
        public decimal ArrotondamentoVB
        {
            get { return mArrotondamentoVB; }
            set 
            {
                if (mArrotondamentoVB != value)
                {
                    RaiseNotifyPropertyChanging("ArrotondamentoVB");
                    mArrotondamentoVB = value;
                    RaiseNotifyPropertyChanged("ArrotondamentoVB");
                }
            }
        }

        /// <summary>
        /// ImportoChiusura and ImportoIncassatoPagato, with their VB versions, are plain stored
        /// values with no link to the dare and avere fields.
        /// </summary>
        [DataMember]
        [Column(Name = "ImportoChiusura")]
        public decimal ImportoChiusura
        {
            get { return mImportoChiusura; }
            set 
            {
                if (mImportoChiusura != value)
                {
                    RaiseNotifyPropertyChanging("ImportoChiusura");
                    mImportoChiusura = value;
                    RaiseNotifyPropertyChanged("ImportoChiusura");
                }
            }
        }

        [DataMember]
        [Column(Name = "ImportoIncassatoPagato")]
        public decimal ImportoIncassatoPagato
        {
            get { return mImportoIncassatoPagato; }
            set 
            {
                if (mImportoIncassatoPagato != value)
                {
                    RaiseNotifyPropertyChanging("ImportoIncassatoPagato");
                    mImportoIncassatoPagato = value;
                    RaiseNotifyPropertyChanged("ImportoIncassatoPagato");
                }
            }
        }

        [DataMember]
        [Column(Name = "ImportoIncassatoPagatoVB")]
        public decimal ImportoIncassatoPagatoVB
        {
            get { return mImportoIncassatoPagatoVB; }
            set 
            {
                if (mImportoIncassatoPagatoVB != value)
                {
                    RaiseNotifyPropertyChanging("ImportoIncassatoPagatoVB");
                    mImportoIncassatoPagatoVB = value;
                    RaiseNotifyPropertyChanged("ImportoIncassatoPagatoVB");
                }
            }
        }

        [DataMember]
        [Column(Name = "ImportoChiusuraVB")]
        public decimal ImportoChiusuraVB
        {
            get { return mImportoChiusuraVB; }
            set 
            {
                if (mImportoChiusuraVB != value)
                {
                    RaiseNotifyPropertyChanging("ImportoChiusuraVB");
                    mImportoChiusuraVB = value;
                    RaiseNotifyPropertyChanged("ImportoChiusuraVB");
                }
            }
        }

        /// <summary>
        /// SaldoNetto has no VB counterpart and is not computed from the other amounts; it holds
        /// whatever was assigned or loaded.
        /// </summary>
        [DataMember]
        [Column(Name = "SaldoNetto")]
        public decimal SaldoNetto
        {
            get { return mSaldoNetto; }
            set 
            {
                if (mSaldoNetto != value)
                {
                    RaiseNotifyPropertyChanging("SaldoNetto");
                    mSaldoNetto = value;
                    RaiseNotifyPropertyChanged("SaldoNetto");
                }
            }
        }

        /// <summary>
        /// Maps to the column CodConto, not ContoContabile, so the column name and the notification
        /// string differ, and each must be kept correct when renaming.
        /// </summary>
        [DataMember]
        [Column(Name = "CodConto")]
        public string ContoContabile
        {
            get { return mContoContabile; }
            set 
            {
                if (mContoContabile != value)
                {
                    RaiseNotifyPropertyChanging("ContoContabile");
                    mContoContabile = value;
                    RaiseNotifyPropertyChanged("ContoContabile");
                }
            }
        }
        
        /// <summary>
        /// Being a string, any ordering on this value compares text rather than numbers: ordinally,
        /// "10" comes before "9".
        /// </summary>
        [DataMember]
        [Column(Name = "Ordinamento")]
        public string Ordinamento
        {
            get { return mOrdinamento; }
            set 
            {
                if (mOrdinamento != value)
                {
                    RaiseNotifyPropertyChanging("Ordinamento");
                    mOrdinamento = value;
                    RaiseNotifyPropertyChanged("Ordinamento");
                }
            }
        }

        /// <summary>
        /// The property is named TipoScadenzaContabilizzata but typed TipologiaDocumento; a row
        /// holds the enum's zero value until this is set.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoScadenzaContabilizzata")]
        public TipologiaDocumento TipoScadenzaContabilizzata
        {
            get { return mTipoScadenzaContabilizzata; }
            set 
            {
                if (mTipoScadenzaContabilizzata != value)
                {
                    RaiseNotifyPropertyChanging("TipoScadenzaContabilizzata");
                    mTipoScadenzaContabilizzata = value;
                    RaiseNotifyPropertyChanged("TipoScadenzaContabilizzata");
                }
            }
        }

        /// <summary>
        /// Same column name and int type as IdDistinta in RigaDistintaDaAutorizzare and in the
        /// entity's parameters; the value is 0 until assigned.
        /// </summary>
        [DataMember] 
        [Column(Name = "IdDistinta")]
        public int IdDistinta
        {
            get { return mIdDistinta; }
            set 
            {
                if (mIdDistinta != value)
                {
                    RaiseNotifyPropertyChanging("IdDistinta");
                    mIdDistinta = value;
                    RaiseNotifyPropertyChanged("IdDistinta");
                }
            }
        }

        /// <summary>
        /// On a new row the flag is false, so assigning false raises nothing, and only setting it
        /// to true raises the notifications the first time.
        /// </summary>
        [DataMember] 
        [Column(Name = "SoggettoInfragruppo")]
        public bool SoggettoInfragruppo
        {
            get { return mSoggettoInfragruppo; }
            set 
            {
                if (mSoggettoInfragruppo != value)
                {
                    RaiseNotifyPropertyChanging("SoggettoInfragruppo");
                    mSoggettoInfragruppo = value;
                    RaiseNotifyPropertyChanged("SoggettoInfragruppo");
                }
            }
        }

        /// <summary>
        /// The column is CodDivisa, while the property and the notification string are Divisa.
        /// </summary>
        [DataMember]
        [Column(Name="CodDivisa")]
        public string Divisa
        {
            get { return mDivisa; }
            set 
            {
                if (mDivisa != value)
                {
                    RaiseNotifyPropertyChanging("Divisa");
                    mDivisa = value;
                    RaiseNotifyPropertyChanged("Divisa");
                }
            }
        }

        /// <summary>
        /// Changing the state here raises the notifications like any other column; no transition
        /// between StatoAutorizzazioneScadenze values is checked, so any state can follow any
        /// other.
        /// </summary>
        [DataMember]
        [Column(Name = "StatoAutorizzScad")]
        public StatoAutorizzazioneScadenze StatoAutorizzScad
        {
            get { return mStatoAutorizzScad; }
            set 
            {
                if (mStatoAutorizzScad != value)
                {
                    RaiseNotifyPropertyChanging("StatoAutorizzScad");
                    mStatoAutorizzScad = value;
                    RaiseNotifyPropertyChanged("StatoAutorizzScad");
                }
            }
        }
        #endregion
    }
}
