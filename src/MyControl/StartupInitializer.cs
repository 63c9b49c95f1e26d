using System.Windows.Forms;
using Startup;

namespace MyControl
{
    public class StartupInitializer
    {
        public StartupInitializer()
        {
            // Creating an instance runs the same probe as the calendar constructor.
            InliningProbe.Probe();
        }
    }
}
