namespace Obdevia.Games.My90s.UI
{
    /// <summary>
    /// A field that is never set reads as GenericAwardDialog, the zero value.
    /// </summary>
    public enum AwardDialogType
    {
        GenericAwardDialog,
        FTMoneyAwardDialog
    }
}
