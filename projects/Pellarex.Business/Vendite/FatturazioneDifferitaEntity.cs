/*
 * Holds the parameters and validation for transforming documents of type
 * TipologiaDocumento.DDTEmesso into TipologiaDocumento.FatturaEmessa, on top of
 * DocumentMorphingEntity. The origin type, the destination type and header visibility are fixed by
 * overrides whose setters discard input. The remaining properties carry user filters such as date
 * ranges, Bollettario, TipologiaFatturazione and the PA document type. AbilitaDateCompetenza
 * selects which date pair governs both the range checks in OnIsValid and the upper bound used by
 * CheckDateDocumento. Validation runs only while CurrentState is "Filtri", one of the names
 * returned by GetEntityStates, and it reports problems by adding errors to the supplied
 * MessageList rather than by throwing.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class FatturazioneDifferitaEntity : DocumentMorphingEntity
    {
        private bool mAbilitaDateCompetenza;
        private DateTime mDataCompetenzaDa;
        private DateTime mDataCompetenzaA;
        private string mTipoDocumentoPA;
        private string mTipoDocumentoPADefault;
        private string mBollettario;
        private string mTipologiaFatturazione;
        private bool mClientiBloccati;
        private bool mDDTNonRegistratiMagazzino;
        private TempTable1N mDocumentMorphing;
        private List<DocumentMorphingDatiModificabili> mDatiModificabili;
        private DateTime mDataRegistrazioneInput;

        /// <summary>
        /// The base constructor runs first, then the invoicing flags are set, so any base default
        /// for ConsideraNoteDocumento, IsFatturazione or Ordinamento is overwritten here.
        /// </summary>
        public FatturazioneDifferitaEntity()
            : base()
        {
            ConsideraNoteDocumento = true;
            IsFatturazione = true;
            Ordinamento = 0;
        }

        #region Parametri di elaborazione

        /// <summary>
        /// The override only adds filter metadata and a dynamic default of the first day of the
        /// month; the value is still stored by the base property.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri", Name = "")]
        [DynamicDate(DefaultValue = DynamicDateValues.FirstDayOfMonth)]
        public override DateTime DataDocumentoDa
        {
            get { return base.DataDocumentoDa; }
            set
            {
                base.DataDocumentoDa = value;
            }
        }

        /// <summary>
        /// Same delegation as DataDocumentoDa, with the application date as the dynamic default;
        /// this is the upper bound CheckDateDocumento uses when AbilitaDateCompetenza is false.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri", Name = "")]
        [DynamicDate(DefaultValue = DynamicDateValues.AppDate)]
        public override DateTime DataDocumentoA
        {
            get { return base.DataDocumentoA; }
            set
            {
                base.DataDocumentoA = value;
            }
        }

        [DataMember]
        [DataParameter(Group = "Filtri", Name = "TipoDocumento")]
        public override TipologiaDocumento TipoDocumentoOrigine
        {
            // The getter always returns DDTEmesso and the setter drops whatever is assigned,
            // including deserialized values, so the origin type cannot be changed on this entity.
            get { return TipologiaDocumento.DDTEmesso; }
            set { }
        }

        [DataMember]
        [DataParameter(Group = "Filtri", Name = "TipoDocumentoDestinazione")]
        public override TipologiaDocumento TipoDocumentoDestinazione
        {
            // Fixed in the same way to FatturaEmessa; the empty setter silently ignores any other
            // value.
            get { return TipologiaDocumento.FatturaEmessa; }
            set { }
        }

        [DataMember]
        [DataParameter(Group = "Filtri", Name = "")]
        public override bool VisualizzaTeste
        {
            // Always true; the protected setter exists only to complete the override and stores
            // nothing.
            get { return true; }
            protected set { }
        }

        /// <summary>
        /// When true, OnIsValid validates DataCompetenzaDa/DataCompetenzaA instead of the
        /// document-date pair, and CheckDateDocumento takes DataCompetenzaA as its upper bound.
        /// </summary>
        [DataMember]
        public bool AbilitaDateCompetenza
        {
            get { return mAbilitaDateCompetenza; }
            set
            {
                if (mAbilitaDateCompetenza != value)
                {
                    RaiseNotifyPropertyChanging("AbilitaDateCompetenza");
                    mAbilitaDateCompetenza = value;
                    RaiseNotifyPropertyChanged("AbilitaDateCompetenza");
                }
            }
        }

        /// <summary>
        /// With DynamicDateValues.None no dynamic default is declared, so the backing field starts
        /// at default(DateTime); DBHelper.IsNullDate decides whether OnIsValid treats it as
        /// missing.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri", Name = "")]
        [DynamicDate(DefaultValue = DynamicDateValues.None)]
        public virtual DateTime DataCompetenzaDa
        {
            get { return mDataCompetenzaDa; }
            set
            {
                if (mDataCompetenzaDa != value)
                {
                    RaiseNotifyPropertyChanging("DataCompetenzaDa");
                    mDataCompetenzaDa = value;
                    RaiseNotifyPropertyChanged("DataCompetenzaDa");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Filtri", Name = "")]
        [DynamicDate(DefaultValue = DynamicDateValues.None)]
        public virtual DateTime DataCompetenzaA
        {
            get { return mDataCompetenzaA; }
            set
            {
                if (mDataCompetenzaA != value)
                {
                    RaiseNotifyPropertyChanging("DataCompetenzaA");
                    mDataCompetenzaA = value;
                    RaiseNotifyPropertyChanged("DataCompetenzaA");
                }
            }
        }

        /// <summary>
        /// Auto-property without change notifications, unlike the surrounding properties.
        /// </summary>
        [DataMember]
        public string DatiCreazioneDocumentoFatturazione
        {
            get; set;
        }

        /// <summary>
        /// OnIsValid compares this against TipoDocumentoPADefault, and a mismatch is an error only
        /// when both are non-blank.
        /// </summary>
        [DataMember]
        public string TipoDocumentoPA
        {
            get { return mTipoDocumentoPA; }
            set
            {
                if (mTipoDocumentoPA != value)
                {
                    RaiseNotifyPropertyChanging("TipoDocumentoPA");
                    mTipoDocumentoPA = value;
                    RaiseNotifyPropertyChanged("TipoDocumentoPA");
                }
            }
        }

        [DataMember]
        public string TipoDocumentoPADefault
        {
            get { return mTipoDocumentoPADefault; }
            set
            {
                if (mTipoDocumentoPADefault != value)
                {
                    RaiseNotifyPropertyChanging("TipoDocumentoPADefault");
                    mTipoDocumentoPADefault = value;
                    RaiseNotifyPropertyChanged("TipoDocumentoPADefault");
                }
            }
        }

        [DataMember]
        [StringLen(10)]
        [DataParameter(Group = "Filtri", Name = "")]
        public string Bollettario
        {
            get { return mBollettario; }
            set
            {
                if (mBollettario != value)
                {
                    RaiseNotifyPropertyChanging("Bollettario");
                    mBollettario = value;
                    RaiseNotifyPropertyChanged("Bollettario");
                }
            }
        }

        [DataMember]
        [StringLen(10)]
        [DataParameter(Group = "Filtri", Name = "")]
        public string TipologiaFatturazione
        {
            get { return mTipologiaFatturazione; }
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

        [DataMember]
        public bool ClientiBloccati
        {
            get { return mClientiBloccati; }
            set
            {
                if (mClientiBloccati != value)
                {
                    RaiseNotifyPropertyChanging("ClientiBloccati");
                    mClientiBloccati = value;
                    RaiseNotifyPropertyChanged("ClientiBloccati");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Filtri", Name = "")]
        public bool DDTNonRegistratiMagazzino
        {
            get { return mDDTNonRegistratiMagazzino; }
            set
            {
                if (mDDTNonRegistratiMagazzino != value)
                {
                    RaiseNotifyPropertyChanging("DDTNonRegistratiMagazzino");
                    mDDTNonRegistratiMagazzino = value;
                    RaiseNotifyPropertyChanged("DDTNonRegistratiMagazzino");
                }
            }
        }

        #endregion Parametri di elaborazione


        /// <summary>
        /// The setter compares with != before assigning, so notifications fire only when a
        /// different value, as judged by that operator, is set.
        /// </summary>
        [DataMember]
        public TempTable1N DocumentMorphing
        {
            get { return mDocumentMorphing; }
            set
            {
                if (mDocumentMorphing != value)
                {
                    RaiseNotifyPropertyChanging("DocumentMorphing");
                    mDocumentMorphing = value;
                    RaiseNotifyPropertyChanged("DocumentMorphing");
                }
            }
        }

        [DataMember]
        public List<DocumentMorphingDatiModificabili> DatiModificabili
        {
            get { return mDatiModificabili; }
            // Unlike the other setters, this one assigns directly and raises no change
            // notifications.
            set
            {
                mDatiModificabili = value;
            }
        }

        /// <summary>
        /// Has no DataMember attribute, so the DataContract serializer skips it and its value does
        /// not travel with the serialized entity.
        /// </summary>
        [NoTemplate()]
        public DateTime DataRegistrazioneInput
        {
            get { return mDataRegistrazioneInput; }
            set
            {
                if (mDataRegistrazioneInput != value)
                {
                    RaiseNotifyPropertyChanging("DataRegistrazioneInput");
                    mDataRegistrazioneInput = value;
                    RaiseNotifyPropertyChanged("DataRegistrazioneInput");
                }
            }
        }

        /// <summary>
        /// Runs the base handling first. Only when defaults are requested does it then copy
        /// StampaSchedaTrasporto from the criteria; with applicaDefault false the current value is
        /// kept.
        /// </summary>
        public override void SetCriteriTraformazione(CriteriTrasformazione criteriTrasformazione, bool applicaDefault)
        {
            base.SetCriteriTraformazione(criteriTrasformazione, applicaDefault);
            if (applicaDefault)
            {
                StampaSchedaTrasporto = criteriTrasformazione.StampaSchedaTrasporto;
            }
        }

        /// <summary>
        /// Checks the dates to be given to the generated documents against the end of the selection
        /// range and adds Error messages keyed by DataDocumento or DataRegistrazione. Each date is
        /// checked on its own, so a single call can add up to four messages.
        /// </summary>
        public void CheckDateDocumento(MessageList messageList, DateTime dataDocumento, DateTime dataRegistrazione)
        {
            // The upper bound follows the same switch as OnIsValid: the competence end date when
            // that mode is enabled, otherwise the document end date.
            DateTime dataMassima = (AbilitaDateCompetenza ? DataCompetenzaA : DataDocumentoA);

            if (!DBHelper.IsNullDate(dataDocumento))
            {
                // Compare > 0 means dataMassima is strictly later, so a date equal to the upper
                // bound is accepted.
                if (DateTime.Compare(dataMassima, dataDocumento) > 0)
                {
                    messageList.Add(new MessageItem("La data documento deve essere successiva alla data sino alla quale includere i documenti", -1, "DataDocumento", MessageType.Error));
                }
                // A date outside dataMassima's month and year is rejected when it falls more than
                // 16 days after the value DateUtility.UltimoGiornoMese returns for dataMassima,
                // and the TimeSpan test is strict. If that value is the 31st at midnight, a date
                // on the 16th of the next month is exactly 16 days later and passes, while the
                // 17th fails, as does any time of day after midnight on the 16th. An earlier date
                // gives a negative span and is left to the previous check.
                if ((dataMassima.Month != dataDocumento.Month || dataMassima.Year != dataDocumento.Year) && (dataDocumento.Subtract(DateUtility.UltimoGiornoMese(dataMassima)) > new TimeSpan(16, 0, 0, 0)))
                {
                    messageList.Add(new MessageItem("La data documento non è congruente con le date impostate nei filtri", -1, "DataDocumento", MessageType.Error));
                }
            }
            else
            {
                messageList.Add(new MessageItem("Data documento non specificata", -1, "DataDocumento", MessageType.Error));
            }

            // The registration date goes through the same three cases as the document date, with
            // the same bound and the same 16-day tolerance.
            if (!DBHelper.IsNullDate(dataRegistrazione))
            {
                if (DateTime.Compare(dataMassima, dataRegistrazione) > 0)
                {
                    messageList.Add(new MessageItem("La data registrazione deve essere successiva alla data sino alla quale includere i documenti", -1, "DataRegistrazione", MessageType.Error));
                }
                if ((dataMassima.Month != dataRegistrazione.Month || dataMassima.Year != dataRegistrazione.Year) && (dataRegistrazione.Subtract(DateUtility.UltimoGiornoMese(dataMassima)) > new TimeSpan(16, 0, 0, 0)))
                {
                    messageList.Add(new MessageItem("La data registrazione non è congruente con le date impostate nei filtri ", -1, "DataRegistrazione", MessageType.Error));
                }
            }
            else
            {
                messageList.Add(new MessageItem("Data registrazione non specificata", -1, "DataRegistrazione", MessageType.Error));
            }
        }

        /// <summary>
        /// These are the five state names; OnIsValid acts only while CurrentState equals "Filtri".
        /// </summary>
        protected override List<string> GetEntityStates()
        {
            return new List<string>() { "Filtri", "Selezione", "Simulazione", "ListaControllo", "Esito" };
        }


        #region "Verifiche di coerenza"

        /// <summary>
        /// Base validation runs first, so its messages come before these; outside the "Filtri"
        /// state nothing in this override is checked.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
            if (CurrentState == "Filtri")
            {
                if (!AbilitaDateCompetenza)
                {
                    if (!DBHelper.IsNullDate(DataDocumentoDa) && !DBHelper.IsNullDate(DataDocumentoA))
                    {
                        // Both month and year are compared because the same month in different
                        // years would otherwise pass. Da on the 1st and A on the 31st of one month
                        // pass, while Da on the 31st and A on the 1st of the next month fail here.
                        if ((DataDocumentoDa.Month != DataDocumentoA.Month) || (DataDocumentoDa.Year != DataDocumentoA.Year))
                        {
                            messageList.Add(new MessageItem("Le data documento di inizio e fine selezione dei documenti devono appartenere allo stesso mese e anno", -1, "DataDocumentoDa", MessageType.Error));
                        }

                        // The comparison is strict, so equal start and end dates are allowed and
                        // give a one-day range.
                        if (DateTime.Compare(DataDocumentoDa, DataDocumentoA) > 0)
                        {
                            messageList.Add(new MessageItem("La data documento dalla quale cominciare deve essere precedente alla data sino alla quale includere i documenti", -1, "DataDocumentoA", MessageType.Error));
                        }
                    }
                    else
                    {
                        // When either bound is missing, each missing one gets its own message and
                        // the month and order checks are skipped.
                        if (DBHelper.IsNullDate(DataDocumentoDa))
                        {
                            messageList.Add(new MessageItem("Data documento dalla quale cominciare a includere i documenti non specificata", -1, "DataDocumentoDa", MessageType.Error));
                        }
                        if (DBHelper.IsNullDate(DataDocumentoA))
                        {
                            messageList.Add(new MessageItem("Data documento sino alla quale includere i documenti non specificata", -1, "DataDocumentoA", MessageType.Error));
                        }
                    }
                }
                else
                {
                    // The competence dates follow the same rules as the document-date branch: both
                    // present, same month and year, start not after end.
                    if (!DBHelper.IsNullDate(DataCompetenzaDa) && !DBHelper.IsNullDate(DataCompetenzaA))
                    {
                        if ((DataCompetenzaDa.Month != DataCompetenzaA.Month) || (DataCompetenzaDa.Year != DataCompetenzaA.Year))
                        {
                            messageList.Add(new MessageItem("Le data di competenza di inizio e fine selezione dei documenti devono appartenere allo stesso mese e anno", -1, "DataCompetenzaDa", MessageType.Error));
                        }

                        if (DateTime.Compare(DataCompetenzaDa, DataCompetenzaA) > 0)
                        {
                            messageList.Add(new MessageItem("La data di competenza dalla quale cominciare deve essere precedente alla data sino alla quale includere i documenti", -1, "DataCompetenzaA", MessageType.Error));
                        }
                    }
                    else
                    {
                        if (DBHelper.IsNullDate(DataCompetenzaDa))
                        {
                            messageList.Add(new MessageItem("Data competenza dalla quale cominciare a includere i documenti non specificata", -1, "DataCompetenzaDa", MessageType.Error));
                        }
                        if (DBHelper.IsNullDate(DataCompetenzaA))
                        {
                            messageList.Add(new MessageItem("Data documento sino alla quale includere i documenti non specificata", -1, "DataCompetenzaA", MessageType.Error));
                        }
                    }
                }

                // Runs whatever the range checks found, using DataDocumento and DataRegistrazione
                // from the base entity, so date errors are reported alongside range errors.
                CheckDateDocumento(messageList, DataDocumento, DataRegistrazione);

                // A blank value on either side skips this check; otherwise the comparison is an
                // exact, case-sensitive string match.
                if (!string.IsNullOrWhiteSpace(TipoDocumentoPA) && !string.IsNullOrWhiteSpace(TipoDocumentoPADefault) && (TipoDocumentoPA != TipoDocumentoPADefault))
                {
                    messageList.Add(new MessageItem("Il Tipo Docuento PA indicato nei filtri e quello indicato nelle impostazioni non sono congruenti", -1, "TipoDocumentoPADefault", MessageType.Error));
                }
            }
        }

        #endregion
    }
}
