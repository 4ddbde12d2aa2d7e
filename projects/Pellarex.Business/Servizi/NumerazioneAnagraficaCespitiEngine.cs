/*
 * Every time an existing card is loaded, the general serial-numbering setting from the company's
 * fixed-asset parameters is copied onto the numbering entity.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Common;
using Pellarex.Cespiti;

namespace Pellarex.Servizi
{
    public class NumerazioneAnagraficaCespitiEngine : CardEngineBase 
    {
        #region Constructors
        protected NumerazioneAnagraficaCespitiEngine(string item)
            : base(item) { }
        #endregion Constructors

        #region Properties
        public NumerazioneAnagraficaCespitiEntity Entity
        {
            get { return this.mBusinessEntity as NumerazioneAnagraficaCespitiEntity; }
        }
        #endregion Properties

        #region Read

        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);

            ParametriAziendaCespiti param = AlbeTorCommon.GetParametriAziendaCespiti(AlbeTor);
            this.Entity.NumerazioneMatricoleGenerale = param.NumeroMatricoleGenerale;
        
            return this.Entity;
        }

        #endregion Read
    }
}
