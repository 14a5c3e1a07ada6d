namespace Obdevia.Games.My90s.Core
{
    /// <summary>
    /// A field that is never set reads as Locked, the zero value.
    /// </summary>
    public enum LevelStatus
    {
        Locked,
        Unlocked,
        Completed
    }
}
