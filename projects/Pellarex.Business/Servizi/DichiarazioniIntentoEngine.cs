/*
 * Card engine for declarations of intent (dichiarazioni d'intento). New, copied and template cards
 * get their year and dates from the user's application date. Every read path also copies the
 * company's validity-date setting onto the entity. On save, a new declaration receives the next
 * protocol number for its year and registry type, and a blank declaration number is filled with
 * that protocol. Both numbers are then put in the data bag. Before saving, overlapping import
 * declarations and a missing revenue agency protocol for suppliers raise warnings only, so the
 * save is not blocked.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Common;

namespace Pellarex.Servizi
{
    public class DichiarazioniIntentoEngine : CardEngineBase
    {
        #region Constructors
        protected DichiarazioniIntentoEngine(string item)
            : base(item) { }
        #endregion Constructors

        #region Properties
        protected DichiarazioniIntentoEntity Entity
        {
            get { return (DichiarazioniIntentoEntity)this.mBusinessEntity; }
        }
        #endregion Properties

        #region Read
        protected override AbstractCardEntity Read()
        {
            base.Read();
            // Every date on a new card takes the application date, not the system clock. The year
            // is the year of that same date.
            DateTime applicationExDate = UserContext.Current.DataApplicazione;
            this.Entity.Anno = (short)applicationExDate.Year;
            this.Entity.ArticoloIva = "Operazione non imponibile ai sensi degli art. 8, 8-bis e 9 DPR 633 del 26/10/72 e successive modifiche";
            this.Entity.DataRegistrazione = applicationExDate;
            this.Entity.DataDichiarazione = applicationExDate;

            ImpostaParametri();
            Entity.GeneraDescrizioneXML();

            return this.Entity;
        } 
        /// <summary>
        /// Existing declarations recompute the validity-date flag and the XML description on load,
        /// so both reflect the current parameters.
        /// </summary>
        protected override Pellarex.EstroAF.AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);
            ImpostaParametri();
            Entity.GeneraDescrizioneXML();
            return Entity;
        }

        /// <summary>
        /// A copy gets the current year and dates, including the validity start. The plafond amount
        /// and the remaining amount are set to zero, so the copy does not inherit the source
        /// totals.
        /// </summary>
        protected override AbstractCardEntity ReadFromEntity(Pellarex.EstroAF.AbstractCardEntity entity)
        {

            base.ReadFromEntity(entity);

            DateTime applicationExDate = UserContext.Current.DataApplicazione;
            this.Entity.Anno = (short)applicationExDate.Year;
            this.Entity.DataRegistrazione = applicationExDate;
            this.Entity.DataDichiarazione = applicationExDate;
            this.Entity.DataInizioValidita = applicationExDate;
            this.Entity.ImportoPlafond = 0;
            this.Entity.ImportoResiduo = 0;
            this.ImpostaParametri();

            return this.Entity;
        }

        /// <summary>
        /// Same resets as a copy, except that DataInizioValidita is left as the template supplied
        /// it.
        /// </summary>
        protected override AbstractCardEntity ReadFromTemplate(string templateName)
        {

            base.ReadFromTemplate(templateName);
            DateTime applicationExDate = UserContext.Current.DataApplicazione;
            this.Entity.Anno = (short)applicationExDate.Year;
            this.Entity.DataRegistrazione = applicationExDate;
            this.Entity.DataDichiarazione = applicationExDate;
            this.Entity.ImportoPlafond = 0;
            this.Entity.ImportoResiduo = 0;
            this.ImpostaParametri();

            return this.Entity;
        }

        #endregion Read

        #region Update
        /// <summary>
        /// The protocol is assigned before base.Update runs, so the entity already carries its
        /// protocol and declaration number at that point.
        /// </summary>
        protected override void Update(DataDB db)
        {
            AssegnaProtocolloDichiarazione(db);
            base.Update(db);
        }
        #endregion Update

        #region UpdateDataBag
        /// <summary>
        /// Exposes the two numbers assigned during Update, so they can be read once the save has
        /// completed.
        /// </summary>
        protected override void UpdateDataBag(DataBag dataBag)
        {
            base.UpdateDataBag(dataBag);
            dataBag.Add("Protocollo", Entity.Protocollo);
            dataBag.Add("NumeroDichiarazione", Entity.NumeroDichiarazione);
        }

        #endregion UpdateDataBag

        #region CheckUpdate      
        protected override void CheckUpdate(MessageList messageList)
        {
            base.CheckUpdate(messageList);
            if (Entity.TipoDichiarazione == Pellarex.Enum.TipoDichiarazioneIntento.Importazione)
            {
                // Passes the declaration's own IdDichiarazione together with the registry entry
                // and the validity period. A valid result produces a warning, not an error.
                DichiarazioneIntento dichiarazioneIntento = AlbeTorCommon.GetDichiarazioneIntento(AlbeTor, Entity.TipoAnagrafica, Entity.IdAnagrafica, Entity.DataInizioValidita, Entity.DataFineValidita,Entity.IdDichiarazione);
                if (dichiarazioneIntento.IsValid)
                {
                    messageList.Add(new MessageItem("Esiste già una dichiarazione di intento per la stessa anagrafica nello periodo selezionato", -1, MessageType.Warning));
                }
            }
            if (string.IsNullOrWhiteSpace(Entity.ProtocolloAgenziaEntrate) && Entity.TipoAnagrafica==Pellarex.Enum.TipoAnagrafica.Fornitore)
            {
                messageList.Add(new MessageItem("Il campo Protocollo Ricevuta Agenzia Entrate non è stato compilato. Si tratta di un dato obbligatorio in fase di generazione del file xml.", -1, MessageType.Warning));
            }
        }
        #endregion CheckUpdate

        #region Methods
        /// <summary>
        /// New declarations get MAX(Protocollo)+1 within the same year and registry type. ISNULL
        /// makes the first one in a group 1, and an existing maximum of 7 gives 8. The query uses
        /// the db passed in by Update.
        /// </summary>
        private void AssegnaProtocolloDichiarazione(DataDB db)
        {
            if (Entity.EntityState == CardEntityState.Added)
            {
                System.Text.StringBuilder sql = new System.Text.StringBuilder();
                DataParameters param = new DataParameters();
                param.Add(new DataParameter("@Anno", DataType.Int, Entity.Anno));
                param.Add(new DataParameter("@TipoAnagrafica", DataType.Int, Entity.TipoAnagrafica));
                sql.Append("SELECT Protocollo = Isnull(Max(Protocollo),0) FROM STDDichiarazioniIntento WHERE Anno = @Anno AND TipoAnagrafica = @TipoAnagrafica");
                Entity.Protocollo = db.ExecuteScalar<int>(sql.ToString(), param) + 1;
            }
            //se non inserisco il n° della dichiarazione lo imposto uguale al protocollo
            if (string.IsNullOrWhiteSpace(Entity.NumeroDichiarazione))
            {
                Entity.NumeroDichiarazione = Entity.Protocollo.ToString();
            }
        }

        private void ImpostaParametri()
        {
            ParametriAziendaMagazzino parametri = AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor);
            Entity.AbilitaGestioneDateValidita = parametri.AbilitaGestioneDateValidita;
        }
        #endregion Methods
    }
}
