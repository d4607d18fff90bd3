using System.Configuration;

namespace LanviVex.Tests.Configuration
{
    /// <summary>
    /// The spies of a <see cref="ZalvitecTestSection"/>, keyed on their type.
    /// </summary>
    public class SpyTestCollectionElement : ConfigurationElementCollection
    {
        protected override ConfigurationElement CreateNewElement()
        {
            return new SpyTestElement();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((SpyTestElement)element).Type;
        }
    }

    /// <summary>
    /// A spy: the name of a type that implements
    /// <see cref="FixtureSpy"/> or <see cref="UnitTestSpy"/>.
    /// </summary>
    public class SpyTestElement : ConfigurationElement
    {
        [ConfigurationProperty("type", IsRequired = true, IsKey = true)]
        public string Type
        {
            get
            {
                return (string)base["type"];
            }
        }
    }
}
