/*
 * Drives the filter screen of a report. OnInit creates the report command and binds the lookups to
 * their views. OnDataLoaded and OnDataChanged lock or unlock SelezioneAnagrafica and Nazione
 * depending on whether a shipping address is chosen. The address lookup only offers secondary
 * addresses, narrowed to the entity's IdAnagrafica when an entity is present.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Operativi
{
    public class ConsegnatoRicevutoManager : CategorieArticoliRptManager
    {

        #region Private Member

        /// <summary>
        /// Report command created in OnInit through CreateCommand.
        /// </summary>
        protected ReportCommand mServerCommand;
        #endregion
        #region Properties

        public ConsegnatoRicevutoEntity Entity
        {
            get
            {
                // Uses as instead of a cast, so it yields null rather than throwing when the
                // loaded entity is not a ConsegnatoRicevutoEntity.
                return (mEntity as ConsegnatoRicevutoEntity);
            }
        }

        public CodeControlDescriptor IndirizzoSpedizioneMerce { get; protected set; }
        public CodeControlDescriptor Nazione { get; protected set; }
        public CodeControlDescriptor IdAnagrafica { get; protected set; }
        public ControlDescriptor SelezioneAnagrafica { get; protected set; }
        public CodeControlDescriptor Area { get; protected set; }
        public CodeControlDescriptor Categoria { get; protected set; }
        public CodeControlDescriptor Articoli { get; protected set; }
        #endregion

        #region Public Method


        public override void OnInit()
        {
            base.OnInit();

            //--Command Initializations 
            mServerCommand = CreateCommand<ReportCommand>();

            Area.ViewName = "Aree";
            IdAnagrafica.BrowserStart = UIUtility.BrowserStartAnagrafiche;
            // The filter method reads the entity each time it is invoked, so the lookup follows
            // the IdAnagrafica in effect at that moment.
            IndirizzoSpedizioneMerce.BrowserFilter = IndirizzoSpedizioneMerce_BrowserFilter;
            Nazione.ViewName = "Nazioni";
            Articoli.ViewName = "AnagraficaArticoliServiziLav";
          
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // A non-zero address id means an address was already chosen at load, so both controls
            // start read-only. With zero they keep whatever the base set.
            if (Entity.IndirizzoSpedizioneMerce != 0)
            {
                SelezioneAnagrafica.IsReadOnly = true;
                Nazione.IsReadOnly = true;
            }
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            // On a shipping address change, SelezioneAnagrafica follows the new value. A change back
            // to zero also releases the Nazione lock set at load.
            if (e.Property == "IndirizzoSpedizioneMerce")
            {
                if (Entity.IndirizzoSpedizioneMerce != 0)
                {
                    SelezioneAnagrafica.IsReadOnly = true;
                }
                else
                {
                    SelezioneAnagrafica.IsReadOnly = false;
                    Nazione.IsReadOnly = false;
                }

                // These four fields are blanked on every address change, including a change back
                // to zero, so address text from the previous choice is not kept.
                Entity.Indirizzo = string.Empty;
                Entity.Citta = string.Empty;
                Entity.Nazione = string.Empty;
                Entity.Provincia = string.Empty;
            }
        }
        #endregion

        private void IndirizzoSpedizioneMerce_BrowserFilter(BrowserFilterArg arg)
        {
             
            // Secondary addresses only; this condition is added even when Entity is null.
            arg.Filters.Add(new DataParameter("TipoIndirizzo","TipoIndirizzo",null, DataType.Int, Operator.Equal, TipoIndirizzo.Secondario));
            if (Entity != null)
            {
                // Ties the addresses to the selected registry record. The condition compares
                // against whatever IdAnagrafica holds, zero included, rather than being skipped.
                arg.Filters.Add(new DataParameter("IdAnagrafica", "IdAnagrafica", null, DataType.Int, Operator.Equal, Entity.IdAnagrafica));
            }
        }
    }
}
