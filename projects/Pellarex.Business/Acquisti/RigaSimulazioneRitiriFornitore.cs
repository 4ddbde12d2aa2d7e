/*
 * Describes one row of a temporary table used to simulate supplier pickups. Each row links a
 * return document (IdDocReso) to pickup, registration and document dates and numbers, a company
 * name, a registry id, two DDT flags, an anomaly property code and a document type string. All
 * thirteen properties carry DataMember and a ColumnAttribute named after the property, so
 * serialized names and table columns match one to one. Every setter follows the same pattern:
 * compare, raise the changing notification, assign, raise the changed notification. Assigning an
 * equal value raises nothing.
 */
using System;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

using Pellarex.Enum;
using Pellarex.Entity;
using Pellarex.EstroAF;

using Pellarex.Common;


namespace Pellarex.Acquisti
{
	[DataContract()]
	public class RigaSimulazioneRitiriFornitore : AbstractTempTableItem
	{
		#region properties
		/// <summary>
		/// Until assigned, the backing fields hold language defaults. The ints are 0, the DateTimes
		/// are DateTime.MinValue, the strings are null and the bools are false.
		/// </summary>
		private int mIdProgressivo;
		private int mIdDocReso;
		private DateTime mDataRitiro;
		private string mNumeroRitiro;
		private DateTime mDataRegistrazione;
		private string mRagioneSociale;
		private string mNumeroDocumento;
		private DateTime mDataDocumento;
		private int mIdAnagrafica;
		private bool mNumeraDDT;
		private bool mRegistraDDT;
		private string mCodProprietaAnomalia;
		private string mTipoDocumento;

		[DataMember()]
		[Pellarex.EstroAF.ColumnAttribute(Name = "IdProgressivo")]
		public int IdProgressivo
		{
			get{ return mIdProgressivo;}
			set
			{
				if (mIdProgressivo != value)
				{
					RaiseNotifyPropertyChanging("IdProgressivo");
					mIdProgressivo = value;
					RaiseNotifyPropertyChanged("IdProgressivo");
				}
			}
		}

		/// <summary>
		/// IdDocReso is kept separate from IdProgressivo. IdProgressivo numbers the row, while
		/// IdDocReso points to the return document being simulated.
		/// </summary>
		[DataMember()]
		[Pellarex.EstroAF.ColumnAttribute(Name = "IdDocReso")]
		public int IdDocReso
		{
			get{ return mIdDocReso;}
			set
			{
				if (mIdDocReso != value)
				{
					RaiseNotifyPropertyChanging("IdDocReso");
					mIdDocReso = value;
					RaiseNotifyPropertyChanged("IdDocReso");
				}
			}
		}

		[DataMember()]
		[Pellarex.EstroAF.ColumnAttribute(Name = "DataRitiro")]
		public DateTime DataRitiro
		{
			get{ return mDataRitiro;}
			set
			{
				// DateTime inequality compares only Ticks and ignores Kind. Assigning the same
				// instant with a different Kind is therefore treated as no change and raises no
				// event.
				if (mDataRitiro != value)
				{
					RaiseNotifyPropertyChanging("DataRitiro");
					mDataRitiro = value;
					RaiseNotifyPropertyChanged("DataRitiro");
				}
			}
		}

		/// <summary>
		/// The 20-character limit is declared only as metadata. The setter itself accepts longer
		/// strings, so whatever reads StringLenAttribute decides what happens to them.
		/// </summary>
		[DataMember()]
		[Pellarex.EstroAF.ColumnAttribute(Name = "NumeroRitiro")]
		[EstroAF.StringLenAttribute(20)]
	    public string NumeroRitiro
		{
			get{ return mNumeroRitiro;}
			set
			{
				if (mNumeroRitiro != value)
				{
					RaiseNotifyPropertyChanging("NumeroRitiro");
					mNumeroRitiro = value;
					RaiseNotifyPropertyChanged("NumeroRitiro");
				}
			}
		}

		[DataMember()]
		[Pellarex.EstroAF.ColumnAttribute(Name = "DataRegistrazione")]
		public DateTime DataRegistrazione
		{
			get{ return mDataRegistrazione;}
			set
			{
				// Like the other dates, this setter does no range check. DateTime.MinValue is
				// stored as given.
				if (mDataRegistrazione != value)
				{
					RaiseNotifyPropertyChanging("DataRegistrazione");
					mDataRegistrazione = value;
					RaiseNotifyPropertyChanged("DataRegistrazione");
				}
			}
		}

		[DataMember()]
		[Pellarex.EstroAF.ColumnAttribute(Name = "RagioneSociale")]
	    public string RagioneSociale
		{
			get{ return mRagioneSociale;}
			set
			{
				if (mRagioneSociale != value)
				{
					RaiseNotifyPropertyChanging("RagioneSociale");
					mRagioneSociale = value;
					RaiseNotifyPropertyChanged("RagioneSociale");
				}
			}
		}

		/// <summary>
		/// NumeroDocumento has the same declared 20-character cap as NumeroRitiro, and the setter
		/// does not check it either.
		/// </summary>
		[DataMember()]
		[Pellarex.EstroAF.ColumnAttribute(Name = "NumeroDocumento")]
		[EstroAF.StringLenAttribute(20)]
	    public string NumeroDocumento
		{
			get{ return mNumeroDocumento;}
			set
			{
				if (mNumeroDocumento != value)
				{
					RaiseNotifyPropertyChanging("NumeroDocumento");
					mNumeroDocumento = value;
					RaiseNotifyPropertyChanged("NumeroDocumento");
				}
			}
		}

		[DataMember()]
		[Pellarex.EstroAF.ColumnAttribute(Name = "DataDocumento")]
		public DateTime DataDocumento
		{
			get{ return mDataDocumento;}
			set
			{
				if (mDataDocumento != value)
				{
					RaiseNotifyPropertyChanging("DataDocumento");
					mDataDocumento = value;
					RaiseNotifyPropertyChanged("DataDocumento");
				}
			}
		}

		/// <summary>
		/// IdAnagrafica defaults to 0 when it is never set. That default cannot be told apart from
		/// an explicit 0.
		/// </summary>
		[DataMember()]
		[Pellarex.EstroAF.ColumnAttribute(Name = "IdAnagrafica")]
		public int IdAnagrafica
		{
			get{ return mIdAnagrafica;}
			set
			{
				if (mIdAnagrafica != value)
				{
					RaiseNotifyPropertyChanging("IdAnagrafica");
					mIdAnagrafica = value;
					RaiseNotifyPropertyChanged("IdAnagrafica");
				}
			}
		}

		/// <summary>
		/// NumeraDDT and RegistraDDT are two independent flags. The setters do not tie one to the
		/// other, so any combination of the two can be stored.
		/// </summary>
		[DataMember()]
		[Pellarex.EstroAF.ColumnAttribute(Name = "NumeraDDT")]
		public bool NumeraDDT
		{
			get{ return mNumeraDDT;}
			set
			{
				if (mNumeraDDT != value)
				{
					RaiseNotifyPropertyChanging("NumeraDDT");
					mNumeraDDT = value;
					RaiseNotifyPropertyChanged("NumeraDDT");
				}
			}
		}

		[DataMember()]
		[Pellarex.EstroAF.ColumnAttribute(Name = "RegistraDDT")]
		public bool RegistraDDT
		{
			get{ return mRegistraDDT;}
			set
			{
				if (mRegistraDDT != value)
				{
					RaiseNotifyPropertyChanging("RegistraDDT");
					mRegistraDDT = value;
					RaiseNotifyPropertyChanged("RegistraDDT");
				}
			}
		}

		/// <summary>
		/// CodProprietaAnomalia has no length attribute, unlike the two number fields.
		/// </summary>
		[DataMember()]
		[Pellarex.EstroAF.ColumnAttribute(Name = "CodProprietaAnomalia")]
	    public string CodProprietaAnomalia
		{
			get{ return mCodProprietaAnomalia;}
			set
			{
				if (mCodProprietaAnomalia != value)
				{
					RaiseNotifyPropertyChanging("CodProprietaAnomalia");
					mCodProprietaAnomalia = value;
					RaiseNotifyPropertyChanged("CodProprietaAnomalia");
				}
			}
		}

		/// <summary>
		/// TipoDocumento is stored as free text rather than the TipologiaDocumento enum. Any
		/// string, including null, passes through unchecked.
		/// </summary>
		[DataMember()]
		[Pellarex.EstroAF.ColumnAttribute(Name = "TipoDocumento")]
	    public string TipoDocumento
		{
			get{ return mTipoDocumento;}
			set
			{
				if (mTipoDocumento != value)
				{
					RaiseNotifyPropertyChanging("TipoDocumento");
					mTipoDocumento = value;
					RaiseNotifyPropertyChanged("TipoDocumento");
				}
			}
		}

		#endregion // properties		
	}// public class 
}// namespace 
