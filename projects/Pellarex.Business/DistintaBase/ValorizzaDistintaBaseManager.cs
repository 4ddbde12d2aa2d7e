/*
 * Drives the form that values a range of bills of materials and holds the options the user picks
 * before the server command computes them. OnInit creates the server command and wires the two
 * range lookups. OnDataLoaded locks the valuation and date fields, and OnDataChanged unlocks or
 * fills them as the related flags change. A change to DataCalcolo resolves the fiscal year through
 * the server command, so OnInit must run before any data event. Refresh and Save go through that
 * same command, and a warning appears whenever the entity reports that the warehouse still needs
 * updating.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Enum;

namespace Pellarex.DistintaBase
{
    public class ValorizzaDistintaBaseManager : UIManagerBase
    {
        /// <summary>
        /// Shared by the DataCalcolo handler and by the Refresh and Save actions.
        /// </summary>
        private ActionViewCommand mServerCommand;
        public ValorizzaDistintaBaseEntity Entity { get { return (ValorizzaDistintaBaseEntity)mEntity; } }
        public CodeControlDescriptor DistintaBaseDa { get; protected set; }
        public CodeControlDescriptor DistintaBaseA { get; protected set; }
        public ControlDescriptor TipiValorizzazione { get; protected set; }
        public DateControlDescriptor DataElaborazione { get; protected set; }
        public ControlDescriptor StopEsplosione { get; protected set; }
        public ControlDescriptor ConsideraLivelli { get; protected set; }
        public NumericControlDescriptor LivelloEsplosione { get; protected set; }
        public ComboControlDescriptor TipoValorizzazionePF { get; protected set; }
        public ListViewControlDescriptor RigheSelezione { get; protected set; }

        public override void OnInit()
        {
            base.OnInit();
            // Created in OnInit so it exists before any data event fires. The DataCalcolo handler
            // needs its AlbeTor.
            mServerCommand = CreateCommand<ActionViewCommand>();
            // Both ends of the range browse the same view and use identical filters, defined
            // below.
            DistintaBaseDa.ViewName = "AnagraficaSemilavorati1";
            DistintaBaseA.ViewName = "AnagraficaSemilavorati1";

            DistintaBaseDa.BrowserFilter = DistintaBaseDa_BrowserFilter;
            DistintaBaseA.BrowserFilter = DistintaBaseA_BrowserFilter;
        }

		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();
            // Fields start locked after loading and are unlocked by OnDataChanged as their flags
            // change; LivelloEsplosione is not set here.
            TipiValorizzazione.IsReadOnly = true;
            TipoValorizzazionePF.IsReadOnly = true;
            DataElaborazione.IsReadOnly = true;
            // Shows the warehouse warning on load if the flag is already set.
            CheckMagazzinoDaAggiornare();
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
		{
			base.OnDataChanged(e);
			switch (e.Property)
			{
				case nameof(Entity.UsaTipoValorizzazioneDistintaBase):
					// When on, the three valuation types are forced to ImpostazioniDistintaBase
					// and their fields are locked; turning it off only unlocks the fields and
					// keeps whatever values they hold.
					if (Entity.UsaTipoValorizzazioneDistintaBase)
					{
                        TipiValorizzazione.IsReadOnly = true;
                        TipoValorizzazionePF.IsReadOnly = true;
                        Entity.TipoValorizzazioneProdottoFinito = TipoValorizzazioneProdottoFinitoSemilavoratiReport.ImpostazioniDistintaBase;
                        Entity.TipoValorizzazioneSemilavorati = TipoValorizzazioneProdottoFinitoSemilavoratiReport.ImpostazioniDistintaBase;
                        Entity.TipoValorizzazioneMateriePrime = TipoValorizzazioneMateriePrimeReport.ImpostazioniDistintaBase;
                    }
					else
					{
                        TipiValorizzazione.IsReadOnly = false;
                        TipoValorizzazionePF.IsReadOnly = false;
                    }
					break;
				case nameof(Entity.ConsideraLivelli):
					// The level field is editable only while ConsideraLivelli is checked.
					LivelloEsplosione.IsReadOnly = !Entity.ConsideraLivelli;
					break;
				case nameof(Entity.ConsideraDateValidita):
					DataElaborazione.IsReadOnly = !Entity.ConsideraDateValidita;
					break;
                case nameof(Entity.DataCalcolo):
                    // Each new calculation date resolves the fiscal year again and reruns the
                    // warehouse check, so the warning can appear again after every date change.
                    Esercizio esercizio = AlbeTorCommon.GetEsercizio(mServerCommand.AlbeTor, Entity.DataCalcolo);
                    Entity.SetEsercizio(esercizio);
                    CheckMagazzinoDaAggiornare();
                    break;
            }
		}

        protected override bool OnAllowAction(string action)
        {
            var r = RigheSelezione.CurrentItem as RigaSelezioneDistinta;
           switch(action)
            {
                case "CMVisualizzaDistintaBaseSelezione":
                    // Enabled only when a selected row points at a stored bill, meaning IdDistinta
                    // is not 0.
                    return r != null && r.IdDistinta != 0;
                default: return base.OnAllowAction(action);
            }
        }

        protected override void OnAction(string action)
        {
            base.OnAction(action);
            // res stays a fresh ResultEntity unless Save replaces it; the result of Refresh is not
            // read.
            var res = new ResultEntity();
            var r = RigheSelezione.CurrentItem as RigaSelezioneDistinta;
            switch (action)
            {
                case "Refresh":
                    mServerCommand.ExecuteAction(action, Entity);
                    break;
                case "Save":
                     res = mServerCommand.ExecuteAction(action, Entity);
                    // Selection rows are cleared only after a save without errors, so a failed
                    // save keeps them on screen.
                    if (!res.MessageList.HasErrors)
                    {
                        Entity.RigheSelezione = null;
                    }
                    break;
                case "Cancel":
                    Entity.RigheSelezione = null;
                    break;
                case "CMVisualizzaDistintaBaseSelezione":
                    // Repeats the OnAllowAction check before opening the card for that bill's id.
                    if(r != null && r.IdDistinta != 0)
                        ClientCommand.ShowCard("GestioneDistintaBase", r.IdDistinta);
                    break;
                default: break;
            }
        }

        private void DistintaBaseDa_BrowserFilter(BrowserFilterArg arg)
        {
            // The OR pattern lists only bills of type DistintaBase or DistintaBaseNeutra; the
            // upper bound of the range uses the same filter.
            arg.Filters.ForceWherePattern = "(TipoDistintaBase OR TipoDistintaBaseNeutra)";
            arg.Filters.Add(new DataParameter("TipoDistintaBase", "TipoDistinta", "PRDSemilavoratiDistinta", DataType.Int, Operator.Equal, (int)TipoDistintaBase.DistintaBase));
            arg.Filters.Add(new DataParameter("TipoDistintaBaseNeutra", "TipoDistinta", "PRDSemilavoratiDistinta", DataType.Int, Operator.Equal, (int)TipoDistintaBase.DistintaBaseNeutra));
        }

        private void DistintaBaseA_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.ForceWherePattern = "(TipoDistintaBase OR TipoDistintaBaseNeutra)";
            arg.Filters.Add(new DataParameter("TipoDistintaBase", "TipoDistinta", "PRDSemilavoratiDistinta", DataType.Int, Operator.Equal, (int)TipoDistintaBase.DistintaBase));
            arg.Filters.Add(new DataParameter("TipoDistintaBaseNeutra", "TipoDistinta", "PRDSemilavoratiDistinta", DataType.Int, Operator.Equal, (int)TipoDistintaBase.DistintaBaseNeutra));
        }

        private void CheckMagazzinoDaAggiornare()
        {
            // Shown only while the flag is set, as one warning under the title "Attenzione:".
            if (Entity.MagazzinoDaAggiornare)
            {
                string c = "Il Magazzino non è stato ancora aggiornato. I dati potrebbero presentare delle incongruenze.";
                MessageList messageList = new MessageList();
                messageList.Add(new MessageItem(c, -1, MessageType.Warning));
                ClientCommand.ShowUserMessage(new TextItem("Attenzione:", -1), messageList);
            }
        }
    }
}
