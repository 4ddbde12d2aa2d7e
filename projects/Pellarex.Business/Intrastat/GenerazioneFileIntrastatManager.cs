/*
 * Drives the Intrastat file-generation wizard screen: it sets which inputs are editable from the
 * entity's flags, loads the year's parameters when the year changes, checks the output path before
 * phase moves, and writes the generated text to a client file once the result phase is reached.
 * Entity edits flow through OnDataChanged into the Abilita* methods. Those methods set IsReadOnly
 * on descriptors and can reset dependent entity values, which keeps the generate flags, the month
 * checkboxes and the list-content choice consistent. OnInit has to run first, because it creates
 * the wizard command that the year lookup uses.
 */
using System;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Intrastat
{
    public class GenerazioneFileIntrastatManager : UIManagerBase
    {
        /// <summary>
        /// Created in OnInit; OnDataChanged_Anno passes its AlbeTor to the parameter lookup, so a
        /// year change handled before OnInit would find this field null.
        /// </summary>
        protected WizardCommand mServerCommand;

        public GenerazioneFileIntrastatManager()
        {
        }

        /// <summary>
        /// Typed view of the base entity; the as-cast yields null if the loaded entity is another
        /// type, and every handler here dereferences it directly, so they all assume this entity
        /// type.
        /// </summary>
        public GenerazioneFileIntrastatEntity Entity
        {
            get
            {
                return this.mEntity as GenerazioneFileIntrastatEntity;
            }
        }

        /// <summary>
        /// These descriptors have protected setters and are not assigned in this class; OnInit and
        /// OnDataLoaded dereference them, so they must already be populated when those run.
        /// </summary>
        public CodeControlDescriptor Anno { get; protected set; }
        public ControlDescriptor Cessioni { get; protected set; }
        public ControlDescriptor Acquisti { get; protected set; }

        public ControlDescriptor GeneraFile { get; protected set; }


        public ControlDescriptor ContenutoElencoCessioni { get; protected set; }
        public ControlDescriptor ContenutoElencoAcquisti { get; protected set; }

        public ControlDescriptor SoggettoDelegato { get; protected set; }
        public GridControlDescriptor TesteIntrastat { get; protected set; }

        public OperationResultControlDescriptor EsitoResult { get; protected set; }
        public OperationResultControlDescriptor ListaControlloResult { get; protected set; }

        public override void OnInit()
        {
            base.OnInit();
            mServerCommand = CreateCommand<WizardCommand>();
            Anno.ViewName = "ParametriIntrastat";
            TesteIntrastat.AllowDelete = false;
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // The list-content selectors start locked on load. AbilitaAcquisti and AbilitaCessioni
            // re-evaluate them only when generation is off, so otherwise they stay locked until a
            // month flag or the year changes.
            ContenutoElencoCessioni.IsReadOnly = true;
            ContenutoElencoAcquisti.IsReadOnly = true;

            TesteIntrastat.AllowAddNew = false;

            // A non-null MessageList from loading means generation cannot proceed: the messages
            // are shown and the generate control is locked, although the rest of the setup still
            // runs.
            if (Entity.MessageList != null)
            {
                TextItem textItem = new TextItem("Attenzione",-1);
                ClientCommand.ShowUserMessage(textItem, Entity.MessageList);
                GeneraFile.IsReadOnly = true;
            }

            // With a generate flag off, these calls clear that side's twelve month flags and reset
            // its list content to Nessuno.
            AbilitaAcquisti();
            AbilitaCessioni();
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            // Each entity property change goes to the method that recomputes the controls
            // depending on it; properties not listed here are ignored.
            switch (e.Property)
            {
                case nameof(GenerazioneFileIntrastatEntity.Anno):
                    OnDataChanged_Anno();
                    break;
                case nameof(GenerazioneFileIntrastatEntity.DatiDelegato):
                    AbilitaSoggettoDelegato();
                    break;
                case nameof(GenerazioneFileIntrastatEntity.GeneraFileCessioni):
                    AbilitaCessioni();
                    break;
                case nameof(GenerazioneFileIntrastatEntity.GeneraFileAcquisti):
                    AbilitaAcquisti();
                    break;
                // Any purchases month flag change re-evaluates whether the purchases list-content
                // selector may be edited.
                case nameof(GenerazioneFileIntrastatEntity.AcquistiGennaio):
                case nameof(GenerazioneFileIntrastatEntity.AcquistiOttobre):
                case nameof(GenerazioneFileIntrastatEntity.AcquistiFebbraio):
                case nameof(GenerazioneFileIntrastatEntity.AcquistiNovembre):
                case nameof(GenerazioneFileIntrastatEntity.AcquistiDicembre):
                case nameof(GenerazioneFileIntrastatEntity.AcquistiMarzo):
                case nameof(GenerazioneFileIntrastatEntity.AcquistiAprile):
                case nameof(GenerazioneFileIntrastatEntity.AcquistiMaggio):
                case nameof(GenerazioneFileIntrastatEntity.AcquistiGiugno):
                case nameof(GenerazioneFileIntrastatEntity.AcquistiLuglio):
                case nameof(GenerazioneFileIntrastatEntity.AcquistiAgosto):
                case nameof(GenerazioneFileIntrastatEntity.AcquistiSettembre):
                    AbilitaContenutoElencoAcquisti();
                    break;
                // Same for the sales month flags and the sales list-content selector.
                case nameof(GenerazioneFileIntrastatEntity.CessioniGennaio):
                case nameof(GenerazioneFileIntrastatEntity.CessioniOttobre):
                case nameof(GenerazioneFileIntrastatEntity.CessioniFebbraio):
                case nameof(GenerazioneFileIntrastatEntity.CessioniNovembre):
                case nameof(GenerazioneFileIntrastatEntity.CessioniDicembre):
                case nameof(GenerazioneFileIntrastatEntity.CessioniMarzo):
                case nameof(GenerazioneFileIntrastatEntity.CessioniAprile):
                case nameof(GenerazioneFileIntrastatEntity.CessioniMaggio):
                case nameof(GenerazioneFileIntrastatEntity.CessioniGiugno):
                case nameof(GenerazioneFileIntrastatEntity.CessioniLuglio):
                case nameof(GenerazioneFileIntrastatEntity.CessioniAgosto):
                case nameof(GenerazioneFileIntrastatEntity.CessioniSettembre):
                    AbilitaContenutoElencoCessioni();
                    break;
                case nameof(GenerazioneFileIntrastatEntity.PercorsoFile):
                    // Forces the path to end with the Scambi.Cee file name, compared ignoring
                    // case. 'C:\Export' becomes 'C:\Export\Scambi.Cee', and 'C:\Export\scambi.cee'
                    // is kept. A null path becomes '\Scambi.Cee', since null concatenates as
                    // empty. If the assignment raises this handler again, the suffix is already
                    // there and nothing more is appended.
                    if (Entity.PercorsoFile?.EndsWith(@"\Scambi.Cee", StringComparison.OrdinalIgnoreCase) != true)
                    {
                        Entity.PercorsoFile = Entity.PercorsoFile + @"\Scambi.Cee";
                    }
                    break;
            }
        }

        protected override bool OnAllowAction(string action)
        {
            // Every action is allowed here; the path checks are done in OnBeforeAction instead.
            return true;
        }

        protected override MessageList OnBeforeAction(string action)
        {
            // Errors are collected here and returned; the list stays empty when the output path is
            // usable.
            MessageList res = new MessageList();
            switch (action)
            {
                case "NextPhase":
                    {
                        // NextPhase checks the path only when leaving the Filtri state, while
                        // LastPhase checks it from any state. A blank or whitespace-only path
                        // gives the same error in both.
                        if (Entity.CurrentState == "Filtri")
                        {
                            if(string.IsNullOrWhiteSpace(Entity.PercorsoFile))
                            {
                                res.Add(new MessageItem("Nome file non valido", -1, MessageType.Error));
                            }

                        }
                        break;
                    }
                case "LastPhase":
                    {                        
                        if (string.IsNullOrWhiteSpace(Entity.PercorsoFile))
                        {
                            res.Add(new MessageItem("Nome file non valido", -1, MessageType.Error));
                        }                        
                        break;
                    }
            }

            return res;
        }

        protected override void OnAfterAction(string action)
        {
            // Runs after a phase move and switches on the state just reached.
            if (action == "NextPhase" || action == "LastPhase")
            {
                switch (Entity.CurrentState)
                {
                    case "ListaControllo":
                        {
                            // The positive-result panel is hidden, so success is reported by a
                            // popup instead. The popup appears when the negative control list is
                            // missing or its master has no rows.
                            ListaControlloResult.ShowPositiveResult = false;

                            if (Entity.ListaControlloNegativo == null || Entity.ListaControlloNegativo.Master.IsEmpty)
                            {
                                MessageList messageList = new MessageList();
                                messageList.Add(new MessageItem("Lista di Controllo eseguita senza errori.", -1, MessageType.Info));

                                TextItem textItem = new TextItem("Generazione File Intrastat", -1);


                                ClientCommand.ShowUserMessage(textItem, messageList);
                            }

                            break;
                        }
                    case "Esito":
                        {
                            // The file is written only when generation has no negative outcome.
                            if (Entity.EsitoNegativo == null || Entity.EsitoNegativo.Master.IsEmpty)
                            {
                                // Lines are rejoined with the platform newline before saving; for
                                // example, 'A\nB' becomes 'A\r\nB' on Windows.
                                Entity.FileIntrastat = Entity.FileIntrastat.Replace("\n", Environment.NewLine);
                                // CreateFile's boolean decides what is shown. Success hides the
                                // negative result. Failure shows an error popup naming the path
                                // and shows the negative result.
                                if (ClientCommand.CreateFile(Entity.PercorsoFile, Entity.FileIntrastat))
                                {
                                    EsitoResult.ShowNegativeResult = false;
                                }
                                else
                                {
                                    MessageList messageList = new MessageList();
                                    messageList.Add(new MessageItem($"Salvataggio file {Entity.PercorsoFile} fallito", -1, MessageType.Error));

                                    TextItem textItem = new TextItem("Errore", -1);

                                    ClientCommand.ShowUserMessage(textItem, messageList);

                                    EsitoResult.ShowNegativeResult = true;
                                }                                
                            }
                            else
                            {
                                // Negative generation outcome: show the negative result and write
                                // nothing.
                                EsitoResult.ShowNegativeResult = true;
                            }                                                 
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Sales month checkboxes are editable only while sales generation is on. Turning it off
        /// also clears every sales month, so no month stays selected for a list that will not be
        /// generated.
        /// </summary>
        void AbilitaCessioni()
        {
            if (Entity.GeneraFileCessioni)
            {
                Cessioni.IsReadOnly = false;
            }
            else
            {
                Cessioni.IsReadOnly = true;
                AzzeraCheckCessioni();
            }
        }

        /// <summary>
        /// Clears all twelve sales month flags, then re-evaluates the list content; with no month
        /// selected, it becomes locked and is reset to Nessuno.
        /// </summary>
        void AzzeraCheckCessioni()
        {
            Entity.CessioniGennaio = false;
            Entity.CessioniFebbraio = false;
            Entity.CessioniMarzo = false;
            Entity.CessioniAprile = false;
            Entity.CessioniMaggio = false;
            Entity.CessioniGiugno = false;
            Entity.CessioniLuglio = false;
            Entity.CessioniAgosto = false;
            Entity.CessioniSettembre = false;
            Entity.CessioniOttobre = false;
            Entity.CessioniNovembre = false;
            Entity.CessioniDicembre = false;
            AbilitaContenutoElencoCessioni();
        }


        /// <summary>
        /// Purchases counterpart of AbilitaCessioni, with the same clearing when the flag is off.
        /// </summary>
        void AbilitaAcquisti()
        {
            if (Entity.GeneraFileAcquisti)
            {
                Acquisti.IsReadOnly = false;
            }
            else
            {
                Acquisti.IsReadOnly = true;
                AzzeraCheckAcquisti();
            }
        }

        void AzzeraCheckAcquisti()
        {
            Entity.AcquistiGennaio = false;
            Entity.AcquistiFebbraio = false;
            Entity.AcquistiMarzo = false;
            Entity.AcquistiAprile = false;
            Entity.AcquistiMaggio = false;
            Entity.AcquistiGiugno = false;
            Entity.AcquistiLuglio = false;
            Entity.AcquistiAgosto = false;
            Entity.AcquistiSettembre = false;
            Entity.AcquistiOttobre = false;
            Entity.AcquistiNovembre = false;
            Entity.AcquistiDicembre = false;
            AbilitaContenutoElencoAcquisti();
        }

        /// <summary>
        /// The purchases list-content selector is editable only if at least one month is both
        /// selected and set to monthly periodicity. For example, if only March is selected and its
        /// periodicity is anything other than Mensile, the selector stays locked and the value is
        /// forced back to Nessuno.
        /// </summary>
        void AbilitaContenutoElencoAcquisti()
        {
            if ((Entity.PeriodicitaAcquistiGennaio == Enum.TipoPeriodicitaIntrastat.Mensile && Entity.AcquistiGennaio)
                    || (Entity.PeriodicitaAcquistiFebbraio == Enum.TipoPeriodicitaIntrastat.Mensile && Entity.AcquistiFebbraio)
                    || (Entity.PeriodicitaAcquistiMarzo == Enum.TipoPeriodicitaIntrastat.Mensile && Entity.AcquistiMarzo)
                    || (Entity.PeriodicitaAcquistiAprile == Enum.TipoPeriodicitaIntrastat.Mensile && Entity.AcquistiAprile)
                    || (Entity.PeriodicitaAcquistiMaggio == Enum.TipoPeriodicitaIntrastat.Mensile && Entity.AcquistiMaggio)
                    || (Entity.PeriodicitaAcquistiGiugno == Enum.TipoPeriodicitaIntrastat.Mensile && Entity.AcquistiGiugno)
                    || (Entity.PeriodicitaAcquistiLuglio == Enum.TipoPeriodicitaIntrastat.Mensile && Entity.AcquistiLuglio)
                    || (Entity.PeriodicitaAcquistiAgosto == Enum.TipoPeriodicitaIntrastat.Mensile && Entity.AcquistiAgosto)
                    || (Entity.PeriodicitaAcquistiSettembre == Enum.TipoPeriodicitaIntrastat.Mensile && Entity.AcquistiSettembre)
                    || (Entity.PeriodicitaAcquistiOttobre == Enum.TipoPeriodicitaIntrastat.Mensile && Entity.AcquistiOttobre)
                    || (Entity.PeriodicitaAcquistiNovembre == Enum.TipoPeriodicitaIntrastat.Mensile && Entity.AcquistiNovembre)
                    || (Entity.PeriodicitaAcquistiDicembre == Enum.TipoPeriodicitaIntrastat.Mensile && Entity.AcquistiDicembre))
            {
                ContenutoElencoAcquisti.IsReadOnly = false;
            }
            else
            {
                ContenutoElencoAcquisti.IsReadOnly = true;
                Entity.ContenutoElencoAcquisti = Enum.ContenutoElencoFileIntrastat.Nessuno;
            }
        }

        /// <summary>
        /// Same rule as the purchases version, applied to the sales month flags and their
        /// periodicities.
        /// </summary>
        void AbilitaContenutoElencoCessioni()
        {
            if ((Entity.PeriodicitaCessioniGennaio == Enum.TipoPeriodicitaIntrastat.Mensile && Entity.CessioniGennaio)
                    || (Entity.PeriodicitaCessioniFebbraio == Enum.TipoPeriodicitaIntrastat.Mensile && Entity.CessioniFebbraio)
                    || (Entity.PeriodicitaCessioniMarzo == Enum.TipoPeriodicitaIntrastat.Mensile && Entity.CessioniMarzo)
                    || (Entity.PeriodicitaCessioniAprile == Enum.TipoPeriodicitaIntrastat.Mensile && Entity.CessioniAprile)
                    || (Entity.PeriodicitaCessioniMaggio == Enum.TipoPeriodicitaIntrastat.Mensile && Entity.CessioniMaggio)
                    || (Entity.PeriodicitaCessioniGiugno == Enum.TipoPeriodicitaIntrastat.Mensile && Entity.CessioniGiugno)
                    || (Entity.PeriodicitaCessioniLuglio == Enum.TipoPeriodicitaIntrastat.Mensile && Entity.CessioniLuglio)
                    || (Entity.PeriodicitaCessioniAgosto == Enum.TipoPeriodicitaIntrastat.Mensile && Entity.CessioniAgosto)
                    || (Entity.PeriodicitaCessioniSettembre == Enum.TipoPeriodicitaIntrastat.Mensile && Entity.CessioniSettembre)
                    || (Entity.PeriodicitaCessioniOttobre == Enum.TipoPeriodicitaIntrastat.Mensile && Entity.CessioniOttobre)
                    || (Entity.PeriodicitaCessioniNovembre == Enum.TipoPeriodicitaIntrastat.Mensile && Entity.CessioniNovembre)
                    || (Entity.PeriodicitaCessioniDicembre == Enum.TipoPeriodicitaIntrastat.Mensile && Entity.CessioniDicembre))
            {
                ContenutoElencoCessioni.IsReadOnly = false;
            }
            else
            {
                ContenutoElencoCessioni.IsReadOnly = true;
                Entity.ContenutoElencoCessioni = Enum.ContenutoElencoFileIntrastat.Nessuno;
            }
        }

        /// <summary>
        /// Delegate fields are editable only while the DatiDelegato flag is set.
        /// </summary>
        void AbilitaSoggettoDelegato()
        {
            if (Entity.DatiDelegato)
            {
                SoggettoDelegato.IsReadOnly = false;
            }
            else
            {
                SoggettoDelegato.IsReadOnly = true;
            }
        }

        /// <summary>
        /// Looks up the Intrastat parameters for the chosen year through the wizard command's
        /// AlbeTor.
        /// </summary>
        void OnDataChanged_Anno()
        {
            ParametriIntrastat parIntra = AlbeTorIntrastat.GetParametriIntrastat(mServerCommand.AlbeTor, (int)Entity.Anno);
            // With valid parameters, the entity takes them over and the list-content selectors are
            // re-evaluated against the new periodicities. Generation is then unlocked.
            if (parIntra.IsValid)
            {
                Entity.ImpostaParametriIntrastat(parIntra);
                AbilitaContenutoElencoAcquisti();
                AbilitaContenutoElencoCessioni();

                GeneraFile.IsReadOnly = false;
            }
            else
            {
                MessageList messageList = new MessageList();
                // The year is passed as the {0} argument of the message and linked to the Anno
                // field.
                messageList.Add(new MessageItem("Non stati definiti i parametri Intrastat per l'anno {0}", -1, nameof(GenerazioneFileIntrastatEntity.Anno), MessageType.Error, new string[] { Entity.Anno.ToString() }));

                TextItem textItem = new TextItem("Attenzione", -1);

                ClientCommand.ShowUserMessage(textItem, messageList);

                GeneraFile.IsReadOnly = true;

                // The year is reset to 0 and generation stays locked, so a year without parameters
                // cannot be generated.
                Entity.Anno = 0;
            }
        }
    }
}
