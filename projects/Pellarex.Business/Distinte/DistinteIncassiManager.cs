/*
 * Runs the card for incassi distinte: creates the server command on init and, after each load,
 * points the numbering and customer bank lookups at their incassi views.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Pellarex.Distinte
{
    public class DistinteIncassiManager : DistinteIncassiPagamentiManager
    {
        public DistinteIncassiManager()
        {
        }

        public DistinteIncassiEntity Entity { get { return (DistinteIncassiEntity)mEntity; } }

        public override void OnInit()
        {
            base.OnInit();

            mServerCommand = CreateCommand<ActiveCardCommand>();
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            ClasseNumerazione.ViewName = "NumerazioneDistinteIncassi";
            // The customer bank view is set on every load rather than once in OnInit.
            RigheDettaglio_DescrizioneBancaCliFor.ViewName = "BancheClientiLinked";
        }
    }
}
