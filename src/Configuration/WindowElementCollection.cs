using System.Configuration;

namespace Intel.WiDi.WindowManager.Configuration
{
    /// <summary>
    /// Collection of automated window configuration entries.
    /// </summary>
    [ConfigurationCollection(typeof(WindowElement), CollectionType = ConfigurationElementCollectionType.BasicMap)]
    internal class WindowElementCollection : ConfigurationElementCollection
    {
        /// <summary>
        /// Shared empty property set, so the collection itself declares no attributes of its own;
        /// only its child "window" entries carry settings.
        /// </summary>
        private static readonly ConfigurationPropertyCollection ConfigProperties;

        // Necessary to avoid dialog box when user redefines <addNew> tag, according
        // to MSDN doc on System.Configuration.ConfigurationElementCollection.
        static WindowElementCollection()
        {
            ConfigProperties = new ConfigurationPropertyCollection();
        }

        /// <summary>
        /// Returns the ConfigurationPropertyCollection for this ConfigurationElementCollection instance.
        /// </summary>
        protected override ConfigurationPropertyCollection Properties { get { return ConfigProperties; } }

        /// <summary>
        /// Returns the ConfigurationElementCollectionType for this ConfigurationElementCollection instance.
        /// </summary>
        public override ConfigurationElementCollectionType CollectionType { get { return ConfigurationElementCollectionType.BasicMap; } }

        /// <summary>
        /// Returns the name for this ConfigurationElementCollection instance.
        /// </summary>
        protected override string ElementName { get { return "window"; } }

        /// <summary>
        /// Adds a WindowElement to this ConfigurationElementCollection instance if no such item already exists in the collection.
        /// </summary>
        /// <param name="item">
        /// A WindowElement to add to this ConfigurationElementCollection instance.
        /// </param>
        public void Add(WindowElement item)
        {
            BaseAdd(item);
        }

        /// <summary>
        /// Removes a WindowElement from the ConfigurationElementCollection instance.
        /// </summary>
        /// <param name="item">
        /// A WindowElement to remove from this ConfigurationElementCollection instance.
        /// </param>
        public void Remove(WindowElement item)
        {
            BaseRemove(item);
        }

        /// <summary>
        /// Removes an entry from a ConfigurationElementCollection instance.
        /// </summary>
        /// <param name="index">
        /// The index in the ConfigurationElementCollection instance of the entry to remove.
        /// </param>
        public void RemoveAt(int index)
        {
            BaseRemoveAt(index);
        }

        /// <summary>
        /// Indexer property for the ConfigurationElementCollection instance.
        /// </summary>
        /// <param name="index">
        /// The index of the WindowElement in ConfigurationElementCollection instance.
        /// </param>
        public WindowElement this[int index]
        {
            get { return (WindowElement)BaseGet(index); }
            set
            {
                // Remove any entry already at this index before inserting, so the new element
                // replaces it in place. Without the removal, the old entry would shift one
                // position down.
                if (this.BaseGet(index) != null)
                {
                    this.BaseRemoveAt(index);
                }
                base.BaseAdd(index, value);
            }
        }

        /// <summary>
        /// Indexer property for the ConfigurationElementCollection instance.
        /// </summary>
        public new WindowElement this[string name]
        {
            // Looks up by window class name, the key produced by GetElementKey; hides the base
            // indexer so callers get a typed WindowElement.
            get { return (WindowElement)BaseGet(name); }
        }

        /// <summary>
        /// Creates a new ConfigurationElement instance.
        /// </summary>
        protected override ConfigurationElement CreateNewElement()
        {
            // Called for each "window" entry read from configuration, so every child element is a
            // WindowElement.
            return new WindowElement();
        }

        /// <summary>
        /// Gets the element key for a specified element.
        /// </summary>
        /// <param name="element">The ConfigurationElement to return the key for.</param>
        /// <returns>A String that acts as the key for the specified ConfigurationElement.</returns>
        protected override object GetElementKey(ConfigurationElement element)
        {
            //return its class name property
            string key = string.Empty;
            // A null element or a non-WindowElement gets the empty-string key, so all such
            // elements share one key.
            if (element != null)
            {
                WindowElement item = element as WindowElement;
                if (item != null)
                {
                    // Entries are keyed by ClassName, so two entries with the same class name have
                    // the same key.
                    key = item.ClassName;
                }
            }
            return key;
        }
    }
}
