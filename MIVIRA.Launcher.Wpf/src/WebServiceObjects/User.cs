/*
 * Display name, surname and avatar text of a user.
 */
namespace MIVIRA.Launcher.Wpf.WebServiceObjects
{
    public class User
    {
        public string Name { get; set; }
        public string Surname { get; set; }
        public string Avatar { get; set; }
    }
}
