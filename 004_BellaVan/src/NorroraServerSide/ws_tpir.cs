namespace BellaVan.NorroraServerSide {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9037.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="ws_tpirSoap", Namespace="http://vendorservice.example")]
    public class ws_tpir : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback Get_User_PropertyOperationCompleted;
        
        private System.Threading.SendOrPostCallback Get_Factory_PropertyOperationCompleted;
        
        private System.Threading.SendOrPostCallback Get_ProductsOperationCompleted;
        
        private System.Threading.SendOrPostCallback Get_All_Factory_ExpressionOperationCompleted;
        
        private System.Threading.SendOrPostCallback Get_Factory_ExpressionOperationCompleted;
        
        private System.Threading.SendOrPostCallback Get_Product_With_GroupIDOperationCompleted;
        
        private System.Threading.SendOrPostCallback Get_Product_With_FactoryOperationCompleted;
        
        private System.Threading.SendOrPostCallback Get_ProductOperationCompleted;
        
        private System.Threading.SendOrPostCallback Get_Product_With_GroupID_And_FactoryOperationCompleted;
        
        private System.Threading.SendOrPostCallback Get_ProductGroupsOperationCompleted;
        
        private System.Threading.SendOrPostCallback Get_OptionOperationCompleted;
        
        private System.Threading.SendOrPostCallback Get_DateTimeOperationCompleted;
        
        private System.Threading.SendOrPostCallback Get_LastChangesListOperationCompleted;
        
        private System.Threading.SendOrPostCallback Get_NewsOperationCompleted;
        
        private System.Threading.SendOrPostCallback Get_News_With_SerialOperationCompleted;
        
        private System.Threading.SendOrPostCallback Get_News_With_GroupIDOperationCompleted;
        
        private System.Threading.SendOrPostCallback Get_Customer_NewsOperationCompleted;
        
        private System.Threading.SendOrPostCallback Get_Customer_Package_AccessOperationCompleted;
        
        private System.Threading.SendOrPostCallback Get_Customer_Package_Access_With_SerialOperationCompleted;
        
        private System.Threading.SendOrPostCallback Get_Package_PropertyOperationCompleted;
        
        private System.Threading.SendOrPostCallback Get_Customer_Factory_Product_AccessOperationCompleted;
        
        private System.Threading.SendOrPostCallback Get_Package_End_GarantyOperationCompleted;
        
        private System.Threading.SendOrPostCallback Get_Package_End_Garanty_With_SerialOperationCompleted;
        
        private System.Threading.SendOrPostCallback Get_Package_IS_Active_With_SerialOperationCompleted;
        
        private System.Threading.SendOrPostCallback Set_UnknowUserOperationCompleted;
        
        private System.Threading.SendOrPostCallback Send_Message_ChatOperationCompleted;
        
        private System.Threading.SendOrPostCallback Get_Message_ChatOperationCompleted;
        
        private bool useDefaultCredentialsSetExplicitly;

        public ws_tpir() {
            this.Url = global::BellaVan.Properties.Settings.Default.BellaVan_NorroraServerSide_ws_tpir;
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

        public event Get_User_PropertyCompletedEventHandler Get_User_PropertyCompleted;
        
        public event Get_Factory_PropertyCompletedEventHandler Get_Factory_PropertyCompleted;
        
        public event Get_ProductsCompletedEventHandler Get_ProductsCompleted;
        
        public event Get_All_Factory_ExpressionCompletedEventHandler Get_All_Factory_ExpressionCompleted;
        
        public event Get_Factory_ExpressionCompletedEventHandler Get_Factory_ExpressionCompleted;
        
        public event Get_Product_With_GroupIDCompletedEventHandler Get_Product_With_GroupIDCompleted;
        
        public event Get_Product_With_FactoryCompletedEventHandler Get_Product_With_FactoryCompleted;
        
        public event Get_ProductCompletedEventHandler Get_ProductCompleted;
        
        public event Get_Product_With_GroupID_And_FactoryCompletedEventHandler Get_Product_With_GroupID_And_FactoryCompleted;
        
        public event Get_ProductGroupsCompletedEventHandler Get_ProductGroupsCompleted;
        
        public event Get_OptionCompletedEventHandler Get_OptionCompleted;
        
        public event Get_DateTimeCompletedEventHandler Get_DateTimeCompleted;
        
        public event Get_LastChangesListCompletedEventHandler Get_LastChangesListCompleted;
        
        public event Get_NewsCompletedEventHandler Get_NewsCompleted;
        
        public event Get_News_With_SerialCompletedEventHandler Get_News_With_SerialCompleted;
        
        public event Get_News_With_GroupIDCompletedEventHandler Get_News_With_GroupIDCompleted;
        
        public event Get_Customer_NewsCompletedEventHandler Get_Customer_NewsCompleted;
        
        public event Get_Customer_Package_AccessCompletedEventHandler Get_Customer_Package_AccessCompleted;
        
        public event Get_Customer_Package_Access_With_SerialCompletedEventHandler Get_Customer_Package_Access_With_SerialCompleted;
        
        public event Get_Package_PropertyCompletedEventHandler Get_Package_PropertyCompleted;
        
        public event Get_Customer_Factory_Product_AccessCompletedEventHandler Get_Customer_Factory_Product_AccessCompleted;
        
        public event Get_Package_End_GarantyCompletedEventHandler Get_Package_End_GarantyCompleted;
        
        public event Get_Package_End_Garanty_With_SerialCompletedEventHandler Get_Package_End_Garanty_With_SerialCompleted;
        
        public event Get_Package_IS_Active_With_SerialCompletedEventHandler Get_Package_IS_Active_With_SerialCompleted;
        
        public event Set_UnknowUserCompletedEventHandler Set_UnknowUserCompleted;
        
        public event Send_Message_ChatCompletedEventHandler Send_Message_ChatCompleted;
        
        public event Get_Message_ChatCompletedEventHandler Get_Message_ChatCompleted;

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://vendorservice.example/Get_User_Property", RequestNamespace="http://vendorservice.example", ResponseNamespace="http://vendorservice.example", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public TblUser Get_User_Property(string WebServicePass, long UserCod, int SoftwareID) {
            object[] results = this.Invoke("Get_User_Property", new object[] {
                        WebServicePass,
                        UserCod,
                        SoftwareID});
            return ((TblUser)(results[0]));
        }
        
        public void Get_User_PropertyAsync(string WebServicePass, long UserCod, int SoftwareID) {
            this.Get_User_PropertyAsync(WebServicePass, UserCod, SoftwareID, null);
        }
        
        public void Get_User_PropertyAsync(string WebServicePass, long UserCod, int SoftwareID, object userState) {
            if ((this.Get_User_PropertyOperationCompleted == null)) {
                this.Get_User_PropertyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGet_User_PropertyOperationCompleted);
            }
            this.InvokeAsync("Get_User_Property", new object[] {
                        WebServicePass,
                        UserCod,
                        SoftwareID}, this.Get_User_PropertyOperationCompleted, userState);
        }
        
        private void OnGet_User_PropertyOperationCompleted(object arg) {
            if ((this.Get_User_PropertyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.Get_User_PropertyCompleted(this, new Get_User_PropertyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://vendorservice.example/Get_Factory_Property", RequestNamespace="http://vendorservice.example", ResponseNamespace="http://vendorservice.example", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public TblFactory[] Get_Factory_Property(string WebServicePass) {
            object[] results = this.Invoke("Get_Factory_Property", new object[] {
                        WebServicePass});
            return ((TblFactory[])(results[0]));
        }
        
        public void Get_Factory_PropertyAsync(string WebServicePass) {
            this.Get_Factory_PropertyAsync(WebServicePass, null);
        }
        
        public void Get_Factory_PropertyAsync(string WebServicePass, object userState) {
            if ((this.Get_Factory_PropertyOperationCompleted == null)) {
                this.Get_Factory_PropertyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGet_Factory_PropertyOperationCompleted);
            }
            this.InvokeAsync("Get_Factory_Property", new object[] {
                        WebServicePass}, this.Get_Factory_PropertyOperationCompleted, userState);
        }
        
        private void OnGet_Factory_PropertyOperationCompleted(object arg) {
            if ((this.Get_Factory_PropertyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.Get_Factory_PropertyCompleted(this, new Get_Factory_PropertyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://vendorservice.example/Get_Products", RequestNamespace="http://vendorservice.example", ResponseNamespace="http://vendorservice.example", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public TblProductServer[] Get_Products(string WebServicePass) {
            object[] results = this.Invoke("Get_Products", new object[] {
                        WebServicePass});
            return ((TblProductServer[])(results[0]));
        }
        
        public void Get_ProductsAsync(string WebServicePass) {
            this.Get_ProductsAsync(WebServicePass, null);
        }
        
        public void Get_ProductsAsync(string WebServicePass, object userState) {
            if ((this.Get_ProductsOperationCompleted == null)) {
                this.Get_ProductsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGet_ProductsOperationCompleted);
            }
            this.InvokeAsync("Get_Products", new object[] {
                        WebServicePass}, this.Get_ProductsOperationCompleted, userState);
        }
        
        private void OnGet_ProductsOperationCompleted(object arg) {
            if ((this.Get_ProductsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.Get_ProductsCompleted(this, new Get_ProductsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://vendorservice.example/Get_All_Factory_Expression", RequestNamespace="http://vendorservice.example", ResponseNamespace="http://vendorservice.example", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public TblExpression[] Get_All_Factory_Expression(string WebServicePass) {
            object[] results = this.Invoke("Get_All_Factory_Expression", new object[] {
                        WebServicePass});
            return ((TblExpression[])(results[0]));
        }
        
        public void Get_All_Factory_ExpressionAsync(string WebServicePass) {
            this.Get_All_Factory_ExpressionAsync(WebServicePass, null);
        }
        
        public void Get_All_Factory_ExpressionAsync(string WebServicePass, object userState) {
            if ((this.Get_All_Factory_ExpressionOperationCompleted == null)) {
                this.Get_All_Factory_ExpressionOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGet_All_Factory_ExpressionOperationCompleted);
            }
            this.InvokeAsync("Get_All_Factory_Expression", new object[] {
                        WebServicePass}, this.Get_All_Factory_ExpressionOperationCompleted, userState);
        }
        
        private void OnGet_All_Factory_ExpressionOperationCompleted(object arg) {
            if ((this.Get_All_Factory_ExpressionCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.Get_All_Factory_ExpressionCompleted(this, new Get_All_Factory_ExpressionCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://vendorservice.example/Get_Factory_Expression", RequestNamespace="http://vendorservice.example", ResponseNamespace="http://vendorservice.example", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public TblExpression[] Get_Factory_Expression(string WebServicePass, int FactoryID) {
            object[] results = this.Invoke("Get_Factory_Expression", new object[] {
                        WebServicePass,
                        FactoryID});
            return ((TblExpression[])(results[0]));
        }
        
        public void Get_Factory_ExpressionAsync(string WebServicePass, int FactoryID) {
            this.Get_Factory_ExpressionAsync(WebServicePass, FactoryID, null);
        }
        
        public void Get_Factory_ExpressionAsync(string WebServicePass, int FactoryID, object userState) {
            if ((this.Get_Factory_ExpressionOperationCompleted == null)) {
                this.Get_Factory_ExpressionOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGet_Factory_ExpressionOperationCompleted);
            }
            this.InvokeAsync("Get_Factory_Expression", new object[] {
                        WebServicePass,
                        FactoryID}, this.Get_Factory_ExpressionOperationCompleted, userState);
        }
        
        private void OnGet_Factory_ExpressionOperationCompleted(object arg) {
            if ((this.Get_Factory_ExpressionCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.Get_Factory_ExpressionCompleted(this, new Get_Factory_ExpressionCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://vendorservice.example/Get_Product_With_GroupID", RequestNamespace="http://vendorservice.example", ResponseNamespace="http://vendorservice.example", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public TblProductServer[] Get_Product_With_GroupID(string WebServicePass, int GroupID) {
            object[] results = this.Invoke("Get_Product_With_GroupID", new object[] {
                        WebServicePass,
                        GroupID});
            return ((TblProductServer[])(results[0]));
        }
        
        public void Get_Product_With_GroupIDAsync(string WebServicePass, int GroupID) {
            this.Get_Product_With_GroupIDAsync(WebServicePass, GroupID, null);
        }
        
        public void Get_Product_With_GroupIDAsync(string WebServicePass, int GroupID, object userState) {
            if ((this.Get_Product_With_GroupIDOperationCompleted == null)) {
                this.Get_Product_With_GroupIDOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGet_Product_With_GroupIDOperationCompleted);
            }
            this.InvokeAsync("Get_Product_With_GroupID", new object[] {
                        WebServicePass,
                        GroupID}, this.Get_Product_With_GroupIDOperationCompleted, userState);
        }
        
        private void OnGet_Product_With_GroupIDOperationCompleted(object arg) {
            if ((this.Get_Product_With_GroupIDCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.Get_Product_With_GroupIDCompleted(this, new Get_Product_With_GroupIDCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://vendorservice.example/Get_Product_With_Factory", RequestNamespace="http://vendorservice.example", ResponseNamespace="http://vendorservice.example", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public TblProductServer[] Get_Product_With_Factory(string WebServicePass, int FactoryId) {
            object[] results = this.Invoke("Get_Product_With_Factory", new object[] {
                        WebServicePass,
                        FactoryId});
            return ((TblProductServer[])(results[0]));
        }
        
        public void Get_Product_With_FactoryAsync(string WebServicePass, int FactoryId) {
            this.Get_Product_With_FactoryAsync(WebServicePass, FactoryId, null);
        }
        
        public void Get_Product_With_FactoryAsync(string WebServicePass, int FactoryId, object userState) {
            if ((this.Get_Product_With_FactoryOperationCompleted == null)) {
                this.Get_Product_With_FactoryOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGet_Product_With_FactoryOperationCompleted);
            }
            this.InvokeAsync("Get_Product_With_Factory", new object[] {
                        WebServicePass,
                        FactoryId}, this.Get_Product_With_FactoryOperationCompleted, userState);
        }
        
        private void OnGet_Product_With_FactoryOperationCompleted(object arg) {
            if ((this.Get_Product_With_FactoryCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.Get_Product_With_FactoryCompleted(this, new Get_Product_With_FactoryCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://vendorservice.example/Get_Product", RequestNamespace="http://vendorservice.example", ResponseNamespace="http://vendorservice.example", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public TblProductServer[] Get_Product(long ProductID, string WebServicePass) {
            object[] results = this.Invoke("Get_Product", new object[] {
                        ProductID,
                        WebServicePass});
            return ((TblProductServer[])(results[0]));
        }
        
        public void Get_ProductAsync(long ProductID, string WebServicePass) {
            this.Get_ProductAsync(ProductID, WebServicePass, null);
        }
        
        public void Get_ProductAsync(long ProductID, string WebServicePass, object userState) {
            if ((this.Get_ProductOperationCompleted == null)) {
                this.Get_ProductOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGet_ProductOperationCompleted);
            }
            this.InvokeAsync("Get_Product", new object[] {
                        ProductID,
                        WebServicePass}, this.Get_ProductOperationCompleted, userState);
        }
        
        private void OnGet_ProductOperationCompleted(object arg) {
            if ((this.Get_ProductCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.Get_ProductCompleted(this, new Get_ProductCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://vendorservice.example/Get_Product_With_GroupID_And_Factory", RequestNamespace="http://vendorservice.example", ResponseNamespace="http://vendorservice.example", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public TblProductServer[] Get_Product_With_GroupID_And_Factory(string WebServicePass, int GroupID, int FactoryId) {
            object[] results = this.Invoke("Get_Product_With_GroupID_And_Factory", new object[] {
                        WebServicePass,
                        GroupID,
                        FactoryId});
            return ((TblProductServer[])(results[0]));
        }
        
        public void Get_Product_With_GroupID_And_FactoryAsync(string WebServicePass, int GroupID, int FactoryId) {
            this.Get_Product_With_GroupID_And_FactoryAsync(WebServicePass, GroupID, FactoryId, null);
        }
        
        public void Get_Product_With_GroupID_And_FactoryAsync(string WebServicePass, int GroupID, int FactoryId, object userState) {
            if ((this.Get_Product_With_GroupID_And_FactoryOperationCompleted == null)) {
                this.Get_Product_With_GroupID_And_FactoryOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGet_Product_With_GroupID_And_FactoryOperationCompleted);
            }
            this.InvokeAsync("Get_Product_With_GroupID_And_Factory", new object[] {
                        WebServicePass,
                        GroupID,
                        FactoryId}, this.Get_Product_With_GroupID_And_FactoryOperationCompleted, userState);
        }
        
        private void OnGet_Product_With_GroupID_And_FactoryOperationCompleted(object arg) {
            if ((this.Get_Product_With_GroupID_And_FactoryCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.Get_Product_With_GroupID_And_FactoryCompleted(this, new Get_Product_With_GroupID_And_FactoryCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://vendorservice.example/Get_ProductGroups", RequestNamespace="http://vendorservice.example", ResponseNamespace="http://vendorservice.example", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public TblProductServer[] Get_ProductGroups(string WebServicePass) {
            object[] results = this.Invoke("Get_ProductGroups", new object[] {
                        WebServicePass});
            return ((TblProductServer[])(results[0]));
        }
        
        public void Get_ProductGroupsAsync(string WebServicePass) {
            this.Get_ProductGroupsAsync(WebServicePass, null);
        }
        
        public void Get_ProductGroupsAsync(string WebServicePass, object userState) {
            if ((this.Get_ProductGroupsOperationCompleted == null)) {
                this.Get_ProductGroupsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGet_ProductGroupsOperationCompleted);
            }
            this.InvokeAsync("Get_ProductGroups", new object[] {
                        WebServicePass}, this.Get_ProductGroupsOperationCompleted, userState);
        }
        
        private void OnGet_ProductGroupsOperationCompleted(object arg) {
            if ((this.Get_ProductGroupsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.Get_ProductGroupsCompleted(this, new Get_ProductGroupsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://vendorservice.example/Get_Option", RequestNamespace="http://vendorservice.example", ResponseNamespace="http://vendorservice.example", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public TblOption[] Get_Option(string WebServicePass) {
            object[] results = this.Invoke("Get_Option", new object[] {
                        WebServicePass});
            return ((TblOption[])(results[0]));
        }
        
        public void Get_OptionAsync(string WebServicePass) {
            this.Get_OptionAsync(WebServicePass, null);
        }
        
        public void Get_OptionAsync(string WebServicePass, object userState) {
            if ((this.Get_OptionOperationCompleted == null)) {
                this.Get_OptionOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGet_OptionOperationCompleted);
            }
            this.InvokeAsync("Get_Option", new object[] {
                        WebServicePass}, this.Get_OptionOperationCompleted, userState);
        }
        
        private void OnGet_OptionOperationCompleted(object arg) {
            if ((this.Get_OptionCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.Get_OptionCompleted(this, new Get_OptionCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://vendorservice.example/Get_DateTime", RequestNamespace="http://vendorservice.example", ResponseNamespace="http://vendorservice.example", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> Get_DateTime(string WebServicePass) {
            object[] results = this.Invoke("Get_DateTime", new object[] {
                        WebServicePass});
            return ((System.Nullable<System.DateTime>)(results[0]));
        }
        
        public void Get_DateTimeAsync(string WebServicePass) {
            this.Get_DateTimeAsync(WebServicePass, null);
        }
        
        public void Get_DateTimeAsync(string WebServicePass, object userState) {
            if ((this.Get_DateTimeOperationCompleted == null)) {
                this.Get_DateTimeOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGet_DateTimeOperationCompleted);
            }
            this.InvokeAsync("Get_DateTime", new object[] {
                        WebServicePass}, this.Get_DateTimeOperationCompleted, userState);
        }
        
        private void OnGet_DateTimeOperationCompleted(object arg) {
            if ((this.Get_DateTimeCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.Get_DateTimeCompleted(this, new Get_DateTimeCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://vendorservice.example/Get_LastChangesList", RequestNamespace="http://vendorservice.example", ResponseNamespace="http://vendorservice.example", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public TblChange[] Get_LastChangesList(string WebServicePass) {
            object[] results = this.Invoke("Get_LastChangesList", new object[] {
                        WebServicePass});
            return ((TblChange[])(results[0]));
        }
        
        public void Get_LastChangesListAsync(string WebServicePass) {
            this.Get_LastChangesListAsync(WebServicePass, null);
        }
        
        public void Get_LastChangesListAsync(string WebServicePass, object userState) {
            if ((this.Get_LastChangesListOperationCompleted == null)) {
                this.Get_LastChangesListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGet_LastChangesListOperationCompleted);
            }
            this.InvokeAsync("Get_LastChangesList", new object[] {
                        WebServicePass}, this.Get_LastChangesListOperationCompleted, userState);
        }
        
        private void OnGet_LastChangesListOperationCompleted(object arg) {
            if ((this.Get_LastChangesListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.Get_LastChangesListCompleted(this, new Get_LastChangesListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://vendorservice.example/Get_News", RequestNamespace="http://vendorservice.example", ResponseNamespace="http://vendorservice.example", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public TblNew[] Get_News(string WebServicePass, string SerialNumber) {
            object[] results = this.Invoke("Get_News", new object[] {
                        WebServicePass,
                        SerialNumber});
            return ((TblNew[])(results[0]));
        }
        
        public void Get_NewsAsync(string WebServicePass, string SerialNumber) {
            this.Get_NewsAsync(WebServicePass, SerialNumber, null);
        }
        
        public void Get_NewsAsync(string WebServicePass, string SerialNumber, object userState) {
            if ((this.Get_NewsOperationCompleted == null)) {
                this.Get_NewsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGet_NewsOperationCompleted);
            }
            this.InvokeAsync("Get_News", new object[] {
                        WebServicePass,
                        SerialNumber}, this.Get_NewsOperationCompleted, userState);
        }
        
        private void OnGet_NewsOperationCompleted(object arg) {
            if ((this.Get_NewsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.Get_NewsCompleted(this, new Get_NewsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://vendorservice.example/Get_News_With_Serial", RequestNamespace="http://vendorservice.example", ResponseNamespace="http://vendorservice.example", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public TblNew[] Get_News_With_Serial(string WebServicePass, string SerialNumber) {
            object[] results = this.Invoke("Get_News_With_Serial", new object[] {
                        WebServicePass,
                        SerialNumber});
            return ((TblNew[])(results[0]));
        }
        
        public void Get_News_With_SerialAsync(string WebServicePass, string SerialNumber) {
            this.Get_News_With_SerialAsync(WebServicePass, SerialNumber, null);
        }
        
        public void Get_News_With_SerialAsync(string WebServicePass, string SerialNumber, object userState) {
            if ((this.Get_News_With_SerialOperationCompleted == null)) {
                this.Get_News_With_SerialOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGet_News_With_SerialOperationCompleted);
            }
            this.InvokeAsync("Get_News_With_Serial", new object[] {
                        WebServicePass,
                        SerialNumber}, this.Get_News_With_SerialOperationCompleted, userState);
        }
        
        private void OnGet_News_With_SerialOperationCompleted(object arg) {
            if ((this.Get_News_With_SerialCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.Get_News_With_SerialCompleted(this, new Get_News_With_SerialCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://vendorservice.example/Get_News_With_GroupID", RequestNamespace="http://vendorservice.example", ResponseNamespace="http://vendorservice.example", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public TblNew[] Get_News_With_GroupID(string WebServicePass, long NewsGroupID) {
            object[] results = this.Invoke("Get_News_With_GroupID", new object[] {
                        WebServicePass,
                        NewsGroupID});
            return ((TblNew[])(results[0]));
        }
        
        public void Get_News_With_GroupIDAsync(string WebServicePass, long NewsGroupID) {
            this.Get_News_With_GroupIDAsync(WebServicePass, NewsGroupID, null);
        }
        
        public void Get_News_With_GroupIDAsync(string WebServicePass, long NewsGroupID, object userState) {
            if ((this.Get_News_With_GroupIDOperationCompleted == null)) {
                this.Get_News_With_GroupIDOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGet_News_With_GroupIDOperationCompleted);
            }
            this.InvokeAsync("Get_News_With_GroupID", new object[] {
                        WebServicePass,
                        NewsGroupID}, this.Get_News_With_GroupIDOperationCompleted, userState);
        }
        
        private void OnGet_News_With_GroupIDOperationCompleted(object arg) {
            if ((this.Get_News_With_GroupIDCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.Get_News_With_GroupIDCompleted(this, new Get_News_With_GroupIDCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://vendorservice.example/Get_Customer_News", RequestNamespace="http://vendorservice.example", ResponseNamespace="http://vendorservice.example", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public TblNew[] Get_Customer_News(string WebServicePass, long CustomerID) {
            object[] results = this.Invoke("Get_Customer_News", new object[] {
                        WebServicePass,
                        CustomerID});
            return ((TblNew[])(results[0]));
        }
        
        public void Get_Customer_NewsAsync(string WebServicePass, long CustomerID) {
            this.Get_Customer_NewsAsync(WebServicePass, CustomerID, null);
        }
        
        public void Get_Customer_NewsAsync(string WebServicePass, long CustomerID, object userState) {
            if ((this.Get_Customer_NewsOperationCompleted == null)) {
                this.Get_Customer_NewsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGet_Customer_NewsOperationCompleted);
            }
            this.InvokeAsync("Get_Customer_News", new object[] {
                        WebServicePass,
                        CustomerID}, this.Get_Customer_NewsOperationCompleted, userState);
        }
        
        private void OnGet_Customer_NewsOperationCompleted(object arg) {
            if ((this.Get_Customer_NewsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.Get_Customer_NewsCompleted(this, new Get_Customer_NewsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://vendorservice.example/Get_Customer_Package_Access", RequestNamespace="http://vendorservice.example", ResponseNamespace="http://vendorservice.example", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public TblPackage[] Get_Customer_Package_Access(string WebServicePass, long CustomerID) {
            object[] results = this.Invoke("Get_Customer_Package_Access", new object[] {
                        WebServicePass,
                        CustomerID});
            return ((TblPackage[])(results[0]));
        }
        
        public void Get_Customer_Package_AccessAsync(string WebServicePass, long CustomerID) {
            this.Get_Customer_Package_AccessAsync(WebServicePass, CustomerID, null);
        }
        
        public void Get_Customer_Package_AccessAsync(string WebServicePass, long CustomerID, object userState) {
            if ((this.Get_Customer_Package_AccessOperationCompleted == null)) {
                this.Get_Customer_Package_AccessOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGet_Customer_Package_AccessOperationCompleted);
            }
            this.InvokeAsync("Get_Customer_Package_Access", new object[] {
                        WebServicePass,
                        CustomerID}, this.Get_Customer_Package_AccessOperationCompleted, userState);
        }
        
        private void OnGet_Customer_Package_AccessOperationCompleted(object arg) {
            if ((this.Get_Customer_Package_AccessCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.Get_Customer_Package_AccessCompleted(this, new Get_Customer_Package_AccessCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://vendorservice.example/Get_Customer_Package_Access_With_Serial", RequestNamespace="http://vendorservice.example", ResponseNamespace="http://vendorservice.example", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public TblPackage Get_Customer_Package_Access_With_Serial(string WebServicePass, string strSerialNumber) {
            object[] results = this.Invoke("Get_Customer_Package_Access_With_Serial", new object[] {
                        WebServicePass,
                        strSerialNumber});
            return ((TblPackage)(results[0]));
        }
        
        public void Get_Customer_Package_Access_With_SerialAsync(string WebServicePass, string strSerialNumber) {
            this.Get_Customer_Package_Access_With_SerialAsync(WebServicePass, strSerialNumber, null);
        }
        
        public void Get_Customer_Package_Access_With_SerialAsync(string WebServicePass, string strSerialNumber, object userState) {
            if ((this.Get_Customer_Package_Access_With_SerialOperationCompleted == null)) {
                this.Get_Customer_Package_Access_With_SerialOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGet_Customer_Package_Access_With_SerialOperationCompleted);
            }
            this.InvokeAsync("Get_Customer_Package_Access_With_Serial", new object[] {
                        WebServicePass,
                        strSerialNumber}, this.Get_Customer_Package_Access_With_SerialOperationCompleted, userState);
        }
        
        private void OnGet_Customer_Package_Access_With_SerialOperationCompleted(object arg) {
            if ((this.Get_Customer_Package_Access_With_SerialCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.Get_Customer_Package_Access_With_SerialCompleted(this, new Get_Customer_Package_Access_With_SerialCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://vendorservice.example/Get_Package_Property", RequestNamespace="http://vendorservice.example", ResponseNamespace="http://vendorservice.example", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public TblPackage[] Get_Package_Property(string WebServicePass, string strSerialNumber) {
            object[] results = this.Invoke("Get_Package_Property", new object[] {
                        WebServicePass,
                        strSerialNumber});
            return ((TblPackage[])(results[0]));
        }
        
        public void Get_Package_PropertyAsync(string WebServicePass, string strSerialNumber) {
            this.Get_Package_PropertyAsync(WebServicePass, strSerialNumber, null);
        }
        
        public void Get_Package_PropertyAsync(string WebServicePass, string strSerialNumber, object userState) {
            if ((this.Get_Package_PropertyOperationCompleted == null)) {
                this.Get_Package_PropertyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGet_Package_PropertyOperationCompleted);
            }
            this.InvokeAsync("Get_Package_Property", new object[] {
                        WebServicePass,
                        strSerialNumber}, this.Get_Package_PropertyOperationCompleted, userState);
        }
        
        private void OnGet_Package_PropertyOperationCompleted(object arg) {
            if ((this.Get_Package_PropertyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.Get_Package_PropertyCompleted(this, new Get_Package_PropertyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://vendorservice.example/Get_Customer_Factory_Product_Access", RequestNamespace="http://vendorservice.example", ResponseNamespace="http://vendorservice.example", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public TblCustomerAccessFactoryProduct[] Get_Customer_Factory_Product_Access(string WebServicePass, string strSerialNumber) {
            object[] results = this.Invoke("Get_Customer_Factory_Product_Access", new object[] {
                        WebServicePass,
                        strSerialNumber});
            return ((TblCustomerAccessFactoryProduct[])(results[0]));
        }
        
        public void Get_Customer_Factory_Product_AccessAsync(string WebServicePass, string strSerialNumber) {
            this.Get_Customer_Factory_Product_AccessAsync(WebServicePass, strSerialNumber, null);
        }
        
        public void Get_Customer_Factory_Product_AccessAsync(string WebServicePass, string strSerialNumber, object userState) {
            if ((this.Get_Customer_Factory_Product_AccessOperationCompleted == null)) {
                this.Get_Customer_Factory_Product_AccessOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGet_Customer_Factory_Product_AccessOperationCompleted);
            }
            this.InvokeAsync("Get_Customer_Factory_Product_Access", new object[] {
                        WebServicePass,
                        strSerialNumber}, this.Get_Customer_Factory_Product_AccessOperationCompleted, userState);
        }
        
        private void OnGet_Customer_Factory_Product_AccessOperationCompleted(object arg) {
            if ((this.Get_Customer_Factory_Product_AccessCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.Get_Customer_Factory_Product_AccessCompleted(this, new Get_Customer_Factory_Product_AccessCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://vendorservice.example/Get_Package_End_Garanty", RequestNamespace="http://vendorservice.example", ResponseNamespace="http://vendorservice.example", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public TblPackage[] Get_Package_End_Garanty(string WebServicePass, System.DateTime DateFrom, System.DateTime DateEnd) {
            object[] results = this.Invoke("Get_Package_End_Garanty", new object[] {
                        WebServicePass,
                        DateFrom,
                        DateEnd});
            return ((TblPackage[])(results[0]));
        }
        
        public void Get_Package_End_GarantyAsync(string WebServicePass, System.DateTime DateFrom, System.DateTime DateEnd) {
            this.Get_Package_End_GarantyAsync(WebServicePass, DateFrom, DateEnd, null);
        }
        
        public void Get_Package_End_GarantyAsync(string WebServicePass, System.DateTime DateFrom, System.DateTime DateEnd, object userState) {
            if ((this.Get_Package_End_GarantyOperationCompleted == null)) {
                this.Get_Package_End_GarantyOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGet_Package_End_GarantyOperationCompleted);
            }
            this.InvokeAsync("Get_Package_End_Garanty", new object[] {
                        WebServicePass,
                        DateFrom,
                        DateEnd}, this.Get_Package_End_GarantyOperationCompleted, userState);
        }
        
        private void OnGet_Package_End_GarantyOperationCompleted(object arg) {
            if ((this.Get_Package_End_GarantyCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.Get_Package_End_GarantyCompleted(this, new Get_Package_End_GarantyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://vendorservice.example/Get_Package_End_Garanty_With_Serial", RequestNamespace="http://vendorservice.example", ResponseNamespace="http://vendorservice.example", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> Get_Package_End_Garanty_With_Serial(string WebServicePass, string Serial) {
            object[] results = this.Invoke("Get_Package_End_Garanty_With_Serial", new object[] {
                        WebServicePass,
                        Serial});
            return ((System.Nullable<System.DateTime>)(results[0]));
        }
        
        public void Get_Package_End_Garanty_With_SerialAsync(string WebServicePass, string Serial) {
            this.Get_Package_End_Garanty_With_SerialAsync(WebServicePass, Serial, null);
        }
        
        public void Get_Package_End_Garanty_With_SerialAsync(string WebServicePass, string Serial, object userState) {
            if ((this.Get_Package_End_Garanty_With_SerialOperationCompleted == null)) {
                this.Get_Package_End_Garanty_With_SerialOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGet_Package_End_Garanty_With_SerialOperationCompleted);
            }
            this.InvokeAsync("Get_Package_End_Garanty_With_Serial", new object[] {
                        WebServicePass,
                        Serial}, this.Get_Package_End_Garanty_With_SerialOperationCompleted, userState);
        }
        
        private void OnGet_Package_End_Garanty_With_SerialOperationCompleted(object arg) {
            if ((this.Get_Package_End_Garanty_With_SerialCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.Get_Package_End_Garanty_With_SerialCompleted(this, new Get_Package_End_Garanty_With_SerialCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://vendorservice.example/Get_Package_IS_Active_With_Serial", RequestNamespace="http://vendorservice.example", ResponseNamespace="http://vendorservice.example", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool Get_Package_IS_Active_With_Serial(string WebServicePass, string Serial) {
            object[] results = this.Invoke("Get_Package_IS_Active_With_Serial", new object[] {
                        WebServicePass,
                        Serial});
            return ((bool)(results[0]));
        }
        
        public void Get_Package_IS_Active_With_SerialAsync(string WebServicePass, string Serial) {
            this.Get_Package_IS_Active_With_SerialAsync(WebServicePass, Serial, null);
        }
        
        public void Get_Package_IS_Active_With_SerialAsync(string WebServicePass, string Serial, object userState) {
            if ((this.Get_Package_IS_Active_With_SerialOperationCompleted == null)) {
                this.Get_Package_IS_Active_With_SerialOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGet_Package_IS_Active_With_SerialOperationCompleted);
            }
            this.InvokeAsync("Get_Package_IS_Active_With_Serial", new object[] {
                        WebServicePass,
                        Serial}, this.Get_Package_IS_Active_With_SerialOperationCompleted, userState);
        }
        
        private void OnGet_Package_IS_Active_With_SerialOperationCompleted(object arg) {
            if ((this.Get_Package_IS_Active_With_SerialCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.Get_Package_IS_Active_With_SerialCompleted(this, new Get_Package_IS_Active_With_SerialCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://vendorservice.example/Set_UnknowUser", RequestNamespace="http://vendorservice.example", ResponseNamespace="http://vendorservice.example", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public byte Set_UnknowUser(string WebServicePass, string UnknowSerial, string UnknowIP, string UnknowComputerName, System.DateTime UnknowDateTimeLogin, string UnknowDescription, string UnknowTel, string UnknowMob, string UnknowEmail) {
            object[] results = this.Invoke("Set_UnknowUser", new object[] {
                        WebServicePass,
                        UnknowSerial,
                        UnknowIP,
                        UnknowComputerName,
                        UnknowDateTimeLogin,
                        UnknowDescription,
                        UnknowTel,
                        UnknowMob,
                        UnknowEmail});
            return ((byte)(results[0]));
        }
        
        public void Set_UnknowUserAsync(string WebServicePass, string UnknowSerial, string UnknowIP, string UnknowComputerName, System.DateTime UnknowDateTimeLogin, string UnknowDescription, string UnknowTel, string UnknowMob, string UnknowEmail) {
            this.Set_UnknowUserAsync(WebServicePass, UnknowSerial, UnknowIP, UnknowComputerName, UnknowDateTimeLogin, UnknowDescription, UnknowTel, UnknowMob, UnknowEmail, null);
        }
        
        public void Set_UnknowUserAsync(string WebServicePass, string UnknowSerial, string UnknowIP, string UnknowComputerName, System.DateTime UnknowDateTimeLogin, string UnknowDescription, string UnknowTel, string UnknowMob, string UnknowEmail, object userState) {
            if ((this.Set_UnknowUserOperationCompleted == null)) {
                this.Set_UnknowUserOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSet_UnknowUserOperationCompleted);
            }
            this.InvokeAsync("Set_UnknowUser", new object[] {
                        WebServicePass,
                        UnknowSerial,
                        UnknowIP,
                        UnknowComputerName,
                        UnknowDateTimeLogin,
                        UnknowDescription,
                        UnknowTel,
                        UnknowMob,
                        UnknowEmail}, this.Set_UnknowUserOperationCompleted, userState);
        }
        
        private void OnSet_UnknowUserOperationCompleted(object arg) {
            if ((this.Set_UnknowUserCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.Set_UnknowUserCompleted(this, new Set_UnknowUserCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://vendorservice.example/Send_Message_Chat", RequestNamespace="http://vendorservice.example", ResponseNamespace="http://vendorservice.example", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public long Send_Message_Chat(string WebServicePass, string SerialNumber, System.DateTime SendDateTime, byte ChatType, int DepartmentID, string ChatHeader, long LinkWithChatID, string Content) {
            object[] results = this.Invoke("Send_Message_Chat", new object[] {
                        WebServicePass,
                        SerialNumber,
                        SendDateTime,
                        ChatType,
                        DepartmentID,
                        ChatHeader,
                        LinkWithChatID,
                        Content});
            return ((long)(results[0]));
        }
        
        public void Send_Message_ChatAsync(string WebServicePass, string SerialNumber, System.DateTime SendDateTime, byte ChatType, int DepartmentID, string ChatHeader, long LinkWithChatID, string Content) {
            this.Send_Message_ChatAsync(WebServicePass, SerialNumber, SendDateTime, ChatType, DepartmentID, ChatHeader, LinkWithChatID, Content, null);
        }
        
        public void Send_Message_ChatAsync(string WebServicePass, string SerialNumber, System.DateTime SendDateTime, byte ChatType, int DepartmentID, string ChatHeader, long LinkWithChatID, string Content, object userState) {
            if ((this.Send_Message_ChatOperationCompleted == null)) {
                this.Send_Message_ChatOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSend_Message_ChatOperationCompleted);
            }
            this.InvokeAsync("Send_Message_Chat", new object[] {
                        WebServicePass,
                        SerialNumber,
                        SendDateTime,
                        ChatType,
                        DepartmentID,
                        ChatHeader,
                        LinkWithChatID,
                        Content}, this.Send_Message_ChatOperationCompleted, userState);
        }
        
        private void OnSend_Message_ChatOperationCompleted(object arg) {
            if ((this.Send_Message_ChatCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.Send_Message_ChatCompleted(this, new Send_Message_ChatCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://vendorservice.example/Get_Message_Chat", RequestNamespace="http://vendorservice.example", ResponseNamespace="http://vendorservice.example", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public TblChat[] Get_Message_Chat(string WebServicePass, string SerialNumber, System.DateTime FromDateTime, System.DateTime ToDateTime, byte ChatType, int DepartmentID, string ChatHeader, long LinkWithChatID, string Content) {
            object[] results = this.Invoke("Get_Message_Chat", new object[] {
                        WebServicePass,
                        SerialNumber,
                        FromDateTime,
                        ToDateTime,
                        ChatType,
                        DepartmentID,
                        ChatHeader,
                        LinkWithChatID,
                        Content});
            return ((TblChat[])(results[0]));
        }
        
        public void Get_Message_ChatAsync(string WebServicePass, string SerialNumber, System.DateTime FromDateTime, System.DateTime ToDateTime, byte ChatType, int DepartmentID, string ChatHeader, long LinkWithChatID, string Content) {
            this.Get_Message_ChatAsync(WebServicePass, SerialNumber, FromDateTime, ToDateTime, ChatType, DepartmentID, ChatHeader, LinkWithChatID, Content, null);
        }
        
        public void Get_Message_ChatAsync(string WebServicePass, string SerialNumber, System.DateTime FromDateTime, System.DateTime ToDateTime, byte ChatType, int DepartmentID, string ChatHeader, long LinkWithChatID, string Content, object userState) {
            if ((this.Get_Message_ChatOperationCompleted == null)) {
                this.Get_Message_ChatOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGet_Message_ChatOperationCompleted);
            }
            this.InvokeAsync("Get_Message_Chat", new object[] {
                        WebServicePass,
                        SerialNumber,
                        FromDateTime,
                        ToDateTime,
                        ChatType,
                        DepartmentID,
                        ChatHeader,
                        LinkWithChatID,
                        Content}, this.Get_Message_ChatOperationCompleted, userState);
        }
        
        private void OnGet_Message_ChatOperationCompleted(object arg) {
            if ((this.Get_Message_ChatCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.Get_Message_ChatCompleted(this, new Get_Message_ChatCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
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
