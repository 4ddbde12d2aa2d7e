/*
 * Card for changing margin VAT register entries. OnInit assigns lookup views and filters. The
 * article lookup offers only articles flagged IvaAlMargine. When validity dates are managed, the
 * VAT-rate lookup offers only rates still valid at the registration date. OnBeforeAction handles
 * only Modify: if the margin VAT register has already been printed, it asks for a Yes/No
 * confirmation. Every other action goes to the base class.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Pellarex.Servizi {
    public class ModificaRegIvaMargineManager : UIManagerBase {
        protected CardCommand mServerCommand;
        public ModificaRegIvaMargineManager()
        {

        }
        public ModificaRegIvaMargineEntity Entity {
            get {
                return this.mEntity as ModificaRegIvaMargineEntity;
            }
        }
        public CodeControlDescriptor CodArt { get; protected set; }
        public CodeControlDescriptor CodIvaScorporo { get; protected set; }
        public override void OnInit() {
            this.mServerCommand = this.CreateCommand<CardCommand>();
            this.CodIvaScorporo.ViewName = "AliquoteIva";
            this.CodIvaScorporo.BrowserFilter = this.CodIvaScorporo_BrowserFilter;
            this.CodArt.ViewName = "AnagraficaArticoliServizi";
            this.CodArt.BrowserFilter = this.CodArt_BrowserFilter;
        }

        /// <summary>
        /// With AbilitaGestioneDateValidita false no filter is added, so every rate is offered.
        /// Otherwise the two parameters are ORed: for a registration on 10 March, rates ending on
        /// or after 10 March and rates with no FineValidita are offered.
        /// </summary>
        private void CodIvaScorporo_BrowserFilter(BrowserFilterArg arg) {
            if (this.Entity.AbilitaGestioneDateValidita == true) {
                arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla)";
                arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "STDIva", Pellarex.EstroAF.DataType.Date, Pellarex.EstroAF.Operator.GreatEqual, this.Entity.DataRegistrazione));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDIva", Pellarex.EstroAF.DataType.Date, Pellarex.EstroAF.Operator.Equal, null));
            }
        }
        private void CodArt_BrowserFilter(BrowserFilterArg arg) {
            arg.Filters.Add(new DataParameter("IvaAlMargine", "IvaAlMargine", "MAGAnagraficaArticoli", Pellarex.EstroAF.DataType.Boolean, Pellarex.EstroAF.Operator.Equal, true));
        }
        /// <summary>
        /// For Modify, answering No puts an error-type message in the returned list and answering
        /// Yes returns it empty. The prompt appears only when RegIvaMargStampato is true.
        /// </summary>
        protected override MessageList OnBeforeAction(string action) {
            MessageList ml = new MessageList();
            if (action == "Modify") {
                if (this.Entity.RegIvaMargStampato) {
                    UserMessageResult messRis = this.ClientCommand.ShowUserMessage("Il Registro Iva Al Margine è stato stampato.\nProseguire?", Pellarex.EstroAF.UserMessageButton.YesNo);
                    if (messRis == UserMessageResult.No) {
                        ml.Add("Operazione interrotta dall'utente", Pellarex.EstroAF.MessageType.Error);
                    }
                }
                return ml;
            }
            return base.OnBeforeAction(action);
        }
    }
}
