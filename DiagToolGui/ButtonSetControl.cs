using System.Collections.Generic;
using System.Windows.Forms;
namespace DiagToolGui {
    /// <summary>
    /// Base for the button strips shown under each screen; the subclass fills OrderedButtonList.
    /// </summary>
    public class ButtonSetControl : UserControl {
        //holds the buttons in the order that they appear on the screen, from right to left - each form will fill this list in its appropriate order
        public List<Button> OrderedButtonList;
	}
}
