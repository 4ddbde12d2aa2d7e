/*
 * Holds the parameters for the deductibility report on depreciation quotas: one required exercise
 * plus the flags SoloCespitiNonDeducibili and Dettagliata. Every property keeps its value in a
 * private field and raises Changing and Changed notifications only when the value differs. Unlike
 * the two comparison entities, which also derive from the comparison base class, the exercise here
 * is bound to the Esercizio field of CSPCespitiQuote rather than CSPCespitiQuoteBil.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using System;

namespace Pellarex.Cespiti
{
    /// <summary>
    /// Summary description for DeducibilitaQuoteAmmtoReportEntity.
    /// </summary>
    public class DeducibilitaQuoteAmmtoReportEntity : ConfrontoValoriCivilisticiFiscaliReportEntity
    {
        #region Proprietà

        /// <summary>
        /// Fixed to DeducibilitaQuoteAmmortamento, although the class derives from the comparison
        /// base entity.
        /// </summary>
        [DataMember]
        public override TipoStampaCespiti TipoStampa { get { return TipoStampaCespiti.DeducibilitaQuoteAmmortamento; } }

        private short mEsercizioDa;
        /// <summary>
        /// Deducibilità Quote Ammortamento - Esercizio.
        /// </summary>
        [DataMember]
        [Required(Title = "Esercizio")]
        [DataParameter(Group = "RecordSelections", FieldName = "Esercizio", TableName = "CSPCespitiQuote", Operator = Operator.Equal, IgnoreIfDefault = true)]
        public override short EsercizioDa
        {
            get { return this.mEsercizioDa; }

            set
            {
                if (this.mEsercizioDa != value)
                {
                    this.RaiseNotifyPropertyChanging("EsercizioDa");
                    this.mEsercizioDa = value;
                    this.RaiseNotifyPropertyChanged("EsercizioDa");
                }
            }
        }

        private Boolean mSoloCespitiNonDeducibili;
        /// <summary>
        /// Deducibilità Quote Ammortamento - Solo Cespiti Non Deducibili.
        /// </summary>
        [DataMember]
        public Boolean SoloCespitiNonDeducibili
        {
            get { return this.mSoloCespitiNonDeducibili; }

            set
            {
                if (this.mSoloCespitiNonDeducibili != value)
                {
                    this.RaiseNotifyPropertyChanging("SoloCespitiNonDeducibili");
                    this.mSoloCespitiNonDeducibili = value;
                    this.RaiseNotifyPropertyChanged("SoloCespitiNonDeducibili");
                }
            }
        }

        private Boolean mDettagliata;
        /// <summary>
        /// Deducibilità Quote Ammortamento - Stampa Dettagliata.
        /// </summary>
        [DataMember]
        public Boolean Dettagliata
        {
            get { return this.mDettagliata; }

            set
            {
                // Changing precedes the assignment and Changed follows it, so handlers see the old
                // value and then the new one.
                if (this.mDettagliata != value)
                {
                    this.RaiseNotifyPropertyChanging("Dettagliata");
                    this.mDettagliata = value;
                    this.RaiseNotifyPropertyChanged("Dettagliata");
                }
            }
        }

        #endregion
    }
}
