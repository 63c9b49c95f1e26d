using System.Windows.Forms;
using NetworkProbe;

namespace MyControl
{
    public class MyTCPTest
    {
        private string _destion;

        public string Destion
        {
            get
            {
                return _destion;
            }
            set
            {
                _destion = value;
            }
        }

        /// <summary>
        /// Returns 0 when the host contains characters outside the allowed set.
        /// </summary>
        public float getDestionReturn()
        {
            return ProbeRunner.MeasureHost(_destion);
        }

        public MyTCPTest()
        {
            // Start empty rather than null.
            _destion = "";
        }

    }
}
