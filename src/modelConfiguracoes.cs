using System;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Windows.Forms;

namespace sincronizador_xml_nfe
{
    class modelConfiguracoes
    {
        public modelConfiguracoes(string fileXml)
        {
            // fileXml is concatenated as is, so it must end with a directory separator.
            strXmlConfig = fileXml + "configuracoes_sincronizador.xml";
        }

        public String strXmlConfig { get; set; }

        /**
         * atualizaXmlPrivate implementa atualização do arquivo XML com as configurações do sincronizador.
         * Se o XML não existir, ele cria um novo arquivo.
         * 
         * Devolve 1 se atualizou o arquivo e -1 se não atualizou.
         */
        private int atualizaXmlPrivate(configuracoes config)
        {
            int retorno = 0;
            try
            {
                //cria o documento xml
                XmlDocument xmlPrin = new XmlDocument();
                //cria o serializador do xml
                XmlSerializer serializadorPrin = new XmlSerializer(config.GetType());
                using (MemoryStream stream = new MemoryStream())
                {
                    //serializa o objeto no formato xml
                    serializadorPrin.Serialize(stream, config);

                    // The serializer leaves the stream positioned at its end, so it must be
                    // rewound or Load sees no content and throws.
                    stream.Position = 0;
                    xmlPrin.Load(stream);
                    //cria o arquivo xml de configurações no caminho informado ao construtor
                    xmlPrin.Save(strXmlConfig);
                    stream.Close();
                }
                retorno = 1;
            }
            catch (Exception)
            {
                // Any failure, including serialization or disk errors, is reduced to -1 and the
                // exception is discarded.
                retorno = -1;
            }
            return retorno;
        }

        public int atualizaXml(configuracoes config)
        {
            return atualizaXmlPrivate(config);
        }

        /**
         * listaConfiguracoesPrivate implementa a listagem das configurações do sincronizador.
         * Busca os dados do arquivo XML e disponibiliza em um objeto. 
         * 
         * Devolve o objeto com as configurações.
         */
        private configuracoes listaConfiguracoesPrivate()
        {
            //cria instância do documento XML
            XmlDocument xmlDocumento = new XmlDocument();
            // With no resolver, external references such as a DTD are not fetched while loading.
            xmlDocumento.XmlResolver = null;

            //carrega o arquivo xml nas configurações iniciais
            xmlDocumento.Load(strXmlConfig);

            configuracoes config = new configuracoes();

            XmlElement elemento = xmlDocumento.DocumentElement;
            

            //percorre o XML pegando valores dos nodes para preencher as configurações iniciais
            for (int i = 0; i < elemento.ChildNodes.Count; i++)
            {
                // The cast assumes every child is an element; a comment or text node would make it
                // throw.
                XmlElement nodeFilho = (XmlElement)elemento.ChildNodes.Item(i);
                switch (nodeFilho.Name)
                {                    
                    case "idOrganizacao":
                        // Empty text yields 0; non-numeric or out-of-range text throws
                        // FormatException or OverflowException, which this method does not catch.
                        config.idOrganizacao = nodeFilho.InnerText != "" ? Convert.ToInt32(nodeFilho.InnerText) : 0;
                        break;
                    case "idFilial":
                        config.idFilial    = nodeFilho.InnerText != "" ? Convert.ToInt32(nodeFilho.InnerText)    : 0;
                        break;      
                    case "certificado":
                        config.certificado = nodeFilho.InnerText;
                        break;
                }
            }
            return config;
        }

        public configuracoes listaConfiguracoes()
        {
            return listaConfiguracoesPrivate();
        }
    }
}
