namespace BellaVan.Properties {
    
    
    /// <summary>
    /// The program's application settings. Each value can be changed in BellaVan.exe.config
    /// (applicationSettings/BellaVan.Properties.Settings).
    /// </summary>
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        /// <summary>Connection of the LINQ to SQL data context when it is made without one.</summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.ConnectionString)]
        [global::System.Configuration.DefaultSettingValueAttribute("Data Source=localhost;Initial Catalog=BellaVanRepository;Integrated Security=True")]
        public string BellaVanRepositoryConnectionString4 {
            get {
                return ((string)(this["BellaVanRepositoryConnectionString4"]));
            }
        }
        
        /// <summary>Address of the ws_tpir web service; it points at this machine unless the config says otherwise.</summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost/ws_tpir.asmx")]
        public string BellaVan_NorroraServerSide_ws_tpir {
            get {
                return ((string)(this["BellaVan_NorroraServerSide_ws_tpir"]));
            }
        }
            
        /// <summary>Address of the SMS web service; it points at this machine unless the config says otherwise.</summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost/SMSWebServerService.asmx")]
        public string BellaVan_tc_iran_webservice_SMSWebServerService {
            get {
                return ((string)(this["BellaVan_tc_iran_webservice_SMSWebServerService"]));
            }
        }
    }
}
