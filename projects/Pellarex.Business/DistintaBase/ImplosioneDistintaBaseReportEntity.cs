/*
 * Holds the selection parameters for a bill-of-materials implosion report, built on
 * InvioMailBaseReportEntity. Each property keeps its value in a private field and raises change
 * notifications through the base class. The DataParameter attributes link Legame, IdRevisione,
 * UnitaMisura and Deposito to equality conditions on PRDDistintaLegami columns in the
 * RecordSelections group, each flagged IgnoreIfDefault.
 */
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.DistintaBase
{
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class ImplosioneDistintaBaseReportEntity : InvioMailBaseReportEntity
    {
        /// <summary>
        /// Backing fields, written only through the property setters so that every real change is
        /// wrapped in a changing and a changed notification.
        /// </summary>
        private TipoRigaLegameDistintaBase mTipoLegame;
        private string mLegame;
        private int mIdRevisione;
        private string mUnitaMisura;
        private string mDeposito;

        /// <summary>
        /// Adds no messages and does not call the base OnIsValid, so the base checks are not run
        /// for this entity; the Required and StringLen limits appear only as attributes on the
        /// properties.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }

        /// <summary>
        /// Proprietà che determina il tipo legame della distinta base.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoLegame")]
        public TipoRigaLegameDistintaBase TipoLegame
        {
            // TipoLegame has a Column mapping but no DataParameter, so it is not one of the
            // RecordSelections parameters listed on the other properties.
            get { return this.mTipoLegame; }

            set
            {
                // Assigning the value already held raises nothing; setting the same enum value
                // twice in a row produces a single changing/changed pair.
                if (this.mTipoLegame != value)
                {
                    // Changing is raised before the field is written and Changed after it, so
                    // listeners to the first still read the old value and listeners to the second
                    // read the new one.
                    base.RaiseNotifyPropertyChanging("TipoLegame");
                    this.mTipoLegame = value;
                    base.RaiseNotifyPropertyChanged("TipoLegame");
                }
            }
        }

        /// <summary>
        /// Proprietà che determina il legame della distinta base.
        /// </summary>
        [DataMember]
        [Required(Title = "Legame")]
        [StringLen(50)]
        [DataParameter(TableName = "PRDDistintaLegami", FieldName = "CodFiglio", Group = "RecordSelections", Operator = Operator.Equal, IgnoreIfDefault = true)]
        public string Legame
        {
            get { return this.mLegame; }

            set
            {
                // Strings are compared by value here, so assigning an equal string from another
                // instance raises no notification, while going from null to an empty string does
                // count as a change.
                if (this.mLegame != value)
                {
                    base.RaiseNotifyPropertyChanging("Legame");
                    this.mLegame = value;
                    base.RaiseNotifyPropertyChanged("Legame");
                }
            }
        }

        /// <summary>
        /// Proprietà che determina l'idRevisione della distinta base.
        /// </summary>
        [DataMember]
        [DataParameter(TableName = "PRDDistintaLegami", FieldName = "IdRevisioneSL", Group = "RecordSelections", Operator = Operator.Equal, IgnoreIfDefault = true)]
        public int IdRevisione
        {
            get { return this.mIdRevisione; }

            set
            {
                // The property is named IdRevisione, but its parameter filters on the
                // IdRevisioneSL column of PRDDistintaLegami; 0, the int default, is the value the
                // IgnoreIfDefault flag refers to.
                if (this.mIdRevisione != value)
                {
                    base.RaiseNotifyPropertyChanging("IdRevisione");
                    this.mIdRevisione = value;
                    base.RaiseNotifyPropertyChanged("IdRevisione");
                }
            }
        }

        /// <summary>
        /// Proprietà che determina il codice unità di misura.
        /// </summary>
        [DataMember]
        [StringLen(50)]
        [DataParameter(TableName = "PRDDistintaLegami", FieldName = "CodUnMis", Group = "RecordSelections", Operator = Operator.Equal, IgnoreIfDefault = true)]
        public string UnitaMisura
        {
            get { return this.mUnitaMisura; }

            set
            {
                if (this.mUnitaMisura != value)
                {
                    base.RaiseNotifyPropertyChanging("UnitaMisura");
                    this.mUnitaMisura = value;
                    base.RaiseNotifyPropertyChanged("UnitaMisura");
                }
            }
        }

        /// <summary>
        /// Proprietà che determina il deposito di provenienza.
        /// </summary>
        [DataMember]
        [StringLen(10)]
        [DataParameter(TableName = "PRDDistintaLegami", FieldName = "CodDepProvenienza", Group = "RecordSelections", Operator = Operator.Equal, IgnoreIfDefault = true)]
        public string Deposito

        {
            // StringLen limits the code to 10 characters, against 50 for Legame and UnitaMisura;
            // the parameter targets CodDepProvenienza.
            get { return this.mDeposito; }

            set
            {
                if (this.mDeposito != value)
                {
                    base.RaiseNotifyPropertyChanging("Deposito");
                    this.mDeposito = value;
                    base.RaiseNotifyPropertyChanged("Deposito");
                }
            }
        }
    }
}
