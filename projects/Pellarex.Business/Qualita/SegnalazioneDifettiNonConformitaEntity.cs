/*
 * Holds one defect or non-conformity report as a serializable entity whose properties are bound to
 * table columns: report and registration dates, a class code, the report number, test-report type
 * and origin, registry, department, operator and article references, five quantities, a link to a
 * report row, a supplier-charge flag, internal and supplier cause and recovery texts, and
 * transmission and reply details. Each column-bound property raises its change notifications
 * through the base class, and three plain auto-properties carry extra serialized data without
 * them. The numbering section ties a document numbering to the entity, and when asked,
 * SetNumerazioneDocumento copies that numbering's complete number into NumeroSegnalazione. The
 * validation override adds no checks of its own.
 */
using System;
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Qualita
{
    /// <summary>
    /// Every mapped property follows one setter pattern. Assigning the current value raises
    /// nothing. Otherwise the changing notification fires before the field is written and the
    /// changed notification after it.
    /// </summary>
    [DataContract(Namespace = "http://www.vendor.example/entity")]
    public class SegnalazioneDifettiNonConformitaEntity : AbstractCardEntity
    {
        /// <summary>
        /// Only delegates to the base constructor, so every field starts at its type default: 0 for
        /// ints, decimals and enums, null for strings, false for bools and DateTime.MinValue for
        /// dates.
        /// </summary>
        public SegnalazioneDifettiNonConformitaEntity() : base() { }

        #region PROPERTIES

        /// <summary>
        /// Identity of the report row. It is not marked Required and holds 0 until something
        /// assigns it.
        /// </summary>
        private int mIdSegnalazioneDifetto;
        /// <summary>
        /// DataMember puts the value into the data contract, and Column binds it to the column of
        /// the given name. Every mapped property below carries the same pair, sometimes with
        /// Required.
        /// </summary>
        [DataMember()]
        [Column(Name = "IdSegnalazioneDifetto")]
        public int IdSegnalazioneDifetto
        {
            get { return mIdSegnalazioneDifetto; }
            // For an int the guard compares by value, so setting 5 over a stored 5 returns at once
            // and raises neither notification.
            set
            {
                // String comparison here is by value and ordinal, so null and an empty string
                // count as different values and raise notifications.
                if (mIdSegnalazioneDifetto != value)
                {
                    // The notification name must match the property name, not the column name. For
                    // example, Reparto raises "Reparto" although its column is "CodReparto".
                    RaiseNotifyPropertyChanging("IdSegnalazioneDifetto");
                    // Writing between the two notifications means a handler of the changing
                    // notification still reads the old value through the getter, and a handler of
                    // the changed notification reads the new one.
                    mIdSegnalazioneDifetto = value;
                    RaiseNotifyPropertyChanged("IdSegnalazioneDifetto");
                }
            }
        }

        /// <summary>
        /// A non-nullable DateTime always has a value, so an unassigned report date still holds
        /// DateTime.MinValue.
        /// </summary>
        private DateTime mDataSegnalazione;
        /// <summary>
        /// Required is only a marker on the property. OnIsValid below adds nothing, so no check in
        /// this class turns a missing date into a message.
        /// </summary>
        [DataMember()]
        [Required()]
        [Column(Name = "DataSegnalazione")]
        public DateTime DataSegnalazione
        {
            get { return mDataSegnalazione; }
            set
            {
                // DateTime equality compares ticks and ignores Kind, so assigning the same instant
                // as Utc over a Local value with equal ticks counts as no change and raises
                // nothing.
                if (mDataSegnalazione != value)
                {
                    RaiseNotifyPropertyChanging("DataSegnalazione");
                    mDataSegnalazione = value;
                    RaiseNotifyPropertyChanged("DataSegnalazione");
                }
            }
        }

        /// <summary>
        /// The registration date is kept apart from DataSegnalazione, and nothing here orders the
        /// two dates or checks one against the other.
        /// </summary>
        private DateTime mDataRegistrazione;
        [DataMember()]
        [Required()]
        [Column(Name = "DataRegistrazione")]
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

        /// <summary>
        /// A required string code that stays null until it is assigned.
        /// </summary>
        private string mCodClasse;
        [DataMember()]
        [Required()]
        [Column(Name = "CodClasse")]
        public string CodClasse
        {
            get { return mCodClasse; }
            set
            {
                // String inequality is ordinal and case-sensitive, so replacing "A" with "a"
                // raises both notifications, while null compares equal only to null.
                if (mCodClasse != value)
                {
                    RaiseNotifyPropertyChanging("CodClasse");
                    mCodClasse = value;
                    RaiseNotifyPropertyChanged("CodClasse");
                }
            }
        }

        /// <summary>
        /// This value is normally filled from the document numbering through
        /// SetNumerazioneDocumento. Setting it directly bypasses NumerazioneDocumentoEDI.
        /// </summary>
        private string mNumeroSegnalazione;
        [DataMember()]
        [Required()]
        [Column(Name = "NumeroSegnalazione")]
        public string NumeroSegnalazione
        {
            get { return mNumeroSegnalazione; }
            set
            {
                // When SetNumerazioneDocumento copies a NumeroCompleto equal to the number already
                // held, this guard stops both notifications.
                if (mNumeroSegnalazione != value)
                {
                    RaiseNotifyPropertyChanging("NumeroSegnalazione");
                    mNumeroSegnalazione = value;
                    RaiseNotifyPropertyChanged("NumeroSegnalazione");
                }
            }
        }

        /// <summary>
        /// An unassigned enum field holds the member with underlying value 0.
        /// </summary>
        private TipoRapportoCollaudo mTipoCollaudo;
        [DataMember()]
        [Column(Name = "TipoCollaudo")]
        public TipoRapportoCollaudo TipoCollaudo
        {
            get { return mTipoCollaudo; }
            set
            {
                // Enum inequality compares underlying values, so an integer cast to
                // TipoRapportoCollaudo that matches no named member is stored like any other
                // value.
                if (mTipoCollaudo != value)
                {
                    RaiseNotifyPropertyChanging("TipoCollaudo");
                    mTipoCollaudo = value;
                    RaiseNotifyPropertyChanged("TipoCollaudo");
                }
            }
        }

        /// <summary>
        /// This report number is separate from NumeroSegnalazione, and the numbering logic below
        /// never fills it.
        /// </summary>
        private string mNumeroRapporto;
        [DataMember()]
        [Column(Name = "NumeroRapporto")]
        public string NumeroRapporto
        {
            get { return mNumeroRapporto; }
            set
            {
                if (mNumeroRapporto != value)
                {
                    RaiseNotifyPropertyChanging("NumeroRapporto");
                    mNumeroRapporto = value;
                    RaiseNotifyPropertyChanged("NumeroRapporto");
                }
            }
        }

        /// <summary>
        /// This date is not marked Required and, being a non-nullable DateTime, holds
        /// DateTime.MinValue when never set. The same applies to DataTrasmissione and DataRisposta.
        /// </summary>
        private DateTime mDataRapporto;
        [DataMember()]
        [Column(Name = "DataRapporto")]
        public DateTime DataRapporto
        {
            get { return mDataRapporto; }
            set
            {
                if (mDataRapporto != value)
                {
                    RaiseNotifyPropertyChanging("DataRapporto");
                    mDataRapporto = value;
                    RaiseNotifyPropertyChanged("DataRapporto");
                }
            }
        }

        /// <summary>
        /// This follows the same enum rules as TipoCollaudo and holds the zero member of
        /// TipoProvenienzaRapportoCollaudo until it is assigned.
        /// </summary>
        private TipoProvenienzaRapportoCollaudo mProvenienza;
        [DataMember()]
        [Column(Name = "Provenienza")]
        public TipoProvenienzaRapportoCollaudo Provenienza
        {
            get { return mProvenienza; }
            set
            {
                if (mProvenienza != value)
                {
                    RaiseNotifyPropertyChanging("Provenienza");
                    mProvenienza = value;
                    RaiseNotifyPropertyChanged("Provenienza");
                }
            }
        }

        /// <summary>
        /// Id fields default to 0 when unassigned.
        /// </summary>
        private int mIdAnagrafica;
        [DataMember()]
        [Column(Name = "IdAnagrafica")]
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
        /// It holds the department code that is stored in the CodReparto column.
        /// </summary>
        private string mReparto;
        /// <summary>
        /// The column name differs from the property name. The same holds for Operatore, Articolo
        /// and the Qta columns. Renaming the property leaves the database mapping unchanged.
        /// </summary>
        [DataMember()]
        [Column(Name = "CodReparto")]
        public string Reparto
        {
            get { return mReparto; }
            set
            {
                if (mReparto != value)
                {
                    RaiseNotifyPropertyChanging("Reparto");
                    mReparto = value;
                    RaiseNotifyPropertyChanged("Reparto");
                }
            }
        }

        /// <summary>
        /// It is bound to CodOperatore, and the same string comparison rules apply as for Reparto.
        /// </summary>
        private string mOperatore;
        [DataMember()]
        [Column(Name = "CodOperatore")]
        public string Operatore
        {
            get { return mOperatore; }
            set
            {
                if (mOperatore != value)
                {
                    RaiseNotifyPropertyChanging("Operatore");
                    mOperatore = value;
                    RaiseNotifyPropertyChanged("Operatore");
                }
            }
        }

        /// <summary>
        /// It is bound to CodArt. Together with NumeroParte and CodUnMis it describes the item the
        /// report concerns, and no check here ties the unit to the article.
        /// </summary>
        private string mArticolo;
        [DataMember()]
        [Column(Name = "CodArt")]
        public string Articolo
        {
            get { return mArticolo; }
            set
            {
                if (mArticolo != value)
                {
                    RaiseNotifyPropertyChanging("Articolo");
                    mArticolo = value;
                    RaiseNotifyPropertyChanged("Articolo");
                }
            }
        }

        private string mNumeroParte;
        [DataMember()]
        [Column(Name = "NumeroParte")]
        public string NumeroParte
        {
            get { return mNumeroParte; }
            set
            {
                if (mNumeroParte != value)
                {
                    RaiseNotifyPropertyChanging("NumeroParte");
                    mNumeroParte = value;
                    RaiseNotifyPropertyChanged("NumeroParte");
                }
            }
        }

        private string mCodUnMis;
        [DataMember()]
        [Column(Name = "CodUnMis")]
        public string CodUnMis
        {
            get { return mCodUnMis; }
            set
            {
                if (mCodUnMis != value)
                {
                    RaiseNotifyPropertyChanging("CodUnMis");
                    mCodUnMis = value;
                    RaiseNotifyPropertyChanged("CodUnMis");
                }
            }
        }

        /// <summary>
        /// The quantities default to 0. No sign or range check is made here, and no rule ties the
        /// defective, returned, recovered, conceded and scrapped amounts together.
        /// </summary>
        private decimal mQuantitaDifettosa;
        /// <summary>
        /// The QtaDifettosa column differs from the property name, in the same way as the code
        /// columns above.
        /// </summary>
        [DataMember()]
        [Column(Name = "QtaDifettosa")]
        public decimal QuantitaDifettosa
        {
            get { return mQuantitaDifettosa; }
            set
            {
                // Decimal equality ignores scale, so assigning 2.00m over a stored 2.0m counts as
                // equal. The field keeps 2.0m and nothing is raised.
                if (mQuantitaDifettosa != value)
                {
                    RaiseNotifyPropertyChanging("QuantitaDifettosa");
                    mQuantitaDifettosa = value;
                    RaiseNotifyPropertyChanged("QuantitaDifettosa");
                }
            }
        }

        private decimal mQuantitaResa;
        [DataMember()]
        [Column(Name = "QtaResa")]
        public decimal QuantitaResa
        {
            get { return mQuantitaResa; }
            set
            {
                if (mQuantitaResa != value)
                {
                    RaiseNotifyPropertyChanging("QuantitaResa");
                    mQuantitaResa = value;
                    RaiseNotifyPropertyChanged("QuantitaResa");
                }
            }
        }

        private decimal mQuantitaRecuperata;
        [DataMember()]
        [Column(Name = "QtaRecuperata")]
        public decimal QuantitaRecuperata
        {
            get { return mQuantitaRecuperata; }
            set
            {
                if (mQuantitaRecuperata != value)
                {
                    RaiseNotifyPropertyChanging("QuantitaRecuperata");
                    mQuantitaRecuperata = value;
                    RaiseNotifyPropertyChanged("QuantitaRecuperata");
                }
            }
        }

        /// <summary>
        /// This is the conceded quantity, and the same decimal rules apply as for
        /// QuantitaDifettosa.
        /// </summary>
        private decimal mQuantitaInConcessione;
        [DataMember()]
        [Column(Name = "QtaInConcessione")]
        public decimal QuantitaInConcessione
        {
            get { return mQuantitaInConcessione; }
            set
            {
                if (mQuantitaInConcessione != value)
                {
                    RaiseNotifyPropertyChanging("QuantitaInConcessione");
                    mQuantitaInConcessione = value;
                    RaiseNotifyPropertyChanged("QuantitaInConcessione");
                }
            }
        }

        private decimal mQuantitaDistrutta;
        [DataMember()]
        [Column(Name = "QtaDistrutta")]
        public decimal QuantitaDistrutta
        {
            get { return mQuantitaDistrutta; }
            set
            {
                if (mQuantitaDistrutta != value)
                {
                    RaiseNotifyPropertyChanging("QuantitaDistrutta");
                    mQuantitaDistrutta = value;
                    RaiseNotifyPropertyChanged("QuantitaDistrutta");
                }
            }
        }

        /// <summary>
        /// This field and IdRigaRapportoLink together point at a report and one of its rows. Both
        /// are 0 when no link is set.
        /// </summary>
        private int mIdRapportoLink;
        /// <summary>
        /// The two link setters work independently. Assigning IdRapportoLink leaves
        /// IdRigaRapportoLink as it was, so the caller must keep the pair consistent.
        /// </summary>
        [DataMember()]
        [Column(Name = "IdRapportoLink")]
        public int IdRapportoLink
        {
            get { return mIdRapportoLink; }
            set
            {
                if (mIdRapportoLink != value)
                {
                    RaiseNotifyPropertyChanging("IdRapportoLink");
                    mIdRapportoLink = value;
                    RaiseNotifyPropertyChanged("IdRapportoLink");
                }
            }
        }

        private int mIdRigaRapportoLink;
        [DataMember()]
        [Column(Name = "IdRigaRapportoLink")]
        public int IdRigaRapportoLink
        {
            get { return mIdRigaRapportoLink; }
            set
            {
                if (mIdRigaRapportoLink != value)
                {
                    RaiseNotifyPropertyChanging("IdRigaRapportoLink");
                    mIdRigaRapportoLink = value;
                    RaiseNotifyPropertyChanged("IdRigaRapportoLink");
                }
            }
        }

        /// <summary>
        /// Defaults to false, which means no charge to the supplier.
        /// </summary>
        private bool mAddebitoAlFornitore;
        [DataMember()]
        [Column(Name = "AddebitoAlFornitore")]
        public bool AddebitoAlFornitore
        {
            get { return mAddebitoAlFornitore; }
            set
            {
                if (mAddebitoAlFornitore != value)
                {
                    RaiseNotifyPropertyChanging("AddebitoAlFornitore");
                    mAddebitoAlFornitore = value;
                    RaiseNotifyPropertyChanged("AddebitoAlFornitore");
                }
            }
        }

        /// <summary>
        /// This field holds the internal cause. CausaDifettosita and AzioneIntrapresaRecupero cover
        /// the internal side, and the Fornitore variants below hold the supplier side. None of them
        /// has a length or content check here.
        /// </summary>
        private string mCausaDifettosita;
        [DataMember()]
        [Column(Name = "CausaDifettosita")]
        public string CausaDifettosita
        {
            get { return mCausaDifettosita; }
            set
            {
                if (mCausaDifettosita != value)
                {
                    RaiseNotifyPropertyChanging("CausaDifettosita");
                    mCausaDifettosita = value;
                    RaiseNotifyPropertyChanged("CausaDifettosita");
                }
            }
        }

        private string mAzioneIntrapresaRecupero;
        [DataMember()]
        [Column(Name = "AzioneIntrapresaRecupero")]
        public string AzioneIntrapresaRecupero
        {
            get { return mAzioneIntrapresaRecupero; }
            set
            {
                if (mAzioneIntrapresaRecupero != value)
                {
                    RaiseNotifyPropertyChanging("AzioneIntrapresaRecupero");
                    mAzioneIntrapresaRecupero = value;
                    RaiseNotifyPropertyChanged("AzioneIntrapresaRecupero");
                }
            }
        }

        /// <summary>
        /// This is the supplier-side counterpart of CausaDifettosita, with the same string rules.
        /// </summary>
        private string mCausaDifettositaFornitore;
        [DataMember()]
        [Column(Name = "CausaDifettositaFornitore")]
        public string CausaDifettositaFornitore
        {
            get { return mCausaDifettositaFornitore; }
            set
            {
                if (mCausaDifettositaFornitore != value)
                {
                    RaiseNotifyPropertyChanging("CausaDifettositaFornitore");
                    mCausaDifettositaFornitore = value;
                    RaiseNotifyPropertyChanged("CausaDifettositaFornitore");
                }
            }
        }

        private string mAzioneIntrapresaRecuperoFornitore;
        [DataMember()]
        [Column(Name = "AzioneIntrapresaRecuperoFornitore")]
        public string AzioneIntrapresaRecuperoFornitore
        {
            get { return mAzioneIntrapresaRecuperoFornitore; }
            set
            {
                if (mAzioneIntrapresaRecuperoFornitore != value)
                {
                    RaiseNotifyPropertyChanging("AzioneIntrapresaRecuperoFornitore");
                    mAzioneIntrapresaRecuperoFornitore = value;
                    RaiseNotifyPropertyChanged("AzioneIntrapresaRecuperoFornitore");
                }
            }
        }

        /// <summary>
        /// TrasmessoA and DataTrasmissione are set separately, so a recipient can be stored while
        /// DataTrasmissione still holds DateTime.MinValue.
        /// </summary>
        private string mTrasmessoA;
        [DataMember()]
        [Column(Name = "TrasmessoA")]
        public string TrasmessoA
        {
            get { return mTrasmessoA; }
            set
            {
                if (mTrasmessoA != value)
                {
                    RaiseNotifyPropertyChanging("TrasmessoA");
                    mTrasmessoA = value;
                    RaiseNotifyPropertyChanged("TrasmessoA");
                }
            }
        }

        private DateTime mDataTrasmissione;
        [DataMember()]
        [Column(Name = "DataTrasmissione")]
        public DateTime DataTrasmissione
        {
            get { return mDataTrasmissione; }
            set
            {
                if (mDataTrasmissione != value)
                {
                    RaiseNotifyPropertyChanging("DataTrasmissione");
                    mDataTrasmissione = value;
                    RaiseNotifyPropertyChanged("DataTrasmissione");
                }
            }
        }

        /// <summary>
        /// RispostoDa and DataRisposta follow the same rule as the transmission pair: either one
        /// can be set without the other.
        /// </summary>
        private string mRispostoDa;
        [DataMember()]
        [Column(Name = "RispostoDa")]
        public string RispostoDa
        {
            get { return mRispostoDa; }
            set
            {
                if (mRispostoDa != value)
                {
                    RaiseNotifyPropertyChanging("RispostoDa");
                    mRispostoDa = value;
                    RaiseNotifyPropertyChanged("RispostoDa");
                }
            }
        }

        private DateTime mDataRisposta;
        [DataMember()]
        [Column(Name = "DataRisposta")]
        public DateTime DataRisposta
        {
            get { return mDataRisposta; }
            set
            {
                if (mDataRisposta != value)
                {
                    RaiseNotifyPropertyChanging("DataRisposta");
                    mDataRisposta = value;
                    RaiseNotifyPropertyChanged("DataRisposta");
                }
            }
        }

        /// <summary>
        /// This property and the two that follow are plain auto-properties with no Column
        /// attribute. They are serialized but raise no change notifications.
        /// </summary>
        [DataMember()]
        public bool GestitoLotti { get; set; }

        [DataMember()]
        public bool GestitoMatricole { get; set; }

        [DataMember()]
        public string MsgInfo { get; set; }

        /// <summary>
        /// The override has an empty body, so this class adds nothing to messageList and does not
        /// check the Required attributes here.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {

        }

        #endregion

        #region NUMERAZIONE
        /// <summary>
        /// The contract name "EE1" stays fixed on the wire, so renaming this property changes
        /// nothing for serialized data, but changing "EE1" does. The setter is protected, so
        /// callers outside the hierarchy set it only through SetNumerazioneDocumento.
        /// </summary>
        [DataMember(Name = "EE1")]
        public NumerazioneDocumento NumerazioneDocumentoEDI { get; protected set; }

        /// <summary>
        /// A null or invalid numbering clears NumerazioneDocumentoEDI and returns early, so
        /// NumeroSegnalazione keeps whatever value it already had. Only a valid numbering
        /// with assegnaNumeroDocumento set overwrites it.
        /// </summary>
        public virtual void SetNumerazioneDocumento(NumerazioneDocumento numerazione, bool assegnaNumeroDocumento, bool assegnaProtocollo)
        {
            // A non-null numbering whose IsValid is false takes the same path as null, which
            // clears the stored numbering.
            if (numerazione == null || !numerazione.IsValid)
            {
                NumerazioneDocumentoEDI = null;
                return;
            }

            // The numbering is stored before assegnaNumeroDocumento is looked at. A call with a
            // valid numbering and assegnaNumeroDocumento false therefore records the numbering and
            // leaves NumeroSegnalazione unchanged.
            NumerazioneDocumentoEDI = numerazione;
            // The report number is copied from the numbering's complete number. Going through the
            // property setter raises the change notifications whenever the number differs.
            if (assegnaNumeroDocumento)
                NumeroSegnalazione = NumerazioneDocumentoEDI.NumeroCompleto;
            
        }

        #endregion
    }
}
