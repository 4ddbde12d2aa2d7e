/*
 * Drives the criteria form for a purchase statistics report grouped by area, building on the
 * shared purchased/invoiced manager. OnInit points the inherited supplier and category lookups at
 * supplier views and locks the comparison year. OnDataChanged then keeps three things consistent
 * as the user edits: the comparison year, whether it can be edited, and the two mutually exclusive
 * sort flags. Because the comparison year is derived from the starting year, every AnnoDa change
 * rewrites AnnoA.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Operativi;

namespace Pellarex.Statistiche
{
    public class AcquistatoAreaStatisticheManager : FatturatoAcquistatoManager
    {
        protected ReportCommand mServerCommand;

        public AcquistatoAreaStatisticheEntity Entity => (mEntity as AcquistatoAreaStatisticheEntity);

        public AcquistatoAreaStatisticheManager() { }

        #region Property Bindabili

        public CodeControlDescriptor AnnoConfronto { get; protected set; }
        public CodeControlDescriptor Agente { get; protected set; }

        #endregion

        #region Metodi Standard

        public override void OnInit()
        {
            base.OnInit();

            mServerCommand = CreateCommand<ReportCommand>();

            // Stays locked until comparative printing is switched on in OnDataChanged.
            AnnoConfronto.IsReadOnly = true;
            Anagrafica.BrowserStart = UIUtility.BrowserStartAnagrafiche;
            Anagrafica.ViewName = "AnagraficaFornitori";
            Categoria.ViewName = "CategorieFornitori";

        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();


        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            string key = e.Property;

            switch (key)
            {
                case "AnnoA":
                    // A comparison year later than AnnoDa is pulled back to the year before it,
                    // and the user is warned. Equal years pass, since non-comparative mode sets
                    // them equal. Example: with AnnoDa Y, a typed AnnoA of Y + 1 becomes Y - 1.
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
                        // Comparative mode unlocks the comparison year and defaults it to AnnoDa -
                        // 1. Otherwise both years match and the field is locked.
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

                case "OrdinatoPerArea":
                    // This runs on any change to the flag, so clearing OrdinatoPerArea also clears
                    // OrdinatoPerFatturato.
                    Entity.OrdinatoPerFatturato = false;
                    break;

                case "OrdinatoPerFatturato":
                    Entity.OrdinatoPerArea = false;
                    break;
            }
        }
        #endregion
    }
}
