// Stand-in for the launch monitor SDK's obfuscated string table: the member 006_BallFlight calls,
// with no text (the strings stay hidden).
namespace Strings
{
    internal static class StringTable
    {
        internal static string GetString60() { return null; }
    }
}
