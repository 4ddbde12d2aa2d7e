/*
 * Sets up a report's parameter screen. It points each code field at its lookup view, limits what
 * those lookups offer, and locks or unlocks fields as the entity changes. OnInit creates the
 * server command and wires the sub-order lookup. OnDataLoaded wires the product and revision
 * lookups and sets the starting locks. OnDataChanged reacts to the start product, the revisions
 * flag, the print type and the order. The revision field and the end of the product range depend
 * on each other through GestisciAbilitazioneRevisione, which either clears the range end or resets
 * the revision to 0.
 */
#region

using System;
using System.Data.Common;
using Pellarex.DistintaBase;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;

#endregion

namespace Pellarex.Produzione
{
    public class ElencoOrdineProduzioneReportManager : Common.CategorieArticoliRptManager
    {
        /// <summary>
        /// A direct cast, not "as", so a manager bound to another entity type throws at first use
        /// instead of yielding null.
        /// </summary>
        public ElencoOrdineProduzioneReportEntity Entity => (ElencoOrdineProduzioneReportEntity) mEntity;

        protected ReportCommand mServerCommand;

        public ElencoOrdineProduzioneReportManager() { }

        /// <summary>
        /// Bounds of the finished-product range; only the start bound drives the revision lookup
        /// and the revision filter.
        /// </summary>
        public CodeControlDescriptor ProdottoFinitoDa { get; protected set; }
        public CodeControlDescriptor ProdottoFinitoA { get; protected set; }

        public ControlDescriptor ConsideraRevisioni { get; protected set; }
        public CodeControlDescriptor IdRevisioneProdottoFinito { get; protected set; }

        public CodeControlDescriptor Articolo { get; protected set; }
        public ControlDescriptor VisualizzazioneFasi { get; protected set; }

        public CodeControlDescriptor Sottocommessa { get; protected set; }

        #region Eventi del manager

        public override void OnInit()
        {
            base.OnInit();
            // Kept for the life of the screen; its AlbeTor serves the revision lookup each time
            // the start product changes.
            mServerCommand = CreateCommand<ReportCommand>();

            // Wired once; the filter reads Entity.Commessa each time the lookup opens, so it
            // follows later order changes without rewiring.
            Sottocommessa.ViewName = "Sottocommesse";
            Sottocommessa.BrowserFilter = Sottocommessa_BrowserFilter;
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // Both bounds browse the same view with the same filter shape, so start and end offer
            // the same products.
            ProdottoFinitoDa.ViewName = "AnagraficaSemilavorati1";
            ProdottoFinitoA.ViewName = "AnagraficaSemilavorati1";
            IdRevisioneProdottoFinito.ViewName = "RevisioneDistintaBase";
            Articolo.ViewName = "AnagraficaArticoli";

            IdRevisioneProdottoFinito.BrowserFilter = IdRevisioneProdottoFinito_BrowserFilter;
            ProdottoFinitoDa.BrowserFilter = ProdottoFinitoDa_BrowserFilter;
            ProdottoFinitoA.BrowserFilter = ProdottoFinitoA_BrowserFilter;

            // When the entity does not manage revisions, the flag stays locked for the whole
            // session, since no other line in this class sets its lock.
            ConsideraRevisioni.IsReadOnly = !Entity.GestioneRevisioni;
            IdRevisioneProdottoFinito.IsReadOnly = !Entity.GestioneRevisioni;

            // Runs after the two lines above, so its choice wins on load: with the flag on, the
            // range end is cleared and locked; with it off, the revision is reset to 0.
            GestisciAbilitazioneRevisione();
            // Locks the revision field after load whatever the flag says; it becomes editable
            // again only when the start product or the flag changes later.
            IdRevisioneProdottoFinito.IsReadOnly = true;

            // Phase display starts locked even if the loaded print type is not Sintetica; only a
            // later TipoStampa change can unlock it.
            VisualizzazioneFasi.IsReadOnly = true;
            // Null and empty both lock the sub-order, while an order made only of spaces leaves it
            // editable.
            Sottocommessa.IsReadOnly = string.IsNullOrEmpty(Entity.Commessa);
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            // Changes to any other property, including the revision and sub-order assigned below,
            // match no case and do nothing here.
            switch (e.Property)
            {
                case nameof(ElencoOrdineProduzioneReportEntity.ProdottoFinitoDa):
                    // The lookup runs only with the flag on and a non-blank start product. For
                    // example, with the flag on and the product cleared to spaces, the else branch
                    // only locks the field and keeps the last revision id.
                    if(Entity.ConsideraRevisioni && !string.IsNullOrWhiteSpace(Entity.ProdottoFinitoDa))
                    {
                        // Unlocked before the assignment so the proposed revision can still be
                        // changed by the user.
                        IdRevisioneProdottoFinito.IsReadOnly = false;

                        DistintaBaseInfo distintaInfo =
                            AlbeTorDistintaBase.GetRevisioneDistintaBase(mServerCommand.AlbeTor, Entity.ProdottoFinitoDa);

                        // A product with no valid revision gets 0, the same value
                        // GestisciAbilitazioneRevisione writes when revisions are off.
                        if(distintaInfo.IsValid)
                            Entity.IdRevisioneProdottoFinito = distintaInfo.IdRevisione;
                        else
                            Entity.IdRevisioneProdottoFinito = 0;
                    }
                    else
                        IdRevisioneProdottoFinito.IsReadOnly = true;
                    break;
                case nameof(ElencoOrdineProduzioneReportEntity.ConsideraRevisioni):
                    GestisciAbilitazioneRevisione();
                    break;
                case nameof(ElencoOrdineProduzioneReportEntity.TipoStampa):
                    // Only Sintetica locks phase display; every other print type unlocks it.
                    if(Entity.TipoStampa == TipoStampaSinteticaDettagliata.Sintetica)
                        VisualizzazioneFasi.IsReadOnly = true;
                    else
                        VisualizzazioneFasi.IsReadOnly = false;
                    break;
                case nameof(ElencoOrdineProduzioneReportEntity.Commessa):
                    Sottocommessa.IsReadOnly = string.IsNullOrEmpty(Entity.Commessa);
                    // Cleared on every order change, so a sub-order picked under the previous
                    // order cannot stay behind the new filter.
                    Entity.Sottocommessa = string.Empty;
                    break;
            }
        }

        #endregion

        /// <summary>
        /// Limits the start-product lookup to finished products with a plain bill of materials and,
        /// when validity dates are considered, to ones still valid on the application date.
        /// </summary>
        private void ProdottoFinitoDa_BrowserFilter(BrowserFilterArg arg)
        {
            if(Entity.ConsideraDateValidita)
            {
                // The pattern refers to the filters below by their first argument. The OR admits
                // rows whose end of validity is on or after the application date or is null, so an
                // end date one day before it excludes the row. Without validity dates the pattern
                // is not set and only the two type filters are added.
                arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla) AND TipoArticoloProduzione AND TipoDistinta ";
                arg.Filters.Add(new DataParameter
                ("DataFineValidita",
                 "FineValidita",
                 "PRDSemilavoratiDistinta",
                 DataType.Date,
                 Operator.GreatEqual,
                 UserContext.Current.DataApplicazione));
                arg.Filters.Add(new DataParameter
                ("FineValiditaNulla",
                 "FineValidita",
                 "PRDSemilavoratiDistinta",
                 DataType.Date,
                 Operator.Equal,
                 null));
            }

            arg.Filters.Add(new DataParameter
            ("TipoArticoloProduzione",
             "TipoArticoloProduzione",
             "PRDSemilavoratiDistinta",
             DataType.Int,
             Operator.Equal,
             TipoArticoloProduzione.ProdottoFinito));

            arg.Filters.Add(new DataParameter
            ("TipoDistinta",
             "TipoDistinta",
             "PRDSemilavoratiDistinta",
             DataType.Int,
             Operator.Equal,
             TipoDistintaBase.DistintaBase));
        }


        /// <summary>
        /// Same filter as ProdottoFinitoDa_BrowserFilter; a change to one should be mirrored in the
        /// other so both bounds keep offering the same products.
        /// </summary>
        private void ProdottoFinitoA_BrowserFilter(BrowserFilterArg arg)
        {
            if(Entity.ConsideraDateValidita)
            {
                arg.Filters.ForceWherePattern =
                    "(DataFineValidita OR FineValiditaNulla) AND TipoArticoloProduzione AND TipoDistinta ";
                arg.Filters.Add(new DataParameter
                ("DataFineValidita",
                 "FineValidita",
                 "PRDSemilavoratiDistinta",
                 DataType.Date,
                 Operator.GreatEqual,
                 UserContext.Current.DataApplicazione));
                arg.Filters.Add(new DataParameter
                ("FineValiditaNulla",
                 "FineValidita",
                 "PRDSemilavoratiDistinta",
                 DataType.Date,
                 Operator.Equal,
                 null));
            }

            arg.Filters.Add(new DataParameter
            ("TipoArticoloProduzione",
             "TipoArticoloProduzione",
             "PRDSemilavoratiDistinta",
             DataType.Int,
             Operator.Equal,
             TipoArticoloProduzione.ProdottoFinito));

            arg.Filters.Add(new DataParameter
            ("TipoDistinta",
             "TipoDistinta",
             "PRDSemilavoratiDistinta",
             DataType.Int,
             Operator.Equal,
             TipoDistintaBase.DistintaBase));
        }

        /// <summary>
        /// Lists revisions only from the bill-of-materials heads of the current start product; with
        /// a blank start product no condition is added here.
        /// </summary>
        private void IdRevisioneProdottoFinito_BrowserFilter(BrowserFilterArg arg)
        {
            if(!string.IsNullOrWhiteSpace(Entity.ProdottoFinitoDa))
            {
                arg.Filters.Add(new DataParameter
                ("CodDistinta",
                 nameof(TestaDistintaBase.CodDistinta),
                 "PRDDistintaTesta",
                 DataType.String,
                 Operator.Equal,
                 Entity.ProdottoFinitoDa));
                arg.Filters.Add(new DataParameter
                ("TipoDistinta",
                 "TipoDistinta",
                 "PRDDistintaTesta",
                 DataType.Int,
                 Operator.Equal,
                 TipoDistintaBase.DistintaBase));
            }
        }

        /// <summary>
        /// Offers only sub-orders of the current order; with a blank order no condition is added.
        /// </summary>
        private void Sottocommessa_BrowserFilter(BrowserFilterArg arg)
        {
            if(!string.IsNullOrWhiteSpace(Entity.Commessa))
            {
                arg.Filters.Add(new DataParameter
                ("CodCommessa",
                 "CodCommessa",
                 "ANAMatriceCommesse",
                 DataType.String,
                 Operator.Equal,
                 Entity.Commessa));
            }
        }

        /// <summary>
        /// Switches between two modes. With revisions on, it clears and locks the range end and
        /// unlocks the revision, leaving only the start product, which is tied to the revision.
        /// With revisions off, it unlocks the range end, locks the revision and resets it to 0. It
        /// does not look up a revision itself, so a revision is proposed only on the next
        /// start-product change.
        /// </summary>
        private void GestisciAbilitazioneRevisione()
        {
            if(Entity.ConsideraRevisioni)
            {
                ProdottoFinitoA.IsReadOnly = true;
                Entity.ProdottoFinitoA = string.Empty;
                IdRevisioneProdottoFinito.IsReadOnly = false;
            }
            else
            {
                ProdottoFinitoA.IsReadOnly = false;
                IdRevisioneProdottoFinito.IsReadOnly = true;
                Entity.IdRevisioneProdottoFinito = 0;
            }
        }
    }
}
