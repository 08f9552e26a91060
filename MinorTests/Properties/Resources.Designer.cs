namespace MinorTests.Properties {

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("MinorTests.Properties.Resources", typeof(Resources).Assembly);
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

        internal static string Dns_Domain {
            get {
                return ResourceManager.GetString("Dns_Domain", resourceCulture);
            }
        }

        internal static string Dns_Domain_desc {
            get {
                return ResourceManager.GetString("Dns_Domain_desc", resourceCulture);
            }
        }

        internal static string Dns_Fqdn {
            get {
                return ResourceManager.GetString("Dns_Fqdn", resourceCulture);
            }
        }

        internal static string Dns_Fqdn_desc {
            get {
                return ResourceManager.GetString("Dns_Fqdn_desc", resourceCulture);
            }
        }

        internal static string HC_amt_name {
            get {
                return ResourceManager.GetString("HC_amt_name", resourceCulture);
            }
        }

        internal static string HC_Host_name {
            get {
                return ResourceManager.GetString("HC_Host_name", resourceCulture);
            }
        }
    }
}
