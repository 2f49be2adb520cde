/*
 * Constant string identifiers for shared resource sets; values can differ from member names, as
 * scores holds "scoreData".
 */
namespace JalveRa.Events
{
    public static class CommonResourceIds
    {
        public const string Player = "player";
        public const string GameSettings = "gameSettings";
        public const string scores = "scoreData";
        public const string links = "links";
        public const string Prices = "prices";
        public const string Hubs = "hubs";
    }
}
