/*
 * Sets up the purchase-side version of the operational mail-sending screen by pointing lookups,
 * property views and numbering views at purchase data according to the selected document type, and
 * by adding browser filters. OnInit registers the document-type filter and the default attachment
 * item. Each ImpostaViewName override runs its base version first and then overwrites the view
 * name, so the switch on Entity.TipoDocumento decides the final view. The numbering filter uses
 * the year of Entity.DaData, and the attachment chooser is fed by a server call built from the
 * document type and family.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.Operativi;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Pellarex.Acquisti
{
    public class InvioMailAcquistiManager : InvioMailOperativiManager
    {
        #region Properties

        /// <summary>
        /// Hides the base Entity and casts the shared mEntity field, so the cast throws if mEntity
        /// holds anything other than an InvioMailAcquistiEntity.
        /// </summary>
        public new InvioMailAcquistiEntity Entity
        {
            get => (InvioMailAcquistiEntity)mEntity;
        }
        #endregion

        #region Constructors
        public InvioMailAcquistiManager() : base() { }
        #endregion

        #region Overridden Methods
        public override void OnInit()
        {
            base.OnInit();
            // Assigned after base.OnInit so these purchase values replace whatever the base set.
            CategoriaControparte.ViewName = "CategorieFornitori";
            FincatoDefault.ItemName = "AllegaDocumentoPDFAcquisti";

            // Hooks the private filter so the document-type browser lists only types of the
            // current family.
            TipoDocumento.BrowserFilter = TipoDocumento_BrowserFilter;

        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }

        protected override void ImpostaViewNameNumerazione()
        {
            base.ImpostaViewNameNumerazione();
            // CondizioneGeneraleFornitura is hidden for every type. Each case then hides two of
            // Classe, SezionaleIva and Bollettario, leaving visible the column that matches its
            // numbering view: DDTRicevuto numbers by bollettari, so Classe and SezionaleIva are
            // hidden and Bollettario stays.
            Documenti.HiddenColumns.Add("CondizioneGeneraleFornitura");
            switch (Entity.TipoDocumento)
            {
                case TipologiaDocumento.RichiestaDiOffertaFornitore:
                    Numerazione.ViewName = "CodClasseRichOfferteForn";
                    Documenti.HiddenColumns.Add("SezionaleIva");
                    Documenti.HiddenColumns.Add("Bollettario");
                    break;
                case TipologiaDocumento.OrdineAFornitore:
                    Numerazione.ViewName = "CodClasseOrdiniPassivi";
                    Documenti.HiddenColumns.Add("SezionaleIva");
                    Documenti.HiddenColumns.Add("Bollettario");
                    break;
                case TipologiaDocumento.DDTRicevuto:
                    Numerazione.ViewName = "CodBollettariAcquisto";
                    Documenti.HiddenColumns.Add("Classe");
                    Documenti.HiddenColumns.Add("SezionaleIva");
                    break;
                case TipologiaDocumento.FatturaRicevuta:
                    Numerazione.ViewName = "SezionaliIvaPassivi";
                    Documenti.HiddenColumns.Add("Classe");
                    Documenti.HiddenColumns.Add("Bollettario");
                    break;
                case TipologiaDocumento.NotaDiCopertura:
                    Numerazione.ViewName = "SezionaliIvaPassivi";
                    Documenti.HiddenColumns.Add("Classe");
                    Documenti.HiddenColumns.Add("Bollettario");
                    break;
                case TipologiaDocumento.DDTRicevutoDaCliente:
                    Numerazione.ViewName = "CodBollettariAcquisto";
                    Documenti.HiddenColumns.Add("Classe");
                    Documenti.HiddenColumns.Add("SezionaleIva");
                    break;
                //AGGIUNTA CONTABILITA' PROVVISORIA
                case TipologiaDocumento.FatturaRicevutaProvvisoria:
                    Numerazione.ViewName = "SezionaliContabiliProvv";
                    Documenti.HiddenColumns.Add("Classe");
                    Documenti.HiddenColumns.Add("Bollettario");
                    break;
                case TipologiaDocumento.NotaDiCreditoRicevutaProvvisoria:
                    Numerazione.ViewName = "SezionaliContabiliProvv";
                    Documenti.HiddenColumns.Add("Classe");
                    Documenti.HiddenColumns.Add("Bollettario");
                    break;
                case TipologiaDocumento.OrdineLavorazione:
                    Numerazione.ViewName = "NumerazioneOrdiniLavorazione";
                    Documenti.HiddenColumns.Add("SezionaleIva");
                    Documenti.HiddenColumns.Add("Bollettario");
                    break;
                // Unlisted types fall back to passive VAT sections and hide no extra column.
                default:
                    Numerazione.ViewName = "SezionaliIvaPassivi";
                    break;
            }
        }

        protected override void ImpostaViewNameAnagrafica()
        {
            base.ImpostaViewNameAnagrafica();
            // Only DDTRicevutoDaCliente takes the customer registry; every other type, including
            // unset ones, takes suppliers. TipoAnagrafica is set as well, so the entity stays
            // consistent with the lookup view.
            if (Entity.TipoDocumento == TipologiaDocumento.DDTRicevutoDaCliente)
            {
                IdAnagrafica.ViewName = "AnagraficaClienti";
                Entity.TipoAnagrafica = TipoAnagrafica.Cliente;
            }
            else
            {
                IdAnagrafica.ViewName = "AnagraficaFornitori";
                Entity.TipoAnagrafica = TipoAnagrafica.Fornitore;
            }
        }

        protected override void ImpostaViewNameCategoriaAnagrafica()
        {
            base.ImpostaViewNameCategoriaAnagrafica();
            // Uses the same customer/supplier split as ImpostaViewNameAnagrafica, this time for
            // the category lookup.
            if (Entity.TipoDocumento == TipologiaDocumento.DDTRicevutoDaCliente)
            {
                CategoriaControparte.ViewName = "CategorieClienti";
            }
            else
            {
                CategoriaControparte.ViewName = "CategorieFornitori";
            }
        }

        protected override void ImpostaViewNameProprieta()
        {
            base.ImpostaViewNameProprieta();
            switch (Entity.TipoDocumento)
            {
                case TipologiaDocumento.RichiestaDiOffertaFornitore:
                    Proprieta.ViewName = "ProprietaRichOffertaAFornitore";
                    break;
                case TipologiaDocumento.OrdineAFornitore:
                    Proprieta.ViewName = "ProprietaOrdiniAFornitore";
                    break;
                case TipologiaDocumento.DDTRicevuto:
                    Proprieta.ViewName = "ProprietaDdtRicevuti";
                    break;
                case TipologiaDocumento.FatturaRicevuta:
                    Proprieta.ViewName = "ProprietaFattureRicevute";
                    break;
                case TipologiaDocumento.NotaDiCopertura:
                    Proprieta.ViewName = "ProprietaNoteDiCreditoRicevute";
                    break;
                case TipologiaDocumento.DDTRicevutoDaCliente:
                    Proprieta.ViewName = "ProprietaDdtRicevutiDaCliente";
                    break;
                //AGGIUNTA CONTABILITA' PROVVISORIA
                case TipologiaDocumento.FatturaRicevutaProvvisoria:
                    Proprieta.ViewName = "ProprietaFattureRicevuteProvv";
                    break;
                case TipologiaDocumento.NotaDiCreditoRicevutaProvvisoria:
                    Proprieta.ViewName = "ProprietaNoteDiCreditoRicProvv";
                    break;
                case TipologiaDocumento.OrdineLavorazione:
                    Proprieta.ViewName = "ProprietaOrdiniDiLavorazione";
                    break;
                // Unlisted types fall back to the supplier-order property view.
                default:
                    Proprieta.ViewName = "ProprietaOrdiniAFornitore";
                    break;
            }
        }

        protected override void Numerazione_BrowserFilter(BrowserFilterArg arg)
        {
            // A null DaData gives 0, which skips every filter below, so the browser shows
            // numberings of all years; otherwise the year of DaData becomes the filter value.
            var anno = DBHelper.IsNullDate(Entity.DaData) ? 0 : Entity.DaData.Year;
            // OrdineLavorazione and unlisted types get no year filter, even with a date set.
            if (anno != 0)
                switch (Entity.TipoDocumento)
                {
                    case TipologiaDocumento.RichiestaDiOffertaFornitore:
                    case TipologiaDocumento.OrdineAFornitore:
                        arg.Filters.Add(new DataParameter("Anno", "Anno", null, DataType.Decimal, Operator.Equal, anno));
                        break;
                    case TipologiaDocumento.DDTRicevuto:
                    case TipologiaDocumento.DDTRicevutoDaCliente:
                        arg.Filters.Add(new DataParameter("Anno", "Anno", null, DataType.Decimal, Operator.Equal, anno));

                        break;
                    case TipologiaDocumento.FatturaRicevuta:
                    case TipologiaDocumento.NotaDiCopertura:
                        // The filter column follows the current numbering view: VAT-section views
                        // filter on Anno, while the accounting-section views SezionaliContabili
                        // and SezionaliContabiliProvv filter on CodEsercizio with the same year.
                        // ImpostaViewNameNumerazione as shown gives these two types
                        // SezionaliIvaPassivi, so Anno applies unless the view was changed
                        // afterwards.
                        if (Numerazione.ViewName != "SezionaliContabili"
                            && Numerazione.ViewName != "SezionaliContabiliProvv")
                            arg.Filters.Add(new DataParameter("Anno", "Anno", null, DataType.Decimal, Operator.Equal, anno));

                        else
                            arg.Filters.Add(new DataParameter("CodEsercizio", "CodEsercizio", null, DataType.Decimal, Operator.Equal, anno));
                        break;
                    //AGGIUNTA CONTABILITA' PROVVISORIA
                    case TipologiaDocumento.FatturaRicevutaProvvisoria:
                    case TipologiaDocumento.NotaDiCreditoRicevutaProvvisoria:
                        // Provisional types number from SezionaliContabiliProvv, so they filter on
                        // CodEsercizio without checking the view.
                        arg.Filters.Add(new DataParameter("CodEsercizio", "CodEsercizio", null, DataType.Decimal, Operator.Equal, anno));
                        break;
                }

        }

        /// <summary>
        /// Keeps types of the entity's current family and excludes DdTRicevutoFornitoreDaCliente
        /// from the list.
        /// </summary>
        private void TipoDocumento_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("Famiglia", "Famiglia", "STDTipologieDocumento", DataType.Decimal,
                                       Operator.Equal, Entity.TipoFamiglia));
            arg.Filters.Add(new DataParameter("TipoDocumento", "TipoDocumento", "STDTipologieDocumento", DataType.Decimal,
                                       Operator.NotEqual, TipologiaDocumento.DdTRicevutoFornitoreDaCliente));
        }

        /// <summary>
        /// Fills a parameter entity with the document type and family, asks the server for the
        /// AllegaDocumentoPDFAcquisti entity, and hands the result to the default-form chooser as
        /// its input.
        /// </summary>
        protected override void SceltaFincatoDefault_BeforeOpen(BeforeOpenArg arg)
        {
            var param = new AllegatoPDFParamEntity();
            param.TipoDocumento = Entity.TipoDocumento;
            param.TipoFamigliaDocumento = Entity.TipoFamiglia;
            param.RestituisciNome = true;
            var allegato = mServerCommand.GetEntity<AllegatoPDFEntity>("AllegaDocumentoPDFAcquisti", param);
            arg.InputEntity = allegato;
        }


        #endregion
    }
}
