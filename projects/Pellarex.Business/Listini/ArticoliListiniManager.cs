/*
 * Drives the editing screen for an article's price-list rows and their discount scale. OnInit
 * creates the server command and hooks the grid and lookup callbacks, so it must run before any
 * data event. OnDataLoaded hides discount columns beyond the entity's count and sets the lookup
 * views. OnDataSlaveChanged fills in master rows (price-list data, temporary ids, unit of measure)
 * and stamps slave discount rows. ScalaSconti.IsReadOnly is shared state, recomputed from the
 * current master row both on edits and on position changes.
 */
using System;
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.Enum;
namespace Pellarex.Listini
{
    public class ArticoliListiniManager : UIManagerBase
    {
        /// <summary>
        /// Server command created in OnInit; OnDataSlaveChanged passes its AlbeTor to the
        /// price-list lookup.
        /// </summary>
        protected ActiveCardCommand mServerCommand;
        /// <summary>
        /// Starts at 0 and is only ever decremented, so the first keyed row gets IdRiga -1, the
        /// next -2, keeping ids distinct for this manager's lifetime.
        /// </summary>
        private int mIdRiga;

        public ArticoliListiniManager()
        {

        }
        /// <summary>
        /// Null when the loaded entity is not an ArticoloListiniEntity.
        /// </summary>
        public ArticoloListiniEntity Entity
        {
            get { return mEntity as ArticoloListiniEntity; }
        }

        public CodeControlDescriptor RigheListini_DescrizioneListino { get; protected set; }
        public CodeControlDescriptor RigheListini_DescrizioneDataValidita { get; protected set; }
        public GridControlDescriptor ScalaSconti { get; protected set; }
        public GridControlDescriptor RigheListini { get; protected set; }
        public ControlDescriptor Descrizione { get; protected set; }

        /// <summary>
        /// Handlers are attached here, so the grid and lookup callbacks below only fire after
        /// initialisation.
        /// </summary>
        public override void OnInit()
        {
            mServerCommand = CreateCommand<ActiveCardCommand>();
            RigheListini.BeforeDataEdit = RigheListini_BeforeDataEdit;
            RigheListini.CurrentPositionChanged = RigheListini_CurrentPositionChanged;
            RigheListini_DescrizioneListino.BrowserFilter = RigheListini_DescrizioneListino_BrowserFilter;
            RigheListini_DescrizioneDataValidita.BrowserFilter = RigheListini_DescrizioneDataValidita_BrowserFilter;
        }
        /// <summary>
        /// The base load runs first so Entity.NumeroSconti is available when the discount columns
        /// are sized.
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            ImpostaVisibilitaColonneSconti();
            Descrizione.IsReadOnly = true;
            RigheListini_DescrizioneListino.ViewName = "ListinoGriglia";
            RigheListini_DescrizioneDataValidita.ViewName = "ListinoGrigliaArticoli";
        }
        

        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);
            // "RigheListinoMSMaster" events come from price-list rows, "RigheListinoMSSlave"
            // events from their discount-scale rows.
            switch(e.DataSlave)
            {
                case "RigheListinoMSMaster":
                    var riga = e.CurrentItem as RigaListino;
                    switch (e.Property)
                    {
                        case "IdListino":
                            // A zero IdListino means no list is chosen yet, so the lookup is
                            // skipped.
                            if (riga.IdListino != 0)
                            {
                                var listino = AlbeTorListini.GetListino(mServerCommand.AlbeTor, riga.IdListino);
                                // Type, price type and currency are copied only for a valid list;
                                // otherwise the row keeps its previous values.
                                if (listino.IsValid)
                                {
                                    riga.TipoListino = listino.TipoListino;
                                    riga.TipoPrezzoListino = listino.TipoPrezzo;
                                    riga.Divisa = listino.CodDivisa;
                                }
                            }
                            // Once both keys are set, the row gets a fresh temporary id, e.g.
                            // IdListino 5, IdValidita 3, mIdRiga 0 gives IdRiga -1 and CodListino
                            // "5.3.-1".
                            if (riga.IdValidita != 0 && riga.IdListino != 0)
                            {
                                mIdRiga--;
                                riga.IdRiga = mIdRiga;
                                riga.CodListino = riga.IdListino + "." + riga.IdValidita + "." + riga.IdRiga;
                            }
                            // The scale grid is editable only when both keys are set and the row
                            // uses a quantity scale.
                            if (riga.IdValidita != 0 && riga.IdListino != 0)
                                ScalaSconti.IsReadOnly = !riga.UtilizzaScalaQta;
                            else
                                ScalaSconti.IsReadOnly = true;
                            // Runs after TipoListino may have been copied from the list, so the
                            // unit matches the new type.
                            ImpostaUnitaMisura(riga);
                            break;
                        case "IdValidita":
                            if (riga.IdValidita != 0 && riga.IdListino != 0)
                            {
                                mIdRiga--;
                                riga.IdRiga = mIdRiga;
                                riga.CodListino = riga.IdListino + "." + riga.IdValidita + "." + riga.IdRiga;
                            }
                            if (riga.IdValidita != 0 && riga.IdListino != 0)
                                ScalaSconti.IsReadOnly = !riga.UtilizzaScalaQta;
                            else
                                ScalaSconti.IsReadOnly = true;
                            ImpostaUnitaMisura(riga);
                            break;
                        case "UtilizzaScalaQta":
                            ScalaSconti.IsReadOnly = !riga.UtilizzaScalaQta;
                            break;
                        case "TipoListino":
                            ImpostaUnitaMisura(riga);
                            break;
                    }
                    break;
                // Each discount-scale row is stamped with the article and, when a master row is
                // current, with its CodListino, linking it to that row.
                case "RigheListinoMSSlave":
                    var rigaSconto = e.CurrentItem as RigaSconti;
                    if (rigaSconto != null)
                    {
                        rigaSconto.Articolo = Entity.Articolo;
                        var rigaLis = RigheListini.CurrentItem as RigaListino;
                        if (rigaLis != null)
                            rigaSconto.CodListino = rigaLis.CodListino;
                    }
                    break;

            }
        }

        protected override bool OnAllowAction(string action)
        {
            return base.OnAllowAction(action);
        }


        private void ImpostaVisibilitaColonneSconti()
        {
            // All four discount columns are hidden first, then up to NumeroSconti are shown again,
            // e.g. NumeroSconti 2 shows Sconto1 and Sconto2 and keeps Sconto3 and Sconto4 hidden;
            // with 0 all stay hidden.
            for (Int16 i = 1; i <= 4; i++)
            {
                RigheListini.HiddenColumns.Add("Sconto" + i);
                ScalaSconti.HiddenColumns.Add("Sconto" + i);
            }
            for (Int16 i = 1; i <= Entity.NumeroSconti; i++)
            {
                RigheListini.HiddenColumns.Remove("Sconto" + i);
                ScalaSconti.HiddenColumns.Remove("Sconto" + i);
            }
        }
        
        /// <summary>
        /// Customer lists take the sales unit and supplier lists take the purchase unit, each
        /// falling back to the base unit when blank; other list types leave UnitaDiMisura
        /// unchanged.
        /// </summary>
        private void ImpostaUnitaMisura(RigaListino riga)
        {
            if (riga.TipoListino == TipoListino.AziendaleCliente || riga.TipoListino == TipoListino.AnagraficoCliente)
            {
                if (string.IsNullOrWhiteSpace(Entity.UnitaMisuraVendite))
                    riga.UnitaDiMisura = Entity.UnitaMisuraBase;
                else
                    riga.UnitaDiMisura = Entity.UnitaMisuraVendite;
            }
            if (riga.TipoListino == TipoListino.AziendaleFornitore || riga.TipoListino == TipoListino.AnagraficoFornitore)
            {
                if (string.IsNullOrWhiteSpace(Entity.UnitaMisuraAcquisti))
                    riga.UnitaDiMisura = Entity.UnitaMisuraBase;
                else
                    riga.UnitaDiMisura = Entity.UnitaMisuraAcquisti;
            }
        }

        /// <summary>
        /// Limits the validity lookup to periods of the list already chosen on the current row;
        /// with no list chosen, no filter is added.
        /// </summary>
        private void RigheListini_DescrizioneDataValidita_BrowserFilter(BrowserFilterArg arg)
        {
            var Riga = RigheListini.CurrentItem as RigaListino;
            if (Riga.IdListino != 0)
            {
                arg.Filters.Add(new DataParameter("IdListino", "IdListino", "STDListinoValidita", DataType.Int, Operator.Equal, Riga.IdListino));
            }
        }

        /// <summary>
        /// Limits the price-list lookup to lists of the row's type, unless the type is Nessuno.
        /// </summary>
        private void RigheListini_DescrizioneListino_BrowserFilter(BrowserFilterArg arg)
        {
            var Riga = RigheListini.CurrentItem as RigaListino;
            if (Riga.TipoListino != TipoListino.Nessuno)
            {
                arg.Filters.Add(new DataParameter("TipoListino", "TipoListino", null, DataType.Int, Operator.Equal, Riga.TipoListino));
            }

        }

        /// <summary>
        /// Recomputes the scale grid's read-only state on row change, using the same rule as the
        /// IdListino and IdValidita edits.
        /// </summary>
        private void RigheListini_CurrentPositionChanged(CurrentPositionArg arg)
        {
            var Riga = arg.CurrentItem as RigaListino;
            if (Riga != null)
            {
                if (Riga.IdValidita != 0 && Riga.IdListino != 0)
                    ScalaSconti.IsReadOnly = !Riga.UtilizzaScalaQta;
                else
                    ScalaSconti.IsReadOnly = true;
            }
        }

        /// <summary>
        /// Setting CancelMessage refuses the edit and supplies the text shown.
        /// </summary>
        private void RigheListini_BeforeDataEdit(BeforeDataEditArg arg)
        {
            var riga = ((arg).CurrentItem as RigaListino);
            switch (arg.Property)
            {
                case "Sconto1":
                case "Sconto2":
                case "Sconto3":
                case "Sconto4":
                case "ValoreUnitario":
                case "UtilizzaScalaQta":
                    // When both checks below apply, the price-type message is assigned last and
                    // replaces the RAEE message.
                    if (Entity.IsContributoRaee)
                        arg.CancelMessage = new TextItem("Campo non editabile, l'articolo è soggetto RAEE", -1);
                    if (riga.TipoPrezzoListino == TipoPrezzoListino.PrezzoDaCalcolo
                        || riga.TipoPrezzoListino == TipoPrezzoListino.PrezzoDaCosto
                        || riga.TipoPrezzoListino == TipoPrezzoListino.PrezzoDaArticolo)
                        arg.CancelMessage = new TextItem("Campo non editabile, tipo prezzo listino diverso da prezzo definito", -1);
                break;
                // These fields are not blocked by RAEE, only by a price type that is computed
                // rather than defined.
                case "ImportoSconto":
                case "UnitaDiMisura":
                   if (riga.TipoPrezzoListino == TipoPrezzoListino.PrezzoDaCalcolo
                        || riga.TipoPrezzoListino == TipoPrezzoListino.PrezzoDaCosto
                        || riga.TipoPrezzoListino == TipoPrezzoListino.PrezzoDaArticolo)
                        arg.CancelMessage = new TextItem("Campo non editabile, tipo prezzo listino diverso da prezzo definito", -1);
                    break;

                // Currency is always refused here; it is filled from the chosen price list.
                case "Divisa":
                    arg.CancelMessage = new TextItem("Campo non editabile.", -1);
                    break;
            }
        }
    }
}
