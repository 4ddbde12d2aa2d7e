/*
 * Serial-number parameter card. It reuses the shared lot/serial engine and adds only a check of
 * whether any article refers to this numbering class. The base Read calls that check when a stored
 * card is loaded. Its result sets ClasseNumerazioneUtilizzata.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using System;
using System.Data;

namespace Pellarex.Anagrafiche
{
    public class ParametriMatricoleEngine : ParametriLottiMatricoleBaseEngine
    {
        protected ParametriMatricoleEngine(string item) : base(item) { }

        /// <summary>
        /// Hides the base Entity with the serial-specific type; both casts read the same
        /// mBusinessEntity.
        /// </summary>
        protected new ParametriMatricoleEntity Entity { get { return (ParametriMatricoleEntity)mBusinessEntity; } }

        protected override AbstractCardEntity Read()
        {
            return base.Read();
        }

        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            return base.Read(pkValue, onlyBrowsing);
        }

        protected override void CheckUpdate(MessageList messageList)
        {
            base.CheckUpdate(messageList);
        }

        protected override void PrepareUpdate()
        {
            base.PrepareUpdate();
        }

        protected override void Update(DataDB db)
        {
            base.Update(db);
        }

        /// <summary>
        /// The base hook does nothing; the key is bound as a string, so pkValue must not be null.
        /// </summary>
        protected override void LeggiClasseNumerazioneUtilizzata(object pkValue)
        {
            base.LeggiClasseNumerazioneUtilizzata(pkValue);

            DataDB db = DataDBFactory.DBCreate();
            DataParameters par = new DataParameters();
            DataTable dt = new DataTable();
            par.Add(new DataParameter("@Pk", DataType.String, pkValue.ToString()));
            // Same test as for lots but on the serial-number class column: one matching article
            // marks the class as used.
            db.ExecuteRead(dt, "SELECT TOP 1 CodArt FROM MAGAnagraficaArticoli AA WHERE AA.CodClasseNumerazioneMatricole = @Pk", par);
            Entity.ClasseNumerazioneUtilizzata = dt.Rows.Count > 0;
        }

    }
}
