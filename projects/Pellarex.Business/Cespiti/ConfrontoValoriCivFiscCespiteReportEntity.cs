/*
 * Holds the selection parameters for the per-asset comparison of civil and fiscal values: a range
 * of exercises and a civil-depreciation flag. Each value lives in a private field behind a
 * property that raises a Changing notification before the assignment and a Changed notification
 * after it. The TipoStampa override fixes the report kind. The DataParameter attributes bind the
 * two exercise properties to the Esercizio field of CSPCespitiQuoteBil as a lower and an upper
 * bound.
 */
using Pellarex.EstroAF;
using Pellarex.Common;
using System.Runtime.Serialization;

namespace Pellarex.Cespiti
{
    /// <summary>
    /// Summary description for ConfrontoValoriCivFiscCespiteReportEntity.
    /// </summary>
    public class ConfrontoValoriCivFiscCespiteReportEntity : ConfrontoValoriCivilisticiFiscaliReportEntity
    {
        #region Proprietà

        /// <summary>
        /// Always returns ConfrontoPerCespite and has no setter, so the report kind cannot vary
        /// between instances.
        /// </summary>
        [DataMember]
        public override TipoStampaCespiti TipoStampa { get { return TipoStampaCespiti.ConfrontoPerCespite; } }

        private short mEsercizioDa;
        /// <summary>
        /// Confronto Valori Civilistici e Fiscali Cespiti - Esercizio Da.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "RecordSelections", FieldName = "Esercizio", TableName = "CSPCespitiQuoteBil", Operator = Operator.GreatEqual, IgnoreIfDefault = true)]
        public override short EsercizioDa
        {
            get { return this.mEsercizioDa; }

            set
            {
                // Notifications fire only on a real change. Changing comes before the assignment,
                // so handlers can still read the old value.
                if (this.mEsercizioDa != value)
                {
                    this.RaiseNotifyPropertyChanging("EsercizioDa");
                    this.mEsercizioDa = value;
                    this.RaiseNotifyPropertyChanged("EsercizioDa");
                }
            }
        }

        private short mEsercizioA;
        /// <summary>
        /// Confronto Valori Civilistici e Fiscali Cespiti - Esercizio A.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "RecordSelections", FieldName = "Esercizio", TableName = "CSPCespitiQuoteBil", Operator = Operator.LessEqual, IgnoreIfDefault = true)]
        public short EsercizioA
        {
            get { return this.mEsercizioA; }

            set
            {
                if (this.mEsercizioA != value)
                {
                    this.RaiseNotifyPropertyChanging("EsercizioA");
                    this.mEsercizioA = value;
                    this.RaiseNotifyPropertyChanged("EsercizioA");
                }
            }
        }

        private bool mAbilitaAmmortamentoCivilistico;
        /// <summary>
        /// Confronto Valori Civilistici e Fiscali Cespiti - Ammortamento Civilistico.
        /// </summary>
        [DataMember]
        public bool AbilitaAmmortamentoCivilistico
        {
            get { return this.mAbilitaAmmortamentoCivilistico; }

            set
            {
                if (this.mAbilitaAmmortamentoCivilistico != value)
                {
                    this.RaiseNotifyPropertyChanging("AbilitaAmmortamentoCivilistico");
                    this.mAbilitaAmmortamentoCivilistico = value;
                    this.RaiseNotifyPropertyChanged("AbilitaAmmortamentoCivilistico");
                }
            }
        }

        #endregion
    }
}
