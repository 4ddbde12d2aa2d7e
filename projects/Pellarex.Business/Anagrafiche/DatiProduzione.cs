/*
 * Carries the production and replenishment settings for one article as a serializable entity built
 * on AbstractUpdatableEntity. It holds lead times with their units, standard lot quantities,
 * requirement types, sourcing, waste percentages and under-stock parameters. Each property has a
 * private backing field and a setter that returns early when the value is unchanged. Otherwise it
 * raises the changing notification, assigns the field and raises the changed notification. The
 * class checks no ranges and links no fields, so any combination of values is stored as given.
 */
using Pellarex.Enum;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using System;

namespace Pellarex.Anagrafiche
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class DatiProduzione : AbstractUpdatableEntity
    {

        private string mArticolo;
        [DataMember]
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

        /// <summary>
        /// Defaults to false on a new instance. The flag is stored on its own; nothing in this
        /// class reads it or applies it to LeadTimeProduzione.
        /// </summary>
        private bool mMoltiplicaFabbisognoPerLeadTime;
        [DataMember]
        [Column(Name = "MoltiplicaLT")]
        public bool MoltiplicaFabbisognoPerLeadTime
        {
            get { return mMoltiplicaFabbisognoPerLeadTime; }
            set
            {
                if (mMoltiplicaFabbisognoPerLeadTime != value)
                {
                    RaiseNotifyPropertyChanging("MoltiplicaFabbisognoPerLeadTime");
                    mMoltiplicaFabbisognoPerLeadTime = value;
                    RaiseNotifyPropertyChanged("MoltiplicaFabbisognoPerLeadTime");
                }
            }
        }

        /// <summary>
        /// Int16 holds -32768 to 32767. A caller converting from int in an unchecked context wraps
        /// silently, for example (short)40000 becomes -25536, and that value is stored without
        /// complaint.
        /// </summary>
        private Int16 mLeadTimeProduzione;
        [DataMember]
        [Column(Name = "LeadTimePrd")]
        public Int16 LeadTimeProduzione
        {
            get { return mLeadTimeProduzione; }
            set
            {
                // Compares numerically. Setting 0 on a new instance matches the default and raises
                // nothing.
                if (mLeadTimeProduzione != value)
                {
                    RaiseNotifyPropertyChanging("LeadTimeProduzione");
                    mLeadTimeProduzione = value;
                    RaiseNotifyPropertyChanged("LeadTimeProduzione");
                }
            }
        }

        /// <summary>
        /// Also Int16, with no sign restriction. A negative correction is stored like any other
        /// value, and nothing here combines it with LeadTimeProduzione.
        /// </summary>
        private Int16 mCorrezioneLT;
        [DataMember]
        [Column(Name = "CorrezioneLT")]
        public Int16 CorrezioneLT
        {
            get { return mCorrezioneLT; }
            set
            {
                if (mCorrezioneLT != value)
                {
                    RaiseNotifyPropertyChanging("CorrezioneLT");
                    mCorrezioneLT = value;
                    RaiseNotifyPropertyChanged("CorrezioneLT");
                }
            }
        }

        /// <summary>
        /// Enum equality compares underlying values. A new instance starts at the value 0, even if
        /// the enum declares no member with that value.
        /// </summary>
        private TipoUnitaMisuraLeadTime mUnitaMisuraLeadTime;
        [DataMember]
        [Column(Name = "UnMisLT")]
        public TipoUnitaMisuraLeadTime UnitaMisuraLeadTime
        {
            get { return mUnitaMisuraLeadTime; }
            set
            {
                if (mUnitaMisuraLeadTime != value)
                {
                    RaiseNotifyPropertyChanging("UnitaMisuraLeadTime");
                    mUnitaMisuraLeadTime = value;
                    RaiseNotifyPropertyChanged("UnitaMisuraLeadTime");
                }
            }
        }

        /// <summary>
        /// The correction has its own unit, separate from UnitaMisuraLeadTime. Changing one unit
        /// leaves the other untouched, so the two can differ.
        /// </summary>
        private TipoUnitaMisuraLeadTime mUnitaMisuraFattoreCorrezioneLeadTime;
        [DataMember]
        [Column(Name = "UnMisCorrLT")]
        public TipoUnitaMisuraLeadTime UnitaMisuraFattoreCorrezioneLeadTime
        {
            get { return mUnitaMisuraFattoreCorrezioneLeadTime; }
            set
            {
                if (mUnitaMisuraFattoreCorrezioneLeadTime != value)
                {
                    RaiseNotifyPropertyChanging("UnitaMisuraFattoreCorrezioneLeadTime");
                    mUnitaMisuraFattoreCorrezioneLeadTime = value;
                    RaiseNotifyPropertyChanged("UnitaMisuraFattoreCorrezioneLeadTime");
                }
            }
        }

        /// <summary>
        /// Decimal equality ignores trailing zeros. With 10.0 stored, assigning 10.00 counts as
        /// equal, raises nothing, and the field keeps 10.0.
        /// </summary>
        private decimal mQuantitaLottoStandardProduzione;
        [DataMember]
        [Column(Name = "QtaLottoStdPrd")]
        public decimal QuantitaLottoStandardProduzione
        {
            get { return mQuantitaLottoStandardProduzione; }
            set
            {
                if (mQuantitaLottoStandardProduzione != value)
                {
                    RaiseNotifyPropertyChanging("QuantitaLottoStandardProduzione");
                    mQuantitaLottoStandardProduzione = value;
                    RaiseNotifyPropertyChanged("QuantitaLottoStandardProduzione");
                }
            }
        }

        /// <summary>
        /// Independent of the production and purchase lot quantities. Zero or negative values are
        /// accepted.
        /// </summary>
        private decimal mQuantitaLottoStandardTerzista;
        [DataMember]
        [Column(Name = "QtaLottoStdTer")]
        public decimal QuantitaLottoStandardTerzista
        {
            get { return mQuantitaLottoStandardTerzista; }
            set
            {
                if (mQuantitaLottoStandardTerzista != value)
                {
                    RaiseNotifyPropertyChanging("QuantitaLottoStandardTerzista");
                    mQuantitaLottoStandardTerzista = value;
                    RaiseNotifyPropertyChanged("QuantitaLottoStandardTerzista");
                }
            }
        }

        /// <summary>
        /// No range check: a purchase lot of -5 is stored and notified like any other change.
        /// </summary>
        private decimal mQuantitaLottoStandardAcquisto;
        [DataMember]
        [Column(Name = "QtaLottoStdAcq")]
        public decimal QuantitaLottoStandardAcquisto
        {
            get { return mQuantitaLottoStandardAcquisto; }
            set
            {
                if (mQuantitaLottoStandardAcquisto != value)
                {
                    RaiseNotifyPropertyChanging("QuantitaLottoStandardAcquisto");
                    mQuantitaLottoStandardAcquisto = value;
                    RaiseNotifyPropertyChanged("QuantitaLottoStandardAcquisto");
                }
            }
        }

        /// <summary>
        /// Each of the three TipoFabbisogno properties (purchase, production, subcontractor) has
        /// its own field. Changing one never affects the others.
        /// </summary>
        private TipoFabbisogno mTipoFabbisognoAcquisto;
        [DataMember]
        [Column(Name = "TipoFabbAcq")]
        public TipoFabbisogno TipoFabbisognoAcquisto
        {
            get { return mTipoFabbisognoAcquisto; }
            set
            {
                if (mTipoFabbisognoAcquisto != value)
                {
                    RaiseNotifyPropertyChanging("TipoFabbisognoAcquisto");
                    mTipoFabbisognoAcquisto = value;
                    RaiseNotifyPropertyChanged("TipoFabbisognoAcquisto");
                }
            }
        }

        private TipoFabbisogno mTipoFabbisognoProduzione;
        [DataMember]
        [Column(Name = "TipoFabbPrd")]
        public TipoFabbisogno TipoFabbisognoProduzione
        {
            get { return mTipoFabbisognoProduzione; }
            set
            {
                if (mTipoFabbisognoProduzione != value)
                {
                    RaiseNotifyPropertyChanging("TipoFabbisognoProduzione");
                    mTipoFabbisognoProduzione = value;
                    RaiseNotifyPropertyChanged("TipoFabbisognoProduzione");
                }
            }
        }

        private TipoFabbisogno mTipoFabbisognoTerzista;
        [DataMember]
        [Column(Name = "TipoFabbTer")]
        public TipoFabbisogno TipoFabbisognoTerzista
        {
            get { return mTipoFabbisognoTerzista; }
            set
            {
                if (mTipoFabbisognoTerzista != value)
                {
                    RaiseNotifyPropertyChanging("TipoFabbisognoTerzista");
                    mTipoFabbisognoTerzista = value;
                    RaiseNotifyPropertyChanged("TipoFabbisognoTerzista");
                }
            }
        }

        /// <summary>
        /// Stored as given, with case-sensitive change detection. It is not tied to the Provenienza
        /// value, and nothing here clears it when Provenienza changes.
        /// </summary>
        private string mDepositoProvenienza;
        [DataMember]
        [Column(Name = "CodDepProvenienza")]
        public string DepositoProvenienza
        {
            get { return mDepositoProvenienza; }
            set
            {
                if (mDepositoProvenienza != value)
                {
                    RaiseNotifyPropertyChanging("DepositoProvenienza");
                    mDepositoProvenienza = value;
                    RaiseNotifyPropertyChanged("DepositoProvenienza");
                }
            }
        }

        /// <summary>
        /// The property shares its name with the backing field's type. The setter compares only the
        /// enum value, without checking that it is a declared member.
        /// </summary>
        private TipoProvenienza mProvenienza;
        [DataMember]
        [Column(Name = "Provenienza")]
        public TipoProvenienza Provenienza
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
        /// A plain code string. A null replacing a non-null value counts as a change and raises
        /// both notifications.
        /// </summary>
        private string mCentroLavoro;
        [DataMember]
        [Column(Name = "CodCentroLavoro")]
        public string CentroLavoro
        {
            get { return mCentroLavoro; }
            set
            {
                if (mCentroLavoro != value)
                {
                    RaiseNotifyPropertyChanging("CentroLavoro");
                    mCentroLavoro = value;
                    RaiseNotifyPropertyChanged("CentroLavoro");
                }
            }
        }

        /// <summary>
        /// The percentage is not bounded. Values such as 150 or -5 are stored, and the class does
        /// not use it in any calculation.
        /// </summary>
        private decimal mPercentualeScarto;
        [DataMember]
        [Column(Name = "PercScarto")]
        public decimal PercentualeScarto
        {
            get { return mPercentualeScarto; }
            set
            {
                if (mPercentualeScarto != value)
                {
                    RaiseNotifyPropertyChanging("PercentualeScarto");
                    mPercentualeScarto = value;
                    RaiseNotifyPropertyChanged("PercentualeScarto");
                }
            }
        }

        /// <summary>
        /// Held separately from PercentualeScarto. Each has its own notifications, and setting one
        /// never changes the other.
        /// </summary>
        private decimal mPercentualeSfrido;
        [DataMember]
        [Column(Name = "PercSfrido")]
        public decimal PercentualeSfrido
        {
            get { return mPercentualeSfrido; }
            set
            {
                if (mPercentualeSfrido != value)
                {
                    RaiseNotifyPropertyChanging("PercentualeSfrido");
                    mPercentualeSfrido = value;
                    RaiseNotifyPropertyChanged("PercentualeSfrido");
                }
            }
        }

        /// <summary>
        /// Defaults to false. Only a real change raises the notification pair.
        /// </summary>
        private bool mCritico;
        [DataMember]
        [Column(Name = "Critico")]
        public bool Critico
        {
            get { return mCritico; }
            set
            {
                if (mCritico != value)
                {
                    RaiseNotifyPropertyChanging("Critico");
                    mCritico = value;
                    RaiseNotifyPropertyChanged("Critico");
                }
            }
        }

        /// <summary>
        /// The property name equals its enum type name. C# resolves the identifier from context, so
        /// the type's members stay reachable inside this class.
        /// </summary>
        private TipoApprovvigionamentoSottoscorta mTipoApprovvigionamentoSottoscorta;
        [DataMember]
        [Column(Name = "TipoApprovSottoScorta")]
        public TipoApprovvigionamentoSottoscorta TipoApprovvigionamentoSottoscorta
        {
            get { return mTipoApprovvigionamentoSottoscorta; }
            set
            {
                if (mTipoApprovvigionamentoSottoscorta != value)
                {
                    RaiseNotifyPropertyChanging("TipoApprovvigionamentoSottoscorta");
                    mTipoApprovvigionamentoSottoscorta = value;
                    RaiseNotifyPropertyChanged("TipoApprovvigionamentoSottoscorta");
                }
            }
        }

        /// <summary>
        /// Kept apart from the three other standard lot quantities. It has its own column and its
        /// own notifications.
        /// </summary>
        private decimal mQuantitaLottoStandardSottoscorta;
        [DataMember]
        [Column(Name = "QtaLottoStdSottoScorta")]
        public decimal QuantitaLottoStandardSottoscorta
        {
            get { return mQuantitaLottoStandardSottoscorta; }
            set
            {
                if (mQuantitaLottoStandardSottoscorta != value)
                {
                    RaiseNotifyPropertyChanging("QuantitaLottoStandardSottoscorta");
                    mQuantitaLottoStandardSottoscorta = value;
                    RaiseNotifyPropertyChanged("QuantitaLottoStandardSottoscorta");
                }
            }
        }

        /// <summary>
        /// The minimum is not checked against ScortaMassimaSottoscorta. Setting a minimum of 50 and
        /// a maximum of 20 is accepted in either order, and each setter raises only its own
        /// notifications.
        /// </summary>
        private decimal mScortaMinimaSottoscorta;
        [DataMember]
        [Column(Name = "ScortaMinSottoScorta")]
        public decimal ScortaMinimaSottoscorta
        {
            get { return mScortaMinimaSottoscorta; }
            set
            {
                if (mScortaMinimaSottoscorta != value)
                {
                    RaiseNotifyPropertyChanging("ScortaMinimaSottoscorta");
                    mScortaMinimaSottoscorta = value;
                    RaiseNotifyPropertyChanged("ScortaMinimaSottoscorta");
                }
            }
        }

        /// <summary>
        /// No lower bound is enforced, and zero is the default on a new instance.
        /// </summary>
        private decimal mScortaMassimaSottoscorta;
        [DataMember]
        [Column(Name = "ScortaMaxSottoScorta")]
        public decimal ScortaMassimaSottoscorta
        {
            get { return mScortaMassimaSottoscorta; }
            set
            {
                // Decimal comparison means 20 and 20.00 are equal. Reassigning the same quantity
                // with a different scale raises nothing and leaves the stored scale unchanged.
                if (mScortaMassimaSottoscorta != value)
                {
                    RaiseNotifyPropertyChanging("ScortaMassimaSottoscorta");
                    mScortaMassimaSottoscorta = value;
                    RaiseNotifyPropertyChanged("ScortaMassimaSottoscorta");
                }
            }
        }
    }
}
