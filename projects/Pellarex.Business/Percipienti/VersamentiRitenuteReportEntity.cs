using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Percipienti
{
    /// <summary>
    /// Parameters for withholding payments by due date. The payee filter is optional, and the print
    /// has two sections of which at least one must be chosen.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class VersamentiRitenuteReportEntity : InvioMailBaseReportEntity
    {
        #region [ Members ]

        private int mIdAnagrafica;
        private string mRagioneSociale;
        private DateTime mDataInizio;
        private DateTime mDataFine;
        private bool mStampaDettaglio;
        private bool mStampaRiepilogo;

        #endregion

        [DataMember]
        [DataParameter(Group = "RecordSelections", FieldName = "IdAnagrafica", TableName = "COGScadenzeCh", Operator = Operator.Equal, IgnoreIfDefault = true)]
        public override int IdAnagrafica
        {
            get { return mIdAnagrafica; }
            set
            {
                // IgnoreIfDefault flags an IdAnagrafica of 0 to leave the payee filter out.
                if (mIdAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("IdAnagrafica");
                    mIdAnagrafica = value;
                    RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        /// <summary>
        /// Carries no DataParameter, so the attribute does not make it a selection filter.
        /// </summary>
        [DataMember]
        public string RagioneSociale
        {
            get { return mRagioneSociale; }
            set
            {
                if (mRagioneSociale != value)
                {
                    RaiseNotifyPropertyChanging("RagioneSociale");
                    mRagioneSociale = value;
                    RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }

        /// <summary>
        /// Data Scadenza iniziale da considerare per l'estrazione
        /// del report (poichè in COGScadenza le date memorizzate sono
        /// di tipo datetime e non il solo date vado a prendere la data per
        /// l'intera giornata, quindi dalle 00:00:00 alle 23:59:00 in quanto mi
        /// esprime l'utente nell'interfaccia quale data di inizio voleva introdurre).
        /// </summary>
        [DataMember]
        [DynamicDate(DefaultValue = DynamicDateValues.FirstDayOfYear)]
        [DataParameter(Group = "RecordSelections", FieldName = nameof(Scadenziario.RigaScadenza.DataScadenza), TableName = "COGScadenzeCh", Operator = Operator.GreatEqual, IgnoreIfDefault = true)]
        public DateTime DataInizio
        {
            get { return mDataInizio; }
            set
            {
                // Both date bounds act on the same DataScadenza column. Each is flagged to be
                // dropped when left at its default, so either side can be left open on its own.
                if (mDataInizio != value)
                {
                    RaiseNotifyPropertyChanging("DataInizio");
                    mDataInizio = value;
                    RaiseNotifyPropertyChanged("DataInizio");
                }
            }
        }

        /// <summary>
        /// Data Scadenza finale da considerare per l'estrazione
        /// del report (poichè in COGScadenza le date memorizzate sono
        /// di tipo datetime e non il solo date vado a prendere la data per
        /// l'intera giornata, quindi dalle 00:00:00 alle 23:59:00 in quanto mi
        /// esprime l'utente nell'interfaccia quale data di fine voleva introdurre).
        /// </summary>
        [DataMember]
        [DynamicDate(DefaultValue = DynamicDateValues.LastDayOfYear)]
        [DataParameter(Group = "RecordSelections", FieldName = nameof(Scadenziario.RigaScadenza.DataScadenza), TableName = "COGScadenzeCh", Operator = Operator.Less, IgnoreIfDefault = true)]
        public DateTime DataFine
        {
            get { return mDataFine; }
            set
            {
                if (mDataFine != value)
                {
                    RaiseNotifyPropertyChanging("DataFine");
                    mDataFine = value;
                    RaiseNotifyPropertyChanged("DataFine");
                }
            }
        }

        /// <summary>
        /// Both print flags start false, so a new entity fails validation until one of them is set.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Formulas")]
        public bool StampaDettaglio
        {
            get { return mStampaDettaglio; }
            set
            {
                if (mStampaDettaglio != value)
                {
                    RaiseNotifyPropertyChanging("StampaDettaglio");
                    mStampaDettaglio = value;
                    RaiseNotifyPropertyChanged("StampaDettaglio");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Formulas")]
        public bool StampaRiepilogo
        {
            get { return mStampaRiepilogo; }
            set
            {
                if (mStampaRiepilogo != value)
                {
                    RaiseNotifyPropertyChanging("StampaRiepilogo");
                    mStampaRiepilogo = value;
                    RaiseNotifyPropertyChanged("StampaRiepilogo");
                }
            }
        }

        #region [ Methods ]

        protected override void OnIsValid(MessageList messageList)
        {
            // Either section alone is enough. The message names no property and passes no
            // MessageType, unlike the errors in the situation report.
            if (!StampaDettaglio && !StampaRiepilogo)
            {
                messageList.Add(new MessageItem("Inserire una tipologia di stampa", -1));
            }
        }

        #endregion  [ Methods ]
    }
}
