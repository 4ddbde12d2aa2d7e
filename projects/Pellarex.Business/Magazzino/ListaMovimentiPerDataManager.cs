/*
 * Drives the filter form of a report of stock movements by date. OnInit creates the report command
 * and points the counterparty and item code lookups at their views, and OnDataChanged then reacts
 * to edits. Choosing a causal code sets the counterparty type from that code's settings. A change
 * of causal or type re-targets the counterparty lookup and clears the chosen counterparty.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Magazzino
{
    public class ListaMovimentiPerDataManager : CategorieArticoliRptManager
    {
        protected ReportCommand mServerCommand;
        public ListaMovimentiPerDataEntity Entity { get { return mEntity as ListaMovimentiPerDataEntity; } }

        public CodeControlDescriptor Controparte { get; protected set; }
        public CodeControlDescriptor Codice { get; protected set; }

        public ListaMovimentiPerDataManager()
        {
        }

        public override void OnInit()
        {
            base.OnInit();
            // OnDataChanged reads AlbeTor from this command to resolve a causal code, so Causale
            // edits rely on OnInit having run first.
            mServerCommand = CreateCommand<ReportCommand>();
            Controparte.ViewName = "Anagrafiche";
            // The lookup starts locked on the generic view until a causal code or type selects a
            // specific list; ImpostaViewName falls back to this same state for any other type.
            Controparte.IsReadOnly = true;
            Controparte.BrowserStart = UIUtility.BrowserStartAnagrafiche;
            Codice.ViewName = "AnagraficaArticoli";
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            switch(e.Property)
            {
                case "Causale":
                    // A blank or whitespace causal resets the type to Nessuna, which
                    // ImpostaViewName maps back to the locked generic lookup.
                    if(!String.IsNullOrWhiteSpace(Entity.Causale))
                    {
                        CausaliMagazzino causaleMagazzino = Pellarex.Common.AlbeTorCommon.GetCausaliMagazzino(mServerCommand.AlbeTor, Entity.Causale);
                        Entity.TipoAnagrafica = causaleMagazzino.TipoControparte;
                    }
                    else
                        Entity.TipoAnagrafica = TipoAnagraficaOperativa.Nessuna;

                    ImpostaViewName();
                    break;

                case "TipoAnagrafica":
                    ImpostaViewName();
                    break;
            }
        }

        private void ImpostaViewName()
        {
            switch(Entity.TipoAnagrafica)
            {
                case TipoAnagraficaOperativa.Cliente:
                    Controparte.IsReadOnly = false;
                    Controparte.ViewName = "AnagraficaClienti";
                    break;

                case TipoAnagraficaOperativa.Fornitore:
                    Controparte.IsReadOnly = false;
                    Controparte.ViewName = "AnagraficaFornitori";
                    break;

                case TipoAnagraficaOperativa.CassaCorrispettivi:
                    Controparte.IsReadOnly = false;
                    Controparte.ViewName = "CasseCorrispettivi";
                    break;

                default:
                    Controparte.IsReadOnly = true;
                    Controparte.ViewName = "Anagrafiche";
                    break;
            }

            // Reset on every call, so an id picked from the previous list never carries over, e.g.
            // a customer id after switching to Fornitore.
            Entity.IdAnagrafica = 0;
        }
    }
}
