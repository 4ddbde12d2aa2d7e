/*
 * Holds one subclass row under an asset class. It has the parent class code, the subclass code, a
 * description, a last serial number and a used flag. Every setter raises the changing event,
 * writes the field and then raises the changed event, but only when the value actually differs.
 * ClasseCespitiEntity validates these rows and rejects any with a blank subclass code.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.Cespiti
{
	[DataContract(Namespace = EntityHelper.NAMESPACE)]
	public sealed class SottoClasseCespitiRiga : AbstractUpdatableEntity 
	{
		private string mClasseCespite;
		private string mSottoClasseCespite;
		private string mDescrizione;
		private int mUltimoNumeroSerieCespiti;
		private bool mCodiceMovimentato;
	
		[DataMember]
		[Column(Name = "CodClasseCespite")]
		public string ClasseCespite 
		{ 
			get { return mClasseCespite;} 
			set
			{
				if (mClasseCespite != value)
				{
					RaiseNotifyPropertyChanging("ClasseCespite");
					mClasseCespite = value;
					RaiseNotifyPropertyChanged("ClasseCespite");
				}
			}
		}
	
		[DataMember]
		[Column(Name = "CodSottoClasseCespite")]
		public string SottoClasseCespite 
		{ 
			get { return mSottoClasseCespite;} 
			set
			{
				if (mSottoClasseCespite != value)
				{
					RaiseNotifyPropertyChanging("SottoClasseCespite");
					mSottoClasseCespite = value;
					RaiseNotifyPropertyChanged("SottoClasseCespite");
				}
			}
		}
	
		[DataMember]
		[Column(Name = "Descrizione")]
		public string Descrizione 
		{ 
			get { return mDescrizione;} 
			set
			{
				if (mDescrizione != value)
				{
					RaiseNotifyPropertyChanging("Descrizione");
					mDescrizione = value;
					RaiseNotifyPropertyChanged("Descrizione");
				}
			}
		}
	
		/// <summary>
		/// Held as an int. This class never changes it except through the setter, which only stores
		/// the value and notifies.
		/// </summary>
		[DataMember]
		[Column(Name = "UltimoNumeroSerie")]
		public int UltimoNumeroSerieCespiti 
		{ 
			get { return mUltimoNumeroSerieCespiti;} 
			set
			{
				if (mUltimoNumeroSerieCespiti != value)
				{
					RaiseNotifyPropertyChanging("UltimoNumeroSerieCespiti");
					mUltimoNumeroSerieCespiti = value;
					RaiseNotifyPropertyChanged("UltimoNumeroSerieCespiti");
				}
			}
		}
		
		/// <summary>
		/// Unlike the other properties, this flag has no Column attribute. It belongs to the data
		/// contract but is not tagged with a column name.
		/// </summary>
		[DataMember]
		public bool CodiceMovimentato
		{
			get { return mCodiceMovimentato;}
			set
			{
				if (mCodiceMovimentato != value)
				{
					RaiseNotifyPropertyChanging("CodiceMovimentato");
					mCodiceMovimentato = value;
					RaiseNotifyPropertyChanged("CodiceMovimentato");
				}
			}
		}
	
	}
}
