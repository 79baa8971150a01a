// Stand-in for the client's map view (its renderer), which is not part of this module: a plain
// Windows Forms control that takes the focus and redraws when asked.
using System.Windows.Forms;

namespace TALDANEX.Map.MapView
{
    public class MapView : Control
    {
        public void GetFocus()
        {
            Focus();
        }

        public void ChangeThreadState()
        {
            Invalidate();
        }
    }
}
