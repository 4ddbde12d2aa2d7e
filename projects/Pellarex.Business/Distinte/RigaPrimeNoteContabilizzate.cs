/*
 * Describes one temp-table row for a prima nota, holding its registration, document and competence
 * dates, a comment, a reference, IdPrimaNota and the document type. Every property follows the
 * same notifying setter pattern: only when the value differs, it raises changing before the store
 * and changed after it. Each property maps to a column of the same name.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Distinte
{
    /// <summary>
    /// The notification methods the setters call come from AbstractTempTableItem or its base types.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaPrimeNoteContabilizzate : AbstractTempTableItem
    {
        [DataMember]
        [Column(Name = "DataRegistrazione")]
        public DateTime DataRegistrazione {
            get { return mDataRegistrazione; }
            set {
                if (mDataRegistrazione != value) {
                    RaiseNotifyPropertyChanging("DataRegistrazione");
                    mDataRegistrazione = value;
                    RaiseNotifyPropertyChanged("DataRegistrazione");
                }
            }
        }
        [DataMember]
        [Column(Name = "DataDocumento")]
        public DateTime DataDocumento {
            get { return mDataDocumento; }
            set {
                if (mDataDocumento != value) {
                    RaiseNotifyPropertyChanging("DataDocumento");
                    mDataDocumento = value;
                    RaiseNotifyPropertyChanged("DataDocumento");
                }
            }
        }
        /// <summary>
        /// DataCompetenza is kept apart from DataRegistrazione and DataDocumento; nothing here
        /// relates the three dates to one another.
        /// </summary>
        [DataMember]
        [Column(Name="DataCompetenza")]
        public DateTime DataCompetenza {
            get { return mDataCompetenza; }
            set {
                if (mDataCompetenza != value) {
                    RaiseNotifyPropertyChanging("DataCompetenza");
                    mDataCompetenza = value;
                    RaiseNotifyPropertyChanged("DataCompetenza");
                }
            }
        }
        /// <summary>
        /// Strings compare by content, so setting an equal text again raises no notification.
        /// </summary>
        [DataMember]
        [Column(Name="Commento")]
        public string Commento {
            get { return mCommento; }
            set {
                if (mCommento != value) {
                    RaiseNotifyPropertyChanging("Commento");
                    mCommento = value;
                    RaiseNotifyPropertyChanged("Commento");
                }
            }
        }
        [DataMember]
        [Column(Name="Riferimento")]
        public string Riferimento {
            get { return mRiferimento; }
            set {
                if (mRiferimento != value) {
                    RaiseNotifyPropertyChanging("Riferimento");
                    mRiferimento = value;
                    RaiseNotifyPropertyChanged("Riferimento");
                }
            }
        }
        /// <summary>
        /// Holds the prima nota identifier as an int; a row that was never assigned one reads 0.
        /// </summary>
        [DataMember]
        [Column(Name="IdPrimaNota")]
        public int IdPrimaNota {
            get { return mIdPrimaNota; }
            set {
                if (mIdPrimaNota != value) {
                    RaiseNotifyPropertyChanging("IdPrimaNota");
                    mIdPrimaNota = value;
                    RaiseNotifyPropertyChanged("IdPrimaNota");
                }
            }
        }
        /// <summary>
        /// Settable per row, unlike the fixed TipoDocumento of DistintePagamentiEntity, so rows in
        /// the same table can carry different document types.
        /// </summary>
        [DataMember]
        [Column(Name="TipoDocumento")]
        public TipologiaDocumento TipoDocumento {
            get { return mTipoDocumento; }
            set {
                if (mTipoDocumento != value) {
                    RaiseNotifyPropertyChanging("TipoDocumento");
                    mTipoDocumento = value;
                    RaiseNotifyPropertyChanged("TipoDocumento");
                }
            }
        }

        #region Private members

        /// <summary>
        /// Backing fields: the dates start as DateTime.MinValue, the strings as null and the enum
        /// as its zero value.
        /// </summary>
        DateTime mDataRegistrazione;
        DateTime mDataDocumento;
        DateTime mDataCompetenza;
        string mCommento;
        string mRiferimento;
        int mIdPrimaNota;
        TipologiaDocumento mTipoDocumento;

        #endregion
    }
}
