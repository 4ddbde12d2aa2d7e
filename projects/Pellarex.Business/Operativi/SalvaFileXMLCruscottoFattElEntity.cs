/*
 * Defines a serializable modal entity that carries a list of RigaFileXML entries, each a file name
 * with its XML content. It also holds the folder path to save them to and a SalvataggioEffettuato
 * flag. All three properties are field-backed and call RaiseNotifyPropertyChanging and
 * RaiseNotifyPropertyChanged only when the assigned value differs from the stored one.
 */
using Pellarex.EstroAF;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pellarex.Operativi
{
    [DataContract]
    public class SalvaFileXMLCruscottoFattElEntity : AbstractModalEntity
    {
        #region Dichiarazioni

        private List<RigaFileXML> mListaFileXML;
        private string mPercorsoSalvataggioFile;
        private bool mSalvataggioEffettuato;
        #endregion Dichiarazioni

        #region Metodi

        /// <summary>
        /// Adds nothing to messageList, so this class itself reports no validation message.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }
        #endregion Metodi

        #region Proprietà
        /// <summary>
        /// Lista di file da salvare
        /// </summary>
        [DataMember]
        public List<RigaFileXML> ListaFileXML
        {
            get { return this.mListaFileXML; }
            set
            {
                // ListaFileXML starts null. List<T> has no equality operator of its own, so !=
                // compares references, and adding files to the same list raises no notification.
                if (this.mListaFileXML != value)
                {
                    this.RaiseNotifyPropertyChanging("ListaFileXML");
                    this.mListaFileXML = value;
                    this.RaiseNotifyPropertyChanged("ListaFileXML");
                }
            }
        }
        /// <summary>
        /// Percorso di salvataggio dei file
        /// </summary>
        [DataMember]
        [Required]
        public string PercorsoSalvataggioFile
        {
            get { return this.mPercorsoSalvataggioFile; }
            set
            {
                if (this.mPercorsoSalvataggioFile != value)
                {
                    this.RaiseNotifyPropertyChanging("PercorsoSalvataggioFile");
                    this.mPercorsoSalvataggioFile = value;
                    this.RaiseNotifyPropertyChanged("PercorsoSalvataggioFile");
                }
            }
        }
        /// <summary>
        /// Evidenzia l'avvenuto salvataggio
        /// </summary>
        [DataMember]
        public bool SalvataggioEffettuato
        {
            get { return this.mSalvataggioEffettuato; }
            set
            {
                // Starts false; setting it to true twice in a row notifies only once.
                if (this.mSalvataggioEffettuato != value)
                {
                    this.RaiseNotifyPropertyChanging("SalvataggioEffettuato");
                    this.mSalvataggioEffettuato = value;
                    this.RaiseNotifyPropertyChanged("SalvataggioEffettuato");
                }
            }
        }
        #endregion Proprietà
    }
}
