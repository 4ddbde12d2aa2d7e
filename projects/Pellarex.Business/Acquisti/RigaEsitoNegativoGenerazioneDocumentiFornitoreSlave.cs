/*
 * Describes one row of a temporary table that records failed outcomes of generating supplier
 * documents. Each row holds a progressive number, a document id, a document type and a message.
 * Every property maps through ColumnAttribute to a column with the same name and carries
 * DataMember for serialization. Each setter compares the new value with the stored one, raises the
 * changing notification, assigns the value and then raises the changed notification. Assigning the
 * current value raises nothing.
 */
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
	/// Rows are built through the AbstractTempTableItem base. That base supplies the
	/// RaiseNotifyPropertyChanging and RaiseNotifyPropertyChanged calls the setters use.
	/// </summary>
	public class RigaEsitoNegativoGenerazioneDocumentiFornitoreSlave : AbstractTempTableItem
	{
		#region properties
		private int mIdProgressivo;
		/// <summary>
		/// The field starts at 0 until it is assigned, so 0 means no document id has been set.
		/// </summary>
		private int mIdDoc;
		private string mTipoDocumento;
		private string mMessaggio;
 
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
 
		/// <summary>
		/// Here TipoDocumento is a plain string column, not the TipologiaDocumento enum used by the
		/// mail entity.
		/// </summary>
		[DataMember()]
		[Pellarex.EstroAF.ColumnAttribute(Name = "TipoDocumento")]
	    public string TipoDocumento
		{
			get{ return mTipoDocumento;}
			set
			{
				// String != compares content, so setting equal text from another instance is
				// silent. Going from null to "" counts as a change and notifies.
				if (mTipoDocumento != value)
				{
					RaiseNotifyPropertyChanging("TipoDocumento");
					mTipoDocumento = value;
					RaiseNotifyPropertyChanged("TipoDocumento");
				}
			}
		}
 
		[DataMember()]
		[Pellarex.EstroAF.ColumnAttribute(Name = "Messaggio")]
	    public string Messaggio
		{
			// Messaggio has no StringLenAttribute, unlike the length-capped strings in the pickup
			// simulation row.
			get{ return mMessaggio;}
			set
			{
				if (mMessaggio != value)
				{
					RaiseNotifyPropertyChanging("Messaggio");
					mMessaggio = value;
					RaiseNotifyPropertyChanged("Messaggio");
				}
			}
		}
 
		#endregion // properties		
	}// public class 
}// namespace 
