/*
 * Holds one result row of customer document generation: the produced document's ids, its type both
 * as text and as a TipologiaDocumento value, its registry, date, company name, number and pickup
 * id. Every public property is backed by a private field, marked as a DataMember for serialization
 * and given a Column name equal to its own name. Each setter does nothing when the incoming value
 * equals the stored one. Otherwise it calls RaiseNotifyPropertyChanging, stores the value and then
 * calls RaiseNotifyPropertyChanged, both with the property name as a string literal. No property
 * reads or updates any other, so callers fill each one separately.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Runtime.Serialization;

namespace Pellarex.Vendite
{
    /// <summary>
    /// Riga esito generazione documenti cliente
    /// </summary>
    [DataContractAttribute]
    public class RigaEsitoGenerazioneDocumentiCliente : AbstractTempTableItem
    {
        #region Campi privati

        /// <summary>
        /// Fields keep their type defaults until a setter assigns them: null for strings, 0 for
        /// ints, DateTime.MinValue for the date and the value-0 member of the enum. A row that was
        /// never filled therefore reports IdDoc 0 and a null NumeroDocumento.
        /// </summary>
        private string mIdProgressivo;
        private int mIdDoc;
        private string mTipoDocumento;
        /// <summary>
        /// Stored apart from mTipoDocumento. Setting the text never changes this enum value, or the
        /// reverse, so whoever fills the row has to set both to keep them consistent.
        /// </summary>
        private TipologiaDocumento mTipoDocumentoEnum;
        private int mIdAnagrafica;
        private DateTime mDataRegistrazione;
        private string mRagioneSociale;
        private string mNumeroDocumento;
        private int mIdRitiro;
        #endregion

        #region Proprietà pubbliche
        /// <summary>
        /// Identificativo del progressivo.
        /// </summary>
        [DataMemberAttribute]
        [Column(Name = "IdProgressivo")]
        public string IdProgressivo
        {
            get => mIdProgressivo;
            set
            {
                // String inequality compares content, ordinally: assigning "DDT" over a stored
                // "DDT" raises nothing, while replacing null with "" counts as a change and raises
                // both notifications.
                if (mIdProgressivo != value)
                {
                    // The order matters: the changing call runs while the field still holds the
                    // old value and the changed call runs after the store, so listeners see old
                    // state then new state. The literal has to be edited by hand if the property
                    // is renamed.
                    RaiseNotifyPropertyChanging("IdProgressivo");
                    mIdProgressivo = value;
                    RaiseNotifyPropertyChanged("IdProgressivo");
                }
            }
        }

        /// <summary>
        /// Identificativo del documento generato.
        /// </summary>
        [DataMemberAttribute]
        [Column(Name = "IdDoc")]
        public int IdDoc
        {
            get => mIdDoc;
            set
            {
                if (mIdDoc != value)
                {
                    RaiseNotifyPropertyChanging("IdDoc");
                    mIdDoc = value;
                    RaiseNotifyPropertyChanged("IdDoc");
                }
            }
        }

        /// <summary>
        /// Descrizione del tipo di documento.
        /// </summary>
        [DataMemberAttribute]
        [Column(Name = "TipoDocumento")]
        public string TipoDocumento
        {
            get => mTipoDocumento;
            set
            {
                if (mTipoDocumento != value)
                {
                    RaiseNotifyPropertyChanging("TipoDocumento");
                    mTipoDocumento = value;
                    RaiseNotifyPropertyChanged("TipoDocumento");
                }
            }
        }

        /// <summary>
        /// Codice del tipo di documento.
        /// </summary>
        [DataMemberAttribute]
        [Column(Name = "TipoDocumentoEnum")]
        public TipologiaDocumento TipoDocumentoEnum
        {
            get => mTipoDocumentoEnum;
            set
            {
                if (mTipoDocumentoEnum != value)
                {
                    RaiseNotifyPropertyChanging("TipoDocumentoEnum");
                    mTipoDocumentoEnum = value;
                    RaiseNotifyPropertyChanged("TipoDocumentoEnum");
                }
            }
        }

        /// <summary>
        /// Identificativo anagrafica del documento generato.
        /// </summary>
        [DataMemberAttribute]
        [Column(Name = "IdAnagrafica")]
        public int IdAnagrafica
        {
            get => mIdAnagrafica;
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

        /// <summary>
        /// Data di registrazione del documento generato.
        /// </summary>
        [DataMemberAttribute]
        [Column(Name = "DataRegistrazione")]
        public DateTime DataRegistrazione
        {
            get => mDataRegistrazione;
            set
            {
                // DateTime inequality compares ticks only and ignores Kind. Assigning the same
                // instant marked Utc over a stored Local value is treated as no change, raises
                // nothing and keeps the old Kind.
                if (mDataRegistrazione != value)
                {
                    RaiseNotifyPropertyChanging("DataRegistrazione");
                    mDataRegistrazione = value;
                    RaiseNotifyPropertyChanged("DataRegistrazione");
                }
            }
        }

        /// <summary>
        /// Ragione sociale anagrafica del documenti generato.
        /// </summary>
        [DataMemberAttribute]
        [Column(Name = "RagioneSociale")]
        public string RagioneSociale
        {
            get => mRagioneSociale;
            set
            {
                if (mRagioneSociale != value)
                {
                    RaiseNotifyPropertyChanging("RagioneSociale");
                    mRagioneSociale = value;
                    RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }

        /// <summary>
        /// Numero documento.
        /// </summary>
        [DataMemberAttribute]
        [Column(Name = "NumeroDocumento")]
        public string NumeroDocumento
        {
            get => mNumeroDocumento;
            set
            {
                if (mNumeroDocumento != value)
                {
                    RaiseNotifyPropertyChanging("NumeroDocumento");
                    mNumeroDocumento = value;
                    RaiseNotifyPropertyChanged("NumeroDocumento");
                }
            }
        }

        /// <summary>
        /// Identificativo del ritiro. Valorizzato solo se il documento è un DDT di reso.
        /// </summary>
        [DataMemberAttribute]
        [Column(Name = "IdRitiro")]
        public int IdRitiro
        {
            get => mIdRitiro;
            set
            {
                // Because the field starts at 0, assigning 0 to a fresh row is seen as no change
                // and raises no notification, as with IdDoc and IdAnagrafica.
                if (mIdRitiro != value)
                {
                    RaiseNotifyPropertyChanging("IdRitiro");
                    mIdRitiro = value;
                    RaiseNotifyPropertyChanged("IdRitiro");
                }
            }
        }
        #endregion
    }
}
