/*
 * Extends the grouped scadenza row with detail read from named database columns: partita, scadenza
 * id and rata, the source document, payment type, notes, and the banks on both sides. Every
 * property uses the same notify-on-change setter as the distinta entities, raising changing before
 * and changed after the assignment, and only when the new value differs. Several property names do
 * not match their columns, so any mapping must follow the Column attribute and not the property
 * name.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.Enum;

namespace Pellarex.Distinte
{
    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    public class RigaScadenzaEffettiDettagliata : RigaScadenzaEffettiRaggruppata
    {
        [DataMember]
        [EstroAF.Column(Name = "Partita")]
        public string Partita
        {
            get { return mPartita; }
            set
            {
                // Notifications bracket the assignment: handlers of the changing event still read
                // the old value through the getter, and handlers of the changed event read the new
                // one.
                if (mPartita != value)
                {
                    RaiseNotifyPropertyChanging("Partita");
                    mPartita = value;
                    RaiseNotifyPropertyChanged("Partita");
                }
            }
        }
        private string mPartita;

        [DataMember]
        [EstroAF.Column(Name = "IdScadenza")]
        public int IdScadenza
        {
            get { return mIdScadenza; }
            set
            {
                if (mIdScadenza != value)
                {
                    RaiseNotifyPropertyChanging("IdScadenza");
                    mIdScadenza = value;
                    RaiseNotifyPropertyChanged("IdScadenza");
                }
            }
        }
        private int mIdScadenza;

        /// <summary>
        /// Property Rata is read from the NrRata column.
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "NrRata")]
        public int Rata
        {
            get { return mRata; }
            set
            {
                if (mRata != value)
                {
                    RaiseNotifyPropertyChanging("Rata");
                    mRata = value;
                    RaiseNotifyPropertyChanged("Rata");
                }
            }
        }
        private int mRata;

        [DataMember]
        [EstroAF.Column(Name = "NumeroDocumento")]
        public string NumeroDocumento
        {
            get { return mNumeroDocumento; }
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
        private string mNumeroDocumento;

        /// <summary>
        /// Property DataDocumento maps to the DataDoc column; because DateTime equality ignores
        /// Kind, a value differing only in Kind raises no notification.
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "DataDoc")]
        public DateTime DataDocumento
        {
            get { return mDataDocumento; }
            set
            {
                if (mDataDocumento != value)
                {
                    RaiseNotifyPropertyChanging("DataDocumento");
                    mDataDocumento = value;
                    RaiseNotifyPropertyChanged("DataDocumento");
                }
            }
        }
        private DateTime mDataDocumento;

        /// <summary>
        /// Despite its name this property holds the integer from IdTipologiaPagamento, while the
        /// text of the Pagamento column goes into DescrizioneTipoPagamento below.
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "IdTipologiaPagamento")]
        public int TipologiaPagamento
        {
            get { return mTipologiaPagamento; }
            set
            {
                if (mTipologiaPagamento != value)
                {
                    RaiseNotifyPropertyChanging("TipologiaPagamento");
                    mTipologiaPagamento = value;
                    RaiseNotifyPropertyChanged("TipologiaPagamento");
                }
            }
        }
        private int mTipologiaPagamento;

        [DataMember]
        [EstroAF.Column(Name = "Pagamento")]
        public string DescrizioneTipoPagamento
        {
            get { return mDescrizioneTipoPagamento; }
            set
            {
                if (mDescrizioneTipoPagamento != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneTipoPagamento");
                    mDescrizioneTipoPagamento = value;
                    RaiseNotifyPropertyChanged("DescrizioneTipoPagamento");
                }
            }
        }
        private string mDescrizioneTipoPagamento;

        [DataMember]
        [EstroAF.Column(Name = "Annotazioni")]
        public string Annotazioni
        {
            get { return mAnnotazioni; }
            set
            {
                if (mAnnotazioni != value)
                {
                    RaiseNotifyPropertyChanging("Annotazioni");
                    mAnnotazioni = value;
                    RaiseNotifyPropertyChanged("Annotazioni");
                }
            }
        }
        private string mAnnotazioni;

        /// <summary>
        /// DescrizioneBancaDitta reads the BancaDitta column, whereas in
        /// DistinteIncassiPagamentiEffettiEntity the property named BancaDitta reads IdBancaDitta,
        /// so the same name means a text column here and an integer there.
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "BancaDitta")]
        public string DescrizioneBancaDitta
        {
            get { return mDescrizioneBancaDitta; }
            set
            {
                if (mDescrizioneBancaDitta != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneBancaDitta");
                    mDescrizioneBancaDitta = value;
                    RaiseNotifyPropertyChanged("DescrizioneBancaDitta");
                }
            }
        }
        private string mDescrizioneBancaDitta;

        [DataMember]
        [EstroAF.Column(Name = "IdBancaCliente")]
        public int IdBancaCliente
        {
            get { return mIdBancaCliente; }
            set
            {
                if (mIdBancaCliente != value)
                {
                    RaiseNotifyPropertyChanging("IdBancaCliente");
                    mIdBancaCliente = value;
                    RaiseNotifyPropertyChanged("IdBancaCliente");
                }
            }
        }
        private int mIdBancaCliente;

        /// <summary>
        /// The public name and the notification name are both BancaCliente, but the backing field
        /// is mDescrizioneBancaCliente; the matching integer comes from IdBancaCliente above.
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "BancaCliente")]
        public string BancaCliente
        {
            get { return mDescrizioneBancaCliente; }
            set
            {
                if (mDescrizioneBancaCliente != value)
                {
                    RaiseNotifyPropertyChanging("BancaCliente");
                    mDescrizioneBancaCliente = value;
                    RaiseNotifyPropertyChanged("BancaCliente");
                }
            }
        }
        private string mDescrizioneBancaCliente;

        /// <summary>
        /// The integer from the IdDoc column, kept alongside NumeroDocumento and DataDocumento; an
        /// unset row holds 0.
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "IdDoc")]
        public int IdDoc
        {
            get { return mIdDoc; }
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
        private int mIdDoc;

        /// <summary>
        /// Read from the TipoRegIva column into the TipoRegistro enum; a row never assigned keeps
        /// the enum's zero value, and assigning that same value raises no notification.
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "TipoRegIva")]
        public TipoRegistro TipoRegIva
        {
            get { return mTipoRegIva; }
            set
            {
                if (mTipoRegIva != value)
                {
                    RaiseNotifyPropertyChanging("TipoRegIva");
                    mTipoRegIva = value;
                    RaiseNotifyPropertyChanged("TipoRegIva");
                }
            }
        }
        private TipoRegistro mTipoRegIva;
    }
}
