/*
 * Drives the criteria form for the purchase statistics by supplier report. OnInit points the
 * inherited supplier and category lookups at supplier views and wires a filtered browser for the
 * goods shipping address. That address control is locked after data load and unlocks only once a
 * supplier is selected. OnDataChanged clears the address range whenever the supplier changes, and
 * it derives the comparison year from the starting year as the other purchase statistics managers
 * do. The browser filter reads the current supplier, so the address choices follow the selection
 * in Anagrafica.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Operativi;

namespace Pellarex.Statistiche
{
    public class AcquistatoFornitoreStatisticheManager : FatturatoAcquistatoCliForManager
    {
        protected ReportCommand mServerCommand;

        public AcquistatoFornitoreStatisticheEntity Entity => (mEntity as AcquistatoFornitoreStatisticheEntity);

        #region Property Bindabili

        public CodeControlDescriptor IndirizzoSpedizioneMerce { get; protected set; }
        public CodeControlDescriptor AnnoConfronto { get; protected set; }

        #endregion

        public AcquistatoFornitoreStatisticheManager() { }

        #region Metodi Standard
        public override void OnInit()
        {
            base.OnInit();
            mServerCommand = CreateCommand<ReportCommand>();

            IndirizzoSpedizioneMerce.ViewName = "AnagraficaIndirizziClienti";
            // The filter runs when the address browser opens and restricts rows to supplier-type
            // addresses of the selected supplier.
            IndirizzoSpedizioneMerce.BrowserFilter = IndirizzoSpedizioneMerce_BrowserFilter;

            Categoria.ViewName = "CategorieFornitori";

            Anagrafica.BrowserStart = UIUtility.BrowserStartAnagrafiche;
            Anagrafica.ViewName = "AnagraficaFornitori";

            AnnoConfronto.IsReadOnly = true;
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // Locked after every load, because no supplier-specific address can be picked until
            // Anagrafica is set.
            IndirizzoSpedizioneMerce.IsReadOnly = true;


        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            string key = e.Property;

            switch (key)
            {

                case "Anagrafica":
                    // Both branches reset the address bounds to 0, so a range chosen for the
                    // previous supplier never survives a change. Only a non-zero supplier id
                    // unlocks the control.
                    if ((mEntity as FatturatoAcquistatoEntity).Anagrafica != 0)
                    {
                        Entity.DaIndirizzoSpedizioneMerce = 0;
                        Entity.AIndirizzoSpedizioneMerce = 0;
                        IndirizzoSpedizioneMerce.IsReadOnly = false;
                    }
                    else
                    {
                        Entity.DaIndirizzoSpedizioneMerce = 0;
                        Entity.AIndirizzoSpedizioneMerce = 0;
                        IndirizzoSpedizioneMerce.IsReadOnly = true;
                    }
                    break;

                case "AnnoA":
                    // Only a comparison year after AnnoDa is rejected; it is reset to the year
                    // before AnnoDa.
                    if (Entity.AnnoA > Entity.AnnoDa)
                    {
                        Entity.AnnoA = Entity.AnnoDa - 1;
                        MessageList messaggi = new MessageList();

                        messaggi.Add(new MessageItem("Anno di Confronto non valido, deve essere antecedente all'anno corrente", -1, "Anno A"));

                        ClientCommand.ShowUserMessage(new TextItem("Attenzione"), messaggi);
                    }

                    break;

                case "TipoStampaComparata":
                case "AnnoDa":
                    {
                        // Example: AnnoDa Y gives AnnoA Y - 1 with comparative printing on, and Y
                        // with it off.
                        if (Entity.TipoStampaComparata == true)
                        {
                            AnnoConfronto.IsReadOnly = false;
                            Entity.AnnoA = Entity.AnnoDa - 1;
                        }
                        else
                        {
                            AnnoConfronto.IsReadOnly = true;
                            Entity.AnnoA = Entity.AnnoDa;
                        }
                        break;
                    }
            }
        }
        #endregion

        #region Browser

        private void IndirizzoSpedizioneMerce_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("TipoIndirizzo", "TipoIndirizzo", null, DataType.Int, Operator.Equal, TipoIndirizzo.Fornitori));

            // Without an entity only the address-type filter is added, so the browser is limited
            // to supplier addresses alone.
            if (Entity != null)
                arg.Filters.Add(new DataParameter("IdAnagrafica", "IdAnagrafica", null, DataType.Int, Operator.Equal, (mEntity as FatturatoAcquistatoEntity).Anagrafica));

        }

        #endregion

    }
}
