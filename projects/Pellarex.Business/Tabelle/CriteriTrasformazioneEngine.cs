/*
 * Card engine for transformation criteria between document types. On every read path except a new
 * card, it resolves the origin and destination property descriptors after the base load, because
 * these depend on the document types and codes just read. Before saving, CheckUpdate adds warnings
 * for a duplicate default criterion and for a Commessa-to-RapportoIntervento criterion that has no
 * rows. After saving, Update runs one of two stored procedures, chosen by the family of the origin
 * document type.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Common;
using Pellarex.Enum;
using System;
using System.Data;
using System.Linq;
using System.Text;

namespace Pellarex.Tabelle
{
    public class CriteriTrasformazioneEngine : CardEngineBase
    {
		#region Constructor

		protected CriteriTrasformazioneEngine(string item)
            : base(item)
        {
        }

		#endregion Constructor

		#region Private Properties

		/// <summary>
		/// Entita'
		/// </summary>
		protected CriteriTrasformazioneEntity Entity
        {
            get { return (CriteriTrasformazioneEntity)mBusinessEntity; }
        }

		#endregion Private Properties

		#region Protected Method

		/// <summary>
		/// Only the new-card path sets WarningBloccanti to true; the other read paths leave it as
		/// the base sets it.
		/// </summary>
		protected override AbstractCardEntity Read()
        {
            base.Read();
            Entity.WarningBloccanti = true;
            return Entity;
        }

        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);
            LeggiProprieta();
            return Entity;
        }

        protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
        {
            base.ReadFromEntity(entity);
            LeggiProprieta();
            return Entity;
        }

        protected override AbstractCardEntity ReadFromTemplate(string templateName)
        {
            base.ReadFromTemplate(templateName);
            LeggiProprieta();
            return Entity;
        }

        protected override void CheckUpdate(MessageList messageList)
        {
            base.CheckUpdate(messageList);
            StringBuilder sb = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();
            DataParameters dpr = new DataParameters();
            DataTable dt = new DataTable();

            // The default check runs only when this criterion is flagged as default. It looks for
            // another default row with the same origin type, destination type and destination
            // property. IdParametri <> excludes the record being saved, so saving an existing
            // default again does not trigger it. The outcome is a warning, not a blocking error.
            if (Entity.CriterioDefault)
            {

                sb.Clear();
                sb.Append("SELECT IdParametri FROM STDCriteriTrasformazioneTeste ");
                sb.Append("WHERE TipoDocumentoOrigine = @TipoDocumentoOrigine AND TipoDocumentoDestinazione = @TipoDocumentoDestinazione ");
                sb.Append("AND ProprietaDestinazione = @ProprietaDestinazione ");
                sb.Append("AND CriterioDefault = @CriterioDefault And IdParametri <> @IdParametri");

                dpr = new DataParameters();
                dpr.Add(new DataParameter("@TipoDocumentoOrigine", DataType.Int, Entity.TipoDocumentoOrigine));
                dpr.Add(new DataParameter("@TipoDocumentoDestinazione", DataType.Int, Entity.TipoDocumentoDestinazione));
                dpr.Add(new DataParameter("@ProprietaDestinazione", DataType.String, Entity.ProprietaDestinazione));
                dpr.Add(new DataParameter("@CriterioDefault", DataType.Boolean, true));
                dpr.Add(new DataParameter("@IdParametri", DataType.Int, Entity.IdParametri));

                dt = new DataTable();
                db.ExecuteRead(dt, sb.ToString(), dpr);

                if (dt.Rows.Count > 0)
                {
                    messageList.Add(new MessageItem("Esiste già un Criterio di trasformazione di default per la tipologia inserita", -1, MessageType.Warning));
                }

            }

            // For Commessa to RapportoIntervento only, a criterion with zero rows in
            // RigheTrasformazione gets a warning. Other type pairs may be saved with no rows.
            if (Entity.TipoDocumentoOrigine == TipologiaDocumento.Commessa && (Entity.TipoDocumentoDestinazione == TipologiaDocumento.RapportoIntervento))
            {
                if (Entity.RigheTrasformazione.Count == 0)
                {
                    messageList.Add(new MessageItem("Non è possibile creare un Criterio di trasformazione senza criteri rottura.", -1, MessageType.Warning));
                }
            }



        }

        /// <summary>
        /// The base save runs first on the same DataDB, then a parameterless stored procedure.
        /// STDATTCampiNCP runs when TipoFamiglia of the origin type is CicloAttivo, and
        /// STDPASCampiNCP runs for any other family.
        /// </summary>
        protected override void Update(DataDB db)
        {
            base.Update(db);

            if(UtilityGestionale.TipoFamiglia(Entity.TipoDocumentoOrigine) == TipoFamigliaDocumento.CicloAttivo)
            {
                DataParameters dpr = new DataParameters();
                db.ExecuteStoredProc("STDATTCampiNCP", dpr);
            }
            else
            {
                DataParameters dpr = new DataParameters();
                db.ExecuteStoredProc("STDPASCampiNCP", dpr);
            }
        }


		#endregion Protected Method

		#region Private Method

        /// <summary>
        /// Appends one RigaTrasformazione for each STDCampiTrasformazione row with IsDefault true,
        /// copying the id, table, field and description and marking the row as default. A row is
        /// added to the list before its fields are set, which works because the list holds the same
        /// object. The direct casts require non-null columns; a DBNull would throw
        /// InvalidCastException.
        /// </summary>
        private void LeggiCriteriDefault()
        {
            DataDB dbx = DataDBFactory.DBCreate();
            int contatore = 1;

            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT IdTrasformazione, NomeTabella, NomeCampo, DescrizioneCampo FROM STDCampiTrasformazione ");
            sb.Append("WHERE IsDefault = @IsDefault");

            DataParameters dpr = new DataParameters();
            dpr.Add(new DataParameter("@IsDefault", DataType.Boolean, true));

            DataTable dt = new DataTable();
            dbx.ExecuteRead(dt, sb.ToString(), dpr);

            if (dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    RigaTrasformazione rigaTrasformazione = new RigaTrasformazione();
                    Entity.RigheTrasformazione.Add(rigaTrasformazione);
                    rigaTrasformazione.IdTrasformazione = (int)dr["IdTrasformazione"];
                    rigaTrasformazione.NomeTabella = (string)dr["NomeTabella"];
                    rigaTrasformazione.NomeCampo = (string)dr["NomeCampo"];
                    rigaTrasformazione.DescrizioneCampo = (string)dr["DescrizioneCampo"];
                    rigaTrasformazione.IsDefault = true;
                    contatore ++;

                }
            }

        }

        /// <summary>
        /// Resolves each side only when its code is non-blank; otherwise the entity's descriptor is
        /// left untouched. The family passed to the lookup is TipoFamiglia of the document type,
        /// except that RapportoIntervento is always looked up as CicloAttivo. Example: a
        /// destination of RapportoIntervento uses CicloAttivo whatever TipoFamiglia would return
        /// for it.
        /// </summary>
        private void LeggiProprieta()
        {
            if (!string.IsNullOrWhiteSpace(Entity.ProprietaOrigine))
            {
                ProprietaDocumentoOperativo proprieta = null;
                if (Entity.TipoDocumentoOrigine == TipologiaDocumento.RapportoIntervento)
                {
                    proprieta = AlbeTorCommon.GetProprietaDocumentoOperativo(AlbeTor, TipoFamigliaDocumento.CicloAttivo, Entity.ProprietaOrigine);
                }
                else
                {
                    proprieta = AlbeTorCommon.GetProprietaDocumentoOperativo(AlbeTor, UtilityGestionale.TipoFamiglia(Entity.TipoDocumentoOrigine), Entity.ProprietaOrigine);
                }
                Entity.SetProprietaDocumentoOrigine(proprieta);
            }
            if (!string.IsNullOrWhiteSpace(Entity.ProprietaDestinazione))
            {
                ProprietaDocumentoOperativo proprieta = null;
                if (Entity.TipoDocumentoDestinazione == TipologiaDocumento.RapportoIntervento)
                {
                    proprieta = AlbeTorCommon.GetProprietaDocumentoOperativo(AlbeTor, TipoFamigliaDocumento.CicloAttivo, Entity.ProprietaDestinazione);
                }
                else
                {
                    proprieta = AlbeTorCommon.GetProprietaDocumentoOperativo(AlbeTor, UtilityGestionale.TipoFamiglia(Entity.TipoDocumentoDestinazione), Entity.ProprietaDestinazione);
                }

               
                Entity.SetProprietaDocumentoDestinazione(proprieta);
            }
        }


        #endregion Private Method
    }
}
