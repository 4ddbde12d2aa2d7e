/*
 * Drives the carrier category card. It binds lookup views for associated carriers and cost
 * categories, keeps the mail and FTP sending channels for exports and for borderaux mutually
 * exclusive, and fills descriptive columns in the detail grids when a code changes. OnInit must
 * run first, because it creates the card command whose AlbeTor the row lookups use. After a load
 * and after every channel flag change, AbilitaMailFTP recomputes from the entity's four flags
 * which control groups are editable.
 */
using System;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Trasporti;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Trasporti
{
    /// <summary>
    /// Categorie Vettori Manager
    /// </summary>
    public class CategorieVettoriManager : UIManagerBase
    {

        /// <summary>
        /// ServerCommand
        /// </summary>
        private CardCommand mServerCommand;

        /// <summary>
        /// Controllo VettoriAssociati_RagioneSociale.
        /// </summary>
        /// <remarks>Oggetto rappresentativo del campo gestionale VettoriAssociati_RagioneSociale.<remarks>
        public CodeControlDescriptor VettoriAssociati_RagioneSociale { get; protected set; }

        /// <summary>
        /// Controllo Mail.
        /// </summary>
        /// <remarks>Oggetto rappresentativo del campo gestionale Mail.<remarks>
        public ControlDescriptor Mail { get; protected set; }

        /// <summary>
        /// Controllo FTP.
        /// </summary>
        /// <remarks>Oggetto rappresentativo del campo gestionale FTP.<remarks>
        public ControlDescriptor FTP { get; protected set; }

        /// <summary>
        /// Controllo BorderauxMail.
        /// </summary>
        /// <remarks>Oggetto rappresentativo del campo gestionale BorderauxMail.<remarks>
        public ControlDescriptor BorderauxMail { get; protected set; }

        /// <summary>
        /// Controllo BorderauxFTP.
        /// </summary>
        /// <remarks>Oggetto rappresentativo del campo gestionale BorderauxFTP.<remarks>
        public ControlDescriptor BorderauxFTP { get; protected set; }

        /// <summary>
        /// Controllo NomeDLL.
        /// </summary>
        /// <remarks>Oggetto rappresentativo del campo gestionale NomeDLL.<remarks>
        public ControlDescriptor NomeDLL { get; protected set; }

        /// <summary>
        /// Has no documentation comment like its neighbours; AbilitaMailFTP unlocks it together
        /// with NomeDLL on every recompute.
        /// </summary>
        public ControlDescriptor NomeDllRitiri { get; protected set; }

        /// <summary>
        /// Controllo StoreProcedureLetturaDati.
        /// </summary>
        /// <remarks>Oggetto rappresentativo del campo gestionale StoreProcedureLetturaDati.<remarks>
        public ControlDescriptor StoreProcedureLetturaDati { get; protected set; }

        /// <summary>
        /// Paired with StoreProcedureLetturaDati and, like it, always left editable by
        /// AbilitaMailFTP.
        /// </summary>
        public ControlDescriptor StoreProcedureLetturaDatiRitiri { get; protected set; }

        /// <summary>
        /// Controllo DatiAgente.
        /// </summary>
        /// <remarks>Oggetto rappresentativo del campo gestionale DatiAgente.<remarks>
        public ControlDescriptor DatiAgente { get; protected set; }

        /// <summary>
        /// Controllo DirDestinazioneRepository.
        /// </summary>
        /// <remarks>Oggetto rappresentativo del campo gestionale DirDestinazioneRepository.<remarks>
        public ControlDescriptor DirDestinazioneRepository { get; protected set; }

        /// <summary>
        /// Controllo CostiTrasporto_CodCatCosto.
        /// </summary>
        /// <remarks>Oggetto rappresentativo del campo gestionale CodCatCosto.<remarks>
        public CodeControlDescriptor CostiTrasporto_CodCatCosto { get; protected set; }

        #region Properties

        /// <summary>
        /// Entity
        /// </summary>
        public CategorieVettoriEntity Entity
        {
            // Uses an as-cast, so it yields null rather than throwing when the loaded entity is
            // not a CategorieVettoriEntity.
            get { return mEntity as CategorieVettoriEntity; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Costruttore di default.
        /// </summary>
        public CategorieVettoriManager()
        {


        }

        #endregion

        /// <summary>
        /// Restituisce il serveraction command corrente
        /// </summary>
        public ServerCommandBase GetServerCommand()
        {
            // Null until OnInit has created the command.
            return mServerCommand;
        }

        /// <summary>
        /// Restituisce il client command corrente
        /// </summary>
        public ClientCommand GetClientCommand()
        {
            // Exposes the inherited ClientCommand to callers outside the class hierarchy.
            return ClientCommand;
        }

        /// <summary>
        /// Restituisce l'entità corrente
        /// </summary>
        public AbstractUpdatableEntity GetEntity()
        {
            // Returns the typed Entity as the base updatable type, so it is null under the same
            // condition as Entity.
            return Entity;
        }

        /// <summary>
        /// Restituisce la lista di formattazione corrente
        /// </summary>
        public FormatInfoList GetFormatInfoList()
        {
            return FormatInfoList;
        }

        /// <summary>
        /// Descrizione.
        /// </summary>
        public override void OnInit()
        {
            base.OnInit();
            // The command must exist before any row edit, because OnDataSlaveChanged passes its
            // AlbeTor to the carrier and service lookups.
            mServerCommand = CreateCommand<CardCommand>();

            // Points each code control at the view its lookup browser reads: carrier master data
            // for associated carriers, and transport cost categories for the cost grid.
            VettoriAssociati_RagioneSociale.ViewName = "AnagraficaVettori";
            CostiTrasporto_CodCatCosto.ViewName = "CategorieCostiTrasporto";
        }


        /// <summary>
        /// Restricts a lookup browser to rows whose Anno equals the year of the user's application
        /// date; for example, only year N rows appear when the application date falls in year N.
        /// </summary>
        private void RigheDepositi_Bollettario_BrowserFilter(BrowserFilterArg filters)
        {
            filters.Filters.Add(new DataParameter("Anno", "Anno", null, DataType.Int, Operator.Equal, UserContext.Current.DataApplicazione.Year));
        }
        /// <summary>
        /// Descrizione.
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // Sets the editable state of the mail and FTP groups from the flags of the record just
            // loaded.
            AbilitaMailFTP();
        }

        /// <summary>
        /// Descrizione.
        /// </summary>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {

            base.OnDataChanged(e);
            // Only the four channel flags are handled. Switching one channel on switches its twin
            // off and blanks the twin's settings. Switching a channel off clears nothing, so this
            // handler can leave both off but never both on.
            switch (e.Property)
            {
                case "InvioTramiteFTP":
                    if (Entity.InvioTramiteFTP)
                    {
                        // Turning on FTP for exports disables mail and wipes the recipients, copy,
                        // subject and body.
                        Entity.InvioTramiteMail = false;
                        Entity.MailTo = string.Empty;
                        Entity.MailCC = string.Empty;
                        Entity.OggettoMail = string.Empty;
                        Entity.MessaggioMail = string.Empty;
                    }

                    // Runs whether the flag went on or off, so the FTP group is locked again when
                    // FTP is unchecked.
                    AbilitaMailFTP();
                    break;
                case "InvioTramiteMail":
                    if (Entity.InvioTramiteMail)
                    {
                        // Mirrors the FTP case: turning mail on clears the FTP address, the
                        // credentials and both destination folders, including the Ritiri one.
                        Entity.InvioTramiteFTP = false;
                        Entity.FTPUrl = string.Empty;
                        Entity.FTPUserName = string.Empty;
                        Entity.FTPPassword = string.Empty;
                        Entity.FTPDIRDestinazione = string.Empty;
                        Entity.FTPDIRDestinazioneRitiri = string.Empty;
                    }

                    AbilitaMailFTP();
                    break;
                case "BorderauxInvioTramiteFTP":
                    if (Entity.BorderauxInvioTramiteFTP)
                    {
                        // Applies the same exclusivity to borderaux sending; the borderaux flags
                        // are independent of the export flags above.
                        Entity.BorderauxInvioTramiteMail = false;
                        Entity.BorderauxMailCC = string.Empty;
                        Entity.BorderauxMailTo = string.Empty;
                        Entity.BorderauxOggettoMail = string.Empty;
                        Entity.BorderauxMessaggioMail = string.Empty;
                    }

                    AbilitaMailFTP();
                    break;
                case "BorderauxInvioTramiteMail":
                    if (Entity.BorderauxInvioTramiteMail)
                    {
                        // Turning borderaux mail on clears the borderaux FTP settings; unlike the
                        // export case, there is no separate Ritiri folder to clear.
                        Entity.BorderauxInvioTramiteFTP = false;
                        Entity.BorderauxFTPUrl = string.Empty;
                        Entity.BorderauxFTPUserName = string.Empty;
                        Entity.BorderauxFTPPassword = string.Empty;
                        Entity.BorderauxFTPDIRDestinazione = string.Empty;
                    }

                    AbilitaMailFTP();
                    break;
                default: break;
            }

        }

        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);

            // Dispatches on the grid name; changes in any other grid fall through with nothing
            // done.
            switch (e.DataSlave)
            {
                case "VettoriAssociati":
                    {
                        VettoriAssociati_Riga vettore = e.CurrentItem as VettoriAssociati_Riga;
                        // Only a change of IdAnagrafica refreshes the names; edits to other
                        // columns of the row leave them as they are.
                        if (e.Property == "IdAnagrafica")
                        {
                            // Zero means no carrier is chosen, so both name fields are blanked
                            // without a lookup.
                            if (vettore.IdAnagrafica != 0)
                            {
                                // Reads the carrier record through the card command's AlbeTor.
                                // When the result is not valid, for example an id with no master
                                // record, both names are blanked rather than left over from the
                                // previous carrier.
                                AnagraficaVettore anagVettore = AlbeTorCommon.GetAnagraficaVettore(mServerCommand.AlbeTor, vettore.IdAnagrafica);
                                if (anagVettore.IsValid)
                                {
                                    vettore.RagioneSociale = anagVettore.RagioneSociale;
                                    vettore.RagioneSociale2 = anagVettore.RagioneSociale2;
                                }
                                else
                                {
                                    vettore.RagioneSociale = string.Empty;
                                    vettore.RagioneSociale2 = string.Empty;
                                }
                            }
                            else
                            {
                                vettore.RagioneSociale = string.Empty;
                                vettore.RagioneSociale2 = string.Empty;
                            }
                        }
                        break;
                    }
                case "ServiziSpedizioneAssociati":
                    {
                        ServiziSpedizioneCatVettori_Riga serv = (ServiziSpedizioneCatVettori_Riga)e.CurrentItem;
                        // The trigger is the IdServizio column, but the lookup key is the row's
                        // CodServizio; a blank or whitespace code blanks the description.
                        if (e.Property == "IdServizio")
                        {
                            if (!string.IsNullOrWhiteSpace(serv.CodServizio))
                            {
                                // An invalid result, such as an unknown code, also leaves the
                                // description empty.
                                ServiziSpedizione s = AlbeTorTrasporti.GetServiziSpedizione(mServerCommand.AlbeTor, serv.CodServizio);
                                if (s.IsValid)
                                {
                                    serv.Descrizione = s.Descrizione;
                                }
                                else
                                {
                                    serv.Descrizione = string.Empty;
                                }
                            }
                            else
                            {

                                serv.Descrizione = string.Empty;
                            }
                        }
                        break;
                    }
                case "CategorieCostiTrasportiAss":
                    {
                        CategorieCostiTrasporto_Riga costi = (CategorieCostiTrasporto_Riga)e.CurrentItem;

                        if (e.Property == "Provincia")
                        {
                            // Normalises the province code to upper case, so for example mi
                            // becomes MI.
                            costi.Provincia = costi.Provincia.ToUpper();
                        }
                        break;
                    }
            }

        }


        #region Event Handlers
        /// <summary>
        /// Rebuilds editability from the entity. The DLL, stored procedure, agent and repository
        /// controls are always unlocked, and each of the four channel groups is editable only while
        /// its flag is true. Example: with InvioTramiteMail true and InvioTramiteFTP false, Mail is
        /// editable and FTP is read-only; with both borderaux flags false, both borderaux groups
        /// are read-only. The method is virtual, so a derived manager can replace the rule.
        /// </summary>
        protected virtual void AbilitaMailFTP()
        {
            NomeDLL.IsReadOnly = false;
            NomeDllRitiri.IsReadOnly = false;
            StoreProcedureLetturaDati.IsReadOnly = false;
            StoreProcedureLetturaDatiRitiri.IsReadOnly = false;
            DatiAgente.IsReadOnly = false;
            DirDestinazioneRepository.IsReadOnly = false;

            if (Entity.InvioTramiteMail)
            {
                Mail.IsReadOnly = false;
            }
            else
            {
                Mail.IsReadOnly = true;
            }

            if (Entity.InvioTramiteFTP)
            {
                FTP.IsReadOnly = false;
            }
            else
            {
                FTP.IsReadOnly = true;
            }

            if (Entity.BorderauxInvioTramiteMail)
            {
                BorderauxMail.IsReadOnly = false;
            }
            else
            {
                BorderauxMail.IsReadOnly = true;
            }

            if (Entity.BorderauxInvioTramiteFTP)
            {
                BorderauxFTP.IsReadOnly = false;
            }
            else
            {
                BorderauxFTP.IsReadOnly = true;
            }
        }

        #endregion

    }
}
