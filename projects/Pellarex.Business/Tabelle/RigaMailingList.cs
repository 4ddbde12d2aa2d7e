/*
 * Represents one row of a mailing list as an updatable entity, linking an IdMailingList to an
 * IdAnagrafica and carrying a row id, a row number and a RagioneSociale text. Each property keeps
 * a private field, and its setter raises a changing notice, writes, then raises a changed notice,
 * but only when the new value differs from the stored one. The class is sealed, and it defines no
 * validation of its own.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Tabelle
{
    public sealed class RigaMailingList : AbstractUpdatableEntity
    {
        /// <summary>
        /// The int fields start at 0, so on a new instance assigning 0 matches the stored value and
        /// raises no notice.
        /// </summary>
        private int mIdMailingList;
        private int mIdRiga;
        private int mNrRiga;
        private int mIdAnagrafica;
        private string mRagioneSociale;

        [DataMember]
        [Column(Name = "IdMailingList")]
        public int IdMailingList
        {
            get { return this.mIdMailingList; }
            set
            {
                if (this.mIdMailingList != value)
                {
                    this.RaiseNotifyPropertyChanging("IdMailingList");
                    this.mIdMailingList = value;
                    this.RaiseNotifyPropertyChanged("IdMailingList");
                }
            }
        }
        [DataMember]
        [Column(Name = "IdRiga")]
        public int IdRiga
        {
            get { return this.mIdRiga; }
            set
            {
                if (this.mIdRiga != value)
                {
                    this.RaiseNotifyPropertyChanging("IdRiga");
                    this.mIdRiga = value;
                    this.RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }
        /// <summary>
        /// NrRiga is stored apart from IdRiga; nothing here ties the two together or keeps row
        /// numbers in sequence.
        /// </summary>
        [DataMember]
        [Column(Name = "NrRiga")]
        public int NrRiga
        {
            get { return this.mNrRiga; }
            set
            {
                if (this.mNrRiga != value)
                {
                    this.RaiseNotifyPropertyChanging("NrRiga");
                    this.mNrRiga = value;
                    this.RaiseNotifyPropertyChanged("NrRiga");
                }
            }
        }
        [DataMember]
        [Column(Name = "IdAnagrafica")]
        public int IdAnagrafica
        {
            get { return this.mIdAnagrafica; }
            set
            {
                if (this.mIdAnagrafica != value)
                {
                    this.RaiseNotifyPropertyChanging("IdAnagrafica");
                    this.mIdAnagrafica = value;
                    this.RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }
        [DataMember]
        [Column(Name = "RagioneSociale")]
        public string RagioneSociale
        {
            get { return this.mRagioneSociale; }
            set
            {
                // Compared by string value, so changing null to "" counts as a change and raises
                // both notices.
                if (this.mRagioneSociale != value)
                {
                    this.RaiseNotifyPropertyChanging("RagioneSociale");
                    this.mRagioneSociale = value;
                    this.RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }
    }
}
