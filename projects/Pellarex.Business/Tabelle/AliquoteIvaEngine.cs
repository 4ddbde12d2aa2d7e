/*
 * Card engine for VAT rate records. Both Read overloads add two company-level settings to the
 * entity, and CheckUpdate validates a save. Most checks only add warnings. CheckIdTilby, called at
 * the end of CheckUpdate, queries the database and adds the one error when another rate already
 * claims the same Tilby link or percentage.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using System;
using System.Data;
using System.Text;

namespace Pellarex.Tabelle
{
    public class AliquoteIvaEngine : CardEngineBase
    {
        #region Constructors

        protected AliquoteIvaEngine(String item)
            : base(item)
        {
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Direct cast, so it throws InvalidCastException if mBusinessEntity is of another type.
        /// </summary>
        protected AliquoteIvaEntity Entity
        {
            get { return (AliquoteIvaEntity)mBusinessEntity; }
        }

        #endregion Properties

        #region Methods

        #region AbstractCardEngine Overriding Methods

        /// <summary>
        /// Legge una nuova AliquoteIvaEntity (ripulita)
        /// </summary>
        protected override AbstractCardEntity Read()
        {
            base.Read();

            // Company parameters are read on every load, and the separate-activities and
            // validity-date flags overwrite whatever base.Read left in those properties.
            var p = AlbeTorCommon.GetParametriAzienda(this.AlbeTor);
            Entity.GestioneAttivitaSeparate = p.AttivitaSeparate;
            Entity.AbilitaGestioneDateValidita = p.AbilitaGestioneDateValidita;
            return Entity;
        }

        /// <summary>
        /// Legge una AliquoteIvaEntity specifica
        /// </summary>
        protected override AbstractCardEntity Read(Object pkValue, Boolean onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);

            // Copies the same settings as for a new entity, so a loaded rate shows the same
            // switches.
            var p = AlbeTorCommon.GetParametriAzienda(this.AlbeTor);
            Entity.GestioneAttivitaSeparate = p.AttivitaSeparate;
            Entity.AbilitaGestioneDateValidita = p.AbilitaGestioneDateValidita;
            return Entity;
        }

        /// <summary>
        /// Metodo che si occupa di eseguire delle logiche di controllo in fase di salvataggio di una AliquotaIvaEntity
        /// </summary>
        /// <param name="messageList"></param>
        protected override void CheckUpdate(MessageList messageList)
        {
            // Base checks run first, and the messages below are appended to the same list.
            base.CheckUpdate(messageList);

            //  Rendo visibili messaggi di errore quando l'utente sta INSERENDO o MODIFICANDO
            if (Entity.EntityState == CardEntityState.Added || Entity.EntityState == CardEntityState.Modified)
            {
                // A taxable code at 0.0 percent raises only a warning, and none when the global
                // margin scheme is set, since that scheme expects 0% as checked below.
                if (Entity.TipoIVA == TipoIva.Imponibile &&
                    Entity.PercentualeIva == 0.0M &&
                    Entity.IvaAlMargineGlobale == false)
                {
                    messageList.Add(
                        new MessageItem("Si sta inserendo un codice iva imponibile con aliquota a 0", -1,
                                        "CodiceIva", MessageType.Warning));
                }


                // The self-invoice code is looked up only when filled; an unknown code (IsValid
                // false) raises nothing, while a known one warns when its rate differs, e.g. 10
                // against 22.
                if (!string.IsNullOrWhiteSpace(Entity.CodiceIvaAutofattura))
                {
                    var codIvaAutofattura = AlbeTorCommon.GetAliquotaIva(this.AlbeTor, Entity.CodiceIvaAutofattura);
                    if (codIvaAutofattura.IsValid && codIvaAutofattura.Aliquota != Entity.PercentualeIva)
                    {
                        messageList.Add(
                            new MessageItem("Si sta inserendo un codice iva Autofattura con una percentuale Iva differente " +
                                            "da quella dell'aliquota che si sta salvando", -1,
                                            "CodiceIvaAutofattura", MessageType.Warning));
                    }
                }
            }

            //  Controllo se ho messo nell'aliquota IvaAlMargine, il GestioneGlobale = 1 si deve visualizzare un avviso, se il valore
            //  è diverso da 0 e anche se non è stata messa CodiceIvaScorporoBeniUsati
            if (Entity.IvaAlMargineGlobale)
            {
                if (Entity.PercentualeIva != 0)
                    messageList.Add(
                        new MessageItem("Per il corretto funzionamento dell'Iva Al Margine - Metodo Globale bisogna inserire un'aliquota con valore percentuale 0%", -1,
                                        MessageType.Warning));

                if (String.IsNullOrWhiteSpace(Entity.AliquotaScorporoBeniUsati))
                {
                    messageList.Add(
                        new MessageItem(
                            "Per il corretto funzionamento dell'Iva Al Margine - Metodo Globale bisogna inserire un'Aliquota di default per scorporo vendite beni usati",
                            -1, MessageType.Warning));
                }
            }

            CheckIdTilby(messageList);
        }

        #endregion AbstractCardEngine Overriding Methods

        #region Other

        /// <summary>
        /// Verifica che non ci sia su STDIva una o più aliquote con la stessa coppia IdTilby - CodIva
        /// </summary>
        /// <param name="messageList"></param>
        protected virtual void CheckIdTilby(MessageList messageList)
        {
            // Runs only for rates linked to Tilby, either flagged or with a non-zero IdTilby.
            if (Entity.FlagTilby || Entity.IdTilby != 0)
            {
                var db = DataDBFactory.DBCreate();

                var validationCommandText = new StringBuilder();
                var dt = new DataTable();
                var parameters = new DataParameters
                {
                    new DataParameter("CodiceIva", DataType.String, Entity.CodiceIva),
                    new DataParameter("IdTilby", DataType.Int, Entity.IdTilby),
                    new DataParameter("PercentualeIva", DataType.Int, Entity.PercentualeIva)
                };

                validationCommandText.Clear();
                validationCommandText.Append("SELECT * ");
                validationCommandText.Append("FROM STDIva I ");
                validationCommandText.Append("LEFT JOIN STDIvaTilby IT ");
                validationCommandText.Append("    ON I.IdTilby = IT.IdTilby ");
                // Matches other codes (CodIva differs) that have a Tilby id and either share this
                // IdTilby or have a non-zero rate whose linked STDIvaTilby value equals this
                // percentage; any match is reported as an error on IdTilby.
                validationCommandText.Append("WHERE I.CodIva <> @CodiceIva AND I.IdTilby <> 0 AND (I.IdTilby = @IdTilby OR (I.PercIva <> 0 AND IT.Value = @PercentualeIva)) ");
                db.ExecuteRead(dt, validationCommandText.ToString(), parameters);

                if (dt.Rows.Count > 0)
                {
                    messageList.Add(
                        new MessageItem("E' già presente una Aliquota Iva associata ad una aliquota Tilby con stessa percentuale.", -1,
                                        "IdTilby", MessageType.Error));
                }
            }
        }

        #endregion Other

        #endregion Methods
    }
}
