/*
 * Holds the inputs, settings and working tables for posting finished products against production
 * orders, and turns selected rows into detail parameters for stock movements. The filter fields
 * come in three groups, marked by no suffix or "_OP", by "_IC", and by "_MPS". Every property with
 * a backing field uses the same setter: it compares, raises the changing notification, assigns,
 * then raises the changed notification, so assigning an equal value raises nothing.
 * GetEntityStates gives the four step names in order, and the temp-table properties hold the rows
 * moved between those steps. The two GeneraParametriDettagli overloads build a ParametriDettagli
 * from a header row or a material row. SetRigaLegamiDocumentoOrdineProduzione refreshes a material
 * row from a RigaAvanzamentoOrdineProduzioneResult, calling the virtual
 * CancellaDettagliMovimentazione hook before it overwrites anything.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Produzione
{
    /// <summary>
    /// The contract namespace is part of the serialized form, so changing it breaks exchange with
    /// peers that still use the old one. KnownType registers ProprietaRigaMasterModificata with the
    /// data contract serializer for this entity, which is the declared type of
    /// RigaMasterModificata.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity"), KnownType(typeof(ProprietaRigaMasterModificata))]
    public class VersamentoProdottiFinitiEntity : CategorieArticoliWizardEntity
    {
        #region Membri privati

        #region SEZIONE FILTRI DPO

        /// <summary>
        /// Backing field for OrdiniProduzioneFiltro. It has its own name because the class already
        /// has a member named OrdiniProduzione, the temp table of orders. Like every backing field
        /// here it starts at the language default (false, 0, null or DateTime.MinValue) until a
        /// setter or attribute-driven initialisation assigns it.
        /// </summary>
        private bool mOrdiniProduzioneFiltro;
        /// <summary>
        /// Lower bound of the article code range for the filter group with no suffix; ArticoloA is
        /// the upper bound. Both are limited to 50 characters through StringLen on their
        /// properties.
        /// </summary>
        private string mArticoloDa;
        private string mArticoloA;
        /// <summary>
        /// Paired with mIdRevisioneProdottoFinito_OP: a flag plus a revision id, stored separately,
        /// so the id keeps its value when the flag is turned off.
        /// </summary>
        private bool mConsideraRevisioni_OP;
        /// <summary>
        /// Integer id that stays 0 until it is set, so 0 is the value seen when no revision has
        /// been chosen.
        /// </summary>
        private int mIdRevisioneProdottoFinito_OP;
        private string mDescrizione;
        private string mClasseOrdine_OP;
        /// <summary>
        /// Document state for this filter group, stored as a plain int rather than an enum type.
        /// </summary>
        private int mStatoDocumento;
        private string mDeposito;
        /// <summary>
        /// Warehouse code kept apart from mDeposito; only its property carries StringLen(10).
        /// </summary>
        private string mDepositoWIP;
        /// <summary>
        /// Document number bounds are strings limited to 20 characters, so any ordering between
        /// them is text-based rather than numeric.
        /// </summary>
        private string mNumeroDocumentoDa;
        private string mNumeroDocumentoA;
        /// <summary>
        /// The registration date range for this group has DynamicDate defaults declared on its
        /// properties, first and last day of the month; the fields themselves start at
        /// DateTime.MinValue.
        /// </summary>
        private DateTime mDataRegistrazioneDa;
        private DateTime mDataRegistrazioneA;
        /// <summary>
        /// Single registration date, marked Required on its property, that both
        /// GeneraParametriDettagli overloads copy into the parameters they build.
        /// </summary>
        private DateTime mDataRegistrazione;

        #endregion

        #region SEZIONE FILTRI IMPEGNI CLIENTE

        /// <summary>
        /// Flag that switches on the filter group with the "_IC" suffix; the fields below mirror
        /// the first group and add document date, expected delivery date, customer id and customer
        /// category bounds.
        /// </summary>
        private bool mImpegniCliente;
        private string mArticoloDa_IC;
        private string mArticoloA_IC;
        private string mDescrizione_IC;
        private bool mConsideraRevisioni_IC;
        private int mIdRevisioneProdottoFinito_IC;
        private string mDeposito_IC;
        /// <summary>
        /// Priority in this group is an Int16, while mPriorita_MPS is an int, so code that copies
        /// one into the other must convert.
        /// </summary>
        private Int16 mPriorita_IC;
        private string mNumeroDocumentoDa_IC;
        private string mNumeroDocumentoA_IC;
        private int mStatoDocumento_IC;
        /// <summary>
        /// The "_IC" date bounds carry no DynamicDate attribute on their properties, so unlike the
        /// first group they get no month defaults from attributes and stay at DateTime.MinValue
        /// until set.
        /// </summary>
        private DateTime mDataRegistrazioneDa_IC;
        private DateTime mDataRegistrazioneA_IC;
        private DateTime mDataDocumentoDa_IC;
        private DateTime mDataDocumentoA_IC;
        private DateTime mDataPresuntaConsegnaDa_IC;
        private DateTime mDataPresuntaConsegnaA_IC;
        private string mClasseOrdine_IC;
        /// <summary>
        /// Integer id for this group, 0 when unset.
        /// </summary>
        private int mIdAnagrafica_IC;
        private string mCategoriaCliente_IC;

        #endregion

        #region SEZIONE FILTRI MPS

        /// <summary>
        /// Start of the filter group with the "_MPS" suffix, switched on by mPianiMPS; it has
        /// registration and expected delivery date ranges but no document date range.
        /// </summary>
        private string mDescrizione_MPS;
        private bool mPianiMPS;
        private string mArticoloDa_MPS;
        private string mArticoloA_MPS;
        private bool mConsideraRevisioni_MPS;
        private int mIdRevisioneProdottoFinito_MPS;
        /// <summary>
        /// Stored as int, unlike mPriorita_IC, which is Int16.
        /// </summary>
        private int mPriorita_MPS;
        private string mClasse_MPS;
        private string mNumeroDocumentoDa_MPS;
        private string mNumeroDocumentoA_MPS;
        private DateTime mDataRegistrazioneDa_MPS;
        private DateTime mDataRegistrazioneA_MPS;
        private DateTime mDataPresuntaConsegnaDa_MPS;
        private DateTime mDataPresuntaConsegnaA_MPS;

        #endregion

        /// <summary>
        /// Settings flags that travel with the entity but take no part in the "Filtri" parameter
        /// group, because their properties have no DataParameter attribute.
        /// </summary>
        private bool mAbilitaGestioneDateValidita;
        private bool mGestioneRevisioni;
        private bool mAbilitaFattoreConversioneVariabile;
        private bool mGestioneSovraProduzione;
        /// <summary>
        /// Job code, sub-job and analytic cause; their properties are exposed as "Filtri"
        /// parameters, and the cause uses a different parameter name from its property name.
        /// </summary>
        private string mCommessa;
        private string mSottoCommessa;
        private string mCausaleAnaliticaCommessa;
        /// <summary>
        /// Flag whose property also carries a Column mapping named "DaRicalcolare".
        /// </summary>
        private bool mDaRicalcolare;

        /// <summary>
        /// The only field whose property is placed in the "Selezioni" parameter group.
        /// </summary>
        private bool mWarningBloccanti;

        /// <summary>
        /// Working tables: the TempTable1N fields and the TempTable fields are separate types, and
        /// the positive and negative outcome tables use one of each.
        /// </summary>
        private TempTable1N mOrdiniProduzione;
        private TempTable1N mSimulazione;
        private TempTable mEsitoPositivo;
        private TempTable1N mEsitoNegativo;
        private TempTable mListaControlloPositivo;
        private TempTable1N mListaControlloNegativo;
        /// <summary>
        /// Plain flag kept next to the two control-list tables; nothing in this class ties its
        /// value to their contents.
        /// </summary>
        private bool mListaControllo;
        #endregion
        #region Costruttori

        /// <summary>
        /// Adds nothing beyond the base constructor, so all fields keep their defaults here.
        /// </summary>
        public VersamentoProdottiFinitiEntity()
            : base()
        {
        }

        #endregion
        #region Metodi protected

        /// <summary>
        /// Adds no messages to messageList, so this class contributes no validation rules of its
        /// own on top of what the base class applies.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }

        #endregion
        #region Metodi protected override

        /// <summary>
        /// Overrides the base class step list for this entity.
        /// </summary>
        protected override List<string> GetEntityStates()
        {
            // The order of the names is the step order: "Filtri", then "Selezione", then
            // "ListaControllo", then "Esito". A new list is built on each call, so callers may
            // change the returned list without affecting later calls.
            return new List<string> { "Filtri", "Selezione", "ListaControllo", "Esito" };
        }
        #endregion


        #region Proprietà pubbliche

        #region SEZIONE FILTRI DPO

        /// <summary>
        /// The DataParameter name is "OrdiniProduzione", not the property name, so the parameter
        /// keeps that name even though the property had to be called something else to avoid
        /// clashing with the OrdiniProduzione table property.
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "Filtri", Name = "OrdiniProduzione")]
        public bool OrdiniProduzioneFiltro
        {
            get { return mOrdiniProduzioneFiltro; }
            // The same setter shape is used by every property with a backing field in this class:
            // compare, notify changing, assign, notify changed.
            set
            {
                // For strings the != operator compares by value, so assigning an equal string held
                // in another instance raises no notifications. Assigning null over null also
                // raises none.
                if (mOrdiniProduzioneFiltro != value)
                {
                    RaiseNotifyPropertyChanging("OrdiniProduzioneFiltro");
                    mOrdiniProduzioneFiltro = value;
                    RaiseNotifyPropertyChanged("OrdiniProduzioneFiltro");
                }
            }
        }

        /// <summary>
        /// Carries no DataParameter attribute, unlike most filters in this group, so it is
        /// serialized but not part of the "Filtri" parameter set; the same holds for ArticoloA and
        /// the document number bounds.
        /// </summary>
        [DataMember()]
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

        [DataMember()]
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
        /// Part of the "Filtri" parameters together with IdRevisioneProdottoFinito_OP; nothing in
        /// this class clears the revision id when this flag goes false.
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "Filtri")]
        public bool ConsideraRevisioni_OP
        {
            get { return mConsideraRevisioni_OP; }
            set
            {
                if (mConsideraRevisioni_OP != value)
                {
                    RaiseNotifyPropertyChanging("ConsideraRevisioni_OP");
                    mConsideraRevisioni_OP = value;
                    RaiseNotifyPropertyChanged("ConsideraRevisioni_OP");
                }
            }
        }

        [DataMember()]
        [DataParameter(Group = "Filtri")]
        public int IdRevisioneProdottoFinito_OP
        {
            get { return mIdRevisioneProdottoFinito_OP; }
            set
            {
                if (mIdRevisioneProdottoFinito_OP != value)
                {
                    RaiseNotifyPropertyChanging("IdRevisioneProdottoFinito_OP");
                    mIdRevisioneProdottoFinito_OP = value;
                    RaiseNotifyPropertyChanged("IdRevisioneProdottoFinito_OP");
                }
            }
        }

        /// <summary>
        /// Name is given as an empty string in DataParameter, as on several properties below; the
        /// effect of an empty name depends on how DataParameter is read elsewhere.
        /// </summary>
        [DataMember()]
        [StringLen(1024)]
        [DataParameter(Group = "Filtri", Name = "")]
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

        /// <summary>
        /// Limited to 10 characters, the same limit used by ClasseOrdine_IC and DepositoWIP.
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "Filtri")]
        [StringLen(10)]
        public string ClasseOrdine_OP
        {
            get { return mClasseOrdine_OP; }
            set
            {
                if (mClasseOrdine_OP != value)
                {
                    RaiseNotifyPropertyChanging("ClasseOrdine_OP");
                    mClasseOrdine_OP = value;
                    RaiseNotifyPropertyChanged("ClasseOrdine_OP");
                }
            }
        }

        /// <summary>
        /// Integer state value exposed in the "Filtri" group.
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "Filtri", Name = "")]
        public int StatoDocumento
        {
            get { return mStatoDocumento; }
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
        /// Has no StringLen attribute, unlike DepositoWIP just below.
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "Filtri", Name = "")]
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
        /// Second warehouse filter of this group, limited to 10 characters.
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "Filtri", Name = "")]
        [StringLen(10)]
        public string DepositoWIP
        {
            get { return mDepositoWIP; }
            set
            {
                if (mDepositoWIP != value)
                {
                    RaiseNotifyPropertyChanging("DepositoWIP");
                    mDepositoWIP = value;
                    RaiseNotifyPropertyChanged("DepositoWIP");
                }
            }
        }

        /// <summary>
        /// Limited to 20 characters and not exposed as a DataParameter.
        /// </summary>
        [DataMember()]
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

        [DataMember()]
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
        /// DynamicDate sets the default to the first day of the month; together with
        /// DataRegistrazioneA (last day) the default range covers one whole month.
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "Filtri", Name = "")]
        [DynamicDate(DefaultValue = DynamicDateValues.FirstDayOfMonth)]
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

        /// <summary>
        /// Upper bound of the default monthly range; the attribute names the last day of the month.
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "Filtri", Name = "")]
        [DynamicDate(DefaultValue = DynamicDateValues.LastDayOfMonth)]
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
        /// Required and defaulted from the application date through DynamicDate. Both
        /// GeneraParametriDettagli overloads read this value, so it should be set before they are
        /// called.
        /// </summary>
        [DataMember()]
        [Required]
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

        #endregion

        #region SEZIONE FILTRI IMPEGNI CLIENTE

        /// <summary>
        /// Switches on the "_IC" filter group; the flag is independent of OrdiniProduzioneFiltro
        /// and PianiMPS, and nothing here forces only one group to be active.
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "Filtri")]
        public bool ImpegniCliente
        {
            get { return mImpegniCliente; }
            set
            {
                if (mImpegniCliente != value)
                {
                    RaiseNotifyPropertyChanging("ImpegniCliente");
                    mImpegniCliente = value;
                    RaiseNotifyPropertyChanged("ImpegniCliente");
                }
            }
        }

        /// <summary>
        /// Article range for the "_IC" group, 50 characters each and without DataParameter, the
        /// same as the first group.
        /// </summary>
        [DataMember()]
        [StringLen(50)]
        public string ArticoloDa_IC
        {
            get { return mArticoloDa_IC; }
            set
            {
                if (mArticoloDa_IC != value)
                {
                    RaiseNotifyPropertyChanging("ArticoloDa_IC");
                    mArticoloDa_IC = value;
                    RaiseNotifyPropertyChanged("ArticoloDa_IC");
                }
            }
        }

        [DataMember()]
        [StringLen(50)]
        public string ArticoloA_IC
        {
            get { return mArticoloA_IC; }
            set
            {
                if (mArticoloA_IC != value)
                {
                    RaiseNotifyPropertyChanging("ArticoloA_IC");
                    mArticoloA_IC = value;
                    RaiseNotifyPropertyChanged("ArticoloA_IC");
                }
            }
        }

        /// <summary>
        /// Description filter for this group, up to 1024 characters.
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "Filtri")]
        [StringLen(1024)]
        public string Descrizione_IC
        {
            get { return mDescrizione_IC; }
            set
            {
                if (mDescrizione_IC != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione_IC");
                    mDescrizione_IC = value;
                    RaiseNotifyPropertyChanged("Descrizione_IC");
                }
            }
        }

        [DataMember()]
        [DataParameter(Group = "Filtri")]
        public bool ConsideraRevisioni_IC
        {
            get { return mConsideraRevisioni_IC; }
            set
            {
                if (mConsideraRevisioni_IC != value)
                {
                    RaiseNotifyPropertyChanging("ConsideraRevisioni_IC");
                    mConsideraRevisioni_IC = value;
                    RaiseNotifyPropertyChanged("ConsideraRevisioni_IC");
                }
            }
        }

        /// <summary>
        /// Revision id for this group, 0 when unset.
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "Filtri")]
        public int IdRevisioneProdottoFinito_IC
        {
            get { return mIdRevisioneProdottoFinito_IC; }
            set
            {
                if (mIdRevisioneProdottoFinito_IC != value)
                {
                    RaiseNotifyPropertyChanging("IdRevisioneProdottoFinito_IC");
                    mIdRevisioneProdottoFinito_IC = value;
                    RaiseNotifyPropertyChanged("IdRevisioneProdottoFinito_IC");
                }
            }
        }

        [DataMember()]
        [DataParameter(Group = "Filtri")]
        public string Deposito_IC
        {
            get { return mDeposito_IC; }
            set
            {
                if (mDeposito_IC != value)
                {
                    RaiseNotifyPropertyChanging("Deposito_IC");
                    mDeposito_IC = value;
                    RaiseNotifyPropertyChanged("Deposito_IC");
                }
            }
        }

        /// <summary>
        /// Exposed as Int16; a binding that supplies an int must narrow it.
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "Filtri")]
        public Int16 Priorita_IC
        {
            get { return mPriorita_IC; }
            set
            {
                if (mPriorita_IC != value)
                {
                    RaiseNotifyPropertyChanging("Priorita_IC");
                    mPriorita_IC = value;
                    RaiseNotifyPropertyChanged("Priorita_IC");
                }
            }
        }

        /// <summary>
        /// Document number bounds of this group, 20 characters each, not exposed as DataParameter.
        /// </summary>
        [DataMember()]
        [StringLen(20)]
        public string NumeroDocumentoDa_IC
        {
            get { return mNumeroDocumentoDa_IC; }
            set
            {
                if (mNumeroDocumentoDa_IC != value)
                {
                    RaiseNotifyPropertyChanging("NumeroDocumentoDa_IC");
                    mNumeroDocumentoDa_IC = value;
                    RaiseNotifyPropertyChanged("NumeroDocumentoDa_IC");
                }
            }
        }

        [DataMember()]
        [StringLen(20)]
        public string NumeroDocumentoA_IC
        {
            get { return mNumeroDocumentoA_IC; }
            set
            {
                if (mNumeroDocumentoA_IC != value)
                {
                    RaiseNotifyPropertyChanging("NumeroDocumentoA_IC");
                    mNumeroDocumentoA_IC = value;
                    RaiseNotifyPropertyChanged("NumeroDocumentoA_IC");
                }
            }
        }

        [DataMember()]
        [DataParameter(Group = "Filtri")]
        public int StatoDocumento_IC
        {
            get { return mStatoDocumento_IC; }
            set
            {
                if (mStatoDocumento_IC != value)
                {
                    RaiseNotifyPropertyChanging("StatoDocumento_IC");
                    mStatoDocumento_IC = value;
                    RaiseNotifyPropertyChanged("StatoDocumento_IC");
                }
            }
        }

        /// <summary>
        /// No DynamicDate attribute, so this bound starts at DateTime.MinValue, as do the other
        /// "_IC" date bounds.
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "Filtri")]
        public DateTime DataRegistrazioneDa_IC
        {
            get { return mDataRegistrazioneDa_IC; }
            set
            {
                if (mDataRegistrazioneDa_IC != value)
                {
                    RaiseNotifyPropertyChanging("DataRegistrazioneDa_IC");
                    mDataRegistrazioneDa_IC = value;
                    RaiseNotifyPropertyChanged("DataRegistrazioneDa_IC");
                }
            }
        }

        [DataMember()]
        [DataParameter(Group = "Filtri")]
        public DateTime DataRegistrazioneA_IC
        {
            get { return mDataRegistrazioneA_IC; }
            set
            {
                if (mDataRegistrazioneA_IC != value)
                {
                    RaiseNotifyPropertyChanging("DataRegistrazioneA_IC");
                    mDataRegistrazioneA_IC = value;
                    RaiseNotifyPropertyChanged("DataRegistrazioneA_IC");
                }
            }
        }

        [DataMember()]
        [DataParameter(Group = "Filtri")]
        public DateTime DataDocumentoDa_IC
        {
            get { return mDataDocumentoDa_IC; }
            set
            {
                if (mDataDocumentoDa_IC != value)
                {
                    RaiseNotifyPropertyChanging("DataDocumentoDa_IC");
                    mDataDocumentoDa_IC = value;
                    RaiseNotifyPropertyChanged("DataDocumentoDa_IC");
                }
            }
        }

        [DataMember()]
        [DataParameter(Group = "Filtri")]
        public DateTime DataDocumentoA_IC
        {
            get { return mDataDocumentoA_IC; }
            set
            {
                if (mDataDocumentoA_IC != value)
                {
                    RaiseNotifyPropertyChanging("DataDocumentoA_IC");
                    mDataDocumentoA_IC = value;
                    RaiseNotifyPropertyChanged("DataDocumentoA_IC");
                }
            }
        }

        /// <summary>
        /// Expected delivery date range, present in the "_IC" and "_MPS" groups only.
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "Filtri")]
        public DateTime DataPresuntaConsegnaDa_IC
        {
            get { return mDataPresuntaConsegnaDa_IC; }
            set
            {
                if (mDataPresuntaConsegnaDa_IC != value)
                {
                    RaiseNotifyPropertyChanging("DataPresuntaConsegnaDa_IC");
                    mDataPresuntaConsegnaDa_IC = value;
                    RaiseNotifyPropertyChanged("DataPresuntaConsegnaDa_IC");
                }
            }
        }


        [DataMember()]
        [DataParameter(Group = "Filtri")]
        public DateTime DataPresuntaConsegnaA_IC
        {
            get { return mDataPresuntaConsegnaA_IC; }
            set
            {
                if (mDataPresuntaConsegnaA_IC != value)
                {
                    RaiseNotifyPropertyChanging("DataPresuntaConsegnaA_IC");
                    mDataPresuntaConsegnaA_IC = value;
                    RaiseNotifyPropertyChanged("DataPresuntaConsegnaA_IC");
                }
            }
        }

        /// <summary>
        /// Limited to 10 characters.
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "Filtri")]
        [StringLen(10)]
        public string ClasseOrdine_IC
        {
            get { return mClasseOrdine_IC; }
            set
            {
                if (mClasseOrdine_IC != value)
                {
                    RaiseNotifyPropertyChanging("ClasseOrdine_IC");
                    mClasseOrdine_IC = value;
                    RaiseNotifyPropertyChanged("ClasseOrdine_IC");
                }
            }
        }

        /// <summary>
        /// Integer id filter, 0 when unset.
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "Filtri")]
        public int IdAnagrafica_IC
        {
            get { return mIdAnagrafica_IC; }
            set
            {
                if (mIdAnagrafica_IC != value)
                {
                    RaiseNotifyPropertyChanging("IdAnagrafica_IC");
                    mIdAnagrafica_IC = value;
                    RaiseNotifyPropertyChanged("IdAnagrafica_IC");
                }
            }
        }

        /// <summary>
        /// Category code filter with no length limit declared.
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "Filtri")]
        public string CategoriaCliente_IC
        {
            get { return mCategoriaCliente_IC; }
            set
            {
                if (mCategoriaCliente_IC != value)
                {
                    RaiseNotifyPropertyChanging("CategoriaCliente_IC");
                    mCategoriaCliente_IC = value;
                    RaiseNotifyPropertyChanged("CategoriaCliente_IC");
                }
            }
        }
        
        #endregion

        #region SEZIONE FILTRI MPS

        /// <summary>
        /// Description filter of the "_MPS" group, up to 1024 characters.
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "Filtri")]
        [StringLen(1024)]
        public string Descrizione_MPS
        {
            get { return mDescrizione_MPS; }
            set
            {
                if (mDescrizione_MPS != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione_MPS");
                    mDescrizione_MPS = value;
                    RaiseNotifyPropertyChanged("Descrizione_MPS");
                }
            }
        }

        /// <summary>
        /// Switches on the "_MPS" filter group.
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "Filtri")]
        public bool PianiMPS
        {
            get { return mPianiMPS; }
            set
            {
                if (mPianiMPS != value)
                {
                    RaiseNotifyPropertyChanging("PianiMPS");
                    mPianiMPS = value;
                    RaiseNotifyPropertyChanged("PianiMPS");
                }
            }
        }

        /// <summary>
        /// Article range for the "_MPS" group, 50 characters each and without DataParameter.
        /// </summary>
        [DataMember()]
        [StringLen(50)]
        public string ArticoloDa_MPS
        {
            get { return mArticoloDa_MPS; }
            set
            {
                if (mArticoloDa_MPS != value)
                {
                    RaiseNotifyPropertyChanging("ArticoloDa_MPS");
                    mArticoloDa_MPS = value;
                    RaiseNotifyPropertyChanged("ArticoloDa_MPS");
                }
            }
        }

        [DataMember()]
        [StringLen(50)]
        public string ArticoloA_MPS
        {
            get { return mArticoloA_MPS; }
            set
            {
                if (mArticoloA_MPS != value)
                {
                    RaiseNotifyPropertyChanging("ArticoloA_MPS");
                    mArticoloA_MPS = value;
                    RaiseNotifyPropertyChanged("ArticoloA_MPS");
                }
            }
        }

        [DataMember()]
        [DataParameter(Group = "Filtri")]
        public bool ConsideraRevisioni_MPS
        {
            get { return mConsideraRevisioni_MPS; }
            set
            {
                if (mConsideraRevisioni_MPS != value)
                {
                    RaiseNotifyPropertyChanging("ConsideraRevisioni_MPS");
                    mConsideraRevisioni_MPS = value;
                    RaiseNotifyPropertyChanged("ConsideraRevisioni_MPS");
                }
            }
        }

        [DataMember()]
        [DataParameter(Group = "Filtri")]
        public int IdRevisioneProdottoFinito_MPS
        {
            get { return mIdRevisioneProdottoFinito_MPS; }
            set
            {
                if (mIdRevisioneProdottoFinito_MPS != value)
                {
                    RaiseNotifyPropertyChanging("IdRevisioneProdottoFinito_MPS");
                    mIdRevisioneProdottoFinito_MPS = value;
                    RaiseNotifyPropertyChanged("IdRevisioneProdottoFinito_MPS");
                }
            }
        }

        /// <summary>
        /// Stored as int, unlike Priorita_IC.
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "Filtri")]
        public int Priorita_MPS
        {
            get { return mPriorita_MPS; }
            set
            {
                if (mPriorita_MPS != value)
                {
                    RaiseNotifyPropertyChanging("Priorita_MPS");
                    mPriorita_MPS = value;
                    RaiseNotifyPropertyChanged("Priorita_MPS");
                }
            }
        }

        /// <summary>
        /// Class code for this group with no StringLen, unlike ClasseOrdine_OP and ClasseOrdine_IC.
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "Filtri")]
        public string Classe_MPS
        {
            get { return mClasse_MPS; }
            set
            {
                if (mClasse_MPS != value)
                {
                    RaiseNotifyPropertyChanging("Classe_MPS");
                    mClasse_MPS = value;
                    RaiseNotifyPropertyChanged("Classe_MPS");
                }
            }
        }

        /// <summary>
        /// Document number bounds of this group, 20 characters each.
        /// </summary>
        [DataMember()]
        [StringLen(20)]
        public string NumeroDocumentoDa_MPS
        {
            get { return mNumeroDocumentoDa_MPS; }
            set
            {
                if (mNumeroDocumentoDa_MPS != value)
                {
                    RaiseNotifyPropertyChanging("NumeroDocumentoDa_MPS");
                    mNumeroDocumentoDa_MPS = value;
                    RaiseNotifyPropertyChanged("NumeroDocumentoDa_MPS");
                }
            }
        }

        [DataMember()]
        [StringLen(20)]
        public string NumeroDocumentoA_MPS
        {
            get { return mNumeroDocumentoA_MPS; }
            set
            {
                if (mNumeroDocumentoA_MPS != value)
                {
                    RaiseNotifyPropertyChanging("NumeroDocumentoA_MPS");
                    mNumeroDocumentoA_MPS = value;
                    RaiseNotifyPropertyChanged("NumeroDocumentoA_MPS");
                }
            }
        }

        /// <summary>
        /// The "_MPS" date bounds also have no DynamicDate default.
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "Filtri")]
        public DateTime DataRegistrazioneDa_MPS
        {
            get { return mDataRegistrazioneDa_MPS; }
            set
            {
                if (mDataRegistrazioneDa_MPS != value)
                {
                    RaiseNotifyPropertyChanging("DataRegistrazioneDa_MPS");
                    mDataRegistrazioneDa_MPS = value;
                    RaiseNotifyPropertyChanged("DataRegistrazioneDa_MPS");
                }
            }
        }

        [DataMember()]
        [DataParameter(Group = "Filtri")]
        public DateTime DataRegistrazioneA_MPS
        {
            get { return mDataRegistrazioneA_MPS; }
            set
            {
                if (mDataRegistrazioneA_MPS != value)
                {
                    RaiseNotifyPropertyChanging("DataRegistrazioneA_MPS");
                    mDataRegistrazioneA_MPS = value;
                    RaiseNotifyPropertyChanged("DataRegistrazioneA_MPS");
                }
            }
        }

        [DataMember()]
        [DataParameter(Group = "Filtri")]
        public DateTime DataPresuntaConsegnaDa_MPS
        {
            get { return mDataPresuntaConsegnaDa_MPS; }
            set
            {
                if (mDataPresuntaConsegnaDa_MPS != value)
                {
                    RaiseNotifyPropertyChanging("DataPresuntaConsegnaDa_MPS");
                    mDataPresuntaConsegnaDa_MPS = value;
                    RaiseNotifyPropertyChanged("DataPresuntaConsegnaDa_MPS");
                }
            }
        }

        [DataMember()]
        [DataParameter(Group = "Filtri")]
        public DateTime DataPresuntaConsegnaA_MPS
        {
            get { return mDataPresuntaConsegnaA_MPS; }
            set
            {
                if (mDataPresuntaConsegnaA_MPS != value)
                {
                    RaiseNotifyPropertyChanging("DataPresuntaConsegnaA_MPS");
                    mDataPresuntaConsegnaA_MPS = value;
                    RaiseNotifyPropertyChanged("DataPresuntaConsegnaA_MPS");
                }
            }
        }
        #endregion

        /// <summary>
        /// Auto-property, so setting it raises no change notifications; SetEsercizio is the only
        /// place in this class that assigns it. NoTemplate is applied to it alone among the members
        /// here.
        /// </summary>
        [DataMember()]
        [NoTemplate]
        public bool MagazzinoDaAggiornare { get; set; }

        /// <summary>
        /// Serialized but not a DataParameter; the settings flags below follow the same pattern.
        /// </summary>
        [DataMember()]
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
        /// Plain flag with notifications; no logic in this class reads it.
        /// </summary>
        [DataMember()]
        public bool GestioneRevisioni
        {
            get { return mGestioneRevisioni; }
            set
            {
                if (mGestioneRevisioni != value)
                {
                    RaiseNotifyPropertyChanging("GestioneRevisioni");
                    mGestioneRevisioni = value;
                    RaiseNotifyPropertyChanged("GestioneRevisioni");
                }
            }
        }

        [DataMember()]
        public bool AbilitaFattoreConversioneVariabile
        {
            get { return mAbilitaFattoreConversioneVariabile; }
            set
            {
                if (mAbilitaFattoreConversioneVariabile != value)
                {
                    RaiseNotifyPropertyChanging("AbilitaFattoreConversioneVariabile");
                    mAbilitaFattoreConversioneVariabile = value;
                    RaiseNotifyPropertyChanged("AbilitaFattoreConversioneVariabile");
                }
            }
        }

        /// <summary>
        /// DataMember without parentheses is the same attribute with no arguments.
        /// </summary>
        [DataMember]
        public bool GestioneSovraProduzione
        {
            get { return mGestioneSovraProduzione; }
            set
            {
                if (mGestioneSovraProduzione != value)
                {
                    RaiseNotifyPropertyChanging("GestioneSovraProduzione");
                    mGestioneSovraProduzione = value;
                    RaiseNotifyPropertyChanged("GestioneSovraProduzione");
                }
            }
        }



        /// <summary>
        /// Also mapped to a column named "Commessa" and exposed as a "Filtri" parameter.
        /// </summary>
        [DataMember()]
        [Column(Name = "Commessa")]
        [DataParameter(Group = "Filtri", Name = "")]
        public string Commessa
        {
            get { return mCommessa; }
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
        /// <summary>
        /// Exposed as a parameter but, unlike Commessa, with no Column mapping.
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "Filtri", Name = "")]
        public string SottoCommessa
        {
            get { return mSottoCommessa; }
            set
            {
                if (mSottoCommessa != value)
                {
                    RaiseNotifyPropertyChanging("SottoCommessa");
                    mSottoCommessa = value;
                    RaiseNotifyPropertyChanged("SottoCommessa");
                }
            }
        }
        /// <summary>
        /// Parameter name is "CodCausaleAnaCom", so anything binding by parameter name must use
        /// that name, not the property name.
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "Filtri", Name = "CodCausaleAnaCom")] 
        public string CausaleAnaliticaCommessa
        {
            get { return mCausaleAnaliticaCommessa; }
            set
            {
                if (mCausaleAnaliticaCommessa != value)
                {
                    RaiseNotifyPropertyChanging("CausaleAnaliticaCommessa");
                    mCausaleAnaliticaCommessa = value;
                    RaiseNotifyPropertyChanged("CausaleAnaliticaCommessa");
                }
            }
        }


        /// <summary>
        /// Mapped to the "DaRicalcolare" column and not exposed as a DataParameter.
        /// </summary>
        [DataMember()]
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
        /// Placed in the "Selezioni" parameter group, the only member using that group name.
        /// </summary>
        [DataMember()]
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
        /// <summary>
        /// Auto-property whose type is the one registered through KnownType on the class.
        /// </summary>
        [DataMember]
        public ProprietaRigaMasterModificata RigaMasterModificata { get; set; }

        /// <summary>
        /// The two reparto types are auto-properties, so changes to them raise no notifications.
        /// </summary>
        [DataMember()]
        public TipoRipartoAnalitico TipoRipartoCausaleAnalitica { get; set; }
        [DataMember()]
        public TipoRipartoCdcCom TipoRipartoCommessa { get; set; }

        /// <summary>
        /// Auto-property flag with no notifications.
        /// </summary>
        [DataMember()]
        public bool ModificaQtaRigaQtaDettagli { get; set; }

        #region Tabelle temporanee alla maschera

        /// <summary>
        /// Table of orders; notifications fire only when a different instance is assigned, so
        /// changing rows inside the same table raises nothing from this property.
        /// </summary>
        [DataMember()]
        public TempTable1N OrdiniProduzione
        {
            get { return mOrdiniProduzione; }
            set
            {
                if (mOrdiniProduzione != value)
                {
                    RaiseNotifyPropertyChanging("OrdiniProduzione");
                    mOrdiniProduzione = value;
                    RaiseNotifyPropertyChanged("OrdiniProduzione");
                }
            }
        }

        /// <summary>
        /// Head and row movement detail tables are auto-properties and raise no notifications when
        /// replaced.
        /// </summary>
        [DataMember()]
        public TempTable DettagliMovimentazioneTeste { get; set; }

        [DataMember()]
        public TempTable DettagliMovimentazioneRighe { get; set; }

        /// <summary>
        /// Simulation table, swapped as a whole with notifications.
        /// </summary>
        [DataMember()]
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

        /// <summary>
        /// Positive outcome table; unlike EsitoNegativo it is a plain TempTable.
        /// </summary>
        [DataMember()]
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

        /// <summary>
        /// Has no DataMember attribute, so with DataContract on the class it is left out of the
        /// serialized entity and arrives empty on the other side.
        /// </summary>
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

        /// <summary>
        /// Also has no DataMember attribute, so it is not serialized, while ListaControlloNegativo
        /// is.
        /// </summary>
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

        /// <summary>
        /// Negative control-list table, serialized, of type TempTable1N.
        /// </summary>
        [DataMember()]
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
        /// Serialized flag; this class sets no link between it and the control-list tables.
        /// </summary>
        [DataMember()]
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

        #endregion
        #region Metodi pubblici

        /// <summary>
        /// Copies only MagazzinoDaAggiornare from the fiscal year object; a null argument throws
        /// NullReferenceException.
        /// </summary>
        public void SetEsercizio(Esercizio esercizio)
        {
            MagazzinoDaAggiornare = esercizio.MagazzinoDaAggiornare;
        }

        /// <summary>
        /// Builds detail parameters for the finished-product header row. The quantity is taken as
        /// already being in the base unit, and the row id is fixed at 1.
        /// </summary>
        public ParametriDettagli GeneraParametriDettagli(TestaDocumentoSelezioniVersamentoProdottiFiniti rigaProdottoFinito, DettagliRigaAvanzamentoOrdineProduzioneResult dettagliRigaAvanzamentoOrdineProduzioneResult)
        {
            ParametriDettagli parametri = new ParametriDettagli();
            // Set only in this overload; the material overload leaves DettagliDiTesta at its
            // default.
            parametri.DettagliDiTesta = true;
            // The movement detail list is assigned, not copied, so later changes to the result's
            // list are visible through the parameters. A null list makes the Count check below
            // throw.
            parametri.DettagliMovimentazione = dettagliRigaAvanzamentoOrdineProduzioneResult.DettagliMovimentazione;
            parametri.IsReadOnly = false;
            // The family type is derived from the production order document type, the same as in
            // the material overload.
            parametri.TipoFamiglia = UtilityGestionale.TipoFamiglia(TipologiaDocumento.OrdineProduzione);
            parametri.FromMorphing = true;
            parametri.FromImportazione = true;
            parametri.TipoDocumento = TipologiaDocumento.OrdineProduzione;
            parametri.IdDocumento = rigaProdottoFinito.IdDocumento;
            // Takes the entity's current DataRegistrazione at the time of the call.
            parametri.DataRegistrazione = DataRegistrazione;
            // The header always uses row 1, and IdRigaDocumentoCollegata below is also 1, so the
            // link points to row 1 of the same document.
            parametri.IdRiga = 1;
            parametri.Articolo = rigaProdottoFinito.Articolo;
            // Quantity and base quantity are both QuantitaDaVersare, with a fixed factor of 1 and
            // no variable factor, so the two stay equal. For example, 12 units to post give
            // Quantita 12 and QuantitaBase 12.
            parametri.Quantita = rigaProdottoFinito.QuantitaDaVersare;
            parametri.QuantitaBase = rigaProdottoFinito.QuantitaDaVersare;
            parametri.FattoreConversione = 1;
            parametri.FattoreConversioneVariabile = false;
            // The same unit is used as both unit and base unit, which matches the fixed factor of
            // 1.
            parametri.UnitaMisura = rigaProdottoFinito.UnitaMisura;
            parametri.UnitaMisuraBase = rigaProdottoFinito.UnitaMisura;
            // Unit value is fixed at 0 for the finished-product load, while the material overload
            // copies the row value.
            parametri.ValoreUnitario = 0;
            // The first cause and its flags come from the finished-product load cause of the row.
            parametri.Causale1 = rigaProdottoFinito.CausaleCaricoPF;
            parametri.Causale1_FlagQtaDisponibile = rigaProdottoFinito.CausaleCaricoPF_FlagQtaDisponibile;
            parametri.Causale1_MovimentoDaDepositoADeposito = rigaProdottoFinito.CausaleCaricoPF_MovimentoDaDepositoADeposito;
            // The deposit and its location settings come from the row's Deposito fields.
            parametri.Deposito1 = rigaProdottoFinito.Deposito;
            parametri.Deposito1_GestisceUbicazioni = rigaProdottoFinito.Deposito_GestisceUbicazioni;
            parametri.Deposito1_NumeroCoordinate = rigaProdottoFinito.Deposito_NumeroCoordinate;
            parametri.Deposito1_UbicazioniFacoltative = rigaProdottoFinito.Deposito_UbicazioniFacoltative;
            // Lot, serial-number and variant settings are copied one to one from the row.
            parametri.GestitoLotti = rigaProdottoFinito.GestitoLotti;
            parametri.LottiAutomatici = rigaProdottoFinito.LottiAutomatici;
            parametri.GeneraCodiceLottoPreSalvataggio = rigaProdottoFinito.GeneraCodiceLottoPreSalvataggio;
            parametri.ClasseNumerazioneLotti = rigaProdottoFinito.ClasseNumerazioneLotti;
            parametri.GestitoMatricole = rigaProdottoFinito.GestitoMatricole;
            parametri.MatricoleAutomatiche = rigaProdottoFinito.MatricoleAutomatiche;
            parametri.GeneraCodiceMatricolaPreSalvataggio = rigaProdottoFinito.GeneraCodiceMatricolaPreSalvataggio;
            parametri.ClasseNumerazioneMatricole = rigaProdottoFinito.ClasseNumerazioneMatricole;
            parametri.GestitoVarianti = rigaProdottoFinito.GestitoVarianti;
            parametri.NumeroVarianti = rigaProdottoFinito.NumeroVarianti;
            // The linked document is the same production order document as IdDocumento, and it is
            // typed as OrdineProduzione.
            parametri.IdDocumentoCollegato = rigaProdottoFinito.IdDocumento;
            parametri.IdRigaDocumentoCollegata = 1;
            parametri.TipoDocumentoCollegato = TipologiaDocumento.OrdineProduzione;

            // With an empty detail list the parameters are marked as holding a placeholder detail.
            // Otherwise DettaglioFittizio keeps the default of a new ParametriDettagli. The
            // material overload makes no such check.
            if (dettagliRigaAvanzamentoOrdineProduzioneResult.DettagliMovimentazione.Count == 0)
            {
                parametri.DettaglioFittizio = true;
            }

            return parametri;
        }

        /// <summary>
        /// Builds detail parameters for a material row. The row's own id and conversion factor are
        /// used, so the base quantity is scaled. For example, 4 to unload with factor 12 gives
        /// QuantitaBase 48, and with factor 0 it would give 0.
        /// </summary>
        public ParametriDettagli GeneraParametriDettagli(RigaDocumentoSelezioniVersamentoProdottiFiniti rigaMateriali, DettagliRigaAvanzamentoOrdineProduzioneResult dettagliRigaAvanzamentoOrdineProduzioneResult)
        {
            // Unlike the header overload, this sets VisualizzaDisponibile and
            // VisualizzaPresuntoDisponibile to true, and leaves DettagliDiTesta and
            // DettaglioFittizio untouched. The material row's cause, deposit and unit value are
            // used as they stand, so the row should be filled first, for example through
            // SetRigaLegamiDocumentoOrdineProduzione.
            return new ParametriDettagli
            {
                DettagliMovimentazione = dettagliRigaAvanzamentoOrdineProduzioneResult.DettagliMovimentazione,
                IsReadOnly = false,
                TipoFamiglia = UtilityGestionale.TipoFamiglia(TipologiaDocumento.OrdineProduzione),
                FromMorphing = true,
                FromImportazione = true,
                TipoDocumento = TipologiaDocumento.OrdineProduzione,
                IdDocumento = rigaMateriali.IdDocumento,
                DataRegistrazione = DataRegistrazione,
                IdRiga = rigaMateriali.IdRiga,
                Articolo = rigaMateriali.Articolo,
                Quantita = rigaMateriali.QuantitaDaScaricare,
                QuantitaBase = rigaMateriali.QuantitaDaScaricare * rigaMateriali.FattoreConversione,
                FattoreConversione = rigaMateriali.FattoreConversione,
                FattoreConversioneVariabile = rigaMateriali.FattoreConversioneVariabile,
                UnitaMisura = rigaMateriali.UnitaMisura,
                UnitaMisuraBase = rigaMateriali.UnitaMisura,
                ValoreUnitario = rigaMateriali.ValoreUnitario,
                Causale1 = rigaMateriali.CausaleScaricoMateriali,
                Causale1_FlagQtaDisponibile = rigaMateriali.CausaleScaricoMateriali_FlagQtaDisponibile,
                Causale1_MovimentoDaDepositoADeposito = rigaMateriali.CausaleScaricoMateriali_MovimentoDaDepositoADeposito,
                Deposito1 = rigaMateriali.Deposito,
                Deposito1_GestisceUbicazioni = rigaMateriali.Deposito_GestisceUbicazioni,
                Deposito1_NumeroCoordinate = rigaMateriali.Deposito_NumeroCoordinate,
                Deposito1_UbicazioniFacoltative = rigaMateriali.Deposito_UbicazioniFacoltative,
                GestitoLotti = rigaMateriali.GestitoLotti,
                LottiAutomatici = rigaMateriali.LottiAutomatici,
                GeneraCodiceLottoPreSalvataggio = rigaMateriali.GeneraCodiceLottoPreSalvataggio,
                ClasseNumerazioneLotti = rigaMateriali.ClasseNumerazioneLotti,
                GestitoMatricole = rigaMateriali.GestitoMatricole,
                MatricoleAutomatiche = rigaMateriali.MatricoleAutomatiche,
                GeneraCodiceMatricolaPreSalvataggio = rigaMateriali.GeneraCodiceMatricolaPreSalvataggio,
                ClasseNumerazioneMatricole = rigaMateriali.ClasseNumerazioneMatricole,
                GestitoVarianti = rigaMateriali.GestitoVarianti,
                NumeroVarianti = rigaMateriali.NumeroVarianti,
                VisualizzaDisponibile = true,
                VisualizzaPresuntoDisponibile = true,
                IdDocumentoCollegato = rigaMateriali.IdDocumento,
                IdRigaDocumentoCollegata = rigaMateriali.IdRiga,
                TipoDocumentoCollegato = TipologiaDocumento.OrdineProduzione
            };
        }

        /// <summary>
        /// Nuovo metodo per poter settare tutte le proprietà
        /// </summary>
        /// <param name="rigaLegame"></param>
        /// <param name="result"></param>
        /// <param name="idDocumento"></param>
        public void SetRigaLegamiDocumentoOrdineProduzione(RigaDocumentoSelezioniVersamentoProdottiFiniti rigaLegame, RigaAvanzamentoOrdineProduzioneResult result, int idDocumento)
        {
            // With a null result the method returns without doing anything, and
            // CancellaDettagliMovimentazione is not called either.
            if (result != null)
            {
                // The hook runs before any field is overwritten, so an override still sees the
                // row's previous article, deposit and quantities when it removes the movement
                // details.
                CancellaDettagliMovimentazione(rigaLegame);

                // A non-zero sequence already on the row is kept; only a row with sequence 0 takes
                // the result's sequence.
                if (rigaLegame.Sequenza == 0)
                {
                    rigaLegame.Sequenza = result.Sequenza;
                }

                // The document id comes from the parameter rather than from the result.
                rigaLegame.IdDocumento = idDocumento;
                rigaLegame.TipoFiglio = result.TipoFiglio;
                rigaLegame.Articolo = result.Articolo;

                // Lot settings, including the automatic load and unload flags, are taken from the
                // result.
                rigaLegame.GestitoLotti = result.GestitoLotti;
                rigaLegame.LottiAutomatici = result.LottiAutomatici;
                rigaLegame.ClasseNumerazioneLotti = result.ClasseNumerazioneLotti;
                rigaLegame.LottiCaricoAutomatico = result.LottiCaricoAutomatico;
                rigaLegame.LottiScaricoAutomatico = result.LottiScaricoAutomatico;

                // Serial-number settings are copied in the same way.
                rigaLegame.GestitoMatricole = result.GestitoMatricole;
                rigaLegame.MatricoleAutomatiche = result.MatricoleAutomatiche;
                rigaLegame.ClasseNumerazioneMatricole = result.ClasseNumerazioneMatricole;
                rigaLegame.MatricoleCaricoAutomatico = result.MatricoleCaricoAutomatico;
                rigaLegame.MatricoleScaricoAutomatico = result.MatricoleScaricoAutomatico;

                rigaLegame.GestitoVarianti = result.GestitoVarianti;
                rigaLegame.NumeroVarianti = result.NumeroVarianti;
                rigaLegame.Descrizione = result.Descrizione;
                rigaLegame.UnitaMisura = result.UnitaMisura;

                // A row is only ever switched to Selected here. When the quantity is 0 or
                // negative, IsSelected is left as it was, so a row that was already selected stays
                // selected.
                if (result.Quantita > 0)
                {
                    rigaLegame.IsSelected = TempTableColumnIsSelected.Selected;
                }
                rigaLegame.QuantitaDisponibile = result.QuantitaDisponibile;
                // The available base quantity is set to the available quantity itself, not scaled
                // by the factor, while the quantity to unload takes its base value from
                // result.QuantitaBase. For example, 10 available with factor 12 gives
                // QuantitaDisponibileBase 10.
                rigaLegame.QuantitaDisponibileBase = result.QuantitaDisponibile;
                rigaLegame.QuantitaDaScaricare = result.Quantita;
                rigaLegame.QuantitaDaScaricareBase = result.QuantitaBase;
                // The factor is set here for every row type, so rows of type
                // FantasmaSenzaMateriali also get it even though they skip the block below.
                rigaLegame.FattoreConversione = result.FattoreConversione;
                rigaLegame.FattoreConversioneVariabile = result.FattoreConversioneVariabile;



                // Unit value is taken for every row type.
                rigaLegame.ValoreUnitario = result.ValoreUnitario;

                // Rows of type FantasmaSenzaMateriali keep whatever valuation type, semi-finished
                // revision, unload cause and deposit fields they already had. All other types take
                // them from the result.
                if (rigaLegame.TipoFiglio != TipoRigaLegameDistintaBase.FantasmaSenzaMateriali)
                {
                    rigaLegame.TipoValorizzazioneCostoMateriali = result.TipoValorizzazione;
                    rigaLegame.IdRevisioneSemilavorato = result.IdRevisioneSemilavorato;
                    rigaLegame.FattoreConversione = result.FattoreConversione;
                    rigaLegame.FattoreConversioneVariabile = result.FattoreConversioneVariabile;
                    // The row's material unload cause and its two flags come from the result's
                    // raw-material unload cause, which is the cause GeneraParametriDettagli later
                    // passes on as Causale1.
                    rigaLegame.CausaleScaricoMateriali = result.CausaleScaricoMateriePrime;
                    rigaLegame.CausaleScaricoMateriali_MovimentoDaDepositoADeposito = result.CausaleScaricoMateriePrime_MovimentoDaDepositoADeposito;
                    rigaLegame.CausaleScaricoMateriali_FlagQtaDisponibile = result.CausaleScaricoMateriePrime_FlagQtaDisponibile;
                    // The deposit and its location settings come from the result's first deposit.
                    rigaLegame.Deposito = result.Deposito1;
                    rigaLegame.Deposito_GestisceUbicazioni = result.Deposito1_GestisceUbicazioni;
                    rigaLegame.Deposito_NumeroCoordinate = result.Deposito1_NumeroCoordinate;
                    rigaLegame.Deposito_UbicazioniFacoltative = result.Deposito1_UbicazioniFacoltative;
                }
            }
        }

        /// <summary>
        /// The base version does nothing, so it is safe to call from
        /// SetRigaLegamiDocumentoOrdineProduzione when no override exists.
        /// </summary>
        public virtual void CancellaDettagliMovimentazione(RigaDocumentoSelezioniVersamentoProdottiFiniti riga)
        {
            // Nei figli se ci sono dei dettagli movimentazione vanno cancellati
        }

        /// <summary>
        /// Copies only the three location settings of the deposit. The row's Deposito code is not
        /// changed here, and a null deposito throws NullReferenceException.
        /// </summary>
        public void SetDepositoScaricoMateriali(RigaDocumentoSelezioniVersamentoProdottiFiniti rigaMateriale, Deposito deposito)
        {
            rigaMateriale.Deposito_GestisceUbicazioni = deposito.GestisceUbicazioni;
            rigaMateriale.Deposito_NumeroCoordinate = deposito.NumeroCoordinate;
            rigaMateriale.Deposito_UbicazioniFacoltative = deposito.UbicazioniFacoltative;
        }
        #endregion
    }
}
