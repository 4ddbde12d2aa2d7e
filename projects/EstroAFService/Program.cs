/*
 * Entry point that passes one service instance to the service control manager, which then calls
 * its start and stop handlers.
 */
using Pellarex.Agent;
using Pellarex.Agent.Schedule;
using Pellarex.EstroAF.Engines.Core;
using System.ServiceProcess;

namespace EstroAFService
{
    static class Program
    {
        /// <summary>
        /// Punto di ingresso principale dell'applicazione.
        /// </summary>
        static void Main()
        {
            ServiceBase.Run(new ServiceBase[]
                                {
                                    new EstorAFAgent()
                                });

        }
    }
}
