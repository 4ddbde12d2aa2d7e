/*
 * Navigation screen for provisional entries; it adds no filters of its own and shows only the two
 * from the base class.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Contabilita
{
    public class PrimaNotaDocumentoProvvNavigazioneDocManager : PrimaNotaDocumentoNavigazioneDocManager
    {
        /// <summary>
        /// Hides the base Entity with the provisional entity type; the `as` cast yields null for
        /// any other type.
        /// </summary>
        public new PrimaNotaDocumentoProvvNavigazioneDocEntity Entity
        {
            get { return mEntity as PrimaNotaDocumentoProvvNavigazioneDocEntity; }
        }

        public override void OnInit()
        {
            base.OnInit();
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }
    }
}
