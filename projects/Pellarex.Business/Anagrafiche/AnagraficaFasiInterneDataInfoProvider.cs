/*
 * Reads one internal phase from PRDFasi by code, with its optional setup row from
 * PRDFasiAttrezzaggio and its work center's CodLivelloIspezione, and maps them onto
 * AnagraficaFasiInterne. The setup row has the same kinds of columns as the phase (center,
 * machine, worker, costs, analytic accounts). These are renamed with aliases so they fill separate
 * properties instead of clashing with the phase's own values.
 */
using System;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using System.Diagnostics.CodeAnalysis;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Anagrafiche
{
    public class AnagraficaFasiInterneDataInfoProvider : EntityDataInfoProviderBase
    {

        /// <summary>
        /// Returns the fixed entity type whatever name is passed.
        /// </summary>
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(AnagraficaFasiInterne);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            // Both joins are left joins, so a phase with no setup row or no matching work center
            // still returns its row, with the aliased setup fields or CodLivelloIspezione null.
            // The setup CodCentro, CodMacchina and CodOperaio land in the ...Manodopera fields.
            // Its CostoMan, CostoLav and CostiOrari land in CostoManAtt, CostoLavATT and
            // CostiOrariATT.
            string sql = @"SELECT PRDFasi.CodFase, PRDFasi.CodCentro, PRDFasi.CodMacchina, PRDFasi.CodOperaio, PRDFasi.CodLavInterna, 
                                  PRDFasi.CostoMan, PRDFasi.CostoLav, PRDFasi.CostiOrari,
                                  PRDFasiAttrezzaggio.CodContoANACdcLavIntDefault AS CodContoAnaliticoCdcAttrezzaggioDefault, 
                                  PRDFasiAttrezzaggio.CodContoAnaliticoLavIntAcqDefault AS CodContoAnaliticoComAttrezzaggioDefault, 
                                  PRDFasiAttrezzaggio.CodContoANACdcDefault AS CodContoANACdcAttrezzaggioManodoperaDefault, 
                                  PRDFasiAttrezzaggio.CodContoAnaliticoAcqDefault AS CodContoANAComAttrezzaggioManodoperaDefault, 
                                  PRDFasiAttrezzaggio.CodLavInterna AS CodLavInternaAttrezzaggio,
                                  PRDFasiAttrezzaggio.CodCentro AS CodCentroManodopera, 
                                  PRDFasiAttrezzaggio.CodMacchina AS CodMacchinaManodopera, 
                                  PRDFasiAttrezzaggio.CodOperaio AS CodOperaioManodopera, 
                                  PRDFasi.CodContoAnaliticoAcqDefault, PRDFasi.CodContoANACdcDefault, PRDFasi.CodContoAnaliticoLavIntAcqDefault, PRDFasi.CodContoANACdcLavIntDefault, 
                                  PRDFasiAttrezzaggio.CostoMan AS CostoManAtt, PRDFasiAttrezzaggio.CostoLav AS CostoLavATT, PRDFasiAttrezzaggio.CostiOrari AS CostiOrariATT,
                                  PRDFasi.CategoriaFasiCollaudo, PRDCentriLavoro.CodLivelloIspezione,
                                  PRDFasi.CodContoAnaliticoAcqDefaultRicavo, PRDFasi.CodContoANACdcDefaultRicavo, PRDFasi.CodContoAnaliticoLavIntAcqDefaultRicavo, PRDFasi.CodContoANACdcLavIntDefaultRicavo 
                         FROM PRDFasi
                         LEFT JOIN PRDFasiAttrezzaggio ON (PRDFasi.CodFase = PRDFasiAttrezzaggio.CodFase)
                         LEFT JOIN PRDCentriLavoro ON PRDFasi.CodCentro = PRDCentriLavoro.CodCentro
                         WHERE PRDFasi.CodFase = @CodFase ";

            // Parameters is passed through as is, so it must hold @CodFase.
            return DataDBFactory.DBCreate().ExecuteRead<AnagraficaFasiInterne>(sql, Parameters);
        }
    }
}
