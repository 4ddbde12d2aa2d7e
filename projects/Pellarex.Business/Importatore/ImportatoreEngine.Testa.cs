/*
 * Fills the header of an imported operational document from a source DataTable, then resolves the
 * settings that depend on it. The first row is copied onto the entity and drives the later
 * lookups: counterparty, VAT sectional, declaration of intent, warehouse causal, exchange,
 * payment, comment, due dates, Intrastat, numbering and analytic causal. All rows are scanned to
 * collect fee data (parcelle) and manual analytic movements. These go into engine fields keyed by
 * the source IdDoc, and the first collected entry becomes the template set on the new document.
 * The steps run in order because later lookups read values the earlier steps wrote on the entity.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Pellarex.Acquisti;
using Pellarex.Agenti;
using Pellarex.Analitica;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Operativi;
using Pellarex.Scadenziario;
using Pellarex.Terzisti;
using Pellarex.Vendite;
using Pellarex.Enum;
using Pellarex.Intrastat;
using Pellarex.Qualita;
using Pellarex.DistintaBase;
using Pellarex.Fido;
using Pellarex.Magazzino;
using AlbeTorCommon = Pellarex.Common.AlbeTorCommon;

namespace Pellarex.Importatore
{
    public partial class ImportatoreEngine : ModalEngineBase
    {
        /// <summary>
        /// Builds the document header from dataTable. Row 0 supplies every copied field. The full
        /// row set only affects whether references and comment are blanked, and which fee and
        /// analytic records are collected. The table must have at least one row, because Rows[0]
        /// throws on an empty table.
        /// </summary>
        protected virtual void SetTestaEntity(DocumentoOperativoEntity documentoOperativoEntity, DataTable dataTable, ImportatoreResult importatoreResult)
        {
            DataRow dataRow = dataTable.Rows[0];
            // The exclusion list passed to the row copy depends on the document: offers use one
            // list, provisional documents another, and all other documents the general one. Offers
            // are tested first, so a provisional offer uses the offer list.
            if (documentoOperativoEntity.TipoDocumento == TipologiaDocumento.OffertaDiVendita)
            {
                Pellarex.Trasporti.ImportatorePerRitiriClienteEngine.FillEntityFromDataRow(documentoOperativoEntity, dataRow, 1, this.mProprietaEscluseOfferta);
            }
            else if (documentoOperativoEntity.Provvisoria)
            {
                Pellarex.Trasporti.ImportatorePerRitiriClienteEngine.FillEntityFromDataRow(documentoOperativoEntity, dataRow, 1, this.mProprietaEscluseProvvisoria);
            }
            else
            {
                Pellarex.Trasporti.ImportatorePerRitiriClienteEngine.FillEntityFromDataRow(documentoOperativoEntity, dataRow, 1, this.mProprietaEscluse);
            }            
            // flag takes the automatic-comment company parameter of the document's cycle, sales
            // for the active cycle and purchases otherwise. It is used only when the table has a
            // single row.
            bool flag = false;
            ControparteResult controparteResult = null;
            CondizionePagamento condizionePagamento;
            SezionaliIVA sezionaliIVA;

            // Active-cycle documents are cast to DocumentoVenditaEntity throughout this branch, so
            // any active-cycle entity passed here must be a sales entity or the cast throws.
            if (documentoOperativoEntity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo)
            {               
                    // When credit control (fido) is enabled in the sales settings, the customer's
                    // credit data is read by IdAnagrafica and passed along, so the counterparty
                    // result carries it.
                    if (((DocumentoVenditaEntity)documentoOperativoEntity).Impostazioni.FidoAbilitato)
                    {
                        controparteResult = AlbeTorVendite.GetControparteResult(base.AlbeTor, (DocumentoVenditaEntity)documentoOperativoEntity, true, AlbeTorFido.GetFido(base.AlbeTor, documentoOperativoEntity.IdAnagrafica));
                    }
                    else
                    {
                        controparteResult = AlbeTorVendite.GetControparteResult(base.AlbeTor, (DocumentoVenditaEntity)documentoOperativoEntity, true);
                    }
                

                flag = AlbeTorCommon.GetParametriAziendaVendite(base.AlbeTor).GeneraCommentoAutomatico;
                // The VAT sectional is resolved only when the copied code is not blank. The lookup
                // uses the sales register and the year of the registration date, and the result
                // goes into the sales settings.
                if (!string.IsNullOrWhiteSpace(((DocumentoVenditaEntity)documentoOperativoEntity).SezionaleIva))
                {
                    sezionaliIVA = AlbeTorCommon.GetSezionaleIva(base.AlbeTor, TipoRegistro.Vendite, (short)documentoOperativoEntity.DataRegistrazione.Year, ((DocumentoVenditaEntity)documentoOperativoEntity).SezionaleIva);
                    ((DocumentoVenditaEntity)documentoOperativoEntity).Impostazioni.SetSezionaleIva(sezionaliIVA);
                }
            }
            else
            {
                // Passive and any other non-active family use the purchase parameters and the
                // generic counterparty lookup, with no sectional step.
                flag = AlbeTorCommon.GetParametriAziendaAcquisti(base.AlbeTor).GeneraCommentoAutomatico;
                controparteResult = AlbeTorOperativo.GetControparteResult(base.AlbeTor, documentoOperativoEntity, true);
            }
            // Production vouchers as source skip applying the counterparty, the declaration of
            // intent and the default customer/supplier account.
            if (Entity.Source != TipologiaDocumento.BuoniDiProduzione)
            {
                documentoOperativoEntity.SetControparte(controparteResult, false);
                // An IdDichiarazione of 0 means no declaration. Otherwise the declaration is read
                // as of the document date, and its VAT and type are copied only when it is valid.
                if (documentoOperativoEntity.IdDichiarazione != 0)
                {
                    DichiarazioneIntento dichiarazioneIntento = AlbeTorCommon.GetDichiarazioneIntento(base.AlbeTor, documentoOperativoEntity.IdDichiarazione, documentoOperativoEntity.DataDocumento);
                    if (dichiarazioneIntento.IsValid)
                    {
                        documentoOperativoEntity.IvaDichiarazionePrincipale = dichiarazioneIntento.Iva;
                        documentoOperativoEntity.TipoDichiarazionePrincipale = dichiarazioneIntento.TipoDichiarazione;
                    }
                }
                // A blank account is filled from company defaults: the customers account when the
                // party type is Cliente, and the suppliers account for every other party type.
                if (string.IsNullOrWhiteSpace(documentoOperativoEntity.ContoClienteFornitore))
                {
                    if (documentoOperativoEntity.TipologiaAnagrafica == TipoAnagrafica.Cliente)
                    {
                        ParametriAziendaVendite parametriAziendaVendite = AlbeTorCommon.GetParametriAziendaVendite(base.AlbeTor);
                        documentoOperativoEntity.ContoClienteFornitore = parametriAziendaVendite.ContoClienti;
                    }
                    else
                    {
                        ParametriAziendaAcquisti parametriAziendaAcquisti = AlbeTorCommon.GetParametriAziendaAcquisti(base.AlbeTor);
                        documentoOperativoEntity.ContoClienteFornitore = parametriAziendaAcquisti.ContoFornitori;
                    }
                }
            }
            // For subcontractor communications the warehouse causal is overridden from the
            // subcontractor parameters. When both conditions hold, the reverse-charge causal
            // replaces the return causal set just before, while the return deposit stays.
            if (Entity.Source == TipologiaDocumento.ComunicazioneTerzista)
            {
                ParametriAziendaTerzisti parametriAziendaTerzisti = AlbeTorCommon.GetParametriAziendaTerzisti(base.AlbeTor);
                if (Entity.EntrataProdottiTerzista == false)
                {
                    documentoOperativoEntity.CausaleMagazzino = parametriAziendaTerzisti.CausaleEntrataMateriaPrimaReso;
                    documentoOperativoEntity.Deposito = parametriAziendaTerzisti.DepostioEntrataMateriaPrimaReso;
                }
                if (Entity.Destination == TipologiaDocumento.AutofatturaVenditaReverseCharge)
                {
                    documentoOperativoEntity.CausaleMagazzino = parametriAziendaTerzisti.CausaleUscitaMateriaPrima;
                }
            }
            // The causal is applied after the subcontractor overrides, so an overridden code is
            // also the one loaded and pushed through SetCausaleMagazzinoTesta.
            if (!string.IsNullOrWhiteSpace(documentoOperativoEntity.CausaleMagazzino))
            {
                CausaliMagazzino causaliMagazzino = AlbeTorCommon.GetCausaliMagazzino(base.AlbeTor, documentoOperativoEntity.CausaleMagazzino);
                documentoOperativoEntity.SetCausaleMagazzinoTesta(causaliMagazzino, false);
            }
            documentoOperativoEntity.SetCambio(Entity.CambioDocumentoEDI, true);
            // The payment condition is read from the code on the entity at this point, after the
            // row copy and the counterparty step, and then drives the default payment settings.
            condizionePagamento = AlbeTorCommon.GetCondizionePagamento(base.AlbeTor, documentoOperativoEntity.CondizionePagamento);
            documentoOperativoEntity.Impostazioni.SetDefaultPagamento(documentoOperativoEntity, condizionePagamento);
            // With several source rows, the references and the comment are cleared because they
            // came from the first row only. In that case no automatic comment is generated either,
            // even when flag is set.
            if (dataTable.Rows.Count > 1)
            {
                documentoOperativoEntity.NostroRiferimento = string.Empty;
                documentoOperativoEntity.VostroRiferimento = string.Empty;
                documentoOperativoEntity.Commento = string.Empty;
            }
            else if (flag)
            {
                AggiornaCommentoTesta(documentoOperativoEntity, importatoreResult.CodiceNumerazioneInRiferimento, importatoreResult.DataDocumentoInRiferimento);
            }
            // Stored due dates are reloaded by document type and id only when the document
            // generates due dates and they were modified. Destinations such as contract orders,
            // purchase requests, assembly notes and subcontractor plans skip the reload.
            if (Entity.Destination != TipologiaDocumento.ContrattoCommessaPadre && Entity.Destination != TipologiaDocumento.RichiestaDiAcquisto && Entity.Destination != TipologiaDocumento.NoteDiProgrammazioneAssemblaggio && Entity.Destination != TipologiaDocumento.PianoDiLavorazioneTerzista && documentoOperativoEntity.GeneraScadenze && documentoOperativoEntity.ScadenzeModificate)
            {
                Scadenze scadenze = this.CreateDataLayer<ScadenzeDataLayer>("ScadenzeDataLayer").Read(documentoOperativoEntity.TipoDocumento, documentoOperativoEntity.IdDocumento);
                documentoOperativoEntity.SetScadenze(scadenze);
            }
            // Only two pairings reach this step: an immediate invoice becoming a contract order,
            // and a purchase invoice becoming a purchase request. For an Intrastat document with a
            // valid causal, NoIntraQuater is the inverse of the causal's Rettifica flag.
            if ((Entity.Source == TipologiaDocumento.FatturaImmediata && Entity.Destination == TipologiaDocumento.ContrattoCommessaPadre) ||( Entity.Source == TipologiaDocumento.FatturaImmediataAcquisto && Entity.Destination == TipologiaDocumento.RichiestaDiAcquisto))
            {
                if (documentoOperativoEntity.Intrastat && !string.IsNullOrWhiteSpace(documentoOperativoEntity.CausaleIntrastat))
                {
                    CausaliIntrastat causaliIntrastat = AlbeTorIntrastat.GetCausaliIntrastat(base.AlbeTor, documentoOperativoEntity.CausaleIntrastat);
                    if (causaliIntrastat.IsValid)
                    {
                        documentoOperativoEntity.NoIntraQuater = !causaliIntrastat.Rettifica;
                    }
                }
            }

            // Fee data is collected only for the passive cycle with the fee module licensed. The
            // dictionary is rebuilt on every call. Rows with IdParcella 0 are skipped, and two
            // rows with the same IdDoc and a fee would make Add throw.
            if (LicenseHelper.IsEnabled(ModuliGestionali.GestioneParcelle) && ((DocumentoEntityBase)documentoOperativoEntity).TipoFamiglia == TipoFamigliaDocumento.CicloPassivo)
            {
                mIdDocToParcelle = new Dictionary<int, DatiParcellaResult>();
                foreach (DataRow row in dataTable.Rows)
                {
                    int idDoc = DataTableHelper.GetField<int>(row, "IdDoc");
                    if (DataTableHelper.GetField<int>(row, "IdParcella") != 0)
                    {
                        DatiParcellaResult value = CreateDataLayer<DatiParcelleDataLayer>("DatiParcelleDataLayer").ReadDatiParcellaCompleti(DataTableHelper.GetField<int>(row, "IdParcella"), Entity.CambioDocumentoEDI);
                        mIdDocToParcelle.Add(idDoc, value);
                    }
                }
                // Only the entry returned by First() becomes the template. Its settings and VAT
                // summary are reused, and its fee fields are copied without IdParcella and Righe.
                // IdParcella is then forced to -1 instead of the source id before the result is
                // set on the purchase entity.
                if (mIdDocToParcelle != null && mIdDocToParcelle.Count() > 0)
                {
                    DatiParcelle datiParcelle = new DatiParcelle();
                    DatiParcellaResult datiParcellaResult = new DatiParcellaResult(mIdDocToParcelle[mIdDocToParcelle.First().Key].DatiParcella, mIdDocToParcelle[mIdDocToParcelle.First().Key].ImpostazioniPercipienti, mIdDocToParcelle[mIdDocToParcelle.First().Key].CastellettoIva);
                    if (datiParcellaResult.DatiParcella != null)
                    {
                        EntityMapper.Copy(datiParcellaResult.DatiParcella, datiParcelle, new List<string> { "IdParcella", "Righe" });
                    }
                    datiParcelle.IdParcella = -1;
                    datiParcellaResult.DatiParcella = datiParcelle;
                    ((DocumentoAcquistoEntity)documentoOperativoEntity).SetDatiParcelleResult(datiParcellaResult);
                }
            }
            // For these destinations numbering is either resolved or cleared. With
            // NumerazioneDaImpostare set and a non-blank sectional, it is read by destination,
            // parent registration date, family, register type and sectional. With a blank
            // sectional nothing changes. Without NumerazioneDaImpostare it is reset with null.
            if (mDestination == TipologiaDocumento.FatturaImmediata || mDestination == TipologiaDocumento.FatturaImmediataAcquisto || mDestination == TipologiaDocumento.ContrattoCommessaPadre || mDestination == TipologiaDocumento.RichiestaDiAcquisto || mDestination == TipologiaDocumento.NoteDiProgrammazioneAssemblaggio  || mDestination == TipologiaDocumento.PianoDiLavorazioneTerzista)
            {
                if (Entity.NumerazioneDaImpostare)
                {
                    if (!string.IsNullOrWhiteSpace(mDocumentoOperativoEntity.SezionaleIva))
                    {
                        NumerazioneDocumento value = AlbeTorCommon.GetNumerazioneDocumento(base.AlbeTor, mDestination, Entity.DataRegistrazionePadre, mFamiglia, Entity.TipoRegistro, mDocumentoOperativoEntity.SezionaleIva);
                        mDocumentoOperativoEntity.SetNumerazioneDocumento(value, true, false);
                    }
                }
                else
                {
                    mDocumentoOperativoEntity.SetNumerazioneDocumento(null, false, false);
                }
            }
            // With cost control licensed and an order causal present, the causal's flags for order
            // and cost-centre movements and its split type are copied onto the document.
            if (LicenseHelper.IsEnabled(ModuliGestionali.ControlloDiGestione) && !string.IsNullOrWhiteSpace(mDocumentoOperativoEntity.CodCausaleCommessa))
            {
                CausaleMovimentoAnalitico causaleMovimentoAnalitico = AlbeTorAnalitica.GetCausaleMovimentoAnalitico(base.AlbeTor, mDocumentoOperativoEntity.CodCausaleCommessa);
                mDocumentoOperativoEntity.GeneraMovimentoCommessa = causaleMovimentoAnalitico.GeneraMovimentoCommessa;
                mDocumentoOperativoEntity.GeneraMovimentoCentroDiCosto = causaleMovimentoAnalitico.GeneraMovimentoCentroDiCosto;
                mDocumentoOperativoEntity.TipoRipartoCausaleAnalitica = causaleMovimentoAnalitico.TipoRipartizione;
            }
            // The containers depend on DettagliCdc. Detailed cost-centre movements are kept per
            // document, and non-detailed ones per source movement id. Order movements are always
            // kept per document. Each data layer is created once per call.
            if (CheckImportaAnalitica())
            {
                if (LicenseHelper.IsEnabled(ModuliGestionali.ControlloDiGestione))
                {
                    if (documentoOperativoEntity.DettagliCdc)
                    {
                        mIdDocToMovCdcDettagli = new Dictionary<int, MovimentoAnaliticoCdc>();
                        mRigheSpeseCdcDettagli = new Dictionary<int, List<RigaMovimentoAnaliticoCdcCollegatoEntity>>();
                        mMovimentiAnaliticiCdcDettagliDataLayer = CreateDataLayer<MovimentiAnaliticiCDCDettagliDataLayer>("MovimentiAnaliticiCDCDettagliDataLayer");
                    }
                    else
                    {
                        mIdMovCdcToMovCdc = new Dictionary<int, ObservableList1N<TestaMovimentoAnaliticoCdcCollegatoEntity, RigaMovimentoAnaliticoCdcCollegatoEntity>>();
                        mMovimentiAnaliticiCDCDataLayer = CreateDataLayer<MovimentiAnaliticiCDCDataLayer>("MovimentiAnaliticiCDCDataLayer");
                    }
                    mIdDocToMovCom = new Dictionary<int, MovimentoAnaliticoCom>();
                    mRigheSpeseCommessa = new Dictionary<int, List<RigaMovimentoAnaliticoComCollegatoEntity>>();
                    mMovimentiAnaliticiComDataLayer = CreateDataLayer<MovimentiAnaliticiComDataLayer>("MovimentiAnaliticiComDataLayer");
                }

                // count numbers every copied cost-centre header across all rows, starting at 1, so
                // each copied header and its rows share an IdRelation key that is unique within
                // this import.
                bool movimentoComManuale = false;
                bool movimentoCdcManuale = false;
                int count = 1;
                if (LicenseHelper.IsEnabled(ModuliGestionali.ControlloDiGestione))
                {
                    bool presentiCdcManuali = false;
                    foreach (DataRow rigaSorgente in dataTable.Rows)
                    {
                        int idDoc = DataTableHelper.GetField<int>(rigaSorgente, "IdDoc");
                        if (documentoOperativoEntity.DettagliCdc)
                        {
                            // In detailed mode a row flagged as manual reads the movement linked
                            // by LinkMovimentoANACdc. A null result is ignored and leaves
                            // movimentoCdcManuale unchanged.
                            if (DataTableHelper.GetField<bool>(rigaSorgente, "MovANACdcDettagliManuale"))
                            {
                                MovimentoAnaliticoCdc movimentoCdcDettagli = mMovimentiAnaliticiCdcDettagliDataLayer.Read_Documento(DataTableHelper.GetField<int>(rigaSorgente, "LinkMovimentoANACdc"), mFamiglia);
                                if (movimentoCdcDettagli != null)
                                {
                                    movimentoCdcManuale = true;
                                    mIdDocToMovCdcDettagli.Add(idDoc, movimentoCdcDettagli);
                                }
                            }
                        }
                        else
                        {
                            // In non-detailed mode a positive manual count loads all cost-centre
                            // headers of the source document. presentiCdcManuali records whether
                            // any row had one, for the message at the end.
                            int movAnaCdcManuali = DataTableHelper.GetField<int>(rigaSorgente, "MovANACdcManuali");
                            presentiCdcManuali = presentiCdcManuali || movAnaCdcManuali > 0;
                            if (movAnaCdcManuali > 0)
                            {
                                var observableList1N = mMovimentiAnaliticiCDCDataLayer.Read_Documento(idDoc, mFamiglia, false);
                                if (observableList1N != null)
                                {
                                    foreach (TestaMovimentoAnaliticoCdcCollegatoEntity testaMovimentoAnaliticoCdcCollegatoEntity in observableList1N.Master)
                                    {
                                        List<TestaMovimentoAnaliticoCdcCollegatoEntity> testeCopiate = new List<TestaMovimentoAnaliticoCdcCollegatoEntity>();
                                        List<RigaMovimentoAnaliticoCdcCollegatoEntity> righeCopiate = new List<RigaMovimentoAnaliticoCdcCollegatoEntity>();
                                        TestaMovimentoAnaliticoCdcCollegatoEntity testaCopiata = new TestaMovimentoAnaliticoCdcCollegatoEntity();
                                        if (testaMovimentoAnaliticoCdcCollegatoEntity != null)
                                        {
                                            // Each header is copied into a new entity without the
                                            // fields in propertiesIgnoredCdc. The result goes into
                                            // mIdMovCdcToMovCdc under its source IdMovCDC, so a
                                            // repeated IdMovCDC would make Add throw.
                                            EntityMapper.Copy(testaMovimentoAnaliticoCdcCollegatoEntity, testaCopiata, propertiesIgnoredCdc);
                                        }
                                        // Example: a document with two headers gets IdRelation 1
                                        // and 2. A later document's first header then gets 3,
                                        // because count is not reset per row.
                                        testaCopiata.IdRelation = count++;
                                        // IdRigheDoc is set from the source header after the copy,
                                        // so the copied header keeps its link to the document
                                        // lines whatever the ignore list contains.
                                        testaCopiata.IdRigheDoc = testaMovimentoAnaliticoCdcCollegatoEntity.IdRigheDoc;
                                        // Rows are taken from UnfilteredSlave and matched by the
                                        // source IdMovCDC. Each copied row gets its header's new
                                        // IdRelation, which the PropertyRelation uses to pair
                                        // headers and rows.
                                        foreach (RigaMovimentoAnaliticoCdcCollegatoEntity item in from r in observableList1N.UnfilteredSlave
                                                                                                  where r.IdMovCDC == testaMovimentoAnaliticoCdcCollegatoEntity.IdMovCDC
                                                                                                  select r)
                                        {
                                            RigaMovimentoAnaliticoCdcCollegatoEntity rigaMovimentoAnaliticoCdcCollegatoEntity = new RigaMovimentoAnaliticoCdcCollegatoEntity();
                                            if (item != null)
                                            {
                                                EntityMapper.Copy(item, rigaMovimentoAnaliticoCdcCollegatoEntity, propertiesIgnoredCdc);
                                            }
                                            rigaMovimentoAnaliticoCdcCollegatoEntity.IdRelation = testaCopiata.IdRelation;
                                            righeCopiate.Add(rigaMovimentoAnaliticoCdcCollegatoEntity);
                                        }
                                        testeCopiate.Add(testaCopiata);
                                        mIdMovCdcToMovCdc.Add(testaMovimentoAnaliticoCdcCollegatoEntity.IdMovCDC, new ObservableList1N<TestaMovimentoAnaliticoCdcCollegatoEntity, RigaMovimentoAnaliticoCdcCollegatoEntity>(testeCopiate, righeCopiate, new PropertyRelation("IdRelation", "IdRelation", DataType.Int)));
                                    }
                                }
                            }
                        }
                        // Manual order movements are read per row through
                        // LinkMovimentoANACommesse. Only non-null results are stored under the
                        // row's IdDoc, and a repeated IdDoc would make Add throw.
                        if (DataTableHelper.GetField<bool>(rigaSorgente, "MovANAComManuale"))
                        {
                            MovimentoAnaliticoCom movimentoCom = mMovimentiAnaliticiComDataLayer.Read_Documento(DataTableHelper.GetField<int>(rigaSorgente, "LinkMovimentoANACommesse"), mFamiglia);
                            if (movimentoCom != null)
                            {
                                movimentoComManuale = true;
                                mIdDocToMovCom.Add(idDoc, movimentoCom);
                            }
                        }
                    }
                    if (LicenseHelper.IsEnabled(ModuliGestionali.ControlloDiGestione))
                    {
                        // Only the first collected order movement's header becomes the template.
                        // Ids, document type, registration number, manual flag and dates are left
                        // out of the copy. If that header is null, no movement is set.
                        if (mIdDocToMovCom.Count() > 0)
                        {
                            MovimentoAnaliticoCom movimentoAnaliticoCom = new MovimentoAnaliticoCom();
                            if (mIdDocToMovCom[mIdDocToMovCom.First().Key].Testa != null)
                            {
                                EntityMapper.Copy(mIdDocToMovCom[mIdDocToMovCom.First().Key].Testa, movimentoAnaliticoCom.Testa, new List<string>
                                    {
                                        nameof(TestaMovimentoAnaliticoComCollegatoEntity.IdMovCommessa),
                                        nameof(TestaMovimentoAnaliticoComCollegatoEntity.IdDoc),
                                        nameof(TestaMovimentoAnaliticoComCollegatoEntity.TipoDocumento),
                                        nameof(TestaMovimentoAnaliticoComCollegatoEntity.NrRegistrazione),
                                        nameof(TestaMovimentoAnaliticoComCollegatoEntity.MovimentoManuale),
                                        nameof(TestaMovimentoAnaliticoComCollegatoEntity.DataRegistrazione),
                                        nameof(TestaMovimentoAnaliticoComCollegatoEntity.DataCompetenza)
                                    });
                                // movimentoComManuale is set whenever an entry was added to the dictionary, so
                                // at this point it is always true.
                                movimentoAnaliticoCom.Testa.MovimentoManuale = movimentoComManuale;
                                mDocumentoOperativoEntity.SetMovimentoAnaliticoCom(movimentoAnaliticoCom);
                            }
                        }
                        // The null check is needed because this dictionary exists only in detailed
                        // mode. The template is built like the order one, with the same kinds of
                        // fields left out.
                        if (mIdDocToMovCdcDettagli != null && mIdDocToMovCdcDettagli.Count() > 0)
                        {
                            MovimentoAnaliticoCdc movimentoAnaliticoCdc = new MovimentoAnaliticoCdc();
                            if (mIdDocToMovCdcDettagli[mIdDocToMovCdcDettagli.First().Key].Testa != null)
                            {
                                EntityMapper.Copy(mIdDocToMovCdcDettagli[mIdDocToMovCdcDettagli.First().Key].Testa, movimentoAnaliticoCdc.Testa, new List<string>
                                    {
                                        nameof(TestaMovimentoAnaliticoCdcCollegatoEntity.IdMovCDC),
                                        nameof(TestaMovimentoAnaliticoCdcCollegatoEntity.IdDoc),
                                        nameof(TestaMovimentoAnaliticoCdcCollegatoEntity.TipoDocumento),
                                        nameof(TestaMovimentoAnaliticoCdcCollegatoEntity.NrRegistrazione),
                                        nameof(TestaMovimentoAnaliticoCdcCollegatoEntity.MovimentoManuale),
                                        nameof(TestaMovimentoAnaliticoCdcCollegatoEntity.DataRegistrazione),
                                        nameof(TestaMovimentoAnaliticoCdcCollegatoEntity.DataCompetenza)
                                    });
                                // movimentoCdcManuale is set whenever an entry was added, so at this point it is
                                // always true.
                                movimentoAnaliticoCdc.Testa.MovimentoManuale = movimentoCdcManuale;
                                mDocumentoOperativoEntity.SetMovimentoAnaliticoCdcDettagli(movimentoAnaliticoCdc);
                            }
                        }
                    }
                    // The message is a warning when ControlloIntegrita is set and information
                    // otherwise. Without integrity control, the extra sentence is passed as the
                    // argument for the {0} placeholder.
                    if (presentiCdcManuali)
                    {
                        importatoreResult.MessageList.Add(new MessageItem("Si stanno importando movimenti analitici per centri di costo manuali.{0}", -1, Entity.ControlloIntegrita ? MessageType.Warning : MessageType.Info, Entity.ControlloIntegrita ? string.Empty : " Potrebbero verificarsi delle incongruenze."));
                    }
                }
            }
            // For invoice sources, the margin-scheme flag comes from the sectional found by
            // register type, the parent registration year and the document's sectional code.
            if (Entity.Source == TipologiaDocumento.FatturaImmediata || Entity.Source == TipologiaDocumento.FatturaImmediataAcquisto)
            {
                mDocumentoOperativoEntity.SezionaleAlMargine = AlbeTorCommon.GetSezionaleIva(base.AlbeTor, Entity.TipoRegistro, (short)Entity.DataRegistrazionePadre.Year, mDocumentoOperativoEntity.SezionaleIva).RegIvaMargineGlobale;
            }
        }
    }
}
