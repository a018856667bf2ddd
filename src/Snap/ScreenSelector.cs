/*
 * Shows one shared translucent, borderless window over a chosen display to highlight it. Show
 * moves that window onto the display's bounds without activating it, and Hide closes it. The
 * static instance is rebuilt when it has been disposed and no ScreenSelector is open.
 */
using Jalleren.Net.Utilities;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Jalleren.Net.Capture
{
    public class ScreenSelector : Form
    {
        private static ScreenSelector overlay = new ScreenSelector();

        private static Display currentDisplay = null;

        public static void Show(Display display)
        {
            // This is a reference comparison: showing the same Display object again does nothing,
            // but a different object with the same device name is repositioned.
            if (currentDisplay == display)
                return;

            FormCollection formCollection = Application.OpenForms;

            bool found = false;
            foreach (var form in formCollection)
            {
                if (form.GetType() == typeof(ScreenSelector))
                {
                    found = true;
                    break;
                }
            }

            if (!found && overlay.IsDisposed)
                overlay = new ScreenSelector();
            
            // SetWindowPos with NOACTIVATE and SHOWWINDOW displays the window over the display's
            // bounds without taking focus from the active window.
            NativeMethods.SetWindowPos(overlay.Handle, (IntPtr)Hwnd.NOTOPMOST, 
                display.Bounds.Left, display.Bounds.Top, display.Bounds.Width, display.Bounds.Height, 
                SWP.NOACTIVATE | SWP.SHOWWINDOW | SWP.NOOWNERZORDER);

            currentDisplay = display;
        }

        public static void Hide()
        {
            // Clearing currentDisplay lets the next Show run again, even for the same display.
            overlay.Close();
            currentDisplay = null;
        }

        private System.ComponentModel.IContainer components = null;

        public ScreenSelector()
        {
            InitializeComponent();
        }

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion Dispose

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ScreenSelector
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Desktop;
            this.ClientSize = new System.Drawing.Size(107, 73);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "ScreenSelector";
            this.Opacity = 0.25D;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "ScreenSelector";
            this.TransparencyKey = System.Drawing.SystemColors.Control;
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.ResumeLayout(false);

        }
    }
}
