/*
 * Holds one brand record as a serializable data-contract entity with a code, a description and a
 * flag. Each setter follows the same pattern: it compares the new value with the stored one and,
 * only on a difference, calls RaiseNotifyPropertyChanging, stores the value, then calls
 * RaiseNotifyPropertyChanged.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Magazzino
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class MarcheEntity : AbstractCardEntity
    {
        #region EF fields
        string mMarca;
        string mDescrizione;
        bool mFlagAzure;
        #endregion

        protected override void OnIsValid(MessageList messageList)
        {
        }
        
        #region Properties accessors
        /// <summary>
        /// The code property maps to the column CodMarca, not to a column named Marca.
        /// </summary>
        [DataMember, Column(Name = "CodMarca")]
        public string Marca
        {
            get { return mMarca; }
            set
            {
                // Setting the same text again, or null over null, raises no notifications, because
                // string != compares by value.
                if (mMarca != value)
                {
                    RaiseNotifyPropertyChanging("Marca");
                    mMarca = value;
                    RaiseNotifyPropertyChanged("Marca");
                }
            }
        }

        [DataMember, Column(Name = "Descrizione"), Required(Title = "Descrizione")]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        [DataMember, Column(Name = "FlagAzure")]
        public bool FlagAzure
        {
            get { return mFlagAzure; }
            set
            {
                // Assigning false to a new instance raises nothing, since the field already
                // defaults to false.
                if (mFlagAzure != value)
                {
                    RaiseNotifyPropertyChanging("FlagAzure");
                    mFlagAzure = value;
                    RaiseNotifyPropertyChanged("FlagAzure");
                }
            }
        }
        #endregion
    }
}
