/*
 * Plain data object holding the two text values KodSkid and Skrot.
 */
namespace MIVIRA.Launcher.Wpf.WebServiceObjects
{
    public class Contractor
    {
        public string KodSkid { get; set; }
        public string Skrot { get; set; }
    }
}
