using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;


namespace Pellarex.Operativi
{
    /// <summary> Engine modale per il salvataggio del file XML dal cruscotto della fatturazione elettronica</summary>
 
    public class SalvaFileXMLCruscottoFattElEngine : ModalEngineBase
    {
        /// <summary> Costruttore classe engine</summary>
        /// <param name="itemName">Nome elemento che gestisce l'engine</param> 
        protected SalvaFileXMLCruscottoFattElEngine(string itemName) : base(itemName)
        {
        }

        /// <summary> entità</summary>
        public SalvaFileXMLCruscottoFattElEntity Entity { get { return mEntity as SalvaFileXMLCruscottoFattElEntity; } }


        /// <summary> Legge la entity</summary>
        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            mEntity = base.Read(param);

            return Entity;
        }

        /// <summary>
        /// The base action runs, but its result is not passed on. Callers always receive an empty
        /// result.
        /// </summary>
        protected override ResultEntity Action(string actionName)
        {
            ResultEntity result = new ResultEntity();

            base.Action(actionName);

            return result;
        }
    }
}
