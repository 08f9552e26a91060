/*
 * Base form carrying a button strip and a Back event raised through InvokeBack.
 */
using System;
using System.Windows.Forms;

namespace DiagToolGui {
    public class FormWithButtons: Form {
        public ButtonSetControl Btns;
        public event Action Back;
        protected void InvokeBack() {
            this.Back();
		}
	}
}
