/*
 * Holds a static BeepOnError flag and a single SoundPlayer, which is created on the first Beep
 * call and reused for each later Play.
 */
using System.Media;

namespace Pellarex.EstroAF.WPF.Core
{
    public class ControlHelper
    {
        static private bool mBeepOnError = true;
        static private SoundPlayer mPlayer = null;

        public static bool BeepOnError { get => mBeepOnError; set => mBeepOnError = value; }

        public static void Beep()
        {
            if (mPlayer==null)
            {
                mPlayer = new SoundPlayer();
            }
            mPlayer.Play();
        }
    }
}
