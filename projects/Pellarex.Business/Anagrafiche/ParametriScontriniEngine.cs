/*
 * Card engine for receipt parameters whose only logic of its own is save validation. It checks the
 * customer stock causale and each cash register's connection settings; all other steps go straight
 * to the base engine.
 */
#region Namespace

using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System.Net;

#endregion

namespace Pellarex.Anagrafiche
{/// <summary>
 /// Scheda parametri scontrini
 /// </summary>
    public class ParametriScontriniEngine : CardEngineBase
    {
        #region Constructors

        protected ParametriScontriniEngine(string item)
            : base(item)
        {
        }

        #endregion

        #region Properties

        protected ParametriScontriniEntity Entity => mBusinessEntity as ParametriScontriniEntity;

        #endregion

        #region Public and protected methods

        protected override AbstractCardEntity Read()
        {
            return base.Read();
        }

        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            return base.Read(pkValue, onlyBrowsing);
        }

        protected override void PrepareUpdate()
        {
            base.PrepareUpdate();
        }

        protected override void CheckUpdate(MessageList messageList)
        {
            #region Controlli base

            base.CheckUpdate(messageList);

            #endregion

            #region Controlli Specifici

            // An error is added only when the causale lookup is valid and its Bollettario is
            // blank. A blank code or an invalid lookup adds nothing here.
            if (!string.IsNullOrWhiteSpace(Entity.CodCausaleCliente))
            {
                var causale = AlbeTorCommon.GetCausaliMagazzino(AlbeTor, Entity.CodCausaleCliente);

                if (causale.IsValid && string.IsNullOrWhiteSpace(causale.Bollettario))
                {
                    messageList.Add(new MessageItem(
                        "La Causale con Anagrafica Cliente non contiente nessun Bollettario.",
                        -1, Entity.CodCausaleCliente, MessageType.Error));
                }
            }

            // Each cash register row is checked on its own, and its Workstation is named in the
            // message.
            foreach (var parametriRigaCassa in Entity.RigheCassa)
            {
                // Serial and LAN settings are mutually exclusive. A port other than Nessuna or a
                // speed other than Nessuno, together with any IP or LAN port, is an error. A row
                // can collect several errors, since the IP checks below still run.
                if ((parametriRigaCassa.PortaCOMCassa != PortaCOMCassa.Nessuna || parametriRigaCassa.VelocitaCOMCassa != VelocitaCOMCassa.Nessuno) &&
                    (!string.IsNullOrWhiteSpace(parametriRigaCassa.IndirizzoIP) ||
                    !string.IsNullOrWhiteSpace(parametriRigaCassa.Porta)))
                {
                    messageList.Add(new MessageItem(
                        "Non è possibile indicare i parametri di connessione tramite seriale e tramite LAN per la cassa collegata alla Workstation {0}.",
                        -1, MessageType.Error, parametriRigaCassa.Workstation));
                }

                // A LAN port without an IP address passes these checks. The port is only tested
                // for being non-blank, not for being numeric.
                if (!string.IsNullOrWhiteSpace(parametriRigaCassa.IndirizzoIP))
                {
                    // Both IPv4 and IPv6 text pass this check, while a dotted value with an octet
                    // above 255 fails. The parsed address itself is not used.
                    if (!IPAddress.TryParse(parametriRigaCassa.IndirizzoIP, out var indirizzoIP))
                    {
                        messageList.Add(new MessageItem(
                            "Indirizzo IP non valido per la cassa collegata alla Workstation {0}.",
                            -1, MessageType.Error, parametriRigaCassa.Workstation));
                    }

                    if (string.IsNullOrWhiteSpace(parametriRigaCassa.Porta))
                    {
                        messageList.Add(new MessageItem(
                            "Porta non valida per la cassa collegata alla Workstation {0}.",
                            -1, MessageType.Error, parametriRigaCassa.Workstation));
                    }
                }
            }
            #endregion
        }

        protected override void Update(DataDB db)
        {
            #region Aggiornamento

            base.Update(db);

            #endregion
        }

        #endregion
    }
}
