/*
 * Sets up a numerazione ordini report. Read defaults the year range to the application year,
 * GetRecordSelections filters STDClassiOrdini by year and order class, and GetHeaderSelection
 * echoes these choices. Entity validation is switched off, and the header list is built from
 * scratch rather than taken from the base class.
 */
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Servizi
{
    public class NumerazioneOrdineReportEngine : InvioMailBaseReportEngine
    {

        #region Contructor

        /// <summary>
        /// Inizializza la classe <see cref="NumerazioneOrdineReportEngine"/>.
        /// </summary>
        /// <param name="itemName">Nome del modulo.</param>
        protected NumerazioneOrdineReportEngine(string itemName) : base(itemName) { }

        #endregion

        #region Property

        /// <summary>
        /// Recupera l'entità associata al modulo.
        /// </summary>
        protected NumerazioneOrdiniReportEntity Entity { get { return (NumerazioneOrdiniReportEntity)mEntity; } }

        #endregion

        #region method override

        /// <summary>
        /// The body is empty and does not call base.CheckEntity, so the base checks are skipped.
        /// </summary>
        protected override void CheckEntity(AbstractReportEntity entity, MessageList messageList)
        {
            //check non necessario
        }

        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            // The result of base.Read is discarded. The year defaults go through Entity, which
            // casts mEntity, so the entity must already be stored there.
            base.Read(param);
            Entity.AnnoDa = UserContext.Current.DataApplicazione.Year;
            Entity.AnnoA = UserContext.Current.DataApplicazione.Year;

            return Entity;
        }

        protected override DataParameters GetRecordSelections()
        {
            DataParameters pars = base.GetRecordSelections();
            // Each range adds a Between filter only when CodiciDaA yields a non-empty list.
            List<int> Anni = UtilityGestionale.CodiciDaA(Entity.AnnoDa, Entity.AnnoA, false);
            if (Anni.Count > 0) pars.Add(new DataParameter("Anno", "Anno", "STDClassiOrdini", DataType.Int, Operator.Between, Anni));
            List<int> ClassiOrdine = UtilityGestionale.CodiciDaA(Entity.ClasseOrdineDa, Entity.ClasseOrdineA, false);
            if (ClassiOrdine.Count > 0) pars.Add(new DataParameter("IdClasse", "IdClasse", "STDClassiOrdini", DataType.Int, Operator.Between, ClassiOrdine));

            return pars;

        }

        protected override List<TextItem> GetHeaderSelection()
        {
            List<TextItem> txtTextBreakRecord = new List<TextItem>();

            // Each range prints at most one line. With both bounds set the line shows "dal ... al
            // ...", and with a single non-zero bound it shows only that half. With AnnoDa 0 and
            // AnnoA 0 no year line appears.
            if (Entity.AnnoDa != 0 && Entity.AnnoA != 0)
                txtTextBreakRecord.Add(new TextItem("Anno dal: {0} al: {1}", -1, Entity.AnnoDa.ToString(), Entity.AnnoA.ToString()));
            else if (Entity.AnnoDa != 0 && Entity.AnnoA == 0)
                txtTextBreakRecord.Add(new TextItem("Anno dal: {0}", -1, Entity.AnnoDa.ToString()));
            else if (Entity.AnnoDa == 0 && Entity.AnnoA != 0)
                txtTextBreakRecord.Add(new TextItem("Anno al: {0}", -1, Entity.AnnoA.ToString()));

            // Zero means an unset class bound, the same rule the year lines follow.
            if (Entity.ClasseOrdineDa != 0 && Entity.ClasseOrdineA != 0)
                txtTextBreakRecord.Add(new TextItem("Classe Ordine dal: {0} al: {1}", -1, Entity.ClasseOrdineDa.ToString(), Entity.ClasseOrdineA.ToString()));
            else if (Entity.ClasseOrdineDa != 0 && Entity.ClasseOrdineA == 0)
                txtTextBreakRecord.Add(new TextItem("Classe Ordine dal: {0}", -1, Entity.ClasseOrdineDa.ToString()));
            else if (Entity.ClasseOrdineDa == 0 && Entity.ClasseOrdineA != 0)
                txtTextBreakRecord.Add(new TextItem("Classe Ordine al: {0}", -1, Entity.ClasseOrdineA.ToString()));

            // A line is always added here: Fornitore prints the Acquisti text, and any other
            // TipoOrdine prints the Vendite text.
            if (Entity.TipoOrdine == TipoControparte.Fornitore)
                txtTextBreakRecord.Add(new TextItem("Classe Ordine: Acquisti", -1));
            else
                txtTextBreakRecord.Add(new TextItem("Classe Ordine: Vendite", -1));

            return txtTextBreakRecord;
        }
        #endregion
    }
}
