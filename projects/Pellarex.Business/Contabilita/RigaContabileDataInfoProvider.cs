/*
 * Produces RigaContabileResult entities that describe journal lines. For each line it looks up the
 * account, the operational registry (customer, supplier or none) and the chart-of-accounts entry,
 * then copies amounts, partita and comment. CreateEDI serves a single lookup driven by named
 * parameters when no EDIParam is set. CreateEDIArray takes its lines either from a spreadsheet
 * file described by an import schema in a RigaContabileParamEntity, when Parameters is null, or
 * from a DataContract-serialized list in the righePrimaNota parameter. Both paths end in the two
 * CreaRigaContabileInfo overloads, where the longer one adds amounts on top of the lookup done by
 * the shorter.
 */
using System;
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Contabilita
{
    public class RigaContabileDataInfoProvider : EntityDataInfoProviderBase
    {
        /// <summary>
        /// Set at the start of CreateEDIArray from EDIParam, and read on the file-import path for
        /// the schema name, the file and the two dates.
        /// </summary>
        private RigaContabileParamEntity mRigaContabileParamEntity;

        protected override System.Type GetEDIType(string EDIName)
        {
            return typeof(RigaContabileResult);
        }

        protected override System.Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            // With no EDIParam, the single line is described only by the named parameters, each
            // cast directly to its type; no amounts, partita or comment are set on this path.
            if (this.EDIParam == null)
            {
                string codConto = (string)this.Parameters["codConto"].Value;
                /* 2 CASI
                 * 1. Conto Mastro
                 * 2. Conto movimentabile cliente/fornitore
                 * */
                TipoAnagraficaOperativa tipoAnagrafica = (TipoAnagraficaOperativa)this.Parameters["tipoAnagrafica"].Value;
                int idAnagrafica = (int)this.Parameters["idAnagrafica"].Value;
                DateTime dataValutazione = (DateTime)this.Parameters["dataValutazione"].Value;
                DateTime dataRegistrazione = (DateTime)this.Parameters["dataRegistrazione"].Value;

                return this.CreaRigaContabileInfo(codConto, tipoAnagrafica, idAnagrafica, dataValutazione, dataRegistrazione);
            }

            // When an EDIParam is present, the base class builds the result.
            return base.CreateEDI(entityName);
        }

        protected override EntityDataInfoBase[] CreateEDIArray(string entityName)
        {
            this.mRigaContabileParamEntity = this.EDIParam as RigaContabileParamEntity;

            List<RigaContabileResult> items = new List<RigaContabileResult>();
            RigaContabileResult result;
            // A null Parameters collection selects the file import. Otherwise the lines arrive
            // serialized in the parameters, and their dates come from the parameters rather than
            // from the param entity.
            if (this.Parameters == null)
            {
                // The schema is resolved by the name stored in the param entity, and its TipoFile
                // chooses the reading path below.
                SchemaImportazioneFile schemFile = AlbeTorCommon.GetSchemaImportazioneFile(this.AlbeTor, this.mRigaContabileParamEntity.SchemaImportazione);
                ImportaFileDataLayer importaFileDA = this.CreateDataLayer<ImportaFileDataLayer>("ImportaFileDataLayer");
                importaFileDA.Init(mItemName, this.mRigaContabileParamEntity.File, schemFile);
                FileDaImportareResult fileImportato = null;
                //Fill file
                if (schemFile.TipoFile == TipoEstensioneFileImportazione.Xls)
                    fileImportato = importaFileDA.FillFileXLS<RigaPrimaNotaImportata>(TipologiaDocumento.Nessuno);
                else
                {
                    // Journal lines are read only through a spreadsheet schema. A schema of any
                    // other type, or one that is not found, gives a single invalid result saying so.
                    result = new RigaContabileResult();
                    result.IsValid = false;
                    result.MessaggiErroreImportazione.Add(new MessageItem("Lo schema di importazione {0} non esiste o non è di tipo Excel.", -1, MessageType.Error, this.mRigaContabileParamEntity.SchemaImportazione));
                    items.Add(result);
                    return items.ToArray();
                }

                //Creo info righe lette
                foreach (RigaPrimaNotaImportata rigaLetta in fileImportato.RigheImportate)
                {
                    // Every read row is resolved with the dates of the param entity, not with
                    // per-row dates, so all imported lines share one valuation date and one
                    // registration date.
                    result = this.CreaRigaContabileInfo(rigaLetta.CodiceConto, rigaLetta.TipoAnagrafica, rigaLetta.IdAnagrafica, this.mRigaContabileParamEntity.DataValutazione, this.mRigaContabileParamEntity.DataRegistrazione,
                        rigaLetta.ImportoDare, rigaLetta.ImportoAvere, rigaLetta.ImportoDareVB, rigaLetta.ImportoAvereVB, rigaLetta.Partita, rigaLetta.Commento);

                    items.Add(result);
                }

                //Creo info righe non lette
                if (fileImportato.RigheNonLette.Count > 0)
                {
                    // All unreadable rows are folded into a single invalid result that carries
                    // every row's messages, so the array gains one extra entry however many rows
                    // failed; for example, 3 read rows and 2 unread rows give 4 items.
                    result = new RigaContabileResult();
                    foreach (RigaPrimaNotaImportata rigaNonLetta in fileImportato.RigheNonLette)
                    {
                        result.IsValid = false;
                        result.MessaggiErroreImportazione.AddRange(((RigaImportataBase)rigaNonLetta).MessageList);
                    }

                    items.Add(result);
                }
            }
            else
            {
                // The righePrimaNota parameter holds the lines as a DataContract string, and the
                // deserialized value is cast to a sequence of PrimaNotaRigaContabileBase.
                string messages = (string)this.Parameters["righePrimaNota"].Value;

                IEnumerable<PrimaNotaRigaContabileBase> righe = (IEnumerable<PrimaNotaRigaContabileBase>)messages.DataContractDeserialize();
                DateTime dataValutazione = (DateTime)this.Parameters["dataValutazione"].Value;
                DateTime dataRegistrazione = (DateTime)this.Parameters["dataRegistrazione"].Value;
                foreach (PrimaNotaRigaContabileBase rigaTrovata in righe)
                {
                    result = this.CreaRigaContabileInfo(rigaTrovata.CodiceConto, rigaTrovata.TipoAnagrafica, rigaTrovata.IdAnagrafica, dataValutazione, dataRegistrazione,
                        rigaTrovata.ImportoDare, rigaTrovata.ImportoAvere, rigaTrovata.ImportoDareVB, rigaTrovata.ImportoAvereVB, rigaTrovata.Partita, rigaTrovata.Commento);

                    items.Add(result);
                }
            }

            return items.ToArray();
        }

        /// <summary>
        /// Runs the registry and account lookup first, then writes amounts, partita and comment
        /// onto the result it returns.
        /// </summary>
        private RigaContabileResult CreaRigaContabileInfo(string codConto, TipoAnagraficaOperativa tipoAnagrafica, int idAnagrafica, DateTime dataValutazione, DateTime dataRegistrazione,
            decimal importoDare, decimal importoAvere, decimal importoDareVB, decimal importoAvereVB, string partita, string commento)
        {
            RigaContabileResult result = this.CreaRigaContabileInfo(codConto, tipoAnagrafica, idAnagrafica, dataValutazione, dataRegistrazione);
            result.ImportoDare = importoDare;
            result.ImportoAvere = importoAvere;

            result.ImportoDareVB = importoDareVB;
            result.ImportoAvereVB = importoAvereVB;
            // An amount with no VB counterpart is copied into it. For example, ImportoAvere 100
            // with ImportoAvereVB 0 gives a VB of 100, while a VB of 80 stays 80; a zero amount
            // leaves the VB as given.
            if (result.ImportoAvere != decimal.Zero && result.ImportoAvereVB == decimal.Zero) result.ImportoAvereVB = result.ImportoAvere;
            if (result.ImportoDare != decimal.Zero && result.ImportoDareVB == decimal.Zero) result.ImportoDareVB = result.ImportoDare;

            //Imposto partita e commento
            result.Partita = partita;
            result.Commento = commento;

            return result;
        }

        /// <summary>
        /// Looks up the registry info and the chart-of-accounts entry for the account, plus the
        /// customer or supplier flags and company code. The defaults (not a public entity, no split
        /// payment, empty company code) remain for every other case.
        /// </summary>
        private RigaContabileResult CreaRigaContabileInfo(string codConto, TipoAnagraficaOperativa tipoAnagrafica, int idAnagrafica, DateTime dataValutazione, DateTime dataRegistrazione)
        {
            InfoAnagrafica infoAnagrafica = null;
            PianoDeiConti pianoDeiConti = null;
            bool isEntePubblico = false;
            bool isSplitPayment = false;
            string codAzienda = string.Empty;

            //Setto data valutazione se vuoto
            if (dataValutazione.IsNullDate()) dataValutazione = dataRegistrazione;
            // Se è il conto cassa non utilizzo i partitari in quanto al massimo ho saldo contabile
            if (tipoAnagrafica == TipoAnagraficaOperativa.Nessuna)
            {
                // Company accounting parameters are read to recognise the cash account. A blank
                // ContoCassa never matches, so every account then takes the plain lookup.
                ParametriAziendaConti pacc = (ParametriAziendaConti)AlbeTorCommon.GetParametriAziendaContabili(this.AlbeTor);
                if (!string.IsNullOrWhiteSpace(pacc.ContoCassa) && pacc.ContoCassa == codConto)
                    infoAnagrafica = AlbeTorCommon.GetInfoAnagrafica(this.AlbeTor, codConto, dataValutazione, true);
                else
                    infoAnagrafica = AlbeTorCommon.GetInfoAnagrafica(this.AlbeTor, codConto, dataValutazione);

                // Here the chart entry is fetched whether or not the registry lookup is valid,
                // unlike the registry branch below.
                pianoDeiConti = AlbeTorCommon.GetPianoDeiConti(this.AlbeTor, codConto);
            }
            else
            {
                //Ricerco info anagrafica
                infoAnagrafica = AlbeTorCommon.GetInfoAnagrafica(this.AlbeTor, tipoAnagrafica, idAnagrafica, dataValutazione, codConto);

                //Se valido ricerco info conto
                if (infoAnagrafica.IsValid)
                {
                    // An empty account code is filled from the registry's own account, and that
                    // code ends up in CodiceConto of the result. If the registry is invalid, the
                    // account stays as passed and no chart entry is fetched.
                    if (string.IsNullOrEmpty(codConto)) codConto = infoAnagrafica.Conto;
                    pianoDeiConti = AlbeTorCommon.GetPianoDeiConti(this.AlbeTor, codConto);
                }

                //Se anagrafica cliente leggo se ente pubblico
                if (tipoAnagrafica == TipoAnagraficaOperativa.Cliente)
                {
                    // Customer flags are read even when the registry lookup was invalid, because
                    // this check depends only on the registry type.
                    AnagraficaCliente anagraficaCliente = AlbeTorCommon.GetAnagraficaCliente(this.AlbeTor, idAnagrafica);
                    isEntePubblico = anagraficaCliente.EntePubblico;
                    isSplitPayment = anagraficaCliente.SoggettoSplitPayment;
                    codAzienda = anagraficaCliente.CodAzienda;
                }

                //Se anagrafica fornitore valorizzo codazienda
                if (tipoAnagrafica == TipoAnagraficaOperativa.Fornitore)
                {
                    AnagraficaFornitore anagraficaFornitore = AlbeTorCommon.GetAnagraficaFornitore(this.AlbeTor, idAnagrafica);
                    codAzienda = anagraficaFornitore.CodAzienda;
                    // Suppliers store the opposite flag, so NoSoggettoSplitPayment false means
                    // split payment applies; suppliers are never marked as public entities.
                    isSplitPayment = !anagraficaFornitore.NoSoggettoSplitPayment;
                }
            }
            // pianoDeiConti stays null when it was not fetched above, and CodiceConto carries the
            // account code after any fill-in from the registry.
            return new RigaContabileResult(pianoDeiConti, infoAnagrafica) { CodiceConto = codConto, EntePubblico = isEntePubblico, SoggettoSplitPayment = isSplitPayment, CodAzienda = codAzienda };
        }
    }
}
