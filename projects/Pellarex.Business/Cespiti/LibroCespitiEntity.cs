using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Cespiti
{
	/// <summary>
	/// Parameters for printing the asset register. Every setter raises PropertyChanging and
	/// PropertyChanged only when the new value differs, so assigning the current value notifies
	/// nobody.
	/// </summary>
	[DataContract( Namespace = "http://www.pellarex.it/entity" )]
	public class LibroCespitiEntity : InvioMailBaseReportEntity
	{
		#region Fields

		short mEsercizio;
		string mCategoria;
		TipoQuoteCespiti mTipoFiscalita;
		TipoStampaSinteticaDettagliata mTipoStampa;
		/// <summary>
		/// Filtered with Like on _RPTTMPLibroCespiti.CodCespite. The filter is skipped while the
		/// value is still its default.
		/// </summary>
		string mCodCespite;
		bool mDataOraUtente;
		bool mStampaTotaliGenerali;
		bool mAbilitaConservazioneSostitutiva;

		#endregion

		#region Constructors

		public LibroCespitiEntity() { }

		#endregion

		#region Properties

		/// <summary>
		/// Esercizio di stampa del libro cespiti.
		/// </summary>
		[DataMember]
		[Required(Title = "Esercizio")]
		public short Esercizio
		{
			get { return mEsercizio; }
			set
			{
				if (mEsercizio != value)
				{
					// Changing is raised before the field is written so listeners still read the
					// old value. Changed is raised after it is written.
					RaiseNotifyPropertyChanging("Esercizio");
					mEsercizio = value;
					RaiseNotifyPropertyChanged("Esercizio");
				}
			}
		}

		/// <summary>
		/// Categoria del/dei cespiti da stampare.
		/// </summary>
		[DataMember]
		public string Categoria
		{
			get { return mCategoria; }
			set
			{
				if (mCategoria != value)
				{
					RaiseNotifyPropertyChanging("Categoria");
					mCategoria = value;
					RaiseNotifyPropertyChanged("Categoria");
				}
			}
		}

		/// <summary>
		/// Fiscalità del libro cespiti da stampare.
		/// </summary>
		[DataMember]
		public TipoQuoteCespiti TipoFiscalita
		{
			get { return mTipoFiscalita; }
			set
			{
				if (mTipoFiscalita != value)
				{
					RaiseNotifyPropertyChanging("TipoFiscalita");
					mTipoFiscalita = value;
					RaiseNotifyPropertyChanged("TipoFiscalita");
				}
			}
		}

		/// <summary>
		/// Tipo di stampa sintetica o dettagliata del libro cespiti.
		/// </summary>
		[DataMember]
		public TipoStampaSinteticaDettagliata TipoStampa
		{
			get { return mTipoStampa; }
			set
			{
				if (mTipoStampa != value)
				{
					RaiseNotifyPropertyChanging("TipoStampa");
					mTipoStampa = value;
					RaiseNotifyPropertyChanged("TipoStampa");
				}
			}
		}

		/// <summary>
		/// Codice del cespite che si vuole stampare.\r\nvalore di default: vuoto\r\nvalori ammessi: codici dei cespiti esistenti\r\nnote sull'utilizzo del campo:  ADR: nei sottoreport è il campo \"_RPTTMPLibroCespiti.CodCespite\" ADR_CE
		/// </summary>
		[DataMember]
		[DataParameter(Group = "RecordSelections", TableName = "_RPTTMPLibroCespiti", FieldName = "CodCespite", Operator = Operator.Like, IgnoreIfDefault = true)]
		public string CodCespite
		{
			get { return mCodCespite; }
			set
			{
				if (mCodCespite != value)
				{
					RaiseNotifyPropertyChanging("CodCespite");
					mCodCespite = value;
					RaiseNotifyPropertyChanged("CodCespite");
				}
			}
		}

		/// <summary>
		/// Con questa impostazione ottieni la stampa contenente la data, l'ora e l'utente riferito alla stampa effettuata.ADR_CE
		/// </summary>
		[DataMember]
		public bool DataOraUtente
		{
			get { return mDataOraUtente; }
			set
			{
				if (mDataOraUtente != value)
				{
					RaiseNotifyPropertyChanging("DataOraUtente");
					mDataOraUtente = value;
					RaiseNotifyPropertyChanged("DataOraUtente");
				}
			}
		}
		
		/// <summary>
		/// Con questa impostazione ottieni la stampa dei totali generali
		/// </summary>
		[DataMember]
		public bool StampaTotaliGenerali
		{
			get { return mStampaTotaliGenerali; }
			set
			{
				if (mStampaTotaliGenerali != value)
				{
					RaiseNotifyPropertyChanging("StampaTotaliGenerali");
					mStampaTotaliGenerali = value;
					RaiseNotifyPropertyChanged("StampaTotaliGenerali");
				}
			}
		}
		
		/// <summary>
		/// Attivare questa impostazione nel caso in cui si sta usando il componente di Conservazione sostitutiva
		/// </summary>
		[DataMember]
		public bool AbilitaConservazioneSostitutiva
		{
			get { return mAbilitaConservazioneSostitutiva; }
			set
			{
				if (mAbilitaConservazioneSostitutiva != value)
				{
					RaiseNotifyPropertyChanging("AbilitaConservazioneSostitutiva");
					mAbilitaConservazioneSostitutiva = value;
					RaiseNotifyPropertyChanged("AbilitaConservazioneSostitutiva");
				}
			}
		}
		
		#endregion

		/// <summary>
		/// Only changes to TipoStampa or TipoFiscalita switch the layout. Any other property name
		/// leaves the selected report as it was. Both properties feed one choice among four
		/// layouts: civil or fiscal, each detailed or summary.
		/// </summary>
		protected override void FetchReportSource(string propertyName)
		{
			if (propertyName == "TipoStampa" || propertyName == "TipoFiscalita")
			{
				// Every TipoFiscalita other than Civilistico, including the default value, falls
				// through to the fiscal layouts.
				if (TipoFiscalita == TipoQuoteCespiti.Civilistiche)
				{
					// Every TipoStampa other than Dettagliata selects the summary layout.
					if (TipoStampa == TipoStampaSinteticaDettagliata.Dettagliata)
						ReportSources.SelectedItem = ReportSources["LibroCespitiDettCivilistico"];
					else
						ReportSources.SelectedItem = ReportSources["LibroCespitiSintCivilistico"];
				}
				else
				{
					if (TipoStampa == TipoStampaSinteticaDettagliata.Dettagliata)
						ReportSources.SelectedItem = ReportSources["LibroCespitiDettFiscale"];
					else
						ReportSources.SelectedItem = ReportSources["LibroCespitiSintFiscale"];
				}
			}
		}
	}

}
