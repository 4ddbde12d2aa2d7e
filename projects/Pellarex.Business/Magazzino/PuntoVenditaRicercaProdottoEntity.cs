/*
 * Search entity in which CodiceRicerca and DescrizioneRicerca hold the search input, RigheProdotti
 * holds the result rows and ProdottoSelezionato holds the selection. Each row is a
 * RigaProdottoRicercaPV whose Prodotto and Descrizione carry the Column names CodArt and
 * Descrizione. Every property uses the compare-then-notify setter.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Magazzino
{
	[DataContract(Namespace = "http://schemas.retail.example/entity")]
	public class PuntoVenditaRicercaProdottoEntity : AbstractCodeWindowEntity
	{

		#region Constructor

		public PuntoVenditaRicercaProdottoEntity()
		{
			// Assigned through the setter, so the changing and changed calls fire from the
			// constructor. DataContractSerializer does not run constructors, so after
			// deserialization RigheProdotti is non-null only if the list was present in the data.
			RigheProdotti = new System.Collections.Generic.List<RigaProdottoRicercaPV>();
		}
		#endregion //Constructor
		
		#region Properties

		private string mCodiceRicerca;
		[DataMember]
		public string CodiceRicerca { get { return mCodiceRicerca; } set { if (mCodiceRicerca != value) { RaiseNotifyPropertyChanging("CodiceRicerca"); mCodiceRicerca = value; RaiseNotifyPropertyChanged("CodiceRicerca"); } } }

		private string mDescrizioneRicerca;
		[DataMember]
		public string DescrizioneRicerca { get { return mDescrizioneRicerca; } set { if (mDescrizioneRicerca != value) { RaiseNotifyPropertyChanging("DescrizioneRicerca"); mDescrizioneRicerca = value; RaiseNotifyPropertyChanged("DescrizioneRicerca"); } } }

		private string mProdottoSelezionato;
		[DataMember]
		public string ProdottoSelezionato { get { return mProdottoSelezionato; } set { if (mProdottoSelezionato != value) { RaiseNotifyPropertyChanging("ProdottoSelezionato"); mProdottoSelezionato = value; RaiseNotifyPropertyChanged("ProdottoSelezionato"); } } }

		/// <summary>
		/// The setter compares by reference, so adding or removing rows in the existing list raises
		/// nothing; only assigning a different list instance notifies.
		/// </summary>
		private System.Collections.Generic.List<RigaProdottoRicercaPV> mRigheProdotti;
		[DataMember]
		public System.Collections.Generic.List<RigaProdottoRicercaPV> RigheProdotti { get { return mRigheProdotti; } set { if (mRigheProdotti != value) { RaiseNotifyPropertyChanging("RigheProdotti"); mRigheProdotti = value; RaiseNotifyPropertyChanged("RigheProdotti"); } } }

		#endregion //Properties
	}

    /// <summary>
    /// Declared without a contract namespace, unlike PuntoVenditaRicercaProdottoEntity, so it uses
    /// the default one derived from Pellarex.Magazzino.
    /// </summary>
    [DataContract]
    public class RigaProdottoRicercaPV : AbstractBindableEntity
	{

		private string mProdotto;
		/// <summary>
		/// The Column name CodArt differs from the property name Prodotto.
		/// </summary>
		[DataMember, Column(Name = "CodArt")]
		public string Prodotto { get { return mProdotto; } set { if (mProdotto != value) { RaiseNotifyPropertyChanging("Prodotto"); mProdotto = value; RaiseNotifyPropertyChanged("Prodotto"); } } }

		private string mDescrizione;
		[DataMember, Column(Name = "Descrizione")]
		public string Descrizione { get { return mDescrizione; } set { if (mDescrizione != value) { RaiseNotifyPropertyChanging("Descrizione"); mDescrizione = value; RaiseNotifyPropertyChanged("Descrizione"); } } }

	}
}
