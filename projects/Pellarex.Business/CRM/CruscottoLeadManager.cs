/*
 * Lead dashboard built on CruscottoControparteManager. After the base setup it points the subject
 * lookup at "AnagraficaLeads". When the subject changes, it copies the lead's currency into the
 * entity once the base handling has finished. Loading and actions are passed to the base
 * unchanged.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Common;

namespace Pellarex.CRM
{
    public class CruscottoLeadManager : CruscottoControparteManager
    {
        #region implementazione proprietà
        public new CruscottoLeadEntity Entity
        {
            get
            {
                return (CruscottoLeadEntity)mEntity;
            }
        }
        #endregion

        #region Costruttori/Distruttori
        public CruscottoLeadManager()
            : base()
        {


        }
        #endregion

        #region Serivces Impl
        public override void OnInit()
        {
            base.OnInit();

            // Set after base.OnInit, so this view is the one in effect even if the base assigns
            // another.
            this.IdAnagrafica.ViewName = "AnagraficaLeads";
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
                case "IdAnagrafica":
                    // Runs after base.OnDataChanged, so the currency is read for whatever
                    // IdAnagrafica holds once the base has finished.
                    this.Entity.Divisa = AlbeTorCommon.GetAnagraficaLeads(mServerCommand.AlbeTor, this.Entity.IdAnagrafica).Divisa;
                    break;
            }
        }

        protected override MessageList OnBeforeAction(string action)
        {
            return base.OnBeforeAction(action);
        }


        protected override void OnAction(string action)
        {
            base.OnAction(action);
        }
        #endregion


    }
}
