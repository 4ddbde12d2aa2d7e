/*
 * Loads a customer, supplier, agent or lead record, looks its VAT number up through
 * AlbeTorCommon.GetAnagraficaDigitalHub and sets the returned values beside the current ones in
 * the modal entity. On the SaveAnagrafica action it writes those new values to the database. Read
 * must run first, because it fills the Entity that every other method uses. The current values go
 * in the *Old properties and the looked-up values in the plain ones. AggiornaAnagrafica picks the
 * table from TipoAnagrafica, and AggiornaDatiStoricizzazione may then store the *Old snapshot as a
 * dated history row.
 */
using System;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Common
{
    public class AggiornaAnagraficaDigitalHubEngine : ModalEngineBase
    {
        protected AggiornaAnagraficaDigitalHubEngine(string itemName) : base(itemName) { }               
        /// <summary>
        /// Typed view of mEntity, which only base.Read assigns; the as cast gives null if mEntity
        /// holds another entity type, so every use depends on Read having run.
        /// </summary>
        protected AggiornaAnagraficaDigitalHubEntity Entity { get { return (mEntity as AggiornaAnagraficaDigitalHubEntity); } }
        protected override AbstractModalEntity Read(GenericParamEntity param)
        {           
            // base.Read creates the entity, and it must be stored in mEntity before any Entity
            // access, since Entity only casts mEntity.
            mEntity = base.Read(param);
            if (param != null)
            {
                AggiornaAnagraficaDigitalHubParamEntity dati = param as AggiornaAnagraficaDigitalHubParamEntity;
                // A non-zero IdAnagrafica means an existing record, so its stored values are
                // loaded into the *Old properties. TipoAnagrafica, which later chooses the UPDATE
                // table, is copied only in this branch. With zero, the caller's own *Old values
                // are used instead.
                if(dati.IdAnagrafica != 0)
                {
                    Entity.IdAnagrafica = dati.IdAnagrafica;
                    Entity.TipoAnagrafica = dati.TipoAnagrafica;
                    // Each case calls the AlbeTorCommon loader for its type with the same id and
                    // maps Citta to LocalitaOld and EmailPec to PecOld; a type not listed leaves
                    // the *Old properties as base.Read left them.
                    switch (Entity.TipoAnagrafica)
                    {
                        case TipoAnagrafica.Cliente:
                            AnagraficaCliente anagraficaCliente = AlbeTorCommon.GetAnagraficaCliente(AlbeTor, dati.IdAnagrafica);
                            Entity.RagioneSocialeOld = anagraficaCliente.RagioneSociale;
                            Entity.PartitaIvaOld = anagraficaCliente.PartitaIva;
                            Entity.CodiceFiscaleOld = anagraficaCliente.CodiceFiscale;
                            Entity.IndirizzoOld = anagraficaCliente.Indirizzo;
                            Entity.CapOld = anagraficaCliente.Cap;
                            Entity.LocalitaOld = anagraficaCliente.Citta;
                            Entity.ProvinciaOld = anagraficaCliente.Provincia;
                            Entity.PecOld = anagraficaCliente.EmailPec;
                            break;
                        case TipoAnagrafica.Fornitore:
                            AnagraficaFornitore anagraficaFornitore = AlbeTorCommon.GetAnagraficaFornitore(AlbeTor, dati.IdAnagrafica);
                            Entity.RagioneSocialeOld = anagraficaFornitore.RagioneSociale;
                            Entity.PartitaIvaOld = anagraficaFornitore.PartitaIva;
                            Entity.CodiceFiscaleOld = anagraficaFornitore.CodiceFiscale;
                            Entity.IndirizzoOld = anagraficaFornitore.Indirizzo;
                            Entity.CapOld = anagraficaFornitore.Cap;
                            Entity.LocalitaOld = anagraficaFornitore.Citta;
                            Entity.ProvinciaOld = anagraficaFornitore.Provincia;
                            Entity.PecOld = anagraficaFornitore.EmailPec;
                            break;
                        case TipoAnagrafica.Agente:
                            AnagraficaAgente anagraficaAgente = AlbeTorCommon.GetAnagraficaAgente(AlbeTor, dati.IdAnagrafica);
                            Entity.RagioneSocialeOld = anagraficaAgente.RagioneSociale;
                            Entity.PartitaIvaOld = anagraficaAgente.PartitaIva;
                            Entity.CodiceFiscaleOld = anagraficaAgente.CodiceFiscale;
                            Entity.IndirizzoOld = anagraficaAgente.Indirizzo;
                            Entity.CapOld = anagraficaAgente.Cap;
                            Entity.LocalitaOld = anagraficaAgente.Citta;
                            Entity.ProvinciaOld = anagraficaAgente.Provincia;
                            Entity.PecOld = anagraficaAgente.EmailPec;
                            break;
                        case TipoAnagrafica.Lead:
                            AnagraficaLeads anagraficaLeads = AlbeTorCommon.GetAnagraficaLeads(AlbeTor, dati.IdAnagrafica);
                            Entity.RagioneSocialeOld = anagraficaLeads.RagioneSociale;
                            Entity.PartitaIvaOld = anagraficaLeads.PartitaIva;
                            Entity.CodiceFiscaleOld = anagraficaLeads.CodiceFiscale;
                            Entity.IndirizzoOld = anagraficaLeads.Indirizzo;
                            Entity.CapOld = anagraficaLeads.Cap;
                            Entity.LocalitaOld = anagraficaLeads.Citta;
                            Entity.ProvinciaOld = anagraficaLeads.Provincia;
                            break;

                    }
                }
                else
                {
                    Entity.RagioneSocialeOld = dati.RagioneSocialeOld;
                    Entity.PartitaIvaOld = dati.PartitaIvaOld;
                    Entity.CodiceFiscaleOld = dati.CodiceFiscaleOld;
                    Entity.IndirizzoOld = dati.IndirizzoOld;
                    Entity.CapOld = dati.CapOld;
                    Entity.LocalitaOld = dati.LocalitaOld;
                    Entity.ProvinciaOld = dati.ProvinciaOld;
                    Entity.PecOld = dati.PecOld;
                }

                // The lookup key is PartitaIvaOld, whichever branch filled it, so the service is
                // queried with the VAT number on file or the one supplied by the caller.
                RicercaPartitaIvaDH result = AlbeTorCommon.GetAnagraficaDigitalHub(AlbeTor, Entity.PartitaIvaOld);
                if (result.Success)
                {
                    // On success the service values go to the plain properties, each through
                    // ToMaxLen with its own limit: 80 for RagioneSociale, 11 for PartitaIva, 16
                    // for CodiceFiscale, 3 for Provincia and so on. StatoAttivita is copied
                    // without a limit.
                    Entity.RagioneSociale = result.RagioneSociale.ToMaxLen(80);
                    Entity.PartitaIva = result.PartitaIVA.ToMaxLen(11);
                    Entity.CodiceFiscale = result.CodiceFiscale.ToMaxLen(16);
                    Entity.Indirizzo = result.Indirizzo.ToMaxLen(60);
                    Entity.Cap = result.Cap.ToMaxLen(10);
                    Entity.Localita = result.Localita.ToMaxLen(60);
                    Entity.Provincia = result.Provincia.ToMaxLen(3);
                    Entity.Pec = result.Pec.ToMaxLen(60);
                    Entity.StatoAttivita = result.StatoAttivita;

                    Entity.Success = true;
                }
                else
                {
                    // On failure the service message is shown, and the plain properties keep
                    // whatever base.Read gave them.
                    Entity.Messaggio = result.Messaggio;
                    Entity.Success = false;
                }
            }
            else
            {
                // With no parameters there is nothing to look up, so the entity comes back with
                // Success false and a message asking for a VAT number.
                Entity.Messaggio = "Attenzione: Non è stata inserita alcuna Partita Iva.";
                Entity.Success = false;
            }

            return Entity;
        }


        /// <summary>
        /// Only SaveAnagrafica does extra work here; every action name, that one included, then
        /// goes to base.Action, whose result is returned.
        /// </summary>
        protected override ResultEntity Action(string actionName)
        {
            if (actionName == "SaveAnagrafica")
            {
                AggiornaAnagrafica();
            }
            return base.Action(actionName);
        }

        /// <summary>
        /// Writes the Entity's plain, looked-up values over the record IdAnagrafica, so Read must
        /// already have filled them and TipoAnagrafica.
        /// </summary>
        private void AggiornaAnagrafica()
        {
            DataParameters datiDestinazione = new DataParameters();
            datiDestinazione.Add(new DataParameter("@RagioneSociale", DataType.String, Entity.RagioneSociale));
            datiDestinazione.Add(new DataParameter("@IdAnagrafica", DataType.Int, Entity.IdAnagrafica));
            datiDestinazione.Add(new DataParameter("@PartitaIva", DataType.String, Entity.PartitaIva));
            datiDestinazione.Add(new DataParameter("@CodiceFiscale", DataType.String, Entity.CodiceFiscale));
            datiDestinazione.Add(new DataParameter("@Indirizzo", DataType.String, Entity.Indirizzo));
            // The entity's Localita is bound to the @Citta parameter to match the Citta column.
            datiDestinazione.Add(new DataParameter("@Citta", DataType.String, Entity.Localita));
            datiDestinazione.Add(new DataParameter("@Provincia", DataType.String, Entity.Provincia));
            datiDestinazione.Add(new DataParameter("@Cap", DataType.String, Entity.Cap));
            string queryUpdateAnagrafica = "";
            // Leads live in CRMAnagrafiche and get the PEC in the same statement; every other type
            // updates STDAnagrafiche without it.
            if (Entity.TipoAnagrafica == TipoAnagrafica.Lead)
            {
                datiDestinazione.Add(new DataParameter("@EmailPec", DataType.String, Entity.Pec));
                queryUpdateAnagrafica = @"UPDATE CRMAnagrafiche SET RagioneSociale = @RagioneSociale,  
                            PartitaIva = @PartitaIva, CodiceFiscale = @CodiceFiscale, Indirizzo = @Indirizzo, 
                            Citta = @Citta, Provincia = @Provincia, Cap = @Cap, E_MailPec = @EmailPec  
                            WHERE IdAnagrafica =  @IdAnagrafica";
            }
            else
            {
                queryUpdateAnagrafica = @"UPDATE STDAnagrafiche SET RagioneSociale = @RagioneSociale,  
                            PartitaIva = @PartitaIva, CodiceFiscale = @CodiceFiscale, Indirizzo = @Indirizzo, 
                            Citta = @Citta, Provincia = @Provincia, Cap = @Cap  
                            WHERE IdAnagrafica =  @IdAnagrafica";
            }
            DataDB db = DataDBFactory.DBCreate();
            db.ExecuteCommand(queryUpdateAnagrafica, datiDestinazione);

            // Only customers and suppliers get the PEC written to STDAnagrafiche, in a second
            // statement with a fresh parameter set; an agent's PEC is not written.
            if (Entity.TipoAnagrafica == TipoAnagrafica.Cliente || Entity.TipoAnagrafica == TipoAnagrafica.Fornitore)
            {
                datiDestinazione = new DataParameters();
                datiDestinazione.Add(new DataParameter("@IdAnagrafica", DataType.Int, Entity.IdAnagrafica));
                datiDestinazione.Add(new DataParameter("@EmailPec", DataType.String, Entity.Pec));
                queryUpdateAnagrafica = "UPDATE STDAnagrafiche SET E_MailPec = @EmailPec WHERE IdAnagrafica = @IdAnagrafica";
                db.ExecuteCommand(queryUpdateAnagrafica, datiDestinazione);

            }

            // A history row is considered only when the licence module is enabled, the record is a
            // customer or supplier and CheckCampoCambiato reports a change. This runs after the
            // UPDATE, but the row stores the *Old values captured by Read.
            if (LicenseHelper.IsEnabled(ModuliGestionali.ModuloStoricizzazioneAnagrafiche))
            {
                if(Entity.TipoAnagrafica == TipoAnagrafica.Cliente || Entity.TipoAnagrafica == TipoAnagrafica.Fornitore)
                {
                    if (Entity.CheckCampoCambiato())
                    {
                        AggiornaDatiStoricizzazione();
                    }
                }             

            }

        }

        /// <summary>
        /// Keeps at most one history row per record and application date
        /// (UserContext.Current.DataApplicazione). If one already exists nothing is written, so a
        /// second save on the same date keeps the first snapshot.
        /// </summary>
        private void AggiornaDatiStoricizzazione()
        {
            DataDB dataDB = DataDBFactory.DBCreate();
            System.Data.DataTable datiStoricizzazione = new System.Data.DataTable();
            DataParameters datiStoricizzazioneSql = new DataParameters();
            datiStoricizzazioneSql.Add(new DataParameter("@IdAnagrafica", DataType.Int, Entity.IdAnagrafica));
            datiStoricizzazioneSql.Add(new DataParameter("@DataApplicazione", DataType.Date, UserContext.Current.DataApplicazione));
            string sqlCountStorico = @"SELECT IdAnagrafica FROM STDAnagraficheStorico 
                                WHERE IdAnagrafica = @IdAnagrafica AND DataAnagrafica = @DataApplicazione";

            dataDB.ExecuteRead(datiStoricizzazione, sqlCountStorico, datiStoricizzazioneSql);
            if (datiStoricizzazione.Rows.Count > 0)
            {
                return;
            }
            else
            {
                // The next IdRiga is one above the highest stored for the record: with rows 1, 2
                // and 3 the new row gets 4, and with none it gets 1.
                sqlCountStorico = @"SELECT * FROM STDAnagraficheStorico WHERE IdAnagrafica = @IdAnagrafica ORDER BY IDRiga DESC";
                dataDB.ExecuteRead(datiStoricizzazione, sqlCountStorico, datiStoricizzazioneSql);
                int maxRiga = 0;
                if (datiStoricizzazione.Rows.Count > 0)
                {
                    maxRiga = (int)DataTableHelper.GetField<int>(datiStoricizzazione.Rows[0], "IdRiga");
                }
                maxRiga++;
                // The @IdAnagrafica and @DataApplicazione parameters from the lookups are reused
                // by the INSERT, which adds the pre-save *Old values as the history row.
                datiStoricizzazioneSql.Add(new DataParameter("@MaxIdRiga", DataType.Int, maxRiga));
                datiStoricizzazioneSql.Add(new DataParameter("@RagioneSociale", DataType.String, Entity.RagioneSocialeOld));
                datiStoricizzazioneSql.Add(new DataParameter("@PartitaIva", DataType.String, Entity.PartitaIvaOld));
                datiStoricizzazioneSql.Add(new DataParameter("@CodiceFiscale", DataType.String, Entity.CodiceFiscaleOld));
                datiStoricizzazioneSql.Add(new DataParameter("@Indirizzo", DataType.String, Entity.IndirizzoOld));
                datiStoricizzazioneSql.Add(new DataParameter("@Citta", DataType.String, Entity.LocalitaOld));
                datiStoricizzazioneSql.Add(new DataParameter("@Provincia", DataType.String, Entity.ProvinciaOld));
                datiStoricizzazioneSql.Add(new DataParameter("@Cap", DataType.String, Entity.CapOld));

                string sqlInsertStorico = @"INSERT INTO STDAnagraficheStorico(IdAnagrafica, DataAnagrafica, IdRiga, RagioneSociale, PartitaIva, CodiceFiscale, Indirizzo, Citta, Provincia, Cap)
                      VALUES (@IdAnagrafica, @DataApplicazione, @MaxIdRiga, @RagioneSociale, @PartitaIva, @CodiceFiscale, @Indirizzo, @Citta, @Provincia, @Cap)";

                dataDB.ExecuteCommand(sqlInsertStorico, datiStoricizzazioneSql);
            }


        }



    
    }

}
