/*
 * Prepares and finishes the fee-note (parcella) dialog for purchase-side documents. Read builds
 * the entity through one of three paths: it loads saved or default data, it reuses a parcella the
 * caller passed in, or it rebuilds the rows from the agent proforma tables named in the
 * parameters. Action then either turns the parcella rows into purchase-document rows or saves the
 * proforma through the data layer. Every helper works on the same entity held in the base field
 * mEntity, reached through Entity. Read must therefore run before Action, and the entity's
 * settings must be set before any row is built.
 */
using Pellarex.Acquisti;
using Pellarex.Analitica;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Pellarex.Common
{
    /// <summary>
    /// Modal engine for fee-note data. All its state is the base-class entity, so its private
    /// helpers read and change Entity.Parametri, Entity.Impostazioni and Entity.DatiParcella rather
    /// than passing values to one another.
    /// </summary>
    public class DefinizioneDatiParcellaEngine : ModalEngineBase
    {
        protected DefinizioneDatiParcellaEngine(string itemName) : base(itemName) { }

        /// <summary>
        /// Typed view of mEntity. The as cast gives null when mEntity is unset or of another type,
        /// and the members below dereference it without a check, so base.Read must have stored a
        /// DefinizioneDatiParcellaEntity first.
        /// </summary>
        protected DefinizioneDatiParcellaEntity Entity
        {
            get
            {
                return this.mEntity as DefinizioneDatiParcellaEntity;
            }
        }

        /// <summary>
        /// Builds the entity in a fixed order: parameters and VAT rates first, then the parcella
        /// and its settings, then the proforma overrides, and last the company and analytic flags.
        /// Each later step reads what the earlier ones set.
        /// </summary>
        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            #region Acquisizione parametri
            // Must come first, because every use of Entity below reads mEntity.
            this.mEntity = base.Read(param);
            // Callers must pass a ParametriDatiParcelle here. For any other type the as cast
            // yields null, and datiParcellePE is dereferenced without a check.
            var datiParcellePE = param as ParametriDatiParcelle;
            // The connection and query builder are used only in the proforma branch below.
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder querySql = new StringBuilder();
            Entity.Parametri = datiParcellePE;
            // Outside the proforma flow, a passed parcella whose ContributoEnasarcoTotale is
            // exactly 0 is marked as having reached the ceiling. A total of 12.50, for example,
            // leaves the flag as the caller set it.
            if (!datiParcellePE.FromProformaAgenti && Entity.Parametri.Parcella != null && Entity.Parametri.Parcella.ContributoEnasarcoTotale == 0)
            {
                Entity.Parametri.MassimaleRaggiunto = true;
            }
            // VAT rates are loaded from the company tables only when the caller did not supply
            // them.
            if (Entity.Parametri.AliquoteIvaEDI == null)
            {
                Entity.Parametri.SetAliquoteIvaEDI(AlbeTorCommon.GetAliquotaIvaArray(this.AlbeTor));
            }
            #endregion Acquisizione parametri
            // This is true when no parcella was passed, or when the call comes from the proforma
            // flow. A proforma therefore always rereads the data even if a Parcella is present.
            if (Entity.Parametri.Parcella == null || (Entity.Parametri.Parcella != null && datiParcellePE.FromProformaAgenti))
            {

                LeggiDatiParcella();



            }
            else
            {
                // Reuses the caller's parcella as it is and recomputes only its settings, VAT
                // summary and totals.
                Entity.SetDatiParcella(Entity.Parametri.Parcella);
                AggiornaImpostazioni();
            }

            // In the proforma flow the header read above is replaced by the proforma header, whose
            // IdParcella equals IdRigaPadre. The table name is inserted into the SQL text, while
            // the id is bound as a parameter.
            if (datiParcellePE.FromProformaAgenti)
            {
                int idRigaPadre = datiParcellePE.IdRigaPadre;
                DataParameter parIdRigaPadre = new DataParameter("IdRigaPadre", DataType.Int, idRigaPadre);
                querySql.Clear();
                querySql.AppendFormat("Select * from {0} where IdParcella = @IdRigaPadre", datiParcellePE.TabellaDatiParcelleProforma);
                Entity.DatiParcella = db.ExecuteRead<DatiParcelle>(querySql.ToString(), parIdRigaPadre);
                int idAgente = Entity.Parametri.IdAgenteCollegato;
                // This uses the causale code stored in Impostazioni by LeggiDatiParcella. If the
                // lookup is valid, its Enasarco percentages for this agent at DataCompetenza
                // replace the ones already held and are pushed back to the entity. Otherwise the
                // earlier percentages remain.
                var causaleProforma = AlbeTorCommon.GetCausaliPercipienti(this.AlbeTor, Entity.Impostazioni.CausalePercipientiEDI.CodiceCausale, idAgente, datiParcellePE.DataCompetenza);
                if (causaleProforma.IsValid)
                {
                    Entity.Impostazioni.CausalePercipientiEDI.PercentualeEnasarco = causaleProforma.PercentualeEnasarco;
                    Entity.Impostazioni.CausalePercipientiEDI.PercentualeEnasarcoAzienda = causaleProforma.PercentualeEnasarcoAzienda;
                    Entity.SetCausalePercipienti(Entity.Impostazioni.CausalePercipientiEDI);
                }

                //devo svuotare le righe parcelle
                Entity.DatiParcella?.Righe.Clear();
                // These are copied before any row is built, because the spese-anticipate row below
                // is created from Entity.SpeseAnticipate.
                Entity.CompensoAgente = datiParcellePE.CompensoAgente;
                Entity.SpeseAnticipate = datiParcellePE.SpeseAnticipate;
                string tabellaProforma = datiParcellePE.TabellaDatiParcelleProforma;
                string tabellaRighe = datiParcellePE.TabellaRigheDatiParcelleProforma;
                querySql.Clear();
                // Saved proforma rows are linked by the same IdRigaPadre as the header.
                querySql.AppendFormat("Select * from {0} where IdRigaPadre = @IdRigaPadre", tabellaRighe);
                var righeDatiParcella = db.ExecuteRead<ObservableList<RigaParcellaEntity>>(querySql.ToString(), parIdRigaPadre);
                // When no proforma header was found, DatiParcella is null and the rows, totals and
                // calculations below are skipped.
                if (Entity.DatiParcella != null)
                {
                    // With no saved rows, the rows are rebuilt from the parameters. Spese
                    // anticipate come first, then the compenso and up to six optional rows,
                    // numbered in that order.
                    if (righeDatiParcella.Count == 0)
                    {
                        //devo aggiungere le spese anticipate
                        if (Entity.SpeseAnticipate != 0)
                        {
                            AddRigaParcella(Entity.DatiParcella, TipoRigaParcella.SpeseAnticipate, string.Empty, Entity.SpeseAnticipate, string.Empty);
                        }
                        SetRigaParcellaProforma(datiParcellePE);
                    }
                    else
                    {
                        // Saved rows replace the list as read. Each row then has its account data,
                        // and, if licensed, its analytic accounts refreshed from the current chart
                        // of accounts.
                        Entity.DatiParcella.Righe = righeDatiParcella;
                        foreach (RigaParcellaEntity riga in Entity.DatiParcella.Righe)
                        {
                            AggiornaDatiContoContabile(riga);
                            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
                            {
                                this.AggiornaDatiContiAnalitici(riga);
                            }
                        }
                    }
                    // Header totals are recomputed from the rows before EseguiCalcoli, so the
                    // calculations see the new amounts.
                    Entity.DatiParcella.AggiornaImportiTestaParcella();
                    Entity.Parametri.EseguiCalcoli(Entity.DatiParcella, Entity.CastellettoIvaEDI, Entity.Impostazioni);
                }

            }


            // This runs on every path, after the parcella is set up.
            ImpostaParametri();
            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
            {
                // The method argument is not read. The causale is taken from
                // Entity.Parametri.CodCausaleAnalitica inside the method.
                ImpostaGenerazioneAnaliticaDaCausale(Entity.Parametri.CodCausaleAnalitica);
            }

            return this.Entity;
        }

        /// <summary>
        /// Overwrites the Enasarco percentages in the given settings object in place, using the
        /// agent-specific causale. When DataCompetenza is a null date, the application date is used
        /// instead. An invalid lookup leaves both percentages unchanged.
        /// </summary>
        private void RecuperaPercEnasarcoPerProforma(ParametriDatiParcelle datiParcellePE, int idAgenteCollegato, ImpostazioniPercipienti impostazioni)
        {
            var causaleProforma = AlbeTorCommon.GetCausaliPercipienti(this.AlbeTor, impostazioni.CausalePercipientiEDI.CodiceCausale, idAgenteCollegato,
                DBHelper.IsNullDate(datiParcellePE.DataCompetenza) ? UserContext.Current.DataApplicazione : datiParcellePE.DataCompetenza);
            if (causaleProforma.IsValid)
            {
                impostazioni.CausalePercipientiEDI.PercentualeEnasarco = causaleProforma.PercentualeEnasarco;
                impostazioni.CausalePercipientiEDI.PercentualeEnasarcoAzienda = causaleProforma.PercentualeEnasarcoAzienda;
            }
        }

        /// <summary>
        /// Copies the commessa and cost-centre generation flags from the analytic causale in the
        /// parameters. An invalid causale leaves the entity flags as they were.
        /// </summary>
        private void ImpostaGenerazioneAnaliticaDaCausale(string codCausaleAnalitica)
        {
            var causaleAnalitica = AlbeTorAnalitica.GetCausaleMovimentoAnalitico(this.AlbeTor, Entity.Parametri.CodCausaleAnalitica);

            if (causaleAnalitica.IsValid)
            {
                Entity.CausaleGeneraCommesse = causaleAnalitica.GeneraMovimentoCommessa;
                Entity.CausaleGeneraCdc = causaleAnalitica.GeneraMovimentoCentroDiCosto;
            }
        }

        /// <summary>
        /// Dispatches the dialog's confirm actions. Every path except a passive-cycle Ok returns
        /// null, which means no result data.
        /// </summary>
        protected override ResultEntity Action(string actionName)
        {

            switch (actionName)
            {
                case "Ok":
                    // Only document families of the passive cycle produce rows. Any other family
                    // breaks out of the switch and reaches the final return null.
                    var tipoFamiglia = UtilityGestionale.TipoFamiglia(Entity.Parametri.TipoDocumento);
                    switch (tipoFamiglia)
                    {
                        case TipoFamigliaDocumento.CicloPassivo:
                            return GeneraRigheAcquisto();
                    }
                    break;
                // Saves the proforma edits through the data layer on a fresh connection, passing
                // both the parameters and the whole entity.
                case "OkProformaAgenti":
                    var datiParcellaProformaAgenti = Entity.Parametri;
                    var datiParcelleDataLayer = this.CreateDataLayer<DatiParcelleDataLayer>("DatiParcelleDataLayer");
                    DataDB dataDB = DataDBFactory.DBCreate();
                    datiParcelleDataLayer.UpdateParcellaProforma(dataDB, datiParcellaProformaAgenti, Entity);
                    return null;
                default:
                    return null;
            }

            return null;
        }

        /// <summary>
        /// Copies the validity-date switch from the company warehouse parameters onto the entity.
        /// </summary>
        private void ImpostaParametri()
        {
            ParametriAziendaMagazzino parametriMagazzino = AlbeTorCommon.GetParametriAziendaMagazzino(this.AlbeTor);
            Entity.AbilitaGestioneDateValidita = parametriMagazzino.AbilitaGestioneDateValidita;
        }

        /// <summary>
        /// Loads the parcella for the current document, or defaults for the counterpart. It then
        /// builds the settings, VAT summary and causale, and for new documents adds a default row.
        /// For each branch, the result ends up on Entity.
        /// </summary>
        private void LeggiDatiParcella()
        {
            DatiParcelle datiParcella = new DatiParcelle();
            ImpostazioniPercipienti impostazioni = new ImpostazioniPercipienti();
            DatiParcelleDataLayer datiParcelle = this.CreateDataLayer<DatiParcelleDataLayer>("DatiParcelleDataLayer");
            if (Entity.Parametri.IdDocumento != 0)
            {
                datiParcella = datiParcelle.Read(Entity.Parametri.TipoDocumento, Entity.Parametri.IdDocumento, true);
                // A document id with no saved parcella falls back to the counterpart's defaults,
                // the same as a new document.
                if (datiParcella == null)
                {
                    datiParcella = datiParcelle.ImpostaDefaultDati(Entity.Parametri.IdAnagrafica);
                }
            }
            else
            {
                datiParcella = datiParcelle.ImpostaDefaultDati(Entity.Parametri.IdAnagrafica);
            }
            // The counterpart always comes from the parameters, even when the data was read from a
            // saved document.
            datiParcella.IdAnagrafica = Entity.Parametri.IdAnagrafica;
            impostazioni = datiParcelle.SetImpostazioni(datiParcella);
            CastellettoIvaBaseDataLayer castelletto = this.CreateDataLayer<CastellettoIvaBaseDataLayer>("CastellettoIvaBaseDataLayer");
            // The VAT summary is always read for the passive cycle, in the document's currency and
            // exchange rate. Amounts are squared in currency according to the company accounting
            // setting.
            CastellettoIva castellettoIva = castelletto.Read(TipoFamigliaDocumento.CicloPassivo, Entity.Parametri.CambioEDI);
            castellettoIva.QuadraImpostaInValuta = AlbeTorCommon.GetParametriAziendaContabili(this.AlbeTor).QuadraImpostaInValuta;
            // The causale is looked up by the parcella's own code and replaces any causale in the
            // settings just built.
            impostazioni.CausalePercipientiEDI = AlbeTorCommon.GetCausaliPercipienti(this.AlbeTor, datiParcella.Causale);
            Entity.SetImpostazioni(impostazioni);
            // Only a new document, with IdDocumento 0, gets the default first row. A saved or
            // defaulted existing document keeps its rows.
            if (Entity.Parametri.IdDocumento == 0)
            {
                AggiungiRigaDefault(datiParcella);
            }

            Entity.SetDatiParcella(datiParcella);
            // The second argument is true only for a parcella whose IdParcella is -1.
            Entity.SetCausalePercipienti(impostazioni.CausalePercipientiEDI, datiParcella.IdParcella == -1);
            Entity.SetCastellettoIva(castellettoIva);
            // Rows are taken from the e-invoice XML only when no parcella was passed. The proforma
            // path, which can reach here with Parcella set, skips it.
            if (Entity.Parametri.Parcella == null)
            {
                CompilaRigheDaXML();
            }
        }

        /// <summary>
        /// Groups the XML lines into compenso, spese anticipate, non-imponibile and stamp buckets
        /// by matching VAT percentage and nature. For example, if the compenso code resolves to 22%
        /// with nature N, lines (22, N, 100) and (22, N, 50) become one compenso row of 150. Lines
        /// matching no bucket are ignored.
        /// </summary>
        private void CompilaRigheDaXML()
        {
            if (Entity.Parametri.DatiParcellaDaXml == null || Entity.Parametri.DatiParcellaDaXml.RigheContropartitaPerAliquota == null)
            {
                // Without XML data or VAT lines, the rows from LeggiDatiParcella stay as they are
                // and no totals are recomputed here.
                return;
            }
            string aliquotaCommissioni = string.Empty;
            decimal percentualeCommissioni = decimal.Zero;
            string naturaCommissioni = string.Empty;
            decimal imponibileCommissioni = decimal.Zero;
            // When a row type has no VAT code, its percentage stays 0 and its nature stays
            // string.Empty, and only XML lines with those exact values fall into its bucket.
            this.GetDatiIvaNatura(TipoRigaParcella.Compenso, out aliquotaCommissioni, out percentualeCommissioni, out naturaCommissioni);
            string aliquotaRimborsi = string.Empty;
            decimal percentualeRimborsi = decimal.Zero;
            string naturaRimborsi = string.Empty;
            decimal nonImponibileRimborsi = decimal.Zero;
            this.GetDatiIvaNatura(TipoRigaParcella.SpeseAnticipate, out aliquotaRimborsi, out percentualeRimborsi, out naturaRimborsi);
            string aliquotaEsenti = string.Empty;
            decimal percentualeEsenti = decimal.Zero;
            string naturaEsenti = string.Empty;
            decimal esenti = decimal.Zero;
            this.GetDatiIvaNatura(TipoRigaParcella.NonImponibile, out aliquotaEsenti, out percentualeEsenti, out naturaEsenti);
            decimal percentualeIvaBolli = 0;
            string naturaIvaBolli = string.Empty;
            decimal importoBolli = 0;
            GetDatiIvaNaturaBolli(out percentualeIvaBolli, out naturaIvaBolli);
            foreach (var riga in Entity.Parametri.DatiParcellaDaXml.RigheContropartitaPerAliquota)
            {
                // Buckets are checked in this order and the first match wins. If two types resolve
                // to the same percentage and nature, all matching lines go to the earlier bucket.
                if (CheckRiga(riga, percentualeCommissioni, naturaCommissioni))
                {
                    imponibileCommissioni += riga.ImportoRiga;
                }
                else if (CheckRiga(riga, percentualeRimborsi, naturaRimborsi))
                {
                    nonImponibileRimborsi += riga.ImportoRiga;
                }
                else if (CheckRiga(riga, percentualeEsenti, naturaEsenti))
                {
                    esenti += riga.ImportoRiga;
                }
                else if (CheckRiga(riga, percentualeIvaBolli, naturaIvaBolli))
                {
                    importoBolli += riga.ImportoRiga;
                }
            }
            // Only non-zero totals create or update a row. AggiungiRiga reuses an existing row of
            // the same type, such as the default compenso row.
            if (imponibileCommissioni != decimal.Zero)
            {
                AggiungiRiga(TipoRigaParcella.Compenso, aliquotaCommissioni, imponibileCommissioni);
            }
            if (nonImponibileRimborsi != decimal.Zero)
            {
                AggiungiRiga(TipoRigaParcella.SpeseAnticipate, aliquotaRimborsi, nonImponibileRimborsi);
            }
            if (esenti != decimal.Zero)
            {
                AggiungiRiga(TipoRigaParcella.NonImponibile, aliquotaEsenti, esenti);
            }
            // Stamps are not a row. The total goes into both header fields, Bolli and BolliVB.
            if (importoBolli != 0)
            {
                Entity.DatiParcella.Bolli = importoBolli;
                Entity.DatiParcella.BolliVB = importoBolli;
            }
            // Totals are refreshed first, because the Enasarco-subject gross compenso below is
            // computed from the header imponibile, non-imponibile, spese, rivalsa, cassa and stamp
            // amounts.
            Entity.DatiParcella.AggiornaImportiTestaParcella();
            Entity.DatiParcella.CompensoSoggettoEnasarco = UtilityPercipienti.CalcolaCompensoLordoSoggetto(Entity.DatiParcella.ImponibileSoggettoEnasarco,
                                                                                                            Entity.DatiParcella.Imponibile,
                                                                                                            Entity.Impostazioni.SpeseSoggetteEnasarco, Entity.DatiParcella.SpeseAnticipate,
                                                                                                            Entity.DatiParcella.NonImponibileSoggettoEnasarco,
                                                                                                            Entity.DatiParcella.NonImponibile,
                                                                                                            Entity.DatiParcella.RivalsaSoggettaEnasarco,
                                                                                                            Entity.DatiParcella.Rivalsa,
                                                                                                            Entity.Impostazioni.CassaSoggettaEnasarco,
                                                                                                            Entity.DatiParcella.Cassa,
                                                                                                            Entity.DatiParcella.BolliSoggettoEnasarco,
                                                                                                            Entity.DatiParcella.Bolli);

            // Final calculations run with the amounts taken from the XML.
            Entity.Parametri.EseguiCalcoli(Entity.DatiParcella, Entity.CastellettoIvaEDI, Entity.Impostazioni);

        }

        /// <summary>
        /// Sets the row of the given type to one unit at the given amount and VAT code. It reuses
        /// the first row of that type, or else appends a new row marked Added.
        /// </summary>
        private void AggiungiRiga(TipoRigaParcella tipoRiga, string codIva, decimal importo)
        {
            var prevRiga = Entity.DatiParcella.Righe.FirstOrDefault(a => a.TipoRiga == tipoRiga);
            RigaParcellaEntity riga;
            if (prevRiga == null)
            {
                riga = Entity.DatiParcella.Righe.CreateRow();
                Entity.DatiParcella.Righe.Add(riga);
                riga.State = EntityState.Added;
            }
            else
            {
                riga = prevRiga;
            }
            // The row is renumbered past the current maximum even when it is reused. With ids 1
            // and 2, reusing row 1 makes it 3. A new row is already in the list, so Max never runs
            // on an empty list.
            riga.IdRiga = Entity.DatiParcella.Righe.Max(a => a.IdRiga) + 1;
            riga.NumeroRiga = riga.IdRiga;
            riga.TipoRiga = tipoRiga;
            riga.Qta = 1;
            riga.CodIva = codIva;
            riga.ValoreUnitario = importo;
            riga.ValoreUnitarioVB = importo;
            // Description and account follow the row type. The account data is then refreshed from
            // that account, and analytic fields come from the parameters when the module is
            // licensed.
            this.SetDescrizione(riga);
            this.SetCodiceConto(riga);
            AggiornaDatiContoContabile(riga);
            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
            {
                AggiornaDatiContiAnalitici(riga);
                riga.CodiceCommessa = Entity.Parametri.Commessa;
                riga.Sottocommessa = Entity.Parametri.Sottocommessa;
                riga.CodiceCDC = Entity.Parametri.CentroDiCosto;
                riga.Sottocentro = Entity.Parametri.Sottocentro;
                riga.CausaleAnalitica = Entity.Parametri.CodCausaleAnalitica;
            }
        }

        /// <summary>
        /// A match needs both the decimal percentage and the nature string to be equal. The string
        /// comparison is ordinal and case-sensitive.
        /// </summary>
        private bool CheckRiga(XmlFatturazioneElettronicaRiga riga, decimal percentuale, string natura)
        {
            if (riga.AliquotaIva == percentuale && riga.Natura == natura)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Resolves the stamp VAT code from the settings into a percentage and nature. With no code
        /// set, the result is 0 and string.Empty.
        /// </summary>
        private void GetDatiIvaNaturaBolli(out decimal percentuale, out string natura)
        {
            string aliquota = Entity.Impostazioni.IvaBolli;
            percentuale = 0;
            natura = string.Empty;
            if (!string.IsNullOrEmpty(aliquota))
            {
                Entity.GetDatiAliquotaIva(aliquota, ref percentuale, ref natura);
            }
        }

        /// <summary>
        /// Same as the stamp variant, but it takes the code for a row type and also returns that
        /// code, so the caller can put it on the generated row.
        /// </summary>
        private void GetDatiIvaNatura(TipoRigaParcella tipoRiga, out string aliquota, out decimal percentuale, out string natura)
        {
            aliquota = this.Entity.GetAliquotaIva(tipoRiga);
            percentuale = decimal.Zero;
            natura = string.Empty;
            if (!string.IsNullOrEmpty(aliquota))
            {
                Entity.GetDatiAliquotaIva(aliquota, ref percentuale, ref natura);
            }
        }

        /// <summary>
        /// Adds row 1 for a new document. With PrimaNotaIva it is a taxable compenso, otherwise a
        /// non-imponibile compenso, each with the matching VAT code. The account comes from the
        /// entity's default contropartita.
        /// </summary>
        private void AggiungiRigaDefault(DatiParcelle datiparcella)
        {
            RigaParcellaEntity riga = datiparcella.Righe.CreateRow();
            datiparcella.Righe.Add(riga);
            riga.State = EntityState.Added;
            riga.IdRiga = 1;
            riga.NumeroRiga = 1;
            if (Entity.Parametri.PrimaNotaIva)
            {
                riga.TipoRiga = TipoRigaParcella.Compenso;
                riga.Descrizione = new TextItem("Compenso Imponibile", -1).ToString();
                riga.CodIva = Entity.GetAliquotaIva(TipoRigaParcella.Compenso);
            }
            else
            {
                riga.TipoRiga = TipoRigaParcella.NonImponibile;
                riga.Descrizione = new TextItem("Compenso Non Imponibile", -1).ToString();
                riga.CodIva = Entity.GetAliquotaIva(TipoRigaParcella.NonImponibile);
            }
            // No unit value is set here. The amount is entered later or taken from the XML lines.
            riga.Qta = 1;
            riga.CodiceConto = Entity.GetContropartita();
            AggiornaDatiContoContabile(riga);
            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
            {
                AggiornaDatiContiAnalitici(riga);
                riga.CodiceCommessa = Entity.Parametri.Commessa;
                riga.Sottocommessa = Entity.Parametri.Sottocommessa;
                riga.CodiceCDC = Entity.Parametri.CentroDiCosto;
                riga.Sottocentro = Entity.Parametri.Sottocentro;
                riga.CausaleAnalitica = Entity.Parametri.CodCausaleAnalitica;
            }

        }

        /// <summary>
        /// Picks the default commessa and cost-centre analytic accounts for a row. The register is
        /// Vendite for Autofattura and NotaDiCredito, and Acquisti for every other type; the
        /// article type is Prodotto unless the row's article is found. For example, a NotaDiCredito
        /// row with an unknown article is looked up as Vendite with type Prodotto.
        /// </summary>
        private void AggiornaDatiContiAnalitici(RigaParcellaEntity riga)
        {
            TipoArticolo tipoArticolo = TipoArticolo.Prodotto;
            TipoRegistro tipoRegistro = TipoRegistro.Vendite;
            if (Entity.Parametri.TipoDocumento != TipologiaDocumento.Autofattura
                && Entity.Parametri.TipoDocumento != TipologiaDocumento.NotaDiCredito)
            {
                tipoRegistro = TipoRegistro.Acquisti;
            }
            ProdottiServizi anagraficaProdotti = AlbeTorCommon.GetProdottiServizi(this.AlbeTor, riga.Articolo);
            if (anagraficaProdotti.IsValid)
            {
                tipoArticolo = anagraficaProdotti.TipoProdotto;
            }
            // Both lookups pass TipoAnagraficaOperativa.Cliente, together with the counterpart
            // from the parameters and the row's account and article.
            riga.ContoAnaliticoCOM = AlbeTorCommon.GetDefaultContoAnaliticoCOM(this.AlbeTor, riga.CodiceConto, TipoAnagraficaOperativa.Cliente, tipoRegistro, null, Entity.Parametri.IdAnagrafica, null, tipoArticolo, riga.Articolo).Conto;
            riga.ContoAnaliticoCDC = AlbeTorCommon.GetDefaultContoAnaliticoCDC(this.AlbeTor, riga.CodiceConto, TipoAnagraficaOperativa.Cliente, tipoRegistro, null, Entity.Parametri.IdAnagrafica, null, tipoArticolo, riga.Articolo).Conto;
        }

        /// <summary>
        /// Refreshes the row from its chart-of-accounts entry. Accrual and deferral settings are
        /// applied only when that module is licensed, using the account's flag and day count.
        /// </summary>
        private void AggiornaDatiContoContabile(RigaParcellaEntity riga)
        {
            PianoDeiConti contoContabile = AlbeTorCommon.GetPianoDeiConti(this.AlbeTor, riga.CodiceConto);
            Entity.AggiornaDatiContoContabile(riga, contoContabile);
            if (LicenseHelper.IsEnabled(ModuliGestionali.RateiRisconti))
            {
                Entity.ImpostaRateiRisconti(riga, contoContabile.GeneraRateiRisconti, contoContabile.NumeroGiorniRateiRisconti);
            }
        }

        /// <summary>
        /// Rebuilds the settings, causale and VAT summary for a parcella passed in by the caller,
        /// then reruns the calculations. Unlike LeggiDatiParcella, the VAT summary here is built
        /// directly from the company VAT rates instead of being read.
        /// </summary>
        private void AggiornaImpostazioni()
        {
            DatiParcelleDataLayer datiParcelleDataLayer = CreateDataLayer<DatiParcelleDataLayer>("DatiParcelleDataLayer");
            ImpostazioniPercipienti impostazioni = new ImpostazioniPercipienti();
            impostazioni = datiParcelleDataLayer.SetImpostazioni(Entity.DatiParcella);
            impostazioni.CausalePercipientiEDI = AlbeTorCommon.GetCausaliPercipienti(this.AlbeTor, Entity.DatiParcella.Causale);

            // For a parcella generated from a proforma, the Enasarco percentages are replaced with
            // the ones for the agent linked to this document. This happens before the settings are
            // stored on the entity.
            if (this.Entity.Parametri.ParcellaGenerataDaProforma)
            {
                int idAgenteCollegato = GetIdAgenteCollegato(this.Entity.Parametri.IdDocumento,
                this.Entity.Parametri.TipoDocumento);
                //recupero la percentuale enasarco per la proforma solo se il compilatore è quello della proforma.
                RecuperaPercEnasarcoPerProforma(Entity.Parametri, idAgenteCollegato, impostazioni);
            }

            CastellettoIva castelletto = new CastellettoIva(TipoFamigliaDocumento.CicloPassivo, Entity.Parametri.CambioEDI, AlbeTorCommon.GetAliquotaIvaArray(this.AlbeTor));
            castelletto.QuadraImpostaInValuta = AlbeTorCommon.GetParametriAziendaContabili(this.AlbeTor).QuadraImpostaInValuta;
            Entity.SetImpostazioni(impostazioni);
            Entity.SetCausalePercipienti(impostazioni.CausalePercipientiEDI);
            Entity.SetCastellettoIva(castelletto);
            Entity.Parametri.EseguiCalcoli(Entity.DatiParcella, Entity.CastellettoIvaEDI, Entity.Impostazioni);
        }

        /// <summary>
        /// Returns the IdAnagrafica recorded in the Enasarco distinta work table for the document
        /// generated with this id and type. Both values are bound as parameters.
        /// </summary>
        private int GetIdAgenteCollegato(int idDocumento, TipologiaDocumento tipoDocumento)
        {
            DataDB db = DataDBFactory.DBCreate();
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@TipoDocumento", DataType.Int, tipoDocumento));
            parameters.Add(new DataParameter("@IdDocumento", DataType.Int, idDocumento));
            StringBuilder querySql = new StringBuilder();
            querySql.Append("SELECT IdAnagrafica FROM _TMPDistintaEnasarcoMaster WHERE IdDocumentoGenerato = @IdDocumento AND TipoDocumentoGenerato = @TipoDocumento ");
            return db.ExecuteScalar<int>(querySql.ToString(), parameters);
        }

        /// <summary>
        /// Turns the parcella into purchase-document rows under the "RigheDocumento" key. One row
        /// is built per included parcella row, plus one each for rivalsa and cassa when they are
        /// non-zero. A single parameter object is reused and changed for each row, so any field not
        /// reassigned carries over from the previous row.
        /// </summary>
        private ResultEntity GeneraRigheAcquisto()
        {
            ResultEntity result = new ResultEntity();
            List<RigaDocumentoAcquistoResult> righeDocAcquisto = new List<RigaDocumentoAcquistoResult>();
            
            RigaDocumentoAcquistoResult riga;
            var parRigaDocumento = new RigaDocumentoAcquistiParamEntity();
            parRigaDocumento.AssegnaDefault();
            parRigaDocumento.CambioDocumentoEDI = Entity.Parametri.CambioEDI;
            parRigaDocumento.Divisa = Entity.Parametri.CambioEDI.ValutaDocumento.Divisa;
            parRigaDocumento.IdAnagrafica = Entity.Parametri.IdAnagrafica;
            parRigaDocumento.QuadraImpostaInValuta = Entity.CastellettoIvaEDI.QuadraImpostaInValuta;
            parRigaDocumento.TipoDocumento = Entity.Parametri.TipoDocumento;
            parRigaDocumento.CentroDiCosto = Entity.Parametri.CentroDiCosto;
            parRigaDocumento.Sottocentro = Entity.Parametri.Sottocentro;
            parRigaDocumento.Commessa = Entity.Parametri.Commessa;
            parRigaDocumento.Sottocommessa = Entity.Parametri.Sottocommessa;
            parRigaDocumento.CausaleAnalitica = Entity.Parametri.CodCausaleAnalitica;
            // Only rows whose RigaModificata is false are converted. Rows with the flag set
            // produce no purchase row.
            var righeModificate = Entity.DatiParcella.Righe.Where(r => !r.RigaModificata);
            foreach (var rigaParcella in righeModificate)
            {
                parRigaDocumento.Articolo = rigaParcella.Articolo;
                parRigaDocumento.Descrizione = rigaParcella.Descrizione;
                parRigaDocumento.ValoreUnitario = rigaParcella.ValoreUnitario;
                parRigaDocumento.Quantita = rigaParcella.Qta;
                parRigaDocumento.Iva = rigaParcella.CodIva;
                parRigaDocumento.ContoContabile = rigaParcella.CodiceConto;
                riga = AlbeTorAcquisti.GetRigaDocumentoAcquistoResult(this.AlbeTor, parRigaDocumento);
                riga.TipoRigaParcella = rigaParcella.TipoRiga;
                riga.IdRigaParcella = rigaParcella.IdRiga;
                riga.LinkIdRigaParcellaIdRigaDocumento = rigaParcella.LinkIdRiga;
                riga.Commessa = rigaParcella.CodiceCommessa;
                riga.Sottocommessa = rigaParcella.Sottocommessa;
                riga.CentroDiCosto = rigaParcella.CodiceCDC;
                riga.Sottocentro = rigaParcella.Sottocentro;
                riga.CausaleAnalitica = rigaParcella.CausaleAnalitica;
                riga.ContoAnaliticoCOM = rigaParcella.ContoAnaliticoCOM;
                riga.ContoAnaliticoCDC = rigaParcella.ContoAnaliticoCDC;
                // The commessa and cost-centre generation flags are worked out per row from the
                // row's own causale and account, not from the entity-level flags.
                riga.GeneraMovimentoAnaliticoCom = ImpostaGenerazioneAnalitica(rigaParcella, true);
                riga.GeneraMovimentoAnaliticoCDC = ImpostaGenerazioneAnalitica(rigaParcella, false);
                riga.GeneraRateiRisconti = rigaParcella.GeneraRateiRisconti;
                riga.DataInizioRateiRisconti = rigaParcella.DataInizioRateiRisconti;
                riga.DataFineRateiRisconti = rigaParcella.DataFineRateiRisconti;
                riga.NrGiorniRateiRisconti = rigaParcella.NrGiorniRateiRisconti;
                righeDocAcquisto.Add(riga);
            }
            // The rivalsa row uses the parcella's rivalsa VAT code and the account chosen for the
            // cassa. The article is cleared on the result, because the shared parameter still
            // holds the last parcella row's article.
            if (Entity.DatiParcella.Rivalsa != 0)
            {
                parRigaDocumento.Descrizione = new TextItem("Rivalsa", -1).ToString();
                parRigaDocumento.ValoreUnitario = Entity.DatiParcella.Rivalsa;
                parRigaDocumento.Iva = this.Entity.DatiParcella.CodiceIvaRivalsa;
                parRigaDocumento.ContoContabile = this.GetCodiceContoCassa();
                parRigaDocumento.Quantita = 1;
                riga = AlbeTorAcquisti.GetRigaDocumentoAcquistoResult(this.AlbeTor, parRigaDocumento);
                riga.TipoRigaParcella = TipoRigaParcella.Rivalsa;
                riga.Articolo = string.Empty;
                righeDocAcquisto.Add(riga);
            }
            // The cassa row takes its VAT code and account from the helpers below. Its analytic
            // fields come from the parameters and not from a parcella row.
            if (Entity.DatiParcella.Cassa != 0)
            {
                parRigaDocumento.Descrizione = new TextItem("Cassa Previdenziale Albo", -1).ToString();
                parRigaDocumento.ValoreUnitario = Entity.DatiParcella.Cassa;
                parRigaDocumento.Iva = this.GetCodiceIvaCassa();
                parRigaDocumento.ContoContabile = this.GetCodiceContoCassa();
                parRigaDocumento.Quantita = 1;
                riga = AlbeTorAcquisti.GetRigaDocumentoAcquistoResult(this.AlbeTor, parRigaDocumento);
                riga.TipoRigaParcella = TipoRigaParcella.CassaAlbo;
                riga.Articolo = string.Empty;
                riga.CentroDiCosto = parRigaDocumento.CentroDiCosto;
                riga.Sottocentro = parRigaDocumento.Sottocentro;
                riga.Commessa = parRigaDocumento.Commessa;
                riga.SottoCommessa = parRigaDocumento.Sottocommessa;
                righeDocAcquisto.Add(riga);
            }

            // ATTENZIONE importante caricare in questo modo
            result.Data.Add("RigheDocumento", righeDocAcquisto);

            return result;
        }
        /// <summary>
        /// Both flags need a non-blank row causale, and both the causale and the account must be
        /// valid. Each flag is the AND of the causale flag and the account flag. For example, a
        /// causale that generates commessa movements and an account without
        /// GeneraMovimentoAnaliticoCom gives false.
        /// </summary>
        private bool ImpostaGenerazioneAnalitica(RigaParcellaEntity riga, bool commessa)
        {
            bool generaComm = false;
            bool generaCdc = false;
            if (!string.IsNullOrWhiteSpace(riga.CausaleAnalitica))
            {
                var causaleAnalitica = AlbeTorAnalitica.GetCausaleMovimentoAnalitico(this.AlbeTor, riga.CausaleAnalitica);
                var pianoDeiConti = AlbeTorCommon.GetPianoDeiConti(this.AlbeTor, riga.CodiceConto);
                if (causaleAnalitica.IsValid && pianoDeiConti.IsValid)
                {
                    generaComm = causaleAnalitica.GeneraMovimentoCommessa && pianoDeiConti.GeneraMovimentoAnaliticoCom;
                    generaCdc = causaleAnalitica.GeneraMovimentoCentroDiCosto && pianoDeiConti.GeneraMovimentoAnaliticoCDC;

                }
            }

            if (commessa)
            {
                return generaComm;
            }
            else
            {
                return generaCdc;
            }
        }

        /// <summary>
        /// Chooses the VAT code for the cassa row. If the cassa is subject to VAT, it looks at the
        /// compenso rows; otherwise it looks at the non-imponibile rows. The causale's code wins
        /// when a row already uses it or when no row of that type exists, and otherwise the first
        /// row's code is used. For example, non-imponibile rows with codes A and B and a causale
        /// code C give A.
        /// </summary>
        private string GetCodiceIvaCassa()
        {
            string codiceIva = string.Empty;

            if (Entity.DatiParcella.CassaSoggIva)
            {
                var righeIva = Entity.DatiParcella.Righe.Where(r => r.TipoRiga == TipoRigaParcella.Compenso).ToList();
                if (righeIva.Count != 0)
                {
                    // In the taxable case, the check is against the parcella's CodiceIvaCassa, but
                    // a match returns the causale's CodIvaParcella, which can be a different code.
                    if (righeIva.Where(r => r.CodIva == Entity.DatiParcella.CodiceIvaCassa).ToList().Count != 0)
                    {
                        codiceIva = AlbeTorCommon.GetCausaliPercipienti(this.AlbeTor, Entity.DatiParcella.Causale).CodIvaParcella;
                    }
                    else
                    {
                        codiceIva = righeIva[0].CodIva;
                    }
                }
                else
                {
                    codiceIva = AlbeTorCommon.GetCausaliPercipienti(this.AlbeTor, Entity.DatiParcella.Causale).CodIvaParcella;
                }
            }
            else
            {
                var righeIva = Entity.DatiParcella.Righe.Where(r => r.TipoRiga == TipoRigaParcella.NonImponibile).ToList();
                var codIva = AlbeTorCommon.GetCausaliPercipienti(this.AlbeTor, Entity.DatiParcella.Causale).CodIvaParcellaNonImponibile;
                if (righeIva.Count != 0)
                {
                    if (righeIva.Where(r => r.CodIva == codIva).ToList().Count != 0)
                    {
                        codiceIva = codIva;
                    }
                    else
                    {
                        codiceIva = righeIva[0].CodIva;
                    }
                }
                else
                {
                    codiceIva = codIva;
                }
            }
            return codiceIva;
        }

        /// <summary>
        /// An explicit ContoCassaAlbo always wins. Otherwise CodiceCompensi is used when a row of
        /// the relevant type already has it or no such row exists, and else the first such row's
        /// account. For example, compenso rows on accounts X and Y with CodiceCompensi Z give X.
        /// </summary>
        private string GetCodiceContoCassa()
        {
            if (!string.IsNullOrWhiteSpace(Entity.DatiParcella.ContoCassaAlbo))
            {
                return Entity.DatiParcella.ContoCassaAlbo;
            }

            string codiceConto = string.Empty;
            if (Entity.DatiParcella.CassaSoggIva)
            {
                var righeIva = Entity.DatiParcella.Righe.Where(a => a.TipoRiga == TipoRigaParcella.Compenso).ToList();
                if (righeIva.Count != 0)
                {
                    if (righeIva.Where(r => r.CodiceConto == Entity.DatiParcella.CodiceCompensi).ToList().Count != 0)
                    {
                        codiceConto = Entity.DatiParcella.CodiceCompensi;
                    }
                    else
                    {
                        codiceConto = righeIva[0].CodiceConto;
                    }
                }
                else
                {
                    codiceConto = Entity.DatiParcella.CodiceCompensi;
                }
            }
            else
            {
                var righeIva = Entity.DatiParcella.Righe.Where(a => a.TipoRiga == TipoRigaParcella.NonImponibile).ToList();
                if (righeIva.Count != 0)
                {
                    if (righeIva.Where(r => r.CodiceConto == Entity.DatiParcella.CodiceCompensi).ToList().Count != 0)
                    {
                        codiceConto = Entity.DatiParcella.CodiceCompensi;
                    }
                    else
                    {
                        codiceConto = righeIva[0].CodiceConto;
                    }
                }
                else
                {
                    codiceConto = Entity.DatiParcella.CodiceCompensi;
                }
            }
            return codiceConto;
        }

        /// <summary>
        /// Appends one unit row of the given type, unless the value is 0. Without a service,
        /// description, VAT and account follow the row type. With a service, the product record
        /// supplies them. A non-empty codConto overrides the account in both cases.
        /// </summary>
        private void AddRigaParcella(DatiParcelle datiParcelle, TipoRigaParcella tipoRiga, string servizio, decimal valore, string codConto)
        {
            if (valore == 0)
            {
                return;
            }
            var riga = datiParcelle.Righe.CreateRow();
            // The row is added before numbering, so AssegnaNumerazioneRiga's Max includes this row
            // and never sees an empty list.
            datiParcelle.Righe.Add(riga);
            riga.TipoRiga = tipoRiga;
            AssegnaNumerazioneRiga(riga);
            riga.Qta = 1;
            if (string.IsNullOrEmpty(servizio))
            {
                SetDescrizione(riga);
                riga.CodIva = Entity.GetAliquotaIva(riga.TipoRiga);
                if (string.IsNullOrEmpty(codConto))
                {
                    SetCodiceConto(riga);
                }
                else
                {
                    riga.CodiceConto = codConto;
                }
            }
            else
            {
                ProdottiServizi libro = AlbeTorCommon.GetProdottiServizi(this.AlbeTor, servizio);
                riga.Articolo = servizio;
                riga.Descrizione = libro.Descrizione;
                riga.CodIva = Entity.GetAliquotaIva(riga.TipoRiga, libro);
                if (string.IsNullOrEmpty(codConto))
                {
                    SetCodiceConto(riga, libro);
                }
                else
                {
                    riga.CodiceConto = codConto;
                }
            }
            AggiornaDatiContoContabile(riga);
            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
            {
                this.AggiornaDatiContiAnalitici(riga);
                SetAnalitica(riga);
            }
            // The amount is set last, after the account and analytic data, in both the value and
            // the VB value fields.
            riga.ValoreUnitario = valore;
            riga.ValoreUnitarioVB = valore;
        }

        /// <summary>
        /// Copies each row into a new selection row linked to the given parent id and marked Added,
        /// so all of them count as new records.
        /// </summary>
        private List<RigaParcellaSelezione> GetRigheDatiParcella(ObservableList<RigaParcellaEntity> righeParcellaEntity, int idRigaPadre)
        {
            List<RigaParcellaSelezione> lista = new List<RigaParcellaSelezione>();
            righeParcellaEntity.ToList().ForEach(p =>
            {
                var riga = new RigaParcellaSelezione();
                EntityMapper.Copy(p, riga);
                riga.IdRigaPadre = idRigaPadre;
                riga.State = EntityState.Added;
                lista.Add(riga);
            });
            return lista;
        }

        /// <summary>
        /// Gives the row the next id and number after the current maximum. For example, ids 1, 2
        /// and 5 give 6. The row must already be in Righe, because Max throws on an empty list.
        /// </summary>
        private void AssegnaNumerazioneRiga(RigaParcellaEntity riga)
        {
            int maxId = Entity.DatiParcella.Righe.Max(r => r.IdRiga);
            riga.IdRiga = maxId + 1;
            riga.NumeroRiga = maxId + 1;
        }

        /// <summary>
        /// Only compenso, non-imponibile and spese-anticipate rows get a standard description.
        /// Other types keep whatever description they have.
        /// </summary>
        private void SetDescrizione(RigaParcellaEntity riga)
        {
            switch (riga.TipoRiga)
            {
                case TipoRigaParcella.Compenso:
                    riga.Descrizione = new TextItem("Compenso Imponibile", -1).ToString();
                    break;
                case TipoRigaParcella.NonImponibile:
                    riga.Descrizione = new TextItem("Compenso Non Imponibile", -1).ToString();
                    break;
                case TipoRigaParcella.SpeseAnticipate:
                    riga.Descrizione = new TextItem("Spese Anticipate", -1).ToString();
                    break;
            }
        }

        /// <summary>
        /// Compenso and non-imponibile rows use the entity's contropartita, from the product record
        /// when one is given. Spese anticipate use the configured account. Other types keep their
        /// account.
        /// </summary>
        private void SetCodiceConto(RigaParcellaEntity riga, ProdottiServizi anagraficaServizi = null)
        {
            switch (riga.TipoRiga)
            {
                case TipoRigaParcella.Compenso:
                case TipoRigaParcella.NonImponibile:
                    riga.CodiceConto = this.Entity.GetContropartita(anagraficaServizi);
                    break;
                case TipoRigaParcella.SpeseAnticipate:
                    riga.CodiceConto = Entity.Impostazioni.ContoSpeseAnticipate;
                    break;
            }
        }

        /// <summary>
        /// Analytic fields are copied from the parameters only for documents other than Autofattura
        /// and NotaDiCredito. AggiungiRiga and AggiungiRigaDefault copy them regardless of document
        /// type.
        /// </summary>
        private void SetAnalitica(RigaParcellaEntity riga)
        {
            if (Entity.Parametri.TipoDocumento != TipologiaDocumento.Autofattura
                        && Entity.Parametri.TipoDocumento != TipologiaDocumento.NotaDiCredito)
            {
                riga.CodiceCommessa = Entity.Parametri.Commessa;
                riga.Sottocommessa = Entity.Parametri.Sottocommessa;
                riga.CodiceCDC = Entity.Parametri.CentroDiCosto;
                riga.Sottocentro = Entity.Parametri.Sottocentro;
                riga.CausaleAnalitica = Entity.Parametri.CodCausaleAnalitica;
            }
        }

        /// <summary>
        /// Builds proforma rows in slot order. First comes the agent's initial compenso, computed
        /// with the causale's SpeseSoggetteEnasarco setting. Then come up to six optional rows,
        /// each skipped when its type is Default or its value is 0. AddRigaParcella would also drop
        /// a zero compenso.
        /// </summary>
        private void SetRigaParcellaProforma(ParametriDatiParcelle datiParcellePE)
        {
            AddRigaParcella(Entity.DatiParcella, TipoRigaParcella.Compenso, string.Empty, datiParcellePE.GetImponibileAgenteIniziale(Entity.Impostazioni.CausalePercipientiEDI.SpeseSoggetteEnasarco), string.Empty);
            if (datiParcellePE.TipoRiga1 != TipoRigaParcella.Default && datiParcellePE.Valore1 != 0)
            {
                AddRigaParcella(Entity.DatiParcella, datiParcellePE.TipoRiga1, datiParcellePE.ServizioParcella1,
                datiParcellePE.Valore1, datiParcellePE.CodConto1);
            }
            if (datiParcellePE.TipoRiga2 != TipoRigaParcella.Default && datiParcellePE.Valore2 != 0)
            {
                AddRigaParcella(Entity.DatiParcella, datiParcellePE.TipoRiga2, datiParcellePE.ServizioParcella2,
                    datiParcellePE.Valore2, datiParcellePE.CodConto2);
            }
            if (datiParcellePE.TipoRiga3 != TipoRigaParcella.Default && datiParcellePE.Valore3 != 0)
            {
                AddRigaParcella(Entity.DatiParcella, datiParcellePE.TipoRiga3, datiParcellePE.ServizioParcella3,
                    datiParcellePE.Valore3, datiParcellePE.CodConto3);
            }
            if (datiParcellePE.TipoRiga4 != TipoRigaParcella.Default && datiParcellePE.Valore4 != 0)
            {
                AddRigaParcella(Entity.DatiParcella, datiParcellePE.TipoRiga4, datiParcellePE.ServizioParcella4,
                    datiParcellePE.Valore4, datiParcellePE.CodConto4);
            }
            if (datiParcellePE.TipoRiga5 != TipoRigaParcella.Default && datiParcellePE.Valore5 != 0)
            {
                AddRigaParcella(Entity.DatiParcella, datiParcellePE.TipoRiga5, datiParcellePE.ServizioParcella5,
                    datiParcellePE.Valore5, datiParcellePE.CodConto5);
            }
            if (datiParcellePE.TipoRiga6 != TipoRigaParcella.Default && datiParcellePE.Valore6 != 0)
            {
                AddRigaParcella(Entity.DatiParcella, datiParcellePE.TipoRiga6, datiParcellePE.ServizioParcella6,
                    datiParcellePE.Valore6, datiParcellePE.CodConto6);
            }
        }
    }
}
