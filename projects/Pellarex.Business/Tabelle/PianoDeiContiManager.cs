namespace Pellarex.Tabelle
{
    #region declarations

    using Pellarex.EstroAF;
    using Pellarex.EstroAF.Core;
    using System;
    using System.Linq;
    using Enum = Pellarex.Enum;

    #endregion

    /// <summary>
    /// Manager per l'entità <see cref="PianoDeiContiEntity"/>.
    /// </summary>
    public class PianoDeiContiManager : UIManagerBase
    {
        /// <summary>
        /// Comando utilizzato dal manager UI per inviare richieste al server.
        /// </summary>
        protected CardCommand mServerCommand;

        /// <summary>
        /// Indica la data che è stata impostata precedentemente su <see cref="PianoDeiContiEntity.FineValidita"/>.
        /// </summary>
        private DateTime mOldFineValidita;

        /// <summary>
        /// Metodo invocato alla creazione del manager lato UI. Effettua un'inizializzazione manuale del manager stesso.
        /// </summary>
        public PianoDeiContiManager() { }

        /// <summary>
        /// Control descriptor associato al campo <see cref="PianoDeiContiEntity.TipoConto"/>
        /// </summary>
        public RadiolistControlDescriptor TipoConto { get; protected set; }

        /// <summary>
        /// Control Descriptor associtato al campo <see cref="PianoDeiContiEntity.Conto"/>
        /// </summary>
        public TextControlDescriptor CodConto { get; protected set; }

        /// <summary>
        /// Control Descriptor associato a <see cref="PianoDeiContiEntity.VoceFinanziariaDF"/>
        /// </summary>
        public CodeControlDescriptor VoceFinanziariaDF { get; protected set; }

        /// <summary>
        /// Contol descriptor associato a <see cref="PianoDeiContiEntity.EscludiDF"/>
        /// </summary>
        public CodeControlDescriptor EscludiDF { get; protected set; }

        #region properties

        /// <summary>
        /// Entità di business <see cref="PianoDeiContiEntity"/> gestita da questo manager.
        /// </summary>
        public PianoDeiContiEntity Entity
        {
            get
            {
                return this.mEntity as PianoDeiContiEntity;
            }
        }

        #endregion

        /// <summary>
        /// Metodo richiamato all'inizializzazione del manager lato UI. Effettua l'assegnazione dei valori alle variabili mantenute dal manager, e riguardanti i singoli control descriptor.
        /// </summary>
        public override void OnInit()
        {
			mServerCommand = this.CreateCommand<CardCommand>();
            this.VoceFinanziariaDF.ViewName = "VociFinanziarie";
        }

        /// <summary>
        /// Metodo richiamato dopo il caricamento dell'entity da parte del manager.
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            this.AbilitaControlli();
            // FineValidita is captured at load and compared on Save. AggiornaFigli is reset so an
            // earlier answer is not reused for this record.
            this.mOldFineValidita = this.Entity.FineValidita;
            this.Entity.AggiornaFigli = false;

            this.AbilitaControlliDocFinance();
        }

        #region event handlers

        /// <summary>
        /// Metodo richiamato dopo aver cambiato i campi <see cref="PianoDeiContiEntity.Conto"/> e <see cref="PianoDeiContiEntity.TipoConto"/>
        /// </summary>
        /// <param name="e">Parametri per l'evento.</param>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            switch (e.Property)
            {
                case nameof(PianoDeiContiEntity.Conto):
                    this.OnDataChanged_Conto();
                    break;
                case nameof(PianoDeiContiEntity.TipoConto):
                    this.OnDataChanged_TipoConto();
                    break;
            }
        }

        #endregion

        #region events
        /// <summary>
        /// Metodo richiamato dopo che un'azione è stata eseguita.
        /// </summary>
        /// <param name="action">Azione eseguita dal motore.</param>
        protected override void OnAfterAction(string action)
        {
            base.OnAfterAction(action);

            // These actions put the card into editing, so the type locks are recomputed.
            if (action == "Insert" || action == "Modify" || action == "SelectTemplate" || action == "Duplicate")
            {
                this.AbilitaControlli();
            }
        }

        /// <summary>
        /// Metodo richiamato prima dell'esecuzione di un'azione.
        /// </summary>
        /// <param name="action">Tipo azione.</param>
        /// <returns>Una lista di messaggi da mostrare all'utente prima di eseguire l'azione</returns>
        protected override MessageList OnBeforeAction(string action)
        {
            MessageList messages = new MessageList();

            switch (action)
            {
                case "Save":
                    // The prompt appears only for Mastro/Gruppo-level accounts whose end date
                    // differs from the value at load. The answer sets AggiornaFigli.
                    if (this.Entity.TipoConto != Enum.TipoConto.Normale && this.mOldFineValidita != this.Entity.FineValidita)
                    {
                        if (ClientCommand.ShowUserMessage(new TextItem("E' stata impostata una data fine validità. \nSi vuole propagare la modifica a tutti i gruppi/sottoconti in esso contenuti?"), UserMessageButton.YesNo) == UserMessageResult.No)
                        {
                            this.Entity.AggiornaFigli = false;
                        }
                        else
                        {
                            this.Entity.AggiornaFigli = true;
                        }
                    }
                    break;

                case "Modify":
                    // Modify also refreshes the locks before the action runs.
                    this.AbilitaControlli();
                    break;
            }

            // This list is always returned empty; the user prompt is the only feedback.
            return messages;
        }

        #endregion

        #region esegui

        /// <summary>
        /// Metodo invocato alla modifica del campo <see cref="PianoDeiContiEntity.Conto"/>
        /// </summary>
        private void OnDataChanged_Conto()
        {
            if (this.Entity.Conto != null)
            {
                // Account codes are stored in upper case. A null code is left as it is.
                this.Entity.Conto = this.Entity.Conto.ToUpper();
            }
        }

        /// <summary>
        /// Evento invocato il campo <see cref="PianoDeiContiEntity.TipoConto"/>
        /// </summary>
        private void OnDataChanged_TipoConto()
        {
            this.AbilitaControlli();

            // This runs after AbilitaControlli, so after a type change only Mastro stays locked;
            // the Gruppo/Contabile locks set there are dropped.
            this.TipoConto.ReadonlyValues.Clear();
            this.TipoConto.ReadonlyValues.Add((int)Enum.TipoConto.Mastro);
        }

        /// <summary>
        /// Controlla che il codice sia Almeno Sottoconto e completa con '0' il Conto
        /// </summary>
        /// <param name="mask">Serve a verificare lo schema su cui si basano i codici</param>
        protected void CompletaConto(string mask)
        {
            // Conto and mask must not be null. Only the last level is zero-padded, to the width of
            // the matching mask level. Example: mask "999", Conto "7" gives "007". Mask "99.999",
            // Conto "01.5" gives the upper level + ".005". A code with more levels than the mask
            // is emptied.
            string livelloSuperiore = Common.UtilityGestionale.GetLivelloSuperioreConto(this.Entity.Conto);
            string codiceAttribuibile;
            string[] splittedConto = this.Entity.Conto.Split('.');
            string[] splittedMask = mask.Split('.');

            Int16 campiConto = (Int16)splittedConto.Count();
            Int16 campiMask = (Int16)splittedMask.Count();

            // se è maggiore del massimo è errato e lo svuoto
            if (campiConto > campiMask)
            {
                this.Entity.Conto = string.Empty;
            }
            else // verifico se la parte finale sia corretta
            {
                // trovo il livello da ampliare
                var totChar = splittedMask[campiConto - 1].Length;

                // se la lunghezza del campo conto è minore del massimo possibile
                if (totChar != this.Entity.Conto.Length)
                {
                    codiceAttribuibile = splittedConto[campiConto - 1].PadLeft(totChar, '0');
                    if (string.IsNullOrWhiteSpace(livelloSuperiore))
                        this.Entity.Conto = codiceAttribuibile;
                    else
                        this.Entity.Conto = livelloSuperiore + "." + codiceAttribuibile;
                }
            }
        }

        /// <summary>
        /// Abilita l'esclusione e la voce finanziaria solo per i conti contabili
        /// </summary>
        protected void AbilitaControlliDocFinance()
        {
            // Both fields apply only to Contabile accounts. The financial entry is also locked
            // when EscludiDF is set. These locks are computed only at load.
            this.EscludiDF.IsReadOnly = (this.Entity.TipoConto != Enum.TipoConto.Normale);
            this.VoceFinanziariaDF.IsReadOnly = (this.Entity.EscludiDF || this.Entity.TipoConto != Enum.TipoConto.Normale);
        }

        /// <summary>
        /// Gestisce le abilitazioni dei controlli della scheda
        /// </summary>
        protected virtual void AbilitaControlli()
        {
            // Mastro is never selectable. For Contabile and Mastro all three values are locked, so
            // the type cannot change.
            this.TipoConto.ReadonlyValues.Clear();
            this.TipoConto.ReadonlyValues.Add((int)Enum.TipoConto.Mastro);

            switch (this.Entity.TipoConto)
            {
                case Enum.TipoConto.Normale:
                case Enum.TipoConto.Mastro:
                    this.TipoConto.ReadonlyValues.Add((int)Enum.TipoConto.Gruppo);
                    this.TipoConto.ReadonlyValues.Add((int)Enum.TipoConto.Normale);

                    break;
                // A group that already has sub-accounts keeps its type. An empty group may be
                // switched to Gruppo or Contabile.
                case Enum.TipoConto.Gruppo:
                    // devono esserci conti per poterlo cambiare in sottoconto
                    if (this.Entity.HasSottoconti())
                    {
                        this.TipoConto.ReadonlyValues.Add((int)Enum.TipoConto.Gruppo);
                        this.TipoConto.ReadonlyValues.Add((int)Enum.TipoConto.Normale);
                    }
                    else
                    {
                        this.TipoConto.ReadonlyValues.Remove((int)Enum.TipoConto.Gruppo);
                        this.TipoConto.ReadonlyValues.Remove((int)Enum.TipoConto.Normale);
                    }
                    break;
                default:
                    break;
            }
        }

        #endregion
    }
}
