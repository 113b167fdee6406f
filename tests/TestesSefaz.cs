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
