/*
 * Builds the shared parameters for the due-date reports. Read fills the report entity with default
 * filters and the list of payment types, and GetHeaderSelection turns the chosen filters into
 * header lines. GetFormulas and GetRecordSelections feed report formulas and record filters.
 * GetLocations gathers the stored-procedure parameters and registers the _RPTTMPEstratto table,
 * which the procedure named by GetSPName fills. Derived engines override these methods and add
 * their own values before or after calling the base; GetLocations relies on that order and adds
 * the risk and account parameters only when a derived engine has not supplied them.
 */
using System;
using System.Collections.Generic;

using Pellarex.Common;
using Pellarex.Contabilita;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Scadenziari
{
    public class ScadenziariCommonEngine : InvioMailBaseReportEngine
    {
        protected ScadenziariCommonEngine(string itemName)
            : base(itemName) { }

        /// <summary>
        /// Typed view of the shared mEntity; it is null when mEntity is not a
        /// ScadenziariCommonEntity.
        /// </summary>
        protected ScadenziariCommonEntity Entity => mEntity as ScadenziariCommonEntity;

        /************************ Stampa ******************************/

        protected override List<TextItem> GetHeaderSelection()
        {
            List<TextItem> res = base.GetHeaderSelection();

            FormatInfo datiFormato = CurrentUserContext.Data(UserContext.Current);

            if (Entity.TipoStampa == TipoStampaSinteticaDettagliata.Sintetica)
            {
                res.Add(new TextItem("Sintetico", -1));
            }
            else
            {
                res.Add(new TextItem("Dettagliato", -1));
            }

            if (!Entity.RateChiuseAl.IsNullDate())
            {
                res.Add(new TextItem("Rate Chiuse Al {0}", -1, Entity.RateChiuseAl.ToString(datiFormato)));
            }

            if (!Entity.DocumentiFinoAl.IsNullDate())
            {
                res.Add(new TextItem("Documenti Considerati Fino Al {0}", -1, Entity.DocumentiFinoAl.ToString(datiFormato)));
            }

            if (!string.IsNullOrWhiteSpace(Entity.Partita))
            {
                res.Add(new TextItem("Partita {0}", -1, Entity.Partita));
            }

            // TipoPrimeNote values other than these three add no line. Definitiva is labelled as
            // all documents because GetLocations then asks for definitive entries and, when
            // licensed, provisional ones too.
            switch (Entity.TipoPrimeNote)
            {
                case TipoPrimaNota.Definitiva:
                    res.Add(new TextItem("Tutti i documenti", -1));
                    break;
                case TipoPrimaNota.SoloDefinitive:
                    res.Add(new TextItem("Doc Definitivi", -1));
                    break;
                case TipoPrimaNota.Provvisoria:
                    res.Add(new TextItem("Doc Provvisori", -1));
                    break;
            }

            if (Entity.IdAnagrafica != 0)
            {
                // The company name is loaded through AlbeTorCommon.GetAnagrafica only when it is
                // missing, and it is stored on the entity so later calls reuse it.
                if (string.IsNullOrEmpty(Entity.RagioneSociale))
                {
                    Anagrafica anagrafica = AlbeTorCommon.GetAnagrafica(AlbeTor, Entity.IdAnagrafica);
                    Entity.RagioneSociale = anagrafica.RagioneSociale;
                }

                // Double quotes in the name become two single quotes, so the header text carries
                // no double quote character.
                res.Add(new TextItem("Anagrafica {0}", -1, Entity.RagioneSociale.Replace("\"", "''")));
            }

            return res;
        }

        protected override DataParameters GetFormulas()
        {
            DataParameters dati = base.GetFormulas();
            //flag per i totalizzatori e i grand totals
            dati.Add(new DataParameter("Sintetica", DataType.Boolean, Entity.TipoStampa == TipoStampaSinteticaDettagliata.Sintetica));
            return dati;
        }

        protected override DataParameters GetRecordSelections()
        {
            DataParameters recordSelections = base.GetRecordSelections();

            //filtro per categoria cliente
            if (Entity.TipoClienteFornitore == 1 && !string.IsNullOrWhiteSpace(Entity.Categoriasoggetto))
            {
                // TipoClienteFornitore 1 filters customers by CodCatCliente and 2 filters
                // suppliers by CodCatFornitore; any other value, or a blank category, adds no
                // category filter.
                recordSelections.Add(new DataParameter("Categoria", "CodCatCliente", TableNames.STDAnagraficaClienti, DataType.String, Operator.Equal, Entity.Categoriasoggetto));
            }

            //filtro per categoria fornitore
            if (Entity.TipoClienteFornitore == 2 && !string.IsNullOrWhiteSpace(Entity.Categoriasoggetto))
            {
                recordSelections.Add(new DataParameter("Categoria", "CodCatFornitore", TableNames.STDAnagraficaFornitori, DataType.String, Operator.Equal, Entity.Categoriasoggetto));
            }

            return recordSelections;
        }

        protected override List<Location> GetLocations(DataParameters parameters)
        {
            List<Location> rptLocations = base.GetLocations(parameters);

            //viene richiamato la query per riempire la tabella temporanea
            int statoEffetto = 0;
            // Turns the payment types on the entity, which PreparaListeTipologiePagamento loaded
            // during Read, into one string for the stored procedure.
            string listaTipologieSelezionate = UtilityContabilita.GeneraStringListaTipologiePagamento(Entity.TipologiePagamentoElenco);
            parameters.Add(new DataParameter("ListaTipologiePagamento", DataType.String, listaTipologieSelezionate));
            // Tutti and Mai both map to 0, SoloEffetti to 1 and NonPagatiEffetti to 2; any other
            // value keeps the initial 0.
            switch (Entity.ConsideraEffetti)
            {
                case ConsideraEffetti.Tutti:
                    statoEffetto = 0;
                    break;
                case ConsideraEffetti.Mai:
                    statoEffetto = 0;
                    break;
                case ConsideraEffetti.SoloEffetti:
                    statoEffetto = 1;
                    break;
                case ConsideraEffetti.NonPagatiEffetti:
                    statoEffetto = 2;
                    break;
            }

            ModuliGestionali enableSuperiori = ModuliGestionali.Effetti;
            // Without the Effetti module the procedure receives ConsideraEffetti.Tutti instead of
            // the mapped state.
            if (LicenseHelper.IsEnabled(enableSuperiori))
            {
                parameters.Add(new DataParameter("StatoEffetto", DataType.Int, statoEffetto));
            }
            else
            {
                parameters.Add(new DataParameter("StatoEffetto", DataType.Int, ConsideraEffetti.Tutti));
            }

            parameters.Add(new DataParameter("InternalCall", DataType.Boolean, false));
            parameters.Add(new DataParameter("Distinta", DataType.Boolean, false));
            parameters.Add(new DataParameter("EscludiPareggiate", DataType.Boolean, true));
            // Worked cases: Definitiva gives Definitive true and Provvisorie true; SoloDefinitive
            // gives Definitive true and Provvisorie false; Provvisoria gives Definitive false and
            // Provvisorie true. Without the PrimeNoteProvvisorie licence, Provvisorie is false in
            // all three.
            parameters.Add(new DataParameter("Definitive", DataType.Boolean, Entity.TipoPrimeNote == TipoPrimaNota.Definitiva || Entity.TipoPrimeNote == TipoPrimaNota.SoloDefinitive));
            parameters.Add(new DataParameter("AnalisiAttiva", DataType.Boolean, Entity.TipoClienteFornitore == 1));
            ModuliGestionali enableProvisorie = ModuliGestionali.PrimeNoteProvvisorie;
            if (LicenseHelper.IsEnabled(enableProvisorie))
            {
                parameters.Add(new DataParameter("Provvisorie", DataType.Boolean, Entity.TipoPrimeNote == TipoPrimaNota.Provvisoria || Entity.TipoPrimeNote == TipoPrimaNota.Definitiva));
            }
            else
            {
                parameters.Add(new DataParameter("Provvisorie", DataType.Boolean, false));
            }

            // These three are defaults only. A derived engine that adds ValutaRischio,
            // DataValutazioneRischio or CodContoAnagrafico before calling this method keeps its
            // own value, and no second entry with the same name is added.
            if (parameters.FindByName("ValutaRischio") == null)
            {
                parameters.Add(new DataParameter("ValutaRischio", DataType.Boolean, false));
            }

            if (parameters.FindByName("DataValutazioneRischio") == null)
            {
                parameters.Add(new DataParameter("DataValutazioneRischio", DataType.Date, DBHelper.NullDateValue));
            }

            if (parameters.FindByName("CodContoAnagrafico") == null)
            {
                parameters.Add(new DataParameter("CodContoAnagrafico", DataType.String, string.Empty));
            }

            parameters.Add(new DataParameter("CodDivisaFiltro", DataType.String, string.Empty));

            // The procedure runs only when FillReportTable is invoked. The lambda captures the
            // parameters object itself and calls GetSPName at that moment, so it sees later
            // additions and any override.
            rptLocations.Add(new Location
            {
                ReportTable = "_RPTTMPEstratto",
                FillReportTable = () => DataDBFactory.DBCreate().ExecuteStoredProc(GetSPName(), parameters)
            });

            return rptLocations;
        }

        /// <summary>
        /// Virtual so that a derived engine can fill the table from another stored procedure; the
        /// default is COGScadenzeLimiteDataDocumento.
        /// </summary>
        protected virtual string GetSPName()
        {
            return "COGScadenzeLimiteDataDocumento";
        }

        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            // mEntity is reassigned from the base result, so the Entity casts below and in derived
            // engines work on the object just read.
            mEntity = base.Read(param);

            Entity.TipoStampa = TipoStampaSinteticaDettagliata.Sintetica;
            Entity.Divisa = string.Empty;
            Entity.ConsideraEffetti = ConsideraEffetti.Tutti;
            Entity.Partita = string.Empty;

            Entity.DataValutazioneImporti = DBHelper.NullDateValue;
            Entity.Divisa = CurrentUserContext.DivisaBase(UserContext.Current);

            // Copies the value RateAperteFinoAl has after base.Read. The derived engines shown set
            // RateAperteFinoAl only after this method returns, so their month-end date is not the
            // one copied here.
            Entity.RateChiuseAl = Entity.RateAperteFinoAl;
            // A company set to consider provisional entries defaults to Definitiva (all
            // documents); any other company defaults to SoloDefinitive.
            if (AlbeTorCommon.GetParametriAzienda(AlbeTor).ConsideraProvvisorie)
            {
                Entity.TipoPrimeNote = TipoPrimaNota.Definitiva;
            }
            else
            {
                Entity.TipoPrimeNote = TipoPrimaNota.SoloDefinitive;
            }

            // Loads the payment types before returning, because GetLocations builds
            // ListaTipologiePagamento from them.
            PreparaListeTipologiePagamento();

            return mEntity;
        }

        protected override IFillMailProvider GetFillMailProvider()
        {
            IFillMailProvider fillMailProvider = base.GetFillMailProvider();
            // The base provider is filled first, and the two date placeholders are added to it
            // afterwards.
            FillInternalMailProvider(fillMailProvider);

            return fillMailProvider;
        }
        /// <summary>
        /// Adds {DataScadenzaA} and {DataChiusure}, formatted with the current user's format
        /// settings; a derived engine can override this to change the substitutions.
        /// </summary>
        protected virtual void FillInternalMailProvider(IFillMailProvider mailProvider)
        {
            FormatInfo datiFormato = CurrentUserContext.Data(UserContext.Current);
            mailProvider.SubstituteList.Add("{DataScadenzaA}", Entity.RateAperteFinoAl.ToString(datiFormato));
            mailProvider.SubstituteList.Add("{DataChiusure}", Entity.RateChiuseAl.ToString(datiFormato));
        }

        private void PreparaListeTipologiePagamento()
        {
            // Reads every row of the payment-type table, with no filter, taking only the id and
            // the description.
            List<RigaTipologiaPagamento> tbl = DataDBFactory.DBCreate().ExecuteRead<List<RigaTipologiaPagamento>>(string.Format("SELECT IdTipologiaPagamento, Descrizione FROM {0}", TableNames.STDTipologiePagamento));

            // Wraps the rows in an ObservableList on the entity, which GetLocations later turns
            // into the ListaTipologiePagamento string.
            Entity.TipologiePagamentoElenco = new ObservableList<RigaTipologiaPagamento>(tbl);
        }
    }
}
