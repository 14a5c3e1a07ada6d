namespace Obdevia.Games.My90s.Data
{
    /// <summary>
    /// A field that is never set reads as Fixednumber, the zero value.
    /// </summary>
    public enum ChoiceType
    {
        Fixednumber,
        Random
    }
}
