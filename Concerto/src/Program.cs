using System;
using System.Windows.Forms;

namespace Concerto
{
    static class Program
    {
        /// <summary>
        /// The arguments are track folders, the movements in order.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm(args));
        }
    }
}
