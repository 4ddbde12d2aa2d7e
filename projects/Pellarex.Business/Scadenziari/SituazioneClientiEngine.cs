/*
 * Prepares the customer situation report on top of ScadenziariCommonEngine. Read turns risk
 * valuation on and sets its date, and GetHeaderSelection describes the chosen analysis and date
 * range. GetFormulas and GetSubReportInfos each take one of two paths, depending on whether
 * DataValutazioneImporti is set. While it is unset, they add the effects flags and two effects
 * subreports; once it is set, they add only a sort-field formula. GetLocations sends the print
 * type and the risk settings to the stored procedure ahead of the common parameters.
 */
using System.Collections.Generic;

using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

using JetBrains.Annotations;

namespace Pellarex.Scadenziari
{
    /// <summary>
    /// Classe Gestione SituazioneClientiEntity
    /// </summary>
    [UsedImplicitly]
    public class SituazioneClientiEngine : ScadenziariCommonEngine
    {
        /// <summary>
        /// Costruttore
        /// </summary>
        protected SituazioneClientiEngine(string itemName)
            : base(itemName) { }

        protected SituazioneClientiEntity Entity => mEntity as SituazioneClientiEntity;

        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            base.Read(param);

            Entity.ValutaRischio = true;
            // DataRischio takes RateAperteFinoAl before the next line replaces it, so the risk
            // date is the value left by the base Read, not the month end.
            Entity.DataRischio = Entity.RateAperteFinoAl;
            Entity.RateAperteFinoAl = DateUtility.UltimoGiornoMese(UserContext.Current.DataApplicazione);

            // Ordering by ledger account is switched on only with the Contabilita licence;
            // otherwise the flag keeps whatever the base Read left.
            ModuliGestionali contoAnagraficoEnable = ModuliGestionali.Contabilita;
            if (LicenseHelper.IsEnabled(contoAnagraficoEnable))
            {
                Entity.OrdinaContoAnagrafico = true;
            }

            return Entity;
        }
        /************************ Stampa ******************************/

        protected override List<TextItem> GetHeaderSelection()
        {
            List<TextItem> res = base.GetHeaderSelection();

            FormatInfo datiFormato = CurrentUserContext.Data(UserContext.Current);

            // Any TipoAnalisi other than Partite is shown as per-installment processing.
            if (Entity.TipoAnalisi == TipoAnalisiSituazione.Partite)
            {
                res.Add(new TextItem("Elaborazione per Partita", -1));
            }
            else
            {
                res.Add(new TextItem("Elaborazione per Rata", -1));
            }

            if (Entity.TipologiaScadenze == TipoScadenze.SoloAperte)
            {
                res.Add(new TextItem("Solo Scadenze Aperte", -1));
                if (!Entity.RateAperteFinoAl.IsNullDate())
                {
                    res.Add(new TextItem("Situazione Al {0}", -1, Entity.RateAperteFinoAl.ToString(datiFormato)));
                }
            }
            else
            {
                res.Add(new TextItem("Tutte le Scadenze", -1));
                // The range line needs both dates; if either one is null, no range is printed.
                if (!Entity.RateAperteDal.IsNullDate() && !Entity.RateAperteFinoAl.IsNullDate())
                {
                    res.Add(new TextItem("Dal {0} Al {1}", -1, Entity.RateAperteDal.ToString(datiFormato), Entity.RateAperteFinoAl.ToString(datiFormato)));
                }
            }

            if (Entity.ValutaRischio && !Entity.DataRischio.IsNullDate())
            {
                res.Add(new TextItem("Con valutazione del rischio al {0}", -1, Entity.DataRischio.ToString(datiFormato)));
            }

            if (!string.IsNullOrEmpty(Entity.ContoAnagrafico))
            {
                res.Add(new TextItem("Solo movimenti conto {0}", -1, Entity.ContoAnagrafico));
            }

            return res;
        }
        protected override DataParameters GetFormulas()
        {
            DataParameters dati = base.GetFormulas();
            // The common Read sets DataValutazioneImporti to the null date, so by default this
            // branch runs and the next one does not; the two conditions are exact opposites.
            if (Entity.DataValutazioneImporti.IsNullDate())
            {
                if (Entity.RiepilogoEffetti)
                {
                    dati.Add(new DataParameter("NoRiepilogoEffetti", DataType.Boolean, false));
                }
                else
                {
                    dati.Add(new DataParameter("NoRiepilogoEffetti", DataType.Boolean, true));
                }
                dati.Add(new DataParameter("SoloAperte", DataType.Boolean, Entity.TipologiaScadenze == TipoScadenze.SoloAperte));
                dati.Add(new DataParameter("NoSaldoProgressivo", DataType.Boolean, Entity.NoSaldoProgressivo));
            }

            if (!Entity.DataValutazioneImporti.IsNullDate())
            {
                // The value is a report field reference used as the sort key: DataScadenza for
                // Rate, and Partita for any other analysis.
                if (Entity.TipoAnalisi == TipoAnalisiSituazione.Rate)
                {
                    dati.Add(new DataParameter("ordinamento", DataType.Boolean, "{_RPTTMPEstratto.DataScadenza}"));
                }
                else
                {
                    dati.Add(new DataParameter("ordinamento", DataType.Boolean, "{_RPTTMPEstratto.Partita}"));
                }
            }

            return dati;
        }

        protected override List<Location> GetLocations(DataParameters parameters)
        {
            // Unlike the other due-date engines, here Sintetica follows TipoStampa instead of
            // always being false.
            parameters.Add(new DataParameter("Sintetica", DataType.Boolean, (Entity.TipoStampa == TipoStampaSinteticaDettagliata.Sintetica)));

            // These are added before the base call, so the common FindByName checks keep these
            // entity values.
            parameters.Add(new DataParameter("ValutaRischio", DataType.Boolean, Entity.ValutaRischio));
            parameters.Add(new DataParameter("DataValutazioneRischio", DataType.Date, Entity.DataRischio));

            return base.GetLocations(parameters);
        }

        protected override DataParameters GetRecordSelections()
        {
            DataParameters recordSelections = base.GetRecordSelections();

            if (Entity.ConsideraEffetti == ConsideraEffetti.Tutti)
            {
                recordSelections.Add(new DataParameter("Effetto", "Effetto", Contabilita.TableNames.STDTipologiePagamento, DataType.Boolean, Operator.Equal, false));
            }

            return recordSelections;
        }

        protected override List<SubReportInfo> GetSubReportInfos()
        {
            DataParameters dictPar = new DataParameters();

            List<SubReportInfo> res = base.GetSubReportInfos();

            if (Entity.TipologiaScadenze == TipoScadenze.SoloAperte)
            {
                dictPar.Add(new DataParameter("SoloAperti", DataType.Boolean, true));
            }
            else
            {
                dictPar.Add(new DataParameter("SoloAperti", DataType.Boolean, false));
                // DallaData is passed only when a start date is set; with SoloAperte, only
                // SoloAperti is set at this point.
                if (Entity.RateAperteDal != DBHelper.NullDateValue)
                {
                    dictPar.Add(new DataParameter("DallaData", DataType.Date, Entity.RateAperteDal));
                }
            }

            List<Location> locations = new List<Location>();
            // Subreports are added only while DataValutazioneImporti is unset, matching the
            // GetFormulas branch that defines NoRiepilogoEffetti.
            if (Entity.DataValutazioneImporti.IsNullDate())
            {
                locations.Add(new Location
                {
                    ReportTable = "_RPTTMPEstratto"
                });
                res.Add(new SubReportInfo
                {
                    Name = "SituazioneEffetti",
                    Formulas = dictPar,
                    Locations = locations
                });

                // dictPar and locations are shared by both subreports, so AllaData, added after
                // SituazioneEffetti was created, reaches that subreport as well.
                if (Entity.RateAperteFinoAl != DBHelper.NullDateValue)
                {
                    dictPar.Add(new DataParameter("AllaData", DataType.Date, Entity.RateAperteFinoAl));
                }
                res.Add(new SubReportInfo
                {
                    Name = "RiepEffettiFinale",
                    Formulas = dictPar,
                    Locations = locations
                });
            }


            return res;
        }
    }
}
