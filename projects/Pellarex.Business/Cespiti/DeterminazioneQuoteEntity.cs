/*
 * Holds the filter criteria, the selected calculation type, the result tables and the totals of
 * the depreciation-quota determination screen. It also turns one fixed asset plus those settings
 * into a ParametriQuoteAmmortamento for the quota calculation. Every settable property follows one
 * pattern: a backing field, a changing notification before the write, and a changed notification
 * after it, with nothing raised when the new value equals the current one. The filter properties
 * share the "Refresh" data-parameter group, while TipoCalcolo, the result tables and the totals
 * stay outside it. RecuperaParametriQuote reads Esercizio and TipoCalcolo from this entity at call
 * time, so both should be set before it is called for each asset.
 */
using Pellarex.EstroAF;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pellarex.Cespiti
{
    /// <summary>
    /// Entity della schermata determinazione quote
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class DeterminazioneQuoteEntity : AbstractActionViewEntity
    {
        /// <inheritdoc/>
        protected override void OnIsValid(MessageList messageList)
        {
        }

        /// <summary>
        /// Backing field for the reference year; a short, so it is 0 until assigned, and that value
        /// is what RecuperaParametriQuote copies into every ParametriQuoteAmmortamento it builds.
        /// </summary>
        private short mEsercizio;
        /// <summary>
        /// Esercizio di riferimento
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Refresh")]
        [Required(Title = "Esercizio")]
        public short Esercizio
        {
            get { return mEsercizio; }
            set
            {
                // The equality check keeps a repeated assignment of the same value from raising
                // any notification; the changing notice goes out while the field still holds the
                // old value and the changed notice after the write, an order shared by every
                // property in this class.
                if (mEsercizio != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Esercizio));
                    mEsercizio = value;
                    RaiseNotifyPropertyChanged(nameof(Esercizio));
                }
            }
        }


        /// <summary>
        /// Lower end of the asset code range; it stays null until assigned, and string inequality
        /// compares contents, so assigning an equal string raises no notification.
        /// </summary>
        private string mDalCodice;
        /// <summary>
        /// Cespite dal quale si vuole calcolare
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Refresh")]
        public string DalCodice
        {
            get { return mDalCodice; }
            set
            {
                if (mDalCodice != value)
                {
                    RaiseNotifyPropertyChanging(nameof(DalCodice));
                    mDalCodice = value;
                    RaiseNotifyPropertyChanged(nameof(DalCodice));
                }
            }
        }

        /// <summary>
        /// Upper end of the code range paired with mDalCodice; neither setter looks at the other
        /// value, so the two are stored independently.
        /// </summary>
        private string mAlCodice;
        /// <summary>
        /// Cespite al quale  calcolare
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Refresh")]
        public string AlCodice
        {
            get { return mAlCodice; }
            set
            {
                if (mAlCodice != value)
                {
                    RaiseNotifyPropertyChanging(nameof(AlCodice));
                    mAlCodice = value;
                    RaiseNotifyPropertyChanged(nameof(AlCodice));
                }
            }
        }

        private string mCategoria;
        /// <summary>
        /// Categoria
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Refresh")]
        public string Categoria
        {
            get { return mCategoria; }
            set
            {
                if (mCategoria != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Categoria));
                    mCategoria = value;
                    RaiseNotifyPropertyChanged(nameof(Categoria));
                }
            }
        }


        private string mClasse;

        /// <summary>
        /// Classe
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Refresh")]
        public string Classe
        {
            get { return mClasse; }
            set
            {
                if (mClasse != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Classe));
                    mClasse = value;
                    RaiseNotifyPropertyChanged(nameof(Classe));
                }
            }
        }

        private string mSottoclasse;

        /// <summary>
        /// SottoClasse
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Refresh")]
        public string Sottoclasse
        {
            get { return mSottoclasse; }
            set
            {
                if (mSottoclasse != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Sottoclasse));
                    mSottoclasse = value;
                    RaiseNotifyPropertyChanged(nameof(Sottoclasse));
                }
            }
        }

        /// <summary>
        /// DateTime is a value type, so without an assignment this holds DateTime.MinValue rather
        /// than an empty value; the same applies to mAllaDataAcquisizione below.
        /// </summary>
        private DateTime mDallaDataAcquisizione;
        /// <summary>
        /// Data di acquisizione dalla quale filtrare
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Refresh")]
        public DateTime DallaDataAcquisizione
        {
            get { return mDallaDataAcquisizione; }
            set
            {
                if (mDallaDataAcquisizione != value)
                {
                    RaiseNotifyPropertyChanging(nameof(DallaDataAcquisizione));
                    mDallaDataAcquisizione = value;
                    RaiseNotifyPropertyChanged(nameof(DallaDataAcquisizione));
                }
            }
        }

        private DateTime mAllaDataAcquisizione;
        /// <summary>
        /// Data di acquisizione alla quale filtrare
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Refresh")]
        public DateTime AllaDataAcquisizione
        {
            get { return mAllaDataAcquisizione; }
            set
            {
                if (mAllaDataAcquisizione != value)
                {
                    RaiseNotifyPropertyChanging(nameof(AllaDataAcquisizione));
                    mAllaDataAcquisizione = value;
                    RaiseNotifyPropertyChanged(nameof(AllaDataAcquisizione));
                }
            }
        }

        /// <summary>
        /// Flag read together with mLimiteCostoStorico according to the summary; false by default.
        /// </summary>
        private bool mCespitiInferiori;
        /// <summary>
        /// Se selezionato considera anche i cespiti al di sotto del costo storico
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Refresh")]
        public bool CespitiInferiori
        {
            get { return mCespitiInferiori; }
            set
            {
                if (mCespitiInferiori != value)
                {
                    RaiseNotifyPropertyChanging(nameof(CespitiInferiori));
                    mCespitiInferiori = value;
                    RaiseNotifyPropertyChanged(nameof(CespitiInferiori));
                }
            }
        }

        /// <summary>
        /// Decimal threshold starting at 0; no member of this class reads it, it is only carried in
        /// the Refresh group with the other filters.
        /// </summary>
        private decimal mLimiteCostoStorico;
        /// <summary>
        /// Limite costo storico
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Refresh")]
        public decimal LimiteCostoStorico
        {
            get { return mLimiteCostoStorico; }
            set
            {
                if (mLimiteCostoStorico != value)
                {
                    RaiseNotifyPropertyChanging(nameof(LimiteCostoStorico));
                    mLimiteCostoStorico = value;
                    RaiseNotifyPropertyChanged(nameof(LimiteCostoStorico));
                }
            }
        }

        /// <summary>
        /// Filter on the depreciation type; RecuperaParametriQuote does not read it, since the
        /// TipoAmmortamento it places in the parameters comes from the asset itself.
        /// </summary>
        private Enum.TipoAmmortamento mTipologiaAmmortamento;
        /// <summary>
        /// Tipologia di ammortamento
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Refresh")]
        public Enum.TipoAmmortamento TipologiaAmmortamento
        {
            get { return mTipologiaAmmortamento; }
            set
            {
                if (mTipologiaAmmortamento != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TipologiaAmmortamento));
                    mTipologiaAmmortamento = value;
                    RaiseNotifyPropertyChanged(nameof(TipologiaAmmortamento));
                }
            }
        }

        /// <summary>
        /// Filter on the asset type; the TipoCespite placed in the parameters comes from the
        /// asset's category, not from this field.
        /// </summary>
        private Enum.TipologiaCespite mTipoCespite;
        /// <summary>
        /// Tipologia cespite
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Refresh")]
        public Enum.TipologiaCespite TipoCespite
        {
            get { return mTipoCespite; }
            set
            {
                if (mTipoCespite != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TipoCespite));
                    mTipoCespite = value;
                    RaiseNotifyPropertyChanged(nameof(TipoCespite));
                }
            }
        }

        /// <summary>
        /// Chooses which quota family RecuperaParametriQuote enables: it is compared against
        /// Fiscali, Finanziarie and Civilistiche, so at most one of the three enable flags can be
        /// true. Unlike the filters it carries no Refresh group.
        /// </summary>
        private Enum.TipoQuoteCespiti mTipoCalcolo;
        /// <summary>
        /// stabilisce il tipo di calcolo che verra fatto
        /// </summary>
        [DataMember]
        [Required(Title = "Tipo Calcolo")]
        public Enum.TipoQuoteCespiti TipoCalcolo
        {
            get { return mTipoCalcolo; }
            set
            {
                if (mTipoCalcolo != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TipoCalcolo));
                    mTipoCalcolo = value;
                    RaiseNotifyPropertyChanged(nameof(TipoCalcolo));
                }
            }
        }

        /// <summary>
        /// Table of rows for the fiscal quotas, kept outside the Refresh group like the other three
        /// tables and the totals below.
        /// </summary>
        private TempTable mRigheQuoteFiscali;
        /// <summary>
        /// Tempo delle righe relative alle quote fiscali
        /// </summary>
        [DataMember]
        public TempTable RigheQuoteFiscali
        {
            get { return mRigheQuoteFiscali; }
            set
            {
                if (mRigheQuoteFiscali != value)
                {
                    RaiseNotifyPropertyChanging(nameof(RigheQuoteFiscali));
                    mRigheQuoteFiscali = value;
                    RaiseNotifyPropertyChanged(nameof(RigheQuoteFiscali));
                }
            }
        }
        /// <summary>
        /// Tempo delle righe relative alle quote finanziarie
        /// </summary>
        private TempTable mRigheQuoteFinanziarie;
        /// <summary>
        /// Tempo delle righe relative alle quote finanziarie
        /// </summary>
        [DataMember]
        public TempTable RigheQuoteFinanziarie
        {
            get { return mRigheQuoteFinanziarie; }
            set
            {
                if (mRigheQuoteFinanziarie != value)
                {
                    RaiseNotifyPropertyChanging(nameof(RigheQuoteFinanziarie));
                    mRigheQuoteFinanziarie = value;
                    RaiseNotifyPropertyChanged(nameof(RigheQuoteFinanziarie));
                }
            }
        }
        /// <summary>
        /// Tempo delle righe relative alle quote civilistiche
        /// </summary>
        private TempTable mRigheQuoteCivilistiche;
        /// <summary>
        /// Tempo delle righe relative alle quote civilistiche
        /// </summary>
        [DataMember]
        public TempTable RigheQuoteCivilistiche
        {
            get { return mRigheQuoteCivilistiche; }
            set
            {
                if (mRigheQuoteCivilistiche != value)
                {
                    RaiseNotifyPropertyChanging(nameof(RigheQuoteCivilistiche));
                    mRigheQuoteCivilistiche = value;
                    RaiseNotifyPropertyChanged(nameof(RigheQuoteCivilistiche));
                }
            }
        }
        /// <summary>
        /// Tempo delle righe relative ai cespiti esauriti
        /// </summary>
        private TempTable mRigheCespitiEsauriti;
        /// <summary>
        /// Tempo delle righe relative ai cespiti esauriti
        /// </summary>
        [DataMember]
        public TempTable RigheCespitiEsauriti
        {
            get { return mRigheCespitiEsauriti; }
            set
            {
                if (mRigheCespitiEsauriti != value)
                {
                    RaiseNotifyPropertyChanging(nameof(RigheCespitiEsauriti));
                    mRigheCespitiEsauriti = value;
                    RaiseNotifyPropertyChanged(nameof(RigheCespitiEsauriti));
                }
            }
        }
        /// <summary>
        /// Lista di entity definita per invocare il metodo CalcoloQuoteAnniPrecedenti, sarà riempita con le righe gridView delle quote
        /// </summary>
        [DataMember]
        public List<ParametriQuoteAmmortamento> ParametriQuote { get; set; }

        /// <summary>
        /// Whole-depreciation amount filled by SetParametriAziendaCespiti from the company
        /// parameters; 0 until that method runs.
        /// </summary>
        private decimal mImportoAmmtoIntegrale;
        [DataMember]
        public decimal ImportoAmmtoIntegrale
        {
            get { return mImportoAmmtoIntegrale; }
            set
            {
                if (mImportoAmmtoIntegrale != value)
                {
                    RaiseNotifyPropertyChanging(nameof(ImportoAmmtoIntegrale));
                    mImportoAmmtoIntegrale = value;
                    RaiseNotifyPropertyChanged(nameof(ImportoAmmtoIntegrale));
                }
            }
        }

        /// <summary>
        /// Totals for the ordinary, financial and civil depreciation; no member of this class
        /// computes or reads them, so they hold whatever a caller assigns, starting at 0.
        /// </summary>
        private decimal mTotaleAmmortamentoOrdinario;
        [DataMember]
        public decimal TotaleAmmortamentoOrdinario
        {
            get { return mTotaleAmmortamentoOrdinario; }
            set
            {
                if (mTotaleAmmortamentoOrdinario != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TotaleAmmortamentoOrdinario));
                    mTotaleAmmortamentoOrdinario = value;
                    RaiseNotifyPropertyChanged(nameof(TotaleAmmortamentoOrdinario));
                }
            }
        }

        private decimal mTotaleAmmortamentoFinanziario;
        [DataMember]
        public decimal TotaleAmmortamentoFinanziario
        {
            get { return mTotaleAmmortamentoFinanziario; }
            set
            {
                if (mTotaleAmmortamentoFinanziario != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TotaleAmmortamentoFinanziario));
                    mTotaleAmmortamentoFinanziario = value;
                    RaiseNotifyPropertyChanged(nameof(TotaleAmmortamentoFinanziario));
                }
            }
        }

        private decimal mTotaleAmmortamentoCivilistico;
        [DataMember]
        public decimal TotaleAmmortamentoCivilistico
        {
            get { return mTotaleAmmortamentoCivilistico; }
            set
            {
                if (mTotaleAmmortamentoCivilistico != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TotaleAmmortamentoCivilistico));
                    mTotaleAmmortamentoCivilistico = value;
                    RaiseNotifyPropertyChanged(nameof(TotaleAmmortamentoCivilistico));
                }
            }
        }

        /// <summary>
        /// Copies only ImportoAmmtoIntegrale from the company asset parameters; parametriCespiti is
        /// dereferenced directly, so it must not be null.
        /// </summary>
        public void SetParametriAziendaCespiti(ParametriAziendaCespiti parametriCespiti)
        {
            this.ImportoAmmtoIntegrale = parametriCespiti.ImportoAmmtoIntegrale;
        }

        /// <summary>
        /// Parametri per il calcolo delle quote di ammortamento
        /// </summary>
        public ParametriQuoteAmmortamento RecuperaParametriQuote(CespitiInAmmortamento cespiti, QuoteAmmortamentoFiscali fiscali = null, QuoteAmmortamentoFinanziarie finanziarie = null, QuoteAmmortamentoCivilistiche civilistiche = null)
        {
            // A new parameter object is created on each call, so settings from one asset never
            // carry over to the next.
            ParametriQuoteAmmortamento parametriCalcoli = new ParametriQuoteAmmortamento();


            // Asset identity, dates and useful-life data come straight from the cespite, while
            // Esercizio comes from this entity, so every asset processed with the same entity gets
            // the same year.
            parametriCalcoli.CodCespite = cespiti.CodCespite;
            parametriCalcoli.Esercizio = this.Esercizio;
            // CategoriaEDI is dereferenced here and below for the type, the useful-life flag and
            // the first-year percentages, so the asset must have its category set.
            parametriCalcoli.TipoCespite = cespiti.CategoriaEDI.TipoCespite;
            parametriCalcoli.GestitoAVitaUtile = cespiti.CategoriaEDI.GestitoAVitaUtile;
            parametriCalcoli.DataAcquisto = cespiti.DataAcquisto;
            parametriCalcoli.DateInizioVitaUtile = cespiti.DataInizioVitaUtile;
            parametriCalcoli.DateFineVitaUtile = cespiti.DataFineVitaUtile;
            parametriCalcoli.DurataVitaUtile = cespiti.DurataVitaUtile;



            // Civil depreciation is enabled only when the asset allows it and the screen asks for
            // civil quotas: TipoCalcolo Civilistiche with AbilitaAmmortamentoCivilistico false
            // yields false, and TipoCalcolo Fiscali yields false whatever the asset says.
            parametriCalcoli.AbilitaAmmtoCivilistico = cespiti.AbilitaAmmortamentoCivilistico && this.TipoCalcolo == Enum.TipoQuoteCespiti.Civilistiche;
            parametriCalcoli.PercentualeFiscale = cespiti.PercFiscale;
            parametriCalcoli.PercentualeCivilistica = cespiti.PercCivilistica;
            // The optional quota objects are attached as passed; when present, the fiscal and
            // civil ones get the asset's percentage written onto them, replacing what they held,
            // while the financial one receives no percentage.
            parametriCalcoli.quoteFiscali = fiscali;
            if (parametriCalcoli.quoteFiscali != null)
                parametriCalcoli.quoteFiscali.PercentualeFiscale = parametriCalcoli.PercentualeFiscale;

            parametriCalcoli.quoteCivilistiche = civilistiche;
            if (parametriCalcoli.quoteCivilistiche != null)
                parametriCalcoli.quoteCivilistiche.PercentualeCivilistica = parametriCalcoli.PercentualeCivilistica;

            parametriCalcoli.quoteFinanziarie = finanziarie;
            // Fixed to false here, and DaDeterminazioneQuote fixed to true below, so every object
            // built by this method is marked as a non-definitive calculation coming from this
            // screen.
            parametriCalcoli.AmmortamentoDefinitivo = false;
            // First-year percentages come from the category, unlike PercFiscale and
            // PercCivilistica, which are read from the asset above.
            parametriCalcoli.PercentualePrimoEsercizioFiscale = cespiti.CategoriaEDI.PercentualePrimoEsercizio;
            parametriCalcoli.PercentualePrimoEsercizioCivilistico = cespiti.CategoriaEDI.PercentualePrimoEsercizioCivilistica;
            parametriCalcoli.DaDeterminazioneQuote = true;
            // Each flag tests TipoCalcolo against a different member, so with Fiscali the result
            // is AbilitaFiscale true and AbilitaFinanziario false; a value matching none of the
            // three leaves all three enable flags false.
            parametriCalcoli.AbilitaFiscale = this.TipoCalcolo == Enum.TipoQuoteCespiti.Fiscali;
            parametriCalcoli.AbilitaFinanziario = this.TipoCalcolo == Enum.TipoQuoteCespiti.Finanziarie;

            parametriCalcoli.TipoAmmortamento = cespiti.TipoAmmortamento;
            return parametriCalcoli;

        }


    }

}
