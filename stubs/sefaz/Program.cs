/*
 * Stand-in for SEFAZ's web services (NF-e 4.00), so that the program can be run and tested on
 * this machine: it is not SEFAZ, and holds nothing but what it receives while it runs.
 *
 *   mono sefaz.exe <application folder> [port]
 *
 * serves SOAP 1.2 on 127.0.0.1 and writes into the application folder the WSDL files that
 * describe it, at the paths the program builds (WS_SEFAZ\<folder of the UF>\4.00\, under the
 * names WS_SEFAZ\WSNFE_4.00.xml gives). Each endpoint's address tells it its UF folder and
 * environment. Replies are computed from the messages, in the layouts of the NF-e manual.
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

        // What was received: the keys of each receipt, the status of each key, the events.
        static readonly Dictionary<string, List<string>> lotes = new Dictionary<string, List<string>>();
        static readonly Dictionary<string, string> situacao = new Dictionary<string, string>();
        static readonly HashSet<string> eventos = new HashSet<string>();
        static long ultimoNumero = 350000000000000;

        static void Main(string[] args)
        {
            string pasta = args[0];
            string endereco = "http://127.0.0.1:" + (args.Length > 1 ? args[1] : "8450") + "/";
            EscreveWsdlNFe(pasta, endereco);

            HttpListener servidor = new HttpListener();
            servidor.Prefixes.Add(endereco);
            servidor.Start();
            Console.WriteLine("SEFAZ stand-in: " + endereco);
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
        /// One request: /nfe/&lt;UF folder&gt;/&lt;environment&gt;/&lt;service class&gt;. The reply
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
                XElement retorno = RespondeNFe(partes[1], partes[2], mensagem);
                resposta = new XElement(corpo.Name.Namespace + "nfeResultMsg", retorno);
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
                        string nRec = Numero();
                        lotes[nRec] = mensagem.Descendants(nfe + "infNFe").Select(i => ((string)i.Attribute("Id")).Substring(3)).ToList();
                        foreach (string chave in lotes[nRec])
                        {
                            situacao[chave] = "100";
                        }
                        return E(nfe, "retEnviNFe", new XAttribute("versao", "4.00"), E(nfe, "tpAmb", ambiente), E(nfe, "verAplic", verAplic),
                            E(nfe, "cStat", "103"), E(nfe, "xMotivo", "Lote recebido com sucesso"), E(nfe, "cUF", cUF), E(nfe, "dhRecbto", Agora()),
                            E(nfe, "infRec", E(nfe, "nRec", nRec), E(nfe, "tMed", "1")));
                    }
                case "consReciNFe":
                    {
                        string nRec = Valor(mensagem, nfe, "nRec");
                        bool conhecido = lotes.ContainsKey(nRec);
                        return E(nfe, "retConsReciNFe", new XAttribute("versao", "4.00"), E(nfe, "tpAmb", ambiente), E(nfe, "verAplic", verAplic), E(nfe, "nRec", nRec),
                            E(nfe, "cStat", conhecido ? "104" : "106"), E(nfe, "xMotivo", conhecido ? "Lote processado" : "Rejeicao: Lote nao localizado"),
                            E(nfe, "cUF", cUF), E(nfe, "dhRecbto", Agora()),
                            conhecido ? lotes[nRec].Select(chave => E(nfe, "protNFe", new XAttribute("versao", "4.00"), E(nfe, "infProt",
                                E(nfe, "tpAmb", ambiente), E(nfe, "verAplic", verAplic), E(nfe, "chNFe", chave), E(nfe, "dhRecbto", Agora()),
                                E(nfe, "nProt", Numero()), E(nfe, "cStat", "100"), E(nfe, "xMotivo", "Autorizado o uso da NF-e")))) : null);
                    }
                case "consSitNFe":
                    {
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
            }
            throw new InvalidOperationException("Mensagem nao suportada: " + mensagem.Name.LocalName);
        }

        /// <summary>
        /// Cancellation (110111) or correction letter (110110) of an authorized key: 135, and a
        /// cancellation marks the key cancelled; 217 for an unknown key, 573 for an event already
        /// registered, 218 for a cancelled key.
        /// </summary>
        static XElement RegistraEvento(XElement infEvento, string ambiente, string cUF)
        {
            string chave = Valor(infEvento, nfe, "chNFe"), tpEvento = Valor(infEvento, nfe, "tpEvento"), nSeqEvento = Valor(infEvento, nfe, "nSeqEvento");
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
