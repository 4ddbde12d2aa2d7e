/*
 * Item serial-number entity whose serial and external serial codes use the notify-on-change setter
 * pattern. The flags for external code handling and the EDI numbering class are plain
 * auto-properties that raise no notifications. Validation runs the base checks and then adds a
 * rule requiring an external code whenever the obligatory flag is set.
 */
using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;

using Pellarex;
using Pellarex.EstroAF;
using Pellarex.Anagrafiche;

namespace Pellarex.Anagrafiche
{
	/// <summary>
	/// Matricole articolo
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.example/entity")]
	public class AnagraficaMatricoleEntity : AnagraficaLottiMatricoleEntityBase
	{
		private int mIdMatricola;
		/// <summary>Id matricola</summary>
		[DataMember]
		[Column(Name = "IdMatricola")]
		public int IdMatricola { get { return this.mIdMatricola; } set { if (this.mIdMatricola != value) { this.RaiseNotifyPropertyChanging("IdMatricola"); this.mIdMatricola = value; this.RaiseNotifyPropertyChanged("IdMatricola"); } } }

		private string mMatricola;
		/// <summary>Codice matricola</summary>
		[DataMember]
		[Required]
		[Column(Name = "CodMatricola")]
		[NoTemplate]
		public String Matricola { get { return this.mMatricola; } set { if (this.mMatricola != value) { this.RaiseNotifyPropertyChanging("Matricola"); this.mMatricola = value; this.RaiseNotifyPropertyChanged("Matricola"); } } }

		/// <summary>
		/// Carries no Required attribute; its presence is enforced only by OnIsValid, and only when
		/// MatricolaEsternaObbligatoria is true.
		/// </summary>
		private string mMatricolaEsterna;
		/// <summary>Codice matricola esterna</summary>
		[DataMember]
		[Column(Name = "CodMatricolaEsterna")]
		public String MatricolaEsterna { get { return this.mMatricolaEsterna; } set { if (this.mMatricolaEsterna != value) { this.RaiseNotifyPropertyChanging("MatricolaEsterna"); this.mMatricolaEsterna = value; this.RaiseNotifyPropertyChanged("MatricolaEsterna"); } } }



		/// <summary>True se gestisce la matricola esterna</summary>
		[DataMember]
		public Boolean GestisceMatricolaEsterna { get; set; }

		/// <summary>True se la matricola esterna è obbligatoria</summary>
		[DataMember]
		public Boolean MatricolaEsternaObbligatoria { get; set; }
		protected override void OnIsValid(MessageList messageList)
		{
			// Base rules run first, so their messages come before the external code message in the
			// list.
			base.OnIsValid(messageList);
			// Only the obligatory flag is read, not GestisceMatricolaEsterna; a null, empty or
			// whitespace value such as "  " fails the check.
			if (this.MatricolaEsternaObbligatoria && string.IsNullOrWhiteSpace(this.MatricolaEsterna))
			{
				messageList.Add(new MessageItem("Matricola Esterna obbligatoria per l'articolo", -1));
			}
		}

		/// <summary>Classe numerazione EDI</summary>
		[DataMember]
		public Common.ClasseNumerazioneMatricole ClasseNumerazioneEDI { get; set; }

		public AnagraficaMatricoleEntity() : base()
		{
		}
	}
}
