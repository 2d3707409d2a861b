/*
 * Holds the string names for the sign-in, sign-out and unauthorized-error notifications.
 */
namespace Dorribex.Services.Views
{
    public static class NotificationNameConstants
    {
        public static readonly string SignIn = "SignIn";
        public static readonly string SignOut = "SignOut";
        public static readonly string UnauthorizedError = "UnauthorizedError";
    }
}
