namespace sincronizador_xml_nfe
{
    partial class frm_consulta_status_servico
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
            this.btConsultarStatusServico = new System.Windows.Forms.Button();
            this.btFechar = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // btConsultarStatusServico
            // 
            this.btConsultarStatusServico.Font = new System.Drawing.Font("Microsoft Sans Serif", 15F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btConsultarStatusServico.Location = new System.Drawing.Point(12, 47);
            this.btConsultarStatusServico.Name = "btConsultarStatusServico";
            this.btConsultarStatusServico.Size = new System.Drawing.Size(326, 62);
            this.btConsultarStatusServico.TabIndex = 0;
            this.btConsultarStatusServico.Text = "Consultar Serviço";
            this.btConsultarStatusServico.UseVisualStyleBackColor = true;
            this.btConsultarStatusServico.Click += new System.EventHandler(this.btConsultarStatusServico_Click);
            // 
            // btFechar
            // 
            this.btFechar.Location = new System.Drawing.Point(12, 128);
            this.btFechar.Name = "btFechar";
            this.btFechar.Size = new System.Drawing.Size(326, 62);
            this.btFechar.TabIndex = 7;
            this.btFechar.Text = "FECHAR";
            this.btFechar.UseVisualStyleBackColor = true;
            this.btFechar.Click += new System.EventHandler(this.btFechar_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(68, 19);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(210, 13);
            this.label1.TabIndex = 8;
            this.label1.Text = "VERSÃO DO LAYOUT DA NFE 4.00";
            // 
            // frm_consulta_status_servico
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(350, 210);
            this.ControlBox = false;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btFechar);
            this.Controls.Add(this.btConsultarStatusServico);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.Name = "frm_consulta_status_servico";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Consultar Status do Serviço";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button btConsultarStatusServico;
        private System.Windows.Forms.Button btFechar;
        private System.Windows.Forms.Label label1;
    }
}
