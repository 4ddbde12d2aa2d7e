/*
 * Loads one production phase as a RigaFaseDistintaBaseResult from a phase article code and a phase
 * type passed in Parameters. A type of InDistinta is first replaced by the type stored on the
 * article. The final type then picks one of four queries: internal and setup phases take times and
 * costs from PRDFasi or PRDFasiAttrezzaggio, and external phases take purchase data and a unit
 * conversion factor. When no parameters are given, an empty result is returned without touching
 * the database.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Data;
using System.Text;

namespace Pellarex.DistintaBase
{
    public class RigaFaseDistintaBaseResultDataInfoProvider : EntityDataInfoProviderBase
    {
        /// <summary>
        /// Holds the result between CreateEDI and FillRigaFaseDistintaBaseResult; it is recreated
        /// on every CreateEDI call.
        /// </summary>
        private RigaFaseDistintaBaseResult mEntityInstance;

        protected override Type GetEDIType(string EDIName)
        {
            return typeof(RigaFaseDistintaBaseResult);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            mEntityInstance = new RigaFaseDistintaBaseResult();

            // With no parameters there is no phase to look up, so the new empty instance is
            // returned.
            if (Parameters.Count == 0)
            {
                return mEntityInstance;
            }

            FillRigaFaseDistintaBaseResult();

            return mEntityInstance;
        }

        private void FillRigaFaseDistintaBaseResult()
        {
            DataDB iDataDB = DataDBFactory.DBCreate();

            StringBuilder iStringBuilder = new StringBuilder();
            DataParameters iParameters = Parameters;

            // Parameters must contain TipoFase and Fase, read by name.
            TipoFaseProduzione iTipoFase = (TipoFaseProduzione)iParameters["TipoFase"].Value;
            string iCodFase = (string)iParameters["Fase"].Value;

            ParametriAziendaDistintaBase iParametriAziendaDistintaBase = AlbeTorCommon.GetParametriAziendaDistintaBase(AlbeTor);

            // Restricts every query below to internal-processing articles.
            iParameters.Add(new DataParameter("TipoArticolo", DataType.Int, TipoArticolo.LavorazioneInterna));

            // InDistinta means the type is taken from the article record.
            if (iTipoFase == TipoFaseProduzione.InDistinta)
            {
                iStringBuilder.Clear();
                iStringBuilder.Append("SELECT TipoFaseProduzione = AA.TipoFaseProduzione ");
                iStringBuilder.Append("FROM MAGAnagraficaArticoli AA ");
                iStringBuilder.Append("WHERE AA.CodArt = @Fase AND AA.TipoArticolo = @TipoArticolo ");

                DataTable iDataTable = new DataTable();

                iDataDB.ExecuteRead(iDataTable, iStringBuilder.ToString(), iParameters);

                // If the article is not found, the type stays InDistinta and the InDistinta query
                // runs.
                if (iDataTable.Rows.Count != 0)
                {
                    iTipoFase = DataTableHelper.GetField<TipoFaseProduzione>(iDataTable.Rows[0], "TipoFaseProduzione");
                }
            }

            switch (iTipoFase)
            {
                // This query reads TipoFaseProduzione from the article instead of echoing the
                // parameter.
                case TipoFaseProduzione.InDistinta:

                    iStringBuilder.Clear();
                    iStringBuilder.Append("SELECT CodArt AS CodFase, Descrizione, ");
                    iStringBuilder.Append("TipoFaseProduzione = AA.TipoFaseProduzione, FineValidita, ");
                    iStringBuilder.Append("CodCentro, CodMacchina, CodOperaio, TempoAtt, TempoLav, TempoMan, ");
                    iStringBuilder.Append("CostoAtt, CostoLav, CostoMan, CodLavInterna, ");
                    iStringBuilder.Append("CodUnMisBase, CodIva, CodContoAcq, ImportoCosto, ");
                    iStringBuilder.Append("PercSconto1Acq, PercSconto2Acq, PercSconto3Acq, PercSconto4Acq ");
                    iStringBuilder.Append("FROM MAGAnagraficaArticoli AA ");
                    iStringBuilder.Append("LEFT OUTER JOIN PRDFasi F ");
                    iStringBuilder.Append("ON AA.CodArt = F.CodFase ");
                    iStringBuilder.Append("WHERE CodArt = @Fase AND TipoArticolo = @TipoArticolo ");

                    break;
                case TipoFaseProduzione.Interna:

                    iStringBuilder.Clear();
                    iStringBuilder.Append("SELECT AA.CodArt AS CodFase, AA.Descrizione, TipoFaseProduzione = @TipoFaseProduzione, AA.FineValidita, ");
                    iStringBuilder.Append("F.CodCentro, F.CodMacchina, F.CodOperaio, F.TempoLav, F.TempoMan, F.GeneraDettagli, ");
                    // With CostiOrari set, the stored cost is an hourly rate scaled by the time:
                    // CostoLav 36 with TempoLav 600 gives 36 * 600 / 3600 = 6. Otherwise the
                    // stored cost is used as is.
                    iStringBuilder.Append("CostoLav = CASE WHEN F.CostiOrari <> 0 THEN F.CostoLav * F.TempoLav / 3600 ELSE F.CostoLav END, ");
                    iStringBuilder.Append("CostoMan = CASE WHEN F.CostiOrari <> 0 THEN F.CostoMan * F.TempoMan / 3600 ELSE F.CostoMan END, ");
                    iStringBuilder.Append("F.CodLavInterna, F.CostiOrari ");
                    iStringBuilder.Append("FROM MAGAnagraficaArticoli AA ");
                    iStringBuilder.Append("LEFT OUTER JOIN PRDFasi F ");
                    iStringBuilder.Append("ON AA.CodArt = F.CodFase ");
                    iStringBuilder.Append("WHERE CodArt = @Fase AND TipoArticolo = @TipoArticolo ");

                    break;
                case TipoFaseProduzione.Esterna:

                    iStringBuilder.Clear();
                    iStringBuilder.Append("SELECT AA.CodArt AS CodFase, AA.Descrizione, TipoFaseProduzione = @TipoFaseProduzione, AA.FineValidita, ");
                    iStringBuilder.Append("AA.CodUnMisBase, AA.CodIva, AA.CodContoAcq, AA.ImportoCosto, AA.CodUnMisAcq, FattoreConversione = FC.FattoreConversione, ");
                    iStringBuilder.Append("AA.PercSconto1Acq, AA.PercSconto2Acq, AA.PercSconto3Acq, AA.PercSconto4Acq ");
                    iStringBuilder.Append("FROM MAGAnagraficaArticoli AA ");
                    // CROSS APPLY drops the article row whenever the conversion function returns
                    // no row.
                    iStringBuilder.Append("CROSS APPLY DBO.FUNFattoreConversione(AA.CodArt, AA.CodUnMisBase, AA.CodUnMisAcq, 0) FC ");
                    iStringBuilder.Append("WHERE AA.CodArt = @Fase AND AA.TipoArticolo = @TipoArticolo ");

                    break;
                case TipoFaseProduzione.Attrezzaggio:

                    iStringBuilder.Clear();
                    iStringBuilder.Append("SELECT AA.CodArt AS CodFase, AA.Descrizione, TipoFaseProduzione = @TipoFaseProduzione, AA.FineValidita, ");
                    // Times and costs come from the setup table, while GeneraDettagli still comes
                    // from PRDFasi.
                    iStringBuilder.Append("FA.CodCentro, FA.CodMacchina, FA.CodOperaio, FA.TempoLav, FA.TempoMan, F.GeneraDettagli, ");
                    iStringBuilder.Append("CostoLav = CASE WHEN FA.CostiOrari <> 0 THEN FA.CostoLav * FA.TempoLav / 3600 ELSE FA.CostoLav END, ");
                    iStringBuilder.Append("CostoMan = CASE WHEN FA.CostiOrari <> 0 THEN FA.CostoMan * FA.TempoMan / 3600 ELSE FA.CostoMan END, ");
                    iStringBuilder.Append("FA.CodLavInterna, FA.CostiOrari ");
                    iStringBuilder.Append("FROM MAGAnagraficaArticoli AA ");
                    iStringBuilder.Append("LEFT OUTER JOIN PRDFasiAttrezzaggio FA ");
                    iStringBuilder.Append("ON AA.CodArt = FA.CodFase ");
                    iStringBuilder.Append("LEFT OUTER JOIN PRDFasi F ");
                    iStringBuilder.Append("ON AA.CodArt = F.CodFase ");
                    iStringBuilder.Append("WHERE AA.CodArt = @Fase AND AA.TipoArticolo = @TipoArticolo");

                    break;
            }

            // Added after the switch so it holds the resolved type, which the Interna, Esterna and
            // Attrezzaggio queries return as TipoFaseProduzione.
            iParameters.Add(new DataParameter("TipoFaseProduzione", DataType.Int, iTipoFase));

            // Replaces the instance created in CreateEDI with the row read here.
            mEntityInstance = iDataDB.ExecuteRead<RigaFaseDistintaBaseResult>(iStringBuilder.ToString(), iParameters);
        }
    }
}
