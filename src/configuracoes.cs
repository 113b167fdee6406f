/*
 * Serializable settings record with two integer ids and a certificate string, read and written by
 * the settings form.
 */
using System;

namespace sincronizador_xml_nfe
{
    [Serializable]
    public class configuracoes
    {
        public configuracoes()
        {

        }

        public int idOrganizacao { get; set; }
        public int idFilial { get; set; }
        public string certificado { get; set; }
    }
}
