/*
 * Holds one model record as a serializable data-contract entity with its own code, a description,
 * a brand code and a flag. The brand code maps to the column CodMarca, the same column name used
 * for the code property of the brand entity. Each setter raises the Changing and Changed
 * notifications around the store, and only when the value actually differs from the stored one.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Magazzino
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ModelliEntity : AbstractCardEntity
    {
        #region EF fields
        string mModello;
        string mDescrizione;
        string mMarca;
        bool mFlagAzure;
        #endregion

        /// <summary>
        /// Adds no messages to messageList, so this entity defines no validation rules in code
        /// here.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }
        
        #region Properties accessors
        [DataMember, Column(Name = "CodModello")]
        public string Modello
        {
            get { return mModello; }
            set
            {
                if (mModello != value)
                {
                    RaiseNotifyPropertyChanging("Modello");
                    mModello = value;
                    RaiseNotifyPropertyChanged("Modello");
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

        /// <summary>
        /// The brand code is kept as a plain string, not as a reference to a brand entity, and maps
        /// to the column CodMarca.
        /// </summary>
        [DataMember, Column(Name = "CodMarca")]
        public string Marca
        {
            get { return mMarca; }
            set
            {
                // A value equal to the stored code, including null over null, changes nothing and
                // raises no notifications.
                if (mMarca != value)
                {
                    RaiseNotifyPropertyChanging("Marca");
                    mMarca = value;
                    RaiseNotifyPropertyChanged("Marca");
                }
            }
        }

        [DataMember, Column(Name = "FlagAzure")]
        public bool FlagAzure
        {
            get { return mFlagAzure; }
            set
            {
                // Because the field defaults to false, setting false on a new instance raises no
                // notifications.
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
