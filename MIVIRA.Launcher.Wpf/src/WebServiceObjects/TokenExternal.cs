namespace MIVIRA.Launcher.Wpf.WebServiceObjects
{
    // A token issued by the browser sign-in; Message says why there is none.
    public class TokenExternal : Token
    {
        public string Message { get; set; }
        public override bool IsExternal => true;
    }
}
