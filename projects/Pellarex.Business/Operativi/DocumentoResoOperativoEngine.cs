/*
 * Card engine for a goods-return (ritiro) document that presets a new document on every read and
 * renews its numbering when it is first saved. Read runs the base read and then
 * ImpostaDocumentoInNuovo, which sets all four dates to the application date, copies currency and
 * validity settings from the company parameters and applies the numbering found for the family,
 * date and return number. For an added entity, Update first calls UpdateRiferimenti, which gets
 * the next number through the numbering data layer on the same db, and only then runs the base
 * update.
 */
using Pellarex.Acquisti;
using Pellarex.Anagrafiche;
using Pellarex.CRM;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Interfaces;
using Pellarex.EstroAF.Engines;
using Pellarex.Magazzino;
using Pellarex.Servizi;
using Pellarex.Tabelle;
using Pellarex.Trasporti;
using Pellarex.Common;
using System.Data;
using System;
using Pellarex.Vendite;
using Pellarex.Enum;
using AlbeTorCommon = Pellarex.Common.AlbeTorCommon;

namespace Pellarex.Operativi
{
    /// <summary> Motore del documento operativo reso</summary>
    public class DocumentoResoOperativoEngine : CardEngineBase
    {
        /// <summary> Costruttore classe engine</summary>
        /// <param name="itemName">Nome elemento che gestisce l'engine</param>
        protected DocumentoResoOperativoEngine(string itemName) : base(itemName)
        {
        }

        /// <summary> entità</summary>
        protected DocumentoResoOperativoEntity Entity
        {
            // A direct cast, so a business entity of another type throws instead of giving null.
            get { return (DocumentoResoOperativoEntity)mBusinessEntity; }
        }

        #region Lettura
        protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
        {
            // Reading from an existing entity does not reapply the new-document defaults, unlike
            // Read.
            mBusinessEntity = base.ReadFromEntity(entity);
        
            return mBusinessEntity;
        }
        /// <summary> Legge l'entità</summary>
        protected override AbstractCardEntity Read()
        {
            base.Read();
            // Defaults are applied after the base read, so they overwrite what it loaded.
            ImpostaDocumentoInNuovo(true);

            return mBusinessEntity;
        }
        #endregion

        #region Scrittura

        /// <summary> Update</summary>
        protected override void Update(DataDB db)
        {
            // Only a newly added document gets its numbering refreshed, before the base update so
            // the update sees it.
            if (Entity.EntityState == CardEntityState.Added)
            {
                UpdateRiferimenti(db);
                base.Update(db);
            }
            else
            {
                base.Update(db);
            }
        }

        #endregion Scrittura

        #region Impostazioni di default
        /// <summary>Impostazioni di default per inserimento</summary>
        /// <param name="applicaDefault"> Indica se deve essere ripristinato il default</param>
        protected virtual void ImpostaDocumentoInNuovo(bool applicaDefault)
        {

            // The application date, not the system clock, is used for registration, insertion and
            // both pickup dates.
            DateTime dataApplicazione = UserContext.Current.DataApplicazione;
            Entity.DataRegistrazione = dataApplicazione;
            Entity.DataInserimento = dataApplicazione;
            Entity.DataRitiro = dataApplicazione;
            Entity.DataRitiroEntroIl = dataApplicazione;

            ParametriAzienda parametriAzienda = AlbeTorCommon.GetParametriAzienda(AlbeTor);

            Entity.AbilitaGestioneDateValidita = parametriAzienda.AbilitaGestioneDateValidita;

            Entity.Divisa = parametriAzienda.DivisaBase;

            // The numbering depends on family, registration date and return number, so it is read
            // after the registration date is set.
            NumerazioneDocumento numerazioneDocumento = GetNumerazioneDocumento();
            Entity.SetNumerazioneDocumento(numerazioneDocumento, true, true);
        }

        protected virtual NumerazioneDocumento GetNumerazioneDocumento()
        {
            // A new data layer is created on each call.
            NumerazioneRitiriDataLayer numerazioneRitiriDataLayer = CreateDataLayer<NumerazioneRitiriDataLayer>("NumerazioneRitiriDataLayer");
            return numerazioneRitiriDataLayer.GetNumerazioneDocumento(Entity.FamigliaDocumento, Entity.DataRegistrazione, Entity.NumeroRitiroMerci);
        }

        protected virtual NumerazioneDocumento SetProssimoNumero(DataDB db)
        {
            NumerazioneRitiriDataLayer numerazioneRitiriDataLayer = CreateDataLayer<NumerazioneRitiriDataLayer>("NumerazioneRitiriDataLayer");
            // Unlike GetNumerazioneDocumento, this works inside the passed db used by Update.
            return numerazioneRitiriDataLayer.SetProssimoNumero(db, Entity.FamigliaDocumento, Entity.DataRegistrazione, Entity.NumeroRitiroMerci);
        }

        protected virtual void UpdateRiferimenti(DataDB db)
        {
            // Aggiorno i riferimenti numerazione e prox numero
            if (!string.IsNullOrWhiteSpace(Entity.NumeroRitiroMerci))
            {
                var numerazioneDocumento = SetProssimoNumero(db);
                Entity.SetNumerazioneDocumento(numerazioneDocumento, true, true);
            }
        }
        #endregion 
    }





}
