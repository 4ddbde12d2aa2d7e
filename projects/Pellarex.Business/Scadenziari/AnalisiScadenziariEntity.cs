/*
 * Holds the year, month, bank and print options shared by period deadline analyses, and adds year
 * and month checks on top of the base validation. Every setter raises a changing and a changed
 * notification, but only when the value really changes. The constructor sets RateAperteFinoAl, a
 * member not declared in this class, to the null-date marker. BancaDitta and TipoStampaAnalisi
 * carry DataParameter mappings: one maps to a table field in the RecordSelections group, the other
 * to a named value in the Formulas group. The remaining properties carry only DataMember.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Scadenziari
{
    /// <summary>
    /// Abstract base for period deadline analyses. Validation requires both Anno and Mese to be
    /// set.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public abstract class AnalisiScadenziariEntity : ScadenziariCommonEntity
    {
        /// <summary>
        /// Backing fields. In this class each one is written only through its property setter, so
        /// every change goes through the notification pair.
        /// </summary>
        private short mAnno;
        private short mMese;
        private int mBancaDitta;
        private short mTipoStampaAnalisi;
        private bool mValutaRischio;
        private DateTime mDataRischio;
        private string mDescrizioneBanca;

        public AnalisiScadenziariEntity()
        {
            // The inherited RateAperteFinoAl starts from the null-date marker. DataRischio is not
            // set here, so it starts at default(DateTime).
            RateAperteFinoAl = DBHelper.NullDateValue;
        }

        #region Proprietà

        [DataMember]
        public short Anno
        {
            get { return mAnno; }
            set
            {
                // The equality guard makes reassigning the same year a no-op: no notifications
                // fire, so listeners see only real changes.
                if (mAnno != value)
                {
                    // Changing is raised before the field is written and Changed after it, so a
                    // Changing handler that reads the getter still sees the old value.
                    RaiseNotifyPropertyChanging(nameof(Anno));
                    mAnno = value;
                    RaiseNotifyPropertyChanged(nameof(Anno));
                }
            }
        }

        [DataMember]
        public short Mese
        {
            get { return mMese; }
            set
            {
                if (mMese != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Mese));
                    mMese = value;
                    RaiseNotifyPropertyChanged(nameof(Mese));
                }
            }
        }

        /// <summary>
        /// Mapped to the IdBancaDitta field of the _RPTTMPEstratto table with an Equal operator and
        /// IgnoreIfDefault set. The default here is zero, because the int field is left unset by
        /// the constructor.
        /// </summary>
        [DataMember]
        [DataParameter(TableName = "_RPTTMPEstratto", FieldName = "IdBancaDitta", Group = "RecordSelections", IgnoreIfDefault = true, Operator = EstroAF.Operator.Equal)]
        public int BancaDitta
        {
            get { return mBancaDitta; }
            set
            {
                if (mBancaDitta != value)
                {
                    RaiseNotifyPropertyChanging(nameof(BancaDitta));
                    mBancaDitta = value;
                    RaiseNotifyPropertyChanged(nameof(BancaDitta));
                }
            }
        }

        /// <summary>
        /// Passed under the name TipoStampa in the Formulas group, not under the property name.
        /// </summary>
        [DataMember]
        [DataParameter(Name = "TipoStampa", Group = "Formulas")]
        public short TipoStampaAnalisi
        {
            get { return mTipoStampaAnalisi; }
            set
            {
                if (mTipoStampaAnalisi != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TipoStampaAnalisi));
                    mTipoStampaAnalisi = value;
                    RaiseNotifyPropertyChanged(nameof(TipoStampaAnalisi));
                }
            }
        }

        /// <summary>
        /// No dependency is enforced between ValutaRischio and DataRischio.
        /// </summary>
        [DataMember]
        public bool ValutaRischio
        {
            get { return mValutaRischio; }
            set
            {
                if (mValutaRischio != value)
                {
                    RaiseNotifyPropertyChanging(nameof(ValutaRischio));
                    mValutaRischio = value;
                    RaiseNotifyPropertyChanged(nameof(ValutaRischio));
                }
            }
        }

        [DataMember]
        public DateTime DataRischio
        {
            get { return mDataRischio; }
            set
            {
                // DateTime equality compares ticks only, so assigning the same instant with a
                // different Kind counts as equal and raises no notification.
                if (mDataRischio != value)
                {
                    RaiseNotifyPropertyChanging(nameof(DataRischio));
                    mDataRischio = value;
                    RaiseNotifyPropertyChanged(nameof(DataRischio));
                }
            }
        }

        [DataMember]
        public string DescrizioneBanca
        {
            get { return mDescrizioneBanca; }
            set
            {
                // String != compares contents, so an equal string from another instance fires
                // nothing. Null and an empty string differ, so switching between them does fire.
                if (mDescrizioneBanca != value)
                {
                    RaiseNotifyPropertyChanging(nameof(DescrizioneBanca));
                    mDescrizioneBanca = value;
                    RaiseNotifyPropertyChanged(nameof(DescrizioneBanca));
                }
            }
        }

        #endregion

        protected override void OnIsValid(MessageList messageList)
        {
            // Base checks run first, so their messages come first. Messages accumulate, so a
            // missing Anno and a missing Mese produce two errors.
            base.OnIsValid(messageList);

            // Zero marks the value as unset. Only zero is rejected; other values, such as a Mese
            // of 13 or a negative Anno, pass these checks.
            if (Anno == 0)
            {
                // nameof ties the error to the Anno property, so the message stays attached to the
                // right field if the property is renamed.
                messageList.Add(new MessageItem("Impostare l'anno di elaborazione.", -1, nameof(Anno), MessageType.Error));
            }
            if (Mese == 0)
            {
                messageList.Add(new MessageItem("Impostare il periodo di elaborazione.", -1, nameof(Mese), MessageType.Error));
            }
        }
    }
}
