/*
 * Pairs a callback delegate with a success flag, both plain auto-properties.
 */
namespace Configurator {
    
    
    public class CreateZalnoLioToken {

        public System.Action Callback { get; set; }

        public bool Success
        {
            get; set;
        }
    }
}
