/*
 * Commission summary entity that sets its grouping kind to PerTipo.Cliente in the constructor and
 * adds a flag, DettaglioArticoli, serialized with the other parameters.
 */
using System.Runtime.Serialization;

using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Agenti
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RiepilogoProvvigioniClienteEntity : RiepilogoProvvigioniEntity
    {
        #region Property
        /// <summary>
        /// Defaults to false and carries no DataParameter, so it is not declared as a record
        /// selection.
        /// </summary>
        private bool mDettaglioArticoli = false;
        [DataMember]
        public bool DettaglioArticoli
        {
            get { return mDettaglioArticoli; }
            set
            {
                if (mDettaglioArticoli != value)
                {
                    RaiseNotifyPropertyChanging(nameof(DettaglioArticoli));
                    mDettaglioArticoli = value;
                    RaiseNotifyPropertyChanged(nameof(DettaglioArticoli));
                }
            }
        }
        #endregion

        public RiepilogoProvvigioniClienteEntity()
            : base()
        {
            // Set after the base constructor runs, so it overrides whatever value the base
            // assigned.
            this.PerTipoDocumento = PerTipo.Cliente;
        }
    }
}
