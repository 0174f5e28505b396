namespace FenmeBex.WorkflowMigrator.Common.AuthenticationService {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/sharepoint/soap/")]
    public enum LoginErrorCode {
        
        /// <remarks/>
        NoError,
        
        /// <remarks/>
        NotInFormsAuthenticationMode,
        
        /// <remarks/>
        PasswordNotMatch,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/sharepoint/soap/")]
    public enum AuthenticationMode {
        
        /// <remarks/>
        None,
        
        /// <remarks/>
        Windows,
        
        /// <remarks/>
        Passport,
        
        /// <remarks/>
        Forms,
    }
}
