/*
 * Registry conversion for stock-movement documents, where the counterpart kind is read from the
 * document rather than fixed by the class. ImpostaControparteMagazzino runs in Convert before any
 * lookup and maps the stock reason to a customer or supplier kind kept in mTipoControparte. The
 * engine, entity and table overrides then choose the matching variants, with the opposite kind as
 * the cross area. A document without a valid reason is rejected with an exception. The same method
 * also fills a missing document date from the registration date.
 */
using Pellarex.Anagrafiche;
using Pellarex.Magazzino;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Xml.Linq;
using System.Xml.XPath;

namespace Pellarex.Common
{
    public class XMLAnagraficaMagazzinoDataLayer : XMLAnagraficaOperativaDataLayer
    {
        /// <summary>
        /// Holds the enum's default until ImpostaControparteMagazzino sets it. For a kind other
        /// than Cliente or Fornitore, the engine and entity overrides return null.
        /// </summary>
        private TipoAnagraficaOperativa mTipoControparte;

        public XMLAnagraficaMagazzinoDataLayer(string itemName) : base(itemName) { }

        protected override AnagraficaEngine GetEngine()
        {
            AnagraficaEngine engine = null;

            if (mTipoControparte == TipoAnagraficaOperativa.Cliente)
                engine = CreateEngine<AnagraficaClientiEngine>("AnagraficaClienti");
            else if (mTipoControparte == TipoAnagraficaOperativa.Fornitore)
                engine = CreateEngine<AnagraficaFornitoriEngine>("AnagraficaFornitori");

            return engine;
        }

        protected override AnagraficaEntity GetEntity(AnagraficaEngine engine)
        {
            AnagraficaEntity entity = null;

            if (mTipoControparte == TipoAnagraficaOperativa.Cliente)
                entity = engine.ExecuteRead<AnagraficaClientiEntity>();
            else if (mTipoControparte == TipoAnagraficaOperativa.Fornitore)
                entity = engine.ExecuteRead<AnagraficaFornitoriEntity>();

            return entity;
        }

        protected override AnagraficaEngine GetCrossEngine()
        {
            AnagraficaEngine engine = null;

            if (mTipoControparte == TipoAnagraficaOperativa.Fornitore)
                engine = CreateEngine<AnagraficaClientiEngine>("AnagraficaClienti");
            else if (mTipoControparte == TipoAnagraficaOperativa.Cliente)
                engine = CreateEngine<AnagraficaFornitoriEngine>("AnagraficaFornitori");

            return engine;
        }

        protected override AnagraficaEntity GetCrossEntity(AnagraficaEngine engine, int idAnagrafica)
        {
            AnagraficaEntity entity = null;

            if (mTipoControparte == TipoAnagraficaOperativa.Fornitore)
                entity = engine.ExecuteRead<AnagraficaClientiEntity>(idAnagrafica, false);
            else if (mTipoControparte == TipoAnagraficaOperativa.Cliente)
                entity = engine.ExecuteRead<AnagraficaFornitoriEntity>(idAnagrafica, false);

            return entity;
        }

        /// <summary>
        /// Example: a supplier movement gives STDAnagraficaFornitori for the first lookup and
        /// STDAnagraficaClienti for the cross-area one. Any other kind returns an empty string.
        /// </summary>
        protected override string GetTableName(bool crossarea)
        {
            if (mTipoControparte == TipoAnagraficaOperativa.Cliente)
            {
                if (!crossarea)
                    return "STDAnagraficaClienti";
                else
                    return "STDAnagraficaFornitori";
            }
            else if (mTipoControparte == TipoAnagraficaOperativa.Fornitore)
            {
                if (!crossarea)
                    return "STDAnagraficaFornitori";
                else
                    return "STDAnagraficaClienti";
            }
            
            return "";
        }

        protected override void ImpostaControparteMagazzino(XDocument xmlDoc)
        {
            // cerco un tag movimentimagazzino e la causale per determinare il tipo di controparte
            XElement xMovimentiMagazzino = xmlDoc.XPathSelectElement("//MovimentiMagazzino");
            XElement xCausaleMagazzino = xmlDoc.XPathSelectElement("//CausaleMagazzino");

            // The type is set only when both elements exist and the reason is valid. Otherwise
            // the document cannot be converted.
            bool controparteImpostata = false;
            if (xMovimentiMagazzino != null && xCausaleMagazzino != null)
            {
                // The reason code is the text of the first CausaleMagazzino element anywhere in
                // the document. Only a reason reported as valid supplies the counterpart kind.
                CausaliMagazzino causale = AlbeTorCommon.GetCausaliMagazzino(AlbeTor, xCausaleMagazzino.Value);
                if (causale.IsValid)
                {
                    mTipoControparte = causale.TipoControparte;
                    controparteImpostata = true;
                }
            }
            // Convert calls this before checking for a VAT number or fiscal code. The exception is
            // therefore raised for any document with a non-zero IdAnagrafica, even one that would
            // otherwise be returned unchanged.
            if (!controparteImpostata)
                throw new InvalidOperationException("Causale di magazzino mancante o non valida.");

            // se manca la data documento la imposto al valore della data di registrazione
            XElement xDataDocumento = xmlDoc.XPathSelectElement("MovimentiMagazzino/DataDocumento");
            // These paths are relative to the document node, so they match only when
            // MovimentiMagazzino is the root element. The new DataDocumento copies the
            // registration date text and is placed right after DataRegistrazione.
            XElement xDataRegistrazione = xmlDoc.XPathSelectElement("MovimentiMagazzino/DataRegistrazione");

            if (xDataDocumento == null && xDataRegistrazione != null)
            {
                xDataDocumento = new XElement("DataDocumento", xDataRegistrazione.Value);
                xDataRegistrazione.AddAfterSelf(xDataDocumento);
            }
        }
    }
}
