/*
 * Holds the numbering and validation shared by distinte of incassi, pagamenti and effetti. A new
 * distinta takes the application date, its financial year and the company settings, and a
 * provisional number when automatic numbering is on. An existing one also records the year of its
 * date. Checks before saving fill in or require the number for inserts and add warnings, and
 * saving books the next progressive before the base save. The final number is then passed on
 * through the data bag.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System.Data;
using System.Text;

namespace Pellarex.Distinte
{
    public abstract class DistinteIncassiPagamentiEffettiEngine : ActiveCardEngineBase
    {
        #region Costruttori
        protected DistinteIncassiPagamentiEffettiEngine(string item) : base(item)
        { }

        protected DistinteIncassiPagamentiEffettiEntity Entity => mBusinessEntity as DistinteIncassiPagamentiEffettiEntity;
        #endregion

        #region Metodi
        #region Read
        protected override AbstractActiveCardEntity Read()
        {
            base.Read();

            Entity.DataDistinta = UserContext.Current.DataApplicazione;

            Entity.SetEsercizioDataDistinta(AlbeTorCommon.GetEsercizio(AlbeTor, Entity.DataDistinta));

            Entity.Impostazioni.SetParametriAzienda(AlbeTorCommon.GetParametriAziendaContabili(AlbeTor), Entity.TipoDocumento);

            // A number is proposed only when a default sezionale exists and a valid numbering is
            // found for the date. Otherwise NumeroDistinta stays unset until CheckUpdate.
            if (Entity.Impostazioni.NumerazioneAutomatica)
            {
                Entity.Classe = Entity.Impostazioni.SezionaleDefault;
                if (!string.IsNullOrWhiteSpace(Entity.Classe))
                {
                    NumerazioneDocumento nd = AlbeTorCommon.GetNumerazioneDocumento(AlbeTor, Entity.TipoDocumento, Entity.DataDistinta, TipoFamigliaDocumento.DistintaBase, TipoRegistro.Nessuno, Entity.Classe);
                    if (nd.IsValid)
                    {
                        Entity.NumeroDistinta = nd.NumeroCompleto;
                    }
                }
            }

            Entity.Proprieta = "DFPN";

            return mBusinessEntity;
        }

        protected override AbstractActiveCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);

            Entity.SetEsercizioDataDistinta(AlbeTorCommon.GetEsercizio(AlbeTor, Entity.DataDistinta));

            Entity.Impostazioni.SetParametriAzienda(AlbeTorCommon.GetParametriAziendaContabili(AlbeTor), Entity.TipoDocumento);

            // Update compares this stored year with the current date's year to decide whether to
            // renumber.
            Entity.OldAnnoDataDistinta = Entity.DataDistinta.Year;

            return Entity;
        }
        #endregion

        #region Update
        protected override void Update(DataDB db)
        {
            CardEntityState state = Entity.EntityState;

            // Books the next progressive on insert, or when an edit moved the date into another
            // year. The number is set before base.Update so the saved row carries it.
            if (state == CardEntityState.Added || state == CardEntityState.Modified)
            {
                // Aggiorno il progressivo della numerazione
                if (Entity.Impostazioni.NumerazioneAutomatica && (Entity.EntityState == CardEntityState.Added || (Entity.OldAnnoDataDistinta != 0 && Entity.DataDistinta.Year != Entity.OldAnnoDataDistinta)))
                {
                    NumerazioneDocumento nd = CreateDataLayer<NumerazioneDocumentoDataLayer>("NumerazioneDocumentoDataLayer").SetProssimoNumero(db, Entity.TipoDocumento, TipoFamigliaDocumento.DistintaBase, Entity.DataDistinta, TipoRegistro.Nessuno, Entity.Classe, Entity.NumeroDistinta);
                    Entity.NumeroDistinta = nd.NumeroCompleto;
                }
            }

            base.Update(db);
        }

        protected override void CheckUpdate(MessageList messageList)
        {
            base.CheckUpdate(messageList);

            if (Entity.EntityState == CardEntityState.Added)
            {
                // For inserts, a missing number is taken from the numbering when automatic
                // numbering is on, and causes an error otherwise.
                if (string.IsNullOrWhiteSpace(Entity.NumeroDistinta))
                {
                    if (Entity.Impostazioni.NumerazioneAutomatica)
                    {
                        NumerazioneDocumento nd = AlbeTorCommon.GetNumerazioneDocumento(AlbeTor, Entity.TipoDocumento, Entity.DataDistinta, TipoFamigliaDocumento.DistintaBase, TipoRegistro.Nessuno, Entity.Classe);
                        if (nd.IsValid)
                        {
                            Entity.NumeroDistinta = nd.NumeroCompleto;
                        }
                        else
                        {
                            messageList.Add(new MessageItem("Non è presente la numerazione per l'esercizio della data distinta"));
                        }
                    }
                    else
                    {
                        messageList.Add(new MessageItem("Impostare il numero della distinta"));
                    }
                }
                else
                {
                    // A number already used on another distinta only adds a warning, so the save
                    // can still go ahead.
                    DocumentoGenerico dg = AlbeTorCommon.GetDuplicatoDocumento(AlbeTor, Entity.TipoDocumento, Entity.IdDistinta, Entity.DataDistinta, TipoFamigliaDocumento.DistintaBase, Entity.Classe, Entity.NumeroDistinta);
                    if (dg.IsValid)
                    {
                        FormatInfo formatInfo = CurrentUserContext.Data(UserContext.Current);
                        messageList.Add(new MessageItem("Attenzione. Esiste già una distinta nr {0} alla data {1}", -1, MessageType.Warning, Entity.NumeroDistinta, dg.DataRegistrazione.ToString(formatInfo)));
                    }
                }
            }

            // The bank query runs for every type of document, but it leads to a warning only for
            // ricevute bancarie.
            if (VerificaPresenzaRigheSenzaBancaCliente() && Entity.TipoDocumento == TipologiaDocumento.RicevutaBancaria)
            {
                // Distinte created by contabilizzazione skip the warning when they come from an
                // incasso richiamo insoluto. All other cases get it.
                if (Entity.IsFromContabilizzazione)
                {
                    if (!Entity.IsIncassoRichiamoInsoluto)
                    {
                        messageList.Add(new MessageItem("Ci sono delle righe senza la banca del cliente. " +
                            "In questa condizione non sarà possibile procedere alla creazione del file RIBA. " +
                            "Si consiglia di correggere le righe prima della presentazione della distinta. Dopo la presentazione la distinta non sarà più modificabile e la banca andrà inserita nel DOCUMENTO CHE HA GENERATO LA SCADENZA", -1, MessageType.Warning));
                    }
                }
                else
                {
                    messageList.Add(new MessageItem("Ci sono delle righe senza la banca del cliente. " +
                        "In questa condizione non sarà possibile procedere alla creazione del file RIBA. " +
                        "Si consiglia di correggere le righe prima della presentazione della distinta. Dopo la presentazione la distinta non sarà più modificabile e la banca andrà inserita nel DOCUMENTO CHE HA GENERATO LA SCADENZA", -1, MessageType.Warning));
                }
            }
        }

        protected override void UpdateDataBag(DataBag dataBag)
        {
            base.UpdateDataBag(dataBag);

            dataBag.Add("NumeroDistinta", Entity.NumeroDistinta);
        }
        #endregion		
		#endregion

        #region Metodi di supporto
        /// <summary>
        /// Returns true when any non-deleted slave row has a null or zero client bank. TOP 1 is
        /// enough because only the existence of such a row matters.
        /// </summary>
        protected bool VerificaPresenzaRigheSenzaBancaCliente()
        {
            DataParameters dataParameters = new DataParameters();
            dataParameters.Add(new DataParameter("@Deleted", DataType.Int, TempTableColumnState.Deleted));
            
            StringBuilder commandBuilder = new StringBuilder();
            commandBuilder.Append("SELECT TOP 1 IdBancaCliente ");
            commandBuilder.AppendFormat("FROM {0} ", Entity.RigheScadenzeMS.Slave.TableName);
            commandBuilder.Append("WHERE IsNull(IdBancaCliente, 0) = 0 AND TempTableColumnState <> @Deleted");
            DataDB db = DataDBFactory.DBCreate();
            DataTable dt = new DataTable();
            db.ExecuteRead(dt, commandBuilder.ToString(), dataParameters);

            return dt.Rows.Count != 0;
        }
        #endregion
    }
}
