/*
 * Card engine for accounts. Every read path loads the company accounting parameters after the base
 * load, plus the analytic ones when the Analitica licence is on. Duplicates and template copies
 * are marked Duplicato, and a new card gets ApplicaDefaultNuovo once the parameters are set.
 * Saving writes the record, then calls the virtual UpdatePadri, which is empty here, and finally
 * UpdateFigli.
 */
using Pellarex.Enum;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using System;
using System.Linq;
using System.Text;

namespace Pellarex.Tabelle
{
    public class PianoDeiContiEngine : CardEngineBase
    {
		#region Constructor

		protected PianoDeiContiEngine(string item)
            : base(item)
        {
        }

		#endregion Constructor

		#region Private Properties

		/// <summary>
		/// Entita'
		/// </summary>
		protected PianoDeiContiEntity Entity
        {
            get { return mBusinessEntity as PianoDeiContiEntity; }
        }

		#endregion Private Properties

		#region Protected Method

		protected override AbstractCardEntity Read()
        {
            base.Read();
            GetParametriAziendaAnalitica();
            GetParametriAziendaContabili();
            Entity.ApplicaDefaultNuovo();
            return Entity;
        }

        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);
            GetParametriAziendaAnalitica();
            GetParametriAziendaContabili();
            return Entity;
        }

        protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
        {
            base.ReadFromEntity(entity);
            GetParametriAziendaAnalitica();
            GetParametriAziendaContabili();
            Entity.Duplicato = true;
            return Entity;
        }

        protected override AbstractCardEntity ReadFromTemplate(string templateName)
        {
            base.ReadFromTemplate(templateName);
            GetParametriAziendaAnalitica();
            GetParametriAziendaContabili();
            Entity.Duplicato = true;            
            return Entity;
        }


        /// <summary>
        /// UpdatePadri is the override point for subclasses and runs after base.Update and before
        /// the children are updated.
        /// </summary>
        protected override void Update(DataDB db)
        {
            base.Update(db);
            UpdatePadri(db);
            UpdateFigli(db);
        }

		#endregion Protected Method

		#region Private Method

		/// <summary>
		/// Runs only when AggiornaFigli is set. The LIKE pattern is Conto plus %, so it matches the
		/// account itself and every code that begins with it. For 01, it sets FineValidita on 01,
		/// 0101 and 01A alike.
		/// </summary>
		private void UpdateFigli(DataDB db)
        {
            if (Entity.AggiornaFigli)
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("UPDATE STDPianoDeiConti ");
                sb.Append("SET FineValidita = @fineValidita ");
                sb.Append("WHERE CodConto LIKE @conto ");

                DataParameters dpr = new DataParameters();
                dpr.Add(new DataParameter("@fineValidita", DataType.Date, Entity.FineValidita));
                dpr.Add(new DataParameter("@conto", DataType.String, Entity.Conto + "%"));
                db.ExecuteCommand(sb.ToString(), dpr);
            }
        }

        protected virtual void UpdatePadri(DataDB db)
        {
        }

        /// <summary>
        /// Loaded unconditionally on every read path.
        /// </summary>
        private void GetParametriAziendaContabili()
        {
            Entity.SetParametriAziendaContabili(AlbeTorCommon.GetParametriAziendaContabili(AlbeTor));
        }

        /// <summary>
        /// Without the Analitica licence the entity's analytic parameters are not set at all, so
        /// code that reads them must check the same licence first.
        /// </summary>
        private void GetParametriAziendaAnalitica()
        {
            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica) || LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
            {
                ParametriAziendaAnalitica paa = AlbeTorCommon.GetParametriAziendaAnalitica(AlbeTor);
                Entity.SetParametriAziendaAnalitca(paa);
            }

        }



        #endregion Private Method
    }
}
