/*
 * Card engine for the numbering of bank batches (distinte). The item name given to the constructor
 * fixes which batch type (effects, payments, collections or advances) this instance handles. That
 * type is stamped on the entity in PrepareUpdate. A new card defaults to the current financial
 * year. Opening one for editing records whether the numbering is already in use. Inserting a
 * numbering that already exists for the same year, type and class adds an error.
 */
using System;
using System.Data;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Servizi
{
    public class NumerazioneDistinteEngine : CardEngineBase 
    {
        #region Constructors

        private const string CLASSE_DEFAULT = "0";
        /// <summary>
        /// Set only in the constructor and applied to the entity in PrepareUpdate.
        /// </summary>
        private TipologiaDocumento mTipoDocumento;
        protected NumerazioneDistinteEngine(string item)
            : base(item)
        {

            // The item name must match one of the four cases exactly. For any other name,
            // mTipoDocumento keeps the enum's default value.
            switch (item)
            {
                
                case "NumerazioneDistinteEffetti":
                    this.mTipoDocumento = TipologiaDocumento.DistintaEffetti;
                    break;
                case "NumerazioneDistintePagamenti":
                    this.mTipoDocumento = TipologiaDocumento.DistintaPagamenti;
                    break;
                case "NumerazioneDistinteIncassi":
                    this.mTipoDocumento = TipologiaDocumento.DistintaIncassi;
                    break;
                case "NumerazioneDistinteAnticipi":
                    this.mTipoDocumento = TipologiaDocumento.DistintaAnticipi;
                    break;

                default:
                    break;
            }
        
        
        }
        #endregion Constructors

        #region Properties
        protected NumerazioneDistinteEntity Entity
        {
            get { return (NumerazioneDistinteEntity)this.mBusinessEntity; }
        }
        #endregion Properties

        #region Read

        protected override AbstractCardEntity Read()
        {
            
            base.Read();

            //Default su attuale
            Esercizio exerciseInfo = AlbeTorCommon.GetEsercizio(AlbeTor);
            this.Entity.CodiceEsercizio = exerciseInfo.CodiceEsercizio;

            return Entity;
        }

        protected override AbstractCardEntity Read(Object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);

			// As in the other numbering engines, the usage check is skipped when the card is only
			// being browsed.
			if (!onlyBrowsing)
			{
			    ControlliNumerazioniDataLayer a = this.CreateDataLayer<ControlliNumerazioniDataLayer>("ControlliNumerazioniDataLayer");		 
                Entity.NumerazioneDistintaUtilizzata = a.NumerazioneDistintaUtilizzata(this.Entity.TipoDocumento,
                                                                                        this.Entity.CodiceEsercizio,
                                                                                        this.Entity.ClasseNumerazione);		 		 
			}
            return Entity;
        }

        #endregion Read

        #region CheckUpdate

        protected override void CheckUpdate(MessageList messageList)
        {
            base.CheckUpdate(messageList);
            if (this.Entity.EntityState == CardEntityState.Added)
            {
                this.OkInsert(messageList);
            }

        }

        #endregion CheckUpdate

        #region PrepareUpdate

        /// <summary>
        /// The type comes from the engine instance, so the entity's own TipoDocumento is
        /// overwritten with it before every save.
        /// </summary>
        protected override void PrepareUpdate()
        {
            base.PrepareUpdate();

            this.Entity.TipoDocumento = mTipoDocumento;
        }

        /// <summary>
        /// Calls the COGNumerazioniDistinte_AllowInsert stored procedure with year, type and class.
        /// Any returned row counts as a duplicate and adds an error. The method returns true only
        /// when the message list holds no messages at all, including messages added earlier by the
        /// base check.
        /// </summary>
        private Boolean OkInsert(MessageList messageList)
        {
            DataDB db = DataDBFactory.DBCreate();
            DataTable dt = new DataTable();
            DataParameters param = new DataParameters();

            param.Add(new DataParameter("@CodEsercizio", DataType.Int, Entity.CodiceEsercizio));
            param.Add(new DataParameter("@TipoDocumento", DataType.Int, Entity.TipoDocumento));
            param.Add(new DataParameter("@ClasseNumerazione", DataType.String, Entity.ClasseNumerazione));
            db.ExecuteStoredProc(dt, "COGNumerazioniDistinte_AllowInsert", param);

            if (dt.Rows.Count > 0)
            {
                messageList.Add(new MessageItem("La Numerazione Distinte per questo esercizio è già presente",
                                              -1, MessageType.Error));
            }

            return messageList.IsEmpty;
        }
        #endregion PrepareUpdate


    }
}
