/*
 * Runs the NF-e web-service client end to end with xUnit facts. Each test builds a request, either
 * from an invocaServicosNFE montaXML method or from literal XML, and signs it when the service
 * needs a signature. It sends the request with invocaServicoNFE, using a certificate found by the
 * subject in the shared AmbienteTestes, and checks the cStat of the reply. The batch, cancellation
 * and inutilização tests chain calls: values read from one reply (nRec, nProt) go into the next
 * request. Lookup failures are checked as null or empty returns rather than exceptions.
 */
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using Xunit;

namespace sincronizador_xml_nfe.Tests
{
    /// <summary>
    /// The Aplicacao collection makes xUnit hand this class the collection's shared AmbienteTestes
    /// and keeps these tests from running in parallel with others in that collection.
    /// </summary>
    [Collection("Aplicacao")]
    public class TestesSefaz
    {
        /// <summary>
        /// Supplies the certificate subject that every selecioneCertificado call here uses.
        /// </summary>
        private readonly AmbienteTestes ambiente;

        public TestesSefaz(AmbienteTestes ambiente)
        {
            this.ambiente = ambiente;
        }

        [Fact]
        public void ConsultaStatusServicoComoAJanelaRecebe107()
        {
            invocaServicosNFE consumir = new invocaServicosNFE();
            // State 35 goes to invocaServicoNFE as a number and to the status request as text, and
            // "4.00" is given to both.
            XmlNode retorno = consumir.invocaServicoNFE(35, 1, ServicosNFE.NfeStatusServico,
                consumir.montaXMLConsultaStatusServico(1, "35", TiposConsultaStatusServioNFE.STATUS, ServicosNFE.NfeStatusServico, "4.00"),
                consumir.selecioneCertificado(ambiente.subjectCertificado, 0), "4.00", 0, 0);
            Assert.Equal("107", ((XmlElement)retorno).GetElementsByTagName("cStat")[0].InnerText);
        }

        /// <summary>
        /// Takes the first cStat in document order, which in an event reply may be an outer status;
        /// the cancellation check reads the event's own cStat through retEvento and infEvento
        /// instead. A null reply or one with no cStat makes this throw instead of returning empty.
        /// </summary>
        private static string CStat(XmlNode retorno)
        {
            return ((XmlElement)retorno).GetElementsByTagName("cStat")[0].InnerText;
        }

        [Fact]
        public void LoteReciboSituacaoECancelamentoPeloServicoNFE()
        {
            const string chave = "35261200000000000191550010000000021000000020";
            invocaServicosNFE consumir = new invocaServicosNFE();
            X509Certificate2 certificado = consumir.selecioneCertificado(ambiente.subjectCertificado, 0);
            XmlDocument nfe = new XmlDocument();
            nfe.LoadXml(TestesMensagens.Nfe(chave, "00000000000191"));
            // The signature reference is "NFe" plus the key. Signing must come before OuterXml is
            // taken for the batch, since that string is captured at the moment of the call.
            consumir.assinaXML(nfe, "NFe" + chave, certificado, "NFE");

            XmlNode lote = consumir.invocaServicoNFE(35, 1, ServicosNFE.NfeRecepcao,
                new invocaServicosNFE().montaXMLEnviaLoteNFE(7, nfe.OuterXml, ServicosNFE.NfeRecepcao, "4.00"), certificado, "4.00", 0, 0);
            Assert.Equal("103", CStat(lote));
            // The receipt number is the only link between the batch reply and the processing
            // result queried next.
            string recibo = ((XmlElement)lote).GetElementsByTagName("nRec")[0].InnerText;

            XmlNode processado = consumir.invocaServicoNFE(35, 1, ServicosNFE.NfeRetRecepcao,
                new invocaServicosNFE().montaXmlConsultaReciboNFE(1, recibo, ServicosNFE.NfeRetRecepcao, "4.00"), certificado, "4.00", 0, 0);
            Assert.Equal("104", CStat(processado));
            Assert.Equal(chave, ((XmlElement)processado).GetElementsByTagName("chNFe")[0].InnerText);
            // Only non-null is asserted; the combined content is not inspected.
            Assert.NotNull(consumir.geraProcNFE(nfe, processado, 0));

            // The same situacao request is sent before and after cancellation, so the change from
            // 100 to 101 comes from the service's state, not from the request.
            XmlDocument situacao = consumir.montaXmlConsultaSituacaoNFE(1, chave, ServicosNFE.NfeConsultaProtocolo, "4.00");
            Assert.Equal("100", CStat(consumir.invocaServicoNFE(35, 1, ServicosNFE.NfeConsultaProtocolo, situacao, certificado, "4.00", 0, 0)));

            // The nProt read from the processing reply ties the cancellation to the authorization
            // obtained above.
            XmlDocument cancelamento = (XmlDocument)new invocaServicosNFE().montaXMLCancelamentoEvento(8, chave, 35, 1, "00000000000191",
                ((XmlElement)processado).GetElementsByTagName("nProt")[0].InnerText, "Cancelamento por erro de digitacao", ServicosNFE.RecepcaoEvento, certificado, "4.00", 0);
            XmlNode evento = consumir.invocaServicoNFE(35, 1, ServicosNFE.RecepcaoEvento, cancelamento, certificado, "4.00", 0, 0);
            Assert.Equal("135", ((XmlElement)evento).GetElementsByTagName("retEvento")[0]["infEvento"]["cStat"].InnerText);
            // Both arguments are strings: the evento element of the signed request, and the inner
            // XML of retEvento from the reply.
            Assert.NotNull(consumir.geraProcEventoCancelamentoNFe(cancelamento.GetElementsByTagName("evento")[0].OuterXml,
                ((XmlElement)evento).GetElementsByTagName("retEvento")[0].InnerXml, "4.00", 0));
            Assert.Equal("101", CStat(consumir.invocaServicoNFE(35, 1, ServicosNFE.NfeConsultaProtocolo, situacao, certificado, "4.00", 0, 0)));
        }

        [Fact]
        public void InutilizacaoDeFaixaEConsultaCadastroDoEmitente()
        {
            invocaServicosNFE consumir = new invocaServicosNFE();
            X509Certificate2 certificado = consumir.selecioneCertificado(ambiente.subjectCertificado, 0);
            // This Id is also the reference handed to assinaXML, so the two must stay equal.
            const string id = "ID35260000000000027255001000000010000000020";
            XmlDocument inutilizacao = TestesCteMdfe.Documento("<inutNFe versao=\"4.00\" xmlns=\"http://www.portalfiscal.inf.br/nfe\"><infInut Id=\"" + id + "\"><tpAmb>1</tpAmb>"
                + "<xServ>INUTILIZAR</xServ><cUF>35</cUF><ano>26</ano><CNPJ>00000000000272</CNPJ><mod>55</mod><serie>1</serie><nNFIni>10</nNFIni>"
                + "<nNFFin>20</nNFFin><xJust>Numeracao pulada por falha do sistema</xJust></infInut></inutNFe>");
            consumir.assinaXML(inutilizacao, id, certificado, "INUTILIZACAO");
            XmlNode inutilizada = consumir.invocaServicoNFE(35, 1, ServicosNFE.NfeInutilizacao, inutilizacao, certificado, "4.00", 0, 0);
            Assert.Equal("102", CStat(inutilizada));
            Assert.Equal("20", ((XmlElement)inutilizada).GetElementsByTagName("nNFFin")[0].InnerText);
            // Resending the identical signed document gives 256 instead of 102, so this assertion
            // depends on the first call having been recorded.
            Assert.Equal("256", CStat(consumir.invocaServicoNFE(35, 1, ServicosNFE.NfeInutilizacao, inutilizacao, certificado, "4.00", 0, 0)));

            // The reply is ignored; this only sends a batch for CNPJ 00000000000272 before the
            // cadastro query for that CNPJ.
            consumir.invocaServicoNFE(35, 1, ServicosNFE.NfeRecepcao, new invocaServicosNFE().montaXMLEnviaLoteNFE(9,
                TestesMensagens.Nfe("35261200000000000272550010000000031000000030", "00000000000272"), ServicosNFE.NfeRecepcao, "4.00"), certificado, "4.00", 0, 0);
            XmlNode cadastro = consumir.invocaServicoNFE(35, 1, ServicosNFE.NfeConsultaCadastro, ConsultaCadastro("00000000000272"), certificado, "4.00", 0, 0);
            Assert.Equal("111", CStat(cadastro));
            Assert.Equal("123456789012", ((XmlElement)cadastro).GetElementsByTagName("infCad")[0]["IE"].InnerText);
            Assert.Equal("259", CStat(consumir.invocaServicoNFE(35, 1, ServicosNFE.NfeConsultaCadastro, ConsultaCadastro("00000000000353"), certificado, "4.00", 0, 0)));
        }

        /// <summary>
        /// Builds an unsigned ConsCad 2.00 request fixed to UF SP, where only the CNPJ varies.
        /// </summary>
        private static XmlDocument ConsultaCadastro(string cnpj)
        {
            return TestesCteMdfe.Documento("<ConsCad versao=\"2.00\" xmlns=\"http://www.portalfiscal.inf.br/nfe\"><infCons><xServ>CONS-CAD</xServ><UF>SP</UF><CNPJ>" + cnpj + "</CNPJ></infCons></ConsCad>");
        }

        [Fact]
        public void ServicoDeOutraUFEAmbientePeloArquivoWSNFE()
        {
            invocaServicosNFE consumir = new invocaServicosNFE();
            // State 33 and environment 2 are used in both the call and the request, unlike the
            // 35/1 calls in the other tests.
            XmlNode retorno = consumir.invocaServicoNFE(33, 2, ServicosNFE.NfeConsultaProtocolo,
                consumir.montaXmlConsultaSituacaoNFE(2, "33260100000000000191550010000000011000000010", ServicosNFE.NfeConsultaProtocolo, "4.00"),
                consumir.selecioneCertificado(ambiente.subjectCertificado, 0), "4.00", 0, 0);
            Assert.Equal("217", ((XmlElement)retorno).GetElementsByTagName("cStat")[0].InnerText);
        }

        [Fact]
        public void RetornWSDLDeUFOuServicoAusenteDaVazio()
        {
            invocaServicosNFE consumir = new invocaServicosNFE();
            // The result depends on UF, environment and service together. 35 with 2 gives the
            // homologacao file name, while UF 41, or a service missing for 35/1, gives an empty
            // string rather than null.
            Assert.Equal("NFeStatusServico4_homologacao.wsdl", consumir.retornWSDL_NFE("35", 2, "NfeStatusServico", "4.00"));
            Assert.Equal("", consumir.retornWSDL_NFE("41", 1, "NfeStatusServico", "4.00"));
            Assert.Equal("", consumir.retornWSDL_NFE("35", 1, "NfeDistribuicaoDFe", "4.00"));
        }

        [Fact]
        public void UFForaDaListaCertificadoNuloOuDesconhecidoDaoNull()
        {
            invocaServicosNFE consumir = new invocaServicosNFE();
            XmlDocument status = consumir.montaXMLConsultaStatusServico(1, "41", TiposConsultaStatusServioNFE.STATUS, ServicosNFE.NfeStatusServico, "4.00");
            // The status request is reused for both calls. Passing UF 41 or a null certificate
            // makes invocaServicoNFE return null without throwing.
            Assert.Null(consumir.invocaServicoNFE(41, 1, ServicosNFE.NfeStatusServico, status, consumir.selecioneCertificado(ambiente.subjectCertificado, 0), "4.00", 0, 0));
            Assert.Null(consumir.invocaServicoNFE(35, 1, ServicosNFE.NfeStatusServico, status, null, "4.00", 0, 0));
            // An unmatched subject yields null, which callers must check before use.
            Assert.Null(consumir.selecioneCertificado("CN=CERTIFICADO INEXISTENTE", 0));
        }
    }
}
