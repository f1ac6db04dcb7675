/*
 * Draws menu and tool strips in one of two themes, checking Program.theme on every render call.
 * The default theme defers wholly to the professional renderer. The dark theme paints flat fills,
 * a border and check marks from the three fixed colours and a resource image, so a theme change
 * shows on the next repaint.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Pixel_Studio.Renderers {
	public class MenuStripRenderer : ToolStripProfessionalRenderer {
		private Color ControlBackColour = Color.FromArgb(45, 45, 48);
		private Color ControlSelectedBackColour = Color.FromArgb(62, 62, 64);
		private Color ControlForeColour = Color.FromArgb(215, 215, 215);

		protected override void OnRenderMenuItemBackground(ToolStripItemRenderEventArgs e) {
			if (Program.theme == Program.ThemeType.def) {
				base.OnRenderMenuItemBackground(e);
			} else if (Program.theme == Program.ThemeType.dark) {
				// The hovered or open item gets the lighter fill; every other item blends into the
				// strip background.
				Color backColour = e.Item.Selected ? ControlSelectedBackColour : ControlBackColour;
				using (SolidBrush brush = new SolidBrush(backColour)) {
					// The rectangle starts at Point.Empty because item backgrounds are painted in
					// the item's own coordinates.
					e.Graphics.FillRectangle(brush, new Rectangle(Point.Empty, e.Item.Size));
				}
			}
		}

		protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e) {
			if (Program.theme == Program.ThemeType.def) {
				base.OnRenderToolStripBackground(e);
			} else if (Program.theme == Program.ThemeType.dark) {
				using (SolidBrush brush = new SolidBrush(ControlBackColour)) {
					e.Graphics.FillRectangle(brush, e.AffectedBounds);
				}
			}
		}

		protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e) {
			if (Program.theme == Program.ThemeType.def) {
				base.OnRenderToolStripBorder(e);
			} else if (Program.theme == Program.ThemeType.dark) {
				using (Pen pen = new Pen(ControlSelectedBackColour)) {
					e.Graphics.DrawRectangle(pen, e.AffectedBounds);
				}
			}
		}

		protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e) {
			if (Program.theme == Program.ThemeType.dark) {
				// Only the colour is overridden; the base renderer still does the text layout and
				// drawing in both themes.
				e.TextColor = ControlForeColour;
			}
			base.OnRenderItemText(e);
		}

		protected override void OnRenderItemCheck(ToolStripItemImageRenderEventArgs e) {
			if (Program.theme == Program.ThemeType.def) {
				base.OnRenderItemCheck(e);
			} else if (Program.theme == Program.ThemeType.dark) {
				// The dark check mark is a fixed image stretched into the check area.
				e.Graphics.DrawImage(Properties.Resources.renderer_dark_check, e.ImageRectangle);
			}
		}
	}
}
