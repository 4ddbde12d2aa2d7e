/*
 * Describes one movement-detail record of the requirements analysis as a plain row object. Each of
 * its twenty-two private fields sits behind one public property. That property carries a
 * DataMember attribute, so the value travels under the entity data contract, and a Column
 * attribute, so the temp-table layer can bind it to a named column. Every setter follows the same
 * order: it does nothing when the new value equals the stored one; otherwise it raises the
 * changing notification, stores the value and raises the changed notification. No property reads
 * another, so values can be assigned in any order, and the class checks no range or consistency
 * itself.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Produzione
{
    /// <summary>
    /// Movement detail (lot, serial, location, variants) of a requirement or proposal of the
    /// requirements analysis, held as an item of a temporary table whose columns are those of
    /// ATTDocDettaglioMovimentazione plus the requirement or proposal it belongs to
    /// (IdFabbisognoProposta) and the type of its document.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaFabbisognoAnalisiFabbisogniDettaglio : AbstractTempTableItem
    {
        #region Membri privati

        /// <summary>
        /// None of the fields is initialised here. Until a setter runs, every id and counter reads
        /// 0, every string reads null and every decimal reads 0m. A row that was never filled
        /// therefore looks the same as one explicitly set to those values.
        /// </summary>
        int mIdProposta;

        /// <summary>
        /// Until assigned, this holds the enum member whose underlying value is 0.
        /// </summary>
        TipologiaDocumento mTipoDocumento;

        int mIdDoc;

        int mIdRiga;

        int mNrDettaglio;

        int mNrDettaglioMov;

        /// <summary>
        /// The lot, the serial and the four location coordinates are kept as plain integer ids.
        /// Nothing in this class checks that they refer to existing rows or that they agree with
        /// each other.
        /// </summary>
        int mIdLotto;

        int mIdMatricola;

        int mIdCoordinataX;

        int mIdCoordinataY;

        int mIdCoordinataZ;

        int mIdCoordinataW;

        /// <summary>
        /// The five variant ids are independent slots. Nothing here requires a lower-numbered slot
        /// to be filled before a higher one.
        /// </summary>
        int mIdVariante1;

        int mIdVariante2;

        int mIdVariante3;

        int mIdVariante4;

        int mIdVariante5;

        string mAttributo;

        string mCommessa;

        string mSottoCommessa;

        /// <summary>
        /// The two quantities and the conversion factor are stored exactly as given. No setter
        /// derives QtaDettaglioBase from QtaDettaglio and FattoreConversione, or the reverse. A
        /// caller that changes one of them must set the others itself to keep them consistent.
        /// </summary>
        decimal mQtaDettaglio;

        decimal mQtaDettaglioBase;

        decimal mFattoreConversione;

        #endregion

        #region Proprietà

        /// <summary>
        /// The requirement or proposal the detail belongs to.
        /// </summary>
        [DataMember]
        [Column(Name = "IdFabbisognoProposta")]
        public int IdProposta
        {
            get { return this.mIdProposta; }
            set
            {
                // The equality guard stops a repeated assignment of the same id from raising any
                // notification, so listeners hear only about real changes.
                if (this.mIdProposta != value)
                {
                    // Notifications carry the property name IdProposta, not the column name
                    // IdFabbisognoProposta. Listeners must match on the property name, while
                    // column-based binding uses the Column name.
                    this.RaiseNotifyPropertyChanging("IdProposta");
                    this.mIdProposta = value;
                    this.RaiseNotifyPropertyChanged("IdProposta");
                }
            }
        }

        [DataMember]
        [Column(Name = "TipoDocumento")]
        public TipologiaDocumento TipoDocumento
        {
            get { return this.mTipoDocumento; }
            set
            {
                if (this.mTipoDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoDocumento");
                    this.mTipoDocumento = value;
                    this.RaiseNotifyPropertyChanged("TipoDocumento");
                }
            }
        }

        /// <summary>
        /// IdDoc, IdRiga and NrDettaglio each map to the column of the same name. Together with
        /// TipoDocumento they are kept as separate values and are never combined into one key here.
        /// </summary>
        [DataMember]
        [Column(Name = "IdDoc")]
        public int IdDoc
        {
            get { return this.mIdDoc; }
            set
            {
                if (this.mIdDoc != value)
                {
                    this.RaiseNotifyPropertyChanging("IdDoc");
                    this.mIdDoc = value;
                    this.RaiseNotifyPropertyChanged("IdDoc");
                }
            }
        }

        [DataMember]
        [Column(Name = "IdRiga")]
        public int IdRiga
        {
            get { return this.mIdRiga; }
            set
            {
                if (this.mIdRiga != value)
                {
                    this.RaiseNotifyPropertyChanging("IdRiga");
                    this.mIdRiga = value;
                    this.RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }

        [DataMember]
        [Column(Name = "NrDettaglio")]
        public int NrDettaglio
        {
            get { return this.mNrDettaglio; }
            set
            {
                if (this.mNrDettaglio != value)
                {
                    this.RaiseNotifyPropertyChanging("NrDettaglio");
                    this.mNrDettaglio = value;
                    this.RaiseNotifyPropertyChanged("NrDettaglio");
                }
            }
        }

        /// <summary>
        /// NrDettaglioMov is stored independently of NrDettaglio; this class never ties one to the
        /// other.
        /// </summary>
        [DataMember]
        [Column(Name = "NrDettaglioMov")]
        public int NrDettaglioMov
        {
            get { return this.mNrDettaglioMov; }
            set
            {
                if (this.mNrDettaglioMov != value)
                {
                    this.RaiseNotifyPropertyChanging("NrDettaglioMov");
                    this.mNrDettaglioMov = value;
                    this.RaiseNotifyPropertyChanged("NrDettaglioMov");
                }
            }
        }

        [DataMember]
        [Column(Name = "IdLotto")]
        public int IdLotto
        {
            get { return this.mIdLotto; }
            set
            {
                if (this.mIdLotto != value)
                {
                    this.RaiseNotifyPropertyChanging("IdLotto");
                    this.mIdLotto = value;
                    this.RaiseNotifyPropertyChanged("IdLotto");
                }
            }
        }

        [DataMember]
        [Column(Name = "IdMatricola")]
        public int IdMatricola
        {
            get { return this.mIdMatricola; }
            set
            {
                if (this.mIdMatricola != value)
                {
                    this.RaiseNotifyPropertyChanging("IdMatricola");
                    this.mIdMatricola = value;
                    this.RaiseNotifyPropertyChanged("IdMatricola");
                }
            }
        }

        [DataMember]
        [Column(Name = "IdCoordinataX")]
        public int IdCoordinataX
        {
            get { return this.mIdCoordinataX; }
            set
            {
                if (this.mIdCoordinataX != value)
                {
                    this.RaiseNotifyPropertyChanging("IdCoordinataX");
                    this.mIdCoordinataX = value;
                    this.RaiseNotifyPropertyChanged("IdCoordinataX");
                }
            }
        }

        [DataMember]
        [Column(Name = "IdCoordinataY")]
        public int IdCoordinataY
        {
            get { return this.mIdCoordinataY; }
            set
            {
                if (this.mIdCoordinataY != value)
                {
                    this.RaiseNotifyPropertyChanging("IdCoordinataY");
                    this.mIdCoordinataY = value;
                    this.RaiseNotifyPropertyChanged("IdCoordinataY");
                }
            }
        }

        [DataMember]
        [Column(Name = "IdCoordinataZ")]
        public int IdCoordinataZ
        {
            get { return this.mIdCoordinataZ; }
            set
            {
                if (this.mIdCoordinataZ != value)
                {
                    this.RaiseNotifyPropertyChanging("IdCoordinataZ");
                    this.mIdCoordinataZ = value;
                    this.RaiseNotifyPropertyChanged("IdCoordinataZ");
                }
            }
        }

        [DataMember]
        [Column(Name = "IdCoordinataW")]
        public int IdCoordinataW
        {
            get { return this.mIdCoordinataW; }
            set
            {
                if (this.mIdCoordinataW != value)
                {
                    this.RaiseNotifyPropertyChanging("IdCoordinataW");
                    this.mIdCoordinataW = value;
                    this.RaiseNotifyPropertyChanged("IdCoordinataW");
                }
            }
        }

        [DataMember]
        [Column(Name = "IdVariante1")]
        public int IdVariante1
        {
            get { return this.mIdVariante1; }
            set
            {
                if (this.mIdVariante1 != value)
                {
                    this.RaiseNotifyPropertyChanging("IdVariante1");
                    this.mIdVariante1 = value;
                    this.RaiseNotifyPropertyChanged("IdVariante1");
                }
            }
        }

        [DataMember]
        [Column(Name = "IdVariante2")]
        public int IdVariante2
        {
            get { return this.mIdVariante2; }
            set
            {
                if (this.mIdVariante2 != value)
                {
                    this.RaiseNotifyPropertyChanging("IdVariante2");
                    this.mIdVariante2 = value;
                    this.RaiseNotifyPropertyChanged("IdVariante2");
                }
            }
        }

        [DataMember]
        [Column(Name = "IdVariante3")]
        public int IdVariante3
        {
            get { return this.mIdVariante3; }
            set
            {
                if (this.mIdVariante3 != value)
                {
                    this.RaiseNotifyPropertyChanging("IdVariante3");
                    this.mIdVariante3 = value;
                    this.RaiseNotifyPropertyChanged("IdVariante3");
                }
            }
        }

        [DataMember]
        [Column(Name = "IdVariante4")]
        public int IdVariante4
        {
            get { return this.mIdVariante4; }
            set
            {
                if (this.mIdVariante4 != value)
                {
                    this.RaiseNotifyPropertyChanging("IdVariante4");
                    this.mIdVariante4 = value;
                    this.RaiseNotifyPropertyChanged("IdVariante4");
                }
            }
        }

        [DataMember]
        [Column(Name = "IdVariante5")]
        public int IdVariante5
        {
            get { return this.mIdVariante5; }
            set
            {
                if (this.mIdVariante5 != value)
                {
                    this.RaiseNotifyPropertyChanging("IdVariante5");
                    this.mIdVariante5 = value;
                    this.RaiseNotifyPropertyChanged("IdVariante5");
                }
            }
        }

        /// <summary>
        /// Strings are compared with the string equality operator, which compares contents
        /// ordinally. Assigning an equal string notifies nothing, while switching between null and
        /// an empty string counts as a change and notifies.
        /// </summary>
        [DataMember]
        [Column(Name = "Attributo")]
        public string Attributo
        {
            get { return this.mAttributo; }
            set
            {
                if (this.mAttributo != value)
                {
                    this.RaiseNotifyPropertyChanging("Attributo");
                    this.mAttributo = value;
                    this.RaiseNotifyPropertyChanged("Attributo");
                }
            }
        }

        /// <summary>
        /// This property maps to column CodCommessa, but its notifications carry the name Commessa.
        /// </summary>
        [DataMember]
        [Column(Name = "CodCommessa")]
        public string Commessa
        {
            get { return this.mCommessa; }
            set
            {
                if (this.mCommessa != value)
                {
                    this.RaiseNotifyPropertyChanging("Commessa");
                    this.mCommessa = value;
                    this.RaiseNotifyPropertyChanged("Commessa");
                }
            }
        }

        /// <summary>
        /// Same split as Commessa: the column is CodSottoCommessa and the notification name is
        /// SottoCommessa.
        /// </summary>
        [DataMember]
        [Column(Name = "CodSottoCommessa")]
        public string SottoCommessa
        {
            get { return this.mSottoCommessa; }
            set
            {
                if (this.mSottoCommessa != value)
                {
                    this.RaiseNotifyPropertyChanging("SottoCommessa");
                    this.mSottoCommessa = value;
                    this.RaiseNotifyPropertyChanged("SottoCommessa");
                }
            }
        }

        /// <summary>
        /// Decimal equality compares numeric value, not scale. Setting 1.0m over a stored 1.00m is
        /// therefore treated as no change, and the stored value keeps its two decimal places.
        /// </summary>
        [DataMember]
        [Column(Name = "QtaDettaglio")]
        public decimal QtaDettaglio
        {
            get { return this.mQtaDettaglio; }
            set
            {
                if (this.mQtaDettaglio != value)
                {
                    this.RaiseNotifyPropertyChanging("QtaDettaglio");
                    this.mQtaDettaglio = value;
                    this.RaiseNotifyPropertyChanged("QtaDettaglio");
                }
            }
        }

        [DataMember]
        [Column(Name = "QtaDettaglioBase")]
        public decimal QtaDettaglioBase
        {
            get { return this.mQtaDettaglioBase; }
            set
            {
                if (this.mQtaDettaglioBase != value)
                {
                    this.RaiseNotifyPropertyChanging("QtaDettaglioBase");
                    this.mQtaDettaglioBase = value;
                    this.RaiseNotifyPropertyChanged("QtaDettaglioBase");
                }
            }
        }

        /// <summary>
        /// The factor is stored as given even when it is 0; nothing in this class divides by it.
        /// </summary>
        [DataMember]
        [Column(Name = "FattoreConversione")]
        public decimal FattoreConversione
        {
            get { return this.mFattoreConversione; }
            set
            {
                if (this.mFattoreConversione != value)
                {
                    this.RaiseNotifyPropertyChanging("FattoreConversione");
                    this.mFattoreConversione = value;
                    this.RaiseNotifyPropertyChanged("FattoreConversione");
                }
            }
        }

        #endregion
    }
}
