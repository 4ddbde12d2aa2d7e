/*
 * Adds the company date-validity flag to the department card. Both Read overloads let the base
 * class load the entity first, then copy AbilitaGestioneDateValidita from the company parameters
 * onto AbilitaDataFineValidita.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Magazzino
{
    public class RepartiEngine : CardEngineBase
    {
        protected RepartiEngine(string item) : base(item) { }

        protected RepartiEntity Entity
        {
            get
            {
                return (RepartiEntity)mBusinessEntity;
            }
        }

        /// <summary>
        /// The base read must run first, because Entity casts mBusinessEntity, which that read
        /// fills in.
        /// </summary>
        protected override AbstractCardEntity Read()
        {
            base.Read();

            Entity.AbilitaDataFineValidita = Pellarex.Common.AlbeTorCommon.GetParametriAzienda(AlbeTor).AbilitaGestioneDateValidita;

            return Entity;
        }

        /// <summary>
        /// Mirrors the parameterless overload, so a card loaded by key or for browsing carries the
        /// same flag.
        /// </summary>
        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);

            Entity.AbilitaDataFineValidita = Pellarex.Common.AlbeTorCommon.GetParametriAzienda(AlbeTor).AbilitaGestioneDateValidita;

            return Entity;
        }
    }
}
