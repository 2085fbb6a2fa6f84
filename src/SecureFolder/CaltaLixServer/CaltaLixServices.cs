namespace SecureFolder.CaltaLixServer
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1038.0")]
    public delegate void SendMailCompletedEventHandler(object sender, Resources2.SendMailCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1038.0")]
    public delegate void UpdateCheckCompletedEventHandler(object sender, Resources2.UpdateCheckCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1038.0")]
    public delegate void ActivatePSCompletedEventHandler(object sender, ns4.ActivatePSCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1038.0")]
    public delegate void ActivateUSBCompletedEventHandler(object sender, ns4.ActivateUSBCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1038.0")]
    public delegate void ActivateSFCompletedEventHandler(object sender, ns4.ActivateSFCompletedEventArgs e);
}

namespace SecureFolder.CaltaLixServer
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1038.0")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name = "ServicesSoap", Namespace = "http://tempuri.org/")]
    public partial class CaltaLixServices : System.Web.Services.Protocols.SoapHttpClientProtocol
    {
        public CaltaLixServices()
        {
            this.Url = global::SecureFolder.Properties.Settings.Default.SecFol_CaltaLixServer_CaltaLixServices;
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/UpdateCheck", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ProductDetails UpdateCheck(int ProductID)
        {
            object[] results = this.Invoke("UpdateCheck", new object[] { ProductID });
            return ((ProductDetails)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/ActivateSF", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool ActivateSF(string UserName, string RegCode)
        {
            object[] results = this.Invoke("ActivateSF", new object[] { UserName, RegCode });
            return ((bool)(results[0]));
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.6.1038.0")]
    [System.Serializable]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://tempuri.org/")]
    public partial class ProductDetails
    {
        public string VersionID { get; set; }

        public string VersionString { get; set; }

        public string ReleaseDate { get; set; }

        public string Size { get; set; }

        public string Notes { get; set; }
    }
}

namespace Resources2
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1038.0")]
    public partial class SendMailCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
    {
        internal SendMailCompletedEventArgs(System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1038.0")]
    public partial class UpdateCheckCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
    {
        internal UpdateCheckCompletedEventArgs(System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
        }
    }
}

namespace ns4
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1038.0")]
    public partial class ActivatePSCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
    {
        internal ActivatePSCompletedEventArgs(System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1038.0")]
    public partial class ActivateUSBCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
    {
        internal ActivateUSBCompletedEventArgs(System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1038.0")]
    public partial class ActivateSFCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
    {
        internal ActivateSFCompletedEventArgs(System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
        }
    }
}
