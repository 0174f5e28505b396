/*
 * Calls a site's authentication web service over SOAP. Login sends a user name and password and
 * gets back a LoginResult holding a cookie name, an error code and a timeout in seconds. Mode
 * returns the site's authentication mode.
 */
namespace FenmeBex.WorkflowMigrator.Common.AuthenticationService {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    /// <summary>
    /// Client of a site's /_vti_bin/authentication.asmx: its sign-in mode and the forms login.
    /// </summary>
    [WebServiceBinding(Name="AuthenticationSoap", Namespace="http://schemas.microsoft.com/sharepoint/soap/")]
    public partial class Authentication : SoapHttpClientProtocol {
        
        /// <remarks/>
        [SoapDocumentMethod("http://schemas.microsoft.com/sharepoint/soap/Login", RequestNamespace="http://schemas.microsoft.com/sharepoint/soap/", ResponseNamespace="http://schemas.microsoft.com/sharepoint/soap/")]
        public LoginResult Login(string username, string password) {
            // Invoke sends the SOAP request for Login, with the arguments in parameter order, and
            // returns an array whose first element is the method's return value.
            object[] results = this.Invoke("Login", new object[] {
                        username,
                        password});
            return ((LoginResult)(results[0]));
        }
        
        /// <remarks/>
        [SoapDocumentMethod("http://schemas.microsoft.com/sharepoint/soap/Mode", RequestNamespace="http://schemas.microsoft.com/sharepoint/soap/", ResponseNamespace="http://schemas.microsoft.com/sharepoint/soap/")]
        public AuthenticationMode Mode() {
            // Mode takes no arguments, so an empty argument array is sent.
            object[] results = this.Invoke("Mode", new object[0]);
            return ((AuthenticationMode)(results[0]));
        }
    }
    
    /// <remarks/>
    [XmlType(Namespace="http://schemas.microsoft.com/sharepoint/soap/")]
    public partial class LoginResult {
        
        /// <remarks/>
        public string CookieName { get; set; }
        
        /// <remarks/>
        public LoginErrorCode ErrorCode { get; set; }
        
        /// <remarks/>
        public int TimeoutSeconds { get; set; }
    }
}
