/*
 * Defines three data types whose properties each carry a DataMember mark and a Column attribute
 * that names a column. ScrittureDaDuplicareTeste holds one record per IdScrittura with period,
 * causale, company, comment, currency, two fixing values and four totals.
 * ScrittureDaDuplicareRighe holds line records keyed by IdScrittura and IdRiga, with account,
 * counterpart company and amounts. RigaEsitoNegativoDuplicazioneScritture pairs an IdScrittura
 * with a message and a MessageType. All three extend AbstractTempTableItem and contain no logic
 * beyond one setter pattern: compare with the stored field and, only on a difference, raise
 * changing, assign, then raise changed. IdScrittura is the only column all three types have in
 * common.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Consolidati
{
    /// <summary>
    /// Head-level record. Each property is a plain field-backed value with change notification, so
    /// the class does not check the totals against one another or against the lines. Whatever fills
    /// the instance must supply consistent values.
    /// </summary>
    public class ScrittureDaDuplicareTeste : AbstractTempTableItem
    {
        /// <summary>
        /// Every backing field starts at the type default: 0 for int and decimal, null for string.
        /// A setter given that same default raises no notifications.
        /// </summary>
        private int mIdScrittura;
        private string mPeriodo;
        private string mDescrizionePeriodo;
        private string mCausale;
        private string mDescrizioneCausale;
        private string mAzienda;
        private string mDescrizioneAzienda;
        private string mCommento;
        private string mDivisa;
        private string mDescrizioneDivisa;
        /// <summary>
        /// The two fixing values and the four totals are independent decimals. Nothing in this
        /// class derives one from another, so a change to a fixing value leaves the totals
        /// untouched.
        /// </summary>
        private decimal mFixingPatrimoniale;
        private decimal mFixingEconomico;
        private decimal mTotaleDareVB;
        private decimal mTotaleAvereVB;
        private decimal mTotaleDare;
        private decimal mTotaleAvere;
        private string mSimboloValuta;

        /// <summary>
        /// Setting IdScrittura to 0 on a fresh instance is a no-op, because the field already holds
        /// 0. The first notification comes only with a non-zero value.
        /// </summary>
        [DataMember, Column(Name = "IdScrittura")]
        public int IdScrittura
        {
            get { return mIdScrittura; }
            set
            {
                // The guard keeps notifications to real changes. For int the test is numeric
                // equality, so assigning 5 twice raises the pair of events only the first time.
                if (mIdScrittura != value)
                {
                    // The changing event is raised before the assignment, so a handler that reads
                    // IdScrittura at that point still sees the old value.
                    RaiseNotifyPropertyChanging(nameof(IdScrittura));
                    mIdScrittura = value;
                    // The changed event follows the assignment, so handlers read the new value. If
                    // the assignment throws, or the changing handler throws, no changed event is
                    // raised.
                    RaiseNotifyPropertyChanged(nameof(IdScrittura));
                }
            }
        }

        [DataMember]
        [Column(Name = "CodPeriodo")]
        public string Periodo
        {
            get { return mPeriodo; }
            set
            {
                // String != in C# compares content, not reference. null and "" count as different,
                // so replacing null with "" raises both notifications, while a new string instance
                // with the same text raises none.
                if (mPeriodo != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Periodo));
                    mPeriodo = value;
                    RaiseNotifyPropertyChanged(nameof(Periodo));
                }
            }
        }

        [DataMember]
        [Column(Name = "DescrizionePeriodo")]
        public string DescrizionePeriodo
        {
            get { return mDescrizionePeriodo; }
            set
            {
                if (mDescrizionePeriodo != value)
                {
                    RaiseNotifyPropertyChanging(nameof(DescrizionePeriodo));
                    mDescrizionePeriodo = value;
                    RaiseNotifyPropertyChanged(nameof(DescrizionePeriodo));
                }
            }
        }

        [DataMember]
        [Column(Name = "CodCausale")]
        public string Causale
        {
            get { return mCausale; }
            set
            {
                if (mCausale != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Causale));
                    mCausale = value;
                    RaiseNotifyPropertyChanged(nameof(Causale));
                }
            }
        }

        [DataMember]
        [Column(Name = "DescrizioneCausale")]
        public string DescrizioneCausale
        {
            get { return mDescrizioneCausale; }
            set
            {
                if (mDescrizioneCausale != value)
                {
                    RaiseNotifyPropertyChanging(nameof(DescrizioneCausale));
                    mDescrizioneCausale = value;
                    RaiseNotifyPropertyChanged(nameof(DescrizioneCausale));
                }
            }
        }

        [DataMember]
        [Column(Name = "CodAzienda")]
        public string Azienda
        {
            get { return mAzienda; }
            set
            {
                if (mAzienda != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Azienda));
                    mAzienda = value;
                    RaiseNotifyPropertyChanged(nameof(Azienda));
                }
            }
        }

        [DataMember]
        [Column(Name = "DescrizioneAzienda")]
        public string DescrizioneAzienda
        {
            get { return mDescrizioneAzienda; }
            set
            {
                if (mDescrizioneAzienda != value)
                {
                    RaiseNotifyPropertyChanging(nameof(DescrizioneAzienda));
                    mDescrizioneAzienda = value;
                    RaiseNotifyPropertyChanged(nameof(DescrizioneAzienda));
                }
            }
        }

        /// <summary>
        /// StringLen(50) is only an attribute here. The setter itself accepts a string of any
        /// length without trimming or raising an error.
        /// </summary>
        [DataMember, Column(Name = "Commento"), StringLen(50)]
        public string Commento
        {
            get { return mCommento; }
            set
            {
                if (mCommento != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Commento));
                    mCommento = value;
                    RaiseNotifyPropertyChanged(nameof(Commento));
                }
            }
        }

        [DataMember]
        [Column(Name = "CodDivisa")]
        public string Divisa
        {
            get { return mDivisa; }
            set
            {
                if (mDivisa != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Divisa));
                    mDivisa = value;
                    RaiseNotifyPropertyChanged(nameof(Divisa));
                }
            }
        }

        /// <summary>
        /// Unlike the other descriptions, this property maps to a column named "Name" rather than
        /// one named after the property. Any query or table that feeds this type must expose that
        /// column name.
        /// </summary>
        [DataMember]
        [Column(Name = "Name")]
        public string DescrizioneDivisa
        {
            get { return mDescrizioneDivisa; }
            set
            {
                if (mDescrizioneDivisa != value)
                {
                    RaiseNotifyPropertyChanging(nameof(DescrizioneDivisa));
                    mDescrizioneDivisa = value;
                    RaiseNotifyPropertyChanged(nameof(DescrizioneDivisa));
                }
            }
        }

        /// <summary>
        /// The decimal != test compares numeric value and ignores scale. If the field holds 1.0 and
        /// 1.00 is assigned, no notification is raised and the field keeps 1.0 with its original
        /// scale.
        /// </summary>
        [DataMember, Column(Name = "FixingPatrimoniale")]
        public decimal FixingPatrimoniale
        {
            get { return mFixingPatrimoniale; }
            set
            {
                if (mFixingPatrimoniale != value)
                {
                    RaiseNotifyPropertyChanging(nameof(FixingPatrimoniale));
                    mFixingPatrimoniale = value;
                    RaiseNotifyPropertyChanged(nameof(FixingPatrimoniale));
                }
            }
        }

        [DataMember, Column(Name = "FixingEconomico")]
        public decimal FixingEconomico
        {
            get { return mFixingEconomico; }
            set
            {
                if (mFixingEconomico != value)
                {
                    RaiseNotifyPropertyChanging(nameof(FixingEconomico));
                    mFixingEconomico = value;
                    RaiseNotifyPropertyChanged(nameof(FixingEconomico));
                }
            }
        }

        /// <summary>
        /// The VB and non-VB totals are separate fields with separate columns. Setting TotaleDareVB
        /// does not update TotaleDare, and the reverse holds too.
        /// </summary>
        [DataMember, Column(Name = "TotaleDareVB")]
        public decimal TotaleDareVB
        {
            get { return mTotaleDareVB; }
            set
            {
                if (mTotaleDareVB != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TotaleDareVB));
                    mTotaleDareVB = value;
                    RaiseNotifyPropertyChanged(nameof(TotaleDareVB));
                }
            }
        }

        [DataMember, Column(Name = "TotaleAvereVB")]
        public decimal TotaleAvereVB
        {
            get { return mTotaleAvereVB; }
            set
            {
                if (mTotaleAvereVB != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TotaleAvereVB));
                    mTotaleAvereVB = value;
                    RaiseNotifyPropertyChanged(nameof(TotaleAvereVB));
                }
            }
        }

        /// <summary>
        /// Same guarded pattern as the VB totals. A value of 0 on a new instance raises nothing
        /// because 0 is already the default.
        /// </summary>
        [DataMember, Column(Name = "TotaleDare")]
        public decimal TotaleDare
        {
            get { return mTotaleDare; }
            set
            {
                if (mTotaleDare != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TotaleDare));
                    mTotaleDare = value;
                    RaiseNotifyPropertyChanged(nameof(TotaleDare));
                }
            }
        }

        [DataMember, Column(Name = "TotaleAvere")]
        public decimal TotaleAvere
        {
            get { return mTotaleAvere; }
            set
            {
                if (mTotaleAvere != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TotaleAvere));
                    mTotaleAvere = value;
                    RaiseNotifyPropertyChanged(nameof(TotaleAvere));
                }
            }
        }

        /// <summary>
        /// SimboloValuta is stored apart from Divisa and DescrizioneDivisa. The class keeps no link
        /// between the currency code and its symbol.
        /// </summary>
        [DataMember, Column(Name = "SimboloValuta")]
        public string SimboloValuta
        {
            get { return mSimboloValuta; }
            set
            {
                if (mSimboloValuta != value)
                {
                    RaiseNotifyPropertyChanging(nameof(SimboloValuta));
                    mSimboloValuta = value;
                    RaiseNotifyPropertyChanged(nameof(SimboloValuta));
                }
            }
        }
    }

    /// <summary>
    /// Line-level record. Each line carries its own IdScrittura, which ties it to a
    /// ScrittureDaDuplicareTeste with the same value. Causale, Azienda and Commento appear again on
    /// the line with the same column names as on the head, with no code here keeping them in step.
    /// </summary>
    public class ScrittureDaDuplicareRighe : AbstractTempTableItem
    {
        /// <summary>
        /// Three integer identifiers live side by side on a line: IdScrittura, IdRiga and
        /// IdRigaScrittura. NumeroRiga is a separate ordinal mapped to column "NrRiga".
        /// </summary>
        private int mIdScrittura;
        private int mIdRiga;
        private int mNumeroRiga;
        private string mCausale;
        private string mDescrizioneCausale;
        private string mAzienda;
        private string mDescrizioneAzienda;
        private string mConto;
        private string mDescrizioneConto;
        private decimal mImportoDareVB;
        private decimal mImportoAvereVB;
        private string mCommento;
        private string mAziendaControparte;
        private string mDescrizioneAziendaControparte;
        private decimal mImportoDare;
        private decimal mImportoAvere;
        /// <summary>
        /// IdRigaScrittura has its own column and no setter logic ties it to IdRiga. The two can
        /// hold different values.
        /// </summary>
        private int mIdRigaScrittura;
        /// <summary>
        /// Enum fields default to the member whose underlying value is 0, or to an unnamed 0 if
        /// there is no such member. Assigning that value first raises no notification.
        /// </summary>
        private NaturaContoAggregato mNaturaConto;
        private TipologiaContoAggregato mTipoConto;

        [DataMember, Column(Name = "IdScrittura")]
        public int IdScrittura
        {
            get { return mIdScrittura; }
            set
            {
                if (mIdScrittura != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IdScrittura));
                    mIdScrittura = value;
                    RaiseNotifyPropertyChanged(nameof(IdScrittura));
                }
            }
        }

        [DataMember, Column(Name = "IdRiga")]
        public int IdRiga
        {
            get { return mIdRiga; }
            set
            {
                if (mIdRiga != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IdRiga));
                    mIdRiga = value;
                    RaiseNotifyPropertyChanged(nameof(IdRiga));
                }
            }
        }

        /// <summary>
        /// The property name differs from its column: NumeroRiga binds to "NrRiga". Rename the
        /// attribute, not just the property, if the column changes.
        /// </summary>
        [DataMember, Column(Name = "NrRiga")]
        public int NumeroRiga
        {
            get { return mNumeroRiga; }
            set
            {
                if (mNumeroRiga != value)
                {
                    RaiseNotifyPropertyChanging(nameof(NumeroRiga));
                    mNumeroRiga = value;
                    RaiseNotifyPropertyChanged(nameof(NumeroRiga));
                }
            }
        }

        [DataMember]
        [Column(Name = "CodCausale")]
        public string Causale
        {
            get { return mCausale; }
            set
            {
                if (mCausale != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Causale));
                    mCausale = value;
                    RaiseNotifyPropertyChanged(nameof(Causale));
                }
            }
        }

        [DataMember]
        [Column(Name = "DescrizioneCausale")]
        public string DescrizioneCausale
        {
            get { return mDescrizioneCausale; }
            set
            {
                if (mDescrizioneCausale != value)
                {
                    RaiseNotifyPropertyChanging(nameof(DescrizioneCausale));
                    mDescrizioneCausale = value;
                    RaiseNotifyPropertyChanged(nameof(DescrizioneCausale));
                }
            }
        }

        [DataMember]
        [Column(Name = "CodAzienda")]
        public string Azienda
        {
            get { return mAzienda; }
            set
            {
                if (mAzienda != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Azienda));
                    mAzienda = value;
                    RaiseNotifyPropertyChanged(nameof(Azienda));
                }
            }
        }

        [DataMember]
        [Column(Name = "DescrizioneAzienda")]
        public string DescrizioneAzienda
        {
            get { return mDescrizioneAzienda; }
            set
            {
                if (mDescrizioneAzienda != value)
                {
                    RaiseNotifyPropertyChanging(nameof(DescrizioneAzienda));
                    mDescrizioneAzienda = value;
                    RaiseNotifyPropertyChanged(nameof(DescrizioneAzienda));
                }
            }
        }

        /// <summary>
        /// Conto and DescrizioneConto are independent strings. Setting one does not look up or
        /// clear the other.
        /// </summary>
        [DataMember]
        [Column(Name = "CodConto")]
        public string Conto
        {
            get { return mConto; }
            set
            {
                if (mConto != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Conto));
                    mConto = value;
                    RaiseNotifyPropertyChanged(nameof(Conto));
                }
            }
        }

        [DataMember]
        [Column(Name = "DescrizioneConto")]
        public string DescrizioneConto
        {
            get { return mDescrizioneConto; }
            set
            {
                if (mDescrizioneConto != value)
                {
                    RaiseNotifyPropertyChanging(nameof(DescrizioneConto));
                    mDescrizioneConto = value;
                    RaiseNotifyPropertyChanged(nameof(DescrizioneConto));
                }
            }
        }

        /// <summary>
        /// Line amounts come in VB and non-VB pairs, as on the head. Nothing here adds line amounts
        /// up into the head totals, so any check that the sums match must live elsewhere.
        /// </summary>
        [DataMember, Column(Name = "ImportoDareVB")]
        public decimal ImportoDareVB
        {
            get { return mImportoDareVB; }
            set
            {
                if (mImportoDareVB != value)
                {
                    RaiseNotifyPropertyChanging(nameof(ImportoDareVB));
                    mImportoDareVB = value;
                    RaiseNotifyPropertyChanged(nameof(ImportoDareVB));
                }
            }
        }

        [DataMember, Column(Name = "ImportoAvereVB")]
        public decimal ImportoAvereVB
        {
            get { return mImportoAvereVB; }
            set
            {
                if (mImportoAvereVB != value)
                {
                    RaiseNotifyPropertyChanging(nameof(ImportoAvereVB));
                    mImportoAvereVB = value;
                    RaiseNotifyPropertyChanged(nameof(ImportoAvereVB));
                }
            }
        }

        [DataMember, Column(Name = "Commento"), StringLen(50)]
        public string Commento
        {
            get { return mCommento; }
            set
            {
                if (mCommento != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Commento));
                    mCommento = value;
                    RaiseNotifyPropertyChanged(nameof(Commento));
                }
            }
        }

        /// <summary>
        /// The counterpart company sits beside Azienda as a second, independent code. The setter
        /// does not check it against Azienda.
        /// </summary>
        [DataMember]
        [Column(Name = "CodAziendaControparte")]
        public string AziendaControparte
        {
            get { return mAziendaControparte; }
            set
            {
                if (mAziendaControparte != value)
                {
                    RaiseNotifyPropertyChanging(nameof(AziendaControparte));
                    mAziendaControparte = value;
                    RaiseNotifyPropertyChanged(nameof(AziendaControparte));
                }
            }
        }

        [DataMember]
        [Column(Name = "DescrizioneAziendaControparte")]
        public string DescrizioneAziendaControparte
        {
            get { return mDescrizioneAziendaControparte; }
            set
            {
                if (mDescrizioneAziendaControparte != value)
                {
                    RaiseNotifyPropertyChanging(nameof(DescrizioneAziendaControparte));
                    mDescrizioneAziendaControparte = value;
                    RaiseNotifyPropertyChanged(nameof(DescrizioneAziendaControparte));
                }
            }
        }

        /// <summary>
        /// With decimal equality, assigning 0.00 over a default 0 is treated as no change. The
        /// field keeps scale 0 and no events fire.
        /// </summary>
        [DataMember, Column(Name = "ImportoDare")]
        public decimal ImportoDare
        {
            get { return mImportoDare; }
            set
            {
                if (mImportoDare != value)
                {
                    RaiseNotifyPropertyChanging(nameof(ImportoDare));
                    mImportoDare = value;
                    RaiseNotifyPropertyChanged(nameof(ImportoDare));
                }
            }
        }

        [DataMember, Column(Name = "ImportoAvere")]
        public decimal ImportoAvere
        {
            get { return mImportoAvere; }
            set
            {
                if (mImportoAvere != value)
                {
                    RaiseNotifyPropertyChanging(nameof(ImportoAvere));
                    mImportoAvere = value;
                    RaiseNotifyPropertyChanged(nameof(ImportoAvere));
                }
            }
        }

        /// <summary>
        /// The guarded setter means that copying the same IdRigaScrittura onto an instance twice
        /// raises the notifications once.
        /// </summary>
        [DataMember, Column(Name = "IdRigaScrittura")]
        public int IdRigaScrittura
        {
            get { return mIdRigaScrittura; }
            set
            {
                if (mIdRigaScrittura != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IdRigaScrittura));
                    mIdRigaScrittura = value;
                    RaiseNotifyPropertyChanged(nameof(IdRigaScrittura));
                }
            }
        }

        /// <summary>
        /// For an enum the != test compares underlying values. Assigning a numeric value that no
        /// named member of NaturaContoAggregato uses is still stored and still raises both events.
        /// </summary>
        [DataMember, Column(Name = "NaturaConto")]
        public NaturaContoAggregato NaturaConto
        {
            get { return mNaturaConto; }
            set
            {
                if (mNaturaConto != value)
                {
                    RaiseNotifyPropertyChanging(nameof(NaturaConto));
                    mNaturaConto = value;
                    RaiseNotifyPropertyChanged(nameof(NaturaConto));
                }
            }
        }

        /// <summary>
        /// TipoConto and NaturaConto are set independently. The class does not enforce any
        /// combination of the two enum values.
        /// </summary>
        [DataMember, Column(Name = "TipoConto")]
        public TipologiaContoAggregato TipoConto
        {
            get { return mTipoConto; }
            set
            {
                if (mTipoConto != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TipoConto));
                    mTipoConto = value;
                    RaiseNotifyPropertyChanged(nameof(TipoConto));
                }
            }
        }
    }

    /// <summary>
    /// Records one negative outcome for the record whose IdScrittura it carries. Several instances
    /// may share an IdScrittura, since nothing here makes that value unique.
    /// </summary>
    public class RigaEsitoNegativoDuplicazioneScritture : AbstractTempTableItem
    {
        private int mIdScrittura;
        private string mMessaggio;
        /// <summary>
        /// MessageType comes from the Pellarex.Enum namespace imported at the top. Its default is
        /// the member with underlying value 0.
        /// </summary>
        private MessageType mTipoErrore;

        /// <summary>
        /// Same guarded pattern as the other types. This IdScrittura is the only link from an
        /// outcome back to a head or line record.
        /// </summary>
        [DataMember, Column(Name = "IdScrittura")]
        public int IdScrittura
        {
            get { return mIdScrittura; }
            set
            {
                if (mIdScrittura != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IdScrittura));
                    mIdScrittura = value;
                    RaiseNotifyPropertyChanged(nameof(IdScrittura));
                }
            }
        }

        [DataMember]
        [Column(Name = "Messaggio")]
        public string Messaggio
        {
            get { return mMessaggio; }
            set
            {
                // The message is compared as text, so setting the same wording again raises
                // nothing, while changing only its letter case raises both events.
                if (mMessaggio != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Messaggio));
                    mMessaggio = value;
                    RaiseNotifyPropertyChanged(nameof(Messaggio));
                }
            }
        }

        [DataMember, Column(Name = "TipoErrore")]
        public MessageType TipoErrore
        {
            get { return mTipoErrore; }
            set
            {
                // TipoErrore follows the order used everywhere in these types: changing,
                // assignment, changed. Handlers on the changed event see the new MessageType.
                if (mTipoErrore != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TipoErrore));
                    mTipoErrore = value;
                    RaiseNotifyPropertyChanged(nameof(TipoErrore));
                }
            }
        }
    }
}
