/*
 * Drives the principal and frm_configuracoes windows, and a few invocaServicosNFE helpers, from
 * inside xUnit. Each test instance swaps the app folder's configuracoes_sincronizador.xml for
 * fixed content and puts the original text back in Dispose. The tests share that file,
 * Application.OpenForms and the Idle event, which is why parallel runs are switched off for the
 * assembly. Modal dialogs are handled through NaJanela, which has to be registered before the
 * click that opens the dialog, because its handler must already be waiting when that dialog's loop
 * goes idle.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace sincronizador_xml_nfe.Tests
{
    [Collection("Aplicacao")]
    public class TestesJanelas : IDisposable
    {
        /// <summary>
        /// BaseDirectory ends with the separator because AmbienteTestes forces it, so plain
        /// concatenation gives a valid path.
        /// </summary>
        private readonly string arquivo = AppDomain.CurrentDomain.BaseDirectory + "configuracoes_sincronizador.xml";
        private readonly string original;
        private readonly AmbienteTestes ambiente;

        public TestesJanelas(AmbienteTestes ambiente)
        {
            this.ambiente = ambiente;
            original = File.ReadAllText(arquivo);
            // Fixed values: organisation 7, branch 3 and certificate CN=Teste. The assertions
            // below compare against these.
            File.WriteAllText(arquivo, "<?xml version=\"1.0\"?><configuracoes><idOrganizacao>7</idOrganizacao><idFilial>3</idFilial><certificado>CN=Teste</certificado></configuracoes>");
        }

        public void Dispose()
        {
            // Runs even when the test fails, so later tests see the original settings.
            File.WriteAllText(arquivo, original);
        }

        internal static T Controle<T>(Control janela, string nome) where T : Control
        {
            // Searches every nested control. The [0] throws if no control has that name, and a
            // wrong T throws on the cast.
            return (T)janela.Controls.Find(nome, true)[0];
        }

        /// <summary>
        /// Runs acao on the named window once the modal loop that shows it is idle.
        /// </summary>
        internal static void NaJanela(string nome, Action<Form> acao)
        {
            // Set to null first so the lambda can refer to itself and unhook after it runs once.
            EventHandler aoFicarOcioso = null;
            aoFicarOcioso = (s, e) =>
            {
                Form janela = Application.OpenForms[nome];
                // Idle fires for any message loop, including the main one before the window
                // exists. Until the named form is open, the handler just waits for the next idle.
                if (janela == null) return;
                // Removed before acao runs, so a loop pumped or a dialog opened inside acao cannot
                // fire it again.
                Application.Idle -= aoFicarOcioso;
                acao(janela);
            };
            Application.Idle += aoFicarOcioso;
        }

        [Fact]
        public void PrincipalCarregaEMostraConfiguracoes()
        {
            using (principal janela = new principal())
            {
                Assert.Equal(AppDomain.CurrentDomain.BaseDirectory, janela.caminhoBaseAPP);
                Assert.Equal("CN=Teste", janela.certificado);
                Assert.Equal("7", Controle<Label>(janela, "lblValorOrganizacao").Text);
                Assert.Equal("3", Controle<Label>(janela, "lblValorFilial").Text);
            }
        }

        [Fact]
        public void ConfiguracoesAbreComValoresESalvarRecarregaPrincipal()
        {
            using (principal janela = new principal())
            {
                janela.Show();
                string organizacaoLida = null;
                // Reads the organisation loaded from the file (7), edits two fields and clicks
                // btSalvar. The assertions after the click show what was written and what
                // principal reloaded.
                NaJanela("frm_configuracoes", f =>
                {
                    organizacaoLida = Controle<TextBox>(f, "textIdOrganizacao").Text;
                    Controle<TextBox>(f, "textIdOrganizacao").Text = "12";
                    Controle<TextBox>(f, "textCertificado").Text = "CN=Nova";
                    Controle<Button>(f, "btSalvar").PerformClick();
                });
                Controle<Button>(janela, "btConfiguracoes").PerformClick();

                Assert.Equal("7", organizacaoLida);
                Assert.Contains("<idOrganizacao>12</idOrganizacao>", File.ReadAllText(arquivo));
                Assert.Equal("CN=Nova", janela.certificado);
                Assert.Equal("12", Controle<Label>(janela, "lblValorOrganizacao").Text);

                // A second folder holding a copy of the current file. With caminhoBaseAPP pointing
                // there, the save goes to the copy, so the window shows 13 while the app folder's
                // file keeps 12.
                string pasta = Path.Combine(Path.GetTempPath(), "configuracoes_outra_pasta") + Path.DirectorySeparatorChar;
                Directory.CreateDirectory(pasta);
                File.Copy(arquivo, pasta + "configuracoes_sincronizador.xml", true);
                janela.caminhoBaseAPP = pasta;
                NaJanela("frm_configuracoes", f =>
                {
                    Controle<TextBox>(f, "textIdOrganizacao").Text = "13";
                    Controle<Button>(f, "btSalvar").PerformClick();
                });
                Controle<Button>(janela, "btConfiguracoes").PerformClick();
                Assert.Equal("13", Controle<Label>(janela, "lblValorOrganizacao").Text);
                Assert.Contains("<idOrganizacao>12</idOrganizacao>", File.ReadAllText(arquivo));
            }
        }

        [Fact]
        public void ConfiguracoesFecharNaoGrava()
        {
            using (principal janela = new principal())
            {
                janela.Show();
                NaJanela("frm_configuracoes", f =>
                {
                    Controle<TextBox>(f, "textIdOrganizacao").Text = "99";
                    Controle<Button>(f, "btFechar").PerformClick();
                });
                Controle<Button>(janela, "btConfiguracoes").PerformClick();

                // btFechar leaves no frm_configuracoes open, and the file still holds 7, not the
                // 99 that was typed.
                Assert.Null(Application.OpenForms["frm_configuracoes"]);
                Assert.Contains("<idOrganizacao>7</idOrganizacao>", File.ReadAllText(arquivo));
            }
        }

        private static void EscolheNoSeletor(string subject)
        {
            // The picker is found by its form name. Only the item whose text equals the subject is
            // selected, and every other item is cleared before OK.
            NaJanela("X509Certificate2UI", dialogo =>
            {
                foreach (ListViewItem item in Controle<ListView>(dialogo, "lista").Items)
                {
                    item.Selected = item.Text == subject;
                }
                Controle<Button>(dialogo, "btOK").PerformClick();
            });
        }

        [Fact]
        public void SelecionarCertificadoPreencheComOEscolhidoCancelarMantemEVencidoLimpa()
        {
            // certificado_vencido.sh prints the subject of a second certificate, used below for
            // the case where the chosen certificate empties the field.
            string vencido = AmbienteTestes.Executa("bash", "\"" + AppDomain.CurrentDomain.BaseDirectory + "certificado_vencido.sh\"").StandardOutput.ReadToEnd().Trim();
            using (principal janela = new principal())
            {
                janela.Show();
                // The settings window is shown non-modally, so its controls are reached directly;
                // the picker it opens is handled through NaJanela.
                using (frm_configuracoes configuracoes = new frm_configuracoes())
                {
                    configuracoes.Show();
                    TextBox campo = Controle<TextBox>(configuracoes, "textCertificado");
                    EscolheNoSeletor(ambiente.subjectCertificado);
                    Controle<Button>(configuracoes, "btSelecionaCertificado").PerformClick();
                    Assert.Equal(ambiente.subjectCertificado, campo.Text);

                    campo.Text = "CN=Anterior";
                    // Cancelling the picker leaves the field's earlier text untouched.
                    NaJanela("X509Certificate2UI", dialogo => Controle<Button>(dialogo, "btCancelar").PerformClick());
                    Controle<Button>(configuracoes, "btSelecionaCertificado").PerformClick();
                    Assert.Equal("CN=Anterior", campo.Text);

                    EscolheNoSeletor(vencido);
                    Controle<Button>(configuracoes, "btSelecionaCertificado").PerformClick();
                    // Choosing the second certificate leaves the field empty instead of holding
                    // its subject.
                    Assert.Equal("", campo.Text);
                }
            }
        }

        [Fact]
        public void ConsultaStatusServicoPoeSTATUSEmXServ()
        {
            invocaServicosNFE consumir = new invocaServicosNFE();
            // The enum member STATUS comes out in xServ as the same text, and the UF string is
            // copied into cUF.
            System.Xml.XmlDocument xml = consumir.montaXMLConsultaStatusServico(1, "35", TiposConsultaStatusServioNFE.STATUS, ServicosNFE.NfeStatusServico, "4.00");
            Assert.Equal("STATUS", xml.GetElementsByTagName("xServ")[0].InnerText);
            Assert.Equal("35", xml.GetElementsByTagName("cUF")[0].InnerText);
        }

        /// <summary>
        /// In a domain of its own, as a program starts: once Mono's SOAP client has run in a
        /// domain, its web configuration hides app.config from WCF there.
        /// </summary>
        [Fact]
        public void ClienteDoWebServiceUsaEnderecoDoAppConfig()
        {
            // The new domain reuses this domain's setup, so it gets the same base folder and
            // configuration file.
            AppDomain dominio = AppDomain.CreateDomain("cliente", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                // The callback is static, and the result crosses back as a string through SetData
                // and GetData, so no object is shared between the domains.
                dominio.DoCallBack(LeEnderecoDoCliente);
                Assert.Equal("localhost", dominio.GetData("host"));
            }
            finally
            {
                // Unloaded in finally, so a failed assertion does not leave the domain behind.
                AppDomain.Unload(dominio);
            }
        }

        private static void LeEnderecoDoCliente()
        {
            // The client is built with its default constructor; only the host of its endpoint
            // address is passed back.
            AppDomain.CurrentDomain.SetData("host", new ServiceReferenceNFE.nfe_wsSoapClient().Endpoint.Address.Uri.Host);
        }
    }
}
