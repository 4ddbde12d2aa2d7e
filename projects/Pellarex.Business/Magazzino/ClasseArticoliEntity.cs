/*
 * Holds one article class as a serializable entity derived from AbstractCardEntity that raises
 * change notifications, with five private fields behind five properties. Every setter follows one
 * pattern: it compares the incoming value with the stored one and acts only when they differ. It
 * then raises the changing notification, stores the value and raises the changed notification, so
 * listeners see the old value first and the new one after. OnIsValid adds one rule, on
 * ClasseArticolo. Each property is a DataMember under the contract namespace set on the class and
 * carries a ColumnAttribute name.
 */
using System;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Magazzino
{
    [DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
    public class ClasseArticoliEntity : AbstractCardEntity
    {
        #region Fields

        private String mClasseArticolo;
        private String mDescrizione;
        private String mFamiglia;
        private DateTime mFineValidita;
        private Boolean mFlagAzure;
        #endregion Fields
        #region Methods

        /// <summary>
        /// Fills the list passed in by the caller. The only rule here rejects a ClasseArticolo that
        /// is null, empty or whitespace: both "" and "   " append the message tagged
        /// ClasseArticolo, while "A1" appends nothing.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            if (string.IsNullOrWhiteSpace(this.ClasseArticolo)) 
                messageList.Add(new MessageItem("Inserire la Classe", -1, "ClasseArticolo"));
            
        }

        #endregion Methods

        #region Properties
        /// <summary>
        /// The ColumnAttribute name is CodClasse, which differs from the property name
        /// ClasseArticolo.
        /// </summary>
        [DataMember()]
        [ColumnAttribute(Name = "CodClasse")]
        [RequiredAttribute()]
        public String ClasseArticolo
        {
            get { return mClasseArticolo; }
            set
            {
                // String != compares content, so assigning an equal string held in another
                // instance raises no notification. Replacing a value with null raises both.
                if (mClasseArticolo != value)
                {
                    RaiseNotifyPropertyChanging("ClasseArticolo");
                    mClasseArticolo = value;
                    RaiseNotifyPropertyChanged("ClasseArticolo");
                }
            }
        }
        [DataMember()]
        [ColumnAttribute(Name = "Descrizione")]
        [RequiredAttribute(Title="Descrizione")]
        public String Descrizione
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
        /// The column name CodFamiglia matches the one FamiglieEntity.Famiglia carries.
        /// </summary>
        [DataMember()]
        [ColumnAttribute(Name = "CodFamiglia")]
        public String Famiglia
        {
            get { return mFamiglia; }
            set
            {
                if (mFamiglia != value)
                {
                    RaiseNotifyPropertyChanging("Famiglia");
                    mFamiglia = value;
                    RaiseNotifyPropertyChanged("Famiglia");
                }
            }
        }
        
        [DataMember()]
        [ColumnAttribute(Name = "FineValidita")]
        public DateTime FineValidita
        {
            // DateTime is a value type, so an unset FineValidita reads as DateTime.MinValue, never
            // null.
            get { return mFineValidita; }
            set
            {
                // DateTime inequality compares ticks only, so a value that differs just in Kind
                // raises no notification and is not stored.
                if (mFineValidita != value)
                {
                    RaiseNotifyPropertyChanging("FineValidita");
                    mFineValidita = value;
                    RaiseNotifyPropertyChanged("FineValidita");
                }
            }
        }
        [DataMember()]
        [ColumnAttribute(Name = "FlagAzure")]
        public Boolean FlagAzure
        {
            get { return mFlagAzure; }
            set
            {
                if (mFlagAzure != value)
                {
                    RaiseNotifyPropertyChanging("FlagAzure");
                    mFlagAzure = value;
                    RaiseNotifyPropertyChanged("FlagAzure");
                }
            }
        }
        #endregion Properties
    }
}
