/*
 * The due-date schedule variant of the bill report parameters. It fixes TipoStampaEffetti to
 * Scadenziario and adds two serialized flags. It adds a ConsideraEffetti location parameter. It
 * redeclares BancheDitta so that the bank equality selection targets _RPTTMPEstratto instead of
 * COGDistinte, while still exposing the LocationParameters entry IdBancaDitta. Its setters use the
 * same compare-then-notify pattern as the base class.
 */
using Pellarex.Common;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Distinte
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ScadenziarioEffettiEntity : EffettiPortafoglioEntity
    {
        [DataMember]
        public override TipoStampaEffetti TipoStampaEffetti
        {
            get { return TipoStampaEffetti.Scadenziario; }
        }

        /// <summary>
        /// Selezionare la banca timbro delle distinte
        /// </summary>
        [DataMember]
        [DataParameter(Group = "RecordSelections", FieldName = "IdBancaDitta", TableName = "_RPTTMPEstratto", Operator = Operator.Equal, IgnoreIfDefault = true)]
        [DataParameter(Group = "LocationParameters", Name = "IdBancaDitta")]
        public override int BancheDitta
        {
            // Reads and writes this class's own mBancheDitta, so the inherited field and getter
            // are bypassed. The notifications still use the name BancheDitta.
            get { return mBancheDitta; }
            set
            {
                if (mBancheDitta != value)
                {
                    RaiseNotifyPropertyChanging("BancheDitta");
                    mBancheDitta = value;
                    RaiseNotifyPropertyChanged("BancheDitta");
                }
            }
        }

        [DataMember]
        public bool Emesso
        {
            // Emesso and DaEmettere are independent flags with no DataParameter. Nothing here ties
            // them to each other or to the inherited StatoEffettiEmessi.
            get { return mEmesso; }
            set
            {
                if (mEmesso != value)
                {
                    RaiseNotifyPropertyChanging("Emesso");
                    mEmesso = value;
                    RaiseNotifyPropertyChanged("Emesso");
                }
            }
        }

        [DataMember]
        public bool DaEmettere
        {
            get { return mDaEmettere; }
            set
            {
                if (mDaEmettere != value)
                {
                    RaiseNotifyPropertyChanging("DaEmettere");
                    mDaEmettere = value;
                    RaiseNotifyPropertyChanged("DaEmettere");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "LocationParameters")]
        public EffettidaEmettere ConsideraEffetti
        {
            // Tagged as a LocationParameters entry without a Name, unlike the named location
            // parameters in the base class.
            get { return mConsideraEffetti; }
            set
            {
                if (mConsideraEffetti != value)
                {
                    RaiseNotifyPropertyChanging("ConsideraEffetti");
                    mConsideraEffetti = value;
                    RaiseNotifyPropertyChanged("ConsideraEffetti");
                }
            }
        }

        #region Variabili Private
        private int mBancheDitta;
        private bool mEmesso;
        private bool mDaEmettere;
        private EffettidaEmettere mConsideraEffetti;
        #endregion
    }
}
