/*
 * Catalogue-visibility row for an agent: an article classification type and a value of that
 * classification, with a description, keyed by IdAnagrafica and IdRiga. The agent's OnIsValid
 * requires Valore to be non-blank and unique across the agent's rows.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Anagrafiche
{
    [DataContract]
    public class RigaVisibilitaCatalogo : AbstractUpdatableEntity
    {
        private int mIdAnagrafica;
        [DataMember, Column(Name = "IdAnagrafica")]
        public int IdAnagrafica
        {
            get { return mIdAnagrafica; }
            set
            {
                if (mIdAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IdAnagrafica));
                    mIdAnagrafica = value;
                    RaiseNotifyPropertyChanged(nameof(IdAnagrafica));
                }
            }
        }

        private int mIdRiga;
        [DataMember, Column(Name = "IdRiga")]
        public int IdRiga
        {
            get { return mIdRiga; }
            set
            {
                if (mIdRiga != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IdRiga));
                    mIdRiga = value;
                    RaiseNotifyPropertyChanged(nameof(IdRiga));
                }
            }
        }

        /// <summary>
        /// The setter compares enum values, so reassigning the current classification raises no
        /// notifications.
        /// </summary>
        private TipoClassificazioneArticoli mTipoClassificazioneArticoli;
        [DataMember, Column(Name = "TipoClassificazioneArticoli")]
        public TipoClassificazioneArticoli TipoClassificazioneArticoli
        {
            get { return mTipoClassificazioneArticoli; }
            set
            {
                if (mTipoClassificazioneArticoli != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TipoClassificazioneArticoli));
                    mTipoClassificazioneArticoli = value;
                    RaiseNotifyPropertyChanged(nameof(TipoClassificazioneArticoli));
                }
            }
        }

        private string mValore;
        /// <summary>
        /// Valore is what the agent validation checks. A null, empty or whitespace-only value is
        /// reported by row position, and two rows with the same text, compared case-sensitively,
        /// produce one duplicate error.
        /// </summary>
        [DataMember, Column(Name = "Valore")]
        public string Valore
        {
            get { return mValore; }
            set
            {
                // String != is ordinal, so assigning identical text raises no events, while
                // changing only the letter case does.
                if (mValore != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Valore));
                    mValore = value;
                    RaiseNotifyPropertyChanged(nameof(Valore));
                }
            }
        }

        private string mDescrizione;
        [DataMember, Column(Name = "Descrizione")]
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

    }
}
