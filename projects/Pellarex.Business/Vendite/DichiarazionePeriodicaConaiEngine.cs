/*
 * Prepares a periodic CONAI declaration report in one of several layouts chosen by
 * TipoStampaDichiarazione. GetFormulas fills the printed values: year, quarter numeral, company
 * data, month and material. GetLocations gets the document date range from GetDataDocumento and
 * adds it to the same parameter set. It then registers the temporary report table and the stored
 * procedure that fills it. GetHeaderSelection adds the period and material description, but only
 * for the Dichiarazione and Esenzione layouts.
 */
using System;
using Pellarex.Common;
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;
using Pellarex.Agenti;


namespace Pellarex.Vendite
{
    public class DichiarazionePeriodicaConaiEngine : InvioMailBaseReportEngine
    {
        protected DichiarazionePeriodicaConaiEngine(String itemName)
            : base(itemName)
        {
        }

        protected DichiarazionePeriodicaConaiEntity Entity
        {
            get { return mEntity as DichiarazionePeriodicaConaiEntity; }
        }

        protected override DataParameters GetFormulas()
        {
            DataParameters parameters = base.GetFormulas();
            // Dichiarazione and Esenzione skip all of these values and instead lose the
            // Periodicita parameter in the else branch. Every other layout gets the year and,
            // below, the month name.
            if (Entity.TipoStampaDichiarazione != TipoStampaConai.Dichiarazione && Entity.TipoStampaDichiarazione != TipoStampaConai.Esenzione)
            {
                parameters.Add(new DataParameter("Anno", DataType.String, Entity.Anno.ToString()));

                // Periodo 1 to 4 becomes a roman numeral, e.g. 3 gives "III"; any other value adds
                // no Trimestre parameter.
                if (Entity.Periodicita == TipoPeriodicitaIntrastat.Trimestrale)
                {
                    switch (Entity.Periodo)
                    {
                        case 1:
                            parameters.Add(new DataParameter("Trimestre", DataType.String, "I"));
                            break;
                        case 2:
                            parameters.Add(new DataParameter("Trimestre", DataType.String, "II"));
                            break;
                        case 3:
                            parameters.Add(new DataParameter("Trimestre", DataType.String, "III"));
                            break;
                        case 4:
                            parameters.Add(new DataParameter("Trimestre", DataType.String, "IV"));
                            break;
                    }
                }
                // The company sales settings are read once here and supply the identity values
                // added below.
                ParametriAziendaVendite parametri = AlbeTorCommon.GetParametriAziendaVendite(base.AlbeTor);

                // Company name, address, VAT number and tax code are added for every layout in
                // this branch except Imballaggiatori_Forniture.
                if (Entity.TipoStampaDichiarazione != TipoStampaConai.Imballaggiatori_Forniture)
                {
                    parameters.Add(new DataParameter("RagioneSociale", DataType.String, parametri.RagioneSociale));
                    parameters.Add(new DataParameter("Indirizzo", DataType.String, parametri.Indirizzo));
                    parameters.Add(new DataParameter("PartitaIva", DataType.String, parametri.PartitaIva));
                    parameters.Add(new DataParameter("CodiceFiscale", DataType.String, parametri.CodiceFiscale));
                }

                // Mese is added whatever the periodicity, so quarterly and annual layouts receive
                // it as well.
                parameters.Add(new DataParameter("Mese", DataType.String, DateUtility.NomeMeseLong(Entity.Mese)));

                if (Entity.TipoStampaDichiarazione == TipoStampaConai.Dichiarazione || Entity.TipoStampaDichiarazione == TipoStampaConai.Imballaggiatori_Forniture)
                {
                    AlbeTorVendite.GetContributiConai(AlbeTor, Entity.CodiceMateriale);
                    

                    // For the monthly report, the listed plastic sub-codes all print as PLASTICA
                    // and the listed paper sub-codes as CARTA, e.g. PLASTICAB1 gives PLASTICA. Any
                    // other code, or any other report name, prints the code as it is.
                    if (mItemName == "RptDichConaiMensile")
                    {
                        if (Entity.CodiceMateriale == "PLASTICAA" || Entity.CodiceMateriale == "PLASTICAB1" || Entity.CodiceMateriale == "PLASTICAB2" || Entity.CodiceMateriale == "PLASTICAC" || Entity.CodiceMateriale == "PLASTICAA1" || Entity.CodiceMateriale == "PLASTICAA2")
                        {
                            parameters.Add(new DataParameter("Materiale", DataType.String, "PLASTICA")); // Tutte le dichiarazioni plastica vengon ricondotte al parametro di PLASTICA
                        }
                        else
                        {
                            if (mItemName == "RptDichConaiMensile")
                            {
                                if (Entity.CodiceMateriale == "CARTA" || Entity.CodiceMateriale == "CARTAA" || Entity.CodiceMateriale == "CARTAB" 
                                    || Entity.CodiceMateriale == "CARTAC" || Entity.CodiceMateriale == "CARTACPL" || Entity.CodiceMateriale == "CARTAD" || Entity.CodiceMateriale == "CARTANE")
                                {
                                    parameters.Add(new DataParameter("Materiale", DataType.String, "CARTA"));  // Tutte le dichiarazioni carta vengon ricondotte al parametro di CARTA
                                }
                                else
                                {
                                    parameters.Add(new DataParameter("Materiale", DataType.String, Entity.CodiceMateriale));
                                }
                            }
                            else
                                parameters.Add(new DataParameter("Materiale", DataType.String, Entity.CodiceMateriale));
                        }
                    }
                    else
                    {
                            parameters.Add(new DataParameter("Materiale", DataType.String, Entity.CodiceMateriale));
                    }
                }
            }
            else
            {
                // The parameter is found by name in the set returned by the base class, and that
                // entry is removed.
                parameters.Remove(parameters.FindByName( "Periodicita" ));
            }
            

            return parameters;
        }
        protected override List<Location> GetLocations(DataParameters parameters)
        {
            List<Location> locations = base.GetLocations(parameters);
            // GetDataDocumento returns an empty list for a periodicity it does not handle, and
            // then neither date parameters nor any location are added. Otherwise the first two
            // entries are the start and end of the range.
            List<DateTime> listaDate = GetDataDocumento();

            if (listaDate.Count != 0)
            {
                parameters.Add(new DataParameter("DaDataDocumento", DataType.Date, listaDate[0]));
                parameters.Add(new DataParameter("ADataDocumento", DataType.Date, listaDate[1]));
                // Passes the stored procedures whether the accounting module is licensed.
                parameters.Add(new DataParameter("Contabilita", DataType.Boolean, LicenseHelper.IsEnabled(ModuliGestionali.Contabilita)));

                // Each handled layout maps to one temporary table and one stored procedure.
                // CodiceMateriale is added for the monthly and supplier layouts only, and any
                // other layout adds no location.
                switch (Entity.TipoStampaDichiarazione)
                {
                    case TipoStampaConai.Esenzione:
                        locations.Add(new Location
                        {
                            ReportTable = "_RptTMPDichConaiEsenzione",
                            FillReportTable = () =>
                            {
                                // The lambda captures the parameters collection itself, so the
                                // procedure runs with whatever the set holds when the table is
                                // filled, including the date range added above.
                                DataDBFactory.DBCreate().ExecuteStoredProc("ATTCONAIDichiarazioneEsenzioneNEW", parameters);
                                return;
                            }

                        });
                        break;
                    case TipoStampaConai.Dichiarazione:
                        parameters.Add(new DataParameter("CodiceMateriale", DataType.String, Entity.CodiceMateriale));
                        locations.Add(new Location
                        {
                            ReportTable = "_RptTMPDichConaiMensile",
                            FillReportTable = () =>
                            {
                                DataDBFactory.DBCreate().ExecuteStoredProc("ATTCONAIDichiarazioneMensileNEW", parameters);
                                return;
                            }

                        });
                        break;
                    case TipoStampaConai.Imballaggiatori_Forniture:
                        parameters.Add(new DataParameter("CodiceMateriale", DataType.String, Entity.CodiceMateriale));
                        locations.Add(new Location
                        {
                            ReportTable = "_RptTMPDichFattureConai",
                            FillReportTable = () =>
                            {
                                DataDBFactory.DBCreate().ExecuteStoredProc("ATTCONAIDichiarazioneFatture", parameters);
                                return;
                            }

                        });
                        break;
                }
            }
            return locations;
        }
        protected override void EndPrintAction()
        {            
            base.EndPrintAction();
        }
        private List<DateTime> GetDataDocumento()
        {
            List<DateTime> listaDate = new List<DateTime>();
            // Annuale spans the first day of month 1 to the last day of month 12 of Anno. Mensile
            // spans the selected month, e.g. Mese 2 gives the first to the last day of month 2 of
            // Anno. Trimestrale takes the list built by DateTrimestre for Periodo.
            switch (Entity.Periodicita)
            {
                case TipoPeriodicitaIntrastat.Annuale:
                    listaDate.Add(DateUtility.PrimoGiornoMese(1, Entity.Anno));
                    listaDate.Add(DateUtility.UltimoGiornoMese(12, Entity.Anno));
                    break;
                case TipoPeriodicitaIntrastat.Trimestrale:
                    listaDate = DateUtility.DateTrimestre(Entity.Anno,Entity.Periodo);
                    break;
                case TipoPeriodicitaIntrastat.Mensile:
                    listaDate.Add(DateUtility.PrimoGiornoMese(Entity.Mese, Entity.Anno));
                    listaDate.Add(DateUtility.UltimoGiornoMese(Entity.Mese, Entity.Anno));
                    break;
            }
            return listaDate;
        }
        protected override List<TextItem> GetHeaderSelection()
        {
            List<TextItem> list = base.GetHeaderSelection();
            // Other layouts get only the base header. Monthly shows the month name, quarterly the
            // quarter name from NomeTrimestreStringa, and annual only the periodicity. The year
            // always follows, and the material only when a code is set.
            if (Entity.TipoStampaDichiarazione == TipoStampaConai.Dichiarazione || Entity.TipoStampaDichiarazione == TipoStampaConai.Esenzione)
            {
                if (Entity.Periodicita == TipoPeriodicitaIntrastat.Mensile)
                {
                    list.Add(new TextItem("Periodicità: Mensile"));
                    list.Add(new TextItem("Mese: " + DateUtility.NomeMeseLong(Entity.Mese)));
                }
                if (Entity.Periodicita == TipoPeriodicitaIntrastat.Trimestrale)
                {
                    list.Add(new TextItem("Periodicità: Trimestrale"));
                    list.Add(new TextItem("Periodo: " + DateUtility.NomeTrimestreStringa(Entity.Periodo)));
                }
                if (Entity.Periodicita == TipoPeriodicitaIntrastat.Annuale)
                {
                    list.Add(new TextItem("Periodicità: Annuale"));
                }

                list.Add(new TextItem($"Anno: {Entity.Anno}"));
                if (!string.IsNullOrEmpty(Entity.CodiceMateriale))
                {
                    list.Add(new TextItem("Materiale: " + Entity.CodiceMateriale));
                }
            }
            return list;
        }
    }
}
