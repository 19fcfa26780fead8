public static class AssetLoadingManagerExtensions
{
    /// <summary>
    /// The asset bundle name of an asset group, e.g. DOGS gives "dogs".
    /// </summary>
    public static string GetString(this AssetLoadingManager.Assets asset)
    {
        return asset.ToString().ToLowerInvariant();
    }
}
