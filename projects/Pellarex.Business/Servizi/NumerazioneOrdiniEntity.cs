/*
 * Holds one order-numbering record as a data-contract entity whose properties map to columns
 * through Column attributes: year, class code and id, order type, description, optional prefix and
 * suffix, a manual-numbering flag, and the last number and date. Each setter compares the new
 * value with its backing field. Only when the value differs does it raise the changing
 * notification, store the value and raise the changed notification, in that order. OnIsValid
 * overrides the AbstractCardEntity hook and appends one message to the given list for each rule
 * the current values break, rather than stopping at the first.
 */
using Pellarex.Common;
using Pellarex.Entity;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Servizi
{
    /// <summary>
    /// NumerazioneOrdiniEntity fornisce...
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class NumerazioneOrdiniEntity : AbstractCardEntity
    {
        /// <summary>
        /// Costruttore di default.
        /// </summary>
        public NumerazioneOrdiniEntity()
        {
        }

        /// <summary>
        /// Backing field for Anno; as a short it starts at 0, which OnIsValid rejects until a
        /// positive year is set.
        /// </summary>
        private short mAnno;
        /// <summary>
        /// Anno.
        /// </summary>
        [DataMember]
        [Column(Name = "Anno")]
        [Required]
        public short Anno
        {
            get { return mAnno; }
            set
            {
                // Equal values skip the whole block, so re-assigning the current year raises no
                // change events.
                if (mAnno != value)
                {
                    // Changing is raised while the old value is still stored and Changed only
                    // after the field holds the new one, so a handler of the first reads the old
                    // year and a handler of the second the new one.
                    RaiseNotifyPropertyChanging("Anno");
                    mAnno = value;
                    RaiseNotifyPropertyChanged("Anno");
                }
            }
        }

        /// <summary>
        /// Backing field for Classe, mapped to the CodClasse column; null, empty or whitespace-only
        /// text fails the first check in OnIsValid.
        /// </summary>
        private string mClasse;
        /// <summary>
        /// Classe.
        /// </summary>
        [DataMember]
        [Column(Name = "CodClasse")]
        [Required]
        public string Classe
        {
            get { return mClasse; }
            set
            {
                // String != compares contents, so assigning an equal but separate string instance
                // raises no notification.
                if (mClasse != value)
                {
                    RaiseNotifyPropertyChanging("Classe");
                    mClasse = value;
                    RaiseNotifyPropertyChanged("Classe");
                }
            }
        }

        private string mDescrizione;
        /// <summary>
        /// Descrizione.
        /// </summary>
        [DataMember]
        [Column(Name = "Descrizione")]
        [Required(Title = "Descrizione")]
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
        /// IdClasse has no Required attribute and no check in OnIsValid, so the default 0 passes
        /// validation in this class.
        /// </summary>
        private int mIdClasse;
        /// <summary>
        /// IdClasse.
        /// </summary>
        [DataMember]
        [Column(Name = "IdClasse")]
        public int IdClasse
        {
            get { return mIdClasse; }
            set
            {
                if (mIdClasse != value)
                {
                    RaiseNotifyPropertyChanging("IdClasse");
                    mIdClasse = value;
                    RaiseNotifyPropertyChanged("IdClasse");
                }
            }
        }

        /// <summary>
        /// Defaults to false and takes no part in OnIsValid.
        /// </summary>
        private bool mNumerazioneManuale;
        /// <summary>
        /// NumerazioneManuale.
        /// </summary>
        [DataMember]
        [Column(Name = "NumerazioneManuale")]
        public bool NumerazioneManuale
        {
            get { return mNumerazioneManuale; }
            set
            {
                if (mNumerazioneManuale != value)
                {
                    RaiseNotifyPropertyChanging("NumerazioneManuale");
                    mNumerazioneManuale = value;
                    RaiseNotifyPropertyChanged("NumerazioneManuale");
                }
            }
        }

        /// <summary>
        /// Prefisso may stay null or blank; only its length combined with Suffisso is limited, in
        /// OnIsValid.
        /// </summary>
        private string mPrefisso;
        /// <summary>
        /// Prefisso.
        /// </summary>
        [DataMember]
        [Column(Name = "Prefisso")]
        public string Prefisso
        {
            get { return mPrefisso; }
            set
            {
                if (mPrefisso != value)
                {
                    RaiseNotifyPropertyChanging("Prefisso");
                    mPrefisso = value;
                    RaiseNotifyPropertyChanged("Prefisso");
                }
            }
        }

        private string mSuffisso;
        /// <summary>
        /// Suffisso.
        /// </summary>
        [DataMember]
        [Column(Name = "Suffisso")]
        public string Suffisso
        {
            get { return mSuffisso; }
            set
            {
                if (mSuffisso != value)
                {
                    RaiseNotifyPropertyChanging("Suffisso");
                    mSuffisso = value;
                    RaiseNotifyPropertyChanged("Suffisso");
                }
            }
        }

        /// <summary>
        /// Backing field for TipoOrdine; OnIsValid rejects the TipoControparte.Nessuno value.
        /// </summary>
        private TipoControparte mTipoOrdine;
        /// <summary>
        /// TipoOrdine.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoOrdine")]
        [Required]
        public TipoControparte TipoOrdine
        {
            get { return mTipoOrdine; }
            set
            {
                if (mTipoOrdine != value)
                {
                    RaiseNotifyPropertyChanging("TipoOrdine");
                    mTipoOrdine = value;
                    RaiseNotifyPropertyChanged("TipoOrdine");
                }
            }
        }

        /// <summary>
        /// Left unset, this holds DateTime.MinValue, the default for DateTime; no rule here
        /// requires a later date.
        /// </summary>
        private DateTime mUltimaData;
        /// <summary>
        /// UltimaData.
        /// </summary>
        [DataMember]
        [Column(Name = "UltimaData")]
        public DateTime UltimaData
        {
            get { return mUltimaData; }
            set
            {
                if (mUltimaData != value)
                {
                    RaiseNotifyPropertyChanging("UltimaData");
                    mUltimaData = value;
                    RaiseNotifyPropertyChanged("UltimaData");
                }
            }
        }

        /// <summary>
        /// Starts at 0 and is not checked by OnIsValid; nothing in this class increments it.
        /// </summary>
        private int mUltimoNumero;
        /// <summary>
        /// UltimoNumero.
        /// </summary>
        [DataMember]
        [Column(Name = "UltimoNumero")]
        public int UltimoNumero
        {
            get { return mUltimoNumero; }
            set
            {
                if (mUltimoNumero != value)
                {
                    RaiseNotifyPropertyChanging("UltimoNumero");
                    mUltimoNumero = value;
                    RaiseNotifyPropertyChanged("UltimoNumero");
                }
            }
        }

        /// <summary>
        /// ClasseOrdineUtilizzata.
        /// </summary>
        private bool mClasseOrdineUtilizzata;

        /// <summary>
        /// Unlike the other properties, this one carries DataMember but no Column attribute, so
        /// only its serialization is declared here.
        /// </summary>
        [DataMember]
        /// Commento stato utilizzo della Numerazione
        public bool ClasseOrdineUtilizzata
        {
            get { return mClasseOrdineUtilizzata; }
            set
            {
                if (mClasseOrdineUtilizzata != value)
                {
                    RaiseNotifyPropertyChanging("ClasseOrdineUtilizzata");
                    mClasseOrdineUtilizzata = value;
                    RaiseNotifyPropertyChanged("ClasseOrdineUtilizzata");
                }
            }
        }


        /// <summary>
        /// OnIsValid.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            // The checks run independently, so an entity with several problems collects one
            // message per broken rule in a single call.
            if (string.IsNullOrWhiteSpace(Classe))
            {
                messageList.Add(new MessageItem("Inserire la Classe", -1, "Classe"));
            }

            // Anno <= 0 also catches a negative short such as -1, not only the unset 0.
            if (Anno <= 0)
            {
                messageList.Add(new MessageItem("Inserire l'Anno", -1, "Anno"));
            }

            if (TipoOrdine == TipoControparte.Nessuno)
            {
                messageList.Add(new MessageItem("Impostare il Tipo Ordine", -1, "TipoOrdine"));
            }

            if (string.IsNullOrWhiteSpace(this.Descrizione))
            {
                messageList.Add(new MessageItem("Impostare una Descrizione", -1, "Descrizione"));
            }

            // Each side counts as 0 when the value returned by RemoveBraces is null, empty or
            // whitespace; otherwise it counts the length of RemoveBraces applied to the trimmed
            // text. For example, if those lengths are 4 for the prefix and 3 for the suffix, 4 + 3
            // = 7 exceeds 6 and the error is added, while 3 + 3 = 6 passes.
            if ((string.IsNullOrWhiteSpace(UtilityGestionale.RemoveBraces(Prefisso)) ? 0 : UtilityGestionale.RemoveBraces(Prefisso.Trim()).Length) + (string.IsNullOrWhiteSpace(UtilityGestionale.RemoveBraces(Suffisso)) ? 0 : UtilityGestionale.RemoveBraces(Suffisso.Trim()).Length) > 6)
            {
                // Unlike the other messages, this one is passed MessageType.Error and no property
                // name; the limit 6 is passed as a string, matching the {0} placeholder in the
                // text.
                messageList.Add(new MessageItem("Impostare la lunghezza prefisso + suffisso non superiore a {0} caratteri", -1, MessageType.Error, 6.ToString()));
            }
        }



    }
}
