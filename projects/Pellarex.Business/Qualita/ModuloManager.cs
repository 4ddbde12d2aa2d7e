/*
 * Drives the editing form for a quality module: it switches which row grid is shown, which fields
 * can be edited, and which response types can be chosen, all based on the module type, the scoring
 * flag and the simplified flag. OnInit attaches handlers to the three row grids and sets lookup
 * view names. OnDataLoaded and OnDataChanged then run a shared set of helpers (AbilitaTipoModulo,
 * ImpostaComboTipoRisposta, AbilitaGriglia) that read the current Entity and set IsReadOnly and
 * hidden values. Row edits go through OnDataSlaveChanged, which enables and clears per-row
 * columns. OnBeforeAction asks for revision confirmation before a save.
 */
using System.Linq;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Qualita
{
    public class ModuloManager : UIManagerBase
    {
        #region " Members "
        /// <summary>
        /// Comando di interfaccia Client
        /// </summary>
        protected CardCommand mServerCommand;

        #endregion

        #region " Properties "

        /// <summary>
        /// OnInit and the helpers below read these descriptors without null checks. Risposta,
        /// CodUnMis, Documentazione and the three grids must therefore already be set when OnInit
        /// runs.
        /// </summary>
        public ControlDescriptor CodModulo { get; protected set; }
        public ControlDescriptor Descrizione { get; protected set; }
        public ComboControlDescriptor TipoModuloCombo { get; protected set; }
        public CodeControlDescriptor Risposta { get; protected set; }
        public ControlDescriptor PunteggioMassimo { get; protected set; }
        public ControlDescriptor Semplificato { get; protected set; }
        public NumericControlDescriptor Valori { get; protected set; }
        public CodeControlDescriptor CodUnMis { get; protected set; }
        public ControlDescriptor MesiValidita { get; protected set; }
        public ControlDescriptor ControlliCollaudo { get; protected set; }
        public ControlDescriptor PuntiMin { get; protected set; }
        public GridControlDescriptor RigheModuloListaAzioni { get; protected set; }
        public GridControlDescriptor RigheModuloQuestionario { get; protected set; }
        public GridControlDescriptor RigheModuloCicloCollaudo { get; protected set; }
        public ComboControlDescriptor TipoRispostaCombo { get; protected set; }
        public ComboControlDescriptor TipoDatoInfoCombo { get; protected set; }
        public CodeControlDescriptor Documentazione { get; protected set; }

        /// <summary>
        /// Casts the base mEntity with 'as', so it is null when the loaded entity is not a
        /// ModuloEntity. Every handler below dereferences it directly.
        /// </summary>
        public ModuloEntity Entity
        {
            get { return mEntity as ModuloEntity; }
        }

        #endregion

        #region " Ctor "

        public ModuloManager()
        {
        }
        #endregion

        #region " Methods "
        public override void OnInit()
        {
            // Must come before any row edit. The CodRisposta case of OnDataSlaveChanged reads
            // mServerCommand.AlbeTor.
            mServerCommand = CreateCommand<CardCommand>();

            Risposta.ViewName = "Risposta";

            // creiamo i metodi agganciati agli eventi della grid
            RigheModuloQuestionario.BeforeDataEdit = RigheModuloQuestionario_BeforeDataEdit;
            // All three grids share the same guard: no row may be edited while the module type is
            // still Nessuno.
            RigheModuloCicloCollaudo.BeforeDataEdit = RigheModuloCicloCollaudo_BeforeDataEdit;
            RigheModuloListaAzioni.BeforeDataEdit = RigheModuloListaAzioni_BeforeDataEdit;

            // Only the questionnaire and test-cycle grids re-evaluate column access when the
            // selected row changes. Action-list rows get it only through the Descrizione and
            // TipoRisposta cases of OnDataSlaveChanged.
            RigheModuloQuestionario.CurrentPositionChanged = RigheModuloQuestionario_CurrentPositionChanged;
            RigheModuloCicloCollaudo.CurrentPositionChanged = RigheModuloCicloCollaudo_CurrentPositionChanged;

            // After a delete, each handler checks whether the grid matching the current type still
            // has rows, and unlocks the type combo if it is empty.
            RigheModuloQuestionario.AfterDelete = RigheModuloQuestionario_AfterDelete;
            RigheModuloCicloCollaudo.AfterDelete = RigheModuloCicloCollaudo_AfterDelete;
            RigheModuloListaAzioni.AfterDelete = RigheModuloListaAzioni_AfterDelete;

            CodUnMis.ViewName = "UnitaMisura";
            Documentazione.ViewName = "DocumentazioneQualita";
        }

        protected override void OnDataLoaded()
        {
            // The base load runs first, so Entity is already populated for every check below.
            base.OnDataLoaded();

            // visualizzare le pagine della Grid a seconda del Tipo modulo
            AbilitaTipoModulo();

            // Runs after AbilitaTipoModulo but does not depend on it. Both read only
            // Entity.TipoModulo and Entity.CalcoloPunteggio.
            ImpostaComboTipoRisposta();

            #region Abilitazioni solo alla creazione
            // This unlock is provisional. The CodModulo check and the duplicate check further down
            // can set the combo back to read-only, and the last assignment is the one that stays.
            TipoModuloCombo.IsReadOnly = false;
            TipoModuloCombo.HiddenValues.Add((int)TipoModulo.ListaAzioni);

            // per controlliare se il modulo ha il calcolo del punteggio oppure no
            if (Entity.CalcoloPunteggio)
            {
                // Runs after AbilitaTipoModulo, so it overrides that method's PuntiMin setting.
                // For example, a Questionario with CalcoloPunteggio true ends up with PuntiMin
                // editable, even though AbilitaTipoModulo made it read-only.
                PuntiMin.IsReadOnly = false;
            }
            else
            {
                PuntiMin.IsReadOnly = true;
                // Zeroing the thresholds keeps stored minimums from lingering when scoring is off.
                // The CalcoloPunteggio case of OnDataChanged repeats this.
                Entity.PuntiMinVerde = 0;
                Entity.PuntiMinGiallo = 0;
            }

            // A non-blank code means the record already exists, so its code and type are frozen.
            // An empty or whitespace code counts as a new record, and that includes a duplicate
            // being created.
            if (!string.IsNullOrWhiteSpace(Entity.CodModulo)) // record esistente
            {
                CodModulo.IsReadOnly = true;
                TipoModuloCombo.IsReadOnly = true;
            }
            else // alla creazione posso modificare accessibili anche quando sono duplica
            {
                CodModulo.IsReadOnly = false;
                TipoModuloCombo.IsReadOnly = false;

            }
            //Posso modificare la descrizione dell'unica revisione del modulo obsoleto
            if (Entity.UnicaRevisione)
            {
                // The description is editable only when UnicaRevisione is true. In every other
                // case it is locked.
                Descrizione.IsReadOnly = false;
            }// se non ultima revisione non è modificabile
            else
            {
                Descrizione.IsReadOnly = true;
            }
            #endregion

            // per decimali fissi
            if (Entity.DecimaliMisure >= 0)
            {
                // Only a non-negative setting installs a fixed format for the "Quantita" format
                // key. For example, DecimaliMisure = 2 gives DecimalNumber 2 with no symbol. A
                // negative value leaves any existing entry untouched.
                FormatInfoList["Quantita"] = new FormatInfo
                {
                    DecimalNumber = Entity.DecimaliMisure,
                    Symbol = "",
                };
            }

            // per abilitare/disabilitare la griglia a seconda che il modulo sia semplificato oppure no
            AbilitaGriglia();

            // accessibilità per tipologia modulo quando duplico    
            if (Entity.IsDuplica)
            {
                // A duplicate that already carries questionnaire or test-cycle rows gets its type
                // locked. This overrides the unlock above, because a new code is empty.
                // Action-list rows are not counted here.
                if (Entity.RigheModuloCicloCollaudo.Count > 0 || Entity.RigheModuloQuestionario.Count > 0)
                {
                    TipoModuloCombo.IsReadOnly = true;
                }
            }


        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            switch (e.Property)
            {
                case "TipoModulo":
                    // The order matters. AbilitaTipoModulo first swaps the visible grid.
                    // ImpostaComboTipoRisposta then rebuilds the allowed response types for the
                    // new type. Finally, rows that belong to the other grid are cleared.
                    AbilitaTipoModulo();
                    ImpostaComboTipoRisposta(); //Pulisce l'hidden delle combo della griglia TipoRisposta
                    EliminaRigheNonCongruenti(); // Pulisce le righe del tipo che non corrispondono al nuovo tipo modulo

                    break;

                case "CalcoloPunteggio":
                    // Scoring cannot be turned off while any test-cycle row uses the Punti
                    // response type. The flag is set back to true and a warning is shown. The
                    // break here skips the ImpostaComboTipoRisposta call below, so the combo keeps
                    // its current hidden values.
                    if (Entity.RigheModuloCicloCollaudo.Any(a => a.TipoRisposta == TipoRisposta.Punti) && Entity.CalcoloPunteggio == false)
                    {
                        Entity.CalcoloPunteggio = true;
                        MessageList message = new MessageList();
                        message.Add(new MessageItem("Definite risposte a punti, impossibile disabilitare"));
                        ClientCommand.ShowUserMessage(new TextItem("Attenzione"), message);
                        break;
                    }
                    else if (Entity.CalcoloPunteggio) // se CalcoloPunteggio è attivo 
                    {
                        PuntiMin.IsReadOnly = false;
                    }
                    else // se CalcoloPunteggio è disattivo
                    {
                        PuntiMin.IsReadOnly = true;
                        Entity.PuntiMinVerde = 0;
                        Entity.PuntiMinGiallo = 0;
                    }
                    // Rebuilds the response-type combo, because for CicloCollaudo the Punti option
                    // depends on CalcoloPunteggio.
                    ImpostaComboTipoRisposta();

                    break;

                case "Semplificato":
                    AbilitaGriglia();
                    break;
            }


        }

        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);

            // Uses 'as', so a row of another class gives null. All cases except CodRisposta then
            // dereference currentItem.
            RigaModuloBase currentItem = e.CurrentItem as RigaModuloBase;
            switch (e.Property)
            {
                // The GdS flags form a chain in the order Fiduciaria, Ridotto, Ordinario,
                // Rinforzato. Turning one on also turns on every flag after it. Turning one off
                // changes nothing else.
                case "GdSFiduciaria": // setto il successivo
                    if (currentItem.GdSFiduciaria)
                    {
                        currentItem.GdSRidotto = true;
                        currentItem.GdSOrdinario = true;
                        currentItem.GdSRinforzato = true;
                    }
                    break;

                case "GdSRidotto":
                    if (currentItem.GdSRidotto)
                    {
                        currentItem.GdSOrdinario = true;
                        currentItem.GdSRinforzato = true;
                    }
                    break;

                case "GdSOrdinario":
                    if (currentItem.GdSOrdinario)
                    {
                        currentItem.GdSRinforzato = true;
                    }
                    break;

                case "CodRisposta":
                    // Copies the maximum score from the looked-up answer into the row, but only
                    // for questionnaire or test-cycle modules, and only when the lookup returns a
                    // valid answer. Otherwise the row's PunteggioMassimo stays as it was.
                    if (Entity.TipoModulo == TipoModulo.Questionario || Entity.TipoModulo == TipoModulo.CicloCollaudo) //Solo per modulo Questanario Collaudo o Ciclo Collaudo
                    {
                        RigaModuloAvanzatoBase currentItemAvanzato = e.CurrentItem as RigaModuloAvanzatoBase;
                        Risposta risposta = AlbeTorGestioneQualita.GetRisposta(mServerCommand.AlbeTor, currentItemAvanzato.CodRisposta);
                        if (risposta.IsValid)
                        {
                            currentItemAvanzato.PunteggioMassimo = risposta.PunteggioMassimo;
                        }
                    }
                    break;

                case "Descrizione":
                    // In an action list, every row is forced to the Check response type as soon as
                    // its description is edited. Column access and cleanup then follow from that
                    // type.
                    if (Entity.TipoModulo == TipoModulo.ListaAzioni)
                    {
                        currentItem.TipoRisposta = TipoRisposta.Check;
                    }
                    // AbilitaColonne runs before PulisciColonne, so the editors are set for the
                    // new response type before the now-inaccessible values are cleared.
                    AbilitaColonne(currentItem);
                    PulisciColonne(currentItem);
                    break;

                case "TipoRisposta":
                    AbilitaColonne(currentItem);
                    PulisciColonne(currentItem);
                    break;
            }

            // Runs after every row change, whatever the property. Because && binds tighter than
            // ||, this is three type-and-count pairs. For example, with TipoModulo Questionario
            // and one questionnaire row, the type combo is locked.
            if (Entity.TipoModulo == TipoModulo.ListaAzioni && Entity.RigheModuloListaAzioni.Count > 0 ||
                Entity.TipoModulo == TipoModulo.Questionario && Entity.RigheModuloQuestionario.Count > 0 ||
                Entity.TipoModulo == TipoModulo.CicloCollaudo && Entity.RigheModuloCicloCollaudo.Count > 0)
            {
                TipoModuloCombo.IsReadOnly = true;
            }
        }

        protected override MessageList OnBeforeAction(string action)
        {
            MessageList messageList = new MessageList();

            // Only the "Save" action is checked. Every other action gets an empty message list.
            if (action == "Save")
            {
                // The confirmation is asked only for a record that already has an id (IdModulo !=
                // 0) and is the latest revision. A new record saves without a dialog.
                if (Entity.IdModulo != 0 && Entity.UltimaRevisione) // se sono sulla ultima revisione
                {
                    ConfermaModuloParamEntity param = new ConfermaModuloParamEntity();
                    param.IdModulo = Entity.IdModulo;

                    // dialog di conferma
                    ConfermaModuloEntity e = ClientCommand.ShowModal<ConfermaModuloEntity>("ConfermaModulo", null, null, param);

                    // gestisco l'esito
                    if (e == null)
                    {
                        // A null result from the "ConfermaModulo" dialog is treated as a cancel.
                        // The method returns a single message instead of the empty list.
                        messageList.Add(new MessageItem("Salvataggio Annullato"));
                        return messageList;
                    }
                    else
                    {
                        // The dialog's choice is copied onto the entity before the save goes
                        // ahead.
                        Entity.NuovaRevisione = e.NuovaRevisione;
                    }
                }
            }
            return messageList;
        }
        #endregion

        #region " BeforeDataEdit "
        /// <summary>
        /// Setting CancelMessage refuses the edit with an error-type message. When the type is set,
        /// the argument is left untouched.
        /// </summary>
        private void RigheModuloQuestionario_BeforeDataEdit(BeforeDataEditArg arg)
        {
            if (Entity.TipoModulo == TipoModulo.Nessuno)
            {
                arg.CancelMessage = new MessageItem("Impostare il Tipo Modulo.", -1, MessageType.Error);
            }
        }

        private void RigheModuloCicloCollaudo_BeforeDataEdit(BeforeDataEditArg arg)
        {
            if (Entity.TipoModulo == TipoModulo.Nessuno)
            {
                arg.CancelMessage = new MessageItem("Impostare il Tipo Modulo.", -1, MessageType.Error);
            }
        }

        private void RigheModuloListaAzioni_BeforeDataEdit(BeforeDataEditArg arg)
        {
            if (Entity.TipoModulo == TipoModulo.Nessuno)
            {
                arg.CancelMessage = new MessageItem("Impostare il Tipo Modulo.", -1, MessageType.Error);
            }
        }
        #endregion

        #region " CurrentPositionChanged "

        /// <summary>
        /// Re-applies the column access for the response type of the newly selected row, because
        /// the column descriptors are shared across rows.
        /// </summary>
        private void RigheModuloQuestionario_CurrentPositionChanged(CurrentPositionArg arg)
        {
            RigaModuloBase currentItem = arg.CurrentItem as RigaModuloBase;
            AbilitaColonne(currentItem);
        }

        private void RigheModuloCicloCollaudo_CurrentPositionChanged(CurrentPositionArg arg)
        {
            RigaModuloBase currentItem = arg.CurrentItem as RigaModuloBase;
            AbilitaColonne(currentItem);
        }
        #endregion

        #region " Metodi per il controllo della TipologiaModulo "
        /// <summary>
        /// The combo stays locked only while the current type is ListaAzioni and this grid still
        /// has rows. In every other case it is unlocked, whatever the other grids hold.
        /// </summary>
        private void RigheModuloListaAzioni_AfterDelete(AfterDeleteArg arg)
        {
            if (Entity.TipoModulo == TipoModulo.ListaAzioni && Entity.RigheModuloListaAzioni.Count > 0) //Righe liste azioni
            {
                TipoModuloCombo.IsReadOnly = true;
            }
            else
            {
                TipoModuloCombo.IsReadOnly = false;
            }
        }

        /// <summary>
        /// Same rule as the action-list handler, applied to the test-cycle grid and the
        /// CicloCollaudo type.
        /// </summary>
        private void RigheModuloCicloCollaudo_AfterDelete(AfterDeleteArg arg)
        {
            if (Entity.TipoModulo == TipoModulo.CicloCollaudo && Entity.RigheModuloCicloCollaudo.Count > 0) //Righe ciclo collaudo
            {
                TipoModuloCombo.IsReadOnly = true;
            }
            else
            {
                TipoModuloCombo.IsReadOnly = false;
            }
        }

        /// <summary>
        /// Same rule, applied to the questionnaire grid and the Questionario type.
        /// </summary>
        private void RigheModuloQuestionario_AfterDelete(AfterDeleteArg arg)
        {
            if (Entity.TipoModulo == TipoModulo.Questionario && Entity.RigheModuloQuestionario.Count > 0) // Righe questionario
            {
                TipoModuloCombo.IsReadOnly = true;
            }
            else
            {
                TipoModuloCombo.IsReadOnly = false;
            }
        }

        /// <summary>
        /// Elimina le righe relative al tipo di modulo diverso
        /// </summary>
        private void EliminaRigheNonCongruenti()
        {
            // Only questionnaire and test-cycle rows clear each other. For ListaAzioni or Nessuno,
            // no collection is cleared.
            switch (Entity.TipoModulo)
            {
                case TipoModulo.Questionario:
                    Entity.RigheModuloCicloCollaudo.Clear();
                    break;

                case TipoModulo.CicloCollaudo:
                    Entity.RigheModuloQuestionario.Clear();
                    break;
            }
        }
        #endregion

        #region " Abilita per il TipoRisposta "
        /// <summary>
        /// Metodo per impostare la combo del tipo risposta e la visualizzazione delle colonne nella grid
        /// </summary>
        private void ImpostaComboTipoRisposta()
        {
            /* nel caso il CalcoloPunteggio sia in automatico (Entity.CalcoloPunteggio=true):
             * - aggiunta di hiddenValues da tipoRisposta (così da non far apparire la suddetta voce
             *   della tipologia di risposta nella combo)
             * */
            TipoRispostaCombo.HiddenValues.Clear();

            // Because HiddenValues was cleared above, each call starts from all options. For
            // example, CicloCollaudo with CalcoloPunteggio false hides Check and Punti, while with
            // it true only Check is hidden. Nessuno hides nothing.
            switch (Entity.TipoModulo)
            {
                // In an action list, only RispostaSi_No_NA and Check stay visible among the listed
                // types. OnDataSlaveChanged sets Check itself when a description is edited.
                case TipoModulo.ListaAzioni:
                    TipoRispostaCombo.HiddenValues.Add((int)TipoRisposta.Misura);
                    TipoRispostaCombo.HiddenValues.Add((int)TipoRisposta.Punti);
                    TipoRispostaCombo.HiddenValues.Add((int)TipoRisposta.Attributo);
                    TipoRispostaCombo.HiddenValues.Add((int)TipoRisposta.Info);
                    break;

                case TipoModulo.Questionario: // non può avere TipoRisposta Solo_OK e Valori_Misurati_per_Record
                    TipoRispostaCombo.HiddenValues.Add((int)TipoRisposta.Check);
                    TipoRispostaCombo.HiddenValues.Add((int)TipoRisposta.Misura);
                    break;

                case TipoModulo.CicloCollaudo:
                    TipoRispostaCombo.HiddenValues.Add((int)TipoRisposta.Check);
                    if (!Entity.CalcoloPunteggio)
                    {
                        TipoRispostaCombo.HiddenValues.Add((int)TipoRisposta.Punti);
                    }
                    break;
            }
        }

        /// <summary>
        /// Controllo di quale tipo risposta è selezionato in riga (così da abilitare le giuste celle)
        /// </summary>
        /// <param name="riga"></param>
        private void AbilitaColonne(RigaModuloBase riga)
        {
            // Each response type unlocks at most one group of editors. For example, Misura unlocks
            // CodUnMis and Valori, Punti unlocks PunteggioMassimo, Attributo unlocks Risposta, and
            // Info unlocks TipoDatoInfoCombo. RispostaSi_No_NA and Check lock all of them.
            switch (riga.TipoRisposta)
            {
                case TipoRisposta.RispostaSi_No_NA:
                    Risposta.IsReadOnly = true;
                    PunteggioMassimo.IsReadOnly = true;
                    CodUnMis.IsReadOnly = true;
                    Valori.IsReadOnly = true;
                    TipoDatoInfoCombo.IsReadOnly = true;
                    break;

                case TipoRisposta.Misura:
                    Risposta.IsReadOnly = true;
                    PunteggioMassimo.IsReadOnly = true;
                    CodUnMis.IsReadOnly = false;
                    Valori.IsReadOnly = false;
                    TipoDatoInfoCombo.IsReadOnly = true;
                    break;

                case TipoRisposta.Punti:
                    Risposta.IsReadOnly = true;
                    PunteggioMassimo.IsReadOnly = false;
                    CodUnMis.IsReadOnly = true;
                    Valori.IsReadOnly = true;
                    TipoDatoInfoCombo.IsReadOnly = true;
                    break;

                // This case does not assign CodUnMis.IsReadOnly.
                case TipoRisposta.Attributo:
                    Risposta.IsReadOnly = false;
                    PunteggioMassimo.IsReadOnly = true;
                    Valori.IsReadOnly = true;
                    TipoDatoInfoCombo.IsReadOnly = true;
                    break;

                case TipoRisposta.Check:
                    Risposta.IsReadOnly = true;
                    PunteggioMassimo.IsReadOnly = true;
                    CodUnMis.IsReadOnly = true;
                    Valori.IsReadOnly = true;
                    TipoDatoInfoCombo.IsReadOnly = true;
                    break;

                case TipoRisposta.Info:
                    Risposta.IsReadOnly = true;
                    PunteggioMassimo.IsReadOnly = true;
                    CodUnMis.IsReadOnly = true;
                    Valori.IsReadOnly = true;
                    TipoDatoInfoCombo.IsReadOnly = false;
                    break;
            }
        }

        /// <summary>
        /// Con il passaggio fra i TipoRisposta pulisco le colonne non accessibili,
        /// così da non salvare valori nel db ma 0.
        /// N.B: il salvataggio avviene sui componenti grafici, ma non li salva sul server DB se la colonna è readonly
        ///      perciò pulisco la colonna.
        /// </summary>
        /// <param name="riga"></param>
        private void PulisciColonne(RigaModuloBase riga)
        {
            // Each block checks both the module type and the row class through 'as'. A row of a
            // different class is skipped without changes.
            if (Entity.TipoModulo == TipoModulo.Questionario)
            {
                RigaModuloQuestionario currentItemQuestionario = riga as RigaModuloQuestionario;
                if (currentItemQuestionario != null)
                {
                    // Clears the fields the new type does not use. For example, switching a
                    // questionnaire row to Punti empties CodRisposta and resets TipoDatoInfo, but
                    // keeps PunteggioMassimo. Attributo has no case here, so nothing is cleared
                    // for it.
                    switch (currentItemQuestionario.TipoRisposta) // se cambio il TipoRisposta reimposto i valori
                    {
                        case TipoRisposta.RispostaSi_No_NA:
                        case TipoRisposta.Misura:
                        case TipoRisposta.Check:

                            currentItemQuestionario.CodRisposta = "";
                            currentItemQuestionario.PunteggioMassimo = 0;
                            currentItemQuestionario.TipoDatoInfo = TipoDatoInfo.Nessuno;
                            break;

                        case TipoRisposta.Info:
                            currentItemQuestionario.CodRisposta = "";
                            currentItemQuestionario.PunteggioMassimo = 0;
                            break;

                        case TipoRisposta.Punti:
                            currentItemQuestionario.CodRisposta = "";
                            currentItemQuestionario.TipoDatoInfo = TipoDatoInfo.Nessuno;
                            break;
                    }
                }
            }

            if (Entity.TipoModulo == TipoModulo.CicloCollaudo)
            {
                RigaModuloCicloCollaudo currentItemCicloCollaudo = riga as RigaModuloCicloCollaudo;
                if (currentItemCicloCollaudo != null)
                {
                    switch (riga.TipoRisposta) // se cambio il TipoRisposta reimposto i valori
                    {
                        // These three types use neither an answer code nor measure limits, so the
                        // answer fields, the unit and all five values are reset.
                        case TipoRisposta.RispostaSi_No_NA:
                        case TipoRisposta.Punti:
                        case TipoRisposta.Info:
                            currentItemCicloCollaudo.CodRisposta = "";
                            currentItemCicloCollaudo.PunteggioMassimo = 0;

                            currentItemCicloCollaudo.CodUnMis = "";
                            currentItemCicloCollaudo.ValoreNominale = 0;
                            currentItemCicloCollaudo.ValoreMinimoVerde = 0;
                            currentItemCicloCollaudo.ValoreMassimoVerde = 0;
                            currentItemCicloCollaudo.ValoreMinimoGiallo = 0;
                            currentItemCicloCollaudo.ValoreMassimoGiallo = 0;
                            break;

                        // Misura keeps the unit and the nominal and green/yellow limits, and drops
                        // only the answer and its score.
                        case TipoRisposta.Misura:
                            currentItemCicloCollaudo.CodRisposta = "";
                            currentItemCicloCollaudo.PunteggioMassimo = 0;
                            break;

                        // Attributo keeps CodRisposta and PunteggioMassimo, and clears the unit
                        // and all five measured values.
                        case TipoRisposta.Attributo:
                            currentItemCicloCollaudo.CodUnMis = "";
                            currentItemCicloCollaudo.ValoreNominale = 0;
                            currentItemCicloCollaudo.ValoreMinimoVerde = 0;
                            currentItemCicloCollaudo.ValoreMassimoVerde = 0;
                            currentItemCicloCollaudo.ValoreMinimoGiallo = 0;
                            currentItemCicloCollaudo.ValoreMassimoGiallo = 0;
                            break;

                        // Check clears everything except PunteggioMassimo.
                        case TipoRisposta.Check:
                            currentItemCicloCollaudo.CodRisposta = "";
                            currentItemCicloCollaudo.CodUnMis = "";
                            currentItemCicloCollaudo.ValoreNominale = 0;
                            currentItemCicloCollaudo.ValoreMinimoVerde = 0;
                            currentItemCicloCollaudo.ValoreMassimoVerde = 0;
                            currentItemCicloCollaudo.ValoreMinimoGiallo = 0;
                            currentItemCicloCollaudo.ValoreMassimoGiallo = 0;
                            break;
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Con il variare di Semplificato si attivano e disattivano le griglie.
        /// </summary>
        private void AbilitaGriglia()
        {
            // Applies to all three grids together, whichever one is currently visible. A
            // simplified module cannot edit any rows.
            if (!Entity.Semplificato)
            {
                RigheModuloListaAzioni.IsReadOnly = false;
                RigheModuloQuestionario.IsReadOnly = false;
                RigheModuloCicloCollaudo.IsReadOnly = false;
            }
            else
            {
                RigheModuloListaAzioni.IsReadOnly = true;
                RigheModuloQuestionario.IsReadOnly = true;
                RigheModuloCicloCollaudo.IsReadOnly = true;
            }
        }

        /// <summary>
        /// Abilita la griglia del tipo modulo specifico
        /// </summary>
        private void AbilitaTipoModulo()
        {
            // The hidden list is rebuilt on each call, so switching type cannot leave an earlier
            // grid hidden.
            DynamicContainers.HiddenContainers.Clear();

            switch (Entity.TipoModulo) // nasconde la grid relativa a erroneo TipoModulo
            {
                // Nessuno, ListaAzioni and Questionario all leave only the "RigheQuestionario"
                // container visible. MesiValidita is editable, while ControlliCollaudo and
                // PuntiMin are locked.
                case TipoModulo.Nessuno:
                case TipoModulo.ListaAzioni:
                case TipoModulo.Questionario:
                    DynamicContainers.HiddenContainers.Add("RigheListaAzioni");
                    DynamicContainers.HiddenContainers.Add("RigheCicloCollaudo");
                    MesiValidita.IsReadOnly = false;
                    ControlliCollaudo.IsReadOnly = true;
                    PuntiMin.IsReadOnly = true;
                    Semplificato.IsReadOnly = false;
                    break;

                // A test cycle shows only "RigheCicloCollaudo". It locks MesiValidita, unlocks
                // ControlliCollaudo, and makes PuntiMin editable only when scoring is on.
                case TipoModulo.CicloCollaudo:
                    DynamicContainers.HiddenContainers.Add("RigheListaAzioni");
                    DynamicContainers.HiddenContainers.Add("RigheQuestionario");
                    MesiValidita.IsReadOnly = true;
                    ControlliCollaudo.IsReadOnly = false;
                    if (Entity.CalcoloPunteggio)
                    {
                        PuntiMin.IsReadOnly = false;
                    }
                    else
                    {
                        PuntiMin.IsReadOnly = true;
                    }
                    Semplificato.IsReadOnly = false;
                    break;
            }

        }

    }




}
