using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.IO;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml;
using Microsoft.CSharp;

namespace sincronizador_xml_nfe
{
    /// <summary>
    /// Makes, at run time, the client proxy classes that a WSDL file describes, and calls them.
    /// </summary>
    public class WebServiceProxy
    {
        private Assembly assemblyProxy;

        public WebServiceProxy(string caminhoWSDL)
        {
            assemblyProxy = geraAssemblyProxyPrivate(caminhoWSDL);
        }

        /// <summary>
        /// Imports the WSDL's SOAP 1.2 binding and compiles its classes in memory.
        /// </summary>
        private Assembly geraAssemblyProxyPrivate(string caminhoWSDL)
        {
            ServiceDescription descricao;
            using (FileStream arquivo = File.OpenRead(caminhoWSDL))
            {
                descricao = ServiceDescription.Read(arquivo);
            }

            ServiceDescriptionImporter importador = new ServiceDescriptionImporter();
            importador.ProtocolName = "Soap12";
            importador.Style = ServiceDescriptionImportStyle.Client;
            importador.AddServiceDescription(descricao, null, null);

            CodeNamespace codigoNamespace = new CodeNamespace();
            CodeCompileUnit unidade = new CodeCompileUnit();
            unidade.Namespaces.Add(codigoNamespace);
            importador.Import(codigoNamespace, unidade);

            CompilerParameters parametros = new CompilerParameters(new string[] { "System.dll", "System.Xml.dll", "System.Web.Services.dll" });
            parametros.GenerateInMemory = true;
            CompilerResults resultado = new CSharpCodeProvider().CompileAssemblyFromDom(parametros, unidade);

            if (resultado.Errors.HasErrors)
            {
                throw new InvalidOperationException("Erro ao compilar o proxy de " + caminhoWSDL + ": " + resultado.Errors[0].ErrorText);
            }

            return resultado.CompiledAssembly;
        }

        public object CriarObjeto(string nomeClasse)
        {
            foreach (Type tipo in assemblyProxy.GetTypes())
            {
                if (tipo.Name == nomeClasse)
                {
                    return Activator.CreateInstance(tipo);
                }
            }
            throw new ArgumentException("Classe " + nomeClasse + " não existe no WSDL");
        }

        /// <summary>
        /// Sets the member by name, whether the importer made it a field or a property.
        /// </summary>
        public void SetProp(object objeto, string nome, object valor)
        {
            FieldInfo campo = objeto.GetType().GetField(nome);
            if (campo != null)
            {
                campo.SetValue(objeto, valor);
            }
            else
            {
                objeto.GetType().GetProperty(nome).SetValue(objeto, valor, null);
            }
        }

        /// <summary>
        /// Calls the method with the certificate in the client's certificates and gives back the
        /// reply's XML element.
        /// </summary>
        public XmlElement InvokeXML(object objeto, string metodo, object[] parametros, X509Certificate2 certificado)
        {
            ((SoapHttpClientProtocol)objeto).ClientCertificates.Add(certificado);
            return (XmlElement)objeto.GetType().GetMethod(metodo).Invoke(objeto, parametros);
        }
    }
}
