using System.Security.Cryptography.X509Certificates;
using System.Xml;
using Xunit;

namespace sincronizador_xml_nfe.Tests
{
    [Collection("Aplicacao")]
    public class TestesSefaz
    {
        private readonly AmbienteTestes ambiente;

        public TestesSefaz(AmbienteTestes ambiente)
        {
            this.ambiente = ambiente;
        }

        [Fact]
        public void ConsultaStatusServicoComoAJanelaRecebe107()
        {
            invocaServicosNFE consumir = new invocaServicosNFE();
            XmlNode retorno = consumir.invocaServicoNFE(35, 1, ServicosNFE.NfeStatusServico,
                consumir.montaXMLConsultaStatusServico(1, "35", TiposConsultaStatusServioNFE.STATUS, ServicosNFE.NfeStatusServico, "4.00"),
                consumir.selecioneCertificado(ambiente.subjectCertificado, 0), "4.00", 0, 0);
            Assert.Equal("107", ((XmlElement)retorno).GetElementsByTagName("cStat")[0].InnerText);
        }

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
            consumir.assinaXML(nfe, "NFe" + chave, certificado, "NFE");

            XmlNode lote = consumir.invocaServicoNFE(35, 1, ServicosNFE.NfeRecepcao,
                new invocaServicosNFE().montaXMLEnviaLoteNFE(7, nfe.OuterXml, ServicosNFE.NfeRecepcao, "4.00"), certificado, "4.00", 0, 0);
            Assert.Equal("103", CStat(lote));
            string recibo = ((XmlElement)lote).GetElementsByTagName("nRec")[0].InnerText;

            XmlNode processado = consumir.invocaServicoNFE(35, 1, ServicosNFE.NfeRetRecepcao,
                new invocaServicosNFE().montaXmlConsultaReciboNFE(1, recibo, ServicosNFE.NfeRetRecepcao, "4.00"), certificado, "4.00", 0, 0);
            Assert.Equal("104", CStat(processado));
            Assert.Equal(chave, ((XmlElement)processado).GetElementsByTagName("chNFe")[0].InnerText);
            Assert.NotNull(consumir.geraProcNFE(nfe, processado, 0));

            XmlDocument situacao = consumir.montaXmlConsultaSituacaoNFE(1, chave, ServicosNFE.NfeConsultaProtocolo, "4.00");
            Assert.Equal("100", CStat(consumir.invocaServicoNFE(35, 1, ServicosNFE.NfeConsultaProtocolo, situacao, certificado, "4.00", 0, 0)));

            XmlDocument cancelamento = (XmlDocument)new invocaServicosNFE().montaXMLCancelamentoEvento(8, chave, 35, 1, "00000000000191",
                ((XmlElement)processado).GetElementsByTagName("nProt")[0].InnerText, "Cancelamento por erro de digitacao", ServicosNFE.RecepcaoEvento, certificado, "4.00", 0);
            XmlNode evento = consumir.invocaServicoNFE(35, 1, ServicosNFE.RecepcaoEvento, cancelamento, certificado, "4.00", 0, 0);
            Assert.Equal("135", ((XmlElement)evento).GetElementsByTagName("retEvento")[0]["infEvento"]["cStat"].InnerText);
            Assert.NotNull(consumir.geraProcEventoCancelamentoNFe(cancelamento.GetElementsByTagName("evento")[0].OuterXml,
                ((XmlElement)evento).GetElementsByTagName("retEvento")[0].InnerXml, "4.00", 0));
            Assert.Equal("101", CStat(consumir.invocaServicoNFE(35, 1, ServicosNFE.NfeConsultaProtocolo, situacao, certificado, "4.00", 0, 0)));
        }

        [Fact]
        public void ServicoDeOutraUFEAmbientePeloArquivoWSNFE()
        {
            invocaServicosNFE consumir = new invocaServicosNFE();
            XmlNode retorno = consumir.invocaServicoNFE(33, 2, ServicosNFE.NfeConsultaProtocolo,
                consumir.montaXmlConsultaSituacaoNFE(2, "33260100000000000191550010000000011000000010", ServicosNFE.NfeConsultaProtocolo, "4.00"),
                consumir.selecioneCertificado(ambiente.subjectCertificado, 0), "4.00", 0, 0);
            Assert.Equal("217", ((XmlElement)retorno).GetElementsByTagName("cStat")[0].InnerText);
        }

        [Fact]
        public void RetornWSDLDeUFOuServicoAusenteDaVazio()
        {
            invocaServicosNFE consumir = new invocaServicosNFE();
            Assert.Equal("NFeStatusServico4_homologacao.wsdl", consumir.retornWSDL_NFE("35", 2, "NfeStatusServico", "4.00"));
            Assert.Equal("", consumir.retornWSDL_NFE("41", 1, "NfeStatusServico", "4.00"));
            Assert.Equal("", consumir.retornWSDL_NFE("35", 1, "NfeDistribuicaoDFe", "4.00"));
        }

        [Fact]
        public void UFForaDaListaCertificadoNuloOuDesconhecidoDaoNull()
        {
            invocaServicosNFE consumir = new invocaServicosNFE();
            XmlDocument status = consumir.montaXMLConsultaStatusServico(1, "41", TiposConsultaStatusServioNFE.STATUS, ServicosNFE.NfeStatusServico, "4.00");
            Assert.Null(consumir.invocaServicoNFE(41, 1, ServicosNFE.NfeStatusServico, status, consumir.selecioneCertificado(ambiente.subjectCertificado, 0), "4.00", 0, 0));
            Assert.Null(consumir.invocaServicoNFE(35, 1, ServicosNFE.NfeStatusServico, status, null, "4.00", 0, 0));
            Assert.Null(consumir.selecioneCertificado("CN=CERTIFICADO INEXISTENTE", 0));
        }
    }
}
