/*
 * Drives a fiscal cash register through the MULTIFiscalPrinter driver by sending text commands and
 * reading back text replies. Open chooses the driver model and then either a serial port or a LAN
 * address. On LAN, a 100 ms timer waits for the socket event before the first handshake. On
 * serial, the handshake runs at once. Both paths report the outcome through the Connessione event.
 * Each later operation builds its commands in a StringBuilder, sends them one at a time through
 * SendCommand and stops at the first failure. Open must run first, because it creates mSerial and
 * stores the model that DecodificaDescrizione uses for its length limit.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using Microsoft.PointOfService.RCHGROUP.UPOS;
using Microsoft.PointOfService;
using Pellarex.Enum;
using Pellarex.Common;
using System.Timers;
using Pellarex.EstroAF;

namespace Pellarex.Magazzino
{
    public class GestioneCassaRCH : IGestioneCasse
    {
        /// <summary>
        /// Driver instance created by Open and shared by every command method; until Open runs it
        /// is null, and SendCommand then reports 'Comunicazione assente'.
        /// </summary>
        MULTIFiscalPrinter mSerial;

        /// <summary>
        /// Last reply read by SendCommand, SendCommandVerificaReso or FirstCom; each send
        /// overwrites it, so it only means something right after the call that set it.
        /// </summary>
        MULTIFiscalPrinter.DirectIOData2 mIOUserData;

        /// <summary>
        /// Created only on the LAN path of Open; it polls mISConnected every 100 ms until the
        /// socket event has fired.
        /// </summary>
        private System.Timers.Timer mTimer;

        /// <summary>
        /// Set to true by LANSocketEvent and read by mTimer_Tick; on the LAN path it then receives
        /// the handshake result from FirstCom.
        /// </summary>
        private bool mISConnected;

        /// <summary>
        /// Model chosen in Open; DecodificaDescrizione reads it to pick the 36 or 15 character
        /// limit, while StampaScontrino checks the driver's own ECRModels instead.
        /// </summary>
        private ModelloCassa mModelloCassa;

        /// <summary>
        /// Raised with the connection result and a message, which after a good handshake holds the
        /// trimmed firmware reply from FirstCom; it is invoked directly, so a handler should be
        /// attached before Open.
        /// </summary>
        public event StatoConnessione Connessione;

        #region IGestioneCasse Members

        /// <summary>
        /// On the LAN path this returns true as soon as OpenIP and the timer start, because the
        /// handshake result arrives later through Connessione. On the serial path it returns the
        /// FirstCom result. Any exception gives false with 'Errore Apertura Comunicazione'.
        /// </summary>
        public bool Open(ModelloCassa modelloCassa, PortaCOMCassa portaCOMCassa, VelocitaCOMCassa velocitaCOMCassa, DataParameters parametriCustom, out string messaggioErrore)
        {
            bool isConnected = true;

            mSerial = new MULTIFiscalPrinter();
            // The socket handler is attached before any connection attempt, so an event fired
            // during OpenIP is not missed.
            mSerial.LANSocketEvent += new MULTIFiscalPrinter.LANSocketEventHandler(LANSocketEvent);
            
            mModelloCassa = modelloCassa;

            messaggioErrore = string.Empty;

            try
            {
                // The eight cases from Epson_TMU950 to Epson_FP90 set the matching driver model.
                // The eight cases from Nessuno to Helmac leave ECRModels unassigned. Any other
                // enum value falls back to Epson_TMT88III_TMT70II.
                switch (modelloCassa)
                {
                    case ModelloCassa.Epson_TMU950:
                        mSerial.ECRModels = MULTIFiscalPrinter.CurrentECRModels.Epson_TMU950;
                        break;
                    case ModelloCassa.Epson_TMU220:
                        mSerial.ECRModels = MULTIFiscalPrinter.CurrentECRModels.Epson_TMU220;
                        break;
                    case ModelloCassa.Epson_TMT88III_TMT70II:
                        mSerial.ECRModels = MULTIFiscalPrinter.CurrentECRModels.Epson_TMT88III_TMT70II;
                        break;
                    case ModelloCassa.Epson_TMT90:
                        mSerial.ECRModels = MULTIFiscalPrinter.CurrentECRModels.Epson_TMT90;
                        break;
                    case ModelloCassa.Epson_TMT70:
                        mSerial.ECRModels = MULTIFiscalPrinter.CurrentECRModels.Epson_TMT70;
                        break;
                    case ModelloCassa.Epson_TMU675:
                        mSerial.ECRModels = MULTIFiscalPrinter.CurrentECRModels.Epson_TMU675;
                        break;
                    case ModelloCassa.Ditron_Punch:
                        mSerial.ECRModels = MULTIFiscalPrinter.CurrentECRModels.Ditron_Punch;
                        break;
                    case ModelloCassa.Epson_FP90:
                        mSerial.ECRModels = MULTIFiscalPrinter.CurrentECRModels.Epson_FP90;
                        break;

                    case ModelloCassa.Nessuno:
                    case ModelloCassa.Custom:
                    case ModelloCassa.Olivetti:
                    case ModelloCassa.Ditron:
                    case ModelloCassa.RCH:
                    case ModelloCassa.Wincor:
                    case ModelloCassa.Micrelec:
                    case ModelloCassa.Helmac:
                        break;

                    default:
                        mSerial.ECRModels = MULTIFiscalPrinter.CurrentECRModels.Epson_TMT88III_TMT70II;
                        break;
                }
                bool isLAN = false;
                string indirizzoIP = string.Empty;
                string porta = string.Empty;

                // The presence of an IndirizzoIP entry alone selects LAN mode; Porta is optional
                // and stays an empty string when absent.
                if (parametriCustom != null)
                {
                    if (parametriCustom.Contains("IndirizzoIP"))
                    {
                        indirizzoIP = (parametriCustom.FindByName("IndirizzoIP").Value).ToString();
                        isLAN = true;
                    }
                    if (parametriCustom.Contains("Porta"))
                    {
                        porta = (parametriCustom.FindByName("Porta").Value).ToString();
                    }
                }

                // LAN: OpenIP starts the connection and the timer waits for LANSocketEvent before
                // running FirstCom, so no handshake happens inside Open.
                if (isLAN)
                {
                    mSerial.IsServer = false;
                    mSerial.IsLAN = true;
                    mSerial.OpenIP(indirizzoIP, porta);
                    mTimer = new System.Timers.Timer(100);
                    mTimer.Elapsed += new ElapsedEventHandler(mTimer_Tick);
                    mTimer.Enabled = true;
                }
                else
                {
                    mSerial.FormMode = true;
                    mSerial.OldProtocol = true;
                    mSerial.USBComMode = false;

                    // Serial: ECRPortCOM takes the name of the PortaCOMCassa value as text.
                    mSerial.ECRPortCOM = portaCOMCassa.ToString();
                    // n_default sends 0 as the baud rate; any value other than the three listed
                    // cases leaves ECRBaudRateCOM unassigned.
                    switch (velocitaCOMCassa)
                    {
                        case VelocitaCOMCassa.n_default:
                            mSerial.ECRBaudRateCOM = 0;
                            break;
                        case VelocitaCOMCassa.V9600:
                            mSerial.ECRBaudRateCOM = 9600;
                            break;
                        case VelocitaCOMCassa.V57600:
                            mSerial.ECRBaudRateCOM = 57600;
                            break;

                        default:
                            break;
                    }
                    mSerial.Open();
                    // FirstCom can only clear isConnected, which starts true; its out message goes
                    // both to the caller and to Connessione.
                    FirstCom(ref isConnected,modelloCassa, out messaggioErrore);

                    // On the serial path the event is raised synchronously, before Open returns.
                    Connessione(isConnected, messaggioErrore);
                }
            }
            catch (Exception)
            {
                isConnected = false;
                messaggioErrore = "Errore Apertura Comunicazione";
            }

            return isConnected;
        }
        
        /// <summary>
        /// Runs on each 100 ms tick and does nothing until LANSocketEvent has set mISConnected. It
        /// then disables the timer before the handshake, and the FirstCom result replaces
        /// mISConnected.
        /// </summary>
        void mTimer_Tick(object sender, EventArgs e)
        {
            if (mISConnected)
            {
                mTimer.Enabled = false;
                string messaggioErrore;
                FirstCom(ref mISConnected, mModelloCassa, out messaggioErrore);
                Connessione(mISConnected, messaggioErrore);
            }
        }

        /// <summary>
        /// Handler for the driver's LAN socket event; any event marks the link as up, whatever
        /// Messaggio holds.
        /// </summary>
        private void LANSocketEvent(string Messaggio)
        {
            try
            {
                mISConnected = true;
            }
            catch (Exception)
            {
                mISConnected = false;
            }
        }

        /// <summary>
        /// Sends a whole receipt as a chain of commands: opening commands, an optional lottery
        /// code, one or more commands per row, the abbuono, an item count line, the payment and
        /// optional closing commands. Every amount is multiplied by 100 and its decimal comma
        /// turned into a dot, e.g. ValoreUnitario 12.50 gives "1250.00". The first failed command
        /// returns false with its message, and nothing after it is sent.
        /// </summary>
        public bool StampaScontrino(List<RigaScontrinoPV> righeScontrino, TipoPagamento tipoPagamento, decimal contanteVersato, decimal abbuono, string numeroArticoli, bool scontrinoDiCortesia,Cassa cassa,string progressivoScontrino, string matricolaRegistratore, DateTime dataScontrino, DataParameters parametriCustom,out string messaggioErrore)
        {
            // Keeps the reference-document command for a return to one send, before the first
            // return row that takes the non-linked path.
            bool isPrimaRiga = true;
            messaggioErrore = string.Empty;
            StringBuilder comando = new StringBuilder();


            // The same builder is reused for every command, so each one starts with Clear.
            comando.Clear();
            comando.Append("=K");
            if (!SendCommand(comando, out messaggioErrore))
                return(false);

            comando.Clear();
            comando.Append("=C1");
            if (!SendCommand(comando, out messaggioErrore))
                return (false);

            // inserimento codice lotteria scontrini se passato
            if (parametriCustom != null)
            {
                if (parametriCustom.Count > 0)
                {
                    if (parametriCustom.Contains("CodiceLotteria"))
                    {
                        string codiceLotteria = parametriCustom.FindByName("CodiceLotteria").Value.ToString();

                        if (!string.IsNullOrWhiteSpace(codiceLotteria))
                        {
                            comando.Clear();
                            // An empty or whitespace-only CodiceLotteria sends nothing; the code
                            // is inserted as given, without the character filtering that
                            // descriptions get.
                            comando.AppendFormat("=\"/?L/$1/({0})", codiceLotteria);
                            if (!SendCommand(comando, out messaggioErrore))
                                return (false);
                        }
                    }
                }
            }

            foreach (RigaScontrinoPV rigaScontrino in righeScontrino)
            {
                comando.Clear();

                // Nota rows carry no price; they only go through splitting and character filtering
                // and are sent as text commands.
                if (rigaScontrino.TipoRiga == TipoRigaDocumento.Nota)
                {
                    if (rigaScontrino.Descrizione.Contains("\r\n"))
                    {
                        // Normalizing CRLF to LF lets the split below break on a single character;
                        // this rewrites Descrizione on the caller's row object.
                        rigaScontrino.Descrizione = rigaScontrino.Descrizione.Replace("\r\n", "\n");
                    }

                    if (rigaScontrino.Descrizione.Contains("\n"))
                    {

                        // Each line of the note is then cut into chunks of at most 25 characters,
                        // each sent as its own text command. A blank line between two others gives
                        // one empty text command, because SplitStringa returns a short string
                        // unchanged.
                        string[] righe = rigaScontrino.Descrizione.Split('\n');

                        foreach (string rigaNota in righe)
                        {
                            List<string> listaSplit = SplitStringa(rigaNota, 25);

                            foreach (string stringaRigaNota in listaSplit)
                            {
                                comando.Clear();
                                comando.AppendFormat("=\" /? A / ({0})", DecodificaDescrizioneNota(stringaRigaNota));
                                if (!SendCommand(comando, out messaggioErrore))
                                    return (false);
                            }
                        }
                        
                    }
                    else
                    {
                        // spezza e gestisce righe lunghe più di 25 caratteri

                        List<string> listaSplit =  SplitStringa(rigaScontrino.Descrizione,25);

                        foreach (string stringaRigaNota in listaSplit)
                        {
                            comando.Clear();
                            comando.AppendFormat("=\" /? A / ({0})", DecodificaDescrizioneNota(stringaRigaNota));
                            if (!SendCommand(comando, out messaggioErrore))
                                return (false);
                        }
                    }
                }
                else
                {
                    // Unit price in hundredths, e.g. 3.99 becomes 399.00; sale, return and cancel
                    // rows all start from it.
                    decimal prezzoUnitario = rigaScontrino.ValoreUnitario * 100;

                    if (rigaScontrino.Reso)
                    {
                        // Questa parte serve come soluzione provvisoria alla gestione dell reso con il contrario
                        // va fatto tramite il comando di reso ma c'è un problema

                        // Se sto stornando un articolo e lo sconto alla riga è il 100% lo stampo con il segno positivo e poi
                        // vado a fare uno sconto a pagamento, speriamo che la cassa faccia questo conto e lo scala alla fine

                        if (rigaScontrino.Sconto1 == 100 && rigaScontrino.RigaCollegata != 0)
                        {
                            // è collegato ad una riga documento quindi lo stampo in positivo e se ha uno sconto applico il segno negativo

                            comando.Clear();
                            // The =R fields are, in order: Reparto, price in hundredths, quantity,
                            // and the filtered and truncated description.
                            comando.AppendFormat("=R{0}/${1}/*{2}/({3})", rigaScontrino.Reparto, prezzoUnitario.ToString().Replace(",", "."), rigaScontrino.Quantita.ToString().Replace(",", "."), DecodificaDescrizione(rigaScontrino.Descrizione));

                            if (!SendCommand(comando, out messaggioErrore))
                                return (false);

                            if (rigaScontrino.ImportoSconto != 0)
                            {
                                decimal importoSconto = rigaScontrino.ImportoSconto * 100;

                                comando.Clear();
                                // The discount is the row's ImportoSconto in hundredths, e.g. 2.50
                                // becomes 250.00, and it is sent after the row it applies to.
                                comando.AppendFormat("=V/*{0})", importoSconto.ToString().Replace(",", "."));

                                if (!SendCommand(comando, out messaggioErrore))
                                    return (false);
                            }
                        }
                        else
                        {
                            // Gestione del reso dell'articolo
                            

                            if (isPrimaRiga)
                            {

                                // On Epson_TMU950 an extra =x command precedes the reference
                                // command; the same command is sent again after the payment.
                                if (mSerial.ECRModels == MULTIFiscalPrinter.CurrentECRModels.Epson_TMU950)
                                {
                                    comando.Clear();
                                    comando.Append("=x");
                                    if (!SendCommand(comando, out messaggioErrore))
                                        return false;
                                }

                                comando.Clear();
                                // Builds the reference to the original receipt: its date as
                                // ddMMyy, then the number and register id from
                                // progressivoScontrino, then the uppercased serial if given. For
                                // example, "123-0045" with "ab12" gives
                                // =r/&ddMMyy/!0/[123/]0045/(AB12).
                                comando.AppendFormat ("=r/&{0}",dataScontrino.ToString("ddMMyy"));
                                comando.Append("/!0");

                                // progressivoScontrino must contain '-'. The part before the first
                                // '-' is the receipt number and the rest is the register id.
                                // Without a '-', IndexOf gives -1 and Substring throws, and this
                                // method does not catch it.
                                string numeroScontrino = progressivoScontrino.Substring(0, progressivoScontrino.IndexOf('-'));
                                string numerIdRegistratore = progressivoScontrino.Substring(progressivoScontrino.IndexOf('-') + 1, progressivoScontrino.Length - progressivoScontrino.IndexOf('-') - 1);

                                comando.AppendFormat("/[{0}/]{1}", numeroScontrino, numerIdRegistratore);

                                if (!string.IsNullOrWhiteSpace(matricolaRegistratore))
                                    comando.AppendFormat("/({0})", matricolaRegistratore.ToUpper());

                                if (!SendCommand(comando, out messaggioErrore))
                                    return (false);

                                isPrimaRiga = false;
                            }

                            comando.Clear();

                            // With a discount, the row is sent at the absolute PrezzoFinale
                            // instead of the unit price, and no separate discount command follows,
                            // e.g. PrezzoFinale -8.00 gives 800.00.
                            if (rigaScontrino.ImportoSconto != 0)
                            {
                                decimal prezzoFinaleAssoluto = Math.Abs(rigaScontrino.PrezzoFinale) * 100;

                                comando.AppendFormat("=R{0}/${1}/*{2}/({3})", rigaScontrino.Reparto, prezzoFinaleAssoluto.ToString().Replace(",", "."), rigaScontrino.Quantita.ToString().Replace(",", "."), DecodificaDescrizione(rigaScontrino.Descrizione));
                            }
                            else
                            {
                                comando.AppendFormat("=R{0}/${1}/*{2}/({3})", rigaScontrino.Reparto, prezzoUnitario.ToString().Replace(",", "."), rigaScontrino.Quantita.ToString().Replace(",", "."), DecodificaDescrizione(rigaScontrino.Descrizione));
                            }

                            if (!SendCommand(comando, out messaggioErrore))
                                return (false);
                        }
                    }
                    else if (rigaScontrino.Storno)
                    {
                        // Questa parte serve come soluzione provvisoria alla gestione dell reso con il contrario
                        // va fatto tramite il comando di reso ma c'è un problema

                        // Se sto stornando un articolo e lo sconto alla riga è il 100% lo stampo con il segno positivo e poi
                        // vado a fare uno sconto a pagamento, speriamo che la cassa faccia questo conto e lo scala alla fine

                        if (rigaScontrino.Sconto1 == 100 && rigaScontrino.RigaCollegata != 0)
                        {
                            // è collegato ad una riga documento quindi lo stampo in positivo e se ha uno sconto applico il segno negativo

                            comando.Clear();
                            comando.AppendFormat("=R{0}/${1}/*{2}/({3})", rigaScontrino.Reparto, prezzoUnitario.ToString().Replace(",", "."), rigaScontrino.Quantita.ToString().Replace(",", "."), DecodificaDescrizione(rigaScontrino.Descrizione));

                            if (!SendCommand(comando, out messaggioErrore))
                                return (false);

                            if (rigaScontrino.ImportoSconto != 0)
                            {
                                decimal importoSconto = rigaScontrino.ImportoSconto * 100;

                                comando.Clear();
                                comando.AppendFormat("=V/*{0})", importoSconto.ToString().Replace(",", "."));

                                if (!SendCommand(comando, out messaggioErrore))
                                    return (false);
                            }
                        }
                        else
                        {
                            // Gestione dello storno dell'articolo
                            comando.Clear();
                            // Unlike the return path, the =s command is sent before every
                            // cancelled row, not just once.
                            comando.Append("=s");
                            if (!SendCommand(comando, out messaggioErrore))
                                return (false);

                            comando.Clear();

                            if (rigaScontrino.ImportoSconto != 0)
                            {
                                decimal prezzoFinaleAssoluto = Math.Abs(rigaScontrino.PrezzoFinale) * 100;

                                comando.AppendFormat("=R{0}/${1}/*{2}/({3})", rigaScontrino.Reparto, prezzoFinaleAssoluto.ToString().Replace(",", "."), rigaScontrino.Quantita.ToString().Replace(",", "."), DecodificaDescrizione(rigaScontrino.Descrizione));
                            }
                            else
                            {
                                comando.AppendFormat("=R{0}/${1}/*{2}/({3})", rigaScontrino.Reparto, prezzoUnitario.ToString().Replace(",", "."), rigaScontrino.Quantita.ToString().Replace(",", "."), DecodificaDescrizione(rigaScontrino.Descrizione));
                            }

                            if (!SendCommand(comando, out messaggioErrore))
                                return (false);
                        }
                    }
                    else
                    {
                        // Gestione della vendita dell'articolo
                        comando.AppendFormat("=R{0}/${1}/*{2}/({3})", rigaScontrino.Reparto, prezzoUnitario.ToString().Replace(",", "."), rigaScontrino.Quantita.ToString().Replace(",", "."), DecodificaDescrizione(rigaScontrino.Descrizione));

                        if (!SendCommand(comando, out messaggioErrore))
                            return (false);

                        // A positive ImportoSconto is sent as a =V discount; a negative one is
                        // sent as =V+ with its absolute value, e.g. -1.50 becomes 150.00.
                        if (rigaScontrino.ImportoSconto != 0)
                        {
                            if (rigaScontrino.ImportoSconto > 0)
                            {
                                decimal importoSconto = rigaScontrino.ImportoSconto * 100;

                                comando.Clear();
                                comando.AppendFormat("=V/*{0})", importoSconto.ToString().Replace(",", "."));

                                if (!SendCommand(comando, out messaggioErrore))
                                    return (false);
                            }
                            else
                            {
                                decimal importoSconto = Math.Abs(rigaScontrino.ImportoSconto) * 100;

                                comando.Clear();
                                comando.AppendFormat("=V+/*{0})", importoSconto.ToString().Replace(",", "."));

                                if (!SendCommand(comando, out messaggioErrore))
                                    return (false);
                            }
                        }
                    }
                }
            }

            // A non-zero abbuono sends =S and then a =V of the abbuono in hundredths, after all
            // the rows.
            if (abbuono != 0)
            {
                comando.Clear();
                comando.Append("=S");
                if (!SendCommand(comando, out messaggioErrore))
                    return (false);

                decimal importoSconto = abbuono * 100;
                comando.Clear();
                comando.AppendFormat("=V/*{0})", importoSconto.ToString().Replace(",", "."));

                if (!SendCommand(comando, out messaggioErrore))
                    return (false);
            }

            comando.Clear();
            // numeroArticoli is printed as given on a text line; nothing here counts the rows.
            comando.AppendFormat("=\" /? A / (Nr. Articoli {0})", numeroArticoli);
            if (!SendCommand(comando, out messaggioErrore))
                return (false);

            comando.Clear();

            // A TipoPagamento entry in parametriCustom switches to split payment, which ignores
            // the tipoPagamento and contanteVersato arguments.
            if (parametriCustom != null && parametriCustom.Count > 0 && parametriCustom.Contains("TipoPagamento"))
            {
                TipoPagamento tipoPagamento1 = TipoPagamento.Nessuno;
                TipoPagamento tipoPagamento2 = TipoPagamento.Nessuno;
                decimal importoPagamento1 = default(decimal);
                decimal importoPagamento2 = default(decimal);


                if (parametriCustom.Contains("TipoPagamento"))
                {
                    // These are unboxing casts, so the entries must hold exactly a TipoPagamento
                    // and a decimal. A boxed int under an ImportoPagamento key throws
                    // InvalidCastException, which this method does not catch.
                    tipoPagamento1 = (TipoPagamento)parametriCustom.FindByName("TipoPagamento").Value;
                }

                if (parametriCustom.Contains("TipoPagamento2"))
                {
                    tipoPagamento2 = (TipoPagamento)parametriCustom.FindByName("TipoPagamento2").Value;
                }

                if (parametriCustom.Contains("ImportoPagamento"))
                {
                    importoPagamento1 = (decimal)parametriCustom.FindByName("ImportoPagamento").Value;
                }

                if (parametriCustom.Contains("ImportoPagamento2"))
                {
                    importoPagamento2 = (decimal)parametriCustom.FindByName("ImportoPagamento2").Value;
                }

                // Each payment is sent only when its amount is above zero, e.g. ImportoPagamento
                // 30 gives =T with the Cassa code and /$3000. When both amounts are zero, no
                // payment command is sent.
                if (importoPagamento1 > 0)
                {
                    comando.Clear();
                    decimal importoSconto = importoPagamento1 * 100;
                    comando.AppendFormat("=T{0}/${1}", DecodificaTipologiaPagamento(tipoPagamento1, cassa), importoSconto.ToString().Replace(",", "."));

                    if (!SendCommand(comando, out messaggioErrore))
                        return (false);
                }

                if (importoPagamento2 > 0)
                {
                    comando.Clear();
                    decimal importoSconto = importoPagamento2 * 100;
                    comando.AppendFormat("=T{0}/${1}", DecodificaTipologiaPagamento(tipoPagamento2, cassa), importoSconto.ToString().Replace(",", "."));

                    if (!SendCommand(comando, out messaggioErrore))
                        return (false);
                }
            }
            else
            {
                // Single payment: a non-zero contanteVersato adds the amount in hundredths;
                // otherwise only the payment code is sent.
                if (contanteVersato != 0)
                {
                    decimal contante = contanteVersato * 100;
                    comando.AppendFormat("=T{0}/${1}",DecodificaTipologiaPagamento(tipoPagamento,cassa),contante.ToString().Replace(",", "."));
                }
                else
                {
                    comando.AppendFormat("=T{0}", DecodificaTipologiaPagamento(tipoPagamento, cassa));
                }

                if (!SendCommand(comando, out messaggioErrore))
                    return (false);
            }



            // chiusura storno reso
            if (mSerial.ECRModels == MULTIFiscalPrinter.CurrentECRModels.Epson_TMU950)
            {
                // On Epson_TMU950 this is sent after every receipt, whether or not it had return
                // rows.
                comando.Clear();
                comando.Append("=x");
                if (!SendCommand(comando, out messaggioErrore))
                    return (false);
            }

            if (scontrinoDiCortesia)
            {
                comando.Clear();
                // The courtesy copy command is the last one sent, after the payment.
                comando.Append("=C453/$2");
                if (!SendCommand(comando, out messaggioErrore))
                    return (false);
            }
            
            return true;
        }

        /// <summary>
        /// Sends nothing to the register and always reports success.
        /// </summary>
        public bool AnnullaScontrino(out string messaggioErrore)
        {
            messaggioErrore = string.Empty;

            return true;
        }

        /// <summary>
        /// Sends a single command. SendCommand already turns failures into false, so the catch only
        /// sees exceptions raised outside it.
        /// </summary>
        public bool ApriCassetto(out string messaggioErrore)
        {
            messaggioErrore = string.Empty;

            try
            {
                StringBuilder comando = new StringBuilder();

                comando.Append("=C86");
                if (!SendCommand(comando, out messaggioErrore))
                    return (false);

                return true;
            }
            catch (Exception ex)
            {
                messaggioErrore = "Errore " + ex.ToString();
                return (false);
            }
        }

        /// <summary>
        /// Sends three commands in a fixed order and stops at the first failure.
        /// </summary>
        public bool RapportoGiornaliero(out string messaggioErrore)
        {
            messaggioErrore = string.Empty;
            try
            {
                StringBuilder comando = new StringBuilder();

                comando.Append("=C2");
                if (!SendCommand(comando, out messaggioErrore))
                    return (false);

                comando.Clear();
                comando.Append("=C10");
                if (!SendCommand(comando, out messaggioErrore))
                    return (false);

                comando.Clear();
                comando.Append("=C1");
                if (!SendCommand(comando, out messaggioErrore))
                    return (false);

                return true;
            }
            catch (Exception ex)
            {
                messaggioErrore = "Errore " + ex.ToString();
                return (false);
            }
        }

        /// <summary>
        /// Runs the same three commands as RapportoGiornaliero, then the same sequence again with
        /// =C3 in place of =C2; a failure part way through leaves the later commands unsent.
        /// </summary>
        public bool ChiusuraFiscaleGiornaliera(  out string messaggioErrore)
        {
            messaggioErrore = string.Empty;
            try
            {
                StringBuilder comando = new StringBuilder();

                comando.Append("=C2");
                if (!SendCommand(comando, out messaggioErrore))
                    return (false);

                comando.Clear();
                comando.Append("=C10");
                if (!SendCommand(comando, out messaggioErrore))
                    return (false);

                comando.Clear();
                comando.Append("=C1");
                if (!SendCommand(comando, out messaggioErrore))
                    return (false);

                comando.Clear();
                comando.Append("=C3");
                if (!SendCommand(comando, out messaggioErrore))
                    return (false);

                comando.Clear();
                comando.Append("=C10");
                if (!SendCommand(comando, out messaggioErrore))
                    return (false);

                comando.Clear();
                comando.Append("=C1");
                if (!SendCommand(comando, out messaggioErrore))
                    return (false);

                return true;
            }
            catch (Exception ex)
            {
                messaggioErrore = "Errore " + ex.ToString();
                return (false);
            }
        }

        /// <summary>
        /// Closes the driver connection; if Open never ran, mSerial is null and the catch returns
        /// false with the exception text.
        /// </summary>
        public bool Close(out string messaggioErrore)
        {
            messaggioErrore = string.Empty;

            try
            {
                mSerial.Close();
                return (true);
            }
            catch (Exception ex)
            {
                messaggioErrore = "Errore " + ex.ToString();
                return (false);
            }
        }

        

        #endregion

        #region metodi privati

        /// <summary>
        /// split della stringa nota in caso di linea più lunga di 25 caratteri
        /// </summary>
        /// <param name="rigaNota"></param>
        /// <returns></returns>
        private List<string> SplitStringa(string rigaNota, int dimensioneSplit)
        {
            List<string> stringheSplittate = new List<string>();

            // Cuts the text into chunks of dimensioneSplit characters, e.g. a 60 character note
            // with size 25 gives chunks of 25, 25 and 10. The loop ends at the first empty chunk.
            // A chunk made only of spaces also ends it and drops the rest, and at most 100 chunks
            // are kept.
            if (rigaNota.Length > dimensioneSplit)
            {
                for (int i = 0; i < 100; i++)
                {
                    string stringaEstratta = new string(rigaNota.Skip(i * dimensioneSplit).Take(dimensioneSplit).ToArray());

                    if (string.IsNullOrWhiteSpace(stringaEstratta))
                        break;

                    stringheSplittate.Add(stringaEstratta);
                }
            }
            else
                stringheSplittate.Add(rigaNota);

            return stringheSplittate;
        }

        /// <summary>
        /// Rimuove i caratteri speciali e riduce la dimensione della stringa fino al massimo consentito
        /// </summary>
        /// <param name="descrizione"></param>
        /// <returns></returns>
        private string DecodificaDescrizione(string descrizione)
        {
            {
                // Removes à, è, ì, ò, ù, é and '/', the last also being the field separator in the
                // commands built here, before truncating.
                string caratteri = "à,è,ì,ò,ù,é,/";

                string[] caratteriSpeciali = caratteri.Split(',');
                foreach (string carattereSpeciale in caratteriSpeciali)
                {
                    descrizione = descrizione.Replace(carattereSpeciale, "");
                }

                // The limit follows mModelloCassa from Open: 36 characters for Epson_TMU950 and 15
                // for every other model, so a 20 character description is cut to 15.
                if (mModelloCassa == ModelloCassa.Epson_TMU950)
                {
                    if (descrizione.Length <= 36)
                        return descrizione;
                    else
                        return descrizione.Substring(0, 36);
                }
                else
                {
                    if (descrizione.Length <= 15)
                        return descrizione;
                    else
                        return descrizione.Substring(0, 15);
                }
            }
        }

        /// <summary>
        /// Rimuove i caratteri speciali ed eviti di ridurre la stringa fino al massimo consentito
        /// </summary>
        /// <param name="descrizione"></param>
        /// <returns></returns>
        private string DecodificaDescrizioneNota(string descrizione)
        {
            // Same character filter as DecodificaDescrizione but without truncation; callers pass
            // chunks already split to 25 characters.
            string caratteri = "à,è,ì,ò,ù,é,/";

            string[] caratteriSpeciali = caratteri.Split(',');
            foreach (string carattereSpeciale in caratteriSpeciali)
            {
                descrizione = descrizione.Replace(carattereSpeciale, "");
            }

            return descrizione;
        }

        /// <summary>
        /// Maps the payment type to the code configured on the Cassa, as text. Any other type,
        /// including Nessuno, gives an empty string, so the command becomes a bare =T.
        /// </summary>
        private string DecodificaTipologiaPagamento(TipoPagamento tipoPagamento, Cassa cassa)
        {
            switch (tipoPagamento)
            {
                case TipoPagamento.Contante:
                    return Convert.ToInt16(cassa.TipoPagamentoContanti).ToString();

                case TipoPagamento.CartaDiCredito:
                    return Convert.ToInt16(cassa.TipoPagamentoCartaCredito).ToString();

                case TipoPagamento.Assegno:
                    return Convert.ToInt16(cassa.TipoPagamentoAssegno).ToString();

                case TipoPagamento.POS:
                    return Convert.ToInt16(cassa.TipoPagamentoPOS).ToString();

                case TipoPagamento.NonRiscosso:
                    return Convert.ToInt16(cassa.TipoPagamentoNonRiscosso).ToString();

                default:
                    return "";
            }
        }

        /// <summary>
        /// Sends one command and classifies the text reply. An empty reply means 'Comunicazione
        /// assente'. A seventh character E marks an error: an eighth character P gives 'Fine
        /// Carta', G or S give the next four characters as the code, and any other gives false with
        /// an empty message. Any exception, including a reply too short for Substring, is reported
        /// as 'Comunicazione assente'.
        /// </summary>
        private bool SendCommand(StringBuilder comando, out string messaggioErrore)
        {
            messaggioErrore = string.Empty;

            try
            {
                mIOUserData = mSerial.DirectIO2(0, 0, comando.ToString());

                string RXDataS = mIOUserData.Obj.ToString();

                if (mIOUserData.Obj.ToString() == "")
                {
                    messaggioErrore = "Comunicazione assente";
                    return (false);
                }

                if (RXDataS.Substring(6, 1) == "E")
                {
                    if (RXDataS.Substring(7, 1) == "P")
                    {
                        messaggioErrore = "Fine Carta";
                        return (false);
                    }
                    else if (RXDataS.Substring(7, 1) == "G")
                    {
                        messaggioErrore = "Errore: " + RXDataS.Substring(8, 4);
                        return (false);
                    }
                    else if (RXDataS.Substring(7, 1) == "S")
                    {
                        messaggioErrore = "Errore: " + RXDataS.Substring(8, 4);
                        return (false);
                    }
                    else
                        return (false);
                }

                return (true);
            }
            catch
            {
                messaggioErrore = "Comunicazione assente";
                return (false);
            }

        }

        /// <summary>
        /// Reads the reply to a return check the other way round: a reply whose seventh character
        /// is not E counts as success. The message is empty when characters seven and eight are ON
        /// and is the whole reply otherwise. Error code 0001 maps to 'Dato non valido', 0016 to
        /// 'Documento non rettificabile', and any other code to 'Errore: ' plus the code.
        /// </summary>
        private bool SendCommandVerificaReso(StringBuilder comando, out string messaggioErrore)
        {
            messaggioErrore = string.Empty;

            try
            {
                mIOUserData = mSerial.DirectIO2(0, 0, comando.ToString());

                string RXDataS = mIOUserData.Obj.ToString();

                if (mIOUserData.Obj.ToString() == "" || RXDataS.Substring(6, 1) != "E")
                {
                    if (RXDataS.Substring(6, 2) == "ON")
                        messaggioErrore = string.Empty;
                    else
                        messaggioErrore = mIOUserData.Obj.ToString();

                    return true;
                }

                if (RXDataS.Substring(8, 4) == "0001")
                {
                    messaggioErrore = "Dato non valido";
                    return false;
                }
                else if (RXDataS.Substring(8, 4) == "0016")
                {
                    messaggioErrore = "Documento non rettificabile";
                    return false;
                }
                else
                    messaggioErrore = "Errore: " + RXDataS.Substring(8, 4);

                return false;
            }
            catch
            {
                messaggioErrore = "Comunicazione assente";
                return (false);
            }

        }

        /// <summary>
        /// Handshake: an empty reply to =K marks the register as not connected; otherwise
        /// isConnected is left as passed in. It then sends two queries and keeps only the second
        /// reply, minus its first 7 and last 3 characters. A 20 character reply, for example, keeps
        /// characters 8 to 17, and every model takes the same trim.
        /// </summary>
        private void FirstCom(ref bool isConnected, ModelloCassa modelloCassa, out string DataFW)
        {
            DataFW = string.Empty;

            // Controllo comunicazione
            mIOUserData = mSerial.DirectIO2(0, 0, "=K");
            if (mIOUserData.Obj.ToString() == "")
            {
                isConnected = false;
                DataFW = "Cassa Non Connessa";
                return;
            }
            //*******Data Firmware*************
            mIOUserData = mSerial.DirectIO2(0, 0, "<</?s");
            mIOUserData = mSerial.DirectIO2(0, 0, "<</?f");
            DataFW = mIOUserData.Obj.ToString();
            switch (modelloCassa)
            {
                case ModelloCassa.Epson_TMU950:
                    DataFW = DataFW.Substring(7, DataFW.Length - 10);
                    break;
                case ModelloCassa.Epson_TMU675:
                    DataFW = DataFW.Substring(7, DataFW.Length - 10);
                    break;
                case ModelloCassa.Epson_TMU220:
                    DataFW = DataFW.Substring(7, DataFW.Length - 10);
                    break;
                case ModelloCassa.Epson_TMT88III_TMT70II:
                    DataFW = DataFW.Substring(7, DataFW.Length - 10);
                    break;
                case ModelloCassa.Epson_TMT70:
                    DataFW = DataFW.Substring(7, DataFW.Length - 10);
                    break;
                default:
                    DataFW = DataFW.Substring(7, DataFW.Length - 10);
                    break;
            }

        }

        public bool VerificaScontrinoReso(Cassa parametriCassa, string progressivoScontrino, string matricolaRegistratore, DateTime dataScontrino, DataParameters parametriCustom, out string messaggioErrore)
        {
            messaggioErrore = string.Empty;
            StringBuilder comando = new StringBuilder();

            try
            {
                comando.Clear();
                comando.AppendFormat("=r/&{0}", dataScontrino.ToString("ddMMyy"));

                string numeroScontrino = progressivoScontrino.Substring(0, progressivoScontrino.IndexOf('-'));
                string numerIdRegistratore = progressivoScontrino.Substring(progressivoScontrino.IndexOf('-') + 1, progressivoScontrino.Length - progressivoScontrino.IndexOf('-') - 1);

                comando.AppendFormat("/[{0}/]{1}", numeroScontrino, numerIdRegistratore);

                if (!string.IsNullOrWhiteSpace(matricolaRegistratore))
                    comando.AppendFormat("/({0})", matricolaRegistratore.ToUpper());

                comando.Append("/*2");

                if (!SendCommandVerificaReso(comando, out messaggioErrore))
                    return (false);

                return (true);
            }
            catch (Exception ex)
            {
                messaggioErrore = "Errore " + ex.ToString();
                return (false);
            }
        }

        #endregion
    }
}
