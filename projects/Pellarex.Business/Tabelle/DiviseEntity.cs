using Pellarex.Common;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Tabelle
{
	/// <summary>
	///  Entità dati della tabella delle divise.
	/// </summary>
	[DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
	public class DiviseEntity : AbstractCardEntity
	{
		/// <summary>
		///  Codice della divisa   
		/// </summary>
		private string mDivisa;
		/// <summary>
		/// Maps to column CodDivisa. Unlike Descrizione and Simbolo, it is neither Required nor
		/// checked in OnIsValid.
		/// </summary>
		[DataMember()]
		[Column(Name = "CodDivisa")]
		public string Divisa
		{
			get
			{
				return this.mDivisa;
			}
			set
			{
				if(this.mDivisa != value)
				{
					this.RaiseNotifyPropertyChanging("Divisa");
					this.mDivisa = value;
					this.RaiseNotifyPropertyChanged("Divisa");
				}
			}
		}
		/// <summary>
		///  Descrizione   
		/// </summary>
		private string mDescrizione;
		[DataMember()]
		[Required(Title = "Descrizione")]
		[Column(Name = "Descrizione")]
		public string Descrizione
		{
			get
			{
				return this.mDescrizione;
			}
			set
			{
				if(this.mDescrizione != value)
				{
					this.RaiseNotifyPropertyChanging("Descrizione");
					this.mDescrizione = value;
					this.RaiseNotifyPropertyChanged("Descrizione");
				}
			}
		}
		/// <summary>
		///  Simbolo monetario evidenziato nell'applicazione   
		/// </summary>
		private string mSimbolo;
		/// <summary>
		/// Besides being Required, OnIsValid rejects a symbol containing a space or a dot.
		/// </summary>
		[DataMember()]
		[Required(Title = "Simbolo")]
		[Column(Name = "Simbolo")]
		public string Simbolo {
			get { 
				return this.mSimbolo;
			}
			set {
				if(this.mSimbolo != value) {
					this.RaiseNotifyPropertyChanging("Simbolo");
					this.mSimbolo = value;
					this.RaiseNotifyPropertyChanged("Simbolo");
				}
			}
		}
		/// <summary>
		///  Precisione che verrà visualizzata anche sui documenti
		/// </summary>
		private short mPrecisioneVisualizzazione;
		/// <summary>
		/// The precision fields are short values with no range check in this entity, so zero or
		/// negative values pass validation.
		/// </summary>
		[DataMember()]
		[Column(Name = "PrecisioneVisualizzazione")]
		public short PrecisioneVisualizzazione {
			get { 
				return this.mPrecisioneVisualizzazione;
			}
			set {
				if(this.mPrecisioneVisualizzazione != value) {
					this.RaiseNotifyPropertyChanging("PrecisioneVisualizzazione");
					this.mPrecisioneVisualizzazione = value;
					this.RaiseNotifyPropertyChanged("PrecisioneVisualizzazione");
				}
			}
		}
		/// <summary>
		///  Precisione a cui verrà arrotondato l'importo in un eventuale calcolo  
		/// </summary>
		private short mPrecisioneCalcolo;
		[DataMember()]
		[Column(Name = "PrecisioneCalcolo")]
		public short PrecisioneCalcolo {
			get { 
				return this.mPrecisioneCalcolo;
			}
			set {
				if(this.mPrecisioneCalcolo != value) {
					this.RaiseNotifyPropertyChanging("PrecisioneCalcolo");
					this.mPrecisioneCalcolo = value;
					this.RaiseNotifyPropertyChanged("PrecisioneCalcolo");
				}
			}
		}
		/// <summary>
		///  Tipo di arrotondamento per la divisa corrente   
		/// </summary>
		private short mTipoArrotondamento;
		[DataMember()]
		[Column(Name = "TipoArrotondamento")]
		public short TipoArrotondamento {
			get { 
				return this.mTipoArrotondamento;
			}
			set {
				if(this.mTipoArrotondamento != value) {
					this.RaiseNotifyPropertyChanging("TipoArrotondamento");
					this.mTipoArrotondamento = value;
					this.RaiseNotifyPropertyChanged("TipoArrotondamento");
				}
			}
		}
		/// <summary>
		/// Flag impostato se la divisa visualizza il cambio di conversione certo per incerto
		/// </summary>
		private bool mTassoDiretto;
		/// <summary>
		/// At least one of TassoDiretto and TassoInverso must be true. OnIsValid raises an error
		/// only when both are false.
		/// </summary>
		[DataMember()]
		[Column(Name = "TassoDiretto")]
		public bool TassoDiretto
		{
			get { 
				return this.mTassoDiretto;
			}
			set {
				if(this.mTassoDiretto != value) {
					this.RaiseNotifyPropertyChanging("TassoDiretto");
					this.mTassoDiretto = value;
					this.RaiseNotifyPropertyChanged("TassoDiretto");
				}
			}
		}
		/// <summary>
		/// Flag impostato se la divisa visualizza il cambio di conversione incerto per certo
		/// </summary>
		private bool mTassoInverso;
		[DataMember()]
		[Column(Name = "TassoInverso")]
		public bool TassoInverso {
			get { 
				return this.mTassoInverso;
			}
			set {
				if(this.mTassoInverso != value) {
					this.RaiseNotifyPropertyChanging("TassoInverso");
					this.mTassoInverso = value;
					this.RaiseNotifyPropertyChanged("TassoInverso");
				}
			}
		}

		/// <summary>
		/// Flag impostato se il record è protetto dalla cancellazione
		/// </summary>
		private bool mNoCanc;
		[DataMember()]
		[Column(Name = "NoCanc")]
		public bool NoCanc {
			get { 
				return this.mNoCanc;
			}
			set {
				if(this.mNoCanc != value) {
					this.RaiseNotifyPropertyChanging("NoCanc");
					this.mNoCanc = value;
					this.RaiseNotifyPropertyChanged("NoCanc");
				}
			}
		}
		/// <summary>
		/// Tipo di arrotondameto fiscale
		/// </summary>
		private short mTipoArrotondamentoFiscale;
		[DataMember()]
		[Column(Name = "TipoArrotondamentoFiscale")]
		public short TipoArrotondamentoFiscale {
			get { 
				return this.mTipoArrotondamentoFiscale;
			}
			set {
				if(this.mTipoArrotondamentoFiscale != value) {
					this.RaiseNotifyPropertyChanging("TipoArrotondamentoFiscale");
					this.mTipoArrotondamentoFiscale = value;
					this.RaiseNotifyPropertyChanged("TipoArrotondamentoFiscale");
				}
			}
		}
		/// <summary>
		///  Precisione che verrà vsualizzata sui campi prezzo unitari a video e sui documenti   
		/// </summary>
		private short mPrecisioneValoreUnitario;
		[DataMember()]
		[Column(Name = "PrecisioneValUnit")]
		public short PrecisioneValoreUnitario {
			get { 
				return this.mPrecisioneValoreUnitario;
			}
			set {
				if(this.mPrecisioneValoreUnitario != value) {
					this.RaiseNotifyPropertyChanging("PrecisioneValoreUnitario");
					this.mPrecisioneValoreUnitario = value;
					this.RaiseNotifyPropertyChanged("PrecisioneValoreUnitario");
				}
			}
		}
		/// <summary>
		/// Flag che indica la divisa predefinita  
		/// </summary>
		private bool mPredefinito;
		[DataMember()]
		[Column(Name = "Predefinito")]
		public bool Predefinito {
			get
			{
				return this.mPredefinito;
			}
			set {
				if(this.mPredefinito != value) {
					this.RaiseNotifyPropertyChanging("Predefinito");
					this.mPredefinito = value;
					this.RaiseNotifyPropertyChanged("Predefinito");
				}
			}
		}
		/// <summary>
		/// Sigla a tre caratteri che  identifica univocamente la divisa  
		/// </summary>
		private string mCodiceIso;
		/// <summary>
		/// The three-character length stated above is not checked by this entity.
		/// </summary>
		[DataMember()]
		[Column(Name = "CodiceIso")]
		public string CodiceIso {
			get
			{
				return this.mCodiceIso;
			}
			set {
				if(this.mCodiceIso != value) {
					this.RaiseNotifyPropertyChanging("CodiceIso");
					this.mCodiceIso = value;
					this.RaiseNotifyPropertyChanged("CodiceIso");
				}
			}
		}


		/// <summary>
		/// Indica se il tasso di cambio della divisa deve essere aggiornato
		/// </summary>
		private bool mAggiornaCambio;
		[DataMember]
		[Column(Name = "AggiornaCambio")]
		public bool AggiornaCambio
		{
			get { return this.mAggiornaCambio; }
			set
			{
				if(this.mAggiornaCambio != value)
				{
					this.RaiseNotifyPropertyChanging("AggiornaCambio");
					this.mAggiornaCambio = value;
					this.RaiseNotifyPropertyChanged("AggiornaCambio");
				}
			}
		}





		/// <summary>
		/// Messages are only collected, so several can be returned for one record.
		/// </summary>
		protected override void OnIsValid(MessageList messageList)
		{
			if(string.IsNullOrWhiteSpace(this.Descrizione))
			{
				messageList.Add(new MessageItem("Impostare la descrizione", -1, "Descrizione"));
			}

			// The else branch keeps Contains from running on a null symbol.
			if(string.IsNullOrWhiteSpace(this.Simbolo))
			{
				messageList.Add(new MessageItem("Impostare il simbolo", -1, "Simbolo"));
			}
			else
			{
				// The space and dot checks are independent. A symbol like "U. S" gets both
				// messages.
				if(this.Simbolo.Contains(" "))
				{
					messageList.Add(new MessageItem("Il simbolo non deve contenere spazi. E' necessario rimuoverli", -1));
				}
				if(this.Simbolo.Contains("."))
				{
					messageList.Add(new MessageItem("Il simbolo non deve contenere il carattere punto. E' necessario rimuoverlo", -1));
				}
			}

			if(!TassoDiretto && !TassoInverso)
			{
				messageList.Add(new MessageItem("Impostare il Tipo di cambio Certo per Incerto o Incerto per Certo", -1));
			}

		}
	}
}
