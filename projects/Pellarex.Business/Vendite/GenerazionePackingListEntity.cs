/*
 * Holds the filters, settings, simulation results and input values for a wizard that turns emitted
 * DDT documents into packing lists, and is serialized as a data contract. The origin type is fixed
 * to DDTEmesso and the destination type to PackingList, whatever is assigned to them. Most backed
 * properties raise a changing notification, store the value, then raise a changed notification,
 * all through the base class. SetCriteriTraformazione copies values from a CriteriTrasformazione,
 * and CreaListaCriteriTrasformazione then reads those values, so it should run after them. The
 * three GeneraParametriDettagli overloads build a ParametriDettagli from a morphed document row:
 * each longer overload calls the next shorter one and then adds to or overwrites its result.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Vendite
{
	/// <summary>
	/// DataContract serialization covers only members marked DataMember, so a property without that
	/// attribute is not carried across. RaiseNotifyPropertyChanging, RaiseNotifyPropertyChanged and
	/// the overridden GetEntityStates come from CategorieArticoliWizardEntity.
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.example/entity")]
	public class GenerazionePackingListEntity : CategorieArticoliWizardEntity
	{

		#region Properties
		/// <summary>
		/// Its setter is protected, so outside callers can only change it through
		/// SetCriteriTraformazione. It keeps the whole criteria object, while ProprietaOrigine,
		/// ProprietaDestinazione and WarningBloccanti hold separate copies of some of its values.
		/// It raises no change notification.
		/// </summary>
		[DataMember]
		public CriteriTrasformazione CriteriTrasformazioneEDI { get; protected set; }

		/// <summary>
		/// Plain auto-property: assigning it raises no change notification, unlike the backed
		/// properties further down.
		/// </summary>
		[DataMember]
		[DataParameter(Group = "Filtri, Impostazioni", Name = "")]		
		public bool ValoreUnitarioIvato { get; set; }

		/// <summary>
		/// Fixed at DDTEmesso. GeneraParametriDettagli reads it for TipoDocumento,
		/// TipoDocumentoCollegato and TipoFamiglia, and for the causale check.
		/// </summary>
		[DataMember]
		[DataParameter(Group = "Filtri", Name = "TipoDocumento")]
		public TipologiaDocumento TipoDocumentoOrigine
		{
			get
			{
                return TipologiaDocumento.DDTEmesso;
			}
			// The setter discards the incoming value, so neither deserialization nor binding can
			// change the origin type reported by the getter.
			set
			{
			}
		}

		/// <summary>
		/// Fixed at PackingList. CreaListaCriteriTrasformazione passes it into each
		/// CriterioTrasformazioneInfo it builds, and GeneraParametriDettagli tests it when choosing
		/// the Causale1 flags.
		/// </summary>
		[DataMember]
		[DataParameter(Group = "Filtri", Name = "TipoDocumentoDestinazione")]
		public TipologiaDocumento TipoDocumentoDestinazione
		{
			get
			{
                return TipologiaDocumento.PackingList;
			}
			// As with the origin type, an assigned value is dropped, so the getter keeps returning
			// PackingList.
			set
			{
			}
		}
        
		/// <summary>
		/// Always reports false. Its protected setter ignores the value, so a derived class cannot
		/// switch it on through the setter either.
		/// </summary>
		[DataMember]
		[DataParameter(Group = "Filtri, Impostazioni", Name = "")]
		public bool VisualizzaTeste
		{
			get
			{
				return false;
			}
			protected set
			{
			}
		}

		/// <summary>
		/// This auto-property and the ones after it in this region start as null or false and raise
		/// no notifications when they change.
		/// </summary>
		[DataMember]
		public string TabellaSelezioni { get; set; }

		[DataMember]
		public TempTable TabellaDettagliMovimentazione { get; set; }

		[DataMember]
		public bool AbilitaGestioneDateValidita { get; set; }

		/// <summary>
		/// The constructor never creates this list, so it stays null until a caller assigns one.
		/// </summary>
		[DataMember]
		public List<FormatInfoDocumenti> ListaFormatInfo { get; set; }

		[DataMember]
		public bool DaRicalcolare { get; set; }

        [DataMember]
        public List<MessageItem> MessageListSimulazione { get; set; }
        
        /// <summary>
        /// Null until CreaListaCriteriTrasformazione runs. That method replaces it with a new
        /// one-element list each time it is called.
        /// </summary>
        [DataMember]
        public List<CriterioTrasformazioneInfo> CriteriTrasformazioneInfoList { get; set; }

		#endregion

		#region Properties

		/// <summary>
		/// The long GeneraParametriDettagli overload copies this table name into
		/// ParametriDettagli.TabellaDettagliEvadibili unchanged.
		/// </summary>
		[DataMember]
		public string TabellaDettagliEvadibili { get; set; }

		[DataMember]
		public bool ModificaQtaRigaQtaDettagli { get; set; }

		[DataMember]
		public string DatiCreazioneDocumentoPackingList { get; set; }

		[DataMember]
		public bool PackingListIdAnagrafica { get; set; }

		/// <summary>
		/// Set by SetEsercizio from the Esercizio passed in. It is an auto-property, so that copy
		/// raises no notification.
		/// </summary>
		[DataMember]
		[NoTemplate]
		public bool MagazzinoDaAggiornare { get; set; }
		
		#endregion
		
		#region Selection

		/// <summary>
		/// The values in this region share their names with parameters of the long
		/// GeneraParametriDettagli overload. That overload uses its arguments rather than these
		/// properties, so a caller that wants these values must pass them in.
		/// </summary>
		[DataMember]
		public bool DettagliMovimentazioneObbligatori { get; set; }

		[DataMember]
		public bool ScaricaDettagliAutomatici { get; set; }

		[DataMember]
		public bool CaricaDettagliAutomatici { get; set; }

		[DataMember]
		public bool VisualizzaDisponibile { get; set; }

		[DataMember]
		public bool VisualizzaPresuntoDisponibile { get; set; }

		[DataMember]
		public bool VisualizzaVendibile { get; set; }

		[DataMember]
		public TipoControlloDisponibilita TipoIndiceScaricoAutomatico { get; set; }

		#region ListaControllo
		
		/// <summary>
		/// True se la generazione è per la lista di controllo
		/// </summary>
		[DataMember]
		public bool ListaControllo
		{
			// The backed properties follow the same pattern from here on. The getter returns the
			// field as it is, so an unset bound reads as null, zero, false or DateTime.MinValue.
			get
			{
				return mListaControllo;
			}
			set
			{
				// The inequality check keeps both events from firing when the value is unchanged,
				// so assigning the same value again causes no work for listeners.
				if (mListaControllo != value)
				{
					// Changing is raised before the field is written, so listeners at that point
					// still read the old value. Changed follows the write.
					RaiseNotifyPropertyChanging("ListaControllo");
					mListaControllo = value;
					RaiseNotifyPropertyChanged("ListaControllo");
				}
			}
		}
	
		#endregion

		#region Filtri

		#region Numero Documento

		/// <summary>
		/// Numero Documento da 
		/// </summary>
		[DataMember]
		[StringLen(20)]
		public string NumeroDocumentoDa
		{
			get
			{
				return mNumeroDocumentoDa;
			}
			set
			{
				// For strings, != compares content, so assigning the same text from another string
				// instance raises nothing. Going from null to an empty string does count as a
				// change.
				if (mNumeroDocumentoDa != value)
				{
					RaiseNotifyPropertyChanging("NumeroDocumentoDa");
					mNumeroDocumentoDa = value;
					RaiseNotifyPropertyChanged("NumeroDocumentoDa");
				}
			}
		}

		/// <summary>
		/// Numero Documento a 
		/// </summary>
		[DataMember]
		[StringLen(20)]
		public string NumeroDocumentoA
		{
			get
			{
				return mNumeroDocumentoA;
			}
			set
			{
				// Same pattern as NumeroDocumentoDa. The two bounds are stored independently, and
				// nothing here checks that the lower bound is at most the upper bound.
				if (mNumeroDocumentoA != value)
				{
					RaiseNotifyPropertyChanging("NumeroDocumentoA");
					mNumeroDocumentoA = value;
					RaiseNotifyPropertyChanged("NumeroDocumentoA");
				}
			}
		}

		#endregion
		#region Data Registrazione

		/// <summary>
		/// Data Registrazione da
		/// </summary>
		[DataMember]
		[DataParameter(Group = "Filtri, Impostazioni", Name = "")]
		[DynamicDate(DefaultValue = DynamicDateValues.None)]
		public DateTime DataRegistrazioneDa
		{
			get
			{
				return mDataRegistrazioneDa;
			}
			set
			{
				// DateTime is compared by value, so setting an equal date and time raises no
				// events, while the same day with a different time does.
				if (mDataRegistrazioneDa != value)
				{
					RaiseNotifyPropertyChanging("DataRegistrazioneDa");
					mDataRegistrazioneDa = value;
					RaiseNotifyPropertyChanged("DataRegistrazioneDa");
				}
			}
		}

		/// <summary>
		/// Data Registrazione a
		/// </summary>
		[DataMember]
		[DataParameter(Group = "Filtri, Impostazioni", Name = "")]
		[DynamicDate(DefaultValue = DynamicDateValues.None)]
		public DateTime DataRegistrazioneA
		{
			get
			{
				return mDataRegistrazioneA;
			}
			set
			{
				// Like the lower bound, this starts as DateTime.MinValue. No ordering between the
				// two dates is enforced when they are set.
				if (mDataRegistrazioneA != value)
				{
					RaiseNotifyPropertyChanging("DataRegistrazioneA");
					mDataRegistrazioneA = value;
					RaiseNotifyPropertyChanged("DataRegistrazioneA");
				}
			}
		}

		#endregion
		#region Data Documento

		/// <summary>
		/// Data Documento da
		/// </summary>
		[DataMember]
		[DataParameter(Group = "Filtri, Impostazioni", Name = "")]
		[DynamicDate(DefaultValue = DynamicDateValues.None)]
		public virtual DateTime DataDocumentoDa
		{
			// Declared virtual, unlike the other date bounds, so a derived entity can replace
			// these accessors along with their notification behaviour.
			get
			{
				return mDataDocumentoDa;
			}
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

		/// <summary>
		/// Data Documento a
		/// </summary>
		[DataMember]
		[DataParameter(Group = "Filtri, Impostazioni", Name = "")]
		[DynamicDate(DefaultValue = DynamicDateValues.None)]
		public virtual DateTime DataDocumentoA
		{
			// Virtual, like DataDocumentoDa, and with the same compare-and-notify setter in this
			// class.
			get
			{
				return mDataDocumentoA;
			}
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

		#endregion
		#region Data Presunta Consegna

		/// <summary>
		/// Data Presunta Consegna da
		/// </summary>
		[DataMember]
		[DataParameter(Group = "Filtri", Name = "")]
		[DynamicDate(DefaultValue = DynamicDateValues.None)]
		public DateTime DataPresuntaConsegnaDa
		{
			get
			{
				return mDataPresuntaConsegnaDa;
			}
			set
			{
				// Stored without any check against DataPresuntaConsegnaA.
				if (mDataPresuntaConsegnaDa != value)
				{
					RaiseNotifyPropertyChanging("DataPresuntaConsegnaDa");
					mDataPresuntaConsegnaDa = value;
					RaiseNotifyPropertyChanged("DataPresuntaConsegnaDa");
				}
			}
		}

		/// <summary>
		/// Data Presunta Consegna a
		/// </summary>
		[DataMember]
		[DataParameter(Group = "Filtri", Name = "")]
		[DynamicDate(DefaultValue = DynamicDateValues.None)]
		public DateTime DataPresuntaConsegnaA
		{
			get
			{
				return mDataPresuntaConsegnaA;
			}
			set
			{
				if (mDataPresuntaConsegnaA != value)
				{
					RaiseNotifyPropertyChanging("DataPresuntaConsegnaA");
					mDataPresuntaConsegnaA = value;
					RaiseNotifyPropertyChanged("DataPresuntaConsegnaA");
				}
			}
		}

		#endregion
		#region Data Documento

		/// <summary>
		/// Data Documento
		/// </summary>
		[DataMember]
		[DynamicDate(DefaultValue = DynamicDateValues.AppDate)]
		public DateTime DataDocumento
		{
			get
			{
				return mDataDocumento;
			}
			set
			{
				// This document date is separate from the DataDocumentoDa/DataDocumentoA range.
				// Callers pass dates to the long GeneraParametriDettagli overload explicitly, so
				// this one is not copied into ParametriDettagli by that overload.
				if (mDataDocumento != value)
				{
					RaiseNotifyPropertyChanging("DataDocumento");
					mDataDocumento = value;
					RaiseNotifyPropertyChanged("DataDocumento");
				}
			}
		}

		#endregion
		#region Data Registrazione

		/// <summary>
		/// Data Registrazione
		/// </summary>
		[DataMember]
		[DynamicDate(DefaultValue = DynamicDateValues.AppDate)]
		public DateTime DataRegistrazione
		{
			// The single-argument GeneraParametriDettagli copies this value into
			// ParametriDettagli.DataRegistrazione. The long overload then overwrites it with its
			// own dataRegistrazione argument.
			get
			{
				return mDataRegistrazione;
			}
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

		#endregion
		#region CriterioTrasformazione

		/// <summary>
		/// Criterio di Trasformazione
		/// </summary>
		[DataMember]
        [Required(Title = "Criterio di Trasformazione")]
		public int CriterioTrasformazione
		{
			// Marked Required, but it still reads 0 until set. CreaListaCriteriTrasformazione
			// passes whatever value it holds into the CriterioTrasformazioneInfo it creates, 0
			// included.
			get
			{
				return mCriterioTrasformazione;
			}
			set
			{
				// An int, so the comparison is by value. For example, going from 0 to 5 raises
				// both events, and setting 5 again raises none.
				if (mCriterioTrasformazione != value)
				{
					RaiseNotifyPropertyChanging("CriterioTrasformazione");
					mCriterioTrasformazione = value;
					RaiseNotifyPropertyChanged("CriterioTrasformazione");
				}
			}
		}

		#endregion
		#region Data Disponibile

		/// <summary>
		/// Data Disponibile
		/// </summary>
		[DataMember]
		[DynamicDate(DefaultValue = DynamicDateValues.AppDate)]
		public DateTime DataDisponibile
		{
			get
			{
				return mDataDisponibile;
			}
			set
			{
				if (mDataDisponibile != value)
				{
					RaiseNotifyPropertyChanging("DataDisponibile");
					mDataDisponibile = value;
					RaiseNotifyPropertyChanged("DataDisponibile");
				}
			}
		}

		#endregion
		#region ConsideraArticoliDisponibili

		/// <summary>
		/// Quantità disponibile
		/// </summary>
		[DataMember]
		[DataParameter(Group = "Filtri", Name = "")]
		public bool ConsideraArticoliDisponibili
		{
			get
			{
				return mConsideraArticoliDisponibili;
			}
			set
			{
				if (mConsideraArticoliDisponibili != value)
				{
					RaiseNotifyPropertyChanging("ConsideraArticoliDisponibili");
					mConsideraArticoliDisponibili = value;
					RaiseNotifyPropertyChanged("ConsideraArticoliDisponibili");
				}
			}
		}

		#endregion
		#region UsaQuantitaRichiesta

		/// <summary>
		/// Utilizzo quantitá richiesta su riga
		/// </summary>
		[DataMember]
		[DataParameter(Group = "Filtri", Name = "")]		
		public bool UsaQuantitaRichiesta
		{
			get
			{
				return mUsaQuantitaRichiesta;
			}
			set
			{
				if (mUsaQuantitaRichiesta != value)
				{
					RaiseNotifyPropertyChanging("UsaQuantitaRichiesta");
					mUsaQuantitaRichiesta = value;
					RaiseNotifyPropertyChanged("UsaQuantitaRichiesta");
				}
			}
		}

		#endregion
		#region Dettagli Disponibili

		[DataMember]		
		public bool DettagliDisponibili
		{
			// The long GeneraParametriDettagli overload copies this flag into
			// ParametriDettagli.DettagliDisponibili. The shorter overloads leave that field as
			// ParametriDettagli creates it.
			get
			{
				return mDettagliDisponibili;
			}
			set
			{
				if (mDettagliDisponibili != value)
				{
					RaiseNotifyPropertyChanging("DettagliDisponibili");
					mDettagliDisponibili = value;
					RaiseNotifyPropertyChanged("DettagliDisponibili");
				}
			}
		}

		#endregion
		#region Dettagli Evadibili

		[DataMember]
		public bool DettagliEvadibili
		{
			// Copied into ParametriDettagli.DettagliEvadibili, together with
			// TabellaDettagliEvadibili, only by the long GeneraParametriDettagli overload.
			get
			{
				return mDettagliEvadibili;
			}
			set
			{
				if (mDettagliEvadibili != value)
				{
					RaiseNotifyPropertyChanging("DettagliEvadibili");
					mDettagliEvadibili = value;
					RaiseNotifyPropertyChanged("DettagliEvadibili");
				}
			}
		}

		#endregion
		#region Ordinamento

		/// <summary>
		/// Ordinamento
		/// </summary>
		[DataMember]
		[DataParameter(Group = "Filtri, Impostazioni", Name = "VisualizzaPerOrdine")]
		public int Ordinamento
		{
			// Exposed as a data parameter under the name VisualizzaPerOrdine, not under its
			// property name.
			get
			{
				return mOrdinamento;
			}
			set
			{
				if (mOrdinamento != value)
				{
					RaiseNotifyPropertyChanging("Ordinamento");
					mOrdinamento = value;
					RaiseNotifyPropertyChanged("Ordinamento");
				}
			}
		}

		#endregion
		#region Proprieta

		/// <summary>
		/// Proprieta Origine
		/// </summary>
		[DataMember]
		[DataParameter(Group = "Filtri, Impostazioni", Name = "")]
		[StringLen(10)]
		public string ProprietaOrigine
		{
			get
			{
				return mProprietaOrigine;
			}
			// SetCriteriTraformazione overwrites this on every call, whatever its applicaDefault
			// argument. A value typed in earlier does not survive a criteria change.
			set
			{
				if (mProprietaOrigine != value)
				{
					RaiseNotifyPropertyChanging("ProprietaOrigine");
					mProprietaOrigine = value;
					RaiseNotifyPropertyChanged("ProprietaOrigine");
				}
			}
		}

		[DataMember]
		[Required]
		[StringLen(10)]
		public string ProprietaDestinazione
		{
			// SetCriteriTraformazione changes this only when applicaDefault is true.
			// CreaListaCriteriTrasformazione reads it, so it must be set before that call.
			get
			{
				return mProprietaDestinazione;
			}
			set
			{
				if (mProprietaDestinazione != value)
				{
					RaiseNotifyPropertyChanging("ProprietaDestinazione");
					mProprietaDestinazione = value;
					RaiseNotifyPropertyChanged("ProprietaDestinazione");
				}
			}
		}

		#endregion
		#region ClasseOrdine

		/// <summary>
		/// Classe ordine
		/// </summary>
		[DataMember]		
		[StringLen(10), DataParameter(Group = "Filtri", Name = "")]
		public string ClasseOrdine
		{
			get
			{
				return mClasseOrdine;
			}
			set
			{
				if (mClasseOrdine != value)
				{
					RaiseNotifyPropertyChanging("ClasseOrdine");
					mClasseOrdine = value;
					RaiseNotifyPropertyChanged("ClasseOrdine");
				}
			}
		}

		#endregion
		#region StatoOrdine

		/// <summary>
		/// Stato ordine
		/// </summary>
		[DataMember]		
		[DataParameter(Group = "Filtri", Name = "")]
		public short StatoOrdine
		{
			// Unlike the other numeric filters, this is a short. The comparison and notification
			// work the same way.
			get
			{
				return mStatoOrdine;
			}
			set
			{
				if (mStatoOrdine != value)
				{
					RaiseNotifyPropertyChanging("StatoOrdine");
					mStatoOrdine = value;
					RaiseNotifyPropertyChanged("StatoOrdine");
				}
			}
		}

		#endregion
		#region StatoDocumento

		/// <summary>
		/// Stato documento
		/// </summary>
		[DataMember]		
		[DataParameter(Group = "Filtri, Impostazioni", Name = "")]
		public int StatoDocumento
		{
			get
			{
				return mStatoDocumento;
			}
			set
			{
				if (mStatoDocumento != value)
				{
					RaiseNotifyPropertyChanging("StatoDocumento");
					mStatoDocumento = value;
					RaiseNotifyPropertyChanged("StatoDocumento");
				}
			}
		}

		#endregion
		#region TipologiaFatturazione

		/// <summary>
		/// Tipologia di Fatturazione
		/// </summary>
		[DataMember]		
		[StringLen(10), DataParameter(Group = "Filtri", Name = "")]
		public string TipologiaFatturazione
		{
			get
			{
				return mTipologiaFatturazione;
			}
			// Same compare-and-notify pattern as the other string filters.
			set
			{
				if (mTipologiaFatturazione != value)
				{
					RaiseNotifyPropertyChanging("TipologiaFatturazione");
					mTipologiaFatturazione = value;
					RaiseNotifyPropertyChanged("TipologiaFatturazione");
				}
			}
		}

		#endregion
		#region ConsideraNoteDocumento

		/// <summary>
		/// Considera note documento
		/// </summary>
		[DataMember]
		[DataParameter(Group = "Filtri, Impostazioni", Name = "")]
		public bool ConsideraNoteDocumento
		{
			get
			{
				return mConsideraNoteDocumento;
			}
			set
			{
				if (mConsideraNoteDocumento != value)
				{
					RaiseNotifyPropertyChanging("ConsideraNoteDocumento");
					mConsideraNoteDocumento = value;
					RaiseNotifyPropertyChanged("ConsideraNoteDocumento");
				}
			}
		}

		#endregion
		#region CollegaNote

		/// <summary>
		/// Collega note
		/// </summary>
		[DataMember]	
		public bool CollegaNote
		{
			get
			{
				return mCollegaNote;
			}
			set
			{
				if (mCollegaNote != value)
				{
					RaiseNotifyPropertyChanging("CollegaNote");
					mCollegaNote = value;
					RaiseNotifyPropertyChanged("CollegaNote");
				}
			}
		}

		#endregion
		#region Deposito

		/// <summary>
		/// Deposito
		/// </summary>
		[DataMember]
		[DataParameter(Group = "Filtri, Impostazioni", Name = "")]
		[StringLen(10)]
		public string Deposito
		{
			get
			{
				return mDeposito;
			}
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

		#endregion
		#region IdAnagrafica

		/// <summary>
		/// Id Anagrafica
		/// </summary>
		[DataMember]
		[DataParameter(Group = "Filtri, Impostazioni", Name = "")]
		public int IdAnagrafica
		{
			get
			{
				return mIdAnagrafica;
			}
			// 0 until set. Setting 0 again does not raise events.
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

		#endregion
		#region Area

		/// <summary>
		/// Area
		/// </summary>
		[DataMember]
		[DataParameter(Group = "Filtri,Impostazioni", Name = "")]
		[StringLen(10)]
		public string Area
		{
			get
			{
				return mArea;
			}
			set
			{
				if (mArea != value)
				{
					RaiseNotifyPropertyChanging("Area");
					mArea = value;
					RaiseNotifyPropertyChanged("Area");
				}
			}
		}

		#endregion
		#region CategoriaCliente

		/// <summary>
		/// Categoria Cliente
		/// </summary>
		[DataMember]
		[DataParameter(Group = "Filtri, Impostazioni", Name = "")]
		[StringLen(10)]
		public string CategoriaCliente
		{
			get
			{
				return mCategoriaCliente;
			}
			set
			{
				if (mCategoriaCliente != value)
				{
					RaiseNotifyPropertyChanging("CategoriaCliente");
					mCategoriaCliente = value;
					RaiseNotifyPropertyChanged("CategoriaCliente");
				}
			}
		}

		#endregion

		#region Priorita

		/// <summary>
		/// Priorita
		/// </summary>
		[DataMember]
		[DataParameter(Group = "Filtri", Name = "")]
		public int Priorita
		{
			get
			{
				return mPriorita;
			}
			set
			{
				if (mPriorita != value)
				{
					RaiseNotifyPropertyChanging("Priorita");
					mPriorita = value;
					RaiseNotifyPropertyChanged("Priorita");
				}
			}
		}

		#endregion

		#region Articolo
		
		/// <summary>
		/// Articolo Iniziale
		/// </summary>
		[DataMember]
		[StringLen(50)]
		public string ArticoloDa
		{
			get
			{
				return mArticoloDa;
			}
			// The article bounds, like the document number bounds, are kept separately with no
			// ordering check.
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

		/// <summary>
		/// Articolo Finale
		/// </summary>
		[DataMember]
		[StringLen(50)]
		public string ArticoloA
		{
			get
			{
				return mArticoloA;
			}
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
		/// Descrizione
		/// </summary>
		[DataMember]
		[StringLen(1024), DataParameter(Group = "Filtri", Name = "")]
		public string Descrizione
		{
			get
			{
				return mDescrizione;
			}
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

		#endregion

		#region NumeroRigheOrdine
		/// <summary>
		/// Held as a decimal although it counts rows. The setter compares by value, so 3 and 3.0
		/// are equal and raise nothing.
		/// </summary>
		[DataMember]
		public decimal NumeroRigheOrdine
		{
			get
			{
				return mNumeroRigheOrdine;
			}
			set
			{
				if (mNumeroRigheOrdine != value)
				{
					RaiseNotifyPropertyChanging("NumeroRigheOrdine");
					mNumeroRigheOrdine = value;
					RaiseNotifyPropertyChanged("NumeroRigheOrdine");
				}
			}
		}

		#endregion
		#region ClasseNumerazioneDestinazione
		/// <summary>
		/// ClasseNumerazioneDestinazione
		/// </summary>
		[DataMember]
		[StringLen(10)]
		public string ClasseNumerazioneDestinazione
		{
			get
			{
				return mClasseNumerazioneDestinazione;
			}
			set
			{
				if (mClasseNumerazioneDestinazione != value)
				{
					RaiseNotifyPropertyChanging("ClasseNumerazioneDestinazione");
					mClasseNumerazioneDestinazione = value;
					RaiseNotifyPropertyChanged("ClasseNumerazioneDestinazione");
				}
			}
		}

		#endregion

		#region TabelleLinkEvasioneDocumenti

		[DataMember]
		public TempTable TabelleLinkEvasioneDocumenti
		{
			get
			{
				return mTabelleLinkEvasioneDocumenti;
			}
			// The comparison uses the inequality operator available for TempTable. When that
			// operator finds the values equal, no events are raised.
			set
			{
				if (mTabelleLinkEvasioneDocumenti != value)
				{
					RaiseNotifyPropertyChanging("TabelleLinkEvasioneDocumenti");
					mTabelleLinkEvasioneDocumenti = value;
					RaiseNotifyPropertyChanged("TabelleLinkEvasioneDocumenti");
				}
			}
		}

		#endregion
		#region Altri Filtri

		#region Agente

		/// <summary>
		/// Agente
		/// </summary>
		[DataMember]
		[DataParameter(Group = "Filtri, Impostazioni", Name = "")]
		public int Agente
		{
			get
			{
				return mAgente;
			}
			set
			{
				if (mAgente != value)
				{
					RaiseNotifyPropertyChanging("Agente");
					mAgente = value;
					RaiseNotifyPropertyChanged("Agente");
				}
			}
		}

		/// <summary>
		/// Agente 2
		/// </summary>
		[DataMember]
		[DataParameter(Group = "Filtri, Impostazioni", Name = "")]
		public int Agente2
		{
			get
			{
				return mAgente2;
			}
			set
			{
				if (mAgente2 != value)
				{
					RaiseNotifyPropertyChanging("Agente2");
					mAgente2 = value;
					RaiseNotifyPropertyChanged("Agente2");
				}
			}
		}

		#endregion
		#region CapoArea

		/// <summary>
		/// Agente capo area (filtro delle righe d'ordine)
		/// </summary>
		[DataMember]
		[DataParameter(Group = "Filtri", Name = "")]
		public int IdAgenteCapoArea
		{
			get
			{
				return mIdAgenteCapoArea;
			}
			set
			{
				// Separate from CapoArea1 and CapoArea2, each of which has its own field and
				// notifications.
				if (mIdAgenteCapoArea != value)
				{
					RaiseNotifyPropertyChanging("IdAgenteCapoArea");
					mIdAgenteCapoArea = value;
					RaiseNotifyPropertyChanged("IdAgenteCapoArea");
				}
			}
		}

		/// <summary>
		/// Capo Area 1
		/// </summary>
		[DataMember]
		[DataParameter(Group = "Filtri, Impostazioni", Name = "")]
		public int CapoArea1
		{
			get
			{
				return mCapoArea1;
			}
			set
			{
				if (mCapoArea1 != value)
				{
					RaiseNotifyPropertyChanging("CapoArea1");
					mCapoArea1 = value;
					RaiseNotifyPropertyChanged("CapoArea1");
				}
			}
		}

		/// <summary>
		/// Capo Area 2
		/// </summary>
		[DataMember]
		[DataParameter(Group = "Filtri, Impostazioni", Name = "")]
		public int CapoArea2
		{
			get
			{
				return mCapoArea2;
			}
			set
			{
				if (mCapoArea2 != value)
				{
					RaiseNotifyPropertyChanging("CapoArea2");
					mCapoArea2 = value;
					RaiseNotifyPropertyChanged("CapoArea2");
				}
			}
		}

		#endregion
		#region Vettore

        /// <summary>
        /// Vettore di spedizione merce
        /// </summary>
        [DataMember]
		public int Vettore
        {
            get
            {
                return mVettore;
            }
            set
            {
                // Separate from Vettore1Input in the input section, which has its own field.
                if (mVettore != value)
                {
                    RaiseNotifyPropertyChanging("Vettore");
                    mVettore = value;
                    RaiseNotifyPropertyChanged("Vettore");
                }
            }
        }

		#endregion
		#region CausaleAnalitica

		/// <summary>
		/// Causale Analitica
		/// </summary>
		[DataMember]
		public string CausaleAnalitica
		{
			get
			{
				return mCausaleAnalitica;
			}
			set
			{
				if (mCausaleAnalitica != value)
				{
					RaiseNotifyPropertyChanging("CausaleAnalitica");
					mCausaleAnalitica = value;
					RaiseNotifyPropertyChanged("CausaleAnalitica");
				}
			}
		}

		#endregion
		#region Commessa

		/// <summary>
		/// Commessa
		/// </summary>
		[DataMember]
		public string Commessa
		{
			get
			{
				return mCommessa;
			}
			set
			{
				if (mCommessa != value)
				{
					RaiseNotifyPropertyChanging("Commessa");
					mCommessa = value;
					RaiseNotifyPropertyChanged("Commessa");
				}
			}
		}

		#endregion
		#region Sottocommessa

		/// <summary>
		/// Sottocommessa
		/// </summary>
		[DataMember]
		public string Sottocommessa
		{
			get
			{
				return mSottocommessa;
			}
			set
			{
				if (mSottocommessa != value)
				{
					RaiseNotifyPropertyChanging("Sottocommessa");
					mSottocommessa = value;
					RaiseNotifyPropertyChanged("Sottocommessa");
				}
			}
		}

		#endregion
		#region GeneraDocumento

		/// <summary>
		/// Genera documento
		/// </summary>
		[DataMember]
		public bool GeneraDocumento
		{
			get
			{
				return mGeneraDocumento;
			}
			set
			{
				// Same compare-and-notify pattern as the other flags.
				if (mGeneraDocumento != value)
				{
					RaiseNotifyPropertyChanging("GeneraDocumento");
					mGeneraDocumento = value;
					RaiseNotifyPropertyChanged("GeneraDocumento");
				}
			}
		}

		#endregion
		#region IncludiClienteFidoBloccato

		/// <summary>
		/// Includi clienti con fido bloccato.
		/// </summary>
		[DataMember]
		public bool IncludiClienteFidoBloccato
		{
			get
			{
				return mIncludiClienteFidoBloccato;
			}
			set
			{
				if (mIncludiClienteFidoBloccato != value)
				{
					RaiseNotifyPropertyChanging("IncludiClienteFidoBloccato");
					mIncludiClienteFidoBloccato = value;
					RaiseNotifyPropertyChanged("IncludiClienteFidoBloccato");
				}
			}
		}

		#endregion
		#region RiassegnaLinkNote

		/// <summary>
		/// Se vero i linknote vengono calcolati sul nuovo documento
		/// </summary>
		[DataMember]
		public bool RiassegnaLinkNote
		{
			get
			{
				return mRiassegnaLinkNote;
			}
			set
			{
				// Same compare-and-notify pattern as the other flags.
				if (mRiassegnaLinkNote != value)
				{
					RaiseNotifyPropertyChanging("RiassegnaLinkNote");
					mRiassegnaLinkNote = value;
					RaiseNotifyPropertyChanged("RiassegnaLinkNote");
				}
			}
		}
		#endregion
		#region WarningBloccanti

		/// <summary>
		/// True se in Validazione abbiamo validazioni di valore warning ma bloccanti.
		/// </summary>
		[DataMember]
		[DataParameter(Group = "Selezioni", Name = "")]
		public bool WarningBloccanti
		{
			get
			{
				return mWarningBloccanti;
			}
			set
			{
				// Besides direct assignment, SetCriteriTraformazione overwrites this only when
				// applicaDefault is true.
				if (mWarningBloccanti != value)
				{
					RaiseNotifyPropertyChanging("WarningBloccanti");
					mWarningBloccanti = value;
					RaiseNotifyPropertyChanged("WarningBloccanti");
				}
			}
		}
		#endregion
		#endregion

		#endregion
		#endregion

		#region DatiModificabili
		/// <summary>
		/// Lista dei dati che possono essere modificati in maschera
		/// </summary>
		[DataMember]
		public List<GenerazinePackingListDatiModificabili> DatiModificabili
		{
			// Null until assigned, because the constructor does not create the list.
			get
			{
				return mDatiModificabili;
			}
			set
			{
				// Unlike the other backed properties, this stores the value directly, with no
				// equality check and no change events, so bound listeners are not told about a
				// replacement.
				mDatiModificabili = value;
			}
		}

		#endregion


		#region Simulazione

		#region Simulazione

		/// <summary>
		/// Informazioni sul risultato del documento generato monivo per il progress bar
		/// </summary>
		[DataMember]
		public TempTable1N Simulazione
		{
			// Simulazione, EsitoNegativo and ListaControlloNegativo are TempTable1N, while
			// EsitoPositivo, ListaControlloPositivo and DocumentMorphingDocumenti are TempTable.
			get
			{
				return mSimulazione;
			}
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

		#endregion

		#region EsitoPositivo

		[DataMember]
		public TempTable EsitoPositivo
		{
			get
			{
				return mEsitoPositivo;
			}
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

		#endregion
		#region EsitoNegativo

		[DataMember]
		public TempTable1N EsitoNegativo
		{
			get
			{
				return mEsitoNegativo;
			}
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

		#endregion
		#region ListaControlloPositivo

		public TempTable ListaControlloPositivo
		{
			// This property has no DataMember attribute, unlike ListaControlloNegativo, so
			// DataContract serialization does not carry it. Its value stays with the local
			// instance.
			get
			{
				return mListaControlloPositivo;
			}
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

		#endregion
		#region ListaControlloNegativo

		[DataMember]
		public TempTable1N ListaControlloNegativo
		{
			// Null until assigned. It follows the same compare-and-notify pattern.
			get
			{
				return mListaControlloNegativo;
			}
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

		#endregion
		#region DocumentMorphingDocumenti

		[DataMember]
		public TempTable DocumentMorphingDocumenti
		{
			// Null until assigned. It follows the same compare-and-notify pattern.
			get
			{
				return mDocumentMorphingDocumenti;
			}
			set
			{
				if (mDocumentMorphingDocumenti != value)
				{
					RaiseNotifyPropertyChanging("DocumentMorphingDocumenti");
					mDocumentMorphingDocumenti = value;
					RaiseNotifyPropertyChanged("DocumentMorphingDocumenti");
				}
			}
		}

		#endregion		
		
		#region IdAnagraficaSimulazione

		[DataMember]
		public int IdAnagraficaSimulazione { get; set; }
		#endregion

		#endregion

		#region Input Packing List
		#region Classe Numerazione Input

		/// <summary>
		/// Rapresenta la proprietà input di classe di numerazione del documento
		/// </summary>
		[StringLen(10)]
		public string ClasseNumerazioneInput
		{
			// In this input group only DataDocumentoInput is marked DataMember. This value and the
			// other inputs are not serialized, and so stay with the instance that set them.
			get
			{
				return mClasseNumerazioneInput;
			}
			set
			{
				if (mClasseNumerazioneInput != value)
				{
					RaiseNotifyPropertyChanging("ClasseNumerazioneInput");
					mClasseNumerazioneInput = value;
					RaiseNotifyPropertyChanged("ClasseNumerazioneInput");
				}
			}
		}

		#endregion

		#region Proprietà Input

		/// <summary>
		/// Rapresenta la proprietà input del documento
		/// </summary>
		[NoTemplate, StringLen(10)]
		public string ProprietaInput
		{
			get
			{
				// NoTemplate is applied here as it is to the other input properties, and each
				// raises its own notifications on change.
				return mProprietaInput;
			}
			set
			{
				if (mProprietaInput != value)
				{
					RaiseNotifyPropertyChanging("ProprietaInput");
					mProprietaInput = value;
					RaiseNotifyPropertyChanged("ProprietaInput");
				}
			}
		}

		#endregion

		#region Data Documento Input

		[DataMember, NoTemplate]
		public DateTime DataDocumentoInput
		{
			// This is the only input value marked DataMember, so it is the only one that travels
			// with the serialized entity.
			get
			{
				return mDataDocumentoInput;
			}
			set
			{
				if (mDataDocumentoInput != value)
				{
					RaiseNotifyPropertyChanging("DataDocumentoInput");
					mDataDocumentoInput = value;
					RaiseNotifyPropertyChanged("DataDocumentoInput");
				}
			}
		}

		#endregion
		#region Aspetto Input

		/// <summary>
		/// Aspetto Input
		/// </summary>
		[NoTemplate]
		public string AspettoInput
		{
			get
			{
				return mAspettoInput;
			}
			set
			{
				if (mAspettoInput != value)
				{
					RaiseNotifyPropertyChanging("AspettoInput");
					mAspettoInput = value;
					RaiseNotifyPropertyChanged("AspettoInput");
				}
			}
		}

		#endregion
		#region IndirizzoSpedizioneMerceInput

		[NoTemplate]
        public int IndirizzoSpedizioneMerceInput
        {
			get
			{
				// An int like Vettore1Input, so 0 is what an unset value reads as.
				return mIndirizzoSpedizioneMerceInput;
			}
            set
            {
				if (mIndirizzoSpedizioneMerceInput != value)
                {
					RaiseNotifyPropertyChanging("IndirizzoSpedizioneMerceInput");
					mIndirizzoSpedizioneMerceInput = value;
					RaiseNotifyPropertyChanged("IndirizzoSpedizioneMerceInput");
				}
            }
        }

		#endregion
		#region Vettore1Input

        /// <summary>
        /// Rapresenta il vettore del documento
        /// </summary>
		[NoTemplate]
		public int Vettore1Input
        {
            get
            {
				return mVettore1Input;
            }
            set
            {
				if (mVettore1Input != value)
                {
					RaiseNotifyPropertyChanging("Vettore1Input");
					mVettore1Input = value;
					RaiseNotifyPropertyChanged("Vettore1Input");
				}
            }
        }

		#endregion
		#endregion

		#region Methods
		#region SetEsercizio

		/// <summary>
		/// Copies the single flag from the Esercizio. A null argument throws NullReferenceException
		/// when its MagazzinoDaAggiornare is read.
		/// </summary>
		public void SetEsercizio(Esercizio esercizio)
		{
			MagazzinoDaAggiornare = esercizio.MagazzinoDaAggiornare;
		}

		#endregion

        /// <summary>
        /// Virtual, so a derived entity can build more than one entry. Here it reads
        /// CriterioTrasformazione, TipoDocumentoDestinazione and ProprietaDestinazione, so those
        /// should hold their final values first, for example after SetCriteriTraformazione with
        /// applicaDefault true.
        /// </summary>
        public virtual void CreaListaCriteriTrasformazione()
        {
            // A new list is created on each call, so repeated calls never pile up entries. Code
            // that still holds the previous list keeps its old contents.
            CriteriTrasformazioneInfoList = new List<CriterioTrasformazioneInfo>();

            // The destination passed in here is always PackingList, because that property's getter
            // is fixed. ProprietaDestinazione may still be null if it was never set.
            var criTrasInfo = new CriterioTrasformazioneInfo(CriterioTrasformazione, TipoDocumentoDestinazione, ProprietaDestinazione);
            CriteriTrasformazioneInfoList.Add(criTrasInfo);
        }
        #region GeneraParametriDettagli

		/// <summary>
		/// Overload del metodo inserito per non dover ridurre il numero di parametri in ingresso
		/// </summary>
		/// <param name="rigaDocumentoMorphingResult">Classe di morphing risultato</param>
		/// <param name="qtaEvadibile">Riprendere in considerazione il tipo </param>
		/// <param name="dettagliMovimentazioneObbligatori">Riprendere in considerazione il tipo </param>
		/// <param name="scaricaDettagliAutomatici">Riprendere in considerazione il tipo </param>
		/// <param name="caricaDettagliAutomatici">Riprendere in considerazione il tipo </param>
		/// <param name="visualizzaDisponibile">Riprendere in considerazione il tipo </param>
		/// <param name="visualizzaPresuntoDisponibile">Riprendere in considerazione il tipo </param>
		/// <param name="visualizzaVendibile">Riprendere in considerazione il tipo </param>
		/// <param name="tipoIndiceScaricoAutomatico">Riprendere in considerazione il tipo </param>
		/// <param name="dataRegistrazione">Data registrazione documento</param>
		/// <param name="dataDocumento">Data documento</param>
		/// <param name="dataCalcoloDisponibile">Data da utilizzare nel calcolo del disponibile</param>
		/// <returns>Parametri dettagli</returns>
		public ParametriDettagli GeneraParametriDettagli(RigaDocumentoMorphingResult rigaDocumentoMorphingResult, decimal qtaEvadibile, bool dettagliMovimentazioneObbligatori,
			bool scaricaDettagliAutomatici, bool caricaDettagliAutomatici, bool visualizzaDisponibile, bool visualizzaPresuntoDisponibile, bool visualizzaVendibile,
			TipoControlloDisponibilita tipoIndiceScaricoAutomatico, DateTime dataRegistrazione, DateTime dataDocumento, DateTime dataCalcoloDisponibile)
		{
			// The four-argument overload builds the base result, and the lines below add the
			// display, detail and date settings on top of it. A subclass's override of the
			// single-argument overload therefore also shapes this overload's result.
			ParametriDettagli aParametriDettagli = GeneraParametriDettagli(rigaDocumentoMorphingResult, qtaEvadibile, scaricaDettagliAutomatici, caricaDettagliAutomatici);

			// This value and the three display flags with the index type come from the arguments,
			// not from the same-named properties of this entity.
			aParametriDettagli.DettagliMovimentazioneObbligatori = dettagliMovimentazioneObbligatori;

			aParametriDettagli.VisualizzaDisponibile = visualizzaDisponibile;
			aParametriDettagli.VisualizzaPresuntoDisponibile = visualizzaPresuntoDisponibile;
			aParametriDettagli.VisualizzaVendibile = visualizzaVendibile;
			aParametriDettagli.TipoIndiceScaricoAutomatico = tipoIndiceScaricoAutomatico;
			// These two flags and TabellaDettagliEvadibili come from this entity's own state, so
			// they must be set on the entity before this call.
			aParametriDettagli.DettagliDisponibili = DettagliDisponibili;
			aParametriDettagli.DettagliEvadibili = DettagliEvadibili;

			aParametriDettagli.TabellaDettagliEvadibili = TabellaDettagliEvadibili;

			// This replaces the DataRegistrazione set earlier from this.DataRegistrazione, so the
			// argument wins. DataDocumento and DataCalcoloDisponibile are set only here.
			aParametriDettagli.DataRegistrazione = dataRegistrazione;
			aParametriDettagli.DataDocumento = dataDocumento;
			aParametriDettagli.DataCalcoloDisponibile = dataCalcoloDisponibile;

			return aParametriDettagli;
		}

        /// <summary>
        /// Middle step of the overload chain. It sets the quantity to fulfil and the automatic load
        /// and unload flags on top of the values copied from the row.
        /// </summary>
        public ParametriDettagli GeneraParametriDettagli(RigaDocumentoMorphingResult rigaDocumentoMorphingResult, decimal qtaEvadibile, bool scaricaDettagliAutomatici, bool caricaDettagliAutomatici)
		{
			// The single-argument method is virtual, so this call reaches a derived override when
			// one exists.
			ParametriDettagli aParametriDettagli = GeneraParametriDettagli(rigaDocumentoMorphingResult);
			// The row's own Quantita copied by the base overload is replaced here by the quantity
			// that can be fulfilled.
			aParametriDettagli.Quantita = qtaEvadibile;
			// The base quantity is recomputed from the new quantity and the row's conversion
			// factor, rather than taken from the row's QuantitaBase. For example, qtaEvadibile 3
			// with FattoreConversione 12 gives QuantitaBase 36. A factor of 0 gives 0, and a
			// product too large for decimal throws OverflowException.
			aParametriDettagli.QuantitaBase = qtaEvadibile * aParametriDettagli.FattoreConversione;
			aParametriDettagli.ScaricaDettagliAutomatici = scaricaDettagliAutomatici;
			aParametriDettagli.CaricaDettagliAutomatici = caricaDettagliAutomatici;

			return aParametriDettagli;
		}

		/// <summary>
		/// Gestisce il passaggio da RigaDocumentoMorphingResult a Parametri dettaglio.
		/// </summary>
		/// <param name="rigaDocumentoMorphingResult">Classe di morphing risultato</param>
		/// <returns>Parametrei dettaglio da passare verso la gestione dettagli</returns>
        public virtual ParametriDettagli GeneraParametriDettagli(RigaDocumentoMorphingResult rigaDocumentoMorphingResult)
		{
			// A fresh ParametriDettagli is made on each call, and its fields are filled from the
			// morphed row and this entity. A null rigaDocumentoMorphingResult throws
			// NullReferenceException on the next line.
			ParametriDettagli aParametriDettagli = new ParametriDettagli();
			var aRigaDocumentoBase = rigaDocumentoMorphingResult.RigaDocumento;

			// The movement details are taken from the morphing result itself. The other values
			// come from its RigaDocumento.
			aParametriDettagli.DettagliMovimentazione = rigaDocumentoMorphingResult.DettagliMovimentazione;
			// The result is marked editable and as coming from both morphing and import.
			aParametriDettagli.IsReadOnly = false;
			// The family is derived from the fixed origin type, not from anything on the row.
			aParametriDettagli.TipoFamiglia = UtilityGestionale.TipoFamiglia(TipoDocumentoOrigine);
			aParametriDettagli.FromMorphing = true;
			aParametriDettagli.FromImportazione = true;
			aParametriDettagli.TipoDocumento = this.TipoDocumentoOrigine;
			aParametriDettagli.IdDocumento = aRigaDocumentoBase.IdDocumento;
			// The date comes from this entity, not from the row. The long overload later
			// overwrites it with its argument.
			aParametriDettagli.DataRegistrazione = this.DataRegistrazione;
			aParametriDettagli.IdRiga = aRigaDocumentoBase.IdRiga;
			aParametriDettagli.Articolo = aRigaDocumentoBase.Articolo;
			// Quantita and QuantitaBase are the row's values here. The four-argument overload
			// replaces both.
			aParametriDettagli.Quantita = aRigaDocumentoBase.Quantita;
			aParametriDettagli.QuantitaBase = aRigaDocumentoBase.QuantitaBase;
			aParametriDettagli.FattoreConversione = aRigaDocumentoBase.FattoreConversione;
			aParametriDettagli.FattoreConversioneVariabile = aRigaDocumentoBase.FattoreConversioneVariabile;
			aParametriDettagli.UnitaMisura = aRigaDocumentoBase.UnitaMisura;
			aParametriDettagli.UnitaMisuraBase = aRigaDocumentoBase.UnitaMisuraBase;
			aParametriDettagli.ValoreUnitario = aRigaDocumentoBase.ValoreUnitario;

			// Causale1 always comes from the row. Only its deposit-to-deposit and
			// available-quantity flags depend on the check below.
			aParametriDettagli.Causale1 = aRigaDocumentoBase.Causale1;

			// per il caso di bolla di consegna a ddt, forzo il valore a deposito singolo.
			// ne sono obbligatori due.
            if (TipoDocumentoOrigine == TipologiaDocumento.DDTEmesso &&
                TipoDocumentoDestinazione == TipologiaDocumento.DocumentoDiTrasportoDDT)
			{
				// With this combination of types, the flags are set to no deposit-to-deposit
				// movement and a negative sign for the available quantity, whatever the row says.
				aParametriDettagli.Causale1_MovimentoDaDepositoADeposito = false;
                aParametriDettagli.Causale1_FlagQtaDisponibile = Pellarex.Enum.Segno.Negativo;
            }
            else{
            // For any other pair of origin and destination types, both Causale1 flags are taken
            // from the row unchanged.
            aParametriDettagli.Causale1_MovimentoDaDepositoADeposito = aRigaDocumentoBase.Causale1_MovimentoDaDepositoADeposito;
			aParametriDettagli.Causale1_FlagQtaDisponibile = aRigaDocumentoBase.Causale1_FlagQtaDisponibile;}

            // The first deposit and its location settings are copied from the row in both branches
            // of the check above.
            aParametriDettagli.Deposito1 = aRigaDocumentoBase.Deposito1;
            
            aParametriDettagli.Deposito1_GestisceUbicazioni = aRigaDocumentoBase.Deposito1_GestisceUbicazioni;
            aParametriDettagli.Deposito1_NumeroCoordinate = aRigaDocumentoBase.Deposito1_NumeroCoordinate;

			// The second causale, its flags and the second deposit are always copied from the row,
			// because the special case above changes only Causale1.
			aParametriDettagli.Causale2 = aRigaDocumentoBase.Causale2;
			aParametriDettagli.Causale2_MovimentoDaDepositoADeposito = aRigaDocumentoBase.Causale2_MovimentoDaDepositoADeposito;
			aParametriDettagli.Causale2_FlagQtaDisponibile = aRigaDocumentoBase.Causale2_FlagQtaDisponibile;
            aParametriDettagli.Deposito2 = aRigaDocumentoBase.Deposito2;
            
            aParametriDettagli.Deposito2_GestisceUbicazioni = aRigaDocumentoBase.Deposito2_GestisceUbicazioni;
            aParametriDettagli.Deposito2_NumeroCoordinate = aRigaDocumentoBase.Deposito2_NumeroCoordinate;

			// The lot settings are passed through so the detail handling can apply the row's lot
			// rules, including automatic load and unload and pre-save code generation.
			aParametriDettagli.GestitoLotti = aRigaDocumentoBase.GestitoLotti;
			aParametriDettagli.LottiAutomatici = aRigaDocumentoBase.LottiAutomatici;
			aParametriDettagli.LottiCaricoAutomatico = aRigaDocumentoBase.LottiCaricoAutomatico;
			aParametriDettagli.LottiScaricoAutomatico = aRigaDocumentoBase.LottiScaricoAutomatico;
			aParametriDettagli.GeneraCodiceLottoPreSalvataggio = aRigaDocumentoBase.GeneraCodiceLottoPreSalvataggio;
			aParametriDettagli.ClasseNumerazioneLotti = aRigaDocumentoBase.ClasseNumerazioneLotti;

			// The serial number settings are copied from the row in the same way, including
			// external and mandatory external serials.
			aParametriDettagli.GestitoMatricole = aRigaDocumentoBase.GestitoMatricole;
			aParametriDettagli.MatricoleAutomatiche = aRigaDocumentoBase.MatricoleAutomatiche;
			aParametriDettagli.MatricoleCaricoAutomatico = aRigaDocumentoBase.MatricoleCaricoAutomatico;
			aParametriDettagli.MatricoleScaricoAutomatico = aRigaDocumentoBase.MatricoleScaricoAutomatico;
			aParametriDettagli.GeneraCodiceMatricolaPreSalvataggio = aRigaDocumentoBase.GeneraCodiceMatricolaPreSalvataggio;
			aParametriDettagli.ClasseNumerazioneMatricole = aRigaDocumentoBase.ClasseNumerazioneMatricole;
			aParametriDettagli.MatricolaEsterna = aRigaDocumentoBase.MatricolaEsterna;
			aParametriDettagli.MatricolaEsternaObbligatoria = aRigaDocumentoBase.MatricolaEsternaObbligatoria;

			// The variant flag and the number of variants are copied from the row.
			aParametriDettagli.GestitoVarianti = aRigaDocumentoBase.GestitoVarianti;
			aParametriDettagli.NumeroVarianti = aRigaDocumentoBase.NumeroVarianti;

			// These link the new detail parameters back to the source row. The ids equal
			// IdDocumento and IdRiga set above, and the linked type is the fixed origin type.
			aParametriDettagli.IdDocumentoCollegato = aRigaDocumentoBase.IdDocumento;
			aParametriDettagli.IdRigaDocumentoCollegata = aRigaDocumentoBase.IdRiga;
			aParametriDettagli.TipoDocumentoCollegato = this.TipoDocumentoOrigine;

			return aParametriDettagli;
		}

		#endregion

		#region Overrides

		/// <summary>
		/// Supplies the base class with five state names in this order. A new list is built on each
		/// call, so changing the returned list does not affect later calls.
		/// </summary>
		protected override List<string> GetEntityStates()
		{
			return new List<string> { "Filtri", "Selezione", "Simulazione", "ListaControllo", "Esito" };
		}
		#endregion
        /// <summary>
        /// Virtual, so a derived entity can copy more from the criteria. Whatever applicaDefault
        /// is, it stores the criteria object and copies ProprietaOrigine; the other two values are
        /// copied only when applicaDefault is true.
        /// </summary>
        public virtual void SetCriteriTraformazione(CriteriTrasformazione criteriTrasformazione, bool applicaDefault)
		{
			// The object is stored before any of its values are read. A null argument therefore
			// leaves CriteriTrasformazioneEDI null and then throws NullReferenceException on the
			// next line.
			this.CriteriTrasformazioneEDI = criteriTrasformazione;
            // This goes through the notifying setter, so listeners hear of the change only if the
            // value differs.
            this.ProprietaOrigine = criteriTrasformazione.ProprietaOrigine;
			// With applicaDefault false, an existing ProprietaDestinazione and WarningBloccanti
			// are kept. This lets a caller refresh the criteria without losing values typed in
			// earlier.
			if (applicaDefault)
			{
				this.ProprietaDestinazione = criteriTrasformazione.ProprietaDestinazione;
				this.WarningBloccanti = criteriTrasformazione.WarningBloccanti;

			}
		}
		#region Fields

		/// <summary>
		/// The backing fields for the notifying properties above. Each starts at its type's
		/// default, because the constructor sets nothing.
		/// </summary>
		private bool mListaControllo;
		private string mNumeroDocumentoDa;
		private string mNumeroDocumentoA;
		private DateTime mDataRegistrazioneDa;
		private DateTime mDataRegistrazioneA;
		private DateTime mDataDocumentoDa;
		private DateTime mDataDocumentoA;
		private DateTime mDataPresuntaConsegnaDa;
		private DateTime mDataPresuntaConsegnaA;
		private DateTime mDataDocumento;
		private DateTime mDataRegistrazione;
		private int mCriterioTrasformazione;
		private DateTime mDataDisponibile;
		private bool mConsideraArticoliDisponibili;
		private bool mUsaQuantitaRichiesta;
		private bool mDettagliDisponibili;
		private bool mDettagliEvadibili;
		private int mOrdinamento;
		private string mProprietaOrigine;
		private string mProprietaDestinazione;
		private string mClasseOrdine;
		private short mStatoOrdine;
		private int mStatoDocumento;
		private string mTipologiaFatturazione;
		private bool mConsideraNoteDocumento;
		private bool mCollegaNote;
		private string mDeposito;
		private int mIdAnagrafica;
		private string mArea;
		private string mCategoriaCliente;
		private int mPriorita;
		private string mArticoloDa;
		private string mArticoloA;
		private string mDescrizione;
		private decimal mNumeroRigheOrdine;
		private string mClasseNumerazioneDestinazione;
		/// <summary>
		/// The table and list fields below this point start as null, and the constructor creates
		/// none of them.
		/// </summary>
		private TempTable mTabelleLinkEvasioneDocumenti;
		private int mAgente;
		private int mAgente2;
		private int mIdAgenteCapoArea;
		private int mCapoArea1;
		private int mCapoArea2;
		private int mVettore;
		private string mCausaleAnalitica;
		private string mCommessa;
		private string mSottocommessa;
		private bool mGeneraDocumento;
		private bool mIncludiClienteFidoBloccato;
		private bool mRiassegnaLinkNote;
		private bool mWarningBloccanti;
		private List<GenerazinePackingListDatiModificabili> mDatiModificabili;
		private TempTable1N mSimulazione;
		private TempTable mEsitoPositivo;
		private TempTable1N mEsitoNegativo;
		private TempTable mListaControlloPositivo;
		private TempTable1N mListaControlloNegativo;
		private TempTable mDocumentMorphingDocumenti;
		private string mClasseNumerazioneInput;
		private string mProprietaInput;
		/// <summary>
		/// Like the other DateTime fields, this reads DateTime.MinValue until it is set.
		/// </summary>
		private DateTime mDataDocumentoInput;
		private string mAspettoInput;
		private int mIndirizzoSpedizioneMerceInput;
		private int mVettore1Input;

		#endregion
        #region Constructors

		/// <summary>
		/// The constructor does no work, so every backing field keeps its default and
		/// CriteriTrasformazioneInfoList stays null until CreaListaCriteriTrasformazione runs.
		/// </summary>
		public GenerazionePackingListEntity()
		{

		}
        #endregion
		#endregion
	}
}
