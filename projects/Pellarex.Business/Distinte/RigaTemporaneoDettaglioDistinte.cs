/*
 * Holds one temporary detail row as a temp-table item whose public properties are data-contract
 * members mapped to named columns. The first block, IdDistinta through Annotazioni, is
 * auto-implemented and raises no notifications when set. The properties from TipoSequenza onward
 * are field-backed and raise the changing notification, assign, then raise the changed
 * notification, only when the value differs. Several properties map to columns whose names differ
 * from their own, such as DataDocumento to DataDoc and TipoSequenza to DefaultTipoSequenza.
 */
using System;
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.Enum;

namespace Pellarex.Distinte
{
    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    public class RigaTemporaneoDettaglioDistinte : AbstractTempTableItem
    {
        #region Campi
        private TipoSequenzaIncasso mTipoSequenza;
        private TipoMetodoPagamento mMetodoPagamento;
        private TipoCommissioni mTipologiaCommissioni;
        private TipoIndicazionePriorita mIndicazionePriorita;
        private string mFinalita;
        private string mCausaleBancaria;
        private TipoIncassoRID mTipoIncasso;
        #endregion

        #region Proprietà

        /// <summary>
        /// Indicatore Distinta.
        /// </summary>
        [DataMember]
        [Column(Name = "IdDistinta")]
        public int IdDistinta
        {
            // Auto-implemented: every assignment, even of a different value, raises no
            // property-change notification, unlike the field-backed properties further down.
            get;
            set;
        }

        [DataMember]
        [Column(Name = "DataScadenza")]
        public DateTime DataScadenza
        {
            get;
            set;
        }

        [DataMember]
        [Column(Name = "RagioneSociale")]
        public string RagioneSociale
        {
            get;
            set;
        }

        [DataMember]
        [Column(Name = "Partita")]
        public string Partita
        {
            get;
            set;
        }

        /// <summary>
        /// NrRata is an int here, so a short NrRata converts implicitly on assignment, while
        /// copying back to a short needs a cast and a value within the short range.
        /// </summary>
        [DataMember]
        [Column(Name = "NrRata")]
        public int NrRata
        {
            get;
            set;
        }

        /// <summary>
        /// Nr del documento
        /// </summary>
        [DataMember]
        [Column(Name = "NumeroDocumento")]
        public string NumeroDocumento
        {
            get;
            set;
        }

        /// <summary>
        /// Data documento
        /// </summary>
        [DataMember]
        [Column(Name = "DataDoc")]
        public DateTime DataDocumento
        {
            get;
            set;
        }

        /// <summary>
        /// Dare V.B.
        /// </summary>
        [DataMember]
        [Column(Name = "ImportoDareVB")]
        public decimal ImportoDareVB
        {
            get;
            set;
        }

        /// <summary>
        /// Avere V.B.
        /// </summary>
        [DataMember]
        [Column(Name = "ImportoAvereVB")]
        public decimal ImportoAvereVB
        {
            get;
            set;
        }

        /// <summary>
        /// Note aggiuntive.
        /// </summary>
        [DataMember]
        [Column(Name = "Annotazioni")]
        public string Annotazioni
        {
            get;
            set;
        }

        /// <summary>
        /// Enum inequality compares underlying values, so an integer cast to this enum that matches
        /// no named member is still stored and notified.
        /// </summary>
        [DataMember]
        [Column(Name = "DefaultTipoSequenza")]
        public TipoSequenzaIncasso TipoSequenza
        {
            get { return mTipoSequenza; }
            set 
            {
                if (mTipoSequenza != value)
                {
                    RaiseNotifyPropertyChanging("TipoSequenza");
                    mTipoSequenza = value;
                    RaiseNotifyPropertyChanged("TipoSequenza");
                } 
            }
        }

        [DataMember]
        [Column(Name = "CodMetodoPagamento")]
        public TipoMetodoPagamento MetodoPagamento
        {
            get { return mMetodoPagamento; }
            set
            {
                if (mMetodoPagamento != value)
                {
                    RaiseNotifyPropertyChanging("MetodoPagamento");
                    mMetodoPagamento = value;
                    RaiseNotifyPropertyChanged("MetodoPagamento");
                }
            }
        }

        [DataMember]
        [Column(Name = "TipologiaCommissioni")]
        public TipoCommissioni TipologiaCommissioni
        {
            get { return mTipologiaCommissioni; }
            set 
            {
                if (mTipologiaCommissioni != value)
                {
                    RaiseNotifyPropertyChanging("TipologiaCommissioni");
                    mTipologiaCommissioni = value;
                    RaiseNotifyPropertyChanged("TipologiaCommissioni");
                }
            }
        }

        [DataMember]
        [Column(Name = "CodIndicazionePriorita")]
        public TipoIndicazionePriorita IndicazionePriorita
        {
            get { return mIndicazionePriorita; }
            set
            {
                if (mIndicazionePriorita != value)
                {
                    RaiseNotifyPropertyChanging("IndicazionePriorita");
                    mIndicazionePriorita = value;
                    RaiseNotifyPropertyChanged("IndicazionePriorita");
                }
            }
        }

        /// <summary>
        /// Finalita is a plain string (column CodFinalita), not an enum, so any text is accepted,
        /// and null and the empty string count as different values.
        /// </summary>
        [DataMember]
        [Column(Name = "CodFinalita")]
        public string Finalita
        {
            get { return mFinalita; }
            set
            {
                if (mFinalita != value)
                {
                    RaiseNotifyPropertyChanging("Finalita");
                    mFinalita = value;
                    RaiseNotifyPropertyChanged("Finalita");
                }
            }
        }

        /// <summary>
        /// StringLen(4) is only declared here; the setter checks no length, so this code stores a
        /// five-character value unchanged.
        /// </summary>
        [DataMember]
        [StringLen(4)]
        [Column(Name = "CausaleBancaria")]
        public string CausaleBancaria
        {
            get { return mCausaleBancaria; }
            set 
            {
                if (mCausaleBancaria != value)
                {
                    RaiseNotifyPropertyChanging("CausaleBancaria");
                    mCausaleBancaria = value;
                    RaiseNotifyPropertyChanged("CausaleBancaria");
                }
            }
        }

        /// <summary>
        /// As with the other enum settings, the notifications fire only when the new value differs
        /// from the stored one.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoIncasso")]
        public TipoIncassoRID TipoIncasso
        {
            get { return mTipoIncasso; }
            set
            {
                if (mTipoIncasso != value)
                {
                    RaiseNotifyPropertyChanging("TipoIncasso");
                    mTipoIncasso = value;
                    RaiseNotifyPropertyChanged("TipoIncasso");
                }
            }
        }
        #endregion
    }
}
