/*
 * Drives the card for CodiciAttivitaTicketEntity records by binding lookups to their views and
 * keeping dependent fields in step with the entity. OnInit binds each lookup and hooks the
 * template filter. OnDataLoaded sets the template lock from InviaMail. OnDataChanged reapplies
 * that lock on each InviaMail change, and it fills or clears the invoice description and the
 * ServizioAttivo lock when Servizio changes. The template filter reads TemplateFound from the
 * entity at browse time.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.CRM
{
	/// <summary>
	   /// MANAGER CodiciAttivitaTicket
	  /// </summary>
	public class CodiciAttivitaTicketManager : UIManagerBase
	{
	    protected CardCommand mServerCommand;  

		/// <summary>
		/// Recupero Entity
		/// </summary>
		public new  CodiciAttivitaTicketEntity Entity => mEntity as CodiciAttivitaTicketEntity;

        #region Controls

        /// <summary>
        /// Gets a control.
        /// </summary>
        public CodeControlDescriptor CategoriaAttivita { get; protected set; }

        /// <summary>
        /// Gets a control.
        /// </summary>
        public CodeControlDescriptor Servizio { get; protected set; }

        /// <summary>
        /// Gets a control.
        /// </summary>
        public CodeControlDescriptor IdTemplate { get; protected set; }

        /// <summary>
        /// Gets a control.
        /// </summary>
        public ControlDescriptor ServizioAttivo { get; protected set; }
        #endregion

        #region InitControls

        public override void OnInit()
        {
            mServerCommand = CreateCommand<CardCommand>();

            // Each lookup is bound to the view it browses; IdTemplate also gets a filter callback,
            // so its list depends on entity state.
            Servizio.ViewName = "AnagraficaServizi";
            CategoriaAttivita.ViewName = "CategorieAttivitaTicket";
            IdTemplate.ViewName = "ModelliInvioMail";

            IdTemplate.BrowserFilter = IdTemplate_BrowserFilter;
        }

        #endregion

        #region OnDataChanged
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // The template control is editable only while InviaMail is true, the same rule
            // OnDataChanged applies after each change.
            IdTemplate.IsReadOnly = !Entity.InviaMail;
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            switch (e.Property)
            {
                case nameof(Entity.Servizio):
                    // A non-blank service copies the description from the Servizio lookup's last
                    // browser result into DescrizioneInFattura and unlocks ServizioAttivo; a blank
                    // one empties the description, locks ServizioAttivo and resets
                    // AddebitaCostoOrario to false.
                    if(!string.IsNullOrWhiteSpace(Entity.Servizio))
                    {
                        Entity.DescrizioneInFattura = Servizio.LastBrowserResult.Description.ToString();
                        ServizioAttivo.IsReadOnly = false;
                    }
                    else
                    {
                        Entity.DescrizioneInFattura = string.Empty;
                        ServizioAttivo.IsReadOnly = true;

                        Entity.AddebitaCostoOrario = false;
                    }
                    break;
                case nameof(Entity.InviaMail):
                    // Turning mail on restores IdTemplateDefault as the template; turning it off
                    // sets the template id to 0.
                    if(Entity.InviaMail)
                    {
                        Entity.IdTemplate = Entity.IdTemplateDefault;
                    }
                    else
                    {
                        Entity.IdTemplate = 0;
                    }

                    IdTemplate.IsReadOnly = !Entity.InviaMail;
                    break;
            }
        }
        #endregion

        #region Events

        protected virtual void IdTemplate_BrowserFilter(BrowserFilterArg arg)
        {
            // Templates are filtered by ItemName: "Ticket" normally, "Root" when the entity
            // reports TemplateFound as false.
            string ItemName = "Ticket";
            if (!Entity.TemplateFound)
            {
                ItemName = "Root";
            }

            arg.Filters.Add(new DataParameter("ItemName", "ItemName", "SysMailTemplateView"
                , DataType.String, Operator.Equal, ItemName));

        }
        #endregion
    }
}
