/*
 * Manages the Intrastat parameters card, where each month has one periodicity for cessioni and one
 * for acquisti. OnInit collects the 24 month controls into two month-ordered lists, and
 * OnDataLoaded uses them to lock each month that already has a movement of that kind in
 * ListaMovimentiIntrastat. A mass-change action, allowed only while the entity is modified or
 * added, opens a modal. It then writes the chosen periodicity into every month whose control is
 * still editable, so months locked by existing movements keep their value. After a Modify action
 * the Anno control is unlocked.
 */
using Pellarex.EstroAF;
using System.Collections.Generic;
using Pellarex.Servizi;
using Pellarex.Enum;

namespace Pellarex.Anagrafiche
{
    public class ParametriIntrastatManager : UIManagerBase
    {
        protected CardCommand mServerCommand;
        /// <summary>
        /// Cessioni month controls in calendar order, so index = month − 1. Filled once in OnInit
        /// and read by AbilitaControlliPeriodicita.
        /// </summary>
        List<ControlDescriptor> PeriodicitaCessioni;
        /// <summary>
        /// Same layout as PeriodicitaCessioni, for the acquisti controls.
        /// </summary>
        List<ControlDescriptor> PeriodicitaAcquisti;

        public ParametriIntrastatManager()
        {
        }
        public ParametriIntrastatEntity Entity
        {
            // This is a direct cast, so a different entity type throws InvalidCastException.
            get { return (ParametriIntrastatEntity)mEntity; }
        }

        /// <summary>
        /// Not assigned in this class, but OnAfterAction dereferences it after a Modify action.
        /// </summary>
        public ControlDescriptor Anno { get; protected set; }

        public ControlDescriptor CessioniGennaio { get; protected set; }
        public ControlDescriptor CessioniFebbraio { get; protected set; }
        public ControlDescriptor CessioniMarzo { get; protected set; }
        public ControlDescriptor CessioniAprile { get; protected set; }
        public ControlDescriptor CessioniMaggio { get; protected set; }
        public ControlDescriptor CessioniGiugno { get; protected set; }
        public ControlDescriptor CessioniLuglio { get; protected set; }
        public ControlDescriptor CessioniAgosto { get; protected set; }
        public ControlDescriptor CessioniSettembre { get; protected set; }
        public ControlDescriptor CessioniOttobre { get; protected set; }
        public ControlDescriptor CessioniNovembre { get; protected set; }
        public ControlDescriptor CessioniDicembre { get; protected set; }

        public ControlDescriptor AcquistiGennaio { get; protected set; }
        public ControlDescriptor AcquistiFebbraio { get; protected set; }
        public ControlDescriptor AcquistiMarzo { get; protected set; }
        public ControlDescriptor AcquistiAprile { get; protected set; }
        public ControlDescriptor AcquistiMaggio { get; protected set; }
        public ControlDescriptor AcquistiGiugno { get; protected set; }
        public ControlDescriptor AcquistiLuglio { get; protected set; }
        public ControlDescriptor AcquistiAgosto { get; protected set; }
        public ControlDescriptor AcquistiSettembre { get; protected set; }
        public ControlDescriptor AcquistiOttobre { get; protected set; }
        public ControlDescriptor AcquistiNovembre { get; protected set; }
        public ControlDescriptor AcquistiDicembre { get; protected set; }

        public override void OnInit()
        {
            mServerCommand = CreateCommand<CardCommand>();

            // Must run before OnDataLoaded, which iterates these lists. The lists store the
            // control descriptors present at this point, so those properties must already be
            // assigned.
            CreaListePeriodicita();
        }
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // Recomputed on each load because the locking depends on the movements loaded with the
            // entity.
            AbilitaControlliPeriodicita();
        }

        protected override void OnAfterAction(string action)
        {
            base.OnAfterAction(action);

            switch (action)
            {
                case "Modify":
                    Anno.IsReadOnly = false;
                    break;
            }
        }

        protected override bool OnAllowAction(string action)
        {
            // Only the mass-change command has its own rule; every other action defers to the
            // base.
            switch (action)
            {
                case "CMModificaMassivaPeriodicita":
                    // For any other EntityState the action is refused, so mass changes only apply
                    // to a card being edited or added.
                    return (Entity.EntityState == CardEntityState.Modified ||
                    Entity.EntityState == CardEntityState.Added);
                default:
                    return base.OnAllowAction(action);
            }
        }

        protected override void OnAction(string action)
        {
            // Base handling runs first, then the mass-change command.
            base.OnAction(action);

            switch (action)
            {
                case "CMModificaMassivaPeriodicita":
                    Action_ModificaMassivaPeriodicita();
                    break;
            }
        }

        private void Action_ModificaMassivaPeriodicita()
        {
            // The modal's input entity is fetched through the server command under
            // ModificaMassivaParamIntra, the same name used to open the modal.
            ModificaMassivaParamIntraEntity param = mServerCommand.GetEntity<ModificaMassivaParamIntraEntity>("ModificaMassivaParamIntra");
            ResultEntity res = ClientCommand.ShowModal<ResultEntity>("ModificaMassivaParamIntra", param, null);
            // A null result leaves the entity untouched.
            if (res != null)
                ModificaMassivaPeriodicita(res);
        }

        /// <summary>
        /// The order of the Add calls fixes the index-to-month mapping used by
        /// AbilitaControlliPeriodicita; reordering them would lock the wrong months.
        /// </summary>
        private void CreaListePeriodicita()
        {
            PeriodicitaCessioni = new List<ControlDescriptor>();
            PeriodicitaCessioni.Add(CessioniGennaio);
            PeriodicitaCessioni.Add(CessioniFebbraio);
            PeriodicitaCessioni.Add(CessioniMarzo);
            PeriodicitaCessioni.Add(CessioniAprile);
            PeriodicitaCessioni.Add(CessioniMaggio);
            PeriodicitaCessioni.Add(CessioniGiugno);
            PeriodicitaCessioni.Add(CessioniLuglio);
            PeriodicitaCessioni.Add(CessioniAgosto);
            PeriodicitaCessioni.Add(CessioniSettembre);
            PeriodicitaCessioni.Add(CessioniOttobre);
            PeriodicitaCessioni.Add(CessioniNovembre);
            PeriodicitaCessioni.Add(CessioniDicembre);

            PeriodicitaAcquisti = new List<ControlDescriptor>();
            PeriodicitaAcquisti.Add(AcquistiGennaio);
            PeriodicitaAcquisti.Add(AcquistiFebbraio);
            PeriodicitaAcquisti.Add(AcquistiMarzo);
            PeriodicitaAcquisti.Add(AcquistiAprile);
            PeriodicitaAcquisti.Add(AcquistiMaggio);
            PeriodicitaAcquisti.Add(AcquistiGiugno);
            PeriodicitaAcquisti.Add(AcquistiLuglio);
            PeriodicitaAcquisti.Add(AcquistiAgosto);
            PeriodicitaAcquisti.Add(AcquistiSettembre);
            PeriodicitaAcquisti.Add(AcquistiOttobre);
            PeriodicitaAcquisti.Add(AcquistiNovembre);
            PeriodicitaAcquisti.Add(AcquistiDicembre);
        }

        /// <summary>
        /// result.Data carries two flags and two periodicities, and each side is applied only if
        /// its flag is true. This relies on the read-only states set by
        /// AbilitaControlliPeriodicita. For example, with ModificaCessioni true and a cessioni
        /// movement for March loaded, eleven cessioni months get the new value and CessioniMarzo
        /// keeps its old one.
        /// </summary>
        private void ModificaMassivaPeriodicita(ResultEntity result)
        {
            if (result.Data.Get<bool>("ModificaCessioni"))
            {
                TipoPeriodicitaIntrastat NuovaPrioritaCessioniMassiva = result.Data.Get<TipoPeriodicitaIntrastat>("PeriodicitaCessioni");
                if (CessioniGennaio.IsReadOnly == false)
                    Entity.CessioniGennaio = NuovaPrioritaCessioniMassiva;
                if (CessioniFebbraio.IsReadOnly == false)
                    Entity.CessioniFebbraio = NuovaPrioritaCessioniMassiva;
                if (CessioniMarzo.IsReadOnly == false)
                    Entity.CessioniMarzo = NuovaPrioritaCessioniMassiva;
                if (CessioniAprile.IsReadOnly == false)
                    Entity.CessioniAprile = NuovaPrioritaCessioniMassiva;
                if (CessioniMaggio.IsReadOnly == false)
                    Entity.CessioniMaggio = NuovaPrioritaCessioniMassiva;
                if (CessioniGiugno.IsReadOnly == false)
                    Entity.CessioniGiugno = NuovaPrioritaCessioniMassiva;
                if (CessioniLuglio.IsReadOnly == false)
                    Entity.CessioniLuglio = NuovaPrioritaCessioniMassiva;
                if (CessioniAgosto.IsReadOnly == false)
                    Entity.CessioniAgosto = NuovaPrioritaCessioniMassiva;
                if (CessioniSettembre.IsReadOnly == false)
                    Entity.CessioniSettembre = NuovaPrioritaCessioniMassiva;
                if (CessioniOttobre.IsReadOnly == false)
                    Entity.CessioniOttobre = NuovaPrioritaCessioniMassiva;
                if (CessioniNovembre.IsReadOnly == false)
                    Entity.CessioniNovembre = NuovaPrioritaCessioniMassiva;
                if (CessioniDicembre.IsReadOnly == false)
                    Entity.CessioniDicembre = NuovaPrioritaCessioniMassiva;
            }
            // This block is independent of the cessioni block, so one run may update both sides,
            // one side or neither.
            if (result.Data.Get<bool>("ModificaAcquisti"))
            {
                TipoPeriodicitaIntrastat NuovaPrioritaCessioniMassiva = result.Data.Get<TipoPeriodicitaIntrastat>("PeriodicitaAcquisti");
                if (AcquistiGennaio.IsReadOnly == false)
                    Entity.AcquistiGennaio = NuovaPrioritaCessioniMassiva;
                if (AcquistiFebbraio.IsReadOnly == false)
                    Entity.AcquistiFebbraio = NuovaPrioritaCessioniMassiva;
                if (AcquistiMarzo.IsReadOnly == false)
                    Entity.AcquistiMarzo = NuovaPrioritaCessioniMassiva;
                if (AcquistiAprile.IsReadOnly == false)
                    Entity.AcquistiAprile = NuovaPrioritaCessioniMassiva;
                if (AcquistiMaggio.IsReadOnly == false)
                    Entity.AcquistiMaggio = NuovaPrioritaCessioniMassiva;
                if (AcquistiGiugno.IsReadOnly == false)
                    Entity.AcquistiGiugno = NuovaPrioritaCessioniMassiva;
                if (AcquistiLuglio.IsReadOnly == false)
                    Entity.AcquistiLuglio = NuovaPrioritaCessioniMassiva;
                if (AcquistiAgosto.IsReadOnly == false)
                    Entity.AcquistiAgosto = NuovaPrioritaCessioniMassiva;
                if (AcquistiSettembre.IsReadOnly == false)
                    Entity.AcquistiSettembre = NuovaPrioritaCessioniMassiva;
                if (AcquistiOttobre.IsReadOnly == false)
                    Entity.AcquistiOttobre = NuovaPrioritaCessioniMassiva;
                if (AcquistiNovembre.IsReadOnly == false)
                    Entity.AcquistiNovembre = NuovaPrioritaCessioniMassiva;
                if (AcquistiDicembre.IsReadOnly == false)
                    Entity.AcquistiDicembre = NuovaPrioritaCessioniMassiva;

            }
        }

        private void AbilitaControlliPeriodicita()
        {
            // Every month control is unlocked first, so locks from a previously loaded entity do
            // not carry over.
            foreach (ControlDescriptor item in PeriodicitaCessioni)
            {
                item.IsReadOnly = false;
            }
            foreach (ControlDescriptor item in PeriodicitaAcquisti)
            {
                item.IsReadOnly = false;
            }
            // A null or empty movement list leaves all 24 months editable.
            if (Entity.ListaMovimentiIntrastat != null && Entity.ListaMovimentiIntrastat.Count > 0)
            {
                foreach (MovimentiIntrastat mov in Entity.ListaMovimentiIntrastat)
                {
                    // Any TipoIntra other than Acquisti counts as cessioni. Mese must be 1–12: for
                    // example, Mese 3 locks index 2 (Marzo), while a value outside that range
                    // makes the List indexer throw ArgumentOutOfRangeException. Several movements
                    // in the same month simply lock it again.
                    if (mov.TipoIntra == TipoElencoIntrastat.Acquisti)
                    {
                        PeriodicitaAcquisti[mov.Mese - 1].IsReadOnly = true;
                    }
                    else
                    {
                        PeriodicitaCessioni[mov.Mese - 1].IsReadOnly = true;
                    }
                }
            }
        }
    }
}
