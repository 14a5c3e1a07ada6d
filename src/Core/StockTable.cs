namespace Obdevia.Games.My90s.Core
{
    /// <summary>
    /// Keys of Warehouse's prefab addresses, one enum per group.
    /// </summary>
    public static class StockTable
    {
        public enum System
        {
            SettingsDialog
        }

        public enum Dialogs
        {
            QuickInfoDialog
        }

        public enum Components
        {
            NumberIncrement
        }
    }
}
