/*
 * Card engine for TipologiaConfezione codes that records whether a code is already in use. Loading
 * an existing card sets TipologiaUtilizzata by checking three article tables. Duplicates and
 * template copies set it to false, and a new card leaves it as the base sets it. PrepareUpdate,
 * CheckUpdate and Update only call the base.
 */
using Pellarex.Enum;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using System;
using System.Data;
using System.Linq;
using System.Text;

namespace Pellarex.Tabelle
{
    public class TipologieConfezioniEngine : CardEngineBase
    {
		#region Constructor

		protected TipologieConfezioniEngine(string item)
            : base(item)
        {
        }

		#endregion Constructor

		#region Private Properties

		/// <summary>
		/// Entita'
		/// </summary>
		protected TipologieConfezioniEntity Entity
        {
            get { return (TipologieConfezioniEntity)mBusinessEntity;  }
        }

		#endregion Private Properties

		#region Protected Method

		protected override AbstractCardEntity Read()
        {
            base.Read();
            return Entity;
        }

        /// <summary>
        /// The usage check reads TipologiaConfezione, so it must run after the base load.
        /// </summary>
        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);
            Entity.TipologiaUtilizzata = TipologiaConfezioneUtilizzata();
            return Entity;
        }

        /// <summary>
        /// A copy resets the flag even when the source code is in use.
        /// </summary>
        protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
        {
            base.ReadFromEntity(entity);            
            Entity.TipologiaUtilizzata = false;            
            return Entity;
        }

        protected override AbstractCardEntity ReadFromTemplate(string templateName)
        {
            base.ReadFromTemplate(templateName);
            Entity.TipologiaUtilizzata = false;
            return Entity;
        }

        protected override void PrepareUpdate()
        {
            base.PrepareUpdate();
        }

        protected override void CheckUpdate(MessageList messageList)
        {
            base.CheckUpdate(messageList);

        }


        protected override void Update(DataDB db)
        {            
            base.Update(db);
        }

		#endregion Protected Method

		#region Private Method

		/// <summary>
		/// Checks MAGArticoliConfezioni, then MAGAnagraficaArticoli, then MAGUnitaMisuraArticolo,
		/// and returns true at the first table with a matching CodTipologiaConfezione, skipping the
		/// rest. The same parameter object is reused for all three queries. TOP 1 limits each read
		/// to one row, since only existence matters. False means none of the three tables
		/// references the code.
		/// </summary>
		protected bool TipologiaConfezioneUtilizzata()
        {
            // Opens its own connection rather than taking one from the caller.
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sb = new StringBuilder();
            DataParameter dpr = new DataParameter("@CodTipologia", DataType.String, Entity.TipologiaConfezione);
            sb.Append("SELECT TOP 1 CodTipologiaConfezione FROM MAGArticoliConfezioni ");
            sb.Append("WHERE CodTipologiaConfezione = @CodTipologia ");
            DataTable dt = new DataTable();
            db.ExecuteRead(dt, sb.ToString(), dpr);

            if(dt.Rows.Count > 0)
            {
                return true;
            }

            sb.Clear();
            sb.Append("SELECT TOP 1 CodTipologiaConfezione FROM MAGAnagraficaArticoli ");
            sb.Append("WHERE CodTipologiaConfezione = @CodTipologia ");
            dt = new DataTable();
            db.ExecuteRead(dt, sb.ToString(), dpr);

            if (dt.Rows.Count > 0)
            {
                return true;
            }

            sb.Clear();
            sb.Append("SELECT TOP 1 CodTipologiaConfezione FROM MAGUnitaMisuraArticolo ");
            sb.Append("WHERE CodTipologiaConfezione = @CodTipologia ");
            dt = new DataTable();
            db.ExecuteRead(dt, sb.ToString(), dpr);

            if (dt.Rows.Count > 0)
            {
                return true;
            }


            return false;
        }
       
        #endregion Private Method
    }
}
