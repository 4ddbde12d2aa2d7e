using System;
using System.Data.SqlClient;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Contabilita
{
	/// <summary>
	/// Row of a bank advance slip on a customer receivable. Every setter follows one rule. An equal
	/// value returns without effect. Any other value raises the changing notification, is stored,
	/// then raises the changed notification, so listeners see the old value first and the new one
	/// second. The contract namespace and the member names make up the serialized shape, so
	/// renaming either breaks exchange with existing peers.
	/// </summary>
	[DataContractAttribute(Namespace="http://www.pellarex.it/entity")]
	public class RigaDistintaAnticipi : AbstractUpdatableEntity 
	{
		#region Metodi e Properites automaticamente generati

#region CAMPI PRIVATI GENERATI
		private Int32 mIdDistinta;
		private Int32 mIdRiga;
		private Int32 mIdPrimaNota;
		/// <summary>
		/// Date fields that are never assigned hold DateTime.MinValue, the type default.
		/// </summary>
		private DateTime mDataDocumento;
		private Int32 mIdAnagrafica;
		private String mRagioneSociale;
		private String mNumeroDocumento;
		private String mRiferimento;
		private String mPartita;
		private String mCausale;
		/// <summary>
		/// Enum fields hold underlying value 0 until they are assigned.
		/// </summary>
		private Segno mSegno;
		private TipoRegistro mTipoRegistroIVA;
		private Decimal mSaldo;
		private Decimal mImportoAnticipato;
		private DateTime mDataEstinzione;
		private DateTime mDataScadenza;
		private Boolean mEstinto;
		private TipologiaDocumento mTipoDocumento;
		private Int32 mIdScadenza;
		private Int32 mIdDocumento;
#endregion

#region PropertyGeneratePublic
		/// <summary>
		/// Indica l'ID della testata della distinta anticipi.<br />
		/// Nome Colonna: IdDistinta
		/// </summary>
		[DataMember]
		[ColumnAttribute(Name="IdDistinta")]
		public Int32	IdDistinta
		{
			get
			{
				return this.mIdDistinta;
			}

			set 
			{
				if (this.mIdDistinta != value)
				{
					this.RaiseNotifyPropertyChanging("IdDistinta");
					this.mIdDistinta = value;
					this.RaiseNotifyPropertyChanged("IdDistinta");
				}
			}
		}

		/// <summary>
		/// Indica l'ID della riga di distinta anticipi.<br />
		/// Nome Colonna: IdRiga
		/// </summary>
		[DataMember]
		[ColumnAttribute(Name="IdRiga")]
		public Int32	IdRiga
		{
			get
			{
				return this.mIdRiga;
			}

			set 
			{
				if (this.mIdRiga != value)
				{
					this.RaiseNotifyPropertyChanging("IdRiga");
					this.mIdRiga = value;
					this.RaiseNotifyPropertyChanged("IdRiga");
				}
			}
		}

		/// <summary>
		/// Indica l'ID della testata del documento contabile.<br />
		/// Nome Colonna: IdPrimaNota
		/// </summary>
		[DataMember]
		[ColumnAttribute(Name="IdPrimaNota")]
		public Int32	IdPrimaNota
		{
			get
			{
				return this.mIdPrimaNota;
			}

			set 
			{
				if (this.mIdPrimaNota != value)
				{
					this.RaiseNotifyPropertyChanging("IdPrimaNota");
					this.mIdPrimaNota = value;
					this.RaiseNotifyPropertyChanged("IdPrimaNota");
				}
			}
		}

		/// <summary>
		/// Indica la data del documento.<br />
		/// Nome Colonna: DataDocumento
		/// </summary>
		[DataMember]
		[ColumnAttribute(Name="DataDocumento")]
		public DateTime	DataDocumento
		{
			get
			{
				return this.mDataDocumento;
			}

			set 
			{
				if (this.mDataDocumento != value)
				{
					this.RaiseNotifyPropertyChanging("DataDocumento");
					this.mDataDocumento = value;
					this.RaiseNotifyPropertyChanged("DataDocumento");
				}
			}
		}

		/// <summary>
		/// Indica l'ID della anagrafica facente parte della riga di prima nota.<br />
		/// Nome Colonna: IdAnagrafica
		/// </summary>
		[DataMember]
		[ColumnAttribute(Name="IdAnagrafica")]
		public Int32	IdAnagrafica
		{
			get
			{
				return this.mIdAnagrafica;
			}

			set 
			{
				if (this.mIdAnagrafica != value)
				{
					this.RaiseNotifyPropertyChanging("IdAnagrafica");
					this.mIdAnagrafica = value;
					this.RaiseNotifyPropertyChanged("IdAnagrafica");
				}
			}
		}

		/// <summary>
		/// Indica la ragione sociale della anagrafica.<br />
		/// Nome Colonna: RagioneSociale
		/// </summary>
		[DataMember]
		[ColumnAttribute(Name="RagioneSociale")]
		public String	RagioneSociale
		{
			get
			{
				return this.mRagioneSociale;
			}

			set 
			{
				// String != compares contents, so the same text in another instance is ignored.
				// Null and empty string differ, so replacing one with the other raises both
				// notifications.
				if (this.mRagioneSociale != value)
				{
					this.RaiseNotifyPropertyChanging("RagioneSociale");
					this.mRagioneSociale = value;
					this.RaiseNotifyPropertyChanged("RagioneSociale");
				}
			}
		}

		/// <summary>
		/// Indica il numero del documento contabile.<br />
		/// Nome Colonna: NumeroDocumento
		/// </summary>
		[DataMember]
		[ColumnAttribute(Name="NumeroDocumento")]
		public String	NumeroDocumento
		{
			get
			{
				return this.mNumeroDocumento;
			}

			set 
			{
				if (this.mNumeroDocumento != value)
				{
					this.RaiseNotifyPropertyChanging("NumeroDocumento");
					this.mNumeroDocumento = value;
					this.RaiseNotifyPropertyChanged("NumeroDocumento");
				}
			}
		}

		/// <summary>
		/// Indica il riferimento della testata del documento contabile.<br />
		/// Nome Colonna: Riferimento
		/// </summary>
		[DataMember]
		[ColumnAttribute(Name="Riferimento")]
		public String	Riferimento
		{
			get
			{
				return this.mRiferimento;
			}

			set 
			{
				if (this.mRiferimento != value)
				{
					this.RaiseNotifyPropertyChanging("Riferimento");
					this.mRiferimento = value;
					this.RaiseNotifyPropertyChanged("Riferimento");
				}
			}
		}

		/// <summary>
		/// Partita della riga di partitario del documento contabile.<br />
		/// Nome Colonna: Partita
		/// </summary>
		[DataMember]
		[ColumnAttribute(Name="Partita")]
		public String	Partita
		{
			get
			{
				return this.mPartita;
			}

			set 
			{
				if (this.mPartita != value)
				{
					this.RaiseNotifyPropertyChanging("Partita");
					this.mPartita = value;
					this.RaiseNotifyPropertyChanged("Partita");
				}
			}
		}

		/// <summary>
		/// Indica la causale contabile assegnata alla testata della prima nota.<br />
		/// Nome Colonna: CodCausale
		/// </summary>
		[DataMember]
		[ColumnAttribute(Name="CodCausale")]
		public String	Causale
		{
			get
			{
				return this.mCausale;
			}

			set 
			{
				if (this.mCausale != value)
				{
					// The notification key is the property name Causale, not the column name
					// CodCausale. Keep it matching the property when renaming.
					this.RaiseNotifyPropertyChanging("Causale");
					this.mCausale = value;
					this.RaiseNotifyPropertyChanged("Causale");
				}
			}
		}

		/// <summary>
		/// Indica il segno del documento.<br />
		/// Nome Colonna: Segno
		/// </summary>
		[DataMember]
		[ColumnAttribute(Name="Segno")]
		public Segno	Segno
		{
			get
			{
				return this.mSegno;
			}

			set 
			{
				if (this.mSegno != value)
				{
					this.RaiseNotifyPropertyChanging("Segno");
					this.mSegno = value;
					this.RaiseNotifyPropertyChanged("Segno");
				}
			}
		}

		/// <summary>
		/// Indica il registro IVA associato alla causale contabile.<br />
		/// Nome Colonna: TipoRegIVA
		/// </summary>
		[DataMember]
		[ColumnAttribute(Name="TipoRegIVA")]
		public TipoRegistro	TipoRegistroIVA
		{
			get
			{
				return this.mTipoRegistroIVA;
			}

			set 
			{
				if (this.mTipoRegistroIVA != value)
				{
					// The key is TipoRegistroIVA, the property name, not the column TipoRegIVA.
					this.RaiseNotifyPropertyChanging("TipoRegistroIVA");
					this.mTipoRegistroIVA = value;
					this.RaiseNotifyPropertyChanged("TipoRegistroIVA");
				}
			}
		}

		/// <summary>
		/// Indica il saldo della riga di scadenze del documento contabile.<br />
		/// Nome Colonna: Saldo
		/// </summary>
		[DataMember]
		[ColumnAttribute(Name="Saldo")]
		public Decimal	Saldo
		{
			get
			{
				return this.mSaldo;
			}

			set 
			{
				// Decimal equality ignores scale. With Saldo at 10.0, assigning 10.00 compares
				// equal, so the stored value keeps scale 1 and no notification fires.
				if (this.mSaldo != value)
				{
					this.RaiseNotifyPropertyChanging("Saldo");
					this.mSaldo = value;
					this.RaiseNotifyPropertyChanged("Saldo");
				}
			}
		}

		/// <summary>
		/// Indica l'importo anticipato di una riga di distinta di incasso.<br />
		/// Nome Colonna: ImportoAnticipato
		/// </summary>
		[DataMember]
		[ColumnAttribute(Name="ImportoAnticipato")]
		public Decimal	ImportoAnticipato
		{
			get
			{
				return this.mImportoAnticipato;
			}

			set 
			{
				// Accepts any value. Nothing in this class bounds it by Saldo or keeps it
				// non-negative.
				if (this.mImportoAnticipato != value)
				{
					this.RaiseNotifyPropertyChanging("ImportoAnticipato");
					this.mImportoAnticipato = value;
					this.RaiseNotifyPropertyChanged("ImportoAnticipato");
				}
			}
		}

		/// <summary>
		/// Indica la data di estinzione (la riga di distinta è mandata al cliente).<br />
		/// Nome Colonna: DataEstinzione
		/// </summary>
		[DataMember]
		[ColumnAttribute(Name="DataEstinzione")]
		public DateTime	DataEstinzione
		{
			get
			{
				return this.mDataEstinzione;
			}

			set 
			{
				// DateTime equality compares ticks only. A value that differs just in Kind counts
				// as unchanged and is not stored.
				if (this.mDataEstinzione != value)
				{
					this.RaiseNotifyPropertyChanging("DataEstinzione");
					this.mDataEstinzione = value;
					this.RaiseNotifyPropertyChanged("DataEstinzione");
				}
			}
		}

		/// <summary>
		/// Indica la data di scadenza effettiva.<br />
		/// Nome Colonna: DataScadenza
		/// </summary>
		[DataMember]
		[ColumnAttribute(Name="DataScadenza")]
		public DateTime	DataScadenza
		{
			get
			{
				return this.mDataScadenza;
			}

			set 
			{
				if (this.mDataScadenza != value)
				{
					this.RaiseNotifyPropertyChanging("DataScadenza");
					this.mDataScadenza = value;
					this.RaiseNotifyPropertyChanged("DataScadenza");
				}
			}
		}

		/// <summary>
		/// Indica se il record di scadenza è estinto.<br />
		/// Nome Colonna: Estinto
		/// </summary>
		[DataMember]
		[ColumnAttribute(Name="Estinto")]
		public Boolean	Estinto
		{
			get
			{
				return this.mEstinto;
			}

			set 
			{
				// Stored independently of DataEstinzione. Setting one does not change the other.
				if (this.mEstinto != value)
				{
					this.RaiseNotifyPropertyChanging("Estinto");
					this.mEstinto = value;
					this.RaiseNotifyPropertyChanged("Estinto");
				}
			}
		}

		/// <summary>
		/// Indica la tipologia di pagamento.<br />
		/// Nome Colonna: TipoDocumento
		/// </summary>
		[DataMember]
		[ColumnAttribute(Name="TipoDocumento")]
		public TipologiaDocumento	TipoDocumento
		{
			get
			{
				return this.mTipoDocumento;
			}

			set 
			{
				if (this.mTipoDocumento != value)
				{
					this.RaiseNotifyPropertyChanging("TipoDocumento");
					this.mTipoDocumento = value;
					this.RaiseNotifyPropertyChanged("TipoDocumento");
				}
			}
		}

		/// <summary>
		/// Indica l'id della riga di scadenze.<br />
		/// Nome Colonna: IdScadenza
		/// </summary>
		[DataMember]
		[ColumnAttribute(Name="IdScadenza")]
		public Int32	IdScadenza
		{
			get
			{
				return this.mIdScadenza;
			}

			set 
			{
				if (this.mIdScadenza != value)
				{
					this.RaiseNotifyPropertyChanging("IdScadenza");
					this.mIdScadenza = value;
					this.RaiseNotifyPropertyChanged("IdScadenza");
				}
			}
		}

		/// <summary>
		/// Indica l'id della testata del documento contabile.<br />
		/// Nome Colonna: IdDoc
		/// </summary>
		[DataMember]
		[ColumnAttribute(Name="IdDoc")]
		public Int32	IdDocumento
		{
			get
			{
				return this.mIdDocumento;
			}

			set 
			{
				if (this.mIdDocumento != value)
				{
					// The key is IdDocumento, the property name, while the column is IdDoc.
					this.RaiseNotifyPropertyChanging("IdDocumento");
					this.mIdDocumento = value;
					this.RaiseNotifyPropertyChanged("IdDocumento");
				}
			}
		}

		#endregion
#endregion
	}
}
