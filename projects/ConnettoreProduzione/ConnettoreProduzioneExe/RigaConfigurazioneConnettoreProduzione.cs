/*
 * One scheduled row of the connector configuration: the view name, command type and frequency sent
 * to the server, plus the Enabled flag and the execution times that decide whether Program runs it
 * in a cycle.
 */
using System;

namespace Pellarex.ConnettoreProduzioneExe
{
    public class RigaConfigurazioneConnettoreProduzione
    {
        public RigaConfigurazioneConnettoreProduzione()
        {

        }

        public int IdConfigurazione { get; set; }
        public int IdRiga { get; set; }
        public int NumeroRiga { get; set; }
        public short TipoComando { get; set; }
        public string NomeVista { get; set; }
        public int Frequency { get; set; }
        public DateTime NextExecution { get; set; }
        public DateTime LastExecution { get; set; }
        public bool Enabled { get; set; }
    }
}
