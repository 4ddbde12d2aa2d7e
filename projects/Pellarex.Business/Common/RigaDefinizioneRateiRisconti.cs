/*
 * Represents one row of a ratei/risconti definition. Each property maps to a database column
 * through Column and to a short serialized name from RDRR01 to RDRR17.
 * DefinizioneRateiRiscontiEntity sums ImportoVB into its totals and checks NrGiorniCompetenza,
 * DataInizio, DataFine and CodContoContropartita during validation. Clone builds a fresh instance
 * and fills it through EntityMapper.Copy, so the copy is a separate row object.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Common
{
	/// <summary>
	/// The DataMember names such as RDRR01 are the serialized keys, so renaming a C# property keeps
	/// the wire format, while changing a Name breaks exchange with peers using the old key.
	/// </summary>
	[DataContract(Namespace = "http://www.entities.example/entity")]
	public class RigaDefinizioneRateiRisconti : AbstractUpdatableEntity, ICloneable
	{
		int mNumeroRiga;
		[DataMember(Name = "RDRR01")]
		[Column(Name = "NumeroRiga")]
		public int NumeroRiga 
		{ 
			get
			{
				return mNumeroRiga;
			}
			set 
			{ 
				// The value is compared before anything is raised, so both events fire only on a
				// real change. The changing event fires while the field still holds the old value.
				if( mNumeroRiga != value)
				{
					RaiseNotifyPropertyChanging("NumeroRiga");
					mNumeroRiga = value;
					RaiseNotifyPropertyChanged("NumeroRiga");
				}
			}
		}
		int mIdRigaContabile;
		[DataMember(Name = "RDRR02")]
		[Column(Name = "IdRigaContabile")]
		public int IdRigaContabile 
		{ 
			get
			{
				return mIdRigaContabile;
			}
			set 
			{ 
				if( mIdRigaContabile != value)
				{
					RaiseNotifyPropertyChanging("IdRigaContabile");
					mIdRigaContabile = value;
					RaiseNotifyPropertyChanged("IdRigaContabile");
				}
			}
		}
		int mIdRateoRisconto;
		[DataMember(Name = "RDRR03")]
		[Column(Name = "IdRateoRisconto")]
		public int IdRateoRisconto 
		{ 
			get
			{
				return mIdRateoRisconto;
			}
			set 
			{ 
				if( mIdRateoRisconto != value)
				{
					RaiseNotifyPropertyChanging("IdRateoRisconto");
					mIdRateoRisconto = value;
					RaiseNotifyPropertyChanged("IdRateoRisconto");
				}
			}
		}
		TipologiaDocumento mTipoDocumento;
		[DataMember(Name = "RDRR04")]
		[Column(Name = "TipoDocumento")]
		public TipologiaDocumento TipoDocumento 
		{ 
			get
			{
				return mTipoDocumento;
			}
			set 
			{ 
				if( mTipoDocumento != value)
				{
					RaiseNotifyPropertyChanging("TipoDocumento");
					mTipoDocumento = value;
					RaiseNotifyPropertyChanged("TipoDocumento");
				}
			}
		}
		int mIdDoc;
		[DataMember(Name = "RDRR05")]
		[Column(Name = "IdDoc")]
		public int IdDoc 
		{ 
			get
			{
				return mIdDoc;
			}
			set 
			{ 
				if( mIdDoc != value)
				{
					RaiseNotifyPropertyChanging("IdDoc");
					mIdDoc = value;
					RaiseNotifyPropertyChanged("IdDoc");
				}
			}
		}
		/// <summary>
		/// Because DateTime is a value type, an unset date holds its default rather than null.
		/// </summary>
		DateTime mDataDocumento;
		[DataMember(Name = "RDRR06")]
		[Column(Name = "DataDocumento")]
		public DateTime DataDocumento 
		{ 
			get
			{
				return mDataDocumento;
			}
			set 
			{ 
				if( mDataDocumento != value)
				{
					RaiseNotifyPropertyChanging("DataDocumento");
					mDataDocumento = value;
					RaiseNotifyPropertyChanged("DataDocumento");
				}
			}
		}
		string mNumeroDocumento;
		[DataMember(Name = "RDRR07")]
		[Column(Name = "NumeroDocumento")]
		public string NumeroDocumento 
		{ 
			get
			{
				return mNumeroDocumento;
			}
			set 
			{ 
				// The string != operator compares text, not references, so assigning an equal
				// string raises no notification.
				if( mNumeroDocumento != value)
				{
					RaiseNotifyPropertyChanging("NumeroDocumento");
					mNumeroDocumento = value;
					RaiseNotifyPropertyChanged("NumeroDocumento");
				}
			}
		}
		/// <summary>
		/// The short type limits the range to -32768 through 32767. The parent entity rejects
		/// negative values and requires both dates when the value is positive.
		/// </summary>
		short mNrGiorniCompetenza;
		[DataMember(Name = "RDRR08")]
		[Column(Name = "NrGiorniCompetenza")]
		public short NrGiorniCompetenza 
		{ 
			get
			{
				return mNrGiorniCompetenza;
			}
			set 
			{ 
				if( mNrGiorniCompetenza != value)
				{
					RaiseNotifyPropertyChanging("NrGiorniCompetenza");
					mNrGiorniCompetenza = value;
					RaiseNotifyPropertyChanged("NrGiorniCompetenza");
				}
			}
		}
		/// <summary>
		/// An empty start date is detected in the parent with DBHelper.IsNullDate, not by comparing
		/// to null.
		/// </summary>
		DateTime mDataInizio;
		[DataMember(Name = "RDRR09")]
		[Column(Name = "DataInizio")]
		public DateTime DataInizio 
		{ 
			get
			{
				return mDataInizio;
			}
			set 
			{ 
				if( mDataInizio != value)
				{
					RaiseNotifyPropertyChanging("DataInizio");
					mDataInizio = value;
					RaiseNotifyPropertyChanged("DataInizio");
				}
			}
		}
		DateTime mDataFine;
		[DataMember(Name = "RDRR10")]
		[Column(Name = "DataFine")]
		public DateTime DataFine 
		{ 
			get
			{
				return mDataFine;
			}
			set 
			{ 
				if( mDataFine != value)
				{
					RaiseNotifyPropertyChanging("DataFine");
					mDataFine = value;
					RaiseNotifyPropertyChanged("DataFine");
				}
			}
		}
		/// <summary>
		/// The setter only raises notifications. The parent's Totale and Scostamento refresh only
		/// when SetTotali is called again.
		/// </summary>
		decimal mImportoVB;
		[DataMember(Name = "RDRR11")]
		[Column(Name = "ImportoVB")]
		public decimal ImportoVB 
		{ 
			get
			{
				return mImportoVB;
			}
			set 
			{ 
				if( mImportoVB != value)
				{
					RaiseNotifyPropertyChanging("ImportoVB");
					mImportoVB = value;
					RaiseNotifyPropertyChanged("ImportoVB");
				}
			}
		}
		/// <summary>
		/// The parent compares this code with Except using default string equality, which is
		/// case-sensitive, against the default accounting lines' codes.
		/// </summary>
		string mCodContoContropartita;
		[DataMember(Name = "RDRR12")]
		[Column(Name = "CodContoContropartita")]
		public string CodContoContropartita 
		{ 
			get
			{
				return mCodContoContropartita;
			}
			set 
			{ 
				if( mCodContoContropartita != value)
				{
					RaiseNotifyPropertyChanging("CodContoContropartita");
					mCodContoContropartita = value;
					RaiseNotifyPropertyChanged("CodContoContropartita");
				}
			}
		}
		string mDescrizioneContropartita;
		[DataMember(Name = "RDRR13")]
		[Column(Name = "DescrizioneContropartita")]
		public string DescrizioneContropartita 
		{ 
			get
			{
				return mDescrizioneContropartita;
			}
			set 
			{ 
				if( mDescrizioneContropartita != value)
				{
					RaiseNotifyPropertyChanging("DescrizioneContropartita");
					mDescrizioneContropartita = value;
					RaiseNotifyPropertyChanged("DescrizioneContropartita");
				}
			}
		}
		TipoRigaRateoRisconto mTipoRiga;
		[DataMember(Name = "RDRR14")]
		[Column(Name = "TipoRiga")]
		public TipoRigaRateoRisconto TipoRiga 
		{ 
			get
			{
				return mTipoRiga;
			}
			set 
			{ 
				if( mTipoRiga != value)
				{
					RaiseNotifyPropertyChanging("TipoRiga");
					mTipoRiga = value;
					RaiseNotifyPropertyChanged("TipoRiga");
				}
			}
		}
		int mIdAnagrafica;
		[DataMember(Name = "RDRR15")]
		[Column(Name = "IdAnagrafica")]
		public int IdAnagrafica 
		{ 
			get
			{
				return mIdAnagrafica;
			}
			set 
			{ 
				if( mIdAnagrafica != value)
				{
					RaiseNotifyPropertyChanging("IdAnagrafica");
					mIdAnagrafica = value;
					RaiseNotifyPropertyChanged("IdAnagrafica");
				}
			}
		}
		TipoAnagraficaOperativa mTipoCliFor;
		[DataMember(Name = "RDRR16")]
		[Column(Name = "TipoCliFor")]
		public TipoAnagraficaOperativa TipoCliFor 
		{ 
			get
			{
				return mTipoCliFor;
			}
			set 
			{ 
				if( mTipoCliFor != value)
				{
					RaiseNotifyPropertyChanging("TipoCliFor");
					mTipoCliFor = value;
					RaiseNotifyPropertyChanged("TipoCliFor");
				}
			}
		}
		DateTime mDataCompetenza;
		[DataMember(Name = "RDRR17")]
		[Column(Name = "DataCompetenza")]
		public DateTime DataCompetenza 
		{ 
			get
			{
				return mDataCompetenza;
			}
			set 
			{ 
				if( mDataCompetenza != value)
				{
					RaiseNotifyPropertyChanging("DataCompetenza");
					mDataCompetenza = value;
					RaiseNotifyPropertyChanged("DataCompetenza");
				}
			}
		}

		/// <summary>
		/// The result is returned as object, as ICloneable requires, so callers must cast it back
		/// to RigaDefinizioneRateiRisconti.
		/// </summary>
		public object Clone()
		{
			var newObj = new RigaDefinizioneRateiRisconti();
			EntityMapper.Copy(this, newObj);

			return newObj;
		}
	}
}
