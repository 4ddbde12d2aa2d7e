/*
 * Holds one row of a temporary table made of three int columns, using the same DataMember, Column
 * and guarded change-notification pattern as the other row classes. Each setter calls the
 * notification helpers only when the new int differs from the stored one.
 */
using System.Data;
using System.Runtime.Serialization;


namespace Pellarex.Agenti
{
    [DataContract]
    public class RigaSelezioneDistintaEnasarcoRigheRapporti : Pellarex.EstroAF.AbstractTempTableItem
    {
        /// <summary>
        /// All three ids start at 0, so assigning 0 to a fresh instance raises no notification.
        /// </summary>
        private int mIdRapporto;
        private int mIdRiga;
        private int mIdRigaRapporto;

        #region DataColumn

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "IdRapporto")]
        public int IdRapporto
        {
            get
            {
                return mIdRapporto;
            }
            set
            {
                if (mIdRapporto != value)
                {
                    RaiseNotifyPropertyChanging("IdRapporto");
                    mIdRapporto = value;
                    RaiseNotifyPropertyChanged("IdRapporto");
                }
            }
        }

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "IdRiga")]
        public int IdRiga
        {
            get
            {
                return mIdRiga;
            }
            set
            {
                if (mIdRiga != value)
                {
                    RaiseNotifyPropertyChanging("IdRiga");
                    mIdRiga = value;
                    RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }

        /// <summary>
        /// Stored independently; nothing here ties it to IdRapporto or IdRiga or checks it for
        /// duplicates.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "IdRigaRapporto")]
        public int IdRigaRapporto
        {
            get
            {
                return mIdRigaRapporto;
            }
            set
            {
                if (mIdRigaRapporto != value)
                {
                    RaiseNotifyPropertyChanging("IdRigaRapporto");
                    mIdRigaRapporto = value;
                    RaiseNotifyPropertyChanged("IdRigaRapporto");
                }
            }
        }

        #endregion
    }
}
