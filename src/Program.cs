/*
 * Starts the Windows Forms application, but first looks up running processes with this process's
 * name and shows a notice instead of opening the main form if another copy exists.
 */
using System;
using System.Windows.Forms;

namespace sincronizador_xml_nfe
{
    static class Program
    {
        /// <summary>
        /// Ponto de entrada principal para o aplicativo.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // The lookup by name includes the current process, so a count above one means another
            // copy is running.
            System.Diagnostics.Process thisProc = System.Diagnostics.Process.GetCurrentProcess();
            string nomeProcesso = thisProc.ProcessName;

            //verifico se ja esta em execução
            if ((System.Diagnostics.Process.GetProcessesByName(nomeProcesso).Length > 1))
            {
                MessageBox.Show("O Sincronizador EvviVo já está sendo executado!\n\nVerifique na barra de tarefas do windows que ele pode estar MINIMIZADO :)", "SINCRONIZADOR JÁ ESTÁ ABERTO", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Application.Run(new principal());
            }
        }
    }
}
