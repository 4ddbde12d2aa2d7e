/*
 * Holds one row of a temporary table that links a document row to a customer: document id, row id,
 * row number, customer id and business name. Each public property reads a private field and, on
 * set, writes it only when the new value differs, raising a changing notice before the write and a
 * changed notice after it. Column attributes carry the name each property is stored under.
 */
namespace Pellarex.CRM {
	using System;
	using System.Runtime.Serialization;
	using Pellarex;
	using Pellarex.EstroAF;
	using Pellarex.Enum;
	using Pellarex.Common;
	using Pellarex.Analitica;
	using Pellarex.Magazzino;
	using orm = Pellarex.EstroAF;

///<summary>
/// Questa classe implementa la temp table RigaContrattiClienti
///</summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public sealed class RigaContrattiClienti : AbstractTempTableItem {
		/// <summary>
		/// Fields start at 0 or null; since they are private and the class is sealed, only the
		/// setters below write them, so every change passes through the notification pair.
		/// </summary>
		private int mIdDoc;
		private int mIdRiga;
		private int mNrRiga;
		private int mIdAnagrafica;
		private String mRagioneSociale;

		/// <summary>
		/// Restituisce o imposta IdDoc
		/// </summary>		
		[DataMember]
		[orm::NoTemplate]
		[orm::Column ( Name ="IdDoc" )]
		public int IdDoc {
			get { return mIdDoc; } 

			set {
				// Equal values return early, so assigning the same id again raises no events and
				// leaves the entity unchanged.
				if (mIdDoc != value) {
					// Changing must fire while the old value is still in the field and Changed
					// after the write, so listeners can read before and after states; swapping
					// these lines would break that.
					this.RaiseNotifyPropertyChanging( "IdDoc" );
					mIdDoc = value;
					this.RaiseNotifyPropertyChanged( "IdDoc" );
				}
			}
		}

		/// <summary>
		/// Restituisce o imposta IdRiga
		/// </summary>		
		[DataMember]
		[orm::Column ( Name ="IdRiga" )]
		public int IdRiga {
			get { return mIdRiga; } 

			set {
				if (mIdRiga != value) {
					this.RaiseNotifyPropertyChanging( "IdRiga" );
					mIdRiga = value;
					this.RaiseNotifyPropertyChanged( "IdRiga" );
				}
			}
		}

		/// <summary>
		/// Restituisce o imposta NrRiga
		/// </summary>		
		[DataMember]
		[orm::Column ( Name ="NrRiga" )]
		public int NrRiga {
			get { return mNrRiga; } 

			set {
				if (mNrRiga != value) {
					this.RaiseNotifyPropertyChanging( "NrRiga" );
					mNrRiga = value;
					this.RaiseNotifyPropertyChanged( "NrRiga" );
				}
			}
		}

		/// <summary>
		/// Restituisce o imposta IdAnagrafica
		/// </summary>		
		[DataMember]
		[orm::Column ( Name ="IdAnagrafica" )]
		public int IdAnagrafica {
			get { return mIdAnagrafica; } 

			set {
				if (mIdAnagrafica != value) {
					this.RaiseNotifyPropertyChanging( "IdAnagrafica" );
					mIdAnagrafica = value;
					this.RaiseNotifyPropertyChanged( "IdAnagrafica" );
				}
			}
		}

		/// <summary>
		/// Restituisce o imposta RagioneSociale
		/// </summary>		
		[DataMember]
		[orm::Column ( Name ="RagioneSociale" )]
		public String RagioneSociale {
			get { return mRagioneSociale; } 

			set {
				// String != compares contents, so assigning an equal but separate string does
				// nothing, while null and an empty string count as different and do raise both
				// notices.
				if (mRagioneSociale != value) {
					this.RaiseNotifyPropertyChanging( "RagioneSociale" );
					mRagioneSociale = value;
					this.RaiseNotifyPropertyChanged( "RagioneSociale" );
				}
			}
		}
	}
}
