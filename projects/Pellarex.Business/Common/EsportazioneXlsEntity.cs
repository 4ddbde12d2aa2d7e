/*
 * Holds the sheet name and file path for an Excel export. Each is stored in a private field whose
 * setter raises changing and changed notifications around the assignment. Assigning an equal
 * string changes nothing and raises no event, because string comparison is by value.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;
namespace Pellarex.Common
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class EsportazioneXlsEntity : AbstractModalEntity
    {

        #region [Properties]

        private String mNomeSchedaXls;

        [DataMember]
        public String NomeSchedaXls
        {
            get { return mNomeSchedaXls; }
            set
            {
                if (mNomeSchedaXls != value)
                {
                    RaiseNotifyPropertyChanging("NomeSchedaXls");
                    mNomeSchedaXls = value;
                    RaiseNotifyPropertyChanged("NomeSchedaXls");
                }
            }
        }

        private String mPercorsoNomeFile;
        /// <summary>
        /// Only the path carries the Required attribute, so the sheet name may stay null.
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


        #endregion

    }
}
