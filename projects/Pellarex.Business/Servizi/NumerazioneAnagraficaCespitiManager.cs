/*
 * Card screen for an asset numbering record whose only logic locks the last serial number control
 * after each load. The lock comes from the loaded entity's TipoCespite and
 * NumerazioneMatricoleGenerale. No data-change handler recomputes it, so edits to those values
 * take effect only on the next load.
 */
using System.Windows.Forms;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Enum;


namespace Pellarex.Servizi
{
    public class NumerazioneAnagraficaCespitiManager : UIManagerBase
    {
        #region Member Variables

        protected CardCommand mServerCommand;

        #endregion

        #region Constructors and Destructors

        public NumerazioneAnagraficaCespitiManager() { }

        #endregion
        #region Properties

        public ControlDescriptor UltimoNumeroMatricola
        {
            get;
            protected set;
        }

        /// <summary>
        /// The as cast returns null when mEntity holds another type, and OnDataLoaded would then
        /// throw when it reads TipoCespite.
        /// </summary>
        public NumerazioneAnagraficaCespitiEntity Entity
        {
            get { return mEntity as NumerazioneAnagraficaCespitiEntity; }
        }

        #endregion

        #region Methods

        public override void OnInit()
        {
            mServerCommand = this.CreateCommand<CardCommand>();
        }

        protected override void OnDataLoaded()
        {
            // Base load handling runs first, so the lock below is applied on top of whatever state
            // it sets.
            base.OnDataLoaded();

            // The last serial number is editable only for tangible assets without general serial
            // numbering. Any other asset type, or NumerazioneMatricoleGenerale set, locks it.
            this.UltimoNumeroMatricola.IsReadOnly =  Entity.TipoCespite != TipologiaCespite.Materiale || Entity.NumerazioneMatricoleGenerale;
      }


        #endregion
    }
}
