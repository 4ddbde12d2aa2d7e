/*
 * Handles moving an article quantity into a package of a packing list. On "Ok", Action loads the
 * article's packaging types and runs ControlloVolumeCollo against the target package. It then
 * returns either the entity's generated result or a result carrying the error message. The check
 * works in one of two modes chosen by the entity: total volume against the package's volume, or
 * quantity per packaging type against each configured maximum. Read and CheckEntity add nothing to
 * the base.
 */
using System.Collections.Generic;
using System.Linq;
using Pellarex.Common;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Magazzino;

namespace Pellarex.Vendite
{
    /// <summary>
    /// Engine for managing Spostamento Articolo PackingList entity
    /// </summary>
    public class SpostamentoArticoloPackingListEngine : ModalEngineBase
    {
        /// <summary>
        /// Initializes a new instance
        /// </summary>
        /// <param name="itemName">Item name</param>
        protected SpostamentoArticoloPackingListEngine(string itemName) : base(itemName) { }

        /// <summary>
        /// Gets Entity casted
        /// </summary>
        protected SpostamentoArticoloPackingListEntity Entity { get { return mEntity as SpostamentoArticoloPackingListEntity; } }

        /// <summary>
        /// Check standard
        /// </summary>  
        /// <param name="messageList">message item</param>
        protected override void CheckEntity(MessageList messageList)
        {
        }

        /// <summary>
        /// Read function
        /// </summary>
        /// <param name="param">GenericParamEntity</param>
        /// <returns>An AbstractModalEntity</returns>
        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            mEntity = base.Read(param);
            return mEntity;
        }

        /// <summary>
        /// Perform UI action
        /// </summary>
        /// <param name="actionName">Action name</param>
        protected override ResultEntity Action(string actionName)
        {
            // Any action name other than "Ok" returns this empty result.
            SpostamentoArticoloPackingListResult result = new SpostamentoArticoloPackingListResult();

            if (actionName == "Ok")
            {
                string message = string.Empty;
                List<RigaConfezioneArticolo> datiConfezione = new List<RigaConfezioneArticolo>();
                // When the article's packaging data is not valid, the list stays empty, and in
                // count mode the check then fails with the "no packaging supported" message.
                TipologiaConfezioneArticolo tipologiaConfezione = AlbeTorCommon.GetTipologiaConfezioneArticolo(AlbeTor, Entity.RigaCollo.Articolo);
                if (tipologiaConfezione.IsValid == true)
                {
                    datiConfezione = tipologiaConfezione.DatiConfezione;
                }

                // The target package is RigaCollo.ColloFiglio and its volume limit is
                // RigaCollo.Volume; the share being moved is computed from VolumeOriginale,
                // Quantita and QuantitaSpostamento.
                if (ControlloVolumeCollo(
                            Entity.VolumeOriginale,
                            Entity.RigaCollo.Volume,
                            Entity.RigaCollo.ColloFiglio,
                            Entity.Quantita,
                            Entity.QuantitaSpostamento,
                            Entity.TipologiaConfezione,
                            datiConfezione,
                            out message) == false)
                {
                    // On failure, the returned result carries only this error message.
                    result.MessageList.Add(new MessageItem(message, -1, MessageType.Error));
                }
                else
                {
                    // On success, the empty result is replaced by the one that GeneraResult builds
                    // for the target package.
                    result = Entity.GeneraResult(Entity.RigaCollo.ColloFiglio);
                }
            }

            return result;
        }

        /// <summary>
        /// Returns false with a message when moving qtaDaAssociare units into package numeroCollo
        /// would break its limits, and leaves the message empty on success. volume is the volume of
        /// qtaDettaglio units, so the share moved is volume / qtaDettaglio * qtaDaAssociare; a
        /// qtaDettaglio of zero throws DivideByZeroException. Being virtual, the whole rule can be
        /// replaced by a subclass.
        /// </summary>
        protected virtual bool ControlloVolumeCollo(decimal volume, decimal volumeCollo, string numeroCollo, decimal qtaDettaglio, decimal qtaDaAssociare, string tipologiaConfezione, List<RigaConfezioneArticolo> datiConfezione, out string message)
        {
            bool result = true;
            message = string.Empty;

            if (Entity.ControlloRiempimentoColloSuNumeroConfezioni == false)
            {
                // Together, the two sums cover every row already in the package, article or not.
                // Example: 7 already present, volume 10 for 5 units, moving 2 adds 4, and a total
                // of 11 against a limit of 10 fails.
                if ((Entity.DettagliMovimentazionePacking.Where(a => a.ColloPadre == numeroCollo && a.ArticoloCollo == false).Sum(a => a.Volume) +
                    Entity.DettagliMovimentazionePacking.Where(a => a.ColloPadre == numeroCollo && a.ArticoloCollo == true).Sum(a => a.Volume) +
                    volume / qtaDettaglio * qtaDaAssociare) > volumeCollo)
                {
                    message = "Non è possibile includere al collo in quanto supera il volume massimo consentito.";
                    result = false;
                }
            }
            else
            {
                // In count mode, an article with no packaging data is always rejected.
                if (datiConfezione.Count > 0)
                {
                    // The requested packaging type must be one of the article's configured types.
                    if (datiConfezione.Where(a => a.CodTipologiaConfezione == tipologiaConfezione).ToList().Count == 0)
                    {
                        message = "Non è possibile includere al collo in quanto la tipologia non è presente nell'elenco delle confezioni.";
                        result = false;
                    }

                    if (result == true)
                    {
                        // Each configured packaging of the requested type is checked in turn; after
                        // the first one over its limit, the rest are skipped and that message is kept.
                        foreach (RigaConfezioneArticolo confezione in datiConfezione.Where(a => a.CodTipologiaConfezione == tipologiaConfezione))
                        {
                            if (result == true)
                            {
                                // Collects the rows already in the target package that have this
                                // packaging type.
                                List<RigaDettaglioMovimentazionePackingListAssegnazione> lista = (from a in Entity.DettagliMovimentazionePacking
                                                                                                  where a.ColloPadre == numeroCollo && a.TipologiaConfezione == confezione.CodTipologiaConfezione
                                                                                                  select a).ToList();
                                if (lista.Count > 0)
                                {
                                    // Their quantities plus the moved quantity must not exceed the
                                    // maximum: rows of 6 and 3 plus 2 give 11, which is over a
                                    // maximum of 10.
                                    if ((from a in lista select a.QtaDettaglio).Sum() + qtaDaAssociare > confezione.NrMassumoConfezioni)
                                    {
                                        message = "Non è possibile includere al collo in quanto la confezione " + confezione.CodTipologiaConfezione + " supera il numero massimo consentito.";
                                        result = false;
                                    }
                                }
                                else
                                {
                                    // With no such rows, only the moved quantity is compared with
                                    // the maximum.
                                    if (qtaDaAssociare > confezione.NrMassumoConfezioni)
                                    {
                                        message = "Non è possibile includere al collo in quanto la confezione " + confezione.CodTipologiaConfezione + " supera il numero massimo consentito.";
                                        result = false;
                                    }
                                }
                            }
                        }
                    }

                }
                else
                {
                    result = false;
                    message = "Non è possibile includere al collo in quanto non supporta nessuna confezione.";
                }
            }

            return result;
        }

    }
}
