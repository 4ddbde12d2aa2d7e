/*
 * Reads and saves production commands (ComandoProduzione) inside the card engine framework. Every
 * read path copies the company production parameters onto the entity through LeggiParametri. All
 * read paths except the parameterless one also resolve the advancement causale from its code. On
 * save, CheckUpdate validates the entity and sends it, by TipoComandoProduzione, to the matching
 * data-layer command; when start-and-stop is in use it first checks the recorded pause sequence.
 * It then e-mails any collected messages to the address set in the production parameters.
 */
using System;
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Produzione;
using Pellarex.Common;
using System.Data;

namespace Pellarex.ProduzioneAvanzata
{
    public class ComandoProduzioneEngine : CardEngineBase
    {
        #region [Proprietà]
        protected List<AvanzamentoFasiEntity> mListAvanzamentoFasiEntity;
        protected List<AvanzamentoFasiEngine> mListAvanzamentoFasiEngine;
        #endregion

        #region [Costruttore]
        protected ComandoProduzioneEngine(string itemName)
        : base(itemName)
        {
        }
        #endregion

        #region [Accesso all'Entità di Business]
        /// <summary>
        /// Typed view of mBusinessEntity; the cast throws if the engine holds an entity of another
        /// type.
        /// </summary>
        protected ComandoProduzioneEntity Entity
        {
            get { return (ComandoProduzioneEntity)mBusinessEntity; }
        }
        #endregion

        #region [Lettura]

        /// <summary>
        /// Parameterless read: after the base read and the parameter copy, a null registration date
        /// is replaced with the application date of the current user context. Unlike the other read
        /// overloads, it does not attach the causale.
        /// </summary>
        protected override AbstractCardEntity Read()
        {
            base.Read();

            LeggiParametri();

            if (Entity.DataRegistrazione.IsNullDate())
            {
                Entity.DataRegistrazione = UserContext.Current.DataApplicazione;
            }

            return mBusinessEntity;
        }

        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);

            LeggiParametri();

            // The causale object is looked up from CodCausaleAvanzamento and attached to the
            // entity, so the entity carries the full causal and not only its code.
            CausaleAvanzamento causale = AlbeTorProduzione.GetCausaleAvanzamento(AlbeTor, Entity.CodCausaleAvanzamento);
            Entity.SetCausaleAvanzamento(causale);

            return mBusinessEntity;
        }

        protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
        {
            base.ReadFromEntity(entity);

            LeggiParametri();

            CausaleAvanzamento causale = AlbeTorProduzione.GetCausaleAvanzamento(AlbeTor, Entity.CodCausaleAvanzamento);
            Entity.SetCausaleAvanzamento(causale);

            return mBusinessEntity;
        }

        protected override AbstractCardEntity ReadFromTemplate(string templateName)
        {
            base.ReadFromTemplate(templateName);

            LeggiParametri();

            CausaleAvanzamento causale = AlbeTorProduzione.GetCausaleAvanzamento(AlbeTor, Entity.CodCausaleAvanzamento);
            Entity.SetCausaleAvanzamento(causale);

            return mBusinessEntity;
        }

        protected override AbstractCardEntity ReadRegenerate(object pkValue)
        {
            return base.ReadRegenerate(pkValue);
        }
        #endregion

        #region [Modifica Database]
        /// <summary>
        /// Validation and execution happen together. Only when the entity's own CheckUpdate returns
        /// true is the command run through ComandoProduzioneDataLayer, and each data-layer call
        /// receives the same messageList.
        /// </summary>
        protected override void CheckUpdate(MessageList messageList)
        {
            base.CheckUpdate(messageList);

            if (Entity.CheckUpdate(messageList))
            {
                ComandoProduzioneDataLayer comandoProduzioneDAL = CreateDataLayer<ComandoProduzioneDataLayer>("ComandoProduzioneDataLayer");

                switch (Entity.TipoComandoProduzione)
                {
                    //[ComandoFaseInizioFine]
                    case Enum.TipoComandoProduzione.ComandoInizioFase:
                    case Enum.TipoComandoProduzione.ComandoFineFase:
                    case Enum.TipoComandoProduzione.ComandoInizioPausa:
                    case Enum.TipoComandoProduzione.ComandoFinePausa:
                        comandoProduzioneDAL.EseguiComando_GestionePause(Entity, messageList);
                        break;
                    case Enum.TipoComandoProduzione.ComandoAvanzamentoFasi:
                        // With start-and-stop in use, the recorded pause commands must form a
                        // valid sequence before advancement runs. If they do not, the method
                        // returns here, which also skips the error e-mail below.
                        if (Entity.UsaStartAndStop)
                        {
                            bool bEseguireAvanzamento = CheckComandiGestionePause(comandoProduzioneDAL, messageList);
                            if (!bEseguireAvanzamento)
                            {
                                return;
                            }
                        }

                        comandoProduzioneDAL.EseguiComando_AvanzamentoFasi(Entity, messageList);

                        break;
                    case Enum.TipoComandoProduzione.ComandoAvanzamentoFasiEVersamentoProdFinito:
                        comandoProduzioneDAL.EseguiComando_AvanzamentoFasi_VersamentoProdottoFinito(Entity, messageList);
                        break;
                    case Enum.TipoComandoProduzione.ComandoVersamentoProdottoFinito:
                        comandoProduzioneDAL.EseguiComando_VersamentoProdottoFinito(Entity, messageList);
                        break;
                    default:
                        break;
                }

                ParametriAziendaProduzione parametriProduzione = AlbeTorCommon.GetParametriAziendaProduzione(AlbeTor);
                // The e-mail goes out when an address is configured and messageList holds any item
                // at all. That includes warnings and messages added by base.CheckUpdate or
                // Entity.CheckUpdate, not only data-layer errors. The body is one paragraph naming
                // Descrizione and DataComando, then one <P> per message text, closed by </BODY>.
                if (!String.IsNullOrEmpty(parametriProduzione.EmailErroriComandoProduzione) && messageList.Count > 0)
                {
                    EMailEntity emailEntity = ExecuteGetMail();

                    emailEntity.To = parametriProduzione.EmailErroriComandoProduzione;
                    emailEntity.Subject = "Lista Errori";
                    emailEntity.Html = "<BODY><P>Il comando " + Entity.Descrizione + " del " + Entity.DataComando.ToString() + " ha fornito i seguenti errori: </P>";
                    foreach (var messageItem in messageList)
                    {
                        emailEntity.Html = emailEntity.Html + "<P>" + messageItem.Text + " </P> ";
                    }
                    emailEntity.Html = emailEntity.Html + "</BODY>";
                    SendEMail(emailEntity);
                }
            }
        }

        private bool IsPari(int number)
        {
            return number % 2 == 0;
        }
        /// <summary>
        /// Checks this entity's pause-management commands in the order the data layer returns them.
        /// The first row must have TipoComando 1 and the last TipoComando 4. Inner rows must have 2
        /// at odd indexes and 3 at even ones, and the counts of 2 and 3 must match. Trace:
        /// [1,2,3,4] passes, [1,3,2,4] fails at index 1, and [1,4] passes with no pauses. Warnings
        /// are appended to messageList, and the result is true only when none were added.
        /// </summary>
        private bool CheckComandiGestionePause(ComandoProduzioneDataLayer comandoProduzioneDAL, MessageList messageList)
        {
            DataTable tableComandi = comandoProduzioneDAL.GetComandiGestionePause(Entity);
            MessageList messageListTmp = new MessageList();

            // An empty table adds a single warning and returns false.
            if (tableComandi.Rows.Count > 0)
            {
                int ultimoComando = tableComandi.Rows.Count - 1;
                int numInizioPausa = 0;
                int numFinePausa = 0;

                for (int i = 0; i < ultimoComando + 1; i++)
                {
                    if (tableComandi.Rows[i].GetField<int>("TipoComando") == 2)
                    {
                        numInizioPausa = numInizioPausa + 1;
                    }
                    if (tableComandi.Rows[i].GetField<int>("TipoComando") == 3)
                    {
                        numFinePausa = numFinePausa + 1;
                    }
                    // Index 0 is tested before the last-row check, so a one-row table is judged
                    // only as a first row: [1] passes.
                    if (i == 0)
                    {
                        // Most sequence warnings are added only if no warning exists yet, so only
                        // the first sequence problem is reported.
                        if (tableComandi.Rows[i].GetField<int>("TipoComando") != 1 && messageListTmp.Count == 0)
                        {
                            messageListTmp.Add(new MessageItem("Non è stato registrato il Comando di Inizio Fase o non è temporalmente definito come primo Comando.", -1, MessageType.Warning));
                        }
                    }
                    else
                    {
                        if (i == ultimoComando)
                        {
                            // The else branch also runs when an earlier warning exists and the
                            // last row is not 4, so the count warnings can be added on top of it.
                            if (tableComandi.Rows[i].GetField<int>("TipoComando") != 4 && messageListTmp.Count == 0)
                            {
                                messageListTmp.Add(new MessageItem("Non è stato registrato il Comando di Fine Fase o non è temporalmente definito come ultimo Comando.", -1, MessageType.Warning));
                            }
                            else
                            {
                                // Example: [1,2,4] accepts index 1 (odd, type 2), then at the last
                                // row counts one start and zero ends, which gives the
                                // missing-end-pause warning.
                                if (numInizioPausa < numFinePausa)
                                {
                                    messageListTmp.Add(new MessageItem("Non sono stati registrato uno o più Comandi di Inizio Pausa.", -1, MessageType.Warning));
                                }
                                if (numInizioPausa > numFinePausa)
                                {
                                    messageListTmp.Add(new MessageItem("Non sono stati registrato uno o più Comandi di Fine Pausa.", -1, MessageType.Warning));
                                }
                            }
                        }
                        else
                        {
                            if (i != 0 && i != ultimoComando)
                            {
                                // The empty branches accept an odd index with type 2 or an even
                                // index with type 3. Any other type at an inner index falls
                                // through to the warning.
                                if (!IsPari(i) && tableComandi.Rows[i].GetField<int>("TipoComando") == 2)
                                {
                                }
                                else
                                {
                                    if (IsPari(i) && tableComandi.Rows[i].GetField<int>("TipoComando") == 3)
                                    {
                                    }
                                    else
                                    {
                                        if (messageListTmp.Count == 0)
                                        {
                                            messageListTmp.Add(new MessageItem("Non è stato registrato un Comando di Inizio Pausa o Fine Pausa o non sono temporalmente definiti correttamente.", -1, MessageType.Warning));
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                messageListTmp.Add(new MessageItem("Non sono stati registrati Comando di gestione delle pause.", -1, MessageType.Warning));
            }

            messageList.AddRange(messageListTmp);

            return (messageListTmp.Count == 0);
        }

        #endregion

        #region [Entità Collegate]
        protected override List<CardEngineBase> GenerateLinkedEntity()
        {
            List<CardEngineBase> ret = new List<CardEngineBase>();

            mListAvanzamentoFasiEntity = new List<AvanzamentoFasiEntity>();
            mListAvanzamentoFasiEngine = new List<AvanzamentoFasiEngine>();

            if (Entity.EsitoComandoProduzione != Enum.Esito.Attesa)
            {
                switch (Entity.EsitoComandoProduzione)
                {
                    case Enum.Esito.Attesa:
                        break;
                    case Enum.Esito.Positivo:
                        break;
                    case Enum.Esito.Negativo:
                        break;
                    case Enum.Esito.OkConErrori:
                        break;
                    default:
                        break;
                }
            }

            return ret;
        }
        #endregion

        #region Private functions

        /// <summary>
        /// Copies five company production settings onto the entity. It is called after each read,
        /// so every read ends with these flags set from the current parameters.
        /// </summary>
        protected void LeggiParametri()
        {
            ParametriAziendaProduzione parametriProduzione = AlbeTorCommon.GetParametriAziendaProduzione(AlbeTor);
            Entity.UtilizzaIntervalloOre = parametriProduzione.UtilizzaIntervalloOre;
            Entity.DettagliMovimentazioneObbligatori = parametriProduzione.DettagliMovimentazioneObbligatoriTestaOP;
            Entity.CaricaDettagliAutomatici = parametriProduzione.CaricaDettagliAutomaticiTestaOP;
            Entity.ModificaQtaRigaQtaDettagli = parametriProduzione.ModificaQtaRigaQtaDettagli;
            Entity.DeltaQtaLavorata = parametriProduzione.DeltaQtaLavorata;
        }
        #endregion
    }
}
