namespace ProvWiz.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((object.ReferenceEquals(resourceMan, null))) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ProvWiz.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string AmtVersion {
            get {
                return ResourceManager.GetString("AmtVersion", resourceCulture);
            }
        }
        
        internal static string CNs {
            get {
                return ResourceManager.GetString("CNs", resourceCulture);
            }
        }
        
        internal static string DNSSuffix {
            get {
                return ResourceManager.GetString("DNSSuffix", resourceCulture);
            }
        }
        
        internal static string Fqdn {
            get {
                return ResourceManager.GetString("Fqdn", resourceCulture);
            }
        }
        
        internal static string Hashes {
            get {
                return ResourceManager.GetString("Hashes", resourceCulture);
            }
        }
        
        internal static string Op15 {
            get {
                return ResourceManager.GetString("Op15", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap q_mark {
            get {
                object obj = ResourceManager.GetObject("q mark", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string RCFGCert {
            get {
                return ResourceManager.GetString("RCFGCert", resourceCulture);
            }
        }
        
        internal static string SANs {
            get {
                return ResourceManager.GetString("SANs", resourceCulture);
            }
        }
        
        internal static string SuffixIsSecure {
            get {
                return ResourceManager.GetString("SuffixIsSecure", resourceCulture);
            }
        }
        
        internal static string TestName {
            get {
                return ResourceManager.GetString("TestName", resourceCulture);
            }
        }
    }
}
