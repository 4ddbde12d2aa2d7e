/*
 * Specializes the distinta base engine for the neutral kind, working on a
 * GestioneDistintaBaseNeutraEntity. Read loads the record through the base, adds link and phase
 * rows from earlier revisions, and attaches the article's variant and option categories fetched
 * from AlbeTor. The save checks add warnings for incomplete link and phase rows, plus errors for
 * missing provenance. Each override calls its base version first and then adds the
 * neutral-specific work.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;

namespace Pellarex.DistintaBase
{
    public class GestioneDistintaBaseNeutraEngine : GestioneDistintaBaseEngine
    {
        /// <summary>
        /// The cast runs on every access, so mBusinessEntity must hold a
        /// GestioneDistintaBaseNeutraEntity or an InvalidCastException is thrown.
        /// </summary>
        protected GestioneDistintaBaseNeutraEntity Entity => (GestioneDistintaBaseNeutraEntity)mBusinessEntity;

        /// <summary>
        /// Protected, so only this class or a derived one can create it; item goes to the base
        /// unchanged.
        /// </summary>
        protected GestioneDistintaBaseNeutraEngine(string item) : base(item)
        {
        }

        /// <summary>
        /// Hands back whatever RigheLegami.GetDeleted reports for the link rows.
        /// </summary>
        public override IList GetDeletedLegami()
        {
            return Entity.RigheLegami.GetDeleted();
        }

        /// <summary>
        /// Same as the link version, for phase rows.
        /// </summary>
        public override IList GetDeletedFasi()
        {
            return Entity.RigheFasi.GetDeleted();
        }


        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            // The base result is discarded and Entity is returned instead. The later steps read
            // Entity.CodiceDistinta and the row collections, so they run after the base read.
            base.Read(pkValue, onlyBrowsing);
            // The type arguments choose the neutral row classes used for earlier-revision links
            // and phases.
            LeggiRigheLegamiRevisioniPrecedenti<RigaLegameDistintaBaseNeutra>();
            LeggiRigheFasiRevisioniPrecedenti<RigaFaseDistintaBaseNeutra>();
            // Both category sets are looked up by CodiceDistinta and stored on the entity.
            var cate = AlbeTorCommon.GetCategorieVariantiArticolo(AlbeTor, Entity.CodiceDistinta);
            Entity.SetCategorieVariantiArticolo(cate);
            var saveCategorieOpzioni = AlbeTorCommon.GetCategoreVariantiOpzioni(AlbeTor, Entity.CodiceDistinta);
            Entity.SetCategorieOpzioniArticolo(saveCategorieOpzioni);
            return Entity;
        }

        protected override void CheckUpdateRigheLegami(MessageList messageList)
        {
            base.CheckUpdateRigheLegami(messageList);

            // Only Added or Modified rows are checked, so rows loaded and left untouched raise no
            // warnings here.
            var righelegami = Entity.GetRigheLegami<RigaLegameDistintaBaseNeutra>()
                .Where(a => a.State is EntityState.Added or EntityState.Modified).ToList();

            // Applies to Figlio or DistintaGhost rows whose TipoQuantita is neither Specificata
            // nor Percentuale.
            var legamiSenzaTipoQuantita = righelegami.Where(a =>
                   (a.TipoFiglio is TipoRigaLegameDistintaBase.Figlio or TipoRigaLegameDistintaBase.DistintaGhost) &&
                   (a.TipoQuantita is not TipoQuantitaDistinta.Specificata and not TipoQuantitaDistinta.Percentuale))
                .ToList<RigaLegameDistintaBase>();
            // Each failing row adds one warning, formatted with its Sequenza. These are warnings,
            // not errors.
            if (legamiSenzaTipoQuantita.Count() > 0)
            {
                legamiSenzaTipoQuantita.ForEach(a => { messageList.Add(new MessageItem("Legami - Sequenza: {0} - Impostare un Tipo Quantità", -1, MessageType.Warning, a.Sequenza.ToString())); });
            }

            // Figlio/DistintaGhost rows with Specificata need a non-blank QuantitaCalcolo.
            // Variante rows need a nonzero Quantita whatever their TipoQuantita, so a Variante
            // with Quantita 0 gets "Impostare la Quantità".
            var legamiSenzaQuantita = righelegami.Where(a =>
                ((a.TipoFiglio is TipoRigaLegameDistintaBase.Figlio or TipoRigaLegameDistintaBase.DistintaGhost) &&
                (a.TipoQuantita == TipoQuantitaDistinta.Specificata && string.IsNullOrWhiteSpace(a.QuantitaCalcolo))) ||
                (a.TipoFiglio == TipoRigaLegameDistintaBase.Variante && a.Quantita == decimal.Zero)).ToList<RigaLegameDistintaBase>();
            if (legamiSenzaQuantita.Count() > 0)
            {
                legamiSenzaQuantita.ForEach(a => { messageList.Add(new MessageItem("Legami - Sequenza: {0} - Impostare la Quantità", -1, MessageType.Warning, a.Sequenza.ToString())); });
            }

            // Percentuale rows are checked twice, here and for the coefficient. A Percentuale row
            // missing both texts therefore yields two warnings.
            var legamiSenzaPercentuale = righelegami.Where(a =>
                (a.TipoFiglio == TipoRigaLegameDistintaBase.Figlio || a.TipoFiglio == TipoRigaLegameDistintaBase.DistintaGhost) &&
                (a.TipoQuantita == TipoQuantitaDistinta.Percentuale && string.IsNullOrWhiteSpace(a.QuantitaPercentualeCalcolo))).ToList<RigaLegameDistintaBase>();
            if (legamiSenzaPercentuale.Count() > 0)
            {
                legamiSenzaPercentuale.ForEach(a => { messageList.Add(new MessageItem("Legami - Sequenza: {0} - Impostare la Quantità Percentuale", -1, MessageType.Warning, a.Sequenza.ToString())); });
            }

            var legamiSenzaCoefficiente = righelegami.Where(a =>
                (a.TipoFiglio == TipoRigaLegameDistintaBase.Figlio || a.TipoFiglio == TipoRigaLegameDistintaBase.DistintaGhost) &&
                (a.TipoQuantita == TipoQuantitaDistinta.Percentuale && string.IsNullOrWhiteSpace(a.CoefficienteCalcolo))).ToList<RigaLegameDistintaBase>();
            if (legamiSenzaCoefficiente.Count() > 0)
            {
                legamiSenzaCoefficiente.ForEach(a => { messageList.Add(new MessageItem("Legami - Sequenza: {0} - Impostare un Coefficiente", -1, MessageType.Warning, a.Sequenza.ToString())); });
            }

            // A deposit is required for every Figlio/DistintaGhost row, whatever its quantity
            // type.
            var legamiSenzaDeposito = righelegami.Where(a =>
                (a.TipoFiglio == TipoRigaLegameDistintaBase.Figlio || a.TipoFiglio == TipoRigaLegameDistintaBase.DistintaGhost) &&
                string.IsNullOrWhiteSpace(a.DepositoProvenienza)).ToList<RigaLegameDistintaBase>();
            if (legamiSenzaDeposito.Count() > 0)
            {
                legamiSenzaDeposito.ForEach(a => { messageList.Add(new MessageItem("Legami - Sequenza: {0} - Impostare il Deposito di Provenienza", -1, MessageType.Warning, a.Sequenza.ToString())); });
            }
        }

        protected override void CheckUpdateRigheFasi(MessageList messageList)
        {
            base.CheckUpdateRigheFasi(messageList);

            // Only added or modified rows of type Fase are checked, and only for a blank
            // QuantitaCalcolo.
            var fasiSenzaQuantita = Entity.GetRigheFasi<RigaFaseDistintaBaseNeutra>().Where(a => a.State is EntityState.Added or EntityState.Modified).ToList()
                .Where(a => a.TipoFase is TipoFaseProduzione.Fase && string.IsNullOrWhiteSpace(a.QuantitaCalcolo)).ToList<RigaFaseDistintaBase>();
            if (fasiSenzaQuantita.Count() > 0)
            {
                fasiSenzaQuantita.ForEach(a => { messageList.Add(new MessageItem("Fasi - Sequenza: {0} - Impostare la Quantità", -1, MessageType.Warning, a.Sequenza.ToString())); });
            }
        }

        protected override void CheckUpdate(MessageList messageList)
        {
            base.CheckUpdate(messageList);

            // Missing header provenance is an error only when FromManutenzioneDistintaBase is
            // false.
            if (!Entity.FromManutenzioneDistintaBase && Entity.Provenienza == TipoProvenienza.Nessuno)
                messageList.Add(new MessageItem("Non è stata impostata la Provenienza ", -1, MessageType.Error));

            // In maintenance mode only added or modified links are checked. Otherwise every link
            // row is checked, including unchanged ones, and each Figlio/DistintaGhost row with
            // TipoProvenienza Nessuno adds an error.
            var legamiSenzaProvenienza = (Entity.FromManutenzioneDistintaBase
                ? Entity
                    .GetRigheLegami<RigaLegameDistintaBase>()
                    .Where(a => a.State is EntityState.Added or EntityState.Modified)
                : Entity
                    .GetRigheLegami<RigaLegameDistintaBase>()
                ).ToList()
                .Where(a =>
                    (a.TipoFiglio == TipoRigaLegameDistintaBase.Figlio || a.TipoFiglio == TipoRigaLegameDistintaBase.DistintaGhost) &&
                    a.TipoProvenienza == TipoProvenienza.Nessuno).ToList<RigaLegameDistintaBase>();
            if (legamiSenzaProvenienza.Count() > 0)
            {
                legamiSenzaProvenienza.ForEach(a => { messageList.Add(new MessageItem("Legami - Sequenza: {0} - Non è stata impostata la Provenienza", -1, MessageType.Error, a.Sequenza.ToString())); });
            }
        }


        /// <summary>
        /// Overrides the base with the text naming this kind of distinta.
        /// </summary>
        protected override string GetNomeDistinta()
        {
            return "una Distinta Base Neutra";
        }

        protected override void AggiornaRevisioniLegamiFasi(DataDB db)
        {
            // The base revision update runs first, then the links, then the phases.
            base.AggiornaRevisioniLegamiFasi(db);
            AggiornaLegami();
            AggiornaFasi();
        }
    }
}
