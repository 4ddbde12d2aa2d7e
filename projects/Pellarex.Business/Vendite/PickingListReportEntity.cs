/*
 * Extends InvioMailBaseReportEntity with the parameters for a picking-list report: two display
 * switches and two temporary tables of document rows and detail rows. Each setter raises changing
 * and changed notifications only when the new value differs, and uses nameof so the names track
 * renames. The tables are compared by reference, so assigning the same instance again raises
 * nothing. Changes made inside a table also raise nothing here.
 */
using System.Runtime.Serialization;

using Pellarex.EstroAF;
using Pellarex.Operativi;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class PickingListReportEntity : InvioMailBaseReportEntity
    {
        #region Member Variables
        private bool mMostraTotali = false;
        private bool mVisualizzaSoloSelezionati = false;
        private TempTable mRigheDocumenti;
        private TempTable mRigheDettagli;
        #endregion

        #region Public Properties

        /// <summary>
        /// Passed as a report formula with IgnoreIfDefault off, so a false value is still sent
        /// rather than treated as absent.
        /// </summary>
        [DataMember]
        [DataParameter(Name = "MostraTotali", Group = "Formulas", IgnoreIfDefault = false)]
        public bool MostraTotali
        {
            get { return mMostraTotali; }
            set
            {
                if (mMostraTotali != value)
                {
                    RaiseNotifyPropertyChanging(nameof(MostraTotali));
                    mMostraTotali = value;
                    RaiseNotifyPropertyChanged(nameof(MostraTotali));
                }
            }
        }

        /// <summary>
        /// Serialized but carries no DataParameter, unlike MostraTotali, so no attribute passes it
        /// to the report.
        /// </summary>
        [DataMember]
        public bool VisualizzaSoloSelezionati
        {
            get { return mVisualizzaSoloSelezionati; }
            set
            {
                if (mVisualizzaSoloSelezionati != value)
                {
                    RaiseNotifyPropertyChanging(nameof(VisualizzaSoloSelezionati));
                    mVisualizzaSoloSelezionati = value;
                    RaiseNotifyPropertyChanged(nameof(VisualizzaSoloSelezionati));
                }
            }
        }

        [DataMember]
        public TempTable RigheDocumenti
        {
            get { return mRigheDocumenti; }
            set
            {
                if (mRigheDocumenti != value)
                {
                    RaiseNotifyPropertyChanging(nameof(RigheDocumenti));
                    mRigheDocumenti = value;
                    RaiseNotifyPropertyChanged(nameof(RigheDocumenti));
                }
            }
        }

        [DataMember]
        public TempTable RigheDettagli
        {
            get { return mRigheDettagli; }
            set
            {
                if (mRigheDettagli != value)
                {
                    RaiseNotifyPropertyChanging(nameof(RigheDettagli));
                    mRigheDettagli = value;
                    RaiseNotifyPropertyChanged(nameof(RigheDettagli));
                }
            }
        }

        #endregion

        #region Constuctor
        /// <summary>
        /// The switches start false and both tables null.
        /// </summary>
        public PickingListReportEntity()
        {
        }
        #endregion
    }
}
