/*
 * Form that sends one service status request for layout version 4.00, using the certificate held
 * by the main form, and shows the outcome. The query button stays disabled while the call runs and
 * is re-enabled in a finally block, so an exception still restores it.
 */
using System;
using System.Windows.Forms;
using System.Xml;

namespace sincronizador_xml_nfe
{
    public partial class frm_consulta_status_servico : Form
    {
        public frm_consulta_status_servico()
        {
            InitializeComponent();
        }

        private void btConsultarStatusServico_Click(object sender, EventArgs e)
        {
            btConsultarStatusServico.Enabled = false;

            try
            {
                var certificado = ((principal)Application.OpenForms["principal"]).certificado;
                XmlNode xRetorno;
                invocaServicosNFE consumir = new invocaServicosNFE();
                // The request XML is built first, and the certificate is resolved through
                // selecioneCertificado from the main form's stored value.
                xRetorno = consumir.invocaServicoNFE(35, 1, ServicosNFE.NfeStatusServico, consumir.montaXMLConsultaStatusServico(1, "35", TiposConsultaStatusServioNFE.STATUS, ServicosNFE.NfeStatusServico, "4.00"), consumir.selecioneCertificado(certificado, 0), "4.00", 0, 0);
                XmlDocument retorno = new XmlDocument();
                retorno.LoadXml(xRetorno.OuterXml);
                if (retorno.GetElementsByTagName("cStat").Count > 0)
                {
                    // Only cStat 107 is reported as the service running; any other code, or a
                    // reply with no cStat, shows the raw reply XML.
                    if (retorno.GetElementsByTagName("cStat")[0].InnerText == "107")
                    {
                        MessageBox.Show("Serviço em Operação", "");
                    }
                    else
                    {
                        MessageBox.Show("[POSSIVEL ERRO] MENSAGEM DE RETORNO:\n\n\n XML DE RETORNO\n\n" + xRetorno.OuterXml);
                    }
                }
                else
                {
                    MessageBox.Show("[POSSIVEL ERRO] MENSAGEM DE RETORNO:\n\n\n XML DE RETORNO\n\n" + xRetorno.OuterXml);
                }
            }
            finally
            {
                btConsultarStatusServico.Enabled = true;
            }
        }

        private void btFechar_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
