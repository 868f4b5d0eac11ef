using System.Configuration;

namespace Intel.WiDi.WindowManager.Configuration
{
    /// <summary>
    /// Reads the section registered under DefaultConfigurationName. The window elements sit
    /// directly inside it, next to two optional boolean attributes.
    /// </summary>
    internal class WiDiWidigetSection : ConfigurationSection
    {
        /// <summary>
        /// The defined name of the configuration that contains an <see cref="WiDiWidigetSection" />.
        /// </summary>
        public const string DefaultConfigurationName = "WiDiRemote";

        private static readonly ConfigurationPropertyCollection ConfigProperties;

        private static readonly ConfigurationProperty WindowsProperty;
        private static readonly ConfigurationProperty IndividualWindowSelectionModeEnabledProperty;
        private static readonly ConfigurationProperty DebugModeEnabledProperty;

        static WiDiWidigetSection()
        {
            ConfigProperties = new ConfigurationPropertyCollection();

            // An empty name with IsDefaultCollection lets window elements appear directly under
            // the section element, with no wrapper element around them.
            WindowsProperty = new ConfigurationProperty(string.Empty, typeof(WindowElementCollection), null, ConfigurationPropertyOptions.IsDefaultCollection | ConfigurationPropertyOptions.IsRequired);
            ConfigProperties.Add(WindowsProperty);

            IndividualWindowSelectionModeEnabledProperty = new ConfigurationProperty("individualWindowSelectionModeEnabled", typeof(bool), null, ConfigurationPropertyOptions.None);
            ConfigProperties.Add(IndividualWindowSelectionModeEnabledProperty);

            DebugModeEnabledProperty = new ConfigurationProperty("debugModeEnabled", typeof(bool), null, ConfigurationPropertyOptions.None);
            ConfigProperties.Add(DebugModeEnabledProperty);
        }

        /// <summary>
        /// Gets the <see cref="WiDiWidigetSection" /> element from the <see cref="ConfigurationManager" />.
        /// </summary>
        public static WiDiWidigetSection Configuration
        {
            get
            {
                // The as-cast yields null when the section is absent or declared with another
                // type, so callers must check for null.
                return ConfigurationManager.GetSection(DefaultConfigurationName) as WiDiWidigetSection;
            }
        }
        
        /// <summary>
        /// Gets the configured collection of windows.
        /// </summary>
        public WindowElementCollection Windows
        {
            get { return (WindowElementCollection) base[WindowsProperty]; }
        }
        
        /// <summary>
        /// Gets the setting for enabling/disabling window selection mode.
        /// </summary>
        public bool IndividualWindowSelectionModeEnabled
        {
            get { return (bool) base[IndividualWindowSelectionModeEnabledProperty]; }
        }

        /// <summary>
        /// Gets the setting for enabling/disabling logging to file without
        /// having to recompiled the executable.
        /// </summary>
        /// <remarks>
        /// The default is setting is <b>false</b> which does not log to file.
        /// This setting is applicable to debug and release configurations.
        /// </remarks>
        public bool DebugModeEnabled
        {
            get { return (bool) base[DebugModeEnabledProperty]; }
        }

        /// <summary>
        /// Returning the static collection makes the base class use exactly these properties, so an
        /// attribute not listed here fails when the section loads.
        /// </summary>
        protected override ConfigurationPropertyCollection Properties
        {
            get { return ConfigProperties; }
        }
    }
}
