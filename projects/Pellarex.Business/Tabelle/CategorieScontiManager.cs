/*
 * Edit card for discount categories with four discount slots, each holding a percentage and a
 * type. After Insert or Modify, AbilitaSconti uses the entity's NumeroSconti to make slots 1 to
 * NumeroSconti editable and to lock and reset the rest. Other actions leave the read-only state as
 * it is. The two helpers map a slot number to its descriptors or entity fields and ignore numbers
 * outside 1 to 4.
 */
using System;

using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Tabelle
{
    public class CategorieScontiManager : UIManagerBase
    {
        #region Protected members

        protected CardCommand mServerCommand;

        #endregion

        #region Public
        #region Properties

        /// <summary>
        /// Direct cast: throws InvalidCastException if mEntity is another type, and yields null
        /// when mEntity is null.
        /// </summary>
        public CategorieScontiEntity Entity => (CategorieScontiEntity)this.mEntity;

        public NumericControlDescriptor PercSconto1 { get; protected set; }
        public NumericControlDescriptor PercSconto2 { get; protected set; }
        public NumericControlDescriptor PercSconto3 { get; protected set; }
        public NumericControlDescriptor PercSconto4 { get; protected set; }
        public ControlDescriptor TipoSconto1 { get; protected set; }
        public ControlDescriptor TipoSconto2 { get; protected set; }
        public ControlDescriptor TipoSconto3 { get; protected set; }
        public ControlDescriptor TipoSconto4 { get; protected set; }

        #endregion
        #region Construction

        public CategorieScontiManager() { }

        #endregion

        #region Override

        public override void OnInit()
        {
            this.mServerCommand = this.CreateCommand<CardCommand>();
        }

        protected override void OnAfterAction(string action)
        {
            if (action == "Insert" || action == "Modify")
            {
                this.AbilitaSconti();
            }
        }

        #endregion
        #endregion

        #region Private

        #region Member-functions

        /// <summary>
        /// Example: NumeroSconti 2 unlocks slots 1 and 2, then locks slots 3 and 4 and sets Sconto3
        /// and Sconto4 to 0 with NessunaAzione types. With 0, all four slots are locked and
        /// cleared. Above 4, the first loop passes numbers past 4, which do nothing, and the second
        /// loop does not run.
        /// </summary>
        private void AbilitaSconti()
        {
            for (var i = 1; i <= this.Entity.NumeroSconti; i++)
            {
                this.AbilitaSconti(i, false);
            }

            for (var i = this.Entity.NumeroSconti + 1; i <= 4; i++)
            {
                this.AbilitaSconti(i, true);
                this.AzzeraSconti(i);
            }
        }

        /// <summary>
        /// The same isReadOnly value goes to both the percentage and the type descriptor of a slot,
        /// so the pair always shares one state.
        /// </summary>
        private void AbilitaSconti(int numeroSconto, bool isReadOnly)
        {
            switch (numeroSconto)
            {
                default:
                    return;
                case 1:
                    this.PercSconto1.IsReadOnly = isReadOnly;
                    this.TipoSconto1.IsReadOnly = isReadOnly;

                    break;

                case 2:
                    this.PercSconto2.IsReadOnly = isReadOnly;
                    this.TipoSconto2.IsReadOnly = isReadOnly;

                    break;

                case 3:
                    this.PercSconto3.IsReadOnly = isReadOnly;
                    this.TipoSconto3.IsReadOnly = isReadOnly;

                    break;

                case 4:
                    this.PercSconto4.IsReadOnly = isReadOnly;
                    this.TipoSconto4.IsReadOnly = isReadOnly;

                    break;
            }
        }

        /// <summary>
        /// Resets only entity values, not descriptor state; AbilitaSconti pairs it with a lock so a
        /// locked slot does not keep an old value.
        /// </summary>
        private void AzzeraSconti(int numeroSconto)
        {
            switch (numeroSconto)
            {
                default:
                    return;
                case 1:
                    this.Entity.Sconto1 = 0;
                    this.Entity.TipoSconto1 = Enum.TipoAzioneSconto.NessunaAzione;
                    break;

                case 2:
                    this.Entity.Sconto2 = 0;
                    this.Entity.TipoSconto2 = Enum.TipoAzioneSconto.NessunaAzione;
                    break;

                case 3:
                    this.Entity.Sconto3 = 0;
                    this.Entity.TipoSconto3 = Enum.TipoAzioneSconto.NessunaAzione;
                    break;

                case 4:
                    this.Entity.Sconto4 = 0;
                    this.Entity.TipoSconto4 = Enum.TipoAzioneSconto.NessunaAzione;
                    break;
            }
        }
        #endregion

        #endregion
    }
}
