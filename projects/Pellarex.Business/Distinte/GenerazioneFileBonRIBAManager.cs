/*
 * Limits the file-type choice on the BonRIBA generation screen after data loads: the read-only
 * values are reset, and value 1 is locked when the RelazioniBancarie module is not licensed.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Pellarex.Distinte
{
	public class GenerazioneFileBonRIBAManager : GenerazioneFileBonificiManager
	{
        public GenerazioneFileBonRIBAManager() { }

        public GenerazioneFileBonRIBAEntity Entity
        {
            get
            {
                return this.mEntity as GenerazioneFileBonRIBAEntity;
            }
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            TipoFileDaGenerare.ReadonlyValues.Clear();

            if (!LicenseHelper.IsEnabled(Enum.ModuliGestionali.RelazioniBancarie))
            {
                TipoFileDaGenerare.ReadonlyValues.Add(1);
            }
        }
    }
}
