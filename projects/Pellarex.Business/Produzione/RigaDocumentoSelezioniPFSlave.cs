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
    /// joined to its quote header, so the header's number, customer and delivery date come along:
    /// those it takes from RigaDocumentoSelezioniPreventiviMaster, the row's own columns are here.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaDocumentoSelezioniPFSlave : RigaDocumentoSelezioniPreventiviMaster
    {
        #region Membri privati

        int mIdRiga;

        string mArticolo;

        string mDescrizione;

        decimal mQta;

        string mCausaleAnalitica;

        string mSottoCommessa;

        #endregion

        #region Proprietà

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
