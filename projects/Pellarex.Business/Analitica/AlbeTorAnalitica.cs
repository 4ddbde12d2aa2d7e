using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.Enum;

namespace Pellarex.Analitica
{
    /// <summary>
    /// These are lookup extensions on EDIAbstractFactoryBase. Each passes an entity key string
    /// and named parameters to GetEntityDataInfo or GetEntityDataInfoArray. Parameter names are
    /// passed as written, some with "@" and some without, so keep each one exactly as it is.
    /// </summary>
    public static class AlbeTorAnalitica
    {
        #region CentroDiCosto
        /// <summary>
        /// Restituisce un oggetto di tipo CentroDiCosto in base al codice
        /// se non va a buon fine ritorna NULL
        /// </summary>
        /// <param name="instance"></param>
        /// <param name="centroDiCosto"></param>
        /// <returns></returns>
        public static CentroDiCosto GetCentroDiCosto(this EDIAbstractFactoryBase instance, string centroDiCosto)
        {
            // The single-DataParameter overload is used here. Lookups with more than one key build
            // a DataParameters list instead.
            return instance.GetEntityDataInfo<CentroDiCosto>("CentroDiCosto", new DataParameter("CodCdc", DataType.String, centroDiCosto));
        }
        #endregion

        #region Sotto CentroDiCosto

        /// <summary>
        /// Restituisce un oggetto di tipo SottoCentroDiCosto in base al codice
        /// se non va a buon fine ritorna NULL
        /// </summary>
        /// <param name="instance"></param>
        /// <param name="sottoCentroDiCosto"></param>
        /// <returns></returns>
        public static SottoCentroDiCosto GetSottoCentroDiCosto(this EDIAbstractFactoryBase instance, string sottoCentroDiCosto)
        {
            return instance.GetEntityDataInfo<SottoCentroDiCosto>("SottoCentroDiCosto", new DataParameter("CodSottoCdc", DataType.String, sottoCentroDiCosto));
        }
        #endregion

        #region ModelliDiRiparto
        /// <summary>
        /// The entity key is "ContiModelliDiRiparto", which is not the class name
        /// ContiModelloDiRiparto.
        /// </summary>
        public static List<ContiModelloDiRiparto> GetContiModelloRiparto(this EDIAbstractFactoryBase instance, string modelloDiRiparto)
        {
            DataParameters parameters = new DataParameters();    
            parameters.Add(new DataParameter("ModelloDiRiparto", DataType.String, modelloDiRiparto));
            // ToList copies the returned array into a new list that the caller may change.
            return instance.GetEntityDataInfoArray<ContiModelloDiRiparto>("ContiModelliDiRiparto", parameters).ToList();
        }


        #endregion

        #region CausaleMovimentoAnalitico
        /// <summary>
        /// Restituisce un oggetto di tipo CausaleMovimentoAnalitico in base al codice della causale
        /// se non va a buon fine ritorna NULL
        /// </summary>
        /// <param name="codCausale"></param>
        /// <returns></returns>
        public static CausaleMovimentoAnalitico GetCausaleMovimentoAnalitico(this EDIAbstractFactoryBase instance, string codCausale)
        {
            DataParameter par = new DataParameter("@CodCausale", DataType.String, codCausale);
            return instance.GetEntityDataInfo<CausaleMovimentoAnalitico>("CausaleMovimentoAnalitico", par);
        }

        #endregion

        #region Commesse
        /// <summary>
        /// Restituisce un oggetto di tipo commessa in base al codice
        /// se non va a buon fine ritorna NULL
        /// </summary>
        /// <param name="instance"></param>
        /// <param name="commessa"></param>
        /// <returns></returns>
        public static Commessa GetCommessa(this EDIAbstractFactoryBase instance, string commessa)
        {
            return instance.GetEntityDataInfo<Commessa>("Commessa", new DataParameter("CodCommessa", DataType.String, commessa));
        }
        #endregion

        #region SottoCommesse

        /// <summary>
        /// Restituisce un oggetto di tipo SottoCommessa in base al codice
        /// se non va a buon fine ritorna NULL
        /// </summary>
        /// <param name="instance"></param>
        /// <param name="sottoCommessa"></param>
        /// <returns></returns>
        public static SottoCommessa GetSottoCommessa(this EDIAbstractFactoryBase instance, string sottoCommessa)
        {
            return instance.GetEntityDataInfo<SottoCommessa>("SottoCommessa", new DataParameter("CodSottoCommessa", DataType.String, sottoCommessa));
        }
        #endregion

        #region NumerazioneCommesse

        /// <summary>
        /// Numbering is keyed by class code and year. The short year is sent with DataType.Int,
        /// while NumerazioneCommesse.Anno is Int16.
        /// </summary>
        public static NumerazioneCommesse GetNumerazioneCommessa(this EDIAbstractFactoryBase instance, string classe, short anno)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("CodClasse", DataType.String, classe));
            parameters.Add(new DataParameter("Anno", DataType.Int, anno));
            return instance.GetEntityDataInfo<NumerazioneCommesse>("NumerazioneCommesse", parameters);
        }
        #endregion

        #region NumerazioneMovimentiCommesse

        /// <summary>
        /// This lookup uses the parameter names "Classe" and "Esercizio", not the "CodClasse" and
        /// "Anno" used for commessa numbering.
        /// </summary>
        public static NumerazioneMovimentiCommesse GetNumerazioneMovimentiCommesse(this EDIAbstractFactoryBase instance, string classe, int esercizio)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("Classe", DataType.String, classe));
            parameters.Add(new DataParameter("Esercizio", DataType.Int, esercizio));
            return instance.GetEntityDataInfo<NumerazioneMovimentiCommesse>("NumerazioneMovimentiCommesse", parameters);
        }

        #endregion

        #region NumerazioneMovimentiCDC
        /// <summary>
        /// Restituisce un oggetto di tipo NumerazioneMovimentiCDC in base alla classe e all'esercizio
        /// se non va a buon fine ritorna NULL
        /// </summary>
        /// <param name="instance"></param>
        /// <param name="classe"></param>
        /// <param name="esercizio"></param>
        /// <returns></returns>
        public static NumerazioneMovimentiCDC GetNumerazioneMovimentiCDC(this EDIAbstractFactoryBase instance, string classe, int esercizio)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("Classe", DataType.String, classe));
            parameters.Add(new DataParameter("Esercizio", DataType.Int, esercizio));
            return instance.GetEntityDataInfo<NumerazioneMovimentiCDC>("NumerazioneMovimentiCDC", parameters);
        }

        #endregion

        #region Lavorazioni


        public static LavorazioniAnalitiche GetLavorazioniAnalitiche(this EDIAbstractFactoryBase instance, string lavorazione, TipoArticolo tipoLavorazione)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("CodArt", DataType.String, lavorazione));
            // The enum value is passed as is, tagged DataType.Int.
            parameters.Add(new DataParameter("TipoLavorazione", DataType.Int, tipoLavorazione ));

            return instance.GetEntityDataInfo<LavorazioniAnalitiche>("LavorazioniAnalitiche", parameters);
        }
        #endregion

        #region PianiRibaltamento
        /// <summary>
        /// Restituisce un oggetto di tipo PianiRibaltamento in base al codice
        /// se non va a buon fine ritorna NULL
        /// </summary>
        /// <param name="codPiano"></param>
        /// <returns></returns>
        public static PianiRibaltamento GetPianoRibaltamento(this EDIAbstractFactoryBase instance, string codPiano)
        {
            DataParameter par = new DataParameter("@CodPiano", DataType.String, codPiano);
            return instance.GetEntityDataInfo<PianiRibaltamento>("PianiRibaltamento", par);
        }

        /// <summary>
        /// Restituisce la lista delle righe ribaltamento dato il codice del piano di ribaltamento
        /// </summary>
        /// <param name="instance"></param>
        /// <param name="codPiano"></param>
        /// <returns></returns>
        public static List<RigaRibaltamento> GetRighePianoRibaltamento(this EDIAbstractFactoryBase instance, string codPiano)
        {
            // The collection initializer calls Add, which is the same as the explicit Add used in
            // the other helpers.
            DataParameters par = new DataParameters() { new DataParameter("@CodPiano", DataType.String, codPiano) };
            return instance.GetEntityDataInfoArray<RigaRibaltamento>("RigaRibaltamento", par).ToList();
        }

        #endregion

        #region TipologiaPreventivoResult

        /// <summary>
        /// This overload and the next query the same entity key. One filters by integer id, the
        /// other by code, and the parameter name is what tells them apart.
        /// </summary>
        public static TipologiaPreventivoResult GetTipologiaPreventivoResult(this EDIAbstractFactoryBase instance, int tipologiaPreventivo)
        {
            DataParameters parameters = new DataParameters() { new DataParameter("TipologiaPreventivo", DataType.Int, tipologiaPreventivo) };

            return instance.GetEntityDataInfo<TipologiaPreventivoResult>("TipologiaPreventivoResult", parameters);
        }

        public static TipologiaPreventivoResult GetTipologiaPreventivoResult(this EDIAbstractFactoryBase instance, string codTipologiaPreventivo)
        {
            DataParameters parameters = new DataParameters() { new DataParameter("CodTipologiaPreventivo", DataType.String, codTipologiaPreventivo) };

            return instance.GetEntityDataInfo<TipologiaPreventivoResult>("TipologiaPreventivoResult", parameters);
        }

        #endregion

        #region Preventivo

        public static Preventivo GetPreventivo(this EDIAbstractFactoryBase instance, int preventivo)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@IdPreventivo", DataType.Int, preventivo));

            return instance.GetEntityDataInfo<Preventivo>("Preventivo", parameters);
        }
        #endregion

        #region BudgetCdc
        public static BudgetCdc GetBudgetCdc(this EDIAbstractFactoryBase instance, string codBudget)
        {
            return instance.GetEntityDataInfo<BudgetCdc>("BudgetCdc", new DataParameter("CodBudget", DataType.String, codBudget));
        }

        #endregion
    }
}
