namespace Nornevik.Ixrira.Vpn.Client.Messages.Properties
{
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// Strongly typed access to Resources.resx; the message texts are looked up by key.
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new ResourceManager("Nornevik.Ixrira.Vpn.Client.Messages.Properties.Resources", typeof(Resources).Assembly);

                return resourceMan;
            }
        }

        internal static CultureInfo Culture { get; set; }
    }
}
