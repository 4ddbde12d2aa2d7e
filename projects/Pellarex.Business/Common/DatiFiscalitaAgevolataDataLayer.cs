/*
 * Reads, computes and saves the DatiFiscalitaAgevolata record stored in COGDatiFiscalitaBL, keyed
 * by TipoDocumento and IdDoc. CalcolaDatiFiscalitaAgevolata builds a new record in memory by
 * totalling document rows grouped by VAT type. PrepareUpdate marks the record Added and gives it a
 * counter id when IdFiscalita is still the -1 placeholder. Update then deletes the stored row for
 * the document and writes the record. ModificaFiscalitaAgevolata moves records from an idPrimaNota
 * to a linked document, and EliminaFiscalitaAgevolata deletes them by type and id.
 */
using Pellarex.Contabilita;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;
using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.Common;

namespace Pellarex.Common
{
    public class DatiFiscalitaAgevolataDataLayer : DataLayerBase
    {
        protected DatiFiscalitaAgevolataDataLayer(String itemName) : base(itemName) { }

        /// <summary>
        /// Looks the record up by document type and id; both values are bound as parameters, not
        /// built into the SQL text.
        /// </summary>
        public DatiFiscalitaAgevolata Read(TipologiaDocumento tipoDocumento, Int32 idDocumento)
        {
            DatiFiscalitaAgevolata dati = new DatiFiscalitaAgevolata();

            DataDB db = DataDBFactory.DBCreate();
            DataParameters getParameters = new DataParameters();
            getParameters.Add(new DataParameter("@idDocumento", DataType.Int, idDocumento));
            getParameters.Add(new DataParameter("@tipoDocumento", DataType.Int, tipoDocumento));
            dati = db.ExecuteRead<DatiFiscalitaAgevolata>("SELECT * FROM COGDatiFiscalitaBL WHERE TipoDocumento = @tipoDocumento AND IdDoc = @idDocumento", getParameters);

            return dati;
        }

        /// <summary>
        /// Nothing is written here. IdFiscalita is set to -1 so that PrepareUpdate can later tell
        /// that the record still needs a counter value.
        /// </summary>
        public DatiFiscalitaAgevolata CalcolaDatiFiscalitaAgevolata(ParametriGenerazioneBlackList parametri)
        {
            DatiFiscalitaAgevolata datiFiscalita = new DatiFiscalitaAgevolata();
            Pellarex.Enum.Segno segnoIva = Pellarex.Enum.Segno.Nessuno;
            CausaliContabili causale = null;

            // Recupero i dati minimi obbligatori
            datiFiscalita.OperazionePassiva = parametri.OperazionePassiva;
            datiFiscalita.RigaModificata = false;
            datiFiscalita.DataRegistrazione = parametri.DataRegistrazione;
            datiFiscalita.IdAnagrafica = parametri.IdAnagrafica;
            datiFiscalita.IdFiscalita = -1;


            // An explicit sign in the parameters overrides the causal; only Nessuno makes the code
            // load the causal for CodCausale and use its SegnoIVA.
            if (parametri.SegnoIVA == Pellarex.Enum.Segno.Nessuno)
            {
                causale = AlbeTorCommon.GetCausaliContabili(AlbeTor, parametri.CodCausale);
                segnoIva = causale.SegnoIVA;
            }
            else
            {
                segnoIva = parametri.SegnoIVA;
            }

            // With a Positivo sign, the method stops early. ImponibileVB and ImpostaVB are summed
            // over every row, whatever its VAT code, and all other totals keep their defaults.
            if (segnoIva == Pellarex.Enum.Segno.Positivo) // Nota di variazione
            {
                datiFiscalita.ImportoNoteVariazione = parametri.RigheDocumento.Sum(a => a.ImponibileVB);
                datiFiscalita.ImpostaNoteVariazione = parametri.RigheDocumento.Sum(a => a.ImpostaVB);

                return datiFiscalita;
            }

            // Recupero la lista dei codici iva della documento e della aliquote iva
            List<AliquotaIva> listaAliquoteIva = AlbeTorCommon.GetAliquotaIvaArray(AlbeTor).ToList();

            // Somma delle righe non imponibili/esenti
            List<AliquotaIva> listaAliquoteIvaBL = listaAliquoteIva.Where(a => a.TipologiaIva != TipoIva.NonSoggetto).ToList();
            // This is an inner join, so rows whose CodIva matches no rate outside NonSoggetto drop
            // out. For example, rows A (100, NonImponibile) and B (50, NonSoggetto) give
            // ImportoImpNonImpEsenti 100. A rate list with a duplicate Iva code would count the
            // row once per match.
            var linqIVABL = from riga in parametri.RigheDocumento
                            join AliquotaIva aliquotaIva in listaAliquoteIvaBL on riga.CodIva equals aliquotaIva.Iva
                            select riga;

            // The query is deferred, so Count and each Sum run the join again. When nothing
            // matches, both totals keep their default values.
            if (linqIVABL.Count() > 0)
            {
                datiFiscalita.ImportoImpNonImpEsenti = linqIVABL.Sum(a => a.ImponibileVB);
                datiFiscalita.ImpostaImpNonImpEsenti = linqIVABL.Sum(a => a.ImpostaVB);
            }

            // Se passivo, somma delle righe non assoggettate
            if (datiFiscalita.OperazionePassiva)
            {
                // Passive operations total ImponibileVB of the NonSoggetto rows into one amount.
                // No tax is summed, and the goods and services fields are left unset.
                List<AliquotaIva> listaAliquoteIvaBC = listaAliquoteIva.Where(a => a.TipologiaIva == TipoIva.NonSoggetto).ToList();

                var linqNotIVABL = from riga in parametri.RigheDocumento
                                   join AliquotaIva aliquotaIva in listaAliquoteIvaBC on riga.CodIva equals aliquotaIva.Iva
                                   select riga;

                if (linqNotIVABL.Count() > 0)
                {
                    datiFiscalita.ImportoComplessivoNonSoggettiIva = linqNotIVABL.Sum(a => a.ImponibileVB);
                }
            }
            else // Se attivo, separazione tra righe con conti acquisto e vendita beni e servizi non soggetti
            {
                // Active operations do not sum rows by VAT code; they take the goods and services
                // amounts the caller has already computed.
                datiFiscalita.ImportoBeniNonSoggettiIva = parametri.ImponibileRigheBeniEscluse;
                datiFiscalita.ImportoServiziNonSoggettiIva = parametri.ImponibileRigheServiziEscluse;
            }

            return datiFiscalita;
        }

        /// <summary>
        /// A null record is ignored. The delete targets the document key stored in the record, so a
        /// record that moves to a new document clears its old row. Only when that stored id is 0
        /// does the delete use the passed key. For example, with a stored IdDocumento of 5 and a
        /// passed idDocumento of 9, the row for 5 is deleted and the record is written under 9.
        /// </summary>
        public void Update(DataDB db, DatiFiscalitaAgevolata datiFiscalita, Pellarex.Enum.TipologiaDocumento tipoDocumento, Int32 idDocumento)
        {
            if (datiFiscalita == null) return;

            TipologiaDocumento tipoDocumentoApp = TipologiaDocumento.Nessuno;
            Int32 idDocumentoApp = 0;

            idDocumentoApp = datiFiscalita.IdDocumento;
            tipoDocumentoApp = datiFiscalita.TipoDocumento;

            if (idDocumentoApp == 0)
            {
                idDocumentoApp = idDocumento;
                tipoDocumentoApp = tipoDocumento;
            }

            EliminaFiscalitaAgevolata(db, tipoDocumentoApp, idDocumentoApp);

            datiFiscalita.IdDocumento = idDocumento;
            datiFiscalita.TipoDocumento = tipoDocumento;

            // The record is written with whatever State and IdFiscalita it carries, both of which
            // PrepareUpdate sets.
            db.ExecuteUpdate(datiFiscalita, "SELECT * FROM COGDatiFiscalitaBL");
        }

        /// <summary>
        /// Every call marks the record Added, even if it was loaded from the table. A counter is
        /// drawn only for the -1 placeholder, so later calls keep the id already assigned.
        /// </summary>
        public void PrepareUpdate(DateTime dataRegistrazione, DatiFiscalitaAgevolata datiFiscalita)
        {
            datiFiscalita.State = Pellarex.EstroAF.EntityState.Added;
            if (datiFiscalita.IdFiscalita == -1)
            {
                datiFiscalita.IdFiscalita = GetNextCounter("COGDatiFiscalitaBL");
            }
        }

        public void ModificaFiscalitaAgevolata(DataDB db, Int32 idPrimaNota, TipologiaDocumento tipoDocumentoCollegato, Int32 idDocumentoCollegato)
        {
            DataParameters paramz = new DataParameters();
            paramz.Add(new DataParameter("@idDocumentoCollegato", DataType.Int, idDocumentoCollegato));
            paramz.Add(new DataParameter("@tipoDocumentoCollegato", DataType.Int, tipoDocumentoCollegato));
            paramz.Add(new DataParameter("@idPrimaNota", DataType.Int, idPrimaNota));

            // Only rows whose IdDoc is idPrimaNota and whose TipoDocumento has the fixed value 21
            // are changed; they are re-keyed to the linked document's type and id.
            db.ExecuteCommand("UPDATE COGDatiFiscalitaBL SET IdDoc = @idDocumentoCollegato, TipoDocumento = @tipoDocumentoCollegato WHERE IdDoc = @idPrimaNota AND TipoDocumento = 21", paramz);
        }

        /// <summary>
        /// Removes every record for the type and id pair; Update calls this before writing.
        /// </summary>
        public void EliminaFiscalitaAgevolata(DataDB db, TipologiaDocumento tipoDocumento, Int32 idDocumento)
        {
            DataParameters param = new DataParameters();
            param.Add(new DataParameter("@idDoc", DataType.Int, idDocumento));
            param.Add(new DataParameter("@tipoDocumento", DataType.Int, tipoDocumento));
            db.ExecuteCommand("DELETE FROM COGDatiFiscalitaBL WHERE IdDoc = @idDoc AND TipoDocumento = @tipoDocumento", param);
        }

    }
}
