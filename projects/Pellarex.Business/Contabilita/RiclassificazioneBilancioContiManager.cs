/*
 * Manages the dialog for the account rows of a balance sheet reclassification. Every action goes
 * through the server command created in OnInit. Ok fetches the selected rows and numbers the
 * unnumbered ones before returning them. Cancella sends Delete. Rigenera and the SoloContiLiberi
 * toggle send Refresh. On load the sign combo hides Nessuno, and the previous-year account columns
 * appear only for a comparative balance sheet.
 */
using Pellarex.EstroAF;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pellarex.Contabilita
{
    public class RiclassificazioneBilancioContiManager : UIManagerBase
    {
        protected ModalCommand mServerCommand;
        public ControlDescriptor TotaliDescriptor
        {
            get;
            protected set;
        }
        public ListViewControlDescriptor Righe
        {
            get;
            protected set;
        }

        public ToggleButtonControlDescriptor SoloContiLiberi
        {
            get;
            protected set;
        }

        public ComboControlDescriptor Righe_Segno
        {
            get;
            protected set;
        }

        public RiclassificazioneBilancioContiEntity Entity => mEntity as  RiclassificazioneBilancioContiEntity;

        public RiclassificazioneBilancioContiManager()
            : base()
        { }

        public override void OnInit()
        {
            base.OnInit();
            mServerCommand = CreateCommand<ModalCommand>();
            // The toggle starts pressed; the SoloContiLiberi action later flips the entity flag to
            // follow each click.
            SoloContiLiberi.IsChecked = true;
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // Hiding Nessuno means users cannot pick it as a row's sign in the combo.
            Righe_Segno.HiddenValues.Add((int)Pellarex.Enum.Segno.Nessuno);
            if(Entity.Parametri.Comparato)
            {
                // Both previous-year columns are shown or hidden together, depending on whether
                // the parameters are comparative.
                Righe.HiddenColumns.Remove("ContoEsercizioPrecedente");
                Righe.HiddenColumns.Remove("DescrizioneContoEsercizioPrecedente");
            }
            else
            {
                Righe.HiddenColumns.Add("ContoEsercizioPrecedente");
                Righe.HiddenColumns.Add("DescrizioneContoEsercizioPrecedente");
            }
        }
        protected override void OnAction(string action)
        {
            switch (action)
            {
                case "Ok":
                    // The server returns the chosen rows in its result data under
                    // RigheRiclassificazioneBilancioConti; they are numbered before they become
                    // the dialog result.
                    List<RigaRiclassificazioneBilancioConto> righeSelezionate = mServerCommand.ExecuteAction("Ok", Entity).Data.Get<List<RigaRiclassificazioneBilancioConto>>("RigheRiclassificazioneBilancioConti");
                    UpdateNrRiga(righeSelezionate);
                    Entity.Result = righeSelezionate;
                    break;
                case "Cancella":
                    mServerCommand.ExecuteAction("Delete", Entity);
                    break;
                case "Rigenera":
                    LeggiContiAbbinabili();
                    break;
                case "SoloContiLiberi":
                    // The flag is flipped before the refresh so that the entity sent to the server
                    // already carries the new value.
                    Entity.SoloContiLiberi = !Entity.SoloContiLiberi;
                    LeggiContiAbbinabili();
                    break;

            }
        }

        private void LeggiContiAbbinabili()
        {
            ResultEntity result = mServerCommand.ExecuteAction("Refresh", Entity);
        }

        /// <summary>
        /// Gives every row still numbered 0 the next number above the current highest, in list
        /// order. For example, numbers 3, 7, 0, 0 become 3, 7, 8, 9. The emptiness check is needed
        /// because Max throws on an empty sequence.
        /// </summary>
        private void UpdateNrRiga(IEnumerable<RigaRiclassificazioneBilancioConto> righeRiclassificazioneBilancioConto)
        {
            if(righeRiclassificazioneBilancioConto.Count() > 0)
            {
                short numeroRigaMax = righeRiclassificazioneBilancioConto.Max( r => r.NumeroRiga);
                foreach(RigaRiclassificazioneBilancioConto riga in righeRiclassificazioneBilancioConto.Where(r => r.NumeroRiga == 0))
                {
                    riga.NumeroRiga = (short) (++numeroRigaMax);
                }
            }
        }
    }
}
