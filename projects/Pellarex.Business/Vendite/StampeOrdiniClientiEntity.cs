/*
 * Holds the base parameters shared by the customer-order prints. It adds an article range, a
 * customer id, an order class and status, and analytic cause, job and sub-job codes. Most of these
 * are record selections with an equality filter on ATTDocTeste or ATTDocRighe, and several are
 * also marked as mapped input properties. The article range carries no filter attributes here.
 * Validation only normalises that range: an upper article given alone becomes the lower article.
 * The date-based subclasses call this validation first through base.OnIsValid.
 */
using Pellarex.EstroAF;
using Pellarex.Common;
using System.Runtime.Serialization;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class StampeOrdiniClientiEntity : Operativi.StampeOrdiniOperativiEntity
    {
        #region Articolo
        /// <summary>
        /// Limited to 50 characters. No DataParameter is declared, so this range does not become a
        /// record selection from these attributes.
        /// </summary>
        private string mArticoloDa;
        [DataMember]
        [StringLen(50)]
        public string ArticoloDa
        {
            get { return this.mArticoloDa; }
            set
            {
                if (this.mArticoloDa != value)
                {
                    this.RaiseNotifyPropertyChanging("ArticoloDa");
                    this.mArticoloDa = value;
                    this.RaiseNotifyPropertyChanged("ArticoloDa");
                }
            }
        }
        private string mArticoloA;
        [DataMember]
        [StringLen(50)]
        public string ArticoloA
        {
            get { return this.mArticoloA; }
            set
            {
                if (this.mArticoloA != value)
                {
                    this.RaiseNotifyPropertyChanging("ArticoloA");
                    this.mArticoloA = value;
                    this.RaiseNotifyPropertyChanged("ArticoloA");
                }
            }
        }
        #endregion
        #region IdAnagrafica
        /// <summary>
        /// Overrides the base property with its own backing field, so the value is kept here and
        /// not in the base. It filters ATTDocTeste.IdAnagrafica by equality.
        /// </summary>
        private int mIdAnagrafica;
        [DataMember]
        [DataParameter(Group = "RecordSelections", Name = "IdAnagrafica", TableName = "ATTDocTeste", FieldName = "IdAnagrafica", Operator = Operator.Equal, IgnoreIfDefault = true), MapInputProperty]
        public override int IdAnagrafica
        {
            get { return mIdAnagrafica; }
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
        #endregion	
        #region Classe ordine
        private string mClasseOrdine;
        /// <summary>
        /// Bound to the column CodClasse, whose name differs from the property name.
        /// </summary>
        [DataMember, StringLen(10), DataParameter(Group = "RecordSelections", Name = "ClasseOrdine", TableName = "ATTDocTeste", FieldName = "CodClasse", Operator = Operator.Equal, IgnoreIfDefault = true)]
        public string ClasseOrdine
        {
            get { return mClasseOrdine; }
            set
            {
                if (this.mClasseOrdine != value)
                {
                    this.RaiseNotifyPropertyChanging("ClasseOrdine");
                    this.mClasseOrdine = value;
                    this.RaiseNotifyPropertyChanged("ClasseOrdine");
                }
            }
        }
        #endregion
        #region Status Ordine

        /// <summary>
        /// Stored as a short and filtered by equality on ATTDocTeste.StatoOrdine.
        /// </summary>
        private short mStatoOrdine;
        [DataMember, DataParameter(Group = "RecordSelections", Name = "StatoOrdine", TableName = "ATTDocTeste", FieldName = "StatoOrdine", Operator = Operator.Equal, IgnoreIfDefault = true)]
        public short StatoOrdine
        {
            get { return mStatoOrdine; }
            set
            {
                if (this.mStatoOrdine != value)
                {
                    this.RaiseNotifyPropertyChanging("StatoOrdine");
                    this.mStatoOrdine = value;
                    this.RaiseNotifyPropertyChanged("StatoOrdine");
                }
            }
        }
        #endregion
        #region CausaleAnalitica
        private string mCausaleAnalitica;
        /// <summary>
        /// Filters row-level CodCausaleAnalitica. SourcePropertyName maps an input property with
        /// the same name.
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = "CausaleAnalitica"), DataParameter(Group = "RecordSelections", FieldName = "CodCausaleAnalitica", TableName = "ATTDocRighe", Operator = Operator.Equal, IgnoreIfDefault = true)]
        public string CausaleAnalitica
        {
            get { return mCausaleAnalitica; }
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
        #endregion
        #region Commessa
        private string mCommessa;
        /// <summary>
        /// Row-level equality filter on CodCommessa, mapped from an input property called Commessa.
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = "Commessa"), DataParameter(Group = "RecordSelections", FieldName = "CodCommessa", TableName = "ATTDocRighe", Operator = Operator.Equal, IgnoreIfDefault = true)]
        public string Commessa
        {
            get { return mCommessa; }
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
        #endregion
        #region Sottocommessa
        private string mSottocommessa;
        /// <summary>
        /// Row-level equality filter on CodSottoCommessa.
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = "Sottocommessa"), DataParameter(Group = "RecordSelections", FieldName = "CodSottoCommessa", TableName = "ATTDocRighe", Operator = Operator.Equal, IgnoreIfDefault = true)]
        public string Sottocommessa
        {
            get { return mSottocommessa; }
            set
            {
                if (this.mSottocommessa != value)
                {
                    this.RaiseNotifyPropertyChanging("Sottocommessa");
                    this.mSottocommessa = value;
                    this.RaiseNotifyPropertyChanged("Sottocommessa");
                }
            }
        }
        #endregion
        #region Constructors
        public StampeOrdiniClientiEntity()
            : base()
        {
        }
        #endregion
        #region Implementation of ERPDocumentEntity
        /// <summary>
        /// After the base rules, a lone upper article is moved to the lower end. For example, Da
        /// blank and A "X100" becomes Da "X100" and A null. When both ends are set, their order is
        /// not checked.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
            // A whitespace-only ArticoloDa counts as empty here.
            if (string.IsNullOrWhiteSpace(this.ArticoloDa) && !string.IsNullOrWhiteSpace(this.ArticoloA))
            {
                // Copies A before clearing it. Swapping these two lines would store null in both
                // ends.
                this.ArticoloDa = this.mArticoloA;
                this.ArticoloA = null;
            }
        }
        #endregion
    }
}
