/*
 * Carries the state of a cost-centre budget entry form: the budget, centre and sub-centre codes,
 * the body rows, a tree of rows for display and two further tree-row lists. The codes,
 * RigheTreeCdc and RigheBody are properties that raise changing and changed notifications around
 * each real change. RigheTreeBudget and RigheTreeBudgetEliminate are plain public fields that
 * raise nothing. The constructor creates no list, so each one is null until a caller assigns it.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.EstroAF;


namespace Pellarex.Analitica
{

    /// <summary>
    /// Rappresenta l'entità per l'inserimento del budget dei centri di costo
    /// </summary>
   

    [DataContract]
    public class InserimentoBudgetCdcEntity : AbstractModalEntity
    {
        #region Private properties

        /// <summary>
        /// Lista delle righe per la rappresentazione tree
        /// </summary>
        ObservableList<RigaBudgetCdcTree> mRigheTreeCdc;

        /// <summary>
        /// This is a public field, not a property, so changing it sends no notification, yet
        /// DataMember still puts it in the serialized contract.
        /// </summary>
        [DataMember]
        public List<RigaBudgetCdcTree> RigheTreeBudget;

        [DataMember]
        public List<RigaBudgetCdcTree> RigheTreeBudgetEliminate;
        #endregion

        #region Constructors
        public InserimentoBudgetCdcEntity()
        {
        }
        #endregion

        #region Funzioni di validazione
        protected override void OnIsValid(MessageList messageList)
        {
        }
        #endregion

        #region Public properties

        [DataMember]
        /// <summary>
        /// Lista delle righe di Rappresentazione TREE
        /// </summary>
        public ObservableList<RigaBudgetCdcTree> RigheTreeCdc
        {
            get { return mRigheTreeCdc; }
            set
            {
                // The comparison is by reference, so swapping in the same list instance is ignored
                // even if its contents changed.
                if (mRigheTreeCdc != value)
                {
                    RaiseNotifyPropertyChanging("RigheTreeCdc");
                    mRigheTreeCdc = value;
                    RaiseNotifyPropertyChanged("RigheTreeCdc");
                }
            }
        }

        string mCodBudget;
        [DataMember]
        /// <summary>
        /// Codice budget
        /// </summary>
        public string CodBudget
        {
            get { return mCodBudget; }
            set
            {
                if (mCodBudget != value)
                {
                    RaiseNotifyPropertyChanging("CodBudget");
                    mCodBudget = value;
                    RaiseNotifyPropertyChanged("CodBudget");
                }
            }
        }

        /// <summary>
        /// Like the other codes, this one compares by string value, so equal text or null over null
        /// is a no-op.
        /// </summary>
        string mCodCDC;
        [DataMember]
        /// <summary>
        /// Codice cdc
        /// </summary>
        public string CodCDC
        {
            get { return mCodCDC; }
            set
            {
                if (mCodCDC != value)
                {
                    RaiseNotifyPropertyChanging("CodCDC");
                    mCodCDC = value;
                    RaiseNotifyPropertyChanged("CodCDC");
                }
            }
        }

        string mCodSottoCDC;
        [DataMember]
        /// <summary>
        /// Codice sotto cdc
        /// </summary>
        public string CodSottoCDC
        {
            get { return mCodSottoCDC; }
            set
            {
                if (mCodSottoCDC != value)
                {
                    RaiseNotifyPropertyChanging("CodSottoCDC");
                    mCodSottoCDC = value;
                    RaiseNotifyPropertyChanged("CodSottoCDC");
                }
            }
        }

        /// <summary>
        /// The backing field is named mRigheBodyCdc, but the property and its notifications use the
        /// name RigheBody, so listeners must watch for RigheBody.
        /// </summary>
        ObservableList<RigaBudgetCdc> mRigheBodyCdc;
        [DataMember]
        /// <summary>
        /// Lista delle righe di body
        /// </summary>
        public ObservableList<RigaBudgetCdc> RigheBody
        {
            get { return mRigheBodyCdc; }
            set
            {
                if (mRigheBodyCdc != value)
                {
                    RaiseNotifyPropertyChanging("RigheBody");
                    mRigheBodyCdc = value;
                    RaiseNotifyPropertyChanged("RigheBody");
                }
            }
        }

        #endregion


    }
}
