namespace Obdevia.Games.My90s.Data
{
    /// <summary>
    /// The value indexes GamePlayController's game fields.
    /// </summary>
    public enum GameLevelType
    {
        Multiplechoice,
        ScrollMatch
    }
}
