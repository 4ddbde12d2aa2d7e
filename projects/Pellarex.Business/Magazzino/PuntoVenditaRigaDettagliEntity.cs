/*
 * Entity for a row's details. The Lotto and Matricola codes, BarCodeVariante and Variante1 to
 * Variante5 use the compare-then-notify setter, while the int ids, Articolo, the Gestito flags,
 * NumeroVarianti and NuovoInserimento are plain auto-properties that notify nothing. Each code
 * shown for editing is paired with an int id, and every id defaults to 0 until set.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Magazzino;

namespace Pellarex.Magazzino
{
	[DataContract(Namespace = "http://schemas.retail.example/entity")]
	public class PuntoVenditaRigaDettagliEntity : AbstractCodeWindowEntity
	{

		private string mLotto;
		[DataMember]
		public string Lotto { get { return mLotto; } set { if (mLotto != value) { RaiseNotifyPropertyChanging("Lotto"); mLotto = value; RaiseNotifyPropertyChanged("Lotto"); } } }

		private string mMatricola;
		[DataMember]
		public string Matricola { get { return mMatricola; } set { if (mMatricola != value) { RaiseNotifyPropertyChanging("Matricola"); mMatricola = value; RaiseNotifyPropertyChanged("Matricola"); } } }

		private string mBarCodeVariante;
		[DataMember]
		public string BarCodeVariante { get { return mBarCodeVariante; } set { if (mBarCodeVariante != value) { RaiseNotifyPropertyChanging("BarCodeVariante"); mBarCodeVariante = value; RaiseNotifyPropertyChanged("BarCodeVariante"); } } }

		/// <summary>
		/// Variante1 to Variante5 are separate fields, and NumeroVarianti is never checked against
		/// them, so a value above 5 is not rejected here.
		/// </summary>
		private string mVariante1;
		[DataMember]
		public string Variante1 { get { return mVariante1; } set { if (mVariante1 != value) { RaiseNotifyPropertyChanging("Variante1"); mVariante1 = value; RaiseNotifyPropertyChanged("Variante1"); } } }

		private string mVariante2;
		[DataMember]
		public string Variante2 { get { return mVariante2; } set { if (mVariante2 != value) { RaiseNotifyPropertyChanging("Variante2"); mVariante2 = value; RaiseNotifyPropertyChanged("Variante2"); } } }

		private string mVariante3;
		[DataMember]
		public string Variante3 { get { return mVariante3; } set { if (mVariante3 != value) { RaiseNotifyPropertyChanging("Variante3"); mVariante3 = value; RaiseNotifyPropertyChanged("Variante3"); } } }

		private string mVariante4;
		[DataMember]
		public string Variante4 { get { return mVariante4; } set { if (mVariante4 != value) { RaiseNotifyPropertyChanging("Variante4"); mVariante4 = value; RaiseNotifyPropertyChanged("Variante4"); } } }

		private string mVariante5;
		[DataMember]
		public string Variante5 { get { return mVariante5; } set { if (mVariante5 != value) { RaiseNotifyPropertyChanging("Variante5"); mVariante5 = value; RaiseNotifyPropertyChanged("Variante5"); } } }

		/// <summary>
		/// Auto-properties from here on raise no change notification when assigned.
		/// </summary>
		[DataMember]
		public int IdRiga { get; set; }

		[DataMember]
		public int IdLotto { get; set; }

		[DataMember]
		public int IdMatricola { get; set; }

		/// <summary>
		/// Setting a Variante text does not update its IdVariante, nor the reverse; nothing in this
		/// class keeps the pair in step.
		/// </summary>
		[DataMember]
		public int IdVariante1 { get; set; }

		[DataMember]
		public int IdVariante2 { get; set; }

		[DataMember]
		public int IdVariante3 { get; set; }

		[DataMember]
		public int IdVariante4 { get; set; }

		[DataMember]
		public int IdVariante5 { get; set; }

		[DataMember]
		public string Articolo { get; set; }

		[DataMember]
		public bool GestitoLotti { get; set; }

		[DataMember]
		public bool GestitoMatricole { get; set; }

		[DataMember]
		public bool GestitoVarianti { get; set; }

		/// <summary>
		/// The name GestitoneBarCodeVarianti is used as it stands, and the member is serialized
		/// under that same name.
		/// </summary>
		[DataMember]
		public bool GestitoneBarCodeVarianti { get; set; }

		/// <summary>
		/// A short, so values above 32767 cannot be stored.
		/// </summary>
		[DataMember]
		public short NumeroVarianti { get; set; }

		[DataMember]
		public bool NuovoInserimento { get; set; }
	}
}
