/*
 * Sets up the form layout for requests for quotation to suppliers. It numbers with the supplier
 * quotation classes and uses their property view, and calls AbilitaControlli after each load.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Operativi;

namespace Pellarex.Acquisti
{
    public class FincatoRichiestaDiOffertaManager : FincatoDocumentiAcquistoManager
    {
        protected override string mTabellaNumerazione { get { return "STDClassiOfferte"; } }
        protected override string mViewNumerazione { get { return "CodClasseRichOfferteForn"; } }
        protected override string mViewProprieta { get { return "ProprietaRichOffertaAFornitore"; } }

        #region Metodi AF

        public FincatoRichiestaDiOffertaEntity Entity { get { return mEntity as FincatoRichiestaDiOffertaEntity; } }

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
