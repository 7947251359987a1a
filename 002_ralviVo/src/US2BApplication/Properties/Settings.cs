namespace US2BApplication.Properties
{
    /// <summary>
    /// The program's settings, at their defaults.
    /// </summary>
    internal sealed class Settings
    {
        public static Settings Default { get; } = new Settings();

        /// <summary>
        /// Whether the hardware window stays visible when the hardware starts.
        /// </summary>
        public bool HardwareVisible { get; set; } = false;
    }
}
