/*
 * Language row holding a language code and its short, extended and code descriptions. Each setter
 * notifies only when the value actually changes, raising the changing event before assigning and
 * the changed event after.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Anagrafiche
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaLingueBase : AbstractUpdatableEntity
    {
        private string mLingua;
        /// <summary>
        /// Column names differ from property names: Lingua is read from CodLingua,
        /// DescrizioneEstesa from Descrizione and DescrizioneBreve from DescrizioneLingua.
        /// </summary>
        [DataMember, Column(Name = "CodLingua")]
        public string Lingua
        {
            get { return mLingua; }
            set
            {
                if (mLingua != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Lingua));
                    mLingua = value;
                    RaiseNotifyPropertyChanged(nameof(Lingua));
                }
            }
        }

        private string mDescrizioneEstesa;
        /// <summary>
        /// IgnorePropertyInXML keeps this description out of XML output, while it stays a data
        /// member and a mapped column.
        /// </summary>
        [DataMember, Column(Name = "Descrizione"), IgnorePropertyInXML]
        public string DescrizioneEstesa
        {
            get { return mDescrizioneEstesa; }
            set
            {
                if (mDescrizioneEstesa != value)
                {
                    RaiseNotifyPropertyChanging(nameof(DescrizioneEstesa));
                    mDescrizioneEstesa = value;
                    RaiseNotifyPropertyChanged(nameof(DescrizioneEstesa));
                }
            }
        }

        private string mDescrizioneCodLingua;
        [DataMember, Column(Name = "DescrizioneCodLingua")]
        public string DescrizioneCodLingua
        {
            get { return mDescrizioneCodLingua; }
            set
            {
                if (mDescrizioneCodLingua != value)
                {
                    RaiseNotifyPropertyChanging(nameof(DescrizioneCodLingua));
                    mDescrizioneCodLingua = value;
                    RaiseNotifyPropertyChanged(nameof(DescrizioneCodLingua));
                }
            }
        }

        private string mDescrizioneBreve;
        [DataMember, Column(Name= "DescrizioneLingua")]
        public string DescrizioneBreve
        {
            get { return mDescrizioneBreve; }
            set
            {
                if (mDescrizioneBreve != value)
                {
                    RaiseNotifyPropertyChanging(nameof(DescrizioneBreve));
                    mDescrizioneBreve = value;
                    // The changed event uses a string literal rather than nameof, so renaming the
                    // property does not update it.
                    RaiseNotifyPropertyChanged("DescrizioneBreve");
                }
            }
        }
    }
}
