/*
 * Handles the parameters of the warehouse valuation report and keeps its exclusive valuation
 * criteria consistent. PerCategoria locks and clears the cost criteria and both LIFO options.
 * LifoPerCategoria locks the cost criteria and PerCategoria and forces Lifo on. DettaglioDeposito
 * and RaggruppaDeposito lock each other. Changes to the year and the warehouse are resolved
 * through the report command's AlbeTor and stored in the entity, followed by the stale-warehouse
 * warning and the calculation-date range check. The action hooks allow either the preview or the
 * conservation action, depending on AbilitaConservazioneSostitutiva. The file also declares a cash
 * register driver contract and its connection delegate.
 */
using System;
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Magazzino
{
    public class ValorizzazioneMagazzinoManager : CategorieArticoliRptManager
    {
        #region Protected

        /// <summary>
        /// Created in OnInit. The CodiceEsercizio, DataCalcolo and Magazzino change handlers use
        /// its AlbeTor.
        /// </summary>
        protected ReportCommand mServerCommand = null;

        #endregion

        #region Ctor

        public ValorizzazioneMagazzinoManager()
            : base()
        {
        }

        #endregion

        #region Properties

        public ValorizzazioneMagazzinoEntity Entity { get { return this.mEntity as ValorizzazioneMagazzinoEntity; } }

        public ControlDescriptor DataCalcolo { get; protected set; }
        public ControlDescriptor Ricalcola { get; protected set; }
        public ControlDescriptor CostoStandard { get; protected set; }
        public ControlDescriptor UltimoCosto { get; protected set; }
        public ControlDescriptor CostoMedio { get; protected set; }
        public ControlDescriptor Lifo { get; protected set; }
        public ControlDescriptor LifoPerCategoria { get; protected set; }
        public CodeControlDescriptor CategoriaLifo { get; protected set; }
        public ControlDescriptor PerCategoria { get; protected set; }
        public ControlDescriptor TotaliCategoria { get; protected set; }
        public ControlDescriptor DettaglioDeposito { get; protected set; }
        public ControlDescriptor RaggruppaDeposito { get; protected set; }
        public GridControlDescriptor RigheDepositi { get; protected set; }

        public ControlDescriptor ConservazioneSostitutiva { get; protected set; }

        #endregion

        #region Methods

        public override void OnInit()
        {
            base.OnInit();

            this.mServerCommand = this.CreateCommand<ReportCommand>();

            // Editable only when the licence enables the conservation module. OnBeforeAction locks
            // it again before PreviewNew.
            ConservazioneSostitutiva.IsReadOnly = !LicenseHelper.IsEnabled(ModuliGestionali.ConservazioneSostitutiva);
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // These two checks only lock controls and never unlock them, so a true flag leaves the
            // earlier state in place.
            if (!Entity.Lifo)
            {
                LifoPerCategoria.IsReadOnly = true;
            }

            if (!Entity.LifoPerCategoria)
            {
                CategoriaLifo.IsReadOnly = true;
            }
            CategoriaLifo.ViewName = "CategorieLifo";

            CheckMagazzinoDaAggiornare();

            // On load the deposit grid always starts read-only, with no add or delete. Only the
            // DettaglioDeposito and RaggruppaDeposito handlers unlock it.
            RigheDepositi.IsReadOnly = true;
            RigheDepositi.AllowAddNew = false;
            RigheDepositi.AllowDelete = false;

            // The order matters. AbilitaCriteriNoCategoria locks and clears the criteria when
            // PerCategoria is set. AbilitaLifoPerCategoria is then skipped, because its else
            // branch would unlock those same criteria.
            AbilitaCriteriNoCategoria();
            if (!Entity.PerCategoria)
            {
                AbilitaLifoPerCategoria();
            }

            // DataCalcolo is editable only while MagazzinoChiuso is false. The CodiceEsercizio
            // handler repeats this rule.
            if (Entity.MagazzinoChiuso)
            {
                DataCalcolo.IsReadOnly = true;
            }
            else
            {
                DataCalcolo.IsReadOnly = false;
            }
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            switch (e.Property)
            {
                case "PerCategoria":
                    {
                        AbilitaCriteriNoCategoria();
                        break;
                    }
                case "LifoPerCategoria":
                    {
                        AbilitaLifoPerCategoria();
                        break;
                    }
                case "Lifo":
                    {
                        // Both branches unlock the cost criteria and PerCategoria. Only switching
                        // Lifo off locks the LIFO-by-category controls and clears their values.
                        // Lifo's own lock is left unchanged.
                        if (Entity.Lifo)
                        {
                            CostoStandard.IsReadOnly = false;
                            UltimoCosto.IsReadOnly = false;
                            CostoMedio.IsReadOnly = false;
                            PerCategoria.IsReadOnly = false;
                            LifoPerCategoria.IsReadOnly = false;
                        }
                        else
                        {
                            CostoStandard.IsReadOnly = false;
                            UltimoCosto.IsReadOnly = false;
                            CostoMedio.IsReadOnly = false;
                            PerCategoria.IsReadOnly = false;
                            LifoPerCategoria.IsReadOnly = true;
                            CategoriaLifo.IsReadOnly = true;

                            Entity.LifoPerCategoria = false;
                            Entity.CategoriaLifo = string.Empty;
                        }

                        break;
                    }
                case "CodiceEsercizio":
                    {
                        // After the year changes, the entity is refreshed first. Then the warning,
                        // the DataIncongruente check and the DataCalcolo lock all read the new
                        // year.
                        Esercizio esercizio = Pellarex.Common.AlbeTorCommon.GetEsercizio(mServerCommand.AlbeTor, Entity.CodiceEsercizio);
                        Entity.SetEsercizio(esercizio);

                        CheckMagazzinoDaAggiornare();
                        CheckDataCalcolo(esercizio);

                        if (this.Entity.MagazzinoChiuso)
                        {
                            this.DataCalcolo.IsReadOnly = true;
                        }
                        else
                        {
                            this.DataCalcolo.IsReadOnly = false;
                        }

                        break;
                    }
                case "DataCalcolo":
                    {
                        // Re-fetches the current year on every date change, only to re-check the
                        // range.
                        Esercizio esercizio = Pellarex.Common.AlbeTorCommon.GetEsercizio(mServerCommand.AlbeTor, Entity.CodiceEsercizio);
                        CheckDataCalcolo(esercizio);
                        break;
                    }
                case "Magazzino":
                    {
                        // Fetches the deposit list for the selected warehouse code and passes it
                        // to the entity.
                        List<Deposito> deposito = Pellarex.Common.AlbeTorCommon.GetDepositoArray(mServerCommand.AlbeTor, Entity.Magazzino);

                        Entity.SetMagazzino(deposito);
                        break;
                    }
                case "DettaglioDeposito":
                    {
                        // Turning either flag on locks the other, and the grid is editable while
                        // either flag is on. For example, DettaglioDeposito on locks
                        // RaggruppaDeposito and unlocks the grid, while both off leave the grid
                        // read-only.
                        this.RaggruppaDeposito.IsReadOnly = Entity.DettaglioDeposito;
                        this.RigheDepositi.IsReadOnly = !Entity.DettaglioDeposito && !Entity.RaggruppaDeposito;
                        break;
                    }
                case "RaggruppaDeposito":
                    {
                        this.DettaglioDeposito.IsReadOnly = Entity.RaggruppaDeposito;
                        this.RigheDepositi.IsReadOnly = !Entity.DettaglioDeposito && !Entity.RaggruppaDeposito;
                        break;
                    }
            }
        }

        protected override MessageList OnBeforeAction(string action)
        {
            if (action == "PreviewNew")
            {
                // Both paths return the base result, so PreviewNew is not blocked here. It only
                // locks the conservation option.
                this.ConservazioneSostitutiva.IsReadOnly = true;

                return base.OnBeforeAction(action);
            }

            return base.OnBeforeAction(action);
        }

        protected override bool OnAllowAction(string action)
        {
            switch (action)
            {
                // Exactly one of PreviewNew and Conservation is allowed, chosen by
                // AbilitaConservazioneSostitutiva. Other actions defer to the base class.
                case "PreviewNew":
                    {
                        return !Entity.AbilitaConservazioneSostitutiva;
                    }
                case "Conservation":
                    {
                        return Entity.AbilitaConservazioneSostitutiva;
                    }

                default:
                    {
                        return base.OnAllowAction(action);
                    }
            }
        }
        #region Private

        /// <summary>
        /// With PerCategoria on, the cost criteria, Lifo and LifoPerCategoria are locked and set
        /// false, and TotaliCategoria opens. With it off, they are unlocked and TotaliCategoria is
        /// locked. LifoPerCategoria is not unlocked here.
        /// </summary>
        private void AbilitaCriteriNoCategoria()
        {
            if (Entity.PerCategoria)
            {
                CostoStandard.IsReadOnly = true;
                UltimoCosto.IsReadOnly = true;
                CostoMedio.IsReadOnly = true;
                Lifo.IsReadOnly = true;
                LifoPerCategoria.IsReadOnly = true;

                Entity.CostoStandard = false;
                Entity.UltimoCosto = false;
                Entity.CostoMedio = false;
                Entity.Lifo = false;
                Entity.LifoPerCategoria = false;

                TotaliCategoria.IsReadOnly = false;
            }
            else
            {
                CostoStandard.IsReadOnly = false;
                UltimoCosto.IsReadOnly = false;
                CostoMedio.IsReadOnly = false;
                Lifo.IsReadOnly = false;

                TotaliCategoria.IsReadOnly = true;
            }
        }
        /// <summary>
        /// With LifoPerCategoria on, the cost criteria and PerCategoria are locked and cleared,
        /// CategoriaLifo opens and Lifo is set true. With it off, they are unlocked and
        /// CategoriaLifo is locked and emptied.
        /// </summary>
        private void AbilitaLifoPerCategoria()
        {
            if (Entity.LifoPerCategoria)
            {
                CostoStandard.IsReadOnly = true;
                UltimoCosto.IsReadOnly = true;
                CostoMedio.IsReadOnly = true;
                PerCategoria.IsReadOnly = true;

                Entity.CostoStandard = false;
                Entity.UltimoCosto = false;
                Entity.CostoMedio = false;
                Entity.PerCategoria = false;

                CategoriaLifo.IsReadOnly = false;

                Entity.Lifo = true;
            }
            else
            {
                CostoStandard.IsReadOnly = false;
                UltimoCosto.IsReadOnly = false;
                CostoMedio.IsReadOnly = false;
                Lifo.IsReadOnly = false;
                PerCategoria.IsReadOnly = false;

                CategoriaLifo.IsReadOnly = true;
                Entity.CategoriaLifo = string.Empty;
            }
        }
        private void CheckMagazzinoDaAggiornare()
        {
            if (Entity.MagazzinoDaAggiornare)
            {
                MessageList messageList = new MessageList();

                messageList.Add(new MessageItem("Il Magazzino non è stato ancora aggiornato. I dati potrebbero presentare delle incongruenze.", -1, MessageType.Warning));

                this.ClientCommand.ShowUserMessage(new TextItem("Attenzione:", -1), messageList);
            }
        }

        /// <summary>
        /// The year's bounds are inclusive: a DataCalcolo equal to DataInizio or DataFine is valid,
        /// while one day past DataFine sets DataIncongruente.
        /// </summary>
        private void CheckDataCalcolo(Esercizio esercizio)
        {
            if (Entity.DataCalcolo < esercizio.DataInizio || Entity.DataCalcolo > esercizio.DataFine)
            {
                Entity.DataIncongruente = true;
            }
            else
            {
                Entity.DataIncongruente = false;
            }
        }

        #endregion

        #endregion
    }

    /// <summary>
    /// Contract for cash register drivers. Each operation reports success as a bool and returns
    /// error text through messaggioErrore, and the Connessione event reports connection changes
    /// through the StatoConnessione delegate.
    /// </summary>
    public interface IGestioneCasse
    {
        /// <summary>
        /// Evento scatenato al cambio di stato/connessione alla cassa
        /// </summary>
        event StatoConnessione Connessione;

        /// <summary>
        /// Apre la cassa
        /// </summary>
        /// <returns>
        /// Ritorna False se ci sono stati problemi
        /// </returns>
        bool Open(ModelloCassa modelloCassa, PortaCOMCassa portaCOMCassa, VelocitaCOMCassa velocitaCOMCassa, DataParameters parametriCustom, out string messaggioErrore);

        /// <summary>
        /// Chiude la cassa
        /// </summary>
        bool Close(out string messaggioErrore);

        /// <summary>
        /// Stampa lo scontrino
        /// </summary>
        /// <returns>
        /// Ritorna False se ci sono stati problemi
        /// </returns>
        bool StampaScontrino(List<RigaScontrinoPV> righeScontrino, TipoPagamento tipoPagamento, decimal contanteVersato, decimal abbuono, string numeroArticoli, bool scontrinoDiCortesia, Cassa parametriCassa, string progressivoScontrino, string matricolaRegistratore, DateTime dataScontrino, DataParameters parametriCustom, out string messaggioErrore);



        /// <summary>
        /// Annulla l'emissione di un documento fiscale
        /// </summary>
        bool AnnullaScontrino(out string messaggioErrore);

        /// <summary>
        /// Apre il cassetto
        /// </summary>
        bool ApriCassetto(out string messaggioErrore);

        /// <summary>
        /// RapportoGiornaliero
        /// </summary>
        bool RapportoGiornaliero(out string messaggioErrore);

        /// <summary>
        /// Chiusura Fiscale Giornaliera
        /// </summary>
        bool ChiusuraFiscaleGiornaliera(out string messaggioErrore);

        /// <summary>
        /// VerificaScontrino
        /// </summary>
        bool VerificaScontrinoReso(Pellarex.Common.Cassa parametriCassa, string progressivoScontrino, string matricolaRegistratore, DateTime dataScontrino, DataParameters parametriCustom, out string messaggioErrore);
    }

    //Evento per notificare lo stato della connessione alla cassa
    public delegate void StatoConnessione(bool isConnected, string messaggioConnessione);
}
