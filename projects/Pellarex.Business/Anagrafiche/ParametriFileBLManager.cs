/*
 * Manages the ParametriFileBLEntity card and shows a message when NumeroIscrizioneAlbo is not a
 * whole number, without changing or rejecting the value.
 */
using Pellarex.EstroAF;

namespace Pellarex.Anagrafiche
{
    public class ParametriFileBLManager : UIManagerBase
    {
        protected CardCommand mServerCommand;

        public ParametriFileBLManager()
        {
        }
        public ParametriFileBLEntity Entity
        {
            get { return (ParametriFileBLEntity)mEntity; }
        }

        public override void OnInit()
        {
            mServerCommand = CreateCommand<CardCommand>();
        }
        protected override void OnAfterAction(string action)
        {
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            switch (e.Property)
            {
                case "NumeroIscrizioneAlbo":
                    int numeroIscrizioneAlbo = 0;
                    // A blank value is accepted; otherwise int.TryParse must succeed, so "12a" or
                    // a value beyond int range shows the message. The parsed number is discarded.
                    if (!string.IsNullOrWhiteSpace(Entity.NumeroIscrizioneAlbo) && !int.TryParse(Entity.NumeroIscrizioneAlbo, out numeroIscrizioneAlbo))
                    {
                        ClientCommand.ShowUserMessage(new TextItem("Il numero iscrizione albo deve essere un numero", -1));
                    }
                    break;
            }
        }
    }
}
