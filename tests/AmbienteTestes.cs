using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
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
    /// separator, as it does when the exe is started (Mono's test domain leaves it off). The
    /// test certificate is in the user's store and the SEFAZ stand-in serves this folder.
    /// </summary>
    public class AmbienteTestes : IDisposable
    {
        public readonly string subjectCertificado;
        private readonly Process sefaz;

        public AmbienteTestes()
        {
            string pasta = AppDomain.CurrentDomain.BaseDirectory;
            if (!pasta.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                PropertyInfo setup = typeof(AppDomain).GetProperty("SetupInformationNoCopy", BindingFlags.NonPublic | BindingFlags.Instance);
                pasta += Path.DirectorySeparatorChar;
                ((AppDomainSetup)setup.GetValue(AppDomain.CurrentDomain)).ApplicationBase = pasta;
            }

            subjectCertificado = Executa("bash", "\"" + pasta + "certificado.sh\"").StandardOutput.ReadToEnd().Trim();

            TcpListener livre = new TcpListener(IPAddress.Loopback, 0);
            livre.Start();
            int porta = ((IPEndPoint)livre.LocalEndpoint).Port;
            livre.Stop();
            sefaz = Executa("mono", "\"" + pasta + "sefaz.exe\" \"" + pasta + "\" " + porta);
            sefaz.StandardOutput.ReadLine();
        }

        internal static Process Executa(string programa, string argumentos)
        {
            ProcessStartInfo info = new ProcessStartInfo(programa, argumentos);
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            return Process.Start(info);
        }

        public void Dispose()
        {
            sefaz.Kill();
        }
    }
}
