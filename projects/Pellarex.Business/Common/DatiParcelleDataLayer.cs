/*
 * Reads, defaults, saves and deletes parcel data kept as a header row in PRCDatiParcelle with its
 * lines in PRCDatiParcelleRighe, linked to a document by type and id or found by IdParcella. The
 * Read overloads load the header, can fill its blank codes from the supplier record through
 * ApplicaDefaultAnagrafica, and then attach the lines from Read_Parcella_Righe. A new parcel
 * starts with IdParcella -1 from ImpostaDefaultDati. PrepareUpdate must run before Update so that
 * the header gets a real id from the counter and the added lines carry that id. Writes use a
 * DataDB passed in by the caller, while reads open their own through DataDBFactory. A separate
 * path rewrites parcel data held in proforma tables named by the caller.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Pellarex.Common
{
    /// <summary>
    /// Data access for parcel headers and lines, built on DataLayerBase, whose AlbeTor member
    /// supplies company settings and lookups.
    /// </summary>
    public class DatiParcelleDataLayer : DataLayerBase
    {
        /// <summary>
        /// Protected, so only subclasses can create it; itemName is passed straight to the base
        /// class.
        /// </summary>
        protected DatiParcelleDataLayer(string itemName) : base(itemName)
        {

        }
        /// <summary>
        /// Reads the parcel linked to a document, matched on TipoDocumento and IdDocumento. When
        /// applicaDefaultAnagrafica is set, blank codes are filled from the supplier; existing
        /// values are kept.
        /// </summary>
        public DatiParcelle Read(TipologiaDocumento tipoDocumento, int idDocumento, bool applicaDefaultAnagrafica)
        {
            // This empty instance is replaced by the ExecuteRead result, so the null checks below
            // are what guard the case where no parcel is returned.
            DatiParcelle result = new DatiParcelle();
            StringBuilder sql = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@tipoDocumento", DataType.Int, tipoDocumento));
            parameters.Add(new DataParameter("@idDocumento", DataType.Int, idDocumento));

            // The same column list appears in the other Read overload, so a new column must be
            // added to both for the two reads to stay consistent.
            sql.Append("SELECT IdParcella, IdPrimaNota, IdAnagrafica, Ritenuta, RitenutaVB, ContributoEnasarcoPerc, ContributoEnasarcoPercVB, Contributo, ContributoVB, ");
            sql.Append("ContributoInail, ContributoInailVB, EnasarcoPerc, EnasarcoPercVB, EnasarcoAz, EnasarcoAzVB, ContributoPerc, ContributoPercVB, ContributoInailPerc, ContributoInailPercVB, ");
            sql.Append("Imponibile, NonImponibile, Rivalsa, Cassa, Bolli, Imposta, TotaleDocumento, CodIvaRivalsa, CodIvaCassa, ImponibileSoggRa, NonImponibileSoggRa, RivalsaSoggRa, ");
            sql.Append("BolliSoggRa, ImponibileSoggInps, NonImponibileSoggInps, CassaSoggInps, BolliSoggInps, CompensoLordo, CompensoNonSoggRa, CompensoSoggRa, ");
            sql.Append("ContributoAz, CalcoliManuali, ImportoDaPagare, ContributoInailAz, CodCompensi, ImponibileSoggEnasarco, NonImponibileSoggEnasarco, RivalsaSoggEnasarco, BolliSoggEnasarco, ");
            sql.Append("CompensoNonSoggEnasarco, CompensoSoggEnasarco, CodScaglioneInail, ImponibileContrib, CodCausale, CodScaglione, ImponibileVB, ");
            sql.Append("NonImponibileVB, RivalsaVB, CassaVB, BolliVB, ImpostaVB, TotaleDocumentoVB, CompensoLordoVB, CompensoNonSoggRaVB, CompensoSoggRaVB, ImponibileContribVB, ");
            sql.Append("ContributoAzVB, ImportoDaPagareVB, ContributoInailAzVB, PercEnasarco, ImponibileContribInail, ImponibileContribInailVB, SpAnticipate, SpAnticipateVB, ImportoNetto, ImportoNettoVB, CodTipologiaReddituale ");
            sql.Append("FROM PRCDatiParcelle ");
            sql.Append("WHERE TipoDocumento = @tipoDocumento ");
            // The leading space keeps this condition apart from the previous clause once the
            // fragments are joined.
            sql.Append(" AND IdDocumento = @idDocumento");

            result = db.ExecuteRead<DatiParcelle>(sql.ToString(), parameters);

            // Defaults are applied before the lines are loaded and with nuovaParcella false, so
            // only blank codes change and the subjection flags keep their stored values.
            if (applicaDefaultAnagrafica && result != null)
                ApplicaDefaultAnagrafica(result);

            // Lines come from a separate query on another connection, keyed by the IdParcella of
            // the header just read.
            if (result != null)
                result.Righe = new ObservableList<RigaParcellaEntity>(Read_Parcella_Righe(result.IdParcella));

            return result;
        }
        /// <summary>
        /// Same read as the overload above, but keyed directly on IdParcella instead of on the
        /// owning document.
        /// </summary>
        public DatiParcelle Read(int idParcella, bool applicaDefaultAnagrafica)
        {
            DatiParcelle result = new DatiParcelle();
            StringBuilder sql = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@idParcella", DataType.Int, idParcella));

            sql.Append("SELECT IdParcella, IdPrimaNota, IdAnagrafica, Ritenuta, RitenutaVB, ContributoEnasarcoPerc, ContributoEnasarcoPercVB, Contributo, ContributoVB, ");
            sql.Append("ContributoInail, ContributoInailVB, EnasarcoPerc, EnasarcoPercVB, EnasarcoAz, EnasarcoAzVB, ContributoPerc, ContributoPercVB, ContributoInailPerc, ContributoInailPercVB, ");
            sql.Append("Imponibile, NonImponibile, Rivalsa, Cassa, Bolli, Imposta, TotaleDocumento, CodIvaRivalsa, CodIvaCassa, ImponibileSoggRa, NonImponibileSoggRa, RivalsaSoggRa, ");
            sql.Append("BolliSoggRa, ImponibileSoggInps, NonImponibileSoggInps, CassaSoggInps, BolliSoggInps, CompensoLordo, CompensoNonSoggRa, CompensoSoggRa, ");
            sql.Append("ContributoAz, CalcoliManuali, ImportoDaPagare, ContributoInailAz, CodCompensi, ImponibileSoggEnasarco, NonImponibileSoggEnasarco, RivalsaSoggEnasarco, BolliSoggEnasarco, ");
            sql.Append("CompensoNonSoggEnasarco, CompensoSoggEnasarco, CodScaglioneInail, ImponibileContrib, CodCausale, CodScaglione, ImponibileVB, ");
            sql.Append("NonImponibileVB, RivalsaVB, CassaVB, BolliVB, ImpostaVB, TotaleDocumentoVB, CompensoLordoVB, CompensoNonSoggRaVB, CompensoSoggRaVB, ImponibileContribVB, ");
            sql.Append("ContributoAzVB, ImportoDaPagareVB, ContributoInailAzVB, PercEnasarco, ImponibileContribInail, ImponibileContribInailVB, SpAnticipate, SpAnticipateVB, ImportoNetto, ImportoNettoVB, CodTipologiaReddituale ");
            sql.Append("FROM PRCDatiParcelle ");
            sql.Append("WHERE IdParcella = @idParcella ");

            result = db.ExecuteRead<DatiParcelle>(sql.ToString(), parameters);

            if (applicaDefaultAnagrafica && result != null)
                ApplicaDefaultAnagrafica(result);

            if (result != null)
                result.Righe = new ObservableList<RigaParcellaEntity>(Read_Parcella_Righe(result.IdParcella));

            return result;
        }
        /// <summary>
        /// Gathers everything needed to work on an existing parcel: the header and lines read
        /// without supplier defaults, the percipient settings built from them, and an empty VAT
        /// summary for the given exchange rate.
        /// </summary>
        public DatiParcellaResult ReadDatiParcellaCompleti(int idParcella, Cambio cambio)
        {
            DatiParcellaResult datiParcellaResult = new DatiParcellaResult();

            DatiParcelle datiParcella = Read(idParcella, false);
            datiParcellaResult.DatiParcella = datiParcella;

            // If no parcel was found, datiParcella is null and SetImpostazioni returns settings
            // with nothing loaded.
            datiParcellaResult.ImpostazioniPercipienti = SetImpostazioni(datiParcella);

            // The VAT summary uses the fiscal document family, the caller's exchange rate and the
            // company's full VAT rate table; nothing in it depends on the parcel read above.
            CastellettoIva castellettoIvaEDI = new CastellettoIva(TipoFamigliaDocumento.Fiscale, cambio, AlbeTorCommon.GetAliquotaIvaArray(base.AlbeTor));
            castellettoIvaEDI.QuadraImpostaInValuta = AlbeTorCommon.GetParametriAziendaContabili(base.AlbeTor).QuadraImpostaInValuta;
            datiParcellaResult.CastellettoIva = castellettoIvaEDI;
           
            return datiParcellaResult;
        }
        /// <summary>
        /// Builds the withholding settings for a parcel. For a null parcel it returns a fresh
        /// ImpostazioniPercipienti with no parameters set.
        /// </summary>
        public ImpostazioniPercipienti SetImpostazioni(DatiParcelle datiParcella)
        {
            ImpostazioniPercipienti impostazioni = new ImpostazioniPercipienti();

            if (datiParcella != null)
            {
                // Company-wide parameters come first, then the INPS and INAIL brackets, supplier
                // and causal selected by the parcel's own codes.
                impostazioni.SetParametriAziendaPercipienti(AlbeTorCommon.GetParametriAziendaPercipienti(base.AlbeTor));
                impostazioni.SetParametriAziendaAcquisti(AlbeTorCommon.GetParametriAziendaAcquisti(base.AlbeTor));
                impostazioni.SetScaglioniInps(AlbeTorCommon.GetScaglioniInps(base.AlbeTor, datiParcella.Scaglione));
                impostazioni.SetScaglioniInail(AlbeTorCommon.GetScaglioniInail(base.AlbeTor, datiParcella.CodiceScaglioneInail));
                impostazioni.SetDefaultAnagrafica(AlbeTorCommon.GetAnagraficaFornitore(base.AlbeTor, datiParcella.IdAnagrafica));
                impostazioni.SetCausalePercipienti(AlbeTorCommon.GetCausaliPercipienti(base.AlbeTor, datiParcella.Causale));

                // Runs after the setters above because it reads SpeseSoggetteRitenutaAcconto and
                // CassaSoggettaRitenuta from impostazioni. Each pair of arguments couples a
                // subjection value with its amount: taxable, advanced expenses, non-taxable,
                // recharge, fund and stamp duty.
                impostazioni.CompensoLordoIrpef = UtilityPercipienti.CalcolaCompensoLordoSoggetto(datiParcella.ImponibileSoggettoRitenutaAcconto, datiParcella.Imponibile,
                                                                                                           impostazioni.SpeseSoggetteRitenutaAcconto, datiParcella.SpeseAnticipate,
                                                                                                           datiParcella.NonImponibileSoggettoRitenutaAcconto, datiParcella.NonImponibile,
                                                                                                           datiParcella.RivalsaSoggettaRitenutaAcconto, datiParcella.Rivalsa,
                                                                                                           impostazioni.CassaSoggettaRitenuta, datiParcella.Cassa,
                                                                                                           datiParcella.BolliSoggettiRitenutaAcconto, datiParcella.Bolli);
                
                // Same calculation as for IRPEF, but every pair uses the Enasarco subjection
                // values instead of the withholding-tax ones.
                impostazioni.CompensoLordoEnasarco = UtilityPercipienti.CalcolaCompensoLordoSoggetto(datiParcella.ImponibileSoggettoEnasarco, datiParcella.Imponibile,
                                                                                                           impostazioni.SpeseSoggetteEnasarco, datiParcella.SpeseAnticipate,
                                                                                                           datiParcella.NonImponibileSoggettoEnasarco, datiParcella.NonImponibile,
                                                                                                           datiParcella.RivalsaSoggettaEnasarco, datiParcella.Rivalsa,
                                                                                                           impostazioni.CassaSoggettaEnasarco, datiParcella.Cassa,
                                                                                                           datiParcella.BolliSoggettoEnasarco, datiParcella.Bolli);
            }

            return impostazioni;
        }
        /// <summary>
        /// Creates an unsaved parcel for a supplier. The -1 id is the marker PrepareUpdate looks
        /// for. Passing nuovaParcella true also copies the supplier's subjection flags, not just
        /// blank codes.
        /// </summary>
        public DatiParcelle ImpostaDefaultDati(int idAnagrafica)
        {
            DatiParcelle datiParcella = new DatiParcelle();
            datiParcella.IdParcella = -1;
            ApplicaDefaultAnagrafica(datiParcella, idAnagrafica, true);
            return datiParcella;
        }
        /// <summary>
        /// Must run before Update. Righe must not be null, since both loops enumerate it.
        /// </summary>
        public void PrepareUpdate(DatiParcelle datiParcella)
        {
            //Imposto flag state 
            if (datiParcella.IdParcella == -1)
            {
                // A new header marks every line as Added too, so all of them are inserted together
                // with it.
                datiParcella.State = EntityState.Added;

                foreach (RigaParcellaEntity riga in datiParcella.Righe)
                    riga.State = EntityState.Added;

                //Ottengo numeratore generale
                datiParcella.IdParcella = GetNextCounter("PRCDatiParcelle");
            }

            // This also covers lines added to a parcel that already exists. Existing lines keep
            // their id, and new ones take the header's id, whether freshly assigned or already
            // stored.
            foreach (RigaParcellaEntity riga in datiParcella.Righe.Where(r => r.State == EntityState.Added))
                riga.IdParcella = datiParcella.IdParcella;
        }
        /// <summary>
        /// Convenience overload where the old document type equals the new one.
        /// </summary>
        public void Update(DataDB db, DatiParcelle datiParcella, TipologiaDocumento tipoDocumento, int idDocumento)
        {
            Update(db, datiParcella, tipoDocumento, tipoDocumento, idDocumento);
        }
        /// <summary>
        /// Saves header and lines through the caller's DataDB after stamping the owning document
        /// onto the header.
        /// </summary>
        public virtual void Update(DataDB db, DatiParcelle datiParcella, TipologiaDocumento tipoDocumento, TipologiaDocumento oldTipoDocumento, int idDocumento)
        {
            int idDoc = 0;

            idDoc = datiParcella.IdDocumento;
            // An IdDocumento already on the parcel wins; the parameter is used only when it is 0.
            // For example, a parcel with IdDocumento 0 saved for document 57 ends up with
            // IdDocumento 57.
            if (idDoc == 0)
            {
                idDoc = idDocumento;
            }

            datiParcella.IdDocumento = idDoc;
            datiParcella.TipoDocumento = tipoDocumento;
            // For the two self-invoice prima nota types, the owning document is itself the prima
            // nota, so IdPrimaNota gets the same id.
            if (tipoDocumento == TipologiaDocumento.PrimaNotaAutoFatt || tipoDocumento == TipologiaDocumento.PrimaNotaAutoFattInc)
            {
                datiParcella.IdPrimaNota = idDoc;
            }

            // The header is written before its lines, which refer to it through IdParcella.
            db.ExecuteUpdate(datiParcella, "SELECT * FROM PRCDatiParcelle");
            db.ExecuteUpdate(datiParcella.Righe, "SELECT * FROM PRCDatiParcelleRighe");
        }
        /// <summary>
        /// Deletes the parcel linked to a document: it looks up the IdParcella, then removes the
        /// lines before the header.
        /// </summary>
        public void EliminaDatiParcella(DataDB db, TipologiaDocumento tipoDocumento, int idDocumento)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@tipoDocumento", DataType.Int, tipoDocumento));
            parameters.Add(new DataParameter("@idDocumento", DataType.Int, idDocumento));

            // Recupero IdParcella
            StringBuilder sqlPRCDatiParcelle = new StringBuilder();
            sqlPRCDatiParcelle.Append("SELECT IdParcella FROM PRCDatiParcelle ");
            sqlPRCDatiParcelle.Append("WHERE TipoDocumento = @tipoDocumento ");
            sqlPRCDatiParcelle.Append(" AND IdDocumento = @idDocumento");
            System.Data.DataTable dtPRCDatiParcelle = new System.Data.DataTable();
            db.ExecuteRead(dtPRCDatiParcelle, sqlPRCDatiParcelle.ToString(), parameters);
            // The id found is added to the same parameter collection that is used by both deletes.
            // When no header matches, the value is 0.
            parameters.Add(new DataParameter("@IdParcella", DataType.Int,
                dtPRCDatiParcelle.Rows.Count > 0 ? dtPRCDatiParcelle.Rows[0].GetField<int>("IdParcella") : 0));

            // Lines go first so that no line is left pointing to a removed header.
            sqlPRCDatiParcelle.Clear();
            sqlPRCDatiParcelle.Append("DELETE FROM PRCDatiParcelleRighe ");
            sqlPRCDatiParcelle.Append("WHERE idParcella = @idParcella");
            db.ExecuteCommand(sqlPRCDatiParcelle.ToString(), parameters);

            sqlPRCDatiParcelle.Clear();
            sqlPRCDatiParcelle.Append("DELETE FROM PRCDatiParcelle ");
            sqlPRCDatiParcelle.Append("WHERE TipoDocumento = @tipoDocumento ");
            sqlPRCDatiParcelle.Append(" AND IdDocumento = @idDocumento");
            db.ExecuteCommand(sqlPRCDatiParcelle.ToString(), parameters);
        }
        /// <summary>
        /// Fills blank codes of an existing parcel from its own stored supplier, without touching
        /// the subjection flags.
        /// </summary>
        private void ApplicaDefaultAnagrafica(DatiParcelle datiParcelle)
        {
            ApplicaDefaultAnagrafica(datiParcelle, datiParcelle.IdAnagrafica, false);
        }
        /// <summary>
        /// Copies the supplier's income type, causal, INAIL bracket and INPS bracket only into
        /// fields that are null or whitespace. When nuovaParcella is set, it also overwrites the
        /// four subjection flags.
        /// </summary>
        private void ApplicaDefaultAnagrafica(DatiParcelle testaParcelle, int idAnagrafica, bool nuovaParcella)
        {
            AnagraficaFornitore fornitore =  AlbeTorCommon.GetAnagraficaFornitore(base.AlbeTor, idAnagrafica);

            if (string.IsNullOrWhiteSpace(testaParcelle.CodTipologiaReddituale))
                testaParcelle.CodTipologiaReddituale = fornitore.CodTipologiaReddituale;

            if (string.IsNullOrWhiteSpace(testaParcelle.Causale))
                testaParcelle.Causale = fornitore.PercipienteCausale;

            if (string.IsNullOrWhiteSpace(testaParcelle.CodiceScaglioneInail))
                testaParcelle.CodiceScaglioneInail = fornitore.PercipienteScaglioneInail;

            if (string.IsNullOrWhiteSpace(testaParcelle.Scaglione))
                testaParcelle.Scaglione = fornitore.PercipienteScaglioneInps;

            if (nuovaParcella)
            {
                // Taxable and non-taxable amounts get the same supplier flag, once for withholding
                // tax and once for INPS.
                testaParcelle.ImponibileSoggettoRitenutaAcconto = fornitore.PercipienteSoggettoaRitenuta;
                testaParcelle.NonImponibileSoggettoRitenutaAcconto = fornitore.PercipienteSoggettoaRitenuta;
                testaParcelle.ImponibileSoggettoInps = fornitore.PercipienteSoggettoaInps;
                testaParcelle.NonImponibileSoggettoInps = fornitore.PercipienteSoggettoaInps;
            }
        }
        /// <summary>
        /// Loads a parcel's lines together with the account description and the analytic flags.
        /// </summary>
        private List<RigaParcellaEntity> Read_Parcella_Righe(int idParcella)
        {
            // The INNER JOIN drops any line whose CodConto is missing from STDPianoDeiConti. The
            // LEFT JOIN keeps lines without an analytic causal; for those, the CASE yields 0, so a
            // cost-centre or job movement flag is 1 only when both the causal and the account have
            // it set. TipoCliFor is returned under two aliases, and a null GeneraRateiRisconti
            // reads as 0.
            string sql = @"SELECT IdParcella, IdRiga, NrRiga, TipoRiga, ValoreUnitario, ValoreUnitarioVB, CodIva, DP.CodConto, 
                                    PDC.Descrizione as DescrizioneConto, CodArt, DP.Descrizione, CodCommessa, DP.CodCDC, CodSottocommessa, DP.CodSottoCDC, Qta, 
                                    LinkIdRiga, RigaModificata, PDC.TipoCliFor as CodiceContoGestitoCliFor, PDC.TipoCliFor as CodiceContoTipoAnagrafica, CodCausaleAnalitica, CodContoAnaliticoCOM, CodContoAnaliticoCDC,
                                    DP.NrGiorniRateiRisconti, DataInizioRateiRisconti, DataFineRateiRisconti, ISNULL(GeneraRateiRisconti,0) AS GeneraRateiRisconti, 
                                    GeneraMovCdc = CASE AC.GeneraMovCdc WHEN 1 THEN CASE PDC.GeneraMovCdc WHEN 1 THEN 1 ELSE 0 END ELSE 0 END, 
									GeneraMOvCom = CASE AC.GeneraMovCom WHEN 1 THEN CASE PDC.GeneraMovCom WHEN 1 THEN 1 ELSE 0 END ELSE 0 END
                                FROM PRCDatiParcelleRighe DP
                                INNER JOIN STDPianoDeiConti PDC ON DP.CodConto = PDC.CodConto
                                LEFT JOIN ANACausaliMovimenti AC ON AC.CodCausale = DP.CodCausaleAnalitica 
                                WHERE IdParcella = @idParcella ";

            DataDB db = DataDBFactory.DBCreate();
            return db.ExecuteRead<List<RigaParcellaEntity>>(sql, new DataParameter("@idParcella", DataType.Int, idParcella));
        }
        /// <summary>
        /// Moves a parcel from a self-invoice prima nota to another document: it rewrites
        /// IdDocumento and TipoDocumento and sets IdPrimaNota to 0.
        /// </summary>
        public void ModificaDatiParcella(DataDB db, int idPrimaNota, TipologiaDocumento tipoDocumentoCollegato, int idDocumentoCollegato)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@idDocumentoCollegato", DataType.Int, idDocumentoCollegato));
            parameters.Add(new DataParameter("@tipoDocumentoCollegato", DataType.Int, tipoDocumentoCollegato));
            parameters.Add(new DataParameter("@idPrimaNota", DataType.Int, idPrimaNota));

            // Only rows stored with type PrimaNotaAutoFatt match, through the integer literal
            // added to the SQL; PrimaNotaAutoFattInc rows are left unchanged.
            db.ExecuteCommand(@"UPDATE PRCDatiParcelle SET IdDocumento = @idDocumentoCollegato, TipoDocumento = @tipoDocumentoCollegato, IdPrimaNota = 0 WHERE IdDocumento = @idPrimaNota AND TipoDocumento = " + (int)TipologiaDocumento.PrimaNotaAutoFatt, parameters);
        }
        /// <summary>
        /// Rewrites the proforma copy of a parcel in tables named by the caller. It does nothing
        /// unless the data comes from agent proformas and a header table name is given.
        /// </summary>
        public void UpdateParcellaProforma(DataDB db, ParametriDatiParcelle parametriDatiParcelle, DefinizioneDatiParcellaEntity definizioneDatiParcellaEntity)
        {
           if (parametriDatiParcelle.FromProformaAgenti && parametriDatiParcelle.TabellaDatiParcelleProforma != null)
            {
                string tabellaDatiParcelleProforma = parametriDatiParcelle.TabellaDatiParcelleProforma;
                string tabellaRigheDatiParcelleProforma = parametriDatiParcelle.TabellaRigheDatiParcelleProforma;
                int idRigaPadre = parametriDatiParcelle.IdRigaPadre;
                // IdRigaPadre is used both as the header's IdParcella and as the parent key of the
                // proforma lines.
                DataParameter idRigaPadreParam = new DataParameter("IdRiga", DataType.Int, idRigaPadre);
                StringBuilder sQLOffdleri = new StringBuilder();

                sQLOffdleri.AppendFormat("Select * from {0} where IdParcella=@IdParcella", tabellaDatiParcelleProforma);
                var datiParcella = db.ExecuteRead<RigaSelezioneProformaAgentiDatiParcella>(sQLOffdleri.ToString(), new DataParameter("IdParcella", DataType.Int, idRigaPadre));
                sQLOffdleri.Clear();

                // The table names are put into the SQL text directly, while the ids go through
                // parameters.
                db.ExecuteUpdate(definizioneDatiParcellaEntity.GetDatiParcelle(datiParcella), "select * from " + tabellaDatiParcelleProforma);

                sQLOffdleri.Clear();
                // Old proforma lines are removed before the recalculated set is inserted, so this
                // is a full replacement, not a merge.
                sQLOffdleri.AppendFormat("Delete {0} where IdRigaPadre = @IdRiga", tabellaRigheDatiParcelleProforma);
                db.ExecuteCommand(sQLOffdleri.ToString(), idRigaPadreParam);

                // Header totals are refreshed and the calculations run before the lines are
                // copied, so the saved lines reflect both.
                definizioneDatiParcellaEntity.DatiParcella.AggiornaImportiTestaParcella();

                definizioneDatiParcellaEntity.Parametri.EseguiCalcoli(definizioneDatiParcellaEntity.DatiParcella, definizioneDatiParcellaEntity.CastellettoIvaEDI, definizioneDatiParcellaEntity.Impostazioni);
                // Every line is inserted as new under the same parent id, matching the delete
                // above.
                db.ExecuteUpdate(GetRigheDatiParcella(definizioneDatiParcellaEntity.DatiParcella.Righe, idRigaPadre), "select * from " + tabellaRigheDatiParcelleProforma);

            }
        }
        /// <summary>
        /// Copies each parcel line into a selection line using EntityMapper, sets the parent id and
        /// marks it Added. An empty list gives an empty result.
        /// </summary>
        private List<RigaParcellaSelezione> GetRigheDatiParcella(ObservableList<RigaParcellaEntity> righeParcellaEntity, int idRigaPadre)
        {
            List<RigaParcellaSelezione> Lista = new List<RigaParcellaSelezione>();

            righeParcellaEntity.ToList().ForEach(p => { RigaParcellaSelezione newEl = new RigaParcellaSelezione(); EntityMapper.Copy(p, newEl); newEl.IdRigaPadre = idRigaPadre; newEl.State = EntityState.Added; Lista.Add(newEl); });
            return Lista;
        }

        /// <summary>
        /// True when at least one row of _TMPDistintaEnasarcoMaster records this document type and
        /// id as the document it generated; the check uses its own connection.
        /// </summary>
        public bool IsParcellaFromProforma(TipologiaDocumento tipoDocumento, int idDocumento)
        {
            StringBuilder sql = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();

            System.Data.DataTable dt = new System.Data.DataTable();
            DataParameters parameters = new DataParameters
            {
                   new DataParameter("@TipoDocumento", DataType.Int, tipoDocumento),
                   new DataParameter("@IdDocumento", DataType.Int, idDocumento)
            };

            sql.Append("SELECT * FROM _TMPDistintaEnasarcoMaster WHERE IdDocumentoGenerato = @IdDocumento AND TipoDocumentoGenerato = @TipoDocumento ");
            db.ExecuteRead(dt, sql.ToString(), parameters);

            return dt.Rows.Count > 0;
        }

    }
}
