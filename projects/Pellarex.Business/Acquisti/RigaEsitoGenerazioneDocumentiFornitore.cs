/*
 * Holds one result row of supplier document generation as a data-contract entity whose properties
 * are bound to temporary-table columns by ColumnAttribute names. Every one of the eight properties
 * pairs a private field with a DataMember and routes writes through the base class's
 * RaiseNotifyPropertyChanging and RaiseNotifyPropertyChanged helpers, so observers see the same
 * change protocol everywhere.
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
	/// <summary>
	/// Temporary-table row reporting one document produced by supplier document generation. It
	/// relies on the default data contract namespace, which is derived from the CLR namespace.
	/// </summary>
	[DataContract()]
	public class RigaEsitoGenerazioneDocumentiFornitore : AbstractTempTableItem
	{
		#region properties
		/// <summary>
		/// Fields keep CLR defaults until set: the ids are 0, DataRegistrazione is
		/// DateTime.MinValue and the three strings are null, and those defaults are what gets
		/// serialized for an unset row.
		/// </summary>
		private int mIdProgressivo;
		private int mIdDoc;
		private string mTipoDocumento;
		private int mIdAnagrafica;
		private DateTime mDataRegistrazione;
		private string mRagioneSociale;
		private string mNumeroDocumento;
		/// <summary>
		/// Links the result back to the pickup it came from. It is 0 while unset.
		/// </summary>
		private int mIdRitiro;
 
		/// <summary>
		/// ColumnAttribute fixes the column name independently of the property name, while
		/// DataMember without a Name takes the property name, so renaming a property changes its
		/// wire name but not its column.
		/// </summary>
		[DataMember()]
		[Pellarex.EstroAF.ColumnAttribute(Name = "IdProgressivo")]
		public int IdProgressivo
		{
			get{ return mIdProgressivo;}
			set
			{
				// The setter pattern only notifies on a real change, with Changing before the
				// write and Changed after. A same-value assignment raises nothing.
				if (mIdProgressivo != value)
				{
					RaiseNotifyPropertyChanging("IdProgressivo");
					mIdProgressivo = value;
					RaiseNotifyPropertyChanged("IdProgressivo");
				}
			}
		}
 
		[DataMember()]
		[Pellarex.EstroAF.ColumnAttribute(Name = "IdDoc")]
		public int IdDoc
		{
			get{ return mIdDoc;}
			set
			{
				if (mIdDoc != value)
				{
					RaiseNotifyPropertyChanging("IdDoc");
					mIdDoc = value;
					RaiseNotifyPropertyChanged("IdDoc");
				}
			}
		}
 
		[DataMember()]
		[Pellarex.EstroAF.ColumnAttribute(Name = "TipoDocumento")]
	    public string TipoDocumento
		{
			get{ return mTipoDocumento;}
			set
			{
				// String inequality compares by value, but null and an empty string differ, so
				// replacing null with "" still raises both events.
				if (mTipoDocumento != value)
				{
					RaiseNotifyPropertyChanging("TipoDocumento");
					mTipoDocumento = value;
					RaiseNotifyPropertyChanged("TipoDocumento");
				}
			}
		}
 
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
 
		[DataMember()]
		[Pellarex.EstroAF.ColumnAttribute(Name = "DataRegistrazione")]
		public DateTime DataRegistrazione
		{
			get{ return mDataRegistrazione;}
			set
			{
				// DateTime inequality compares ticks and ignores Kind, so assigning the same
				// instant with a different Kind raises nothing and keeps the old Kind.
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
 
		[DataMember()]
		[Pellarex.EstroAF.ColumnAttribute(Name = "NumeroDocumento")]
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
		[Pellarex.EstroAF.ColumnAttribute(Name = "IdRitiro")]
		public int IdRitiro
		{
			get{ return mIdRitiro;}
			set
			{
				if (mIdRitiro != value)
				{
					RaiseNotifyPropertyChanging("IdRitiro");
					mIdRitiro = value;
					RaiseNotifyPropertyChanged("IdRitiro");
				}
			}
		}
 
		#endregion // properties		
	}// public class 
}// namespace 
