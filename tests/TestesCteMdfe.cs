using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using Xunit;

namespace sincronizador_xml_nfe.Tests
{
    [Collection("Aplicacao")]
    public class TestesCteMdfe
    {
        private readonly X509Certificate2 certificado;

        public TestesCteMdfe(AmbienteTestes ambiente)
        {
            certificado = new invocaServicosNFE().selecioneCertificado(ambiente.subjectCertificado, 0);
        }

        private static XmlDocument Documento(string xml)
        {
            XmlDocument documento = new XmlDocument();
            documento.LoadXml(xml);
            return documento;
        }

        private static string Texto(XmlNode retorno, string tag)
        {
            return ((XmlElement)retorno).GetElementsByTagName(tag)[0].InnerText;
        }

        private static string Log(string nome)
        {
            string caminho = AppDomain.CurrentDomain.BaseDirectory + "LOG_RETORNO_SEFAZ/" + nome + ".txt";
            File.Delete(caminho);
            return caminho;
        }

        [Fact]
        public void LoteCTeEnviadoEConsultadoPeloRecibo()
        {
            const string chave = "35261200000000000191570010000000011000000010";
            string log = Log(chave + "-CTE");
            invocaServicosNFE consumir = new invocaServicosNFE();
            XmlDocument cte = Documento("<CTe xmlns=\"http://www.portalfiscal.inf.br/cte\"><infCte versao=\"3.00\" Id=\"CTe" + chave + "\"><ide><cUF>35</cUF></ide></infCte></CTe>");

            XmlNode lote = consumir.invocaServicoCTE(35, 1, "RECEPCIONAR", consumir.montaXMLEnviaLoteCTE(1, cte), certificado, chave);
            Assert.Equal("103", Texto(lote, "cStat"));
            Assert.Contains("retEnviCte", File.ReadAllText(log));

            XmlNode processado = consumir.invocaServicoCTE(35, 1, "CONSULTARECIBO", consumir.montaXMLConsultaCTE(Texto(lote, "nRec"), 1), certificado, chave);
            Assert.Equal("104", Texto(processado, "cStat"));
            Assert.Equal(chave, Texto(processado, "chCTe"));
            Assert.Equal("100", ((XmlElement)processado).GetElementsByTagName("infProt")[0]["cStat"].InnerText);
        }

        [Fact]
        public void LoteMDFeEnviadoEConsultadoPeloRecibo()
        {
            const string chave = "43261200000000000191580010000000011000000010";
            string log = Log(chave + "-MDFE");
            invocaServicosNFE consumir = new invocaServicosNFE();
            XmlDocument mdfe = Documento("<MDFe xmlns=\"http://www.portalfiscal.inf.br/mdfe\"><infMDFe versao=\"3.00\" Id=\"MDFe" + chave + "\"><ide><cUF>43</cUF></ide></infMDFe></MDFe>");

            XmlNode lote = consumir.invocaServicoMDFE(33, 2, "RECEPCIONAR", consumir.montaXMLEnviaLoteMDFE(1, mdfe), certificado, chave);
            Assert.Equal("103", Texto(lote, "cStat"));
            Assert.Contains("retEnviMDFe", File.ReadAllText(log));

            XmlNode processado = consumir.invocaServicoMDFE(33, 2, "CONSULTARECIBO", consumir.montaXMLConsultaMDFE(Texto(lote, "nRec"), 2), certificado, chave);
            Assert.Equal("104", Texto(processado, "cStat"));
            Assert.Equal(chave, Texto(processado, "chMDFe"));
        }

        [Fact]
        public void AcaoQueOSwitchNaoTemDaNullEGravaOErro()
        {
            string log = Log("ACAO_DESCONHECIDA-CTE");
            invocaServicosNFE consumir = new invocaServicosNFE();
            Assert.Null(consumir.invocaServicoCTE(35, 1, "INEXISTENTE", consumir.montaXMLConsultaCTE("351000000000001", 1), certificado, "ACAO_DESCONHECIDA"));
            Assert.True(File.Exists(log));
            Assert.Null(consumir.invocaServicoMDFE(33, 1, "INEXISTENTE", consumir.montaXMLConsultaMDFE("351000000000001", 1), certificado, "ACAO_DESCONHECIDA"));
        }
    }
}
