/*
 * Card engine for financial years (esercizi). A new year defaults its code to the application
 * date's year. Before saving, the start and end dates are compared with the neighbouring years,
 * found by code minus one and code plus one and by date. Gaps produce warnings, and overlaps
 * produce errors. When a new year is inserted and the entity asks for it, document numbering is
 * created from its start date. Every load for editing also records which year is current.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Common;
using System.Data;

namespace Pellarex.Servizi
{
    public class EserciziEngine : CardEngineBase
    {
        #region Constructors
        protected EserciziEngine(string item)
            : base(item) { }
        #endregion Constructors

        #region Properties
        protected EserciziEntity Entity
        {
            get { return (EserciziEntity)this.mBusinessEntity; }
        }
        #endregion Properties

        #region Read
        protected override AbstractCardEntity Read()
        {

            // The code is set from the application date before ImpostaEsercizioCorrente runs. For
            // example, an application date in 2025 gives code 2025.
            base.Read();
            this.Entity.CodiceEsercizio = (short)UserContext.Current.DataApplicazione.Year;
            this.ImpostaEsercizioCorrente();
            return this.Entity;
        }

        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);

            if (!onlyBrowsing)
            {
                ImpostaEsercizioCorrente();
            }

            return this.Entity;
        }
        #endregion Read

        #region CheckUpdate
        /// <summary>
        /// The warnings and errors use the user's date format through CurrentUserContext.Data. None
        /// of the checks stops at the first message, so one save can report several problems.
        /// </summary>
        protected override void CheckUpdate(MessageList messageList)
        {
            base.CheckUpdate(messageList);

            //controllo date esercizi pre  e succ            
            //Preced
            Esercizio esercizioPrecedente = AlbeTorCommon.GetEsercizio(AlbeTor, (short)(this.Entity.CodiceEsercizio - 1));
            // The start checks run only when a start date is set. For example, a start of
            // 2025-01-01 gives dataInizioCorrente 2024-12-31. That day must be the end of the year
            // that contains it or, failing that, the end of the previous year by code. Otherwise a
            // gap warning is added.
            if (!DBHelper.IsNullDate(Entity.DataInizio))
            {
                DateTime dataInizioCorrente = Entity.DataInizio.AddDays(-1);
                Esercizio eserCorrenteIniz = AlbeTorCommon.GetEsercizio(AlbeTor,
                                                                            dataInizioCorrente);
                if (eserCorrenteIniz.IsValid)
                {
                    if (eserCorrenteIniz.DataFine != dataInizioCorrente)
                    {
                        messageList.Add(new MessageItem("Attenzione: Non esiste un Esercizio terminante il {0}",
                                                          -1, MessageType.Warning,
                                                          new string[] { dataInizioCorrente.ToString(CurrentUserContext.Data(UserContext.Current)) }));
                    }
                }
                else if (esercizioPrecedente.IsValid)
                {
                    if (esercizioPrecedente.DataFine != dataInizioCorrente)
                    {
                        messageList.Add(new MessageItem("Attenzione: Non esiste un Esercizio terminante il {0}",
                                                          -1, MessageType.Warning,
                                                          new string[] { dataInizioCorrente.ToString(CurrentUserContext.Data(UserContext.Current)) }));
                    }

                }

                // A start date that falls inside the previous year's range is an error, because
                // the two years would overlap.
                if (this.Entity.DataInizio >= esercizioPrecedente.DataInizio &&
                    this.Entity.DataInizio <= esercizioPrecedente.DataFine)
                {
                    messageList.Add(new MessageItem("La data inizio è coperta da un altro esercizio. Impostare una data di inizio Esercizio differente. ",
                                                      -1, MessageType.Error, new string[] { this.Entity.DataInizio.ToString(CurrentUserContext.Data(UserContext.Current)) }));
                }
            }

            //successivo
            Esercizio esercizioSuccessivo = AlbeTorCommon.GetEsercizio(AlbeTor,
                                                                          (short)(this.Entity.CodiceEsercizio + 1));
            // The end checks need both a valid next year and a set end date. For example, an end
            // of 2025-12-31 means the year containing 2026-01-01 should start on exactly that day.
            if (esercizioSuccessivo.IsValid && !DBHelper.IsNullDate(Entity.DataFine))
            {
                DateTime dataFineCorrente = Entity.DataFine.AddDays(1);
                Esercizio eserCorrenteFine = AlbeTorCommon.GetEsercizio(AlbeTor,
                                                                            dataFineCorrente);
                if (eserCorrenteFine.IsValid)
                {


                    if (eserCorrenteFine.DataInizio != dataFineCorrente)
                    {
                        messageList.Add(new MessageItem("Attenzione: Non esiste un Esercizio iniziante il {0}",
                                                          -1, MessageType.Warning,
                                                          new string[] { dataFineCorrente.ToString(CurrentUserContext.Data(UserContext.Current)) }));
                    }
                }
                else if (esercizioSuccessivo.IsValid)
                {
                    if (esercizioSuccessivo.DataInizio != dataFineCorrente)
                    {
                        messageList.Add(new MessageItem("Attenzione: Non esiste un Esercizio iniziante il {0}",
                                                          -1, MessageType.Warning,
                                                          new string[] { dataFineCorrente.ToString(CurrentUserContext.Data(UserContext.Current)) }));
                    }


                }

                if (esercizioSuccessivo.IsValid)
                {
                    // An end date on or after the next year's start means the two years overlap,
                    // so an error is added.
                    if (this.Entity.DataFine >= esercizioSuccessivo.DataInizio)
                    {
                        messageList.Add(new MessageItem("La data fine è coperta da un altro esercizio. Impostare una data di fine Esercizio differente. ",
                                                          -1, MessageType.Error, new string[] { this.Entity.DataFine.ToString(CurrentUserContext.Data(UserContext.Current)) }));
                    }
                }
            }
            // This is an informational message only. It never blocks the save.
            if (Entity.UserContextModificato)
            {
                messageList.Add(new MessageItem("Sono state modificate impostazioni fondamentali. Occorre riavviare il Gestionale per poter utilizzare le modifiche apportate.",
                                                -1, MessageType.Info));
            }

        }
        #endregion CheckUpdate

        #region Update
        /// <summary>
        /// Metodo che si occupa del salvataggio dentro il data base.
        /// </summary>
        /// <param name="db"></param>
        protected override void Update(DataDB db)
        {
            // The numbering step runs after base.Update and uses the same db.
            base.Update(db);

            //inserimento esercizio (le modifiche non vengono gestite)
            if (Entity.EntityState == CardEntityState.Added && Entity.EseguiCreazioneNumerazioni)
            {
                CreaNumerazioni(db);
            }

        }
        #endregion Update

        #region Methods
      
        /// <summary>
        /// When no valid current year is found, EsercizioCorrente keeps the value it already had.
        /// </summary>
        private void ImpostaEsercizioCorrente()
        {
            Esercizio esercizio = AlbeTorCommon.GetEsercizio(AlbeTor);
            if (esercizio.IsValid)
            {
                this.Entity.EsercizioCorrente = esercizio.CodiceEsercizio;
            }
        }

        /// <summary>
        /// The numbering is created through the data layer, starting from this year's DataInizio,
        /// and shares the caller's db.
        /// </summary>
        private void CreaNumerazioni(DataDB db)
        {
            var dl = this.CreateDataLayer<NumerazioneDocumentoDataLayer>("NumerazioneDocumentoDataLayer");
            dl.CreaNumerazione(db, this.Entity.DataInizio);
        }
        #endregion Methods
    }
}
