/*
 * Holds the selection criteria for an agent commission report: a registration-date range, a print
 * type, an agent record id and an area code. Each setter raises a changing notification, stores
 * the value, then raises a changed notification, and only when the value actually differs.
 * OnIsValid first runs the base report checks, then fills in whichever end of the date range is
 * missing when exactly one end is set, using the current user's application date.
 */
using System;
using System.Runtime.Serialization;

using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Agenti
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ProvvigioniAgenteEntity : InvioMailBaseReportEntity
    {
        #region Property
        /// <summary>
        /// Start of the range; default(DateTime) is the unset state that the validation step looks
        /// for.
        /// </summary>
        private DateTime mDallaData = default(DateTime);
        /// <summary>
        /// The attribute ties this bound to ATTDocTeste.DataRegistrazione with a greater-or-equal
        /// comparison, flags it to be ignored while left at its default, and names FirstDayOfMonth
        /// as its dynamic default.
        /// </summary>
        [DataMember, DataParameter(Group = "RecordSelections", Name = "DaDataRegistrazione", IgnoreIfDefault = true, TableName = "ATTDocTeste", FieldName = "DataRegistrazione", Operator = Operator.GreatEqual), DynamicDate(DefaultValue = DynamicDateValues.FirstDayOfMonth)]
        public DateTime DallaData
        {
            get { return mDallaData; }
            set
            {
                // With this guard, assigning the current value raises no notifications, so
                // listeners only see real changes.
                if (mDallaData != value)
                {
                    RaiseNotifyPropertyChanging(nameof(DallaData));
                    mDallaData = value;
                    RaiseNotifyPropertyChanged(nameof(DallaData));
                }
            }
        }

        /// <summary>
        /// End of the range; it pairs with DallaData using a less-or-equal comparison on the same
        /// column, so both bounds are inclusive.
        /// </summary>
        private DateTime mAllaData = default(DateTime);
        [DataMember, DataParameter(Group = "RecordSelections", Name = "ADataRegistrazione", IgnoreIfDefault = true, TableName = "ATTDocTeste", FieldName = "DataRegistrazione", Operator = Operator.LessEqual), DynamicDate(DefaultValue = DynamicDateValues.LastDayOfMonth)]
        public DateTime AllaData
        {
            get { return mAllaData; }
            set
            {
                if (mAllaData != value)
                {
                    RaiseNotifyPropertyChanging(nameof(AllaData));
                    mAllaData = value;
                    RaiseNotifyPropertyChanged(nameof(AllaData));
                }
            }
        }

        /// <summary>
        /// It carries no DataParameter, so it is serialized but not declared as a record selection
        /// like the other fields.
        /// </summary>
        private TipoStampaSinteticaDettagliata mTipoStampa = default(TipoStampaSinteticaDettagliata);
        [DataMember]
        public TipoStampaSinteticaDettagliata TipoStampa
        {
            get { return mTipoStampa; }
            set
            {
                if (mTipoStampa != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TipoStampa));
                    mTipoStampa = value;
                    RaiseNotifyPropertyChanged(nameof(TipoStampa));
                }
            }
        }

        private int mIdAnagrafica = 0;
        /// <summary>
        /// Overrides the base member so that it can carry its own selection mapping onto
        /// STDAnagraficheAgenti.IdAnagrafica with an equality test.
        /// </summary>
        [DataMember, DataParameter(Group = "RecordSelections", Name = "IdAnagrafica", IgnoreIfDefault = true, TableName = "STDAnagraficheAgenti", FieldName = "IdAnagrafica", Operator = Operator.Equal)]
        public override int IdAnagrafica
        {
            get { return mIdAnagrafica; }
            set
            {
                if (mIdAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IdAnagrafica));
                    mIdAnagrafica = value;
                    RaiseNotifyPropertyChanged(nameof(IdAnagrafica));
                }
            }
        }

        /// <summary>
        /// Null is the default, so with IgnoreIfDefault an unset area is flagged to be ignored;
        /// StringLen(10) gives the length attached to the code.
        /// </summary>
        private string mArea = null;
        [DataMember, DataParameter(Group = "RecordSelections", Name = "CodArea", IgnoreIfDefault = true, TableName = "STDAree", FieldName = "CodArea", Operator = Operator.Equal), StringLen(10)]
        public string Area
        {
            get { return mArea; }
            set
            {
                if (mArea != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Area));
                    mArea = value;
                    RaiseNotifyPropertyChanged(nameof(Area));
                }
            }
        }
        #endregion

        public ProvvigioniAgenteEntity() : base()
        {
        }

        /// <summary>
        /// Mutates the entity instead of adding messages, so a half-filled range becomes a closed
        /// range before it is used.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
            // Example: DallaData unset and AllaData set enters this branch, and only DallaData is
            // replaced; when both are set or both are unset, neither branch runs and the dates
            // stay as they are.
            if (DBHelper.IsNullDate(this.DallaData) == true
                && DBHelper.IsNullDate(this.AllaData) == false)
            {
                this.DallaData = DateUtility.PrimoGiornoMese(UserContext.Current.DataApplicazione);
            }
            else if (DBHelper.IsNullDate(this.DallaData) == false
                && DBHelper.IsNullDate(this.AllaData) == true)
            {
                // The filled end depends only on the application date, not on the end the user
                // gave, so the two bounds can fall in different months.
                this.AllaData = DateUtility.UltimoGiornoMese(UserContext.Current.DataApplicazione);
            }
        }
    }
}
