/*
 * Sets up the form layout for purchase requests. It uses the purchase-request classes for
 * numbering and the matching property view, and calls AbilitaControlli after each load.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Operativi;

namespace Pellarex.Acquisti
{
    public class FincatoRichiestaDiAcquistoManager : FincatoDocumentiAcquistoManager
    {

        protected override string mTabellaNumerazione { get { return "STDClassiRichiesteAcquisto"; } }
        protected override string mViewNumerazione { get { return "CodClasseRichiesteDiAcquisto"; } }
        protected override string mViewProprieta { get { return "ProprietaRichDiAcquisto"; } }

        #region Metodi AF

        public FincatoRichiestaDiAcquistoEntity Entity { get { return mEntity as FincatoRichiestaDiAcquistoEntity; } }

        #endregion

        #region

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // Placed after the base load so it works on the loaded entity.
            AbilitaControlli();
        }

        #endregion

    }
}
