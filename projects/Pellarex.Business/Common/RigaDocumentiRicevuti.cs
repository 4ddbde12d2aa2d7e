/*
 * Holds the values of one received document as a temp-table row. Every property is a DataMember
 * with a Column mapping and follows one pattern. The setter compares the new value with the
 * backing field. Only when they differ does it call RaiseNotifyPropertyChanging, assign the field
 * and then call RaiseNotifyPropertyChanged, passing the property name as a literal string. A
 * listener that reads the property during the changing notification therefore still sees the old
 * value, and during the changed notification sees the new one.
 */
using System;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
    /// <summary>
    /// The DataContract namespace becomes part of the serialized element names, so changing it
    /// stops data written under the old namespace from being read into this type.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaDocumentiRicevuti : AbstractTempTableItem
    {
        #region Accessors
        /// <summary>
        /// Int fields start at 0, so an IdFile that was never assigned reads 0, and assigning 0 to
        /// a fresh row raises no notification.
        /// </summary>
        private int mIdFile;
        [DataMember]
        [Column(Name="IdFile")]
        public int IdFile
        {
            get { return mIdFile; }
            set
            {
                if (mIdFile != value)
                {
                    // The string must match the property name exactly; if the property is renamed
                    // and this literal is not, notifications report a name that no longer exists.
                    this.RaiseNotifyPropertyChanging("IdFile");
                    mIdFile = value;
                    this.RaiseNotifyPropertyChanged("IdFile");
                }
            }
        }

        private int mIdAnagrafica;
        [DataMember]
        [Column(Name="IdAnagrafica")]
        public int IdAnagrafica
        {
            get { return mIdAnagrafica; }
            set
            {
                if (mIdAnagrafica != value)
                {
                    this.RaiseNotifyPropertyChanging("IdAnagrafica");
                    mIdAnagrafica = value;
                    this.RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        private string mRagioneSociale;
        [DataMember]
        [Column(Name="RagioneSociale")]
        public string RagioneSociale
        {
            get { return mRagioneSociale; }
            set
            {
                // String != compares ordinally and case-sensitively, so changing "abc" to "ABC"
                // notifies. Null and an empty string also count as different values, so switching
                // between them notifies too.
                if (mRagioneSociale != value)
                {
                    this.RaiseNotifyPropertyChanging("RagioneSociale");
                    mRagioneSociale = value;
                    this.RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }

        /// <summary>
        /// DateTime equality compares only ticks and ignores Kind. Assigning the same instant with
        /// a different Kind, for example a Local value over an Unspecified one, is therefore
        /// treated as no change: the field keeps the old Kind and nothing is raised.
        /// </summary>
        private DateTime mDataRicezione;
        /// <summary>
        /// DefaultValue is default(DynamicDateValues), which is that enum's zero value, whichever
        /// member that is.
        /// </summary>
        [DataMember]
        [Column(Name="DataRicezione")]
        [DynamicDate(DefaultValue = default(DynamicDateValues))]
        public DateTime DataRicezione
        {
            get { return mDataRicezione; }
            set
            {
                if (mDataRicezione != value)
                {
                    this.RaiseNotifyPropertyChanging("DataRicezione");
                    mDataRicezione = value;
                    this.RaiseNotifyPropertyChanged("DataRicezione");
                }
            }
        }

        private DateTime mDataDocumento;
        /// <summary>
        /// DataDocumento carries the same DynamicDate default and the same Kind-insensitive
        /// comparison as DataRicezione.
        /// </summary>
        [DataMember]
        [Column(Name="DataDocumento")]
        [DynamicDate(DefaultValue = default(DynamicDateValues))]
        public DateTime DataDocumento
        {
            get { return mDataDocumento; }
            set
            {
                if (mDataDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("DataDocumento");
                    mDataDocumento = value;
                    this.RaiseNotifyPropertyChanged("DataDocumento");
                }
            }
        }

        /// <summary>
        /// Held as a string, so leading zeros and non-digit characters are kept, and "007" and "7"
        /// count as different values.
        /// </summary>
        private string mNumeroDocumento;
        [DataMember]
        [Column(Name="NumeroDocumento")]
        public string NumeroDocumento
        {
            get { return mNumeroDocumento; }
            set
            {
                if (mNumeroDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("NumeroDocumento");
                    mNumeroDocumento = value;
                    this.RaiseNotifyPropertyChanged("NumeroDocumento");
                }
            }
        }

        /// <summary>
        /// Decimal equality ignores scale. With 10.5 stored, assigning 10.50 compares equal, so the
        /// field keeps 10.5 and no notification is raised.
        /// </summary>
        private decimal mTotaleDocumento;
        /// <summary>
        /// The property TotaleDocumento maps to the column TotDocumento; notifications carry the
        /// property name, not the column name.
        /// </summary>
        [DataMember]
        [Column(Name="TotDocumento")]
        public decimal TotaleDocumento
        {
            get { return mTotaleDocumento; }
            set
            {
                if (mTotaleDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("TotaleDocumento");
                    mTotaleDocumento = value;
                    this.RaiseNotifyPropertyChanged("TotaleDocumento");
                }
            }
        }

        private string mTipoDocumento;
        /// <summary>
        /// TipoDocumento and DescrizioneTipoDocumento are stored independently; setting one never
        /// updates the other.
        /// </summary>
        [DataMember]
        [Column(Name="TipoDocumento")]
        public string TipoDocumento
        {
            get { return mTipoDocumento; }
            set
            {
                if (mTipoDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoDocumento");
                    mTipoDocumento = value;
                    this.RaiseNotifyPropertyChanged("TipoDocumento");
                }
            }
        }

        private string mDescrizioneTipoDocumento;
        [DataMember]
        [Column(Name="DescrizioneTipoDocumento")]
        public string DescrizioneTipoDocumento
        {
            get { return mDescrizioneTipoDocumento; }
            set
            {
                if (mDescrizioneTipoDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("DescrizioneTipoDocumento");
                    mDescrizioneTipoDocumento = value;
                    this.RaiseNotifyPropertyChanged("DescrizioneTipoDocumento");
                }
            }
        }

        private string mNomeFile;
        /// <summary>
        /// NomeFile and NomeFileAttachment are separate fields; neither setter touches the other.
        /// </summary>
        [DataMember]
        [Column(Name="NomeFile")]
        public string NomeFile
        {
            get { return mNomeFile; }
            set
            {
                if (mNomeFile != value)
                {
                    this.RaiseNotifyPropertyChanging("NomeFile");
                    mNomeFile = value;
                    this.RaiseNotifyPropertyChanged("NomeFile");
                }
            }
        }

        private bool mAllegatoPresente;
        /// <summary>
        /// AllegatoPresente is a flag of its own; setting Attachment or NomeFileAttachment does not
        /// change it, so callers must keep it consistent themselves.
        /// </summary>
        [DataMember]
        [Column(Name="AllegatoPresente")]
        public bool AllegatoPresente
        {
            get { return mAllegatoPresente; }
            set
            {
                if (mAllegatoPresente != value)
                {
                    this.RaiseNotifyPropertyChanging("AllegatoPresente");
                    mAllegatoPresente = value;
                    this.RaiseNotifyPropertyChanged("AllegatoPresente");
                }
            }
        }

        private string mAttachment;
        [DataMember]
        [Column(Name="Attachment")]
        public string Attachment
        {
            get { return mAttachment; }
            set
            {
                if (mAttachment != value)
                {
                    this.RaiseNotifyPropertyChanging("Attachment");
                    mAttachment = value;
                    this.RaiseNotifyPropertyChanged("Attachment");
                }
            }
        }

        private string mNomeFileAttachment;
        [DataMember]
        [Column(Name="NomeFileAttachment")]
        public string NomeFileAttachment
        {
            get { return mNomeFileAttachment; }
            set
            {
                if (mNomeFileAttachment != value)
                {
                    this.RaiseNotifyPropertyChanging("NomeFileAttachment");
                    mNomeFileAttachment = value;
                    this.RaiseNotifyPropertyChanged("NomeFileAttachment");
                }
            }
        }

        private string mPartitaIva;
        /// <summary>
        /// The setter stores PartitaIva exactly as given, without any format or length check.
        /// </summary>
        [DataMember]
        [Column(Name="PartitaIva")]
        public string PartitaIva
        {
            get { return mPartitaIva; }
            set
            {
                if (mPartitaIva != value)
                {
                    this.RaiseNotifyPropertyChanging("PartitaIva");
                    mPartitaIva = value;
                    this.RaiseNotifyPropertyChanged("PartitaIva");
                }
            }
        }

        private bool mFornitoreAssente;
        /// <summary>
        /// FornitoreAssente is not derived from IdAnagrafica or any other field here; it changes
        /// only when it is assigned directly.
        /// </summary>
        [DataMember]
        [Column(Name="FornitoreAssente")]
        public bool FornitoreAssente
        {
            get { return mFornitoreAssente; }
            set
            {
                if (mFornitoreAssente != value)
                {
                    this.RaiseNotifyPropertyChanging("FornitoreAssente");
                    mFornitoreAssente = value;
                    this.RaiseNotifyPropertyChanged("FornitoreAssente");
                }
            }
        }
	
        private string mContenuto;
        /// <summary>
        /// Contenuto accepts any string, including null, and the setter places no limit on its
        /// length.
        /// </summary>
        [DataMember]
        [Column(Name="Contenuto")]
        public string Contenuto
        {
            get { return mContenuto; }
            set
            {
                if (mContenuto != value)
                {
                    this.RaiseNotifyPropertyChanging("Contenuto");
                    mContenuto = value;
                    this.RaiseNotifyPropertyChanged("Contenuto");
                }
            }
        }

        #endregion
    }
}
