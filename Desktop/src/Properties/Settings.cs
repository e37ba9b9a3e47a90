/*
 * Gives the partial Settings class an explicit, empty public constructor.
 */
namespace Desktop.Properties {
    
    
    internal sealed partial class Settings {
        
        public Settings() {
        }
    }
}
