public class SocialWindowsController
{
    /// <summary>
    /// Set while the Facebook window is open.
    /// </summary>
    public static bool IS_FB_OPENED;
}
