namespace sincronizador_xml_nfe.Properties {
    /// <summary>
    ///   Uma classe de recurso de tipo de alta segurança, para pesquisar cadeias de caracteres localizadas etc.
    /// </summary>
    // Esta classe foi gerada automaticamente pela classe StronglyTypedResourceBuilder
    // através de uma ferramenta como ResGen ou Visual Studio.
    // Para adicionar ou remover um associado, edite o arquivo .ResX e execute ResGen novamente
    // com a opção /str ou recrie o projeto do VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Retorna a instância de ResourceManager armazenada em cache normalmente usada por essa classe.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("sincronizador_xml_nfe.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Substitui a propriedade CurrentUICulture do thread atual para todas as
        ///   pesquisas de recursos que usam esta classe de recurso de tipo de alta segurança.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Procura por um recurso do tipo System.Drawing.Bitmap que é localizado como (Bitmap).
        /// </summary>
        internal static global::System.Drawing.Bitmap img_certificate {
            get {
                object obj = ResourceManager.GetObject("img_certificate", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Procura por um recurso do tipo System.Drawing.Bitmap que é localizado como (Bitmap).
        /// </summary>
        internal static global::System.Drawing.Bitmap img_configuracoes {
            get {
                object obj = ResourceManager.GetObject("img_configuracoes", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Procura por um recurso do tipo System.Drawing.Bitmap que é localizado como (Bitmap).
        /// </summary>
        internal static global::System.Drawing.Bitmap img_fechar {
            get {
                object obj = ResourceManager.GetObject("img_fechar", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Procura por um recurso do tipo System.Drawing.Bitmap que é localizado como (Bitmap).
        /// </summary>
        internal static global::System.Drawing.Bitmap img_log {
            get {
                object obj = ResourceManager.GetObject("img_log", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Procura por um recurso do tipo System.Drawing.Bitmap que é localizado como (Bitmap).
        /// </summary>
        internal static global::System.Drawing.Bitmap img_salvar {
            get {
                object obj = ResourceManager.GetObject("img_salvar", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Procura por um recurso do tipo System.Drawing.Bitmap que é localizado como (Bitmap).
        /// </summary>
        internal static global::System.Drawing.Bitmap img_status_servico {
            get {
                object obj = ResourceManager.GetObject("img_status_servico", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Procura por um recurso do tipo System.Drawing.Bitmap que é localizado como (Bitmap).
        /// </summary>
        internal static global::System.Drawing.Bitmap logo_evvivo_sincronizador1 {
            get {
                object obj = ResourceManager.GetObject("logo_evvivo_sincronizador1", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Procura por um recurso do tipo System.Drawing.Bitmap que é localizado como (Bitmap).
        /// </summary>
        internal static global::System.Drawing.Bitmap nfe_brasil {
            get {
                object obj = ResourceManager.GetObject("nfe-brasil", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
    }
}
