using System.Collections.Generic;
using System.Windows.Forms;

namespace DiagToolGui
{
    public partial class ResultsFormButton : ButtonSetControl
    {
        public ResultsFormButton()
        {
            InitializeComponent();
            // The order here is right to left on screen, because MainScreen places the first entry
            // at the right edge.
            OrderedButtonList = new List<Button>();
            OrderedButtonList.Add(CloseBtn);
            OrderedButtonList.Add(OpenBtn);
            OrderedButtonList.Add(BackBtn);
        }
    }
}
