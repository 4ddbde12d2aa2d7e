/*
 * Lets the user pick one registry entry for electronic invoicing from a grid that allows at most
 * one checked row. The edit gate refuses checking a second row. A change to the checkbox copies
 * that row's IdAnagrafica into the entity, or 0 when unchecked. "Ok" returns that id and any other
 * action returns 0. The grid does not allow adding or deleting rows.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System.Linq;

namespace Pellarex.Operativi
{
    public class SelezioneAnagraficaFattElettronicaManager : UIManagerBase
    {
        protected ModalCommand mServerCommand;

        public SelezioneAnagraficaFattElettronicaEntity Entity
        {
            get { return mEntity as SelezioneAnagraficaFattElettronicaEntity; }
        }
        public GridControlDescriptor TabellaAnagrafiche { get; protected set; }
        public ControlDescriptor Selezione { get; protected set; }

        public override void OnInit()
        {
            base.OnInit();
            // The edit gate must be attached here so it runs before each checkbox change reaches
            // OnDataSlaveChanged.
            TabellaAnagrafiche.BeforeDataEdit = TabellaAnagrafiche_BeforeDataEdit;
            TabellaAnagrafiche.AllowAddNew = false;
            TabellaAnagrafiche.AllowDelete = false;
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }

        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);

            // Only changes coming from the TabellaAnagrafiche grid are handled.
            if (e.DataSlave == "TabellaAnagrafiche")
            {
                var riga = e.CurrentItem as RigaSelezioneAnagrafiche;
                switch (e.Property)
                {
                    case "Selezione":
                        if (riga.Selezione)
                        {
                            Entity.IdAnagrafica = riga.IdAnagrafica;
                        }
                        else
                        {
                            // 0 stands for "nothing selected", the same value OnAction returns for
                            // any other action.
                            Entity.IdAnagrafica = 0;
                        }
                        
                        break;
                }
            }
        }

        protected override void OnAction(string action)
        {
            switch (action)
            {
                case "Ok":
                    Entity.Result = Entity.IdAnagrafica;
                    break;
                default:
                    // Any action other than "Ok" returns 0, discarding the selection.
                    Entity.Result = 0;
                    break;
            }
        }

        #region Grid Events
        private void TabellaAnagrafiche_BeforeDataEdit(BeforeDataEditArg obj)
        {
            var riga = obj.CurrentItem as RigaSelezioneAnagrafiche;
            // Only checking a currently unchecked row is tested; unchecking is always allowed, and
            // a null or empty table skips the test. Example: with row 2 checked, checking row 5 is
            // refused, but once row 2 is unchecked row 5 can be checked.
            if (obj.Property == "Selezione" && !riga.Selezione && Entity.TabellaAnagrafiche != null && Entity.TabellaAnagrafiche.Count != 0)
            {
                if (Entity.TabellaAnagrafiche.FirstOrDefault(x => x.Selezione == true) != null)
                {
                    obj.CancelMessage = new TextItem("Attenzione: E' già presente una riga selezionata", -1);
                }
            }
        }
        #endregion

    }
}
