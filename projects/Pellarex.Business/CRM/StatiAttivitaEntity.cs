/*
 * A serializable status entity holding flags, a description, a string Id and links to pipeline and
 * opportunity status codes. All of these are set through setters that raise changing and changed
 * notifications only when the value actually differs. Its one rule lives in OnIsValid: when
 * GestioneOpportunita is true, IdStatoOpportunita must be non-zero, otherwise an error is added
 * against that property. The other fields carry no checks of their own in this class.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.CRM
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class StatiAttivitaEntity : AbstractCardEntity
	{
		/// <summary>
		/// IdStatoAttivita is an int column marked NoTemplate. It is distinct from the string Id
		/// property below, which maps to its own column named Id.
		/// </summary>
		private int mIdStatoAttivita;
		[DataMember]
		[NoTemplate]
		[Column(Name = "IdStatoAttivita")]
		public int IdStatoAttivita { get { return this.mIdStatoAttivita; } set { if (this.mIdStatoAttivita != value) { this.RaiseNotifyPropertyChanging("IdStatoAttivita"); this.mIdStatoAttivita = value; this.RaiseNotifyPropertyChanged("IdStatoAttivita"); } } }

		/// <summary>
		/// The bool flags read false until set and are stored as given; OnIsValid reads only
		/// GestioneOpportunita among them.
		/// </summary>
		private bool mChiudiAttivita;
		[DataMember]
		[Column(Name = "ChiudiAttivita")]
		public bool ChiudiAttivita { get { return this.mChiudiAttivita; } set { if (this.mChiudiAttivita != value) { this.RaiseNotifyPropertyChanging("ChiudiAttivita"); this.mChiudiAttivita = value; this.RaiseNotifyPropertyChanged("ChiudiAttivita"); } } }

		private bool mPredefinito;
		[DataMember]
		[Column(Name = "Predefinito")]
		public bool Predefinito { get { return this.mPredefinito; } set { if (this.mPredefinito != value) { this.RaiseNotifyPropertyChanging("Predefinito"); this.mPredefinito = value; this.RaiseNotifyPropertyChanged("Predefinito"); } } }

		private bool mNoCanc;
		[DataMember]
		[Column(Name = "NoCanc")]
		public bool NoCanc { get { return this.mNoCanc; } set { if (this.mNoCanc != value) { this.RaiseNotifyPropertyChanging("NoCanc"); this.mNoCanc = value; this.RaiseNotifyPropertyChanged("NoCanc"); } } }

		/// <summary>
		/// Required is applied here without a Title, unlike the Descrizione properties in the other
		/// entities, which pass Title Descrizione.
		/// </summary>
		private string mDescrizione;
		[DataMember]
		[Column(Name = "Descrizione")]
		[Required]
		public string Descrizione { get { return this.mDescrizione; } set { if (this.mDescrizione != value) { this.RaiseNotifyPropertyChanging("Descrizione"); this.mDescrizione = value; this.RaiseNotifyPropertyChanged("Descrizione"); } } }

		private string mID;
		[DataMember]
		[Column(Name = "Id")]
		public string Id { get { return this.mID; } set { if (this.mID != value) { this.RaiseNotifyPropertyChanging("Id"); this.mID = value; this.RaiseNotifyPropertyChanged("Id"); } } }

        private bool mGestioneOpportunita;
        [DataMember]
		[Column(Name = "GestioneOpportunita")]
        public bool GestioneOpportunita { get { return this.mGestioneOpportunita; } set { if (this.mGestioneOpportunita != value) { this.RaiseNotifyPropertyChanging("GestioneOpportunita"); this.mGestioneOpportunita = value; this.RaiseNotifyPropertyChanged("GestioneOpportunita"); } } }

        private int mIdPipeline;
        [DataMember]
        [Column(Name = "IdPipeline")]
        public int IdPipeline { get { return this.mIdPipeline; } set { if (this.mIdPipeline != value) { this.RaiseNotifyPropertyChanging("IdPipeline"); this.mIdPipeline = value; this.RaiseNotifyPropertyChanged("IdPipeline"); } } }

        /// <summary>
        /// IdStatoOpportunita is a short, so its range is -32768 to 32767. OnIsValid treats 0 as
        /// unset when GestioneOpportunita is on.
        /// </summary>
        private short mIdStatoOpportunita;
        [DataMember]
        [Column(Name = "IdStatoOpportunita")]
        public short IdStatoOpportunita { get { return this.mIdStatoOpportunita; } set { if (this.mIdStatoOpportunita != value) { this.RaiseNotifyPropertyChanging("IdStatoOpportunita"); this.mIdStatoOpportunita = value; this.RaiseNotifyPropertyChanged("IdStatoOpportunita"); } } }

		private bool mAbilitaNuovoInserimentoSalvataggio;
		[DataMember]
		[Column(Name = "AbilitaNuovoInserimentoSalvataggio")]
		public bool AbilitaNuovoInserimentoSalvataggio { get { return this.mAbilitaNuovoInserimentoSalvataggio; } set { if (this.mAbilitaNuovoInserimentoSalvataggio != value) { this.RaiseNotifyPropertyChanging("AbilitaNuovoInserimentoSalvataggio"); this.mAbilitaNuovoInserimentoSalvataggio = value; this.RaiseNotifyPropertyChanged("AbilitaNuovoInserimentoSalvataggio"); } } }

        /// <summary>
        /// IdStatoAttivitaSalvataggio and AbilitaNuovoInserimentoSalvataggio are plain stored
        /// values; no validation here ties them to each other or to IdStatoAttivita.
        /// </summary>
        private int mIdStatoAttivitaSalvataggio;
		[DataMember]
		[Column(Name = "IdStatoAttivitaSalvataggio")]
        public int IdStatoAttivitaSalvataggio { get { return this.mIdStatoAttivitaSalvataggio; } set { if (this.mIdStatoAttivitaSalvataggio != value) { this.RaiseNotifyPropertyChanging("IdStatoAttivitaSalvataggio"); this.mIdStatoAttivitaSalvataggio = value; this.RaiseNotifyPropertyChanged("IdStatoAttivitaSalvataggio"); } } }

		protected override void OnIsValid(MessageList messageList)
		{
            // GestioneOpportunita true with IdStatoOpportunita 0 adds one Error message, with code
            // -1, bound to IdStatoOpportunita. True with 4 adds nothing. False adds nothing
            // whatever the id, and a negative id also passes.
            if (this.GestioneOpportunita && this.IdStatoOpportunita == 0)
                messageList.Add(new MessageItem("Impostare lo Stato Opportunità.", -1, "IdStatoOpportunita", MessageType.Error));

        }
	}
}
