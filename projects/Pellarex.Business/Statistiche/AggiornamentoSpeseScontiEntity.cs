/*
 * Holds the filters and results of a two-state wizard: a registration-date range, a document-date
 * range and four update or recalculation flags, all tagged with the "Refresh" parameter group. Two
 * result tables carry the rows that succeeded and those that failed, and a document family sits
 * beside them. Every notifying setter raises Changing, assigns, then raises Changed, and does so
 * only when the value really differs. A companion row type exposes a single mapped Descrizione
 * column for the success results.
 */
using System;
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Runtime.Serialization;

namespace Pellarex.Statistiche
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public partial class AggiornamentoSpeseScontiEntity : AbstractWizardEntity
    {
        private const int LUNGHEZZA_CAMPO = 10;

        /// <summary>
        /// Only the base checks run here. A registration or document range with its start after its
        /// end, or with both dates left at MinValue, is not reported by this method.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);

        }

        /// <summary>
        /// Wizard states, from filters to results. The list order is the order handed to the wizard
        /// base.
        /// </summary>
        protected override List<string> GetEntityStates()
        {
            return new List<string>(new string[] { "Filtri", "Esito" });
        }

        private DateTime mDataRegistrazioneDa;
        /// <summary>
        /// The Group "Refresh" tag is shared by the six filter properties. The result tables and
        /// TipoFamiglia lack it, so they stay outside that group.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Refresh")]
        public DateTime DataRegistrazioneDa
        {
            // A date never assigned stays at DateTime.MinValue.
            get { return mDataRegistrazioneDa; }
            set
            {
                // DateTime equality compares ticks only, so a value that differs just in Kind
                // counts as unchanged and raises nothing.
                if (mDataRegistrazioneDa != value)
                {
                    // Changing fires before the field is written, so its handlers still read the
                    // old date. Changed fires after the new date is in place.
                    RaiseNotifyPropertyChanging("DataRegistrazioneDa");
                    mDataRegistrazioneDa = value;
                    RaiseNotifyPropertyChanged("DataRegistrazioneDa");
                }
            }
        }

        /// <summary>
        /// The end of the registration range is stored as given. For example, a start of 31 March
        /// and an end of 1 March are both kept, and nothing here swaps or rejects them.
        /// </summary>
        private DateTime mDataRegistrazioneA;
        [DataMember]
        [DataParameter(Group = "Refresh")]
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
        /// The document-date range is independent of the registration range. Either, both or
        /// neither can be set, and each unset end stays at MinValue.
        /// </summary>
        private DateTime mDataDocumentoDa;
        [DataMember]
        [DataParameter(Group = "Refresh")]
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

        private DateTime mDataDocumentoA;
        [DataMember]
        [DataParameter(Group = "Refresh")]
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

        /// <summary>
        /// All four flags start false, so a newly built entity has every update and recalculation
        /// switch off until one is set.
        /// </summary>
        private bool mAggiornaSpeseSconti;
        [DataMember]
        [DataParameter(Group = "Refresh")]
        public bool AggiornaSpeseSconti
        {
            get { return mAggiornaSpeseSconti; }
            set
            {
                if (mAggiornaSpeseSconti != value)
                {
                    RaiseNotifyPropertyChanging("AggiornaSpeseSconti");
                    mAggiornaSpeseSconti = value;
                    RaiseNotifyPropertyChanged("AggiornaSpeseSconti");
                }
            }
        }

        /// <summary>
        /// Kept as a separate flag from AggiornaSpeseSconti. Each can be set independently, and the
        /// entity itself enforces no link between them.
        /// </summary>
        private bool mForzaRicalcoloSpeseSconti;
        [DataMember]
        [DataParameter(Group = "Refresh")]
        public bool ForzaRicalcoloSpeseSconti
        {
            get { return mForzaRicalcoloSpeseSconti; }
            set
            {
                if (mForzaRicalcoloSpeseSconti != value)
                {
                    RaiseNotifyPropertyChanging("ForzaRicalcoloSpeseSconti");
                    mForzaRicalcoloSpeseSconti = value;
                    RaiseNotifyPropertyChanged("ForzaRicalcoloSpeseSconti");
                }
            }
        }

        private bool mAggiornaValoreAcquistoVB;
        [DataMember]
        [DataParameter(Group = "Refresh")]
        public bool AggiornaValoreAcquistoVB
        {
            get { return mAggiornaValoreAcquistoVB; }
            set
            {
                if (mAggiornaValoreAcquistoVB != value)
                {
                    RaiseNotifyPropertyChanging("AggiornaValoreAcquistoVB");
                    mAggiornaValoreAcquistoVB = value;
                    RaiseNotifyPropertyChanged("AggiornaValoreAcquistoVB");
                }
            }
        }

        /// <summary>
        /// Same pairing as the discount flags: an update switch and a separate forced-recalculation
        /// switch, not linked here.
        /// </summary>
        private bool mForzaRicalcoloValoreAcquistoVB;
        [DataMember]
        [DataParameter(Group = "Refresh")]
        public bool ForzaRicalcoloValoreAcquistoVB
        {
            get { return mForzaRicalcoloValoreAcquistoVB; }
            set
            {
                if (mForzaRicalcoloValoreAcquistoVB != value)
                {
                    RaiseNotifyPropertyChanging("ForzaRicalcoloValoreAcquistoVB");
                    mForzaRicalcoloValoreAcquistoVB = value;
                    RaiseNotifyPropertyChanged("ForzaRicalcoloValoreAcquistoVB");
                }
            }
        }

        /// <summary>
        /// Holds the rows that succeeded. It is a DataMember, so it is returned with the entity.
        /// </summary>
        private TempTable mEsitoPositivo;
        [DataMember]
        public TempTable EsitoPositivo
        {
            get { return mEsitoPositivo; }
            set
            {
                // Only replacing the whole table passes through this setter. Adding or removing
                // rows inside the current table raises no property notification.
                if (mEsitoPositivo != value)
                {
                    RaiseNotifyPropertyChanging("EsitoPositivo");
                    mEsitoPositivo = value;
                    RaiseNotifyPropertyChanged("EsitoPositivo");
                }
            }
        }

        /// <summary>
        /// Holds the rows that failed. It is a DataMember, so it is returned with the entity.
        /// </summary>
        private TempTable1N mEsitoNegativo;
        /// <summary>
        /// Failed rows use a different table type, TempTable1N, from the TempTable used for
        /// successful rows, so the two tables are not interchangeable.
        /// </summary>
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
        /// This auto-property is serialized but raises no change notification. Bindings only see a
        /// new value when they read it again.
        /// </summary>
        [DataMember]
        public TipoFamigliaDocumento TipoFamiglia { get; set; }
    }

    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public partial class AggiornamentoSpeseScontiEsitoPositivo : AbstractTempTableItem
    {
        /// <summary>
        /// The only column of a successful-result row.
        /// </summary>
        private string mDescrizione;
        /// <summary>
        /// The mapping relies on the "Descrizione" column string, so renaming the property alone
        /// leaves the column name unchanged.
        /// </summary>
        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                // String inequality compares text, so assigning an equal string from another
                // instance raises nothing. Going from null to an empty string counts as a change
                // and does notify.
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }
    }
}
