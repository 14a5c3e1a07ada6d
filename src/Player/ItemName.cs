namespace Obdevia.Games.My90s.Player
{
    /// <summary>
    /// Hint items; the value is the item's index in Inventory's title and description lists.
    /// </summary>
    public enum ItemName
    {
        Eraser,
        MemoryBread
    }
}
