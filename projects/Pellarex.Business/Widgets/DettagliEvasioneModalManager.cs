/*
 * Decides which columns of the evasion-detail list are hidden in the modal once its data is
 * loaded, then sends the entity's variant category codes to the client through the custom command
 * "SetLabelVarianti". The rules read the entity's document family and type, its production flags,
 * and the contents of the detail rows. Quantity columns start hidden and some are shown again for
 * certain document kinds. Lot and serial columns depend on which rows are lot- or serial-managed.
 * Each variant and coordinate column stays visible only if at least one row has a value for it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Widgets
{
    public class DettagliEvasioneModalManager : UIManagerBase
    {
        /// <summary>
        /// List descriptor whose HiddenColumns collection is rebuilt on each data load; it is not
        /// assigned in this class, and ImpostaVisibilitaDettagliArticolo dereferences it, so it
        /// must be set before OnDataLoaded runs.
        /// </summary>
        public ListViewControlDescriptor EvasioneArticoliDettagli
        {
            get;
            protected set;
        }

        /// <summary>
        /// Casts the base class's loaded entity; an entity of another type throws
        /// InvalidCastException here, while a null entity comes back as null.
        /// </summary>
        public DettagliEvasioneModalEntity Entity
        {
            get
            {
                return (DettagliEvasioneModalEntity)this.mEntity;
            }
        }

        protected ModalCommand mServerCommand;

        /// <summary>
        /// Calls the base initialisation first, then creates the server command through
        /// CreateCommand.
        /// </summary>
        public override void OnInit()
        {
            base.OnInit();

            mServerCommand = this.CreateCommand<ModalCommand>();
        }

        /// <summary>
        /// Columns are computed after the base load so that Entity already holds the loaded flags
        /// and rows; the client label command follows with the variant category codes.
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            ImpostaVisibilitaDettagliArticolo();
            ClientCommand.CustomCommand("SetLabelVarianti", Entity.CodiciCategorieVarianti);
        }

        /// <summary>
        /// Rebuilds the hidden-column set from scratch for the current entity, so repeated loads
        /// never carry over visibility from an earlier entity.
        /// </summary>
        private void ImpostaVisibilitaDettagliArticolo()
        {
            // All six quantity columns start hidden; the switch below only ever removes some of
            // them, so a family or document type not matched keeps all six hidden.
            EvasioneArticoliDettagli.HiddenColumns.Clear();
            EvasioneArticoliDettagli.HiddenColumns.Add(nameof(LottiDettagliEntity.RigaDettaglioEvasione.QtaProdotta));
            EvasioneArticoliDettagli.HiddenColumns.Add(nameof(LottiDettagliEntity.RigaDettaglioEvasione.QtaPrelevata));
            EvasioneArticoliDettagli.HiddenColumns.Add(nameof(LottiDettagliEntity.RigaDettaglioEvasione.QtaProduzione));
            EvasioneArticoliDettagli.HiddenColumns.Add(nameof(LottiDettagliEntity.RigaDettaglioEvasione.QtaTerzista));
            EvasioneArticoliDettagli.HiddenColumns.Add(nameof(LottiDettagliEntity.RigaDettaglioEvasione.QtaLavorata));
            EvasioneArticoliDettagli.HiddenColumns.Add(nameof(LottiDettagliEntity.RigaDettaglioEvasione.QtaCrossArea));

            switch (Entity.TipoFamiglia)
            {
                // For an issued invoice in the active cycle, QtaCrossArea and QtaProdotta are
                // shown again and the other four quantity columns stay hidden.
                case TipoFamigliaDocumento.CicloAttivo:
                    if (Entity.TipoDocumento == TipologiaDocumento.FatturaEmessa)
                    {
                        EvasioneArticoliDettagli.HiddenColumns.Remove(nameof(LottiDettagliEntity.RigaDettaglioEvasione.QtaCrossArea));
                        EvasioneArticoliDettagli.HiddenColumns.Remove(nameof(LottiDettagliEntity.RigaDettaglioEvasione.QtaProdotta));
                    }
                    break;
                case TipoFamigliaDocumento.CicloPassivo:
                    // For a supplier order to a subcontractor in the passive cycle, QtaLavorata,
                    // QtaTerzista and QtaCrossArea are shown again.
                    if (Entity.TipoDocumento == TipologiaDocumento.OrdineFornitoreTerzistaPresso)
                    {
                        EvasioneArticoliDettagli.HiddenColumns.Remove(nameof(LottiDettagliEntity.RigaDettaglioEvasione.QtaLavorata));
                        EvasioneArticoliDettagli.HiddenColumns.Remove(nameof(LottiDettagliEntity.RigaDettaglioEvasione.QtaTerzista));
                        EvasioneArticoliDettagli.HiddenColumns.Remove(nameof(LottiDettagliEntity.RigaDettaglioEvasione.QtaCrossArea));
                    }
                    break;
                case TipoFamigliaDocumento.Produzione:
                    // Production shows QtaPrelevata and QtaProduzione only when the entity is not
                    // TestaProduzione and PrelievoWIP is set; in any other combination all
                    // quantity columns stay hidden.
                    if (!Entity.TestaProduzione)
                    {
                        if (Entity.PrelievoWIP)
                        {
                            EvasioneArticoliDettagli.HiddenColumns.Remove(nameof(LottiDettagliEntity.RigaDettaglioEvasione.QtaPrelevata));
                            EvasioneArticoliDettagli.HiddenColumns.Remove(nameof(LottiDettagliEntity.RigaDettaglioEvasione.QtaProduzione));
                        }
                    }
                    break;
            }

            // If any row is lot-managed, Matricola is hidden; if any row is serial-managed, Lotto
            // is hidden. For example, one lot-managed row plus one serial-managed row hides both
            // columns.
            if (Entity.RigheDettaglioEvasione.Where(a => a.GestitoLotti == true).Count() > 0)
                EvasioneArticoliDettagli.HiddenColumns.Add(nameof(LottiDettagliEntity.RigaDettaglioEvasione.Matricola));

            if (Entity.RigheDettaglioEvasione.Where(a => a.GestitoMatricole == true).Count() > 0)
                EvasioneArticoliDettagli.HiddenColumns.Add(nameof(LottiDettagliEntity.RigaDettaglioEvasione.Lotto));

            // When no row is lot- or serial-managed, both columns are hidden, and Descrizione is
            // hidden too if any row manages variants. This block never overlaps the two above, so
            // nothing is added twice.
            if (Entity.RigheDettaglioEvasione.Where(a => a.GestitoLotti == true).Count() <= 0)
                if (Entity.RigheDettaglioEvasione.Where(a => a.GestitoMatricole == true).Count() <= 0)
                {
                    EvasioneArticoliDettagli.HiddenColumns.Add(nameof(LottiDettagliEntity.RigaDettaglioEvasione.Matricola));
                    EvasioneArticoliDettagli.HiddenColumns.Add(nameof(LottiDettagliEntity.RigaDettaglioEvasione.Lotto));

                    if (Entity.RigheDettaglioEvasione.Where(a => a.GestitoVarianti == true).Count() > 0)
                    {
                        EvasioneArticoliDettagli.HiddenColumns.Add(nameof(LottiDettagliEntity.RigaDettaglioEvasione.Descrizione));
                    }
                }


            // All five variant columns are hidden first, then each is shown again if any row has a
            // non-null value for it. For example, if only one row has Variante3 set, Variante3 is
            // shown and the other four stay hidden.
            EvasioneArticoliDettagli.HiddenColumns.Add(nameof(LottiDettagliEntity.RigaDettaglioEvasione.Variante1));
            EvasioneArticoliDettagli.HiddenColumns.Add(nameof(LottiDettagliEntity.RigaDettaglioEvasione.Variante2));
            EvasioneArticoliDettagli.HiddenColumns.Add(nameof(LottiDettagliEntity.RigaDettaglioEvasione.Variante3));
            EvasioneArticoliDettagli.HiddenColumns.Add(nameof(LottiDettagliEntity.RigaDettaglioEvasione.Variante4));
            EvasioneArticoliDettagli.HiddenColumns.Add(nameof(LottiDettagliEntity.RigaDettaglioEvasione.Variante5));

            if (Entity.RigheDettaglioEvasione.Where(r => r.Variante1 != null).Count() > 0)
            {
                EvasioneArticoliDettagli.HiddenColumns.Remove(nameof(LottiDettagliEntity.RigaDettaglioEvasione.Variante1));
            }
            if (Entity.RigheDettaglioEvasione.Where(r => r.Variante2 != null).Count() > 0)
            {
                EvasioneArticoliDettagli.HiddenColumns.Remove(nameof(LottiDettagliEntity.RigaDettaglioEvasione.Variante2));
            }
            if (Entity.RigheDettaglioEvasione.Where(r => r.Variante3 != null).Count() > 0)
            {
                EvasioneArticoliDettagli.HiddenColumns.Remove(nameof(LottiDettagliEntity.RigaDettaglioEvasione.Variante3));
            }
            if (Entity.RigheDettaglioEvasione.Where(r => r.Variante4 != null).Count() > 0)
            {
                EvasioneArticoliDettagli.HiddenColumns.Remove(nameof(LottiDettagliEntity.RigaDettaglioEvasione.Variante4));
            }
            if (Entity.RigheDettaglioEvasione.Where(r => r.Variante5 != null).Count() > 0)
            {
                EvasioneArticoliDettagli.HiddenColumns.Remove(nameof(LottiDettagliEntity.RigaDettaglioEvasione.Variante5));
            }

            // Coordinates follow the same pattern: all four are hidden, then each is shown again
            // if at least one row has a non-null value for it.
            EvasioneArticoliDettagli.HiddenColumns.Add(nameof(LottiDettagliEntity.RigaDettaglioEvasione.CoordinataX));
            EvasioneArticoliDettagli.HiddenColumns.Add(nameof(LottiDettagliEntity.RigaDettaglioEvasione.CoordinataY));
            EvasioneArticoliDettagli.HiddenColumns.Add(nameof(LottiDettagliEntity.RigaDettaglioEvasione.CoordinataZ));
            EvasioneArticoliDettagli.HiddenColumns.Add(nameof(LottiDettagliEntity.RigaDettaglioEvasione.CoordinataW));
            if (Entity.RigheDettaglioEvasione.Where(r => r.CoordinataX != null).Count() > 0)
            {
                EvasioneArticoliDettagli.HiddenColumns.Remove(nameof(LottiDettagliEntity.RigaDettaglioEvasione.CoordinataX));
            }
            if (Entity.RigheDettaglioEvasione.Where(r => r.CoordinataY != null).Count() > 0)
            {
                EvasioneArticoliDettagli.HiddenColumns.Remove(nameof(LottiDettagliEntity.RigaDettaglioEvasione.CoordinataY));
            }
            if (Entity.RigheDettaglioEvasione.Where(r => r.CoordinataZ != null).Count() > 0)
            {
                EvasioneArticoliDettagli.HiddenColumns.Remove(nameof(LottiDettagliEntity.RigaDettaglioEvasione.CoordinataZ));
            }
            if (Entity.RigheDettaglioEvasione.Where(r => r.CoordinataW != null).Count() > 0)
            {
                EvasioneArticoliDettagli.HiddenColumns.Remove(nameof(LottiDettagliEntity.RigaDettaglioEvasione.CoordinataW));
            }
        }
    }
}
