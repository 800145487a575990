/*
 * Access token; valid when non-empty, and external only in subclasses.
 */
namespace MIVIRA.Launcher.Wpf.WebServiceObjects
{
    public class Token
    {
        public string AccessToken { get; set; }
        public bool IsValid => !string.IsNullOrEmpty(AccessToken);
        public virtual bool IsExternal => false;
    }
}
