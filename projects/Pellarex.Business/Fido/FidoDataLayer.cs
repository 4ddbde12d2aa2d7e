/*
 * Checks a customer's outstanding exposure and per-document maximums against a sales document, and
 * asks the database to recompute that customer's figures. The CheckFido overloads load the
 * customer's FidoCliente settings and decide from the document type and flags whether exposure
 * counts. If it does, they project the new exposure and append a warning or error to the caller's
 * MessageList when it exceeds ImportoMassimoFido. They then check the single-document maximums.
 * The entity-based overload picks which CheckFido overload to call, and AggiornaFido runs the
 * ATTAggiornaFido stored procedure.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Vendite;
using System;
using System.Collections.Generic;
using System.Data;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Fido
{
    public class FidoDataLayer : DataLayerBase
    {
        /// <summary>
        /// The constructor is protected, so instances come only from derived classes; itemName goes
        /// straight to DataLayerBase.
        /// </summary>
        protected FidoDataLayer(string itemName) : base(itemName)
        {
        }

        /// <summary>
        /// Appends any messages to messageList and returns that same list. Of the document types,
        /// only customer orders and issued DDTs enter the exposure check here.
        /// </summary>
        public virtual MessageList CheckFido(int idAnagrafica, decimal precedenteTotaleDocumentoVB, decimal totaleDocumentoVB, List<RigheDocumentoImportateFido> righe, bool emesso, TipologiaDocumento tipoDocumento, MessageList messageList, string ragioneSociale, bool includiClienteFidoBloccante)
        {
            decimal numero = 0;
            FormatInfo format = CurrentUserContext.ValutaBase(UserContext.Current);
            // Starts as Warning; it becomes Error only for a blocking customer, and
            // CheckSuperamentoMaxOrdineFattura reuses this severity.
            MessageType messageType = MessageType.Warning;
            FidoCliente fidoCliente = AlbeTorFido.GetFido(AlbeTor, idAnagrafica);
            // A fresh connection object for this call, used only to read imported line totals.
            DataDB db = DataDBFactory.DBCreate();
            if (fidoCliente.IsValid)
            {
                // Orders count only when IncludiOrdiniDaEvadere is set and
                // IncludiOrdiniSoloSegueFattura is not; issued DDTs follow the same rule with the
                // DDT flags.
                if (((tipoDocumento == TipologiaDocumento.OrdineDaCliente && fidoCliente.IncludiOrdiniDaEvadere && !fidoCliente.IncludiOrdiniSoloSegueFattura) || (tipoDocumento == TipologiaDocumento.DDTEmesso && fidoCliente.IncludiDDTDaFatturare && !fidoCliente.IncludiDDTSoloSegueFattura)))
                {
                    // Severity becomes Error only when the customer is Bloccante, the document is
                    // not yet emesso and the caller did not ask to include blocking customers.
                    if (fidoCliente.Bloccante && !emesso && !includiClienteFidoBloccante)
                    {
                        messageType = MessageType.Error;
                    }
                    if (tipoDocumento == TipologiaDocumento.Nota || tipoDocumento == TipologiaDocumento.NotaDiCreditoRicevuta)
                    {
                        // For credit-note types, the document lowers exposure, e.g. scoperto 1000,
                        // previous total 200, new total 300, imported rows 50 gives 1000 + 200 -
                        // 300 - 50 = 850.
                        numero = fidoCliente.TotaleImportoScoperto + precedenteTotaleDocumentoVB - totaleDocumentoVB - CalcolaTotaleRigheImportate(righe, fidoCliente, db);
                    }
                    else
                    {
                        // The previous total is swapped for the new one, and imported rows are
                        // taken off because they are already counted elsewhere, e.g. 1000 - 200 +
                        // 300 - 50 = 1050.
                        numero = fidoCliente.TotaleImportoScoperto - precedenteTotaleDocumentoVB + totaleDocumentoVB - CalcolaTotaleRigheImportate(righe, fidoCliente, db);
                    }

                    if (fidoCliente.ImportoMassimoFido < numero)
                    {
                        // The message reports only the excess, e.g. a maximum of 1000 against an
                        // exposure of 1050 shows 50, formatted in the base currency.
                        messageList.Add(new MessageItem("E' stato superato il fido clienti di {0} per il cliente {1}", -1, messageType, (numero - fidoCliente.ImportoMassimoFido).ToString(format), ragioneSociale));
                    }
                }
            }

            // Runs whether or not fidoCliente.IsValid and whether or not the exposure check
            // applied.
            CheckSuperamentoMaxOrdineFattura(totaleDocumentoVB, tipoDocumento, messageList, format, messageType, fidoCliente);
            return messageList;
        }

        /// <summary>
        /// Same calculation as the other overload, but with different inclusion rules and without
        /// the SoloSegueFattura flags.
        /// </summary>
        public virtual MessageList CheckFido(int idAnagrafica, decimal precedenteTotaleDocumentoVB, decimal totaleDocumentoVB, List<RigheDocumentoImportateFido> righe, bool emesso, TipologiaDocumento tipoDocumento, MessageList messageList, string ragioneSociale, bool includiClienteFidoBloccante, bool docRegistrato)
        {
            decimal numero = 0;
            FormatInfo format = CurrentUserContext.ValutaBase(UserContext.Current);
            MessageType messageType = MessageType.Warning;
            FidoCliente fidoCliente = AlbeTorFido.GetFido(AlbeTor, idAnagrafica);
            DataDB db = DataDBFactory.DBCreate();
            if (fidoCliente.IsValid)
            {
                // Orders and issued DDTs both depend on IncludiOrdiniDaEvadere. An issued invoice
                // is included either when it is not registered and IncludiFattureDaRegistrare is
                // set, or whenever docRegistrato is true.
                if ((tipoDocumento == TipologiaDocumento.OrdineDaCliente && fidoCliente.IncludiOrdiniDaEvadere)
                    || (tipoDocumento == TipologiaDocumento.DDTEmesso && fidoCliente.IncludiOrdiniDaEvadere)
                    || ((tipoDocumento == TipologiaDocumento.FatturaEmessa && fidoCliente.IncludiFattureDaRegistrare && !docRegistrato)
                    | tipoDocumento == TipologiaDocumento.FatturaEmessa & docRegistrato))
                {
                    if (fidoCliente.Bloccante && !emesso && !includiClienteFidoBloccante)
                    {
                        messageType = MessageType.Error;
                    }
                    if (tipoDocumento == TipologiaDocumento.Nota || tipoDocumento == TipologiaDocumento.NotaDiCreditoRicevuta)
                    {
                        numero = fidoCliente.TotaleImportoScoperto + precedenteTotaleDocumentoVB - totaleDocumentoVB - CalcolaTotaleRigheImportate(righe, fidoCliente, db);
                    }
                    else
                    {
                        numero = fidoCliente.TotaleImportoScoperto - precedenteTotaleDocumentoVB + totaleDocumentoVB - CalcolaTotaleRigheImportate(righe, fidoCliente, db);
                    }

                    if (fidoCliente.ImportoMassimoFido < numero)
                    {
                        messageList.Add(new MessageItem("E' stato superato il fido clienti di {0} per il cliente {1}", -1, messageType, (numero - fidoCliente.ImportoMassimoFido).ToString(format), ragioneSociale));
                    }
                }
            }

            CheckSuperamentoMaxOrdineFattura(totaleDocumentoVB, tipoDocumento, messageList, format, messageType, fidoCliente);
            return messageList;
        }


        /// <summary>
        /// The CheckFido call's return value is ignored because messages go into messageList in
        /// place. fidoCliente is loaded here only to select the imported rows; the called overload
        /// loads it again.
        /// </summary>
        public virtual void CheckFido(MessageList messageList, DocumentoVenditaEntity entity, string ragioneSociale)
        {
            FidoCliente fidoCliente = AlbeTorFido.GetFido(AlbeTor, entity.IdAnagrafica);
            if (entity.TipoDocumento == TipologiaDocumento.FatturaEmessa)
            {
                // For invoices, docRegistrato mirrors the RegistraDocumento option.
                if (entity.OpzioniDocumento.RegistraDocumento)
                {
                    CheckFido(entity.IdAnagrafica, entity.TotaleDocumentoVBPrecedente, entity.TotaleDocumentoVB,
                                entity.GetIDRigheFido(fidoCliente),
                                entity.Emesso, entity.TipoDocumento, messageList, ragioneSociale, entity.Impostazioni.IncludiClientiFidoBloccante, true);
                }
                else
                {
                    CheckFido(entity.IdAnagrafica, entity.TotaleDocumentoVBPrecedente, entity.TotaleDocumentoVB,
                                entity.GetIDRigheFido(fidoCliente),
                                entity.Emesso, entity.TipoDocumento, messageList, ragioneSociale, entity.Impostazioni.IncludiClientiFidoBloccante, false);
                }
            }
            else if (!entity.SegueFattura)
            {
                // Documents that are not SegueFattura use the overload with the SoloSegueFattura
                // filters.
                CheckFido(entity.IdAnagrafica, entity.TotaleDocumentoVBPrecedente, entity.TotaleDocumentoVB,
                            entity.GetIDRigheFido(fidoCliente),
                            entity.Emesso, entity.TipoDocumento, messageList, ragioneSociale, entity.Impostazioni.IncludiClientiFidoBloccante);
            }
            else 
            {
                // SegueFattura documents use the docRegistrato overload with true, though they are
                // never FatturaEmessa here, so the invoice condition reduces to the order or DDT
                // tests.
                CheckFido(entity.IdAnagrafica, entity.TotaleDocumentoVBPrecedente, entity.TotaleDocumentoVB,
                            entity.GetIDRigheFido(fidoCliente),
                            entity.Emesso, entity.TipoDocumento, messageList, ragioneSociale, entity.Impostazioni.IncludiClientiFidoBloccante, true);
            }
        }

        /// <summary>
        /// A maximum of zero means no limit for that document type. Only FatturaEmessa,
        /// NotaDiCredito and OrdineDaCliente are checked; every other type adds nothing.
        /// </summary>
        private static void CheckSuperamentoMaxOrdineFattura(decimal totaleDocumentoVB, TipologiaDocumento tipoDocumento, MessageList messageList, FormatInfo format, MessageType messageType, FidoCliente fidoCliente)
        {
            switch (tipoDocumento)
            {
                case TipologiaDocumento.FatturaEmessa:
                case TipologiaDocumento.NotaDiCredito:
                {
                    // e.g. ImportoMassimoFatture 5000 with a document total of 5200 reports 200.
                    if ((fidoCliente.ImportoMassimoFatture != decimal.Zero) && fidoCliente.ImportoMassimoFatture < totaleDocumentoVB)
                    {
                        messageList.Add(new MessageItem("E' stato superato il fido concesso sull'emissione di una fattura per l'importo di {0}", -1, messageType, (totaleDocumentoVB - fidoCliente.ImportoMassimoFatture).ToString(format)));
                    }

                    break;
                }
                case TipologiaDocumento.OrdineDaCliente:
                {
                    if (fidoCliente.ImportoMassimoOrdini != decimal.Zero && fidoCliente.ImportoMassimoOrdini < totaleDocumentoVB)
                    {
                        messageList.Add(new MessageItem("E' stato superato il fido concesso sull'emissione di un ordine per l'importo di {0}", -1, messageType, (totaleDocumentoVB - fidoCliente.ImportoMassimoOrdini).ToString(format)));
                    }

                    break;
                }
            }
        }

        public void AggiornaFido(int idAnagrafica)
        {
            // Recomputes for every category by passing an empty category string.
            RicalcolaFido(idAnagrafica, string.Empty);
        }

        [Obsolete("Utilizzare void AggiornaFido(int idAnagrafica)")]
        public void AggiornaFido(int idAnagrafica, DataDB db)
        {
            // The db argument is ignored; RicalcolaFido opens its own connection.
            RicalcolaFido(idAnagrafica, string.Empty);
        }

        /// <summary>
        /// Sums the amounts of rows imported from linked documents so CheckFido can subtract them.
        /// A null or empty list gives zero without touching the database.
        /// </summary>
        private decimal CalcolaTotaleRigheImportate(List<RigheDocumentoImportateFido> righeDocumentoFido, FidoCliente fidoCliente, DataDB db)
        {
            decimal totale = 0M;
            if (righeDocumentoFido == null)
            {
                return decimal.Zero;
            }

            if (righeDocumentoFido.Count == 0)
            {
                return decimal.Zero;
            }

            var dataParameters = new DataParameters();
            // One DataTable is reused for every query in the loop.
            var dataTable = new DataTable();
            string sqlSelect = "SELECT Totale FROM ATTDocRighe WHERE IdDoc = @IdDocumento AND IdRiga = @IdRiga";
            foreach (RigheDocumentoImportateFido riga in righeDocumentoFido)
            {
                // When the linked row is being closed, its stored Totale is read from ATTDocRighe
                // instead of using the imported TotaleVB.
                if (riga.ChiudiRigaCollegata)
                {
                    dataParameters = new DataParameters();
                    dataParameters.Add(new DataParameter("IdDocumento", DataType.Int, riga.IdDocumento));
                    dataParameters.Add(new DataParameter("IdRiga", DataType.Int, riga.IdRiga));
                    db.ExecuteRead(dataTable, sqlSelect, dataParameters);
                    // Only the first returned row's Totale is added.
                    totale += dataTable.Rows[0].GetField<decimal>("Totale");
                }
                else
                {
                    totale += riga.TotaleVB;
                }
            }

            return totale;
        }

        /// <summary>
        /// Builds the parameter set for ATTAggiornaFido, including a cut-off date for expected
        /// deliveries.
        /// </summary>
        private void RicalcolaFido(int idAnagrafica, string categoria)
        {
            DataParameters dataParameters = new DataParameters();
            ParametriAziendaFido parametriAzienda = AlbeTorCommon.GetParametriAziendaFido(AlbeTor);
            DateTime dataPresuntaConsegna;
            // With the option on, the cut-off is the application date plus
            // GiorniDataPresuntaConsegnaFido days, e.g. 15 days after today's application date.
            // Otherwise a fixed far-future date is used so no delivery date is cut off.
            if (parametriAzienda.ConsideraDataPresuntaConsegnaFido)
            {
                TimeSpan timeSpan = new TimeSpan(parametriAzienda.GiorniDataPresuntaConsegnaFido, 0, 0, 0);
                dataPresuntaConsegna = UserContext.Current.DataApplicazione.Date.Add(timeSpan);
            }
            else
            {
                dataPresuntaConsegna = new DateTime(2099, 12, 31);
            }

            DataDB dB = DataDBFactory.DBCreate();
            dataParameters.Add(new DataParameter("@IdAnagrafica", DataType.Int, idAnagrafica));
            dataParameters.Add(new DataParameter("@DataPresuntaConsegna", DataType.Date, dataPresuntaConsegna));
            // The reference date is the application date, not the system clock, and has no time
            // part.
            dataParameters.Add(new DataParameter("@DataRiferimento", DataType.Date, UserContext.Current.DataApplicazione.Date));
            dataParameters.Add(new DataParameter("@Categoria", DataType.String, categoria));
            // Runs as a non-simulation with empty simulation-table and selected-customers
            // parameters, scoped to the one idAnagrafica.
            dataParameters.Add(new DataParameter("@Simulazione", DataType.Boolean, false));
            dataParameters.Add(new DataParameter("@Utente", DataType.String, UserContext.Current.User));
            dataParameters.Add(new DataParameter("@TTSimulazioneFido", DataType.String, string.Empty));
            dataParameters.Add(new DataParameter("@TabellaClientiSelezionati", DataType.String, string.Empty));
            // Nothing is read back from the procedure.
            dB.ExecuteStoredProc("ATTAggiornaFido", dataParameters);
        }
    }
}
