namespace Pellarex.Servizi
{
    using Pellarex.EstroAF;
    using Pellarex.Enum;
    using System.IO;

    /// <summary>Definisce la classe del manager GeneraDichiarazioniIntentoManager.</summary>
    public class GeneraDichiarazioniIntentoManager : UIManagerBase
    {
        /// <summary>Definisce la proprietà d'istanza <b>ServerCommand</b>.</summary>
        protected ActionViewCommand mServerCommand;

        /// <summary>Aliquota IVA (non imponibile) per la/le DDI</summary>
        public CodeControlDescriptor Iva { get; protected set; }

        /// <summary>Dettaglio del Legale rappresentante</summary>
        public ControlDescriptor DatiRappresentante { get; protected set; }

        /// <summary>DDI da generare</summary>
        public CodeControlDescriptor DichiarazioneIntenti { get; protected set; }

        /// <summary>Controparte (fornitore) a cui generare le DDI</summary>
        public CodeControlDescriptor Controparte { get; protected set; }

        /// <summary>
        /// Ricava l'istanza tipizzata dell'entità associata.
        /// </summary>
        public GeneraDichiarazioniIntentoEntity Entity => (GeneraDichiarazioniIntentoEntity)mEntity;

        /// <summary>
        /// Rappresenta il costruttore di default della classe <see cref="GeneraDichiarazioniIntentoManager"/>.
        /// </summary>
        public GeneraDichiarazioniIntentoManager()
        {
            
        }

        /// <summary>
        /// Metodo invocato quando il manager viene istanziato
        /// </summary>
        public override void OnInit()
        {
            // Used once per save to ask the server for the generated declarations.
            this.mServerCommand = this.CreateCommand<ActionViewCommand>();
            Iva.ViewName = "AliquoteIvaNonImponibili";
            Iva.BrowserFilter = Iva_BrowserFilter;
            Controparte.ViewName = "AnagraficaFornitori";
            DichiarazioneIntenti.ViewName = "DichiarazioniIntento";
            DichiarazioneIntenti.BrowserFilter = DichiarazioneIntenti_BrowserFilter;
        }

        /// <summary>
        ///   Metodo chiamato quando i dati vengono caricati nell'entità.
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // Also run on load, so read-only state and cleared fields match the loaded flag.
            this.AbilitaCampiRappresentante();
        }

        /// <summary>
        /// Metodo chiamato quando le proprietà di un'entità assegnata al manager cambiano.
        /// </summary>
        /// <param name="e">Argomenti dell'evento.</param>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            // Only a change of the representative flag re-evaluates the representative fields.
            if (e.Property == nameof(this.Entity.DatiRappresentante))
            {
                this.AbilitaCampiRappresentante();
            }
        }

        /// <summary>
        /// Metodo chiamato quando si viene invocato un comando applicativo.
        /// </summary>
        /// <param name="action">Codice del comando.</param>
        protected override void OnAction(string action)
        {
            DataParameters arg = new DataParameters();
            switch (action)
            {
                default:
                    break;
                case "Execute":
                    #region Salvataggio
                    if (Directory.Exists(Entity.PercorsoSalvataggio))
                    {
                        // Ticks make the temporary zip name distinct for each save within the
                        // user's temp folder.
                        string tmpzip = Path.GetTempPath() + "DI_" + System.DateTime.Now.Ticks.ToString() + ".zip";
                        // The server answers with the declarations packed as zip bytes.
                        BinaryResultEntity result = (BinaryResultEntity)this.mServerCommand.ExecuteAction("Execute", this.Entity);
                        // When the server returns messages, no file is written and no success
                        // message is shown.
                        if (!result.HasMessages)
                        {
                            // Order matters: the zip must be on disk before unzipping, and it is
                            // deleted only after the unzip returns.
                            result.BytesToFile(tmpzip);
                            ZipHelper.Unzip(tmpzip, Entity.PercorsoSalvataggio);
                            File.Delete(tmpzip);
                            MessageList messaggiOut = new MessageList();
                            messaggiOut.Add(new MessageItem("Salvataggio riuscito", -1, MessageType.Info));
                            ClientCommand.ShowUserMessage(new TextItem("Esito:"), messaggiOut);
                        }
                    }
                    else
                    {
                        MessageList messaggiOut = new MessageList();
                        messaggiOut.Add(new MessageItem("Il percorso di salvataggio non è valido", -1, MessageType.Info));
                        ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), messaggiOut);
                    }
                    #endregion
                    break;
            }
        }

        /// <summary>
        /// Filtra le aliquote IVA in base al periodo di validità
        /// </summary>
        /// <param name="arg"></param>
        private void Iva_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.AbilitaGestioneDateValidita)
            {
                // The pattern ORs the two parameters below by name: the end of validity is on or
                // after the application date, or it is empty.
                arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla)";
                arg.Filters.Add(
                    new DataParameter("DataFineValidita", "FineValidita", "STDIva", DataType.Date,
                                      Operator.GreatEqual, UserContext.Current.DataApplicazione));
                arg.Filters.Add(
                    new DataParameter("FineValiditaNulla", "FineValidita", "STDIva", DataType.Date,
                                      Operator.Equal, null));
            }
        }

        /// <summary>
        /// Discriminante sulla decodifica DDI per il fornitore di riferimento
        /// </summary>
        /// <param name="arg"></param>
        private void DichiarazioneIntenti_BrowserFilter(BrowserFilterArg arg)
        {
            // Zero means no supplier has been chosen yet, so only the supplier type restricts the
            // list.
            if (Entity.IdAnagrafica != 0)
            {
                arg.Filters.Add(
                    new DataParameter("IdAnagrafica", "IdAnagrafica",
                                      "STDDichiarazioniIntento", DataType.Int, Operator.Equal, Entity.IdAnagrafica));
                arg.Filters.Add(
                    new DataParameter("TipoAnagrafica", "TipoAnagrafica",
                                      "STDDichiarazioniIntento", DataType.Int, Operator.Equal, TipoAnagrafica.Fornitore));

                // Both parameters must hold: declarations of the chosen supplier, of supplier
                // type.
                arg.Filters.ForceWherePattern = @"(IdAnagrafica AND TipoAnagrafica)";
            }
            else
            {
                arg.Filters.Add(
                    new DataParameter("TipoAnagrafica", "TipoAnagrafica",
                                      "STDDichiarazioniIntento", DataType.Int, Operator.Equal, TipoAnagrafica.Fornitore));
            }
        }


        /// <summary>
        /// Se attivo il check DATI RAPPRESENTATE abilita i campi del dettaglio rappresentante legale
        /// </summary>
        private void AbilitaCampiRappresentante()
        {
            // The representative detail can be edited only while the flag is on.
            this.DatiRappresentante.IsReadOnly = !this.Entity.DatiRappresentante;
            if (!Entity.DatiRappresentante)
            {
                // Turning the flag off wipes values typed earlier, so none remain on the entity.
                // The birth date takes the database null date, not the default DateTime.
                Entity.CodiceFiscale = "";
                Entity.CodiceCarica = 0;
                Entity.CodiceFiscaleSocieta = "";
                Entity.Cognome = "";
                Entity.Nome = "";
                Entity.DataNascita = DBHelper.NullDateValue;
                Entity.LuogoNascita = "";
                Entity.Provincia = "";
                Entity.SessoRadio = 0;
                Entity.Telefono = "";
                Entity.Email = "";
            }
        }
    }
}
