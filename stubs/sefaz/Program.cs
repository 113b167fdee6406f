/*
 * Stand-in for SEFAZ's web services (NF-e 4.00, CT-e and MDF-e 3.00), so that the program can be run and tested on
 * this machine: it is not SEFAZ, and holds nothing but what it receives while it runs.
 *
 *   mono sefaz.exe <application folder> [port]
 *
 * serves SOAP 1.2 on 127.0.0.1 and writes into the application folder the WSDL files that
 * describe it, at the paths the program builds (WS_SEFAZ\<folder of the UF>\4.00\, under the
 * names WS_SEFAZ\WSNFE_4.00.xml gives; CTE\<PRODUCAO|HOMOLOGACAO>\<UF>\ and
 * MDFE\<PRODUCAO|HOMOLOGACAO>\RS\). Each endpoint's address tells it its UF folder and
 * environment. Replies are computed from the messages (and the CT-e and MDF-e SOAP header), in
 * the layouts of the NF-e, CT-e and MDF-e manuals.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;

namespace sefaz
{
    class Program
    {
        static readonly XNamespace soap = "http://www.w3.org/2003/05/soap-envelope";
        static readonly XNamespace nfe = "http://www.portalfiscal.inf.br/nfe";
        static readonly XNamespace cte = "http://www.portalfiscal.inf.br/cte";
        static readonly XNamespace mdfe = "http://www.portalfiscal.inf.br/mdfe";
        const string verAplic = "SEFAZ_STAND_IN_1.0";

        // NF-e folders (UF.WsSefaz) and the UF codes each one serves.
        static readonly Dictionary<string, string[]> pastasNFe = new Dictionary<string, string[]>
        {
            { "SP", new[] { "35" } },
            { "SVRS", new[] { "33" } },
        };

        // Service element of WSNFE_4.00.xml: service class and operation.
        static readonly Dictionary<string, string[]> servicosNFe = new Dictionary<string, string[]>
        {
            { "NfeStatusServico", new[] { "NFeStatusServico4", "nfeStatusServicoNF" } },
            { "NfeAutorizacaoLote", new[] { "NFeAutorizacao4", "nfeAutorizacaoLote" } },
            { "NfeRetAutorizacao", new[] { "NFeRetAutorizacao4", "nfeRetAutorizacaoLote" } },
            { "NfeConsultaProtocolo", new[] { "NFeConsultaProtocolo4", "nfeConsultaNF" } },
            { "RecepcaoEvento", new[] { "NFeRecepcaoEvento4", "nfeRecepcaoEvento" } },
            { "NfeInutilizacao", new[] { "NFeInutilizacao4", "nfeInutilizacaoNF" } },
            { "NfeConsultaCadastro", new[] { "CadConsultaCadastro4", "consultaCadastro" } },
        };

        // CT-e UFs (UF.SiglaUF) with their codes; MDF-e is served by RS alone.
        static readonly Dictionary<string, string> ufsCTe = new Dictionary<string, string> { { "SP", "35" }, { "RJ", "33" } };

        // WSDL file of the CT-e and MDF-e services: service class and operation.
        static readonly Dictionary<string, string[]> servicosCTe = new Dictionary<string, string[]>
        {
            { "cteRecepcao.asmx", new[] { "CteRecepcao", "cteRecepcaoLote" } },
            { "cteRetRecepcao.asmx", new[] { "CteRetRecepcao", "cteRetRecepcao" } },
            { "cteConsulta.asmx", new[] { "CteConsulta", "cteConsultaCT" } },
            { "cteRecepcaoEvento.asmx", new[] { "CteRecepcaoEvento", "cteRecepcaoEvento" } },
        };
        static readonly Dictionary<string, string[]> servicosMDFe = new Dictionary<string, string[]>
        {
            { "MDFeRecepcao.asmx", new[] { "MDFeRecepcao", "mdfeRecepcaoLote" } },
            { "MDFeRetRecepcao.asmx", new[] { "MDFeRetRecepcao", "mdfeRetRecepcao" } },
            { "MDFeConsulta.asmx", new[] { "MDFeConsulta", "mdfeConsultaMDF" } },
            { "MDFeRecepcaoEvento.asmx", new[] { "MDFeRecepcaoEvento", "mdfeRecepcaoEvento" } },
        };

        // What was received: the keys of each receipt, the status of each key, the events, the
        // emitters of the NF-es and the ranges of NF-e numbers voided (CNPJ, mod and serie; first; last).
        static readonly Dictionary<string, List<string>> lotes = new Dictionary<string, List<string>>();
        /// <summary>
        /// State lives only in memory for the life of this process, unlike SEFAZ, whose base keeps
        /// every document, event and voided range it accepted.
        /// </summary>
        static readonly Dictionary<string, string> situacao = new Dictionary<string, string>();
        static readonly HashSet<string> eventos = new HashSet<string>();
        static readonly List<XElement> emitentes = new List<XElement>();
        static readonly List<Tuple<string, long, long>> inutilizadas = new List<Tuple<string, long, long>>();

        // xMotivo of the CT-e and MDF-e replies, {0} being "CT-e" or "MDF-e".
        static readonly Dictionary<string, string> motivos3 = new Dictionary<string, string>
        {
            { "100", "Autorizado o uso do {0}" },
            { "101", "Cancelamento de {0} homologado" },
            { "132", "Encerramento de {0} homologado" },
            { "135", "Evento registrado e vinculado a {0}" },
            { "217", "Rejeicao: {0} nao consta na base de dados da SEFAZ" },
            { "631", "Rejeicao: Duplicidade de evento" },
        };
        static long ultimoNumero = 350000000000000;

        static void Main(string[] args)
        {
            string pasta = args[0];
            // Plain HTTP on the loopback address, with no client certificate asked for, where
            // SEFAZ serves HTTPS and requires the client's certificate.
            string endereco = "http://127.0.0.1:" + (args.Length > 1 ? args[1] : "8450") + "/";
            EscreveWsdlNFe(pasta, endereco);
            foreach (string ambiente in new[] { "PRODUCAO", "HOMOLOGACAO" })
            {
                string tpAmb = ambiente == "PRODUCAO" ? "1" : "2";
                foreach (string uf in ufsCTe.Keys)
                {
                    EscreveWsdl3(Path.Combine(pasta, "CTE", ambiente, uf), endereco + "cte/" + uf + "/" + tpAmb + "/", "cte", servicosCTe);
                }
                EscreveWsdl3(Path.Combine(pasta, "MDFE", ambiente, "RS"), endereco + "mdfe/RS/" + tpAmb + "/", "mdfe", servicosMDFe);
            }

            HttpListener servidor = new HttpListener();
            servidor.Prefixes.Add(endereco);
            servidor.Start();
            Console.WriteLine("SEFAZ stand-in: " + endereco);
            // Requests are handled one at a time on this thread, never concurrently.
            while (true)
            {
                Atende(servidor.GetContext());
            }
        }

        static void EscreveWsdlNFe(string pasta, string endereco)
        {
            XDocument tabela = XDocument.Load(Path.Combine(pasta, "WS_SEFAZ", "WSNFE_4.00.xml"));
            foreach (XElement uf in tabela.Root.Elements("UF"))
            {
                string pastaUF = pastasNFe.First(p => p.Value.Contains(uf.Element("codigoUF").Value)).Key;
                foreach (XElement ambiente in new[] { uf.Element("producao"), uf.Element("homologacao") })
                {
                    foreach (XElement servico in ambiente.Elements())
                    {
                        string[] classeOperacao = servicosNFe[servico.Name.LocalName];
                        string url = endereco + "nfe/" + pastaUF + "/" + (ambiente.Name == "producao" ? "1" : "2") + "/" + classeOperacao[0];
                        EscreveArquivo(Path.Combine(pasta, "WS_SEFAZ", pastaUF, "4.00", servico.Value),
                            Wsdl("http://www.portalfiscal.inf.br/nfe/wsdl/" + classeOperacao[0], classeOperacao[0], classeOperacao[1], "nfeDadosMsg", "nfeResultMsg", null, url));
                    }
                }
            }
        }

        static void EscreveWsdl3(string pasta, string endereco, string tipo, Dictionary<string, string[]> servicos)
        {
            foreach (KeyValuePair<string, string[]> servico in servicos)
            {
                EscreveArquivo(Path.Combine(pasta, servico.Key), Wsdl("http://www.portalfiscal.inf.br/" + tipo + "/wsdl/" + servico.Value[0], servico.Value[0], servico.Value[1],
                    tipo + "DadosMsg", servico.Value[1] + "Result", tipo + "CabecMsg", endereco + servico.Value[0]));
            }
        }

        static void EscreveArquivo(string caminho, string texto)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(caminho));
            File.WriteAllText(caminho, texto);
        }

        /// <summary>
        /// A document/literal SOAP 1.2 WSDL with one operation whose body is any XML, and an
        /// optional SOAP header element holding cUF and versaoDados.
        /// </summary>
        static string Wsdl(string ns, string classe, string operacao, string dados, string resultado, string cabecalho, string endereco)
        {
            string tipoCabecalho = "", mensagemCabecalho = "", usoCabecalho = "";
            if (cabecalho != null)
            {
                tipoCabecalho = "<s:element name='" + cabecalho + "' type='tns:" + cabecalho + "' /><s:complexType name='" + cabecalho + "'><s:sequence>"
                    + "<s:element minOccurs='0' maxOccurs='1' name='cUF' type='s:string' /><s:element minOccurs='0' maxOccurs='1' name='versaoDados' type='s:string' />"
                    + "</s:sequence><s:anyAttribute /></s:complexType>";
                mensagemCabecalho = "<wsdl:message name='" + operacao + cabecalho + "'><wsdl:part name='" + cabecalho + "' element='tns:" + cabecalho + "' /></wsdl:message>";
                usoCabecalho = "<soap12:header message='tns:" + operacao + cabecalho + "' part='" + cabecalho + "' use='literal' />";
            }
            string qualquer = "'><s:complexType mixed='true'><s:sequence><s:any /></s:sequence></s:complexType></s:element>";
            return "<?xml version='1.0' encoding='utf-8'?>\n"
                + "<wsdl:definitions xmlns:s='http://www.w3.org/2001/XMLSchema' xmlns:soap12='http://schemas.xmlsoap.org/wsdl/soap12/' xmlns:wsdl='http://schemas.xmlsoap.org/wsdl/' xmlns:tns='" + ns + "' targetNamespace='" + ns + "'>"
                + "<wsdl:types><s:schema elementFormDefault='qualified' targetNamespace='" + ns + "'>"
                + "<s:element name='" + dados + qualquer + "<s:element name='" + resultado + qualquer + tipoCabecalho + "</s:schema></wsdl:types>"
                + "<wsdl:message name='" + operacao + "Soap12In'><wsdl:part name='" + dados + "' element='tns:" + dados + "' /></wsdl:message>"
                + "<wsdl:message name='" + operacao + "Soap12Out'><wsdl:part name='" + resultado + "' element='tns:" + resultado + "' /></wsdl:message>"
                + mensagemCabecalho
                + "<wsdl:portType name='" + classe + "Soap12'><wsdl:operation name='" + operacao + "'><wsdl:input message='tns:" + operacao + "Soap12In' /><wsdl:output message='tns:" + operacao + "Soap12Out' /></wsdl:operation></wsdl:portType>"
                + "<wsdl:binding name='" + classe + "Soap12' type='tns:" + classe + "Soap12'><soap12:binding transport='http://schemas.xmlsoap.org/soap/http' />"
                + "<wsdl:operation name='" + operacao + "'><soap12:operation soapAction='" + ns + "/" + operacao + "' style='document' />"
                + "<wsdl:input><soap12:body use='literal' />" + usoCabecalho + "</wsdl:input><wsdl:output><soap12:body use='literal' />" + usoCabecalho + "</wsdl:output>"
                + "</wsdl:operation></wsdl:binding>"
                + "<wsdl:service name='" + classe + "'><wsdl:port name='" + classe + "Soap12' binding='tns:" + classe + "Soap12'><soap12:address location='" + endereco + "' /></wsdl:port></wsdl:service>"
                + "</wsdl:definitions>\n";
        }

        /// <summary>
        /// One request: /&lt;nfe|cte|mdfe&gt;/&lt;UF folder&gt;/&lt;environment&gt;/&lt;service class&gt;. The reply
        /// document goes back in the WSDL's result element; a message it does not know, a SOAP fault.
        /// </summary>
        static void Atende(HttpListenerContext contexto)
        {
            string[] partes = contexto.Request.Url.AbsolutePath.Trim('/').Split('/');
            XElement resposta;
            try
            {
                XDocument envelope = XDocument.Load(contexto.Request.InputStream);
                XElement corpo = envelope.Root.Element(soap + "Body").Elements().First();
                XElement mensagem = corpo.Elements().First();
                XElement retorno;
                string resultado = "nfeResultMsg";
                if (partes[0] == "nfe")
                {
                    retorno = RespondeNFe(partes[1], partes[2], mensagem);
                }
                else
                {
                    XElement cabecalho = envelope.Root.Element(soap + "Header").Elements().First();
                    retorno = Responde3(partes[0] == "cte" ? cte : mdfe, partes[2], cabecalho, mensagem);
                    resultado = (partes[0] == "cte" ? servicosCTe : servicosMDFe).Values.First(v => v[0] == partes[3])[1] + "Result";
                }
                resposta = new XElement(corpo.Name.Namespace + resultado, retorno);
                contexto.Response.StatusCode = 200;
            }
            catch (Exception ex)
            {
                resposta = new XElement(soap + "Fault",
                    new XElement(soap + "Code", new XElement(soap + "Value", "soap12:Receiver")),
                    new XElement(soap + "Reason", new XElement(soap + "Text", new XAttribute(XNamespace.Xml + "lang", "pt"), ex.Message)));
                contexto.Response.StatusCode = 500;
            }
            byte[] bytes = Encoding.UTF8.GetBytes(new XElement(soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap12", soap), new XElement(soap + "Body", resposta)).ToString(SaveOptions.DisableFormatting));
            contexto.Response.ContentType = "application/soap+xml; charset=utf-8";
            contexto.Response.ContentLength64 = bytes.Length;
            contexto.Response.OutputStream.Write(bytes, 0, bytes.Length);
            contexto.Response.Close();
        }

        static string Numero()
        {
            return (++ultimoNumero).ToString("000000000000000");
        }

        /// <summary>
        /// Keeps a lot's keys (each infXxx's Id less its prefix) under a new receipt and marks them authorized.
        /// </summary>
        static string GuardaLote(IEnumerable<XElement> documentos, string prefixoId)
        {
            // Documents are neither schema-checked nor signature-checked here; every key in a lot
            // is accepted, where SEFAZ validates both before authorizing.
            string nRec = Numero();
            lotes[nRec] = documentos.Select(i => ((string)i.Attribute("Id")).Substring(prefixoId.Length)).ToList();
            foreach (string chave in lotes[nRec])
            {
                // A key sent again is set back to 100 even if it was cancelled, whereas SEFAZ
                // rejects a key already in its base as a duplicate.
                situacao[chave] = "100";
            }
            return nRec;
        }

        static string Agora()
        {
            return DateTime.Now.ToString("yyyy-MM-ddTHH:mm:sszzz");
        }

        static XElement E(XNamespace ns, string nome, params object[] conteudo)
        {
            return new XElement(ns + nome, conteudo);
        }

        static string Valor(XElement elemento, XNamespace ns, string nome)
        {
            XElement filho = elemento.Descendants(ns + nome).FirstOrDefault();
            return filho == null ? "" : filho.Value;
        }

        static XElement RespondeNFe(string pastaUF, string ambiente, XElement mensagem)
        {
            string cUF = pastasNFe[pastaUF][0];
            switch (mensagem.Name.LocalName)
            {
                case "consStatServ":
                    {
                        // Only environment and UF code are checked, so the service always reports
                        // itself in operation otherwise, where SEFAZ can also report it stopped.
                        string cStat = "107", xMotivo = "Servico em Operacao";
                        if (Valor(mensagem, nfe, "tpAmb") != ambiente)
                        {
                            cStat = "252"; xMotivo = "Rejeicao: Ambiente informado diverge do Ambiente de recebimento";
                        }
                        else if (!pastasNFe[pastaUF].Contains(Valor(mensagem, nfe, "cUF")))
                        {
                            cStat = "226"; xMotivo = "Rejeicao: Codigo da UF do Emitente diverge da UF autorizadora";
                        }
                        return E(nfe, "retConsStatServ", new XAttribute("versao", "4.00"), E(nfe, "tpAmb", ambiente), E(nfe, "verAplic", verAplic),
                            E(nfe, "cStat", cStat), E(nfe, "xMotivo", xMotivo), E(nfe, "cUF", Valor(mensagem, nfe, "cUF")), E(nfe, "dhRecbto", Agora()));
                    }
                case "enviNFe":
                    {
                        // The lot is authorized at once, whereas SEFAZ processes it in the
                        // background and may answer a receipt query with 105, lot still in
                        // processing.
                        string nRec = GuardaLote(mensagem.Descendants(nfe + "infNFe"), "NFe");
                        emitentes.AddRange(mensagem.Descendants(nfe + "emit"));
                        return E(nfe, "retEnviNFe", new XAttribute("versao", "4.00"), E(nfe, "tpAmb", ambiente), E(nfe, "verAplic", verAplic),
                            E(nfe, "cStat", "103"), E(nfe, "xMotivo", "Lote recebido com sucesso"), E(nfe, "cUF", cUF), E(nfe, "dhRecbto", Agora()),
                            E(nfe, "infRec", E(nfe, "nRec", nRec), E(nfe, "tMed", "1")));
                    }
                case "consReciNFe":
                    {
                        string nRec = Valor(mensagem, nfe, "nRec");
                        bool conhecido = lotes.ContainsKey(nRec);
                        // Each query of a receipt issues fresh nProt numbers from Numero, where
                        // SEFAZ gives each authorized NF-e one protocol that later queries repeat;
                        // every key is also reported as 100 here, even one cancelled since.
                        return E(nfe, "retConsReciNFe", new XAttribute("versao", "4.00"), E(nfe, "tpAmb", ambiente), E(nfe, "verAplic", verAplic), E(nfe, "nRec", nRec),
                            E(nfe, "cStat", conhecido ? "104" : "106"), E(nfe, "xMotivo", conhecido ? "Lote processado" : "Rejeicao: Lote nao localizado"),
                            E(nfe, "cUF", cUF), E(nfe, "dhRecbto", Agora()),
                            conhecido ? lotes[nRec].Select(chave => E(nfe, "protNFe", new XAttribute("versao", "4.00"), E(nfe, "infProt",
                                E(nfe, "tpAmb", ambiente), E(nfe, "verAplic", verAplic), E(nfe, "chNFe", chave), E(nfe, "dhRecbto", Agora()),
                                E(nfe, "nProt", Numero()), E(nfe, "cStat", "100"), E(nfe, "xMotivo", "Autorizado o uso da NF-e")))) : null);
                    }
                case "consSitNFe":
                    {
                        // Only the status goes back, where SEFAZ's answer also carries the NF-e's
                        // authorization protocol and its registered events.
                        string chave = Valor(mensagem, nfe, "chNFe"), sit;
                        situacao.TryGetValue(chave, out sit);
                        string cStat = sit ?? "217";
                        string xMotivo = cStat == "100" ? "Autorizado o uso da NF-e" : cStat == "101" ? "Cancelamento de NF-e homologado" : "Rejeicao: NF-e nao consta na base de dados da SEFAZ";
                        return E(nfe, "retConsSitNFe", new XAttribute("versao", "4.00"), E(nfe, "tpAmb", ambiente), E(nfe, "verAplic", verAplic),
                            E(nfe, "cStat", cStat), E(nfe, "xMotivo", xMotivo), E(nfe, "cUF", cUF), E(nfe, "dhRecbto", Agora()), E(nfe, "chNFe", chave));
                    }
                case "envEvento":
                    return E(nfe, "retEnvEvento", new XAttribute("versao", "1.00"), E(nfe, "idLote", Valor(mensagem, nfe, "idLote")), E(nfe, "tpAmb", ambiente),
                        E(nfe, "verAplic", verAplic), E(nfe, "cOrgao", cUF), E(nfe, "cStat", "128"), E(nfe, "xMotivo", "Lote de Evento Processado"),
                        mensagem.Descendants(nfe + "infEvento").Select(inf => RegistraEvento(inf, ambiente, cUF)).ToList());
                case "inutNFe":
                    {
                        // 102 voids the range; 256 when it overlaps one already voided for the CNPJ, mod and serie.
                        XElement infInut = mensagem.Element(nfe + "infInut");
                        string serie = Valor(infInut, nfe, "CNPJ") + "/" + Valor(infInut, nfe, "mod") + "/" + Valor(infInut, nfe, "serie");
                        long inicio = long.Parse(Valor(infInut, nfe, "nNFIni")), fim = long.Parse(Valor(infInut, nfe, "nNFFin"));
                        // Only overlaps with earlier voided ranges are refused; SEFAZ also refuses
                        // a range holding a number already used by an authorized NF-e.
                        bool inutilizada = inutilizadas.Any(f => f.Item1 == serie && f.Item2 <= fim && inicio <= f.Item3);
                        if (!inutilizada)
                        {
                            inutilizadas.Add(Tuple.Create(serie, inicio, fim));
                        }
                        string[] ecoados = { "cUF", "ano", "CNPJ", "CPF", "mod", "serie", "nNFIni", "nNFFin" };
                        return E(nfe, "retInutNFe", new XAttribute("versao", "4.00"), E(nfe, "infInut", E(nfe, "tpAmb", ambiente), E(nfe, "verAplic", verAplic),
                            E(nfe, "cStat", inutilizada ? "256" : "102"),
                            E(nfe, "xMotivo", inutilizada ? "Rejeicao: Uma NF-e da faixa ja esta inutilizada na Base de dados da SEFAZ" : "Inutilizacao de numero homologado"),
                            infInut.Elements().Where(e => ecoados.Contains(e.Name.LocalName)).Select(e => E(nfe, e.Name.LocalName, e.Value)).ToList(),
                            E(nfe, "dhRecbto", Agora()), inutilizada ? null : E(nfe, "nProt", Numero())));
                    }
                case "ConsCad":
                    {
                        // 111 with the emitter's record when an NF-e received came from that CNPJ, IE or CPF; 259 otherwise.
                        XElement infCons = mensagem.Element(nfe + "infCons");
                        XElement documento = infCons.Elements().First(e => e.Name.LocalName == "CNPJ" || e.Name.LocalName == "IE" || e.Name.LocalName == "CPF");
                        // The answer comes only from emitters of NF-es received in this run, not
                        // from a taxpayer registry as at SEFAZ; with no match, 259 is given
                        // whichever of CNPJ, IE or CPF was asked for.
                        XElement emit = emitentes.LastOrDefault(e => Valor(e, nfe, documento.Name.LocalName) == documento.Value);
                        string uf = Valor(infCons, nfe, "UF");
                        return E(nfe, "retConsCad", new XAttribute("versao", "2.00"), E(nfe, "infCons", E(nfe, "verAplic", verAplic),
                            E(nfe, "cStat", emit == null ? "259" : "111"),
                            E(nfe, "xMotivo", emit == null ? "Rejeicao: CNPJ da consulta nao cadastrado como contribuinte na UF" : "Consulta cadastro com uma ocorrencia"),
                            E(nfe, "UF", uf), E(nfe, documento.Name.LocalName, documento.Value), E(nfe, "dhCons", Agora()), E(nfe, "cUF", cUF),
                            emit == null ? null : E(nfe, "infCad", E(nfe, "IE", Valor(emit, nfe, "IE")), E(nfe, "CNPJ", Valor(emit, nfe, "CNPJ")), E(nfe, "UF", uf),
                                E(nfe, "cSit", "1"), E(nfe, "xNome", Valor(emit, nfe, "xNome")))));
                    }
            }
            throw new InvalidOperationException("Mensagem nao suportada: " + mensagem.Name.LocalName);
        }

        /// <summary>
        /// CT-e and MDF-e 3.00: a lot (enviCTe, enviMDFe) gets 103 and a receipt, and its documents
        /// are authorized; its query (consReciCTe, consReciMDFe) 104 with one authorization a
        /// document, 106 for an unknown receipt. A document's query (consSitCTe, consSitMDFe) gives
        /// its status: 100, 101 once cancelled, 132 once closed, 217 for an unknown key. An event
        /// (eventoCTe, eventoMDFe) of a known key gets 135, 110111 cancelling it and 110112 closing
        /// it; 631 when already registered, 217 for an unknown key. 239 when the header's
        /// versaoDados differs from the message's versao.
        /// </summary>
        static XElement Responde3(XNamespace ns, string ambiente, XElement cabecalho, XElement mensagem)
        {
            string documento = ns == cte ? "CTe" : "MDFe", infDocumento = ns == cte ? "infCte" : "infMDFe", nomeDocumento = ns == cte ? "CT-e" : "MDF-e";
            string tipo = mensagem.Name.LocalName;
            if (!new[] { "envi", "consReci", "consSit", "evento" }.Any(t => tipo == t + documento))
            {
                throw new InvalidOperationException("Mensagem nao suportada: " + tipo);
            }
            string nomeRetorno = tipo == "enviCTe" ? "retEnviCte" : "ret" + char.ToUpper(tipo[0]) + tipo.Substring(1);
            string cUF = Valor(cabecalho, cabecalho.Name.Namespace, "cUF");
            XElement resposta = E(ns, nomeRetorno, new XAttribute("versao", "3.00")), retorno = resposta;
            if (tipo == "evento" + documento)
            {
                // The reply of an event holds its data in infEvento.
                retorno = E(ns, "infEvento");
                resposta.Add(retorno);
            }
            retorno.Add(E(ns, "tpAmb", ambiente));
            if (Valor(cabecalho, cabecalho.Name.Namespace, "versaoDados") != (string)mensagem.Attribute("versao"))
            {
                retorno.Add(E(ns, "cUF", cUF), E(ns, "verAplic", verAplic), E(ns, "cStat", "239"), E(ns, "xMotivo", "Rejeicao: Cabecalho - Versao do arquivo XML nao suportada"));
            }
            else if (nomeRetorno.StartsWith("retEnvi"))
            {
                // As with NF-e, the lot is authorized at once and its documents are not validated.
                string nRec = GuardaLote(mensagem.Descendants(ns + infDocumento), documento);
                retorno.Add(E(ns, "cUF", cUF), E(ns, "verAplic", verAplic), E(ns, "cStat", "103"), E(ns, "xMotivo", "Lote recebido com sucesso"),
                    E(ns, "infRec", E(ns, "nRec", nRec), E(ns, "dhRecbto", Agora()), E(ns, "tMed", "1")));
            }
            else if (tipo == "consSit" + documento)
            {
                string chave = Valor(mensagem, ns, "ch" + documento), sit;
                string cStat = situacao.TryGetValue(chave, out sit) ? sit : "217";
                retorno.Add(E(ns, "verAplic", verAplic), E(ns, "cStat", cStat), E(ns, "xMotivo", string.Format(motivos3[cStat], nomeDocumento)), E(ns, "cUF", cUF));
            }
            else if (tipo == "evento" + documento)
            {
                string chave = Valor(mensagem, ns, "ch" + documento), tpEvento = Valor(mensagem, ns, "tpEvento"), nSeqEvento = Valor(mensagem, ns, "nSeqEvento");
                string cStat, nProt = null;
                if (!situacao.ContainsKey(chave))
                {
                    cStat = "217";
                }
                else if (!eventos.Add(chave + tpEvento + nSeqEvento))
                {
                    cStat = "631";
                }
                else
                {
                    cStat = "135";
                    nProt = Numero();
                    // Any event type of a known key gets 135 here, and only these two change its
                    // status, where SEFAZ rejects an event type it does not define.
                    if (tpEvento == "110111" || tpEvento == "110112")
                    {
                        situacao[chave] = tpEvento == "110111" ? "101" : "132";
                    }
                }
                retorno.Add(E(ns, "verAplic", verAplic), E(ns, "cOrgao", Valor(mensagem, ns, "cOrgao")), E(ns, "cStat", cStat),
                    E(ns, "xMotivo", string.Format(motivos3[cStat], nomeDocumento)), E(ns, "ch" + documento, chave), E(ns, "tpEvento", tpEvento),
                    E(ns, "nSeqEvento", nSeqEvento), E(ns, "dhRegEvento", Agora()), nProt == null ? null : E(ns, "nProt", nProt));
            }
            else
            {
                string nRec = Valor(mensagem, ns, "nRec");
                bool conhecido = lotes.ContainsKey(nRec);
                retorno.Add(E(ns, "verAplic", verAplic), E(ns, "nRec", nRec), E(ns, "cStat", conhecido ? "104" : "106"),
                    E(ns, "xMotivo", conhecido ? "Lote processado" : "Rejeicao: Lote nao localizado"), E(ns, "cUF", cUF),
                    conhecido ? lotes[nRec].Select(chave => E(ns, "prot" + documento, new XAttribute("versao", "3.00"), E(ns, "infProt",
                        E(ns, "tpAmb", ambiente), E(ns, "verAplic", verAplic), E(ns, "ch" + documento, chave), E(ns, "dhRecbto", Agora()),
                        E(ns, "nProt", Numero()), E(ns, "cStat", "100"), E(ns, "xMotivo", "Autorizado o uso do " + (ns == cte ? "CT-e" : "MDF-e"))))) : null);
            }
            return resposta;
        }

        /// <summary>
        /// Cancellation (110111) or correction letter (110110) of an authorized key: 135, and a
        /// cancellation marks the key cancelled; 217 for an unknown key, 573 for an event already
        /// registered, 218 for a cancelled key.
        /// </summary>
        static XElement RegistraEvento(XElement infEvento, string ambiente, string cUF)
        {
            string chave = Valor(infEvento, nfe, "chNFe"), tpEvento = Valor(infEvento, nfe, "tpEvento"), nSeqEvento = Valor(infEvento, nfe, "nSeqEvento");
            // Only cancellation and correction letter are handled; any other event type turns the
            // whole lot into a SOAP fault, where SEFAZ accepts further event types and answers
            // each event on its own.
            string xEvento = tpEvento == "110111" ? "Cancelamento" : tpEvento == "110110" ? "Carta de Correcao" : null;
            if (xEvento == null)
            {
                throw new InvalidOperationException("Evento nao suportado: " + tpEvento);
            }
            string sit, cStat, xMotivo, nProt = null;
            if (!situacao.TryGetValue(chave, out sit))
            {
                cStat = "217"; xMotivo = "Rejeicao: NF-e nao consta na base de dados da SEFAZ";
            }
            else if (eventos.Contains(chave + tpEvento + nSeqEvento))
            {
                cStat = "573"; xMotivo = "Rejeicao: Duplicidade de Evento";
            }
            else if (sit != "100")
            {
                cStat = "218"; xMotivo = "Rejeicao: NF-e ja esta cancelada na base de dados da SEFAZ";
            }
            else
            {
                eventos.Add(chave + tpEvento + nSeqEvento);
                cStat = "135"; xMotivo = "Evento registrado e vinculado a NF-e"; nProt = Numero();
                if (tpEvento == "110111")
                {
                    situacao[chave] = "101";
                }
            }
            return E(nfe, "retEvento", new XAttribute("versao", "1.00"), E(nfe, "infEvento", E(nfe, "tpAmb", ambiente), E(nfe, "verAplic", verAplic),
                E(nfe, "cOrgao", cUF), E(nfe, "cStat", cStat), E(nfe, "xMotivo", xMotivo), E(nfe, "chNFe", chave), E(nfe, "tpEvento", tpEvento),
                E(nfe, "xEvento", xEvento), E(nfe, "nSeqEvento", nSeqEvento), E(nfe, "dhRegEvento", Agora()), nProt == null ? null : E(nfe, "nProt", nProt)));
        }
    }
}
