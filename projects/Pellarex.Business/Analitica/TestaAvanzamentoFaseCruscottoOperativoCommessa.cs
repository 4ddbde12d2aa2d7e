/*
 * Holds the header of a production feedback record: the feedback id, the IdMovCommessa link, the
 * registration date and the cause, centre, machine and worker codes. Every property is exposed to
 * data-contract serialization and tagged with a column name. Each setter writes its field only
 * when the new value differs, placing that write between RaiseNotifyPropertyChanging and
 * RaiseNotifyPropertyChanged, both passed the property name.
 */
namespace Pellarex.Analitica
{
	using System;
	using System.CodeDom.Compiler;
	using System.Runtime.Serialization;
	
    /// <summary>
    /// Classe contenente la testata del feedback di produzione
    /// </summary>
    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    public class TestaAvanzamentoFaseCruscottoOperativoCommessa : EstroAF.AbstractTempTableItem
    {
        /// <summary>
        /// Exposed as IdDoc but tagged with column IdFeedback. The notification literal stays
        /// IdDoc, so the column and property names differ for this field.
        /// </summary>
        private int mIdDoc;
        private int mIdMovCommessa;
        /// <summary>
        /// Until assigned, mDataRegistrazione is DateTime.MinValue and the four code strings are
        /// null.
        /// </summary>
        private DateTime mDataRegistrazione;
        private string mCodCausale;
        private string mCodCentro;
        private string mCodMacchina;
        private string mCodOperaio;
        /// <summary>
        /// IdFeedback
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "IdFeedback")]
        public int IdDoc
        {
            get
            {
                return mIdDoc;
            }
            set
            {
                if ((mIdDoc != value))
                {
                    RaiseNotifyPropertyChanging("IdDoc");
                    mIdDoc = value;
                    RaiseNotifyPropertyChanged("IdDoc");
                }
            }

        }
        /// <summary>
        /// IdMovi di commessa
        /// </summary>
        [DataMember] 
        [EstroAF.Column(Name = "IdMovCommessa")]
        public int IdMovCommessa
        {
            get
            {
                return mIdMovCommessa;
            }
            set
            {
                if ((mIdMovCommessa != value))
                {
                    RaiseNotifyPropertyChanging("IdMovCommessa");
                    mIdMovCommessa = value;
                    RaiseNotifyPropertyChanged("IdMovCommessa");
                }
            }

        }
        /// <summary>
        /// Data registrazione
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "DataReg")]
        public DateTime DataRegistrazione
        {
            get
            {
                return mDataRegistrazione;
            }
            set
            {
                // DateTime != compares ticks only. Assigning the same instant with a different
                // Kind (Local versus Utc) counts as no change, and the previously stored Kind is
                // kept.
                if ((mDataRegistrazione != value))
                {
                    RaiseNotifyPropertyChanging("DataRegistrazione");
                    mDataRegistrazione = value;
                    RaiseNotifyPropertyChanged("DataRegistrazione");
                }
            }

        }
        /// <summary>
        /// Codice causale
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "CodCausale")]
        public string CodCausale
        {
            get
            {
                return mCodCausale;
            }
            set
            {
                // Comparison is by string content. Writing the same code text again raises
                // nothing, but replacing null with an empty string does.
                if (mCodCausale != value)
                {
                    // Changing is raised before the write, so a synchronous handler reading
                    // CodCausale still sees the previous code.
                    RaiseNotifyPropertyChanging("CodCausale");
                    mCodCausale = value;
                    RaiseNotifyPropertyChanged("CodCausale");
                }
            }
        }
        /// <summary>
        /// Codice centro di lavoro
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "CodCentro")]
        public string CodCentro
        {
            get
            {
                return mCodCentro;
            }
            set
            {
                if ((mCodCentro != value))
                {
                    RaiseNotifyPropertyChanging("CodCentro");
                    mCodCentro = value;
                    RaiseNotifyPropertyChanged("CodCentro");
                }
            }
        }
        /// <summary>
        /// Codice macchina
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "CodMacchina")]
        public string CodMacchina
        {
            get
            {
                return mCodMacchina;
            }
            set
            {
                if ((mCodMacchina != value))
                {
                    RaiseNotifyPropertyChanging("CodMacchina");
                    mCodMacchina = value;
                    RaiseNotifyPropertyChanged("CodMacchina");
                }
            }
        }
        /// <summary>
        /// Codice operaio
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "CodOperaio")]
        public string CodOperaio
        {
            get
            {
                return mCodOperaio;
            }
            set
            {
                // No setter here trims, validates or cross-checks the codes. Whatever string
                // arrives, including null, is stored.
                if ((mCodOperaio != value))
                {
                    RaiseNotifyPropertyChanging("CodOperaio");
                    mCodOperaio = value;
                    RaiseNotifyPropertyChanged("CodOperaio");
                }
            }
        } 
    }
}
