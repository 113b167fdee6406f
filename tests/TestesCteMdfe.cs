/*
 * Exercises the CT-e and MDF-e calls of invocaServicosNFE end to end against the sefaz.exe process
 * that AmbienteTestes starts, sharing that fixture through the Aplicacao collection. Each test
 * builds minimal XML with the helpers below, sends it through invocaServicoCTE or
 * invocaServicoMDFE, and reads cStat from the returned node. The order inside a test matters: the
 * lot's nRec feeds the receipt query, and the cancel or close event changes what the later
 * situation query answers. Log deletes the per-key return log first, so the file checks only see
 * what the current run wrote.
 */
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
        /// <summary>
        /// Resolved from the subject that certificado.sh printed when the fixture was built; xUnit
        /// creates the collection fixture before it builds this class, so that subject is always
        /// set here.
        /// </summary>
        private readonly X509Certificate2 certificado;

        public TestesCteMdfe(AmbienteTestes ambiente)
        {
            certificado = new invocaServicosNFE().selecioneCertificado(ambiente.subjectCertificado, 0);
        }

        internal static XmlDocument Documento(string xml)
        {
            XmlDocument documento = new XmlDocument();
            documento.LoadXml(xml);
            return documento;
        }

        /// <summary>
        /// The cast requires the service call to hand back an element, not a document. If the tag
        /// is absent, the indexer yields null and InnerText then throws, which fails the test.
        /// </summary>
        private static string Texto(XmlNode retorno, string tag)
        {
            return ((XmlElement)retorno).GetElementsByTagName(tag)[0].InnerText;
        }

        /// <summary>
        /// File.Delete does nothing when the file is missing. Deleting before the call under test
        /// means a later Contains or Exists check can only pass on what this run writes.
        /// </summary>
        private static string Log(string nome)
        {
            string caminho = AppDomain.CurrentDomain.BaseDirectory + "LOG_RETORNO_SEFAZ/" + nome + ".txt";
            File.Delete(caminho);
            return caminho;
        }

        /// <summary>
        /// A consSitCTe or consSitMDFe of the key, as the manuals lay it out.
        /// </summary>
        private static XmlDocument Consulta(string documento, int ambiente, string chave)
        {
            // For documento "CTe" this gives root consSitCTe, a namespace ending in cte and the
            // element chCTe. Lower-casing the name picks the namespace, so one helper serves both
            // document types.
            return Documento("<consSit" + documento + " versao=\"3.00\" xmlns=\"http://www.portalfiscal.inf.br/" + documento.ToLower() + "\"><tpAmb>" + ambiente
                + "</tpAmb><xServ>CONSULTAR</xServ><ch" + documento + ">" + chave + "</ch" + documento + "></consSit" + documento + ">");
        }

        /// <summary>
        /// An eventoCTe or eventoMDFe of the key, signed by assinaXML as the given type.
        /// </summary>
        private XmlDocument Evento(string documento, int ambiente, string chave, string tpEvento, string tipoAssinatura)
        {
            // For tpEvento 110111 the Id is ID110111, then the key, then 01. The same string is
            // passed to assinaXML as the reference to sign.
            string id = "ID" + tpEvento + chave + "01";
            // cOrgao is the key's first two characters: 35 for the CT-e key, 43 for both MDF-e
            // keys.
            XmlDocument evento = Documento("<evento" + documento + " versao=\"3.00\" xmlns=\"http://www.portalfiscal.inf.br/" + documento.ToLower() + "\"><infEvento Id=\"" + id
                + "\"><cOrgao>" + chave.Substring(0, 2) + "</cOrgao><tpAmb>" + ambiente + "</tpAmb><CNPJ>00000000000191</CNPJ><ch" + documento + ">" + chave + "</ch" + documento
                + "><dhEvento>2026-12-14T10:00:00-03:00</dhEvento><tpEvento>" + tpEvento + "</tpEvento><nSeqEvento>1</nSeqEvento><detEvento versaoEvento=\"3.00\">"
                + "<descEvento>Evento</descEvento></detEvento></infEvento></evento" + documento + ">");
            // The result of assinaXML is not used; evento is returned as it stands after the call.
            new invocaServicosNFE().assinaXML(evento, id, certificado, tipoAssinatura);
            return evento;
        }

        [Fact]
        public void LoteCTeReciboSituacaoECancelamento()
        {
            // The last argument of each service call is this key, and it also names the return log
            // deleted here.
            const string chave = "35261200000000000191570010000000011000000010";
            string log = Log(chave + "-CTE");
            invocaServicosNFE consumir = new invocaServicosNFE();
            XmlDocument cte = Documento("<CTe xmlns=\"http://www.portalfiscal.inf.br/cte\"><infCte versao=\"3.00\" Id=\"CTe" + chave + "\"><ide><cUF>35</cUF></ide></infCte></CTe>");

            XmlNode lote = consumir.invocaServicoCTE(35, 1, "RECEPCIONAR", consumir.montaXMLEnviaLoteCTE(1, cte), certificado, chave);
            Assert.Equal("103", Texto(lote, "cStat"));
            Assert.Contains("retEnviCte", File.ReadAllText(log));

            // The receipt query can only run after the lot send, because it needs the nRec from
            // that answer.
            XmlNode processado = consumir.invocaServicoCTE(35, 1, "CONSULTARECIBO", consumir.montaXMLConsultaCTE(Texto(lote, "nRec"), 1), certificado, chave);
            Assert.Equal("104", Texto(processado, "cStat"));
            Assert.Equal(chave, Texto(processado, "chCTe"));
            // The protocol's own cStat sits under infProt, apart from the first cStat in the
            // response, which is the one Texto reads.
            Assert.Equal("100", ((XmlElement)processado).GetElementsByTagName("infProt")[0]["cStat"].InnerText);

            Assert.Equal("100", Texto(consumir.invocaServicoCTE(35, 1, "CONSULTACTE", Consulta("CTe", 1, chave), certificado, chave), "cStat"));
            XmlDocument cancelamento = Evento("CTe", 1, chave, "110111", "CANCELACTE");
            // The cancel must come before the second situation query, whose status then differs
            // from the first. Sending the same cancel again must give yet another status.
            Assert.Equal("135", Texto(consumir.invocaServicoCTE(35, 1, "CANCELAMENTOCTE", cancelamento, certificado, chave), "cStat"));
            Assert.Equal("101", Texto(consumir.invocaServicoCTE(35, 1, "CONSULTACTE", Consulta("CTe", 1, chave), certificado, chave), "cStat"));
            Assert.Equal("631", Texto(consumir.invocaServicoCTE(35, 1, "CANCELAMENTOCTE", cancelamento, certificado, chave), "cStat"));
        }

        [Fact]
        public void LoteMDFeReciboSituacaoEEncerramento()
        {
            const string chave = "43261200000000000191580010000000011000000010";
            string log = Log(chave + "-MDFE");
            invocaServicosNFE consumir = new invocaServicosNFE();
            XmlDocument mdfe = Documento("<MDFe xmlns=\"http://www.portalfiscal.inf.br/mdfe\"><infMDFe versao=\"3.00\" Id=\"MDFe" + chave + "\"><ide><cUF>43</cUF></ide></infMDFe></MDFe>");

            // The ambiente value 2 is repeated in every request of this test, so each one carries
            // the same tpAmb.
            XmlNode lote = consumir.invocaServicoMDFE(33, 2, "RECEPCIONAR", consumir.montaXMLEnviaLoteMDFE(1, mdfe), certificado, chave);
            Assert.Equal("103", Texto(lote, "cStat"));
            Assert.Contains("retEnviMDFe", File.ReadAllText(log));

            XmlNode processado = consumir.invocaServicoMDFE(33, 2, "CONSULTARECIBO", consumir.montaXMLConsultaMDFE(Texto(lote, "nRec"), 2), certificado, chave);
            Assert.Equal("104", Texto(processado, "cStat"));
            Assert.Equal(chave, Texto(processado, "chMDFe"));

            Assert.Equal("100", Texto(consumir.invocaServicoMDFE(33, 2, "CONSULTAMDFE", Consulta("MDFe", 2, chave), certificado, chave), "cStat"));
            XmlDocument encerramento = Evento("MDFe", 2, chave, "110112", "ENCERRAMENTOMDFE");
            Assert.Equal("135", Texto(consumir.invocaServicoMDFE(33, 2, "ENCERRAMENTOMDFE", encerramento, certificado, chave), "cStat"));
            Assert.Equal("132", Texto(consumir.invocaServicoMDFE(33, 2, "CONSULTAMDFE", Consulta("MDFe", 2, chave), certificado, chave), "cStat"));
            // This key was never sent in a lot, so cancelling it gets a status other than the 135
            // that the close event got.
            const string desconhecida = "43261200000000000191580010000000991000000990";
            Assert.Equal("217", Texto(consumir.invocaServicoMDFE(33, 2, "CANCELAMENTOMDFE",
                Evento("MDFe", 2, desconhecida, "110111", "CANCELAMDFE"), certificado, desconhecida), "cStat"));
        }

        [Fact]
        public void AcaoQueOSwitchNaoTemDaNullEGravaOErro()
        {
            string log = Log("ACAO_DESCONHECIDA-CTE");
            invocaServicosNFE consumir = new invocaServicosNFE();
            // An action name the service switch has no case for returns null instead of throwing.
            // The error is still written to the return log named by the last argument with the
            // -CTE suffix. For MDF-e, only the null is checked.
            Assert.Null(consumir.invocaServicoCTE(35, 1, "INEXISTENTE", consumir.montaXMLConsultaCTE("351000000000001", 1), certificado, "ACAO_DESCONHECIDA"));
            Assert.True(File.Exists(log));
            Assert.Null(consumir.invocaServicoMDFE(33, 1, "INEXISTENTE", consumir.montaXMLConsultaMDFE("351000000000001", 1), certificado, "ACAO_DESCONHECIDA"));
        }
    }
}
