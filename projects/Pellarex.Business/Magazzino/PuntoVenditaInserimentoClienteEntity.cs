/*
 * Entity collecting customer data: IdAnagrafica, two RagioneSociale lines, PartitaIva and
 * CodiceFiscale, address fields, phone numbers, e-mail addresses and CodiceDestinatario. Every
 * property uses the same setter pattern: it compares the new value with the stored one, and only
 * on a difference calls RaiseNotifyPropertyChanging, assigns, then calls
 * RaiseNotifyPropertyChanged with the property's name. No value is checked or normalised here, so
 * empty or malformed codes pass through unchanged.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Magazzino
{
	[DataContract(Namespace = "http://schemas.retail.example/entity")]
	public class PuntoVenditaInserimentoClienteEntity : AbstractCodeWindowEntity
	{


		/// <summary>
		/// Defaults to 0 until assigned, so assigning 0 to a fresh instance raises no notification
		/// because the value is unchanged.
		/// </summary>
		private int mIdAnagrafica;
		[DataMember]
		public int IdAnagrafica { get { return mIdAnagrafica; } set { if (mIdAnagrafica != value) { RaiseNotifyPropertyChanging("IdAnagrafica"); mIdAnagrafica = value; RaiseNotifyPropertyChanged("IdAnagrafica"); } } }

		/// <summary>
		/// String != compares by value, ordinal and case-sensitive, so changing only the letter
		/// case raises both calls, and so does moving between null and an empty string.
		/// </summary>
		private string mRagioneSociale;
		[DataMember]
		public string RagioneSociale { get { return mRagioneSociale; } set { if (mRagioneSociale != value) { RaiseNotifyPropertyChanging("RagioneSociale"); mRagioneSociale = value; RaiseNotifyPropertyChanged("RagioneSociale"); } } }

		private string mRagioneSociale2;
		[DataMember]
		public string RagioneSociale2 { get { return mRagioneSociale2; } set { if (mRagioneSociale2 != value) { RaiseNotifyPropertyChanging("RagioneSociale2"); mRagioneSociale2 = value; RaiseNotifyPropertyChanged("RagioneSociale2"); } } }

		/// <summary>
		/// Only this property carries a Column attribute, naming the column PartitaIva; the other
		/// properties have DataMember alone.
		/// </summary>
		private string mPartitaIva;
		[DataMember, Column(Name = "PartitaIva")]
		public string PartitaIva { get { return mPartitaIva; } set { if (mPartitaIva != value) { RaiseNotifyPropertyChanging("PartitaIva"); mPartitaIva = value; RaiseNotifyPropertyChanged("PartitaIva"); } } }

		private string mCodiceFiscale;
		[DataMember]
		public string CodiceFiscale { get { return mCodiceFiscale; } set { if (mCodiceFiscale != value) { RaiseNotifyPropertyChanging("CodiceFiscale"); mCodiceFiscale = value; RaiseNotifyPropertyChanged("CodiceFiscale"); } } }

		private string mIndirizzo;
		[DataMember]
		public string Indirizzo { get { return mIndirizzo; } set { if (mIndirizzo != value) { RaiseNotifyPropertyChanging("Indirizzo"); mIndirizzo = value; RaiseNotifyPropertyChanged("Indirizzo"); } } }

		private string mCitta;
		[DataMember]
		public string Citta { get { return mCitta; } set { if (mCitta != value) { RaiseNotifyPropertyChanging("Citta"); mCitta = value; RaiseNotifyPropertyChanged("Citta"); } } }

		/// <summary>
		/// Held as a string, so leading zeros are preserved and no length is enforced.
		/// </summary>
		private string mCap;
		[DataMember]
		public string Cap { get { return mCap; } set { if (mCap != value) { RaiseNotifyPropertyChanging("Cap"); mCap = value; RaiseNotifyPropertyChanged("Cap"); } } }

		private string mTelefono;
		[DataMember]
		public string Telefono { get { return mTelefono; } set { if (mTelefono != value) { RaiseNotifyPropertyChanging("Telefono"); mTelefono = value; RaiseNotifyPropertyChanged("Telefono"); } } }

		private string mPortatile;
		[DataMember]
		public string Portatile { get { return mPortatile; } set { if (mPortatile != value) { RaiseNotifyPropertyChanging("Portatile"); mPortatile = value; RaiseNotifyPropertyChanged("Portatile"); } } }

		private string mE_mail;
		[DataMember]
		public string E_mail { get { return mE_mail; } set { if (mE_mail != value) { RaiseNotifyPropertyChanging("E_mail"); mE_mail = value; RaiseNotifyPropertyChanged("E_mail"); } } }

		private string mE_mailPecFatturazioneEl;
		[DataMember]
		public string E_mailPecFatturazioneEl { get { return mE_mailPecFatturazioneEl; } set { if (mE_mailPecFatturazioneEl != value) { RaiseNotifyPropertyChanging("E_mailPecFatturazioneEl"); mE_mailPecFatturazioneEl = value; RaiseNotifyPropertyChanged("E_mailPecFatturazioneEl"); } } }

		/// <summary>
		/// Stored as given, with no length or format check.
		/// </summary>
		private string mCodiceDestinatario;
		[DataMember]
		public string CodiceDestinatario { get { return mCodiceDestinatario; } set { if (mCodiceDestinatario != value) { RaiseNotifyPropertyChanging("CodiceDestinatario"); mCodiceDestinatario = value; RaiseNotifyPropertyChanged("CodiceDestinatario"); } } }

	}
}
