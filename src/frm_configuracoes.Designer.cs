namespace sincronizador_xml_nfe
{
    partial class frm_configuracoes
    {
        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        ///  Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        ///  Required method for Designer support - do not modify
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.textIdOrganizacao = new System.Windows.Forms.TextBox();
            this.textIdFilial = new System.Windows.Forms.TextBox();
            this.lblIdOrganizacao = new System.Windows.Forms.Label();
            this.lblIdFilial = new System.Windows.Forms.Label();
            this.btSalvar = new System.Windows.Forms.Button();
            this.btSelecionaCertificado = new System.Windows.Forms.Button();
            this.textCertificado = new System.Windows.Forms.TextBox();
            this.lblCertificado = new System.Windows.Forms.Label();
            this.btFechar = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // textIdOrganizacao
            // 
            this.textIdOrganizacao.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.textIdOrganizacao.Location = new System.Drawing.Point(94, 6);
            this.textIdOrganizacao.Name = "textIdOrganizacao";
            this.textIdOrganizacao.Size = new System.Drawing.Size(186, 20);
            this.textIdOrganizacao.TabIndex = 0;
            // 
            // textIdFilial
            // 
            this.textIdFilial.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.textIdFilial.Location = new System.Drawing.Point(94, 32);
            this.textIdFilial.Name = "textIdFilial";
            this.textIdFilial.Size = new System.Drawing.Size(186, 20);
            this.textIdFilial.TabIndex = 1;
            // 
            // lblIdOrganizacao
            // 
            this.lblIdOrganizacao.AutoSize = true;
            this.lblIdOrganizacao.Location = new System.Drawing.Point(6, 9);
            this.lblIdOrganizacao.Name = "lblIdOrganizacao";
            this.lblIdOrganizacao.Size = new System.Drawing.Size(67, 13);
            this.lblIdOrganizacao.TabIndex = 7;
            this.lblIdOrganizacao.Text = "Organizacao";
            // 
            // lblIdFilial
            // 
            this.lblIdFilial.AutoSize = true;
            this.lblIdFilial.Location = new System.Drawing.Point(6, 36);
            this.lblIdFilial.Name = "lblIdFilial";
            this.lblIdFilial.Size = new System.Drawing.Size(27, 13);
            this.lblIdFilial.TabIndex = 8;
            this.lblIdFilial.Text = "Filial";
            // 
            // btSalvar
            // 
            this.btSalvar.Image = global::sincronizador_xml_nfe.Properties.Resources.img_salvar;
            this.btSalvar.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btSalvar.Location = new System.Drawing.Point(7, 182);
            this.btSalvar.Name = "btSalvar";
            this.btSalvar.Size = new System.Drawing.Size(271, 40);
            this.btSalvar.TabIndex = 6;
            this.btSalvar.Text = "Salvar";
            this.btSalvar.UseVisualStyleBackColor = true;
            this.btSalvar.Click += new System.EventHandler(this.btSalvar_Click);
            // 
            // btSelecionaCertificado
            // 
            this.btSelecionaCertificado.Image = global::sincronizador_xml_nfe.Properties.Resources.img_certificate;
            this.btSelecionaCertificado.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btSelecionaCertificado.Location = new System.Drawing.Point(7, 136);
            this.btSelecionaCertificado.Name = "btSelecionaCertificado";
            this.btSelecionaCertificado.Size = new System.Drawing.Size(271, 40);
            this.btSelecionaCertificado.TabIndex = 5;
            this.btSelecionaCertificado.Text = "Selecionar Certificado";
            this.btSelecionaCertificado.UseVisualStyleBackColor = true;
            this.btSelecionaCertificado.Click += new System.EventHandler(this.btSelecionaCertificado_Click);
            // 
            // textCertificado
            // 
            this.textCertificado.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.textCertificado.Location = new System.Drawing.Point(94, 59);
            this.textCertificado.Multiline = true;
            this.textCertificado.Name = "textCertificado";
            this.textCertificado.Size = new System.Drawing.Size(186, 70);
            this.textCertificado.TabIndex = 4;
            // 
            // lblCertificado
            // 
            this.lblCertificado.AutoSize = true;
            this.lblCertificado.Location = new System.Drawing.Point(6, 59);
            this.lblCertificado.Name = "lblCertificado";
            this.lblCertificado.Size = new System.Drawing.Size(57, 13);
            this.lblCertificado.TabIndex = 10;
            this.lblCertificado.Text = "Certificado";
            // 
            // btFechar
            // 
            this.btFechar.Image = global::sincronizador_xml_nfe.Properties.Resources.img_fechar;
            this.btFechar.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btFechar.Location = new System.Drawing.Point(7, 228);
            this.btFechar.Name = "btFechar";
            this.btFechar.Size = new System.Drawing.Size(271, 40);
            this.btFechar.TabIndex = 13;
            this.btFechar.Text = "FECHAR";
            this.btFechar.UseVisualStyleBackColor = true;
            this.btFechar.Click += new System.EventHandler(this.btFechar_Click);
            // 
            // frm_configuracoes
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(290, 272);
            this.ControlBox = false;
            this.Controls.Add(this.btFechar);
            this.Controls.Add(this.lblCertificado);
            this.Controls.Add(this.textCertificado);
            this.Controls.Add(this.btSelecionaCertificado);
            this.Controls.Add(this.btSalvar);
            this.Controls.Add(this.lblIdFilial);
            this.Controls.Add(this.lblIdOrganizacao);
            this.Controls.Add(this.textIdFilial);
            this.Controls.Add(this.textIdOrganizacao);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.Name = "frm_configuracoes";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Configurações";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.TextBox textIdOrganizacao;
        private System.Windows.Forms.TextBox textIdFilial;
        private System.Windows.Forms.Label lblIdOrganizacao;
        private System.Windows.Forms.Label lblIdFilial;
        private System.Windows.Forms.Button btSalvar;
        private System.Windows.Forms.Button btSelecionaCertificado;
        private System.Windows.Forms.TextBox textCertificado;
        private System.Windows.Forms.Label lblCertificado;
        private System.Windows.Forms.Button btFechar;
    }
}
