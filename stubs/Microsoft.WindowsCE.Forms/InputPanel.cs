// Stand-in for Microsoft.WindowsCE.Forms.InputPanel, the on-screen keyboard of a Windows CE device.
// This machine has no such keyboard: the panel only keeps whether it is shown.
using System.ComponentModel;

namespace Microsoft.WindowsCE.Forms
{
    public class InputPanel : Component
    {
        public InputPanel(IContainer container)
        {
            container.Add(this);
        }

        public bool Enabled { get; set; }
    }
}
