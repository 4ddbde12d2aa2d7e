/*
 * Before an answer is saved, its maximum score is derived from its detail rows and added to the
 * data bag, so it is stored with the other fields.
 */
using System.Linq;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Qualita
{
    public class RispostaEngine : CardEngineBase
    {
        protected RispostaEntity Entity
        {
            get
            {
                return (RispostaEntity)this.mBusinessEntity;
            }
        }

        #region Costruttore

        protected RispostaEngine(string item)
            : base(item)
        { }

        #endregion



        #region Update

        protected override void PrepareUpdate()
        {
            base.PrepareUpdate();

            // Takes the highest Punteggio among RigheRisposta; for rows scoring 2, 5 and 3 the
            // result is 5.
            Entity.PunteggioMassimo = Entity.RigheRisposta.Max(a => a.Punteggio);
        }

        protected override void UpdateDataBag(DataBag dataBag)
        {
            base.UpdateDataBag(dataBag);

            dataBag.Add("PunteggioMassimo", Entity.PunteggioMassimo);
        }

        #endregion
    }
}
