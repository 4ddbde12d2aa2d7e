/*
 * Holds a budget header (code, description, an Int16 Esercizio and a periodicity) together with
 * several collections of rows, as a data contract whose DataMember properties travel with the
 * entity. Every property but PercorsoFile sets through one pattern: compare the new value with the
 * stored field and, only on a difference, assign it, raising the inherited change notifications
 * around the assignment. Current rows sit beside initial snapshots and lists of removed rows, so
 * code that saves the entity can compare them. The class itself never fills, copies or compares
 * these collections.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Analitica
{
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class BudgetCdcEntity : AbstractActiveCardEntity
    {
        public BudgetCdcEntity()
        {
        }

        #region Public Properties

        /// <summary>
        /// The attributes mark the code as required, with a column name and a 20-character limit;
        /// any check against them happens where they are read, since OnIsValid below adds none.
        /// </summary>
        [DataMember]
        [Required(Title = "Codice Budget")]
        [Column(Name = "CodBudget")]
        [StringLen(20)]
        public String CodBudget
        {
            get { return mCodBudget; }
            set
            {
                // For strings != compares contents, so assigning the same text again raises
                // neither notification.
                if (mCodBudget != value)
                {
                    RaiseNotifyPropertyChanging("CodBudget");
                    mCodBudget = value;
                    RaiseNotifyPropertyChanged("CodBudget");
                }
            }
        }

        [DataMember]
        [Required]
        [Column(Name = "Descrizione")]
        [StringLen(50)]
        public String Descrizione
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
        /// Being Int16, it holds only values from -32768 to 32767.
        /// </summary>
        [DataMember]
        [Required]
        [Column(Name = "CodEsercizio")]
        public Int16 Esercizio
        {
            get { return mEsercizio; }
            set
            {
                if (mEsercizio != value)
                {
                    RaiseNotifyPropertyChanging("Esercizio");
                    mEsercizio = value;
                    RaiseNotifyPropertyChanged("Esercizio");
                }
            }
        }

        [DataMember]
        [Required]
        [Column(Name = "Periodicita")]
        public PeriodicitaBudgetCdc Periodicita
        {
            get { return mPeriodicita; }
            set
            {
                if (mPeriodicita != value)
                {
                    RaiseNotifyPropertyChanging("Periodicita");
                    mPeriodicita = value;
                    RaiseNotifyPropertyChanged("Periodicita");
                }
            }
        }

        /// <summary>
        /// Only replacing the whole list passes through this setter; adding or removing rows in the
        /// current list does not reach it.
        /// </summary>
        [DataMember]
        public ObservableList<RigaBudgetCdc> RigheBudgetCdc
        {
            get { return this.mRigheBudgetCdc; }
            set
            {
                if (this.mRigheBudgetCdc != value)
                {
                    RaiseNotifyPropertyChanging("RigheBudgetCdc");
                    this.mRigheBudgetCdc = value;
                    RaiseNotifyPropertyChanged("RigheBudgetCdc");
                }
            }

        }

        [DataMember]
        public ObservableList<RigaBudgetCdcTree> RigheTreeConti
        {
            get { return mRigheTreeConti; }
            set
            {
                // Unlike most setters here, this one raises only the changed notification, with no
                // changing notification before the assignment, so listeners waiting for the
                // changing event never see this property change.
                if (mRigheTreeConti != value)
                {
                    mRigheTreeConti = value;
                    RaiseNotifyPropertyChanged("RigheTreeConti");
                }
            }
        }

        /// <summary>
        /// Without DataMember, the DataContract serializer leaves the selected tree row out, so
        /// after deserialization it is null until set again.
        /// </summary>
        public RigaBudgetCdcTree RigaCorrenteTree
        {
            get { return mRigaCorrenteTree; }
            set
            {
                if (mRigaCorrenteTree != value)
                {
                    mRigaCorrenteTree = value;
                    RaiseNotifyPropertyChanged("RigaCorrenteTree");
                }
            }
        }

        /// <summary>
        /// Adds no messages and does not call the base implementation, so this class contributes no
        /// validation of its own.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {

        }

        [DataMember]
        public List<RigaBudgetCdcImportatoBase> RigheImportateXLS
        {
            get { return mRigheImportateXLS; }
            set
            {
                if (mRigheImportateXLS != value)
                {
                    // Calling through base reaches the same inherited methods the other setters
                    // call, since this class does not override them.
                    base.RaiseNotifyPropertyChanging("RigheImportateXLS");
                    mRigheImportateXLS = value;
                    base.RaiseNotifyPropertyChanged("RigheImportateXLS");
                }
            }
        }

        // Variabili da utilizzare al salvataggio per trattare solamente le righe di dettaglio modificate, evitando sovrascritture non necessarie

        [DataMember]
        public ObservableList<RigaBudgetCdc> RigheBudgetCdcIniziale
        {
            get { return this.mRigheBudgetCdcIniziale; }
            set
            {
                if (this.mRigheBudgetCdcIniziale != value)
                {
                    RaiseNotifyPropertyChanging("RigheBudgetCdcIniziale");
                    this.mRigheBudgetCdcIniziale = value;
                    RaiseNotifyPropertyChanged("RigheBudgetCdcIniziale");
                }
            }
        }

        [DataMember]
        public ObservableList<RigaBudgetCdcTree> RigheBudgetCdcTreeIniziale
        {
            get { return this.mRigheBudgetCdcTreeIniziale; }
            set
            {
                if (this.mRigheBudgetCdcTreeIniziale != value)
                {
                    RaiseNotifyPropertyChanging("RigheBudgetCdcTreeIniziale");
                    this.mRigheBudgetCdcTreeIniziale = value;
                    RaiseNotifyPropertyChanged("RigheBudgetCdcTreeIniziale");
                }
            }
        }

        [DataMember]
        public List<RigaBudgetCdcTree> RigheTreeEliminate
        {
            get { return this.mRigheTreeEliminate; }
            set
            {
                if (this.mRigheTreeEliminate != value)
                {
                    RaiseNotifyPropertyChanging("RigheTreeEliminate");
                    this.mRigheTreeEliminate = value;
                    RaiseNotifyPropertyChanged("RigheTreeEliminate");
                }
            }
        }

        [DataMember]
        public List<RigaBudgetCdc> RigheBudgetCdEliminate
        {
            get { return this.mRigheBudgetCdEliminate; }
            set
            {
                if (this.mRigheBudgetCdEliminate != value)
                {
                    RaiseNotifyPropertyChanging("RigheBudgetCdEliminate");
                    this.mRigheBudgetCdEliminate = value;
                    RaiseNotifyPropertyChanged("RigheBudgetCdEliminate");
                }
            }
        }

        /// <summary>
        /// Auto-property: setting it raises no change notification, unlike the other properties.
        /// </summary>
        [DataMember]
        public String PercorsoFile { get; set; }

        #endregion

        #region Private Variables

        /// <summary>
        /// The constructor sets nothing, so these start at their defaults: strings and every
        /// collection null, mEsercizio 0 and mPeriodicita the enum's zero value. Callers must
        /// assign the lists before adding rows to them.
        /// </summary>
        private String mCodBudget;
        private String mDescrizione;
        private Int16 mEsercizio;
        private PeriodicitaBudgetCdc mPeriodicita;
        private ObservableList<RigaBudgetCdc> mRigheBudgetCdc;
        private ObservableList<RigaBudgetCdcTree> mRigheTreeConti;
        private RigaBudgetCdcTree mRigaCorrenteTree;
        private List<RigaBudgetCdcImportatoBase> mRigheImportateXLS;
        private ObservableList<RigaBudgetCdc> mRigheBudgetCdcIniziale;
        private ObservableList<RigaBudgetCdcTree> mRigheBudgetCdcTreeIniziale;
        private List<RigaBudgetCdcTree> mRigheTreeEliminate;
        private List<RigaBudgetCdc> mRigheBudgetCdEliminate;

        #endregion
    }
}
