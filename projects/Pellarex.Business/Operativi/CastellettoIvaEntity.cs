/*
 * Holds the VAT breakdown of a document: a list of breakdown rows, a manual-edit flag, three
 * totals, a second set of three *VB totals, the document's taxable total and a deviation value,
 * plus context such as document family, exchange rate and VAT rates. The members marked with
 * Column go through setters that compare the new value with the stored one. Only when they differ
 * does a setter raise a changing notification, store the value, then raise a changed notification.
 * The context members are plain auto-properties that raise no notification.
 */
using System.Collections.Generic;
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Operativi
{
    /// <summary>
    /// Only members marked DataMember are serialized under this namespace, and every public
    /// property here carries it, both the plain and the field-backed ones.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class CastellettoIvaEntity : AbstractModalEntity
    {
        /// <summary>
        /// Held as a single reference, and only the RigheCastelletto setter changes it; adding or
        /// removing rows in the existing list does not pass through that setter and raises no
        /// notification from this entity.
        /// </summary>
        private ObservableList<RigaCastelletto> mRigheCastelletto;
        private bool mCastellettoIvaManuale;
        private decimal mTotaleImponibile;
        private decimal mTotaleImposta;
        private decimal mTotaleDocumento;
        /// <summary>
        /// The *VB fields form a separate set alongside the three totals above; nothing in this
        /// class derives one set from the other.
        /// </summary>
        private decimal mTotaleImponibileVB;
        private decimal mTotaleImpostaVB;
        private decimal mTotaleDocumentoVB;
        private decimal mTotaleImponibileDocumento;
        /// <summary>
        /// Stored exactly as assigned; this class does not compute it from the totals.
        /// </summary>
        private decimal mScostamento;

        /// <summary>
        /// This and the other auto-properties down to AliquoteIva have no backing field or
        /// notification, so a listener bound to them is not told when they change.
        /// </summary>
        [DataMember]
        public CardEntityState StatoCardDocumento { get; set; }
        [DataMember]
        public TipoFamigliaDocumento TipoFamiglia { get; set; }
        [DataMember]
        public bool IsValutaBase { get; set; }
        [DataMember]
        public Cambio CambioDocumento { get; set; }
        [DataMember]
        public bool EsenzioneSpeseDiCoda { get; set; }
        [DataMember]
        public bool QuadraImpostaInValuta { get; set; }
        [DataMember]
        public IEnumerable<AliquotaIva> AliquoteIva { get; set; }
        [DataMember]
        [Column(Name = "RigheCastelletto")]
        public ObservableList<RigaCastelletto> RigheCastelletto
        {
            get { return mRigheCastelletto; }
            set
            {
                // Compares references, not contents: assigning the same list instance does
                // nothing, while a different instance with identical rows still raises both
                // notifications.
                if (mRigheCastelletto != value)
                {
                    // Changing is raised while the old list is still in place and Changed only
                    // after the store, so listeners can read the value before and after the
                    // change.
                    RaiseNotifyPropertyChanging("RigheCastelletto");
                    mRigheCastelletto = value;
                    RaiseNotifyPropertyChanged("RigheCastelletto");
                }
            }
        }
        [DataMember]
        [Column(Name = "CastellettoIvaManuale")]
        public bool CastellettoIvaManuale
        {
            get { return mCastellettoIvaManuale; }
            set
            {
                // A plain bool compare, so setting the current value again raises nothing.
                if (mCastellettoIvaManuale != value)
                {
                    RaiseNotifyPropertyChanging("CastellettoIvaManuale");
                    mCastellettoIvaManuale = value;
                    RaiseNotifyPropertyChanged("CastellettoIvaManuale");
                }
            }
        }
        [DataMember]
        [Column(Name = "TotaleImponibile")]
        public decimal TotaleImponibile
        {
            get { return mTotaleImponibile; }
            set
            {
                // Decimal equality ignores scale: 1.0m and 1.00m compare equal, so assigning 1.00m
                // over a stored 1.0m skips both notifications and leaves the stored value as 1.0m.
                if (mTotaleImponibile != value)
                {
                    RaiseNotifyPropertyChanging("TotaleImponibile");
                    mTotaleImponibile = value;
                    RaiseNotifyPropertyChanged("TotaleImponibile");
                }
            }
        }
        [DataMember]
        [Column(Name = "TotaleImposta")]
        public decimal TotaleImposta
        {
            get { return mTotaleImposta; }
            set
            {
                if (mTotaleImposta != value)
                {
                    RaiseNotifyPropertyChanging("TotaleImposta");
                    mTotaleImposta = value;
                    RaiseNotifyPropertyChanged("TotaleImposta");
                }
            }
        }
        [DataMember]
        [Column(Name = "TotaleDocumento")]
        public decimal TotaleDocumento
        {
            get { return mTotaleDocumento; }
            set
            {
                if (mTotaleDocumento != value)
                {
                    RaiseNotifyPropertyChanging("TotaleDocumento");
                    mTotaleDocumento = value;
                    RaiseNotifyPropertyChanged("TotaleDocumento");
                }
            }
        }
        [DataMember]
        [Column(Name = "TotaleImponibileVB")]
        public decimal TotaleImponibileVB
        {
            get { return mTotaleImponibileVB; }
            set
            {
                if (mTotaleImponibileVB != value)
                {
                    RaiseNotifyPropertyChanging("TotaleImponibileVB");
                    mTotaleImponibileVB = value;
                    RaiseNotifyPropertyChanged("TotaleImponibileVB");
                }
            }
        }
        [DataMember]
        [Column(Name = "TotaleImpostaVB")]
        public decimal TotaleImpostaVB
        {
            get { return mTotaleImpostaVB; }
            set
            {
                if (mTotaleImpostaVB != value)
                {
                    RaiseNotifyPropertyChanging("TotaleImpostaVB");
                    mTotaleImpostaVB = value;
                    RaiseNotifyPropertyChanged("TotaleImpostaVB");
                }
            }
        }
        [DataMember]
        [Column(Name = "TotaleDocumentoVB")]
        public decimal TotaleDocumentoVB
        {
            get { return mTotaleDocumentoVB; }
            set
            {
                if (mTotaleDocumentoVB != value)
                {
                    RaiseNotifyPropertyChanging("TotaleDocumentoVB");
                    mTotaleDocumentoVB = value;
                    RaiseNotifyPropertyChanged("TotaleDocumentoVB");
                }
            }
        }
        [DataMember]
        [Column(Name = "TotaleImponibileDocumento")]
        public decimal TotaleImponibileDocumento
        {
            get { return mTotaleImponibileDocumento; }
            set
            {
                if (mTotaleImponibileDocumento != value)
                {
                    RaiseNotifyPropertyChanging("TotaleImponibileDocumento");
                    mTotaleImponibileDocumento = value;
                    RaiseNotifyPropertyChanged("TotaleImponibileDocumento");
                }
            }
        }
        [DataMember]
        [Column(Name = "Scostamento")]
        public decimal Scostamento
        {
            get { return mScostamento; }
            set
            {
                if (mScostamento != value)
                {
                    RaiseNotifyPropertyChanging("Scostamento");
                    mScostamento = value;
                    RaiseNotifyPropertyChanged("Scostamento");
                }
            }
        }
    }
}
