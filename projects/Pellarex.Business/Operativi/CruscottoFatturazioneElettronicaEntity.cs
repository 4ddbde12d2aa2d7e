/*
 * Holds the state of a view entity that is exchanged through data contract serialization. It
 * carries filter values for a refresh (an anagrafica id, a document type and two date ranges),
 * result holders (a list of RigaFileXML rows and a paged set of received-document rows), and codes
 * and flags kept alongside them. Every property backed by a private field follows one pattern: the
 * setter compares the new value with the stored one and, only if they differ, raises the changing
 * notification, stores the value, then raises the changed notification, through members inherited
 * from AbstractActionViewEntity. Six properties are declared as data parameters of the Refresh
 * group, and validation adds no messages of its own.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Schema;
using Pellarex.Common;
using Pellarex.EstroAF;
#endregion

namespace Pellarex.Operativi
{
    /// <summary>
    /// Only members marked with DataMember are serialized; every public property here has it and no
    /// private field does, so field values travel only through their properties.
    /// </summary>
    [DataContract]
    public class CruscottoFatturazioneElettronicaEntity : AbstractActionViewEntity
    {
        private const int LUNGHEZZA_CAMPO = 10;

        /// <summary>
        /// Backing fields for the notifying properties; set them through the properties, because
        /// writing a field directly raises no notification.
        /// </summary>
        private List<RigaFileXML> mListaFileXML;
        private int mIdAnagrafica;
        private string mTipoDocumento;
        private DateTime mDataDocumentoDa;
        private DateTime mDataDocumentoA;
        private DateTime mDataRicezioneDa;
        private DateTime mDataRicezioneA;
        private bool mAssegnaContropartite;
        private string mCodiceProprietaFatture;
        private string mCodiceProprietaNote;
        private AbstractPagedData mRigheDocumentiRicevuti;
        private string mCodProprietaPNDocumento;
        private bool mForzaScalataProprieta;

        /// <summary>
        /// Adds nothing to messageList, so this override reports no failure for any value,
        /// including an IdAnagrafica of 0 or a null TipoDocumento.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            /*
             * Gli unici controlli di integrità previsti:
             * 
             * - non c'è il controllo che DataDocumentoDa>DataDocumentoA;
             * 
             * - non c'è il controllo che DataRicezioneDa>DataRicezioneA;
             * 
             * - non va controllato che l'anagrafica inserita sia ancora valida a fronte delle operazioni utente.
             */
        }

        #region Properties

        [DataMember]
        public List<RigaFileXML> ListaFileXML
        {
            get
            {
                return mListaFileXML;
            }
            set
            {
                // Reference comparison, since List<T> does not override equality: assigning the
                // same instance again raises nothing, and adding or removing items inside the list
                // never raises ListaFileXML notifications.
                if (mListaFileXML != value)
                {
                    // Changing is raised while the old value is still stored and changed only
                    // after assignment; new properties should keep this order.
                    RaiseNotifyPropertyChanging("ListaFileXML");
                    mListaFileXML = value;
                    RaiseNotifyPropertyChanged("ListaFileXML");
                }
            }
        }

        /// <summary>
        /// One of the six Refresh parameters, together with TipoDocumento and the four date bounds;
        /// Column maps it to IdAnagrafica.
        /// </summary>
        [DataMember]
        [DataParameterAttribute(Group = "Refresh", Name = "IdAnagrafica")]
        [Column(Name = "IdAnagrafica")]
        public int IdAnagrafica
        {
            get
            {
                return mIdAnagrafica;
            }
            set
            {
                if (mIdAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("IdAnagrafica");
                    mIdAnagrafica = value;
                    RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        [DataMember]
        [DataParameterAttribute(Group = "Refresh", Name = "TipoDocumento")]
        [Column(Name = "TipoDocumento")]
        public string TipoDocumento
        {
            get
            {
                return mTipoDocumento;
            }
            set
            {
                // String inequality compares by value and is case-sensitive, so "FT" replacing
                // "ft" raises notifications, and null versus an empty string also counts as a
                // change.
                if (mTipoDocumento != value)
                {
                    RaiseNotifyPropertyChanging("TipoDocumento");
                    mTipoDocumento = value;
                    RaiseNotifyPropertyChanged("TipoDocumento");
                }
            }
        }

        /// <summary>
        /// Only this lower bound has a Column attribute, and its name is DataDocumento rather than
        /// the property name; the upper bound and both reception bounds carry none.
        /// </summary>
        [DataMember]
        [DataParameterAttribute(Group = "Refresh", Name = "DataDocumentoDa")]
        [Column(Name = "DataDocumento")]
        [DynamicDate(DefaultValue = DynamicDateValues.None)]
        public DateTime DataDocumentoDa
        {
            get
            {
                return mDataDocumentoDa;
            }
            set
            {
                // DateTime equality compares ticks only, so a value that differs just in Kind
                // (local versus UTC with the same ticks) is treated as unchanged and raises
                // nothing.
                if (mDataDocumentoDa != value)
                {
                    RaiseNotifyPropertyChanging("DataDocumentoDa");
                    mDataDocumentoDa = value;
                    RaiseNotifyPropertyChanged("DataDocumentoDa");
                }
            }
        }

        [DataMember]
        [DataParameterAttribute(Group = "Refresh", Name = "DataDocumentoA")]
        [DynamicDate(DefaultValue = DynamicDateValues.None)]
        public DateTime DataDocumentoA
        {
            get
            {
                return mDataDocumentoA;
            }
            set
            {
                if (mDataDocumentoA != value)
                {
                    RaiseNotifyPropertyChanging("DataDocumentoA");
                    mDataDocumentoA = value;
                    RaiseNotifyPropertyChanged("DataDocumentoA");
                }
            }
        }

        /// <summary>
        /// The reception range is independent of the document range; a bound never set stays at
        /// DateTime.MinValue.
        /// </summary>
        [DataMember]
        [DataParameterAttribute(Group = "Refresh", Name = "DataRicezioneDa")]
        [DynamicDate(DefaultValue = DynamicDateValues.None)]
        public DateTime DataRicezioneDa
        {
            get
            {
                return mDataRicezioneDa;
            }
            set
            {
                if (mDataRicezioneDa != value)
                {
                    RaiseNotifyPropertyChanging("DataRicezioneDa");
                    mDataRicezioneDa = value;
                    RaiseNotifyPropertyChanged("DataRicezioneDa");
                }
            }
        }

        [DataMember]
        [DataParameterAttribute(Group = "Refresh", Name = "DataRicezioneA")]
        [DynamicDate(DefaultValue = DynamicDateValues.None)]
        public DateTime DataRicezioneA
        {
            get
            {
                return mDataRicezioneA;
            }
            set
            {
                if (mDataRicezioneA != value)
                {
                    RaiseNotifyPropertyChanging("DataRicezioneA");
                    mDataRicezioneA = value;
                    RaiseNotifyPropertyChanged("DataRicezioneA");
                }
            }
        }

        /// <summary>
        /// An option flag with no Refresh group or Column attribute, so it notifies on change but
        /// is not declared as a refresh parameter.
        /// </summary>
        [DataMember]
        public bool AssegnaContropartite
        {
            get
            {
                return mAssegnaContropartite;
            }
            set
            {
                if (mAssegnaContropartite != value)
                {
                    RaiseNotifyPropertyChanging("AssegnaContropartite");
                    mAssegnaContropartite = value;
                    RaiseNotifyPropertyChanged("AssegnaContropartite");
                }
            }
        }

        [DataMember]
        public String CodiceProprietaFatture
        {
            get
            {
                return mCodiceProprietaFatture;
            }
            set
            {
                if (mCodiceProprietaFatture != value)
                {
                    RaiseNotifyPropertyChanging("CodiceProprietaFatture");
                    mCodiceProprietaFatture = value;
                    RaiseNotifyPropertyChanged("CodiceProprietaFatture");
                }
            }
        }

        [DataMember]
        public String CodiceProprietaNote
        {
            get
            {
                return mCodiceProprietaNote;
            }
            set
            {
                if (mCodiceProprietaNote != value)
                {
                    RaiseNotifyPropertyChanging("CodiceProprietaNote");
                    mCodiceProprietaNote = value;
                    RaiseNotifyPropertyChanged("CodiceProprietaNote");
                }
            }
        }

        /// <summary>
        /// Holder for the received-document rows; replacing it raises the same pair of
        /// notifications as ListaFileXML.
        /// </summary>
        [DataMember]
        public AbstractPagedData RigheDocumentiRicevuti
        {
            get
            {
                return mRigheDocumentiRicevuti;
            }
            set
            {
                if (mRigheDocumentiRicevuti != value)
                {
                    RaiseNotifyPropertyChanging("RigheDocumentiRicevuti");
                    mRigheDocumentiRicevuti = value;
                    RaiseNotifyPropertyChanged("RigheDocumentiRicevuti");
                }
            }
        }

        /// <summary>
        /// The auto-properties from here through ProprietaPrimaNota raise no change notifications,
        /// so a listener bound to them is not told when they are set.
        /// </summary>
        [DataMember]
        public int IdFileImportato { get; set; }

        [DataMember]
        public XmlFatturazioneElettronicaAnagrafica XmlFatturazioneElettronicaAnagrafica { get; set; }

        [DataMember]
        public XmlFatturazioneElettronicaAllegati XmlFatturazioneElettronicaAllegati { get; set; }

        [DataMember]
        public ProprietaDocumentoContabile ProprietaPrimaNota { get; set; }

        /// <summary>
        /// Notifying string code, compared by value like the other code properties.
        /// </summary>
        [DataMember]
        public String CodProprietaPNDocumento
        {
            get
            {
                return mCodProprietaPNDocumento;
            }
            set
            {
                if (mCodProprietaPNDocumento != value)
                {
                    RaiseNotifyPropertyChanging("CodProprietaPNDocumento");
                    mCodProprietaPNDocumento = value;
                    RaiseNotifyPropertyChanged("CodProprietaPNDocumento");
                }
            }
        }

        /// <summary>
        /// A flag with the same notifying pattern, and not part of the Refresh group.
        /// </summary>
        [DataMember]
        public bool ForzaScalataProprieta
        {
            get
            {
                return mForzaScalataProprieta;
            }
            set
            {
                if (mForzaScalataProprieta != value)
                {
                    RaiseNotifyPropertyChanging("ForzaScalataProprieta");
                    mForzaScalataProprieta = value;
                    RaiseNotifyPropertyChanged("ForzaScalataProprieta");
                }
            }
        }

        #endregion Properties
    }
}
