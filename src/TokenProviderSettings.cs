namespace GALREVAN.Framework.Common.Configs
{
    /// <summary>
    /// The TokenProviderSettings section; Key also encrypts exported data.
    /// </summary>
    public class TokenProviderSettings
    {
        public string Key { get; set; }
    }
}
