/*
 * Defines a change-notifying record made of a string code, a description, five classification
 * codes, an integer duration, a boolean flag and free notes. Each property keeps a private field
 * and, only when the assigned value differs from the stored one, raises a changing notification,
 * stores the value, then raises a changed notification. OnIsValid adds a single rule, rejecting a
 * duration of zero.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.CRM
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class GaranzieEntity : AbstractCardEntity
    {
        /// <summary>
        /// The code keeps the same name as property and column, unlike the classification codes
        /// below, whose columns carry a Cod prefix.
        /// </summary>
        private string mCodGaranzia;
        [DataMember]
        [Column(Name = "CodGaranzia")]
        public string CodGaranzia
        {
            get { return mCodGaranzia; }
            set
            {
                if (mCodGaranzia != value)
                {
                    RaiseNotifyPropertyChanging("CodGaranzia");
                    mCodGaranzia = value;
                    RaiseNotifyPropertyChanged("CodGaranzia");
                }
            }
        }

        /// <summary>
        /// Strings compare by value here, so an equal copy raises nothing, while moving between
        /// null and an empty string counts as a change.
        /// </summary>
        private string mDescrizione;
        [DataMember]
        [Column(Name = "Descrizione")]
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
        /// Property TipologiaProdotto is backed by column CodTipologiaProdotto; Famiglia, Classe,
        /// Marca and Modello follow the same Cod-prefix pattern, so renaming needs both sides kept
        /// in step.
        /// </summary>
        private string mTipologiaProdotto;
        [DataMember]
        [Column(Name = "CodTipologiaProdotto")]
        public string TipologiaProdotto
        {
            get { return mTipologiaProdotto; }
            set
            {
                if (mTipologiaProdotto != value)
                {
                    RaiseNotifyPropertyChanging("TipologiaProdotto");
                    mTipologiaProdotto = value;
                    RaiseNotifyPropertyChanged("TipologiaProdotto");
                }
            }
        }

        private string mFamiglia;
        [DataMember]
        [Column(Name = "CodFamiglia")]
        public string Famiglia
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

        private string mClasse;
        [DataMember]
        [Column(Name = "CodClasse")]
        public string Classe
        {
            get { return mClasse; }
            set
            {
                if (mClasse != value)
                {
                    RaiseNotifyPropertyChanging("Classe");
                    mClasse = value;
                    RaiseNotifyPropertyChanged("Classe");
                }
            }
        }

        private string mMarca;
        [DataMember]
        [Column(Name = "CodMarca")]
        public string Marca
        {
            get { return mMarca; }
            set
            {
                if (mMarca != value)
                {
                    RaiseNotifyPropertyChanging("Marca");
                    mMarca = value;
                    RaiseNotifyPropertyChanged("Marca");
                }
            }
        }

        private string mModello;
        [DataMember]
        [Column(Name = "CodModello")]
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

        /// <summary>
        /// An integer with no unit defined in this class; OnIsValid rejects only 0, so negative
        /// values pass validation.
        /// </summary>
        private int mDurata;
        [DataMember]
        [Column(Name = "Durata")]
        public int Durata
        {
            get { return mDurata; }
            set
            {
                if (mDurata != value)
                {
                    RaiseNotifyPropertyChanging("Durata");
                    mDurata = value;
                    RaiseNotifyPropertyChanged("Durata");
                }
            }
        }

        /// <summary>
        /// Raises notifications only on an actual flip; setting the same value twice raises one
        /// pair.
        /// </summary>
        private bool mChiamataGratuita;
        [DataMember]
        [Column(Name = "ChiamataGratuita")]
        public bool ChiamataGratuita
        {
            get { return mChiamataGratuita; }
            set
            {
                if (mChiamataGratuita != value)
                {
                    RaiseNotifyPropertyChanging("ChiamataGratuita");
                    mChiamataGratuita = value;
                    RaiseNotifyPropertyChanged("ChiamataGratuita");
                }
            }
        }

        private string mNote;
        [DataMember]
        [Column(Name = "Note")]
        public string Note
        {
            get { return mNote; }
            set
            {
                if (mNote != value)
                {
                    RaiseNotifyPropertyChanging("Note");
                    mNote = value;
                    RaiseNotifyPropertyChanged("Note");
                }
            }
        }

        /// <summary>
        /// Adds exactly one Error item when Durata is 0 and nothing otherwise; no string field,
        /// CodGaranzia included, is checked for null or empty.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            if (Durata == 0)
            {
                var mi = new MessageItem("Impostare la durata della garanzia.", -1, nameof(Durata), MessageType.Error);
                messageList.Add(mi);
            }
        }
    }
}
