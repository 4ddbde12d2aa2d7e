/*
 * Holds the parameters of a comparative analytic balance, whose type is fixed to Comparato, and
 * checks that the from and to competence dates are set for both the current and the previous
 * fiscal year. SetEsercizio stores the fiscal year that ImpostaDate then reads, so it must be
 * called first; ImpostaDate reads EsercizioEDI without a null check. ImpostaDate fills the
 * previous-year dates only for the current-year bounds that are already set. OnIsValid runs the
 * base checks and then reports each missing date on its own.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Analitica
{
    public class BilancioAnaliticoComComparatoEntity : BilancioAnaliticoComEntity
    {
        #region Constructors

        public BilancioAnaliticoComComparatoEntity() : base()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Always Comparato, whatever the other properties hold.
        /// </summary>
        public override global::Pellarex.Enum.TipoBilancioAnalitico TipoBilancio
        {
            get
            {
                return Pellarex.Enum.TipoBilancioAnalitico.Comparato;
            }
        }

        /// <summary>
        /// Written only through SetEsercizio or by derived classes, because the setter is
        /// protected.
        /// </summary>
        [DataMember]
        public Pellarex.Common.Esercizio EsercizioEDI { get; protected set; }

        #endregion

        #region Methods

        /// <summary>
        /// The base rules run first, so their messages come before these. Each empty date adds its
        /// own error bound to that property's name, so up to four errors can be added at once.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
            if (DBHelper.IsNullDate(this.DataCompetenzaECDal))
            {
                messageList.Add(new MessageItem("Impostare la data di inizio periodo di competenza dell'esercizio corrente", -1, MessageType.Error, nameof(DataCompetenzaECDal)));
            }
            if (DBHelper.IsNullDate(this.DataCompetenzaECAl))
            {
                messageList.Add(new MessageItem("Impostare la data di fine periodo di competenza dell'esercizio corrente", -1, MessageType.Error, nameof(DataCompetenzaECAl)));
            }
            if (DBHelper.IsNullDate(this.DataCompetenzaEPDal))
            {
                messageList.Add(new MessageItem("Impostare la data di inizio periodo di competenza dell'esercizio precedente", -1, MessageType.Error, nameof(DataCompetenzaEPDal)));
            }
            if (DBHelper.IsNullDate(this.DataCompetenzaEPAl))
            {
                messageList.Add(new MessageItem("Impostare la data di fine periodo di competenza dell'esercizio precedente", -1, MessageType.Error, nameof(DataCompetenzaEPAl)));
            }
        }

        public void SetEsercizio(global::Pellarex.Common.Esercizio esercizio)
        {
            EsercizioEDI = esercizio;
        }

        /// <summary>
        /// Setting a current-year bound only decides whether the matching previous-year bound is
        /// filled. The value itself comes from the fiscal year and not from the current-year date.
        /// The previous fiscal year's bounds are used when it is valid; otherwise the stored year's
        /// bounds are moved back one year. For example, a start of 1 March becomes 1 March of the
        /// year before, and 29 February becomes 28 February, as AddYears does.
        /// </summary>
        public void ImpostaDate()
        {
            if (!DBHelper.IsNullDate(this.DataCompetenzaECDal))
            {
                if (EsercizioEDI.EsercizioPrecedente.IsValid)
                {
                    this.DataCompetenzaEPDal = EsercizioEDI.EsercizioPrecedente.DataInizio;
                }
                else
                {
                    this.DataCompetenzaEPDal = EsercizioEDI.DataInizio.AddYears(-1);
                }
            }
            // The end bound is handled apart from the start bound, so a half-set current range
            // gives a half-set previous range.
            if (!DBHelper.IsNullDate(this.DataCompetenzaECAl))
            {
                if (EsercizioEDI.EsercizioPrecedente.IsValid)
                {
                    this.DataCompetenzaEPAl = EsercizioEDI.EsercizioPrecedente.DataFine;
                }
                else
                {
                    this.DataCompetenzaEPAl = EsercizioEDI.DataFine.AddYears(-1);
                }
            }
        }

        #endregion
    }
}
