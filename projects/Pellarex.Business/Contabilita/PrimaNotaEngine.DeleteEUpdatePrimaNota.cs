/*
 * Handles the save-side bookkeeping of a journal entry in the partial PrimaNotaEngine: first
 * clearing what an earlier save of the same entry left in the database, then writing the entry's
 * dependent data again. DeletePreviousDataPrimaNota reverses balances and either deletes or
 * re-links instalments, commission instalments, Intrastat, special-taxation and parcel data, and
 * then runs four helper deletions for accruals and cost or job analytics. UpdatePrimaNota then
 * refreshes the accounting rows through a stored procedure and writes instalments, balances,
 * Intrastat, plafond, taxation, commissions, parcel and accrual data from the in-memory Entity.
 * Both methods take the same DataDB, so their writes share its connection. Smaller helpers build
 * withholding closures, regenerate opening instalments and stamp parcel or taxation ids onto
 * accounting rows.
 */
using Pellarex.Contabilita;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;
using Pellarex.Intrastat;
using Pellarex.Scadenziario;
using Pellarex.Cespiti;
using Pellarex.Anagrafiche;
using Pellarex.Agenti;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Pellarex.Analitica;
using Pellarex.Servizi;

namespace Pellarex.Contabilita
{
    public partial class PrimaNotaEngine : CardEngineBase
    {
        /// <summary>
        /// Replaces any withholding closure on row idRiga with a fresh one cloned from an opening
        /// instalment; the old Ritenuta closures on that row are removed even when no opening is
        /// found, and in that case nothing is added back.
        /// </summary>
        private void ChiudiScadenza(int idRiga, decimal ritenuta, decimal ritenutaVB)
        {
            // Materialized with ToList so that removing items from ScadenzeChiusura does not
            // change the sequence being enumerated.
            var scadenzeAperturaDaEliminare = Entity.ScadenzeChiusura.Where(a => a.IdRiga == idRiga && a.TipoRata == TipoRata.Ritenuta).ToList();
            foreach (var scadenzaDaEliminare in scadenzeAperturaDaEliminare)
            {
                Entity.ScadenzeChiusura.Remove(scadenzaDaEliminare);
            }
            // Only the opening instalment whose IdRiga is 1 and whose NumeroRata is 0 serves as
            // the template; if none exists the method ends here.
            var scadenzaApertura = Entity.ScadenzeApertura.FirstOrDefault(a => a.IdRiga == 1 && a.NumeroRata == 0);

            if (scadenzaApertura != null)
            {
                var scadenzaRitenuta = scadenzaApertura.Clone() as RigaScadenza;
                // The withholding goes on the side opposite the opening: an opening with
                // ImportoDare 100 yields a closure with ImportoAvere set to ritenuta and both Dare
                // amounts zeroed, and an opening with only Avere amounts yields the mirror case.
                if (scadenzaApertura.ImportoDare != 0 || scadenzaApertura.ImportoDareVB != 0)
                {
                    scadenzaRitenuta.ImportoAvere = ritenuta;
                    scadenzaRitenuta.ImportoAvereVB = ritenutaVB;
                    scadenzaRitenuta.ImportoDare = 0;
                    scadenzaRitenuta.ImportoDareVB = 0;
                }
                else
                {
                    scadenzaRitenuta.ImportoDare = ritenuta;
                    scadenzaRitenuta.ImportoDareVB = ritenutaVB;
                    scadenzaRitenuta.ImportoAvere = 0;
                    scadenzaRitenuta.ImportoAvereVB = 0;
                }
                // The id is the negated row number, so row 3 gets IdScadenza -3; LinkApertura and
                // RataApertura below tie the closure back to the opening it settles.
                scadenzaRitenuta.IdScadenza = -idRiga;
                scadenzaRitenuta.NumeroRata = 1;
                scadenzaRitenuta.TipoRata = TipoRata.Ritenuta;
                scadenzaRitenuta.LinkApertura = scadenzaApertura.IdScadenza;
                scadenzaRitenuta.RataApertura = scadenzaApertura.NumeroRata;
                scadenzaRitenuta.IdDocumento = 0;
                scadenzaRitenuta.IdRiga = idRiga;
                scadenzaRitenuta.DataScadenza = Entity.DataDocumento;
                scadenzaRitenuta.TipoDocumento = TipologiaDocumento.PrimaNotaGiroConto;
                scadenzaRitenuta.Divisa = Entity.Divisa;
                scadenzaRitenuta.DataModificata = false;
                scadenzaRitenuta.AnnotazioneModificata = false;
                // ImportoModificato is set to true while the date and annotation flags are
                // cleared; the old date and document type are copied from the opening so the
                // closure keeps a record of what it was cloned from.
                scadenzaRitenuta.ImportoModificato = true;
                scadenzaRitenuta.RataDaInsoluto = false;
                scadenzaRitenuta.BancaCliente = 0;
                scadenzaRitenuta.BancaDitta = 0;
                scadenzaRitenuta.ImportoIrpef = 0;
                scadenzaRitenuta.ImportoIrpefVB = 0;
                scadenzaRitenuta.Annotazioni = "Ritenuta";
                scadenzaRitenuta.OldDataScadenza = scadenzaApertura.DataScadenza;
                scadenzaRitenuta.OldTipoDocumento = scadenzaApertura.TipoDocumento;
                Entity.ScadenzeChiusura.Add(scadenzaRitenuta);
            }
        }

        /// <summary>
        /// Stamps the parcel id on the first client row of the given anagrafica; later matching
        /// rows and supplier rows are left unchanged, and nothing happens if no row matches.
        /// </summary>
        private void AggiornaIdParcellaSuRigheContabili(int idParcella, int idAnagrafica)
        {
            var riga = Entity.GetRigheContabili().FirstOrDefault(a => a.IdAnagrafica == idAnagrafica && a.TipoAnagrafica == TipoAnagraficaOperativa.Cliente);
            if (riga != null)
            {
                riga.IdParcella = idParcella;
            }
        }

        /// <summary>
        /// Entity.DatiFiscalitaAgevolata is read without a null check, so callers must have set it;
        /// the id goes only onto the accounting row it points at.
        /// </summary>
        private void AggiornaIdFiscalitaSuRigheContabili(int idFiscalita)
        {
            var riga = Entity.GetRigheContabili().FirstOrDefault(a => a.IdRiga == Entity.DatiFiscalitaAgevolata.IdRigaContabile);
            if (riga != null)
            {
                riga.IdFiscalitaAgevolata = idFiscalita;
            }
        }

        /// <summary>
        /// Convenience overload that generates instalments without passing any existing openings.
        /// </summary>
        private void GeneraScadenze(PrimaNotaRigaContabileBase riga)
        {
            GeneraScadenze(riga, null);
        }

        /// <summary>
        /// Rebuilds the opening instalments for one accounting row and replaces the entity's
        /// instalments with the result via Entity.SetScadenze.
        /// </summary>
        private void GeneraScadenze(PrimaNotaRigaContabileBase riga, List<RigaScadenza> apertureGiaEsistenti)
        {
            var scadenzeDataLayer = CreateDataLayer<ScadenzeDataLayer>("ScadenzeDataLayer");

            // The due-date reference is the accounting competence date, falling back to the
            // document date when competence holds the DB null-date value.
            var dataScadenzario = Entity.DataCompetenzaContabile == DBHelper.NullDateValue ? Entity.DataDocumento : Entity.DataCompetenzaContabile;

            // Anagrafica info is reloaded only when missing or invalid, using the same reference
            // date, so a row that already carries valid info keeps it.
            if (riga.InformazioniAnagrafica == null || !riga.InformazioniAnagrafica.IsValid)
            {
                riga.InformazioniAnagrafica = AlbeTorCommon.GetInfoAnagrafica(AlbeTor, riga.TipoAnagrafica, riga.IdAnagrafica, dataScadenzario, riga.CodiceConto);
            }
            SetParametriAutorizzazioni();

            var generaScadenzeParams = Entity.GeneraParametriScadenzeApertura(riga);

            var scadenze = new Scadenze();
            // A null list selects the plain generation overload; otherwise the existing openings
            // are handed to the data layer together with the parameters.
            if (apertureGiaEsistenti == null)
                scadenze = scadenzeDataLayer.GeneraScadenze(generaScadenzeParams);
            else
                scadenze = scadenzeDataLayer.GeneraScadenze(generaScadenzeParams, apertureGiaEsistenti);

            Entity.SetScadenze(scadenze);
        }

        #region DeletePreviousData...

        /// <summary>
        /// Clears or re-links data written by a previous save; entries with IdPrimaNota 0 or less
        /// have never been stored, so the whole method is skipped for them.
        /// </summary>
        protected virtual void DeletePreviousDataPrimaNota(DataDB db)
        {
            if (Entity.IdPrimaNota > 0)
            {
                // For a modified entry the original values are snapshotted first, because the
                // balance reversal below reads ValoriOriginari.
                if (Entity.EntityState == CardEntityState.Modified)
                {
                    Entity.SetValoriOriginari();
                }

                if (Entity.TipoDocumento == TipologiaDocumento.PrimaNotaGiroConto && Entity.ValoriOriginari.OldTipoDocumento != TipologiaDocumento.PrimaNotaPartitario)
                {
                    // Reverses balances with Segno.Positivo under the old year. UpdatePrimaNota later
                    // posts them with Segno.Negativo under the current year, so moving an entry
                    // between years shifts its effect.
                    AggiornaSaldi(db, Entity.IdDocumento, Entity.CausaleEDI.TipoSaldo, Entity.ValoriOriginari.OldCodiceEsercizio, Entity.Infragruppo, Segno.Positivo);
                }

                // Data layers are created only when their module licence or document kind needs
                // them; each later use sits behind the same licence or type test, so a layer left
                // null is not called.
                var scadenzaDataLayer = CreateDataLayer<ScadenzeDataLayer>("ScadenzeDataLayer");
                var intrastatDAL = default(IntrastatDataLayer);
                ScadenzaProvvigioneDataLayer scadenzaProvvigioneDAL = null;
                DatiParcelleDataLayer datiParcelleDAL = null;

                if (LicenseHelper.IsEnabled(ModuliGestionali.Agenti))
                {
                    scadenzaProvvigioneDAL = CreateDataLayer<ScadenzaProvvigioneDataLayer>("ScadenzaProvvigioneDataLayer");
                }
                if (Entity.TipoPrimaNotaContDoc == TipoPrimaNotaContabileDoc.Documento)
                {
                    if (Entity.TipoDocumento == TipologiaDocumento.PrimaNotaGiroConto || Entity.TipoDocumento == TipologiaDocumento.PrimaNotaPartitario)
                    {
                        intrastatDAL = CreateDataLayer<IntrastatDataLayer>("IntrastatDataLayer");
                    }
                }


                var fiscalitaAgevolataDAL = CreateDataLayer<DatiFiscalitaAgevolataDataLayer>("DatiFiscalitaAgevolataDataLayer");
                if (LicenseHelper.IsEnabled(ModuliGestionali.Servizi))
                {
                    datiParcelleDAL = CreateDataLayer<DatiParcelleDataLayer>("DatiParcelleDataLayer");
                }
                // A modified entry linked to another document keeps its dependent data: each
                // Modifica call moves it to the linked document instead of deleting it.
                if (Entity.TipoDocumentoCollegato != 0 && Entity.IdDocumentoCollegato != 0
                        && Entity.EntityState == CardEntityState.Modified)
                {
                    if (LicenseHelper.IsEnabled(ModuliGestionali.Agenti))
                    {
                        scadenzaProvvigioneDAL.ModificaScadenzaProvvigione(db, Entity.IdDocumento, Entity.TipoDocumentoCollegato, Entity.IdDocumentoCollegato);
                    }

                    scadenzaDataLayer.ModificaScadenze(db, Entity.IdDocumento, Entity.TipoDocumentoCollegato, Entity.IdDocumentoCollegato);
                    if (Entity.TipoPrimaNotaContDoc == TipoPrimaNotaContabileDoc.Documento)
                    {
                        if (Entity.TipoDocumento == TipologiaDocumento.PrimaNotaGiroConto)
                        {
                            intrastatDAL.ModificaIntrastat(db, Entity.IdDocumento, Entity.TipoDocumentoCollegato, Entity.IdDocumentoCollegato);
                        }
                    }

                    fiscalitaAgevolataDAL.ModificaFiscalitaAgevolata(db, Entity.IdDocumento, Entity.TipoDocumentoCollegato, Entity.IdDocumentoCollegato);

                    if (LicenseHelper.IsEnabled(ModuliGestionali.Servizi))
                    {
                        datiParcelleDAL.ModificaDatiParcella(db, Entity.IdDocumento, Entity.TipoDocumentoCollegato, Entity.IdDocumentoCollegato);
                    }

                    // The originating document is updated unless the entry is a duplicate-number
                    // save, or it is linked to a received invoice while the engine runs as a
                    // linked engine.
                    if (Entity.EntityState != CardEntityState.DuplicateNumber && (Entity.TipoDocumentoCollegato != TipologiaDocumento.FatturaRicevuta || (Entity.TipoDocumentoCollegato == TipologiaDocumento.FatturaRicevuta && !LinkedEngine)))
                    {
                        AggiornaDocumentoOriginario(db);
                    }
                }
                else
                {
                  
                    // idDistinta comes from the first closing instalment; the Count test keeps
                    // FirstOrDefault from being dereferenced on an empty list, and 0 means no bank
                    // remittance list.
                    var idDistinta = 0;
                    if (Entity.ScadenzeChiusura.Count() != 0)
                    {
                        idDistinta = Entity.ScadenzeChiusura.FirstOrDefault().IdDistinta;
                    }
                    // A modified accounting entry whose closures belong to a remittance list keeps
                    // them attached to it unless the save comes from deleting that list.
                    if (Entity.TipoPrimaNotaContDoc == TipoPrimaNotaContabileDoc.Contabile && Entity.EntityState == CardEntityState.Modified && idDistinta != 0)
                    {
                        if (Entity.DaCancellazioneDistinta)
                        {
                            scadenzaDataLayer.EliminaScadenze(db, Entity.TipoDocumento, Entity.IdDocumento);
                        }
                        else
                        {
                            // Only instalments without a remittance id are deleted here; the
                            // remaining ones are then re-linked using idDistinta in the
                            // linked-document argument.
                            scadenzaDataLayer.EliminaScadenze(db, Entity.TipoDocumento, Entity.IdDocumento, soloSenzaIdDistinta: true);
                            scadenzaDataLayer.ModificaScadenze(db, Entity.IdDocumento, Entity.TipoDocumentoCollegato, idDistinta);
                        }
                    }
                    else
                    {
                        // Otherwise everything tied to the entry is deleted outright: commission
                        // instalments when the agents module is licensed, instalments, Intrastat
                        // for documents, and special-taxation data.
                        if (LicenseHelper.IsEnabled(ModuliGestionali.Agenti))
                        {
                            scadenzaProvvigioneDAL.Delete(db, Entity.TipoDocumento, Entity.IdDocumento);
                        }
                        scadenzaDataLayer.EliminaScadenze(db, Entity.TipoDocumento, Entity.IdDocumento);

                        if (Entity.TipoPrimaNotaContDoc == TipoPrimaNotaContabileDoc.Documento)
                        {
                            if (Entity.TipoDocumento == TipologiaDocumento.PrimaNotaGiroConto || Entity.TipoDocumento == TipologiaDocumento.PrimaNotaPartitario)
                            {
                                // When the entry used to be a ledger-partitario document its
                                // Intrastat rows are stored under the old type, so they are
                                // deleted by OldTipoDocumento rather than the current type.
                                if (Entity.OldTipoDocumento == TipologiaDocumento.PrimaNotaPartitario)
                                {
                                    intrastatDAL.Delete(db, Entity.OldTipoDocumento, Entity.IdDocumento);
                                }
                                else
                                {
                                    intrastatDAL.Delete(db, Entity.TipoDocumento, Entity.IdDocumento);
                                }
                            }
                        }

                        fiscalitaAgevolataDAL.EliminaFiscalitaAgevolata(db, Entity.TipoDocumento, Entity.IdDocumento);

                        if (LicenseHelper.IsEnabled(ModuliGestionali.Servizi))
                        {
                            // Parcel data is deleted under the current type for modified entries,
                            // and also under the old type when a duplicate-number save turned a
                            // partitario entry into a giroconto one.
                            if (Entity.EntityState == CardEntityState.Modified)
                            {
                                datiParcelleDAL.EliminaDatiParcella(db, Entity.TipoDocumento, Entity.IdDocumento);
                            }
                            if (Entity.EntityState == CardEntityState.DuplicateNumber && Entity.OldTipoDocumento == TipologiaDocumento.PrimaNotaPartitario && 
                                Entity.TipoDocumento == TipologiaDocumento.PrimaNotaGiroConto)
                            {
                                datiParcelleDAL.EliminaDatiParcella(db, Entity.OldTipoDocumento, Entity.IdDocumento);
                            }
                        }
                    }
                }
                // These four deletions run for every stored entry whatever branch was taken above;
                // each checks its own licence and state.
                DeletePreviousData_RateiRisconti(db);
                DeletePreviousData_CentriDiCosto(db);
                DeletePreviousData_Commessa(db);
                DeletePreviousData_DatiParcella(db);
            }
        }

        /// <summary>
        /// For newly added entries, removes parcel data already present for this document when a
        /// client row, not flagged Percipiente, carries a parcel id.
        /// </summary>
        private void DeletePreviousData_DatiParcella(DataDB db)
        {
            if (LicenseHelper.IsEnabled(ModuliGestionali.Servizi))
            {
                var riga = Entity.GetRigheContabili().FirstOrDefault(a => !a.IdParcella.Equals(0));
                if (Entity.EntityState == CardEntityState.Added && riga != null && (!(riga.IdParcella.Equals(0)) && (riga.TipoAnagrafica == TipoAnagraficaOperativa.Cliente) && !riga.Percipiente))
                {
                    var datiParcelleDAL = CreateDataLayer<DatiParcelleDataLayer>("DatiParcelleDataLayer");
                    datiParcelleDAL.EliminaDatiParcella(db, Entity.TipoDocumento, Entity.IdDocumento);
                }
            }
        }

        private void DeletePreviousData_RateiRisconti(DataDB db)
        {
            if (LicenseHelper.IsEnabled(ModuliGestionali.RateiRisconti))
            {
                // Accrual and deferral data is removed only for modified provisional entries; with
                // causal movement type 5 the accounted accruals are deleted instead of the
                // definitions.
                if (Entity.EntityState == CardEntityState.Modified && Entity.TipoPrimaNotaProvvDefinitiva == TipoPrimaNota.Provvisoria)
                {
                    var definizioneRateiDAL = CreateDataLayer<DefinizioneRateiRiscontiDataLayer>("DefinizioneRateiRiscontiDataLayer");
                    if (Entity.CausaleEDI.TipoMovimento != 5)
                    {
                        definizioneRateiDAL.EliminaDefinizioneRateiRisconti(db, Entity.IdPrimaNota);
                    }
                    else
                    {
                        definizioneRateiDAL.EliminaRateiRiscontiContabilizzati(db, Entity.IdPrimaNota);
                    }
                }
            }
        }

        /// <summary>
        /// Removes job-analytics movements linked to a modified entry; it is gated by the
        /// AnaliticaCommesse licence, as is the cost-centre cleanup below.
        /// </summary>
        private void DeletePreviousData_Commessa(DataDB db)
        {
            if (LicenseHelper.IsEnabled(ModuliGestionali.AnaliticaCommesse))
            {
                if (Entity.EntityState == CardEntityState.Modified)
                {
                    MovimentiAnaliticiComDAL.DeleteMovimentoAnaliticoCollegato(db, Entity.IdPrimaNota, Entity.TipoDocumento);
                }
            }
        }

        private void DeletePreviousData_CentriDiCosto(DataDB db)
        {
            if (LicenseHelper.IsEnabled(ModuliGestionali.AnaliticaCommesse))
            {
                if (Entity.EntityState == CardEntityState.Modified)
                {
                    // Expense references are deleted only when the entry has no cost-centre
                    // details; the linked cost-centre movements are deleted in both cases.
                    if (!Entity.DettagliCdc)
                    {
                        MovimentiAnaliticiCDCDAL.DeleteRiferimentiSpese(Entity.IdPrimaNota, Entity.TipoDocumento, db);
                    }
                    MovimentiAnaliticiCDCDAL.DeleteMovimentiAnaliticiCollegati(db, Entity.IdPrimaNota, Entity.TipoDocumento);
                }
            }
        }

        #endregion

        /// <summary>
        /// Resets LinkMovimentoANACdc to 0 on every row of the given document; the table is chosen
        /// by document type from fixed text and the id goes in as a parameter.
        /// </summary>
        private void DeleteLinkDocCollegato(DataDB db, int idDocumento, TipologiaDocumento tipoDocumento)
        {
            var tabella = string.Empty;
            var sbSql = new StringBuilder();
            switch (tipoDocumento)
            {
                case TipologiaDocumento.OrdineDaCliente:
                case TipologiaDocumento.DDTEmesso:
                case TipologiaDocumento.FatturaEmessa:
                case TipologiaDocumento.ReturnOrderAccount:
                case TipologiaDocumento.ReturnNoteAccount:
                case TipologiaDocumento.ReturnInvoiceAccount:
                    tabella = "UPDATE ATTDocRighe ";
                    break;

                case TipologiaDocumento.OffertaDiVendita:
                case TipologiaDocumento.RichiestaDiAcquisto:
                case TipologiaDocumento.ConfermaOrdineFornitore:
                case TipologiaDocumento.AccettazioneDocTraspAcquisto:
                    tabella = "UPDATE PASDocRighe ";
                    break;

                // Document types not listed have no row table to clear, so the method returns
                // without running any SQL.
                default:
                    return;
            }

            sbSql.Append(tabella);
            sbSql.Append("SET LinkMovimentoANACdc = 0 ");
            sbSql.AppendFormat("WHERE IdDoc = @idDoc ");
            db.ExecuteCommand(sbSql.ToString(), new DataParameter("@idDoc", EstroAF.DataType.Int, idDocumento));
        }


        /// <summary>
        /// Writes the entry's dependent data after the delete phase; the whole body runs only for
        /// Added or DuplicateNumber states, and the elapsed time is logged in either case.
        /// </summary>
        private void UpdatePrimaNota(DataDB db, string partita)
        {
            var timer = Logger.StartTime(null, mItemName);

            if (Entity.EntityState == CardEntityState.Added || Entity.EntityState == CardEntityState.Added || Entity.EntityState == CardEntityState.DuplicateNumber)
            {
                // The stored procedure runs first so the accounting rows are current before asset
                // codes and instalments are written from them.
                AggiornaRigheContabili(db, partita);

                var cespiteDataLayer = CreateDataLayer<CespitiDataLayer>("CespitiDataLayer");

                // Each fixed-asset row gets its asset code from the asset data layer, looked up by
                // entry id and row id.
                var righeCespiti = Entity.GetRigheContabili().Where(a => a.CaratteristicheConto == CaratteristicheConto.Immobilizzazioni);
                foreach (var rigaCespite in righeCespiti)
                {
                    rigaCespite.CodiceCespite = cespiteDataLayer.RecuperaCodiceCespite(Entity.IdPrimaNota, rigaCespite.IdRiga);
                }

                var scadenzeDAL = CreateDataLayer<ScadenzeDataLayer>("ScadenzeDataLayer");

                // Both current and old document types are passed so instalments saved under a
                // previous type can be matched.
                scadenzeDAL.Update(db, Entity.TipoDocumento, Entity.OldTipoDocumento, Entity.IdDocumento, Entity.NumeroDocumento, partita, Entity.CausaleContabile, Entity.DataRegistrazione, Entity.ScadenzeApertura, Entity.ScadenzeChiusura);

                UpdatePlafond(db);

                if (Entity.TipoDocumento == TipologiaDocumento.PrimaNotaGiroConto)
                {
                    // This is the posting half that pairs with the Segno.Positivo reversal in
                    // DeletePreviousDataPrimaNota.
                    AggiornaSaldi(db, Entity.IdPrimaNota, Entity.CausaleEDI.TipoSaldo, Entity.EsercizioContabileEDI.CodiceEsercizio, Entity.Infragruppo, Segno.Negativo);
                }

                // UpdateIntrastat and UpdatePlafond are empty in this class; they are hooks a
                // derived engine can override, called at these fixed points.
                UpdateIntrastat(db);

                // Taxation data is written for accounting entries, and for document entries only
                // when their FiscalitaAgevolata flag is set; the double cast through object
                // reaches the document entity type.
                if (LicenseHelper.IsEnabled(ModuliGestionali.FiscalitaAgevolata) && Entity.DatiFiscalitaAgevolata != null)
                {
                    if (Entity.TipoPrimaNotaContDoc == TipoPrimaNotaContabileDoc.Contabile ||
                        (Entity.TipoPrimaNotaContDoc == TipoPrimaNotaContabileDoc.Documento && ((PrimaNotaDocumentoEntity)(object)Entity).FiscalitaAgevolata))
                    {
                        var fiscalitaAgevolataDAL = CreateDataLayer<DatiFiscalitaAgevolataDataLayer>("DatiFiscalitaAgevolataDataLayer");
                        fiscalitaAgevolataDAL.Update(db, Entity.DatiFiscalitaAgevolata, Entity.TipoDocumento, Entity.IdDocumento);
                    }
                }

                // Commission instalments are written only when the agents module is licensed and
                // the list is not empty.
                if (LicenseHelper.IsEnabled(ModuliGestionali.Agenti) && Entity.ScadenzaProvvigioniEDI.Count > 0)
                {
                    var scadenzaProvvigioneDAL =  CreateDataLayer<ScadenzaProvvigioneDataLayer>("ScadenzaProvvigioneDataLayer");
                    scadenzaProvvigioneDAL.Update(db, Entity.ScadenzaProvvigioniEDI, Entity.TipoDocumento, Entity.IdDocumento, Entity.OldTipoDocumento);
                }
                if (LicenseHelper.IsEnabled(ModuliGestionali.Servizi) && Entity.GetDatiParcelle() != null)
                {
                    var datiParcelleDAL = CreateDataLayer<DatiParcelleDataLayer>("DatiParcelleDataLayer");
                    datiParcelleDAL.Update(db, Entity.GetDatiParcelle(), Entity.TipoDocumento,Entity.OldTipoDocumento, Entity.IdDocumento);

                    // The Enasarco temporary tables are refreshed from the parcel totals unless
                    // the save comes from proforma generation.
                    if (!Entity.FromGeneraProforma)
                    {

                        //****** DISTINTA ENASARCO
                        DataParameters dpDistintaEnasarcoParams = new EstroAF.DataParameters();
                        dpDistintaEnasarcoParams.Add(new EstroAF.DataParameter("@TipoDoc", EstroAF.DataType.Int, Entity.TipoDocumento));
                        dpDistintaEnasarcoParams.Add(new EstroAF.DataParameter("@IdPrimaNota", EstroAF.DataType.Int, Entity.IdPrimaNota));

                       // Master rows are those generated by this entry, matched on document type
                       // and IdPrimaNota.
                       List<TMPDistinteEnasarcoRiga> tmpListDistintaEnasarcoRiga = db.ExecuteRead<List<TMPDistinteEnasarcoRiga>>("SELECT * FROM _TMPDistintaEnasarcoMaster WHERE TipoDocumentoGenerato = @TipoDoc AND IdDocumentoGenerato = @IdPrimaNota ",
                                                dpDistintaEnasarcoParams);
                        int idDoc = 0;
                        if (tmpListDistintaEnasarcoRiga.Count > 0)
                        {
                            foreach (var tmpDistintaEnasarcoRiga in tmpListDistintaEnasarcoRiga)
                            {
                                // idDoc keeps the IdDoc of the last master row read and stays 0
                                // when there are none; it selects the quota rows below.
                                idDoc = tmpDistintaEnasarcoRiga.IdDoc;
                                tmpDistintaEnasarcoRiga.Contributo = Entity.GetDatiParcelle().ContributoEnasarcoTotale;
                                tmpDistintaEnasarcoRiga.ContributoMandante = Entity.GetDatiParcelle().EnasarcoAzienda;
                                tmpDistintaEnasarcoRiga.ContributoAgente = Entity.GetDatiParcelle().EnasarcoAzienda;
                                tmpDistintaEnasarcoRiga.TipoDocumentoGenerato = Entity.TipoDocumento;
                                tmpDistintaEnasarcoRiga.IdDocumentoGenerato = Entity.IdPrimaNota;
                                tmpDistintaEnasarcoRiga.BaseDiCalcolo = Entity.GetDatiParcelle().CompensoSoggettoEnasarco;
                                // AltreCompetenze is the Enasarco-subject fee minus the row's
                                // commission, e.g. 1000 minus 800 gives 200.
                                tmpDistintaEnasarcoRiga.AltreCompetenze = Entity.GetDatiParcelle().CompensoSoggettoEnasarco - tmpDistintaEnasarcoRiga.Provvigione;
                            }
                            db.ExecuteUpdate(tmpListDistintaEnasarcoRiga, "SELECT * FROM _TMPDistintaEnasarcoMaster");
                        }
                        // The parameter set is reused, so @IdDoc is added alongside the two
                        // parameters already present.
                        dpDistintaEnasarcoParams.Add(new EstroAF.DataParameter("@IdDoc", EstroAF.DataType.Int, idDoc));
                        List<TMPDistinteEnasarcoRigaQuota> tmpListDistintaEnasarcoRigaQuota = db.ExecuteRead<List<TMPDistinteEnasarcoRigaQuota>>("SELECT * FROM _TMPDistintaEnasarcoMasterSlave WHERE IdDoc = @IdDoc ",
                                                dpDistintaEnasarcoParams);
                        if (tmpListDistintaEnasarcoRigaQuota.Count > 0)
                        {
                            foreach (var tmpDistintaEnasarcoRigaQuota in tmpListDistintaEnasarcoRigaQuota)
                            {
                                // Each quota receives its percentage of the totals, rounded to the
                                // base currency's decimals: a total of 250.00 with PercQuota 40
                                // and 2 decimals gives 100.00.
                                tmpDistintaEnasarcoRigaQuota.Contributo = Math.Round(((Entity.GetDatiParcelle().ContributoEnasarcoTotale * tmpDistintaEnasarcoRigaQuota.PercQuota) / 100), Entity.CambioEDI.ValutaBase.FormatInfoValuta.DecimalNumber);
                                tmpDistintaEnasarcoRigaQuota.ContributoMandante = Math.Round(((Entity.GetDatiParcelle().EnasarcoAzienda * tmpDistintaEnasarcoRigaQuota.PercQuota) / 100), Entity.CambioEDI.ValutaBase.FormatInfoValuta.DecimalNumber);
                                tmpDistintaEnasarcoRigaQuota.ContributoAgente = Math.Round(((Entity.GetDatiParcelle().EnasarcoAzienda * tmpDistintaEnasarcoRigaQuota.PercQuota) / 100), Entity.CambioEDI.ValutaBase.FormatInfoValuta.DecimalNumber);
                            }
                            db.ExecuteUpdate(tmpListDistintaEnasarcoRigaQuota, "SELECT * FROM _TMPDistintaEnasarcoMasterSlave");
                        }
                    }
                }
                if (LicenseHelper.IsEnabled(ModuliGestionali.RateiRisconti))
                {
                    if (Entity.RigheDefinizioneRateiRisconti != null)
                    {
                        // Definition rows whose counter-account is listed in
                        // mContiRateiRiscontiDaCancellare are dropped from the entity before
                        // anything is written.
                        if (mContiRateiRiscontiDaCancellare != null)
                        {
                            Entity.RigheDefinizioneRateiRisconti.RemoveAll(r => mContiRateiRiscontiDaCancellare.Contains(r.CodContoContropartita));
                        }

                        // Definitions are saved only for provisional entries whose causal movement
                        // type is not 5, the same split used by DeletePreviousData_RateiRisconti.
                        if (Entity.TipoPrimaNotaProvvDefinitiva == TipoPrimaNota.Provvisoria && Entity.CausaleEDI.TipoMovimento != 5)
                        {
                            var definizioneRateiRiscontiDataLayer = CreateDataLayer<DefinizioneRateiRiscontiDataLayer>("DefinizioneRateiRiscontiDataLayer");
                            definizioneRateiRiscontiDataLayer.Update(db, Entity.RigheDefinizioneRateiRisconti, Entity.IdPrimaNota);
                        }
                    }
                }
            }
            Logger.StopTime(timer);
        }

        protected virtual void UpdateIntrastat(DataDB db)
        { }

        protected virtual void UpdatePlafond(DataDB db)
        { }

        /// <summary>
        /// Passes the entry id and header values (currency, fixing, the currency-on-rows setting
        /// and the header comment) to the COGAggiornaRigheContabili stored procedure.
        /// </summary>
        private void AggiornaRigheContabili(DataDB db, string partita)
        {
            var dpParams = new DataParameters();
            dpParams.Add(new DataParameter("@IdPrimaNota", DataType.Int, Entity.IdPrimaNota));
            dpParams.Add(new DataParameter("@Divisa", DataType.String, Entity.Divisa));
            dpParams.Add(new DataParameter("@Fixing", DataType.Decimal, Entity.Fixing));
            dpParams.Add(new DataParameter("@DivisaSuRighe", DataType.Boolean, Entity.Impostazioni.DivisaSuRighe));
            dpParams.Add(new DataParameter("@CommentoTesta", DataType.String, Entity.Commento));

            db.ExecuteStoredProc("COGAggiornaRigheContabili", dpParams);
        }
    }
}
