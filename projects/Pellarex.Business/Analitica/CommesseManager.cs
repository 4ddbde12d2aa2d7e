/*
 * Drives the edit card for a job order. OnInit wires the lookup controls and creates the server
 * command. After each load, the code, class and Fluida fields are locked depending on whether the
 * record is new. When CodClasse changes, the job code and description are regenerated from the
 * class's numbering through that command, so OnInit must have run first. Sub-job grid rows take
 * their description from the last browser pick. A delete of a sub-job row gets a cancel message
 * when that sub-job is marked as moved.
 */
using Pellarex.EstroAF;
using System;
using Pellarex.Enum;
using System.ComponentModel;
using Pellarex.EstroAF.Core;

namespace Pellarex.Analitica
{
    /// <summary>Classe di riferimento CommesseManager</summary>
    public class CommesseManager : UIManagerBase
    {
        //INIT UI
        protected CardCommand mServerCommand;

        public CodeControlDescriptor CodSottoCommessaDefault { get; protected set; }
        public GridControlDescriptor RigheSottocommesse { get; protected set; }
        public CodeControlDescriptor RigheSottocommesse_Sottocommessa { get; protected set; }
        public CodeControlDescriptor CodClasse { get; protected set; }
        public TextControlDescriptor CodCommessa { get; protected set; }
        public CodeControlDescriptor ResponsabileProduzione { get; protected set; }
        public CodeControlDescriptor ResponsabileCommerciale { get; protected set; }
        public CodeControlDescriptor Cliente { get; protected set; }
        public ControlDescriptor FlagFluida { get; protected set; }

        public CommesseEntity Entity
        {
            get { return mEntity as CommesseEntity; }
        }

        public override void OnInit()
        {
            // Kept in a field because UpdateCodCommessa later reads its AlbeTor to query the
            // numbering; anything reaching that code before OnInit would find it null.
            mServerCommand = CreateCommand<CardCommand>();
            CodSottoCommessaDefault.ViewName = "SottoCommesse";
            RigheSottocommesse_Sottocommessa.ViewName = "SottoCommesse";
            RigheSottocommesse.BeforeDelete = RigheSottocommesse_BeforeDelete;
            CodClasse.ViewName = "NumerazioniCommesse";
            CodClasse.BrowserFilter = CodClasse_BrowserFilter;
            ResponsabileProduzione.ViewName = "Operai";
            // Both responsible-person lookups share one filter that hides workers whose Disattivo
            // flag is true.
            ResponsabileProduzione.BrowserFilter = Responabili_BrowserFilter;
            ResponsabileCommerciale.ViewName = "Operai";
            ResponsabileCommerciale.BrowserFilter = Responabili_BrowserFilter;
            Cliente.ViewName = "AnagraficaClienti";
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            CodCommessa.IsReadOnly = Entity.EntityState != CardEntityState.Added;
            CodClasse.IsReadOnly = Entity.EntityState != CardEntityState.Added;
            // The job code is editable only on a new record with no class, because once a class is
            // chosen the code comes from its numbering. For example, a new record with CodClasse
            // empty is editable, and the same record after picking a class is read-only. This
            // assignment decides the final state of CodCommessa.
            CodCommessa.IsReadOnly = Entity.EntityState != CardEntityState.Added || !string.IsNullOrWhiteSpace(Entity.CodClasse);
            // The Fluida flag locks as soon as the record carries an IdFluida.
            FlagFluida.IsReadOnly = !string.IsNullOrWhiteSpace(Entity.IdFluida);
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            if (e.Property == "CodClasse")
            {
                OnDataChanged_CodClasse();
            }
        }

        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);

            if (e.DataSlave == "RigheSottocommesse")
            {
                var riga = e.CurrentItem as RigaSottocommessa;
                // Clearing a row's sub-job code also blanks its description and skips the browser
                // lookup.
                if (string.IsNullOrWhiteSpace(riga.CodSottocommessa))
                {
                    riga.Descrizione = string.Empty;
                    return;
                }
                // The description is copied from the last value picked in the sub-job browser.
                // Changing the code without a browser result leaves the old description in place.
                if (RigheSottocommesse_Sottocommessa.LastBrowserResult != null)
                {
                    riga.Descrizione = RigheSottocommesse_Sottocommessa.LastBrowserResult.Description;
                }
            }
        }

        protected virtual void OnDataChanged_CodClasse()
        {
            // This is the same lock rule as in OnDataLoaded, re-evaluated because a class change
            // during editing can flip it.
            CodCommessa.IsReadOnly = Entity.EntityState != CardEntityState.Added || !string.IsNullOrWhiteSpace(Entity.CodClasse);

            UpdateCodCommessa();
            // The description is overwritten with the job code on every class change. This also
            // happens on existing records, where UpdateCodCommessa leaves the code as it was.
            Entity.Descrizione = Entity.CodCommessa;
        }

        private void Responabili_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("NotDisattivo", "Disattivo", "PRDOperai", DataType.Boolean, Operator.Equal, false));
        }

        private void UpdateCodCommessa()
        {
            if (Entity.EntityState == CardEntityState.Added && !string.IsNullOrWhiteSpace(Entity.CodClasse))
            {
                // The numbering is requested from the server by class and by the year of the
                // user's application date, narrowed to short, and the result is handed to
                // Entity.SetCodCommessa.
                var numerazioneCommessa = AlbeTorAnalitica.GetNumerazioneCommessa(mServerCommand.AlbeTor, Entity.CodClasse, (short)UserContext.Current.DataApplicazione.Year);
                Entity.SetCodCommessa(numerazioneCommessa);
            }
        }

        private void CodClasse_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.EntityState == CardEntityState.Added)
            {
                // Only new records restrict classes to those with a progressive for the
                // application year. On existing records the lookup has no filter, although the
                // field is read-only there.
                arg.Filters.Add(new DataParameter("Anno", "Anno", "ANAProgressivoCommessa", DataType.Int, Operator.Equal, (short)UserContext.Current.DataApplicazione.Year));
            }
        }

        private void RigheSottocommesse_BeforeDelete(BeforeDeleteArg arg)
        {
            var riga = arg.CurrentItem as RigaSottocommessa;

            // The row gets a cancel message only when every check holds: it is a
            // RigaSottocommessa, it has a code, and the movement map exists, contains that code
            // and maps it to true. A code absent from the map or mapped to false passes.
            if ((riga != null) && (riga.CodSottocommessa != null) && (Entity.SottocommesseMovimentate != null) && Entity.SottocommesseMovimentate.ContainsKey(riga.CodSottocommessa) && Entity.SottocommesseMovimentate[riga.CodSottocommessa])
            {
                arg.CancelMessage = new TextItem("Non è possibile cancellare questa sottocommessa in quanto risulta movimentata", -1);
            }
        }
    }
}
