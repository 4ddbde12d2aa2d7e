/*
 * Holds the analytic cost-centre split for an accounting source as two master/detail lists, one
 * for ordinary heads and one for expense heads, and keeps each head's total, split amount and
 * deviation in step with its rows. Every per-head method picks the list by the head's TipoSpesa:
 * Nessuna selects MovimentiAnaliticiCollegati, and any other value selects
 * MovimentiAnaliticiCollegatiSpese. AggiornaMovimento loads a head's amount from Parametri, aligns
 * its sign and appends rows built from a distribution model. The recalculation methods then
 * convert between row amounts and percentages. CancellaRigeneraMovimenti rebuilds the lists from
 * Parametri while queuing stored head ids for deletion, and OnIsValid checks codes and 100%
 * coverage.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class MovimentiAnaliticiCDCEntity : AbstractModalEntity
    {
        /// <summary>
        /// The deletion list is created here so that CancellaRigeneraMovimenti can append to it
        /// straight away.
        /// </summary>
        public MovimentiAnaliticiCDCEntity()
        {
            IdMovCdcDaCancellare = new List<int>();
        }

        /// <summary>
        /// Backing field for heads whose TipoSpesa is Nessuna, with their rows held in Slave.
        /// </summary>
        private ObservableList1N<TestaMovimentoAnaliticoCdcCollegatoEntity, RigaMovimentoAnaliticoCdcCollegatoEntity> mMovimentiAnaliticiCollegati;
        [DataMember]
        public ObservableList1N<TestaMovimentoAnaliticoCdcCollegatoEntity, RigaMovimentoAnaliticoCdcCollegatoEntity> MovimentiAnaliticiCollegati
        {
            get
            {
                return mMovimentiAnaliticiCollegati;
            }

            set
            {
                // Raises the changing event before the assignment and the changed event after it,
                // and raises neither when the same value is assigned again.
                if (mMovimentiAnaliticiCollegati != value)
                {
                    RaiseNotifyPropertyChanging("MovimentiAnaliticiCollegati");
                    mMovimentiAnaliticiCollegati = value;
                    RaiseNotifyPropertyChanged("MovimentiAnaliticiCollegati");
                }
            }
        }

        /// <summary>
        /// Backing field for heads with any TipoSpesa other than Nessuna; CancellaRigeneraMovimenti
        /// leaves it as it is when the modal comes from prima nota.
        /// </summary>
        private ObservableList1N<TestaMovimentoAnaliticoCdcCollegatoEntity, RigaMovimentoAnaliticoCdcCollegatoEntity> mMovimentiAnaliticiCollegatiSpese;
        [DataMember]
        public ObservableList1N<TestaMovimentoAnaliticoCdcCollegatoEntity, RigaMovimentoAnaliticoCdcCollegatoEntity> MovimentiAnaliticiCollegatiSpese
        {
            get
            {
                return mMovimentiAnaliticiCollegatiSpese;
            }

            set
            {
                if (mMovimentiAnaliticiCollegatiSpese != value)
                {
                    RaiseNotifyPropertyChanging("MovimentiAnaliticiCollegatiSpese");
                    mMovimentiAnaliticiCollegatiSpese = value;
                    RaiseNotifyPropertyChanged("MovimentiAnaliticiCollegatiSpese");
                }
            }
        }

        private bool mAbilitaGestioneDateValidita;
        [DataMember]
        public bool AbilitaGestioneDateValidita
        {
            get { return mAbilitaGestioneDateValidita; }
            set
            {
                if (mAbilitaGestioneDateValidita != value)
                {
                    RaiseNotifyPropertyChanging("AbilitaGestioneDateValidita");
                    mAbilitaGestioneDateValidita = value;
                    RaiseNotifyPropertyChanged("AbilitaGestioneDateValidita");
                }
            }
        }
        /// <summary>
        /// Supplies the default amounts per head, the accounting causal, the account information
        /// and the generators that rebuild both lists.
        /// </summary>
        [DataMember]
        public ParametriMovimentiAnaliticiCDCEntity Parametri { get; set; }

        /// <summary>
        /// Ids of stored heads (IdMovCDC greater than zero) discarded by CancellaRigeneraMovimenti;
        /// entries are only appended here.
        /// </summary>
        [DataMember]
        public List<int> IdMovCdcDaCancellare { get; set; }

        [DataMember]
        public bool GestisciLineaProdotto { get; set; }

        [DataMember]
        public bool GestisciUnitaBusiness { get; set; }

        /// <summary>
        /// Adds at most one error of each kind (missing cost centre, missing analytic account,
        /// split not totalling 100%), however many heads fail, and stops scanning once all three
        /// have been reported.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
            bool checkCentroCosto = false;
            bool checkContoAnalitico = false;
            bool checkPercentuali = false;

            // Union yields each distinct head once, even if it appears in both lists.
            foreach (TestaMovimentoAnaliticoCdcCollegatoEntity testa in MovimentiAnaliticiCollegati.Master.Union(MovimentiAnaliticiCollegatiSpese.Master))
            {
                if (checkCentroCosto && checkContoAnalitico && checkPercentuali)
                {
                    break;
                }
                // A head with neither a distribution model nor a split type is not split, so its
                // rows are not checked.
                if (string.IsNullOrWhiteSpace(testa.CodiceModelloRiparto) && testa.TipoRipartizione == TipoRipartoAnalitico.Nessuno)
                {
                    continue;
                }

                // Rows are matched to this head by IdRelation, leaving out rows marked Deleted.
                IEnumerable<RigaMovimentoAnaliticoCdcCollegatoEntity> righe = GetRigheMovimento(testa);
                if (!checkCentroCosto && righe.Count(r => string.IsNullOrWhiteSpace(r.CodiceCDC)) > 0)
                {
                    messageList.Add(new MessageItem("Esistono righe per le quali non è stato definito il Centro di Costo", -1, MessageType.Error));
                    checkCentroCosto = true;
                }
                if (!checkContoAnalitico && righe.Count(r => string.IsNullOrWhiteSpace(r.ContoAnalitico)) > 0)
                {
                    messageList.Add(new MessageItem("Esistono righe per le quali non è stato definito il Conto Analitico", -1, MessageType.Error));
                    checkContoAnalitico = true;
                }
                // The sum is rounded to two decimals before the comparison, so 33.33 + 33.33 +
                // 33.34 passes while three rows of 33.33 (99.99) fail; a head with no rows sums to
                // 0 and fails.
                if (!checkPercentuali && Math.Round(righe.Sum(r => r.Percentuale), 2, MidpointRounding.AwayFromZero) != 100m)
                {
                    messageList.Add(new MessageItem("Tutti i movimenti devono essere ripartiti al 100%", -1, MessageType.Error));
                    checkPercentuali = true;
                }
            }
        }

        /// <summary>
        /// Turns each row's percentage into a share of the head's MovimentoVB: with MovimentoVB
        /// 1000 and Percentuale 25 the row gets 250. Costo heads write CostoVB, and any other split
        /// type writes RicavoVB, leaving the other field unchanged.
        /// </summary>
        public void RicalcolaImportiRigheMovimento(TestaMovimentoAnaliticoCdcCollegatoEntity testa)
        {
            ObservableList<RigaMovimentoAnaliticoCdcCollegatoEntity> righe = null;
            if (testa.TipoSpesa == TipoSpesa.Nessuna)
            {
                righe = MovimentiAnaliticiCollegati.Slave;
            }
            else
            {
                righe = MovimentiAnaliticiCollegatiSpese.Slave;
            }

            foreach (RigaMovimentoAnaliticoCdcCollegatoEntity riga in righe)
            {
                if (testa.TipoRipartizione == TipoRipartoAnalitico.Costo)
                {
                    riga.CostoVB = testa.MovimentoVB * riga.Percentuale / 100;
                }
                else
                {
                    riga.RicavoVB = testa.MovimentoVB * riga.Percentuale / 100;
                }
            }
        }

        /// <summary>
        /// MovimentoVB becomes the sum of CostoVB plus RicavoVB over the rows, and ScostamentoVB is
        /// the unsplit remainder: TotaleImportoVB 1000 with rows 600 and 300 gives MovimentoVB 900
        /// and ScostamentoVB 100.
        /// </summary>
        public void CalcolaTotaliMovimento(TestaMovimentoAnaliticoCdcCollegatoEntity testa)
        {
            ObservableList<RigaMovimentoAnaliticoCdcCollegatoEntity> righe = null;
            if (testa.TipoSpesa == TipoSpesa.Nessuna)
            {
                righe = MovimentiAnaliticiCollegati.Slave;
            }
            else
            {
                righe = MovimentiAnaliticiCollegatiSpese.Slave;
            }
            testa.MovimentoVB = righe.Sum(r => r.CostoVB + r.RicavoVB);
            testa.ScostamentoVB = testa.TotaleImportoVB - testa.MovimentoVB;
        }

        /// <summary>
        /// Derives percentages from row amounts relative to the head's MovimentoVB, rounding each
        /// to two decimals away from zero. The last row takes whatever is left of 100.
        /// </summary>
        public void RicalcolaPercentualiRighe(TestaMovimentoAnaliticoCdcCollegatoEntity testa)
        {
            ObservableList<RigaMovimentoAnaliticoCdcCollegatoEntity> righe = null;
            if (testa.TipoSpesa == TipoSpesa.Nessuna)
            {
                righe = MovimentiAnaliticiCollegati.Slave;
            }
            else
            {
                righe = MovimentiAnaliticiCollegatiSpese.Slave;
            }

            int countRighe = righe.Count();
            // An empty list, all-zero rows or a zero head movement leaves the percentages untouched.
            // With no rows this also keeps ElementAt(-1) from being reached.
            if (righe.Sum(r => r.CostoVB + r.RicavoVB) == 0 || testa.MovimentoVB == 0)
            {
                return;
            }

            decimal restanti = 100m;
            RigaMovimentoAnaliticoCdcCollegatoEntity riga = null;
            // Every row but the last is rounded: three equal rows of a 100 movement give 33.33 and
            // 33.33, leaving restanti at 33.34.
            for (int i = 0; i < countRighe - 1; i++)
            {
                riga = righe.ElementAt(i);
                riga.Percentuale = Math.Round(100 * (riga.CostoVB + riga.RicavoVB) / testa.MovimentoVB, 2, MidpointRounding.AwayFromZero);
                restanti -= riga.Percentuale;
            }
            // When any row is zero, the last row keeps the percentage it already had.
            if(righe.FirstOrDefault(r => r.CostoVB + r.RicavoVB == 0) == null)
            {
                // Se ci sono righe a valore zero non devo aggiustare l'ultima percentuale altrimenti son tutte a zero...
                riga = righe.ElementAt(countRighe -1);
                riga.Percentuale = restanti;
            }
        }

        /// <summary>
        /// Ids are collected before each list is replaced, because the old heads can no longer be
        /// reached after the assignment.
        /// </summary>
        public void CancellaRigeneraMovimenti()
        {

            IdMovCdcDaCancellare.AddRange(MovimentiAnaliticiCollegati.Master
                                                                     .Where(t => t.IdMovCDC > 0)
                                                                     .Select(r => r.IdMovCDC));
            MovimentiAnaliticiCollegati = Parametri.GeneraMovimentiAnalitici(false);

            // From prima nota only the ordinary list is rebuilt, and no expense ids are queued.
            if (!Parametri.ModaleDaPrimaNota)
            {
                IdMovCdcDaCancellare.AddRange(MovimentiAnaliticiCollegatiSpese.Master
                                                                     .Where(t => t.IdMovCDC > 0)
                                                                     .Select(r => r.IdMovCDC));
                MovimentiAnaliticiCollegatiSpese = Parametri.GeneraMovimentiAnaliticiSpese(false);
            }
        }

        /// <summary>
        /// Empties only the rows of the list matching the head's TipoSpesa; heads and the deletion
        /// list are untouched.
        /// </summary>
        public void CancellaRigheMovimento(TestaMovimentoAnaliticoCdcCollegatoEntity currentTesta)
        {
            if (currentTesta.TipoSpesa == TipoSpesa.Nessuna)
            {
                MovimentiAnaliticiCollegati.Slave.Clear();
            }
            else
            {
                MovimentiAnaliticiCollegatiSpese.Slave.Clear();
            }
        }

        /// <summary>
        /// Reloads a head's TotaleImportoVB from its defaults and aligns the sign of MovimentoVB
        /// with it. It appends model rows when a model is given, then recomputes MovimentoVB and
        /// ScostamentoVB from the rows of that list.
        /// </summary>
        public void AggiornaMovimento(TestaMovimentoAnaliticoCdcCollegatoEntity testa, ModelloDiRiparto modelloDiRiparto)
        {
            // The sign is taken before TotaleImportoVB is overwritten, so it reflects the head's
            // previous total.
            Segno segnoOrigineDati = testa.TotaleImportoVB < 0 ? Segno.Negativo : Segno.Positivo;
            ParametriDefaultRigaPerCDC parametriDefaultRigaPerCDC = new ParametriDefaultRigaPerCDC();

            // Prima nota heads match on IdRigaContabile, ordinary heads on their first IdRigheDoc,
            // and expense heads on TipoSpesa. First throws InvalidOperationException when nothing
            // matches or when IdRigheDoc is empty.
            if (Parametri.ModaleDaPrimaNota)
            {
                parametriDefaultRigaPerCDC = Parametri.DefaultRighe.Where(r => r.IdRiga == testa.IdRigaContabile).First();
            }
            else if (testa.TipoSpesa == TipoSpesa.Nessuna)
            {
                parametriDefaultRigaPerCDC = Parametri.DefaultRighe.Where(r => r.IdRigheDoc.Contains(testa.IdRigheDoc.First())).First();
            }
            else
            {
                parametriDefaultRigaPerCDC = Parametri.DefaultRigheSpese.Where(r => r.TipoSpesa == testa.TipoSpesa).First();

            }

            testa.TotaleImportoVB = parametriDefaultRigaPerCDC.Importo;
            if (testa.TipoRipartizione != TipoRipartoAnalitico.Nessuno)
            {
                // A head with no split amount yet starts from the full total, taken before the
                // total's sign is adjusted.
                if (testa.MovimentoVB == 0)
                {
                    testa.MovimentoVB = testa.TotaleImportoVB;
                }
                // When CausaleContabile is null, the adjustment uses TipoRegistro.Nessuno and a
                // positive IVA sign.
                testa.TotaleImportoVB = UtilityGestionale.AggiustaSegnoImporto(parametriDefaultRigaPerCDC.SezioneBilancio, testa.TotaleImportoVB, parametriDefaultRigaPerCDC.Saldo,
                                                                           Parametri.CausaleContabile?.TipoRegistro ?? TipoRegistro.Nessuno,
                                                                           Parametri.CausaleContabile?.SegnoIVA ?? Segno.Positivo,
                                                                           testa.TipoRipartizione);
            }
            Segno segnoTarget = testa.TotaleImportoVB < 0 ? Segno.Negativo : Segno.Positivo;
            // A previous total of −500 and an adjusted total of 500 flip MovimentoVB from −500 to
            // 500, keeping the split on the same side as the total.
            if (segnoOrigineDati != segnoTarget)
            {
                testa.MovimentoVB *= -1;
            }

            // Generated rows are appended, and existing rows stay in the sum below; to replace a
            // split rather than add to it, clear the rows first with CancellaRigheMovimento.
            if (modelloDiRiparto != null)
            {
                if (testa.TipoSpesa == TipoSpesa.Nessuna)
                {
                    foreach (RigaMovimentoAnaliticoCdcCollegatoEntity riga in GeneraRigheMovimento(testa, modelloDiRiparto, Parametri))
                    {
                        MovimentiAnaliticiCollegati.Slave.Add(riga);
                    }
                }
                else
                {
                    foreach (RigaMovimentoAnaliticoCdcCollegatoEntity riga in GeneraRigheMovimento(testa, modelloDiRiparto, Parametri))
                    {
                        MovimentiAnaliticiCollegatiSpese.Slave.Add(riga);
                    }
                }
            }
            // The MovimentoVB set above only sizes the generated rows; the final value comes from
            // all rows in the list.
            if (testa.TipoSpesa == TipoSpesa.Nessuna)
            {
                testa.MovimentoVB = MovimentiAnaliticiCollegati.Slave.Sum(r => r.CostoVB + r.RicavoVB);
            }
            else
            {
                testa.MovimentoVB = MovimentiAnaliticiCollegatiSpese.Slave.Sum(r => r.CostoVB + r.RicavoVB);
            }
            testa.ScostamentoVB = testa.TotaleImportoVB - testa.MovimentoVB;
        }

        /// <summary>
        /// Builds one row per model row, numbered from 1 in both IdRiga and NumeroRiga and linked
        /// to the head through IdRelation and IdMovCDC. The model percentage is applied to
        /// MovimentoVB, so MovimentoVB 200 with PercRiparto 30 gives 60.
        /// </summary>
        private List<RigaMovimentoAnaliticoCdcCollegatoEntity> GeneraRigheMovimento(TestaMovimentoAnaliticoCdcCollegatoEntity testa, ModelloDiRiparto modelloDiRiparto, ParametriMovimentiAnaliticiCDCEntity parametri)
        {
            List<RigaMovimentoAnaliticoCdcCollegatoEntity> lstRighe = new List<RigaMovimentoAnaliticoCdcCollegatoEntity>();
            int numRiga = 1;
            foreach (RigaModelloDiRiparto rigaModelloDiRiparto in modelloDiRiparto.RigheModelloDiRiparto)
            {
                RigaMovimentoAnaliticoCdcCollegatoEntity riga = new RigaMovimentoAnaliticoCdcCollegatoEntity();
                riga.IdRelation = testa.IdRelation;
                riga.IdMovCDC = testa.IdMovCDC;
                riga.IdRiga = numRiga;
                riga.NumeroRiga = numRiga;

                riga.CodiceCDC = rigaModelloDiRiparto.CodCDC;
                riga.CodSottoCdc = rigaModelloDiRiparto.CodSottoCdc;
                riga.ContoAnalitico = rigaModelloDiRiparto.CodContoAnalitico;
                riga.DescrizioneContoAnalitico = rigaModelloDiRiparto.DescrizioneContoAnalitico;
                riga.Percentuale = rigaModelloDiRiparto.PercRiparto;
                // Uses the head's ledger account as the analytic account only if the model left it
                // blank, the plan is Sincronizza_trasparente, forcing is on and the account is
                // flagged for analytic cost centres. ContiInformazioni is read only after the
                // first three tests pass.
                if (string.IsNullOrWhiteSpace(riga.ContoAnalitico) &&
                    parametri.TipoPianoContiAnalitica == TipoContoAnalitico.Sincronizza_trasparente &&
                    parametri.ForzaContoAnaliticoSeNonValorizzatoCdc &&
                    parametri.ContiInformazioni[testa.CodContoContabile].IsContoAnaliticoCDC)
                {
                    riga.ContoAnalitico = testa.CodContoContabile;
                    riga.DescrizioneContoAnalitico = parametri.ContiInformazioni[testa.CodContoContabile].Descrizione;
                }

                // With split type Nessuno neither amount is set, so such rows add nothing to
                // MovimentoVB.
                switch (testa.TipoRipartizione)
                {
                    case TipoRipartoAnalitico.Costo:
                        riga.CostoVB = testa.MovimentoVB * rigaModelloDiRiparto.PercRiparto / 100;
                        break;
                    case TipoRipartoAnalitico.Ricavo:
                        riga.RicavoVB = testa.MovimentoVB * rigaModelloDiRiparto.PercRiparto / 100;
                        break;
                }
                lstRighe.Add(riga);
                numRiga++;
            }

            return lstRighe;
        }
        /// <summary>
        /// ToList runs the filter once, so the separate Count and Sum calls in OnIsValid each
        /// enumerate a ready list.
        /// </summary>
        private IEnumerable<RigaMovimentoAnaliticoCdcCollegatoEntity> GetRigheMovimento(TestaMovimentoAnaliticoCdcCollegatoEntity testa)
        {
            if (testa.TipoSpesa == TipoSpesa.Nessuna)
            {
                return MovimentiAnaliticiCollegati.UnfilteredSlave
                                                  .Where(r => r.State != EntityState.Deleted &&
                                                              r.IdRelation == testa.IdRelation).ToList();
            }
            else
            {
                return MovimentiAnaliticiCollegatiSpese.UnfilteredSlave
                                                  .Where(r => r.State != EntityState.Deleted &&
                                                              r.IdRelation == testa.IdRelation).ToList();
            }

        }

    }
}
