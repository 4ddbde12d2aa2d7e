/*
 * Extends PianoDeiContiEngine for analytic accounts. On load it attaches the analytic account
 * record and computes SoloAnalitico. On save it warns about sub-accounts whose analytic flags the
 * account lacks and sets the flags on parent accounts through the UpdatePadri hook. For modified
 * Normale accounts it also copies TipologiaContoAnalitico down to the account and its
 * sub-accounts. The save order comes from the base Update: the record, then parents, then
 * children, then Update_Modified here.
 */
using Pellarex.Anagrafiche;
using Pellarex.Enum;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using System;
using System.Linq;
using System.Text;

namespace Pellarex.Tabelle
{
    public class PianoDeiContiAnaliticoEngine : PianoDeiContiEngine
    {
		#region Constructor

		protected PianoDeiContiAnaliticoEngine(string item)
            : base(item)
        {
        }

		#endregion Constructor

		#region Private Properties

		/// <summary>
		/// Entita'
		/// </summary>
		protected PianoDeiContiAnaliticoEntity Entity
        {
            get { return mBusinessEntity as PianoDeiContiAnaliticoEntity; }
        }

		#endregion Private Properties

		#region Protected Method

		/// <summary>
		/// The base read has already loaded the company parameters that IsSoloAnalitico reads, so
		/// these two steps must stay after it.
		/// </summary>
		protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);
            Entity.SetPianoDeiContiAnalitico(AlbeTorCommon.GetPianoDeiContiAnalitico(AlbeTor, Entity.Conto), false);
            Entity.SoloAnalitico = IsSoloAnalitico();
            return Entity;
        }

        protected override void CheckUpdate(MessageList messageList)
        {
            base.CheckUpdate(messageList);
            CheckUpdate_CheckFlagFigli(messageList);
        }


        protected override void UpdatePadri(DataDB db)
        {
            DataParameter dpCodConto = new DataParameter("@CodConto", DataType.String, Entity.Conto);
            StringBuilder sb = new StringBuilder();
            sb.Append("UPDATE UPD ");
            if (Entity.MovimentaAnaliticaCentroDiCosto && !Entity.MovimentaAnaliticaCommessa)
            {
                sb.Append("SET MovANACdc = 1 ");
            }
            else if (!Entity.MovimentaAnaliticaCentroDiCosto && Entity.MovimentaAnaliticaCommessa)
            {
                sb.Append("SET MovANACom = 1 ");
            }
            else
            {
                sb.Append("SET MovANACdc = 1, MovANACom = 1 ");
            }
            sb.Append("FROM ANAPianoConti UPD INNER JOIN FUNStrutturaContoAnalitico(@CodConto) SCA ON (UPD.CodConto = SCA.Conto) ");
            sb.Append("WHERE SCA.Conto <> @CodConto ");

            db.ExecuteCommand(sb.ToString(), dpCodConto);
        }


        protected override void Update(DataDB db)
        {
            base.Update(db);
            if (Entity.EntityState == CardEntityState.Modified)
            {
                Update_Modified(db);
            }
        }

        #endregion Protected Method

        #region Private Method

        /// <summary>
        /// Requires the Analitica licence, the same condition under which
        /// ParametriAziendaAnaliticaEDI is loaded. NonGestito gives true. Auto gives true only when
        /// GetPianoDeiConti for the same code is not valid. Any other type, or no licence, gives
        /// false.
        /// </summary>
        private bool IsSoloAnalitico()
        {
            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica) || LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
            {
                if (Entity.ParametriAziendaAnaliticaEDI.TipoPianoContiAnalitica == TipoContoAnalitico.NonGestito)
                {
                    return true;
                }
                else if (Entity.ParametriAziendaAnaliticaEDI.TipoPianoContiAnalitica == TipoContoAnalitico.Auto)
                {
                    return CheckSoloAnalitico();           
                }
            }
            return false;
        }

        private bool CheckSoloAnalitico()
        {
            bool risultato = false;

            if (!AlbeTorCommon.GetPianoDeiConti(AlbeTor, Entity.Conto).IsValid)
            {
                risultato = true;
            }
            return risultato;
        }

        /// <summary>
        /// Controlla che non sia stato fatto il flag di movimentazione analitica sul padre senza
        /// aver fatto la stessa cosa sui figli.
        /// Se così si mostra un messaggio
        /// </summary>
        /// <param name="messageList"></param>
        private void CheckUpdate_CheckFlagFigli(MessageList messageList)
        {
            // With both dimensions flagged, no query runs. Otherwise it looks for one sub-account
            // (a code starting with Conto but not equal to it) flagged for the other dimension.
            // Cdc-only looks for MovANACom; Commessa-only, or neither, looks for MovANACdc. A
            // non-null scalar means such a child exists. Example: Conto 01 with Cdc only and a
            // child 0105 with MovANACom = 1 gives a warning about Commesse.
            if ((Entity.MovimentaAnaliticaCentroDiCosto && Entity.MovimentaAnaliticaCommessa))
                return;

            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT TOP 1 CodConto ");
            sb.Append("FROM ANAPianoConti ");
            sb.Append("WHERE CodConto LIKE @CodConto + '%' AND CodConto <> @CodConto ");
            if (Entity.MovimentaAnaliticaCentroDiCosto && !Entity.MovimentaAnaliticaCommessa)
            {
                sb.Append("AND MovANACom = 1 ");
            }
            else
            {
                sb.Append("AND MovANACdc = 1 ");
            }

            DataDB db = DataDBFactory.DBCreate();
            object o = db.ExecuteScalar(sb.ToString(),
                new DataParameter("@CodConto", DataType.String, Entity.Conto));

            if (o != null)
            {
                messageList.Add(new MessageItem("Esistono sottoconti che gestiscono l'Analitica per {0}", -1, MessageType.Warning,
                        Entity.MovimentaAnaliticaCentroDiCosto && !Entity.MovimentaAnaliticaCommessa ?
                            "Commesse" : "Centri di Costo"));
            }
        }

        /// <summary>
        /// Called from Update only for Modified cards, after the base save and the parent and child
        /// updates.
        /// </summary>
        private void Update_Modified(DataDB db)
        {
            // Only TipoConto.Normale propagates. The LIKE includes the account itself, so "01"
            // updates "01" and every code starting with "01".
            if(Entity.TipoConto == TipoConto.Normale)
            {
                DataParameters dpr = new DataParameters();
                dpr.Add(new DataParameter("@conto", DataType.String, Entity.Conto + "%"));
                dpr.Add(new DataParameter("@TipologiaContoAnalitico", DataType.Int, Entity.TipologiaContoAnalitico));             
                db.ExecuteCommand("UPDATE ANAPianoConti SET TipoContoAnalitico = @TipologiaContoAnalitico WHERE CodConto Like @conto", dpr);
            }            
        }
		#endregion Private Method
	}
}
