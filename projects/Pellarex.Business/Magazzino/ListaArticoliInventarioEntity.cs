/*
 * Holds two display options, a TipoOrdinamento value and a RigheArticoli collection as a
 * data-contract entity derived from InvioMailBaseReportEntity. The two bool options are passed as
 * Formulas-group DataParameter values, while TipoOrdinamento and RigheArticoli carry only
 * DataMember. Each setter raises changing and changed notifications only when the new value
 * differs.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.Magazzino
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ListaArticoliInventarioEntity : InvioMailBaseReportEntity
    {
        #region VARIABLES
        /// <summary>
        /// Fields are implicitly private; the bools start false, TipoOrdinamento at 0 and
        /// RigheArticoli at null.
        /// </summary>
        bool mVisualizzaQuantitaFisica;
        bool mVisualizzaDettagli;
        int mTipoOrdinamento;
        TempTable1N mRigheArticoli;
        #endregion

        #region METHODS
        /// <summary>
        /// Empty override, so no messages are added and the base check is not invoked.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {

        }
        #endregion

        /// <summary>
        /// The formula Name given here is VisualizzaQtaFisica, which is not the property name, so
        /// renaming the property does not change the string passed.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Formulas", Name = "VisualizzaQtaFisica")]
        public bool VisualizzaQuantitaFisica
        {
            get { return mVisualizzaQuantitaFisica; }
            set
            {
                if (mVisualizzaQuantitaFisica != value)
                {
                    RaiseNotifyPropertyChanging("VisualizzaQuantitaFisica");
                    mVisualizzaQuantitaFisica = value;
                    RaiseNotifyPropertyChanged("VisualizzaQuantitaFisica");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Formulas", Name = "VisualizzaDettagli")]
        public bool VisualizzaDettagli
        {
            get { return mVisualizzaDettagli; }
            set
            {
                if (mVisualizzaDettagli != value)
                {
                    RaiseNotifyPropertyChanging("VisualizzaDettagli");
                    mVisualizzaDettagli = value;
                    RaiseNotifyPropertyChanged("VisualizzaDettagli");
                }
            }
        }

        /// <summary>
        /// Plain int with no range check here; this class does not define which values are
        /// meaningful.
        /// </summary>
        [DataMember]
        public int TipoOrdinamento
        {
            get { return mTipoOrdinamento; }
            set
            {
                if (mTipoOrdinamento != value)
                {
                    RaiseNotifyPropertyChanging("TipoOrdinamento");
                    mTipoOrdinamento = value;
                    RaiseNotifyPropertyChanged("TipoOrdinamento");
                }
            }
        }

        /// <summary>
        /// The setter compares with != on TempTable1N, so an assignment that compares equal to the
        /// current value raises no notifications.
        /// </summary>
        [DataMember]
        public TempTable1N RigheArticoli
        {
            get { return mRigheArticoli; }
            set
            {
                if (mRigheArticoli != value)
                {
                    RaiseNotifyPropertyChanging("RigheArticoli");
                    mRigheArticoli = value;
                    RaiseNotifyPropertyChanged("RigheArticoli");
                }
            }
        }
    }
}
