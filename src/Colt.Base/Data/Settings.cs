/*
 * Holds the user settings, whose defaults are one-click trading enabled and the topmost mode set
 * to Terminal.
 */
namespace Colt.Base.Data
{
    public class Settings
    {
        public bool OneClickEnabled { get; set; }
        public TopmostType TopmostType { get; set; }

        public Settings()
        {
            OneClickEnabled = true;
            TopmostType = TopmostType.Terminal;
        }
    }
}
