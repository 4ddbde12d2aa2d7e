/*
 * Configures the invoicing-type card: on init it creates a card command and hides
 * ScontrinoFiscaleIVA from the document-type combo, so that type is not offered there.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;
using Pellarex;
using Pellarex.Enum;
using System.Windows.Controls;

namespace Pellarex.Vendite
{
    public class TipologiaFatturazioneManager : UIManagerBase
    {
               
        protected CardCommand mCommand;


        #region Properties

        #region ControlDescriptor
        #endregion ControlDescriptor

        #region ComboControlDescriptor
        public ComboControlDescriptor TipologiaDocumentoFatturazione { get; protected set; }
        #endregion

        #region CodeControlDescriptor
        #endregion CodeControlDescriptor

        #endregion Properties

        #region Methods
        public override void OnInit()
        {
            mCommand = CreateCommand<CardCommand>();

            // HiddenValues takes the integer value of the enum, hence the cast; every other
            // document type stays visible.
            TipologiaDocumentoFatturazione.HiddenValues.Add((int)TipologiaDocumento.ScontrinoFiscaleIVA);
        }

        public TipologiaFatturazioneEntity Entity
        {
            get
            {
                return mEntity as TipologiaFatturazioneEntity;
            }
        }

        #endregion Methods
    }
}
