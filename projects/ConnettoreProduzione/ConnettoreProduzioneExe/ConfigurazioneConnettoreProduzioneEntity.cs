/*
 * Holds the connector configuration read from the server, with its list of per-view schedule rows.
 */
using System.Collections.Generic;

namespace Pellarex.ConnettoreProduzioneExe
{
    public class ConfigurazioneConnettoreProduzioneEntity
    {
        public int IdConfigurazione { get; set; }
        public List<RigaConfigurazioneConnettoreProduzione> RigheViste { get; set; }
    }
}
