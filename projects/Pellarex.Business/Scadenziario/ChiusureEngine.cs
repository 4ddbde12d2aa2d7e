/*
 * Fills the closing rows for a modal view in one of two modes. With SoloChiusure it uses the
 * caller's RigheChiusura when that list isn't empty, and otherwise reads the closures for the
 * document and scadenza. Without SoloChiusure, GetEstratto receives the caller's openings and
 * closures and fills RigheEstrattoCompleto and RigheChiusure together.
 */
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF;
using Pellarex.Scadenziario;
using System.Linq;
namespace Pellarex.Scadenziario
{
    public class ChiusureEngine : ModalEngineBase
    {
        #region == Constructor ==	
        protected ChiusureEngine(string name)
            : base(name)
        {
        }
        #endregion

        public ChiusureEntity Entity
        { get { return mEntity as ChiusureEntity; } }

        #region == Override Methods ==
        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            mEntity = base.Read(param);
            // A parameter of any other type leaves Parametri null, and the next line then throws.
            Entity.Parametri = param as ParametriScadenzeChiusura;
            if (Entity.Parametri.SoloChiusure)
            {
                // RigheChiusura must be non-null here, because Count() is called on it directly.
                if (Entity.Parametri.RigheChiusura.Count() != 0)
                {
                    Entity.RigheChiusure = new ObservableList<RigaScadenza>(Entity.Parametri.RigheChiusura);
                }
                else
                {
                    Entity.RigheChiusure = new ObservableList<RigaScadenza>(AlbeTorScadenze.GetScadenzeChiusura(this.AlbeTor, Entity.Parametri.TipoDocumento,
                 Entity.Parametri.IdDocumento, Entity.Parametri.IdScadenza).Chiusure);
                }
                
            }
            else
            {
                
                var ritorno = AlbeTorScadenze.GetEstratto(this.AlbeTor, Entity.Parametri.IdAnagrafica,
                 Entity.Parametri.TipoAnagrafica, Entity.Parametri.IdDocumento, Entity.Parametri.Divisa,
                 Entity.Parametri.ScadenzeApertura, Entity.Parametri.RigheChiusura, Entity.Parametri.CodiceConto);

                Entity.RigheEstrattoCompleto = new ObservableList<RigaScadenza>(ritorno.Estratto);
                Entity.RigheChiusure = new ObservableList<RigaScadenza>(ritorno.Chiusure.ToList());
            }            
           
            return Entity;
        }
        #endregion
    }
}
