/*
 * Manages the RigaDefinizioneRateiRisconti rows stored in COGRateiRisconti for one idPrimaNota.
 * GeneraRigheRateiRisconti builds rows from document rows and adds back saved rows whose
 * CodContoContropartita no longer appears among them. PrepareUpdate stamps document data on each
 * row and marks it Added or Unchanged. Update deletes every saved row for the idPrimaNota, gives
 * ids to rows that lack one and writes the list.
 */
using Pellarex.Contabilita;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Operativi;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Common
{
    public class DefinizioneRateiRiscontiDataLayer : DataLayerBase
    {
        protected DefinizioneRateiRiscontiDataLayer(String itemName) : base(itemName)
        { }

        /// <summary>
        /// The LEFT JOIN keeps rows that have no matching accounting row; IsNull gives them
        /// NumeroRiga 0, so they sort first. The INNER JOIN drops any row whose
        /// CodContoContropartita is missing from STDPianoDeiConti. The filter uses IdDoc only, not
        /// TipoDocumento.
        /// </summary>
        public List<RigaDefinizioneRateiRisconti> Read(Int32 idPrimaNota)
        {
            DataParameter paramId = new DataParameter("@idDoc", DataType.Int, idPrimaNota);

            StringBuilder commandText = new StringBuilder();
            commandText.Append(@"SELECT RR.IdRateoRisconto, RR.TipoDocumento, RR.IdDoc, RR.DataDocumento, RR.NumeroDocumento, RR.NrGiorniCompetenza, ");
            commandText.Append(@"RR.DataInizio, RR.DataFine, RR.ImportoVB, RR.CodContoContropartita, RR.TipoRiga, RR.IdAnagrafica, ");
            commandText.Append(@"RR.TipoCliFor, RR.DataCompetenza, RR.IdRigaContabile, IsNull(PNC.NumeroRiga,0) AS NumeroRiga, PDC.Descrizione AS DescrizioneContropartita ");
            commandText.Append(@"FROM COGRateiRisconti RR ");
            commandText.Append(@"LEFT JOIN COGPrimeNoteRCont PNC ON (RR.IdDoc = PNC.IdPrimaNota AND RR.IdRigaContabile = PNC.IdRiga) ");
            commandText.Append(@"INNER JOIN STDPianoDeiConti PDC ON (RR.CodContoContropartita = PDC.CodConto) ");
            commandText.Append(@"WHERE RR.IdDoc = @idDoc ");
            commandText.Append(@"ORDER BY NumeroRiga ");

            return DataDBFactory.DBCreate().ExecuteRead<List<RigaDefinizioneRateiRisconti>>(commandText.ToString(), paramId);
        }

        /// <summary>
        /// A row with zero days or a zero amount is set to Unchanged and keeps its old data, so
        /// SetIdRateiRisconti skips it. Every other row is marked Added, including rows reloaded
        /// through Read.
        /// </summary>
        public void PrepareUpdate(List<RigaDefinizioneRateiRisconti> righe, ParametriDefinizioneRateiRisconti parametri)
        {
            foreach (RigaDefinizioneRateiRisconti riga in righe)
            {
                if (riga.NrGiorniCompetenza == 0 || riga.ImportoVB == 0)
                {
                    riga.State = EntityState.Unchanged;
                    continue;
                }

                riga.TipoDocumento = parametri.TipoDocumento;
                riga.IdDoc = parametri.IdPrimaNota;
                riga.DataDocumento = parametri.DataDocumento;
                riga.DataCompetenza = parametri.DataCompetenza;
                riga.NumeroDocumento = parametri.NumeroDocumento;
                riga.IdAnagrafica = parametri.IdAnagrafica;
                riga.TipoCliFor = parametri.TipoCliFor;
                // TipoRiga depends only on the start and end dates; see GetTipoRiga for the rule.
                riga.TipoRiga = GetTipoRiga(riga.DataInizio, riga.DataFine);
                riga.State = EntityState.Added;
            }
        }

        /// <summary>
        /// The deletion must run first. PrepareUpdate marks kept rows as Added rather than
        /// modified, including saved rows carried over from Read, so the old copies have to be
        /// cleared before writing.
        /// </summary>
        public void Update(DataDB db, List<RigaDefinizioneRateiRisconti> righe, Int32 idPrimaNota)
        {
            // Eliminazione delle precedenti definizioni dei Ratei/Risconti
            EliminaDefinizioneRateiRisconti(db, idPrimaNota);

            // Ottengo gli idRateoRisconto
            SetIdRateiRisconti(righe);

            // Invio comandi al database
            db.ExecuteUpdate(righe, "SELECT * FROM COGRateiRisconti");
        }

        public void EliminaDefinizioneRateiRisconti(DataDB db, Int32 idPrimaNota)
        {
            DataParameter paramId = new DataParameter("@idDoc", DataType.Int, idPrimaNota);
            db.ExecuteCommand("DELETE FROM COGRateiRisconti WHERE IdDoc = @idDoc ", paramId);
        }

        /// <summary>
        /// Clears a different table, COGRateiRiscontiContabilizzati, keyed by IdPrimaNota; this
        /// does not affect COGRateiRisconti.
        /// </summary>
        public void EliminaRateiRiscontiContabilizzati(DataDB db, Int32 idPrimaNota)
        {
            DataParameter paramId = new DataParameter("@idPrimaNota", DataType.Int, idPrimaNota);
            db.ExecuteCommand("DELETE FROM COGRateiRiscontiContabilizzati WHERE IdPrimaNota = @idPrimaNota ", paramId);
        }

        /// <summary>
        /// Opens its own connection through Read to fetch the saved rows before building the new
        /// ones.
        /// </summary>
        public List<RigaDefinizioneRateiRisconti> GeneraRigheRateiRisconti(Int32 idPrimaNota, IList<PrimaNotaRigaContabileBase> righeContabili,
                                                                                        IEnumerable<RigaDocumentoOperativo> righeDoc)
        {
            List<RigaDefinizioneRateiRisconti> righeRateiRisconti = new List<RigaDefinizioneRateiRisconti>();
            List<RigaDefinizioneRateiRisconti> righeRateiRiscontiPrecedenti = Read(idPrimaNota);

            // Rows flagged NonGeneraPeriodoCompetenza produce nothing. Every other row gives a new
            // row whose ImportoVB adds ImportoNettoRigaVB, IndetraibileCostoVB and IndetraibileVB,
            // for example 100 + 10 + 12 = 122.
            foreach (RigaDocumentoOperativo rigaDoc in righeDoc.Where(r => !r.NonGeneraPeriodoCompetenza))
            {
                RigaDefinizioneRateiRisconti riga = new RigaDefinizioneRateiRisconti();
                riga.ImportoVB = rigaDoc.ImportoNettoRigaVB + rigaDoc.IndetraibileCostoVB + rigaDoc.IndetraibileVB;
                riga.CodContoContropartita = rigaDoc.ContoContabile;
                riga.NrGiorniCompetenza = rigaDoc.NrGiorniRateiRisconti;
                riga.DataInizio = rigaDoc.DataInizioRateiRisconti;
                riga.DataFine = rigaDoc.DataFineRateiRisconti;
                // Links the row to the first accounting row with the same account code. With no
                // match, IdRigaContabile is 0, which Read's LEFT JOIN later turns into NumeroRiga
                // 0.
                PrimaNotaRigaContabileBase rigaContabile = righeContabili.Where(r => r.CodiceConto == rigaDoc.ContoContabile).FirstOrDefault();
                riga.IdRigaContabile = rigaContabile != null ? rigaContabile.IdRiga : 0;
                righeRateiRisconti.Add(riga);
            }

            // Built from all document rows, including flagged ones, so a saved row for a flagged
            // account is dropped, not kept. The sequence is deferred, so Contains enumerates
            // righeDoc again for each saved row.
            IEnumerable<String> codiciContoContropartita = righeDoc.Select(r => r.ContoContabile);

            foreach (RigaDefinizioneRateiRisconti righePrecedenti in righeRateiRiscontiPrecedenti)
            {
                if (!codiciContoContropartita.Contains(righePrecedenti.CodContoContropartita))
                    righeRateiRisconti.Add(righePrecedenti);
            }

            return righeRateiRisconti;
        }

        /// <summary>
        /// The row is Interno when both dates fall in the same exercise, unless that exercise is
        /// CodiceEsercizio 0 and the dates are in different calendar years. For example, both dates
        /// in exercise 3 give Interno. Both in exercise 0 but in different years give Esterno, and
        /// dates in two different exercises also give Esterno.
        /// </summary>
        private TipoRigaRateoRisconto GetTipoRiga(DateTime dataInizio, DateTime dataFine)
        {
            Esercizio esercizioInizio = AlbeTorCommon.GetEsercizio(AlbeTor, dataInizio);
            Esercizio esercizioFine = AlbeTorCommon.GetEsercizio(AlbeTor, dataFine);

            if (esercizioInizio.CodiceEsercizio == esercizioFine.CodiceEsercizio)
            {
                if (esercizioInizio.CodiceEsercizio != 0 || dataInizio.Year == dataFine.Year)
                    return TipoRigaRateoRisconto.Interno;
            }

            return TipoRigaRateoRisconto.Esterno;
        }

        /// <summary>
        /// Only rows that are not Unchanged and still have IdRateoRisconto 0 get an id, one counter
        /// value per row. Rows that already have an id keep it.
        /// </summary>
        private void SetIdRateiRisconti(List<RigaDefinizioneRateiRisconti> righe)
        {
            foreach (RigaDefinizioneRateiRisconti riga in righe.Where(r => r.State != EntityState.Unchanged && r.IdRateoRisconto == 0))
            {
                riga.IdRateoRisconto = GetNextCounter("COGRateiRisconti");
            }
        }
    }
}
