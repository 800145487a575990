/*
 * Start and end of an announced maintenance window, as received.
 */
using System;

namespace MIVIRA.Launcher.Wpf.WebServiceObjects
{
    public class MaintenanceContent
    {
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
    }
}
