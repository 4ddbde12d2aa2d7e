/*
 * Copies the unit prices and discounts of a purchase invoice onto the stock movements created by
 * the received job delivery notes that the invoice settles. FillListMovimentoMagazzinoEntity
 * stores the invoice and builds a dictionary from each linked delivery-note id to its stock
 * movement, read from the database through engines appended to the caller's list. It then picks
 * the invoice line type from the document type. For each stock line linked to a delivery note, it
 * updates the matching movement line and recalculates the totals. Other document types load the
 * movements but update nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Pellarex.Common;
using Pellarex.Operativi;
using Pellarex.Acquisti;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System.Data;

namespace Pellarex.Magazzino
{
    public class AggiornaValoriMagazzinoPrepare : DataLayerBase
    {
        /// <summary>
        /// Set by FillListMovimentoMagazzinoEntity and read by every private method, so that call
        /// must come first.
        /// </summary>
        DocumentoOperativoEntity mDocumentoOperativoEntity;
        /// <summary>
        /// Keyed by delivery-note id. A value is null when no movement header exists for that note.
        /// Entries persist across calls on the same instance.
        /// </summary>
        Dictionary<int, MovimentiMagazzinoEntity> ListaMovimentiMagazzino = new Dictionary<int, MovimentiMagazzinoEntity>();

        protected AggiornaValoriMagazzinoPrepare(string itemName)
            : base(itemName) { }

        public void FillListMovimentoMagazzinoEntity(List<MovimentiMagazzinoEngine> mListMovimentoMagazzinoEngine, DocumentoOperativoEntity documentoSorgenteEntity)
        {
            mDocumentoOperativoEntity = documentoSorgenteEntity;
            PrepareListaMovimentiMagazzino(mListMovimentoMagazzinoEngine);
            // Only these two invoice types trigger updates; the type argument selects which line
            // class GetRigheDocumento returns.
            switch (mDocumentoOperativoEntity.TipoDocumento)
            {
                case Enum.TipologiaDocumento.FatturaRicevuta:
                    AggiornaListaMovimentiMagazzino<RigaDocumentoFatturaRicevuta>();
                    break;
                case Enum.TipologiaDocumento.FatturaRicevutaProvvisoria:
                    AggiornaListaMovimentiMagazzino<RigaDocumentoFatturaRicevutaProvvisoria>();
                    break;
            }
        }

        private void PrepareListaMovimentiMagazzino(List<MovimentiMagazzinoEngine> mListMovimentoMagazzinoEngine)
        {
            // Grouping by the linked document id gives one entry per delivery note, even when many
            // evasion rows point to it. This keeps the keys added below distinct within one call.
            // The line id set here is not used.
            foreach (DocumentiCollegati ddtFatturazioni in mDocumentoOperativoEntity.DettaglioEvasione.Cast<RigaDettaglioEvasioneCommon>()
                .Where(evasione => evasione.TipoDocumentoCollegato == Enum.TipologiaDocumento.DDTCommessaRicevuto)
                .GroupBy(evasione => evasione.IdDocumentoCollegato)
                .Select(ddtFatturati => new DocumentiCollegati()
                {
                    IdDocumentoCollegato = ddtFatturati.Key,
                    IdRigaDocumentoCollegato = 0
                })
                .ToList())
            {
                ListaMovimentiMagazzino.Add(ddtFatturazioni.IdDocumentoCollegato, LeggiMovimentoMagazzinoCollegato(mListMovimentoMagazzinoEngine, ddtFatturazioni.IdDocumentoCollegato));
            }
        }
        private void AggiornaListaMovimentiMagazzino<T>() where T : RigaDocumentoAcquisto
        {
            // With no linked delivery notes there is nothing to update.
            if (ListaMovimentiMagazzino.Count() > 0)
            {
                // The join yields a line once per matching evasion row, so a line settling two
                // delivery-note rows is processed twice. Because the same values are copied each
                // time, the result is unchanged.
                foreach (T rigaFiltrata in mDocumentoOperativoEntity.GetRigheDocumento<T>().Cast<T>()
                         .Join(mDocumentoOperativoEntity.DettaglioEvasione.Cast<RigaDettaglioEvasioneCommon>(), riga => riga.IdRiga, evasione => evasione.IdRiga, (riga, evasione) => new { riga, evasione })
                         .Where(a => a.evasione.TipoDocumentoCollegato == Enum.TipologiaDocumento.DDTCommessaRicevuto && a.riga.IsRigaDiMagazzino)
                         .Select(a => a.riga))

                {
                    // Collects every delivery-note id and delivery-note line id this invoice line
                    // settles.
                    List<DocumentiCollegati> righeDettagli = mDocumentoOperativoEntity.DettaglioEvasione.Cast<RigaDettaglioEvasioneCommon>()
                        .Where(evasione => evasione.IdRiga == rigaFiltrata.IdRiga && evasione.TipoDocumentoCollegato == Enum.TipologiaDocumento.DDTCommessaRicevuto)
                        .Select(evasione => new DocumentiCollegati()
                        {
                            IdDocumentoCollegato = evasione.IdDocumentoCollegato,
                            IdRigaDocumentoCollegato = evasione.IdRigaDocumentoCollegato
                        }).ToList();

                    AggiornaMovimentoMagazzino(rigaFiltrata, righeDettagli);
                }
            }
        }

        private void AggiornaMovimentoMagazzino<T>(T riga, List<DocumentiCollegati> righeDettagli) where T : RigaDocumentoAcquisto
        {
            foreach (DocumentiCollegati ddtFatturato in righeDettagli)
            {


                // The key is always present because the dictionary was built from the same
                // filtered evasion rows. The value may still be null.
                MovimentiMagazzinoEntity movimentoMagazzino = ListaMovimentiMagazzino[ddtFatturato.IdDocumentoCollegato];
                if (movimentoMagazzino != null)
                {
                    // Matches on the delivery-note line id and takes only the first movement line
                    // found.
                    RigaDocumento rigaMovimento = movimentoMagazzino.GetRigheDocumento<RigaDocumento>().ToList().Where(a => a.IdRigaDocumentoCollegato == ddtFatturato.IdRigaDocumentoCollegato).FirstOrDefault();
                    if (rigaMovimento != null)
                    {
                        // Stays zero for net prices, so the unit value is copied after currency
                        // conversion only.
                        Decimal valoreIva = 0;
                        if (mDocumentoOperativoEntity.ValoreUnitarioIvato)
                        {
                            // For VAT-inclusive prices, converts to base currency and extracts the
                            // tax using the rate of the line's VAT code. For example, a converted
                            // 122 with a tax part of 22 leaves 100 below.
                            valoreIva = ((mDocumentoOperativoEntity).ValutaBase.ScorporaImposta(mDocumentoOperativoEntity.CambioDocumentoEDI.ControValoreUnitarioVB(riga.ValoreUnitario),(mDocumentoOperativoEntity.CastellettoIvaEDI.LeggiAliquota(riga.Iva))));
                        }

                        rigaMovimento.ValoreUnitario = (mDocumentoOperativoEntity).CambioDocumentoEDI.ControValoreUnitarioVB(riga.ValoreUnitario) - valoreIva;
                        rigaMovimento.Sconto1 = riga.Sconto1;
                        rigaMovimento.Sconto2 = riga.Sconto2;
                        rigaMovimento.Sconto3 = riga.Sconto3;
                        rigaMovimento.Sconto4 = riga.Sconto4;
                        rigaMovimento.ScontoAValore = riga.ScontoAValore;
                        // Line totals are recalculated before the document totals, which are built
                        // from them.
                        movimentoMagazzino.CalcolaTotaliRiga(rigaMovimento);
                        movimentoMagazzino.CalcolaTotali();
                    }
                }
            }
        }

        /// <summary>
        /// Finds the movement header for a received delivery note. It returns null when no row
        /// matches and uses only the first row otherwise. The engine is created only on a match and
        /// is handed to the caller through the list.
        /// </summary>
        private MovimentiMagazzinoEntity LeggiMovimentoMagazzinoCollegato(List<MovimentiMagazzinoEngine> mListMovimentoMagazzinoEngine, int idDocDDT)
        {
            StringBuilder sb = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();
            DataParameters prs = new DataParameters();
            MovimentiMagazzinoEntity viewEntity = null;

            // The values are passed as parameters rather than joined into the SQL text.
            prs.Add(new DataParameter("@IdDoc", DataType.Int, idDocDDT));
            prs.Add(new DataParameter("@TipoDoc", DataType.Int, Pellarex.Enum.TipologiaDocumento.DDTCommessaRicevuto));

            sb.Append("SELECT IdMovMag ");
            sb.Append("FROM MAGMovTeste ");
            sb.Append("WHERE IdDoc = @IdDoc AND ");
            sb.Append("TipoDocumento = @TipoDoc ");


            DataTable dtb = new DataTable();
            db.ExecuteRead(dtb, sb.ToString(), prs);
            if (dtb.Rows.Count > 0)
            {
                MovimentiMagazzinoEngine engine = CreateEngine<MovimentiMagazzinoEngine>("MovimentiMagazzino");
                mListMovimentoMagazzinoEngine.Add(engine);
                viewEntity = engine.ExecuteRead<MovimentiMagazzinoEntity>(dtb.Rows[0].GetField<int>("IdMovMag"), false);
            }

            return viewEntity;
        }
    }
}
