/*
 * Backs the card for analytic movement reasons on jobs. OnInit creates the server command and
 * drops one choice from the sign list. OnDataLoaded then sets whether four control descriptors can
 * be edited, based on the loaded entity. OnInit reads SegnoPrecompilazione, so that descriptor
 * must already be set by then.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.EstroAF.Core;

namespace Pellarex.Analitica
{
    public class CausaliAnaMovCommesseManager : UIManagerBase
    {
        //INIT UI
        protected CardCommand mServerCommand;


        public CausaliAnaMovCommesseManager()
        {
        }

        public CausaliAnaMovCommesseEntity Entity
        {
            // This is a direct cast, so an mEntity of any other non-null type throws
            // InvalidCastException instead of returning null.
            get { return (CausaliAnaMovCommesseEntity)mEntity; }
        }

        public RadiolistControlDescriptor SegnoPrecompilazione { get; protected set; }
        public ChecklistControlDescriptor TipoRipartizione { get; protected set; }
        public ControlDescriptor GeneraMovimentoCentroDiCosto { get; protected set; }
        public ControlDescriptor GeneraMovimentoCommessa { get; protected set; }
        public override void OnInit()
        {
            mServerCommand = CreateCommand<CardCommand>();
            // Value 0 is never offered as a choice for SegnoPrecompilazione.
            SegnoPrecompilazione.HiddenValues.Add(0);
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // Once CausaleMovimentata is true these four fields lock together. A reason with no
            // movements stays fully editable.
            SegnoPrecompilazione.IsReadOnly = Entity.CausaleMovimentata;
            TipoRipartizione.IsReadOnly = Entity.CausaleMovimentata;
            GeneraMovimentoCentroDiCosto.IsReadOnly = Entity.CausaleMovimentata;
            GeneraMovimentoCommessa.IsReadOnly = Entity.CausaleMovimentata;
        }
    }
}
