/*
 * Holds the data of a wizard that generates article codes. It stores a source range of article
 * codes, five variant categories, six separators and five composition parameters, price-list and
 * promotion settings, and TempTable and TempTable1N members whose names match the Selezione,
 * Simulazione, ListaControllo and Esito states. Each property wraps a private field and, on a real
 * change, raises a changing and then a changed notification through methods inherited from
 * CategorieArticoliWizardEntity. The partial class in GenerazioneCodiciArticoloEntity.cs lists the
 * wizard states. It validates Separatore1 to Separatore5 and Parametro1 to Parametro5 only while
 * CurrentState is Filtri. Because the class is a DataContract, DataContractSerializer writes and
 * reads only the members marked [DataMember].
 */
using System;
using System.Runtime.Serialization;
using Pellarex;
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Anagrafiche
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public partial class GenerazioneCodiciArticoloEntity : CategorieArticoliWizardEntity
	{
	    /// <summary>
	    /// The parameterless constructor leaves every field at its default until set: strings null,
	    /// booleans false, enums at their zero value and dates at DateTime.MinValue.
	    /// </summary>
	    public GenerazioneCodiciArticoloEntity() {
		}

		/// <summary>
		/// Every field here is private and is reached through its property, so only code inside
		/// this partial class can write it without raising a notification.
		/// </summary>
		private System.Boolean mDaRicalcolare;
		[DataMember]
		public System.Boolean DaRicalcolare { 
		    get {
				return this.mDaRicalcolare;
			}
			set {
				// Notifications fire only when the value actually changes, so assigning an equal
				// value raises neither event. Every setter in this class follows this pattern.
				if(this.mDaRicalcolare != value) {
					// Changing is raised while the field still holds the old value, and Changed
					// only after the write, so a handler of either event reads the value that
					// matches it; swapping these lines would break that.
					this.RaiseNotifyPropertyChanging("DaRicalcolare");
					this.mDaRicalcolare = value;
					this.RaiseNotifyPropertyChanged("DaRicalcolare");
				}
			}
		}

		private System.String mArticoloDa;
		/// <summary>
		/// Mapped to column CodArtDa rather than to the property name. Renaming the property keeps
		/// the mapping, but changing Column Name moves it. Values are limited to 50 characters.
		/// </summary>
		[DataMember][StringLen(50)]
		[Column(Name="CodArtDa")]
		public System.String ArticoloDa { 
		    get {
				return this.mArticoloDa;
			}
			set {
				// For strings the != operator compares contents ordinally, so a different string
				// instance with the same text is ignored, while text that differs only in case
				// counts as a change.
				if(this.mArticoloDa != value) {
					this.RaiseNotifyPropertyChanging("ArticoloDa");
					this.mArticoloDa = value;
					this.RaiseNotifyPropertyChanged("ArticoloDa");
				}
			}
		}

		private System.String mArticoloA;
		/// <summary>
		/// Same mapping rule as ArticoloDa, on column CodArtA, with the same 50-character limit.
		/// </summary>
		[DataMember][StringLen(50)]
		[Column(Name="CodArtA")]
		public System.String ArticoloA { 
		    get {
				return this.mArticoloA;
			}
			set {
				if(this.mArticoloA != value) {
					this.RaiseNotifyPropertyChanging("ArticoloA");
					this.mArticoloA = value;
					this.RaiseNotifyPropertyChanged("ArticoloA");
				}
			}
		}

		private System.String mDescrizione;
		/// <summary>
		/// Descrizione and ConsideraDateValidita are the only two members of this class with a
		/// DataParameter attribute, both in the Refresh group with an empty Name.
		/// </summary>
		[DataMember][StringLen(1024)]
		[Column(Name="Descrizione")]
		[DataParameter(Group="Refresh", Name="")]
		public System.String Descrizione { 
		    get {
				return this.mDescrizione;
			}
			set {
				if(this.mDescrizione != value) {
					this.RaiseNotifyPropertyChanging("Descrizione");
					this.mDescrizione = value;
					this.RaiseNotifyPropertyChanged("Descrizione");
				}
			}
		}

		private System.Boolean mConsideraDateValidita;
		/// <summary>
		/// Mapped to column ConsideraValidita, whose name differs from the property name, so the
		/// mapping follows the attribute and not the property.
		/// </summary>
		[DataMember]
		[Column(Name="ConsideraValidita")]
		[DataParameter(Group="Refresh", Name="")]
		public System.Boolean ConsideraDateValidita { 
		    get {
				return this.mConsideraDateValidita;
			}
			set {
				if(this.mConsideraDateValidita != value) {
					this.RaiseNotifyPropertyChanging("ConsideraDateValidita");
					this.mConsideraDateValidita = value;
					this.RaiseNotifyPropertyChanged("ConsideraDateValidita");
				}
			}
		}

		private System.String mCategoriaVariante1;
		/// <summary>
		/// Each of the five CategoriaVariante values is limited to 10 characters and has no Column
		/// attribute, unlike ArticoloDa and ArticoloA.
		/// </summary>
		[DataMember][StringLen(10)]
		public System.String CategoriaVariante1 { 
		    get {
				return this.mCategoriaVariante1;
			}
			set {
				if(this.mCategoriaVariante1 != value) {
					this.RaiseNotifyPropertyChanging("CategoriaVariante1");
					this.mCategoriaVariante1 = value;
					this.RaiseNotifyPropertyChanged("CategoriaVariante1");
				}
			}
		}

		private System.String mCategoriaVariante2;
		[DataMember][StringLen(10)]
		public System.String CategoriaVariante2 { 
		    get {
				return this.mCategoriaVariante2;
			}
			set {
				if(this.mCategoriaVariante2 != value) {
					this.RaiseNotifyPropertyChanging("CategoriaVariante2");
					this.mCategoriaVariante2 = value;
					this.RaiseNotifyPropertyChanged("CategoriaVariante2");
				}
			}
		}

		private System.String mCategoriaVariante3;
		[DataMember][StringLen(10)]
		public System.String CategoriaVariante3 { 
		    get {
				return this.mCategoriaVariante3;
			}
			set {
				if(this.mCategoriaVariante3 != value) {
					this.RaiseNotifyPropertyChanging("CategoriaVariante3");
					this.mCategoriaVariante3 = value;
					this.RaiseNotifyPropertyChanged("CategoriaVariante3");
				}
			}
		}

		private System.String mCategoriaVariante4;
		[DataMember][StringLen(10)]
		public System.String CategoriaVariante4 { 
		    get {
				return this.mCategoriaVariante4;
			}
			set {
				if(this.mCategoriaVariante4 != value) {
					this.RaiseNotifyPropertyChanging("CategoriaVariante4");
					this.mCategoriaVariante4 = value;
					this.RaiseNotifyPropertyChanged("CategoriaVariante4");
				}
			}
		}

		private System.String mCategoriaVariante5;
		[DataMember][StringLen(10)]
		public System.String CategoriaVariante5 { 
		    get {
				return this.mCategoriaVariante5;
			}
			set {
				if(this.mCategoriaVariante5 != value) {
					this.RaiseNotifyPropertyChanging("CategoriaVariante5");
					this.mCategoriaVariante5 = value;
					this.RaiseNotifyPropertyChanged("CategoriaVariante5");
				}
			}
		}

		/// <summary>
		/// Assigning the same TextItem instance again raises no notification, so edits made inside
		/// an already assigned TextItem are not announced through this property.
		/// </summary>
		private TextItem mArticoloLabel;
		[DataMember]
		public TextItem ArticoloLabel { 
		    get {
				return this.mArticoloLabel;
			}
			set {
				if(this.mArticoloLabel != value) {
					this.RaiseNotifyPropertyChanging("ArticoloLabel");
					this.mArticoloLabel = value;
					this.RaiseNotifyPropertyChanged("ArticoloLabel");
				}
			}
		}

		/// <summary>
		/// At the Filtri step this must not be null, empty or whitespace. It is compared with the
		/// other separators by ordinal, case-sensitive string equality.
		/// </summary>
		private System.String mSeparatore1;
		/// <summary>
		/// No StringLen is declared on any separator, unlike the article codes and the variant
		/// categories, so no attribute here limits a separator's length.
		/// </summary>
		[DataMember]
		public System.String Separatore1 { 
		    get {
				return this.mSeparatore1;
			}
			set {
				if(this.mSeparatore1 != value) {
					this.RaiseNotifyPropertyChanging("Separatore1");
					this.mSeparatore1 = value;
					this.RaiseNotifyPropertyChanged("Separatore1");
				}
			}
		}

		/// <summary>
		/// At the Filtri step, Parametro1 to Parametro5 must all differ from None and from each
		/// other. A duplicate is reported on the later parameter, never on the earlier one.
		/// </summary>
		private Enum.CategorieVarianteArticolo mParametro1;
		/// <summary>
		/// The setter and the validation compare enum values by their underlying value, so two
		/// parameters set to the same member always count as duplicates.
		/// </summary>
		[DataMember]
		public Enum.CategorieVarianteArticolo Parametro1 { 
		    get {
				return this.mParametro1;
			}
			set {
				if(this.mParametro1 != value) {
					this.RaiseNotifyPropertyChanging("Parametro1");
					this.mParametro1 = value;
					this.RaiseNotifyPropertyChanged("Parametro1");
				}
			}
		}

		/// <summary>
		/// At the Filtri step this must differ from Separatore1. A null or empty value passes,
		/// because it never equals a non-blank first separator. The same rule applies to
		/// Separatore3 to Separatore5.
		/// </summary>
		private System.String mSeparatore2;
		[DataMember]
		public System.String Separatore2 { 
		    get {
				return this.mSeparatore2;
			}
			set {
				if(this.mSeparatore2 != value) {
					this.RaiseNotifyPropertyChanging("Separatore2");
					this.mSeparatore2 = value;
					this.RaiseNotifyPropertyChanged("Separatore2");
				}
			}
		}

		/// <summary>
		/// The duplicate message for this value carries the literal member name Parametro2, as
		/// Parametro3 to Parametro5 do for theirs, so renaming the property leaves that message
		/// pointing at a name that no longer exists.
		/// </summary>
		private Enum.CategorieVarianteArticolo mParametro2;
		[DataMember]
		public Enum.CategorieVarianteArticolo Parametro2 { 
		    get {
				return this.mParametro2;
			}
			set {
				if(this.mParametro2 != value) {
					this.RaiseNotifyPropertyChanging("Parametro2");
					this.mParametro2 = value;
					this.RaiseNotifyPropertyChanged("Parametro2");
				}
			}
		}

		/// <summary>
		/// Trace: Separatore1, Separatore3 and Separatore4 all set to '-' yield one message,
		/// because all four comparisons sit in a single condition. With Separatore1 blank, none of
		/// the comparisons runs.
		/// </summary>
		private System.String mSeparatore3;
		[DataMember]
		public System.String Separatore3 { 
		    get {
				return this.mSeparatore3;
			}
			set {
				if(this.mSeparatore3 != value) {
					this.RaiseNotifyPropertyChanging("Separatore3");
					this.mSeparatore3 = value;
					this.RaiseNotifyPropertyChanged("Separatore3");
				}
			}
		}

		/// <summary>
		/// Trace with Parametro1 = A, Parametro2 = B and Parametro3 = B: only the third parameter
		/// is reported, because the second differs from the first.
		/// </summary>
		private Enum.CategorieVarianteArticolo mParametro3;
		[DataMember]
		public Enum.CategorieVarianteArticolo Parametro3 { 
		    get {
				return this.mParametro3;
			}
			set {
				if(this.mParametro3 != value) {
					this.RaiseNotifyPropertyChanging("Parametro3");
					this.mParametro3 = value;
					this.RaiseNotifyPropertyChanged("Parametro3");
				}
			}
		}

		/// <summary>
		/// Separatore4 is compared only with Separatore1 and never with Separatore2, Separatore3 or
		/// Separatore5, so '/' in both Separatore2 and Separatore4 passes.
		/// </summary>
		private System.String mSeparatore4;
		[DataMember]
		public System.String Separatore4 { 
		    get {
				return this.mSeparatore4;
			}
			set {
				if(this.mSeparatore4 != value) {
					this.RaiseNotifyPropertyChanging("Separatore4");
					this.mSeparatore4 = value;
					this.RaiseNotifyPropertyChanged("Separatore4");
				}
			}
		}

		/// <summary>
		/// If any of Parametro1 to Parametro5 is None, OnIsValid adds only the single
		/// missing-parameter message, and no duplicate check runs on this parameter or any other.
		/// </summary>
		private Enum.CategorieVarianteArticolo mParametro4;
		[DataMember]
		public Enum.CategorieVarianteArticolo Parametro4 { 
		    get {
				return this.mParametro4;
			}
			set {
				if(this.mParametro4 != value) {
					this.RaiseNotifyPropertyChanging("Parametro4");
					this.mParametro4 = value;
					this.RaiseNotifyPropertyChanged("Parametro4");
				}
			}
		}

		private System.String mSeparatore5;
		[DataMember]
		public System.String Separatore5 { 
		    get {
				return this.mSeparatore5;
			}
			set {
				if(this.mSeparatore5 != value) {
					this.RaiseNotifyPropertyChanging("Separatore5");
					this.mSeparatore5 = value;
					this.RaiseNotifyPropertyChanged("Separatore5");
				}
			}
		}

		/// <summary>
		/// Parametro5 is compared with all four earlier parameters, which makes it the widest of
		/// the duplicate checks. When all five hold the same non-None value, four duplicate
		/// messages result, one each for Parametro2 to Parametro5.
		/// </summary>
		private Enum.CategorieVarianteArticolo mParametro5;
		[DataMember]
		public Enum.CategorieVarianteArticolo Parametro5 { 
		    get {
				return this.mParametro5;
			}
			set {
				if(this.mParametro5 != value) {
					this.RaiseNotifyPropertyChanging("Parametro5");
					this.mParametro5 = value;
					this.RaiseNotifyPropertyChanged("Parametro5");
				}
			}
		}

		/// <summary>
		/// OnIsValid compares only Separatore2 to Separatore5 with the first separator, so this
		/// value takes no part in that check.
		/// </summary>
		private System.String mSeparatore6;
		[DataMember]
		public System.String Separatore6 { 
		    get {
				return this.mSeparatore6;
			}
			set {
				if(this.mSeparatore6 != value) {
					this.RaiseNotifyPropertyChanging("Separatore6");
					this.mSeparatore6 = value;
					this.RaiseNotifyPropertyChanged("Separatore6");
				}
			}
		}

		/// <summary>
		/// The Filtri checks in OnIsValid do not read this flag, so setting it leaves their outcome
		/// unchanged.
		/// </summary>
		private System.Boolean mWarningBloccanti;
		[DataMember]
		public System.Boolean WarningBloccanti { 
		    get {
				return this.mWarningBloccanti;
			}
			set {
				if(this.mWarningBloccanti != value) {
					this.RaiseNotifyPropertyChanging("WarningBloccanti");
					this.mWarningBloccanti = value;
					this.RaiseNotifyPropertyChanged("WarningBloccanti");
				}
			}
		}

		private Enum.TipoDefinizioneDescrizione mTipoDefinizioneDescrizione;
		[DataMember]
		public Enum.TipoDefinizioneDescrizione TipoDefinizioneDescrizione { 
		    get {
				return this.mTipoDefinizioneDescrizione;
			}
			set {
				if(this.mTipoDefinizioneDescrizione != value) {
					this.RaiseNotifyPropertyChanging("TipoDefinizioneDescrizione");
					this.mTipoDefinizioneDescrizione = value;
					this.RaiseNotifyPropertyChanged("TipoDefinizioneDescrizione");
				}
			}
		}

		/// <summary>
		/// TipoListinoGenerazioneArticoli is a different enum from the one used by the Parametro
		/// fields, so its values cannot be compared with theirs without a cast.
		/// </summary>
		private Enum.TipoListinoGenerazioneArticoli mTipoListino;
		[DataMember]
		public Enum.TipoListinoGenerazioneArticoli TipoListino { 
		    get {
				return this.mTipoListino;
			}
			set {
				if(this.mTipoListino != value) {
					this.RaiseNotifyPropertyChanging("TipoListino");
					this.mTipoListino = value;
					this.RaiseNotifyPropertyChanged("TipoListino");
				}
			}
		}

		/// <summary>
		/// Left at DateTime.MinValue unless assigned. The same holds for the other listino and
		/// promozione dates below.
		/// </summary>
		private System.DateTime mDataInizioValiditaListino;
		[DataMember]
		public System.DateTime DataInizioValiditaListino { 
		    get {
				return this.mDataInizioValiditaListino;
			}
			set {
				if(this.mDataInizioValiditaListino != value) {
					this.RaiseNotifyPropertyChanging("DataInizioValiditaListino");
					this.mDataInizioValiditaListino = value;
					this.RaiseNotifyPropertyChanged("DataInizioValiditaListino");
				}
			}
		}

		/// <summary>
		/// The setter compares only with this field's own previous value and is independent of
		/// DataInizioValiditaListino. DateTime's != compares ticks and ignores Kind, so the same
		/// instant given with a different Kind raises nothing.
		/// </summary>
		private System.DateTime mDataFineValiditaListino;
		[DataMember]
		public System.DateTime DataFineValiditaListino { 
		    get {
				return this.mDataFineValiditaListino;
			}
			set {
				if(this.mDataFineValiditaListino != value) {
					this.RaiseNotifyPropertyChanging("DataFineValiditaListino");
					this.mDataFineValiditaListino = value;
					this.RaiseNotifyPropertyChanged("DataFineValiditaListino");
				}
			}
		}

		/// <summary>
		/// The setters keep this flag and the promotion dates independent: toggling
		/// EreditaPromozioni changes neither DataInizioValiditaPromozione nor
		/// DataFineValiditaPromozione.
		/// </summary>
		private System.Boolean mEreditaPromozioni;
		[DataMember]
		public System.Boolean EreditaPromozioni { 
		    get {
				return this.mEreditaPromozioni;
			}
			set {
				if(this.mEreditaPromozioni != value) {
					this.RaiseNotifyPropertyChanging("EreditaPromozioni");
					this.mEreditaPromozioni = value;
					this.RaiseNotifyPropertyChanged("EreditaPromozioni");
				}
			}
		}

		private System.DateTime mDataInizioValiditaPromozione;
		[DataMember]
		public System.DateTime DataInizioValiditaPromozione { 
		    get {
				return this.mDataInizioValiditaPromozione;
			}
			set {
				if(this.mDataInizioValiditaPromozione != value) {
					this.RaiseNotifyPropertyChanging("DataInizioValiditaPromozione");
					this.mDataInizioValiditaPromozione = value;
					this.RaiseNotifyPropertyChanged("DataInizioValiditaPromozione");
				}
			}
		}

		private System.DateTime mDataFineValiditaPromozione;
		[DataMember]
		public System.DateTime DataFineValiditaPromozione { 
		    get {
				return this.mDataFineValiditaPromozione;
			}
			set {
				if(this.mDataFineValiditaPromozione != value) {
					this.RaiseNotifyPropertyChanging("DataFineValiditaPromozione");
					this.mDataFineValiditaPromozione = value;
					this.RaiseNotifyPropertyChanged("DataFineValiditaPromozione");
				}
			}
		}

		/// <summary>
		/// Reassigning the same TempTable instance raises nothing, so rows added to or removed from
		/// a table that is already assigned are not signalled through this property.
		/// </summary>
		private TempTable mRigheSelezioneGenerazioneCodiciArticolo;
		[DataMember]
		public TempTable RigheSelezioneGenerazioneCodiciArticolo { 
		    get {
				return this.mRigheSelezioneGenerazioneCodiciArticolo;
			}
			set {
				if(this.mRigheSelezioneGenerazioneCodiciArticolo != value) {
					this.RaiseNotifyPropertyChanging("RigheSelezioneGenerazioneCodiciArticolo");
					this.mRigheSelezioneGenerazioneCodiciArticolo = value;
					this.RaiseNotifyPropertyChanged("RigheSelezioneGenerazioneCodiciArticolo");
				}
			}
		}

		private TempTable mRigheSimulazioneGenerazioneCodiciArticolo;
		[DataMember]
		public TempTable RigheSimulazioneGenerazioneCodiciArticolo { 
		    get {
				return this.mRigheSimulazioneGenerazioneCodiciArticolo;
			}
			set {
				if(this.mRigheSimulazioneGenerazioneCodiciArticolo != value) {
					this.RaiseNotifyPropertyChanging("RigheSimulazioneGenerazioneCodiciArticolo");
					this.mRigheSimulazioneGenerazioneCodiciArticolo = value;
					this.RaiseNotifyPropertyChanged("RigheSimulazioneGenerazioneCodiciArticolo");
				}
			}
		}

		/// <summary>
		/// The Esito and ListaControllo pairs mix types: the positive members are TempTable and
		/// their negative counterparts are TempTable1N, so code that handles one pair cannot assume
		/// both sides share a type.
		/// </summary>
		private TempTable mEsitoPositivo;
		[DataMember]
		public TempTable EsitoPositivo { 
		    get {
				return this.mEsitoPositivo;
			}
			set {
				if(this.mEsitoPositivo != value) {
					this.RaiseNotifyPropertyChanging("EsitoPositivo");
					this.mEsitoPositivo = value;
					this.RaiseNotifyPropertyChanged("EsitoPositivo");
				}
			}
		}

		/// <summary>
		/// This member has no [DataMember], so DataContractSerializer neither writes nor reads it,
		/// and it does not travel with the entity. ListaControlloPositivo is in the same position.
		/// </summary>
		private TempTable1N mEsitoNegativo;
		public TempTable1N EsitoNegativo { 
		    get {
				return this.mEsitoNegativo;
			}
			set {
				if(this.mEsitoNegativo != value) {
					this.RaiseNotifyPropertyChanging("EsitoNegativo");
					this.mEsitoNegativo = value;
					this.RaiseNotifyPropertyChanged("EsitoNegativo");
				}
			}
		}

		private TempTable mListaControlloPositivo;
		public TempTable ListaControlloPositivo { 
		    get {
				return this.mListaControlloPositivo;
			}
			set {
				if(this.mListaControlloPositivo != value) {
					this.RaiseNotifyPropertyChanging("ListaControlloPositivo");
					this.mListaControlloPositivo = value;
					this.RaiseNotifyPropertyChanged("ListaControlloPositivo");
				}
			}
		}

		/// <summary>
		/// Unlike ListaControlloPositivo, this list carries [DataMember] and is serialized with the
		/// entity.
		/// </summary>
		private TempTable1N mListaControlloNegativo;
		[DataMember]
		public TempTable1N ListaControlloNegativo { 
		    get {
				return this.mListaControlloNegativo;
			}
			set {
				if(this.mListaControlloNegativo != value) {
					this.RaiseNotifyPropertyChanging("ListaControlloNegativo");
					this.mListaControlloNegativo = value;
					// Changed is raised after the new list is stored, so a handler that reads
					// ListaControlloNegativo gets the value just assigned, including null.
					this.RaiseNotifyPropertyChanged("ListaControlloNegativo");
				}
			}
		}
	}
}
