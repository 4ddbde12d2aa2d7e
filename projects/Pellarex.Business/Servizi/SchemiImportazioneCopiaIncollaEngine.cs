using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Servizi
{
	/// <summary>Engine della Card _Anagrafica schemi Importazione_.</summary>
	public class SchemiImportazioneCopiaIncollaEngine : SchemiImportazioneBaseEngine
	{
        #region Costruttori

        /// <summary>
        /// Il costruttore privato forza l'utilizzo della Factory<br />
        /// V. <see cref="EngineBase.CreateInstance{TEngine}(string, object[])"/>
        /// </summary>
        /// <param name="item">Istanza della ICardEngine da costruire.</param>
        protected SchemiImportazioneCopiaIncollaEngine(string item)
            : base(item)
        {
        }

        #endregion

        #region Proprietà

        /// <summary>
        /// Typed view of the entity. `as` yields null instead of throwing on a mismatch. All other
        /// behaviour comes from the base engine, including the fixed-length default and the length
        /// reset.
        /// </summary>
        protected SchemiImportazioneCopiaIncollaEntity Entity
        {
            get { return mBusinessEntity as SchemiImportazioneCopiaIncollaEntity; }
        }
        #endregion
    }
}
