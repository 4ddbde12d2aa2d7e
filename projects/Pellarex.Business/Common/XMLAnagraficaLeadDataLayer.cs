/*
 * Registry conversion for documents that may describe a lead. ImpostaLead reads the whole document
 * and sets mLead, and every other override branches on that flag. When it is true they pick the
 * lead engine, entity and CRM tables; otherwise they pick the customer ones. Convert calls
 * ImpostaLead before any lookup, so the flag is fixed before tables are chosen. No cross area is
 * offered: GetCrossEngine and GetCrossEntity return null.
 */
using Pellarex.Anagrafiche;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Xml.Linq;
using System.Xml.XPath;

namespace Pellarex.Common
{
    public class XMLAnagraficaLeadDataLayer : XMLAnagraficaOperativaDataLayer
    {
        public XMLAnagraficaLeadDataLayer(string itemName)
            : base(itemName) { }

        protected override AnagraficaEngine GetEngine()
        {
            AnagraficaEngine engine = null;
            if (mLead)
                engine = CreateEngine<AnagraficaLeadsEngine>("AnagraficaLeads");
            else
                engine = CreateEngine<AnagraficaClientiEngine>("AnagraficaClienti");
            return engine;
        }

        protected override AnagraficaEntity GetEntity(AnagraficaEngine engine)
        {
            AnagraficaEntity entity = null;
            if (mLead)
                entity = engine.ExecuteRead<AnagraficaLeadsEntity>();
            else
                entity = engine.ExecuteRead<AnagraficaClientiEntity>();
            return entity;
        }

        protected override string GetTableNameAnagrafiche()
        {
            if (mLead)
                return "CRMAnagrafiche";
            else
                return "STDAnagrafiche";
        }

        /// <summary>
        /// The crossarea argument is ignored, so a cross lookup run while mLead is false searches
        /// the same customer table as the first lookup.
        /// </summary>
        protected override string GetTableName(bool crossarea)
        {
            if (mLead)
                return "CRMAnagraficaClienti";
            else
                return "STDAnagraficaClienti";
        }

        protected override AnagraficaEngine GetCrossEngine()
        {
            return null;
        }

        protected override AnagraficaEntity GetCrossEntity(AnagraficaEngine engine, int idAnagrafica)
        {
            return null;
        }

        protected override void ImpostaLead(XDocument xmlDoc)
        {
            // cerco un tag offertevendita e tipologiaanagrafica = 3 che mi indica che è un LEAD
            XElement xLead = xmlDoc.XPathSelectElement("//OfferteVendita");
            XElement xTipologiaAnagrafica = xmlDoc.XPathSelectElement("//TipologiaAnagrafica");

            // Both elements are searched anywhere in the document. mLead becomes true only when an
            // OfferteVendita element exists and the first TipologiaAnagrafica holds exactly the
            // text 3; a value such as " 3" gives false.
            if (xLead != null && xTipologiaAnagrafica != null && xTipologiaAnagrafica.Value == "3")
                mLead = true;
            else
                mLead = false;
        }
    }
}
