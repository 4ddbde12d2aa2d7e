/*
 * Backs the quick insertion of a new asset: a template name, code, description, category and
 * amortization type, plus the three IQuickInsertResult values. The notifying properties raise
 * changing and changed events only when the value differs. PkValue, EditValue and LabelValue are
 * plain auto-properties with no notification. Required and Column attributes express the field
 * rules and mappings, and OnIsValid adds no messages of its own.
 */
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Cespiti
{
    public class QuickInsertAnagraficaCespitiEntity : AbstractModalEntity, IQuickInsertResult
    {
        private string mTemplateName;
        private string mCodice;
        private string mDescrizione;
        private string mCategoria;
        private TipoAmmortamentoFiscaleFinanziario mTipoAmmortamento;

        protected override void OnIsValid(MessageList messageList)
        {
        }

        [DataMember]
        public string TemplateName
        {
            get { return mTemplateName; }
            set
            {
                if (mTemplateName != value)
                {
                    RaiseNotifyPropertyChanging("TemplateName");
                    mTemplateName = value;
                    RaiseNotifyPropertyChanged("TemplateName");
                }
            }
        }

        /// <summary>
        /// Marked Required with no Title, unlike Categoria and TipoAmmortamento, which give an
        /// explicit Title.
        /// </summary>
        [DataMember]
        [Required]
        public string Codice
        {
            get { return mCodice; }
            set
            {
                if (mCodice != value)
                {
                    RaiseNotifyPropertyChanging("Codice");
                    mCodice = value;
                    RaiseNotifyPropertyChanged("Codice");
                }
            }
        }

        [DataMember]
        [Required]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        /// <summary>
        /// The Column attribute records CodCategoria as this property's mapped name. Required gives
        /// it the display title "Categoria".
        /// </summary>
        [DataMember]
        [Column(Name = "CodCategoria")]
        [Required(Title = "Categoria")]
        public string Categoria
        {
            get { return mCategoria; }
            set
            {
                if (mCategoria != value)
                {
                    RaiseNotifyPropertyChanging("Categoria");
                    mCategoria = value;
                    RaiseNotifyPropertyChanged("Categoria");
                }
            }
        }

        /// <summary>
        /// Mapped under the name TipoAcquisizione rather than the property name, with the
        /// required-field title "Tipo Ammortamento". Keep the attribute and the property in step
        /// when renaming either.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoAcquisizione")]
        [Required(Title = "Tipo Ammortamento")]
        public TipoAmmortamentoFiscaleFinanziario TipoAmmortamento
        {
            get { return mTipoAmmortamento; }
            set
            {
                if (mTipoAmmortamento != value)
                {
                    RaiseNotifyPropertyChanging("TipoAmmortamento");
                    mTipoAmmortamento = value;
                    RaiseNotifyPropertyChanged("TipoAmmortamento");
                }
            }
        }
        #region IQuickInsertResult Members

        /// <summary>
        /// The three IQuickInsertResult members have no backing fields and raise no change
        /// notifications when assigned.
        /// </summary>
        public object PkValue { get; set; }

        public string EditValue { get; set; }

        public string LabelValue { get; set; }

        #endregion
    }
}
