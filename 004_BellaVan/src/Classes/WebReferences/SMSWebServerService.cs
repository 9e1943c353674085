// Web reference proxy of the default SMS centre (credit count and send), in the generated form of
// NorroraServerSide/ws_tpir.cs with only the members clsSms calls; its address is a setting.
namespace BellaVan.tc.iran.webservice {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9037.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="SMSWebServerServiceSoap", Namespace="http://vendorservice.example")]
    public class SMSWebServerService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private bool useDefaultCredentialsSetExplicitly;

        public SMSWebServerService() {
            this.Url = global::BellaVan.Properties.Settings.Default.BellaVan_tc_iran_webservice_SMSWebServerService;
            if ((this.IsLocalFileSystemWebService(this.Url) == true)) {
                this.UseDefaultCredentials = true;
                this.useDefaultCredentialsSetExplicitly = false;
            }
            else {
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }

        public new string Url {
            get {
                return base.Url;
            }
            set {
                if ((((this.IsLocalFileSystemWebService(base.Url) == true) 
                            && (this.useDefaultCredentialsSetExplicitly == false)) 
                            && (this.IsLocalFileSystemWebService(value) == false))) {
                    base.UseDefaultCredentials = false;
                }
                base.Url = value;
            }
        }
        
        public new bool UseDefaultCredentials {
            get {
                return base.UseDefaultCredentials;
            }
            set {
                base.UseDefaultCredentials = value;
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://vendorservice.example/COUNT_SENDSMS", RequestNamespace="http://vendorservice.example", ResponseNamespace="http://vendorservice.example", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string COUNT_SENDSMS(string username, string password) {
            object[] results = this.Invoke("COUNT_SENDSMS", new object[] {
                        username,
                        password});
            return ((string)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://vendorservice.example/SendSMS", RequestNamespace="http://vendorservice.example", ResponseNamespace="http://vendorservice.example", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string SendSMS(string username, string password, string to, string body, string from) {
            object[] results = this.Invoke("SendSMS", new object[] {
                        username,
                        password,
                        to,
                        body,
                        from});
            return ((string)(results[0]));
        }
        
        private bool IsLocalFileSystemWebService(string url) {
            if (((url == null) 
                        || (url == string.Empty))) {
                return false;
            }
            System.Uri wsUri = new System.Uri(url);
            if (((wsUri.Port >= 1024) 
                        && (string.Compare(wsUri.Host, "localHost", System.StringComparison.OrdinalIgnoreCase) == 0))) {
                return true;
            }
            return false;
        }
    }
}
