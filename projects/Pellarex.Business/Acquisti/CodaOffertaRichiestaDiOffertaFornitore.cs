/*
 * Holds the offer values kept beside a supplier request for offer: a document id, a transformation
 * date, an offer state id and a validity end date. RichiestaDiOffertaFornitoreEntity keeps one of
 * these as CodaOfferta. Its SetProprieta writes the default state into IdStatoOfferta, and its
 * SetRigaDocumento and SetStatoOffertaRighe read that state back to stamp rows. Both document
 * entities list this type as a known type, so it can be serialized inside their object graphs.
 */
using Pellarex.EstroAF;
using System;

namespace Pellarex.Acquisti
{
    using System.Runtime.Serialization;

    [DataContract(Namespace = "http://www.entity-contracts.example/entity")]
    public class CodaOffertaRichiestaDiOffertaFornitore : AbstractUpdatableEntity
    {
        private int mIdDocumento;

        private DateTime mDataTrasformazione;

        private int mIdStatoOfferta;

        private DateTime mDataFineValidita;

        #region Constructors

        public CodaOffertaRichiestaDiOffertaFornitore()
        {
        }

        #endregion

        #region Properties

        [NoTemplate]
        [Pellarex.EstroAF.Column("IdDoc")]
        [DataMember(Name = "C106")]
        public int IdDocumento
        {
            get
            {
                return this.mIdDocumento;
            }

            // Notifications fire only on a real change, with changing raised before the field is
            // written and changed raised after it. Listeners therefore see the old value first and
            // then the new one, and assigning the same id raises nothing.
            set
            {
                if (this.mIdDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("IdDocumento");
                    this.mIdDocumento = value;
                    this.RaiseNotifyPropertyChanged("IdDocumento");
                }
            }
        }

        [Pellarex.EstroAF.Column("DataTrasformazione")]
        [DataMember(Name = "C109")]
        public DateTime DataTrasformazione
        {
            get { return this.mDataTrasformazione; }
            set
            {
                if (this.mDataTrasformazione != value)
                {
                    this.RaiseNotifyPropertyChanging("DataTrasformazione");
                    this.mDataTrasformazione = value;
                    this.RaiseNotifyPropertyChanged("DataTrasformazione");
                }
            }
        }

        [NoTemplate]
        [Pellarex.EstroAF.Column("IdStatoOfferta")]
        [DataMember(Name = "C113")]
        public int IdStatoOfferta
        {
            get { return this.mIdStatoOfferta; }
            set
            {
                // The offer document treats a value of 0 as no state chosen. Rows are then not
                // overwritten by SetRigaDocumento, and SetStatoOffertaRighe leaves them at 0.
                if (this.mIdStatoOfferta != value)
                {
                    this.RaiseNotifyPropertyChanging("IdStatoOfferta");
                    this.mIdStatoOfferta = value;
                    this.RaiseNotifyPropertyChanged("IdStatoOfferta");
                }
            }
        }

        [Pellarex.EstroAF.Column("DataFineVal")]
    	[DataMember(Name = "C118")]
        public DateTime DataFineValidita
        {
            get { return this.mDataFineValidita; }
            set
            {
                if (this.mDataFineValidita != value)
                {
                    this.RaiseNotifyPropertyChanging("DataFineValidita");
                    this.mDataFineValidita = value;
                    this.RaiseNotifyPropertyChanged("DataFineValidita");
                }
            }
        }

        #endregion
    }
}
