/*
 * Carries the settings for exporting an Excel template: the column layout, a list of compilation
 * notes and the target file path. Only the path raises change notifications. The other two are
 * plain auto-properties that start as empty objects rather than null.
 */
using Pellarex.EstroAF;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
namespace Pellarex.Common
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class EsportazioneTemplateXlsEntity : AbstractModalEntity
    {

        #region [Properties]

        private String mPercorsoNomeFile;
        [DataMember]
        public ColonneDaEsportarePerTemplate ColonneDaEsportarePerTemplate { get; set; } = new ColonneDaEsportarePerTemplate();

        [DataMember]
        public List<string> NoteCompilazioneExcel { get; set; } = new List<string>();

        /// <summary>
        /// Carries the Required attribute. The setter raises no notification when the new path
        /// equals the current one.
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
