using System;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System.Data;
using Pellarex.Servizi;
using Pellarex.Enum;

namespace Pellarex.Servizi
{
	/// <summary>Engine della Card _Anagrafica schemi Importazione_.</summary>
	public class SchemiImportazioneBaseEngine : CardEngineBase
	{
        #region Costruttori

        /// <summary>
        /// Il costruttore privato forza l'utilizzo della Factory<br />
        /// V. <see cref="EngineBase.CreateInstance{TEngine}(string, object[])"/>
        /// </summary>
        /// <param name="item">Istanza della ICardEngine da costruire.</param>
        protected SchemiImportazioneBaseEngine(string item)
            : base(item)
        {
        }

        #endregion

        #region Proprietà

        /// <summary>
        /// Returns null rather than throwing if the card holds another entity type.
        /// </summary>
        protected SchemiImportazioneBaseEntity Entity
        {
            get { return mBusinessEntity as SchemiImportazioneBaseEntity; }
        }

        #endregion

        #region Operazioni su database

        /// <summary>
        /// New schemas default to fixed-length fields.
        /// </summary>
        protected override AbstractCardEntity Read()
        {
            base.Read();
            Entity.LunghezzaFissa = true;
            return Entity;
        }

        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            return base.Read(pkValue, onlyBrowsing);
        }

        /// <summary>
        /// This runs after base.Update on the same DataDB, so the rows have already been written.
        /// Resetting them here overrides the saved lengths. Deletes are skipped.
        /// </summary>
        protected override void Update(DataDB db)
        {
            base.Update(db);
            //In inserimento o aggiornamento, se lo schema non è a lunghezza fissa, azzero la lunghezza delle righe
            if (Entity.EntityState == CardEntityState.Added || Entity.EntityState == CardEntityState.Modified)
            {
                if (Entity.LunghezzaFissa == false)
                {
                    // Every row of the schema, matched by CodSchema, gets Lunghezza 0. This
                    // applies to rows not shown on the card too.
                    DataParameters dpControllo = new DataParameters();
                    dpControllo.Add(new DataParameter("@CodSchema", DataType.String, Entity.CodiceSchema));
                    System.Text.StringBuilder sb = new System.Text.StringBuilder();
                    sb.Append("UPDATE STDSchemiImportazioneFileRighe ");
                    sb.Append("SET Lunghezza = 0 ");
                    sb.Append("WHERE CodSchema = @CodSchema ");
                    db.ExecuteCommand(sb.ToString(), dpControllo);
                 
                }
            }
        }

        #endregion
    }
}
