/*
 * Modal dialog that collects a name and a size for a new image; MainForm reads the three
 * properties only after it closes with OK.
 */
using System;
using System.Windows.Forms;

namespace Pixel_Studio
{
    /// <summary>
    /// Asks for the name, width and height of a new image.
    /// </summary>
    public class NewImageDialog : Form
    {
        private TextBox nameBox = new TextBox();
        private NumericUpDown widthBox = new NumericUpDown();
        private NumericUpDown heightBox = new NumericUpDown();

        /// <summary>
        /// Returned as typed, so it may be empty.
        /// </summary>
        public String ImageName { get { return nameBox.Text; } }
        /// <summary>
        /// Minimum and Maximum keep both values within 1 to 4096.
        /// </summary>
        public int ImageWidth { get { return (int)widthBox.Value; } }
        public int ImageHeight { get { return (int)heightBox.Value; } }

        public NewImageDialog()
        {
            Text = "New Image";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ClientSize = new System.Drawing.Size(230, 135);

            nameBox.Text = "Untitled";
            widthBox.Minimum = heightBox.Minimum = 1;
            widthBox.Maximum = heightBox.Maximum = 4096;
            widthBox.Value = heightBox.Value = 32;

            AddRow("Name", nameBox, 10);
            AddRow("Width", widthBox, 40);
            AddRow("Height", heightBox, 70);

            // Each button's DialogResult closes the modal dialog with that result; AcceptButton
            // and CancelButton bind Enter and Escape to them.
            Button okButton = new Button() { Text = "OK", DialogResult = DialogResult.OK, Left = 60, Top = 100 };
            Button cancelButton = new Button() { Text = "Cancel", DialogResult = DialogResult.Cancel, Left = 145, Top = 100 };
            Controls.Add(okButton);
            Controls.Add(cancelButton);
            AcceptButton = okButton;
            CancelButton = cancelButton;
        }

        private void AddRow(String label, Control box, int top)
        {
            // The label sits 3 pixels lower than its box to line up their text. Boxes span x 65 to
            // 220, inside the 230-wide client area.
            Controls.Add(new Label() { Text = label, Left = 10, Top = top + 3, Width = 50 });
            box.SetBounds(65, top, 155, 20);
            Controls.Add(box);
        }
    }
}
