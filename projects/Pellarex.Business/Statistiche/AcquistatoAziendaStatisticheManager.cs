/*
 * Drives the criteria form for the company-level purchase statistics report. OnInit creates the
 * report command and locks the comparison-year control. OnDataChanged derives AnnoA from AnnoDa
 * and TipoStampaComparata, and it reverts a comparison year set after the starting year and warns
 * the user.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Operativi;

namespace Pellarex.Statistiche
{
    public class AcquistatoAziendaStatisticheManager : FatturatoAcquistatoAziendaManager
    {
        protected ReportCommand mServerCommand;

        public AcquistatoAziendaStatisticheEntity Entity => (mEntity as AcquistatoAziendaStatisticheEntity);


        public AcquistatoAziendaStatisticheManager() { }

        #region Property Bindabili
        public CodeControlDescriptor AnnoConfronto { get; protected set; }
        #endregion
        #region Metodi Standard

        public override void OnInit()
        {
            base.OnInit();

            mServerCommand = CreateCommand<ReportCommand>();

            // Stays locked until TipoStampaComparata is set.
            AnnoConfronto.IsReadOnly = true;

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
                    // Equal years are accepted. Only a later comparison year is reset, to AnnoDa -
                    // 1, before the warning is shown.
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
                        // Both the comparative flag and the starting year re-derive AnnoA. A new
                        // AnnoDa of Y yields Y - 1 in comparative mode and Y otherwise,
                        // overwriting any year typed earlier.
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
    }
}
