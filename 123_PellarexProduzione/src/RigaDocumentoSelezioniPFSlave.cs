using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Produzione
{
    /// <summary>
    /// Finished-product row of a quote in the selection of the production orders to generate from
    /// quotes (slave of RigaDocumentoSelezioniPreventiviMaster, linked on IdPreventivo), held as an
    /// item of the temporary table the procedure ANAGeneraOrdiniProduzionePreventivi fills. Each
    /// selected row with a positive quantity yields one production order; the generation reads it
    /// joined to its quote header, so the header's number, customer and delivery date come along.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaDocumentoSelezioniPFSlave : AbstractTempTableItem
    {
        #region Membri privati

        int mIdPreventivo;

        int mIdRiga;

        string mNumeroPreventivo;

        string mArticolo;

        string mDescrizione;

        decimal mQta;

        DateTime mDataPrevistaConsegna;

        int mIdAnagrafica;

        string mRagioneSociale;

        string mCausaleAnalitica;

        string mCommessa;

        string mSottoCommessa;

        #endregion

        #region Proprietà

        [DataMember]
        [Column(Name = "IdPreventivo")]
        public int IdPreventivo
        {
            get { return this.mIdPreventivo; }
            set
            {
                if (this.mIdPreventivo != value)
                {
                    this.RaiseNotifyPropertyChanging("IdPreventivo");
                    this.mIdPreventivo = value;
                    this.RaiseNotifyPropertyChanged("IdPreventivo");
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
        [Column(Name = "NumeroPreventivo")]
        public string NumeroPreventivo
        {
            get { return this.mNumeroPreventivo; }
            set
            {
                if (this.mNumeroPreventivo != value)
                {
                    this.RaiseNotifyPropertyChanging("NumeroPreventivo");
                    this.mNumeroPreventivo = value;
                    this.RaiseNotifyPropertyChanged("NumeroPreventivo");
                }
            }
        }

        [DataMember]
        [Column(Name = "CodArt")]
        public string Articolo
        {
            get { return this.mArticolo; }
            set
            {
                if (this.mArticolo != value)
                {
                    this.RaiseNotifyPropertyChanging("Articolo");
                    this.mArticolo = value;
                    this.RaiseNotifyPropertyChanged("Articolo");
                }
            }
        }

        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione
        {
            get { return this.mDescrizione; }
            set
            {
                if (this.mDescrizione != value)
                {
                    this.RaiseNotifyPropertyChanging("Descrizione");
                    this.mDescrizione = value;
                    this.RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        /// <summary>
        /// Quantity to produce.
        /// </summary>
        [DataMember]
        [Column(Name = "Qta")]
        public decimal Qta
        {
            get { return this.mQta; }
            set
            {
                if (this.mQta != value)
                {
                    this.RaiseNotifyPropertyChanging("Qta");
                    this.mQta = value;
                    this.RaiseNotifyPropertyChanged("Qta");
                }
            }
        }

        [DataMember]
        [Column(Name = "DataPrevistaConsegna")]
        public DateTime DataPrevistaConsegna
        {
            get { return this.mDataPrevistaConsegna; }
            set
            {
                if (this.mDataPrevistaConsegna != value)
                {
                    this.RaiseNotifyPropertyChanging("DataPrevistaConsegna");
                    this.mDataPrevistaConsegna = value;
                    this.RaiseNotifyPropertyChanged("DataPrevistaConsegna");
                }
            }
        }

        [DataMember]
        [Column(Name = "IdAnagrafica")]
        public int IdAnagrafica
        {
            get { return this.mIdAnagrafica; }
            set
            {
                if (this.mIdAnagrafica != value)
                {
                    this.RaiseNotifyPropertyChanging("IdAnagrafica");
                    this.mIdAnagrafica = value;
                    this.RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        [DataMember]
        [Column(Name = "RagioneSociale")]
        public string RagioneSociale
        {
            get { return this.mRagioneSociale; }
            set
            {
                if (this.mRagioneSociale != value)
                {
                    this.RaiseNotifyPropertyChanging("RagioneSociale");
                    this.mRagioneSociale = value;
                    this.RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }

        [DataMember]
        [Column(Name = "CodCausaleAnaCom")]
        public string CausaleAnalitica
        {
            get { return this.mCausaleAnalitica; }
            set
            {
                if (this.mCausaleAnalitica != value)
                {
                    this.RaiseNotifyPropertyChanging("CausaleAnalitica");
                    this.mCausaleAnalitica = value;
                    this.RaiseNotifyPropertyChanged("CausaleAnalitica");
                }
            }
        }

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

        #endregion
    }
}
