/*
 * Holds one user row of an authorization class: the class code, a row id, the authorizing user,
 * that user's flags and personal threshold, and the signer settings. Each property is
 * column-mapped, and its setter raises changing and changed notifications only when the value
 * actually differs. The rules that tie these fields together live in
 * ClasseAutorizzazioneEntity.OnIsValid, which walks these rows when the user-list line is enabled.
 */
using Pellarex.EstroAF;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace Pellarex.Tabelle
{
    public class RigaUtenti: AbstractUpdatableEntity
    {

        #region Member
        string mCodClasse;
        int mIdRiga;
        string mUtenteAutorizzazione;
        bool mAutorizzaModifica;
        bool mAutorizzazioneObbligatoria;
        decimal mImportoSogliaUtente;
        bool mFirmaSignBook;
        Enum.TipoFirmatarioSignBook mTipoFirmatarioSignBook;
        #endregion

        #region Colonne del Database

        /// <summary>
        /// Uses the same column name as ClasseAutorizzazioneEntity.CodClasse.
        /// </summary>
        [DataMember]
        [Column(Name = "CodClasse")]
        public String CodClasse
        {
            get { return this.mCodClasse; }
            set
            {
                if (this.mCodClasse != value)
                {
                    RaiseNotifyPropertyChanging("CodClasse");
                    this.mCodClasse = value;
                    RaiseNotifyPropertyChanged("CodClasse");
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
                    RaiseNotifyPropertyChanging("IdRiga");
                    this.mIdRiga = value;
                    RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }

        /// <summary>
        /// Must be unique among the parent's rows; the parent's duplicate rule is keyed by this
        /// property name.
        /// </summary>
        [DataMember]
        [Column(Name = "UtenteAutorizzazione")]
        public String UtenteAutorizzazione
        {
            get { return this.mUtenteAutorizzazione; }
            set
            {
                if (this.mUtenteAutorizzazione != value)
                {
                    RaiseNotifyPropertyChanging("UtenteAutorizzazione");
                    this.mUtenteAutorizzazione = value;
                    RaiseNotifyPropertyChanged("UtenteAutorizzazione");
                }
            }
        }

        /// <summary>
        /// A stored flag that the parent's validation does not read.
        /// </summary>
        [DataMember]
        [Column(Name = "AutorizzaModifica")]
        public Boolean AutorizzaModifica
        {
            get { return this.mAutorizzaModifica; }
            set
            {
                if (this.mAutorizzaModifica != value)
                {
                    RaiseNotifyPropertyChanging("AutorizzaModifica");
                    this.mAutorizzaModifica = value;
                    RaiseNotifyPropertyChanged("AutorizzaModifica");
                }
            }
        }

        /// <summary>
        /// When true, the parent requires ImportoSogliaUtente to be 0; when false, it requires an
        /// amount that is not zero and at least equal to the class threshold.
        /// </summary>
        [DataMember]
        [Column(Name = "AutorizzazioneObbligatoria")]
        public Boolean AutorizzazioneObbligatoria
        {
            get { return this.mAutorizzazioneObbligatoria; }
            set
            {
                if (this.mAutorizzazioneObbligatoria != value)
                {
                    RaiseNotifyPropertyChanging("AutorizzazioneObbligatoria");
                    this.mAutorizzazioneObbligatoria = value;
                    RaiseNotifyPropertyChanged("AutorizzazioneObbligatoria");
                }
            }
        }

        /// <summary>
        /// Example: with a class threshold of 1000 and a non-mandatory row, 1500 passes and 800
        /// fails.
        /// </summary>
        [DataMember]
        [Column(Name = "ImportoSogliaUtente")]
        public decimal ImportoSogliaUtente
        {
            get { return this.mImportoSogliaUtente; }
            set
            {
                if (this.mImportoSogliaUtente != value)
                {
                    RaiseNotifyPropertyChanging("ImportoSogliaUtente");
                    this.mImportoSogliaUtente = value;
                    RaiseNotifyPropertyChanged("ImportoSogliaUtente");
                }
            }
        }

        /// <summary>
        /// Checked only when the signing module is licensed. Then a true value needs a
        /// TipoFirmatarioSignBook other than Nessuno and counts toward the parent's limit of two
        /// signers.
        /// </summary>
        [DataMember]
        [Column(Name = "FirmaSignBook")]
        public Boolean FirmaSignBook
        {
            get { return this.mFirmaSignBook; }
            set
            {
                if (this.mFirmaSignBook != value)
                {
                    RaiseNotifyPropertyChanging("FirmaSignBook");
                    this.mFirmaSignBook = value;
                    RaiseNotifyPropertyChanged("FirmaSignBook");
                }
            }
        }

        /// <summary>
        /// The parent compares this with Nessuno; any other value lets the row count as a signer.
        /// </summary>
        [DataMember]
        [Column(Name ="TipoFirmatarioSignBook")]
        public Enum.TipoFirmatarioSignBook TipoFirmatarioSignBook
        {
            get { return this.mTipoFirmatarioSignBook; }
            set
            {
                // Enum values compare by their underlying value, so assigning the same member
                // again raises no events.
                if (this.mTipoFirmatarioSignBook != value)
                {
                    RaiseNotifyPropertyChanging("TipoFirmatarioSignBook");
                    this.mTipoFirmatarioSignBook = value;
                    RaiseNotifyPropertyChanged("TipoFirmatarioSignBook");
                }
            }
        }

        #endregion
    }
}
