/*
 * Collects the inputs for a withholding-certificate run and checks them, and also defines a flat
 * row type whose properties carry column names. CertificazioneRitenuteEntity keeps each value in a
 * private field behind a property. When the new value differs from the old one, the setter raises
 * a changing notification, stores the value and raises a changed notification. OnIsValid reads
 * those properties and appends one error MessageItem to the caller's MessageList for each missing
 * value. Which signer values are required depends on TipoCertificazione, and the intermediary
 * values are required only when one of them is present. RigaCertificazione shares no state with
 * the entity.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Percipienti
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class CertificazioneRitenuteEntity:AbstractActionViewEntity
    {
        private int mAnno;
        private int mIdAnagrafica;
        private string mPercorsoSalvataggio;
        private int mCodiceSede;
        private string mCodiceFiscaleRappFirmatario;
        private short mCodiceCarica;
        private string mCodiceFiscaleSocDichiarante;
        private string mCognomeRappFirmatario;
        private string mNomeRappFirmatario;
        private short mNumeroCertificazioni;
        private string mCodiceFiscaleIntermediario;
        private short mImpegno;
        private DateTime mDataImpegno;
        /// <summary>
        /// Decides which signer rules OnIsValid applies: any value other than Sintetica makes the
        /// four signer values mandatory.
        /// </summary>
        private TipoCertificazioneRitenute mTipoCertificazione;
        /// <summary>
        /// Only appends to messageList and never clears it, so messages already in the list are
        /// kept. The checks run in a fixed order (signer, intermediary, destination folder), so
        /// their messages appear in that order.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            // For every type except Sintetica, all four signer values are required, and a null or
            // empty string or a CodiceCarica of 0 counts as missing. Only IsNullOrEmpty is used
            // here, so a string made only of spaces passes.
            if (TipoCertificazione != TipoCertificazioneRitenute.Sintetica)
            {
                if (String.IsNullOrEmpty(CodiceFiscaleRappFirmatario))
                {
                    messageList.Add(new MessageItem("E' obbligatorio compilare il Codice Fiscale", -1, "CodiceFiscaleRappFirmatario", MessageType.Error));
                }
                if (CodiceCarica == 0)
                {
                    messageList.Add(new MessageItem("E' obbligatorio compilare il Codice", -1, "CodiceCarica", MessageType.Error));
                }
                if (String.IsNullOrEmpty(CognomeRappFirmatario))
                {
                    messageList.Add(new MessageItem("E' obbligatorio compilare il Cognome", -1, "CognomeRappFirmatario", MessageType.Error));
                }
                if (String.IsNullOrEmpty(NomeRappFirmatario))
                {
                    messageList.Add(new MessageItem("E' obbligatorio compilare il Nome", -1, "NomeRappFirmatario", MessageType.Error));
                }
            }
            else
            {
                // For Sintetica the signer block is optional but all-or-nothing: it is checked
                // only when one of the three strings has non-blank text or CodiceCarica is
                // nonzero. For example, a non-blank CognomeRappFirmatario with everything else
                // empty gives three errors, for CodiceFiscaleRappFirmatario, CodiceCarica and
                // NomeRappFirmatario. A cognome made only of spaces does not start the check.
                if (!String.IsNullOrWhiteSpace(CodiceFiscaleRappFirmatario) || !String.IsNullOrWhiteSpace(CognomeRappFirmatario) || !String.IsNullOrWhiteSpace(NomeRappFirmatario) || CodiceCarica != 0)
                {
                    // Once triggered, these tests repeat the non-Sintetica ones, so they produce
                    // the same four possible errors with the same texts and property names.
                    if (String.IsNullOrEmpty(CodiceFiscaleRappFirmatario))
                    {
                        messageList.Add(new MessageItem("E' obbligatorio compilare il Codice Fiscale", -1, "CodiceFiscaleRappFirmatario", MessageType.Error));
                    }
                    if (CodiceCarica == 0)
                    {
                        messageList.Add(new MessageItem("E' obbligatorio compilare il Codice", -1, "CodiceCarica", MessageType.Error));
                    }
                    if (String.IsNullOrEmpty(CognomeRappFirmatario))
                    {
                        messageList.Add(new MessageItem("E' obbligatorio compilare il Cognome", -1, "CognomeRappFirmatario", MessageType.Error));
                    }
                    if (String.IsNullOrEmpty(NomeRappFirmatario))
                    {
                        messageList.Add(new MessageItem("E' obbligatorio compilare il Nome", -1, "NomeRappFirmatario", MessageType.Error));
                    }
                }
            }

            // The intermediary block follows the same pattern. A non-blank
            // CodiceFiscaleIntermediario or a nonzero Impegno makes both the fiscal code and
            // DataImpegno required, while Impegno itself is never reported as missing. For
            // example, Impegno 1 with an empty code and a date that DBHelper.IsNullDate flags
            // gives two errors.
            if (!String.IsNullOrWhiteSpace(CodiceFiscaleIntermediario) || Impegno != 0)
            {
                if (String.IsNullOrEmpty(CodiceFiscaleIntermediario))
                {
                    messageList.Add(new MessageItem("E' obbligatorio compilare il Codice", -1, "CodiceFiscaleIntermediario", MessageType.Error));
                }
                // Whether the DateTime counts as missing is decided entirely by
                // DBHelper.IsNullDate, not by a comparison made here.
                if (DBHelper.IsNullDate(DataImpegno))
                {
                    messageList.Add(new MessageItem("E' obbligatorio compilare la Data Impegno", -1, "DataImpegno", MessageType.Error));
                }
            }

            // Checked for every certificate type. This message is built without a property name,
            // unlike the others, so it is not tied to a field.
            if (String.IsNullOrEmpty(PercorsoSalvataggio))
            {
                messageList.Add(new MessageItem("Non è stata selezionata la cartella di destinazione", -1, MessageType.Error));
            }
        }

        /// <summary>
        /// Anno and IdAnagrafica are the only properties in the Refresh DataParameter group, and
        /// only Anno is also marked Required.
        /// </summary>
        [DataMember, DataParameter(Group = "Refresh")]
        [Required, StringLen(4)]
        [NoTemplate()]
        public int Anno
        {
            get { return mAnno; }
            set
            {
                // The equality guard means that assigning the current value raises neither
                // notification; every setter in this class uses the same guard.
                if (mAnno != value)
                {
                    // Changing is raised before the field is written and Changed after it, so a
                    // listener reading the property sees the old value in the first and the new
                    // value in the second.
                    RaiseNotifyPropertyChanging("Anno");
                    mAnno = value;
                    RaiseNotifyPropertyChanged("Anno");
                }
            }
        }

        [DataMember, DataParameter(Group = "Refresh")]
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
        /// A null or empty value makes OnIsValid report that no destination folder was selected.
        /// </summary>
        [DataMember]
        public string PercorsoSalvataggio
        {
            get { return mPercorsoSalvataggio; }
            set
            {
                if (mPercorsoSalvataggio != value)
                {
                    RaiseNotifyPropertyChanging("PercorsoSalvataggio");
                    mPercorsoSalvataggio = value;
                    RaiseNotifyPropertyChanged("PercorsoSalvataggio");
                }
            }
        }

        /// <summary>
        /// The only property of this entity with a Column mapping; OnIsValid has no rule for it.
        /// </summary>
        [DataMember]
        [Column(Name = "CodiceSede")]
        public int CodiceSede
        {
            get { return mCodiceSede; }
            set
            {
                if (mCodiceSede != value)
                {
                    RaiseNotifyPropertyChanging("CodiceSede");
                    mCodiceSede = value;
                    RaiseNotifyPropertyChanged("CodiceSede");
                }
            }
        }

        /// <summary>
        /// One of the four signer values that OnIsValid ties together.
        /// </summary>
        [DataMember]
        [StringLen(16)]
        public string CodiceFiscaleRappFirmatario
        {
            get { return mCodiceFiscaleRappFirmatario; }
            set
            {
                if (mCodiceFiscaleRappFirmatario != value)
                {
                    RaiseNotifyPropertyChanging("CodiceFiscaleRappFirmatario");
                    mCodiceFiscaleRappFirmatario = value;
                    RaiseNotifyPropertyChanged("CodiceFiscaleRappFirmatario");
                }
            }
        }

        /// <summary>
        /// OnIsValid treats zero as missing, and any nonzero short counts as filled in.
        /// </summary>
        [DataMember]
        public short CodiceCarica
        {
            get { return mCodiceCarica; }
            set
            {
                if (mCodiceCarica != value)
                {
                    RaiseNotifyPropertyChanging("CodiceCarica");
                    mCodiceCarica = value;
                    RaiseNotifyPropertyChanged("CodiceCarica");
                }
            }
        }

        /// <summary>
        /// OnIsValid does not check this value; only its StringLen attribute applies.
        /// </summary>
        [DataMember]
        [StringLen(11)]
        public string CodiceFiscaleSocDichiarante
        {
            get { return mCodiceFiscaleSocDichiarante; }
            set
            {
                if (mCodiceFiscaleSocDichiarante != value)
                {
                    RaiseNotifyPropertyChanging("CodiceFiscaleSocDichiarante");
                    mCodiceFiscaleSocDichiarante = value;
                    RaiseNotifyPropertyChanged("CodiceFiscaleSocDichiarante");
                }
            }
        }
        
        [DataMember]
        [StringLen(24)]
        public string CognomeRappFirmatario
        {
            get { return mCognomeRappFirmatario; }
            set
            {
                if (mCognomeRappFirmatario != value)
                {
                    RaiseNotifyPropertyChanging("CognomeRappFirmatario");
                    mCognomeRappFirmatario = value;
                    RaiseNotifyPropertyChanged("CognomeRappFirmatario");
                }
            }
        }

        [DataMember]
        [StringLen(20)]
        public string NomeRappFirmatario
        {
            get { return mNomeRappFirmatario; }
            set
            {
                if (mNomeRappFirmatario != value)
                {
                    RaiseNotifyPropertyChanging("NomeRappFirmatario");
                    mNomeRappFirmatario = value;
                    RaiseNotifyPropertyChanged("NomeRappFirmatario");
                }
            }
        }
        
        /// <summary>
        /// OnIsValid does not read this value.
        /// </summary>
        [DataMember]
        [StringLen(8)]
        public short NumeroCertificazioni
        {
            get { return mNumeroCertificazioni; }
            set
            {
                if (mNumeroCertificazioni != value)
                {
                    RaiseNotifyPropertyChanging("NumeroCertificazioni");
                    mNumeroCertificazioni = value;
                    RaiseNotifyPropertyChanged("NumeroCertificazioni");
                }
            }
        }

        /// <summary>
        /// Non-blank text here makes DataImpegno required in OnIsValid.
        /// </summary>
        [DataMember]
        [StringLen(16)]
        public string CodiceFiscaleIntermediario
        {
            get { return mCodiceFiscaleIntermediario; }
            set
            {
                if (mCodiceFiscaleIntermediario != value)
                {
                    RaiseNotifyPropertyChanging("CodiceFiscaleIntermediario");
                    mCodiceFiscaleIntermediario = value;
                    RaiseNotifyPropertyChanged("CodiceFiscaleIntermediario");
                }
            }
        }
        /// <summary>
        /// A nonzero value makes CodiceFiscaleIntermediario and DataImpegno required, although
        /// OnIsValid has no rule for this value itself.
        /// </summary>
        [DataMember]
        [StringLen(1)]
        public short Impegno
        {
            get { return mImpegno; }
            set
            {
                if (mImpegno != value)
                {
                    RaiseNotifyPropertyChanging("Impegno");
                    mImpegno = value;
                    RaiseNotifyPropertyChanged("Impegno");
                }
            }
        }
        /// <summary>
        /// Non-nullable, so whether it is absent is decided by DBHelper.IsNullDate. OnIsValid
        /// checks it only when the intermediary block is triggered.
        /// </summary>
        [DataMember]
        public DateTime DataImpegno
        {
            get { return mDataImpegno; }
            set
            {
                if (mDataImpegno != value)
                {
                    RaiseNotifyPropertyChanging("DataImpegno");
                    mDataImpegno = value;
                    RaiseNotifyPropertyChanged("DataImpegno");
                }
            }
        }

        /// <summary>
        /// OnIsValid compares this against Sintetica to choose between mandatory and all-or-nothing
        /// signer checks.
        /// </summary>
        [DataMember]
        public TipoCertificazioneRitenute TipoCertificazione
        {
            get { return mTipoCertificazione; }
            set
            {
                if (mTipoCertificazione != value)
                {
                    RaiseNotifyPropertyChanging("TipoCertificazione");
                    mTipoCertificazione = value;
                    RaiseNotifyPropertyChanged("TipoCertificazione");
                }
            }
        }
    }

    /// <summary>
    /// A plain data row with auto-properties, no notifications and no validation. Each Column name
    /// gives the source column, which for several members differs from the property name, for
    /// example CodiceFiscalePercipiente is read from CodiceFiscalePerc.
    /// </summary>
    public class RigaCertificazione
    {
        /// <summary>
        /// Does nothing beyond default initialisation.
        /// </summary>
        public RigaCertificazione()
        {

        }
        [DataMember]
        [Column(Name = "IdAnagrafica")]
        public int IdAnagrafica { get; set; }

        [DataMember]
        [Column(Name = "CodiceFiscalePerc")]
        public string CodiceFiscalePercipiente { get; set; }

        [DataMember]
        [Column(Name = "CodNazione")]
        public string Nazione { get; set; }

        [DataMember]
        [Column(Name = "CodiceStatoEstero")]
        public string CodiceStatoEstero { get; set; }

        [DataMember]
        [Column(Name = "LocalitaEstera")]
        public string LocalitaEstera { get; set; }

        [DataMember]
        [Column(Name = "IndirizzoEstero")]
        public string IndirizzoEstero { get; set; }

        /// <summary>
        /// Unlike the Perc-suffixed columns, CodiceFiscale, Nome, RagioneSociale and the address
        /// columns have no suffix, so each row carries two separate sets of identity data.
        /// </summary>
        [DataMember]
        [Column(Name = "CodiceFiscale")]
        public string CodiceFiscale { get; set; }

        [DataMember]
        [Column(Name = "Nome")]
        public string Nome { get; set; }

        [DataMember]
        [Column(Name = "RagioneSociale")]
        public string RagioneSociale { get; set; }

        [DataMember]
        [Column(Name = "Citta")]
        public string Citta { get; set; }

        [DataMember]
        [Column(Name = "Provincia")]
        public string Provincia { get; set; }

        [DataMember]
        [Column(Name = "Cap")]
        public string Cap { get; set; }

        [DataMember]
        [Column(Name = "Indirizzo")]
        public string Indirizzo { get; set; }

        [DataMember]
        [Column(Name = "RagioneSocialePerc")]
        public string RagioneSocialePercipiente { get; set; }

        [DataMember]
        [Column(Name = "NomePerc")]
        public string NomePercipiente { get; set; }

        [DataMember]
        [Column(Name = "CognomePerc")]
        public string CognomePercipiente { get; set; }

        [DataMember]
        [Column(Name = "Telefono")]
        public string Telefono { get; set; }

        [DataMember]
        [Column(Name = "SessoPerc")]
        public string SessoPercipiente { get; set; }

        /// <summary>
        /// A non-nullable DateTime, so the property always holds a date and cannot express an
        /// absent value by itself.
        /// </summary>
        [DataMember]
        [Column(Name = "DataNascitaPerc")]
        public DateTime DataNascitaPercipiente { get; set; }

        [DataMember]
        [Column(Name = "LuogoNascitaPerc")]
        public string LuogoNascitaPercipiente { get; set; }

        [DataMember]
        [Column(Name = "ProvNascitaPerc")]
        public string ProvinciaNascitaPercipiente { get; set; }

        [DataMember]
        [Column(Name = "E_mail")]
        public string EMail { get; set; }

        [DataMember]
        [Column(Name = "CodAttivita")]
        public string CodiceAttivita { get; set; }

        [DataMember]
        [Column(Name = "CodTipologiaReddituale")]
        public string TipologiaReddituale { get; set; }

        /// <summary>
        /// The four amounts are decimal, so they keep exact decimal values without binary
        /// floating-point rounding.
        /// </summary>
        [DataMember]
        [Column(Name = "SommeTotali")]
        public decimal SommeTotali { get; set; }

        [DataMember]
        [Column(Name = "SommeNonSoggette")]
        public decimal SommeNonSoggette { get; set; }

        [DataMember]
        [Column(Name = "Imponibile")]
        public decimal Imponibile { get; set; }

        [DataMember]
        [Column(Name = "Ritenuta")]
        public decimal Ritenuta { get; set; }
    }
}
