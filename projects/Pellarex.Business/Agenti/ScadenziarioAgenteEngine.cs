/*
 * Builds an agent payment-schedule report on top of InvioMailBaseReportEngine. Read loads the
 * entity, sets its defaults and fills TipologiePagamentoElenco with every row read from
 * STDTipologiePagamento. GetLocations later turns that list into the ListaTipologiePagamento
 * parameter. GetHeaderSelection writes a summary of the chosen options. The fill step runs the
 * same ATTEstrattoContoAgente procedure into the same _RPTTMPEstratto table as the
 * statement-of-account engine. All overrides read Entity, which depends on the mEntity that Read
 * assigns.
 */
using System;
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Common;
using Pellarex.Contabilita;
using Pellarex.Enum;
using Pellarex.Scadenziari;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Agenti
{
    public class ScadenziarioAgenteEngine : InvioMailBaseReportEngine
    {
        /// <summary>
        /// The constructor is private, so only code inside this class can call it.
        /// </summary>
        private ScadenziarioAgenteEngine(string itemName)
            : base(itemName)
        {
        }

        /// <summary>
        /// The cast uses as, so this is null until Read stores a ScadenziarioAgenteEntity in
        /// mEntity.
        /// </summary>
        protected ScadenziarioAgenteEntity Entity { get { return mEntity as ScadenziarioAgenteEntity; } }

        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            // mEntity must be assigned first, because the defaults and
            // PreparaListeTipologiePagamento both write through Entity.
            mEntity = base.Read(param);
            Entity.TipoPrimeNote = TipoPrimaNota.Definitiva;
            Entity.TipoStampa = TipoStampaSinteticaDettagliata.Sintetica;
            Entity.Divisa = CurrentUserContext.DivisaBase(UserContext.Current);
            Entity.Partita = string.Empty;
            // Tutti maps to effect state 0 in GetLocations, and it adds no Effetto filter in
            // GetRecordSelections.
            Entity.ConsideraEffetti = ConsideraEffetti.Tutti;
            // This must run after mEntity is set, because it assigns the payment-type list on
            // Entity.
            PreparaListeTipologiePagamento();
            return Entity;
        }

        protected override List<TextItem> GetHeaderSelection()
        {
            // The base header lines are extended in order: print mode, a fixed rate line, the
            // situation date, then each optional filter that is set.
            List<TextItem> selection = base.GetHeaderSelection();
            FormatInfo nf = CurrentUserContext.Data(UserContext.Current);
            if (Entity.TipoStampa == TipoStampaSinteticaDettagliata.Sintetica)
            {
                selection.Add(new TextItem("Sintetico", -1));
            }
            else
            {
                selection.Add(new TextItem("Dettagliato", -1));
            }
            selection.Add(new TextItem("Elaborazione per Rata, Solo Rate Aperte", -1));
            selection.Add(new TextItem("Situazione Al {0}", -1, new string[] { Entity.RateAperteFinoAl.ToString(nf) }));
            // The range line appears only when a start date is set. For example, a start date and
            // RateAperteFinoAl give "Aperture dal <start> Al <end>".
            if (!DBHelper.IsNullDate(Entity.RateAperteDal))
            {
                selection.Add(new TextItem("Aperture dal {0} Al {1}", -1, new string[] { Entity.RateAperteDal.ToString(nf), Entity.RateAperteFinoAl.ToString(nf) }));
            }
            if (!DBHelper.IsNullDate(Entity.RateChiuseAl))
            {
                selection.Add(new TextItem("Rate Chiuse Al {0}", -1, new string[] { Entity.RateChiuseAl.ToString(nf) }));
            }
            // Read sets Partita to empty, so this line is skipped unless the value is changed
            // after Read.
            if (!string.IsNullOrWhiteSpace(Entity.Partita))
            {
                selection.Add(new TextItem("Partita {0}", -1, new string[] { Entity.Partita }));
            }
            // A nonzero BancaDitta is looked up, and its Agenzia is shown in the header.
            if (Entity.BancaDitta != 0)
            {
                BancaDitta ditta = AlbeTorCommon.GetBancheDitta(AlbeTor, Entity.BancaDitta);
                selection.Add(new TextItem("Banca Ditta {0}", -1, new string[] { ditta.Agenzia }));
            }
            return selection;
        }

        protected override List<Location> GetLocations(DataParameters parameters)
        {
            List<Location> engines = base.GetLocations(parameters);
            // The list string is built from the rows that PreparaListeTipologiePagamento loaded
            // during Read.
            string values = UtilityContabilita.GeneraStringListaTipologiePagamento(Entity.TipologiePagamentoElenco);
            int statoValuta = 0;
            // Mai and Tutti give 0, EffettiInPortafoglioEVenduti gives 1 and SoloEffettiVenduti
            // gives 2. Unlisted values keep 0.
            switch (Entity.ConsideraEffetti)
            {
                case ConsideraEffetti.Mai:
                    statoValuta = 0;
                    break;
                case ConsideraEffetti.Tutti:
                    statoValuta = 0;
                    break;
                case ConsideraEffetti.EffettiInPortafoglioEVenduti:
                    statoValuta = 1;
                    break;
                case ConsideraEffetti.SoloEffettiVenduti:
                    statoValuta = 2;
                    break;
            }
            // The mapped state is passed only when the Effetti module is licensed.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Effetti))
            {
                parameters.Add(new DataParameter("StatoEffetto", DataType.Int, statoValuta));
            }
            else
            {
                parameters.Add(new DataParameter("StatoEffetto", DataType.Int, ConsideraEffetti.Mai));
            }
            parameters.Add(new DataParameter("ListaTipologiePagamento", DataType.String, values));
            parameters.Add(new DataParameter("Sintetica", DataType.Boolean, Entity.TipoStampa == TipoStampaSinteticaDettagliata.Sintetica));
            parameters.Add(new DataParameter("InternalCall", DataType.Boolean, false));
            // Provvisorie is true only when the module is licensed and TipoPrimeNote is
            // Provvisoria or Tutte. Definitive needs no license check.
            if (LicenseHelper.IsEnabled(ModuliGestionali.PrimeNoteProvvisorie))
            {
                parameters.Add(new DataParameter("Provvisorie", DataType.Boolean, (Entity.TipoPrimeNote == TipoPrimaNota.Provvisoria || Entity.TipoPrimeNote == TipoPrimaNota.Tutte)));
            }
            else
            {
                parameters.Add(new DataParameter("Provvisorie", DataType.Boolean, false));
            }
            parameters.Add(new DataParameter("Definitive", DataType.Boolean, (Entity.TipoPrimeNote == TipoPrimaNota.Definitiva || Entity.TipoPrimeNote == TipoPrimaNota.Tutte)));
            // The lambda keeps a reference to parameters, so later additions to the collection
            // reach the stored procedure.
            engines.Add(new Location
            {
                ReportTable = "_RPTTMPEstratto",
                FillReportTable = () =>
                {
                    DataDBFactory.DBCreate().ExecuteStoredProc("ATTEstrattoContoAgente", parameters);
                }
            });
            return engines;
        }

        protected override DataParameters GetRecordSelections()
        {
            DataParameters param = base.GetRecordSelections();
            // When effects are never considered, rows whose payment type is marked as Effetto are
            // filtered out.
            if (Entity.ConsideraEffetti == ConsideraEffetti.Mai)
            {
                param.Add(new DataParameter("Effetto", "Effetto", "STDTipologiePagamento", DataType.Boolean, Operator.Equal, false));
            }
            return param;
        }

        #region Private functions
        private void PreparaListeTipologiePagamento()
        {
            // string.Format with no arguments returns the query text unchanged. The query reads
            // every payment type, without a filter.
            string sql = string.Format("SELECT IdTipologiaPagamento, Descrizione FROM STDTipologiePagamento");
            List<RigaTipologiaPagamento> tipologie = DataDBFactory.DBCreate().ExecuteRead<List<RigaTipologiaPagamento>>(sql);
            // The rows are wrapped in a new ObservableList, which replaces any previous list on
            // the entity.
            Entity.TipologiePagamentoElenco = new ObservableList<RigaTipologiaPagamento>(tipologie);
        }
        #endregion
    }
}
