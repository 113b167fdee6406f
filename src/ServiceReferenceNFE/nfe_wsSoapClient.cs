namespace sincronizador_xml_nfe.ServiceReferenceNFE {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class nfe_wsSoapClient : System.ServiceModel.ClientBase<sincronizador_xml_nfe.ServiceReferenceNFE.nfe_wsSoap>, sincronizador_xml_nfe.ServiceReferenceNFE.nfe_wsSoap {
        
        public nfe_wsSoapClient() {
        }
        
        public nfe_wsSoapClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public nfe_wsSoapClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public nfe_wsSoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public nfe_wsSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public string verificaNFESparaImportar(int idOrganizacao, int idFilial) {
            return base.Channel.verificaNFESparaImportar(idOrganizacao, idFilial);
        }
        
        public string retornaXmlParaEnviar(int idOrganizacao, int idFilial) {
            return base.Channel.retornaXmlParaEnviar(idOrganizacao, idFilial);
        }
        
        public int updateMsgRetornoNFeSefaz(int idOrganizacao, int idFilial, string chave, string xmlRetorno, string status, string procNFE, string procEvento, string proTNFE) {
            return base.Channel.updateMsgRetornoNFeSefaz(idOrganizacao, idFilial, chave, xmlRetorno, status, procNFE, procEvento, proTNFE);
        }
        
        public int registraLoteRecebidoNFE(int idOrganizacao, int idFilial, string chave, string xmlRetorno) {
            return base.Channel.registraLoteRecebidoNFE(idOrganizacao, idFilial, chave, xmlRetorno);
        }
        
        public string removeXMLconsulta(int idOrganizacao, int idFilial, string chave) {
            return base.Channel.removeXMLconsulta(idOrganizacao, idFilial, chave);
        }
        
        public string removeXMLCorrecao(int idOrganizacao, int idFilial, string chave) {
            return base.Channel.removeXMLCorrecao(idOrganizacao, idFilial, chave);
        }
        
        public string removeXMLcancelamento(int idOrganizacao, int idFilial, string chave) {
            return base.Channel.removeXMLcancelamento(idOrganizacao, idFilial, chave);
        }
        
        public string updateXMLAssinado(string xml, string chave, int idOrganizacao, int idFilial) {
            return base.Channel.updateXMLAssinado(xml, chave, idOrganizacao, idFilial);
        }
        
        public string removeXMLcomERROAutorizacao(int idOrganizacao, int idFilial, string chave) {
            return base.Channel.removeXMLcomERROAutorizacao(idOrganizacao, idFilial, chave);
        }
        
        public string trataRetornoInutilizacao(string xmlInutilizacao, string xmlNode, int pIdOrganizacao, int idFilial, int idInutilizacao) {
            return base.Channel.trataRetornoInutilizacao(xmlInutilizacao, xmlNode, pIdOrganizacao, idFilial, idInutilizacao);
        }
        
        public string removeXmlInutilizacao(int idOrganizacao, int idFilial, string caminhoArquivo) {
            return base.Channel.removeXmlInutilizacao(idOrganizacao, idFilial, caminhoArquivo);
        }
        
        public string updateXMLAssinado_CTE(int idOrganizacao, string strXml, int idFilial, string chave) {
            return base.Channel.updateXMLAssinado_CTE(idOrganizacao, strXml, idFilial, chave);
        }
        
        public string atualizaRetorno_CTE(int idOrganizacao, int idFilial, string chave, string xmlRetornoConsultas) {
            return base.Channel.atualizaRetorno_CTE(idOrganizacao, idFilial, chave, xmlRetornoConsultas);
        }
        
        public string removeXMLRecepcaoCTE(int idOrganizacao, int idFilial, string chave) {
            return base.Channel.removeXMLRecepcaoCTE(idOrganizacao, idFilial, chave);
        }
        
        public string removeXMLCTEConsultaSEFAZ(int idOrganizacao, int idFilial, string chave) {
            return base.Channel.removeXMLCTEConsultaSEFAZ(idOrganizacao, idFilial, chave);
        }
        
        public string salvaXML_CTE_EnvioCancelamento(int idOrganizacao, int idFilial, string chave, string xml) {
            return base.Channel.salvaXML_CTE_EnvioCancelamento(idOrganizacao, idFilial, chave, xml);
        }
        
        public string salvaXML_CTE_EnvioCorrecao(int idOrganizacao, int idFilial, string chave, string xml) {
            return base.Channel.salvaXML_CTE_EnvioCorrecao(idOrganizacao, idFilial, chave, xml);
        }
        
        public string removeXMLCTECancelamentoSEFAZ(int idOrganizacao, int idFilial, string arquivo) {
            return base.Channel.removeXMLCTECancelamentoSEFAZ(idOrganizacao, idFilial, arquivo);
        }
        
        public string removeXMLCTECorrecaoSEFAZ(int idOrganizacao, int idFilial, string arquivo) {
            return base.Channel.removeXMLCTECorrecaoSEFAZ(idOrganizacao, idFilial, arquivo);
        }
        
        public string updateXMLAssinado_MDFE(int idOrganizacao, string strXml, int idFilial, string chave) {
            return base.Channel.updateXMLAssinado_MDFE(idOrganizacao, strXml, idFilial, chave);
        }
        
        public string removeXMLRecepcaoMDFE(int idOrganizacao, int idFilial, string chave) {
            return base.Channel.removeXMLRecepcaoMDFE(idOrganizacao, idFilial, chave);
        }
        
        public string removeXMLMDFEConsultaSEFAZ(int idOrganizacao, int idFilial, string chave) {
            return base.Channel.removeXMLMDFEConsultaSEFAZ(idOrganizacao, idFilial, chave);
        }
        
        public string atualizaRetorno_MDFE(int idOrganizacao, int idFilial, string chave, string xmlRetornoConsultas) {
            return base.Channel.atualizaRetorno_MDFE(idOrganizacao, idFilial, chave, xmlRetornoConsultas);
        }
        
        public string removeXMLMDFECancelamentoSEFAZ(int idOrganizacao, int idFilial, string arquivo) {
            return base.Channel.removeXMLMDFECancelamentoSEFAZ(idOrganizacao, idFilial, arquivo);
        }
        
        public string salvaXML_MDFE_EnvioCancelamento(int idOrganizacao, int idFilial, string chave, string xml) {
            return base.Channel.salvaXML_MDFE_EnvioCancelamento(idOrganizacao, idFilial, chave, xml);
        }
        
        public string salvaXML_MDFE_EnvioEncerramento(int idOrganizacao, int idFilial, string chave, string xml) {
            return base.Channel.salvaXML_MDFE_EnvioEncerramento(idOrganizacao, idFilial, chave, xml);
        }
        
        public string removeXMLMDFEEncerramentoSEFAZ(int idOrganizacao, int idFilial, string arquivo) {
            return base.Channel.removeXMLMDFEEncerramentoSEFAZ(idOrganizacao, idFilial, arquivo);
        }
    }
}
