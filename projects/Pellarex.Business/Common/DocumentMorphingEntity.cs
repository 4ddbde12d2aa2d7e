/*
 * Carries the filters, options and results of a multi-step document conversion wizard between
 * client and service under DataContract serialization. Most settings are backed fields whose
 * setters raise Changing, store the value, then raise Changed; some auto-properties and a few
 * unserialized members sit beside them. SetCriteriTraformazione loads a criterion and, by default,
 * its destination and flags. SetOperazioniDocumenti can then overwrite four of those flags, and
 * CreaListaCriteriTrasformazione snapshots the values current when it runs. The
 * GeneraParametriDettagli overloads stack to turn one converted line into stock-movement detail
 * parameters, and OnIsValid checks the fields of the current wizard state.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Common
{
    /// <summary>
    /// Wizard entity for converting documents. Only members with DataMember are carried by
    /// DataContract serialization, so any state added without it is lost between client and
    /// service.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class DocumentMorphingEntity : CategorieArticoliWizardEntity
    {
        /// <summary>
        /// SetOperazioniDocumenti reads from its argument but never assigns this property.
        /// </summary>
        [DataMember()]
        public OperazioniDocumenti OperazioniDocumenti { get; set; }

        /// <summary>
        /// Only SetCriteriTraformazione assigns this, keeping the reference it is given.
        /// </summary>
        [DataMember()]
        public CriteriTrasformazione CriteriTrasformazioneEDI { get; protected set; }

        /// <summary>
        /// In this class the getter always returns default(TipologiaDocumento) and the setter
        /// discards the value. A derived type must override it before GeneraParametriDettagli or
        /// CreaListaCriteriTrasformazione can see a real document type. Until then, the
        /// Fattura/FatturaResi branch cannot match unless the enum's default member is Fattura.
        /// </summary>
        [DataMember()]
        public virtual TipologiaDocumento TipoDocumentoOrigine
        {
            get
            {
                // There is no backing field, so nothing a caller assigns can be returned. Every
                // read in GeneraParametriDettagli sees this same default. That covers the
                // TipoFamiglia lookup, the detail's TipoDocumento and the linked-document type.
                return default(TipologiaDocumento);
            }
            // The empty body also drops values that arrive through deserialization of this
            // DataMember, so the receiving side still reads the default whatever the sender held.
            set
            {
            }
        }

        /// <summary>
        /// Like TipoDocumentoOrigine, this always returns the default value and drops assignments
        /// unless overridden. CreaListaCriteriTrasformazione passes it into the criterion info, so
        /// a non-overriding subclass records the default type there.
        /// </summary>
        [DataMember()]
        public virtual TipologiaDocumento TipoDocumentoDestinazione
        {
            get
            {
                // Only two places read this: GeneraParametriDettagli's Fattura/FatturaResi test
                // and the CriterioTrasformazioneInfo constructor in
                // CreaListaCriteriTrasformazione. Without an override, both see the same constant
                // on every call.
                return default(TipologiaDocumento);
            }
            // As with TipoDocumentoOrigine, assignments are discarded whether they come from a
            // caller or from deserialization, so a serialized destination type never survives on a
            // base instance.
            set
            {
            }
        }

        /// <summary>
        /// Always false in this class, and the protected setter discards the value. Only an
        /// override can change it.
        /// </summary>
        [DataMember()]
        [DataParameter(Name = "", Group = "Filtri, Impostazioni")]
        public virtual bool VisualizzaTeste
        {
            get
            {
                return false;
            }
            // DataContract deserialization can reach a non-public setter, but the empty body means
            // the serialized value is lost here too, and the getter keeps returning false.
            protected set
            {
            }
        }

        /// <summary>
        /// These members up to the Parametri region are auto-properties. Assignments go straight to
        /// the generated field with no Changing or Changed notification, so listeners that rely on
        /// those events do not see changes made here.
        /// </summary>
        [DataMember()]
        public string TabellaSelezioni { get; set; }

        [DataMember()]
        public TempTable TabellaDettagliMovimentazione { get; set; }

        [DataMember()]
        public int IdTrasformazioneDocumenti { get; set; }

        [DataMember()]
        public string DescrizioneStato { get; set; }

        [DataMember()]
        public bool IsFatturazione { get; set; }

        [DataMember()]
        public bool RigheTrasformate { get; set; }

        /// <summary>
        /// Plain text, kept apart from the ElencoIdDocDaStampare list. GeneraElencoIdDocDaStampare
        /// returns comma-separated text but assigns neither property, so storing its result here is
        /// up to the caller.
        /// </summary>
        [DataMember()]
        public string ElencoIdDocGenerati { get; set; }

        /// <summary>
        /// Null until assigned. Each element supplies the IdDoc that GeneraElencoIdDocDaStampare
        /// joins, but only when a caller passes this list to it explicitly.
        /// </summary>
        [DataMember()]
        public List<ElencoDocumentiDaStampare> ElencoIdDocDaStampare { get; set; }

        [DataMember()]
        public bool AbilitaGestioneDateValidita { get; set; }

        [DataMember()]
        public List<FormatInfoDocumenti> ListaFormatInfo { get; set; }

        [DataMember()]
        public bool DaRicalcolare { get; set; }

        /// <summary>
        /// Kept apart from the MessageList that OnIsValid fills. Validation messages for the wizard
        /// states are added to that argument and never land in this list.
        /// </summary>
        [DataMember()]
        public List<MessageItem> MessageListSimulazione { get; set; }

        /// <summary>
        /// Null until CreaListaCriteriTrasformazione first runs. Entries a caller adds afterwards
        /// survive only until the next call of that method, which builds a fresh list.
        /// </summary>
        [DataMember()]
        public List<CriterioTrasformazioneInfo> CriteriTrasformazioneInfoList { get; set; }

        /// <summary>
        /// Copied as is into the detail parameters by the widest GeneraParametriDettagli overload.
        /// </summary>
        [DataMember]
        public string TabellaDettagliEvadibili { get; set; }

        [DataMember]
        public bool AbilitaGestioneDestini { get; set; }

        [DataMember()]
        public bool ModificaQtaRigaQtaDettagli { get; set; }
        
        [DataMember()]
        public bool NoRotturaRiordinoArticoli { get; set; }
        #region "Parametri"

        /// <summary>
        /// Every backed property in this region follows the same rule. Changing is raised before
        /// the store and Changed after it, and both are raised only when the new value differs, so
        /// assigning the current value raises nothing.
        /// </summary>
        private TipoAnagrafica mtipoAnagrafica;
        [DataMember()]
        [DataParameter(Name = "", Group = "Filtri, Impostazioni")]
        public TipoAnagrafica TipoAnagrafica
        {
            get
            {
                return mtipoAnagrafica;
            }
            set
            {
                if (mtipoAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("TipoAnagrafica");
                    mtipoAnagrafica = value;
                    RaiseNotifyPropertyChanged("TipoAnagrafica");
                }
            }
        }

        /// <summary>
        /// This gates the presumed-date check in the Filtri state of OnIsValid. When it is false,
        /// DataPresuntoDisponibile can hold any value, an earlier one included, without producing
        /// an error.
        /// </summary>
        private bool mConsideraPresuntoDisponibile;
        [DataMember()]
        [DataParameter(Name = "", Group = "Filtri, Impostazioni")]
        public bool ConsideraPresuntoDisponibile
        {
            get
            {
                return mConsideraPresuntoDisponibile;
            }
            set
            {
                if (mConsideraPresuntoDisponibile != value)
                {
                    RaiseNotifyPropertyChanging("ConsideraPresuntoDisponibile");
                    mConsideraPresuntoDisponibile = value;
                    RaiseNotifyPropertyChanged("ConsideraPresuntoDisponibile");
                }
            }
        }

        /// <summary>
        /// Validated in the Filtri state, where an unset date is an error.
        /// </summary>
        private DateTime mDataDisponibile;
        /// <summary>
        /// DateTime is a value type, so before any assignment this holds DateTime.MinValue rather
        /// than null. DBHelper.IsNullDate in OnIsValid decides whether that counts as unset.
        /// </summary>
        [DataMember()]
        [DynamicDate(DefaultValue = DynamicDateValues.AppDate)]
        public DateTime DataDisponibile
        {
            get
            {
                return mDataDisponibile;
            }
            set
            {
                // DateTime equality compares ticks only and ignores Kind. Assigning the same
                // instant with a different Kind therefore counts as no change, raises nothing and
                // keeps the old Kind.
                if (mDataDisponibile != value)
                {
                    RaiseNotifyPropertyChanging("DataDisponibile");
                    mDataDisponibile = value;
                    RaiseNotifyPropertyChanged("DataDisponibile");
                }
            }
        }

        /// <summary>
        /// Read by the Filtri validation only when ConsideraPresuntoDisponibile is true.
        /// </summary>
        private DateTime mDataPresuntoDisponibile;
        /// <summary>
        /// OnIsValid compares this to DataDisponibile with &lt;, which includes the time of day.
        /// The same calendar day at 09:00 against 10:00 counts as earlier and fails.
        /// </summary>
        [DataMember()]
        [DataParameter(Name = "", Group = "Filtri, Impostazioni")]
        [DynamicDate(DefaultValue = DynamicDateValues.None)]
        public DateTime DataPresuntoDisponibile
        {
            get
            {
                return mDataPresuntoDisponibile;
            }
            set
            {
                if (mDataPresuntoDisponibile != value)
                {
                    RaiseNotifyPropertyChanging("DataPresuntoDisponibile");
                    mDataPresuntoDisponibile = value;
                    RaiseNotifyPropertyChanged("DataPresuntoDisponibile");
                }
            }
        }

        /// <summary>
        /// TipoFornitore1, TipoFornitore2 and TipoFornitore3 are independent slots of the same
        /// enum. Their setters do not check one slot against another, so the same supplier type may
        /// appear in more than one.
        /// </summary>
        private TipoFornitoreAcquisto mTipoFornitore1;
        [DataMember()]
        [DataParameter(Name = "", Group = "Filtri, Impostazioni")]
        public TipoFornitoreAcquisto TipoFornitore1
        {
            get
            {
                return mTipoFornitore1;
            }
            set
            {
                if (mTipoFornitore1 != value)
                {
                    RaiseNotifyPropertyChanging("TipoFornitore1");
                    mTipoFornitore1 = value;
                    RaiseNotifyPropertyChanged("TipoFornitore1");
                }
            }
        }

        private TipoFornitoreAcquisto mTipoFornitore2;
        [DataMember()]
        [DataParameter(Name = "", Group = "Filtri, Impostazioni")]
        public TipoFornitoreAcquisto TipoFornitore2
        {
            get
            {
                return mTipoFornitore2;
            }
            set
            {
                if (mTipoFornitore2 != value)
                {
                    RaiseNotifyPropertyChanging("TipoFornitore2");
                    mTipoFornitore2 = value;
                    RaiseNotifyPropertyChanged("TipoFornitore2");
                }
            }
        }

        private TipoFornitoreAcquisto mTipoFornitore3;
        [DataMember()]
        [DataParameter(Name = "", Group = "Filtri, Impostazioni")]
        public TipoFornitoreAcquisto TipoFornitore3
        {
            get
            {
                return mTipoFornitore3;
            }
            set
            {
                if (mTipoFornitore3 != value)
                {
                    RaiseNotifyPropertyChanging("TipoFornitore3");
                    mTipoFornitore3 = value;
                    RaiseNotifyPropertyChanged("TipoFornitore3");
                }
            }
        }

        /// <summary>
        /// Unlike the neighbouring DataParameter properties, this is an auto-property. Changing it
        /// raises no Changing or Changed notification.
        /// </summary>
        [DataMember()]
        [DataParameter(Name = "", Group = "Filtri, Impostazioni")]
        public bool ValoreUnitarioIvato { get; set; }

        private bool mConsideraSottoscorta;
        [DataMember()]
        public bool ConsideraSottoscorta
        {
            get
            {
                return mConsideraSottoscorta;
            }
            set
            {
                if (mConsideraSottoscorta != value)
                {
                    RaiseNotifyPropertyChanging("ConsideraSottoscorta");
                    mConsideraSottoscorta = value;
                    RaiseNotifyPropertyChanged("ConsideraSottoscorta");
                }
            }
        }

        /// <summary>
        /// GeneraParametriDettagli never reads this property. A detail's DataDocumento is set only
        /// by the widest overload, and only from its dataDocumento argument.
        /// </summary>
        private DateTime mDataDocumento;
        [DataMember()]
        [DynamicDate(DefaultValue = DynamicDateValues.AppDate)]
        public DateTime DataDocumento
        {
            get
            {
                return mDataDocumento;
            }
            set
            {
                if (mDataDocumento != value)
                {
                    RaiseNotifyPropertyChanging("DataDocumento");
                    mDataDocumento = value;
                    RaiseNotifyPropertyChanged("DataDocumento");
                }
            }
        }

        /// <summary>
        /// This is the only entity date that reaches ParametriDettagli, and only through the one-
        /// and four-argument overloads. The twelve-argument overload ends with its own argument in
        /// that field instead.
        /// </summary>
        private DateTime mDataRegistrazione;
        [DataMember()]
        [DynamicDate(DefaultValue = DynamicDateValues.AppDate)]
        public DateTime DataRegistrazione
        {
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

        private int mStatoDocumento;
        [DataMember()]
        [DataParameter(Name = "", Group = "Filtri, Impostazioni")]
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

        /// <summary>
        /// Neither SetCriteriTraformazione nor SetOperazioniDocumenti writes this flag. Its value
        /// comes only from whoever drives the wizard.
        /// </summary>
        private bool mGeneraDocumento;
        [DataMember()]
        public bool GeneraDocumento
        {
            get
            {
                return mGeneraDocumento;
            }
            set
            {
                if (mGeneraDocumento != value)
                {
                    RaiseNotifyPropertyChanging("GeneraDocumento");
                    mGeneraDocumento = value;
                    RaiseNotifyPropertyChanged("GeneraDocumento");
                }
            }
        }

        private bool mRiferimentoNumerazione;
        [DataMember()]
        public bool RiferimentoNumerazione
        {
            get
            {
                return mRiferimentoNumerazione;
            }
            set
            {
                if (mRiferimentoNumerazione != value)
                {
                    RaiseNotifyPropertyChanging("RiferimentoNumerazione");
                    mRiferimentoNumerazione = value;
                    RaiseNotifyPropertyChanged("RiferimentoNumerazione");
                }
            }
        }

        /// <summary>
        /// Two methods write this flag: SetCriteriTraformazione, but only with applicaDefault true,
        /// and SetOperazioniDocumenti always. Whichever runs last wins, and
        /// CreaListaCriteriTrasformazione copies the value current at its own call.
        /// </summary>
        private bool mStampaDocumento;
        [DataMember()]
        public bool StampaDocumento
        {
            get
            {
                return mStampaDocumento;
            }
            set
            {
                if (mStampaDocumento != value)
                {
                    RaiseNotifyPropertyChanging("StampaDocumento");
                    mStampaDocumento = value;
                    RaiseNotifyPropertyChanged("StampaDocumento");
                }
            }
        }

        private bool mIncludiClienteFidoBloccato;
        [DataMember()]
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

        /// <summary>
        /// OnIsValid treats this and GeneraDocumento as alternatives. With either one true, neither
        /// Filtri nor Impostazioni reports the missing-operation error.
        /// </summary>
        private bool mListaControllo;
        [DataMember()]
        public bool ListaControllo
        {
            get
            {
                return mListaControllo;
            }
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

        /// <summary>
        /// SetOperazioniDocumenti sets this flag but SetCriteriTraformazione never does. Loading
        /// criteria defaults therefore leaves it as it was, and CreaListaCriteriTrasformazione
        /// copies whatever it holds.
        /// </summary>
        private bool mStampaSchedaTrasporto;
        [DataMember()]
        public bool StampaSchedaTrasporto
        {
            get
            {
                return mStampaSchedaTrasporto;
            }
            set
            {
                if (mStampaSchedaTrasporto != value)
                {
                    RaiseNotifyPropertyChanging("StampaSchedaTrasporto");
                    mStampaSchedaTrasporto = value;
                    RaiseNotifyPropertyChanged("StampaSchedaTrasporto");
                }
            }
        }

        /// <summary>
        /// This value is passed into the single CriterioTrasformazioneInfo built by
        /// CreaListaCriteriTrasformazione.
        /// </summary>
        private int mCriterioTrasformazione;
        [DataMember()]
        [Required(Title = "Criterio di Trasformazione")]
        public int CriterioTrasformazione
        {
            get
            {
                return mCriterioTrasformazione;
            }
            set
            {
                // Being an int, this reads 0 before any assignment. CreaListaCriteriTrasformazione
                // passes the current value to the CriterioTrasformazioneInfo constructor as is, 0
                // included.
                if (mCriterioTrasformazione != value)
                {
                    RaiseNotifyPropertyChanging("CriterioTrasformazione");
                    mCriterioTrasformazione = value;
                    RaiseNotifyPropertyChanged("CriterioTrasformazione");
                }
            }
        }

        /// <summary>
        /// The setter does not check the length; StringLen(10) is only an attribute on the
        /// property.
        /// </summary>
        private string mDeposito;
        [DataMember()]
        [DataParameter(Name = "", Group = "Filtri, Impostazioni")]
        [StringLen(10)]
        public string Deposito
        {
            get
            {
                return mDeposito;
            }
            set
            {
                // String != compares contents, not references. Replacing null with an empty string
                // therefore counts as a change and raises both notifications, while assigning an
                // equal string held in a different instance raises nothing.
                if (mDeposito != value)
                {
                    RaiseNotifyPropertyChanging("Deposito");
                    mDeposito = value;
                    RaiseNotifyPropertyChanged("Deposito");
                }
            }
        }

        private int mIdAnagrafica;
        [DataMember()]
        [DataParameter(Name = "", Group = "Filtri, Impostazioni")]
        public int IdAnagrafica
        {
            get
            {
                return mIdAnagrafica;
            }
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
        /// The setters do not compare NumeroDocumentoDa with NumeroDocumentoA, and OnIsValid in
        /// this class does not check them either. A range whose start sorts after its end is stored
        /// as given.
        /// </summary>
        private string mNumeroDocumentoDa;
        [DataMember()]
        [StringLen(20)]
        public string NumeroDocumentoDa
        {
            get
            {
                return mNumeroDocumentoDa;
            }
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

        private string mNumeroDocumentoA;
        [DataMember()]
        [StringLen(20)]
        public string NumeroDocumentoA
        {
            get
            {
                return mNumeroDocumentoA;
            }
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
        /// Like the document-number range, DataRegistrazioneDa and DataRegistrazioneA are stored
        /// independently. Nothing here rejects a start later than the end, and an end never
        /// assigned stays DateTime.MinValue.
        /// </summary>
        private DateTime mDataRegistrazioneDa;
        [DataMember()]
        [DynamicDate(DefaultValue = DynamicDateValues.None)]
        [DataParameter(Name = "", Group = "Filtri, Impostazioni")]
        public DateTime DataRegistrazioneDa
        {
            get
            {
                return mDataRegistrazioneDa;
            }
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

        private DateTime mDataRegistrazioneA;
        [DataMember()]
        [DynamicDate(DefaultValue = DynamicDateValues.None)]
        [DataParameter(Name = "", Group = "Filtri, Impostazioni")]
        public DateTime DataRegistrazioneA
        {
            get
            {
                return mDataRegistrazioneA;
            }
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
        /// Virtual, so a derived wizard can replace this accessor pair. An override that does not
        /// call the base setter stores its own value and skips the Changing and Changed pair raised
        /// here.
        /// </summary>
        private DateTime mDataDocumentoDa;
        [DataMember()]
        [DynamicDate(DefaultValue = DynamicDateValues.None)]
        [DataParameter(Name = "", Group = "Filtri, Impostazioni")]
        public virtual DateTime DataDocumentoDa
        {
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
        /// Paired with DataDocumentoDa. Both are virtual independently, so a subclass may override
        /// one end of the range and keep the other.
        /// </summary>
        private DateTime mDataDocumentoA;
        [DataMember()]
        [DynamicDate(DefaultValue = DynamicDateValues.None)]
        [DataParameter(Name = "", Group = "Filtri, Impostazioni")]
        public virtual DateTime DataDocumentoA
        {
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

        private string mArea;
        [DataMember()]
        [DataParameter(Name = "", Group = "Filtri,Impostazioni")]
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

        private string mCategoriaCliente;
        [DataMember()]
        [DataParameter(Name = "", Group = "Filtri, Impostazioni")]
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

        /// <summary>
        /// Agente, Agente2, CapoArea1 and CapoArea2 are int filters whose unassigned value is 0.
        /// Their setters accept any int, including negatives, and only skip notification when the
        /// value is unchanged.
        /// </summary>
        private int mAgente;
        [DataMember()]
        [DataParameter(Name = "", Group = "Filtri, Impostazioni")]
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

        private int mAgente2;
        [DataMember()]
        [DataParameter(Name = "", Group = "Filtri, Impostazioni")]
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

        private int mCapoArea1;
        [DataMember()]
        [DataParameter(Name = "", Group = "Filtri, Impostazioni")]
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

        private int mCapoArea2;
        [DataMember()]
        [DataParameter(Name = "", Group = "Filtri, Impostazioni")]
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

        /// <summary>
        /// Serialized like the agent filters above, but it carries no DataParameter attribute.
        /// </summary>
        private int mVettore;
        [DataMember()]
        public int Vettore
        {
            get
            {
                return mVettore;
            }
            set
            {
                if (mVettore != value)
                {
                    RaiseNotifyPropertyChanging("Vettore");
                    mVettore = value;
                    RaiseNotifyPropertyChanged("Vettore");
                }
            }
        }

        private bool mConsideraNoteDocumento;
        [DataMember()]
        [DataParameter(Name = "", Group = "Filtri, Impostazioni")]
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

        /// <summary>
        /// Exposed as a parameter under the name "VisualizzaPerOrdine", not under the property
        /// name.
        /// </summary>
        private int mOrdinamento;
        [DataMember()]
        [DataParameter(Name = "VisualizzaPerOrdine", Group = "Filtri, Impostazioni")]
        public int Ordinamento
        {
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

        /// <summary>
        /// Copied into the detail parameters by the widest GeneraParametriDettagli overload,
        /// together with DettagliEvadibili.
        /// </summary>
        private bool mDettagliDisponibili;
        [DataMember()]
        public bool DettagliDisponibili
        {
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

        /// <summary>
        /// Read together with DettagliDisponibili only by the widest GeneraParametriDettagli
        /// overload. The one- and four-argument overloads leave the detail's flags as the
        /// ParametriDettagli constructor sets them.
        /// </summary>
        private bool mDettagliEvadibili;
        [DataMember()]
        public bool DettagliEvadibili
        {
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

        /// <summary>
        /// Three places touch this flag. SetCriteriTraformazione writes it with applicaDefault
        /// true, SetOperazioniDocumenti always overwrites it, and CreaListaCriteriTrasformazione
        /// copies its value at call time into the single info entry.
        /// </summary>
        private bool mNumeraDocumento;
        [DataMember()]
        [DataParameter(Name = "", Group = "Selezioni")]
        public bool NumeraDocumento
        {
            get
            {
                return mNumeraDocumento;
            }
            set
            {
                if (mNumeraDocumento != value)
                {
                    RaiseNotifyPropertyChanging("NumeraDocumento");
                    mNumeraDocumento = value;
                    RaiseNotifyPropertyChanged("NumeraDocumento");
                }
            }
        }

        /// <summary>
        /// This flag follows the same flow as NumeraDocumento. It can be written by the criteria or
        /// the operations and is snapshotted into the info entry.
        /// </summary>
        private bool mRegistraDocumento;
        [DataMember()]
        [DataParameter(Name = "", Group = "Selezioni")]
        public bool RegistraDocumento
        {
            get
            {
                return mRegistraDocumento;
            }
            set
            {
                if (mRegistraDocumento != value)
                {
                    RaiseNotifyPropertyChanging("RegistraDocumento");
                    mRegistraDocumento = value;
                    RaiseNotifyPropertyChanged("RegistraDocumento");
                }
            }
        }

        /// <summary>
        /// Only SetCriteriTraformazione with applicaDefault true writes this flag.
        /// SetOperazioniDocumenti leaves it alone, and CreaListaCriteriTrasformazione does not copy
        /// it into CriterioTrasformazioneInfo.
        /// </summary>
        private bool mWarningBloccanti;
        [DataMember()]
        [DataParameter(Name = "", Group = "Selezioni")]
        public bool WarningBloccanti
        {
            get
            {
                return mWarningBloccanti;
            }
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

        private TempTable1N mSimulazione;
        [DataMember()]
        public TempTable1N Simulazione
        {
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

        private TempTable mEsitoPositivo;
        [DataMember()]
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

        /// <summary>
        /// This member has no DataMember attribute. Under DataContract serialization its value is
        /// not sent and arrives as null on the other side.
        /// </summary>
        private TempTable1N mEsitoNegativo;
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

        /// <summary>
        /// This member has no DataMember attribute, so it is not serialized and is null after a
        /// round trip.
        /// </summary>
        private TempTable mListaControlloPositivo;
        public TempTable ListaControlloPositivo
        {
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

        /// <summary>
        /// Serialized, unlike its ListaControlloPositivo counterpart. Of the two check-list tables,
        /// only the negative one crosses the data contract.
        /// </summary>
        private TempTable1N mListaControlloNegativo;
        [DataMember()]
        public TempTable1N ListaControlloNegativo
        {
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

        /// <summary>
        /// SetCriteriTraformazione overwrites this every time it is called, whatever applicaDefault
        /// is.
        /// </summary>
        private string mProprietaOrigine;
        [DataMember()]
        [DataParameter(Name = "", Group = "Filtri, Impostazioni")]
        [StringLen(10)]
        public string ProprietaOrigine
        {
            get
            {
                return mProprietaOrigine;
            }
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

        /// <summary>
        /// Required, but SetCriteriTraformazione fills it only when applicaDefault is true.
        /// Otherwise it must already hold a value.
        /// </summary>
        private string mProprietaDestinazione;
        [DataMember()]
        [Required()]
        [StringLen(10)]
        public string ProprietaDestinazione
        {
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

        /// <summary>
        /// SetCriteriTraformazione does not touch this property. On the destination side it loads
        /// only ProprietaDestinazione, so the numbering class must be set separately.
        /// </summary>
        private string mClasseNumerazioneDestinazione;
        [DataMember()]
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

        private TempTable mTabelleLinkEvasioneDocumenti;
        [DataMember()]
        public TempTable TabelleLinkEvasioneDocumenti
        {
            get
            {
                return mTabelleLinkEvasioneDocumenti;
            }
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

        /// <summary>
        /// Unlike the other backed properties, this setter assigns without a change check and
        /// raises no Changing or Changed notification.
        /// </summary>
        private bool mGeneraCommentoAutomatico;
        [DataMember]
        public bool GeneraCommentoAutomatico
        {
            get
            {
                return mGeneraCommentoAutomatico;
            }
            set
            {
                // Because the field is written directly, the copy made by SetCriteriTraformazione
                // reaches no Changing or Changed listener, even when the value flips.
                mGeneraCommentoAutomatico = value;
            }
        }

        private string mCausaleAnalitica;
        [DataMember()]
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

        private string mCommessa;
        [DataMember()]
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

        private string mSottocommessa;
        [DataMember()]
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

        private TipoOrdinePrepagati mTipoDocumentoPrepagati;
        [DataMember()]
        public TipoOrdinePrepagati TipoDocumentoPrepagati
        {
            get
            {
                return mTipoDocumentoPrepagati;
            }
            set
            {
                if (mTipoDocumentoPrepagati != value)
                {
                    RaiseNotifyPropertyChanging("TipoDocumentoPrepagati");
                    mTipoDocumentoPrepagati = value;
                    RaiseNotifyPropertyChanged("TipoDocumentoPrepagati");
                }
            }
        }

        private decimal mNumeroRigheOrdine;
        [DataMember()]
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

        private bool mCollegaNote;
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
        /// <summary>
        /// Auto-property without notification, unlike the backed members around it in the Parametri
        /// region.
        /// </summary>
        [DataMember()]
        public bool GestioneAgentiinTesta { get; set; }

        /// <summary>
        /// Imponibile, Imposta and Totale each carry a Column mapping and are stored independently.
        /// The setters do not keep Totale equal to Imponibile plus Imposta, so any consistency
        /// between them is up to whoever assigns them.
        /// </summary>
        private decimal mImponibile;
        [DataMember]
        [Column(Name = "Imponibile")]
        public decimal Imponibile
        {
            get
            {
                return mImponibile;
            }
            set
            {
                if (mImponibile != value)
                {
                    RaiseNotifyPropertyChanging("Imponibile");
                    mImponibile = value;
                    RaiseNotifyPropertyChanged("Imponibile");
                }
            }
        }

        private decimal mImposta;
        [DataMember]
        [Column(Name = "Imposta")]
        public decimal Imposta
        {
            get
            {
                return mImposta;
            }
            set
            {
                if (mImposta != value)
                {
                    RaiseNotifyPropertyChanging("Imposta");
                    mImposta = value;
                    RaiseNotifyPropertyChanged("Imposta");
                }
            }
        }

        private decimal mTotale;
        [DataMember]
        [Column(Name = "Totale")]
        public decimal Totale
        {
            get
            {
                return mTotale;
            }
            set
            {
                if (mTotale != value)
                {
                    RaiseNotifyPropertyChanging("Totale");
                    mTotale = value;
                    RaiseNotifyPropertyChanged("Totale");
                }
            }
        }

        /// <summary>
        /// This member has no DataMember attribute, so it is not part of the serialized contract.
        /// </summary>
        private string mClasseNumerazioneInput;
        [StringLen(10)]
        public string ClasseNumerazioneInput
        {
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

        /// <summary>
        /// Marked NoTemplate and lacking DataMember, so it is excluded from serialization.
        /// DataDocumentoInput below is NoTemplate but still serialized.
        /// </summary>
        private string mProprietaInput;
        [NoTemplate()]
        [StringLen(10)]
        public string ProprietaInput
        {
            get
            {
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

        private DateTime mDataDocumentoInput;
        [DataMember()]
        [NoTemplate()]
        public DateTime DataDocumentoInput
        {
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

        /// <summary>
        /// These auto-properties raise no change notifications. GeneraParametriDettagli takes the
        /// matching values as arguments rather than reading them from here.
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
        #endregion
        /// <summary>
        /// Joins the IdDoc values with ", " in list order, for example ids 12 and 15 give "12, 15".
        /// An empty list returns an empty string, and a null list throws. Only the argument is
        /// read, not the ElencoIdDocDaStampare property. The whitespace test is what detects the
        /// first element.
        /// </summary>
        public string GeneraElencoIdDocDaStampare(List<ElencoDocumentiDaStampare> elencoIdDoc)
        {
            // The result is built by repeated concatenation. For n ids it holds n values and n-1
            // separators, for example three ids give two ", " separators.
            string elencoIdDocStr = string.Empty;
            // This check only guards the loop. An empty list would return the empty starting
            // string either way.
            if (elencoIdDoc.Count > 0)
            {
                // Order and duplicates are kept as they are: ids 12, 12 and 15 give "12, 12, 15".
                // Nothing is sorted or de-duplicated.
                foreach (ElencoDocumentiDaStampare ids in elencoIdDoc)
                {
                    if (string.IsNullOrWhiteSpace(elencoIdDocStr))
                    {
                        elencoIdDocStr = ids.IdDoc.ToString();
                    }
                    else
                    {
                        elencoIdDocStr = elencoIdDocStr + ", " + ids.IdDoc.ToString();
                    }
                }
            }
            return elencoIdDocStr;
        }

        /// <summary>
        /// Builds the stock-movement detail parameters for one line being converted. Values are
        /// copied from the source line and from this entity's origin document type. FromMorphing
        /// and FromImportazione are always true here, and IsReadOnly is always false. The line's
        /// DettagliMovimentazione reference is handed over as is. A null argument, or a result with
        /// a null RigaDocumento, throws a NullReferenceException.
        /// </summary>
        public virtual ParametriDettagli GeneraParametriDettagli(RigaDocumentoMorphingResult rigaDocumentoMorphingResult)
        {
            // Each call creates a new ParametriDettagli, so results for different lines never
            // share the parameter object itself.
            ParametriDettagli parametriDettagli = new ParametriDettagli();
            // The line is read once into a local, and every line-derived field below comes from
            // this one object.
            RigaDocumentoBase rigaDocumento = rigaDocumentoMorphingResult.RigaDocumento;

            parametriDettagli.DettagliMovimentazione = rigaDocumentoMorphingResult.DettagliMovimentazione;
            parametriDettagli.IsReadOnly = false;
            // The family is derived from the entity's origin type, not from the line. Every line
            // converted by the same entity gets the same TipoFamiglia.
            parametriDettagli.TipoFamiglia = UtilityGestionale.TipoFamiglia(this.TipoDocumentoOrigine);
            parametriDettagli.FromMorphing = true;
            parametriDettagli.FromImportazione = true;
            parametriDettagli.TipoDocumento = this.TipoDocumentoOrigine;
            // IdDocumento and IdRiga identify the source line. The linked-document fields at the
            // end repeat them.
            parametriDettagli.IdDocumento = rigaDocumento.IdDocumento;
            // This is the entity's DataRegistrazione. The widest overload overwrites it with its
            // own argument.
            parametriDettagli.DataRegistrazione = DataRegistrazione;
            parametriDettagli.IdRiga = rigaDocumento.IdRiga;
            parametriDettagli.Articolo = rigaDocumento.Articolo;
            // The line's full quantity is placed here. The four-argument overload then replaces it
            // with the quantity actually being converted.
            parametriDettagli.Quantita = rigaDocumento.Quantita;
            // Explicit conversions to decimal. If the source values cannot be represented as
            // decimal, the conversion throws instead of truncating.
            parametriDettagli.QuantitaBase = (decimal)rigaDocumento.QuantitaBase;
            parametriDettagli.FattoreConversione = (decimal)rigaDocumento.FattoreConversione;
            // Copied without a cast, unlike the two values above it.
            parametriDettagli.FattoreConversioneVariabile = rigaDocumento.FattoreConversioneVariabile;
            parametriDettagli.UnitaMisura = rigaDocumento.UnitaMisura;
            parametriDettagli.UnitaMisuraBase = rigaDocumento.UnitaMisuraBase;
            parametriDettagli.ValoreUnitario = rigaDocumento.ValoreUnitario;
            // Causale1 itself is copied in every case. Only its two dependent settings below are
            // chosen by the document pair.
            parametriDettagli.Causale1 = rigaDocumento.Causale1;
            // Only the Fattura to FatturaResi pair ignores the line's Causale1 settings. In that
            // case the detail is never a warehouse-to-warehouse movement, and its availability
            // flag is forced to Segno.Positivo. In every other pair, both values come from the
            // source line. Causale2 settings are copied unchanged in all cases.
            if (this.TipoDocumentoOrigine == TipologiaDocumento.Fattura && this.TipoDocumentoDestinazione == TipologiaDocumento.FatturaResi)
            {
                parametriDettagli.Causale1_MovimentoDaDepositoADeposito = false;
                parametriDettagli.Causale1_FlagQtaDisponibile = Segno.Positivo;
            }
            else
            {
                parametriDettagli.Causale1_MovimentoDaDepositoADeposito = rigaDocumento.Causale1_MovimentoDaDepositoADeposito;
                parametriDettagli.Causale1_FlagQtaDisponibile = rigaDocumento.Causale1_FlagQtaDisponibile;
            }
            // The depot fields for both causals are copied from the line in every case, including
            // the Fattura to FatturaResi pair.
            parametriDettagli.Deposito1 = rigaDocumento.Deposito1;
            parametriDettagli.Deposito1_GestisceUbicazioni = rigaDocumento.Deposito1_GestisceUbicazioni;
            parametriDettagli.Deposito1_NumeroCoordinate = rigaDocumento.Deposito1_NumeroCoordinate;
            parametriDettagli.Causale2 = rigaDocumento.Causale2;
            parametriDettagli.Causale2_MovimentoDaDepositoADeposito = rigaDocumento.Causale2_MovimentoDaDepositoADeposito;
            parametriDettagli.Causale2_FlagQtaDisponibile = rigaDocumento.Causale2_FlagQtaDisponibile;
            parametriDettagli.Deposito2 = rigaDocumento.Deposito2;
            parametriDettagli.Deposito2_GestisceUbicazioni = rigaDocumento.Deposito2_GestisceUbicazioni;
            parametriDettagli.Deposito2_NumeroCoordinate = rigaDocumento.Deposito2_NumeroCoordinate;
            // The lot settings are copied field by field from the line. No combination of them is
            // checked or adjusted here.
            parametriDettagli.GestitoLotti = rigaDocumento.GestitoLotti;
            parametriDettagli.LottiAutomatici = rigaDocumento.LottiAutomatici;
            parametriDettagli.LottiCaricoAutomatico = rigaDocumento.LottiCaricoAutomatico;
            parametriDettagli.LottiScaricoAutomatico = rigaDocumento.LottiScaricoAutomatico;
            parametriDettagli.GeneraCodiceLottoPreSalvataggio = rigaDocumento.GeneraCodiceLottoPreSalvataggio;
            parametriDettagli.ClasseNumerazioneLotti = rigaDocumento.ClasseNumerazioneLotti;
            // The serial-number settings follow the same pattern as the lots, copied as they stand
            // on the source line.
            parametriDettagli.GestitoMatricole = rigaDocumento.GestitoMatricole;
            parametriDettagli.MatricoleAutomatiche = rigaDocumento.MatricoleAutomatiche;
            parametriDettagli.MatricoleCaricoAutomatico = rigaDocumento.MatricoleCaricoAutomatico;
            parametriDettagli.MatricoleScaricoAutomatico = rigaDocumento.MatricoleScaricoAutomatico;
            parametriDettagli.GeneraCodiceMatricolaPreSalvataggio = rigaDocumento.GeneraCodiceMatricolaPreSalvataggio;
            parametriDettagli.ClasseNumerazioneMatricole = rigaDocumento.ClasseNumerazioneMatricole;
            parametriDettagli.MatricolaEsterna = rigaDocumento.MatricolaEsterna;
            parametriDettagli.MatricolaEsternaObbligatoria = rigaDocumento.MatricolaEsternaObbligatoria;
            // The variant settings close the list of values taken from the line.
            parametriDettagli.GestitoVarianti = rigaDocumento.GestitoVarianti;
            parametriDettagli.NumeroVarianti = rigaDocumento.NumeroVarianti;

            // The linked-document fields repeat the source line's document id, row id and origin
            // type. This ties the generated detail back to the line it came from. IdDocumento and
            // IdDocumentoCollegato therefore hold the same value.
            parametriDettagli.IdDocumentoCollegato = rigaDocumento.IdDocumento;
            parametriDettagli.IdRigaDocumentoCollegata = rigaDocumento.IdRiga;
            parametriDettagli.TipoDocumentoCollegato = this.TipoDocumentoOrigine;

            // Fields this overload does not set are left as the ParametriDettagli constructor sets
            // them: the automatic load and unload flags, the display flags and DataDocumento. The
            // other overloads fill some of these.
            return parametriDettagli;
        }

        /// <summary>
        /// Overload for converting only part of a line. Quantita becomes qtaEvadibile, and
        /// QuantitaBase is recomputed from it with the line's conversion factor, ignoring the
        /// line's own QuantitaBase. Example: qtaEvadibile 3 with FattoreConversione 12 gives
        /// QuantitaBase 36. A qtaEvadibile of 0 yields a base quantity of 0.
        /// </summary>
        public ParametriDettagli GeneraParametriDettagli(RigaDocumentoMorphingResult rigaDocumentoMorphingResult, decimal qtaEvadibile, bool scaricaDettagliAutomatici, bool caricaDettagliAutomatici)
        {
            // This calls the virtual one-argument overload. A derived class that overrides it
            // therefore also changes what this overload and the widest one start from.
            ParametriDettagli parametriDettagli = GeneraParametriDettagli(rigaDocumentoMorphingResult);

            parametriDettagli.Quantita = qtaEvadibile;
            // The factor used is the one already copied onto parametriDettagli. Decimal
            // multiplication throws OverflowException rather than wrapping when the product is out
            // of range.
            parametriDettagli.QuantitaBase = qtaEvadibile * (decimal)parametriDettagli.FattoreConversione;
            // Both automatic flags come from the arguments. The entity's ScaricaDettagliAutomatici
            // and CaricaDettagliAutomatici properties are not consulted.
            parametriDettagli.ScaricaDettagliAutomatici = scaricaDettagliAutomatici;
            parametriDettagli.CaricaDettagliAutomatici = caricaDettagliAutomatici;
            return parametriDettagli;
        }
        /// <summary>
        /// Widest overload, built in layers. It calls the quantity overload first, then sets the
        /// remaining fields. The three dates are assigned last, so the DataRegistrazione copied
        /// from this entity by the base overload is always replaced by the dataRegistrazione
        /// argument. The display flags, dettagliMovimentazioneObbligatori and
        /// tipoIndiceScaricoAutomatico come from the arguments, not from the same-named properties
        /// of this entity. DettagliDisponibili, DettagliEvadibili and TabellaDettagliEvadibili are
        /// read from this entity.
        /// </summary>
        public ParametriDettagli GeneraParametriDettagli(RigaDocumentoMorphingResult rigaDocumentoMorphingResult, decimal qtaEvadibile, bool dettagliMovimentazioneObbligatori, bool scaricaDettagliAutomatici, bool caricaDettagliAutomatici, bool visualizzaDisponibile, bool visualizzaPresuntoDisponibile, bool visualizzaVendibile, TipoControlloDisponibilita tipoIndiceScaricoAutomatico, DateTime dataRegistrazione, DateTime dataDocumento, DateTime dataCalcoloDisponibile)
        {
            // The chain runs one-argument, then four-argument, then the settings below. The
            // quantity and base quantity are already final by the time this returns.
            ParametriDettagli parametriDettagli = GeneraParametriDettagli(rigaDocumentoMorphingResult, qtaEvadibile, scaricaDettagliAutomatici, caricaDettagliAutomatici);
            parametriDettagli.DettagliMovimentazioneObbligatori = dettagliMovimentazioneObbligatori;

            parametriDettagli.VisualizzaDisponibile = visualizzaDisponibile;
            parametriDettagli.VisualizzaPresuntoDisponibile = visualizzaPresuntoDisponibile;
            parametriDettagli.VisualizzaVendibile = visualizzaVendibile;
            parametriDettagli.TipoIndiceScaricoAutomatico = tipoIndiceScaricoAutomatico;
            parametriDettagli.DettagliDisponibili = this.DettagliDisponibili;
            parametriDettagli.DettagliEvadibili = this.DettagliEvadibili;
            parametriDettagli.TabellaDettagliEvadibili = this.TabellaDettagliEvadibili;

            parametriDettagli.DataRegistrazione = dataRegistrazione;
            parametriDettagli.DataDocumento = dataDocumento;
            // DataCalcoloDisponibile comes from the argument. The entity's DataDisponibile
            // property, which OnIsValid checks, is not used here.
            parametriDettagli.DataCalcoloDisponibile = dataCalcoloDisponibile;
            return parametriDettagli;
        }

        /// <summary>
        /// Same as the two-argument form with applicaDefault true, so the criteria's defaults
        /// replace the current destination property and operation flags.
        /// </summary>
        public virtual void SetCriteriTraformazione(CriteriTrasformazione criteriTrasformazione)
        {
            // The call goes through the virtual two-argument method, so a derived override of that
            // method also applies here.
            SetCriteriTraformazione(criteriTrasformazione, true);
        }

        /// <summary>
        /// The criteria object is stored by reference, and ProprietaOrigine and
        /// GeneraCommentoAutomatico are always copied from it. With applicaDefault false,
        /// ProprietaDestinazione and the numbering, warning, registration and print flags keep
        /// their current values. A null argument throws at the first member access, after
        /// CriteriTrasformazioneEDI has already been set to null.
        /// </summary>
        public virtual void SetCriteriTraformazione(CriteriTrasformazione criteriTrasformazione, bool applicaDefault)
        {
            this.CriteriTrasformazioneEDI = criteriTrasformazione;
            this.ProprietaOrigine = criteriTrasformazione.ProprietaOrigine;
            // When applicaDefault is false, only the criteria reference, ProprietaOrigine and
            // GeneraCommentoAutomatico change.
            if (applicaDefault)
            {
                // Copied without any check. A null or longer-than-ten value from the criteria is
                // stored as is, since StringLen is only an attribute.
                this.ProprietaDestinazione = criteriTrasformazione.ProprietaDestinazione;
                this.NumeraDocumento = criteriTrasformazione.NumeraDocumento;
                this.WarningBloccanti = criteriTrasformazione.WarningBloccanti;
                this.RegistraDocumento = criteriTrasformazione.RegistraDocumento;
                this.StampaDocumento = criteriTrasformazione.StampaDocumento;
            }
            // This assignment runs whatever applicaDefault is and goes through the non-notifying
            // setter.
            this.GeneraCommentoAutomatico = criteriTrasformazione.GeneraCommentoAutomatico;
        }

        /// <summary>
        /// Copies four operation flags onto this entity and overwrites what SetCriteriTraformazione
        /// may have set for them. WarningBloccanti is left unchanged, and the OperazioniDocumenti
        /// property is not assigned. A null argument throws.
        /// </summary>
        public virtual void SetOperazioniDocumenti(OperazioniDocumenti operazioniDocumento)
        {
            // Each assignment uses the notifying setters, so only flags whose value actually
            // changes raise events. Call this after SetCriteriTraformazione if these four should
            // win over the criteria defaults.
            this.NumeraDocumento = operazioniDocumento.NumeraDocumento;
            this.RegistraDocumento = operazioniDocumento.RegistraDocumento;
            this.StampaDocumento = operazioniDocumento.StampaDocumento;
            this.StampaSchedaTrasporto = operazioniDocumento.StampaSchedaTrasporto;
        }

        /// <summary>
        /// Replaces any existing list with a new one holding exactly one entry, built from the
        /// current criterion, destination type and property, and flags. The flags are copied at
        /// call time, so later changes to this entity do not reach the list unless this is called
        /// again.
        /// </summary>
        public virtual void CreaListaCriteriTrasformazione()
        {
            // The old list is dropped, not cleared. Code still holding a reference to it keeps its
            // previous entries.
            this.CriteriTrasformazioneInfoList = new List<CriterioTrasformazioneInfo>();
            // The constructor takes the criterion, the destination type and the destination
            // property in that order. The destination type is the one from the virtual getter,
            // which is the default unless a subclass overrides it.
            CriterioTrasformazioneInfo criteriTrasformazioneInfo = new CriterioTrasformazioneInfo(this.CriterioTrasformazione, this.TipoDocumentoDestinazione, this.ProprietaDestinazione);
            criteriTrasformazioneInfo.NumeraDocumento = this.NumeraDocumento;
            criteriTrasformazioneInfo.RegistraDocumento = this.RegistraDocumento;
            criteriTrasformazioneInfo.StampaDocumento = this.StampaDocumento;
            criteriTrasformazioneInfo.StampaSchedaTrasporto = this.StampaSchedaTrasporto;
            // After this line the list holds exactly this one snapshot. WarningBloccanti is not
            // among the copied flags.
            this.CriteriTrasformazioneInfoList.Add(criteriTrasformazioneInfo);
        }

        /// <summary>
        /// Ordered wizard states. The names must match the case labels in OnIsValid, since only
        /// "Filtri" and "Impostazioni" have checks there. A renamed state silently loses its
        /// validation.
        /// </summary>
        protected override List<string> GetEntityStates()
        {
            // A new list is built on every call, so a caller can change the returned list without
            // affecting later calls.
            return new List<string>(new string[] { "Filtri", "Impostazioni", "Selezione", "Simulazione", "ListaControllo", "Esito" });
        }

        /// <summary>
        /// Base validation runs first, then the checks for the current state add to the same list.
        /// States other than Filtri and Impostazioni add nothing here.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            // Base validation runs before the state checks, so its messages come first in
            // messageList.
            base.OnIsValid(messageList);
            // The switch on the state name is case-sensitive. A null or unmatched CurrentState
            // adds no messages here.
            switch (this.CurrentState)
            {
                case "Filtri":
                    // An unset calculation date is rejected. The message is keyed to
                    // "DataCalcolo", not to the property name.
                    if (Pellarex.EstroAF.DBHelper.IsNullDate(this.DataDisponibile))
                        messageList.Add(new MessageItem("Impostare una Data Calcolo Disponibile", -1, "DataCalcolo", MessageType.Error));

                    // Checked only when ConsideraPresuntoDisponibile is on. Equal dates pass; only
                    // an earlier presumed date is an error.
                    if (this.ConsideraPresuntoDisponibile && this.DataPresuntoDisponibile < this.DataDisponibile)
                        messageList.Add(new MessageItem("La data presunta consegna non può essere minore della data calcolo disponibile", -1, "DataPresuntoDisponibile", MessageType.Error));

                    // At least one of GeneraDocumento or ListaControllo must be set. The same rule
                    // is checked again in Impostazioni with a different message.
                    if (!GeneraDocumento && !ListaControllo)
                        messageList.Add(new MessageItem("Non è stato selezionato il flag Genera Documento", -1, MessageType.Error));
                    // The three Filtri checks are independent, so a single pass can add up to
                    // three errors.
                    break;
                // Only the operation rule is checked here. The date checks from Filtri are not
                // repeated, so dates changed after leaving Filtri are not revalidated in this
                // state.
                case "Impostazioni":
                    if (!GeneraDocumento && !ListaControllo)
                        messageList.Add(new MessageItem("Non è stata selezionata nessuna operazione", -1, MessageType.Error));
                    break;
            }
        }
    }
}
