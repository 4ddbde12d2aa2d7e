/*
 * Prepares a commission-summary report form. OnInit creates the report command and binds the
 * Agente field to the agents view. OnDataLoaded and OnDataChanged keep NoDettaglioArticoli under
 * one rule: it is editable only when TipoStampa is Sintetica and PerTipoDocumento is Scadenze, and
 * read-only otherwise. Changing to a detailed print also resets the article-detail flag for
 * Scadenze.
 */
using System;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Agenti
{
    public class RiepilogoProvvigioniManager : UIManagerBase
    {
        public RiepilogoProvvigioniManager() 
        {
        }

        protected ReportCommand mServerCommand;

        public RiepilogoProvvigioniEntity Entity
        {
            get { return mEntity as RiepilogoProvvigioniEntity; }
        }

        public CodeControlDescriptor Agente { get; protected set; }
        public ControlDescriptor NoDettaglioArticoli { get; protected set; }


        public override void OnInit()
        {
            mServerCommand = CreateCommand<ReportCommand>();

            Agente.ViewName = "AnagraficaAgenti";
            Agente.BrowserStart = UIUtility.BrowserStartAnagrafiche;
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // Of the four combinations of print type and document kind, only summary print by
            // Scadenze leaves the option editable.
            if (Entity.TipoStampa == TipoStampaSinteticaDettagliata.Sintetica)
            {
                if (Entity.PerTipoDocumento != Enum.PerTipo.Scadenze)
                {
                    NoDettaglioArticoli.IsReadOnly = true;
                }
                else
                {
                    NoDettaglioArticoli.IsReadOnly = false;
                }

                
            }
            else
            {
                NoDettaglioArticoli.IsReadOnly = true;
            }
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            switch (e.Property)
            {
                case "TipoStampa":
                    // The same rule as on load is applied again, so the field stays consistent
                    // after the user switches the print type.
                    if (Entity.TipoStampa == TipoStampaSinteticaDettagliata.Sintetica)
                    {
                        if (Entity.PerTipoDocumento != Enum.PerTipo.Scadenze)
                        {
                            NoDettaglioArticoli.IsReadOnly = true;
                        }
                        else
                        {
                            NoDettaglioArticoli.IsReadOnly = false;
                        }
                    }
                    else
                    {
                        NoDettaglioArticoli.IsReadOnly = true;
                        
                        // For a detailed print by Scadenze, the entity is treated as
                        // RiepilogoProvvigioniClienteEntity and its DettaglioArticoli is set to
                        // false.
                        if (Entity.PerTipoDocumento == Enum.PerTipo.Scadenze)
                        {
                            (Entity as RiepilogoProvvigioniClienteEntity).DettaglioArticoli = false;
                        }
                    }
                    break;
                default:
                    break;
            }
        }
    }
}
