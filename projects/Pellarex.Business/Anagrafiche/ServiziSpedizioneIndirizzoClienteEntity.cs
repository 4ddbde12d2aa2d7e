/*
 * Holds the shipping services configured for one address. The parent entity carries IdVettore,
 * IdAnagrafica and IdIndirizzo plus an observable list of RigaServiziSpedizioneIndirizzoCliente
 * rows, and each row is mapped to columns through Column attributes. Every property setter in both
 * classes compares the new value with the stored one, raises a changing notification, stores the
 * value and then raises a changed notification; it does nothing when the values are equal.
 * Validation happens only on the parent, where OnIsValid reports any service code that appears on
 * more than one row.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using System.Linq;

namespace Pellarex.Anagrafiche
{
    /// <summary>
    ///  Entity per i servizi del vettore
    /// </summary>
    [DataContract()]
    public class ServiziSpedizioneIndirizzoClienteEntity : AbstractModalEntity
    {
        #region Fields

        /// <summary>
        /// Backing fields for the parent. mRigheServizi has no initializer, so RigheServizi is null
        /// until a list is assigned.
        /// </summary>
        private int mIdVettore;
        private int mIdAnagrafica;
        private int mIdIndirizzo;
        private ObservableList<RigaServiziSpedizioneIndirizzoCliente> mRigheServizi;

        #endregion

        /// <summary>
        /// Runs the base checks first and then appends its own. Every problem is added to the
        /// shared messageList rather than thrown, so the caller sees all duplicates at once.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
            // Projects each row to CodServizio, groups equal codes and keeps the keys whose group
            // has more than one row. For codes A, B, A, A the result is [A], so a code is reported
            // once however often it repeats. Default string equality is case-sensitive, so "a" and
            // "A" do not clash, while two rows with a null code do form a duplicate group.
            // RigheServizi must be non-null here or Select throws.
            var duplicati = RigheServizi.Select(a => a.CodServizio).GroupBy(b => b).Where(c => c.Count() > 1).Select(d =>d.Key).ToList();
            // Each duplicate becomes one Error message, with the code filling the {0} placeholder
            // of the text.
            foreach (var duplicato in duplicati)
                messageList.Add(new MessageItem("Servizio {0} duplicato.", -1, MessageType.Error, duplicato));
        }

        #region Properties

        /// <summary>
        ///   IdVettore
        /// </summary>
        [DataMember()]
        public int IdVettore
        {
            get
            {
                return mIdVettore;
            }
            set
            {
                // Ints compare by value, so setting IdVettore to its current number fires no
                // notifications.
                if (mIdVettore != value)
                {
                    RaiseNotifyPropertyChanging("IdVettore");
                    mIdVettore = value;
                    RaiseNotifyPropertyChanged("IdVettore");
                }
            }
        }

        /// <summary>
        ///   IdAnagrafica
        /// </summary>
        [DataMember()]
        public int IdAnagrafica
        {
            get
            {
                return mIdAnagrafica;
            }
            set
            {
                if (mIdAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("IdAnagrafica");
                    mIdAnagrafica = value;
                    RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        /// <summary>
        ///   IdIndirizzo
        /// </summary>
        [DataMember()]
        public int IdIndirizzo
        {
            get
            {
                return mIdIndirizzo;
            }
            set
            {
                if (mIdIndirizzo != value)
                {
                    RaiseNotifyPropertyChanging("IdIndirizzo");
                    mIdIndirizzo = value;
                    RaiseNotifyPropertyChanged("IdIndirizzo");
                }
            }
        }
        /// <summary>
        ///   Righe dei servizi
        /// </summary>
        [DataMember()]
        public ObservableList<RigaServiziSpedizioneIndirizzoCliente> RigheServizi
        {
            get
            {
                return mRigheServizi;
            }
            set
            {
                // The list is compared by reference. Assigning the same instance raises nothing,
                // and adding or removing rows inside the list does not pass through this setter.
                if (mRigheServizi != value)
                {
                    RaiseNotifyPropertyChanging("RigheServizi");
                    mRigheServizi = value;
                    RaiseNotifyPropertyChanged("RigheServizi");
                }
            }
        }
        #endregion

    }

    /// <summary>
    /// Riga dei servizi temp table
    /// </summary>
    [DataContract()]
    public class RigaServiziSpedizioneIndirizzoCliente : AbstractTempTableItem, IUpdatableEntity
    {
        #region Fields

        /// <summary>
        /// Row backing fields. Ints start at 0, strings at null and bools at false until a value is
        /// loaded or set.
        /// </summary>
        private int mIdAnagrafica;
        private int mIdIndirizzo;
        private int mIdRiga;
        private int mNrRiga;
        private int mIdServizio;
        private string mCodServizio;
        private string mDescrizione;
        private bool mGratuito;
        private bool mAccorpabile;

        #endregion

        #region Properties
        /// <summary>
        ///   IdAnagrafica
        /// </summary>
        [DataMember()]
        [Column(Name = "IdAnagrafica")]
        public int IdAnagrafica
        {
            get
            {
                return mIdAnagrafica;
            }
            set
            {
                // The row's IdAnagrafica and IdIndirizzo are separate from the same-named
                // properties on the parent. Nothing here copies one to the other, so they match
                // only if the caller sets both.
                if (mIdAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("IdAnagrafica");
                    mIdAnagrafica = value;
                    RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        /// <summary>
        ///   IdIndirizzo
        /// </summary>
        [DataMember()]
        [Column(Name = "IdIndirizzo")]
        public int IdIndirizzo
        {
            get
            {
                return mIdIndirizzo;
            }
            set
            {
                if (mIdIndirizzo != value)
                {
                    RaiseNotifyPropertyChanging("IdIndirizzo");
                    mIdIndirizzo = value;
                    RaiseNotifyPropertyChanged("IdIndirizzo");
                }
            }
        }

        /// <summary>
        ///   IdRiga
        /// </summary>
        [DataMember()]
        [Column(Name = "IdRiga")]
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
        ///   NrRiga
        /// </summary>
        [DataMember()]
        [Column(Name = "NrRiga")]
        public int NrRiga
        {
            get
            {
                return mNrRiga;
            }
            set
            {
                if (mNrRiga != value)
                {
                    RaiseNotifyPropertyChanging("NrRiga");
                    mNrRiga = value;
                    RaiseNotifyPropertyChanged("NrRiga");
                }
            }
        }

        /// <summary>
        ///   IdServizio
        /// </summary>
        [DataMember()]
        [Column(Name = "IdServizio")]
        public int IdServizio
        {
            get
            {
                return mIdServizio;
            }
            set
            {
                // IdServizio is not part of the duplicate check: two rows with the same IdServizio
                // but different codes pass validation.
                if (mIdServizio != value)
                {
                    RaiseNotifyPropertyChanging("IdServizio");
                    mIdServizio = value;
                    RaiseNotifyPropertyChanged("IdServizio");
                }
            }
        }

        /// <summary>
        ///   CodServizio
        /// </summary>
        [DataMember()]
        [Column(Name = "CodServizio")]
        public string CodServizio
        {
            get
            {
                return mCodServizio;
            }
            set
            {
                // CodServizio is the key the parent's OnIsValid groups on. Changing it on one row
                // can create or clear a duplicate error the next time validation runs.
                if (mCodServizio != value)
                {
                    RaiseNotifyPropertyChanging("CodServizio");
                    mCodServizio = value;
                    RaiseNotifyPropertyChanged("CodServizio");
                }
            }
        }

        /// <summary>
        ///   Descrizione
        /// </summary>
        [DataMember()]
        [Column(Name = "Descrizione")]
        public string Descrizione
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

        /// <summary>
        ///   Gratuito
        /// </summary>
        [DataMember()]
        [Column(Name = "Gratuito")]
        public bool Gratuito
        {
            get
            {
                return mGratuito;
            }
            set
            {
                // Gratuito and Accorpabile are independent flags; nothing in these classes relates
                // them to each other or to the service code.
                if (mGratuito != value)
                {
                    RaiseNotifyPropertyChanging("Gratuito");
                    mGratuito = value;
                    RaiseNotifyPropertyChanged("Gratuito");
                }
            }
        }

        /// <summary>
        ///   Accorpabile
        /// </summary>
        [DataMember()]
        [Column(Name = "Accorpabile")]
        public bool Accorpabile
        {
            get
            {
                return mAccorpabile;
            }
            set
            {
                if (mAccorpabile != value)
                {
                    RaiseNotifyPropertyChanging("Accorpabile");
                    mAccorpabile = value;
                    RaiseNotifyPropertyChanged("Accorpabile");
                }
            }
        }




        #endregion

    }
}
