/*
 * Counterparty-level version of the turnover report. After the base setup it creates its own
 * report command. The two ordering flags exclude each other: a change to either one forces the
 * other to false. OnBeforeAction returns null for every action, so it adds no messages before
 * printing or previewing.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Operativi
{
    public class FatturatoAcquistatoCliForManager : FatturatoAcquistatoManager
    {
        protected ReportCommand mServerCommand;

        public FatturatoAcquistatoCliForEntity Entity { get { return mEntity as FatturatoAcquistatoCliForEntity; } }
        public FatturatoAcquistatoCliForManager()
        {
        }
        

        public ControlDescriptor DateDocumento { get; protected set; }


        public override void OnInit()
        {
            base.OnInit();
            mServerCommand = CreateCommand<ReportCommand>();
        }
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
           

        }
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            switch (e.Property)
            {

                // Any change forces the other flag off, including unchecking this one. After
                // unchecking, both flags can be false at once.
                case "OrdinatoPerAnagrafica":
                    Entity.OrdinatoPerFatturato = false;
                    break;

                case "OrdinatoPerFatturato":
                    Entity.OrdinatoPerAnagrafica = false;
                    break;

            }

        }
        protected override MessageList OnBeforeAction(string action)
        {

            MessageList msglst = null;

            // Both branches give null: msglst is never assigned, so Print and Preview get the same
            // result as any other action.
            if (action == "Print" || action == "Preview")
            {
                return msglst;
            }
            else
            {
                return null;
            }
        }

    }
}
