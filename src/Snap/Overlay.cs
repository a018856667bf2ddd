/*
 * Lets the user drag out a rectangle on a frozen image of one screen. Snip copies the screen into
 * a bitmap and shows it as the background of a borderless, maximized modal form. The mouse
 * handlers track the selection in form coordinates, while OnPaint dims everything outside it.
 * Releasing the mouse accepts the selection and Escape cancels it, after which Snip converts the
 * selection to screen coordinates.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Jalleren.Net.Capture
{
    public class Overlay : Form
    {
        private System.ComponentModel.IContainer components = null;

        public Rectangle Rectangle { get; set; }

        protected Point StartPoint { get; set; }

        public Overlay(Bitmap bitmap)
        {
            InitializeComponent();
            BackgroundImage = bitmap;
        }

        public static Rectangle Snip(System.Windows.Forms.Screen screen)
        {
            if (screen == null)
                throw new ArgumentNullException("screen");

            // The bitmap must outlive the dialog, because the form draws it as its background the
            // whole time it is open.
            using (Bitmap region = new Bitmap(screen.Bounds.Width, screen.Bounds.Height, System.Drawing.Imaging.PixelFormat.Format32bppPArgb))
            {
                using (Graphics graph = Graphics.FromImage(region))
                {
                    graph.CopyFromScreen(screen.Bounds.X, screen.Bounds.Y, 0, 0, region.Size);
                }

                using (Overlay screenShotForm = new Overlay(region))
                {
                    screenShotForm.StartPosition = FormStartPosition.Manual;
                    screenShotForm.Location = screen.Bounds.Location;
                    // Form coordinates start at the screen's top-left corner, so the screen's
                    // location is added back. Example: a selection at (100,50) on a screen at
                    // (1920,0) becomes (2020,50). A cancelled or closed dialog returns an empty
                    // rectangle.
                    if (screenShotForm.ShowDialog() == DialogResult.OK)
                        return new Rectangle(screenShotForm.Rectangle.Location + (Size)screen.Bounds.Location, screenShotForm.Rectangle.Size);
                }

                return new Rectangle();
            }
        }

        public static Rectangle Snip()
        {
            return Snip(System.Windows.Forms.Screen.PrimaryScreen);
        }

        /// <summary>
        /// Four translucent bands cover the areas left of, right of, above and below the selection.
        /// Example: on a 1920x1080 form with selection (100,50,200,100), x=300 and y=150, giving
        /// full-height bands for columns 0 to 100 and 300 to 1920, and bands spanning columns 100
        /// to 300 for rows 0 to 50 and 150 to 1080.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            using (Brush brush = new SolidBrush(Color.FromArgb(120, Color.White)))
            {
                int x = Rectangle.X + Rectangle.Width;
                int y = Rectangle.Y + Rectangle.Height;
                e.Graphics.FillRectangle(brush, new Rectangle(0, 0, Rectangle.X, Height));
                e.Graphics.FillRectangle(brush, new Rectangle(x, 0, Width - x, Height));
                e.Graphics.FillRectangle(brush, new Rectangle(Rectangle.X, 0, x - Rectangle.X, Rectangle.Y));
                e.Graphics.FillRectangle(brush, new Rectangle(Rectangle.X, y, x - Rectangle.X, Height - y));
            }

            using (Pen pen = new Pen(Color.Red, 3))
            {
                e.Graphics.DrawRectangle(pen, Rectangle);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                StartPoint = e.Location;
                Rectangle = new Rectangle(StartPoint, new Size(0, 0));
                Invalidate();
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Taking the min and max keeps the rectangle valid whichever way the drag goes, so
                // Width and Height are never negative.
                int x1 = Math.Min(e.X, StartPoint.X);
                int y1 = Math.Min(e.Y, StartPoint.Y);
                int x2 = Math.Max(e.X, StartPoint.X);
                int y2 = Math.Max(e.Y, StartPoint.Y);
                Rectangle = new Rectangle(x1, y1, x2 - x1, y2 - y1);
                Invalidate();
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            // Releasing any mouse button closes the modal dialog as accepted, with whatever
            // selection is current.
            DialogResult = DialogResult.OK;
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.Escape) 
            {
                DialogResult = DialogResult.Cancel;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // Overlay
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 261);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "Overlay";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.ResumeLayout(false);

        }
    }
}
