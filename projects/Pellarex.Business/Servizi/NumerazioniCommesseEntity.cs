/*
 * Holds a numbering series for a class and year as a data contract whose properties EstroAF.Column
 * maps to columns, including the last progressive number, separator character and prefix. Setters
 * notify through inherited methods before and after the write, only when the value changes. The
 * OnIsValid override runs just two checks, passing a non-blank separator or prefix through
 * EntityHelper.CheckPrimaryKey and adding an error when it fails. Blank values pass, and no length
 * limit applies.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Servizi
{
    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    public class NumerazioniCommesseEntity : AbstractCardEntity
    {
        const string TAG_PREFISSO = "<Prefisso>";
        const string TAG_ARTICOLO = "<CodArt>";
        const string TAG_ANNO = "<AA>";
        const string TAG_PROGRESSIVO = "<Progressivo>";
        const string TAG_SEPARATORE = "<Separatore>";

        /// <summary>
        /// Fields default to 0 and null. OnIsValid does not reject those defaults, since it checks
        /// only the separator and prefix.
        /// </summary>
        private int mIdClasse;
        private short mAnno;
        private string mCodClasse;
        private string mDescrizione;
        private int mUltimoNumero;
        private string mCarattereSeparatore;
        private string mPrefisso;

        [DataMember]
        [EstroAF.Column(Name = "IdClasse")]
        public int IdClasse
        {
            get { return mIdClasse; }
            set
            {
                // Both notifications are skipped on an equal value. The changing call comes before
                // the assignment and the changed call after.
                if (mIdClasse != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IdClasse));
                    mIdClasse = value;
                    RaiseNotifyPropertyChanged(nameof(IdClasse));
                }
            }
        }

        /// <summary>
        /// Required is declared on Anno, CodClasse and Descrizione, but OnIsValid here adds no
        /// message for them.
        /// </summary>
        [DataMember]
        [EstroAF.Required]
        [EstroAF.Column(Name = "Anno")]
        public short Anno
        {
            get { return mAnno; }
            set
            {
                if (mAnno != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Anno));
                    mAnno = value;
                    RaiseNotifyPropertyChanged(nameof(Anno));
                }
            }
        }

        [DataMember]
        [EstroAF.Required]
        [EstroAF.Column(Name = "CodClasse")]
        public string CodClasse
        {
            get { return mCodClasse; }
            set
            {
                if (mCodClasse != value)
                {
                    RaiseNotifyPropertyChanging(nameof(CodClasse));
                    mCodClasse = value;
                    RaiseNotifyPropertyChanged(nameof(CodClasse));
                }
            }
        }

        [DataMember]
        [EstroAF.Required]
        [EstroAF.Column(Name = "Descrizione")]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Descrizione));
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged(nameof(Descrizione));
                }
            }
        }

        /// <summary>
        /// The property UltimoNumero is stored in column UltimoProgressivo, and it is the only
        /// member here marked NoTemplate.
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "UltimoProgressivo")]
        [EstroAF.NoTemplate]
        public int UltimoNumero
        {
            get { return mUltimoNumero; }
            set
            {
                if (mUltimoNumero != value)
                {
                    RaiseNotifyPropertyChanging(nameof(UltimoNumero));
                    mUltimoNumero = value;
                    RaiseNotifyPropertyChanged(nameof(UltimoNumero));
                }
            }
        }

        [DataMember]
        [EstroAF.Column(Name = "CarattereSeparatore")]
        public string CarattereSeparatore
        {
            get { return mCarattereSeparatore; }
            set
            {
                // Strings are compared by content, so null and empty count as different values and
                // each raises notifications.
                if (mCarattereSeparatore != value)
                {
                    RaiseNotifyPropertyChanging(nameof(CarattereSeparatore));
                    mCarattereSeparatore = value;
                    RaiseNotifyPropertyChanged(nameof(CarattereSeparatore));
                }
            }
        }

        [DataMember]
        [EstroAF.Column(Name = "Prefisso")]
        public string Prefisso
        {
            get { return mPrefisso; }
            set
            {
                if (mPrefisso != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Prefisso));
                    mPrefisso = value;
                    RaiseNotifyPropertyChanged(nameof(Prefisso));
                }
            }
        }

        /// <summary>
        /// Separator and prefix are checked independently, so both errors can be added in one call.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            // IsNullOrWhiteSpace short-circuits the &&, so a null, empty or blank separator is
            // accepted without calling CheckPrimaryKey. A non-blank value is passed untrimmed.
            if (!string.IsNullOrWhiteSpace(CarattereSeparatore) && !EntityHelper.CheckPrimaryKey(CarattereSeparatore))
            {
                messageList.Add(new MessageItem("Il separatore contiene caratteri non validi!", -1, nameof(CarattereSeparatore), MessageType.Error));
            }
            // The prefix follows the same rule: blank passes, otherwise the untrimmed text must
            // satisfy CheckPrimaryKey. No length limit applies here.
            if (!string.IsNullOrWhiteSpace(Prefisso) && !EntityHelper.CheckPrimaryKey(Prefisso))
            {
                messageList.Add(new MessageItem("Il prefisso contiene caratteri non validi!", -1, nameof(Prefisso), MessageType.Error));
            }
        }

    }

}
