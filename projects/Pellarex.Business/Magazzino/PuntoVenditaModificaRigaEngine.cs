/*
 * Prepares the point-of-sale line edit window. Read takes the number of sales discounts from the
 * company sales parameters. It sets whether receipt prices include VAT from the receipt
 * parameters' ListinoIvato, and it applies the current exchange rate to the document.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF.Engines;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.Anagrafiche;

namespace Pellarex.Magazzino
{
    public class PuntoVenditaModificaRigaEngine : CodeWindowEngineBase
    {
        #region Constructor
        protected PuntoVenditaModificaRigaEngine(string itemName) : base(itemName) { }
        #endregion

        #region Properties
        public PuntoVenditaModificaRigaEntity Entity
        {
            get { return mEntity as PuntoVenditaModificaRigaEntity; }
        }
        #endregion

        #region Overrides
        protected override AbstractCodeWindowEntity Read(GenericParamEntity param)
        {
            base.Read(param);

            var paramAzienda = Pellarex.Common.AlbeTorCommon.GetParametriAziendaVendite(AlbeTor);
            Entity.NumeroSconti = paramAzienda.NumeroScontiVendita;

            var paramScontrini = Pellarex.Common.AlbeTorCommon.GetParametriScontrini(AlbeTor);
            Entity.ScontrinoIvato = paramScontrini.ListinoIvato;

            // The exchange rate is read from the current context, not from any document data, each
            // time the window is read.
            Entity.SetCambioDocumento(Pellarex.Common.AlbeTorCommon.GetCambio(AlbeTor));

            return Entity;
        }
        #endregion
    }
}
