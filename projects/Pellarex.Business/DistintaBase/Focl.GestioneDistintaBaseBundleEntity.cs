/*
 * Partial class of the bundle bill of materials: exposes its link rows, validates them after the
 * base checks, and sets each row's type and quantity kind before the base class fills the row.
 */
namespace Pellarex.DistintaBase
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using System.Windows.Markup;
    using Pellarex.Enum;
    using Pellarex.EstroAF;

    public partial class GestioneDistintaBaseBundleEntity
    {
        #region Properties

        [DataMemberAttribute]
        public ObservableSlave1N<RigaLegameDistintaBaseBundle> RigheLegami { get; set; }

        /// <summary>
        /// Hands the typed RigheLegami to base-class code, and to the validation below, as an
        /// untyped list.
        /// </summary>
        public override IList GetRigheLegami()
        {
            return this.RigheLegami;
        }

        #endregion
        #region Validation

        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);

            RowValidations rowValidations = new RowValidations();

			// An empty bundle only gets an info message with its code; no row rule is added, so
			// the check below runs with an empty rule set.
			if (this.GetRigheLegami().Count == 0)
			{
                messageList.Add(new MessageItem(@"Impostare righe di materiali al Bundle {0}", -1, MessageType.Info, CodiceDistinta));
			}
			else 
			{
	            // Targets rows whose child code is non-blank and equal to the bundle's own code,
	            // reporting the row position.
	            rowValidations.Add(new RowValidation<RigaLegameDistintaBase>()
	            {
                    Predicate = a => !string.IsNullOrWhiteSpace(a.CodiceFiglio) && a.CodiceFiglio == CodiceDistinta,
	                Message = (row, pos) => new MessageItem(@"Riga: {0} - Impostare un codice Articolo differente dal codice Bundle", -1, MessageType.Info, pos)
	            });
			}

            RigheLegameExt.CheckValidationRules(this.GetRigheLegami<RigaLegameDistintaBase>(), rowValidations, messageList);
        }
        #endregion

        /// <summary>
        /// Imposta i valori della riga di legame della distinta Bundle
        /// </summary>
        /// <param name="riga">La riga da impostare</param>
        /// <param name="result">I dati da cui impostare la riga</param>
        public override void SetRigaLegamiDistintaBase(RigaLegameDistintaBase riga, RigaLegameDistintaBaseResult result)
        {
            if (result != null)
            {
				// Normale, Tecnico and OpzioneBloccata all become Tecnico; any other type is
				// copied, and a null result leaves the type unchanged.
				if (result.TipoFiglio == TipoRigaLegameDistintaBase.Normale || result.TipoFiglio == TipoRigaLegameDistintaBase.Tecnico || result.TipoFiglio == TipoRigaLegameDistintaBase.OpzioneBloccata)
				{
					riga.TipoFiglio = TipoRigaLegameDistintaBase.Tecnico;
				}
				else
				{
                    riga.TipoFiglio = result.TipoFiglio;
				}
            }

            // Every bundle row gets a fixed quantity, whatever the result holds.
            riga.TipoQuantita = TipoQuantitaDistinta.QtaFissa;
            base.SetRigaLegamiDistintaBase(riga, result);
        }

    }
}
