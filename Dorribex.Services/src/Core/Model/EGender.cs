namespace Dorribex.Services.Core.Model
{
    /// <summary>
    /// Gender shown in the account screen; a missing gender is null.
    /// </summary>
    public enum EGender
    {
        Male,
        Female
    }
}
