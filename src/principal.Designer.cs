namespace sincronizador_xml_nfe
{
    partial class principal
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
            this.picLogo = new System.Windows.Forms.PictureBox();
            this.lblOrganizacao = new System.Windows.Forms.Label();
            this.lblValorOrganizacao = new System.Windows.Forms.Label();
            this.lblFilial = new System.Windows.Forms.Label();
            this.lblValorFilial = new System.Windows.Forms.Label();
            this.lblCertificado = new System.Windows.Forms.Label();
            this.lblValorCertificado = new System.Windows.Forms.Label();
            this.btConfiguracoes = new System.Windows.Forms.Button();
            this.btStatusServico = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.picLogo)).BeginInit();
            this.SuspendLayout();
            // 
            // picLogo
            // 
            this.picLogo.Image = global::sincronizador_xml_nfe.Properties.Resources.logo_evvivo_sincronizador1;
            this.picLogo.Location = new System.Drawing.Point(12, 12);
            this.picLogo.Name = "picLogo";
            this.picLogo.Size = new System.Drawing.Size(260, 80);
            this.picLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picLogo.TabIndex = 0;
            this.picLogo.TabStop = false;
            // 
            // lblOrganizacao
            // 
            this.lblOrganizacao.AutoSize = true;
            this.lblOrganizacao.Location = new System.Drawing.Point(12, 104);
            this.lblOrganizacao.Name = "lblOrganizacao";
            this.lblOrganizacao.Size = new System.Drawing.Size(67, 13);
            this.lblOrganizacao.TabIndex = 1;
            this.lblOrganizacao.Text = "Organizacao";
            // 
            // lblValorOrganizacao
            // 
            this.lblValorOrganizacao.AutoSize = true;
            this.lblValorOrganizacao.Location = new System.Drawing.Point(94, 104);
            this.lblValorOrganizacao.Name = "lblValorOrganizacao";
            this.lblValorOrganizacao.Size = new System.Drawing.Size(0, 13);
            this.lblValorOrganizacao.TabIndex = 2;
            // 
            // lblFilial
            // 
            this.lblFilial.AutoSize = true;
            this.lblFilial.Location = new System.Drawing.Point(12, 126);
            this.lblFilial.Name = "lblFilial";
            this.lblFilial.Size = new System.Drawing.Size(27, 13);
            this.lblFilial.TabIndex = 3;
            this.lblFilial.Text = "Filial";
            // 
            // lblValorFilial
            // 
            this.lblValorFilial.AutoSize = true;
            this.lblValorFilial.Location = new System.Drawing.Point(94, 126);
            this.lblValorFilial.Name = "lblValorFilial";
            this.lblValorFilial.Size = new System.Drawing.Size(0, 13);
            this.lblValorFilial.TabIndex = 4;
            // 
            // lblCertificado
            // 
            this.lblCertificado.AutoSize = true;
            this.lblCertificado.Location = new System.Drawing.Point(12, 148);
            this.lblCertificado.Name = "lblCertificado";
            this.lblCertificado.Size = new System.Drawing.Size(57, 13);
            this.lblCertificado.TabIndex = 5;
            this.lblCertificado.Text = "Certificado";
            // 
            // lblValorCertificado
            // 
            this.lblValorCertificado.Location = new System.Drawing.Point(94, 148);
            this.lblValorCertificado.Name = "lblValorCertificado";
            this.lblValorCertificado.Size = new System.Drawing.Size(178, 52);
            this.lblValorCertificado.TabIndex = 6;
            // 
            // btConfiguracoes
            // 
            this.btConfiguracoes.Image = global::sincronizador_xml_nfe.Properties.Resources.img_configuracoes;
            this.btConfiguracoes.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btConfiguracoes.Location = new System.Drawing.Point(12, 208);
            this.btConfiguracoes.Name = "btConfiguracoes";
            this.btConfiguracoes.Size = new System.Drawing.Size(260, 40);
            this.btConfiguracoes.TabIndex = 7;
            this.btConfiguracoes.Text = "Configurações";
            this.btConfiguracoes.UseVisualStyleBackColor = true;
            this.btConfiguracoes.Click += new System.EventHandler(this.btConfiguracoes_Click);
            // 
            // btStatusServico
            // 
            this.btStatusServico.Image = global::sincronizador_xml_nfe.Properties.Resources.img_status_servico;
            this.btStatusServico.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btStatusServico.Location = new System.Drawing.Point(12, 254);
            this.btStatusServico.Name = "btStatusServico";
            this.btStatusServico.Size = new System.Drawing.Size(260, 40);
            this.btStatusServico.TabIndex = 8;
            this.btStatusServico.Text = "Consultar Status do Serviço";
            this.btStatusServico.UseVisualStyleBackColor = true;
            this.btStatusServico.Click += new System.EventHandler(this.btStatusServico_Click);
            // 
            // principal
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 306);
            this.Controls.Add(this.btStatusServico);
            this.Controls.Add(this.btConfiguracoes);
            this.Controls.Add(this.lblValorCertificado);
            this.Controls.Add(this.lblCertificado);
            this.Controls.Add(this.lblValorFilial);
            this.Controls.Add(this.lblFilial);
            this.Controls.Add(this.lblValorOrganizacao);
            this.Controls.Add(this.lblOrganizacao);
            this.Controls.Add(this.picLogo);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "principal";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Sincronizador XML NF-e";
            ((System.ComponentModel.ISupportInitialize)(this.picLogo)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.PictureBox picLogo;
        private System.Windows.Forms.Label lblOrganizacao;
        private System.Windows.Forms.Label lblValorOrganizacao;
        private System.Windows.Forms.Label lblFilial;
        private System.Windows.Forms.Label lblValorFilial;
        private System.Windows.Forms.Label lblCertificado;
        private System.Windows.Forms.Label lblValorCertificado;
        private System.Windows.Forms.Button btConfiguracoes;
        private System.Windows.Forms.Button btStatusServico;
    }
}
