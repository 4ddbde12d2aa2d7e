/*
 * Reads and writes agent commission rows tied to payment due dates, and splits each agent's
 * commission across a document's installments. Commission rows in COGScadenzeProvvigioni are
 * matched to due-date rows in COGScadenze on the pair IdScadenza and NrRata. The Read methods each
 * open their own DataDB from DataDBFactory, while Update and Delete run on a DataDB the caller
 * passes in. EstraiProvvigioneAgenti touches no database: it totals commissions per agent and
 * returns one commission row per installment. Each row's amount is proportional to that
 * installment's share of the invoiced total.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Common;
using Pellarex.Anagrafiche;
using Pellarex.Scadenziario;

namespace Pellarex.Agenti
{
    public class ScadenzaProvvigioneDataLayer : DataLayerBase
    {

        /// <summary>
        /// The constructor is protected, so only a derived class can create an instance directly;
        /// itemName is passed straight to DataLayerBase.
        /// </summary>
        protected ScadenzaProvvigioneDataLayer(string itemName) : base(itemName) { }

        /// <summary>
        /// Lettura scadenze provvigioni
        /// </summary>
        /// <param name="tipoDocumento">tipo documento</param>
        /// <param name="idDocumento">id documento</param>
        /// <returns>scadenze provvigioni</returns>
        public ObservableList<RigaScadenzaAgenti> ReadScadenze(TipologiaDocumento tipoDocumento, int idDocumento)
        {
            // The empty list is overwritten by the ExecuteRead result below, so the caller gets
            // whatever ExecuteRead returns.
            ObservableList<RigaScadenzaAgenti> toReturn = new ObservableList<RigaScadenzaAgenti>();

            DataDB db = DataDBFactory.DBCreate();

            DataParameters dataParameters = new DataParameters();
            dataParameters.Add(new DataParameter("@IdDocumento", DataType.Int, idDocumento));
            dataParameters.Add(new DataParameter("@TipoDocumento", DataType.Int, tipoDocumento));

            // Returns due-date columns (S.*), not commission columns; the inner join drops due
            // dates with no commission row. It also yields one S row per matching commission row,
            // so an installment shared by two agents comes back twice.
            toReturn = db.ExecuteRead<ObservableList<RigaScadenzaAgenti>>("SELECT S.* FROM COGScadenze S" +
                                                   " INNER JOIN COGScadenzeProvvigioni P ON S.IdScadenza = P.IdScadenza AND S.NrRata = P.NrRata" +
                                                   " WHERE S.TipoDocumento = @TipoDocumento AND S.IdDoc = @IdDocumento " , dataParameters);

            return toReturn;
        }

        /// <summary>
        /// Lettura scadenze provvigioni
        /// </summary>
        /// <param name="tipoDocumento">tipo documento</param>
        /// <param name="idDocumento">id documento</param>
        /// <returns>scadenze provvigioni</returns>
        public ObservableList<RigaScadenzaProvvigione> Read(TipologiaDocumento tipoDocumento, int idDocumento, int idAgente)
        {
            ObservableList<RigaScadenzaProvvigione> toReturn = new ObservableList<RigaScadenzaProvvigione>();

            DataDB db = DataDBFactory.DBCreate();

            DataParameters dataParameters = new DataParameters();
            dataParameters.Add(new DataParameter("@IdDocumento", DataType.Int, idDocumento));
            dataParameters.Add(new DataParameter("@TipoDocumento", DataType.Int, tipoDocumento));
            dataParameters.Add(new DataParameter("@IdAgente", DataType.Int, idAgente));

            // Same join as ReadScadenze, but it returns the commission columns (P.*) and keeps
            // only the rows whose P.IdAnagrafica equals idAgente.
            toReturn = db.ExecuteRead<ObservableList<RigaScadenzaProvvigione>>("SELECT P.* FROM COGScadenze S" +
                                                   " INNER JOIN COGScadenzeProvvigioni P ON S.IdScadenza = P.IdScadenza AND S.NrRata = P.NrRata" +
                                                   " WHERE S.TipoDocumento = @TipoDocumento AND S.IdDoc = @IdDocumento AND P.IdAnagrafica = @IdAgente ", dataParameters);

            return toReturn;
        }

        /// <summary>
        /// Lettura scadenze provvigioni
        /// </summary>
        /// <param name="tipoDocumento">tipo documento</param>
        /// <param name="idDocumento">id documento</param>
        /// <returns>scadenze provvigioni</returns>
        public List<RigaScadenzaProvvigione> Read(TipologiaDocumento tipoDocumento, int idDocumento)
        {
            List<RigaScadenzaProvvigione> toReturn = new List<RigaScadenzaProvvigione>();

            DataDB db = DataDBFactory.DBCreate();

            DataParameters dataParameters = new DataParameters();
            dataParameters.Add(new DataParameter("@idDocumento", DataType.Int, idDocumento));
            dataParameters.Add(new DataParameter("@tipoDocumento", DataType.Int, tipoDocumento));

            // Same query as the agent-filtered overload without the P.IdAnagrafica filter, so
            // commission rows for every agent on the document come back, as a List instead of an
            // ObservableList.
            toReturn = db.ExecuteRead<List<RigaScadenzaProvvigione>>("SELECT P.* FROM COGScadenze S" +
                                                   " INNER JOIN COGScadenzeProvvigioni P ON S.IdScadenza = P.IdScadenza AND S.NrRata = P.NrRata" +
                                                   " WHERE S.TipoDocumento = @TipoDocumento AND S.IdDoc = @IdDocumento", dataParameters);

            return toReturn;
        }

        /// <summary>
        /// Lettura provvigioni da idScadenza
        /// </summary>
        /// <param name="idScadenza">id scadenza</param>
        /// <returns>scadenze provvigioni</returns>
        public List<RigaScadenzaProvvigione> Read(int idScadenza)
        {
            List<RigaScadenzaProvvigione> toReturn = new List<RigaScadenzaProvvigione>();

            DataDB db = DataDBFactory.DBCreate();

            DataParameters dataParameters = new DataParameters();
            dataParameters.Add(new DataParameter("@idScadenza", DataType.Int, idScadenza));

            // Filters only on S.IdScadenza, so the commission rows for every installment (every
            // NrRata) of that due date are returned together.
            toReturn = db.ExecuteRead<List<RigaScadenzaProvvigione>>("SELECT P.* FROM COGScadenze S" +
                                                   " INNER JOIN COGScadenzeProvvigioni P ON S.IdScadenza = P.IdScadenza AND S.NrRata = P.NrRata" +
                                                   " WHERE S.IdScadenza = @idScadenza", dataParameters);

            return toReturn;
        }

        /// <summary>
        /// Aggiornamento scadenze provvigioni
        /// </summary>
        /// <param name="db">db</param>
        /// <param name="scadenzaProvvigione">scadenza da salvare</param>
        /// <param name="tipoDocumento">tipo documento associato alla scadenza</param>
        /// <param name="idDocumento">id documento associato alla scadenza</param>
        /// <param name="oldTipoDocumento">tipo documento obsoleto</param>
        public void Update(DataDB db, List<RigaScadenzaProvvigione> scadenzaProvvigione, TipologiaDocumento tipoDocumento, int idDocumento, TipologiaDocumento oldTipoDocumento)
        {
            // Every row is stamped with the new document type and id and marked Added, whatever
            // state it had before. The whole list is then written as new rows rather than merged
            // with existing ones.
            foreach (RigaScadenzaProvvigione row in scadenzaProvvigione)
            {
                row.State = EntityState.Added;
                row.TipoDocumento = tipoDocumento;
                row.IdDocumento = idDocumento;
            }
            // Existing rows are removed only when an old type is given. Passing Nessuno skips the
            // delete, so rows already stored for the document stay alongside the newly added ones.
            if (oldTipoDocumento != TipologiaDocumento.Nessuno)
            {
                DataParameters dataParameters = new DataParameters();
                dataParameters.Add(new DataParameter("@idDoc", DataType.Int, idDocumento));
                dataParameters.Add(new DataParameter("@tipoDocumento", DataType.Int, oldTipoDocumento));
                // The delete matches the new idDocumento together with oldTipoDocumento. This
                // clears rows saved under the previous type for the same document id before the
                // re-stamped rows are written.
                db.ExecuteCommand("DELETE FROM COGScadenzeProvvigioni WHERE IdDoc = @idDoc AND TipoDocumento = @tipoDocumento", dataParameters);
            }
            // Runs after the delete, so the freshly added rows are not removed by it. The query
            // text names COGScadenzeProvvigioni as the table ExecuteUpdate works against.
            db.ExecuteUpdate(scadenzaProvvigione, $"SELECT * FROM COGScadenzeProvvigioni");
        }

        /// <summary>
        /// X le scadenze non ci sono rif a documenti
        /// </summary>
        /// <param name="scadenzaProvvigione"></param>
        public void PrepareUpdate(List<RigaScadenzaProvvigione> scadenzaProvvigione)
        {
        }

        public void CheckUpdate(MessageList messageList, List<RigaScadenzaProvvigione> scadenzaProvvigione, bool warningNonBloccante)
        {
        }

        public void CheckAllowAction(MessageList messageList)
        {
        }

        /// <param name="tipoDocumentoCollegato">tipo documento</param>
        /// <param name="idDocumentoCollegato">id documento</param>
        public void ModificaScadenzaProvvigione(DataDB db, int idPrimaNota, TipologiaDocumento tipoDocumentoCollegato, int idDocumentoCollegato)
        {
            DataParameters dataParameters = new DataParameters();
            dataParameters.Add(new DataParameter("@idDocumentoCollegato", DataType.Int, idDocumentoCollegato));
            dataParameters.Add(new DataParameter("@tipoDocumentoCollegato", DataType.Int, tipoDocumentoCollegato));
            dataParameters.Add(new DataParameter("@idPrimaNota", DataType.Int, idPrimaNota));

        }

        /// <summary>
        /// Cancella 
        /// </summary>
        /// <param name="tipoDocumento">tipo documento</param>
        /// <param name="idDocumento">id documento</param>
        public void Delete(DataDB db, TipologiaDocumento tipoDocumento, int idDocumento)
        {
            DataParameters dataParameters = new DataParameters();
            // The stored procedure receives the Deleted entity state as an integer in @Action,
            // along with the document id and type that select the rows.
            dataParameters.Add(new DataParameter("@Action", DataType.Int, (int)EntityState.Deleted));
            dataParameters.Add(new DataParameter("@idDocumento", DataType.Int, idDocumento));
            dataParameters.Add(new DataParameter("@tipoDocumento", DataType.Int, tipoDocumento));
            db.ExecuteStoredProc("COGScadenzeProvvigioni_Delete", dataParameters);
        }

        /// <summary>
        /// Metodo obsoleto per la firma. Chiam il nuovo metodo
        /// </summary>
        /// <param name="dettaglioAgenti">lista agenti</param>
        /// <param name="scadenzeApertura">scadenze apertura</param>
        /// <param name="scadenzeChiusura">scadenze finali</param>
        /// <param name="cambioDocumento">cambio valuta</param>
        /// <param name="totaleFatturatoVB">netto imponibile vb</param>
        /// <returns>lista di righe scadenze provvigioni</returns>
        [Obsolete("Utilizzare nuova firma con acconto")]
        public List<RigaScadenzaProvvigione> EstraiProvvigioneAgenti(List<RigaDettaglioAgenti> dettaglioAgenti, List<RigaScadenza> scadenzeApertura, List<RigaScadenza> scadenzeChiusura, Cambio cambioDocumento, decimal totaleFatturatoVB)
        {
            // Forwards with an acconto of 0. Because the acconto branch requires accontoVB to be
            // non-zero, callers of this overload never get rows for instalment number 0.
            return this.EstraiProvvigioneAgenti(dettaglioAgenti, scadenzeApertura, scadenzeChiusura, cambioDocumento, totaleFatturatoVB, 0);
        }

        /// <summary>
        /// Eistrae le provvigioni dagli agenti
        /// </summary>
        /// <param name="dettaglioAgenti">lista agenti</param>
        /// <param name="scadenzeApertura">scadenze apertura</param>
        /// <param name="scadenzeChiusura">scadenze finali</param>
        /// <param name="cambioDocumento">cambio valuta</param>
        /// <param name="totaleFatturatoVB">netto imponibile in valuta base</param>
        /// <param name="accontoVB">acconto valuta base</param>
        /// <returns>lista di righe scadenze provvigioni</returns>
        public List<Common.RigaScadenzaProvvigione> EstraiProvvigioneAgenti(List<RigaDettaglioAgenti> dettaglioAgenti, List<RigaScadenza> scadenzeApertura, List<RigaScadenza> scadenzeChiusura, Cambio cambioDocumento, decimal totaleFatturatoVB, decimal accontoVB)
        {
            // Collapses the detail rows to one entry per IdAnagrafica, summing both the
            // document-currency and base-currency commission. For example, two rows for agent 7
            // worth 30 and 20 become a single entry of 50.
            var groupedAgenti = dettaglioAgenti.GroupBy((righeAgenti) => new { righeAgenti.IdAnagrafica })
                .Select((righeProvvigioni) => new
                {
                    righeProvvigioni.Key.IdAnagrafica,
                    ImportoProvvigione = righeProvvigioni.Sum(a => a.ImportoProvvigione),
                    ImportoProvvigioneVB = righeProvvigioni.Sum(a => a.ImportoProvvigioneVB)
                });

            // i is declared outside the agent loop and is never reset. IdRiga therefore runs 1, 2,
            // 3… across all agents and all three row kinds, and is unique within the result.
            int i = 0;
            decimal sumImportoProvvigione = 0;
            decimal sumImportoProvvigioneVB = 0;
            decimal importo = 0;
            List<RigaScadenzaProvvigione> result = new List<RigaScadenzaProvvigione>();

            foreach (var TotaleProvvigioniGroup in groupedAgenti)
            {
                // An agent whose two totals are both zero produces no rows at all.
                if (TotaleProvvigioniGroup.ImportoProvvigione != 0 || TotaleProvvigioniGroup.ImportoProvvigioneVB != 0)
                {
                    // The running sums are reset for each agent, so rounding correction never
                    // carries over from one agent to the next.
                    sumImportoProvvigione = 0;
                    sumImportoProvvigioneVB = 0;
                    int idscaInt = 0;

                    // Rows for instalment 0 are produced only when such a due date exists and a
                    // non-zero acconto is passed; otherwise this block is skipped.
                    if (scadenzeApertura.Where(a => a.NumeroRata == 0).Count() > 0 && accontoVB != 0)
                    {
                        foreach (RigaScadenza scadenza in scadenzeApertura.Where(a => a.NumeroRata == 0))
                        {
                            importo = scadenza.ImportoDare != 0 ? scadenza.ImportoDare : scadenza.ImportoAvere;
                            RigaScadenzaProvvigione item = new Common.RigaScadenzaProvvigione();
                            item.IdScadenza = scadenza.IdScadenza;
                            item.NumeroRata = scadenza.NumeroRata;
                            i++;
                            item.IdRiga = i;
                            item.IdAnagrafica = TotaleProvvigioniGroup.IdAnagrafica;
                            if (totaleFatturatoVB != 0)
                            {
                                // The share comes from the acconto, not from the due date's own
                                // amount. For example, an acconto of 200 on a total of 1000 gives
                                // 20%, so a commission of 50 yields 10.
                                item.PercentualeIncidenza = accontoVB * 100 / totaleFatturatoVB;
                            }
                            else
                            {
                                item.PercentualeIncidenza = 100;
                            }

                            // The same percentage is applied to both the document-currency and
                            // base-currency totals, using the base currency's CalcolaPercentuale
                            // for both.
                            item.ImportoProvvigione = cambioDocumento.ValutaBase.CalcolaPercentuale(TotaleProvvigioniGroup.ImportoProvvigione, item.PercentualeIncidenza);
                            item.ImportoProvvigioneVB = cambioDocumento.ValutaBase.CalcolaPercentuale(TotaleProvvigioniGroup.ImportoProvvigioneVB, item.PercentualeIncidenza);

                            item.TipoDocumento = scadenza.TipoDocumento;
                            item.IdDocumento = scadenza.IdDocumento;

                            // Acconto amounts go into the same running sums as the open
                            // installments below. The final correction therefore makes acconto
                            // rows plus open-installment rows add up to the agent total.
                            sumImportoProvvigione = sumImportoProvvigione + item.ImportoProvvigione;
                            sumImportoProvvigioneVB = sumImportoProvvigioneVB + item.ImportoProvvigioneVB;
                            result.Add(item);
                        }
                    }

                    // Installments other than number 0 are handled here, numbered by idscaInt so
                    // the last one can be recognised.
                    foreach (RigaScadenza scadenza in scadenzeApertura.Where(a => a.NumeroRata != 0))
                    {
                        idscaInt++;
                        // Opening due dates take ImportoDare when it is non-zero and fall back to
                        // ImportoAvere.
                        importo = scadenza.ImportoDare != 0 ? scadenza.ImportoDare : scadenza.ImportoAvere;
                        RigaScadenzaProvvigione item = new Common.RigaScadenzaProvvigione();
                        item.IdScadenza = scadenza.IdScadenza;
                        item.NumeroRata = scadenza.NumeroRata;
                        i++;
                        item.IdRiga = i;
                        item.IdAnagrafica = TotaleProvvigioniGroup.IdAnagrafica;
                        if (totaleFatturatoVB != 0)
                        {
                            // An installment's share is its amount over the invoiced total. For
                            // example, 300 out of 1000 gives 30%; a zero total gives each
                            // installment 100%.
                            item.PercentualeIncidenza = importo * 100 / totaleFatturatoVB;
                        }
                        else
                        {
                            item.PercentualeIncidenza = 100;
                        }
                        // Caps the share at 100 so an installment larger than the invoiced total
                        // is never given more than the whole commission.
                        if (item.PercentualeIncidenza > 100) item.PercentualeIncidenza = 100;
                        item.ImportoProvvigione = cambioDocumento.ValutaBase.CalcolaPercentuale(TotaleProvvigioniGroup.ImportoProvvigione, item.PercentualeIncidenza);
                        item.ImportoProvvigioneVB = cambioDocumento.ValutaBase.CalcolaPercentuale(TotaleProvvigioniGroup.ImportoProvvigioneVB, item.PercentualeIncidenza);

                        item.TipoDocumento = scadenza.TipoDocumento;
                        item.IdDocumento = scadenza.IdDocumento;
                        sumImportoProvvigione = sumImportoProvvigione + item.ImportoProvvigione;
                        sumImportoProvvigioneVB = sumImportoProvvigioneVB + item.ImportoProvvigioneVB;
                        // On the last open installment, that row absorbs any rounding difference.
                        // If three rows of 16.67 each are produced for a total of 50, the sum is
                        // 50.01, so the last row becomes 16.67 + 50 − 50.01 = 16.66. Removing this
                        // step would let the rows drift from the agent total.
                        if (idscaInt == scadenzeApertura.Where(a => a.NumeroRata != 0).Count())
                        {
                            item.ImportoProvvigione = item.ImportoProvvigione + TotaleProvvigioniGroup.ImportoProvvigione - sumImportoProvvigione;
                            item.ImportoProvvigioneVB = item.ImportoProvvigioneVB + TotaleProvvigioniGroup.ImportoProvvigioneVB - sumImportoProvvigioneVB;
                        }
                        result.Add(item);
                    }
                    // Sums and counter are reset, so the closing due dates are distributed against
                    // the full agent total independently of the opening ones.
                    idscaInt = 0;
                    sumImportoProvvigione = 0;
                    sumImportoProvvigioneVB = 0;
                    foreach (RigaScadenza scadenza in scadenzeChiusura)
                    {
                        idscaInt++;
                        // Mirrors the opening logic but prefers ImportoAvere, falling back to
                        // ImportoDare when the credit side is zero.
                        importo = scadenza.ImportoAvere != 0 ? scadenza.ImportoAvere : scadenza.ImportoDare;
                        RigaScadenzaProvvigione item = new Common.RigaScadenzaProvvigione();
                        item.IdScadenza = scadenza.IdScadenza;
                        item.NumeroRata = scadenza.NumeroRata;
                        i++;
                        item.IdRiga = i;
                        item.IdAnagrafica = TotaleProvvigioniGroup.IdAnagrafica;
                        // Same share rule as for opening installments: amount × 100 / total, or
                        // 100 when the total is zero, then capped at 100.
                        item.PercentualeIncidenza = totaleFatturatoVB != 0 ? importo * 100 / totaleFatturatoVB : 100;
                        if (item.PercentualeIncidenza > 100) item.PercentualeIncidenza = 100;
                        item.ImportoProvvigione = cambioDocumento.ValutaBase.CalcolaPercentuale(TotaleProvvigioniGroup.ImportoProvvigione, item.PercentualeIncidenza);
                        item.ImportoProvvigioneVB = cambioDocumento.ValutaBase.CalcolaPercentuale(TotaleProvvigioniGroup.ImportoProvvigioneVB, item.PercentualeIncidenza);
                        item.TipoDocumento = scadenza.TipoDocumento;
                        item.IdDocumento = scadenza.IdDocumento;
                        sumImportoProvvigione = sumImportoProvvigione + item.ImportoProvvigione;
                        sumImportoProvvigioneVB = sumImportoProvvigioneVB + item.ImportoProvvigioneVB;
                        // The last closing due date takes the rounding remainder, in the same way
                        // as the last opening installment, so the closing rows also add up to the
                        // agent total.
                        if (idscaInt == scadenzeChiusura.Count())
                        {
                            item.ImportoProvvigione = item.ImportoProvvigione + TotaleProvvigioniGroup.ImportoProvvigione - sumImportoProvvigione;
                            item.ImportoProvvigioneVB = item.ImportoProvvigioneVB + TotaleProvvigioniGroup.ImportoProvvigioneVB - sumImportoProvvigioneVB;
                        }
                        result.Add(item);
                    }
                }
            }

            // Rows are grouped per agent in this order: acconto rows, open installments, then
            // closing due dates. The list is empty when no agent has a non-zero commission.
            return result;
        }
    }
}
