/*
 * Holds the parameters of the ImplosioneDistintaBase report. When Legame changes, it reads the
 * article through the report command's AlbeTor and uses it to pick the Legame lookup view and
 * TipoLegame. IdRevisione is unlocked only for a Semilavorato, and it is then filled with that
 * code's current revision. The two browser filters narrow the article lookup and tie the revision
 * lookup to the current Legame.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Services;
using Pellarex.Common;

namespace Pellarex.DistintaBase
{
    public class ImplosioneDistintaBaseReportManager : UIManagerBase
    {      
        /// <summary>
        /// Created in OnInit and used only for its AlbeTor in the article and revision lookups.
        /// </summary>
        protected ReportCommand mServerCommand;

        public ImplosioneDistintaBaseReportEntity Entity
        {
            get { return (ImplosioneDistintaBaseReportEntity)mEntity; }
        }

        public CodeControlDescriptor Legame { get; protected set; }
        public CodeControlDescriptor IdRevisione { get; protected set; }
        public CodeControlDescriptor UnitaMisura { get; protected set; }
        public ControlDescriptor Deposito { get; protected set; }

        public ImplosioneDistintaBaseReportManager()
        {
            
        }

        public override void OnInit()
        {
            mServerCommand = CreateCommand<ReportCommand>();

            Legame.ViewName = "AnagraficaArticoliCosti";
            Legame.BrowserFilter = Legame_BrowserFilter;

            UnitaMisura.ViewName = "UnitaMisura";

            IdRevisione.ViewName = "RevisioneDistintaBase";
            IdRevisione.BrowserFilter = IdRevisione_BrowserFilter;
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // IdRevisione starts locked after each load, and only a Legame that resolves to
            // Semilavorato unlocks it.
            IdRevisione.IsReadOnly = true;
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            if (e.Property == "Legame")
            {
                if (!string.IsNullOrWhiteSpace(Entity.Legame))
                {
                    var infoArticolo = AlbeTorCommon.GetProdottiArticoli(mServerCommand.AlbeTor, Entity.Legame);

                    // Operativo articles take their TipoLegame from TipoArticoloProduzione, and
                    // Costo articles always become ParteDiProdotto. Any other TipoProdotto or
                    // production type leaves both the view and TipoLegame at their earlier values.
                    switch (infoArticolo.TipoProdotto)
                    {
                        case TipoArticolo.Operativo:
                            {
                                Legame.ViewName = "AnagraficaArticoli";

                                switch (infoArticolo.TipoArticoloProduzione)
                                {
                                    case TipoArticoloProduzione.ProdottoFinito:
                                        Entity.TipoLegame = TipoRigaLegameDistintaBase.ParteDiProdotto;
                                        break;
                                    case TipoArticoloProduzione.Semilavorato:
                                        Entity.TipoLegame = TipoRigaLegameDistintaBase.Semilavorato;
                                        break;
                                    case TipoArticoloProduzione.MerceDiViaggio:
                                        Entity.TipoLegame = TipoRigaLegameDistintaBase.MerceViaggio;
                                        break;
                                }

                                break;
                            }
                        case TipoArticolo.Costo:
                            {
                                Legame.ViewName = "AnagraficaCosti";
                                Entity.TipoLegame = TipoRigaLegameDistintaBase.ParteDiProdotto;

                                break;
                            }
                    }

                    // This tests TipoLegame after the switch, so it also sees a value kept from
                    // the previous Legame when the switch set nothing.
                    if (Entity.TipoLegame == TipoRigaLegameDistintaBase.Semilavorato)
                    {
                        IdRevisione.IsReadOnly = false;

                        var infoDistinta = AlbeTorDistintaBase.GetRevisioneDistintaBase(mServerCommand.AlbeTor, Entity.Legame);

                        // imposto la revisione 
                        if (infoDistinta.IsValid)
                        {
                            Entity.IdRevisione = infoDistinta.IdRevisione;
                        }
                    }
                    else
                    {
                        // Any non-Semilavorato link has no revision, so the field is locked and
                        // reset to 0.
                        IdRevisione.IsReadOnly = true;
                        Entity.IdRevisione = 0;
                    }
                }            
                else
                {
                    // A blank Legame puts back the combined view and the defaults: ParteDiProdotto
                    // with revision 0.
                    Legame.ViewName = "AnagraficaArticoliCosti";
                    Entity.TipoLegame = TipoRigaLegameDistintaBase.ParteDiProdotto;

                    IdRevisione.IsReadOnly = true;
                    Entity.IdRevisione = 0;
                }
            }
        }

        /// <summary>
        /// Limits the Legame lookup to MAGAnagraficaArticoli rows whose TipoArticoloProduzione is
        /// not 0 and whose BaseVariante is false.
        /// </summary>
        private void Legame_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("TipoArticoloProduzione", "TipoArticoloProduzione", "MAGAnagraficaArticoli", DataType.Decimal, Operator.NotEqual, 0));
            arg.Filters.Add(new DataParameter("BaseVariante", "BaseVariante", "MAGAnagraficaArticoli", DataType.Decimal, Operator.Equal, false));
        }

        /// <summary>
        /// Entity.Legame is read each time the lookup opens, so the list of revisions always
        /// follows the current Legame code.
        /// </summary>
        private void IdRevisione_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("CodDistinta", "CodDistinta", "PRDDistintaTesta", DataType.String, Operator.Equal, Entity.Legame));
        }
    }
}
