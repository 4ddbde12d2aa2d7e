/*
 * Prints a receipt on the cash register assigned to this workstation. On load, it takes the
 * receipt from ClientParam and finds the register row whose Workstation matches the local host
 * name. It copies that register's settings onto the entity, chooses a driver and opens the
 * connection. The driver's connection callback sets Entity.CassaConnessa, which gates both
 * actions. Ok builds register rows from the document rows, prints, records the print through a
 * server action and closes the register; Cancel only closes it. Errors go both to the result
 * messages and to Entity.RigheErrore.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;

using System.Net;
using System.IO.Ports;
using Pellarex.EstroAF.Core;
using System.Net.Sockets;
using System.Data;
using Pellarex.EstroAF.Factories;

using System.IO;
using System.Security.Permissions;

namespace Pellarex.Magazzino
{
    public class StampaScontrinoManager : UIManagerBase
    {

        /// <summary>
        /// Modal command used after a successful print to run the server action ScontrinoStampato.
        /// </summary>
        protected ModalCommand mServerCommand;
        /// <summary>
        /// Receipt received through ClientParam; every row, payment and VAT value sent to the
        /// register is read from it.
        /// </summary>
        protected ScontrinoEntity mScontrino;

        /// <summary>
        /// Driver opened in OnDataLoaded and closed by Cancel or by a successful Ok.
        /// </summary>
        protected IGestioneCasse mGestioneCassa;
        /// <summary>
        /// Register row for this workstation, or null when none matches; it is also handed to
        /// StampaScontrino.
        /// </summary>
        protected Cassa mCassa;

        /// <summary>
        /// Descrittore della classe di numerazione
        /// </summary>
        public CodeControlDescriptor ClasseNumerazione { get; protected set; }

        /// <summary>
        /// Descrittore del codice delle proprietà della causale del documento
        /// </summary>
        public CodeControlDescriptor ProprietaDocumento { get; protected set; }

        /// <summary>
        /// Controllo per la stampa del documento stesso
        /// </summary>
        public ControlDescriptor StampaDocumento { get; protected set; }

        /// <summary>
        /// Descrittore dello scontrino di cortesia
        /// </summary>
        public ControlDescriptor ScontrinoDiCortesia { get; protected set; }

        public StampaScontrinoEntity Entity
        {
            get { return (StampaScontrinoEntity)mEntity; }
        }

        public StampaScontrinoManager() : base() { }

        public override void OnInit()
        {
            mServerCommand = CreateCommand<ModalCommand>();
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            if (ClientParam != null)
            {
                mScontrino = ClientParam as ScontrinoEntity;
                Entity.IdDocumento = mScontrino.IdDocumento;
            }

            // Matches on the host name DNS resolves for "LocalHost"; if several rows name the same
            // workstation, the first one wins.
            mCassa = Entity.ParametriScontrini.RigheCassa.Where(a => a.Workstation == Dns.GetHostEntry("LocalHost").HostName).FirstOrDefault();

            if (mCassa != null)
            {
                Entity.ModelloCassa = mCassa.ModelloCassa;
                Entity.PortaCOMCassa = mCassa.PortaCOMCassa;
                Entity.VelocitaCOMCassa = mCassa.VelocitaCOMCassa;

                // Any returned (Reso) row makes the courtesy receipt read-only. Otherwise only the
                // Epson_TMU230 and Nessuno models make it read-only. Example: no returns on an
                // Epson_TMU230 gives read-only; no returns on another model leaves it editable.
                if (mScontrino.RigheDocumento.Where(a => a.Reso == true).Count() > 0)
                {
                    ScontrinoDiCortesia.IsReadOnly = true;
                }
                else
                {
                    ScontrinoDiCortesia.IsReadOnly = mCassa.ModelloCassa == ModelloCassa.Epson_TMU230 || mCassa.ModelloCassa == ModelloCassa.Nessuno;
                }
            }
            else
            {
                ScontrinoDiCortesia.IsReadOnly = true;
            }

            // Looks for the driver assembly in the Bin folder under the ExtensionPath application
            // setting.
            var PathGestioneCassa = Path.Combine(ConfigurationManager.AppSettings["ExtensionPath"], "Bin", "GestioneCassa.DLL");

            if (File.Exists(PathGestioneCassa))
            {
                // The object TypeHelper.Create returns for type name Pellarex.GestioneCassaCustom
                // is cast to IGestioneCasse, so that type must implement the interface or the cast
                // throws.
                mGestioneCassa = (IGestioneCasse)TypeHelper.Create(PathGestioneCassa, "Pellarex.GestioneCassaCustom");
            }
            else
            {
                mGestioneCassa = new GestioneCassaRCH();
            }

            // Attached before Open, so any connection notification Open raises reaches
            // PuntoVendita_Connessione.
            mGestioneCassa.Connessione += new StatoConnessione(PuntoVendita_Connessione);

            // With model Nessuno, the user is told the register is not connected and Open is
            // skipped, so the connection callback does not run from this load.
            if (Entity.ModelloCassa == ModelloCassa.Nessuno)
            {
                var TextItem = new TextItem("Cassa non connessa", -1);
                ClientCommand.ShowUserMessage(TextItem, UserMessageButton.OK);
                return;
            }
            

            var cassaDataParameters = new DataParameters();
            // Address and port are passed only when the register has a non-blank IP. Otherwise the
            // parameter set stays empty and the driver gets only the model, COM port and speed.
            if (mCassa != null && !String.IsNullOrWhiteSpace(mCassa.IndirizzoIP))
            {
                cassaDataParameters.Add(new DataParameter("@IndirizzoIP", DataType.String, mCassa.IndirizzoIP));
                cassaDataParameters.Add(new DataParameter("@Porta", DataType.String, mCassa.Porta));
            }

            string errorMessage = string.Empty;
            mGestioneCassa.Open(Entity.ModelloCassa, Entity.PortaCOMCassa, Entity.VelocitaCOMCassa, cassaDataParameters, out errorMessage);
            
        }


        protected override void OnAction(string action)
        {
            switch (action)
            {
                case "Ok":
                {
                        
                    var result = new ResultEntity();

                    // If the register is not connected, Ok still completes and returns an empty
                    // result with no messages.
                    if (Entity.CassaConnessa)
                    {
                        var paramTipoPagamento = new DataParameters();
                        // A split payment is sent only when a second payment type is set and its
                        // amount is positive. Example: second type set with amount 0 sends no
                        // payment parameters; with amount 15, all four are sent.
                        if (mScontrino.TipologiaPagamento2 != Enum.TipoPagamento.Nessuno && mScontrino.ImportoTipoPagamento2 > 0)
                        {
                            paramTipoPagamento.Add(new DataParameter("@TipoPagamento", DataType.Int, (int)mScontrino.TipologiaPagamento));
                            paramTipoPagamento.Add(new DataParameter("@TipoPagamento2", DataType.Int, (int)mScontrino.TipologiaPagamento2));
                            paramTipoPagamento.Add(new DataParameter("@ImportoPagamento", DataType.Decimal, mScontrino.ImportoTipoPagamento));
                            paramTipoPagamento.Add(new DataParameter("@ImportoPagamento2", DataType.Decimal, mScontrino.ImportoTipoPagamento2));
                        }
                        // The lottery code is added on its own, whenever it is not blank.
                        if (!String.IsNullOrWhiteSpace(mScontrino.CodiceLotteria))
                        {
                            paramTipoPagamento.Add(new DataParameter("@CodiceLotteria", DataType.String, mScontrino.CodiceLotteria));
                        }

                        String errorMessage = string.Empty;
                        // On a false return, the driver's errorMessage is recorded through
                        // ComponiMessaggioErrore; the article count is passed as text.
                        if (!mGestioneCassa.StampaScontrino(ComponiRigheScontrino(), mScontrino.TipologiaPagamento, mScontrino.ContanteVersatoVB, mScontrino.AbbuonoVB, mScontrino.CalcolaNumeroArticoli().ToString(), Entity.ScontrinoDiCortesia,
                            mCassa, mScontrino.ProgressivoScontrino, mScontrino.MatricolaRegistratore, mScontrino.DataScontrino, paramTipoPagamento, out errorMessage))
                        {
                            ComponiMessaggioErrore(result, errorMessage);
                        }
                        else
                        {
                            // The server's result replaces the empty one, so its messages come
                            // first and the success message is appended after them.
                            result = mServerCommand.ExecuteAction("ScontrinoStampato", (AbstractModalEntity)Entity);

                            result.MessageList.Add(new MessageItem("Scontrino Stampato con successo", -1, MessageType.Warning));

                            // A Close failure is appended to the same result, so a printed receipt
                            // can still return an error message.
                            if (!mGestioneCassa.Close(out errorMessage))
                            {
                                ComponiMessaggioErrore(result, errorMessage);
                            }
                        }
                    }
                    // Set on every Ok, whether printing succeeded, failed or was skipped.
                    Entity.Result = result;
                    break;
                }
                case "Cancel":
                {
                    // Closes only a connected register and discards any Close error text.
                    if (Entity.CassaConnessa)
                    {
                        string errorMessage = string.Empty;
                        mGestioneCassa.Close(out errorMessage);
                    }
                        break;
                }
                default:
                {
                    break;
                }
            }
        }


        /// <summary>
        /// Records each error twice: as an Error message on the result and as a new row in
        /// Entity.RigheErrore.
        /// </summary>
        private void ComponiMessaggioErrore(ResultEntity result, String messaggioErrore)
        {
            result.MessageList.Add(new MessageItem(messaggioErrore, -1, MessageType.Error));

            var rowErroreStampaScontrini = Entity.RigheErrore.CreateRow();
            rowErroreStampaScontrini.Messaggio = messaggioErrore;

            Entity.RigheErrore.Add(rowErroreStampaScontrini);
        }


        /// <summary>
        /// Converts each document row into a register row, copying codes, quantity, discounts,
        /// links, department and VAT rate. Unit price and discount amount are sent VAT-inclusive:
        /// when ValoreUnitarioIvato is true they are copied as-is, otherwise the row's VAT is
        /// added. Returned or voided rows get a negative final price. The method is virtual, so a
        /// subclass can replace the mapping.
        /// </summary>
        protected virtual List<RigaScontrinoPV> ComponiRigheScontrino()
        {
            var RigheScontrinoPV = new List<RigaScontrinoPV>();
            foreach (RigaDocumentoScontrino rigaDocumentoEDIPV in mScontrino.RigheDocumento)
            {
                int faidaSegno = 1;
                var RigaScontrinoPV = new RigaScontrinoPV();

                RigaScontrinoPV.IdRiga = rigaDocumentoEDIPV.IdRiga;
                RigaScontrinoPV.TipoRiga = rigaDocumentoEDIPV.TipoRiga;
                RigaScontrinoPV.Codice = rigaDocumentoEDIPV.Articolo;
                RigaScontrinoPV.Descrizione = rigaDocumentoEDIPV.Descrizione;

                RigaScontrinoPV.Quantita = rigaDocumentoEDIPV.Quantita;

                if (mScontrino.ValoreUnitarioIvato)
                {
                    RigaScontrinoPV.ValoreUnitario = rigaDocumentoEDIPV.ValoreUnitario;
                }
                else
                {
                    decimal importoIva;
                    importoIva = default(decimal);

                    var aliquota = mScontrino.CastellettoIvaEDI.LeggiAliquota(rigaDocumentoEDIPV.Iva);
                    // With NonArrotondareImponibile, tax is value/100 times the rate, without
                    // rounding; otherwise the base currency's CalcolaImposta computes it. Example:
                    // 10.00 at rate 22 gives 0.10 x 22 = 2.20, so ValoreUnitario becomes 12.20.
                    if (mScontrino.ParametriScontriniEDI.NonArrotondareImponibile)
                    {
                        importoIva = (rigaDocumentoEDIPV.ValoreUnitario / 100) * aliquota;
                    }
                    else
                    {
                        importoIva = mScontrino.CambioDocumentoEDI.ValutaBase.CalcolaImposta(rigaDocumentoEDIPV.ValoreUnitario, aliquota);
                    }

                    RigaScontrinoPV.ValoreUnitario = rigaDocumentoEDIPV.ValoreUnitario + importoIva;
                }
                RigaScontrinoPV.Sconto1 = rigaDocumentoEDIPV.Sconto1;
                RigaScontrinoPV.Sconto2 = rigaDocumentoEDIPV.Sconto2;
                RigaScontrinoPV.Sconto3 = rigaDocumentoEDIPV.Sconto3;
                RigaScontrinoPV.Sconto4 = rigaDocumentoEDIPV.Sconto4;
                RigaScontrinoPV.ScontoAValore = rigaDocumentoEDIPV.ScontoAValore;


                if (mScontrino.ValoreUnitarioIvato)
                {
                    RigaScontrinoPV.ImportoSconto = rigaDocumentoEDIPV.ImportoSconto;
                }
                else
                {
                    decimal importoIva;
                    importoIva = default(decimal);
                    var aliquota = mScontrino.CastellettoIvaEDI.LeggiAliquota(rigaDocumentoEDIPV.Iva);
                    // Same rule for the discount amount: 1.00 at rate 22, unrounded, gives 0.22
                    // tax and an ImportoSconto of 1.22.
                    if (mScontrino.ParametriScontriniEDI.NonArrotondareImponibile)
                    {
                        importoIva = (rigaDocumentoEDIPV.ImportoSconto / 100) * aliquota;
                    }
                    else
                    {
                        importoIva = mScontrino.CambioDocumentoEDI.ValutaBase.CalcolaImposta(rigaDocumentoEDIPV.ImportoSconto, aliquota);
                    }

                    RigaScontrinoPV.ImportoSconto = rigaDocumentoEDIPV.ImportoSconto + importoIva;
                }


                RigaScontrinoPV.RigaCollegata = rigaDocumentoEDIPV.RigaCollegata;
                RigaScontrinoPV.IdPromozione = rigaDocumentoEDIPV.IdPromozione;

                RigaScontrinoPV.Reparto = rigaDocumentoEDIPV.Reparto;

                // Aliquota Iva dei Prodotti
                RigaScontrinoPV.AliquotaIva = mScontrino.CastellettoIvaEDI.LeggiAliquota(rigaDocumentoEDIPV.Iva);

                RigaScontrinoPV.Reso = rigaDocumentoEDIPV.Reso;
                RigaScontrinoPV.Storno = rigaDocumentoEDIPV.Storno;

                // Either flag flips the sign: a returned row with Totale 12.20 gets PrezzoFinale
                // -12.20.
                if (rigaDocumentoEDIPV.Reso || rigaDocumentoEDIPV.Storno)
                {
                    faidaSegno = -1;
                }
                RigaScontrinoPV.PrezzoFinale = rigaDocumentoEDIPV.Totale * faidaSegno;

                // Aggiungo il Riga alla lista
                RigheScontrinoPV.Add(RigaScontrinoPV);
            }

            return RigheScontrinoPV;
        }

        /// <summary>
        /// Driver callback: a successful connection sets CassaConnessa. A failure only shows the
        /// driver's message and leaves the flag as it was.
        /// </summary>
        private void PuntoVendita_Connessione(bool isConnected, string messaggioConnessione)
        {
            if (isConnected)
            {
                Entity.CassaConnessa = true;
            }
            else
            {
                var TextItem = new TextItem(messaggioConnessione, -1);
                ClientCommand.ShowUserMessage(TextItem, UserMessageButton.OK);
            }
        }
    }
}
