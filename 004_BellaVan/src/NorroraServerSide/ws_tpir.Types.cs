// Data types of the ws_tpir SOAP client proxy, in the form the web-reference generator writes them (members the program reads).
namespace BellaVan.NorroraServerSide {

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9037.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://vendorservice.example")]
    public partial class TblProductServer {
        
        private long productIDField;
        
        private string productNameField;
        
        private string productSerialField;
        
        private int factoryIDField;
        
        private bool showInListField;
        
        private string barcodModelField;
        
        private long productRefrenceIDField;
        
        private byte serialCharacterCountField;
        
        private string productFactoryCodField;
        
        private bool isGroupField;
        
        private int groupIDField;
        
        public long ProductID {
            get {
                return this.productIDField;
            }
            set {
                this.productIDField = value;
            }
        }
        
        public string ProductName {
            get {
                return this.productNameField;
            }
            set {
                this.productNameField = value;
            }
        }
        
        public string ProductSerial {
            get {
                return this.productSerialField;
            }
            set {
                this.productSerialField = value;
            }
        }
        
        public int FactoryID {
            get {
                return this.factoryIDField;
            }
            set {
                this.factoryIDField = value;
            }
        }
        
        public bool showInList {
            get {
                return this.showInListField;
            }
            set {
                this.showInListField = value;
            }
        }
        
        public string BarcodModel {
            get {
                return this.barcodModelField;
            }
            set {
                this.barcodModelField = value;
            }
        }
        
        public long ProductRefrenceID {
            get {
                return this.productRefrenceIDField;
            }
            set {
                this.productRefrenceIDField = value;
            }
        }
        
        public byte SerialCharacterCount {
            get {
                return this.serialCharacterCountField;
            }
            set {
                this.serialCharacterCountField = value;
            }
        }
        
        public string ProductFactoryCod {
            get {
                return this.productFactoryCodField;
            }
            set {
                this.productFactoryCodField = value;
            }
        }
        
        public bool IsGroup {
            get {
                return this.isGroupField;
            }
            set {
                this.isGroupField = value;
            }
        }
        
        public int GroupID {
            get {
                return this.groupIDField;
            }
            set {
                this.groupIDField = value;
            }
        }
        
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9037.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://vendorservice.example")]
    public partial class TblFactory {
        
        private int factoryIDField;
        
        private string factoryNameField;
        
        private string factoryWebSiteAddressField;
        
        private string factorySmsCenterNumberField;
        
        private string factoryEmailField;
        
        private string factoryFaxNumberField;
        
        private string descriptionField;
        
        public int FactoryID {
            get {
                return this.factoryIDField;
            }
            set {
                this.factoryIDField = value;
            }
        }
        
        public string FactoryName {
            get {
                return this.factoryNameField;
            }
            set {
                this.factoryNameField = value;
            }
        }
        
        public string FactoryWebSiteAddress {
            get {
                return this.factoryWebSiteAddressField;
            }
            set {
                this.factoryWebSiteAddressField = value;
            }
        }
        
        public string FactorySmsCenterNumber {
            get {
                return this.factorySmsCenterNumberField;
            }
            set {
                this.factorySmsCenterNumberField = value;
            }
        }
        
        public string FactoryEmail {
            get {
                return this.factoryEmailField;
            }
            set {
                this.factoryEmailField = value;
            }
        }
        
        public string FactoryFaxNumber {
            get {
                return this.factoryFaxNumberField;
            }
            set {
                this.factoryFaxNumberField = value;
            }
        }
        
        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9037.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://vendorservice.example")]
    public partial class TblExpression {
        
        private int expressionIDField;
        
        private int factoryIDField;
        
        private string expressionTextField;
        
        private bool isActiveField;
        
        private int expressionTextLengthField;
        
        public int ExpressionID {
            get {
                return this.expressionIDField;
            }
            set {
                this.expressionIDField = value;
            }
        }
        
        public int FactoryID {
            get {
                return this.factoryIDField;
            }
            set {
                this.factoryIDField = value;
            }
        }
        
        public string ExpressionText {
            get {
                return this.expressionTextField;
            }
            set {
                this.expressionTextField = value;
            }
        }
        
        public bool IsActive {
            get {
                return this.isActiveField;
            }
            set {
                this.isActiveField = value;
            }
        }
        
        public int ExpressionTextLength {
            get {
                return this.expressionTextLengthField;
            }
            set {
                this.expressionTextLengthField = value;
            }
        }
        
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9037.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://vendorservice.example")]
    public partial class TblOption {
        
        private int optionIDField;
        
        private int optionParentIDField;
        
        private string optionNameField;
        
        private string optionDescriptionField;
        
        private string controlValField;
        
        public int OptionID {
            get {
                return this.optionIDField;
            }
            set {
                this.optionIDField = value;
            }
        }
        
        public int OptionParentID {
            get {
                return this.optionParentIDField;
            }
            set {
                this.optionParentIDField = value;
            }
        }
        
        public string OptionName {
            get {
                return this.optionNameField;
            }
            set {
                this.optionNameField = value;
            }
        }
        
        public string OptionDescription {
            get {
                return this.optionDescriptionField;
            }
            set {
                this.optionDescriptionField = value;
            }
        }
        
        public string ControlVal {
            get {
                return this.controlValField;
            }
            set {
                this.controlValField = value;
            }
        }
        
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9037.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://vendorservice.example")]
    public partial class TblChange {
        
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9037.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://vendorservice.example")]
    public partial class TblPackage {
        
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9037.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://vendorservice.example")]
    public partial class TblCustomerAccessFactoryProduct {
        
        private int factoryIDField;
        
        private bool isActiveField;
        
        public int FactoryID {
            get {
                return this.factoryIDField;
            }
            set {
                this.factoryIDField = value;
            }
        }
        
        public bool IsActive {
            get {
                return this.isActiveField;
            }
            set {
                this.isActiveField = value;
            }
        }
        
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9037.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://vendorservice.example")]
    public partial class TblChat {
        
        private long chatIDField;
        
        private int departmentIDField;
        
        private string chatHeaderField;
        
        private byte statusField;
        
        private string serialNumberField;
        
        private byte chatTypeField;
        
        private long linkWithChatIDField;
        
        private string chatContentField;
        
        private System.Nullable<System.DateTime> dateTimeField;
        
        public long ChatID {
            get {
                return this.chatIDField;
            }
            set {
                this.chatIDField = value;
            }
        }
        
        public int DepartmentID {
            get {
                return this.departmentIDField;
            }
            set {
                this.departmentIDField = value;
            }
        }
        
        public string ChatHeader {
            get {
                return this.chatHeaderField;
            }
            set {
                this.chatHeaderField = value;
            }
        }
        
        public byte Status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
        
        public string SerialNumber {
            get {
                return this.serialNumberField;
            }
            set {
                this.serialNumberField = value;
            }
        }
        
        public byte ChatType {
            get {
                return this.chatTypeField;
            }
            set {
                this.chatTypeField = value;
            }
        }
        
        public long LinkWithChatID {
            get {
                return this.linkWithChatIDField;
            }
            set {
                this.linkWithChatIDField = value;
            }
        }
        
        public string ChatContent {
            get {
                return this.chatContentField;
            }
            set {
                this.chatContentField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> DateTime {
            get {
                return this.dateTimeField;
            }
            set {
                this.dateTimeField = value;
            }
        }
        
    }

}
