/*
 * Reports a server installation by checking whether the agent executable sits in the application's
 * base directory.
 */
using System;
using System.IO;

namespace Pellarex.EstroAF.Core
{
    public static class EnvironmentHelper
    {
        public static bool IsOnServerInstallation()
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "EstroAFAgent.exe");
            return File.Exists(path);
        }
    }
}
