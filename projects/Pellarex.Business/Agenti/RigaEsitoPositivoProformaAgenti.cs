/*
 * Defines one row of a temporary table of positive outcomes: a prima nota id, document and
 * register types, registration date, causale, business names, number and total. Each property is
 * serialized and mapped to a column of the same name. Every setter compares the new value with the
 * current one and raises the changing/changed notification pair only on a real change. Enum and
 * numeric properties compare by value, and strings compare by content.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Agenti
{
    /// <summary>
    /// DataContract is written here without parentheses, which is equivalent to DataContract().
    /// </summary>
    [DataContract]
    public class RigaEsitoPositivoProformaAgenti : AbstractTempTableItem
    {
        #region Campi

        /// <summary>
        /// The fields start at their defaults: 0, the zero value of each enum, DateTime.MinValue,
        /// null strings and 0m.
        /// </summary>
        private int mIdPrimaNota;
        /// <summary>
        /// Both enum types come from Pellarex.Enum. Their members are not referenced in this class,
        /// so any value the enum allows can be stored.
        /// </summary>
        private TipologiaDocumento mTipoDocumento;
        private TipoRegistro mTipoRegistro;
        private DateTime mDataRegistrazione;
        private string mCausale;
        private string mRagioneSociale;
        private string mRagioneSocialeAgente;
        private string mNumero;
        private decimal mTotale;

        #endregion

        #region Properties

        [DataMember]
        [Column(Name = "IdPrimaNota")]
        public int IdPrimaNota
        {
            get { return mIdPrimaNota; }
            set
            {
                // Integer equality: only a different id triggers the notification pair.
                if (mIdPrimaNota != value)
                {
                    RaiseNotifyPropertyChanging("IdPrimaNota");
                    mIdPrimaNota = value;
                    RaiseNotifyPropertyChanged("IdPrimaNota");
                }
            }
        }

        [DataMember]
        [Column(Name = "TipoDocumento")]
        public TipologiaDocumento TipoDocumento
        {
            get { return mTipoDocumento; }
            set
            {
                // Enum comparison uses the underlying integer values, so any cast integer,
                // including one outside the named members, is compared the same way.
                if (mTipoDocumento != value)
                {
                    RaiseNotifyPropertyChanging("TipoDocumento");
                    mTipoDocumento = value;
                    RaiseNotifyPropertyChanged("TipoDocumento");
                }
            }
        }

        [DataMember]
        [Column(Name = "TipoRegistro")]
        public TipoRegistro TipoRegistro
        {
            get { return mTipoRegistro; }
            set
            {
                if (mTipoRegistro != value)
                {
                    RaiseNotifyPropertyChanging("TipoRegistro");
                    mTipoRegistro = value;
                    RaiseNotifyPropertyChanged("TipoRegistro");
                }
            }
        }

        [DataMember]
        [Column(Name = "DataRegistrazione")]
        public DateTime DataRegistrazione
        {
            get { return mDataRegistrazione; }
            set
            {
                // DateTime != compares ticks only, so changing just the Kind of an equal instant
                // leaves the field and its events untouched.
                if (mDataRegistrazione != value)
                {
                    RaiseNotifyPropertyChanging("DataRegistrazione");
                    mDataRegistrazione = value;
                    RaiseNotifyPropertyChanged("DataRegistrazione");
                }
            }
        }

        [DataMember]
        [Column(Name = "Causale")]
        public string Causale
        {
            get { return mCausale; }
            set
            {
                if (mCausale != value)
                {
                    RaiseNotifyPropertyChanging("Causale");
                    mCausale = value;
                    RaiseNotifyPropertyChanged("Causale");
                }
            }
        }

        [DataMember]
        [Column(Name = "RagioneSociale")]
        public string RagioneSociale
        {
            get { return mRagioneSociale; }
            set
            {
                // The business name and the agent's business name are separate columns with
                // separate notifications. Setting one never affects the other.
                if (mRagioneSociale != value)
                {
                    RaiseNotifyPropertyChanging("RagioneSociale");
                    mRagioneSociale = value;
                    RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }

        [DataMember]
        [Column(Name = "RagioneSocialeAgente")]
        public string RagioneSocialeAgente
        {
            get { return mRagioneSocialeAgente; }
            set
            {
                if (mRagioneSocialeAgente != value)
                {
                    RaiseNotifyPropertyChanging("RagioneSocialeAgente");
                    mRagioneSocialeAgente = value;
                    RaiseNotifyPropertyChanged("RagioneSocialeAgente");
                }
            }
        }

        [DataMember]
        [Column(Name = "Numero")]
        public string Numero
        {
            get { return mNumero; }
            set
            {
                // Numero is a string, so a value like "0012" is stored exactly as given, and "12"
                // counts as a different value.
                if (mNumero != value)
                {
                    RaiseNotifyPropertyChanging("Numero");
                    mNumero = value;
                    RaiseNotifyPropertyChanged("Numero");
                }
            }
        }

        [DataMember]
        [Column(Name = "Totale")]
        public decimal Totale
        {
            get { return mTotale; }
            set
            {
                // Decimal equality ignores scale: setting 10.00m when 10.0m is stored compares
                // equal, so the stored scale stays 10.0m and no event fires.
                if (mTotale != value)
                {
                    RaiseNotifyPropertyChanging("Totale");
                    mTotale = value;
                    RaiseNotifyPropertyChanged("Totale");
                }
            }
        }

        #endregion
    }
}
