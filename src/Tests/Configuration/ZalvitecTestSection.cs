/*
 * Declares a configuration section whose default collection, read and written under the "spies"
 * key, is typed as SpyTestCollectionElement.
 */
using System.Configuration;

namespace LanviVex.Tests.Configuration
{
    public class ZalvitecTestSection : ConfigurationSection
    {
        [ConfigurationProperty("spies", IsDefaultCollection = true)]
        public SpyTestCollectionElement Spies
        {
            get
            {
                return (SpyTestCollectionElement)base["spies"];
            }
            set
            {
                base["spies"] = value;
            }
        }
    }
}
