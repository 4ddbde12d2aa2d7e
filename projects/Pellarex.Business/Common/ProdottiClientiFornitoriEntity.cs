/*
 * Holds the shared data of a product listing for a customer or supplier: article code,
 * description, discount count, two quantity precisions and a paged collection ProdottiCliFor.
 * Every settable property compares first and, only on a real change, raises Changing before and
 * Changed after the assignment. TipoAnagrafica is fixed to Cliente here and is the member a
 * subclass overrides to report another party type. Validation adds nothing.
 */
using System.Runtime.Serialization;

using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public abstract class ProdottiClientiFornitoriEntity : AbstractActiveCardEntity
    {

        #region private
        private string mArticolo;
        private string mDescrizione;
        private int mNumeroSconti;
        private int mPrecisioneQuantita;
        private int mPrecisioneQuantitaMagazzino;
        #endregion
        
        #region Contenimento
        /// <summary>
        /// Public field behind ProdottiCliFor; assigning it directly bypasses the notifications its
        /// property raises.
        /// </summary>
        public AbstractPagedData mProdottiCliFor;
        #endregion
        #region Proprietà

        /// <summary>
        /// Serialized with IsRequired false and EmitDefaultValue true, so a null code is still
        /// written; the column is named CodArt, not Articolo.
        /// </summary>
        [DataMember(IsRequired = false, EmitDefaultValue = true)]
        [ColumnAttribute(Name = "CodArt")]
        [StringLenAttribute(50)]
        public string Articolo
        {
            get { return mArticolo; }
            set
            {
                // String != compares contents, so assigning equal text raises no notification.
                if (mArticolo != value)
                {
                    RaiseNotifyPropertyChanging("Articolo");
                    this.mArticolo = value;
                    RaiseNotifyPropertyChanged("Articolo");
                }
            }
        }

        [DataMember(IsRequired = false, EmitDefaultValue = true)]
        [ColumnAttribute(Name = "Descrizione")]
        [StringLenAttribute(1024)]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    this.mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        [DataMember]
        public virtual TipoAnagrafica TipoAnagrafica
        {
            get
            {
                // Returns Cliente whatever was assigned; ProdottiFornitoriEntity overrides it to
                // return Fornitore.
                return TipoAnagrafica.Cliente;
            }
            // Empty setter: any assigned or deserialized value is discarded, and the getter keeps
            // reporting the fixed type.
            set { }
        }

        [DataMember]
        public int NumeroSconti
        {
            get { return mNumeroSconti; }
            set
            {
                if (mNumeroSconti != value)
                {
                    RaiseNotifyPropertyChanging("NumeroSconti");
                    this.mNumeroSconti = value;
                    RaiseNotifyPropertyChanged("NumeroSconti");
                }
            }
        }

        /// <summary>
        /// PrecisioneQuantita and PrecisioneQuantitaMagazzino are kept in separate fields; nothing
        /// here ties one to the other.
        /// </summary>
        [DataMember]
        public int PrecisioneQuantita
        {
            get { return mPrecisioneQuantita; }
            set
            {
                if (mPrecisioneQuantita != value)
                {
                    RaiseNotifyPropertyChanging("PrecisioneQuantita");
                    this.mPrecisioneQuantita = value;
                    RaiseNotifyPropertyChanged("PrecisioneQuantita");
                }
            }
        }

        [DataMember]
        public int PrecisioneQuantitaMagazzino
        {
            get { return mPrecisioneQuantitaMagazzino; }
            set
            {
                if (mPrecisioneQuantitaMagazzino != value)
                {
                    RaiseNotifyPropertyChanging("PrecisioneQuantitaMagazzino");
                    this.mPrecisioneQuantitaMagazzino = value;
                    RaiseNotifyPropertyChanged("PrecisioneQuantitaMagazzino");
                }
            }
        }
        #endregion

        #region Contenimento
        [DataMember]
        public AbstractPagedData ProdottiCliFor
        {
            get { return mProdottiCliFor; }
            set
            {
                // Replacing the collection with the same instance raises no notification.
                if (mProdottiCliFor != value)
                {
                    RaiseNotifyPropertyChanging("ProdottiCliFor");
                    mProdottiCliFor = value;
                    RaiseNotifyPropertyChanged("ProdottiCliFor");
                }
            }
        }
        #endregion
        
        #region IMPLEMENTAZIONE
        /// <summary>
        /// Adds no messages; ProdottiFornitoriEntity reaches this through its base call.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {

        }
        #endregion
    }
}
