/*
 * Subcontractor variant of the supplier conversion. Every new supplier entry it creates is flagged
 * as a subcontractor, and the depots named in the document are created when they do not yet exist.
 */
using Pellarex.Anagrafiche;
using Pellarex.Magazzino;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Xml.Linq;
using System.Xml.XPath;

namespace Pellarex.Common
{
    public class XMLAnagraficaTerzistaDataLayer : XMLAnagraficaFornitoreDataLayer
    {
        public XMLAnagraficaTerzistaDataLayer(string itemName)
            : base(itemName) { }

        protected override void ImpostaTerzista(AnagraficaEntity anagraficaFornitoriEntity, XElement xIdAnagrafica)
        {
            AnagraficaFornitoriEntity entity = (AnagraficaFornitoriEntity)anagraficaFornitoriEntity;

            entity.AltriDati.Terzista = true;

            // The path starts with //, so it searches the whole tree the element belongs to.
            // Convert passes a detached clone, so that tree is the clone's own subtree.
            XElement xDepositoTerzista = xIdAnagrafica.XPathSelectElement("//DepositoTerzista");

            CreaDeposito(xDepositoTerzista, true);

            XElement xDepositoAzienda = xIdAnagrafica.XPathSelectElement("//DepositoAzienda");

            CreaDeposito(xDepositoAzienda, false);
        }

        /// <summary>
        /// Does nothing when the element is absent or its depot code already exists. Otherwise it
        /// saves a fiscal depot in the company's default warehouse, with the element text as both
        /// code and description. If the check reports errors, the save is silently skipped.
        /// </summary>
        private void CreaDeposito(XElement xDeposito, bool terzista)
        {
            if (xDeposito != null && !AlbeTorCommon.GetDeposito(AlbeTor, xDeposito.Value).IsValid)
            {
                ParametriAziendaMagazzino parametriMag = AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor);
                DepositiEngine engine = CreateEngine<DepositiEngine>("Depositi");
                DepositiEntity entity = engine.ExecuteRead<DepositiEntity>();

                entity.WarningOff = true;
                entity.Deposito = xDeposito.Value;
                entity.Descrizione = xDeposito.Value;
                entity.Fiscale = true;
                entity.Magazzino = parametriMag.MagazzinoDefault;
                entity.Tipologia = terzista ? TipoDeposito.Terzista : TipoDeposito.Fisico;

                if (!engine.ExecuteCheckEntity().HasErrors)
                    engine.ExecuteUpdate();
            }
        }
    }
}
