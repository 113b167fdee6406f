namespace sincronizador_xml_nfe.ServiceReferenceNFE
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="ServiceReferenceNFE.nfe_wsSoap")]
    public interface nfe_wsSoap
    {
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/verificaNFESparaImportar", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string verificaNFESparaImportar(int idOrganizacao, int idFilial);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/retornaXmlParaEnviar", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string retornaXmlParaEnviar(int idOrganizacao, int idFilial);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/updateMsgRetornoNFeSefaz", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        int updateMsgRetornoNFeSefaz(int idOrganizacao, int idFilial, string chave, string xmlRetorno, string status, string procNFE, string procEvento, string proTNFE);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/registraLoteRecebidoNFE", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        int registraLoteRecebidoNFE(int idOrganizacao, int idFilial, string chave, string xmlRetorno);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/removeXMLconsulta", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string removeXMLconsulta(int idOrganizacao, int idFilial, string chave);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/removeXMLCorrecao", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string removeXMLCorrecao(int idOrganizacao, int idFilial, string chave);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/removeXMLcancelamento", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string removeXMLcancelamento(int idOrganizacao, int idFilial, string chave);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/updateXMLAssinado", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string updateXMLAssinado(string xml, string chave, int idOrganizacao, int idFilial);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/removeXMLcomERROAutorizacao", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string removeXMLcomERROAutorizacao(int idOrganizacao, int idFilial, string chave);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/trataRetornoInutilizacao", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string trataRetornoInutilizacao(string xmlInutilizacao, string xmlNode, int pIdOrganizacao, int idFilial, int idInutilizacao);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/removeXmlInutilizacao", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string removeXmlInutilizacao(int idOrganizacao, int idFilial, string caminhoArquivo);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/updateXMLAssinado_CTE", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string updateXMLAssinado_CTE(int idOrganizacao, string strXml, int idFilial, string chave);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/atualizaRetorno_CTE", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string atualizaRetorno_CTE(int idOrganizacao, int idFilial, string chave, string xmlRetornoConsultas);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/removeXMLRecepcaoCTE", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string removeXMLRecepcaoCTE(int idOrganizacao, int idFilial, string chave);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/removeXMLCTEConsultaSEFAZ", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string removeXMLCTEConsultaSEFAZ(int idOrganizacao, int idFilial, string chave);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/salvaXML_CTE_EnvioCancelamento", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string salvaXML_CTE_EnvioCancelamento(int idOrganizacao, int idFilial, string chave, string xml);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/salvaXML_CTE_EnvioCorrecao", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string salvaXML_CTE_EnvioCorrecao(int idOrganizacao, int idFilial, string chave, string xml);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/removeXMLCTECancelamentoSEFAZ", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string removeXMLCTECancelamentoSEFAZ(int idOrganizacao, int idFilial, string arquivo);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/removeXMLCTECorrecaoSEFAZ", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string removeXMLCTECorrecaoSEFAZ(int idOrganizacao, int idFilial, string arquivo);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/updateXMLAssinado_MDFE", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string updateXMLAssinado_MDFE(int idOrganizacao, string strXml, int idFilial, string chave);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/removeXMLRecepcaoMDFE", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string removeXMLRecepcaoMDFE(int idOrganizacao, int idFilial, string chave);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/removeXMLMDFEConsultaSEFAZ", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string removeXMLMDFEConsultaSEFAZ(int idOrganizacao, int idFilial, string chave);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/atualizaRetorno_MDFE", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string atualizaRetorno_MDFE(int idOrganizacao, int idFilial, string chave, string xmlRetornoConsultas);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/removeXMLMDFECancelamentoSEFAZ", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string removeXMLMDFECancelamentoSEFAZ(int idOrganizacao, int idFilial, string arquivo);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/salvaXML_MDFE_EnvioCancelamento", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string salvaXML_MDFE_EnvioCancelamento(int idOrganizacao, int idFilial, string chave, string xml);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/salvaXML_MDFE_EnvioEncerramento", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string salvaXML_MDFE_EnvioEncerramento(int idOrganizacao, int idFilial, string chave, string xml);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/removeXMLMDFEEncerramentoSEFAZ", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string removeXMLMDFEEncerramentoSEFAZ(int idOrganizacao, int idFilial, string arquivo);
    }
}
