/*
 * Settings form that fills its text boxes with the stored values when it is built, writes them
 * back through modelConfiguracoes on save, and lets the user pick a signing certificate from the
 * current user's personal store. It depends on the form named "principal" already being open: it
 * reads that form's base path and, after a successful save, asks it to reload its settings before
 * this form closes.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;

namespace sincronizador_xml_nfe
{
    public partial class frm_configuracoes : Form
    {
        public frm_configuracoes()
        {
            InitializeComponent();
            // Application.OpenForms returns null when no form named principal is open, so the next
            // line would then throw.
            principal index = (principal)Application.OpenForms["principal"];
            modelConfiguracoes conf = new modelConfiguracoes(index.caminhoBaseAPP);
            configuracoes par = conf.listaConfiguracoes();
            textIdOrganizacao.Text = par.idOrganizacao.ToString();
            textIdFilial.Text = par.idFilial.ToString();
            textCertificado.Text = par.certificado;
        }

        private void btSalvar_Click(object sender, EventArgs e)
        {
            principal index = (principal)Application.OpenForms["principal"];
            modelConfiguracoes conf = new modelConfiguracoes(index.caminhoBaseAPP);
            configuracoes par = new configuracoes();
            // Convert.ToInt32 throws FormatException on empty or non-numeric text, which stops the
            // save before atualizaXml is called.
            par.idFilial = Convert.ToInt32(textIdFilial.Text);
            par.idOrganizacao = Convert.ToInt32(textIdOrganizacao.Text);
            par.certificado = textCertificado.Text;
            // Only a result above zero counts as success; zero or less keeps the form open and
            // shows an error.
            int result = conf.atualizaXml(par);
            if (result > 0)
            {
                index.carregaConfiguracoes();
                this.Close();
            }
            else
            {
                MessageBox.Show("Houve um erro!", "EVVIVO");
            }
        }

        private void btSelecionaCertificado_Click(object sender, EventArgs e)
        {
            X509Store store = new X509Store("MY", StoreLocation.CurrentUser);

            store.Open(OpenFlags.OpenExistingOnly);

            X509Certificate2Collection colecao = store.Certificates;

            // Only certificates whose key usage allows digital signatures are offered; the false
            // argument keeps invalid or expired ones, which the date check below handles.
            X509Certificate2Collection collection2 = colecao.Find(X509FindType.FindByKeyUsage, X509KeyUsageFlags.DigitalSignature, false);


            X509Certificate2Collection collection3 = X509Certificate2UI.SelectFromCollection(collection2, "Certificado(s) Digital(is) disponível(is)",

            "Selecione o Certificado Digital para uso no aplicativo", X509SelectionFlag.SingleSelection);

            if (collection3.Count == 0)
            {
                Console.WriteLine("Nenhum certificado escolhido", "Atenção");
            }
            else if (collection3.Count > 0)
            {
                // A certificate whose NotAfter is before now clears the text box rather than
                // keeping the previous value.
                DateTime dataCertificado = collection3[0].NotAfter;
                DateTime dataAtual = DateTime.Now;
                if (dataCertificado >= dataAtual)
                {
                    textCertificado.Text = collection3[0].Subject;
                }
                else
                {
                    textCertificado.Text = "";
                }
            }
            store.Close();
        }

        private void btFechar_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
