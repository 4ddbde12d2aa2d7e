/*
 * Sets the editing state of this document card's controls from the entity's fields, and opens
 * modal dialogs whose results are written back into Entity. The controls are the IVA sezionale
 * view, the warehouse causali and deposits, the bill-of-materials explosion actions and the
 * analytic fields. The dialogs cover serial-number assignment, fixing recalculation, note
 * association and analytic movements. Every method reads the shared Entity, and most call
 * ClientCommand.ShowModal and leave Entity unchanged when the dialog returns null. The fixing path
 * runs CalcolaFixing, then OnDataChanged_Fixing, so the exchange entity and the rows are refreshed
 * together.
 */
#region USING DIRECTIVES

using Pellarex.Analitica;
using Pellarex.Common;
using Pellarex.Contabilita;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

#endregion USING DIRECTIVES

namespace Pellarex.Operativi
{
    public partial class DocumentoOperativoManager : UIManagerBase
    {
        #region Metodi

        /// <summary>
        /// Picks the view that feeds the SezionaleIva lookup, and the order of the checks matters.
        /// A provisional document always gets the provisional view, even if it is also an effective
        /// accounting document. An effective accounting document that is not provisional gets the
        /// accounting view. Any other document falls back to IVA views chosen by family and
        /// register.
        /// </summary>
        protected virtual void ImpostaViewNameSezionale()
        {
            if (Entity.Provvisoria)
            {
                SezionaleIva.ViewName = "SezionaliContabiliProvv";
                return;
            }

            if (Entity.TipoRegistro == TipoRegistro.Effettivo && Entity.DocumentoContabile)
            {
                SezionaleIva.ViewName = "SezionaliContabili";
                return;
            }

            // Finanziario and VersamentoInSospesoContoProforma families use the sales-side views,
            // split by Corrispettivi register. Every other family gets the purchase view.
            if (Entity.TipoFamiglia == TipoFamigliaDocumento.Finanziario || Entity.TipoFamiglia == TipoFamigliaDocumento.VersamentoInSospesoContoProforma)
            {
                if (Entity.TipoRegistro == TipoRegistro.Corrispettivi)
                {
                    SezionaleIva.ViewName = "SezionaliIvaCorrispettivi";
                }
                else
                {
                    SezionaleIva.ViewName = "SezionaliIvaAttivi";
                }
            }
            else
            {
                SezionaleIva.ViewName = "SezionaliIvaPassivi";
            }
        }

        /// <summary>
        /// The first causale/deposit pair is editable only on accompanying documents, and the
        /// second pair gets its own rule.
        /// </summary>
        protected void AbilitaCausaliDepositi()
        {
            CodCausale.IsReadOnly = !Entity.Accompagnatoria;
            CodDep.IsReadOnly = !Entity.Accompagnatoria;
            AbilitaCausaliDepositi2();
            ImpostaVisibilitaColonneMagazzinoSulleRighe();
            // This runs after ImpostaVisibilitaColonneMagazzinoSulleRighe, so the visibility of
            // the Deposito1 column is decided here by Accompagnatoria alone.
            if (Entity.Accompagnatoria)
            {
                RigheDocumento.HiddenColumns.Remove("Deposito1");
            }
            else
            {
                RigheDocumento.HiddenColumns.Add("Deposito1");
            }
        }

        private void AbilitaCausaliDepositi2()
        {
            // The second causale and deposit need a warehouse causale whose movement goes from
            // deposit to deposit. The blank-code check comes first, so CausaleMagazzinoEDI is read
            // only when a causale code is set.
            CodCausale2.IsReadOnly = string.IsNullOrWhiteSpace(Entity.CausaleMagazzino) || !Entity.CausaleMagazzinoEDI.MovimentoDaDepositoADeposito;
            CodDep2.IsReadOnly = string.IsNullOrWhiteSpace(Entity.CausaleMagazzino) || !Entity.CausaleMagazzinoEDI.MovimentoDaDepositoADeposito;
        }

        /// <summary>
        /// Returns false when the card is in the None state. Otherwise it returns true for a null
        /// row, for a row with no article, or for a kit that has no expanded children yet. For
        /// example, a kit row with IdRiga 5 and one non-note row whose RigaCollegata is 5 gives
        /// false, because it is already expanded. Note rows linked to it do not count as children.
        /// </summary>
        protected virtual bool AbilitaEsplosioneDistintaBaseKit(RigaDocumentoOperativo riga)
        {
            if (Entity.EntityState == CardEntityState.None)
            {
                return false;
            }
            else
            {
                if (riga != null)
                {
                    List<RigaDocumentoOperativo> listaFigliEspansi = Entity.GetRigheDocumento<RigaDocumentoOperativo>().Where(a => a.RigaCollegata == riga.IdRiga && a.TipoRiga != TipoRigaDocumento.Nota).ToList();
                    return (riga.IsDistintaBase && riga.TipoDistinta == TipoDistintaBase.DistintaBaseKit && listaFigliEspansi.Count == 0) || string.IsNullOrWhiteSpace(riga.Articolo);
                }
                else
                {
                    return true;
                }
            }
        }
        /// <summary>
        /// Same rule as the kit check, but for bundle bills of materials.
        /// </summary>
        protected virtual bool AbilitaEsplosioneDistintaBaseBundle(RigaDocumentoOperativo riga)
        {
            if (Entity.EntityState == CardEntityState.None)
            {
                return false;
            }
            else
            {
                if (riga != null)
                {
                    List<RigaDocumentoOperativo> listaFigliEspansi = Entity.GetRigheDocumento<RigaDocumentoOperativo>().Where(a => a.RigaCollegata == riga.IdRiga && a.TipoRiga != TipoRigaDocumento.Nota).ToList();
                    return (riga.IsDistintaBase && riga.TipoDistinta == TipoDistintaBase.DistintaBaseBundle && listaFigliEspansi.Count == 0) || string.IsNullOrWhiteSpace(riga.Articolo);

                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// Applies to any bill-of-materials row that has an article and no expanded non-note
        /// children, whatever its type. It returns false in the None state, for a null row and for
        /// a blank article.
        /// </summary>
        protected virtual bool AbilitaEsplosioneDistintaBaseCtrlE(RigaDocumentoOperativo riga)
        {
            if (Entity.EntityState != CardEntityState.None)
            {
                if (riga != null && !string.IsNullOrWhiteSpace(riga.Articolo))
                {
                    List<RigaDocumentoOperativo> listaFigliEspansi = Entity.GetRigheDocumento<RigaDocumentoOperativo>().Where(a => a.RigaCollegata == riga.IdRiga && a.TipoRiga != TipoRigaDocumento.Nota).ToList();
                    if ((riga.IsDistintaBase && listaFigliEspansi.Count == 0) || string.IsNullOrWhiteSpace(riga.Articolo))
                    {
                        if (riga.IsDistintaBase)
                        {
                            // Kit and bundle bills are still refused on Os documents. Every other
                            // bill type passes on any document type.
                            if (riga.TipoDistinta == TipoDistintaBase.DistintaBaseKit || riga.TipoDistinta == TipoDistintaBase.DistintaBaseBundle)
                            {
                                return Entity.TipoDocumento != TipologiaDocumento.Os;
                            }
                        }

                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Prepares the rows that need a serial number, shows the AttribuzioneMatricole dialog, and
        /// copies the returned serial data back onto the entity's movement details.
        /// </summary>
        protected virtual void AttribuisciMatricole()
        {
            AttribuzioneMatricoleParamEntity paramEntity = new AttribuzioneMatricoleParamEntity();

            List<RigaDocumentoOperativo> righeGestioneMatricole = Entity.GetRigheDocumento<RigaDocumentoOperativo>().Where(a =>a.GestitoMatricole).ToList();
            foreach (RigaDocumentoOperativo rigaDocumentoGestiteMatricole in righeGestioneMatricole)
            {
                // Only the first movement detail of each serial-managed row is checked for the
                // fictitious flag. When it is fictitious, every movement and evasion detail with
                // that IdRiga is removed, so the dialog sees only real details.
                RigaDettaglioMovimentazioneBase rigaDettaglioMovimentazioneBaseAssociato = Entity.DettagliMovimentazione.Where(a => a.IdRiga == rigaDocumentoGestiteMatricole.IdRiga).FirstOrDefault();
                if (rigaDettaglioMovimentazioneBaseAssociato != null)
                {
                    if (rigaDettaglioMovimentazioneBaseAssociato.IsDettaglioFittizio)
                    {
                        Entity.DettagliMovimentazione.RemoveAll(a => a.IdRiga == rigaDocumentoGestiteMatricole.IdRiga);
                        Entity.DettaglioEvasione.RemoveAll(b => b.IdRiga == rigaDocumentoGestiteMatricole.IdRiga);
                    }
                }
            }

            // Both lists are taken after the removal and keep only details whose serial management
            // is set to Si.
            List<RigaDettaglioMovimentazioneBase> listaDettagliMovimentazione = Entity.DettagliMovimentazione.Where(a => a.GestioneMatricola == DitteMagazzinoGestioneMatricole.Si).ToList();
            List<RigaDettaglioEvasioneCommon> listaDettaglioEvasione = Entity.DettaglioEvasione.Where(a => a.GestioneMatricola == DitteMagazzinoGestioneMatricole.Si).ToList();

            //DTS2014050903048 - L'elenco delle righe assegnate viene cercato tramite l'idriga, non più tramite il suo riferimento logico
            List<RigaAttribuzioneMatricole> righeDettagliateSenzaMatricola = righeGestioneMatricole.Join(listaDettagliMovimentazione, a => a.IdRiga, b => b.IdRiga, (a, b) => new  RigaAttribuzioneMatricole() { IdRigaDettaglioMovimentazione = b.IdRiga, IdArticoloDocumento = a.Articolo, ProgressivoRigaDettaglioEvasione = string.Empty, RigaDettaglioMovimentazione = b, Articolo = a.Articolo  }).ToList()
                .Join(listaDettaglioEvasione, a => a.IdRigaDettaglioMovimentazione, b => b.IdRigaDettaglioMovimentazione, (a, b) => new RigaAttribuzioneMatricole() { IdRigaDettaglioMovimentazione = b.IdRigaDettaglioMovimentazione, IdArticoloDocumento = a.IdArticoloDocumento, ProgressivoRigaDettaglioEvasione = b.ProgressivoRiga, RigaDettaglioMovimentazione = a.RigaDettaglioMovimentazione, Articolo = a.Articolo }).ToList();

            paramEntity.RigheDettagliateSenzaMatricola = righeDettagliateSenzaMatricola;
            // The dialog gets the whole live DettagliMovimentazione list, plus both dates of the
            // document.
            paramEntity.DettagliMovimentazione = Entity.DettagliMovimentazione;
            paramEntity.DataRegistrazione = Entity.DataRegistrazione;
            paramEntity.DataDocumento = Entity.DataDocumento;
            ResultEntity result = ClientCommand.ShowModal<ResultEntity>("AttribuzioneMatricole", null, null, paramEntity);

            if (result != null)
            {
                //DTS2014060301204 - Si aggiorna il numero della matricola
                foreach (RigaDettaglioMovimentazioneBase rigaDettaglioMovimentazione in result.Data.Get<List<RigaDettaglioMovimentazioneBase>>("RigheDettagliMovimentazioneAggiornati"))
                {
                    // Every local detail that shares the returned IdRiga gets the same serial,
                    // external serial, year and import flag. If two details have IdRiga 7, both
                    // take the values of each returned row with IdRiga 7, and the last one wins.
                    foreach (RigaDettaglioMovimentazioneBase rigaDettaglioMovimentazioneBase in Entity.DettagliMovimentazione.Where(a => a.IdRiga == rigaDettaglioMovimentazione.IdRiga).ToList())
                    {
                        if (rigaDettaglioMovimentazioneBase != null)
                        {
                            rigaDettaglioMovimentazioneBase.IdMatricola = rigaDettaglioMovimentazione.IdMatricola;
                            rigaDettaglioMovimentazioneBase.Matricola = rigaDettaglioMovimentazione.Matricola;
                            rigaDettaglioMovimentazioneBase.MatricolaEsterna = rigaDettaglioMovimentazione.MatricolaEsterna;
                            rigaDettaglioMovimentazioneBase.Anno = rigaDettaglioMovimentazione.Anno;
                            rigaDettaglioMovimentazioneBase.DettaglioFittizioDaImportazione = rigaDettaglioMovimentazione.DettaglioFittizioDaImportazione;
                        }
                    }
                }
            }
        }

        #endregion Metodi

        /// <summary>
        /// Pushes the new fixing into the exchange entity when one is present, then recalculates
        /// the rows so their amounts use it.
        /// </summary>
        private void OnDataChanged_Fixing()
        {
            if (Entity.CambioDocumentoEDI != null)
            {
                Entity.CambioDocumentoEDI.SetFixing(Entity.Fixing);
            }

            Entity.RicalcolaRighe();
        }

        /// <summary>
        /// The fixing recalculation action is allowed only while the card is being added or edited,
        /// and only when the document currency differs from the user's base currency.
        /// </summary>
        private bool OnAllowAction_RicalcolaFixing()
        {
            return (Entity.EntityState == CardEntityState.Modified || Entity.EntityState == CardEntityState.Added)
                    && Entity.Divisa != Pellarex.Common.CurrentUserContext.DivisaBase(UserContext.Current);
        }

        /// <summary>
        /// In base currency there is nothing to recalculate, so no dialog opens. The dialog gets
        /// the current fixing and the date chosen by GetDataCambio.
        /// </summary>
        private void CalcolaFixing()
        {
            if (Entity.Divisa != Pellarex.Common.CurrentUserContext.DivisaBase(UserContext.Current))
            {
                DatiFixingParamEntity paramEntity = new DatiFixingParamEntity()
                                                    {
                                                        Divisa = Entity.Divisa,
                                                        DataFixing = GetDataCambio(),
                                                        FixingDocumento = Entity.Fixing,
                                                        ControlloPropagazione = true
                                                    };

                DatiFixingResultEntity resultEntity = ClientCommand.ShowModal<DatiFixingResultEntity>("RicalcolaFixing",null, null, paramEntity);
                // The result is applied only when the fixing actually changed.
                // OnDataChanged_Fixing is called explicitly here, so assigning Entity.Fixing alone
                // does not refresh the exchange entity or the rows on this path.
                if (resultEntity != null && Entity.Fixing != resultEntity.NuovoFixing)
                {
                    Entity.Fixing = resultEntity.NuovoFixing;
                    OnDataChanged_Fixing();
                }
            }
        }

        /// <summary>
        /// Uses the document date when the company accounting parameters ask for it and the
        /// document date is not a null date. In every other case the registration date is used.
        /// </summary>
        protected DateTime GetDataCambio()
        {
            return Pellarex.Common.AlbeTorCommon.GetParametriAziendaContabili(mServerCommand.AlbeTor).DataCambioDaDataDocumento && !DBHelper.IsNullDate(Entity.DataDocumento) ? Entity.DataDocumento : Entity.DataRegistrazione;
        }

        private void IdBancaDitta_BrowserFilter(BrowserFilterArg arg)
        {
            // With validity dates enabled, the bank browser shows only banks whose end of validity
            // is on or after the application date, or is null. ForceWherePattern joins the two
            // named parameters with OR, so either condition admits a bank.
            if (Entity.Impostazioni.AbilitaGestioneDateValidita)
            {
                arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla)";
                arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "STDBancheDitta", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDBancheDitta", DataType.Date, Operator.Equal, null));
            }
        }

        /// <summary>
        /// Lets the user choose which note rows are linked to the current row. Notes already linked
        /// to it start selected, and notes linked to no row (RigaCollegata 0) start unselected.
        /// </summary>
        private void VisualizzaAssociazioneNote()
        {
            var rigaCorrente = RigheDocumento.CurrentItem as RigaDocumentoOperativo;

            var paramEntity = mServerCommand.GetEntity<AssociazioneNoteEntity>("AssociazioneNote");
            // Both queries are deferred. listaRigheNote is enumerated again after the dialog
            // closes, and at that point it still finds the notes linked before the dialog opened.
            var listaRigheNote = Entity.GetRigheDocumento<RigaDocumentoOperativo>().Where(a => a.RigaCollegata == rigaCorrente.IdRiga && a.TipoRiga == TipoRigaDocumento.Nota);
            var listaRigheArticoli = Entity.GetRigheDocumento<RigaDocumentoOperativo>().Where(a => a.TipoRiga == TipoRigaDocumento.Nota && a.RigaCollegata == 0);
            ObservableList<RigaAssociazioneNote> righeAssociazioneElementi = new ObservableList<RigaAssociazioneNote>();
            foreach (var item in listaRigheNote)
            {
                righeAssociazioneElementi.Add(new RigaAssociazioneNote()
                {
                    IdRigaDocumento = item.IdRiga,
                    TipoRiga = item.TipoRiga,
                    IsSelected = TempTableColumnIsSelected.Selected,
                    Descrizione = item.Descrizione
                });
            }
            foreach (var item in listaRigheArticoli)
            {
                righeAssociazioneElementi.Add(new RigaAssociazioneNote()
                {
                    IdRigaDocumento = item.IdRiga,
                    TipoRiga = item.TipoRiga,
                    IsSelected = TempTableColumnIsSelected.Unselected,
                    Descrizione = item.Descrizione
                });
            }
            paramEntity.Prodotto = rigaCorrente.Articolo;
            paramEntity.Descrizione = rigaCorrente.Descrizione;
            paramEntity.TipoRiga = rigaCorrente.TipoRiga;
            paramEntity.RigheAssociazioneElementi = righeAssociazioneElementi;
            string modalName = "AssociazioneNote";
            // A service row without an article opens a different dialog over the same parameters.
            // The last argument is true when the card is in the None state.
            if (rigaCorrente.TipoRiga == TipoRigaDocumento.Servizio && string.IsNullOrWhiteSpace(rigaCorrente.Articolo))
            {
                modalName = "AssociazioneNoteServiziNonCensiti";
            }
            List<RigaAssociazioneNote> righeAssociazione = ClientCommand.ShowModal<List<RigaAssociazioneNote>>(modalName, paramEntity, Entity.EntityState == CardEntityState.None);


            if (righeAssociazione != null)
            {
                // When a selection comes back, every note that was linked is first unlinked
                // (RigaCollegata 0). Only the returned rows are then linked to the current row, so
                // a note deselected in the dialog ends up free.
                foreach (var righe in listaRigheNote)
                {
                    righe.RigaCollegata = 0;
                }
                foreach (var riga in righeAssociazione)
                {
                    Entity.GetRigheDocumento<RigaDocumentoOperativo>().Where(a => a.IdRiga == riga.IdRigaDocumento).FirstOrDefault().RigaCollegata = rigaCorrente.IdRiga;
                }
            }
        }

        /// <summary>
        /// Runs the job-order settings first and the cost-centre settings second. Both read only
        /// entity fields, not each other's results.
        /// </summary>
        protected void ImpostaAbilitazioneAnalitica()
        {
            ImpostaAbilitazioneCommessa();
            ImpostaAbilitazioneCentriDiCosto();
        }

        protected void ImpostaAbilitazioneCentriDiCosto()
        {
            // Cost-centre details can be changed only when a causale is set and the analytic
            // parameters do not mark analytic accounting as following general accounting. A null
            // parameter object counts as not following.
            DettagliCdc.IsReadOnly = string.IsNullOrWhiteSpace(Entity.CodCausaleCommessa) || (Entity.Impostazioni.ParametriAziendaAnaliticaEDI != null && Entity.Impostazioni.ParametriAziendaAnaliticaEDI.ANASegueCOGE);

            // The cost centre is editable only when the details flag is on. The sub-centre also
            // needs a cost centre to be filled in.
            CentroDiCosto.IsReadOnly = !Entity.DettagliCdc;
            SottocentroDiCosto.IsReadOnly = CentroDiCosto.IsReadOnly || string.IsNullOrWhiteSpace(Entity.CentroDiCosto);
        }

        protected void ImpostaAbilitazioneCommessa()
        {
            // The job order needs a causale, and the sub-order needs a job order.
            Commessa.IsReadOnly = string.IsNullOrWhiteSpace(Entity.CodCausaleCommessa);
            Sottocommessa.IsReadOnly = string.IsNullOrWhiteSpace(Entity.Commessa);
        }

        private void ApriMovimentiAnaliticiCDC()
        {
            // The causale is loaded from CodCausaleCommessa and turned into the dialog parameters.
            // The DettagliCdc flag then picks which dialog opens and which entity setters get its
            // result.
            CausaleMovimentoAnalitico causale = AlbeTorAnalitica.GetCausaleMovimentoAnalitico(mServerCommand.AlbeTor, Entity.CodCausaleCommessa);
            ParametriMovimentiAnaliticiCDCEntity paramEntity = Entity.GeneraParametriMovimentiAnaliticiCDC(causale);

            if (Entity.DettagliCdc)
            {
                var result = ClientCommand.ShowModal<MovimentoAnaliticoCdc>("MovimentoAnaliticoCdcDettagli", null, null, paramEntity, Entity.EntityState == CardEntityState.None);

                if (result != null)
                {
                    Entity.SetMovimentoAnaliticoCdcDettagli(result);
                }
            }
            else
            {
                // Without details, the result carries two collections, linked movements and linked
                // expense movements, and each is stored through its own setter.
                var result = ClientCommand.ShowModal<MovimentiAnaliticiCdcCollegatiResult>("MovimentiAnaliticiCDC", null, null, paramEntity, Entity.EntityState == CardEntityState.None);

                if (result != null)
                {
                    Entity.SetMovimentiAnaliticiCDC(result.MovimentiAnaliticiCollegati);
                    Entity.SetMovimentiAnaliticiCDCSpese(result.MovimentiAnaliticiCollegatiSpese);
                }
            }
        }

        private void ApriMovimentoAnaliticoCom()
        {
            // Loads the causale from CodCausaleCommessa and builds the job-order dialog parameters
            // from it. The returned movement is stored on the entity only when the dialog result
            // is not null.
            CausaleMovimentoAnalitico causale = AlbeTorAnalitica.GetCausaleMovimentoAnalitico(mServerCommand.AlbeTor, Entity.CodCausaleCommessa);
            ParametriMovimentiAnaliticiComEntity paramEntity = Entity.GeneraParametriMovimentoAnaliticoCom(causale);

            MovimentoAnaliticoComCollegatoResult result = ClientCommand.ShowModal<MovimentoAnaliticoComCollegatoResult>("MovimentoAnaliticoCom", null, null, paramEntity, Entity.EntityState == CardEntityState.None);
            if (result != null)
            {
                Entity.SetMovimentoAnaliticoCom(result.MovimentoAnaliticoCom);
            }
        }
    }
}
