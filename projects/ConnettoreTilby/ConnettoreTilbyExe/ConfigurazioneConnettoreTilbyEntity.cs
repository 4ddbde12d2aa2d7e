/*
 * Holds the connector configuration that Program reads through the REST card client: a
 * configuration id and a list of rows, each describing one synchronization job with its type, run
 * order, URI, frequency, enabled flag and last and next run times.
 */
using System;
using System.Collections.Generic;

namespace Pellarex.ConnettoreTilbyExe
{
    public class ConfigurazioneConnettoreTilbyEntity
    {
        public int IdConfigurazione { get; set; }
        public List<RigaConfigurazioneConnettoreTilby> RigheSincronizzazione { get; set; }
    }

    public class RigaConfigurazioneConnettoreTilby
    {
        public int IdConfigurazione { get; set; }
        public int IdRiga { get; set; }
        public int NumeroRiga { get; set; }
        public Int16 TipoSincronizzazione { get; set; }
        public int OrdinamentoEsecuzione { get; set; }
        public string URI { get; set; }
        public int Frequency { get; set; }

        /// <summary>
        /// Program calls a row only when this is at or before the current time, then overwrites it
        /// in memory with the value the remote call returns.
        /// </summary>
        public DateTime NextExecution { get; set; }
        public DateTime LastExecution { get; set; }

        public bool Enabled { get; set; }
    }
}
