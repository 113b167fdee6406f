using System;
using System.IO;
using System.Reflection;
using Xunit;

namespace sincronizador_xml_nfe.Tests
{
    [CollectionDefinition("Aplicacao")]
    public class ColecaoAplicacao : ICollectionFixture<AmbienteTestes>
    {
    }

    /// <summary>
    /// The test domain as the program sees itself: the application folder ends with its
    /// separator, as it does when the exe is started (Mono's test domain leaves it off).
    /// </summary>
    public class AmbienteTestes
    {
        public AmbienteTestes()
        {
            string pasta = AppDomain.CurrentDomain.BaseDirectory;
            if (!pasta.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                PropertyInfo setup = typeof(AppDomain).GetProperty("SetupInformationNoCopy", BindingFlags.NonPublic | BindingFlags.Instance);
                ((AppDomainSetup)setup.GetValue(AppDomain.CurrentDomain)).ApplicationBase = pasta + Path.DirectorySeparatorChar;
            }
        }
    }
}
