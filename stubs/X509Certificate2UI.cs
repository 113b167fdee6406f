/*
 * Stand-in for Windows' certificate picker (X509Certificate2UI.SelectFromCollection), which Mono
 * leaves unimplemented. The build compiles it only off Windows, where the settings form's call
 * binds to it; Windows keeps its own picker.
 */
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;

namespace sincronizador_xml_nfe
{
    public static class X509Certificate2UI
    {
        /// <summary>
        /// A modal dialog listing the certificates (subject, valid until) with OK and Cancel. Gives
        /// back the chosen certificates, or an empty collection on Cancel.
        /// </summary>
        public static X509Certificate2Collection SelectFromCollection(X509Certificate2Collection certificados, string titulo, string mensagem, X509SelectionFlag selecao)
        {
            X509Certificate2Collection escolhidos = new X509Certificate2Collection();
            using (Form janela = new Form())
            {
                ListView lista = new ListView();
                lista.Name = "lista";
                lista.View = View.Details;
                lista.FullRowSelect = true;
                // Any flag other than MultiSelection gives a single-select list in this stub,
                // whereas the Windows class throws ArgumentException for a flag outside the enum.
                lista.MultiSelect = selecao == X509SelectionFlag.MultiSelection;
                lista.Dock = DockStyle.Fill;
                // Only subject and expiry date are listed here, where the Windows picker shows
                // more of each certificate, such as its issuer.
                lista.Columns.Add("Emitido para", 380);
                lista.Columns.Add("Válido até", 100);
                foreach (X509Certificate2 certificado in certificados)
                {
                    ListViewItem item = new ListViewItem(new string[] { certificado.Subject, certificado.NotAfter.ToShortDateString() });
                    item.Tag = certificado;
                    lista.Items.Add(item);
                }

                Label lblMensagem = new Label();
                lblMensagem.Text = mensagem;
                lblMensagem.Dock = DockStyle.Top;

                Button btOK = new Button();
                btOK.Name = "btOK";
                btOK.Text = "OK";
                btOK.DialogResult = DialogResult.OK;
                Button btCancelar = new Button();
                btCancelar.Name = "btCancelar";
                btCancelar.Text = "Cancelar";
                btCancelar.DialogResult = DialogResult.Cancel;
                FlowLayoutPanel botoes = new FlowLayoutPanel();
                botoes.FlowDirection = FlowDirection.RightToLeft;
                botoes.Dock = DockStyle.Bottom;
                botoes.Height = 32;
                botoes.Controls.Add(btCancelar);
                botoes.Controls.Add(btOK);

                janela.Name = "X509Certificate2UI";
                janela.Text = titulo;
                janela.ClientSize = new System.Drawing.Size(500, 220);
                janela.StartPosition = FormStartPosition.CenterScreen;
                janela.Controls.Add(lista);
                janela.Controls.Add(lblMensagem);
                janela.Controls.Add(botoes);
                janela.AcceptButton = btOK;
                janela.CancelButton = btCancelar;

                if (janela.ShowDialog() == DialogResult.OK)
                {
                    foreach (ListViewItem item in lista.SelectedItems)
                    {
                        escolhidos.Add((X509Certificate2)item.Tag);
                    }
                }
            }
            return escolhidos;
        }
    }
}
