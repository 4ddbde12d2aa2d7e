/*
 * Holds header data of a warehouse movement as a data-contract entity on AbstractTempTableItem:
 * document and movement ids, NumeroRegistrazione with its date, NumeroDocumento with its date, two
 * causale codes, two deposito codes and a comment. Every setter compares the value with its
 * backing field and, only on a change, calls RaiseNotifyPropertyChanging, stores it, then calls
 * RaiseNotifyPropertyChanged with the property name.
 */
namespace Pellarex.ProduzioneAvanzata
{
	using System;
	using System.Runtime.Serialization;

	using Pellarex.EstroAF;

	[DataContract(Namespace = EntityHelper.NAMESPACE)]
	public class RigaTesteMovimentiMagazzino : AbstractTempTableItem
	{
        private int mIdDocumento;
		private int mIdMovMag;
		private int mNumeroRegistrazione;
		private string mNumeroDocumento;
		/// <summary>
		/// Both dates hold DateTime.MinValue until set, so an unset date is indistinguishable from
		/// a set minimum date.
		/// </summary>
		private DateTime mDataRegistrazione;
		private DateTime mDataDocumento;
        private string mCausaleMagazzino;
		private string mCausaleMagazzino2;
        private string mDeposito;
        private string mDeposito2;
        private string mCommento;
        [DataMember]
		[Column(Name = "IdDoc")]
		public int IdDocumento
		{
			get { return mIdDocumento; }
			set { if (mIdDocumento != value) { this.RaiseNotifyPropertyChanging("IdDocumento"); mIdDocumento = value; this.RaiseNotifyPropertyChanged("IdDocumento"); } }
		}
		[DataMember]
		[Column(Name = "IdMovMag")]
		public int IdMovMag
		{
			get { return mIdMovMag; }
			set { if (mIdMovMag != value) { this.RaiseNotifyPropertyChanging("IdMovMag"); mIdMovMag = value; this.RaiseNotifyPropertyChanged("IdMovMag"); } }
		}
		/// <summary>
		/// Column NrReg is an int while NumeroDocumento in column NumDoc is a string; the two
		/// numbers are kept separately and nothing links them.
		/// </summary>
		[DataMember]
		[Column(Name = "NrReg")]
		public int NumeroRegistrazione
		{
			get { return mNumeroRegistrazione; }
			set { if (mNumeroRegistrazione != value) { this.RaiseNotifyPropertyChanging("NumeroRegistrazione"); mNumeroRegistrazione = value; this.RaiseNotifyPropertyChanged("NumeroRegistrazione"); } }
		}
		[DataMember]
		[Column(Name = "NumDoc")]
		public string NumeroDocumento
		{
			get { return mNumeroDocumento; }
			// String != is an ordinal, case-sensitive comparison, so changing "ab" to "AB" raises
			// both notifications.
			set { if (mNumeroDocumento != value) { this.RaiseNotifyPropertyChanging("NumeroDocumento"); mNumeroDocumento = value; this.RaiseNotifyPropertyChanged("NumeroDocumento"); } }
		}
		[DataMember]
		[Column(Name = "DataReg")]
		public DateTime DataRegistrazione
		{
			get { return mDataRegistrazione; }
			// DateTime != compares ticks only and ignores Kind, so assigning the same instant with
			// a different Kind raises nothing and keeps the old Kind.
			set { if (mDataRegistrazione != value) { this.RaiseNotifyPropertyChanging("DataRegistrazione"); mDataRegistrazione = value; this.RaiseNotifyPropertyChanged("DataRegistrazione"); } }
		}
		[DataMember]
		[Column(Name = "DataDoc")]
		public DateTime DataDocumento
		{
			get { return mDataDocumento; }
			set { if (mDataDocumento != value) { this.RaiseNotifyPropertyChanging("DataDocumento"); mDataDocumento = value; this.RaiseNotifyPropertyChanged("DataDocumento"); } }
		}
		[DataMember]
		[Column(Name = "CodCausale")]
		public string CausaleMagazzino
		{
			get { return mCausaleMagazzino; }
			set { if (mCausaleMagazzino != value) { this.RaiseNotifyPropertyChanging("CausaleMagazzino"); mCausaleMagazzino = value; this.RaiseNotifyPropertyChanged("CausaleMagazzino"); } }
		}
		/// <summary>
		/// CodCausale2 and CodDep2 are independent of CodCausale and CodDep; no setter copies or
		/// checks one against the other.
		/// </summary>
		[DataMember]
		[Column(Name = "CodCausale2")]
		public string CausaleMagazzino2
		{
			get { return mCausaleMagazzino2; }
			set { if (mCausaleMagazzino2 != value) { this.RaiseNotifyPropertyChanging("CausaleMagazzino2"); mCausaleMagazzino2 = value; this.RaiseNotifyPropertyChanged("CausaleMagazzino2"); } }
		}
		[DataMember]
		[Column(Name = "CodDep")]
		public string Deposito
		{
			get { return mDeposito; }
			set { if (mDeposito != value) { this.RaiseNotifyPropertyChanging("Deposito"); mDeposito = value; this.RaiseNotifyPropertyChanged("Deposito"); } }
		}
		[DataMember]
		[Column(Name = "CodDep2")]
		public string Deposito2
		{
			get { return mDeposito2; }
			set { if (mDeposito2 != value) { this.RaiseNotifyPropertyChanging("Deposito2"); mDeposito2 = value; this.RaiseNotifyPropertyChanged("Deposito2"); } }
		}
		/// <summary>
		/// Commento is stored as given, with null and empty string treated as different values by
		/// the != guard.
		/// </summary>
		[DataMember]
		[Column(Name = "Commento")]
		public string Commento
		{
			get { return mCommento; }
			set { if (mCommento != value) { this.RaiseNotifyPropertyChanging("Commento"); mCommento = value; this.RaiseNotifyPropertyChanged("Commento"); } }
		}
    }
}
