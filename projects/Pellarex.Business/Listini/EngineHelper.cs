using System.Collections.Generic;
using Pellarex.Anagrafiche;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines.Factory;

namespace Pellarex.Listini
{
    /// <summary>
    /// Logica condivisa di inserimento in anagrafica dei prodotti nuovi di un listino, come fa
    /// ImportaListinoEngine per i prodotti non codificati.
    /// </summary>
    public static class EngineHelper
    {
        /// <summary>
        /// Adds each product row to its register (products, services or internal phases), read from
        /// the engine's defaults. A product is saved only when the register engine's check passes and
        /// listaControllo is false; otherwise it is only checked.
        /// </summary>
        public static void InserisciNuoviArticoliInAnagrafica(List<RigaProdottoListinoCommon> righe, bool listaControllo)
        {
            foreach (RigaProdottoListinoCommon riga in righe)
            {
                string nomeEngine = "AnagraficaArticoli";
                if (riga.TipoProdotto == TipoArticolo.Servizio)
                {
                    nomeEngine = "AnagraficaServizi";
                }
                else if (riga.TipoProdotto == TipoArticolo.LavorazioneInterna)
                {
                    nomeEngine = "AnagraficaFasi";
                }

                AnagraficaProdottiOperativiEngine engineAnagrafica = EngineFactory.CreateEngine<AnagraficaProdottiOperativiEngine>(nomeEngine);
                AnagraficaProdottiOperativiEntity anagraficaArticolo = engineAnagrafica.ExecuteRead<AnagraficaProdottiOperativiEntity>();

                anagraficaArticolo.EntityState = CardEntityState.Added;
                anagraficaArticolo.Articolo = riga.Prodotto;
                anagraficaArticolo.TipoArticolo = riga.TipoProdotto;
                anagraficaArticolo.Descrizione = riga.Descrizione;
                anagraficaArticolo.UnitaMisuraBase = riga.UnitaMisura;
                anagraficaArticolo.UnitaMisuraInventario = riga.UnitaMisura;
                anagraficaArticolo.UnitaMisuraAcquisti = riga.UnitaMisura;
                anagraficaArticolo.UnitaMisuraVendite = riga.UnitaMisura;

                MessageList messageListArticolo = new MessageList();
                engineAnagrafica.ExecuteCheckEntity(messageListArticolo);

                if (anagraficaArticolo.IsValidated && !listaControllo)
                {
                    engineAnagrafica.ExecuteUpdate();
                }
            }
        }
    }
}
