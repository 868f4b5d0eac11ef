/*
 * Describes one window entry read from application configuration. The entry has a required
 * className attribute, three boolean flags that default to false when absent, and two sequence
 * strings that default to empty. Each attribute is declared once as a static
 * ConfigurationProperty, and all six are gathered into one shared collection that the Properties
 * override hands to the configuration framework. Each getter casts the value the framework stored
 * for its property.
 */
using System.Configuration;

namespace Intel.WiDi.WindowManager.Configuration
{
    internal class WindowElement : ConfigurationElement
    {
        /// <summary>
        /// Because className is required, a window element without it raises a configuration error
        /// when the section is loaded.
        /// </summary>
        private static readonly ConfigurationProperty ClassNameProperty = new ConfigurationProperty("className", typeof(string), null, ConfigurationPropertyOptions.IsRequired);
        private static readonly ConfigurationProperty IgnoreProperty = new ConfigurationProperty("ignore", typeof(bool), false, ConfigurationPropertyOptions.None);
        private static readonly ConfigurationProperty IgnoreChildOnlyProperty = new ConfigurationProperty("ignorechildonly", typeof(bool), false, ConfigurationPropertyOptions.None);
        private static readonly ConfigurationProperty NoMaximizeProperty = new ConfigurationProperty("nomaximize", typeof(bool), false, ConfigurationPropertyOptions.None);
        /// <summary>
        /// The empty-string defaults mean an unset sequence reads back as an empty string, not
        /// null.
        /// </summary>
        private static readonly ConfigurationProperty FullScreenEnterSequenceProperty = new ConfigurationProperty("fullScreenEnterSequence", typeof(string), string.Empty, ConfigurationPropertyOptions.None);
        private static readonly ConfigurationProperty FullScreenExitSequenceProperty = new ConfigurationProperty("fullScreenExitSequence", typeof(string), string.Empty, ConfigurationPropertyOptions.None);

        /// <summary>
        /// Only attributes listed here are recognised, so any other attribute name on the element
        /// is rejected by the configuration framework.
        /// </summary>
        private static readonly ConfigurationPropertyCollection ConfigProperties = new ConfigurationPropertyCollection
        {
            ClassNameProperty,
            IgnoreProperty,
            IgnoreChildOnlyProperty,
            NoMaximizeProperty,
            FullScreenEnterSequenceProperty,
            FullScreenExitSequenceProperty
        };

        public string ClassName
        {
            get { return (string) base[ClassNameProperty]; }
        }

        public bool Ignore
        {
            get { return (bool) base[IgnoreProperty]; }
        }

        public bool IgnoreChildOnly
        {
            get { return (bool)base[IgnoreChildOnlyProperty]; }
        }

        public bool NoMaximize
        {
            get { return (bool)base[NoMaximizeProperty]; }
        }

        public string FullScreenEnterSequence
        {
            get { return (string) base[FullScreenEnterSequenceProperty]; }
        }

        public string FullScreenExitSequence
        {
            get { return (string) base[FullScreenExitSequenceProperty]; }
        }

        protected override ConfigurationPropertyCollection Properties
        {
            get { return ConfigProperties; }
        }
    }
}
