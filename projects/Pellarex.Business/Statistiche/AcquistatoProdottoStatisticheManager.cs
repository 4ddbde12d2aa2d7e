/*
 * Drives the criteria form for the purchase statistics by product report. OnInit creates the
 * report command, points the inherited supplier and category lookups at supplier views and locks
 * the comparison year. OnDataChanged then keeps AnnoA tied to AnnoDa: one year earlier in
 * comparative mode, equal otherwise, and never later than AnnoDa.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Operativi;


namespace Pellarex.Statistiche
{
    public class AcquistatoProdottoStatisticheManager : FatturatoAcquistatoProdottoManager
    {
        protected ReportCommand mServerCommand;

        public AcquistatoProdottoStatisticheEntity Entity => (mEntity as AcquistatoProdottoStatisticheEntity);

        #region Property Bindabili

        public CodeControlDescriptor AnnoConfronto { get; protected set; }

        #endregion

        public AcquistatoProdottoStatisticheManager() { }

        #region Metodi Standard

        public override void OnInit()
        {
            base.OnInit();

            mServerCommand = CreateCommand<ReportCommand>();

            Anagrafica.ViewName = "AnagraficaFornitori";
            Categoria.ViewName = "CategorieFornitori";
            // Unlocked only when TipoStampaComparata becomes true.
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
                    // Example: with AnnoDa Y, a typed AnnoA of Y + 1 is reset to Y - 1 and the
                    // warning is shown. A value of Y or earlier is kept.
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
                        // Any AnnoDa change overwrites a comparison year the user already typed.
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
