using System;
using System.Windows.Forms;

namespace DiagToolGui
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.Run(new MainScreen());
        }
    }
}
