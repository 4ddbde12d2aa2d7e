/*
 * Models one row offered for association: a document row id, two selection values, an element code
 * and type, a description, a unit and a quantity. Every property except IdRigaDocumento stores
 * into its own field. It calls RaiseNotifyPropertyChanging before the store and
 * RaiseNotifyPropertyChanged after it, and does so only when the new value differs from the stored
 * one.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Common
{    
    /// <summary>
    ///  Entità per i dati delle righe
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaAssociazioneElementi : AbstractUpdatableEntity
    {
        #region Private member

        private bool mSelezionata;
        private TempTableColumnIsSelected mIsSelected;
        private string mCodiceElemento;
        private TipoRigaDocumento mTipoElemento;
        private string mDescrizione;
        private string mUnitaMisura;
        private decimal mQuantita;
        #endregion

        #region Properties

        /// <summary>
        /// IdRigaDocumento is an auto-property, so changing it calls neither notification method.
        /// </summary>
        [DataMember]
        public int IdRigaDocumento { get; set; }

        /// <summary>
        /// Selezionata and IsSelected are stored separately, and setting one leaves the other as it
        /// was. Code that reads both must keep them in step itself.
        /// </summary>
        [DataMember]
        public bool Selezionata { get { return mSelezionata; } set { if (mSelezionata != value) { RaiseNotifyPropertyChanging("Selezionata"); mSelezionata = value; RaiseNotifyPropertyChanged("Selezionata"); } } }

        [DataMember]
        public TempTableColumnIsSelected IsSelected { get { return mIsSelected; } set { if (mIsSelected != value) { RaiseNotifyPropertyChanging("IsSelected"); mIsSelected = value; RaiseNotifyPropertyChanged("IsSelected"); } } }

        [DataMember]
        public string CodiceElemento { get { return mCodiceElemento; } set { if (mCodiceElemento != value) { RaiseNotifyPropertyChanging("CodiceElemento"); mCodiceElemento = value; RaiseNotifyPropertyChanged("CodiceElemento"); } } }

        [DataMember]
        public TipoRigaDocumento TipoElemento { get { return mTipoElemento; } set { if (mTipoElemento != value) { RaiseNotifyPropertyChanging("TipoElemento"); mTipoElemento = value; RaiseNotifyPropertyChanged("TipoElemento"); } } }

        [DataMember]
        public string Descrizione { get { return mDescrizione; } set { if (mDescrizione != value) { RaiseNotifyPropertyChanging("Descrizione"); mDescrizione = value; RaiseNotifyPropertyChanged("Descrizione"); } } }

        [DataMember]
        public string UnitaMisura { get { return mUnitaMisura; } set { if (mUnitaMisura != value) { RaiseNotifyPropertyChanging("UnitaMisura"); mUnitaMisura = value; RaiseNotifyPropertyChanged("UnitaMisura"); } } }

        /// <summary>
        /// Decimals compare by value, so 1.0 and 1.00 count as equal, and assigning one over the
        /// other calls no notification.
        /// </summary>
        [DataMember]
        public decimal Quantita { get { return mQuantita; } set { if (mQuantita != value) { RaiseNotifyPropertyChanging("Quantita"); mQuantita = value; RaiseNotifyPropertyChanged("Quantita"); } } }
        #endregion
    }
}
