/*
 * Builds the stock-info widget for an item on a document line. On ReadData it loads the item
 * master and skips items that are not plain articles, or that are parent phases with a light or
 * weighed card bill of materials. It then asks the warehouse data layer for the depot and date to
 * use and for the stock indices. The indices are shown as rows, converted to the line's unit of
 * measure when that differs from the base unit, followed by a link to the item dashboard. Messages
 * gathered while the indices are computed reach the caller only for some causali and card states.
 */
using System;
using System.Collections.Generic;
using Pellarex.DistintaBase;
using Pellarex.Magazzino;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using AlbeTorCommon = Pellarex.Common.AlbeTorCommon;

namespace Pellarex.Widgets
{
    public class ArticoloInfoEngine : WidgetEngineBase
    {
        #region constructor
        protected ArticoloInfoEngine(string itemName) : base(itemName) { }
        #endregion
        #region properties
        /// <summary>
        /// Typed view of the base entity; the cast throws if the widget was given an entity of
        /// another type.
        /// </summary>
        protected ArticoloInfoEntity Entity
        {
            get
            {
                return (ArticoloInfoEntity)mEntity;
            }
        }
        #endregion
        #region base overrides
        /// <summary>
        /// Only ReadData is handled here; every other action name goes to the base ExecuteAction.
        /// ReadData returns an empty result with no rows when the item is invalid or is not an
        /// article.
        /// </summary>
        protected override ResultEntity Action(string actionName)
        {
            if (actionName == "ReadData")
            {
                ResultEntity result = new ResultEntity();
                MessageList messageList = new MessageList();

                //leggiamo l'anagrafica dell'articolo
                ProdottiArticoli prodottiArticoli = AlbeTorCommon.GetProdottiArticoli(AlbeTor, Entity.Articolo);

                if (prodottiArticoli.IsValid && prodottiArticoli.TipoProdotto == TipoArticolo.Articolo)
                {
                    // Parent phases whose bill of materials is a light or weighed card stop here,
                    // with no rows and no messages.
                    if (prodottiArticoli.TipoArticoloProduzione == TipoArticoloProduzione.FasePadre)
                    {
                        DistintaBaseDataLayer dlDistinta = CreateDataLayer<DistintaBaseDataLayer>("DistintaBaseDataLayer");
                        bool isDistintaBase = false;
                        TipoDistintaBase tipoDistintaBase = TipoDistintaBase.DistintaBase;
                        dlDistinta.IsDistintaBase(Entity.Articolo, ref isDistintaBase, ref tipoDistintaBase);
                        if (isDistintaBase)
                        {
                            if (tipoDistintaBase == TipoDistintaBase.SchedaLeggera || tipoDistintaBase == TipoDistintaBase.SchedaPesata)
                            {
                                return result;
                            }
                        }
                    }

                    // Kept at MinValue, so the index calculation never receives an expected
                    // delivery date from this widget.
                    DateTime dataPresuntaConsegna = DateTime.MinValue;
                    ArticoloMagazzinoDataLayer dlArticoloMagazzino = CreateDataLayer<ArticoloMagazzinoDataLayer>("ArticoloMagazzinoDataLayer");
                    string deposito = dlArticoloMagazzino.DeterminaDepositoCalcolo(Entity.Causale1, Entity.Causale2, Entity.Deposito1, Entity.Deposito2);
                    // When the data layer yields no depot from the two causali and depots, the
                    // first depot is used.
                    if (string.IsNullOrWhiteSpace(deposito))
                        deposito = Entity.Deposito1;
                    DateTime dataCalcolo = dlArticoloMagazzino.DeterminaDataCalcolo(Entity.DataDocumento, Entity.DataRegistrazione);

                    // Notices raised during the calculation collect in messageList and are
                    // forwarded only further down. A card still in Added state passes 0 instead of
                    // its document id.
                    IndiciMagazzino indici = dlArticoloMagazzino.GetIndiciMagazzino
                            (Entity.Articolo,
                             deposito,
                             dataCalcolo,
                             dataPresuntaConsegna,
                             Entity.TipoControlloDisponibilita,
                             Entity.Quantita,
                             Entity.TipoDocumento,
                             (Entity.CardEntityState == CardEntityState.Added ? 0 : Entity.IdDocumento),
                             messageList
                            );

                    // Units are compared ignoring case. When they differ, two blocks are shown:
                    // first the indices divided by the conversion factor, in the line unit, then
                    // the raw values in the base unit. A zero factor falls back to dividing by
                    // one. Example: 120 base units available with factor 12 shows 10.
                    if (Entity.UnitaMisura.ToUpper() != Entity.UnitaMisuraBase.ToUpper())
                    {
                        AddRow(new TextItem("Un.Mis."), Entity.UnitaMisura);
                        AddRow(new TextItem("Disponibile"), indici.Disponibile / (Entity.FattoreConversione != decimal.Zero ? Entity.FattoreConversione : decimal.One), "Numerico");
                        AddRow(new TextItem("Impegnato"), indici.Impegnato / (Entity.FattoreConversione != decimal.Zero ? Entity.FattoreConversione : decimal.One), "Numerico");
                        AddRow(new TextItem("Ordinato"), indici.Ordinato / (Entity.FattoreConversione != decimal.Zero ? Entity.FattoreConversione : decimal.One), "Numerico");
                        AddRow(new TextItem("Vendibile"), indici.Vendibile / (Entity.FattoreConversione != decimal.Zero ? Entity.FattoreConversione : decimal.One), "Numerico");
                        AddRow(new TextItem(" "), " ");
                        AddRow(new TextItem("Un.Mis. Base"), Entity.UnitaMisuraBase);
                        AddRow(new TextItem("Disponibile"), indici.Disponibile, "Numerico");
                        AddRow(new TextItem("Impegnato"), indici.Impegnato, "Numerico");
                        AddRow(new TextItem("Ordinato"), indici.Ordinato, "Numerico");
                        AddRow(new TextItem("Vendibile"), indici.Vendibile, "Numerico");
                    }
                    else
                    {
                        AddRow(new TextItem("Disponibile"), indici.Disponibile, "Numerico");
                        AddRow(new TextItem("Impegnato"), indici.Impegnato, "Numerico");
                        AddRow(new TextItem("Ordinato"), indici.Ordinato, "Numerico");
                        AddRow(new TextItem("Vendibile"), indici.Vendibile, "Numerico");
                    }

                    // Link row with no label that opens the item dashboard through the
                    // ApriCruscottoArticoli action.
                    AddRow(null, new TextItem("Vai a Cruscotto Articoli").Text, new WidgetAction("ApriCruscottoArticoli", null, WidgetActionTemplate.Hyperlink));
  
                    // Messages are added to the result only when four things hold: the first
                    // causale is valid, its available-quantity flag is positive, the calculation
                    // produced messages, and the card is being added or modified.
                    CausaliMagazzino causale = AlbeTorCommon.GetCausaliMagazzino(AlbeTor, Entity.Causale1);
                    if (causale.IsValid && causale.FlagQtaDisponibile == Segno.Positivo && messageList.Count > 0)
                    {
                        if (Entity.CardEntityState == CardEntityState.Modified || Entity.CardEntityState == CardEntityState.Added)
                        {
                            result.MessageList.AddRange(messageList);
                        }
                    }

                    
                }
               
                return result;
            }
            else
            {
                return ExecuteAction(actionName);
            }
        }
        #endregion
    }
}
