/*
 * Builds the accounting-entry rows for withholding taxes and social contributions on the entry
 * held in mPrimaNotaContabileEntity, the state every method here shares. Each AddRiga method
 * returns early on a zero amount, then creates a row (or reuses a matching one) in the entry's row
 * collection. It then puts the amount on the debit or credit side according to Segno and sets the
 * account code. Last, it resolves the account result and analytic info from that code and the
 * entry's dates. The remaining helpers look up the withholding account from the database and fill
 * in currency data and amounts on a row.
 */
using System;
using System.Data;
using System.Linq;
using Pellarex.Cespiti;
using Pellarex.Common;
using Pellarex.Contabilita;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Servizi
{
    public partial class FlussiDocFinanceEngine:ActionViewEngineBase
    {
        private void AddRigaInpsInail(Segno segno, decimal importoCaricoPerc, decimal importoCaricoAzienda, string codContoInailPerc, string codContoInailAzienda)
        {
            // Returns only when both amounts are zero; if just one is non-zero, both rows are
            // still created, for example perc 100 and azienda 0 gives a second row carrying 0.
            if (importoCaricoPerc == 0 && importoCaricoAzienda == 0)
                return;

            //Collegamento Perceente
            var riga = (PrimaNotaRigaContabile)mPrimaNotaContabileEntity.GetRigheContabili<PrimaNotaRigaContabile>().CreateRow();
            // The row joins the entry's collection right after creation, so it belongs to the
            // entry before any amount or account is set.
            mPrimaNotaContabileEntity.GetRigheContabili<PrimaNotaRigaContabile>().Add(riga);
            //Collegamento Azienda
            var rigaAzienda = (PrimaNotaRigaContabile)mPrimaNotaContabileEntity.GetRigheContabili<PrimaNotaRigaContabile>().CreateRow();
            mPrimaNotaContabileEntity.GetRigheContabili<PrimaNotaRigaContabile>().Add(rigaAzienda);


            // With a negative sign the percipient row goes to Dare and the company row to Avere; a
            // positive sign swaps them. Both the VB and currency columns get the same value, so
            // amounts are taken as base currency.
            if (segno == Segno.Negativo)
            {
                riga.ImportoDareVB = importoCaricoPerc;
                riga.ImportoDare = importoCaricoPerc;

                rigaAzienda.ImportoAvereVB = importoCaricoAzienda;
                rigaAzienda.ImportoAvere = importoCaricoAzienda;
            }
            else
            {
                riga.ImportoAvereVB = importoCaricoPerc;
                riga.ImportoAvere = importoCaricoPerc;

                rigaAzienda.ImportoDareVB = importoCaricoAzienda;
                rigaAzienda.ImportoDare = importoCaricoAzienda;
            }
            riga.CodiceConto = codContoInailPerc;
            // The account result is resolved with no anagrafica (Nessuna, id 0), using the entry's
            // competence and registration dates.
            riga.SetRigaContabileResult(AlbeTorContabilita.GetRigaContabileResult(AlbeTor,riga.CodiceConto, TipoAnagraficaOperativa.Nessuna, 0, mPrimaNotaContabileEntity.DataCompetenzaContabile, mPrimaNotaContabileEntity.DataRegistrazione));
            riga.SetInfoAnalitica(AlbeTorCommon.GetPianoDeiConti(AlbeTor, riga.CodiceConto), mPrimaNotaContabileEntity.GeneraMovimentoCommessa, mPrimaNotaContabileEntity.GeneraMovimentoCentroDiCosto);

            rigaAzienda.CodiceConto = codContoInailAzienda;
            rigaAzienda.SetRigaContabileResult(AlbeTorContabilita.GetRigaContabileResult(AlbeTor, rigaAzienda.CodiceConto, TipoAnagraficaOperativa.Nessuna, 0, mPrimaNotaContabileEntity.DataCompetenzaContabile, mPrimaNotaContabileEntity.DataRegistrazione));
            rigaAzienda.SetInfoAnalitica(AlbeTorCommon.GetPianoDeiConti(AlbeTor, rigaAzienda.CodiceConto), mPrimaNotaContabileEntity.GeneraMovimentoCommessa, mPrimaNotaContabileEntity.GeneraMovimentoCentroDiCosto);

        }

        private void AddRigaRitenutaAttivaDaAccertare(Segno segno, decimal importoRitenuta, decimal importoRitenutaVB, string codContoRitenutaAccontoAttivaDaAccertare)
        {
            if (importoRitenuta == 0)
                return;

            // Reuses a row already on this account holding a VB amount on the side this call
            // writes: Avere for negative, Dare for positive. Matching goes on the VB column, so a
            // row whose VB amount is still zero is not found again.
            var rigaRA = mPrimaNotaContabileEntity.GetRigheContabili<PrimaNotaRigaContabile>()
                .FirstOrDefault(a => a.CodiceConto == codContoRitenutaAccontoAttivaDaAccertare
                && ((segno == Segno.Negativo && a.ImportoAvereVB!=0)
                        || (segno == Segno.Positivo && a.ImportoDareVB!=0)));

            if (rigaRA == null)
            {
                rigaRA = (PrimaNotaRigaContabile)mPrimaNotaContabileEntity.GetRigheContabili<PrimaNotaRigaContabile>().CreateRow();
                mPrimaNotaContabileEntity.GetRigheContabili<PrimaNotaRigaContabile>().Add(rigaRA);
            }

            // Account, analytic info, type and comment are reassigned on every call, including on
            // a reused row.
            rigaRA.CodiceConto = codContoRitenutaAccontoAttivaDaAccertare;
            rigaRA.SetRigaContabileResult(AlbeTorContabilita.GetRigaContabileResult(AlbeTor, rigaRA.CodiceConto, TipoAnagraficaOperativa.Nessuna, 0, mPrimaNotaContabileEntity.DataCompetenzaContabile, mPrimaNotaContabileEntity.DataRegistrazione));
            rigaRA.SetInfoAnalitica(AlbeTorCommon.GetPianoDeiConti(AlbeTor, rigaRA.CodiceConto), mPrimaNotaContabileEntity.GeneraMovimentoCommessa, mPrimaNotaContabileEntity.GeneraMovimentoCentroDiCosto);
            rigaRA.TipoRiga = TipoRigaPrimaNota.RitenutaAcconto;
            // Currency and fixing are copied straight from the entry, unlike the accertata row,
            // which derives them from the ISO code and the amounts.
            rigaRA.CodiceDivisa = mPrimaNotaContabileEntity.Divisa;
            rigaRA.Fixing = mPrimaNotaContabileEntity.Fixing;
            rigaRA.Commento = "Giroconto Ritenuta d'Acconto da Accertare";
            // Amounts are added, not assigned, so repeated calls build up on one row: two negative
            // calls of 10 and 15 leave Avere 25.
            if (segno == Segno.Negativo)
            {
                rigaRA.ImportoAvereVB += importoRitenutaVB;
                rigaRA.ImportoAvere += importoRitenuta;
            }
            else
            {
                rigaRA.ImportoDareVB += importoRitenutaVB;
                rigaRA.ImportoDare += importoRitenuta;
            }
        }

        private void AddRigaRitenutaAttivaAccertata(Segno segno, decimal importoRitenuta, decimal importoRitenutaVB, string codContoRitenutaAccontoAttivaAccertata)
        {
            if (importoRitenuta == 0)
                return;

            // The sides are the mirror of the da-accertare row: a positive sign looks for and
            // writes Avere, a negative one Dare.
            var rigaRAA = mPrimaNotaContabileEntity.GetRigheContabili<PrimaNotaRigaContabile>()
                .FirstOrDefault(a => a.CodiceConto == codContoRitenutaAccontoAttivaAccertata
                        && ((segno == Segno.Positivo && a.ImportoAvereVB!=0) 
                                || (segno == Segno.Negativo && a.ImportoDareVB!=0)));
            
            if (rigaRAA == null)
            {
                rigaRAA = (PrimaNotaRigaContabile)mPrimaNotaContabileEntity.GetRigheContabili<PrimaNotaRigaContabile>().CreateRow();
                mPrimaNotaContabileEntity.GetRigheContabili<PrimaNotaRigaContabile>().Add(rigaRAA);
            }

            rigaRAA.CodiceConto = codContoRitenutaAccontoAttivaAccertata;
            rigaRAA.SetRigaContabileResult(AlbeTorContabilita.GetRigaContabileResult(AlbeTor, rigaRAA.CodiceConto, TipoAnagraficaOperativa.Nessuna, 0, mPrimaNotaContabileEntity.DataCompetenzaContabile, mPrimaNotaContabileEntity.DataRegistrazione));
            rigaRAA.SetInfoAnalitica(AlbeTorCommon.GetPianoDeiConti(AlbeTor, rigaRAA.CodiceConto), mPrimaNotaContabileEntity.GeneraMovimentoCommessa, mPrimaNotaContabileEntity.GeneraMovimentoCentroDiCosto);
            rigaRAA.TipoRiga = TipoRigaPrimaNota.RitenutaAcconto;
            // Fills in the currency code and fixing from the document's ISO code and amounts.
            ValorizzaDatiDivisaRigaContabile(rigaRAA);
            rigaRAA.Commento = "Giroconto Ritenuta d'Acconto Accertata";
            if (segno == Segno.Positivo)
            {
                rigaRAA.ImportoAvereVB += importoRitenutaVB;
                rigaRAA.ImportoAvere += importoRitenuta;
            }
            else
            {
                rigaRAA.ImportoDareVB += importoRitenutaVB;
                rigaRAA.ImportoDare += importoRitenuta;
            }
        }

        /// <summary>
        /// Always creates a new row, with no merging, on the account returned by
        /// GetCodiceContoRitenuta; negative puts the amount in Dare, positive in Avere.
        /// </summary>
        private void AddRigaRitenutaPercipienti(Segno segno, decimal importoRitenuta)
        {
            if (importoRitenuta == 0)
                return;

            var riga = (PrimaNotaRigaContabile)mPrimaNotaContabileEntity.GetRigheContabili<PrimaNotaRigaContabile>().CreateRow();
            mPrimaNotaContabileEntity.GetRigheContabili<PrimaNotaRigaContabile>().Add(riga);
            if (segno == Segno.Negativo)
            {
                riga.ImportoDareVB = importoRitenuta;
                riga.ImportoDare = importoRitenuta;
            }
            else
            {
                riga.ImportoAvereVB = importoRitenuta;
                riga.ImportoAvere = importoRitenuta;
            }
            // If the lookup finds no row, the account code is the empty string.
            riga.CodiceConto = GetCodiceContoRitenuta();
            riga.SetRigaContabileResult(AlbeTorContabilita.GetRigaContabileResult(AlbeTor, riga.CodiceConto, TipoAnagraficaOperativa.Nessuna, 0, mPrimaNotaContabileEntity.DataCompetenzaContabile, mPrimaNotaContabileEntity.DataRegistrazione));
            riga.SetInfoAnalitica(AlbeTorCommon.GetPianoDeiConti(AlbeTor, riga.CodiceConto), mPrimaNotaContabileEntity.GeneraMovimentoCommessa, mPrimaNotaContabileEntity.GeneraMovimentoCentroDiCosto);
        }

        private void AddRigaEnasarco(Segno segno, decimal importoEnasarco, string contoEnasarcoPercipiente, int idAnagrafica)
        {
            if (importoEnasarco == 0)
                return;

            //Collegamento Perceente
            var riga = (PrimaNotaRigaContabile)mPrimaNotaContabileEntity.GetRigheContabili<PrimaNotaRigaContabile>().CreateRow();
            mPrimaNotaContabileEntity.GetRigheContabili<PrimaNotaRigaContabile>().Add(riga);

            // The simplified account lookup is used only to learn which anagrafica type the
            // account requires.
            var pdc = AlbeTorCommon.GetPianoDeiContiSemplificato(AlbeTor, contoEnasarcoPercipiente);
            // An anagrafica is attached only when the account needs one and a non-zero id was
            // passed; otherwise the row keeps its default anagrafica fields.
            if(pdc.TipoAnagrafica!=TipoAnagraficaOperativa.Nessuna && idAnagrafica!=0)
            {
                riga.IdAnagrafica = idAnagrafica;
                riga.TipoAnagrafica = pdc.TipoAnagrafica;
            }

            if (segno == Segno.Negativo)
            {
                riga.ImportoDareVB = importoEnasarco;
                riga.ImportoDare = importoEnasarco;
            }
            else
            {
                riga.ImportoAvereVB = importoEnasarco;
                riga.ImportoAvere = importoEnasarco;
            }
            riga.CodiceConto = contoEnasarcoPercipiente;
            // Unlike the other rows, the result is resolved with the row's own anagrafica type and
            // id.
            riga.SetRigaContabileResult(AlbeTorContabilita.GetRigaContabileResult(AlbeTor, riga.CodiceConto, riga.TipoAnagrafica, riga.IdAnagrafica, mPrimaNotaContabileEntity.DataCompetenzaContabile, mPrimaNotaContabileEntity.DataRegistrazione));
            riga.SetInfoAnalitica(AlbeTorCommon.GetPianoDeiConti(AlbeTor, riga.CodiceConto), mPrimaNotaContabileEntity.GeneraMovimentoCommessa, mPrimaNotaContabileEntity.GeneraMovimentoCentroDiCosto);
        }

        private string GetCodiceContoRitenuta()
        {
            // The scadenza id is the key that links this entry to the parcel data holding the
            // causale.
            int idScadenza = GetIdScadenzaChiaveCoge();

            // Walks scadenza to parcel data (document id equals prima nota id) to the percipient
            // causale, and returns that causale's erario account.
            var query = $@"SELECT TOP 1 CP.CodContoErario FROM COGScadenze S
                                INNER JOIN PRCDatiParcelle DP on S.IdDoc = DP.IdPrimaNota 
                                INNER JOIN PRCCausaliPerc CP ON DP.CodCausale = CP.CodCausale
                                where S.IdScadenza = {idScadenza}";
            DataDB db = DataDBFactory.DBCreate();
            DataTable mDataTable = new DataTable();
            db.ExecuteRead(mDataTable, query);
            // An empty result gives the empty string instead of an exception.
            if (mDataTable.Rows.Count <= 0)
                return string.Empty;

            // Field<string> gives null when the column holds DBNull.
            return mDataTable.Rows[0].Field<string>("CodContoErario");
        }

        private void ValorizzaDatiDivisaRigaContabile(PrimaNotaRigaContabile riga)
        {
            // The currency code is set first because GetFixing reads it back from the row together
            // with the foreign amount and the base-currency value.
            riga.CodiceDivisa = GetDivisaDaIso();
            riga.Fixing = GetFixing(riga.CodiceDivisa, GetImportoDivisa(), GetControvaloreVB());
        }

        /// <summary>
        /// Adds the document amounts to whatever the row already holds; a positive sign goes to
        /// Dare and a negative one to Avere.
        /// </summary>
        private void ValorizzaImportiRigaContabile(PrimaNotaRigaContabile rigaPN)
        {
            Segno segno = GetSegnoImporto();
            decimal importoControvaloreVB = GetControvaloreVB();
            decimal importoDivisa = GetImportoDivisa();

            // In base currency both columns get the base value. Otherwise the VB column gets the
            // base value and the plain column gets the foreign amount: VB 100 and foreign 120
            // gives ImportoDareVB 100 and ImportoDare 120.
            if (rigaPN.CodiceDivisa == Entity.CodIsoValutaBase)
            {
                if (segno == Segno.Positivo)
                {
                    rigaPN.ImportoDareVB += importoControvaloreVB;
                    rigaPN.ImportoDare += importoControvaloreVB;
                }
                else
                {
                    rigaPN.ImportoAvereVB += importoControvaloreVB;
                    rigaPN.ImportoAvere += importoControvaloreVB;
                }
            }
            else
            {
                if (segno == Segno.Positivo)
                {
                    rigaPN.ImportoDareVB += importoControvaloreVB;
                    rigaPN.ImportoDare += importoDivisa;
                }
                else
                {
                    rigaPN.ImportoAvereVB += importoControvaloreVB;
                    rigaPN.ImportoAvere += importoDivisa;
                }
            }
        }
    }
}
