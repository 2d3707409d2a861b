namespace Dorribex.Services.Views.About
{
    /// <summary>
    /// Controller of the About screen. The screen only shows the program's name and version, so
    /// there is nothing to initialise.
    /// Controller is part of the MVC UI design pattern
    /// </summary>
    public class AboutViewController : BaseViewController
    {
    }
}
