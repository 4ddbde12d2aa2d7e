/*
 * Four extension methods on EDIAbstractFactoryBase, each of which builds a fresh DataParameters
 * set and asks the factory for one typed entity through GetEntityDataInfo, passing an entity name
 * that matches the requested type. The lot and serial variants of each lookup differ only in the
 * TipoDettaglio value they add. The methods keep no state, so they can be called in any order.
 */
using System;
using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Common
{
    public static class AlbeTorDettagliMovimentazione
    {
        #region CodiceDettaglio

        /// <summary>
        /// The three parameters are added as Articolo, DataCarico and TipoDettaglio, in that order,
        /// and the reply comes back as a CodiceDettaglioResult.
        /// </summary>
        public static CodiceDettaglioResult GetCodiceLottoResult(this EDIAbstractFactoryBase instance, string articolo, DateTime dataCarico)
        {
            EDIAbstractFactoryBase factory = instance;
            DataParameters dataParameters = new DataParameters();
            dataParameters.Add(new DataParameter("Articolo", DataType.String, articolo));
            dataParameters.Add(new DataParameter("DataCarico", DataType.Date, dataCarico));
            // The enum member is sent under DataType.Int, not as a string. This value alone
            // separates this call from GetCodiceMatricolaResult, which uses the same entity name.
            dataParameters.Add(new DataParameter("TipoDettaglio", DataType.Int, TipoDettaglio.Lotti));
            return factory.GetEntityDataInfo<CodiceDettaglioResult>("CodiceDettaglioResult", dataParameters);
        }

        public static CodiceDettaglioResult GetCodiceMatricolaResult(this EDIAbstractFactoryBase instance, string articolo, DateTime dataCarico)
        {
            EDIAbstractFactoryBase factory = instance;
            DataParameters dataParameters = new DataParameters();
            dataParameters.Add(new DataParameter("Articolo", DataType.String, articolo));
            dataParameters.Add(new DataParameter("DataCarico", DataType.Date, dataCarico));
            dataParameters.Add(new DataParameter("TipoDettaglio", DataType.Int, TipoDettaglio.Matricole));
            return factory.GetEntityDataInfo<CodiceDettaglioResult>("CodiceDettaglioResult", dataParameters);
        }
        #endregion
        #region NumerazioneLotti

        /// <summary>
        /// Unlike the detail-code lookups, the class lookups send no article or date, only the
        /// class code plus the lot detail type.
        /// </summary>
        public static ClasseNumerazioneLotti GetClasseNumerazioneLotti(this EDIAbstractFactoryBase instance, string classe)
        {
            EDIAbstractFactoryBase factory = instance;
            DataParameters dataParameters = new DataParameters();
            dataParameters.Add(new DataParameter("Classe", DataType.String, classe));
            dataParameters.Add(new DataParameter("TipoDettaglio", DataType.Int, TipoDettaglio.Lotti));
            return factory.GetEntityDataInfo<ClasseNumerazioneLotti>("ClasseNumerazioneLotti", dataParameters);
        }
        #endregion 

        #region NumerazioneMatricole

        /// <summary>
        /// Mirrors GetClasseNumerazioneLotti but asks for the ClasseNumerazioneMatricole entity and
        /// sends TipoDettaglio.Matricole.
        /// </summary>
        public static ClasseNumerazioneMatricole GetClasseNumerazioneMatricole(this EDIAbstractFactoryBase instance, string classe)
        {
            EDIAbstractFactoryBase factory = instance;
            DataParameters dataParameters = new DataParameters();
            dataParameters.Add(new DataParameter("Classe", DataType.String, classe));
            dataParameters.Add(new DataParameter("TipoDettaglio", DataType.Int, TipoDettaglio.Matricole));
            return factory.GetEntityDataInfo<ClasseNumerazioneMatricole>("ClasseNumerazioneMatricole", dataParameters);
        }
        #endregion


    }
}
