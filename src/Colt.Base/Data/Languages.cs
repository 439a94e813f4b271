/*
 * Maps a terminal language name to a numeric code: either Chinese variant gives 2052, and any
 * other name, including null, gives 9.
 */
namespace Colt.Base.Data
{
    public static class Languages
    {
        public static int GetLanguageCode(string terminalLanguage)
        {
            if (terminalLanguage == "Chinese (Traditional)" || terminalLanguage == "Chinese (Simplified)")
            {
                return 2052;
            }
            return 9;
        }
    }
}
