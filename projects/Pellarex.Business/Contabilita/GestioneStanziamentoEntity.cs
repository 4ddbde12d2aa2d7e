/*
 * Models a budget allocation as a serializable card entity: header fields (account, registry id,
 * document number, analytic codes, distribution type) plus a collection of yearly rows, each
 * holding a year, a yearly total and twelve monthly amounts. OnIsValid collects errors into a
 * MessageList instead of throwing. It checks each row's year, compares month sums with yearly
 * totals, looks for duplicate years, requires an account or registry id, and applies analytic-code
 * rules chosen by injected parameters. Those parameters and the document numbering reach the
 * entity through the Set methods, so they must be assigned before validation runs. Every property
 * setter raises changing and changed notifications only when the value really differs.
 */
using System;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

using Pellarex.Contabilita;



using Pellarex;

using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// Header entity for one allocation; its rows live in RigheStanziamento, and most of its logic
    /// either validates those rows or fills their monthly amounts.
    /// </summary>
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class GestioneStanziamentoEntity : AbstractCardEntity
    {
        
        /// <summary>
        /// Backing fields for the mapped columns; each is written only through its property, so
        /// every change raises notifications.
        /// </summary>
        private int mIdGestioneStanziamento;
        private int mIdAnagrafica;
        private TipoAnagraficaClienteFornitoreLeads mTipoAnagrafica;
        private string mContoContabile;
        private string mNumeroDocumento;
        private string mCodClasse;
        private string mCodCdc;
        private string mCodSottoCdc;
        private string mCodContoAnalitico;
        /// <summary>
        /// Read by OnIsValid: any value other than Annuale requires the twelve months of each row
        /// to add up to the row's yearly total.
        /// </summary>
        private TipoRipartizioneGestioneStanziamento mTipoRipartizione;

        public GestioneStanziamentoEntity()
        {
        }

        /// <summary>
        /// Adds every problem found to messageList and returns nothing. RigheStanziamento,
        /// PianoDeiContiEDI and ParametriBDGEconomico are dereferenced directly (the last two only
        /// when the first flag is true), so they must be non-null by the time this runs or a
        /// NullReferenceException follows.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            RowValidations rowValidations = new RowValidations();

            // An Anno of 0 is the default value of a short, so it counts as "year not set" for any
            // row that was never filled in.
            rowValidations.Add(new RowValidation<RigaGestioneStanziamento>()
            {
                Predicate = a => { return a.Anno == 0; },
                Message = (row, pos) => new MessageItem("Riga {0}: Impostare l'Anno", -1, MessageType.Error, pos)
            });
            // Only monthly-type distributions must reconcile; an annual distribution may leave the
            // months at any value.
            if(TipoRipartizione != TipoRipartizioneGestioneStanziamento.Annuale)
            { 
                rowValidations.Add(new RowValidation<RigaGestioneStanziamento>()
                {
                    Predicate = a => { return Math.Abs(SommaMesi(a) - a.TotaleAnno) > 0.02M; },
                    Message = (row, pos) => new MessageItem("Riga {0}: Totale Anno diverso da Somma Mesi", -1, MessageType.Error, pos)
                });
            }
            // Runs the rules built above on the rows; the message list receives whatever each
            // failing predicate's Message produces.
            RigheStanziamento.CheckValidationRules(rowValidations, messageList);

            // Rows sharing the same Anno raise a duplicate-year error, so each year can appear on
            // at most one row.
            RigheStanziamento.CheckDuplicatedValueRule(nameof(RigaGestioneStanziamento.Anno), new MessageItem("Anno duplicato", -1), messageList);

            // An empty or null account together with an IdAnagrafica of 0 means neither one was
            // chosen; either of them alone is enough.
            if (string.IsNullOrEmpty(ContoContabile) && IdAnagrafica == 0)
            {
                messageList.Add(new MessageItem("Selezionare almeno uno tra Fornitore e Conto Contabile", -1));
            }

            // Analytic codes become mandatory only when the chart of accounts generates
            // cost-centre analytic entries and the budget parameters make analytics blocking;
            // otherwise none of the cases below is checked.
            if (PianoDeiContiEDI.GeneraMovimentoAnaliticoCDC && ParametriBDGEconomico.AnaliticaBloccanteInCompilazioneBudget)
            {
                switch(ParametriBDGEconomico.TipoVisualizzazioneAnalitica)
                {
                    // Standard display requires no analytic code.
                    case TipoVisualizzazioneAnalitica.Standard:
                        break;
                    // Cost centre only: only CodCdc must be filled.
                    case TipoVisualizzazioneAnalitica.SoloCdC:
                        if (string.IsNullOrEmpty(CodCdc))
                            messageList.Add(new MessageItem("Impostare il Centro di Costo", -1, nameof(CodCdc)));
                        break;
                    // Analytic account only: only CodContoAnalitico must be filled.
                    case TipoVisualizzazioneAnalitica.SoloCA:
                        if (string.IsNullOrEmpty(CodContoAnalitico))
                            messageList.Add(new MessageItem("Impostare il Conto Analitico", -1, nameof(CodContoAnalitico)));
                        break;
                    // If either code is missing, a single combined message is added rather than
                    // one per field.
                    case TipoVisualizzazioneAnalitica.CdCPiuCA:
                        if (string.IsNullOrEmpty(CodContoAnalitico) || string.IsNullOrEmpty(CodCdc))
                            messageList.Add(new MessageItem("Conto Analitico e Centro di Costo Obbligatori", -1));
                        break;
                    // Cost centre plus sub-centre: both codes are required, and one combined
                    // message is added.
                    case TipoVisualizzazioneAnalitica.CdCPiuSC:
                        if (string.IsNullOrEmpty(CodSottoCdc) || string.IsNullOrEmpty(CodCdc))
                            messageList.Add(new MessageItem("Centro e Sottocentro di Costo Obbligatori", -1));
                        break;
                    // All three codes are required; if any one of them is empty, the single
                    // combined message is added.
                    case TipoVisualizzazioneAnalitica.CdCPiuScPiuCA:
                        if (string.IsNullOrEmpty(CodSottoCdc) || string.IsNullOrEmpty(CodCdc) || string.IsNullOrEmpty(CodContoAnalitico))
                            messageList.Add(new MessageItem("Conto Analitico, Centro di Costo e Sottocentro di Costo Obbligatori", -1));
                        break;
                }
            }


        }



        /// <summary>
        /// All mapped properties follow the same pattern: assigning an equal value does nothing,
        /// and a different one raises Changing, stores the value, then raises Changed.
        /// </summary>
        [DataMember]
        [Column(Name = "IdGestioneStanziamento")]
        public int IdGestioneStanziamento
        {
            get { return mIdGestioneStanziamento; }
            set
            {
                if (mIdGestioneStanziamento != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IdGestioneStanziamento));
                    mIdGestioneStanziamento = value;
                    RaiseNotifyPropertyChanged(nameof(IdGestioneStanziamento));
                }
            }
        }

        [DataMember]
        [Column(Name = "IdAnagrafica")]
        public int IdAnagrafica
        {
            get { return mIdAnagrafica; }
            set
            {
                if (mIdAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IdAnagrafica));
                    mIdAnagrafica = value;
                    RaiseNotifyPropertyChanged(nameof(IdAnagrafica));
                }
            }
        }

        [DataMember]
        [Column(Name = "TipoAnagrafica")]
        [Required]
        public TipoAnagraficaClienteFornitoreLeads TipoAnagrafica
        {
            get { return mTipoAnagrafica; }
            set
            {
                if (mTipoAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TipoAnagrafica));
                    mTipoAnagrafica = value;
                    RaiseNotifyPropertyChanged(nameof(TipoAnagrafica));
                }
            }
        }

        [DataMember]
        [Column(Name = "ContoContabile")]
        [Required]
        public string ContoContabile
        {
            get { return mContoContabile; }
            set
            {
                if (mContoContabile != value)
                {
                    RaiseNotifyPropertyChanging(nameof(ContoContabile));
                    mContoContabile = value;
                    RaiseNotifyPropertyChanged(nameof(ContoContabile));
                }
            }
        }

        [DataMember]
        [Column(Name = "NumeroDocumento")]
        [Required]
        public string NumeroDocumento
        {
            get { return mNumeroDocumento; }
            set
            {
                if (mNumeroDocumento != value)
                {
                    RaiseNotifyPropertyChanging(nameof(NumeroDocumento));
                    mNumeroDocumento = value;
                    RaiseNotifyPropertyChanged(nameof(NumeroDocumento));
                }
            }
        }

        [DataMember]
        [Column(Name = "CodClasse")]
        [Required]
        public string CodClasse
        {
            get { return mCodClasse; }
            set
            {
                if (mCodClasse != value)
                {
                    RaiseNotifyPropertyChanging(nameof(CodClasse));
                    mCodClasse = value;
                    RaiseNotifyPropertyChanged(nameof(CodClasse));
                }
            }
        }

        [DataMember]
        [Column(Name = "CodCdc")]
        public string CodCdc
        {
            get { return mCodCdc; }
            set
            {
                if (mCodCdc != value)
                {
                    RaiseNotifyPropertyChanging(nameof(CodCdc));
                    mCodCdc = value;
                    RaiseNotifyPropertyChanged(nameof(CodCdc));
                }
            }
        }

        [DataMember]
        [Column(Name = "CodSottoCdc")]
        public string CodSottoCdc
        {
            get { return mCodSottoCdc; }
            set
            {
                if (mCodSottoCdc != value)
                {
                    RaiseNotifyPropertyChanging(nameof(CodSottoCdc));
                    mCodSottoCdc = value;
                    RaiseNotifyPropertyChanged(nameof(CodSottoCdc));
                }
            }
        }

        [DataMember]
        [Column(Name = "CodContoAnalitico")]
        public string CodContoAnalitico
        {
            get { return mCodContoAnalitico; }
            set
            {
                if (mCodContoAnalitico != value)
                {
                    RaiseNotifyPropertyChanging(nameof(CodContoAnalitico));
                    mCodContoAnalitico = value;
                    RaiseNotifyPropertyChanged(nameof(CodContoAnalitico));
                }
            }
        }

        [DataMember]
        [Column(Name = "TipoRipartizione")]
        [Required]
        public TipoRipartizioneGestioneStanziamento TipoRipartizione
        {
            get { return mTipoRipartizione; }
            set
            {
                if (mTipoRipartizione != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TipoRipartizione));
                    mTipoRipartizione = value;
                    RaiseNotifyPropertyChanged(nameof(TipoRipartizione));
                }
            }
        }

        /// <summary>
        /// Row collection used by validation, ResetMesi and ImpostaRipartizioneMensile; it has a
        /// public setter and is not created by the constructor, so a caller must assign it before
        /// those methods run.
        /// </summary>
        [DataMember]
        public ObservableSlave1N<RigaGestioneStanziamento> RigheStanziamento { get; set; }

        /// <summary>
        /// Always receives the numbering's full number when valid numbering is set, even when
        /// NumeroDocumento itself is left untouched.
        /// </summary>
        [DataMember]
        public string NumeroDocumentoProposto { get; set; }

        #region Numerazione

        /// <summary>
        /// Can only be changed from outside through SetNumerazioneDocumento, which also keeps the
        /// document number in step with it.
        /// </summary>
        [DataMember]
        public NumerazioneDocumento NumerazioneDocumentoEDI { get; protected set; }

        /// <summary>
        /// Assigned through SetParametriBDGEconomico; OnIsValid reads its blocking flag and display
        /// type.
        /// </summary>
        [DataMember]
        public ParametriBDGEconomico ParametriBDGEconomico { get; protected set; }

        /// <summary>
        /// Assigned through SetPianoDeiContiEDI; OnIsValid reads it first to decide whether
        /// analytic checks apply at all.
        /// </summary>
        [DataMember]
        public PianoDeiConti PianoDeiContiEDI { get; protected set; }

        public void SetParametriBDGEconomico(ParametriBDGEconomico parametriBDGEconomico)
        {
            ParametriBDGEconomico = parametriBDGEconomico;
        }

        public void SetPianoDeiContiEDI(PianoDeiConti pianoDeiConti)
        {
            PianoDeiContiEDI = pianoDeiConti;
        }

        /// <summary>
        /// Null or invalid numbering clears NumerazioneDocumentoEDI and returns early, leaving
        /// NumeroDocumento and NumeroDocumentoProposto as they were.
        /// </summary>
        public void SetNumerazioneDocumento(NumerazioneDocumento numerazione, bool assegnaNumeroDocumento = true)
        {
            if (numerazione == null || !numerazione.IsValid)
            {
                NumerazioneDocumentoEDI = null;
                return;
            }

            NumerazioneDocumentoEDI = numerazione;
            // NumeroDocumento is overwritten only when the caller asks for it and the numbering is
            // automatic; with manual numbering the user-entered number is kept.
            if (assegnaNumeroDocumento && !NumerazioneDocumentoEDI.NumerazioneManuale)
            {
                NumeroDocumento = NumerazioneDocumentoEDI.NumeroCompleto;
            }
            NumeroDocumentoProposto = NumerazioneDocumentoEDI.NumeroCompleto;
        }

        #endregion

        [DataMember]
        public bool ContoGestisceAnalitica { get; set; }




        /// <summary>
        /// Zeroes the twelve months of every row but keeps Anno and TotaleAnno, so a monthly-type
        /// distribution will then fail validation until the months are filled again.
        /// </summary>
        public void ResetMesi()
        {
            foreach (var riga in RigheStanziamento)
            {
                riga.Gennaio = 0.0M;
                riga.Febbraio = 0.0M;
                riga.Marzo = 0.0M;
                riga.Aprile = 0.0M;
                riga.Maggio = 0.0M;
                riga.Giugno = 0.0M;
                riga.Luglio = 0.0M;
                riga.Agosto = 0.0M;
                riga.Settembre = 0.0M;
                riga.Ottobre = 0.0M;
                riga.Novembre = 0.0M;
                riga.Dicembre = 0.0M;
            }
        }

        /// <summary>
        /// Splits each row's yearly total evenly over the months, rounded to the currency's
        /// unit-value precision, and puts the rounding remainder on December so the months add up
        /// to the total exactly. Math.Round uses banker's rounding by default and throws if the
        /// precision is outside 0 to 28.
        /// </summary>
        public void ImpostaRipartizioneMensile(Valuta valuta)
        {
            foreach (var riga in RigheStanziamento)
            {
                // With a total of 100 and precision 2, 100 / 12 rounds to 8.33, so the first
                // eleven months get 8.33.
                var importoMese = Math.Round(riga.TotaleAnno / 12, (int)valuta.PrecisioneValoreUnitario);
                riga.Gennaio = importoMese;
                riga.Febbraio = importoMese;
                riga.Marzo = importoMese;
                riga.Aprile = importoMese;
                riga.Maggio = importoMese;
                riga.Giugno = importoMese;
                riga.Luglio = importoMese;
                riga.Agosto = importoMese;
                riga.Settembre = importoMese;
                riga.Ottobre = importoMese;
                riga.Novembre = importoMese;
                riga.Dicembre = importoMese;
                // Continuing the example, twelve months of 8.33 give 99.96, so diff is 0.04 and
                // December becomes 8.37. The difference can be negative: a total of 10 at
                // precision 0 gives 1 per month, a sum of 12, a diff of -2, and a December of -1.
                var diff = riga.TotaleAnno - SommaMesi(riga);
                if (diff != 0.0M)
                {
                    riga.Dicembre += diff;
                }
            }
        }

        /// <summary>
        /// Plain sum of the twelve months with no rounding; the validation rule and
        /// ImpostaRipartizioneMensile both rely on it to compare months against TotaleAnno.
        /// </summary>
        public decimal SommaMesi(RigaGestioneStanziamento rigaGestioneStanziamento)
        {
            return rigaGestioneStanziamento.Gennaio +
                rigaGestioneStanziamento.Febbraio +
                rigaGestioneStanziamento.Marzo +
                rigaGestioneStanziamento.Aprile +
                rigaGestioneStanziamento.Maggio +
                rigaGestioneStanziamento.Giugno +
                rigaGestioneStanziamento.Luglio +
                rigaGestioneStanziamento.Agosto +
                rigaGestioneStanziamento.Settembre +
                rigaGestioneStanziamento.Ottobre +
                rigaGestioneStanziamento.Novembre +
                rigaGestioneStanziamento.Dicembre;
        }

        /// <summary>
        /// Counts the months whose amount is not zero, giving a value from 0 to 12; negative
        /// amounts count as filled.
        /// </summary>
        public int MesiValorizzati(RigaGestioneStanziamento rigaGestioneStanziamento)
        {
            var ris = 0;
            if (rigaGestioneStanziamento.Gennaio != 0.0M) ris++;
            if (rigaGestioneStanziamento.Febbraio != 0.0M) ris++;
            if (rigaGestioneStanziamento.Marzo != 0.0M) ris++;
            if (rigaGestioneStanziamento.Aprile != 0.0M) ris++;
            if (rigaGestioneStanziamento.Maggio != 0.0M) ris++;
            if (rigaGestioneStanziamento.Giugno != 0.0M) ris++;
            if (rigaGestioneStanziamento.Luglio != 0.0M) ris++;
            if (rigaGestioneStanziamento.Agosto != 0.0M) ris++;
            if (rigaGestioneStanziamento.Settembre != 0.0M) ris++;
            if (rigaGestioneStanziamento.Ottobre != 0.0M) ris++;
            if (rigaGestioneStanziamento.Novembre != 0.0M) ris++;
            if (rigaGestioneStanziamento.Dicembre != 0.0M) ris++;
            return ris;
        }

        [DataMember]
        public bool AbilitaGestioneDateValidita { get; set; }
    }


    /// <summary>
    /// One year of an allocation: a yearly total plus the twelve monthly amounts that the header
    /// validates and distributes.
    /// </summary>
    public class RigaGestioneStanziamento : AbstractUpdatableEntity
    {
        private int mIdGestioneStanziamento;
        private int mIdRiga;
        /// <summary>
        /// Stored as a short; 0 is read by the header's validation as "not set".
        /// </summary>
        private short mAnno;
        /// <summary>
        /// Reference value that the month sum must match within 0.02 for non-annual distributions,
        /// and the amount ImpostaRipartizioneMensile splits.
        /// </summary>
        private decimal mTotaleAnno;
        /// <summary>
        /// Monthly amounts in calendar order; December also absorbs the rounding remainder of an
        /// even split.
        /// </summary>
        private decimal mGennaio;
        private decimal mFebbraio;
        private decimal mMarzo;
        private decimal mAprile;
        private decimal mMaggio;
        private decimal mGiugno;
        private decimal mLuglio;
        private decimal mAgosto;
        private decimal mSettembre;
        private decimal mOttobre;
        private decimal mNovembre;
        private decimal mDicembre;


        [DataMember]
        [Column(Name = "IdGestioneStanziamento")]
        public int IdGestioneStanziamento
        {
            get { return mIdGestioneStanziamento; }
            set
            {
                if (mIdGestioneStanziamento != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IdGestioneStanziamento));
                    mIdGestioneStanziamento = value;
                    RaiseNotifyPropertyChanged(nameof(IdGestioneStanziamento));
                }
            }
        }

        [DataMember]
        [Column(Name = "IdRiga")]
        public int IdRiga
        {
            get { return mIdRiga; }
            set
            {
                if (mIdRiga != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IdRiga));
                    mIdRiga = value;
                    RaiseNotifyPropertyChanged(nameof(IdRiga));
                }
            }
        }

        [DataMember]
        [Column(Name = "Anno")]
        public short Anno
        {
            get { return mAnno; }
            set
            {
                if (mAnno != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Anno));
                    mAnno = value;
                    RaiseNotifyPropertyChanged(nameof(Anno));
                }
            }
        }

        [DataMember]
        [Column(Name = "TotaleAnno")]
        public decimal TotaleAnno
        {
            get { return mTotaleAnno; }
            set
            {
                if (mTotaleAnno != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TotaleAnno));
                    mTotaleAnno = value;
                    RaiseNotifyPropertyChanged(nameof(TotaleAnno));
                }
            }
        }

        [DataMember]
        [Column(Name = "Gennaio")]
        public decimal Gennaio
        {
            get { return mGennaio; }
            set
            {
                if (mGennaio != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Gennaio));
                    mGennaio = value;
                    RaiseNotifyPropertyChanged(nameof(Gennaio));
                }
            }
        }

        [DataMember]
        [Column(Name = "Febbraio")]
        public decimal Febbraio
        {
            get { return mFebbraio; }
            set
            {
                if (mFebbraio != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Febbraio));
                    mFebbraio = value;
                    RaiseNotifyPropertyChanged(nameof(Febbraio));
                }
            }
        }

        [DataMember]
        [Column(Name = "Marzo")]
        public decimal Marzo
        {
            get { return mMarzo; }
            set
            {
                if (mMarzo != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Marzo));
                    mMarzo = value;
                    RaiseNotifyPropertyChanged(nameof(Marzo));
                }
            }
        }

        [DataMember]
        [Column(Name = "Aprile")]
        public decimal Aprile
        {
            get { return mAprile; }
            set
            {
                if (mAprile != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Aprile));
                    mAprile = value;
                    RaiseNotifyPropertyChanged(nameof(Aprile));
                }
            }
        }

        [DataMember]
        [Column(Name = "Maggio")]
        public decimal Maggio
        {
            get { return mMaggio; }
            set
            {
                if (mMaggio != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Maggio));
                    mMaggio = value;
                    RaiseNotifyPropertyChanged(nameof(Maggio));
                }
            }
        }

        [DataMember]
        [Column(Name = "Giugno")]
        public decimal Giugno
        {
            get { return mGiugno; }
            set
            {
                if (mGiugno != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Giugno));
                    mGiugno = value;
                    RaiseNotifyPropertyChanged(nameof(Giugno));
                }
            }
        }

        [DataMember]
        [Column(Name = "Luglio")]
        public decimal Luglio
        {
            get { return mLuglio; }
            set
            {
                if (mLuglio != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Luglio));
                    mLuglio = value;
                    RaiseNotifyPropertyChanged(nameof(Luglio));
                }
            }
        }

        [DataMember]
        [Column(Name = "Agosto")]
        public decimal Agosto
        {
            get { return mAgosto; }
            set
            {
                if (mAgosto != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Agosto));
                    mAgosto = value;
                    RaiseNotifyPropertyChanged(nameof(Agosto));
                }
            }
        }

        [DataMember]
        [Column(Name = "Settembre")]
        public decimal Settembre
        {
            get { return mSettembre; }
            set
            {
                if (mSettembre != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Settembre));
                    mSettembre = value;
                    RaiseNotifyPropertyChanged(nameof(Settembre));
                }
            }
        }

        [DataMember]
        [Column(Name = "Ottobre")]
        public decimal Ottobre
        {
            get { return mOttobre; }
            set
            {
                if (mOttobre != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Ottobre));
                    mOttobre = value;
                    RaiseNotifyPropertyChanged(nameof(Ottobre));
                }
            }
        }

        [DataMember]
        [Column(Name = "Novembre")]
        public decimal Novembre
        {
            get { return mNovembre; }
            set
            {
                if (mNovembre != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Novembre));
                    mNovembre = value;
                    RaiseNotifyPropertyChanged(nameof(Novembre));
                }
            }
        }

        [DataMember]
        [Column(Name = "Dicembre")]
        public decimal Dicembre
        {
            get { return mDicembre; }
            set
            {
                if (mDicembre != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Dicembre));
                    mDicembre = value;
                    RaiseNotifyPropertyChanged(nameof(Dicembre));
                }
            }
        }



        /// <summary>
        /// All amounts start at zero and Anno at 0, so a fresh row fails the year check until Anno
        /// is assigned.
        /// </summary>
        public RigaGestioneStanziamento()
        {
        }

    }
}
