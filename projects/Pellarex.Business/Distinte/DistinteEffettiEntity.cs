/*
 * Holds one distinta of effetti as a serializable entity that raises change notifications, built
 * on DistinteIncassiPagamentiEffettiEntity. Each property wraps a private field with the same
 * setter: compare the new value with the stored one and, only if they differ, call
 * RaiseNotifyPropertyChanging, assign, then call RaiseNotifyPropertyChanged with the property's
 * own name. DataMember marks what data-contract serialization carries, and Column names the mapped
 * column, which often differs from the property name. TipoDocumento is fixed to
 * TipologiaDocumento.DistintaEffetti, and OnIsValid adds checks on the presentation type and the
 * bank after the base validation has run.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Distinte
{
    /// <summary>
    /// BancaDitta, read by OnIsValid, and the other shared distinta fields are inherited from
    /// DistinteIncassiPagamentiEffettiEntity. The DataContract namespace is part of the serialized
    /// contract, so both ends of any exchange must agree on it.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class DistinteEffettiEntity : DistinteIncassiPagamentiEffettiEntity
    {
        /// <summary>
        /// Sets nothing, so each field starts at its type default: 0 for numbers, false for flags,
        /// null for strings, DateTime.MinValue for dates and the zero value of each enum.
        /// </summary>
        public DistinteEffettiEntity()
        {
        }

        /// <summary>
        /// Get-only override with no DataMember: it is not serialized, but since it is computed, a
        /// deserialized instance still reports DistintaEffetti.
        /// </summary>
        [Column(Name = "TipoDocumento")]
        public override TipologiaDocumento TipoDocumento
        {
            get
            {
                return TipologiaDocumento.DistintaEffetti;
            }
        }

        /// <summary>
        /// Mapped to the column ImportoVB rather than to a column named after the property, so any
        /// column-based query or mapping must use that name.
        /// </summary>
        private decimal mTotaleOperazioneContabilizzare;
        [DataMember]
        [Column(Name = "ImportoVB")]
        public decimal TotaleOperazioneContabilizzare
        {
            get { return this.mTotaleOperazioneContabilizzare; }
            set
            {
                // Decimal comparison ignores scale: with 10.00 stored, assigning 10.0 counts as
                // equal, so no events fire and the field keeps 10.00 with its two decimals.
                if (this.mTotaleOperazioneContabilizzare != value)
                {
                    // Changing fires before the write so listeners can still read the old value,
                    // and Changed fires after it. Both pass the same literal, which must stay
                    // identical to the property name for bindings to match. Every setter below
                    // follows this order.
                    this.RaiseNotifyPropertyChanging("TotaleOperazioneContabilizzare");
                    this.mTotaleOperazioneContabilizzare = value;
                    this.RaiseNotifyPropertyChanged("TotaleOperazioneContabilizzare");
                }
            }
        }

        /// <summary>
        /// The setter only checks for a change, so any value of TipologieDistinte is accepted,
        /// including one outside its declared members.
        /// </summary>
        private TipologieDistinte mStatoDistinta;
        [DataMember]
        [Column(Name = "StatoDistinta")]
        public TipologieDistinte StatoDistinta
        {
            get { return this.mStatoDistinta; }
            set
            {
                if (this.mStatoDistinta != value)
                {
                    this.RaiseNotifyPropertyChanging("StatoDistinta");
                    this.mStatoDistinta = value;
                    this.RaiseNotifyPropertyChanged("StatoDistinta");
                }
            }
        }

        /// <summary>
        /// This amount and the ones for insoluti, attesa esito, richiamati and a rischio are
        /// separate fields. Nothing here ties them to TotaleOperazioneContabilizzare or to one
        /// another, so whoever fills them must keep them consistent.
        /// </summary>
        private decimal mImportoEffettiPagatiVB;
        [DataMember]
        [Column(Name = "ImportoEffettiPagatiVB")]
        public decimal ImportoEffettiPagatiVB
        {
            get { return this.mImportoEffettiPagatiVB; }
            set
            {
                if (this.mImportoEffettiPagatiVB != value)
                {
                    this.RaiseNotifyPropertyChanging("ImportoEffettiPagatiVB");
                    this.mImportoEffettiPagatiVB = value;
                    this.RaiseNotifyPropertyChanged("ImportoEffettiPagatiVB");
                }
            }
        }

        private decimal mImportoEffettiInsolutiVB;
        [DataMember]
        [Column(Name = "ImportoEffettiInsolutiVB")]
        public decimal ImportoEffettiInsolutiVB
        {
            get { return this.mImportoEffettiInsolutiVB; }
            set
            {
                if (this.mImportoEffettiInsolutiVB != value)
                {
                    this.RaiseNotifyPropertyChanging("ImportoEffettiInsolutiVB");
                    this.mImportoEffettiInsolutiVB = value;
                    this.RaiseNotifyPropertyChanged("ImportoEffettiInsolutiVB");
                }
            }
        }

        private decimal mImportoEffettiAttesaEsitoVB;
        [DataMember]
        [Column(Name = "ImportoEffettiAttesaEsitoVB")]
        public decimal ImportoEffettiAttesaEsitoVB
        {
            get { return this.mImportoEffettiAttesaEsitoVB; }
            set
            {
                if (this.mImportoEffettiAttesaEsitoVB != value)
                {
                    this.RaiseNotifyPropertyChanging("ImportoEffettiAttesaEsitoVB");
                    this.mImportoEffettiAttesaEsitoVB = value;
                    this.RaiseNotifyPropertyChanged("ImportoEffettiAttesaEsitoVB");
                }
            }
        }

        private decimal mImportoEffettiRichiamatiVB;
        [DataMember]
        [Column(Name = "ImportoEffettiRichiamatiVB")]
        public decimal ImportoEffettiRichiamatiVB
        {
            get { return this.mImportoEffettiRichiamatiVB; }
            set
            {
                if (this.mImportoEffettiRichiamatiVB != value)
                {
                    this.RaiseNotifyPropertyChanging("ImportoEffettiRichiamatiVB");
                    this.mImportoEffettiRichiamatiVB = value;
                    this.RaiseNotifyPropertyChanged("ImportoEffettiRichiamatiVB");
                }
            }
        }

        /// <summary>
        /// Carries Required, and OnIsValid also rejects TipoAccreditoEffetti.Nessuno, so a distinta
        /// whose value is explicitly Nessuno still fails validation.
        /// </summary>
        private TipoAccreditoEffetti mTipoPresentazione;
        [DataMember]
        [Required]
        [Column(Name = "TipoPresentazione")]
        public TipoAccreditoEffetti TipoPresentazione
        {
            get { return this.mTipoPresentazione; }
            set
            {
                if (this.mTipoPresentazione != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoPresentazione");

                    this.mTipoPresentazione = value;
                    this.RaiseNotifyPropertyChanged("TipoPresentazione");
                }
            }
        }

        private bool mDistintaAccorpata;
        [DataMember]
        [Column(Name = "DistintaAccorpata")]
        public bool DistintaAccorpata
        {
            get { return this.mDistintaAccorpata; }
            set
            {
                if (this.mDistintaAccorpata != value)
                {
                    this.RaiseNotifyPropertyChanging("DistintaAccorpata");

                    this.mDistintaAccorpata = value;
                    this.RaiseNotifyPropertyChanged("DistintaAccorpata");
                }
            }
        }

        /// <summary>
        /// Stands next to the NrEffetti counts below, but no code here checks that they add up to
        /// NumeroEffetti or that any count is non-negative.
        /// </summary>
        private int mNumeroEffetti;
        [DataMember]
        [Column(Name = "NumeroEffetti")]
        public int NumeroEffetti
        {
            get { return this.mNumeroEffetti; }
            set
            {
                if (this.mNumeroEffetti != value)
                {
                    this.RaiseNotifyPropertyChanging("NumeroEffetti");

                    this.mNumeroEffetti = value;
                    this.RaiseNotifyPropertyChanged("NumeroEffetti");
                }
            }
        }

        private int mNrEffettiPagati;
        [DataMember]
        [Column(Name = "NrEffettiPagati")]
        public int NrEffettiPagati
        {
            get { return this.mNrEffettiPagati; }
            set
            {
                if (this.mNrEffettiPagati != value)
                {
                    this.RaiseNotifyPropertyChanging("NrEffettiPagati");

                    this.mNrEffettiPagati = value;
                    this.RaiseNotifyPropertyChanged("NrEffettiPagati");
                }
            }
        }

        private int mNrEffettiRichiamati;
        [DataMember]
        [Column(Name = "NrEffettiRichiamati")]
        public int NrEffettiRichiamati
        {
            get { return this.mNrEffettiRichiamati; }
            set
            {
                if (this.mNrEffettiRichiamati != value)
                {
                    this.RaiseNotifyPropertyChanging("NrEffettiRichiamati");

                    this.mNrEffettiRichiamati = value;
                    this.RaiseNotifyPropertyChanged("NrEffettiRichiamati");
                }
            }
        }

        private int mNrEffettiInsoluti;
        [DataMember]
        [Column(Name = "NrEffettiInsoluti")]
        public int NrEffettiInsoluti
        {
            get { return this.mNrEffettiInsoluti; }
            set
            {
                if (this.mNrEffettiInsoluti != value)
                {
                    this.RaiseNotifyPropertyChanging("NrEffettiInsoluti");

                    this.mNrEffettiInsoluti = value;
                    this.RaiseNotifyPropertyChanged("NrEffettiInsoluti");
                }
            }
        }

        private int mNrEffettiAttesaEsito;
        [DataMember]
        [Column(Name = "NrEffettiAttesaEsito")]
        public int NrEffettiAttesaEsito
        {
            get { return this.mNrEffettiAttesaEsito; }
            set
            {
                if (this.mNrEffettiAttesaEsito != value)
                {
                    this.RaiseNotifyPropertyChanging("NrEffettiAttesaEsito");

                    this.mNrEffettiAttesaEsito = value;
                    this.RaiseNotifyPropertyChanged("NrEffettiAttesaEsito");
                }
            }
        }

        /// <summary>
        /// The DateTime inequality compares ticks only. Assigning the same instant with a different
        /// Kind raises no events and leaves the stored Kind unchanged. This holds for the three
        /// dates here.
        /// </summary>
        private DateTime mDataRegistrazionePrimaNota;
        [DataMember]
        [Column(Name = "DataRegistrazione")]
        public DateTime DataRegistrazionePrimaNota
        {
            get { return this.mDataRegistrazionePrimaNota; }
            set
            {
                if (this.mDataRegistrazionePrimaNota != value)
                {
                    this.RaiseNotifyPropertyChanging("DataRegistrazionePrimaNota");
                    this.mDataRegistrazionePrimaNota = value;
                    this.RaiseNotifyPropertyChanged("DataRegistrazionePrimaNota");
                }
            }
        }

        /// <summary>
        /// Maps to the column DataDocumento, not to one named after the property.
        /// </summary>
        private DateTime mDataDocumentoPrimaNota;
        [DataMember]
        [Column(Name = "DataDocumento")]
        public DateTime DataDocumentoPrimaNota
        {
            get { return this.mDataDocumentoPrimaNota; }
            set
            {
                if (this.mDataDocumentoPrimaNota != value)
                {
                    this.RaiseNotifyPropertyChanging("DataDocumentoPrimaNota");
                    this.mDataDocumentoPrimaNota = value;
                    this.RaiseNotifyPropertyChanged("DataDocumentoPrimaNota");
                }
            }
        }

        /// <summary>
        /// Maps to the column DataCompetenza. Until set, the value stays DateTime.MinValue.
        /// </summary>
        private DateTime mDataCompetenzaPrimaNota;
        [DataMember]
        [Column(Name = "DataCompetenza")]
        public DateTime DataCompetenzaPrimaNota
        {
            get { return this.mDataCompetenzaPrimaNota; }
            set
            {
                if (this.mDataCompetenzaPrimaNota != value)
                {
                    this.RaiseNotifyPropertyChanging("DataCompetenzaPrimaNota");
                    this.mDataCompetenzaPrimaNota = value;
                    this.RaiseNotifyPropertyChanged("DataCompetenzaPrimaNota");
                }
            }
        }

        /// <summary>
        /// String inequality compares content: an equal string raises nothing, while null and an
        /// empty string count as different and do raise events. Maps to the column Commento.
        /// </summary>
        private string mCommentoPrimaNota;
        [DataMember]
        [Column(Name = "Commento")]
        public string CommentoPrimaNota
        {
            get { return this.mCommentoPrimaNota; }
            set
            {
                if (this.mCommentoPrimaNota != value)
                {
                    this.RaiseNotifyPropertyChanging("CommentoPrimaNota");
                    this.mCommentoPrimaNota = value;
                    this.RaiseNotifyPropertyChanged("CommentoPrimaNota");
                }
            }
        }

        /// <summary>
        /// Stored as given: the setter does no trimming and no length check.
        /// </summary>
        private string mRiferimento;
        [DataMember]
        [Column(Name = "Riferimento")]
        public string Riferimento
        {
            get { return this.mRiferimento; }
            set
            {
                if (this.mRiferimento != value)
                {
                    this.RaiseNotifyPropertyChanging("Riferimento");

                    this.mRiferimento = value;
                    this.RaiseNotifyPropertyChanged("Riferimento");
                }
            }
        }

        /// <summary>
        /// Stays 0 until assigned, since the setter accepts any int, including 0 and negative
        /// values.
        /// </summary>
        private int mIdPrimaNota;
        [DataMember]
        [Column(Name = "IdPrimaNota")]
        public int IdPrimaNota
        {
            get { return this.mIdPrimaNota; }
            set
            {
                if (this.mIdPrimaNota != value)
                {
                    this.RaiseNotifyPropertyChanging("IdPrimaNota");

                    this.mIdPrimaNota = value;
                    this.RaiseNotifyPropertyChanged("IdPrimaNota");
                }
            }
        }

        private bool mDaDocFinance;

        [DataMember]
        [Column(Name = "DaDocFinance")]
        public bool DaDocFinance
        {
            get { return this.mDaDocFinance; }
            set
            {
                if (this.mDaDocFinance != value)
                {
                    this.RaiseNotifyPropertyChanging("DaDocFinance");

                    this.mDaDocFinance = value;
                    this.RaiseNotifyPropertyChanged("DaDocFinance");
                }
            }
        }

        /// <summary>
        /// Typed with TipoIncassoRID, an enum separate from TipoAccreditoEffetti used by
        /// TipoPresentazione.
        /// </summary>
        private TipoIncassoRID mTipoIncasso;
        [DataMember]
        [Column(Name = "TipoIncasso")]
        public TipoIncassoRID TipoIncasso
        {
            get { return this.mTipoIncasso; }
            set
            {
                if (this.mTipoIncasso != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoIncasso");

                    this.mTipoIncasso = value;
                    this.RaiseNotifyPropertyChanged("TipoIncasso");
                }
            }
        }

        private decimal mImportoEffettiARischio;
        [DataMember]
        [Column(Name = "ImportoEffettiARischio")]
        public decimal ImportoEffettiARischio
        {
            get { return this.mImportoEffettiARischio; }
            set
            {
                if (this.mImportoEffettiARischio != value)
                {
                    this.RaiseNotifyPropertyChanging("ImportoEffettiARischio");
                    this.mImportoEffettiARischio = value;
                    this.RaiseNotifyPropertyChanged("ImportoEffettiARischio");
                }
            }
        }

        /// <summary>
        /// Count paired with ImportoEffettiARischio. The setter checks neither sign nor agreement
        /// with the amount.
        /// </summary>
        private int mNrEffettiRischio;
        [DataMember]
        [Column(Name = "NrEffettiRischio")]
        public int NrEffettiRischio
        {
            get { return this.mNrEffettiRischio; }
            set
            {
                if (this.mNrEffettiRischio != value)
                {
                    this.RaiseNotifyPropertyChanging("NrEffettiRischio");
                    this.mNrEffettiRischio = value;
                    this.RaiseNotifyPropertyChanged("NrEffettiRischio");
                }
            }
        }

        /// <summary>
        /// This flag and the two scadenze counts below carry DataMember but no Column attribute,
        /// unlike every other property here. They travel with serialization, but no column mapping
        /// is declared for them.
        /// </summary>
        private bool mAbilitaGestioneDateValidita;
        [DataMember]
        public bool AbilitaGestioneDateValidita
        {
            get { return this.mAbilitaGestioneDateValidita; }
            set
            {
                if (this.mAbilitaGestioneDateValidita != value)
                {
                    this.RaiseNotifyPropertyChanging("AbilitaGestioneDateValidita");

                    this.mAbilitaGestioneDateValidita = value;
                    this.RaiseNotifyPropertyChanged("AbilitaGestioneDateValidita");
                }
            }
        }

        private int mNumeroScadenzeDettagliate;
        [DataMember]
        public int NumeroScadenzeDettagliate
        {
            get { return this.mNumeroScadenzeDettagliate; }
            set
            {
                if (this.mNumeroScadenzeDettagliate != value)
                {
                    this.RaiseNotifyPropertyChanging("NumeroScadenzeDettagliate");

                    this.mNumeroScadenzeDettagliate = value;
                    this.RaiseNotifyPropertyChanged("NumeroScadenzeDettagliate");
                }
            }
        }

        /// <summary>
        /// Declared short, unlike the int NumeroScadenzeDettagliate, so it holds at most 32767. A
        /// caller narrowing a larger int must cast, and an unchecked cast wraps around.
        /// </summary>
        private short mNumeroScadenzeRaggruppate;
        [DataMember]
        public short NumeroScadenzeRaggruppate
        {
            get { return this.mNumeroScadenzeRaggruppate; }
            set
            {
                if (this.mNumeroScadenzeRaggruppate != value)
                {
                    this.RaiseNotifyPropertyChanging("NumeroScadenzeRaggruppate");

                    this.mNumeroScadenzeRaggruppate = value;
                    this.RaiseNotifyPropertyChanged("NumeroScadenzeRaggruppate");
                }
            }
        }

        /// <summary>
        /// Runs the base checks first, so their messages come before these. The two checks are
        /// independent: a distinta with TipoPresentazione Nessuno and BancaDitta 0 gets both
        /// messages. Each MessageItem passes -1 and the property name, which ties the message to
        /// that field.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);

            if (TipoPresentazione == TipoAccreditoEffetti.Nessuno)
            {
                messageList.Add(new MessageItem("Impostare il tipo di presentazione", -1, "TipoPresentazione"));
            }

            // BancaDitta is inherited, and 0 is the only value treated as missing here.
            if (this.BancaDitta == 0)
            {
                messageList.Add(new MessageItem("Impostare la banca", -1, "BancaDitta"));
            }
        }
    }
}
