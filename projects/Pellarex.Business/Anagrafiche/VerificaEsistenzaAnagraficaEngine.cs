/*
 * Checks whether a registry entry already exists and returns the selected one. Read copies the
 * search criteria from the param and fills the CheckAnagrafica temp table through the
 * STDVerificaAnagrafiche procedure. On "Ok", Action opens the card engine for the entity's type
 * and returns the record serialized.
 */
namespace Pellarex.Anagrafiche
{
    using Pellarex.Common;
    using Pellarex.Anagrafiche;
    using Pellarex.EstroAF;
    using Pellarex.EstroAF.Engines;
    using Pellarex.Enum;

    public class VerificaEsistenzaAnagraficaEngine : ModalEngineBase
    {
        protected VerificaEsistenzaAnagraficaEngine(string itemName) : base(itemName) { }
        private VerificaEsistenzaAnagraficaEntity Entity { get { return mEntity as VerificaEsistenzaAnagraficaEntity; } }
        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            mEntity = base.Read(param);

            // There is no null check here: param must be a VerificaEsistenzaAnagraficaParamEntity,
            // or these lines throw.
            Entity.TipoAnagrafica = (param as VerificaEsistenzaAnagraficaParamEntity).TipoAnagrafica;
            Entity.IdAnagrafica = (param as VerificaEsistenzaAnagraficaParamEntity).IdAnagrafica;
            Entity.CodiceFiscale = (param as VerificaEsistenzaAnagraficaParamEntity).CodiceFiscale;
            Entity.PartitaIva = (param as VerificaEsistenzaAnagraficaParamEntity).PartitaIva;
            Entity.TipoRicerca = (param as VerificaEsistenzaAnagraficaParamEntity).TipoRicerca;
            Entity.ControllaDuplicato = (param as VerificaEsistenzaAnagraficaParamEntity).ControllaDuplicato;

            // This runs after the criteria are copied, because the procedure's parameters are
            // built from the entity's "Read" parameter set.
            Entity.VerificaAnagrafica = base.CreateTempTableSP<CheckAnagrafica>("CheckAnagrafica", "STDVerificaAnagrafiche", (Entity as AbstractParamEntity).GetDataParameters("Read"));

            return Entity;
        }
        protected override ResultEntity Action(string key)
        {
            var entity = mEntity as VerificaEsistenzaAnagraficaEntity;
            var result = new ResultEntity();

            CardEngineBase entityEngine = null;

            if (key == "Ok")
            {
                // Each type maps to its card engine. Any other type leaves entityEngine null, and
                // Action then returns null.
                switch (entity.TipoAnagrafica)
                {
                    case TipoAnagrafica.Cliente:
                        entityEngine = this.CreateEngine<AnagraficaClientiEngine>("AnagraficaClienti");
                        break;
                    case TipoAnagrafica.Fornitore:
                        entityEngine = this.CreateEngine<AnagraficaFornitoriEngine>("AnagraficaFornitori");
                        break;
                    case TipoAnagrafica.Vettore:
                        entityEngine = this.CreateEngine<AnagraficaVettoriEngine>("AnagraficaVettori");
                        break;
                    case TipoAnagrafica.Agente:
                        entityEngine = this.CreateEngine<AnagraficaAgentiEngine>("AnagraficaAgenti");
                        break;
                    case TipoAnagrafica.Lead:
                        entityEngine = this.CreateEngine<AnagraficaLeadsEngine>("AnagraficaLeads");
                        break;
                }

                if (entityEngine == null)
                    return null;

                // The record for IdAnagrafica is read and stored in result.Data under
                // "AnagraficaEntity", serialized with SerializeHelper.DataContractSerialize.
                result.Data.Add("AnagraficaEntity", SerializeHelper.DataContractSerialize(entityEngine.ExecuteRead(entity.IdAnagrafica, false), false));

                return result;
            }
            
            // Any key other than "Ok" returns null rather than an empty result.
            return null;
        }
    }
}
