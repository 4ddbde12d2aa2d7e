/*
 * Sets up the document navigation panel for expense notes. After each data load it appends a
 * Movimentazione Analitica filter that is checked by default and enabled only when the Analitica
 * module is licensed. Changes to items in the Filtri list are handled here and not passed to the
 * base class, while changes in any other slave list go to the base.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.TimeSheet
{
    public class NoteSpeseNavigazioneDocManager : UIManagerBase
    {
        public NoteSpeseNavigazioneDocEntity Entity
        {
            get { return (NoteSpeseNavigazioneDocEntity)mEntity; }
        }

        public override void OnInit()
        {
            base.OnInit();
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            Entity.Filtri.Add(
                new DocumentNavigatonFilterEntity
                {
                    Text = "Movimentazione Analitica",
                    IsChecked = true,
                    IsEnabled = LicenseHelper.IsEnabled(ModuliGestionali.Analitica)
                });
        }

        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            if (e.DataSlave == nameof(Entity.Filtri))
            {
                if (e.Property == nameof(DocumentNavigatonFilterEntity.IsChecked))
                {
                    string Filtro = ((DocumentNavigatonFilterEntity)e.CurrentItem).Text;
                }
            }
            else
                base.OnDataSlaveChanged(e);
        }
    }
}
