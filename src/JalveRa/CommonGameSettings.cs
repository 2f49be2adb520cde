/*
 * Shared game settings holder that carries only a minimum required version string.
 */
namespace JalveRa
{
    public class CommonGameSettings
    {
        public string minRequiredVersion;
    }
}
