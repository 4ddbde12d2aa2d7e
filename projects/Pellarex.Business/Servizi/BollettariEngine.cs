/*
 * Card engine for receipt books (bollettari). Each book is identified by document type, year and
 * code. On insert it rejects a book whose type, year and code already exist. When an existing book
 * is opened for editing, it records whether that book has already been used. When a new card is
 * built from a template or a copy, the year and the last date and number are cleared. On every
 * path it restricts the document type to the licensed Sales or Purchases module.
 */
using System;
using System.Data;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Servizi
{
    public class BollettariEngine : CardEngineBase
    {
        #region Constructors
        protected BollettariEngine(string item)
			: base(item) { }
        #endregion Constructors

        #region Properties
        protected BollettariEntity Entity
        {
            get { return (BollettariEntity)this.mBusinessEntity; }
        }
        #endregion Properties

        #region CheckUpdate
        protected override void CheckUpdate(MessageList messageList)
        {
            base.CheckUpdate(messageList);
            //controllo duplicazione
            if (this.Entity.EntityState == CardEntityState.Added)
	        {
                CheckDuplicazione(messageList);
	        }

        }
        #endregion CheckUpdate

        #region Read

        /// <summary>
        /// Used when a new, empty card is created. Its only added step is forcing the document type
        /// to match the licensed modules.
        /// </summary>
        protected override AbstractCardEntity Read()
        {
            base.Read();

            this.ControlloAbilitazioneModuli();
            
            return this.Entity;
        }

        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);
            // The used-book check runs only when the card is opened for editing. Browsing skips
            // the extra database query.
            if (!onlyBrowsing)
	        {
                ControlliNumerazioniDataLayer d = this.CreateDataLayer<ControlliNumerazioniDataLayer>("ControlliNumerazioniDataLayer");		 
                this.Entity.BollettarioUtilizzato = d.BollettarioUtilizzato(this.Entity.TipoBollettario, this.Entity.Anno, this.Entity.Bollettario);		 		 
	        }

            return this.Entity;
        }

        /// <summary>
        /// A card built from a template starts as a fresh book. Year, last date and last number are
        /// reset, and the book is marked as not used.
        /// </summary>
        protected override AbstractCardEntity ReadFromTemplate(string templateName)
        {
            base.ReadFromTemplate(templateName);

            this.SvuotaCampi();
            this.Entity.BollettarioUtilizzato = false;

            return this.Entity;
        }

        protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
        {
            base.ReadFromEntity(entity);

            this.SvuotaCampi();
            this.Entity.BollettarioUtilizzato = false;

            return this.Entity;
        }
        #endregion Read

        #region Methods

        /// <summary>
        /// Counts the existing STDBollettari rows with the same type, year and code. Any count
        /// above zero adds an error, and that error blocks the save. The document type enum is
        /// passed as its integer value and compared with the Vendite column.
        /// </summary>
        private void CheckDuplicazione(MessageList messageList)
        {
            DataDB db = DataDBFactory.DBCreate();
            DataParameters param = new DataParameters();
            param.Add(new DataParameter("@tipoBollettario", DataType.Int, (int)this.Entity.TipoBollettario));
            param.Add(new DataParameter("@anno", DataType.Int, this.Entity.Anno));
            param.Add(new DataParameter("@codBollettario", DataType.String, this.Entity.Bollettario));

            string sql = "select count(IdBollettario) from STDBollettari";
            sql += " where Vendite = @tipoBollettario and Anno = @anno";
            sql += " and CodBollettario = @codBollettario";

            int count = (int)db.ExecuteScalar(sql, param);
            if (count > 0)
            {
                //gia' inserito
                messageList.Add(new MessageItem("Record già inserito", -1, MessageType.Error));
            }
            
        }
        
        /// <summary>
        /// Zeroes the year and the last number, and sets the last date to the DB helper's null-date
        /// value. It also re-applies the license rule to the type copied from the source card.
        /// </summary>
        private void SvuotaCampi()
        {
            this.ControlloAbilitazioneModuli();

            this.Entity.Anno = (short)0;
            this.Entity.UltimaData = DBHelper.NullDateValue;
            this.Entity.UltimoNumero = 0;
        }

        /// <summary>
        /// The two checks run in sequence, so the second one wins. For example, if neither module
        /// is licensed, the type is first set to Acquisti and then overwritten to Vendite. If both
        /// are licensed, the type is left as it was.
        /// </summary>
        private void ControlloAbilitazioneModuli()
        {
            if (!LicenseHelper.IsEnabled(ModuliGestionali.Vendite))
            {
                this.Entity.TipoBollettario = TipoBollettario.Acquisti;
            }

            if (!LicenseHelper.IsEnabled(ModuliGestionali.Acquisti))
            {
                this.Entity.TipoBollettario = TipoBollettario.Vendite;
            }
        }
        #endregion Methods
    }
}
