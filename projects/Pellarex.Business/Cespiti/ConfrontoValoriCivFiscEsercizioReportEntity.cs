/*
 * Holds the parameters for the per-exercise comparison of civil and fiscal values: one required
 * exercise and a civil-depreciation flag. Each is a notifying property over a private field.
 * TipoStampa fixes the report kind, and the DataParameter on EsercizioDa binds it to the Esercizio
 * field of CSPCespitiQuoteBil through an equality test rather than a range.
 */
using Pellarex.EstroAF;
using Pellarex.Common;
using System.Runtime.Serialization;

namespace Pellarex.Cespiti
{
    /// <summary>
    /// Summary description for ConfrontoValoriCivFiscEsercizioReportEntity.
    /// </summary>
    public class ConfrontoValoriCivFiscEsercizioReportEntity : ConfrontoValoriCivilisticiFiscaliReportEntity
    {
        #region Proprietà

        /// <summary>
        /// Always ConfrontoPerEsercizio, with no setter.
        /// </summary>
        [DataMember]
        public override TipoStampaCespiti TipoStampa { get { return TipoStampaCespiti.ConfrontoPerEsercizio; } }

        private short mEsercizioDa;
        /// <summary>
        /// Confronto Valori Civilistici e Fiscali Cespiti - Esercizio.
        /// </summary>
        [DataMember]
        [Required(Title = "Esercizio")]
        [DataParameter(Group = "RecordSelections", FieldName = "Esercizio", TableName = "CSPCespitiQuoteBil", Operator = Operator.Equal, IgnoreIfDefault = true)]
        public override short EsercizioDa
        {
            get { return this.mEsercizioDa; }

            set
            {
                // Assigning the value the property already holds raises no notifications.
                if (this.mEsercizioDa != value)
                {
                    this.RaiseNotifyPropertyChanging("EsercizioDa");
                    this.mEsercizioDa = value;
                    this.RaiseNotifyPropertyChanged("EsercizioDa");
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
