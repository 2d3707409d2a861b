namespace Dorribex.Services.Views.DorribexDetail
{
    /// <summary>
    /// What a SYNC/CANCEL button does when clicked. It is kept in the button's Tag.
    /// </summary>
    public enum ButtonSyncAction
    {
        Sync,
        CancelSync
    }
}
