/*
 * Computes shipping figures for an article quantity. CreateEDI reads the article code, quantity
 * and unit from Parameters into fields, then ImpostaPesiColliArticolo converts the quantity to the
 * base unit, scales the article's weights and volume by it, and derives a package count.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Magazzino;

namespace Pellarex.Common
{
    public class ProdottiPesiColliDataInfoProvider: EntityDataInfoProviderBase
    {
        /// <summary>
        /// One result object is created per provider and filled again on each CreateEDI call, so
        /// every call returns this same instance.
        /// </summary>
        private ProdottiPesiColliResult mEntityInstance = new ProdottiPesiColliResult();

        private decimal mQuantita;
        private string mCodiceArticolo;
        private string mUnitaMisura;

        #region Override

        protected override Type GetEDIType(string EDIName)
        {
            return typeof(ProdottiPesiColliResult);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            mCodiceArticolo = (string)Parameters["CodArt"].Value;
            mQuantita = (decimal)Parameters["Quantita"].Value;
            mUnitaMisura = (string)Parameters["UnitaMisura"].Value;

            // Must run after the three fields above are set, because it reads them.
            ImpostaPesiColliArticolo();

            return mEntityInstance;
        }

        #endregion

        private void ImpostaPesiColliArticolo()
        {
            var articoliMagLayer = CreateDataLayer<ArticoloMagazzinoDataLayer>("ArticoloMagazzinoDataLayer");

            // The quantity is multiplied by the unit conversion factor and then rounded. For
            // example, 3 units with a factor of 12 give 36 base units before rounding.
            decimal qta = ProdottiBase.ArrotondaQuantita(mQuantita * articoliMagLayer.FattConvUnMis(mCodiceArticolo, mUnitaMisura));
            mEntityInstance.QuantitaBase = qta;

            ProdottiArticoli articolo = AlbeTorCommon.GetProdottiArticoli(AlbeTor, mCodiceArticolo);
            mEntityInstance.Articolo = articolo.CodiceProdotto;
            mEntityInstance.UnitaMisura = mUnitaMisura;
            // Net weight, gross weight and volume all use the converted base quantity, not the
            // quantity as entered.
            mEntityInstance.PesoNetto = articolo.PesoNetto * qta;
            mEntityInstance.PesoLordo = articolo.PesoLordo * qta;
            mEntityInstance.Cubaggio = articolo.Cubaggio * qta;

            // With pieces per package set, the count rounds up, so 25 pieces at 12 per package
            // give 3. Otherwise packages per piece times quantity is rounded down, so 2 × 3.5
            // gives 7.
            if (articolo.NrPezziPerCollo != 0)
                mEntityInstance.NumeroColli = Convert.ToInt32(Math.Ceiling(qta / articolo.NrPezziPerCollo));
            else
                mEntityInstance.NumeroColli = Convert.ToInt32(Math.Floor((decimal)articolo.NrColliPerPezzo * qta));
        }
    }
}
