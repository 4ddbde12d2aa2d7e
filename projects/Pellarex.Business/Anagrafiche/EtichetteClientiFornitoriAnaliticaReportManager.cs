/*
 * Base report manager that keeps SottoCommessa tied to Commessa. After load and after each
 * Commessa change, the CodSottoCommessa lookup is read-only while Commessa is blank. A change also
 * replaces SottoCommessa with the chosen Commessa's default, fetched through the report command,
 * or with an empty string. The lookup's browser lists only rows of the current Commessa, and the
 * client and supplier label managers extend this class and reach these methods through base.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Analitica;

namespace Pellarex.Anagrafiche
{
    public class EtichetteClientiFornitoriAnaliticaReportManager : UIManagerBase
    {
        protected ReportCommand mServerCommand;

        public EtichetteClientiFornitoriAnaliticaReportEntity Entity { get => (EtichetteClientiFornitoriAnaliticaReportEntity)mEntity; }

        public EtichetteClientiFornitoriAnaliticaReportManager()
        {
        }

        public CodeControlDescriptor CodSottoCommessa { get; protected set; }

        public override void OnInit()
        {
            // Must exist before any Commessa change, because OnDataChanged_Commessa reads its
            // AlbeTor.
            mServerCommand = CreateCommand<ReportCommand>();
            CodSottoCommessa.ViewName = "SottoCommesse";
            CodSottoCommessa.BrowserFilter = CodSottoCommessa_BrowserFilter;
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // Solo se ho codice commessa, allora attivo sottocommessa.

            CodSottoCommessa.IsReadOnly = string.IsNullOrWhiteSpace(Entity.Commessa);

        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            if (e.Property == "Commessa")
            {
                OnDataChanged_Commessa();
            }
        }

        void OnDataChanged_Commessa()
        {
            // Solo se ho codice commessa, allora attivo sottocommessa.

            CodSottoCommessa.IsReadOnly = string.IsNullOrWhiteSpace(Entity.Commessa);


            //Se la commessa è stata impostata, allora carico il valore di default per la sottocommessa.
            if (!string.IsNullOrWhiteSpace(Entity.Commessa))
            {
                // Example: choosing Commessa C01 whose SottoCommessaDefault is S1 sets
                // SottoCommessa to S1; a blank default clears it, overwriting any earlier pick.
                var commessaSorg = AlbeTorAnalitica.GetCommessa(mServerCommand.AlbeTor, Entity.Commessa);


                if (!string.IsNullOrWhiteSpace(commessaSorg.SottoCommessaDefault))
                {
                    Entity.SottoCommessa = commessaSorg.SottoCommessaDefault;
                }
                else
                {
                    Entity.SottoCommessa = string.Empty;
                }
            }
            else
            {
                // Clearing Commessa also clears SottoCommessa, so no value chosen for the previous
                // Commessa is kept.
                Entity.SottoCommessa = string.Empty;
            }

        }
        private void CodSottoCommessa_BrowserFilter(BrowserFilterArg arg)
        {
            if (!string.IsNullOrWhiteSpace(Entity.Commessa))
            {
                // Filters on CodCommessa in ANAMatriceCommesse; with Commessa blank nothing is
                // added, though the lookup is then read-only.
                arg.Filters.Add(new DataParameter("CodCommessa", "CodCommessa", "ANAMatriceCommesse", DataType.String, Operator.Equal, Entity.Commessa));
            }
        }
    }
}
