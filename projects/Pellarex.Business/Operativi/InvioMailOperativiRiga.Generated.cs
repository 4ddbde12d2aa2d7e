/*
 * Row entity that extends InvioMailRiga with header-level codes, dates, totals and a document
 * number. Each property is bound to a database column through its Column attribute. Several column
 * names differ from the property: Classe reads CodClasse, CondizioneGeneraleFornitura reads
 * CodFornitura, Bollettario reads CodBollettario and CondizionePagamento reads CodPagamento.
 * Renaming a column therefore means editing the attribute, not the property. Every setter raises
 * changing and changed notifications only when the new value differs from the stored one.
 */
using System;
using System.Runtime.Serialization;

using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.Operativi
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class InvioMailOperativiRiga : InvioMailRiga
	{
		/// <summary>
		/// Backing fields, one per property. Assigning them directly bypasses the change
		/// notifications.
		/// </summary>
		private DateTime mDataRegistrazione;
		private string mSezionaleIva;
		private string mClasse;
		private string mCondizioneGeneraleFornitura;
		private string mBollettario;
		private string mPartita;
		private decimal mTotImponibile;
		private decimal mTotImposta;
		private decimal mTotDocumento;
		private string mCondizionePagamento;
		private string mCommento;
		private string mNumeroDocumento;
		/// <summary>
		/// DataRegistrazione is a non-nullable DateTime, so a row that never received a date holds
		/// DateTime.MinValue, not null.
		/// </summary>
		[DataMember()]
		[Column(Name = "DataRegistrazione")]
		public DateTime DataRegistrazione
		{
			get
			{
				return this.mDataRegistrazione;
			}
			set
			{
				// DateTime inequality compares ticks only. A value that differs only in Kind
				// counts as equal, so it is neither stored nor notified.
				if ( this.mDataRegistrazione != value )
				{
					this.RaiseNotifyPropertyChanging ( "DataRegistrazione" );
					this.mDataRegistrazione = value;
					this.RaiseNotifyPropertyChanged ( "DataRegistrazione" );
				}
			}
		}
		[DataMember()]
		[StringLen ( 10 )]
		[Column(Name = "SezionaleIva")]
		public string SezionaleIva
		{
			get
			{
				return this.mSezionaleIva;
			}
			set
			{
				if ( this.mSezionaleIva != value )
				{
					this.RaiseNotifyPropertyChanging ( "SezionaleIva" );
					this.mSezionaleIva = value;
					this.RaiseNotifyPropertyChanged ( "SezionaleIva" );
				}
			}
		}
		/// <summary>
		/// Classe and CondizioneGeneraleFornitura carry no StringLen, unlike the other code fields
		/// of this row.
		/// </summary>
		[DataMember()]
		[Column(Name = "CodClasse")]
		public string Classe
		{
			get
			{
				return this.mClasse;
			}
			set
			{
				if ( this.mClasse != value )
				{
					this.RaiseNotifyPropertyChanging ( "Classe" );
					this.mClasse = value;
					this.RaiseNotifyPropertyChanged ( "Classe" );
				}
			}
		}
		[DataMember()]
		[Column(Name = "CodFornitura")]
		public string CondizioneGeneraleFornitura
		{
			get
			{
				return this.mCondizioneGeneraleFornitura;
			}
			set
			{
				if ( this.mCondizioneGeneraleFornitura != value )
				{
					this.RaiseNotifyPropertyChanging ( "CondizioneGeneraleFornitura" );
					this.mCondizioneGeneraleFornitura = value;
					this.RaiseNotifyPropertyChanged ( "CondizioneGeneraleFornitura" );
				}
			}
		}
		[DataMember()]
		[StringLen ( 10 )]
		[Column(Name = "CodBollettario")]
		public string Bollettario
		{
			get
			{
				return this.mBollettario;
			}
			set
			{
				if ( this.mBollettario != value )
				{
					this.RaiseNotifyPropertyChanging ( "Bollettario" );
					this.mBollettario = value;
					this.RaiseNotifyPropertyChanged ( "Bollettario" );
				}
			}
		}
		/// <summary>
		/// StringLen is 26 here, wider than the 10-character codes. The column keeps the property
		/// name.
		/// </summary>
		[DataMember()]
		[StringLen ( 26 )]
		[Column(Name = "Partita")]
		public string Partita
		{
			get
			{
				return this.mPartita;
			}
			set
			{
				if ( this.mPartita != value )
				{
					this.RaiseNotifyPropertyChanging ( "Partita" );
					this.mPartita = value;
					this.RaiseNotifyPropertyChanged ( "Partita" );
				}
			}
		}
		/// <summary>
		/// Decimal comparison ignores scale. With 1.0 stored, assigning 1.00 counts as equal, so no
		/// notification fires and the field keeps 1.0. The same holds for TotImposta and
		/// TotDocumento.
		/// </summary>
		[DataMember()]
		[Column(Name = "TotImponibile")]
		public decimal TotImponibile
		{
			get
			{
				return this.mTotImponibile;
			}
			set
			{
				if ( this.mTotImponibile != value )
				{
					this.RaiseNotifyPropertyChanging ( "TotImponibile" );
					this.mTotImponibile = value;
					this.RaiseNotifyPropertyChanged ( "TotImponibile" );
				}
			}
		}
		[DataMember()]
		[Column(Name = "TotImposta")]
		public decimal TotImposta
		{
			get
			{
				return this.mTotImposta;
			}
			set
			{
				if ( this.mTotImposta != value )
				{
					this.RaiseNotifyPropertyChanging ( "TotImposta" );
					this.mTotImposta = value;
					this.RaiseNotifyPropertyChanged ( "TotImposta" );
				}
			}
		}
		[DataMember()]
		[Column(Name = "TotDocumento")]
		public decimal TotDocumento
		{
			get
			{
				return this.mTotDocumento;
			}
			set
			{
				if ( this.mTotDocumento != value )
				{
					this.RaiseNotifyPropertyChanging ( "TotDocumento" );
					this.mTotDocumento = value;
					this.RaiseNotifyPropertyChanged ( "TotDocumento" );
				}
			}
		}
		[DataMember()]
		[StringLen ( 10 )]
		[Column(Name = "CodPagamento")]
		public string CondizionePagamento
		{
			get
			{
				return this.mCondizionePagamento;
			}
			set
			{
				if ( this.mCondizionePagamento != value )
				{
					this.RaiseNotifyPropertyChanging ( "CondizionePagamento" );
					this.mCondizionePagamento = value;
					this.RaiseNotifyPropertyChanged ( "CondizionePagamento" );
				}
			}
		}
		[DataMember()]
		[StringLen ( 50 )]
		[Column(Name = "Commento")]
		public string Commento
		{
			get
			{
				return this.mCommento;
			}
			set
			{
				if ( this.mCommento != value )
				{
					this.RaiseNotifyPropertyChanging ( "Commento" );
					this.mCommento = value;
					this.RaiseNotifyPropertyChanged ( "Commento" );
				}
			}
		}
		/// <summary>
		/// StringLen 20 matches the DaNumeroDocumento and ANumeroDocumento filters of
		/// InvioMailOperativiEntity.
		/// </summary>
		[DataMember()]
		[StringLen ( 20 )]
		[Column(Name = "NumeroDocumento")]
		public string NumeroDocumento
		{
			get
			{
				return this.mNumeroDocumento;
			}
			set
			{
				if ( this.mNumeroDocumento != value )
				{
					this.RaiseNotifyPropertyChanging ( "NumeroDocumento" );
					this.mNumeroDocumento = value;
					this.RaiseNotifyPropertyChanged ( "NumeroDocumento" );
				}
			}
		}
	}
}
