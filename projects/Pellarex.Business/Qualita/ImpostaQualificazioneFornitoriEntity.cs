/*
 * Holds the inputs, settings and intermediate results of a supplier-qualification wizard as one
 * serializable entity, organised into five named states: Filtri, Selezione, Simulazione,
 * ListaControllo and Esito. Filter and setting values are plain scalar properties, and several
 * carry DataParameter group tags that match those state names. The results of later steps are held
 * as TempTable and TempTable1N references. Every settable property raises a changing notification
 * before the write and a changed notification after it, and raises neither when the new value
 * equals the current one. Validation first defers to the base class and then rejects an analysis
 * type of Nessuna.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.EstroAF;
using Enum = Pellarex.Enum;


namespace Pellarex.Qualita
{
    /// <summary>
    /// With DataContract applied, only members marked DataMember are serialized, under this
    /// namespace; a new field that lacks the attribute will not reach the other side.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ImpostaQualificazioneFornitoriEntity : CategorieArticoliWizardEntity
    {
        /// <summary>
        /// Filter values start at the type defaults: 0, null, false, or DateTime.MinValue for
        /// dates, until a caller or an attribute-driven default sets them.
        /// </summary>
        private int mIdFornitore;
        private string mCategoriaFornitore;
        private string mFornitore_CategoriaFornitore;
        private string mArticoloDa;
        private string mArticoloA;
        private System.DateTime mDataRegistrazioneDa;
        private System.DateTime mDataRegistrazioneA;
        private bool mFornitoriAttivi;
        private System.DateTime mDataUltimoAggiornamento;
        private string mCriterioQualificazione;

        /// <summary>
        /// Unlike the filter fields, this field's type makes it a DataParameter in the
        /// "Impostazioni" group rather than "Filtri".
        /// </summary>
        private Enum.TipoAnalisiQualita mTipoAnalisi;
        /// <summary>
        /// There are seven result holders, four TempTable1N and three TempTable, and all of them
        /// start null until something assigns them.
        /// </summary>
        private EstroAF.TempTable1N mSelezioneFornitori;
        private EstroAF.TempTable1N mSimulazioneFornitori;
        private EstroAF.TempTable1N mListaControlloFornitori;
        private EstroAF.TempTable mListaControlloFornitoriNegativi;
        private EstroAF.TempTable mListaControlloFornitoriArticoliNegativi;
        private EstroAF.TempTable mEsitoPositivo;
        private EstroAF.TempTable1N mEsitoNegativo;
        private bool mAbilitaGestioneDateValidita;
        #region Costruttore
        public ImpostaQualificazioneFornitoriEntity()
        {
        }
        #endregion

        #region Metodi Protected
        /// <summary>
        /// Returns a new list on each call, so a caller that changes it does not affect later
        /// calls; the names are returned in this order.
        /// </summary>
        protected override List<string> GetEntityStates()
        {
            return new List<string>(new string[] { "Filtri", "Selezione", "Simulazione", "ListaControllo", "Esito" });
        }
        /// <summary>
        /// The base checks run first, so their messages come before the analysis-type message in
        /// the list.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);

            // An enum value type can never be null, so this explicit comparison is what rejects
            // the Nessuna value that a presence check alone would let through.
            if (TipoAnalisi == Enum.TipoAnalisiQualita.Nessuna)
            {
                // The message is tied to the property by the name "TipoAnalisi", with -1 passed as
                // the second argument.
                messageList.Add(new MessageItem("Impostare il Tipo Analisi", -1, "TipoAnalisi"));
            }
        }
        #endregion

        #region Proprietà
        /// <summary>
        /// Setter pattern used throughout: comparing before writing keeps repeated assignments of
        /// the same value silent, and the changing notification is raised while the old value is
        /// still readable.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri", Name = "")]
        public int IdFornitore
        {
            get { return mIdFornitore; }
            set
            {
                if (mIdFornitore != value)
                {
                    RaiseNotifyPropertyChanging("IdFornitore");
                    mIdFornitore = value;
                    RaiseNotifyPropertyChanged("IdFornitore");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Filtri", Name = "")]
        public string CategoriaFornitore
        {
            get { return mCategoriaFornitore; }
            set
            {
                if (mCategoriaFornitore != value)
                {
                    RaiseNotifyPropertyChanging("CategoriaFornitore");
                    mCategoriaFornitore = value;
                    RaiseNotifyPropertyChanged("CategoriaFornitore");
                }
            }
        }
        /// <summary>
        /// Serialized but, unlike CategoriaFornitore, carries no DataParameter tag, so it is not
        /// part of the "Filtri" group.
        /// </summary>
        [DataMember]
        public string Fornitore_CategoriaFornitore
        {
            get { return mFornitore_CategoriaFornitore; }
            set
            {
                if (mFornitore_CategoriaFornitore != value)
                {
                    RaiseNotifyPropertyChanging("Fornitore_CategoriaFornitore");
                    mFornitore_CategoriaFornitore = value;
                    RaiseNotifyPropertyChanged("Fornitore_CategoriaFornitore");
                }
            }
        }

        /// <summary>
        /// ArticoloDa and ArticoloA bound an article range, and neither is tagged as a
        /// DataParameter.
        /// </summary>
        [DataMember]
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
        /// The DynamicDate attribute declares a first-day-of-month default, and DateTime inequality
        /// compares ticks only, so values that differ only in Kind count as equal and raise no
        /// notifications.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri", Name = "")]
        [DynamicDate(DefaultValue = DynamicDateValues.FirstDayOfMonth)]
        public System.DateTime DataRegistrazioneDa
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
        /// Its default is declared as Yesterday, so with both defaults applied on the first of a
        /// month the range starts after it ends.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri", Name = "")]
        [DynamicDate(DefaultValue = DynamicDateValues.Yesterday)]
        public System.DateTime DataRegistrazioneA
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
        /// Defaults to false until it is set.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri", Name = "")]
        public bool FornitoriAttivi
        {
            get { return mFornitoriAttivi; }
            set
            {
                if (mFornitoriAttivi != value)
                {
                    RaiseNotifyPropertyChanging("FornitoriAttivi");
                    mFornitoriAttivi = value;
                    RaiseNotifyPropertyChanged("FornitoriAttivi");
                }
            }
        }

        /// <summary>
        /// It has no DynamicDate attribute, so it stays at DateTime.MinValue unless assigned.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri", Name = "")]
        public System.DateTime DataUltimoAggiornamento
        {
            get { return mDataUltimoAggiornamento; }
            set
            {
                if (mDataUltimoAggiornamento != value)
                {
                    RaiseNotifyPropertyChanging("DataUltimoAggiornamento");
                    mDataUltimoAggiornamento = value;
                    RaiseNotifyPropertyChanged("DataUltimoAggiornamento");
                }
            }
        }

        /// <summary>
        /// One attribute places this value in both the "Impostazioni" and "Filtri" groups, and it
        /// is published under the name CodCriterioQualificazione rather than the property name.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Impostazioni,Filtri", Name = "CodCriterioQualificazione")]
        public string CriterioQualificazione
        {
            get { return mCriterioQualificazione; }
            set
            {
                if (mCriterioQualificazione != value)
                {
                    RaiseNotifyPropertyChanging("CriterioQualificazione");
                    mCriterioQualificazione = value;
                    RaiseNotifyPropertyChanged("CriterioQualificazione");
                }
            }
        }

        /// <summary>
        /// Required is declared here, and OnIsValid adds its own check against Nessuna.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Impostazioni", Name = "")]
        [Required]
        public Enum.TipoAnalisiQualita TipoAnalisi
        {
            get { return mTipoAnalisi; }
            set
            {
                if (mTipoAnalisi != value)
                {
                    RaiseNotifyPropertyChanging("TipoAnalisi");
                    mTipoAnalisi = value;
                    RaiseNotifyPropertyChanged("TipoAnalisi");
                }
            }
        }
        /// <summary>
        /// The setter replaces the whole table reference; adding or changing rows inside the table
        /// raises no notification from this entity.
        /// </summary>
        [DataMember]
        public TempTable1N SelezioneFornitori
        {
            get { return mSelezioneFornitori; }
            set
            {
                if (mSelezioneFornitori != value)
                {
                    RaiseNotifyPropertyChanging("SelezioneFornitori");
                    mSelezioneFornitori = value;
                    RaiseNotifyPropertyChanged("SelezioneFornitori");
                }
            }
        }
        [DataMember]
        public TempTable1N SimulazioneFornitori
        {
            get { return mSimulazioneFornitori; }
            set
            {
                if (mSimulazioneFornitori != value)
                {
                    RaiseNotifyPropertyChanging("SimulazioneFornitori");
                    mSimulazioneFornitori = value;
                    RaiseNotifyPropertyChanged("SimulazioneFornitori");
                }
            }
        }
        [DataMember]
        public TempTable1N ListaControlloFornitori
        {
            get { return mListaControlloFornitori; }
            set
            {
                if (mListaControlloFornitori != value)
                {
                    RaiseNotifyPropertyChanging("ListaControlloFornitori");
                    mListaControlloFornitori = value;
                    RaiseNotifyPropertyChanged("ListaControlloFornitori");
                }
            }
        }
        /// <summary>
        /// Typed as TempTable, not TempTable1N like ListaControlloFornitori, so the two control
        /// lists cannot be swapped for each other.
        /// </summary>
        [DataMember]
        public TempTable ListaControlloFornitoriNegativi
        {
            get { return mListaControlloFornitoriNegativi; }
            set
            {
                if (mListaControlloFornitoriNegativi != value)
                {
                    RaiseNotifyPropertyChanging("ListaControlloFornitoriNegativi");
                    mListaControlloFornitoriNegativi = value;
                    RaiseNotifyPropertyChanged("ListaControlloFornitoriNegativi");
                }
            }
        }
        [DataMember]
        public TempTable ListaControlloFornitoriArticoliNegativi
        {
            get { return mListaControlloFornitoriArticoliNegativi; }
            set
            {
                if (mListaControlloFornitoriArticoliNegativi != value)
                {
                    RaiseNotifyPropertyChanging("ListaControlloFornitoriArticoliNegativi");
                    mListaControlloFornitoriArticoliNegativi = value;
                    RaiseNotifyPropertyChanged("ListaControlloFornitoriArticoliNegativi");
                }
            }
        }
        /// <summary>
        /// EsitoPositivo is a TempTable while EsitoNegativo is a TempTable1N.
        /// </summary>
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

        /// <summary>
        /// Serialized but not tagged as a DataParameter, so it is never part of a parameter group.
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
        /// The protected setter means outside code can change this only through
        /// SetParametriAziendaQualita, and that route raises no property notifications.
        /// </summary>
        [DataMember]
        public ParametriAziendaQualita ParametriAziendaQualita { get; protected set; }

        [DataMember]
        public CriterioQualificazioneFornitore CriterioQualificazioneEDI { get; protected set; }


        #endregion

        #region Metodi Pubblici
        /// <summary>
        /// Stores the argument as given, null included, without the equality check or the
        /// notifications the other properties use.
        /// </summary>
        public void SetParametriAziendaQualita(ParametriAziendaQualita parametriAziendaQualita)
        {
            ParametriAziendaQualita = parametriAziendaQualita;
        }

        /// <summary>
        /// Works like SetParametriAziendaQualita: a plain assignment, so change listeners are not
        /// told when the EDI criterion is replaced.
        /// </summary>
        public void SetCriterioQualificazioneEDI(CriterioQualificazioneFornitore criterioQualificazioneFornitore)
        {
            CriterioQualificazioneEDI = criterioQualificazioneFornitore;
        }
        #endregion
    }
}
