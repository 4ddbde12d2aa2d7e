/*
 * Manages the modal list of shipping services attached to a customer address. When a row in
 * RigheServizi changes, an unnumbered row gets the next progressive number and the owning customer
 * and address keys. A change of the service field reloads the row's description and grouping flag
 * from the server, through the command created in OnInit. Ok sends the entity to the server and
 * returns it as the result, and Cancel returns null.
 */
using Pellarex.Anagrafiche;
using System.Linq;
using Pellarex.Trasporti;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Pellarex.Anagrafiche
{
    /// <summary>
    /// ServiziSpedizioneIndirizzoCliente Manager
    /// </summary>
    public class ServiziSpedizioneIndirizzoClienteManager: UIManagerBase
    {        
        #region Command

        /// <summary>
        /// Created in OnInit; both the service lookup and the Ok action go through it.
        /// </summary>
        private ModalCommand mServerCommand;

        #endregion        

        /// <summary>
        /// ServiziSpedizioneIndirizzoClienteEntity
        /// </summary>
        public ServiziSpedizioneIndirizzoClienteEntity Entity 
        { 
            get { return (ServiziSpedizioneIndirizzoClienteEntity)mEntity; }
        }
        #region OnInit

        public override void OnInit()
        {
            base.OnInit();

            this.mServerCommand = this.CreateCommand<ModalCommand>();                        
        }

        #endregion

        #region OnDataSlaveChanged

        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);

            if (e.DataSlave == "RigheServizi")
            {
                RigaServiziSpedizioneIndirizzoCliente riga = (RigaServiziSpedizioneIndirizzoCliente)e.CurrentItem;

                // IdRiga 0 marks a row not yet numbered; rows that already have an id keep it.
                if (riga != null && riga.IdRiga == 0)
                {
                    if (this.Entity.RigheServizi.Count > 0)
                    {
                        // The next id is the highest existing one plus 1, so rows 1, 2 and 5 give
                        // 6, and NrRiga copies that id.
                        riga.IdRiga = this.Entity.RigheServizi.Max(p => p.IdRiga) + 1;
                        riga.NrRiga = riga.IdRiga;
                        riga.IdAnagrafica = this.Entity.IdAnagrafica;
                        riga.IdIndirizzo = this.Entity.IdIndirizzo;
                    }
                    else
                    {
                        // With an empty list, numbering starts at 1.
                        riga.IdRiga = 1;
                        riga.NrRiga = 1;
                        riga.IdAnagrafica = this.Entity.IdAnagrafica;
                        riga.IdIndirizzo = this.Entity.IdIndirizzo;
                    }
                }
                if (e.Property == "IdServizio")
                {
                    // A blank service code, or one the server reports as not valid, clears the
                    // description and sets Accorpabile to false.
                    if (!string.IsNullOrWhiteSpace(riga.CodServizio))
                    {
                        ServiziSpedizione servizio = AlbeTorTrasporti.GetServiziSpedizione(this.mServerCommand.AlbeTor, riga.CodServizio);

                        if (servizio.IsValid)
                        {
                            riga.Descrizione = servizio.Descrizione;
                            riga.Accorpabile = servizio.Accorpabile;
                        }
                        else
                        {
                            riga.Descrizione = string.Empty;
                            riga.Accorpabile = false;
                        }
                    }
                    else
                    {
                        riga.Descrizione = string.Empty;
                        riga.Accorpabile = false;
                    }
                }
            }
        }

        #endregion
        
        #region OnAction

        protected override void OnAction(string action)
        {
            base.OnAction(action);

            switch (action)
            {
                case "Ok":                    
                    // The server's return value is ignored, and the entity itself becomes the
                    // result.
                    this.mServerCommand.ExecuteAction("Ok", this.Entity);
                    this.Entity.Result = this.Entity;
                    break;
                case "Cancel":                    
                    this.Entity.Result = null;
                    break;
            }
        }

        #endregion        
    }
}
