/*
 * Checks how invocaServicosNFE builds, validates, signs, logs and wraps NF-e messages. Nfe and
 * CartaCorrecao produce fixed XML around the shared key. Each test feeds that XML to a builder and
 * asserts either the shape of the result or that a rule-breaking input makes the builder return
 * null: a short CNPJ, a short receipt number, a short justification or correction text, an unknown
 * signature type, or a changed cStat. Signed results are checked with SignedXml, and log tests
 * delete their file first.
 */
using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Xml;
using Xunit;

namespace sincronizador_xml_nfe.Tests
{
    [Collection("Aplicacao")]
    public class TestesMensagens
    {
        /// <summary>
        /// Every message here uses this key. geraProcNFE's result is checked by taking its infNFe
        /// Id and dropping the three-character NFe prefix.
        /// </summary>
        private const string chave = "35261200000000000191550010000000011000000010";
        private readonly X509Certificate2 certificado;

        public TestesMensagens(AmbienteTestes ambiente)
        {
            certificado = new invocaServicosNFE().selecioneCertificado(ambiente.subjectCertificado, 0);
        }

        /// <summary>
        /// Besides the key, cnpj is the only variable field, so a short CNPJ such as 191 makes the
        /// document fail the builder's checks.
        /// </summary>
        public static string Nfe(string chaveNFe, string cnpj)
        {
            return "<NFe xmlns=\"http://www.portalfiscal.inf.br/nfe\"><infNFe versao=\"4.00\" Id=\"NFe" + chaveNFe + "\"><ide><cUF>35</cUF><cNF>00000001</cNF>"
                + "<natOp>VENDA</natOp><mod>55</mod><serie>1</serie><nNF>1</nNF><dhEmi>2026-12-14T10:00:00-03:00</dhEmi><tpNF>1</tpNF><idDest>1</idDest>"
                + "<cMunFG>3550308</cMunFG><tpImp>1</tpImp><tpEmis>1</tpEmis><cDV>0</cDV><tpAmb>1</tpAmb><finNFe>1</finNFe><indFinal>1</indFinal>"
                + "<indPres>1</indPres><procEmi>0</procEmi><verProc>1.0</verProc></ide><emit><CNPJ>" + cnpj + "</CNPJ><xNome>EMPRESA TESTE LTDA</xNome>"
                + "<enderEmit><xLgr>RUA A</xLgr></enderEmit><IE>123456789012</IE><CRT>3</CRT></emit><det nItem=\"1\"><prod><cProd>1</cProd></prod>"
                + "<imposto><vTotTrib>0.00</vTotTrib></imposto></det><total><ICMSTot><vNF>10.00</vNF></ICMSTot></total><transp><modFrete>9</modFrete></transp>"
                + "<pag><detPag><tPag>01</tPag><vPag>10.00</vPag></detPag></pag></infNFe></NFe>";
        }

        /// <summary>
        /// Verifies the first ds:Signature in the document with the key its KeyInfo carries. It
        /// throws if there is no Signature, and it proves integrity, not which certificate signed.
        /// </summary>
        public static bool AssinaturaConfere(XmlDocument documento)
        {
            SignedXml assinatura = new SignedXml(documento);
            assinatura.LoadXml((XmlElement)documento.GetElementsByTagName("Signature", SignedXml.XmlDsigNamespaceUrl)[0]);
            return assinatura.CheckSignature();
        }

        /// <summary>
        /// Unlike the helper in TestesCteMdfe, this casts to XmlDocument, which fits the builders
        /// here that return whole documents.
        /// </summary>
        private static string Texto(XmlNode documento, string tag)
        {
            return ((XmlDocument)documento).GetElementsByTagName(tag)[0].InnerText;
        }

        /// <summary>
        /// An unsigned envEvento with one correction event whose Id is ID110110, the key, then 01.
        /// correcao is inserted without escaping, so it must be plain text.
        /// </summary>
        private string CartaCorrecao(string correcao)
        {
            return "<envEvento versao=\"1.00\" xmlns=\"http://www.portalfiscal.inf.br/nfe\"><idLote>1</idLote><evento versao=\"1.00\" xmlns=\"http://www.portalfiscal.inf.br/nfe\">"
                + "<infEvento Id=\"ID110110" + chave + "01\"><cOrgao>35</cOrgao><tpAmb>1</tpAmb><CNPJ>00000000000191</CNPJ><chNFe>" + chave + "</chNFe>"
                + "<dhEvento>2026-12-14T10:00:00-03:00</dhEvento><tpEvento>110110</tpEvento><nSeqEvento>1</nSeqEvento><verEvento>1.00</verEvento>"
                + "<detEvento versao=\"1.00\"><descEvento>Carta de Correcao</descEvento><xCorrecao>" + correcao + "</xCorrecao>"
                + "<xCondUso>A Carta de Correcao e disciplinada pelo paragrafo 1o-A do art. 7o do Convenio S/N</xCondUso></detEvento></infEvento></evento></envEvento>";
        }

        /// <summary>
        /// A fixed event answer with cStat 135, used when building procEventoNFe. One test replaces
        /// 135 with 13 to get a null result.
        /// </summary>
        private const string retornoEvento = "<infEvento><tpAmb>1</tpAmb><verAplic>SP_EVENTOS</verAplic><cOrgao>35</cOrgao><cStat>135</cStat>"
            + "<xMotivo>Evento registrado e vinculado a NF-e</xMotivo><chNFe>" + chave + "</chNFe><dhRegEvento>2026-12-14T10:00:00-03:00</dhRegEvento>"
            + "<nProt>135260000000001</nProt></infEvento>";

        [Fact]
        public void EnviaLoteValidaGravaLogERejeitaNFeForaDoSchema()
        {
            // Lot 42 is padded to 15 digits, 000000000000042, both in idLote and in the log file
            // name.
            string log = AppDomain.CurrentDomain.BaseDirectory + "LOG_ENVIA_LOTE_NFE_SEFAZ/000000000000042.txt";
            File.Delete(log);
            invocaServicosNFE consumir = new invocaServicosNFE();
            // The CNPJ 191 makes the lot build return null, and using lot 43 keeps it away from
            // the 42 log checked below.
            Assert.Null(consumir.montaXMLEnviaLoteNFE(43, Nfe(chave, "191"), ServicosNFE.NfeRecepcao, "4.00"));

            XmlDocument lote = consumir.montaXMLEnviaLoteNFE(42, Nfe(chave, "00000000000191"), ServicosNFE.NfeRecepcao, "4.00");
            Assert.Equal("enviNFe", lote.DocumentElement.Name);
            Assert.Equal("000000000000042", Texto(lote, "idLote"));
            Assert.Contains("<enviNFe", File.ReadAllText(log));
        }

        [Fact]
        public void ConsultaReciboValidaNumeroEConsultaSituacaoLevaChave()
        {
            // A 15-character receipt number is accepted, while the four-character 3510 yields
            // null.
            XmlDocument consulta = new invocaServicosNFE().montaXmlConsultaReciboNFE(1, "351000000000001", ServicosNFE.NfeRetRecepcao, "4.00");
            Assert.Equal("351000000000001", Texto(consulta, "nRec"));
            Assert.Null(new invocaServicosNFE().montaXmlConsultaReciboNFE(1, "3510", ServicosNFE.NfeRetRecepcao, "4.00"));

            XmlDocument situacao = new invocaServicosNFE().montaXmlConsultaSituacaoNFE(1, chave, ServicosNFE.NfeConsultaProtocolo, "4.00");
            Assert.Equal("consSitNFe", situacao.DocumentElement.Name);
            Assert.Equal(chave, Texto(situacao, "chNFe"));
        }

        [Fact]
        public void AssinaNFePeloIdDoInfNFeERecusaTipoDesconhecido()
        {
            XmlDocument nfe = new XmlDocument();
            nfe.LoadXml(Nfe(chave, "00000000000191"));
            // The reference is the infNFe Id, NFe followed by the key. The cast is needed because
            // assinaXML returns a node.
            XmlDocument assinada = (XmlDocument)new invocaServicosNFE().assinaXML(nfe, "NFe" + chave, certificado, "NFE");
            Assert.True(AssinaturaConfere(assinada));

            // Reloaded so the second call starts from an unsigned document.
            nfe.LoadXml(Nfe(chave, "00000000000191"));
            // An unrecognised signature type returns null instead of throwing.
            Assert.Null(new invocaServicosNFE().assinaXML(nfe, "NFe" + chave, certificado, "BOLETO"));
        }

        [Fact]
        public void CancelamentoValidadoEAssinadoECartaDeCorrecaoAssinada()
        {
            // Builds and signs the cancel event. Its Id follows the pattern ID110111, key, 01.
            XmlDocument cancelamento = (XmlDocument)new invocaServicosNFE().montaXMLCancelamentoEvento(1, chave, 35, 1, "00000000000191", "135260000000001",
                "Cancelamento por erro de digitacao", ServicosNFE.RecepcaoEvento, certificado, "4.00", 0);
            Assert.Equal("ID110111" + chave + "01", ((XmlElement)cancelamento.GetElementsByTagName("infEvento")[0]).GetAttribute("Id"));
            Assert.True(AssinaturaConfere(cancelamento));
            // The same call with the five-character justification curta returns null.
            Assert.Null(new invocaServicosNFE().montaXMLCancelamentoEvento(1, chave, 35, 1, "00000000000191", "135260000000001",
                "curta", ServicosNFE.RecepcaoEvento, certificado, "4.00", 0));

            // The correction arrives as text wrapped in envEvento, and the check below shows the
            // Signature lands under evento, not the envelope.
            XmlDocument correcao = (XmlDocument)new invocaServicosNFE().assinaXMLCorrecao(CartaCorrecao("Correcao do endereco do destinatario"),
                "ID110110" + chave + "01", "4.00", ServicosNFE.RecepcaoEvento, certificado, 0);
            Assert.Equal("evento", correcao.GetElementsByTagName("Signature", SignedXml.XmlDsigNamespaceUrl)[0].ParentNode.Name);
            Assert.True(AssinaturaConfere(correcao));
        }

        [Fact]
        public void GeraProcNFeComProtocoloEProcEventosValidados()
        {
            XmlDocument nfe = new XmlDocument();
            nfe.LoadXml(Nfe(chave, "00000000000191"));
            XmlDocument protocolo = new XmlDocument();
            protocolo.LoadXml("<retConsReciNFe xmlns=\"http://www.portalfiscal.inf.br/nfe\"><protNFe versao=\"4.00\"><infProt><chNFe>" + chave + "</chNFe>"
                + "<nProt>135260000000001</nProt><cStat>100</cStat></infProt></protNFe></retConsReciNFe>");
            // The protocol goes in as the retConsReciNFe element. versao 4.00 ends up on both the
            // nfeProc root and protNFe.
            XmlDocument proc = new invocaServicosNFE().geraProcNFE(nfe, protocolo.DocumentElement, 0);
            Assert.Equal("nfeProc", proc.DocumentElement.Name);
            Assert.Equal("4.00", proc.DocumentElement.GetAttribute("versao"));
            Assert.Equal("4.00", ((XmlElement)proc.GetElementsByTagName("protNFe")[0]).GetAttribute("versao"));
            Assert.Equal(chave, proc.DocumentElement["NFe"]["infNFe"].GetAttribute("Id").Substring(3));

            XmlDocument cancelamento = (XmlDocument)new invocaServicosNFE().montaXMLCancelamentoEvento(1, chave, 35, 1, "00000000000191", "135260000000001",
                "Cancelamento por erro de digitacao", ServicosNFE.RecepcaoEvento, certificado, "4.00", 0);
            // Only the signed evento element goes in, as text, paired with the fixed answer.
            string eventoCancelamento = cancelamento.GetElementsByTagName("evento")[0].OuterXml;
            Assert.Equal("procEventoNFe", new invocaServicosNFE().geraProcEventoCancelamentoNFe(eventoCancelamento, retornoEvento, "4.00", 0).DocumentElement.Name);
            // Changing cStat from 135 to 13 makes the cancel proc return null.
            Assert.Null(new invocaServicosNFE().geraProcEventoCancelamentoNFe(eventoCancelamento, retornoEvento.Replace("<cStat>135", "<cStat>13"), "4.00", 0));

            XmlDocument correcao = new XmlDocument();
            correcao.LoadXml(CartaCorrecao("Correcao do endereco do destinatario"));
            string eventoCorrecao = correcao.GetElementsByTagName("evento")[0].OuterXml;
            Assert.Equal("procEventoNFe", new invocaServicosNFE().geraProcEventoCartaCorrecaoNFe(eventoCorrecao, retornoEvento, "4.00", 0).DocumentElement.Name);
            // A short correction text makes the correction proc return null, even with the same
            // valid answer.
            correcao.LoadXml(CartaCorrecao("curta"));
            Assert.Null(new invocaServicosNFE().geraProcEventoCartaCorrecaoNFe(correcao.GetElementsByTagName("evento")[0].OuterXml, retornoEvento, "4.00", 0));
        }

        [Fact]
        public void LogDeRetornoAcrescentaSobUmCabecalho()
        {
            string log = AppDomain.CurrentDomain.BaseDirectory + "LOG_RETORNO_SEFAZ/CHAVE_LOG.txt";
            File.Delete(log);
            invocaServicosNFE consumir = new invocaServicosNFE();
            // Both writes return 1. The second appends to the same file under the existing header.
            Assert.Equal(1, consumir.gravaRetornoSEFAZTXTLocal("<primeiro/>", "CHAVE_LOG"));
            Assert.Equal(1, consumir.gravaRetornoSEFAZTXTLocal("<segundo/>", "CHAVE_LOG"));
            string texto = File.ReadAllText(log);
            Assert.StartsWith("LOG DA CHAVE CHAVE_LOG", texto);
            // IndexOf equal to LastIndexOf means the header text occurs exactly once, and the
            // check below shows the entries keep their order.
            Assert.Equal(texto.IndexOf("LOG DA CHAVE"), texto.LastIndexOf("LOG DA CHAVE"));
            Assert.True(texto.IndexOf("<primeiro/>") < texto.IndexOf("<segundo/>"));
        }
    }
}
