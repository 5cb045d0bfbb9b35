using System.Windows.Forms;

namespace OCR {

    /* The main window that WinMain runs. */
    internal class FormMainWindow : Form {

        public FormMainWindow() {
            Text = "OCR";
        }
    }
}
