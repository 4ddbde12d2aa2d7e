/*
 * Holds the state of a multi-step wizard: range filters on articles, quote numbers and dates,
 * settings for numbering classes, properties and VAT code, operation flags, and TempTable results
 * for the simulation, check lists and outcome. Field-backed setters compare old and new values and
 * wrap each real write in a Changing/Changed pair, while attributes mark serialization, default
 * dates and parameter groups. GetEntityStates names six steps, and OnIsValid checks one of them
 * against GeneraDocumento. SetOperazioniDocumenti copies flags from an OperazioniDocumenti value
 * into the notifying properties, and GeneraElencoIdDocDaStampare turns a list of documents into a
 * comma-separated id string.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pellarex.Vendite
{
    /// <summary>
    /// Wizard entity holding the filters, settings, simulation, check lists and results. Every
    /// field-backed property raises Changing before and Changed after a real change of value.
    /// </summary>
    [DataContract(Namespace = "http://www.vendor.example/entity")]
    public class GenerazioneOrdiniFatturazionePreventiviEntity : AbstractWizardEntity
    {

        /// <summary>
        /// The auto-implemented properties from here to OperazioniDocumenti, and DatiModificabili,
        /// raise no Changing or Changed notifications, unlike the field-backed properties below.
        /// </summary>
        [DataMember]
        public bool AbilitaGestioneDateValidita { get; set; }

        /// <summary>
        /// This is a plain string with no initializer, so it reads null until something assigns it,
        /// not an empty string.
        /// </summary>
        [DataMember]
        public string TabellaSelezioni { get; set; }

        /// <summary>
        /// This also starts null, and no length limit or parameter group is declared for it.
        /// </summary>
        [DataMember]
        public string DatiCreazioneDocumentoGenerazioneOrdiniFatturazionePreventivi { get; set; }

        /// <summary>
        /// The list has no initializer, so it is null until a caller assigns one; adding items
        /// before that throws a NullReferenceException.
        /// </summary>
        [DataMember]
        public List<FormatInfoDocumenti> ListaFormatInfo { get; set; }

        /// <summary>
        /// This starts null. It holds text, while GeneraElencoIdDocDaStampare returns its
        /// comma-separated string to the caller without writing it here.
        /// </summary>
        [DataMember]
        public string ElencoIdDocGenerati { get; set; }

        /// <summary>
        /// This is the same element type that GeneraElencoIdDocDaStampare accepts. Like the other
        /// auto lists it starts null, and that method throws if it is given null.
        /// </summary>
        [DataMember]
		public List<ElencoDocumentiDaStampare> ElencoIdDocDaStampare { get; set; }

        /// <summary>
        /// A short holds values from -32768 to 32767 and defaults to 0; no range check is made on
        /// assignment.
        /// </summary>
        [DataMember]
        public short NumeroSconti { get; set; }

        /// <summary>
        /// Assigning this value alone changes none of NumeraDocumento, RegistraDocumento or
        /// StampaDocumento. To copy its flags into those notifying properties, pass it to
        /// SetOperazioniDocumenti.
        /// </summary>
        [DataMember]
        public OperazioniDocumenti OperazioniDocumenti { get; set; }

        #region Members

        /// <summary>
        /// These backing fields are written only through their property setters here. Any direct
        /// write to one of them from inside the class would skip the Changing/Changed pair that
        /// listeners rely on.
        /// </summary>
        private string mArticoloDa;
        private string mArticoloA;
        private string mDescrizione;
        private string mNumeroPreventivoDa;
        private string mNumeroPreventivoA;
        /// <summary>
        /// DateTime fields start at default(DateTime), which is DateTime.MinValue. The DynamicDate
        /// attribute on a property does not assign its field anywhere in this class.
        /// </summary>
        private DateTime mDataRegistrazioneDa;
        private DateTime mDataRegistrazioneA;
        private DateTime mDataPrevistaConsegnaDa;
        private DateTime mDataPrevistaConsegnaA;
        private string mClassePreventivo;
        private string mCondizionePagamento;
        /// <summary>
        /// The field starts at 0, so an entity nobody has set reports IdAnagrafica 0.
        /// </summary>
        private int mIdAnagrafica;
        private string mCategoriaCliente;
        private string mCausaleAnalitica;
        private string mCommessa;
        private string mSottocommessa;
        private string mProprietaOrdineFatturazioneNonIvato;
        private string mProprietaOrdineFatturazioneIvato;
        private string mClasseNumerazioneNonIvato;
        private string mClasseNumerazioneIvato;
        private DateTime mDataDocumento;
        private DateTime mDataRegistrazione;
        private string mAliquotaIvaDefault;
        /// <summary>
        /// The five operation flags start false. While the wizard is in "Impostazioni", OnIsValid
        /// therefore reports an error until GeneraDocumento is set to true.
        /// </summary>
        private bool mGeneraDocumento;
        private bool mNumeraDocumento;
        private bool mRegistraDocumento;
        private bool mStampaDocumento;
        private bool mWarningBloccanti;
        private bool mIncludiClienteFidoBloccato;
        /// <summary>
        /// These three input values are marked NoTemplate. Of them, only DataDocumentoInput is a
        /// DataMember.
        /// </summary>
        private DateTime mDataDocumentoInput;
        private string mClasseNumerazioneInput;
        private string mProprietaInput;
        /// <summary>
        /// The table fields start null. Because their setters compare by reference, assigning null
        /// to a null table raises no notification.
        /// </summary>
        private TempTable1N mTabellaPreventivi;
        private TempTable1N mSimulazione;
        private TempTable mListaControlloPositivo;
        private TempTable1N mListaControlloNegativo;
        /// <summary>
        /// This bool is separate from the two check-list tables and from the "ListaControllo" state
        /// name, and it is compared by value.
        /// </summary>
        private bool mListaControllo;
        private TempTable mEsitoPositivo;
        private TempTable1N mEsitoNegativo;

        #endregion

        #region Public properties

        /// <summary>
        /// The setters do not enforce StringLen; a longer value is stored as given.
        /// </summary>
        [DataMember]
        [StringLen(50)]
        public string ArticoloDa
		{
			// The getter returns the field directly with no default substitution, so it can return
			// null.
			get
			{
                return this.mArticoloDa;
            }
			set
			{
                // String != compares by value, so assigning an equal string raises no
                // notification. Changing is raised before the field is written, so its handlers
                // still read the old value.
                if (this.mArticoloDa != value)
				{
                    this.RaiseNotifyPropertyChanging("ArticoloDa");
                    this.mArticoloDa = value;
                    this.RaiseNotifyPropertyChanged("ArticoloDa");
                }
            }
        }

        /// <summary>
        /// This is the upper bound paired with ArticoloDa. Neither setter compares the two bounds,
        /// so a reversed range such as Da "Z" and A "A" is stored as given.
        /// </summary>
        [DataMember]
        [StringLen(50)]
        public string ArticoloA
        {
            get
            {
                return this.mArticoloA;
            }
            set
            {
                if (this.mArticoloA != value)
                {
                    // Raising Changing before the write and Changed after it lets listeners see
                    // the old value first and then the new one.
                    this.RaiseNotifyPropertyChanging("ArticoloA");
                    this.mArticoloA = value;
                    this.RaiseNotifyPropertyChanged("ArticoloA");
                }
            }
        }

        /// <summary>
        /// Descrizione allows up to 1024 characters, where the other string limits in this class
        /// are 50 or 10. It sits in the "Impostazioni" parameter group.
        /// </summary>
        [DataMember]
        [StringLen(1024)]
        [DataParameter(Group = "Impostazioni")]
        public string Descrizione
        {
            get
            {
                return this.mDescrizione;
            }
            set
            {
                if (this.mDescrizione != value)
                {
                    this.RaiseNotifyPropertyChanging("Descrizione");
                    this.mDescrizione = value;
                    this.RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        /// <summary>
        /// Unlike the article bounds, the quote-number bounds declare no StringLen and no parameter
        /// group.
        /// </summary>
        [DataMember]
        public string NumeroPreventivoDa
        {
            get
            {
                return this.mNumeroPreventivoDa;
            }
            set
            {
                if (this.mNumeroPreventivoDa != value)
                {
                    this.RaiseNotifyPropertyChanging("NumeroPreventivoDa");
                    this.mNumeroPreventivoDa = value;
                    this.RaiseNotifyPropertyChanged("NumeroPreventivoDa");
                }
            }
        }

        [DataMember]
        public string NumeroPreventivoA
        {
            get
            {
                return this.mNumeroPreventivoA;
            }
            set
            {
                if (this.mNumeroPreventivoA != value)
                {
                    this.RaiseNotifyPropertyChanging("NumeroPreventivoA");
                    this.mNumeroPreventivoA = value;
                    this.RaiseNotifyPropertyChanged("NumeroPreventivoA");
                }
            }
        }

        /// <summary>
        /// Defaults to MinDate while DataRegistrazioneA defaults to MaxDate, so the
        /// registration-date range starts as wide as those two values allow.
        /// </summary>
        [DataMember]
        [DynamicDate(DefaultValue = DynamicDateValues.MinDate)]
        [DataParameter(Group = "Impostazioni")]
        public DateTime DataRegistrazioneDa
        {
            get
            {
                return this.mDataRegistrazioneDa;
            }
            set
            {
                // DateTime != compares ticks only and ignores Kind. Assigning the same instant
                // with a different Kind raises nothing and keeps the stored Kind, while a value
                // that differs only in time of day does notify.
                if (this.mDataRegistrazioneDa != value)
                {
                    this.RaiseNotifyPropertyChanging("DataRegistrazioneDa");
                    this.mDataRegistrazioneDa = value;
                    this.RaiseNotifyPropertyChanged("DataRegistrazioneDa");
                }
            }
        }

        [DataMember]
        [DynamicDate(DefaultValue = DynamicDateValues.MaxDate)]
        [DataParameter(Group = "Impostazioni")]
        public DateTime DataRegistrazioneA
        {
            get
            {
                return this.mDataRegistrazioneA;
            }
            set
            {
                // Nothing checks that this upper bound is not earlier than DataRegistrazioneDa, so
                // an inverted range is kept as assigned.
                if (this.mDataRegistrazioneA != value)
                {
                    this.RaiseNotifyPropertyChanging("DataRegistrazioneA");
                    this.mDataRegistrazioneA = value;
                    this.RaiseNotifyPropertyChanged("DataRegistrazioneA");
                }
            }
        }

        /// <summary>
        /// Both delivery-date bounds default to Today, so by default the range covers a single day.
        /// </summary>
        [DataMember]
        [DynamicDate(DefaultValue = DynamicDateValues.AppDate)]
        [DataParameter(Group = "Impostazioni")]
        public DateTime DataPrevistaConsegnaDa
        {
            get
            {
                return this.mDataPrevistaConsegnaDa;
            }
            set
            {
                // Because both delivery bounds default to the same day, a caller who widens the
                // range has to move one bound or both. Each bound notifies on its own, so moving
                // both raises two Changing/Changed pairs.
                if (this.mDataPrevistaConsegnaDa != value)
                {
                    this.RaiseNotifyPropertyChanging("DataPrevistaConsegnaDa");
                    this.mDataPrevistaConsegnaDa = value;
                    this.RaiseNotifyPropertyChanged("DataPrevistaConsegnaDa");
                }
            }
        }

        [DataMember]
        [DynamicDate(DefaultValue = DynamicDateValues.AppDate)]
        [DataParameter(Group = "Impostazioni")]
        public DateTime DataPrevistaConsegnaA
        {
            get
            {
                return this.mDataPrevistaConsegnaA;
            }
            set
            {
                if (this.mDataPrevistaConsegnaA != value)
                {
                    this.RaiseNotifyPropertyChanging("DataPrevistaConsegnaA");
                    this.mDataPrevistaConsegnaA = value;
                    this.RaiseNotifyPropertyChanged("DataPrevistaConsegnaA");
                }
            }
        }

        /// <summary>
        /// ClassePreventivo and CondizionePagamento both allow up to 10 characters and belong to
        /// the "Impostazioni" group.
        /// </summary>
        [DataMember]
        [StringLen(10)]
        [DataParameter(Group = "Impostazioni")]
        public string ClassePreventivo
        {
            get
            {
                return this.mClassePreventivo;
            }
            set
            {
                if (this.mClassePreventivo != value)
                {
                    this.RaiseNotifyPropertyChanging("ClassePreventivo");
                    this.mClassePreventivo = value;
                    this.RaiseNotifyPropertyChanged("ClassePreventivo");
                }
            }
        }

        [DataMember]
        [StringLen(10)]
        [DataParameter(Group = "Impostazioni")]
        public string CondizionePagamento
        {
            get
            {
                return this.mCondizionePagamento;
            }
            set
            {
                if (this.mCondizionePagamento != value)
                {
                    this.RaiseNotifyPropertyChanging("CondizionePagamento");
                    this.mCondizionePagamento = value;
                    this.RaiseNotifyPropertyChanged("CondizionePagamento");
                }
            }
        }

        /// <summary>
        /// The int comparison means that setting 0 on a fresh entity raises nothing, because the
        /// field already holds 0.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Impostazioni")]
        public int IdAnagrafica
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
        /// CategoriaCliente is in the "Impostazioni" group but declares no StringLen, unlike
        /// ClassePreventivo.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Impostazioni")]
        public string CategoriaCliente
        {
            get
            {
                return this.mCategoriaCliente;
            }
            set
            {
                if (this.mCategoriaCliente != value)
                {
                    this.RaiseNotifyPropertyChanging("CategoriaCliente");
                    this.mCategoriaCliente = value;
                    this.RaiseNotifyPropertyChanged("CategoriaCliente");
                }
            }
        }

        /// <summary>
        /// CausaleAnalitica carries no DataParameter, so it is not in the "Impostazioni" group,
        /// although it is still a DataMember.
        /// </summary>
        [DataMember]
        public string CausaleAnalitica
        {
            get
            {
                return this.mCausaleAnalitica;
            }
            set
            {
                if (this.mCausaleAnalitica != value)
                {
                    this.RaiseNotifyPropertyChanging("CausaleAnalitica");
                    this.mCausaleAnalitica = value;
                    this.RaiseNotifyPropertyChanged("CausaleAnalitica");
                }
            }
        }

        /// <summary>
        /// Commessa is in the "Impostazioni" group, while Sottocommessa below is not; only Commessa
        /// is marked as a parameter.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Impostazioni")]
        public string Commessa
        {
            get
            {
                return this.mCommessa;
            }
            set
            {
                if (this.mCommessa != value)
                {
                    this.RaiseNotifyPropertyChanging("Commessa");
                    this.mCommessa = value;
                    this.RaiseNotifyPropertyChanged("Commessa");
                }
            }
        }

        [DataMember]
        public string Sottocommessa
        {
            get
            {
                return this.mSottocommessa;
            }
            set
            {
                if (this.mSottocommessa != value)
                {
                    this.RaiseNotifyPropertyChanging("Sottocommessa");
                    this.mSottocommessa = value;
                    this.RaiseNotifyPropertyChanged("Sottocommessa");
                }
            }
        }

        /// <summary>
        /// The "NonIvato" and "Ivato" pairs of property and numbering class are independent fields.
        /// Setting one never changes its counterpart, and each allows up to 10 characters.
        /// </summary>
        [DataMember]
        [StringLen(10)]
        public string ProprietaOrdineFatturazioneNonIvato
        {
            get
            {
                return this.mProprietaOrdineFatturazioneNonIvato;
            }
            set
            {
                if (this.mProprietaOrdineFatturazioneNonIvato != value)
                {
                    this.RaiseNotifyPropertyChanging("ProprietaOrdineFatturazioneNonIvato");
                    this.mProprietaOrdineFatturazioneNonIvato = value;
                    this.RaiseNotifyPropertyChanged("ProprietaOrdineFatturazioneNonIvato");
                }
            }
        }

        [DataMember]
        [StringLen(10)]
        public string ProprietaOrdineFatturazioneIvato
        {
            get
            {
                return this.mProprietaOrdineFatturazioneIvato;
            }
            set
            {
                if (this.mProprietaOrdineFatturazioneIvato != value)
                {
                    this.RaiseNotifyPropertyChanging("ProprietaOrdineFatturazioneIvato");
                    this.mProprietaOrdineFatturazioneIvato = value;
                    this.RaiseNotifyPropertyChanged("ProprietaOrdineFatturazioneIvato");
                }
            }
        }

        [DataMember]
        [StringLen(10)]
        public string ClasseNumerazioneNonIvato
        {
            get
            {
                return this.mClasseNumerazioneNonIvato;
            }
            set
            {
                if (this.mClasseNumerazioneNonIvato != value)
                {
                    this.RaiseNotifyPropertyChanging("ClasseNumerazioneNonIvato");
                    this.mClasseNumerazioneNonIvato = value;
                    this.RaiseNotifyPropertyChanged("ClasseNumerazioneNonIvato");
                }
            }
        }

        [DataMember]
        [StringLen(10)]
        public string ClasseNumerazioneIvato
        {
            get
            {
                return this.mClasseNumerazioneIvato;
            }
            set
            {
                if (this.mClasseNumerazioneIvato != value)
                {
                    this.RaiseNotifyPropertyChanging("ClasseNumerazioneIvato");
                    this.mClasseNumerazioneIvato = value;
                    this.RaiseNotifyPropertyChanged("ClasseNumerazioneIvato");
                }
            }
        }

        /// <summary>
        /// DataDocumento and DataRegistrazione are declared with the AppDate default, the same as
        /// the delivery bounds, and neither is in a parameter group.
        /// </summary>
        [DataMember]
        [DynamicDate(DefaultValue = DynamicDateValues.AppDate)]
        public DateTime DataDocumento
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

        [DataMember]
        [DynamicDate(DefaultValue = DynamicDateValues.AppDate)]
        public DateTime DataRegistrazione
        {
            get
            {
                return this.mDataRegistrazione;
            }
            set
            {
                if (this.mDataRegistrazione != value)
                {
                    this.RaiseNotifyPropertyChanging("DataRegistrazione");
                    this.mDataRegistrazione = value;
                    this.RaiseNotifyPropertyChanged("DataRegistrazione");
                }
            }
        }

        /// <summary>
        /// The default VAT code is a 10-character string with no parameter group. Its setter
        /// compares by value like the other strings.
        /// </summary>
        [DataMember]
        [StringLen(10)]
        public string AliquotaIvaDefault
        {
            get
            {
                return this.mAliquotaIvaDefault;
            }
            set
            {
                if (this.mAliquotaIvaDefault != value)
                {
                    this.RaiseNotifyPropertyChanging("AliquotaIvaDefault");
                    this.mAliquotaIvaDefault = value;
                    this.RaiseNotifyPropertyChanged("AliquotaIvaDefault");
                }
            }
        }

        /// <summary>
        /// OnIsValid reads this flag and no other operation flag. While the state is
        /// "Impostazioni", setting it to false makes validation add an error.
        /// </summary>
        [DataMember]
        public bool GeneraDocumento
        {
            get
            {
                return this.mGeneraDocumento;
            }
            set
            {
                if (this.mGeneraDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("GeneraDocumento");
                    this.mGeneraDocumento = value;
                    this.RaiseNotifyPropertyChanged("GeneraDocumento");
                }
            }
        }

        /// <summary>
        /// NumeraDocumento, RegistraDocumento and WarningBloccanti are the only flags in the
        /// "Selezioni" parameter group; GeneraDocumento and StampaDocumento carry no DataParameter.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Selezioni", Name="")]
        public bool NumeraDocumento
        {
            get
            {
                return this.mNumeraDocumento;
            }
            set
            {
                if (this.mNumeraDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("NumeraDocumento");
                    this.mNumeraDocumento = value;
                    this.RaiseNotifyPropertyChanged("NumeraDocumento");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Selezioni", Name = "")]
        public bool RegistraDocumento
        {
            get
            {
                return this.mRegistraDocumento;
            }
            set
            {
                if (this.mRegistraDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("RegistraDocumento");
                    this.mRegistraDocumento = value;
                    this.RaiseNotifyPropertyChanged("RegistraDocumento");
                }
            }
        }

        /// <summary>
        /// StampaDocumento is a DataMember without a DataParameter, and SetOperazioniDocumenti
        /// writes it along with NumeraDocumento and RegistraDocumento.
        /// </summary>
        [DataMember]
        public bool StampaDocumento
        {
            get
            {
                return this.mStampaDocumento;
            }
            set
            {
                if (this.mStampaDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("StampaDocumento");
                    this.mStampaDocumento = value;
                    this.RaiseNotifyPropertyChanged("StampaDocumento");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Selezioni", Name = "")]
        public bool WarningBloccanti
        {
            get
            {
                return this.mWarningBloccanti;
            }
            set
            {
                if (this.mWarningBloccanti != value)
                {
                    this.RaiseNotifyPropertyChanging("WarningBloccanti");
                    this.mWarningBloccanti = value;
                    this.RaiseNotifyPropertyChanged("WarningBloccanti");
                }
            }
        }

        /// <summary>
        /// This flag starts false and has no parameter group; nothing in this class reads it.
        /// </summary>
        [DataMember]
        public bool IncludiClienteFidoBloccato
        {
            get
            {
                return this.mIncludiClienteFidoBloccato;
            }
            set
            {
                if (this.mIncludiClienteFidoBloccato != value)
                {
                    this.RaiseNotifyPropertyChanging("IncludiClienteFidoBloccato");
                    this.mIncludiClienteFidoBloccato = value;
                    this.RaiseNotifyPropertyChanged("IncludiClienteFidoBloccato");
                }
            }
        }

        /// <summary>
        /// DataDocumentoInput has no DynamicDate default, so it stays at DateTime.MinValue until it
        /// is assigned.
        /// </summary>
        [DataMember]
        [NoTemplate]
        public DateTime DataDocumentoInput
        {
            get
            {
                return this.mDataDocumentoInput;
            }
            set
            {
                if (this.mDataDocumentoInput != value)
                {
                    this.RaiseNotifyPropertyChanging("DataDocumentoInput");
                    this.mDataDocumentoInput = value;
                    this.RaiseNotifyPropertyChanged("DataDocumentoInput");
                }
            }
        }

        /// <summary>
        /// Without DataMember, this value and ProprietaInput are not carried by DataContract
        /// serialization, unlike DataDocumentoInput.
        /// </summary>
        [NoTemplate]
        [StringLen(10)]
        public string ClasseNumerazioneInput
        {
            get
            {
                return this.mClasseNumerazioneInput;
            }
            set
            {
                if (this.mClasseNumerazioneInput != value)
                {
                    this.RaiseNotifyPropertyChanging("ClasseNumerazioneInput");
                    this.mClasseNumerazioneInput = value;
                    this.RaiseNotifyPropertyChanged("ClasseNumerazioneInput");
                }
            }
        }

        [NoTemplate]
        [StringLen(10)]
        public string ProprietaInput
        {
            get
            {
                return this.mProprietaInput;
            }
            set
            {
                if (this.mProprietaInput != value)
                {
                    this.RaiseNotifyPropertyChanging("ProprietaInput");
                    this.mProprietaInput = value;
                    this.RaiseNotifyPropertyChanged("ProprietaInput");
                }
            }
        }

        /// <summary>
        /// Replacing the table instance raises one Changing/Changed pair. Listeners that hold the
        /// old instance keep their reference to it.
        /// </summary>
        [DataMember]
        public TempTable1N TabellaPreventivi
        {
            get
            {
                return this.mTabellaPreventivi;
            }
            set
            {
                // Tables are compared by reference, not by content: assigning another instance
                // with the same rows still notifies, and changing the rows of the current instance
                // raises nothing.
                if (!object.ReferenceEquals(this.mTabellaPreventivi, value))
                {
                    this.RaiseNotifyPropertyChanging("TabellaPreventivi");
                    this.mTabellaPreventivi = value;
                    this.RaiseNotifyPropertyChanged("TabellaPreventivi");
                }
            }
        }

        /// <summary>
        /// The simulation table follows the same reference rule: assigning the instance it already
        /// holds raises nothing.
        /// </summary>
        [DataMember]
        public TempTable1N Simulazione
        {
            get
            {
                return this.mSimulazione;
            }
            set
            {
                if (!object.ReferenceEquals(this.mSimulazione, value))
                {
                    this.RaiseNotifyPropertyChanging("Simulazione");
                    this.mSimulazione = value;
                    this.RaiseNotifyPropertyChanged("Simulazione");
                }
            }
        }

        /// <summary>
        /// The positive check list and the positive outcome are TempTable, while their negative
        /// counterparts and the other two tables are TempTable1N. Code that handles them has to
        /// keep the two table types apart.
        /// </summary>
        [DataMember]
        public TempTable ListaControlloPositivo
        {
            get
            {
                return this.mListaControlloPositivo;
            }
            set
            {
                if (!object.ReferenceEquals(this.mListaControlloPositivo, value))
                {
                    this.RaiseNotifyPropertyChanging("ListaControlloPositivo");
                    this.mListaControlloPositivo = value;
                    this.RaiseNotifyPropertyChanged("ListaControlloPositivo");
                }
            }
        }

        [DataMember]
        public TempTable1N ListaControlloNegativo
        {
            get
            {
                return this.mListaControlloNegativo;
            }
            set
            {
                if (!object.ReferenceEquals(this.mListaControlloNegativo, value))
                {
                    this.RaiseNotifyPropertyChanging("ListaControlloNegativo");
                    this.mListaControlloNegativo = value;
                    this.RaiseNotifyPropertyChanged("ListaControlloNegativo");
                }
            }
        }

        /// <summary>
        /// This is a value-compared bool, so repeated assignments of the same value raise nothing.
        /// </summary>
        [DataMember]
        public bool ListaControllo
        {
            get
            {
                return this.mListaControllo;
            }
            set
            {
                if (this.mListaControllo != value)
                {
                    this.RaiseNotifyPropertyChanging("ListaControllo");
                    this.mListaControllo = value;
                    this.RaiseNotifyPropertyChanged("ListaControllo");
                }
            }
        }

        [DataMember]
        public TempTable EsitoPositivo
        {
            get
            {
                return this.mEsitoPositivo;
            }
            set
            {
                // Setting EsitoPositivo does not touch EsitoNegativo. Each outcome table is
                // replaced and notified on its own.
                if (!object.ReferenceEquals(this.mEsitoPositivo, value))
                {
                    this.RaiseNotifyPropertyChanging("EsitoPositivo");
                    this.mEsitoPositivo = value;
                    this.RaiseNotifyPropertyChanged("EsitoPositivo");
                }
            }
        }

        [DataMember]
        public TempTable1N EsitoNegativo
        {
            get
            {
                return this.mEsitoNegativo;
            }
            set
            {
                if (!object.ReferenceEquals(this.mEsitoNegativo, value))
                {
                    this.RaiseNotifyPropertyChanging("EsitoNegativo");
                    this.mEsitoNegativo = value;
                    this.RaiseNotifyPropertyChanged("EsitoNegativo");
                }
            }
        }

        /// <summary>
        /// This list is an auto property, starts null and raises no notification when it is
        /// replaced or when its items change.
        /// </summary>
        [DataMember]
        public List<GenerazioneOrdiniFatturazionePreventiviDatiModificabili> DatiModificabili { get; set; }

        #endregion

        #region Protected methods

        /// <summary>
        /// Returns the names of states related to this entity.
        /// </summary>
        /// <returns>
        /// A list of string containing the names of the states. 
        /// </returns> 
        protected override List<string> GetEntityStates()
        {
            // OnIsValid compares CurrentState against these literals, so renaming a state here
            // without changing that comparison silently turns its check off.
            return new List<string>(new string[] { "Filtri", "Impostazioni", "Selezione", "Simulazione", "ListaControllo", "Esito" });
        }
        #endregion

        #region Protected methods

        /// <summary>
        /// Occurs when the entity validity is checked.
        /// </summary>
        /// <param name="messageList">The list of error and warning messages returned by IsValid</param>
        protected override void OnIsValid(MessageList messageList)
        {
            // Base validation runs first, so its messages precede the one added here in the same
            // list.
            base.OnIsValid(messageList);

            // The check runs only while the wizard is in the "Impostazioni" state, and only
            // GeneraDocumento counts as a chosen operation: numbering, registering or printing
            // alone still fails. This literal must match the name returned by GetEntityStates.
            if (this.CurrentState == "Impostazioni" && !GeneraDocumento)
            {
                // At most one message is added per call. When the state is "Impostazioni" and
                // GeneraDocumento is true, only the base messages remain.
                messageList.Add(new MessageItem("Non è stata selezionata nessuna operazione", -1, MessageType.Error));
            }
        }

        /// <summary>
        /// Copies only the numbering, registering and printing flags; GeneraDocumento and the
        /// OperazioniDocumenti property are left untouched, so this call alone never satisfies
        /// OnIsValid. A null argument throws on the first read, and each setter notifies only if
        /// its flag really changes.
        /// </summary>
        public void SetOperazioniDocumenti(OperazioniDocumenti operazioniDocumento)
        {
            // The three assignments run in this order, so NumeraDocumento's Changing/Changed pair
            // fires before RegistraDocumento's, which fires before StampaDocumento's.
            this.NumeraDocumento = operazioniDocumento.NumeraDocumento;
            this.RegistraDocumento = operazioniDocumento.RegistraDocumento;
            this.StampaDocumento = operazioniDocumento.StampaDocumento;
        }

        /// <summary>
        /// Joins the IdDoc of every entry, in list order and keeping duplicates: entries with IdDoc
        /// 12, 15, 12 give "12, 15, 12". An empty list returns an empty string and a null list
        /// throws at the Count check. The result is only returned, not stored in
        /// ElencoIdDocGenerati or any other property.
        /// </summary>
        public string GeneraElencoIdDocDaStampare(List<ElencoDocumentiDaStampare> elencoIdDoc)
        {
            // The result starts as an empty string rather than null, so a list with no entries
            // returns "".
            string esito = string.Empty;

            if (elencoIdDoc.Count > 0)
            {
                // Entries are visited in list order, and the list is not sorted or deduplicated
                // first.
                foreach (var item in elencoIdDoc)
                {
                    // The first id starts the string and each later one is prefixed with ", ", so
                    // no separator comes before the first id or after the last.
                    if (string.IsNullOrWhiteSpace(esito))
                    {
                        // The first entry only converts its id, so no separator is written in
                        // front of it.
                        esito = item.IdDoc.ToString();
                    }
                    else
                    {
                        // Each += copies the whole string built so far, so the work grows with
                        // both list length and id text length. For ids 3 and 8 the string goes
                        // from "3" to "3, 8".
                        esito += ", " + item.IdDoc.ToString();
                    }
                }
            }
            
            // With a single entry of IdDoc 7 the method returns "7", with no trailing separator.
            return esito;
        }


        #endregion
    }
}
