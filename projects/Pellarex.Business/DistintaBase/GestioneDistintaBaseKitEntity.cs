/*
 * Models a bill of materials of kit type, whose rows always move with a fixed quantity. It reports
 * a constant type, exposes its serialized rows through GetRigheLegami, and overrides two hooks:
 * OnIsValid adds kit checks after the base checks, and SetRigaLegamiDistintaBase normalises each
 * row before handing it to the base.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.DistintaBase
{
    /// <summary>
    /// Gestisce una entità Distinta Base di tipo Kit:
    /// Il Kit è una distinta in cui tutti i materiali vengono movimentati sempre e sempre a quantità fissa in esplosione.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class GestioneDistintaBaseKitEntity : GestioneDistintaBaseEntityBase
    {
        [DataMember(Name = "T12")]
        [ColumnAttribute(Name = "TipoDistinta")]
        public override TipoDistintaBase TipoDistintaBase
        {
            // The value is constant; with no setter, the mapped TipoDistinta value always comes
            // from the class itself.
            get { return TipoDistintaBase.DistintaBaseKit; }
        }

        [DataMember()]
        public ObservableSlave1N<RigaLegameDistintaBaseKit> RigheLegami { get; set; }

        /// <summary>
        /// Returns the RigheLegami instance itself, so validation and the row extensions act on the
        /// live collection.
        /// </summary>
        public override IList GetRigheLegami()
            => RigheLegami;

        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
            RowValidations ruleMateriali = new RowValidations();

            // Nessuna riga impostata.
            if (GetRigheLegami().Count == 0)
            {
                // An empty kit gets a single error naming its code, and no row rule is registered.
                messageList.Add(new MessageItem(
                    "Impostare righe di materiali al Kit {0}",
                    -1,
                    MessageType.Error,
                    new String[] { CodiceDistinta.ToString() }));
            }
            else
            {
                // Matches rows whose child code is non-blank and equal to the kit code, and
                // reports the row position.
                ruleMateriali.Add(new RowValidation<RigaLegameDistintaBase>()
                {
                    Predicate = riga => !String.IsNullOrWhiteSpace(riga.CodiceFiglio) && riga.CodiceFiglio == CodiceDistinta,
                    Message = (riga, posizione) => new MessageItem(
                        "Riga: {0} - Impostare un codice Articolo differente dal codice Kit",
                        -1,
                        MessageType.Error,
                        new String[] { posizione })
                });
            }

            // Runs in both branches; with no rows the rule set is empty.
            this.GetRigheLegami<RigaLegameDistintaBase>().CheckValidationRules(ruleMateriali, messageList);
        }

        public override void SetRigaLegamiDistintaBase(RigaLegameDistintaBase riga, RigaLegameDistintaBaseResult result)
        {
            if (result != null)
            {
                // Non si può gestire un articolo in modo diretto.
                if ((result.TipoFiglio == TipoRigaLegameDistintaBase.Articolo)
                    || (result.TipoFiglio == TipoRigaLegameDistintaBase.Terzista)
                    || (result.TipoFiglio == TipoRigaLegameDistintaBase.Servizio)
                   ) 
                {
                    // Articolo, Terzista and Servizio all become Servizio; other types are copied,
                    // and a null result leaves TipoFiglio as it was.
                    riga.TipoFiglio = TipoRigaLegameDistintaBase.Servizio;
                }
                else
                {
                    riga.TipoFiglio = result.TipoFiglio;
                }
            }

            // Il Kit è per forza in quantità fissa.
            riga.TipoQuantita = TipoQuantitaDistinta.QtaFissa;
            base.SetRigaLegamiDistintaBase(riga, result);
        }
    }

    [DataContract(Name = "RigaLegameDistintaBaseKit", Namespace = "http://www.pellarex.it/entity")]
    public sealed class RigaLegameDistintaBaseKit: RigaLegameDistintaBase
    {
    }
}
