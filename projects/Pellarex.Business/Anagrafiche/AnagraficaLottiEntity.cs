/*
 * Item lot entity serialized by DataContract. The id and code setters compare the new value with
 * the field, and only when it differs do they raise a changing notification, assign, then raise a
 * changed notification. The EDI numbering class is a plain auto-property with no Column attribute
 * and raises no notifications.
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
	/// Lotti articolo
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.example/entity")]
	public class AnagraficaLottiEntity : AnagraficaLottiMatricoleEntityBase
	{
		/// <summary>
		/// Serialized under the short data member name L1 rather than IdLotto.
		/// </summary>
		private int mIdLotto;
		/// <summary>Id lotto</summary>
		[DataMember(Name = "L1")]
		[Column(Name = "IdLotto")]
		public int IdLotto { get { return this.mIdLotto; } set { if (this.mIdLotto != value) { this.RaiseNotifyPropertyChanging("IdLotto"); this.mIdLotto = value; this.RaiseNotifyPropertyChanged("IdLotto"); } } }

		/// <summary>
		/// String != compares contents, so assigning an equal code raises no events.
		/// </summary>
		private string mLotto;
		/// <summary>Codice lotto</summary>
		[DataMember]
		[Required]
		[Column(Name = "CodLotto")]
		[NoTemplate]
		public String Lotto { get { return this.mLotto; } set { if (this.mLotto != value) { this.RaiseNotifyPropertyChanging("Lotto"); this.mLotto = value; this.RaiseNotifyPropertyChanged("Lotto"); } } }

		/// <summary>Classe numerazione EDI</summary>
		[DataMember]
		public Common.ClasseNumerazioneLotti ClasseNumerazioneEDI { get; set; }

		public AnagraficaLottiEntity() : base()
		{
		}
	}
}
