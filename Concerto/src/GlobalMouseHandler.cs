/*
 * Watches the application's message loop for left-button presses, raises LMouseDown on each one,
 * and consumes a press when swallowNext is set so its window never sees it.
 */
using System;
using System.Windows.Forms;

namespace Concerto
{
    public class GlobalMouseHandler : IMessageFilter
    {
        private const int WM_LBUTTONDOWN = 0x0201; 

        
        public event EventHandler LMouseDown; 
        public bool swallowNext = false; 
        private bool NCLButtonDown = false;

        public bool PreFilterMessage(ref Message m)
        {
            if (m.Msg == WM_LBUTTONDOWN)
            {
                if (LMouseDown != null)
                {
                    LMouseDown(new object(), new EventArgs());
                }
                if (swallowNext)
                {
                    // Reset first so one setting swallows only a single press.
                    swallowNext = false;
                    return true;
                }

            }
            return false;
        }


    }

}
