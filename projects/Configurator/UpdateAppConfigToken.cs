/*
 * Carries a license-update flag, a success flag and a callback between callers.
 */
using System;

namespace Configurator
{
    public class UpdateAppConfigToken
    {
        public bool UpdateLicense { get; set; }
        public bool Success { get; set; }
        public Action Callback { get; set; }
    }
}
