/*
 * Holds a file chosen for importing notes: its path, its text content and its extension. Every
 * property keeps its value in a private field and raises changing then changed notifications only
 * when the new value differs, so repeated assignments of the same string are silent. The empty
 * constructor leaves all three fields null.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class ImportazioneNoteFileEntity : AbstractModalEntity
    {
        private String mPercorsoNomeFile;
        private String mTestoFile;
        private String mEstensione;

        /// <summary>
        /// Only the path carries the Required attribute. The text and extension may remain null.
        /// </summary>
        [DataMember, Required]
        public String PercorsoNomeFile
        {
            get { return mPercorsoNomeFile; }
            set
            {
                if (mPercorsoNomeFile != value)
                {
                    RaiseNotifyPropertyChanging("PercorsoNomeFile");
                    mPercorsoNomeFile = value;
                    RaiseNotifyPropertyChanged("PercorsoNomeFile");
                }
            }
        }

        [DataMember]
        public String TestoFile
        {
            get { return mTestoFile; }
            set
            {
                if (mTestoFile != value)
                {
                    // The string passed to each notification must match the property name, so
                    // renaming a property means updating these literals too.
                    RaiseNotifyPropertyChanging("TestoFile");
                    mTestoFile = value;
                    RaiseNotifyPropertyChanged("TestoFile");
                }
            }
        }

        [DataMember]
        public String Estensione {
            get { return mEstensione; }
            set
            {
                if (mEstensione != value)
                {
                    RaiseNotifyPropertyChanging("Estensione");
                    mEstensione = value;
                    RaiseNotifyPropertyChanged("Estensione");
                }
            }
        }

        public ImportazioneNoteFileEntity()
        {            
        }
    }
}
