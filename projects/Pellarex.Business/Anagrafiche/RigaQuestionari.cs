/*
 * Questionnaire row entity, serialized by DataContract, that ties a registry id to a questionnaire
 * module, revision, number, dates, operator, score and state. Each backed property uses the same
 * setter, which compares the new value with the field. Only when they differ does it raise a
 * changing notification, assign, then raise a changed notification. IdRevisione is serialized but
 * has no Column attribute, and Semplificato is an auto-property that raises no notifications.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

using Pellarex;
using Pellarex.EstroAF;

namespace Pellarex.Anagrafiche
{
	/// <summary>
	/// Riga di questionario
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.example/entity")]
	public sealed class RigaQuestionari : AbstractUpdatableEntity
	{
		/// <summary>
		/// IdAnagrafica, IdRiga and NumeroRiga are separate fields. The row id and its position
		/// number within the questionnaire are set independently, and nothing here keeps them in
		/// step.
		/// </summary>
		private int mIdAnagrafica;
		/// <summary>Identificativo di anagrafica</summary>
		[DataMember]
		[Column(Name = "IdAnagrafica")]
		public int IdAnagrafica { get { return this.mIdAnagrafica; } set { if (this.mIdAnagrafica != value) { this.RaiseNotifyPropertyChanging("IdAnagrafica"); this.mIdAnagrafica = value; this.RaiseNotifyPropertyChanged("IdAnagrafica"); } } }

		private int mIdRiga;
		/// <summary>ID della riga del questionario</summary>
		[DataMember]
		[Column(Name = "IdRiga")]
		public int IdRiga { get { return this.mIdRiga; } set { if (this.mIdRiga != value) { this.RaiseNotifyPropertyChanging("IdRiga"); this.mIdRiga = value; this.RaiseNotifyPropertyChanged("IdRiga"); } } }

		private int mNumeroRiga;
		/// <summary>Numero della riga all'interno del questionario</summary>
		[DataMember]
		[Column(Name = "NrRiga")]
		public int NumeroRiga { get { return this.mNumeroRiga; } set { if (this.mNumeroRiga != value) { this.RaiseNotifyPropertyChanging("NumeroRiga"); this.mNumeroRiga = value; this.RaiseNotifyPropertyChanged("NumeroRiga"); } } }

		/// <summary>
		/// IdModulo and CodiceModulo are stored side by side; setting one does not update the
		/// other.
		/// </summary>
		private int mIdModulo;
		/// <summary>ID del modulo del questionario</summary>
		[DataMember]
		[Column(Name = "IdModulo")]
		public int IdModulo { get { return this.mIdModulo; } set { if (this.mIdModulo != value) { this.RaiseNotifyPropertyChanging("IdModulo"); this.mIdModulo = value; this.RaiseNotifyPropertyChanged("IdModulo"); } } }

		private string mCodiceModulo;
		/// <summary>Codice del modulo del questionario</summary>
		[DataMember]
		[Column(Name = "CodModulo")]
		public string CodiceModulo { get { return this.mCodiceModulo; } set { if (this.mCodiceModulo != value) { this.RaiseNotifyPropertyChanging("CodiceModulo"); this.mCodiceModulo = value; this.RaiseNotifyPropertyChanged("CodiceModulo"); } } }

		/// <summary>
		/// Unlike its neighbours it has no Column attribute, yet it is serialized and still raises
		/// change notifications.
		/// </summary>
		private int mIdRevisione;
		/// <summary>ID della revisione del modulo del questionario</summary>
		[DataMember]
		public int IdRevisione { get { return this.mIdRevisione; } set { if (this.mIdRevisione != value) { this.RaiseNotifyPropertyChanging("IdRevisione"); this.mIdRevisione = value; this.RaiseNotifyPropertyChanged("IdRevisione"); } } }

		/// <summary>
		/// DateTime != compares ticks only, so assigning the same instant with a different Kind
		/// raises no events and keeps the old Kind.
		/// </summary>
		private DateTime mDataQuestionario;
		/// <summary>Data del quetsionario</summary>
		[DataMember]
		[Column(Name = "DataQuestionario")]
		[NoTemplate]
		public DateTime DataQuestionario { get { return this.mDataQuestionario; } set { if (this.mDataQuestionario != value) { this.RaiseNotifyPropertyChanging("DataQuestionario"); this.mDataQuestionario = value; this.RaiseNotifyPropertyChanged("DataQuestionario"); } } }
		
		/// <summary>
		/// Equality is by string content, so replacing "12" with another "12" raises nothing.
		/// </summary>
		private string mNumeroQuestionario;
		/// <summary>Identificativo del quetsionario</summary>
		[DataMember]
		[Column(Name = "NumeroQuestionario")]
		[NoTemplate]
		public string NumeroQuestionario { get { return this.mNumeroQuestionario; } set { if (this.mNumeroQuestionario != value) { this.RaiseNotifyPropertyChanging("NumeroQuestionario"); this.mNumeroQuestionario = value; this.RaiseNotifyPropertyChanged("NumeroQuestionario"); } } }

		/// <summary>
		/// Uses the same tick-only comparison as DataQuestionario; until it is set, the field holds
		/// DateTime.MinValue.
		/// </summary>
		private DateTime mDataScadenza;
		/// <summary>Data di scadenza del questionario</summary>
		[DataMember]
		[Column(Name = "DataScadenza")]
		[NoTemplate]
		public DateTime DataScadenza { get { return this.mDataScadenza; } set { if (this.mDataScadenza != value) { this.RaiseNotifyPropertyChanging("DataScadenza"); this.mDataScadenza = value; this.RaiseNotifyPropertyChanged("DataScadenza"); } } }

		private string mOperatore;
		/// <summary>Operatore</summary>
		[DataMember]
		[Column(Name = "CodOperatore")]
		[NoTemplate]
		public string Operatore { get { return this.mOperatore; } set { if (this.mOperatore != value) { this.RaiseNotifyPropertyChanging("Operatore"); this.mOperatore = value; this.RaiseNotifyPropertyChanged("Operatore"); } } }

		/// <summary>
		/// Setting 0 on a new instance raises no events, because the field already defaults to 0.
		/// </summary>
		private int mPunteggio;
		/// <summary>Punteggio</summary>
		[DataMember]
		[Column(Name = "Punteggio")]
		[NoTemplate]
		public int Punteggio { get { return this.mPunteggio; } set { if (this.mPunteggio != value) { this.RaiseNotifyPropertyChanging("Punteggio"); this.mPunteggio = value; this.RaiseNotifyPropertyChanged("Punteggio"); } } }

		/// <summary>
		/// Enum values compare by their underlying value. The field starts at the enum's zero
		/// value, and assigning that value again raises nothing.
		/// </summary>
		private Enum.StatoRapporto mStatoQuestionario;
		/// <summary>Stato del questionario</summary>
		[DataMember]
		[Column(Name = "StatoQuestionario")]
		[NoTemplate]
		public Enum.StatoRapporto StatoQuestionario { get { return this.mStatoQuestionario; } set { if (this.mStatoQuestionario != value) { this.RaiseNotifyPropertyChanging("StatoQuestionario"); this.mStatoQuestionario = value; this.RaiseNotifyPropertyChanged("StatoQuestionario"); } } }

		/// <summary>True se la regole per "semplificato" sono state applicate</summary>
		[DataMember]
		[NoTemplate]
		public Boolean Semplificato { get; set; }

		public RigaQuestionari() : base()
		{
		}
	}
}
