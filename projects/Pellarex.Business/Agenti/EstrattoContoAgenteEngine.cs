/*
 * Builds an agent statement-of-account report by overriding the hooks of
 * InvioMailBaseReportEngine. Read loads the entity through the base class and then fixes its
 * defaults. The Entity property reads the mEntity that Read assigns, so every other override
 * depends on Read having run first. GetLocations fills the report parameters and registers a fill
 * step that runs the ATTEstrattoContoAgente stored procedure into _RPTTMPEstratto. GetFormulas,
 * GetRecordSelections and GetSubReportInfos add the report formulas, the record filter and the
 * sub-report date.
 */
using System;
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;
using Pellarex.Common;
using Pellarex.Scadenziari;

namespace Pellarex.Agenti
{
    public class EstrattoContoAgenteEngine : InvioMailBaseReportEngine
    {
        /// <summary>
        /// The date format is taken from the current user context once, when the engine is built,
        /// and GetFormulas reuses it.
        /// </summary>
        private FormatInfo mFormatoData = CurrentUserContext.Data(UserContext.Current);

        protected EstrattoContoAgenteEngine(string itemName)
            : base(itemName)
        {
        }

        /// <summary>
        /// The cast uses as, so this is null when mEntity is not an EstrattoContoAgenteEntity.
        /// </summary>
        protected EstrattoContoAgenteEntity Entity { get { return mEntity as EstrattoContoAgenteEntity; } }

        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            // The base result must be stored in mEntity before the assignments below, because
            // Entity reads that field.
            mEntity = base.Read(param);
            Entity.TipoAnalisi = TipoAnalisiSituazione.Rate;
            Entity.TipoPrimeNote = TipoPrimaNota.Definitiva;
            Entity.TipoStampa = TipoStampaSinteticaDettagliata.Sintetica;
            Entity.Divisa = CurrentUserContext.DivisaBase(UserContext.Current);
            Entity.Partita = string.Empty;
            Entity.ConsideraEffetti = ConsideraEffetti.EffettiInPortafoglioEVenduti;
            return Entity;
        }

        protected override DataParameters GetFormulas()
        {
            DataParameters param = base.GetFormulas();
            param.Add(new DataParameter("Sintetica", DataType.Boolean, Entity.TipoStampa == TipoStampaSinteticaDettagliata.Sintetica));
            // The subject text puts RateAperteFinoAl into {0}, formatted with the date format from
            // construction.
            param.Add(new DataParameter("Oggetto", DataType.String, new TextItem("Oggetto: Estratto Conto Al {0}", -1, new string[] { Entity.RateAperteFinoAl.ToString(mFormatoData) })));
            return param;
        }

        protected override List<Location> GetLocations(DataParameters parameters)
        {
            List<Location> engines = base.GetLocations(parameters);
            string values = String.Empty;
            // A zero value leaves the list string empty rather than turning it into the text "0".
            if (Entity.TipologiePagamento != 0)
            {
                values = Entity.TipologiePagamento.ToString();
            }
            int statoValuta = 0;
            // The effects option becomes a numeric state. Mai and Tutti both give 0,
            // EffettiInPortafoglioEVenduti gives 1 and SoloEffettiVenduti gives 2. Any other value
            // keeps 0. With the default from Read, the state is 1.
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
            // The computed state is sent only when the Effetti module is licensed.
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
            // Provisional entries are requested only when the module is licensed and the type is
            // Provvisoria or Tutte. With Read's default of Definitiva, Provvisorie is false and
            // Definitive is true.
            if (LicenseHelper.IsEnabled(ModuliGestionali.PrimeNoteProvvisorie))
            {
                parameters.Add(new DataParameter("Provvisorie", DataType.Boolean, (Entity.TipoPrimeNote == TipoPrimaNota.Provvisoria || Entity.TipoPrimeNote == TipoPrimaNota.Tutte)));
            }
            else
            {
                parameters.Add(new DataParameter("Provvisorie", DataType.Boolean, false));
            }
            parameters.Add(new DataParameter("Definitive", DataType.Boolean, (Entity.TipoPrimeNote == TipoPrimaNota.Definitiva || Entity.TipoPrimeNote == TipoPrimaNota.Tutte)));
            // The lambda captures the parameters collection itself. The stored procedure therefore
            // gets the collection as it stands when FillReportTable is called, not a snapshot
            // taken here.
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
            // Only the Mai option adds a filter: records whose Effetto column in
            // STDTipologiePagamento is true are excluded.
            if (Entity.ConsideraEffetti == ConsideraEffetti.Mai)
            {
                param.Add(new DataParameter("Effetto", "Effetto", "STDTipologiePagamento", DataType.Boolean, Operator.Equal, false));
            }
            return param;
        }

        protected override List<SubReportInfo> GetSubReportInfos()
        {
            // The sub-report gets its own new parameter set, separate from the main report
            // parameters.
            DataParameters parameters = new DataParameters();
            List<SubReportInfo> engines = new List<SubReportInfo>();
            FormatInfo nf = CurrentUserContext.Data(UserContext.Current);
            // The application date is cut to its date part and formatted with the user's format,
            // which is read again here.
            parameters.Add(new DataParameter("DataEstratto", DataType.String, UserContext.Current.DataApplicazione.Date.ToString(nf)));
            engines.Add(new SubReportInfo
            {
                Name = "CittaDataEstratto",
                Formulas = parameters
            });
            return engines;
        }
    }
}
