/*
 * Holds one entry of an aggregated chart of accounts, with change-notifying properties, mask
 * validation of the account code and rules on the parent account's type. PianoDeiContiAggregatoEDI
 * is the source object: SetPianoDeiContiAggregato stores it and can copy its fields and check the
 * parent, while OnIsValid and HasSottoconti read it, so it has to be set before they run.
 * Parent-check messages go to MessaggiErroreConto during setup and to the framework's list during
 * validation. CompletaConto and IsContoOk both read the account code as dot-separated segments
 * matching a mask.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Consolidati
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class PianoDeiContiAggregatoEntity : Pellarex.EstroAF.AbstractCardEntity
	{
		#region private fields

        /// <summary>
        /// Backing fields for the properties below; each setter writes them only when the value
        /// differs.
        /// </summary>
        private NaturaContoAggregato mNatura;
        private SezioneBilancioAggregato mSezioneBilancio;
        private TipologiaContoAggregato mTipoConto;
        private CaratteristicheContoAggregato mCaratteristicheConto;
        private DateTime mFineValidita;
        private string mCodConto;
        private string mDescrizione;
        private bool mNonStampare;

		#endregion

		protected override void OnIsValid(MessageList messageList)
        {
            // An empty or whitespace code passes here, because IsContoOk accepts it.
            if (!IsContoOk(Conto, CurrentUserContext.MaskContoConsolidato(UserContext.Current)))
            {
                messageList.Add(new MessageItem("Il Conto non corrisponde al mask conto", -1, "Conto"));
            }
            // The same parent rules run during setup, but here messages go to the validation list
            // instead of MessaggiErroreConto.
            VerificaTipoPadre(messageList, PianoDeiContiAggregatoEDI.CodicePadre, PianoDeiContiAggregatoEDI.TipoContoPadre);

		}

        /// <summary>
        /// Aggregazione is the one type for which VerificaTipoPadre skips the parent checks, so a
        /// new entry with these defaults raises no parent message.
        /// </summary>
        public void ApplicaDefaultNuovo()
        {
            TipoConto = TipologiaContoAggregato.Aggregazione;
            Natura = NaturaContoAggregato.Economico;
            SezioneBilancio = SezioneBilancioAggregato.Conto;
        }

        public void SetPianoDeiContiAggregato(PianoDeiContiAggregato pianoDeiContiAggregatoEDI, bool impostaDefault)
        {
            // A fresh list on each call, so messages from an earlier source object are dropped.
            MessaggiErroreConto = new MessageList();
            PianoDeiContiAggregatoEDI = pianoDeiContiAggregatoEDI;
            if (impostaDefault)
            {
                // Fields are copied first because VerificaTipoPadre reads TipoConto, which
                // SincronizzaCampi may overwrite.
                SincronizzaCampi();
                VerificaTipoPadre(MessaggiErroreConto, PianoDeiContiAggregatoEDI.CodicePadre, PianoDeiContiAggregatoEDI.TipoContoPadre);
            }
        }

        public bool HasSottoconti()
        {
            return PianoDeiContiAggregatoEDI.HasSottoconti;
        }

		/// <summary>Completa il conto a sinistra con degli 0</summary>
		public void CompletaConto(string mask)
        {
            // Only the last segment is padded; the prefix from
            // UtilityGestionale.GetLivelloSuperioreConto is put back in front unchanged.
            string livelloSuperioreConto = UtilityGestionale.GetLivelloSuperioreConto(Conto);

            string[] token = Conto.Split('.');
            string[] tokenMask = mask.Split('.');

            int tokenCounter = token.Count();
            int tokenMaskCounter = tokenMask.Count();

            // A code with more segments than the mask cannot match, so it is cleared rather than
            // padded.
            if (tokenCounter > tokenMaskCounter)
            {
                Conto = string.Empty;
                return;
            }

            // Example: mask "##.###" and code ending in "5" give maskCount 3 and tk "005", joined
            // to the prefix with a dot, or used alone when the prefix is blank. When the lengths
            // already match, Conto is left as it is.
            int maskCount = tokenMask[tokenCounter - 1].Length;
            if (maskCount != token[tokenCounter - 1].Length)
            {
                string tk = token[tokenCounter - 1].PadLeft(maskCount, '0');

                if (string.IsNullOrWhiteSpace(livelloSuperioreConto))
                    Conto = tk;
                else Conto = livelloSuperioreConto + "." + tk;
            }
        }

        protected void VerificaTipoPadre(MessageList messageList, string codiceContoPadre, TipologiaContoAggregato tipoContoPadre)
        {
            // Only non-aggregation accounts need a parent, and that parent must not be a
            // subaccount, since a subaccount cannot have a lower level.
            if (TipoConto != TipologiaContoAggregato.Aggregazione)
            {
                if (string.IsNullOrWhiteSpace(codiceContoPadre))
                {
                    messageList.Add(new MessageItem("Non è presente il conto padre", -1, "CodConto"));
                }
                else
                {
                    if (tipoContoPadre == TipologiaContoAggregato.SottoConto)
                    {
                        // The parent code is passed as the argument for the {0} placeholder.
                        messageList.Add(new MessageItem("Il conto {0} è definito come un sottoconto. Non è possibile inserire un livello inferiore.", -1, "CodConto", codiceContoPadre));
                    }
                }
            }
        }

        protected void SincronizzaCampi()
        {
            // A duplicated entry keeps its own description, end of validity and type; Natura is
            // always taken from the source.
            if (!this.Duplicato)
            {
                Descrizione = PianoDeiContiAggregatoEDI.Descrizione;
                FineValidita = PianoDeiContiAggregatoEDI.FineValidita;
                TipoConto = PianoDeiContiAggregatoEDI.TipologiaConto;
            }
            Natura = PianoDeiContiAggregatoEDI.Natura;
        }

        internal static bool IsContoOk(string conto, string maskConto)
        {

            // Blank codes are accepted here, so another check has to enforce that a code is
            // present.
            if (string.IsNullOrWhiteSpace(conto))
                return true;

            int counter = conto.Length;
            Regex lettera = new Regex("^[A-Z]");
            int num;

            // Only the code's length is walked, so a shorter code that matches the start of the
            // mask passes: "12.3" against "##.AA.###" is true.
            if (conto.Length > maskConto.Length)
                return false;

            // A trailing dot would leave an empty last segment, so it is rejected before the loop.
            if (conto.Substring(counter - 1) == ".")
                return false;

            bool esitoCheck = true;
            for (int i = 0; i < counter; i++)
            {
                // In the mask, "." needs a literal dot, "#" a digit and "A" an uppercase letter or
                // a digit; any other mask character fails. Example: "12.3B" against "##.AA.###"
                // passes every position, while "1A" fails because "A" sits at a "#". A lowercase
                // letter fails at "A" because the regex has only A to Z.
                switch (maskConto.Substring(i, 1))
                {
                    case ".":
                        if (conto.Substring(i, 1) != ".") esitoCheck = false;
                        break;
                    case "#":
                        if (!int.TryParse(conto.Substring(i, 1), out num)) esitoCheck = false;
                        break;
                    case "A":
                        if (!(lettera.IsMatch(conto.Substring(i, 1)) || int.TryParse(conto.Substring(i, 1), out num))) esitoCheck = false;
                        break;
                    default:
                        esitoCheck = false;
                        break;
                }
            }
            // The loop keeps going after a failure, but the result is false once any position
            // fails.
            return esitoCheck;
        }

		/// <summary>
		/// Every property below raises Changing before and Changed after the write, and only when
		/// the value really changes, so setting the same value sends no notification.
		/// </summary>
		[DataMemberAttribute]
        [Pellarex.EstroAF.Required]
        [Column(Name = "Natura")]
        public NaturaContoAggregato Natura
        {
            get
            {
                return this.mNatura;
            }
            set
            {
                if (this.mNatura != value)
                {
                    this.RaiseNotifyPropertyChanging("Natura");
                    this.mNatura = value;
                    this.RaiseNotifyPropertyChanged("Natura");
                }
            }
        }

		[DataMemberAttribute]
        [Column(Name = "SezioneBilancio")]
        public SezioneBilancioAggregato SezioneBilancio
        {
            get
            {
                return this.mSezioneBilancio;
            }
            set
            {
                if (this.mSezioneBilancio != value)
                {
                    this.RaiseNotifyPropertyChanging("SezioneBilancio");
                    this.mSezioneBilancio = value;
                    this.RaiseNotifyPropertyChanged("SezioneBilancio");
                }
            }
        }

		[DataMemberAttribute]
        [Column(Name = "TipoConto")]
        public TipologiaContoAggregato TipoConto
        {
            get
            {
                return this.mTipoConto;
            }
            set
            {
                if (this.mTipoConto != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoConto");
                    this.mTipoConto = value;
                    this.RaiseNotifyPropertyChanged("TipoConto");
                }
            }
        }

		[DataMemberAttribute]
        [Pellarex.EstroAF.Required]
        [Column(Name = "CaratteristicheConto")]
        public CaratteristicheContoAggregato CaratteristicheConto
        {
            get
            {
                return this.mCaratteristicheConto;
            }
            set
            {
                if (this.mCaratteristicheConto != value)
                {
                    this.RaiseNotifyPropertyChanging("CaratteristicheConto");
                    this.mCaratteristicheConto = value;
                    this.RaiseNotifyPropertyChanged("CaratteristicheConto");
                }
            }
        }

		[DataMemberAttribute]
        [Column(Name = "FineValidita")]
        public DateTime FineValidita
        {
            get
            {
                return this.mFineValidita;
            }
            set
            {
                if (this.mFineValidita != value)
                {
                    this.RaiseNotifyPropertyChanging("FineValidita");
                    this.mFineValidita = value;
                    this.RaiseNotifyPropertyChanged("FineValidita");
                }
            }
        }

        /// <summary>
        /// The property is named Conto but maps to the CodConto column; OnIsValid reports against
        /// "Conto" while VerificaTipoPadre reports against "CodConto".
        /// </summary>
        [DataMemberAttribute]
        [Pellarex.EstroAF.Required]
        [Column(Name = "CodConto")]
        public string Conto
        {
            get
            {
                return this.mCodConto;
            }
            set
            {
                if (this.mCodConto != value)
                {
                    this.RaiseNotifyPropertyChanging("Conto");
                    this.mCodConto = value;
                    this.RaiseNotifyPropertyChanged("Conto");
                }
            }
        }

        [DataMemberAttribute]
        [Pellarex.EstroAF.Required]
        [Column(Name = "Descrizione")]
        public string Descrizione
        {
            get
            {
                return this.mDescrizione;
            }
            set
            {
                if (this.mDescrizione != value)
                {
                    this.RaiseNotifyPropertyChanging("Descrizione");
                    this.mDescrizione = value;
                    this.RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        [DataMemberAttribute]
        [Column(Name = "NonStampare")]
        public bool NonStampare
        {
            get
            {
                return this.mNonStampare;
            }
            set
            {
                if (this.mNonStampare != value)
                {
                    this.RaiseNotifyPropertyChanging("NonStampare");
                    this.mNonStampare = value;
                    this.RaiseNotifyPropertyChanged("NonStampare");
                }
            }
        }

        /// <summary>
        /// Has no DataMember attribute, so DataContractSerializer does not include it, unlike the
        /// members marked below.
        /// </summary>
        public MessageList MessaggiErroreConto { get; set; }

        /// <summary>
        /// The protected setter means callers outside the class can replace it only through
        /// SetPianoDeiContiAggregato.
        /// </summary>
        [DataMemberAttribute]
        public PianoDeiContiAggregato PianoDeiContiAggregatoEDI { get; protected set; }

        /// <summary>
        /// When true, SincronizzaCampi copies only Natura from the source object.
        /// </summary>
        [DataMemberAttribute]
        public bool Duplicato { get; set; }
    }
}
