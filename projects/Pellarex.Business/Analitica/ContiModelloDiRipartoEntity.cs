/*
 * Holds the editable state of a distribution model: its code, a list of account rows and a
 * separate list of already-paired accounts. Each property setter does nothing when the new value
 * equals the current one; otherwise it raises a changing notification, stores the value, then
 * raises a changed notification. The constructor creates nothing, so both lists stay null until a
 * caller assigns them.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.EstroAF;


namespace Pellarex.Analitica
{
    /// <summary>
    /// Rappresenta l'entità per la definizione dei modelli di riparto
    /// </summary>
    public class ContiModelloDiRipartoEntity : AbstractModalEntity
    {
        #region Private properties

        ObservableList<RigaContiModello> mRigheConti;
        List<RigaContiModello> mContiGiaAbbinati;
        string mCodRiparto;
        #endregion

        #region Constructors

        public ContiModelloDiRipartoEntity()
        {
        }

        #endregion

        #region Funzioni di validazione
        /// <summary>
        /// The override adds nothing to messageList, so this class contributes no validation
        /// errors.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }
        #endregion

        #region Public properties
        /// <summary>
        /// Lista dei ocnti del modello di riparto
        /// </summary>
        [DataMember]
        public ObservableList<RigaContiModello> RigheConti
        {
            get { return mRigheConti; }
            set
            {
                // The comparison is by reference, so putting the same list back raises no
                // notification, even after its items were changed.
                if (mRigheConti != value)
                {
                    RaiseNotifyPropertyChanging("RigheConti");
                    mRigheConti = value;
                    RaiseNotifyPropertyChanged("RigheConti");
                }
            }
        }

        /// <summary>
        /// Conti del modello di riparto
        /// </summary>
        [DataMember]
        public List<RigaContiModello> ContiGiaAbbinati
        {
            get { return mContiGiaAbbinati; }
            set
            {
                if (mContiGiaAbbinati != value)
                {
                    RaiseNotifyPropertyChanging("ContiGiaAbbinati");
                    mContiGiaAbbinati = value;
                    RaiseNotifyPropertyChanged("ContiGiaAbbinati");
                }
            }
        }

        /// <summary>
        /// Codice del modello di riparto
        /// </summary>
        [DataMember]
        public string CodRiparto
        {
            get { return mCodRiparto; }
            set
            {
                // Strings compare by value here, so assigning equal text, or null over null,
                // raises nothing.
                if (mCodRiparto != value)
                {
                    RaiseNotifyPropertyChanging("CodRiparto");
                    mCodRiparto = value;
                    RaiseNotifyPropertyChanged("CodRiparto");
                }
            }
        }

        #endregion
    }
}
