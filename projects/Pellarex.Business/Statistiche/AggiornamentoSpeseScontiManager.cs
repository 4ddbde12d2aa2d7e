/*
 * Drives a wizard that updates expenses and discounts, and the VB purchase value, on documents of
 * a chosen family. Data load decides which options are editable from TipoFamiglia. The flag
 * handler keeps each ForzaRicalcolo option subordinate to its matching Aggiorna option.
 * OnBeforeAction asks for confirmation before Execute when no date bounds are given. Phase
 * navigation is limited: the wizard never moves forward by NextPhase and cannot go back from the
 * Esito state.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Statistiche
{
    public class AggiornamentoSpeseScontiManager : UIManagerBase
    {
        protected WizardCommand mServerCommand;

        //---------------------------------------------------------------------------
        #region Proprietà bindabili
        //---------------------------------------------------------------------------
        public AggiornamentoSpeseScontiEntity Entity => (AggiornamentoSpeseScontiEntity)mEntity;

        public ControlDescriptor AggiornaSpeseSconti { get; protected set; }

        public ControlDescriptor ForzaRicalcoloSpeseSconti { get; protected set; }

        public ControlDescriptor AggiornaValoreAcquistoVB { get; protected set; }

        public ControlDescriptor ForzaRicalcoloValoreAcquistoVB { get; protected set; }

        public ControlDescriptor DataDocumento { get; protected set; }
        #endregion
        #region Ctor

        public AggiornamentoSpeseScontiManager()
        {
        }
        #endregion
        //---------------------------------------------------------------------------
        #region Metodi Standard
        //---------------------------------------------------------------------------
        public override void OnInit()
        {
            base.OnInit();

            mServerCommand = this.CreateCommand<WizardCommand>();
        }
        #endregion

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // The VB purchase value update is offered only for CicloAttivo and
            // Acquisto_SoloPerPepesatura. Its force option starts locked in every family and is
            // unlocked by OnDataChanged when the update is ticked.
            if (Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo || Entity.TipoFamiglia == TipoFamigliaDocumento.Acquisto_SoloPerPepesatura)
            {
                AggiornaValoreAcquistoVB.IsReadOnly = false;
            }
            else
            {
                AggiornaValoreAcquistoVB.IsReadOnly = true;
            }
            ForzaRicalcoloValoreAcquistoVB.IsReadOnly = true;

            // For Acquisto_SoloPerPepesatura the document date and both expense/discount options
            // are locked, leaving the VB purchase value as the only update that can be chosen.
            if (Entity.TipoFamiglia == TipoFamigliaDocumento.Acquisto_SoloPerPepesatura)
            {
                DataDocumento.IsReadOnly = true;
                AggiornaSpeseSconti.IsReadOnly = true;
                ForzaRicalcoloSpeseSconti.IsReadOnly = true;
            }
        }

        protected override bool OnAllowAction(string action)
        {
            bool result;
            switch (action)
            {
                // NextPhase is refused in every state. PreviousPhase is refused once the wizard
                // shows its Esito result.
                case "NextPhase": result = false; break;
                case "PreviousPhase": result = Entity.CurrentState != "Esito"; break;
                default: result = base.OnAllowAction(action); break;
            }
            return result;
        }

        protected override MessageList OnBeforeAction(string action)
        {
            MessageList result = new MessageList();
            if (action == "Execute")
            {
                #region Controlli per dare avviso a utente 
                // The prompt appears only when all four bounds are null dates. Setting any single
                // registration or document date skips it.
                if (DBHelper.IsNullDate(Entity.DataRegistrazioneDa) &&
                    DBHelper.IsNullDate(Entity.DataRegistrazioneA) &&
                    DBHelper.IsNullDate(Entity.DataDocumentoDa) &&
                    DBHelper.IsNullDate(Entity.DataDocumentoA))
                {


                    if (ClientCommand.ShowUserMessage(new TextItem("Non sono state inserite date.\nL'elaborazione potrebbe essere molto lunga, si desidera proseguire?"), UserMessageButton.YesNo) == UserMessageResult.No)
                    {
                        // Answering No returns this message. With Yes, or with any date set, the
                        // returned list stays empty.
                        result.Add(new MessageItem("Operazione interrotta dall'utente"));
                    }
                }
                #endregion

                return result;

            }
            return result;
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            string pk = e.Property;
            if (pk == "AggiornaValoreAcquistoVB")
            {
                if (Entity.AggiornaValoreAcquistoVB)
                {
                    //Rendo ForzaEditabile
                    ForzaRicalcoloValoreAcquistoVB.IsReadOnly = false;
                }
                else
                {
                    // Clearing the update flag also clears and locks its force flag, so a forced
                    // recalculation is never left set without its update. The same rule holds for
                    // the expenses/discounts pair below.
                    Entity.ForzaRicalcoloValoreAcquistoVB = false;
                    ForzaRicalcoloValoreAcquistoVB.IsReadOnly = true;
                }
            }

            if (pk == "AggiornaSpeseSconti")
            {
                if (Entity.AggiornaSpeseSconti)
                {
                    //Rendo ForzaEditabile
                    ForzaRicalcoloSpeseSconti.IsReadOnly = false;
                }
                else
                {
                    Entity.ForzaRicalcoloSpeseSconti = false;
                    ForzaRicalcoloSpeseSconti.IsReadOnly = true;
                }
            }
        }
    }

}
