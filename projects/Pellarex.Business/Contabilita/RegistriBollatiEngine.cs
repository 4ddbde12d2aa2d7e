/*
 * Prints the registri bollati for one month (the libro giornale and the IVA Acquisti, Vendite and
 * Corrispettivi registers), and on a definitive run records what was printed in COGBollati and
 * COGBollatiIVA. Read or ReadFromTemplate set the selection, and InizializzaValori then loads
 * company data and the stored bollati records. GetHeaderSelection, GetFormulas,
 * GetRecordSelections and GetLocations turn that entity into header lines, report formulas,
 * filters and a temp-table location. When no single sezionale is chosen, or all are requested,
 * _RPTTMPRegIvaCompleti is filled with each sezionale's starting line number so numbering
 * continues per sezionale. After printing, EndPrintAction stores cumulative totals and line
 * counts, which the next month reads back as its previous-period values; UploadConservation sends
 * the produced file together with its year and period.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF.Factories;
using Pellarex.Servizi;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// Strato di accesso alle informazioni sulle spettività di questo engine
    /// </summary>
    public class RegistriBollatiEngine : InvioMailBaseReportEngine
    {
        /// <summary>
        /// Protected, so the engine is only created through a subclass; the item name is passed
        /// unchanged to the base engine.
        /// </summary>
        protected RegistriBollatiEngine(string itemName) : base(itemName)
        {
        }

        /// <summary>
        /// Utilizzo questa property per alleggerire il codice
        /// </summary>
        protected RegistriBollatiEntity Entity
        {
            // The as-cast yields null when mEntity is not a RegistriBollatiEntity, so every member
            // read through this property assumes mEntity already holds such an entity.
            get { return this.mEntity as RegistriBollatiEntity; }
        }

        /// <summary>
        /// L'entity dei registri IVA, per i dati che solo questi hanno (sezionale, attività,
        /// ventilazione); null per il libro giornale.
        /// </summary>
        protected RegistriBollatiIvaEntity EntityIva
        {
            // Every non-Giornale branch below dereferences this without a null check, so for IVA
            // registers mEntity must be a RegistriBollatiIvaEntity.
            get { return this.mEntity as RegistriBollatiIvaEntity; }
        }

        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            mEntity = base.Read(param);

            // After the base read, the selection is overwritten with defaults: the year and month
            // of the application date, a Simulazione run and all sezionali. A fresh screen
            // therefore always starts as a simulation and not as a definitive print.
            Entity.Anno = (short)UserContext.Current.DataApplicazione.Year;
            Entity.Periodo = (short)UserContext.Current.DataApplicazione.Month;
            Entity.TipoElaborazione = TipoElaborazioneBollati.Simulazione;
            Entity.StampaTuttiSezionali = true;

            // InizializzaValori runs last because it reads the Anno, Periodo and
            // StampaTuttiSezionali values set just above.
            InizializzaValori();
            return mEntity;
        }

        protected override AbstractReportEntity ReadFromTemplate(string templateName)
        {
            base.ReadFromTemplate(templateName);

            // A template whose year is 0 is flagged with ErroreTemplate and falls back to the
            // application year. Its other stored values, including the month, are kept as read.
            if (Entity.Anno == 0)
            {
                Entity.ErroreTemplate = true;
                Entity.Anno = (short)UserContext.Current.DataApplicazione.Year;
            }

            // Reloads company data and bollati records for the template's year, month and
            // register.
            InizializzaValori();

            return mEntity;
        }

        protected override void EndPrintAction()
        {
            base.EndPrintAction();

            // Only a Definitiva run writes anything, so a Simulazione print leaves COGBollati
            // untouched. The register type decides how many CreaRecordBollato calls run: one for
            // the giornale, and one per sezionale otherwise.
            if (Entity.TipoElaborazione == TipoElaborazioneBollati.Definitiva)
            {
                // Verifico se il registro selezionato e' Libro Giornale, non devo cliccare nulla
                if (Entity.TipoRegistroDaStampare == TipoRegistro.Giornale)
                {
                    // The giornale has no sezionale, so an empty string is passed;
                    // CreaRecordBollato does not use it on the giornale path.
                    this.CreaRecordBollato(Entity.Anno, Entity.Periodo, Entity.TipoRegistroDaStampare, string.Empty);
                }
                else
                {
                    // Tutti i sezionali o attività variazionate
                    if (Entity.StampaTuttiSezionali || string.IsNullOrWhiteSpace(EntityIva.SezionaleIvaDaUtilizzare))
                    {
                        // This path also needs the activity code to be empty. When
                        // StampaTuttiSezionali is set but an activity is chosen, control falls
                        // through to the activity branch below.
                        if (string.IsNullOrWhiteSpace(EntityIva.CodAttivita))
                        {
                            // Only Corrispettivi passes its own ventilazione type. Other registers
                            // pass Giornaliero because GetSezionali always filters on
                            // TipoVentilazione. For example, a Vendite print lists the year's
                            // Vendite sezionali whose TipoVentilazione equals Giornaliero.
                            DataTable tblSezionali = this.GetSezionali(Entity.Anno, Entity.TipoRegistroDaStampare
                                , Entity.TipoRegistroDaStampare == TipoRegistro.Corrispettivi ? EntityIva.TipoVentilazione : TipoCorrispettivo.Giornaliero);

                            if (tblSezionali.Rows.Count > 0)
                            {
                                foreach (DataRow dr in tblSezionali.Rows)
                                {
                                    this.CreaRecordBollato(Entity.Anno, Entity.Periodo, Entity.TipoRegistroDaStampare
                                        , DataTableHelper.GetField<string>(dr, "SezionaleIva"));
                                }
                            }
                            // Returns even when no sezionale matched, so the branches below never
                            // run after this query; zero rows means no bollato record is written.
                            return;
                        }
                    }

                    // Sezionale specifico e attività variazionate
                    if (!string.IsNullOrWhiteSpace(EntityIva.CodAttivita))
                    {
                        // Sezionali come from AlbeTor and not from GetSezionali. They are filtered
                        // in memory by activity code and register type, and no ventilazione filter
                        // applies here.
                        var listSez = this.AlbeTor.GetSezionali(Entity.Anno).Where(a => a.CodAttivita == EntityIva.CodAttivita && a.TipoRegistroIva == (short)Entity.TipoRegistroDaStampare).ToList();
                        foreach (var item in listSez)
                        {
                            this.CreaRecordBollato(Entity.Anno, Entity.Periodo, Entity.TipoRegistroDaStampare, item.SezionaleIva);
                        }
                    }
                    else
                    {
                        // A single chosen sezionale with no activity gives exactly one record.
                        CreaRecordBollato(Entity.Anno, Entity.Periodo, Entity.TipoRegistroDaStampare, EntityIva.SezionaleIvaDaUtilizzare);
                    }
                }
            }
        }

        protected override List<TextItem> GetHeaderSelection()
        {
            var items = base.GetHeaderSelection();

            // Adds a header line made of the long month name from DateUtility.NomeMeseLong, in
            // capitals, followed by the year.
            items.Add(new TextItem("{0} {1}", -1, DateUtility.NomeMeseLong(Entity.Periodo).ToUpper(), Entity.Anno.ToString()));

            // Sezionale and activity lines apply only to IVA registers; the giornale header shows
            // just the period.
            if (Entity.TipoRegistroDaStampare != TipoRegistro.Giornale)
            {
                if (!string.IsNullOrWhiteSpace(EntityIva.SezionaleIvaDaUtilizzare))
                {
                    items.Add(new TextItem("Sezionale {0}: {1}", -1, EntityIva.SezionaleIvaDaUtilizzare, EntityIva.Descrizione));
                }

                // The activity line also requires GestioneAttivitaSeparate, so a stored activity
                // code is not shown when separate activities are off.
                if (!string.IsNullOrWhiteSpace(EntityIva.CodAttivita) && this.Entity.GestioneAttivitaSeparate)
                {
                    items.Add(new TextItem("Attivita: {0}", -1, EntityIva.DescrizioneAttivita));
                }
            }

            return items;
        }

        protected override DataParameters GetFormulas()
        {
            // Adds report formulas on top of the base ones. PeriodoDa and PeriodoA are the first
            // and last day of month Periodo in year Anno, as returned by DateUtility.
            var parameters = base.GetFormulas();

            // Stays 0 unless the matching progressive-numbering flag is on, so with the flag off
            // each print starts its numbering from zero.
            int numeroRighePeriodoPrecedente = 0;
            parameters.Add(new DataParameter("Definitiva", DataType.Boolean, Entity.TipoElaborazione == TipoElaborazioneBollati.Definitiva));
            parameters.Add(new DataParameter("PeriodoDa", DataType.Date, DateUtility.PrimoGiornoMese(Entity.Periodo, Entity.Anno)));
            parameters.Add(new DataParameter("PeriodoA", DataType.Date, DateUtility.UltimoGiornoMese(Entity.Periodo, Entity.Anno)));
            parameters.Add(new DataParameter("txtPeriodo", DataType.String, DateUtility.NomeMeseLong(Entity.Periodo).ToUpper() + " " + Entity.Anno.ToString()));

            // If no bollati record is loaded yet, the libro giornale record for the year and month
            // is fetched from AlbeTor, whichever register is selected.
            if (Entity.RegistriBollatiEDI == null)
            {
                Entity.SetRegistriBollati(this.AlbeTor.GetRegistriBollatiLibroGiornale(Entity.Anno, Entity.Periodo));
            }

            // Without a record, only the four period formulas above are added. The header, line
            // range and register-specific formulas are all skipped.
            if (Entity.RegistriBollatiEDI != null)
            {
                if (Entity.TipoRegistroDaStampare == TipoRegistro.Giornale)
                {
                    if (Entity.NumerazioneProgressiva)
                    {
                        numeroRighePeriodoPrecedente = Entity.RegistriBollatiEDI.NumeroRighePeriodoPrecedente;
                    }

                    // For the giornale, NroRigaPrec is always added, with the value 0 when
                    // NumerazioneProgressiva is off.
                    parameters.Add(new DataParameter("NroRigaPrec", DataType.Int, numeroRighePeriodoPrecedente));
                }
                else
                {
                    // Solo se ho effettuato una selezione e non voglio tutti i sezionali mi serve il numero di righe precedenti
                    if (Entity.NumerazioneProgressivaIVA)
                    {
                        numeroRighePeriodoPrecedente = Entity.RegistriBollatiEDI.NumeroRighePeriodoPrecedente;
                    }

                    // With one sezionale, its previous line count goes into NroRigaPrec. With all
                    // sezionali, no NroRigaPrec is added here, because RiempiTabellaRegistriIva
                    // writes each sezionale's own count to _RPTTMPRegIvaCompleti.
                    if (!string.IsNullOrWhiteSpace(EntityIva.SezionaleIvaDaUtilizzare))
                    {
                        // The text is the sezionale code, a space, and the description with every
                        // single quote removed.
                        parameters.Add(new DataParameter("txtSezionale", DataType.String, EntityIva.SezionaleIvaDaUtilizzare + " " + EntityIva.Descrizione.Replace("'", "")));
                        parameters.Add(new DataParameter("NroRigaPrec", DataType.Int, numeroRighePeriodoPrecedente));
                    }
                    else
                    {
                        // Passes formula text instead of a value. The formula joins the record's
                        // COGPrimeNoteTeste.SezionaleIva and COGNumerazioniIva.Descrizione with
                        // three spaces, so each printed sezionale shows its own code and name.
                        parameters.Add(new DataParameter("txtSezionale", DataType.String, "{COGPrimeNoteTeste.SezionaleIva} & '   ' & {COGNumerazioniIva.Descrizione}"));
                    }

                    // Sono nei casi di attività e sezionali non stampati
                    if (Entity.GestioneAttivitaSeparate && string.IsNullOrWhiteSpace(EntityIva.SezionaleIvaDaUtilizzare))
                    {
                        // Added only when separate activities are on and no single sezionale is
                        // chosen; in every other case the parameter is absent rather than false.
                        parameters.Add(new DataParameter("@GestioneAttivitaSeparate", DataType.Boolean, Entity.GestioneAttivitaSeparate));
                    }
                }

                // A zero DallaRiga or AllaRiga means no bound, so the matching parameter is left
                // out.
                if (Entity.DallaRiga != 0)
                {
                    parameters.Add(new DataParameter("DallaRiga", DataType.Int, Entity.DallaRiga));
                }

                if (Entity.AllaRiga != 0)
                {
                    parameters.Add(new DataParameter("AllaRiga", DataType.Int, Entity.AllaRiga));
                }

                // Intestazione sui bollati MESSA COME PARAMETRO PER NON FARE CASINO SUI REPORT
                // GIA' IN PRODUZIONE
                if (Entity.IntestaBollato)
                {
                    int anno = Entity.Anno;

                    // Seleziono la descrizione del bollato che sarà stampata
                    var textItem = new TextItem(" ", -1);
                    // Any register type not listed, such as BeniAmmortizzabili, keeps the
                    // single-space description set above.
                    switch (Entity.TipoRegistroDaStampare)
                    {
                        case TipoRegistro.Acquisti:
                            textItem = new TextItem("Registro Iva Acquisti", -1);
                            break;
                        case TipoRegistro.Vendite:
                            textItem = new TextItem("Registro Iva Vendite", -1);
                            break;
                        case TipoRegistro.Corrispettivi:
                            textItem = new TextItem("Registro Iva Corrispettivi", -1);
                            break;
                        case TipoRegistro.Giornale:
                            textItem = new TextItem("Libro Giornale", -1);
                            break;
                    }

                    // Descrizione receives the ToString text of the chosen TextItem.
                    parameters.Add(new DataParameter("Descrizione", DataType.String, textItem.ToString()));
                    // The starting page number is sent as a string, like Anno below.
                    parameters.Add(new DataParameter("NumeroPaginaIniziale", DataType.String, Entity.NumeroPaginaIniziale.ToString()));

                    parameters.Add(new DataParameter("StampaIntestazione", DataType.Boolean, true));
                    // Anno is sent as text: the year followed by a slash and a double quote
                    // character.
                    parameters.Add(new DataParameter("Anno", DataType.String, (anno.ToString() + "/\"")));

                    // The tax code and the VAT number each get a Stampa flag. When the value is
                    // blank the flag is false and the value parameter itself is not added.
                    if (!string.IsNullOrWhiteSpace(Entity.CodiceFiscaleBollato))
                    {
                        parameters.Add(new DataParameter("StampaCodFisc", DataType.Boolean, true));
                        parameters.Add(new DataParameter("CodFisc", DataType.String, Entity.CodiceFiscaleBollato));
                    }
                    else
                    {
                        parameters.Add(new DataParameter("StampaCodFisc", DataType.Boolean, false));
                    }

                    if (!string.IsNullOrWhiteSpace(Entity.PartitaIvaBollato))
                    {
                        parameters.Add(new DataParameter("StampaPIva", DataType.Boolean, true));
                        parameters.Add(new DataParameter("PIva", DataType.String, Entity.PartitaIvaBollato));
                    }
                    else
                    {
                        parameters.Add(new DataParameter("StampaPIva", DataType.Boolean, false));
                    }

                    // RagSociale is always added, even when it is empty.
                    parameters.Add(new DataParameter("RagSociale", DataType.String, Entity.RagioneSocialeBollato));
                }
                else
                {
                    // Without IntestaBollato, none of the heading parameters are added; only this
                    // false flag is.
                    parameters.Add(new DataParameter("StampaIntestazione", DataType.Boolean, false));
                }

                switch (Entity.TipoRegistroDaStampare)
                {
                    case TipoRegistro.Acquisti:
                    case TipoRegistro.Vendite:
                        // Definisco lo stato di stampa per correlazione ai sottoreport delle differite
                        if (LicenseHelper.IsEnabled(ModuliGestionali.Contabilita))
                        {
                            // RiepilogoIvaDifferita counts only when the Contabilita module is
                            // licensed; otherwise @StampaDiff is forced to false.
                            parameters.Add(new DataParameter("@StampaDiff", DataType.Boolean, EntityIva.RiepilogoIvaDifferita));
                        }
                        else
                        {
                            parameters.Add(new DataParameter("@StampaDiff", DataType.Boolean, false));
                        }
                        break;
                    case TipoRegistro.Corrispettivi:
                        // Verifico se la stampa del registro riguarda un registro vendite a riparto
                        if (EntityIva.TipoVentilazione == TipoCorrispettivo.Ripartito)
                        {
                            // For a ripartito corrispettivi register, @StRiparto carries the
                            // FinePeriodo value computed in InizializzaValori, together with the
                            // year and month. Other ventilazione types add none of these
                            // parameters.
                            parameters.Add(new DataParameter("@StRiparto", DataType.Boolean, EntityIva.FinePeriodo));
                            parameters.Add(new DataParameter("@AnnoCorr", DataType.Int, Entity.Anno));
                            parameters.Add(new DataParameter("@MeseCorr", DataType.Int, Entity.Periodo));
                        }
                        break;
                    case TipoRegistro.Giornale:
                        // Previous-period totals are sent as whole cents in text. For example,
                        // 1234.56 * 100 = 123456 is formatted with "#" as "123456". Any fraction
                        // of a cent is rounded away, and a zero total formats as an empty string.
                        parameters.Add(new DataParameter("@TotDPrecStr", DataType.String, (Entity.RegistriBollatiEDI.ImportoDareVBPeriodoPrecedente * 100).ToString("#")));
                        parameters.Add(new DataParameter("@TotAPrecStr", DataType.String, (Entity.RegistriBollatiEDI.ImportoAvereVBPeriodoPrecedente * 100).ToString("#")));
                        break;
                }
            }
            return parameters;
        }

        protected override DataParameters GetRecordSelections()
        {
            // COGNumerazioniIva filters apply only to IVA registers. The year filter is added only
            // when no single sezionale is chosen, and the activity filter whenever an activity
            // code is set, so both can apply together.
            var parameters = base.GetRecordSelections();

            if (Entity.TipoRegistroDaStampare != TipoRegistro.Giornale)
            {
                if (string.IsNullOrWhiteSpace(EntityIva.SezionaleIvaDaUtilizzare))
                {
                    parameters.Add(new DataParameter("Anno", "Anno", "COGNumerazioniIva", DataType.Int, Operator.Equal, Entity.Anno));
                }

                if (!string.IsNullOrWhiteSpace(EntityIva.CodAttivita))
                {
                    parameters.Add(new DataParameter("CodAttivita", "CodAttivita", "COGNumerazioniIva", DataType.String, Operator.Equal, EntityIva.CodAttivita));
                }
            }

            return parameters;
        }

        protected override List<Location> GetLocations(DataParameters parameters)
        {
            var locations = base.GetLocations(parameters);

            if (Entity.TipoRegistroDaStampare != TipoRegistro.Giornale)
            {
                // The temp table is used when no sezionale is chosen or all sezionali are
                // requested; a single-sezionale print adds no extra location.
                if (string.IsNullOrWhiteSpace(EntityIva.SezionaleIvaDaUtilizzare) || this.Entity.StampaTuttiSezionali)
                {
                    // FillReportTable is a closure over the same parameters collection. It runs
                    // later, when the location is filled, not here, and its inserts use whatever
                    // that collection holds at that moment.
                    locations.Add(new Location
                    {
                        ReportTable = "_RPTTMPRegIvaCompleti",
                        FillReportTable = () =>
                        {
                            // Prima di stampare riempio una tabella temporanea con tutti i registri iva da stampare
                            // in modo da avere il corretto numero progressivo di pagina per i bollati
                            this.RiempiTabellaRegistriIva(parameters);
                        }
                    });
                }
            }

            return locations;
        }

        protected override ResultEntity UploadConservation(string itemName, byte[] file, AbstractReportEntity entity)
        {
            // The base upload runs first and its result is discarded; the method returns the
            // result of InviaReportContabileADMS.
            base.UploadConservation(itemName, file, entity);

            object[] @params = null;

           
            // The cast throws InvalidCastException for an entity that is not a
            // RegistriBollatiEntity. The year and period are the only extra values sent with the
            // file.
            RegistriBollatiEntity anteprima = (RegistriBollatiEntity)entity;
            @params = new object[] { anteprima.Anno, anteprima.Periodo };
           

            return this.CreateDataLayer<Servizi.ConservazioneSostitutivaDataLayer>("ConservazioneSostitutivaDataLayer").InviaReportContabileADMS(itemName, file, @params);
        }

        #region Metodi per la stampa dei bollati

        /// <summary>
        /// Called from Read and ReadFromTemplate once the selection is set. It refreshes the
        /// company data and the bollati records that the header and numbering formulas read.
        /// </summary>
        private void InizializzaValori()
        {
            // Setto le info dell'azienda, che serviranno per la stampa sui bollati
            Entity.SettaParametriAzienda(AlbeTorCommon.GetParametriAziendaContabili(AlbeTor));

            // Recupero il record bollati se è maggiore di zero ho dei record che mi serviranno per la stampa dell'intestazione
            if (Entity.TipoRegistroDaStampare == TipoRegistro.Giornale)
            {
                // The giornale uses one record for the year and month. IVA registers get an array
                // filtered by sezionale, the all-sezionali flag and ventilazione, which
                // RiempiTabellaRegistriIva later walks.
                Entity.SetRegistriBollati(this.AlbeTor.GetRegistriBollatiLibroGiornale(Entity.Anno, Entity.Periodo));
            }
            else
            {
                Entity.SetRegistriBollati(this.AlbeTor.GetRegistriBollatiArray(Entity.Anno
                    , Entity.Periodo
                    , Entity.TipoRegistroDaStampare
                    , EntityIva.SezionaleIvaDaUtilizzare
                    , Entity.StampaTuttiSezionali
                    , Entity.TipoRegistroDaStampare == TipoRegistro.Corrispettivi ? EntityIva.TipoVentilazione : TipoCorrispettivo.Giornaliero));
            }

            // Se ho richiesto la stampa del registro bollato definitiva calcolo anche il tipo di periodo dello sezionale corrente tutti i registri variazionati
            // e quello precedente in modo da poter dare la possibilità di stampare ANCHE periodi vecchi
            if (Entity.TipoRegistroDaStampare != TipoRegistro.Giornale && Entity.TipoRegistroDaStampare != TipoRegistro.BeniAmmortizzabili)
            {
                // Passes null as the sezionale, together with true. The definitive flags are
                // copied only when a record comes back and IsValid is true; otherwise the entity
                // keeps its previous values.
                RegistriBollati registriBollati = this.AlbeTor.GetRegistriBollati(Entity.Anno, Entity.Periodo, Entity.TipoRegistroDaStampare, null, true
                    , Entity.TipoRegistroDaStampare == TipoRegistro.Corrispettivi ? EntityIva.TipoVentilazione : TipoCorrispettivo.Giornaliero);
                if (registriBollati != null && registriBollati.IsValid)
                {
                    // Per prendere la versione definitiva se ho fatto la pseudo collltiva prima
                    EntityIva.PeriodoCorrenteDefinitivoTuttiSezionali = registriBollati.PeriodoCorrenteDefinitivo;
                    EntityIva.PeriodoPrecedenteDefinitivoTuttiSezionali = registriBollati.PeriodoPrecedenteDefinitivo;
                }

                // CALCOLO FINE PERIODO PER I REGISTRI A RIPARTO   (E CONLEGATI DATA LAYER)
                if (Entity.TipoRegistroDaStampare == TipoRegistro.Corrispettivi)
                {
                    // For ripartito corrispettivi, FinePeriodo marks the last month of a
                    // liquidation period. A quarterly liquidation gives true only for months 3, 6,
                    // 9 and 12 (Periodo 6 % 3 == 0 is true, Periodo 5 gives false). A monthly one
                    // gives true every month, and an invalid liquidation leaves FinePeriodo
                    // unchanged.
                    if (EntityIva.TipoVentilazione == TipoCorrispettivo.Ripartito)
                    {
                        // Verifico che il periodo non sia trimestrale
                        LiquidazioneIva liquidazioneIva = this.AlbeTor.GetLiquidazioneIva(Entity.Anno, Entity.Periodo, false);
                        if (liquidazioneIva.IsValid)
                        {
                            if (liquidazioneIva.Trimestrale)
                            {
                                EntityIva.FinePeriodo = Entity.Periodo % 3 == 0;
                            }
                            else
                            {
                                EntityIva.FinePeriodo = true;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Virtual, so a subclass can supply the sezionali differently. The query returns the
        /// SezionaleIva column of COGNumerazioniIva rows for one year, register type and
        /// ventilazione, with all three values bound as parameters; the table is empty when nothing
        /// matches.
        /// </summary>
        protected virtual DataTable GetSezionali(Int16 anno, TipoRegistro tipoRegistro, TipoCorrispettivo tipoVentilazione)
        {
            DataDB db = DataDBFactory.DBCreate();
            DataTable tbl = new DataTable();
            StringBuilder strSql = new StringBuilder();
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@anno", DataType.Int, anno));
            parameters.Add(new DataParameter("@tipoRegistro", DataType.Int, tipoRegistro));
            parameters.Add(new DataParameter("@tipoVentilazione", DataType.Int, tipoVentilazione));
            strSql.Append("SELECT SezionaleIva FROM COGNumerazioniIva WHERE Anno = @anno AND TipoRegIva = @tipoRegistro ");

            // devo verificare se sto stampando un vendite ed un corrispettivi
            // @tipoRegistro e' verficato in precedenza per cui non serve rifare anche questa verifica
            strSql.Append("AND TipoVentilazione = @tipoVentilazione ");

            db.ExecuteRead(tbl, strSql.ToString(), parameters);

            return tbl;
        }

        /// <summary>
        /// Records one definitive print. It upserts the COGBollati header for the year and month
        /// and, for IVA registers, upserts the sezionale's COGBollatiIVA row with its printed flag
        /// and cumulative line count. The writes share one transaction on a connection opened here
        /// and closed in finally, and a failure rolls back and rethrows.
        /// </summary>
        private void CreaRecordBollato(Int16 anno, Int16 mese, TipoRegistro tipoRegistro, string sezionale)
        {
            DataTable tbl = new DataTable();
            StringBuilder strSql = new StringBuilder();
            DataDB dataDB = DataDBFactory.DBCreate();
            Int32 idBollato = 0;

            //per il libro giornale oltre alle righe di competenza mi serve anche il totale dare/avere e il numero 
            //di righe dei mesi precedenti in modo da poterli stampare nella colonna di testata.
            DateTime dInizio;
            DateTime dFine;
            Decimal totImportoAvere;
            Decimal totImportoDare;
            Int32 nrRighe = 0;

            // The connection is opened before the reads so the line-count helpers further down can
            // run on it.
            dataDB.Open();

            DataParameters Parameters = new DataParameters();
            // The branch tests Entity.TipoRegistroDaStampare, not the tipoRegistro argument;
            // EndPrintAction passes the same value for both.
            if (Entity.TipoRegistroDaStampare == TipoRegistro.Giornale)
            {
                dInizio = new DateTime(anno, mese, 1);

                // Month end is the first of the next month minus one day. For mese 2 in a leap
                // year this gives the 29th. December is set directly because month 13 cannot be
                // built.
                if (mese < 12)
                {
                    dFine = new DateTime(anno, mese + 1, 1).AddDays(-1);
                }
                else
                {
                    dFine = new DateTime(anno, 12, 31);
                }

                DataParameters parameterTmp = new DataParameters();
                parameterTmp.Add(new DataParameter("@dataPrimoGiornoMese", DataType.Date, dInizio));
                parameterTmp.Add(new DataParameter("@dataUltimoGiornoMese", DataType.Date, dFine));

                // Il codice questo ha bisogno del totale dare/avere e il conteggio
                strSql.Clear();
                // Sums debit and credit and counts the accounting rows of the month's
                // non-provisional entries.
                strSql.Append("SELECT SUM(ImportoDareVB) AS TotDareVB,");
                strSql.Append("SUM(ImportoAvereVB) AS TotAvereVB,");
                strSql.Append("COUNT(COGPrimeNoteRCont.IdPrimaNota) as numRd ");
                strSql.Append("FROM COGPrimeNoteTeste ");
                strSql.Append("INNER JOIN  COGPrimeNoteRCont ");
                strSql.Append("ON COGPrimeNoteTeste.IDPrimaNota = COGPrimeNoteRCont.IDPrimaNota ");
                strSql.Append("WHERE COGPrimeNoteTeste.DataRegistrazione BETWEEN @dataPrimoGiornoMese AND @dataUltimoGiornoMese ");
                strSql.Append("AND Provvisoria = 0");

                dataDB.ExecuteRead(tbl, strSql.ToString(), parameterTmp);

                // An aggregate query without GROUP BY always returns exactly one row, so Rows[0]
                // is read directly.
                totImportoDare = DataTableHelper.GetField<Decimal>(tbl.Rows[0], "TotDareVB");
                totImportoAvere = DataTableHelper.GetField<Decimal>(tbl.Rows[0], "TotAvereVB");
                nrRighe = DataTableHelper.GetField<Int32>(tbl.Rows[0], "numRd");

                Parameters.Add(new DataParameter("@GiorContStampato", DataType.Boolean, true));
                // The stored totals are cumulative: the month total plus the previous-period total
                // from RegistriBollatiEDI. For example, a month debit of 500 and a previous debit
                // of 1500 store 2000. The row count is added the same way.
                Parameters.Add(new DataParameter("@GiorContTotaleDare", DataType.Decimal, totImportoDare + Entity.RegistriBollatiEDI.ImportoDareVBPeriodoPrecedente));
                Parameters.Add(new DataParameter("@GiorContTotaleAvere", DataType.Decimal, totImportoAvere + Entity.RegistriBollatiEDI.ImportoAvereVBPeriodoPrecedente));
                Parameters.Add(new DataParameter("@GiorContNrRighe", DataType.Int, nrRighe + Entity.RegistriBollatiEDI.NumeroRighePeriodoPrecedente));
            }

            // Verifico se esiste già il record dellla testata del registro bollato
            Parameters.Add(new DataParameter("@Anno", DataType.Int, anno));
            // The same Parameters collection serves the header lookup and all the writes, so
            // parameters keep being added to it as the method goes on.
            Parameters.Add(new DataParameter("@Mese", DataType.Int, mese));
            Parameters.Add(new DataParameter("@Utente", DataType.String, UserContext.Current.User));
            Parameters.Add(new DataParameter("@UltimaModifica", DataType.Date, DateTime.Now));

            strSql.Clear();
            strSql.Append("SELECT * FROM COGBollati WHERE Anno = @Anno AND Mese = @Mese");

            tbl.Clear();
            // The header lookup filters only on year and month and runs before the transaction
            // starts, so every register type printed for that month shares one COGBollati row.
            dataDB.ExecuteRead(tbl, strSql.ToString(), Parameters);

            try
            {
                dataDB.BeginTransaction();

                // La testata del bollato
                if (tbl.Rows.Count != 0)
                {
                    // Only the IDBollato of the first matching row is used.
                    idBollato = DataTableHelper.GetField<Int32>(tbl.Rows[0], "IDBollato");
                    Parameters.Add(new DataParameter("@idBollato", DataType.Int, idBollato));

                    // A giornale update also rewrites the GiorCont totals; IVA registers only
                    // update the user and the timestamp.
                    if (Entity.TipoRegistroDaStampare == TipoRegistro.Giornale)
                    {
                        strSql.Clear();
                        strSql.Append(@"UPDATE COGBollati SET Anno = @Anno, Mese = @Mese, Utente = @Utente, UltimaModifica = @UltimaModifica, 
                                                  GiorContStampato = @GiorContStampato, GiorContTotaleDare = @GiorContTotaleDare, GiorContTotaleAvere = @GiorContTotaleAvere,
                                                  GiorContNrRighe = @GiorContNrRighe  
                            WHERE IDBollato = @idBollato");
                    }
                    else
                    {
                        strSql.Clear();
                        strSql.Append("UPDATE COGBollati SET Anno = @Anno, Mese = @Mese, Utente = @Utente, UltimaModifica = @UltimaModifica WHERE IDBollato = @idBollato");
                    }
                }
                else
                {
                    // Prendo l'id del bollato continuo l'incremento
                    idBollato = this.GetNextCounter("COGBollati");
                    if (Entity.TipoRegistroDaStampare == TipoRegistro.Giornale)
                    {
                        strSql.Clear();
                        strSql.Append(@"INSERT INTO COGBollati (Anno, Mese, IDBollato, GiorContStampato, GiorContTotaleDare, GiorContTotaleAvere, GiorContNrRighe, Utente, UltimaModifica, UtenteInserimento, DataInserimento) 
                            VALUES (@Anno, @Mese, @idBollato, @GiorContStampato, @GiorContTotaleDare, @GiorContTotaleAvere, @GiorContNrRighe, @Utente, @UltimaModifica, @Utente, @UltimaModifica)");
                    }
                    else
                    {
                        strSql.Clear();
                        strSql.Append("INSERT INTO COGBollati (Anno, Mese, IDBollato, Utente, UltimaModifica, UtenteInserimento, DataInserimento) VALUES (@Anno, @Mese, @idBollato, @Utente, @UltimaModifica, @Utente, @UltimaModifica)");
                    }

                    // In both branches, @idBollato is in the collection before the command below
                    // runs.
                    Parameters.Add(new DataParameter("@idBollato", DataType.Int, idBollato));
                }
                // Runs whichever UPDATE or INSERT was built above.
                dataDB.ExecuteCommand(strSql.ToString(), Parameters);

                strSql.Clear();
                tbl.Clear();
                // The giornale stops here; only IVA registers keep per-sezionale detail rows.
                if (Entity.TipoRegistroDaStampare != TipoRegistro.Giornale)
                {
                    // Inserisco il record sui dettagli dei bollati, NON sul garbage del giornale
                    // RICAVO LE RIGHE ANCHE DEI SOTTOREPORT COLLEGATI IN DIFFERITA
                    Parameters.Add(new DataParameter("@sezionale", DataType.String, sezionale));

                    //verifico se ho stampato prima per questo bollato
                    strSql.Clear();
                    strSql.Append("SELECT * FROM COGBollatiIVA WHERE SezionaleIVA = @sezionale AND IDBollato = @idBollato");

                    dataDB.ExecuteRead(tbl, strSql.ToString(), Parameters);

                    // The count is cumulative: this month's rows plus the count stored for the
                    // last earlier printed month. For example, 40 rows now and 120 stored for
                    // month 2 store 160 for month 3, which the next month then reads as its
                    // starting count.
                    nrRighe = this.CalcolaNumeroRighePeriodo(dataDB, anno, mese, tipoRegistro, sezionale) + this.CalcolaNumeroRighePeriodoPrecedente(dataDB, anno, mese, tipoRegistro, sezionale);
                    Parameters.Add(new DataParameter("@numeroRighe", DataType.Int, nrRighe));

                    // An existing row is updated, so reprinting a month overwrites its count
                    // instead of adding to it.
                    if (tbl.Rows.Count != 0)
                    {
                        strSql.Clear();
                        strSql.Append("UPDATE COGBollatiIVA SET ");

                        //aggiorno il numero di righe di stampa e imposto la colonna come stampata
                        switch (tipoRegistro)
                        {
                            // Only the columns of the printed register are set; the other
                            // registers' columns on the same row keep their values.
                            case TipoRegistro.Acquisti:
                                strSql.Append("AcqStampati = 1, ");
                                strSql.Append("AcqNrRighe = @numeroRighe ");
                                break;
                            case TipoRegistro.Vendite:
                                strSql.Append("VenStampati = 1, ");
                                strSql.AppendFormat("VenNrRighe = @numeroRighe ");
                                break;
                            case TipoRegistro.Corrispettivi:
                                strSql.Append("CorrStampati = 1, ");
                                strSql.Append("CorrNrRighe = @numeroRighe ");
                                break;
                        }
                        strSql.Append(", Utente = @Utente, UltimaModifica = @UltimaModifica ");
                        strSql.Append("WHERE IDBollato = @idBollato AND SezionaleIva = @Sezionale");

                        dataDB.ExecuteCommand(strSql.ToString(), Parameters);
                    }
                    else
                    {
                        strSql.Clear();
                        Parameters.Add(new DataParameter("@stampati", DataType.Boolean, true));

                        // A new detail row fills only this register's Stampati and NrRighe
                        // columns, plus the sezionale, header id, user and timestamp.
                        strSql.Append("INSERT INTO COGBollatiIVA (IDBollato, SezionaleIVA, ");
                        switch (tipoRegistro)
                        {
                            case TipoRegistro.Acquisti:
                                strSql.Append("AcqStampati, AcqNrRighe ");
                                break;
                            case TipoRegistro.Vendite:
                                strSql.Append("VenStampati, VenNrRighe ");
                                break;
                            case TipoRegistro.Corrispettivi:
                                strSql.Append("CorrStampati, CorrNrRighe ");
                                break;
                        }
                        strSql.Append(", Utente, UltimaModifica) ");
                        strSql.Append("VALUES (@idBollato, @sezionale, @stampati, @numeroRighe");
                        strSql.Append(", @Utente, @UltimaModifica)");

                        dataDB.ExecuteCommand(strSql.ToString(), Parameters);
                    }
                }
                // The commit covers the header write and the detail write together.
                dataDB.CommitTransaction();
            }
            catch (Exception)
            {
                dataDB.RollbackTransaction();
                throw;
            }
            finally
            {
                dataDB.Close();
            }
        }

        /// <summary>
        /// Counts COGPrimeNoteRIva rows, not distinct entries, for the month's non-provisional
        /// entries with the given sezionale and register type. It runs on the caller's open
        /// connection, so it sits inside the caller's transaction.
        /// </summary>
        private int CalcolaNumeroRighePeriodo(DataDB db, Int16 anno, Int16 mese, TipoRegistro tipoRegistro, string sezionale)
        {
            StringBuilder strSql = new StringBuilder();
            DataTable tbl = new DataTable();
            DataParameters parameters = new DataParameters();

            parameters.Add(new DataParameter("@DataInizio", DataType.Date, DateUtility.PrimoGiornoMese(mese, anno)));
            parameters.Add(new DataParameter("@DataFine", DataType.Date, DateUtility.UltimoGiornoMese(mese, anno)));
            parameters.Add(new DataParameter("@Sezionale", DataType.String, sezionale));
            parameters.Add(new DataParameter("@TipoRegistro", DataType.Int, tipoRegistro));

            // Calcolo del numero di righe stampate nel periodo corrente, non devo fare vedere i conti delle liquidazioni per cui lo escludo
            strSql.Append("SELECT COUNT(COGPrimeNoteRIva.IdPrimaNota) as numRd ");
            strSql.Append("FROM COGPrimeNoteRIva ");
            strSql.Append("INNER JOIN COGPrimeNoteTeste ON COGPrimeNoteTeste.IDPrimaNota = COGPrimeNoteRIva.IDPrimaNota ");
            strSql.Append("WHERE COGPrimeNoteTeste.DataRegistrazione BETWEEN @DataInizio AND @DataFine ");
            strSql.Append("AND Provvisoria = 0 ");
            strSql.Append("AND COGPrimeNoteTeste.SezionaleIva = @Sezionale ");
            strSql.Append("AND COGPrimeNoteTeste.TipoRegIva = @TipoRegistro ");

            db.ExecuteRead(tbl, strSql.ToString(), parameters);

            // Returns 0 when the query returns no row.
            if (tbl.Rows.Count != 0)
            {
                return DataTableHelper.GetField<Int32>(tbl.Rows[0], "numRd");
            }
            return 0;
        }

        /// <summary>
        /// Finds the latest earlier month of the same year whose detail row for this sezionale is
        /// flagged as printed for the register, and returns that month's stored line count.
        /// January, or a year with no earlier print, yields 0, so counting restarts each year.
        /// </summary>
        private int CalcolaNumeroRighePeriodoPrecedente(DataDB db, Int16 anno, Int16 mese, TipoRegistro tipoRegistro, string sezionale)
        {
            StringBuilder strSql = new StringBuilder();
            DataTable tbl = new DataTable();
            DataParameters parameters = new DataParameters();

            parameters.Add(new DataParameter("@Anno", DataType.Int, anno));
            parameters.Add(new DataParameter("@Mese", DataType.Int, mese));
            parameters.Add(new DataParameter("@Sezionale", DataType.String, sezionale));
            parameters.Add(new DataParameter("@TipoRegistro", DataType.Int, tipoRegistro));

            strSql.Append("SELECT TOP 1 * ");
            strSql.Append("FROM COGBollati ");
            // This is a LEFT JOIN, but the SezionaleIva and Stampati conditions in WHERE drop any
            // header that has no matching detail row.
            strSql.Append("LEFT OUTER JOIN COGBollatiIva ON COGBollati.IdBollato = COGBollatiIva.IdBollato ");
            strSql.Append("WHERE Anno =  @Anno AND Mese < @Mese ");
            strSql.Append("AND SezionaleIva = @Sezionale ");

            switch (tipoRegistro)
            {
                case TipoRegistro.Acquisti:
                    strSql.Append("AND AcqStampati <> 0 ");
                    break;
                case TipoRegistro.Vendite:
                    strSql.Append("AND VenStampati <> 0 ");
                    break;
                case TipoRegistro.Corrispettivi:
                    strSql.Append("AND CorrStampati <> 0 ");
                    break;
            }

            // With TOP 1, ordering by month descending picks the most recent earlier month.
            strSql.Append("ORDER BY Anno DESC, Mese DESC");

            db.ExecuteRead(tbl, strSql.ToString(), parameters);

            if (tbl.Rows.Count != 0)
            {
                // Each register type reads its own NrRighe column; any other type falls through
                // and returns 0.
                switch (tipoRegistro)
                {
                    case TipoRegistro.Acquisti:
                        return DataTableHelper.GetField<Int32>(tbl.Rows[0], "AcqNrRighe");
                    case TipoRegistro.Vendite:
                        return DataTableHelper.GetField<Int32>(tbl.Rows[0], "VenNrRighe");
                    case TipoRegistro.Corrispettivi:
                        return DataTableHelper.GetField<Int32>(tbl.Rows[0], "CorrNrRighe");
                }
            }
            return 0;
        }

        private void RiempiTabellaRegistriIva(DataParameters parameters)
        {
            StringBuilder strSql = new StringBuilder();
            DataTable tbl = new DataTable();
            DataDB dataDB = DataDBFactory.DBCreate();
            int nrRighe = 0;

            // @TipoRegistro is added once and stays in the shared collection for every inserted
            // row.
            parameters.Add(new DataParameter("@TipoRegistro", DataType.Int, Entity.TipoRegistroDaStampare));

            for (int i = 0; i <= Entity.RegistriBollatiEDIArray.Count - 1; i++)
            {
                // With progressive numbering off, each sezionale starts at 0. With it on, it
                // starts at its NumeroRighePeriodoPrecedente; for example, a sezionale that closed
                // the previous month at 160 starts at 160.
                if (Entity.NumerazioneProgressivaIVA)
                {
                    nrRighe = Entity.RegistriBollatiEDIArray[i].NumeroRighePeriodoPrecedente;
                }
                else
                {
                    nrRighe = 0;
                }

                parameters.Add(new DataParameter("@sezionale", DataType.String, Entity.RegistriBollatiEDIArray[i].SezionaleIVA));
                parameters.Add(new DataParameter("@nrRighe", DataType.String, nrRighe));

                strSql.Append("INSERT INTO _RPTTMPRegIvaCompleti ");
                strSql.Append("(TiporegIva, SezionaleIva, NroRigaPrec, UserName, ItemName) ");
                strSql.Append("VALUES (@TipoRegistro, @sezionale,  @nrRighe, @UserName, @ItemName) ");
                // Runs one insert per sezionale; an empty array inserts nothing.
                dataDB.ExecuteCommand(strSql.ToString(), parameters);

                // svuoto la query e rimuovo i parametri
                strSql.Clear();
                parameters.Remove(parameters["nrRighe"]);
                parameters.Remove(parameters["sezionale"]);
            }
        }
        #endregion
    }
}
