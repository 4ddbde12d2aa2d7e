/*
 * Holds an analytic movement (a header plus rows) being edited in a modal, with operations that
 * reshape its rows: copying one row, splitting one row across a distribution model, clearing all
 * rows, or regenerating the whole movement from Parametri. Every reshaping method works on
 * MovimentoAnaliticoCollegato, and the two split methods also flag its header as manual.
 * Validation scans the same rows for a blank CodiceCDC or ContoAnalitico.
 */
using System.Linq;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Common {
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class MovimentoAnaliticoCdcDettagliEntity : AbstractModalEntity {
       
        public MovimentoAnaliticoCdcDettagliEntity()
        {
            // Assigning through the property raises the change notifications and leaves the
            // movement non-null after construction, which OnIsValid and the split methods rely on.
            MovimentoAnaliticoCollegato = new MovimentoAnaliticoCdc();
        }

        private MovimentoAnaliticoCdc mMovimentoAnaliticoCollegato;
        [DataMember]
        public MovimentoAnaliticoCdc MovimentoAnaliticoCollegato {
            get { return mMovimentoAnaliticoCollegato; }
            set {
                if (mMovimentoAnaliticoCollegato != value) {
                    RaiseNotifyPropertyChanging("MovimentoAnaliticoCollegato");
					mMovimentoAnaliticoCollegato = value;
                    RaiseNotifyPropertyChanged("MovimentoAnaliticoCollegato");
                }
            }
        }

        /// <summary>
        /// Must be set before CancellaRigeneraMovimento is called, since that method dereferences
        /// it.
        /// </summary>
        [DataMember]
        public ParametriMovimentiAnaliticiCDCEntity Parametri { get; set; }

        [DataMember]
        public bool AbilitaGestioneDateValidita { get; set; }

        [DataMember]
        public ParametriAziendaAnalitica ParametriAziendaAnaliticaEDI { get; protected set; }

        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);

            bool mancaDefCDC = false;
            bool mancaDefContoAnalitico = false;
                       
            foreach (var c in MovimentoAnaliticoCollegato.Righe)
            {
                // Each error is reported at most once however many rows lack the value, and the
                // scan stops once both are found. Example: rows (CDC blank), (account blank),
                // (both blank) add the CDC error at the first row and the account error at the
                // second, then break at the third. An empty row list adds nothing.
                if (mancaDefCDC & mancaDefContoAnalitico) break;

                if (!mancaDefCDC && string.IsNullOrWhiteSpace(c.CodiceCDC))
                {
                    messageList.Add(new MessageItem("Esistono righe per le quali non è stato definito il Centro di Costo", -1, MessageType.Error));
                    mancaDefCDC = true;
                }

                if (!mancaDefContoAnalitico && string.IsNullOrWhiteSpace(c.ContoAnalitico))
                {
                    messageList.Add(new MessageItem("Esistono righe per le quali non è stato definito il Conto Analitico", -1, MessageType.Error));
                    mancaDefContoAnalitico = true;
                }
            }
        }

        public void SetParametriAziendaAnaliticaEDI(ParametriAziendaAnalitica parametriAziendaAnaliticaEDI)
        {
            ParametriAziendaAnaliticaEDI = parametriAziendaAnaliticaEDI;
        }

        
        public void SplitRigaMovimento(RigaMovimentoAnaliticoCdcCollegatoEntity rigaDaSplittare)
        {
            MovimentoAnaliticoCollegato.Testa.MovimentoManuale = true;

            // Max throws on an empty row list, so Righe must hold at least one row. Numbers need
            // not be contiguous: rows 1, 2, 5 give 6.
            int NumeroRigaNuovaRiga = MovimentoAnaliticoCollegato.Righe.Max(r => r.NumeroRiga) + 1;

            // The copy takes every field set below but not CostoVB or RicavoVB, which keep
            // whatever CreateRow gives; the source row stays in the list.
            var rigaNew = MovimentoAnaliticoCollegato.Righe.CreateRow();

            rigaNew.Articolo = rigaDaSplittare.Articolo;
            rigaNew.CategoriaMerceologica = rigaDaSplittare.CategoriaMerceologica;
            rigaNew.CodiceCDC = rigaDaSplittare.CodiceCDC;
            rigaNew.ContoAnalitico = rigaDaSplittare.ContoAnalitico;
            rigaNew.DescrizioneContoAnalitico = rigaDaSplittare.DescrizioneContoAnalitico;
            rigaNew.CodLineaProdotto = rigaDaSplittare.CodLineaProdotto;
            rigaNew.CodSottoCdc = rigaDaSplittare.CodSottoCdc;
            rigaNew.CodUnitaBusiness = rigaDaSplittare.CodUnitaBusiness;            
            rigaNew.CodUnitaMisura = rigaDaSplittare.CodUnitaMisura; 	
            rigaNew.Commento = rigaDaSplittare.Commento;
            rigaNew.IdMovCDC = rigaDaSplittare.IdMovCDC;
            rigaNew.LinkIdRigaPrimaNota = rigaDaSplittare.LinkIdRigaPrimaNota;
            rigaNew.LinkNrRigaPrimaNota = rigaDaSplittare.LinkNrRigaPrimaNota;
            rigaNew.NumeroRiga = NumeroRigaNuovaRiga;
            rigaNew.Ore = rigaDaSplittare.Ore;
            rigaNew.Quantita = rigaDaSplittare.Quantita;
            rigaNew.LinkIdRiga = rigaDaSplittare.LinkIdRiga;
            rigaNew.LinkNrRiga = rigaDaSplittare.LinkNrRiga;
            rigaNew.DescrizioneLinkIdRiga = rigaDaSplittare.DescrizioneLinkIdRiga;
            rigaNew.DataCompetenza = rigaDaSplittare.DataCompetenza;
            rigaNew.CostoUnitario = rigaDaSplittare.CostoUnitario;
            rigaNew.CausaleAnalitica = rigaDaSplittare.CausaleAnalitica;
            

            MovimentoAnaliticoCollegato.Righe.Add(rigaNew);
            
        }

        public void CancellaRigheMovimento()
        {
            // A new list replaces the old one rather than clearing it, so anyone holding the
            // previous list keeps its rows.
            MovimentoAnaliticoCollegato.Righe = new ObservableList<RigaMovimentoAnaliticoCdcCollegatoEntity>();
            MovimentoAnaliticoCollegato.Testa.MovimentoVB = 0.00M;
            // With no rows left the whole total becomes the deviation: a TotaleImportoVB of
            // 1200.00 gives MovimentoVB 0.00 and ScostamentoVB 1200.00.
            MovimentoAnaliticoCollegato.Testa.ScostamentoVB = MovimentoAnaliticoCollegato.Testa.TotaleImportoVB;
        }

        public void CancellaRigeneraMovimento()
        {
            // Replaces the whole movement, header included, through the setter so notifications
            // fire; edits to the previous one are discarded.
            MovimentoAnaliticoCollegato = Parametri.GeneraMovimentoAnaliticoDettagliato(false);
        }

        #region PrendoConDParametri

        public void SplittaRigheDaModelloRiparto(ModelloDiRiparto modelloRiparto
                                                , RigaMovimentoAnaliticoCdcCollegatoEntity rigaDaSplittare)
        {
            MovimentoAnaliticoCollegato.Testa.MovimentoManuale = true;

            // Computed once before the loop while rigaDaSplittare is still in the list; each new
            // row takes the next number, so with a maximum of 3 and two model rows they get 4 and
            // 5.
            int nuovoNumeroRiga = MovimentoAnaliticoCollegato.Righe.Max(r => r.NumeroRiga) + 1;

                // Cost and revenue are summed into one base to which each model row's percentage
                // is applied.
                decimal totaleRiparto = rigaDaSplittare.CostoVB + rigaDaSplittare.RicavoVB;

                foreach (var riga in modelloRiparto.RigheModelloDiRiparto)
                {
                    var rigaNew = MovimentoAnaliticoCollegato.Righe.CreateRow();

                    rigaNew.Articolo = rigaDaSplittare.Articolo;
                    rigaNew.CategoriaMerceologica = rigaDaSplittare.CategoriaMerceologica;
                    rigaNew.CodiceCDC = riga.CodCDC;
                    // A blank account on the model row falls back to the source row's account and
                    // description, while CodiceCDC and CodSottoCdc always come from the model.
                    if (!string.IsNullOrWhiteSpace(riga.CodContoAnalitico))
                    {
                        rigaNew.ContoAnalitico = riga.CodContoAnalitico;
                        rigaNew.DescrizioneContoAnalitico = riga.DescrizioneContoAnalitico;
                    }
                    else
                    {
                        rigaNew.ContoAnalitico = rigaDaSplittare.ContoAnalitico;
                        rigaNew.DescrizioneContoAnalitico = rigaDaSplittare.DescrizioneContoAnalitico;
                    }
                    rigaNew.CodLineaProdotto = rigaDaSplittare.CodLineaProdotto;
                    rigaNew.CodSottoCdc = riga.CodSottoCdc;
                    rigaNew.CodUnitaBusiness = rigaDaSplittare.CodUnitaBusiness;
                    rigaNew.CodUnitaMisura = rigaDaSplittare.CodUnitaMisura;
                    rigaNew.Commento = rigaDaSplittare.Commento;
                    rigaNew.IdMovCDC = rigaDaSplittare.IdMovCDC;
                    rigaNew.LinkIdRigaPrimaNota = rigaDaSplittare.LinkIdRigaPrimaNota;
                    rigaNew.LinkNrRigaPrimaNota = rigaDaSplittare.LinkNrRigaPrimaNota;
                    rigaNew.NumeroRiga = nuovoNumeroRiga++;
                    rigaNew.Ore = rigaDaSplittare.Ore;
                    rigaNew.Quantita = rigaDaSplittare.Quantita;
                    rigaNew.LinkIdRiga = rigaDaSplittare.LinkIdRiga;
                    rigaNew.LinkNrRiga = rigaDaSplittare.LinkNrRiga;
                    rigaNew.DescrizioneLinkIdRiga = rigaDaSplittare.DescrizioneLinkIdRiga;
                    rigaNew.DataCompetenza = rigaDaSplittare.DataCompetenza;
                    rigaNew.CostoUnitario = rigaDaSplittare.CostoUnitario;
                    rigaNew.CausaleAnalitica = rigaDaSplittare.CausaleAnalitica;
                    // Each side gets its share only if it was non-zero on the source row. Example:
                    // CostoVB 500, RicavoVB 0 and percentages 60 and 40 give costs 300 and 200 and
                    // revenues 0. The shares add back to the original only when the percentages
                    // sum to 100.
                    rigaNew.CostoVB = rigaDaSplittare.CostoVB != 0.00M ? (totaleRiparto * riga.PercRiparto) / 100.00M : 0.00M;
                    rigaNew.RicavoVB = rigaDaSplittare.RicavoVB != 0.00M ? (totaleRiparto * riga.PercRiparto) / 100.00M : 0.00M;

                    MovimentoAnaliticoCollegato.Righe.Add(rigaNew);
                }
         
                // The source row is removed after its replacements are added; with no model rows
                // it is removed and nothing replaces it.
                MovimentoAnaliticoCollegato.Righe.Remove(rigaDaSplittare);
        }
        #endregion
    }
}
