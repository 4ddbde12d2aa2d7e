
/*
 * Shows a read-only grid of rows. OnInit creates a modal command, locks the grid and binds the
 * company bank and payment lookups to their views. Each data load then binds the client bank
 * lookup and hides a fixed set of amount columns.
 */
namespace Pellarex.Agenti
{
    using Pellarex.EstroAF;
    using Pellarex.Agenti;

    public class ScadenzeProvvigioniManager : UIManagerBase
    {
        protected ModalCommand mServerCommand;
        public MessageList mMessaggi;
        public bool mScadenzeManuali;

        public GridControlDescriptor RigheDescriptor { get; protected set; }
        public CodeControlDescriptor RigheDescriptor_DescrizioneBancaCliente { get; protected set; }
        public CodeControlDescriptor RigheDescriptor_DescrizioneBancaDitta { get; protected set; }
        public CodeControlDescriptor RigheDescriptor_DescrizionePagamento { get; protected set; }

        public new ScadenzeProvvigioniEntity Entity
        {
            get
            {
                return mEntity as ScadenzeProvvigioniEntity;
            }
        }

        public ScadenzeProvvigioniManager()
            : base()
        {
        }

        public override void OnInit()
        {
            base.OnInit();
            mServerCommand = this.CreateCommand<ModalCommand>();
            RigheDescriptor.IsReadOnly = true;
            RigheDescriptor_DescrizioneBancaDitta.ViewName = "BancheDittaLinked";
            RigheDescriptor_DescrizionePagamento.ViewName = "TipologiePagamentoGriglia";
        }

        protected override void OnDataLoaded()
        {
            // Unlike the other two lookups, the client bank view is assigned on every data load
            // rather than once in OnInit.
            this.RigheDescriptor_DescrizioneBancaCliente
                .ViewName = "BancheClientiLinked";

            VisualizzaCampiPercipienti();
        }

        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);
            var current = e.CurrentItem;
        }

        /// <summary>
        /// Clears and refills the list, so each load ends with the same 13 hidden columns and no
        /// duplicates. Nothing else in this class shows these columns again.
        /// </summary>
        private void VisualizzaCampiPercipienti()
        {
            RigheDescriptor.HiddenColumns.Clear();
            // Hidden are SaldoNetto plus six pairs, each a column and its VB counterpart: 1 + 6 ×
            // 2 = 13.
            RigheDescriptor.HiddenColumns.Add("SaldoNetto");
            RigheDescriptor.HiddenColumns.Add("ImportoInps");
            RigheDescriptor.HiddenColumns.Add("ImportoInpsVB");
            RigheDescriptor.HiddenColumns.Add("ImportoIrpef");
            RigheDescriptor.HiddenColumns.Add("ImportoIrpefVB");
            RigheDescriptor.HiddenColumns.Add("ImportoInail");
            RigheDescriptor.HiddenColumns.Add("ImportoInailVB");
            RigheDescriptor.HiddenColumns.Add("ImportoEnasarco");
            RigheDescriptor.HiddenColumns.Add("ImportoEnasarcoVB");
            RigheDescriptor.HiddenColumns.Add("EnasarcoPercipienti");
            RigheDescriptor.HiddenColumns.Add("EnasarcoPercipientiVB");
            RigheDescriptor.HiddenColumns.Add("EnasarcoAzienda");
            RigheDescriptor.HiddenColumns.Add("EnasarcoAziendaVB");
        }
    }
}
