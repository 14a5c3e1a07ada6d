namespace Obdevia.Games.My90s.Data
{
    /// <summary>
    /// The value indexes MultipleChoiceElement.GameChoiceContainers: one value per container.
    /// </summary>
    public enum ChoiceGridType
    {
        TwoByTwo
    }
}
