using System;
using System.Windows.Forms;

namespace sincronizador_xml_nfe
{
    public partial class principal : Form
    {
        /// <summary>
        /// Application folder, ending with its separator: the settings file name is appended to it.
        /// </summary>
        public string caminhoBaseAPP = AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>
        /// Subject of the signing certificate, as stored in the settings.
        /// </summary>
        public string certificado;

        public principal()
        {
            InitializeComponent();
            carregaConfiguracoes();
        }

        public void carregaConfiguracoes()
        {
            carregaConfiguracoesPrivate();
        }

        /// <summary>
        /// Reads configuracoes_sincronizador.xml from caminhoBaseAPP and shows it.
        /// </summary>
        private void carregaConfiguracoesPrivate()
        {
            modelConfiguracoes conf = new modelConfiguracoes(caminhoBaseAPP);
            configuracoes par = conf.listaConfiguracoes();
            certificado = par.certificado;
            lblValorOrganizacao.Text = par.idOrganizacao.ToString();
            lblValorFilial.Text = par.idFilial.ToString();
            lblValorCertificado.Text = par.certificado;
        }

        private void btConfiguracoes_Click(object sender, EventArgs e)
        {
            frm_configuracoes configuracoes = new frm_configuracoes();
            configuracoes.ShowDialog(this);
        }

        private void btStatusServico_Click(object sender, EventArgs e)
        {
            frm_consulta_status_servico status = new frm_consulta_status_servico();
            status.ShowDialog(this);
        }
    }
}
