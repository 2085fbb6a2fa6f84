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
