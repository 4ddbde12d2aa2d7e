/*
 * Holds the supplier order print filters shared by the derived print entities: an article range,
 * the supplier, order class and order state on the document header, and analytic cause, job and
 * sub-job on the document rows. Header filters are matched against PASDocTeste columns and row
 * filters against PASDocRighe columns, each with an equality operator that is skipped while the
 * property holds its default. Every property raises Changing and Changed only on a real change of
 * value. Validation turns a one-sided article range into a lower bound, and the derived date
 * entity calls it before its own checks.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Operativi;

namespace Pellarex.Acquisti
{
    /// <summary>
    /// Parametri comuni per la stampa di Ordini dei Fornitori.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class StampeOrdiniFornitoriEntity : StampeOrdiniOperativiEntity
    {
        /// <summary>
        /// The article range bounds carry no DataParameter here and are limited to 50 characters by
        /// StringLen.
        /// </summary>
        private string mArticoloDa;

        private string mArticoloA;

        /// <summary>
        /// Zero is the default, so an unset supplier adds no IdAnagrafica filter.
        /// </summary>
        private int mIdAnagrafica;

        private string mClasseOrdine;

        /// <summary>
        /// Int16 field; zero likewise leaves out the StatoOrdine filter.
        /// </summary>
        private Int16 mStatoOrdine;

        /// <summary>
        /// These three codes are compared with columns of PASDocRighe, while the other selection
        /// filters use PASDocTeste.
        /// </summary>
        private string mCausaleAnalitica;

        private string mCommessa;

        private string mSottocommessa;

        /// <summary>
        /// Costruttore di default di Pellarex.Acquisti.StampeOrdiniFornitoriEntity
        /// </summary>
        public StampeOrdiniFornitoriEntity()
        {
        }

        ///<summary>
        ///Codice Articolo Da
        ///</summary>
        [DataMember]
        [StringLen(50)]
        public string ArticoloDa
        {
            get
            {
                return mArticoloDa;
            }
            set
            {
                // String != compares content, so assigning an equal string raises no
                // notifications.
                if (mArticoloDa != value)
                {
                    RaiseNotifyPropertyChanging("ArticoloDa");
                    mArticoloDa = value;
                    RaiseNotifyPropertyChanged("ArticoloDa");
                }
            }
        }

        ///<summary>
        ///Codice Articolo A
        ///</summary>
        [DataMember]
        [StringLen(50)]
        public string ArticoloA
        {
            get
            {
                return mArticoloA;
            }
            set
            {
                if (mArticoloA != value)
                {
                    RaiseNotifyPropertyChanging("ArticoloA");
                    mArticoloA = value;
                    RaiseNotifyPropertyChanged("ArticoloA");
                }
            }
        }

        /// <summary>
        /// Id Anagrafica del cliente/fornitore
        /// </summary>
        [DataMember]
        [DataParameter(Group = DataParameter.RecordSelectionsGroup, Name = KnownNames.IdAnagrafica, TableName = "PASDocTeste", FieldName = ColumnNames.IdAnagrafica, Operator = Operator.Equal, IgnoreIfDefault = true)]
        [MapInputProperty]
        public override int IdAnagrafica
        {
            // Overrides the inherited IdAnagrafica with its own backing field, so the value read
            // through this entity comes only from mIdAnagrafica.
            get
            {
                return mIdAnagrafica;
            }
            set
            {
                if (mIdAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("IdAnagrafica");
                    mIdAnagrafica = value;
                    RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        ///<summary>
        /// Classe degli ordini
        ///</summary>
        [DataMember]
        [DataParameter(Group = DataParameter.RecordSelectionsGroup, Name = KnownNames.ClasseOrdine, TableName = "PASDocTeste", FieldName = ColumnNames.CodClasse, Operator = Operator.Equal, IgnoreIfDefault = true)]
        [StringLen(10)]
        public string ClasseOrdine
        {
            get
            {
                // ClasseOrdine is limited to 10 characters and compared with the CodClasse column
                // of the header table.
                return mClasseOrdine;
            }
            set
            {
                if (mClasseOrdine != value)
                {
                    RaiseNotifyPropertyChanging("ClasseOrdine");
                    mClasseOrdine = value;
                    RaiseNotifyPropertyChanged("ClasseOrdine");
                }
            }
        }

        ///<summary>
        /// Stato degli ordini
        ///</summary>
        [DataMember]
        [DataParameter(Group = DataParameter.RecordSelectionsGroup, Name = KnownNames.StatoOrdine, TableName = "PASDocTeste", FieldName = ColumnNames.StatoOrdine, Operator = Operator.Equal, IgnoreIfDefault = true)]
        public Int16 StatoOrdine
        {
            get
            {
                return mStatoOrdine;
            }
            set
            {
                if (mStatoOrdine != value)
                {
                    RaiseNotifyPropertyChanging("StatoOrdine");
                    mStatoOrdine = value;
                    RaiseNotifyPropertyChanged("StatoOrdine");
                }
            }
        }

        ///<summary>
        /// Codice della Causale Analitica
        ///</summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = "CausaleAnalitica")]
        [DataParameter(Group = DataParameter.RecordSelectionsGroup, FieldName = ColumnNames.CodCausaleAnalitica, TableName = "PASDocRighe", Operator = Operator.Equal, IgnoreIfDefault = true)]
        public string CausaleAnalitica
        {
            get
            {
                return mCausaleAnalitica;
            }
            set
            {
                if (mCausaleAnalitica != value)
                {
                    RaiseNotifyPropertyChanging("CausaleAnalitica");
                    mCausaleAnalitica = value;
                    RaiseNotifyPropertyChanged("CausaleAnalitica");
                }
            }
        }

        ///<summary>
        /// Codice della Commessa
        ///</summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = "Commessa")]
        [DataParameter(Group = DataParameter.RecordSelectionsGroup,FieldName = ColumnNames.CodCommessa, TableName = "PASDocRighe", Operator = Operator.Equal, IgnoreIfDefault = true)]
        public string Commessa
        {
            get
            {
                return mCommessa;
            }
            set
            {
                if (mCommessa != value)
                {
                    RaiseNotifyPropertyChanging("Commessa");
                    mCommessa = value;
                    RaiseNotifyPropertyChanged("Commessa");
                }
            }
        }

        ///<summary>
        /// Codice della Sottocommessa
        ///</summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = "Sottocommessa")]
        [DataParameter(Group = DataParameter.RecordSelectionsGroup, FieldName = ColumnNames.CodSottoCommessa, TableName = "PASDocRighe", Operator = Operator.Equal, IgnoreIfDefault = true)]
        public string Sottocommessa
        {
            get
            {
                return mSottocommessa;
            }
            set
            {
                if (mSottocommessa != value)
                {
                    RaiseNotifyPropertyChanging("Sottocommessa");
                    mSottocommessa = value;
                    RaiseNotifyPropertyChanged("Sottocommessa");
                }
            }
        }

        /// <summary>
        /// Receives the shared message list; the inherited checks run first, then the article range
        /// is adjusted, and no message is ever added here.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
            // Blank means null, empty or whitespace. With ArticoloDa blank and ArticoloA "A100",
            // the pair becomes ArticoloDa "A100" and ArticoloA null, so a lone upper bound turns
            // into a lone lower bound. When both are blank or only ArticoloDa is set, nothing
            // changes.
            if (String.IsNullOrWhiteSpace(this.ArticoloDa) && !String.IsNullOrWhiteSpace(this.ArticoloA))
            {
                this.ArticoloDa = this.ArticoloA;
                // Clearing ArticoloA after the copy raises its own change notifications, so
                // listeners see both fields change.
                this.ArticoloA = null;
            }
            
        }

    }
}
