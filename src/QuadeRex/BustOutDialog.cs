/*
 * Dialog whose close handler cancels it through the base Cancel.
 */
using EldaTra;

namespace QuadeRex
{
    public class BustOutDialog : Dialog
    {
        public void CloseBustOutDialog()
        {
            this.Cancel();
        }
    }
}
