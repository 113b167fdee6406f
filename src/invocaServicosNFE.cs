using System;
using System.Collections.Generic;
using System.Xml;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.IO;
using System.Xml.Schema;

namespace sincronizador_xml_nfe
{
    public class invocaServicosNFE
    {
        /// <summary>
        /// Error text from the last schema validation run on this instance. validaXmlSchemaPrivate
        /// clears it and validationCallBack appends to it. The validating builders test it right
        /// after calling validaXml, so it is empty only when that run reported no message apart
        /// from Signature-related ones. Builders that do not validate leave it as it was, and calls
        /// that share one instance also share this field.
        /// </summary>
        private string erro = "";

        #region Nativos

        /// <summary>
        /// Sends xmlEnviar to the NFe operation chosen by servico and returns the reply element
        /// that InvokeXML gives back. It returns null when an input check fails or when any step
        /// throws.
        /// </summary>
        public XmlNode invocaServicoNFE(int codigoUF, int ambiente, ServicosNFE servico, XmlDocument xmlEnviar, X509Certificate2 certificado, string versaoSchema, int idOrganizacao, int idFilial)
        {
            return invocaServicoNFEPrivate(codigoUF, ambiente, servico, xmlEnviar, certificado, versaoSchema, idOrganizacao, idFilial);
        }

        private XmlNode invocaServicoNFEPrivate(int codigoUF, int ambiente, ServicosNFE servico, XmlDocument xmlEnviar, X509Certificate2 certificado, string versaoSchema, int idOrganizacao, int idFilial)
        {
            XmlElement xmlRetornoSEFAZ = null;

            // The non-short-circuit & evaluates all four tests. A zero or negative UF or ambiente,
            // or a null document or certificate, skips the call and returns null without writing
            // any log.
            if (codigoUF > 0 & ambiente > 0 & xmlEnviar != null & certificado != null)
            {
                try
                {
                    // A separate instance resolves the endpoint file name. retornWSDL_NFE and
                    // StrServicoNFE do not touch erro, so the validation state of the current
                    // instance is unaffected.
                    invocaServicosNFE Classe = new invocaServicosNFE();

                    //RETORNA AMBIENTE DO SEFAZ WS NFe e NFCe
                    string urlWS = Classe.retornWSDL_NFE(codigoUF.ToString(), ambiente, Classe.StrServicoNFE(servico), versaoSchema);

                    UF clUF = new UF();

                    // listaUF(0, codigoUF) must yield at least one entry. If it comes back empty,
                    // listUF[0] throws and the catch below turns that into a null result with a
                    // log entry.
                    List<UF> listUF = clUF.listaUF(0, codigoUF);

                    // The endpoint is a local file path, not a URL: the application folder, then
                    // WS_SEFAZ, the UF's WsSefaz folder, versaoSchema, and the text found in the
                    // config, for example WS_SEFAZ\<WsSefaz>\4.00\<config text>. If retornWSDL_NFE
                    // matched nothing, the path ends at the version folder.
                    urlWS = AppDomain.CurrentDomain.BaseDirectory + @"WS_SEFAZ" + "\\" + listUF[0].WsSefaz + "\\" + versaoSchema + "\\" + urlWS;
                    // The proxy is built from that path. CriarObjeto receives the class name from
                    // NomeClasseWSNFe, and InvokeXML calls the method named by NomeMetodoWSNFe
                    // with the XmlDocument as its only argument, presenting the certificate. These
                    // two names must belong to the same service or the call fails and ends in the
                    // catch.
                    WebServiceProxy wp = new WebServiceProxy(urlWS);

                    // Cria o objeto do webservice
                    dynamic obj = wp.CriarObjeto(Classe.NomeClasseWSNFe(servico, versaoSchema));

                    // Executa a chamada ao webservice passando como argumentos os dados da mensagem
                    xmlRetornoSEFAZ = wp.InvokeXML(obj, NomeMetodoWSNFe(servico, versaoSchema), new object[] { xmlEnviar }, certificado);
                }

                catch (Exception ex)
                {
                    // Any failure, whether a missing config entry, a proxy error or a SOAP fault,
                    // is reported to the caller as a null return. The message built below from the
                    // parameters and the sent XML is logged under the service's name.
                    xmlRetornoSEFAZ = null;

                    // The parameter summary is joined without separators. For example, UF 35,
                    // ambiente 2, NfeStatusServico and "4.00" give "UF35Ambiente 2Serviço
                    // NfeStatusServicoVersão Schema 4.00".
                    string parametros = "UF" + codigoUF.ToString() + "Ambiente " + ambiente.ToString() + "Serviço " + servico.ToString() + "Versão Schema " + versaoSchema;
                    string StrXmlEnviado = xmlEnviar.InnerXml;

                    // Sections are separated by literal "<br><br>" markers. The entry goes to
                    // LOG_RETORNO_SEFAZ\<enum name>-NFE.txt, for example NfeStatusServico-NFE.txt.
                    // Unlike the CTe and MDFe calls, a successful NFe reply is not logged here.
                    string mensagem = "Parametros";
                    mensagem += "<br><br>";
                    mensagem += parametros;
                    mensagem += "<br><br>";
                    mensagem += "ERRO" + ex.ToString();
                    mensagem += "<br><br>";
                    mensagem += "XML ENVIADO";
                    mensagem += "<br><br>";
                    mensagem += StrXmlEnviado;
                    mensagem += "<br><br>";
                    gravaRetornoSEFAZTXTLocal(mensagem, servico.ToString() + "-NFE");
                }
            }

            return xmlRetornoSEFAZ;
        }

        public string retornWSDL_NFE(string codigoUF, int ambiente, string metodo, string versaoSchema)
        {
            return retornWSDL_NFEPrivate(codigoUF, ambiente, metodo, versaoSchema);
        }

        /// <summary>
        /// Finds the endpoint text for one UF code, environment and service element name in
        /// WS_SEFAZ\WSNFE_&lt;versaoSchema&gt;.xml, and returns "" when nothing matches. The shape
        /// it reads is
        /// &lt;UF&gt;&lt;codigoUF&gt;35&lt;/codigoUF&gt;&lt;producao&gt;&lt;NfeStatusServico&gt;text&lt;/NfeStatusServico&gt;&lt;/producao&gt;&lt;homologacao&gt;…&lt;/homologacao&gt;&lt;/UF&gt;.
        /// The file is loaded again on every call, and a missing or malformed file throws out of
        /// this method to its caller.
        /// </summary>
        private string retornWSDL_NFEPrivate(string codigoUF, int ambiente, string metodo, string versaoSchema)
        {

            /*RETORNA STRING PARA A CONEXÃO DO SERVIÇO SEFAZ*/
            XmlDocument doc = new XmlDocument();
            string retorno = "";
            doc.Load(AppDomain.CurrentDomain.BaseDirectory + @"WS_SEFAZ" + "\\" + "WSNFE_" + versaoSchema + ".xml");

            // Escolhe todos os elementos UF
            XmlNodeList listaUF = doc.GetElementsByTagName("UF");

            // Every UF element is scanned and each match overwrites retorno. If the same code and
            // service appear more than once, the last one in document order wins.
            // GetElementsByTagName returns all descendants, so a codigoUF nested deeper inside a
            // UF element also counts.
            foreach (XmlElement el in listaUF)
            {
                // Busca os códigos UF

                XmlNodeList listaCodigoUF = el.GetElementsByTagName("codigoUF");

                foreach (XmlElement el2 in listaCodigoUF)
                {

                    // Se o código da UF bater com o solicitado
                    if (el2.InnerText == codigoUF)
                    {

                        // Verifica se o ambiente é de Produção
                        if (ambiente == 1)
                        {
                            // Para cada elemento dentro de produção
                            foreach (XmlElement el3 in el["producao"])
                            {

                                // Se o elemento bater com o método desejado, guarda o endereço no retorno
                                if (el3.Name == metodo)
                                {
                                    retorno = el3.InnerText;
                                }

                            }
                        }
                        else if (ambiente == 2)
                        {
                            // Para cada elemento dentro de homologação
                            foreach (XmlElement el3 in el["homologacao"])
                            {

                                // Se o elemento bater com o método desejado, guarda o endereço no retorno
                                if (el3.Name == metodo)
                                {
                                    retorno = el3.InnerText;
                                }

                            }
                        }
                    }
                }
            }
            return retorno;
            /*FIM RETORNA STRING PARA A CONEXÃO DO SERVIÇO SEFAZ*/
        }

        /// <summary>
        /// Maps the service to the class name given to WebServiceProxy.CriarObjeto. NfeRecepcao
        /// maps to NFeAutorizacao4 and NfeRetRecepcao to NFeRetAutorizacao4. Services without a
        /// case here, such as ProcEventoCancelamento and ProcEventoCartaCorrecao, yield an empty
        /// string.
        /// </summary>
        public string NomeClasseWSNFe(ServicosNFE servico, string versaoSchema)
        {
            string nomeClasse = string.Empty;

            switch (servico)
            {
                case ServicosNFE.RecepcaoEvento:
                    nomeClasse = "NFeRecepcaoEvento4";
                    break;
                case ServicosNFE.NfeInutilizacao:
                    nomeClasse = "NFeInutilizacao4";
                    break;
                case ServicosNFE.NfeConsultaProtocolo:
                    nomeClasse = "NFeConsultaProtocolo4";
                    break;
                case ServicosNFE.NfeStatusServico:
                    nomeClasse = "NFeStatusServico4";
                    break;
                case ServicosNFE.NfeRetRecepcao:
                    nomeClasse = "NFeRetAutorizacao4";
                    break;
                case ServicosNFE.NfeConsultaCadastro:
                    nomeClasse = "CadConsultaCadastro4";
                    break;
                case ServicosNFE.NfeRecepcao:
                    nomeClasse = "NFeAutorizacao4";
                    break;
            }

            return nomeClasse;

        }

        /// <summary>
        /// Maps the service to the element name that retornWSDL_NFE looks for under producao or
        /// homologacao, so these strings must match the config file exactly. A service without a
        /// case yields "". No element name can equal "", so the lookup then returns "".
        /// </summary>
        public string StrServicoNFE(ServicosNFE servico)
        {
            string metodo = "";

            switch (servico)
            {
                case ServicosNFE.NfeStatusServico:
                    metodo = "NfeStatusServico";
                    break;
                case ServicosNFE.NfeConsultaCadastro:
                    metodo = "NfeConsultaCadastro";
                    break;
                case ServicosNFE.RecepcaoEvento:
                    metodo = "RecepcaoEvento";
                    break;
                case ServicosNFE.NfeInutilizacao:
                    metodo = "NfeInutilizacao";
                    break;
                case ServicosNFE.NfeRecepcao:
                    metodo = "NfeAutorizacaoLote";
                    break;
                case ServicosNFE.NfeRetRecepcao:
                    metodo = "NfeRetAutorizacao";
                    break;
                case ServicosNFE.NfeConsultaProtocolo:
                    metodo = "NfeConsultaProtocolo";
                    break;
            }

            return metodo;
        }

        /// <summary>
        /// Returns the version suffix used in XSD file names: "1.00" for the three event services
        /// and "4.00" for all others. validaXmlSchemaPrivate appends it to the schema prefix. For
        /// example, "consReciNFe_v" becomes consReciNFe_v4.00.xsd, and "procCCeNFe_v" with
        /// ProcEventoCartaCorrecao becomes procCCeNFe_v1.00.xsd.
        /// </summary>
        private string VersaoLayoutXSD(ServicosNFE servico, string versaoSchema)
        {
            string versao = string.Empty;

            switch (servico)
            {
                case ServicosNFE.RecepcaoEvento:
                    versao = "1.00";
                    break;

                case ServicosNFE.ProcEventoCancelamento:
                    versao = "1.00";
                    break;

                case ServicosNFE.ProcEventoCartaCorrecao:
                    versao = "1.00";
                    break;

                default:
                    versao = "4.00";
                    break;
            }

            return versao;
        }

        /// <summary>
        /// Returns the value written into the versao attributes of the built messages. For every
        /// service it gives the same result as VersaoLayoutXSD: "1.00" for the three event services
        /// and "4.00" otherwise. The NfeStatusServico case yields the same value as the default.
        /// </summary>
        private string VersaoServico(ServicosNFE servico, string versaoSchema)
        {
            string versao = string.Empty;

            switch (servico)
            {
                case ServicosNFE.ProcEventoCancelamento:
                    versao = "1.00";
                    break;

                case ServicosNFE.RecepcaoEvento:
                    versao = "1.00";
                    break;

                case ServicosNFE.ProcEventoCartaCorrecao:
                    versao = "1.00";
                    break;

                case ServicosNFE.NfeStatusServico:
                    versao = "4.00";
                    break;

                default:
                    versao = "4.00";
                    break;
            }

            return versao;
        }

        /// <summary>
        /// Chooses the schema folder: Schemas_3.10 for the three event services and Schemas_4.00
        /// for the rest. Event schemas with the "1.00" suffix are therefore read from the 3.10
        /// folder, for example Schemas_3.10\procEventoCancNFe_v1.00.xsd.
        /// </summary>
        private string LocalPastaSchemasXSDValidacao(ServicosNFE servico, string versaoSchema)
        {
            string versao = string.Empty;

            switch (servico)
            {
                case ServicosNFE.RecepcaoEvento:
                    versao = "3.10";
                    break;
                case ServicosNFE.ProcEventoCancelamento:
                    versao = "3.10";
                    break;
                case ServicosNFE.ProcEventoCartaCorrecao:
                    versao = "3.10";
                    break;
                default:
                    versao = "4.00";
                    break;
            }

            return versao;
        }

        /// <summary>
        /// Names the web method that InvokeXML calls on the object created from NomeClasseWSNFe for
        /// the same service. A service without a case yields "".
        /// </summary>
        public string NomeMetodoWSNFe(ServicosNFE servico, string versaoSchema)
        {
            string metodo = "";

            switch (servico)
            {
                case ServicosNFE.NfeStatusServico:
                    metodo = "nfeStatusServicoNF";
                    break;
                case ServicosNFE.NfeConsultaCadastro:
                    metodo = "consultaCadastro";
                    break;
                case ServicosNFE.RecepcaoEvento:
                    metodo = "nfeRecepcaoEvento";
                    break;
                case ServicosNFE.NfeInutilizacao:
                    metodo = "nfeInutilizacaoNF";
                    break;
                case ServicosNFE.NfeRecepcao:
                    metodo = "nfeAutorizacaoLote";
                    break;
                case ServicosNFE.NfeRetRecepcao:
                    metodo = "nfeRetAutorizacaoLote";
                    break;
                case ServicosNFE.NfeConsultaProtocolo:
                    metodo = "nfeConsultaNF";
                    break;
            }

            return metodo;

        }

        /// <summary>
        /// Método para assinar arquivo Xml
        /// </summary>
        /// <param name="documento"></param>
        /// <param name="uri"></param>
        /// <param name="certificado"></param>
        /// <param name="tipoDocumento"></param>
        /// <returns></returns>
        public XmlNode assinaXML(XmlDocument documento, string uri, X509Certificate2 certificado, string tipoDocumento)
        {
            return assinaXMLPrivate(documento, uri, certificado, tipoDocumento);
        }

        /// <summary>
        /// Signs the first element selected by tipoDocumento with an enveloped XML-DSig signature
        /// whose reference is "#" + uri, then appends the Signature to the document's root element
        /// rather than to the signed element. It returns the same document instance it was given.
        /// It returns null when the label is unknown, when no element of that name exists, or when
        /// anything throws; the exception is logged to ASSINATURA_DOCUMENTO_XML.txt. Because the
        /// Signature goes under the root, callers that need it beside infEvento pass a document
        /// whose root is evento.
        /// </summary>
        private XmlNode assinaXMLPrivate(XmlDocument documento, string uri, X509Certificate2 certificado, string tipoDocumento)
        {
            XmlNode retorno = null;

            try
            {
                XmlNodeList lists;

                // Labels are matched case-sensitively. NFE selects the NFe element itself, while
                // every other label selects an inner info element; seven labels share infEvento.
                switch (tipoDocumento)
                {
                    case "NFE":
                        lists = documento.GetElementsByTagName("NFe");
                        break;
                    case "CANCELAMENTO":
                        lists = documento.GetElementsByTagName("infEvento");
                        break;
                    case "CARTACORRECAO":
                        lists = documento.GetElementsByTagName("infEvento");
                        break;
                    case "INUTILIZACAO":
                        lists = documento.GetElementsByTagName("infInut");
                        break;

                    case "ENVIACTE":
                        lists = documento.GetElementsByTagName("infCte");
                        break;

                    case "CANCELACTE":
                        lists = documento.GetElementsByTagName("infEvento");
                        break;
                    case "INUTILIZACTE":
                        lists = documento.GetElementsByTagName("infEvento");
                        break;
                    case "ENVIAMDFE":
                        lists = documento.GetElementsByTagName("infMDFe");
                        break;
                    case "CANCELAMDFE":
                        lists = documento.GetElementsByTagName("infEvento");
                        break;
                    case "ENCERRAMENTOMDFE":
                        lists = documento.GetElementsByTagName("infEvento");
                        break;
                    case "CORRECAOCTE":
                        lists = documento.GetElementsByTagName("infEvento");
                        break;
                    default:
                        lists = null;
                        break;
                }

                if (lists != null)
                {
                    // The break after the first pass means only the first matching element in
                    // document order is signed; further matches are ignored.
                    foreach (XmlElement list in lists)
                    {
                        // uri must be the value of an Id attribute in this document, without the
                        // leading '#'. If no element carries that Id, ComputeSignature fails and
                        // the catch returns null.
                        SignedXml signedXml = new SignedXml(list);
                        signedXml.SigningKey = certificado.PrivateKey;

                        Reference reference = new Reference("#" + uri);
                        // The enveloped transform keeps the Signature element itself out of the
                        // digest. The C14N transform canonicalizes the referenced content before
                        // hashing. Changing either one changes the digest that a verifier
                        // recomputes.
                        reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());
                        reference.AddTransform(new XmlDsigC14NTransform());

                        signedXml.AddReference(reference);

                        KeyInfo keyInfo = new KeyInfo();
                        // The certificate is embedded in KeyInfo as X509Data, so a verifier can
                        // check the signature with its public key.
                        keyInfo.AddClause(new KeyInfoX509Data(certificado));

                        signedXml.KeyInfo = keyInfo;

                        signedXml.ComputeSignature();

                        XmlElement xmlDigitalSignature = signedXml.GetXml();
                        // ImportNode copies the signature into documento, and the Signature
                        // becomes the last child of the root element.
                        documento.DocumentElement.AppendChild(documento.ImportNode(xmlDigitalSignature, true));
                        retorno = documento;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                gravaRetornoSEFAZTXTLocal(ex.ToString(), "ASSINATURA_DOCUMENTO_XML");

                retorno = null;
            }

            return retorno;
        }

        /// <summary>
        /// Seleciona o Certificado
        /// </summary>
        /// <returns></returns>
        public X509Certificate2 selecioneCertificado(string certificado, int filial)
        {
            return selecioneCertificadoPrivate(certificado, filial);
        }

        /// <summary>
        /// Searches the current user's personal (My) store for certificates whose Subject string
        /// equals certificado exactly. Among several matches, the last one in store order decides,
        /// because each match first resets certReturn. For example, a valid match followed by an
        /// expired one gives null. The store is closed in finally, and exceptions are logged to
        /// CERTIFICADO_DIGITAL.txt with a null result.
        /// </summary>
        private X509Certificate2 selecioneCertificadoPrivate(string certificado, int filial)
        {
            X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            X509Certificate2 certReturn = null;
            try
            {
                store.Open(OpenFlags.ReadOnly);

                X509Certificate2Collection certColl = store.Certificates;

                foreach (X509Certificate2 cert in certColl)
                {
                    if (cert.Subject == certificado)
                    {
                        certReturn = null;

                        DateTime dateEnd = cert.NotAfter;
                        DateTime dateNow = System.DateTime.Now;

                        // Only the end of validity is compared, using local time. A certificate
                        // whose NotAfter equals the current moment is still accepted.
                        if (dateEnd >= dateNow)
                        {
                            certReturn = cert;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                gravaRetornoSEFAZTXTLocal(ex.ToString(), "CERTIFICADO_DIGITAL");

                certReturn = null;
            }

            finally
            {
                store.Close();
            }

            return certReturn;
        }

        /// <summary>
        /// Monta o XML de Consulta do Recibo do Sefaz
        /// </summary>
        /// <returns>XmlDocument</returns>
        public XmlDocument montaXmlConsultaReciboNFE(int ambiente, string recibo, ServicosNFE servico, string versaoSchema)
        {
            return montaXmlConsultaReciboNFEPrivate(ambiente, recibo, servico, versaoSchema);
        }

        /// <summary>
        /// Builds consReciNFe with tpAmb and nRec, then validates it, and returns null if validation
        /// left any error text.
        /// </summary>
        private XmlDocument montaXmlConsultaReciboNFEPrivate(int ambiente, string recibo, ServicosNFE servico, string versaoSchema)
        {
            XmlDocument xmlConsNFE = new XmlDocument();
            XmlElement raiz = xmlConsNFE.CreateElement("consReciNFe");
            XmlAttribute versao = xmlConsNFE.CreateAttribute("versao");
            versao.InnerText = VersaoServico(servico, versaoSchema);
            raiz.Attributes.Append(versao);

            xmlConsNFE.AppendChild(raiz);

            // xmlns is added as a plain attribute, so the DOM elements have no namespace, but the
            // serialized text carries xmlns. When validaXml re-reads that text, the elements are
            // in the NFe namespace under which the schema is registered.
            XmlAttribute xmlns = xmlConsNFE.CreateAttribute("xmlns");
            xmlns.InnerText = "http://www.portalfiscal.inf.br/nfe";
            raiz.Attributes.Append(xmlns);

            XmlElement tpAmb = xmlConsNFE.CreateElement("tpAmb");
            tpAmb.InnerText = ambiente.ToString();
            raiz.AppendChild(tpAmb);

            XmlElement nRec = xmlConsNFE.CreateElement("nRec");
            nRec.InnerText = recibo;
            raiz.AppendChild(nRec);

            // The "xml" processing instruction serves as the declaration. Inserting it before the
            // root makes InnerXml start with <?xml version="1.0" encoding="UTF-8"?>.
            XmlProcessingInstruction xmlDeclaration = xmlConsNFE.CreateProcessingInstruction("xml", "version=\"1.0\" encoding=\"UTF-8\"");
            xmlConsNFE.PreserveWhitespace = false;
            xmlConsNFE.InsertBefore(xmlDeclaration, raiz);

            // The returned text is ignored and the erro field set by this call is read instead.
            // For a non-event service this validates against Schemas_4.00 with
            // consReciNFe_v4.00.xsd. There is no try here, so a missing XSD file throws to the
            // caller.
            validaXml(xmlConsNFE.InnerXml, "consReciNFe_v", versaoSchema, servico);


            if (!string.IsNullOrEmpty(erro))
            {
                xmlConsNFE = null;
            }

            return xmlConsNFE;
        }

        #region validaXml

        public string validaXml(string xmlValida, string nomeSchemaValida, string versaoSchema, ServicosNFE servico)
        {
            return validaXmlSchemaPrivate(xmlValida, nomeSchemaValida, versaoSchema, servico);
        }

        /// <summary>
        /// Validates the text against one XSD and returns its error text. An empty string means no
        /// schema message other than Signature-related ones was seen.
        /// </summary>
        private string validaXmlSchemaPrivate(string xmlValidar, string nomeSchemaValida, string versaoSchema, ServicosNFE servico)
        {
            erro = "";
            // The folder comes from LocalPastaSchemasXSDValidacao and the file name from
            // nomeSchemaValida plus VersaoLayoutXSD, both driven only by servico; versaoSchema
            // does not change the path.
            string caminhoSchemaValidacao = AppDomain.CurrentDomain.BaseDirectory + @"\" + @"Schemas_" + LocalPastaSchemasXSDValidacao(servico, versaoSchema) + @"\";

            XmlReaderSettings settings = new XmlReaderSettings();
            settings.ValidationType = ValidationType.Schema;

            XmlSchemaSet schemaCollection = new XmlSchemaSet();
            settings.Schemas = schemaCollection;
            caminhoSchemaValidacao = caminhoSchemaValidacao + @"\" + nomeSchemaValida + VersaoLayoutXSD(servico, versaoSchema) + ".xsd";

            // The XSD is registered under the NFe target namespace. Only the default validation
            // flags are set, so warnings, such as an element with no matching declaration, raise
            // no event. Only errors reach validationCallBack. A missing or invalid XSD file throws
            // here.
            schemaCollection.Add("http://www.portalfiscal.inf.br/nfe", caminhoSchemaValidacao);
            settings.ValidationEventHandler += new System.Xml.Schema.ValidationEventHandler(validationCallBack);

            // Reading to the end drives validation, and each schema error calls
            // validationCallBack. Text that is not well-formed makes Read throw XmlException
            // instead of adding to erro.
            XmlReader reader = XmlReader.Create(new StringReader(xmlValidar), settings);

            while (reader.Read()) ;

            reader.Close();

            return erro;
        }

        private void validationCallBack(object sender, ValidationEventArgs e)
        {
            // Messages that mention "Signature" are not counted, so an unsigned message whose
            // schema expects a signature element can still pass. Counted messages are appended
            // without any separator.
            if ((e.Message.IndexOf("Signature", 0) < 0))
            {
                erro += e.Message;
            }
        }
        #endregion

        /// <summary>
        /// Monta o XML de envio do Lote para a NFe
        /// </summary>
        /// <returns>XmlDocument</returns>
        public XmlDocument montaXMLEnviaLoteNFE(int idNfeNumeroLote, string nfeE, ServicosNFE servico, string versaoSchema)
        {
            return montaXMLEnviaLoteNFEPrivate(idNfeNumeroLote, nfeE, servico, versaoSchema);
        }

        private XmlDocument montaXMLEnviaLoteNFEPrivate(int idNfeNumeroLote, string nfeE, ServicosNFE servico, string versaoSchema)
        {
            XmlDocument xmlEnvioLoteNFE = new XmlDocument();
            XmlElement raiz = xmlEnvioLoteNFE.CreateElement("enviNFe");
            XmlAttribute xmlns = xmlEnvioLoteNFE.CreateAttribute("xmlns");
            xmlns.InnerText = "http://www.portalfiscal.inf.br/nfe";
            raiz.Attributes.Append(xmlns);

            XmlAttribute versao = xmlEnvioLoteNFE.CreateAttribute("versao");
            versao.InnerText = VersaoServico(servico, versaoSchema);
            raiz.Attributes.Append(versao);

            xmlEnvioLoteNFE.AppendChild(raiz);

            XmlElement nLote = xmlEnvioLoteNFE.CreateElement("idLote");
            // The lot number is zero-padded to 15 digits, so 123 becomes "000000000000123". This
            // text also names the log file written below.
            nLote.InnerText = idNfeNumeroLote.ToString("000000000000000");
            raiz.AppendChild(nLote);

            XmlElement indSinc = xmlEnvioLoteNFE.CreateElement("indSinc");
            // indSinc is written as "0" for every lot.
            indSinc.InnerXml = "0";
            raiz.AppendChild(indSinc);

            XmlDocument documentoNfe = new XmlDocument();
            // nfeE must be a well-formed XML string. Its root, usually the signed NFe, is imported
            // with all descendants. A parse failure throws to the caller, because this method has
            // no try.
            documentoNfe.LoadXml(nfeE);

            XmlNode node = documentoNfe.DocumentElement;
            raiz.AppendChild(raiz.OwnerDocument.ImportNode(node, true));

            XmlProcessingInstruction xmlDeclaration = xmlEnvioLoteNFE.CreateProcessingInstruction("xml", "version=\"1.0\" encoding=\"UTF-8\"");
            xmlEnvioLoteNFE.PreserveWhitespace = false;
            xmlEnvioLoteNFE.InsertBefore(xmlDeclaration, raiz);

            // For a non-event service this validates against enviNFe_v4.00.xsd in Schemas_4.00,
            // using the same erro field as the other builders.
            validaXml(xmlEnvioLoteNFE.InnerXml, "enviNFe_v", versaoSchema, servico);


            if (xmlEnvioLoteNFE != null)
            {
                // The lot is written to LOG_ENVIA_LOTE_NFE_SEFAZ\<15-digit lot>.txt before the
                // erro check, so a lot that fails validation is still logged.
                gravaEnvioLoteSEFAZTXT(xmlEnvioLoteNFE.OuterXml, nLote.InnerText);
            }

            if (!string.IsNullOrEmpty(erro))
            {
                xmlEnvioLoteNFE = null;
            }

            return xmlEnvioLoteNFE;
        }

        //****************************** M O N T A PRO C . N F E R E P A S S A D A **********************************
        /// <summary>
        /// Monta XML Final Assinado NFE pasado pelo Software House. Este deve ser utilizado na autorizacao de 
        /// possuirmos apenas o NFE Assinado e não possuirmos o XML retornado pelo Sefaz
        /// </summary>
        /// <param name="nfeAssinada">XmlDocument</param>
        /// <param name="tagProtNFe">XmlNode</param>
        /// <param name="filial"></param>
        /// <returns>XmlDocument</returns>
        public XmlDocument geraProcNFE(XmlDocument nfeAssinada, XmlNode tagProtNFe, int filial)
        {
            return geraProcNFEPrivate(nfeAssinada, tagProtNFe, filial);
        }

        private XmlDocument geraProcNFEPrivate(XmlDocument nfeAssinada, XmlNode tagProtNFe, int filial)
        {
            XmlDocument retorno = new XmlDocument();

            try
            {
                /*MODIFICAÇÃO NO XML RECEBIDO POR CAUSA DA SEFAZ*/

                XmlElement nfeProc = retorno.CreateElement("nfeProc");

                // versao comes from the first infNFe element's versao attribute. A missing infNFe
                // or a missing attribute throws, and the catch returns null.
                nfeProc.SetAttribute("versao", nfeAssinada.GetElementsByTagName("infNFe")[0].Attributes["versao"].InnerText);
                nfeProc.SetAttribute("xmlns", "http://www.portalfiscal.inf.br/nfe");
                retorno.AppendChild(nfeProc);

                XmlElement NFe = retorno.CreateElement("NFe");
                // Only the inner XML of the first NFe is copied into a fresh NFe element. That
                // element's own attributes are not carried over, which is why xmlns is set again
                // here.
                NFe.InnerXml = nfeAssinada.GetElementsByTagName("NFe").Item(0).InnerXml;
                NFe.SetAttribute("xmlns", "http://www.portalfiscal.inf.br/nfe");
                nfeProc.AppendChild(NFe);

                // Copia a Tag Protocolo para um documento XML temporário
                XmlDocument tempDoc = new XmlDocument();
                // The inner XML of tagProtNFe is placed under root/tagProtNFe in a scratch
                // document so GetElementsByTagName can find a protNFe among its descendants.
                // Because only the inner XML is copied, tagProtNFe must contain protNFe below it.
                // Passing the protNFe element itself leaves nothing to match, Item(0) is null, and
                // the result is null.
                XmlElement pai = tempDoc.CreateElement("root");
                tempDoc.AppendChild(pai);

                XmlElement tagprot = tempDoc.CreateElement("tagProtNFe");
                tagprot.InnerXml = tagProtNFe.InnerXml;
                pai.AppendChild(tagprot);
                //protNFe dentro do nfeProc
                XmlElement ProtNFe = retorno.CreateElement("protNFe");
                ProtNFe.InnerXml = tempDoc.GetElementsByTagName("protNFe").Item(0).InnerXml;
                // protNFe gets its versao from infNFe, not from the source protNFe. This output
                // has no XML declaration, unlike the builders.
                ProtNFe.SetAttribute("versao", nfeAssinada.GetElementsByTagName("infNFe")[0].Attributes["versao"].InnerText);
                nfeProc.AppendChild(ProtNFe);

            }
            catch (Exception)
            {
                retorno = null;
            }



            return retorno;
        }
        //******************************************************************
        // ***************** M O N T A  C O N S U L T A  S T A T U S *************************
        /// <summary>
        /// Monta o XML de Consulta do Status do Servico no Sefaz
        /// </summary>
        /// <returns>XmlDocument</returns>
        public XmlDocument montaXMLConsultaStatusServico(int ambiente, string codigoUF, TiposConsultaStatusServioNFE servicoConsulta, ServicosNFE servico, string versaoSchema)
        {
            return montaXMLConsultaStatusServicoPrivate(ambiente, codigoUF, servicoConsulta, servico, versaoSchema);
        }

        /// <summary>
        /// Builds consStatServ without validation. Only STATUS sets xServ; other
        /// servicoConsulta values produce an empty xServ.
        /// </summary>
        private XmlDocument montaXMLConsultaStatusServicoPrivate(int ambiente, string codigoUF, TiposConsultaStatusServioNFE servicoConsulta, ServicosNFE servicoN, string versaoSchema)
        {
            XmlDocument xmlConsStatusNFeDest = new XmlDocument();

            XmlElement raiz = xmlConsStatusNFeDest.CreateElement("consStatServ");
            XmlAttribute versao = xmlConsStatusNFeDest.CreateAttribute("versao");

            // For NfeStatusServico, VersaoServico gives "4.00". The document is not validated
            // here, so erro keeps whatever value it had.
            versao.InnerText = VersaoServico(servicoN, versaoSchema);
            raiz.Attributes.Append(versao);

            xmlConsStatusNFeDest.AppendChild(raiz);

            XmlAttribute xmlns = xmlConsStatusNFeDest.CreateAttribute("xmlns");
            xmlns.InnerText = "http://www.portalfiscal.inf.br/nfe";
            raiz.Attributes.Append(xmlns);

            XmlElement tpAmb = xmlConsStatusNFeDest.CreateElement("tpAmb");
            tpAmb.InnerText = ambiente.ToString();
            raiz.AppendChild(tpAmb);

            XmlElement cUF = xmlConsStatusNFeDest.CreateElement("cUF");
            // cUF and tpAmb are written exactly as given, with no padding or range check.
            cUF.InnerText = codigoUF;
            raiz.AppendChild(cUF);

            XmlElement xServ = xmlConsStatusNFeDest.CreateElement("xServ");
            string serv = "";
            switch (servicoConsulta)
            {
                case TiposConsultaStatusServioNFE.STATUS:
                    serv = "STATUS";
                    break;
            }

            xServ.InnerText = serv;
            raiz.AppendChild(xServ);

            XmlProcessingInstruction xmlDeclaration = xmlConsStatusNFeDest.CreateProcessingInstruction("xml", "version=\"1.0\" encoding=\"UTF-8\"");
            xmlConsStatusNFeDest.PreserveWhitespace = false;
            xmlConsStatusNFeDest.InsertBefore(xmlDeclaration, raiz);

            return xmlConsStatusNFeDest;
        }
        //*************************************************

        /// <summary>
        /// Monta o XML de Consulta das Situacoes de uma NFe no Sefaz
        /// </summary>
        /// <returns>XmlDocument</returns>
        public XmlDocument montaXmlConsultaSituacaoNFE(int ambiente, string chave, ServicosNFE servico, string versaoSchema)
        {
            return montaXmlConsultaSituacaoNFEPrivate(ambiente, chave, servico, versaoSchema);
        }

        /// <summary>
        /// Builds consSitNFe with tpAmb, xServ "CONSULTAR" and the access key written as given. It
        /// does no validation and does not catch errors.
        /// </summary>
        private XmlDocument montaXmlConsultaSituacaoNFEPrivate(int ambiente, string chave, ServicosNFE servico, string versaoSchema)
        {
            XmlDocument xmlConsNFeSitu = new XmlDocument();

            XmlElement raiz = xmlConsNFeSitu.CreateElement("consSitNFe");
            XmlAttribute versao = xmlConsNFeSitu.CreateAttribute("versao");

            versao.InnerText = VersaoServico(servico, versaoSchema);
            raiz.Attributes.Append(versao);

            xmlConsNFeSitu.AppendChild(raiz);

            XmlAttribute xmlns = xmlConsNFeSitu.CreateAttribute("xmlns");
            xmlns.InnerText = "http://www.portalfiscal.inf.br/nfe";
            raiz.Attributes.Append(xmlns);

            XmlElement tpAmb = xmlConsNFeSitu.CreateElement("tpAmb");
            tpAmb.InnerText = ambiente.ToString();
            raiz.AppendChild(tpAmb);

            XmlElement xServ = xmlConsNFeSitu.CreateElement("xServ");
            xServ.InnerText = "CONSULTAR";
            raiz.AppendChild(xServ);

            XmlElement chNFe = xmlConsNFeSitu.CreateElement("chNFe");
            chNFe.InnerText = chave;
            raiz.AppendChild(chNFe);

            XmlProcessingInstruction xmlDeclaration = xmlConsNFeSitu.CreateProcessingInstruction("xml", "version=\"1.0\" encoding=\"UTF-8\"");
            xmlConsNFeSitu.PreserveWhitespace = false;
            xmlConsNFeSitu.InsertBefore(xmlDeclaration, raiz);

            return xmlConsNFeSitu;

        }

        /// <summary>
        /// Monta o XML de Carta de Correcao com No Assinado
        /// </summary>
        /// <returns> XmlNode</returns>
        public XmlNode assinaXMLCorrecao(string xmlCorrecao, string idStrEvento, string versaoSchema, ServicosNFE servico, X509Certificate2 certificado, int filial)
        {
            return assinaXMLCorrecaoPrivate(xmlCorrecao, idStrEvento, versaoSchema, servico, certificado, filial);
        }

        /// <summary>
        /// Takes a complete envEvento text, signs its first evento in a separate document, puts the
        /// signed content back, and returns the whole envelope. The root must be envEvento with an
        /// evento child, and idStrEvento must equal the Id of infEvento. There is no try, so a
        /// parse error, a missing element, or a null from assinaXML (which makes
        /// nodeAssinadoCorrecao["evento"] throw) reaches the caller.
        /// </summary>
        private XmlNode assinaXMLCorrecaoPrivate(string xmlCorrecao, string idStrEvento, string versaoSchema, ServicosNFE servico, X509Certificate2 certificado, int filial)
        {
            XmlDocument xmlAssinadoJaAssinado = new XmlDocument();
            xmlAssinadoJaAssinado.LoadXml(xmlCorrecao);


            //ASSINA DIGITALMENTE
            XmlDocument xmlAssinar = new XmlDocument();
            // The copy gets its own document whose root is evento. assinaXML appends the Signature
            // to the document root, so it lands inside evento next to infEvento rather than at the
            // envEvento level.
            xmlAssinar.LoadXml(xmlAssinadoJaAssinado["envEvento"]["evento"].OuterXml);

            XmlNode nodeAssinadoCorrecao;


            //Atributos **************************************
            XmlAttribute versao = xmlAssinadoJaAssinado.CreateAttribute("versao");
            versao.InnerText = VersaoServico(servico, versaoSchema);


            XmlAttribute xmlns = xmlAssinadoJaAssinado.CreateAttribute("xmlns");
            xmlns.InnerText = "http://www.portalfiscal.inf.br/nfe";
            //****************************************************

            nodeAssinadoCorrecao = assinaXML(xmlAssinar, idStrEvento, certificado, "CARTACORRECAO");

            // RemoveAll drops both the children and every attribute of the first evento. Only
            // versao (from VersaoServico(servico)) and xmlns are restored, so any other attribute
            // it carried is lost.
            xmlAssinadoJaAssinado.GetElementsByTagName("evento")[0].RemoveAll();

            xmlAssinadoJaAssinado.GetElementsByTagName("evento")[0].Attributes.Append(versao);
            xmlAssinadoJaAssinado.GetElementsByTagName("evento")[0].Attributes.Append(xmlns);

            // The signed copy's evento content, infEvento followed by Signature, becomes the new
            // content of the original evento.
            xmlAssinadoJaAssinado.GetElementsByTagName("evento")[0].InnerXml = nodeAssinadoCorrecao["evento"].InnerXml;


            return xmlAssinadoJaAssinado;



        }

        /// <summary>
        /// Monta o XML do Cancelamento do Evento com No Assinado
        /// </summary>
        /// <returns> XmlNode</returns>
        public XmlNode montaXMLCancelamentoEvento(int idLoteEnviar, string chave, int ufEmitente, int ambiente,
                        string cnpjEmitente, string protocoloAutorizacao, string justificativa, ServicosNFE servico, X509Certificate2 certificado,
            string versaoSchema, int filial)
        {
            return montaXMLCancelamentoEventoPrivate(idLoteEnviar, chave, ufEmitente, ambiente, cnpjEmitente, protocoloAutorizacao, justificativa, servico,
                certificado, versaoSchema, filial);
        }

        private XmlNode montaXMLCancelamentoEventoPrivate(int idLoteEnviar, string chave, int ufEmitente, int ambiente,
                        string cnpjEmitente, string protocoloAutorizacao, string justificativa, ServicosNFE servico, X509Certificate2 certificado,
            string versaoSchema, int filial)
        {
            XmlDocument retorno = new XmlDocument();

            try
            {
                XmlElement envEvento = retorno.CreateElement("envEvento");
                retorno.AppendChild(envEvento);

                //Atributos Acrescentar as TAG **************************************

                XmlAttribute versao = retorno.CreateAttribute("versao");
                // The envEvento versao is fixed to VersaoServico(ProcEventoCancelamento), which is
                // "1.00". The evento, verEvento and detEvento versions instead follow servico.
                versao.InnerText = VersaoServico(ServicosNFE.ProcEventoCancelamento, versaoSchema);

                XmlElement idLote = retorno.CreateElement("idLote");
                // The lot number is padded to 15 digits, as in the NFe lot, so 7 becomes
                // "000000000000007".
                idLote.InnerText = idLoteEnviar.ToString("000000000000000");
                envEvento.AppendChild(idLote);

                XmlAttribute xmlns = retorno.CreateAttribute("xmlns");
                xmlns.InnerText = "http://www.portalfiscal.inf.br/nfe";
                envEvento.Attributes.Append(xmlns);
                envEvento.Attributes.Append(versao);

                int nSeqEvento = 1;
                
                XmlElement evento = retorno.CreateElement("evento");
                XmlAttribute versaoEvento = retorno.CreateAttribute("versao");
                versaoEvento.InnerText = VersaoServico(servico, versaoSchema);

                XmlAttribute xmlns2 = retorno.CreateAttribute("xmlns");
                xmlns2.InnerText = "http://www.portalfiscal.inf.br/nfe";
                
                evento.Attributes.Append(xmlns2);
                evento.Attributes.Append(versaoEvento);
                envEvento.AppendChild(evento);

                XmlElement infEvento = retorno.CreateElement("infEvento");
                evento.AppendChild(infEvento);

                XmlAttribute id = retorno.CreateAttribute("Id");
                // The Id is "ID110111" + chave + "0" + nSeqEvento. With a 44-character key and
                // sequence 1 it has 54 characters and ends in "01". The "110111" is the same value
                // written to tpEvento below. assinaXML signs the reference to this Id.
                string strId = "ID110111" + chave + "0" + nSeqEvento.ToString();
                id.InnerText = strId;
                infEvento.Attributes.Append(id);

                XmlElement cOrgao = retorno.CreateElement("cOrgao");
                cOrgao.InnerText = ufEmitente.ToString();
                infEvento.AppendChild(cOrgao);

                XmlElement tpAmb = retorno.CreateElement("tpAmb");
                tpAmb.InnerText = ambiente.ToString();
                infEvento.AppendChild(tpAmb);

                XmlElement CNPJ = retorno.CreateElement("CNPJ");
                CNPJ.InnerText = cnpjEmitente;
                infEvento.AppendChild(CNPJ);

                XmlElement chNFe = retorno.CreateElement("chNFe");
                chNFe.InnerText = chave;
                infEvento.AppendChild(chNFe);

                //Verificando qual é o fuso horario local
                string semLetra = null;
                System.TimeZone CurTimeZone = System.TimeZone.CurrentTimeZone;
                System.Globalization.DaylightTime tm = CurTimeZone.GetDaylightChanges(System.DateTime.Today.Year);

                // This branch adds tm.Delta.Hours to the base offset hours. For example, a base
                // offset of -3 h with Delta 0 gives valortm -3, formatted as "-03", plus minutes
                // "00", giving "-03:00". The else branch formats the base offset alone in the same
                // way.
                if (System.DateTime.Now >= tm.Start || System.DateTime.Now <= tm.End)
                {
                    int valortm = 0;

                    semLetra = System.TimeZoneInfo.Local.BaseUtcOffset.Hours.ToString();
                    valortm = Convert.ToInt32(semLetra) + tm.Delta.Hours;

                    semLetra = valortm.ToString("00") + ":" + System.TimeZoneInfo.Local.BaseUtcOffset.Minutes.ToString("00");
                }
                else
                {
                    semLetra = System.TimeZoneInfo.Local.BaseUtcOffset.Hours.ToString("00") + ":" + System.TimeZoneInfo.Local.BaseUtcOffset.Minutes.ToString("00");
                }

                
                XmlElement dhEvento = retorno.CreateElement("dhEvento");
                // dhEvento is the local date and time followed by the offset text, in the form
                // yyyy-MM-ddTHH:mm:ss-03:00.
                dhEvento.InnerText = System.DateTime.Now.ToString("yyyy-MM-dd") + "T" + System.DateTime.Now.ToString("HH:mm:ss") + semLetra;
                infEvento.AppendChild(dhEvento);

                XmlElement tpEvento = retorno.CreateElement("tpEvento");
                tpEvento.InnerText = "110111";
                infEvento.AppendChild(tpEvento);

                XmlElement nSeqEvento0 = retorno.CreateElement("nSeqEvento");
                // nSeqEvento is written as "1", which agrees with the "01" ending of the Id built
                // above.
                nSeqEvento0.InnerText = "1";
                infEvento.AppendChild(nSeqEvento0);

                nSeqEvento++;

                XmlElement verEvento = retorno.CreateElement("verEvento");
                verEvento.InnerText = VersaoServico(servico, versaoSchema);
                infEvento.AppendChild(verEvento);

                /*DETALHAMENTO DO EVENTO*******************************************/

                //dentro do evento
                XmlElement detEvento = retorno.CreateElement("detEvento");
                infEvento.AppendChild(detEvento);

                //Atributos
                XmlAttribute versao2 = retorno.CreateAttribute("versao");
                versao2.InnerText = VersaoServico(servico, versaoSchema);
                detEvento.Attributes.Append(versao2);

                XmlElement descEvento = retorno.CreateElement("descEvento");
                descEvento.InnerText = "Cancelamento";
                detEvento.AppendChild(descEvento);

                XmlElement nProt = retorno.CreateElement("nProt");
                nProt.InnerText = protocoloAutorizacao;
                detEvento.AppendChild(nProt);

                XmlElement xJust = retorno.CreateElement("xJust");
                // The justification is trimmed before it is written. A null justificativa throws
                // here, and the catch returns null.
                xJust.InnerText = justificativa.Trim();
                detEvento.AppendChild(xJust);

                /*FIM DETALHAMENTO DO EVENTO GERAL CANCELMENTO*******************************************/

                XmlProcessingInstruction xmlDeclaration = retorno.CreateProcessingInstruction("xml", "version=\"1.0\" encoding=\"UTF-8\"");
                retorno.InsertBefore(xmlDeclaration, envEvento);

                // The envelope is validated before it is signed, against envEventoCancNFe_v plus
                // VersaoLayoutXSD(servico). With RecepcaoEvento that is
                // Schemas_3.10\envEventoCancNFe_v1.00.xsd. Signature-related messages are filtered
                // out, so the missing signature does not count as an error.
                validaXml(retorno.InnerXml, "envEventoCancNFe_v", versaoSchema, servico);

                if (!string.IsNullOrEmpty(erro))
                {
                    retorno = null;
                }

                else
                {
                    //ASSINA DIGITALMENTE
                    XmlDocument xmlAssinar = new XmlDocument();
                    // Signing uses the same separate-document pattern as the correction letter, so
                    // the Signature ends up inside evento, referring to strId.
                    xmlAssinar.LoadXml(retorno["envEvento"]["evento"].OuterXml);

                    XmlNode nodeAssinado;

                    nodeAssinado = assinaXML(xmlAssinar, strId, certificado, "CANCELAMENTO");
                    // RemoveAll detaches versaoEvento and xmlns2 from evento. Because they are
                    // then free, the same attribute objects can be appended again.
                    retorno.GetElementsByTagName("evento")[0].RemoveAll();

                    retorno.GetElementsByTagName("evento")[0].Attributes.Append(versaoEvento);
                    retorno.GetElementsByTagName("evento")[0].Attributes.Append(xmlns2);

                    // If assinaXML returned null, nodeAssinado["evento"] throws and the catch
                    // returns null for the whole envelope.
                    retorno.GetElementsByTagName("evento")[0].InnerXml = nodeAssinado["evento"].InnerXml;

                }
            }

            catch (Exception)
            {
                retorno = null;
            }

            return retorno;



        }

        /// <summary>
        /// Gera o XML do Evento de Cancelamento montado com No Assinado
        /// </summary>
        /// <returns> XmlDocument</returns>
        public XmlDocument geraProcEventoCancelamentoNFe(string dadosEvento, string retornoEvento, string versaoSchema, int filial)
        {
            return geraProcEventoCancelamentoNFePrivate(dadosEvento, retornoEvento, versaoSchema, filial);
        }

        /// <summary>
        /// Wraps a signed evento and the service's reply into procEventoNFe, validates the result,
        /// and returns it or null.
        /// </summary>
        private XmlDocument geraProcEventoCancelamentoNFePrivate(string dadosEvento, string retornoEvento, string versaoSchema, int filial)
        {
            XmlDocument retorno = new XmlDocument();

            try
            {
                XmlDocument docDadosEvento = new XmlDocument();
                docDadosEvento.LoadXml(dadosEvento);

                XmlElement procEvento = retorno.CreateElement("procEventoNFe");

                XmlAttribute versao = retorno.CreateAttribute("versao");
                // dadosEvento must have evento as its root with a versao attribute. That value
                // labels both procEventoNFe and retEvento. A missing element or attribute throws,
                // and the catch returns null.
                versao.InnerText = docDadosEvento["evento"].Attributes["versao"].InnerText;
                procEvento.Attributes.Append(versao);

                XmlAttribute xmlns = retorno.CreateAttribute("xmlns");
                xmlns.InnerText = "http://www.portalfiscal.inf.br/nfe";
                procEvento.Attributes.Append(xmlns);

                // The whole dadosEvento text, root included, becomes the content of procEventoNFe.
                // retornoEvento becomes the children of a new retEvento, so a text that itself
                // starts with retEvento ends up nested one level deeper.
                procEvento.InnerXml = dadosEvento;
                retorno.AppendChild(procEvento);

                XmlElement retEvento = retorno.CreateElement("retEvento");
                retEvento.InnerXml = retornoEvento;

                XmlAttribute versao1 = retorno.CreateAttribute("versao");
                versao1.InnerText = docDadosEvento["evento"].Attributes["versao"].InnerText;
                retEvento.Attributes.Append(versao1);

                procEvento.AppendChild(retEvento);

                XmlProcessingInstruction xmlDeclaration = retorno.CreateProcessingInstruction("xml", "version=\"1.0\" encoding=\"UTF-8\"");
                retorno.InsertBefore(xmlDeclaration, procEvento);

                // Validation uses ProcEventoCancelamento whatever versaoSchema is:
                // Schemas_3.10\procEventoCancNFe_v1.00.xsd.
                validaXml(retorno.InnerXml, "procEventoCancNFe_v", versaoSchema, ServicosNFE.ProcEventoCancelamento);

                if (!string.IsNullOrEmpty(erro))
                {
                    retorno = null;
                }
            }

            catch (Exception)
            {
                retorno = null;
            }


            return retorno;
        }
        //*******************************************************

        //************************** GERAÇÃO DO PROCESSAMENTO DE CARTA DE CORREÇÃO *********************************
        /// <summary>
        /// Gera o XML do Evento de Carta Correcao montado
        /// </summary>
        /// <returns> XmlDocument</returns>
        public XmlDocument geraProcEventoCartaCorrecaoNFe(string dadosEvento, string retornoEvento, string versaoSchema, int filial)
        {
            return geraProcEventoCartaCorrecaoNFePrivate(dadosEvento, retornoEvento, versaoSchema, filial);
        }

        /// <summary>
        /// Same assembly as the cancellation process, producing procEventoNFe with the signed
        /// evento and retEvento.
        /// </summary>
        private XmlDocument geraProcEventoCartaCorrecaoNFePrivate(string dadosEvento, string retornoEvento, string versaoSchema, int filial)
        {
            XmlDocument retorno = new XmlDocument();

            try
            {
                XmlDocument docDadosEvento = new XmlDocument();
                docDadosEvento.LoadXml(dadosEvento);

                XmlElement procEvento = retorno.CreateElement("procEventoNFe");

                XmlAttribute versao = retorno.CreateAttribute("versao");
                // As for cancellation, the root of dadosEvento must be evento with a versao
                // attribute; a missing one ends in the catch with a null result.
                versao.InnerText = docDadosEvento["evento"].Attributes["versao"].InnerText;
                procEvento.Attributes.Append(versao);

                XmlAttribute xmlns = retorno.CreateAttribute("xmlns");
                xmlns.InnerText = "http://www.portalfiscal.inf.br/nfe";
                procEvento.Attributes.Append(xmlns);

                procEvento.InnerXml = dadosEvento;
                retorno.AppendChild(procEvento);

                XmlElement retEvento = retorno.CreateElement("retEvento");
                retEvento.InnerXml = retornoEvento;

                XmlAttribute versao1 = retorno.CreateAttribute("versao");
                versao1.InnerText = docDadosEvento["evento"].Attributes["versao"].InnerText;
                retEvento.Attributes.Append(versao1);

                procEvento.AppendChild(retEvento);

                XmlProcessingInstruction xmlDeclaration = retorno.CreateProcessingInstruction("xml", "version=\"1.0\" encoding=\"UTF-8\"");
                retorno.InsertBefore(xmlDeclaration, procEvento);

                // Validation uses ProcEventoCartaCorrecao whatever versaoSchema is:
                // Schemas_3.10\procCCeNFe_v1.00.xsd.
                validaXml(retorno.InnerXml, "procCCeNFe_v", versaoSchema, ServicosNFE.ProcEventoCartaCorrecao);

                if (!string.IsNullOrEmpty(erro))
                {
                    retorno = null;
                }
            }
            catch (Exception)
            {
                retorno = null;
            }


            return retorno;
        }
        //*******************************************************

        /// <summary>
        /// Invoca servico CTE  (ENVIAR, CONSULTA RECIBO, CONSULTA, EVENTOS)
        /// </summary>
        /// <param name="codigoUF"></param>
        /// <param name="ambiente"></param>
        /// <param name="acaoRealizar"></param>
        /// <param name="xmlEnviar"></param>
        /// <param name="certificado"></param>
        /// <param name="chaveOuFaixaInutilizacao"></param>
        /// <returns></returns>
        public XmlNode invocaServicoCTE(int codigoUF, int ambiente, string acaoRealizar, XmlDocument xmlEnviar, X509Certificate2 certificado, string chaveOuFaixaInutilizacao)
        {
            return invocaServicoCTEPrivate(codigoUF, ambiente, acaoRealizar, xmlEnviar, certificado, chaveOuFaixaInutilizacao);
        }

        /// <summary>
        /// Sends a CTe message to the local .asmx description chosen by acaoRealizar. It returns
        /// the reply element, or null when the checks fail or anything throws.
        /// </summary>
        private XmlNode invocaServicoCTEPrivate(int codigoUF, int ambiente, string acaoRealizar, XmlDocument xmlEnviar, X509Certificate2 certificado, string chaveOuFaixaInutilizacao)
        {
            XmlElement xmlRetornoSEFAZ = null;

            // Only the UF code, document and certificate are checked. Any ambiente other than 1
            // selects the HOMOLOGACAO folder.
            if (codigoUF > 0 & xmlEnviar != null & certificado != null)
            {
                try
                {
                    string urlWS = AppDomain.CurrentDomain.BaseDirectory;
                    string namespaceWS = "";
                    string wsURLMetodo = "";

                    UF clUF = new UF();

                    List<UF> listUF = clUF.listaUF(0, codigoUF);

                    // Paths have the form <app>\CTE\PRODUCAO or
                    // HOMOLOGACAO\<SiglaUF>\<service>.asmx. CANCELAMENTOCTE, INUTILIZACTE and
                    // CORRECAOCTE share the cteRecepcaoEvento endpoint. An unknown action leaves
                    // urlWS at the application folder with empty class and method names, and the
                    // proxy is built from that path.
                    switch (acaoRealizar)
                    {

                        case "RECEPCIONAR":
                            namespaceWS = "CteRecepcao";
                            wsURLMetodo = "cteRecepcaoLote";
                            urlWS += @"CTE\" + (ambiente == 1 ? "PRODUCAO" : "HOMOLOGACAO") + @"\" + listUF[0].SiglaUF + @"\cteRecepcao.asmx";
                            break;

                        case "CONSULTARECIBO":
                            namespaceWS = "CteRetRecepcao";
                            wsURLMetodo = "cteRetRecepcao";
                            urlWS += @"CTE\" + (ambiente == 1 ? "PRODUCAO" : "HOMOLOGACAO") + @"\" + listUF[0].SiglaUF + @"\cteRetRecepcao.asmx";
                            break;

                        case "CONSULTACTE":
                            namespaceWS = "CteConsulta";
                            wsURLMetodo = "cteConsultaCT";
                            urlWS += @"CTE\" + (ambiente == 1 ? "PRODUCAO" : "HOMOLOGACAO") + @"\" + listUF[0].SiglaUF + @"\cteConsulta.asmx";
                            break;

                        case "CANCELAMENTOCTE":
                            namespaceWS = "CteRecepcaoEvento";
                            wsURLMetodo = "cteRecepcaoEvento";
                            urlWS += @"CTE\" + (ambiente == 1 ? "PRODUCAO" : "HOMOLOGACAO") + @"\" + listUF[0].SiglaUF + @"\cteRecepcaoEvento.asmx";
                            break;

                        case "INUTILIZACTE":
                            namespaceWS = "CteRecepcaoEvento";
                            wsURLMetodo = "cteRecepcaoEvento";
                            urlWS += @"CTE\" + (ambiente == 1 ? "PRODUCAO" : "HOMOLOGACAO") + @"\" + listUF[0].SiglaUF + @"\cteRecepcaoEvento.asmx";
                            break;

                        case "CORRECAOCTE":
                            namespaceWS = "CteRecepcaoEvento";
                            wsURLMetodo = "cteRecepcaoEvento";
                            urlWS += @"CTE\" + (ambiente == 1 ? "PRODUCAO" : "HOMOLOGACAO") + @"\" + listUF[0].SiglaUF + @"\cteRecepcaoEvento.asmx";
                            break;

                    }

                    WebServiceProxy wp = new WebServiceProxy(urlWS);

                    // Cria o objeto do webservice
                    dynamic obj = wp.CriarObjeto(namespaceWS);
                    // A cteCabecMsg header object carrying cUF and versaoDados "3.00" is attached
                    // to the service object as cteCabecMsgValue before the call.
                    dynamic objCabecMsg = wp.CriarObjeto("cteCabecMsg");

                    wp.SetProp(objCabecMsg, "cUF", codigoUF.ToString());
                    wp.SetProp(objCabecMsg, "versaoDados", "3.00");

                    wp.SetProp(obj, "cteCabecMsgValue", objCabecMsg);

                    // Executa a chamada ao webservice passando como argumentos os dados da mensagem
                    xmlRetornoSEFAZ = wp.InvokeXML(obj, wsURLMetodo, new object[] { xmlEnviar }, certificado);

                    // Both successful replies and exceptions are written to
                    // LOG_RETORNO_SEFAZ\<chaveOuFaixaInutilizacao>-CTE.txt.
                    if (xmlRetornoSEFAZ != null)
                    {
                        gravaRetornoSEFAZTXTLocal(xmlRetornoSEFAZ.OuterXml, chaveOuFaixaInutilizacao + "-CTE");
                    }
                }

                catch (Exception ex)
                {
                    gravaRetornoSEFAZTXTLocal(ex.ToString(), chaveOuFaixaInutilizacao + "-CTE");
                    xmlRetornoSEFAZ = null;
                }
            }

            return xmlRetornoSEFAZ;
        }

        /// <summary>
        /// Invoca servico MDFE (ENVIAR, CONSULTA RECIBO, CONSULTA, EVENTOS)
        /// </summary>
        /// <param name="codigoUF"></param>
        /// <param name="ambiente"></param>
        /// <param name="acaoRealizar"></param>
        /// <param name="xmlEnviar"></param>
        /// <param name="certificado"></param>
        /// <param name="chave"></param>
        /// <returns></returns>
        public XmlNode invocaServicoMDFE(int codigoUF, int ambiente, string acaoRealizar, XmlDocument xmlEnviar, X509Certificate2 certificado, string chave)
        {
            return invocaServicoMDFEPrivate(codigoUF, ambiente, acaoRealizar, xmlEnviar, certificado, chave);
        }

        /// <summary>
        /// Sends an MDFe message to the local .asmx description chosen by acaoRealizar, returning
        /// the reply element or null.
        /// </summary>
        private XmlNode invocaServicoMDFEPrivate(int codigoUF, int ambiente, string acaoRealizar, XmlDocument xmlEnviar, X509Certificate2 certificado, string chave)
        {
            XmlElement retornoEnvioLoteMDFE = null;

            // Only the document and the certificate are checked; UF and ambiente are not. Any
            // ambiente other than 1 selects HOMOLOGACAO.
            if (xmlEnviar != null & certificado != null)
            {
                try
                {
                    string urlWS = AppDomain.CurrentDomain.BaseDirectory;
                    string namespaceWS = "";
                    string wsURLMetodo = "";
                    UF clUF = new UF();

                    List<UF> listUF = clUF.listaUF(0, codigoUF);

                    // Every path uses the fixed RS folder, for example
                    // MDFE\PRODUCAO\RS\MDFeRecepcao.asmx. codigoUF reaches the request only
                    // through the cUF header. CANCELAMENTOMDFE and ENCERRAMENTOMDFE share one
                    // endpoint.
                    switch (acaoRealizar)
                    {
                        case "RECEPCIONAR":
                            namespaceWS = "MDFeRecepcao";
                            wsURLMetodo = "mdfeRecepcaoLote";
                            urlWS += @"MDFE\" + (ambiente == 1 ? "PRODUCAO" : "HOMOLOGACAO") + @"\RS\MDFeRecepcao.asmx";
                            break;

                        case "CONSULTARECIBO":
                            namespaceWS = "MDFeRetRecepcao";
                            wsURLMetodo = "mdfeRetRecepcao";
                            urlWS += @"MDFE\" + (ambiente == 1 ? "PRODUCAO" : "HOMOLOGACAO") + @"\RS\MDFeRetRecepcao.asmx";
                            break;

                        case "CONSULTAMDFE":
                            namespaceWS = "MDFeConsulta";
                            wsURLMetodo = "mdfeConsultaMDF";
                            urlWS += @"MDFE\" + (ambiente == 1 ? "PRODUCAO" : "HOMOLOGACAO") + @"\RS\MDFeConsulta.asmx";
                            break;

                        case "CANCELAMENTOMDFE":
                            namespaceWS = "MDFeRecepcaoEvento";
                            wsURLMetodo = "mdfeRecepcaoEvento";
                            urlWS += @"MDFE\" + (ambiente == 1 ? "PRODUCAO" : "HOMOLOGACAO") + @"\RS\MDFeRecepcaoEvento.asmx";
                            break;

                        case "ENCERRAMENTOMDFE":
                            namespaceWS = "MDFeRecepcaoEvento";
                            wsURLMetodo = "mdfeRecepcaoEvento";
                            urlWS += @"MDFE\" + (ambiente == 1 ? "PRODUCAO" : "HOMOLOGACAO") + @"\RS\MDFeRecepcaoEvento.asmx";
                            break;

                    }

                    WebServiceProxy wp = new WebServiceProxy(urlWS);

                    // Cria o objeto do webservice
                    dynamic obj = wp.CriarObjeto(namespaceWS);
                    // An mdfeCabecMsg header with cUF and versaoDados "3.00" is attached as
                    // mdfeCabecMsgValue, in the same way as the CTe header.
                    dynamic objCabecMsg = wp.CriarObjeto("mdfeCabecMsg");

                    wp.SetProp(objCabecMsg, "cUF", codigoUF.ToString());
                    wp.SetProp(objCabecMsg, "versaoDados", "3.00");

                    wp.SetProp(obj, "mdfeCabecMsgValue", objCabecMsg);

                    // Executa a chamada ao webservice passando como argumentos os dados da mensagem
                    retornoEnvioLoteMDFE = wp.InvokeXML(obj, wsURLMetodo, new object[] { xmlEnviar }, certificado);
                    // Replies and exceptions are logged to LOG_RETORNO_SEFAZ\<chave>-MDFE.txt.
                    if (retornoEnvioLoteMDFE != null)
                    {
                        gravaRetornoSEFAZTXTLocal(retornoEnvioLoteMDFE.OuterXml, chave + "-MDFE");
                    }
                }

                catch (Exception ex)
                {
                    retornoEnvioLoteMDFE = null;
                    gravaRetornoSEFAZTXTLocal(ex.ToString(), chave + "-MDFE");
                }
            }

            return retornoEnvioLoteMDFE;
        }


        /// <summary>
        /// Monta o XML de envio do Lote para o Envio de CTE
        /// </summary>
        /// <returns>XmlDocument</returns>
        public XmlDocument montaXMLEnviaLoteCTE(int idCte, XmlNode cteEnviar)
        {
            return montaXMLEnviaLoteCTEPrivate(idCte, cteEnviar);
        }

        /// <summary>
        /// Builds enviCTe version "3.00" around a CTe, with no validation. A null cteEnviar, or one
        /// without children, throws to the caller.
        /// </summary>
        private XmlDocument montaXMLEnviaLoteCTEPrivate(int idCte, XmlNode cteEnviar)
        {
            XmlDocument xmlEnvioLoteCTE = new XmlDocument();
            XmlElement raiz = xmlEnvioLoteCTE.CreateElement("enviCTe");
            XmlAttribute xmlns = xmlEnvioLoteCTE.CreateAttribute("xmlns");
            xmlns.InnerText = "http://www.portalfiscal.inf.br/cte";
            raiz.Attributes.Append(xmlns);

            XmlAttribute versao = xmlEnvioLoteCTE.CreateAttribute("versao");
            versao.InnerText = "3.00";
            raiz.Attributes.Append(versao);

            xmlEnvioLoteCTE.AppendChild(raiz);

            XmlElement idLote = xmlEnvioLoteCTE.CreateElement("idLote");
            idLote.InnerText = idCte.ToString("000000000000000");
            raiz.AppendChild(idLote);

            XmlElement CTeEnviar = xmlEnvioLoteCTE.CreateElement("CTe");
            // The children of cteEnviar's last child become the content of a new CTe element. For
            // an XmlDocument holding a declaration and a CTe root, LastChild is that CTe, so
            // infCte and Signature are copied, but the CTe's own attributes are not.
            CTeEnviar.InnerXml = cteEnviar.LastChild.InnerXml;
            raiz.AppendChild(CTeEnviar);

            XmlProcessingInstruction xmlDeclaration = xmlEnvioLoteCTE.CreateProcessingInstruction("xml", "version=\"1.0\" encoding=\"UTF-8\"");
            xmlEnvioLoteCTE.PreserveWhitespace = false;
            xmlEnvioLoteCTE.InsertBefore(xmlDeclaration, raiz);

            return xmlEnvioLoteCTE;
        }

        /// <summary>
        /// Monta o XML de envio do Lote para o Envio de MDFE
        /// </summary>
        /// <returns>XmlDocument</returns>
        public XmlDocument montaXMLEnviaLoteMDFE(int idMDFE, XmlNode mdfeEnviar)
        {
            return montaXMLEnviaLoteMDFEPrivate(idMDFE, mdfeEnviar);
        }

        private XmlDocument montaXMLEnviaLoteMDFEPrivate(int idMDFE, XmlNode mdfeEnviar)
        {
            XmlDocument xmlEnvioLoteMDFE = new XmlDocument();
            XmlElement raiz = xmlEnvioLoteMDFE.CreateElement("enviMDFe");
            XmlAttribute xmlns = xmlEnvioLoteMDFE.CreateAttribute("xmlns");
            xmlns.InnerText = "http://www.portalfiscal.inf.br/mdfe";
            raiz.Attributes.Append(xmlns);

            XmlAttribute versao = xmlEnvioLoteMDFE.CreateAttribute("versao");
            versao.InnerText = "3.00";
            raiz.Attributes.Append(versao);

            xmlEnvioLoteMDFE.AppendChild(raiz);

            XmlElement idLote = xmlEnvioLoteMDFE.CreateElement("idLote");
            // The lot number is padded to 15 digits but is attached only after the root's content
            // is replaced below; setting InnerXml first would have removed it.
            idLote.InnerText = idMDFE.ToString("000000000000000");

            //Enviar Lote
            XmlDocument documentoMdfe = new XmlDocument();
            documentoMdfe.LoadXml(mdfeEnviar.OuterXml);

            XmlNode node = xmlEnvioLoteMDFE.DocumentElement;
            // The root's content becomes the children of mdfeEnviar, and then idLote is placed
            // first. For example, <x><MDFe>…</MDFe></x> gives <enviMDFe
            // …><idLote>…</idLote><MDFe>…</MDFe></enviMDFe>.
            node.InnerXml = mdfeEnviar.InnerXml;
            node.InsertBefore(idLote, node.FirstChild);

            XmlProcessingInstruction xmlDeclaration = xmlEnvioLoteMDFE.CreateProcessingInstruction("xml", "version=\"1.0\" encoding=\"UTF-8\"");
            xmlEnvioLoteMDFE.PreserveWhitespace = false;
            xmlEnvioLoteMDFE.InsertBefore(xmlDeclaration, raiz);

            return xmlEnvioLoteMDFE;
        }

        /// <summary>
        /// Monta o XML de Consulta do Recibo do CTE no Sefaz
        /// </summary>
        /// <returns>XmlDocument</returns>
        public XmlDocument montaXMLConsultaCTE(string recibo, int ambiente)
        {
            return montaXMLConsultaCTEPrivate(recibo, ambiente);
        }

        /// <summary>
        /// Builds consReciCTe version "3.00" with tpAmb and the receipt number written as given,
        /// without validation.
        /// </summary>
        private XmlDocument montaXMLConsultaCTEPrivate(string recibo, int ambiente)
        {
            XmlDocument xmlConsReciCTe = new XmlDocument();

            XmlElement raiz = xmlConsReciCTe.CreateElement("consReciCTe");
            XmlAttribute xmlns = xmlConsReciCTe.CreateAttribute("xmlns");
            xmlns.InnerText = "http://www.portalfiscal.inf.br/cte";
            raiz.Attributes.Append(xmlns);

            XmlAttribute versao = xmlConsReciCTe.CreateAttribute("versao");
            versao.InnerText = "3.00";
            raiz.Attributes.Append(versao);

            xmlConsReciCTe.AppendChild(raiz);

            XmlElement tpAmb = xmlConsReciCTe.CreateElement("tpAmb");
            tpAmb.InnerText = ambiente.ToString();
            raiz.AppendChild(tpAmb);

            XmlElement nRec = xmlConsReciCTe.CreateElement("nRec");
            nRec.InnerText = recibo;
            raiz.AppendChild(nRec);

            XmlProcessingInstruction xmlDeclaration = xmlConsReciCTe.CreateProcessingInstruction("xml", "version=\"1.0\" encoding=\"UTF-8\"");
            xmlConsReciCTe.PreserveWhitespace = false;
            xmlConsReciCTe.InsertBefore(xmlDeclaration, raiz);

            return xmlConsReciCTe;
        }

        /// <summary>
        /// Monta o XML de Consulta do Recibo do MDFE no Sefaz
        /// </summary>
        /// <returns>XmlDocument</returns>
        public XmlDocument montaXMLConsultaMDFE(string recibo, int ambiente)
        {
            return montaXMLConsultaMDFEPrivate(recibo, ambiente);
        }

        /// <summary>
        /// Builds consReciMDFe version "3.00" in the MDFe namespace, with tpAmb and the receipt
        /// number written as given, without validation.
        /// </summary>
        private XmlDocument montaXMLConsultaMDFEPrivate(string recibo, int ambiente)
        {
            XmlDocument xmlConsReciMDFe = new XmlDocument();

            XmlElement raiz = xmlConsReciMDFe.CreateElement("consReciMDFe");
            XmlAttribute xmlns = xmlConsReciMDFe.CreateAttribute("xmlns");
            xmlns.InnerText = "http://www.portalfiscal.inf.br/mdfe";
            raiz.Attributes.Append(xmlns);

            XmlAttribute versao = xmlConsReciMDFe.CreateAttribute("versao");
            versao.InnerText = "3.00";
            raiz.Attributes.Append(versao);

            xmlConsReciMDFe.AppendChild(raiz);

            XmlElement tpAmb = xmlConsReciMDFe.CreateElement("tpAmb");
            tpAmb.InnerText = ambiente.ToString();
            raiz.AppendChild(tpAmb);

            XmlElement nRec = xmlConsReciMDFe.CreateElement("nRec");
            nRec.InnerText = recibo;
            raiz.AppendChild(nRec);

            XmlProcessingInstruction xmlDeclaration = xmlConsReciMDFe.CreateProcessingInstruction("xml", "version=\"1.0\" encoding=\"UTF-8\"");
            xmlConsReciMDFe.PreserveWhitespace = false;
            xmlConsReciMDFe.InsertBefore(xmlDeclaration, raiz);

            return xmlConsReciMDFe;
        }


        public int gravaRetornoSEFAZTXTLocal(string strRetorno, string chave)
        {
            return gravaRetornoSEFAZTXTLocalPrivate(strRetorno, chave);
        }

        /// <summary>
        /// Appends a timestamped entry to LOG_RETORNO_SEFAZ\&lt;chave&gt;.txt, creating the folder
        /// and the file as needed. It returns 1 on success and -1 on any exception. The callers in
        /// this class ignore the result.
        /// </summary>
        private int gravaRetornoSEFAZTXTLocalPrivate(string strRetorno, string chave)
        {
            int retorno = 0;

            try
            {
                string caminho = AppDomain.CurrentDomain.BaseDirectory + @"LOG_RETORNO_SEFAZ\";

                if (!Directory.Exists(caminho))
                {
                    Directory.CreateDirectory(caminho);
                }

                // chave is used directly as the file name, so characters that are not allowed in a
                // path make the write fail with -1.
                string caminhoArquivo = caminho + chave + ".txt";

                if (!System.IO.File.Exists(caminhoArquivo))
                {
                    // A new file first gets a single header line. Later calls only append, so the
                    // header appears once per file.
                    using (StreamWriter sw = System.IO.File.CreateText(caminhoArquivo))
                    {
                        sw.WriteLine("LOG DA CHAVE " + chave);
                    }
                }

                using (StreamWriter sw = new StreamWriter(caminhoArquivo, true))
                {
                    // WriteLine("\n") writes the embedded newline plus a line terminator,
                    // producing blank lines around the timestamp and around the payload, which is
                    // written without its own terminator.
                    sw.WriteLine("\n");
                    sw.WriteLine(DateTime.Now.ToString());
                    sw.WriteLine("\n");
                    sw.Write(strRetorno);
                    sw.WriteLine("\n");
                    sw.WriteLine("---------------------------------");
                    sw.WriteLine("\n");
                }

                retorno = 1;


            }

            catch (Exception)
            {
                retorno = -1;

            }
            return retorno;
        }

        /// <summary>
        /// Metodo que grava Lote NFe enviado
        /// </summary>
        /// <param name="strRetorno"></param>
        /// <param name="idLote"></param>
        /// <returns>Retorna 1 sucesso / -1 erro</returns>
        public int gravaEnvioLoteSEFAZTXT(string strRetorno, string idLote)
        {
            return gravaEnvioLoteSEFAZTXTPrivate(strRetorno, idLote);

        }

        /// <summary>
        /// Same log layout as gravaRetornoSEFAZTXTLocalPrivate, but under LOG_ENVIA_LOTE_NFE_SEFAZ
        /// with one file per lot number and an extra blank line after the payload. It returns 1 on
        /// success and -1 on any exception.
        /// </summary>
        private int gravaEnvioLoteSEFAZTXTPrivate(string strRetorno, string idLote)
        {
            int retorno = 0;

            try
            {
                string caminho = AppDomain.CurrentDomain.BaseDirectory + @"LOG_ENVIA_LOTE_NFE_SEFAZ\";

                if (!Directory.Exists(caminho))
                {
                    Directory.CreateDirectory(caminho);
                }


                // montaXMLEnviaLoteNFEPrivate passes the 15-digit padded lot, so lot 123 is
                // written to 000000000000123.txt.
                string caminhoArquivo = caminho + idLote + ".txt";

                if (!System.IO.File.Exists(caminhoArquivo))
                {
                    using (StreamWriter sw = System.IO.File.CreateText(caminhoArquivo))
                    {
                        sw.WriteLine("LOG DO LOTE " + idLote);
                    }
                }

                using (StreamWriter sw = new StreamWriter(caminhoArquivo, true))
                {
                    sw.WriteLine("\n");
                    sw.WriteLine(DateTime.Now.ToString());
                    sw.WriteLine("\n");
                    sw.Write(strRetorno);
                    sw.WriteLine("\n");
                    sw.WriteLine("\n");
                    sw.WriteLine("---------------------------------");
                    sw.WriteLine("\n");
                }

                retorno = 1;


            }

            catch (Exception)
            {
                retorno = -1;

            }
            return retorno;
        }

        #endregion

    }
}
