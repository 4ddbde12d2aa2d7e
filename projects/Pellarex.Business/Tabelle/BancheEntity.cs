/*
 * Defines a serializable record of bank-branch data: an integer identifier plus eight text fields,
 * one of them marked required. Each property keeps its value in a private backing field. Each
 * setter raises a changing notification, stores the value and raises a changed notification, but
 * only when the value really differs. The class adds no validation of its own, so it reports only
 * what AbstractCardEntity or the Required attribute on Descrizione lead to elsewhere.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Tabelle
{
    /// <summary>
    /// DataContract and DataMember put every property listed below into the serialized form. The
    /// Column attributes tie each one to a named column, and that name is not always the property
    /// name.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class BancheEntity : AbstractCardEntity
    {
        /// <summary>
        /// Being an Int32, IdAbiCab starts at 0 on a new instance until a value is assigned.
        /// </summary>
        [DataMember, Column(Name = "IdAbiCab")]
        public Int32  IdAbiCab
        {
            get
            {
                return mIdAbiCab;
            }
            // Int32 compares by value, so assigning the current value again returns at once and
            // raises neither notification.
            set
            {
                if (mIdAbiCab != value)
                {
                    // The changing notification fires before the field is written, so a listener
                    // that reads IdAbiCab at that moment still gets the old value; the changed
                    // notification fires after and sees the new one.
                    RaiseNotifyPropertyChanging("IdAbiCab");
                    mIdAbiCab = value;
                    RaiseNotifyPropertyChanged("IdAbiCab");
                }
            }
        }
        private Int32  mIdAbiCab;
        /// <summary>
        /// The property is Abi but the column is CodAbi, and Cab below maps to CodCab. Anything
        /// that looks these up by column name must use the Cod names.
        /// </summary>
        [DataMember, Column(Name = "CodAbi")]
        public String Abi
        {
            get
            {
                return mAbi;
            }
            set
            {
                // String inequality compares contents, so a different string instance holding the
                // same text raises no events. Null to null is also no change, while null to an
                // empty string counts as one.
                if (mAbi != value)
                {
                    RaiseNotifyPropertyChanging("Abi");
                    mAbi = value;
                    RaiseNotifyPropertyChanged("Abi");
                }
            }
        }
        private String mAbi;
        [DataMember, Column(Name = "CodCab")]
        public String Cab
        {
            get
            {
                return mCab;
            }
            set
            {
                if (mCab != value)
                {
                    RaiseNotifyPropertyChanging("Cab");
                    mCab = value;
                    RaiseNotifyPropertyChanged("Cab");
                }
            }
        }
        private String mCab;
        [DataMember, Column(Name = "Indirizzo")]
        public String Indirizzo
        {
            get
            {
                return mIndirizzo;
            }
            set
            {
                if (mIndirizzo != value)
                {
                    RaiseNotifyPropertyChanging("Indirizzo");
                    mIndirizzo = value;
                    RaiseNotifyPropertyChanged("Indirizzo");
                }
            }
        }
        private String mIndirizzo;
        [DataMember, Column(Name = "Citta")]
        public String Citta
        {
            get
            {
                return mCitta;
            }
            set
            {
                if (mCitta != value)
                {
                    RaiseNotifyPropertyChanging("Citta");
                    mCitta = value;
                    RaiseNotifyPropertyChanged("Citta");
                }
            }
        }
        private String mCitta;
        /// <summary>
        /// Descrizione is the only member of this class with a Required attribute; the other text
        /// fields may stay null.
        /// </summary>
        [DataMember, Column(Name = "Descrizione")]
        [Required(Title="Descrizione")]
        public String Descrizione
        {
            get
            {
                return mDescrizione;
            }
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
        private String mDescrizione;
        [DataMember, Column(Name = "Agenzia")]
        public String Agenzia
        {
            get
            {
                return mAgenzia;
            }
            set
            {
                if (mAgenzia != value)
                {
                    RaiseNotifyPropertyChanging("Agenzia");
                    mAgenzia = value;
                    RaiseNotifyPropertyChanged("Agenzia");
                }
            }
        }
        private String mAgenzia;
        [DataMember, Column(Name = "Cap")]
        public String Cap
        {
            get
            {
                return mCap;
            }
            set
            {
                if (mCap != value)
                {
                    RaiseNotifyPropertyChanging("Cap");
                    mCap = value;
                    RaiseNotifyPropertyChanged("Cap");
                }
            }
        }
        private String mCap;
        [DataMember, Column(Name = "Provincia")]
        public String Provincia
        {
            get
            {
                return mProvincia;
            }
            set
            {
                if (mProvincia != value)
                {
                    RaiseNotifyPropertyChanging("Provincia");
                    mProvincia = value;
                    RaiseNotifyPropertyChanged("Provincia");
                }
            }
        }
        private String mProvincia;
        /// <summary>
        /// Adds nothing to messageList, so this entity contributes no checks beyond what the base
        /// class and attributes provide.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {

        }

    }
}
