/*
 * Holds the filter criteria, required configuration codes and working tables of a multi-step
 * wizard entity that produces inspection reports, and builds the parameter object used to request
 * lot, serial number and attachment details for one selected row. Almost every property follows
 * one setter pattern. The setter compares the new value with the stored one, raises the changing
 * notification, stores the value and then raises the changed notification. Assigning an equal
 * value raises nothing. GeneraParametriDettagli reads one selection row, one details result and
 * this entity's DataRegistrazione, so that date must be set before the call.
 * ProprietaRigaMasterModificata is a small serializable parameter entity reachable through the
 * RigaMasterModificata property.
 */
using System;
using System.Collections.Generic;

using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Common;
using Common = Pellarex.Common;
using Pellarex.Enum;



namespace Pellarex.Qualita
{
	/// <summary>
	/// The contract namespace and the KnownType registration for ProprietaRigaMasterModificata are
	/// part of the serialized shape, so renaming either changes what the other side of the
	/// serialization must match.
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	[KnownType(typeof(ProprietaRigaMasterModificata))]
	public class GenerazioneRapportiCollaudoEntity : CategorieArticoliWizardEntity
	{
		/// <summary>
		/// Backing fields for the notifying properties below. Writing a field directly instead of
		/// through its property skips both change notifications.
		/// </summary>
		private string mArticoloDa;
		private string mArticoloA;
		private string mDescrizione;
		private string mDeposito;
		private string mNumeroDocumentoDa;
		private string mNumeroDocumentoA;
		/// <summary>
		/// Date fields start at DateTime.MinValue. Only the DynamicDate attributes on some
		/// properties describe other defaults, and this class does not apply them itself.
		/// </summary>
		private DateTime mDataRegistrazioneDa;
		private DateTime mDataRegistrazioneA;
		private DateTime mDataDocumentoDa;
		private DateTime mDataDocumentoA;
		private TipoAnagraficaClienteFornitoreLeads mTipoAnagrafica;
		private int mIdAnagrafica;
		private DateTime mDataRegistrazione;
		private bool mWarningBloccanti;
		private string mLivelloIspezione;
		private string mCodClasse;
		private string mCausaleScaricoDepositoQualita;
		private string mCausaleCaricoDepositoOperativo;
		private string mDepositoOperativo;
		private string mCausaleCaricoDepositoDifettosita;
		private string mDepositoDifettosita;
		private string mCausaleCaricoDepositoRicondizionamento;
		private string mDepositoRicondizionamento;
		private string mOperatore;
		private string mCodReparto;
		private bool mDaRicalcolare;
		private bool mAbilitaGestioneDateValidita;
		/// <summary>
		/// The selection rows and the positive outcome and positive check-list tables are
		/// TempTable, while the simulation and the negative counterparts are TempTable1N. Swapping
		/// a type here changes the serialized contract.
		/// </summary>
		private TempTable mRigheSelezioneGenerazioneRapportiCollaudo;
		private TempTable1N mSimulazione;
		private TempTable mEsitoPositivo;
		private TempTable1N mEsitoNegativo;
		private TempTable mListaControlloPositivo;
		private TempTable1N mListaControlloNegativo;
		private bool mListaControllo;

		/// <summary>
		/// Assigns nothing, so every field keeps its language default (null, false, 0 or
		/// DateTime.MinValue) until a setter or deserialization fills it.
		/// </summary>
		public GenerazioneRapportiCollaudoEntity() { }

		#region Validazione

		/// <summary>
		/// Adds nothing to messageList, so the only checks tied to this entity are those declared
		/// through its attributes, such as Required.
		/// </summary>
		protected override void OnIsValid(MessageList messageList)
		{
		}
		#endregion
		#region Gestione stati
		/// <summary>
		/// Returns a fresh list on each call, so a caller that edits the result does not alter
		/// later calls.
		/// </summary>
		protected override List<string> GetEntityStates()
		{
			// The list order is Filtri, Selezione, ListaControllo, Esito. "Filtri" matches the
			// DataParameter group used by most filters, while WarningBloccanti uses the different
			// group name "Selezioni".
			return new List<string>() { "Filtri", "Selezione", "ListaControllo", "Esito" };
		}
		#endregion
		#region Proprietà
		/// <summary>
		/// Limited to 50 characters by StringLen. Unlike Descrizione it has no DataParameter group.
		/// The string != in the setter compares by value, so setting "A" twice raises only one
		/// changing/changed pair.
		/// </summary>
		[DataMember]
		[StringLen(50)]
		public string ArticoloDa
		{
			get { return mArticoloDa; }
			set
			{
				if (mArticoloDa != value)
				{
					RaiseNotifyPropertyChanging("ArticoloDa");
					mArticoloDa = value;
					RaiseNotifyPropertyChanged("ArticoloDa");
				}
			}
		}

		[DataMember]
		[StringLen(50)]
		public string ArticoloA
		{
			get { return mArticoloA; }
			set
			{
				if (mArticoloA != value)
				{
					RaiseNotifyPropertyChanging("ArticoloA");
					mArticoloA = value;
					RaiseNotifyPropertyChanged("ArticoloA");
				}
			}
		}

		/// <summary>
		/// Allows up to 1024 characters, the widest StringLen in the class.
		/// </summary>
		[DataMember]
		[DataParameter(Group = "Filtri")]
		[StringLen(1024)]
		public string Descrizione
		{
			get { return mDescrizione; }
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

		[DataMember]
		[DataParameter(Group = "Filtri")]
		public string Deposito
		{
			get { return mDeposito; }
			set
			{
				if (mDeposito != value)
				{
					RaiseNotifyPropertyChanging("Deposito");
					mDeposito = value;
					RaiseNotifyPropertyChanged("Deposito");
				}
			}
		}

		/// <summary>
		/// The document-number range bounds are capped at 20 characters and, like the article
		/// range, carry no DataParameter group.
		/// </summary>
		[DataMember]
		[StringLen(20)]
		public string NumeroDocumentoDa
		{
			get { return mNumeroDocumentoDa; }
			set
			{
				if (mNumeroDocumentoDa != value)
				{
					RaiseNotifyPropertyChanging("NumeroDocumentoDa");
					mNumeroDocumentoDa = value;
					RaiseNotifyPropertyChanged("NumeroDocumentoDa");
				}
			}
		}

		[DataMember]
		[StringLen(20)]
		public string NumeroDocumentoA
		{
			get { return mNumeroDocumentoA; }
			set
			{
				if (mNumeroDocumentoA != value)
				{
					RaiseNotifyPropertyChanging("NumeroDocumentoA");
					mNumeroDocumentoA = value;
					RaiseNotifyPropertyChanged("NumeroDocumentoA");
				}
			}
		}

		/// <summary>
		/// Paired with DataRegistrazioneA. The two DynamicDate defaults give the first and last day
		/// of the month as the default registration-date range.
		/// </summary>
		[DataMember]
		[DataParameter(Group = "Filtri")]
		[DynamicDate(DefaultValue = DynamicDateValues.FirstDayOfMonth)]//StartDateOfCurrentMonth
		public DateTime DataRegistrazioneDa
		{
			get { return mDataRegistrazioneDa; }
			set
			{
				if (mDataRegistrazioneDa != value)
				{
					RaiseNotifyPropertyChanging("DataRegistrazioneDa");
					mDataRegistrazioneDa = value;
					RaiseNotifyPropertyChanged("DataRegistrazioneDa");
				}
			}
		}

		[DataMember]
		[DataParameter(Group = "Filtri")]
		[DynamicDate(DefaultValue = DynamicDateValues.LastDayOfMonth)]//EndDateOfCurrentMonth
		public DateTime DataRegistrazioneA
		{
			get { return mDataRegistrazioneA; }
			set
			{
				if (mDataRegistrazioneA != value)
				{
					RaiseNotifyPropertyChanging("DataRegistrazioneA");
					mDataRegistrazioneA = value;
					RaiseNotifyPropertyChanged("DataRegistrazioneA");
				}
			}
		}

		/// <summary>
		/// The document-date bounds have no DynamicDate default, so they stay at DateTime.MinValue
		/// unless assigned.
		/// </summary>
		[DataMember]
		[DataParameter(Group = "Filtri")]
		public DateTime DataDocumentoDa
		{
			get { return mDataDocumentoDa; }
			set
			{
				if (mDataDocumentoDa != value)
				{
					RaiseNotifyPropertyChanging("DataDocumentoDa");
					mDataDocumentoDa = value;
					RaiseNotifyPropertyChanged("DataDocumentoDa");
				}
			}
		}

		[DataMember]
		[DataParameter(Group = "Filtri")]
		public DateTime DataDocumentoA
		{
			get { return mDataDocumentoA; }
			set
			{
				if (mDataDocumentoA != value)
				{
					RaiseNotifyPropertyChanging("DataDocumentoA");
					mDataDocumentoA = value;
					RaiseNotifyPropertyChanged("DataDocumentoA");
				}
			}
		}

		[DataMember]
		[DataParameter(Group = "Filtri")]
		public TipoAnagraficaClienteFornitoreLeads TipoAnagrafica
		{
			get { return mTipoAnagrafica; }
			set
			{
				if (mTipoAnagrafica != value)
				{
					RaiseNotifyPropertyChanging("TipoAnagrafica");
					mTipoAnagrafica = value;
					RaiseNotifyPropertyChanged("TipoAnagrafica");
				}
			}
		}

		/// <summary>
		/// An int with 0 as its unset value. It is read together with TipoAnagrafica, which tells
		/// which kind of registry the id belongs to.
		/// </summary>
		[DataMember]
		[DataParameter(Group = "Filtri")]
		public int IdAnagrafica
		{
			get { return mIdAnagrafica; }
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
		/// Required and defaulted through DynamicDate to the application date. This is the only
		/// entity value copied into ParametriDettagli by GeneraParametriDettagli, so it must be set
		/// before that call.
		/// </summary>
		[DataMember]
		[NoTemplate]
		[Required(Title = "Data Registrazione")]
		[Column(Name = "DataRegistrazione")]
		[DynamicDate(DefaultValue = DynamicDateValues.AppDate)]
		public DateTime DataRegistrazione
		{
			get { return mDataRegistrazione; }
			set
			{
				if (mDataRegistrazione != value)
				{
					RaiseNotifyPropertyChanging("DataRegistrazione");
					mDataRegistrazione = value;
					RaiseNotifyPropertyChanged("DataRegistrazione");
				}
			}
		}

		/// <summary>
		/// Belongs to the "Selezioni" parameter group with an empty Name, unlike the "Filtri"
		/// properties.
		/// </summary>
		[DataMember]
		[DataParameter(Group = "Selezioni", Name = "")]
		public bool WarningBloccanti
		{
			get { return mWarningBloccanti; }
			set
			{
				if (mWarningBloccanti != value)
				{
					RaiseNotifyPropertyChanging("WarningBloccanti");
					mWarningBloccanti = value;
					RaiseNotifyPropertyChanged("WarningBloccanti");
				}
			}
		}

		[DataMember]
		[DataParameter(Group = "Filtri")]
		public string LivelloIspezione
		{
			get { return mLivelloIspezione; }
			set
			{
				if (mLivelloIspezione != value)
				{
					RaiseNotifyPropertyChanging("LivelloIspezione");
					mLivelloIspezione = value;
					RaiseNotifyPropertyChanged("LivelloIspezione");
				}
			}
		}

		/// <summary>
		/// CodClasse and the causale and deposito codes that follow are Required. Their Column
		/// names map to shortened column names, for example CausaleScaricoDepositoQualita to
		/// CodCausaleScaricoDepQualita.
		/// </summary>
		[DataMember]
		[Required(Title = "Classe")]
		[Column(Name = "CodClasse")]
		public string CodClasse
		{
			get { return mCodClasse; }
			set
			{
				if (mCodClasse != value)
				{
					RaiseNotifyPropertyChanging("CodClasse");
					mCodClasse = value;
					RaiseNotifyPropertyChanged("CodClasse");
				}
			}
		}

		[DataMember]
		[Required(Title = "Causale Scarico Deposito Qualita")]
		[Column(Name = "CodCausaleScaricoDepQualita")]
		public string CausaleScaricoDepositoQualita
		{
			get { return mCausaleScaricoDepositoQualita; }
			set
			{
				if (mCausaleScaricoDepositoQualita != value)
				{
					RaiseNotifyPropertyChanging("CausaleScaricoDepositoQualita");
					mCausaleScaricoDepositoQualita = value;
					RaiseNotifyPropertyChanged("CausaleScaricoDepositoQualita");
				}
			}
		}

		[DataMember]
		[Required(Title = "Causale Carico Deposito Operativo")]
		[Column(Name = "CodCausaleCaricoDepOperativo")]
		public string CausaleCaricoDepositoOperativo
		{
			get { return mCausaleCaricoDepositoOperativo; }
			set
			{
				if (mCausaleCaricoDepositoOperativo != value)
				{
					RaiseNotifyPropertyChanging("CausaleCaricoDepositoOperativo");
					mCausaleCaricoDepositoOperativo = value;
					RaiseNotifyPropertyChanged("CausaleCaricoDepositoOperativo");
				}
			}
		}

		/// <summary>
		/// Sits in the Filtri group and, unlike its causale CausaleCaricoDepositoOperativo, carries
		/// no Required attribute.
		/// </summary>
		[DataMember]
		[DataParameter(Group = "Filtri")]
		[Column(Name = "CodDepOperativo")]
		public string DepositoOperativo
		{
			get { return mDepositoOperativo; }
			set
			{
				if (mDepositoOperativo != value)
				{
					RaiseNotifyPropertyChanging("DepositoOperativo");
					mDepositoOperativo = value;
					RaiseNotifyPropertyChanged("DepositoOperativo");
				}
			}
		}

		/// <summary>
		/// The Required title shown to users reads "Non Conformita" while the property and column
		/// use Difettosita. Keep both names in mind when searching.
		/// </summary>
		[DataMember]
		[Required(Title = "Causale Carico Deposito Non Conformita")]
		[Column(Name = "CodCausaleCaricoDepDifettosita")]
		public string CausaleCaricoDepositoDifettosita
		{
			get { return mCausaleCaricoDepositoDifettosita; }
			set
			{
				if (mCausaleCaricoDepositoDifettosita != value)
				{
					RaiseNotifyPropertyChanging("CausaleCaricoDepositoDifettosita");
					mCausaleCaricoDepositoDifettosita = value;
					RaiseNotifyPropertyChanged("CausaleCaricoDepositoDifettosita");
				}
			}
		}

		[DataMember]
		[Required(Title = "Deposito Non Conformita")]
		[Column(Name = "CodDepDifettosita")]
		public string DepositoDifettosita
		{
			get { return mDepositoDifettosita; }
			set
			{
				if (mDepositoDifettosita != value)
				{
					RaiseNotifyPropertyChanging("DepositoDifettosita");
					mDepositoDifettosita = value;
					RaiseNotifyPropertyChanged("DepositoDifettosita");
				}
			}
		}

		[DataMember]
		[Required(Title = "Causale Carico Deposito Ricondizionamento")]
		[Column(Name = "CodCausaleCaricoDepRicondizionamento")]
		public string CausaleCaricoDepositoRicondizionamento
		{
			get { return mCausaleCaricoDepositoRicondizionamento; }
			set
			{
				if (mCausaleCaricoDepositoRicondizionamento != value)
				{
					RaiseNotifyPropertyChanging("CausaleCaricoDepositoRicondizionamento");
					mCausaleCaricoDepositoRicondizionamento = value;
					RaiseNotifyPropertyChanged("CausaleCaricoDepositoRicondizionamento");
				}
			}
		}

		[DataMember]
		[Required(Title = "Deposito Ricondizionamento")]
		[Column(Name = "CodDepRicondizionamento")]
		public string DepositoRicondizionamento
		{
			get { return mDepositoRicondizionamento; }
			set
			{
				if (mDepositoRicondizionamento != value)
				{
					RaiseNotifyPropertyChanging("DepositoRicondizionamento");
					mDepositoRicondizionamento = value;
					RaiseNotifyPropertyChanged("DepositoRicondizionamento");
				}
			}
		}

		/// <summary>
		/// Exposed as the filter parameter "Operatore" and mapped to column CodOperatore, so the
		/// property, parameter and column names differ.
		/// </summary>
		[DataMember]
		[DataParameter(Group = "Filtri", Name = "Operatore")]
		[Column(Name = "CodOperatore")]
		public string Operatore
		{
			get { return mOperatore; }
			set
			{
				if (mOperatore != value)
				{
					RaiseNotifyPropertyChanging("Operatore");
					mOperatore = value;
					RaiseNotifyPropertyChanged("Operatore");
				}
			}
		}

		[DataMember]
		[DataParameter(Group = "Filtri", Name="CodReparto")]
		[Column(Name = "CodReparto")]
		public string CodReparto
		{
			get { return mCodReparto; }
			set
			{
				if (mCodReparto != value)
				{
					RaiseNotifyPropertyChanging("CodReparto");
					mCodReparto = value;
					RaiseNotifyPropertyChanged("CodReparto");
				}
			}
		}

		/// <summary>
		/// Mapped to column DaRicalcolare. Setting it to true when it is already true raises no
		/// notification.
		/// </summary>
		[DataMember]
		[Column(Name = "DaRicalcolare")]
		public bool DaRicalcolare
		{
			get { return mDaRicalcolare; }
			set
			{
				if (mDaRicalcolare != value)
				{
					RaiseNotifyPropertyChanging("DaRicalcolare");
					mDaRicalcolare = value;
					RaiseNotifyPropertyChanged("DaRicalcolare");
				}
			}
		}

		/// <summary>
		/// Carries only DataMember, so it is serialized but has no column mapping or parameter
		/// group.
		/// </summary>
		[DataMember]
		public bool AbilitaGestioneDateValidita
		{
			get { return mAbilitaGestioneDateValidita; }
			set
			{
				if (mAbilitaGestioneDateValidita != value)
				{
					RaiseNotifyPropertyChanging("AbilitaGestioneDateValidita");
					mAbilitaGestioneDateValidita = value;
					RaiseNotifyPropertyChanged("AbilitaGestioneDateValidita");
				}
			}
		}

		/// <summary>
		/// An auto-property, so assigning it raises no change notifications, unlike the
		/// fields-backed properties.
		/// </summary>
		[DataMember]
		public ProprietaRigaMasterModificata RigaMasterModificata { get; set; }

		/// <summary>
		/// The setter notifies only when a different table is assigned. Rows added to or removed
		/// from the current table do not pass through here and raise nothing.
		/// </summary>
		[DataMember]
		public TempTable RigheSelezioneGenerazioneRapportiCollaudo
		{
			get { return mRigheSelezioneGenerazioneRapportiCollaudo; }
			set
			{
				if (mRigheSelezioneGenerazioneRapportiCollaudo != value)
				{
					RaiseNotifyPropertyChanging("RigheSelezioneGenerazioneRapportiCollaudo");
					mRigheSelezioneGenerazioneRapportiCollaudo = value;
					RaiseNotifyPropertyChanged("RigheSelezioneGenerazioneRapportiCollaudo");
				}
			}
		}

		/// <summary>
		/// An auto-property with no notifications, distinct from the DettagliMovimentazione that
		/// GeneraParametriDettagli reads from its result argument.
		/// </summary>
		[DataMember]
		public TempTable DettagliMovimentazione { get; set; }

		/// <summary>
		/// Simulazione, EsitoNegativo and ListaControlloNegativo are TempTable1N, while their
		/// positive counterparts are TempTable. Assigning any of them replaces the whole table and
		/// raises one notification pair.
		/// </summary>
		[DataMember]
		public TempTable1N Simulazione
		{
			get { return mSimulazione; }
			set
			{
				if (mSimulazione != value)
				{
					RaiseNotifyPropertyChanging("Simulazione");
					mSimulazione = value;
					RaiseNotifyPropertyChanged("Simulazione");
				}
			}
		}

		[DataMember]
		public TempTable EsitoPositivo
		{
			get { return mEsitoPositivo; }
			set
			{
				if (mEsitoPositivo != value)
				{
					RaiseNotifyPropertyChanging("EsitoPositivo");
					mEsitoPositivo = value;
					RaiseNotifyPropertyChanged("EsitoPositivo");
				}
			}
		}

		[DataMember]
		public TempTable1N EsitoNegativo
		{
			get { return mEsitoNegativo; }
			set
			{
				if (mEsitoNegativo != value)
				{
					RaiseNotifyPropertyChanging("EsitoNegativo");
					mEsitoNegativo = value;
					RaiseNotifyPropertyChanged("EsitoNegativo");
				}
			}
		}

		[DataMember]
		public TempTable ListaControlloPositivo
		{
			get { return mListaControlloPositivo; }
			set
			{
				if (mListaControlloPositivo != value)
				{
					RaiseNotifyPropertyChanging("ListaControlloPositivo");
					mListaControlloPositivo = value;
					RaiseNotifyPropertyChanged("ListaControlloPositivo");
				}
			}
		}

		[DataMember]
		public TempTable1N ListaControlloNegativo
		{
			get { return mListaControlloNegativo; }
			set
			{
				if (mListaControlloNegativo != value)
				{
					RaiseNotifyPropertyChanging("ListaControlloNegativo");
					mListaControlloNegativo = value;
					RaiseNotifyPropertyChanged("ListaControlloNegativo");
				}
			}
		}

		/// <summary>
		/// A flag sharing its name with the wizard state "ListaControllo". Setting it does not
		/// switch states by itself.
		/// </summary>
		[DataMember]
		public bool ListaControllo
		{
			get { return mListaControllo; }
			set
			{
				if (mListaControllo != value)
				{
					RaiseNotifyPropertyChanging("ListaControllo");
					mListaControllo = value;
					RaiseNotifyPropertyChanged("ListaControllo");
				}
			}
		}
		#endregion
		#region Metodi di generazione dei parametri per la Gestione Lotti/Matricole/Allegati
		/// <summary>
		/// Metodo per la creazione dei parametri per la richiesta del dettaglio articolo
		/// </summary>
		/// <param name="rigaSelezioni">La riga di selezione relativa al dettaglio</param>
		/// <returns>I parametri per la richiesta del dettaglio articolo</returns>
		public ParametriDettagli GeneraParametriDettagli(RigaSelezioneGenerazioneRapportiCollaudo rigaSelezioni, DettagliRigaGenerazioneRapportiCollaudoResult dettagliRigaGenerazioneRapportiCollaudoResult)
		{
			// Fixed values, independent of the row, are IsReadOnly false, FromMorphing and
			// FromImportazione true, both availability views on, and document type
			// RapportoIspezioneSenzaValore, from which TipoFamiglia is also derived. IdDocumento
			// takes the row's IdMovMag, Causale1 and Deposito1 take the row's causale and
			// deposito, and the LivelloIspezione_* fields copy row values under other names, for
			// example GradoSeverita and CodUnMisUnita. A null rigaSelezioni or null result throws
			// NullReferenceException on the first member read.
			return new ParametriDettagli
			{
				DettagliMovimentazione = dettagliRigaGenerazioneRapportiCollaudoResult.DettagliMovimentazione
			,
				IsReadOnly = false
			,
				TipoFamiglia = UtilityGestionale.TipoFamiglia(TipologiaDocumento.RapportoIspezioneSenzaValore)

			//Generale
			,
				FromMorphing = true
			,
				FromImportazione = true
			,
				TipoDocumento = TipologiaDocumento.RapportoIspezioneSenzaValore
			,
				IdDocumento = rigaSelezioni.IdMovMag
			,
				DataRegistrazione = DataRegistrazione
			,
				IdRiga = rigaSelezioni.IdRiga
			,
				Articolo = rigaSelezioni.Articolo
			,
				Quantita = rigaSelezioni.Quantita
			,
				QuantitaBase = rigaSelezioni.QuantitaBase
			,
				FattoreConversione = rigaSelezioni.FattoreConversione
			,
				UnitaMisura = rigaSelezioni.UnitaMisura
			,
				UnitaMisuraBase = rigaSelezioni.UnitaMisuraBase
			,
				Causale1 = rigaSelezioni.Causale
			,
				Causale1_FlagQtaDisponibile = rigaSelezioni.Causale_FlagQtaDisponibile
			,
				Causale1_MovimentoDaDepositoADeposito = rigaSelezioni.Causale_MovimentoDaDepositoADeposito
			,
				Deposito1 = rigaSelezioni.Deposito
			,
				Deposito1_GestisceUbicazioni = rigaSelezioni.Deposito_GestisceUbicazioni
			,
				Deposito1_NumeroCoordinate = rigaSelezioni.Deposito_NumeroCoordinate
			,
				Deposito1_UbicazioniFacoltative = rigaSelezioni.Deposito_UbicazioniFacoltative
			,
				GestitoLotti = rigaSelezioni.GestitoLotti
			,
				LottiAutomatici = rigaSelezioni.LottiAutomatici
			,
				GeneraCodiceLottoPreSalvataggio = rigaSelezioni.GeneraCodiceLottoPreSalvataggio
			,
				ClasseNumerazioneLotti = rigaSelezioni.ClasseNumerazioneLotti
			,
				GestitoMatricole = rigaSelezioni.GestitoMatricole
			,
				MatricoleAutomatiche = rigaSelezioni.MatricoleAutomatiche
			,
				GeneraCodiceMatricolaPreSalvataggio = rigaSelezioni.GeneraCodiceMatricolaPreSalvataggio
			,
				ClasseNumerazioneMatricole = rigaSelezioni.ClasseNumerazioneMatricole
			,
				GestitoVarianti = rigaSelezioni.GestitoVarianti
			,
				NumeroVarianti = rigaSelezioni.NumeroVarianti
			,
				VisualizzaDisponibile = true
			,
				VisualizzaPresuntoDisponibile = true
			,
				TipoDocumentoCollegato = rigaSelezioni.TipoDocumentoCollegato
			,
				IdDocumentoCollegato = rigaSelezioni.IdDocumentoCollegato
			,
				IdRigaDocumentoCollegata = rigaSelezioni.IdRigaCollegato
			,
				LivelloIspezione = rigaSelezioni.LivelloIspezione
			,
				LivelloIspezione_GradoSeverita = rigaSelezioni.GradoSeverita
			,
				LivelloIspezione_PercCampionamento = rigaSelezioni.PercCampionamento
			,
				LivelloIspezione_NumeroCampioni = rigaSelezioni.NumeroCampioni
			,
				LivelloIspezione_PercDifettiAccettazione = rigaSelezioni.PercDifettiAccettazione
			,
				LivelloIspezione_PercDifettiRifiuto = rigaSelezioni.PercDifettiRifiuto
			,
				LivelloIspezione_QuantitaUnita = rigaSelezioni.QuantitaUnita
			,
				LivelloIspezione_TipoCampionamento = rigaSelezioni.TipoCampionamento
			,
				LivelloIspezione_TipoQuantitaApplicazioneRegole = rigaSelezioni.TipoQuantitaApplicazioneRegole
			,
				LivelloIspezione_UnitaMisisuraUnita = rigaSelezioni.CodUnMisUnita
			};
		}
		#endregion
	}

	/// <summary>
	/// Serialized under the same contract namespace as the wizard entity. It has three notifying
	/// properties and one auto-property.
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class ProprietaRigaMasterModificata : AbstractParamEntity
	{
		private int mIdDocumento;
		private decimal mRapportoNewQtaOldQta;
		private decimal mQtaNonFatturata;

		/// <summary>
		/// Mapped to column IdDoc while the property is named IdDocumento.
		/// </summary>
		[DataMember]
		[Column(Name = "IdDoc")]
		public int IdDocumento
		{
			get { return mIdDocumento; }
			set
			{
				if (mIdDocumento != value)
				{
					RaiseNotifyPropertyChanging("IdDocumento");
					mIdDocumento = value;
					RaiseNotifyPropertyChanged("IdDocumento");
				}
			}
		}

		/// <summary>
		/// Decimal comparison ignores scale, so changing 1.0m to 1.00m counts as equal and raises
		/// no notification.
		/// </summary>
		[DataMember]
		[Column(Name = "RapportoNewQtaOldQta")]
		public decimal RapportoNewQtaOldQta
		{
			get { return mRapportoNewQtaOldQta; }
			set
			{
				if (mRapportoNewQtaOldQta != value)
				{
					RaiseNotifyPropertyChanging("RapportoNewQtaOldQta");
					mRapportoNewQtaOldQta = value;
					RaiseNotifyPropertyChanged("RapportoNewQtaOldQta");
				}
			}
		}

		/// <summary>
		/// Unlike the other two notifying properties it has no Column attribute.
		/// </summary>
		[DataMember]
		public decimal QtaNonFatturata
		{
			get { return mQtaNonFatturata; }
			set
			{
				if (mQtaNonFatturata != value)
				{
					RaiseNotifyPropertyChanging("QtaNonFatturata");
					mQtaNonFatturata = value;
					RaiseNotifyPropertyChanged("QtaNonFatturata");
				}
			}
		}

		/// <summary>
		/// An auto-property, so changing the selection raises no notifications.
		/// </summary>
		[DataMember]
		public TempTableColumnIsSelected IsSelected { get; set; }
		/// <summary>
		/// Leaves the id at 0 and both decimals at 0m, which is the state a row has before any
		/// setter runs.
		/// </summary>
		public ProprietaRigaMasterModificata()
		{ }
	}
}
