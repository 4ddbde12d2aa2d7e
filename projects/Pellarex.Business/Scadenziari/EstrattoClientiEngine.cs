/*
 * Configures the customer statement report on the shared scadenziari engine. Read defaults the
 * cut-off date to the last day of the application date's month. The overrides then feed that date
 * and other entity options into the header text, formulas, location parameters, record filters and
 * sub-report formulas. Every printed date uses the format read from the user context when the
 * engine is built.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Scadenziari
{
    public class EstrattoClientiEngine : ScadenziariCommonEngine
    {
        /// <summary>
        /// This is captured once per engine instance, so later changes to the user context do not
        /// affect dates this instance prints.
        /// </summary>
        private FormatInfo mFormatoData = CurrentUserContext.Data(UserContext.Current);
        #region Constructors
        protected EstrattoClientiEngine(string itemName)
            : base(itemName)
        {
        }
        #endregion
        #region Properties
        protected EstrattoClientiEntity Entity
        {
            get { return mEntity as EstrattoClientiEntity; }
        }
        #endregion
        #region Methods

        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            base.Read(param);
            // An application date on the 14th of a 30-day month sets the cut-off to the 30th of
            // that month.
            Entity.RateAperteFinoAl = DateUtility.UltimoGiornoMese(UserContext.Current.DataApplicazione);
            return Entity;
        }
        protected override List<TextItem> GetHeaderSelection()
        {
            List<TextItem> localSelections = base.GetHeaderSelection();
           
            // Both branches print the cut-off date. Only the per-instalment branch can add the
            // opening-date range, and only when RateAperteDal is not a null date.
            if (Entity.TipoAnalisi == TipoAnalisiSituazione.Partite)
            {
                localSelections.Add(new TextItem("Elaborazione per Partita", -1));
                localSelections.Add(new TextItem("Situazione Al {0}", -1, Entity.RateAperteFinoAl.ToString(mFormatoData)));
            }
            else
            {
                localSelections.Add(new TextItem("Elaborazione per Rata", -1));
                localSelections.Add(new TextItem("Situazione Al {0}", -1, Entity.RateAperteFinoAl.ToString(mFormatoData)));
                if (!DBHelper.IsNullDate(Entity.RateAperteDal))
                    localSelections.Add(new TextItem("Aperture dal {0} Al {1}", -1, Entity.RateAperteDal.ToString(mFormatoData), Entity.RateAperteFinoAl.ToString(mFormatoData)));
            }
        
            if (!string.IsNullOrWhiteSpace(Entity.Categoriasoggetto))
                localSelections.Add(new TextItem("Categoria Cliente: {0}", -1, Entity.Categoriasoggetto));

            return localSelections;
        }

        protected override DataParameters GetFormulas()
        {
            DataParameters pars = base.GetFormulas();
            pars.Add(new DataParameter("Oggetto", DataType.String, new TextItem("Oggetto: Estratto Conto Al {0}", -1, Entity.RateAperteFinoAl.ToString(mFormatoData))));
            return pars;
        }
        /// <summary>
        /// The three parameters are added before calling base, so the base locations receive them.
        /// Sintetica is true only for the SoloDescrizioneProtocolliTotale print type.
        /// </summary>
        protected override List<Location> GetLocations(DataParameters parameters)
        {
            parameters.Add(new DataParameter("Sintetica", DataType.Boolean, Entity.TipoStampa == TipoStampaSinteticaDettagliata.SoloDescrizioneProtocolliTotale));
            parameters.Add(new DataParameter("ValutaRischio", DataType.Boolean, Entity.ValutaRischio));
            parameters.Add(new DataParameter("DataValutazioneRischio", DataType.Date, Entity.DataRischio));
            return base.GetLocations(parameters);
        }
        protected override DataParameters GetRecordSelections()
        {
            DataParameters retval = base.GetRecordSelections();
            // With ConsideraEffetti set to Tutti, a filter requiring STDTipologiePagamento.Effetto
            // to equal false is added; any other setting adds no filter here.
            if (Entity.ConsideraEffetti == ConsideraEffetti.Tutti)
            {
                retval.Add(new DataParameter(
                "Effetto", "Effetto", "STDTipologiePagamento",
                DataType.Boolean, Operator.Equal, false));
            }
            return retval;
        }
        protected override List<SubReportInfo> GetSubReportInfos()
        {
            DataParameters pars;
            List<SubReportInfo> subInfos = base.GetSubReportInfos();
            
	        pars = new DataParameters();
	        // The statement date is the application date, formatted as text rather than passed as
	        // a date.
	        pars.Add(new DataParameter("DataEstratto", DataType.String, UserContext.Current.DataApplicazione.Date.ToString(mFormatoData)));
	        subInfos.Add(new SubReportInfo { Name = "CittaDataEstratto", Formulas = pars });

	        pars = new DataParameters();
	        // Path.Combine with a single argument returns that path unchanged, so the sub-report
	        // gets ServerSettings.LogoPath as it is.
	        pars.Add(new DataParameter("PercorsoLogo", DataType.String, System.IO.Path.Combine(ServerSettings.LogoPath)));
	        subInfos.Add(new SubReportInfo { Name = "DatiAzienda", Formulas = pars });
           
            return subInfos;
        }
        #endregion
    }
}
