/*
 * Describes a monitor as a serializable snapshot of WinForms Screen data. Static caches for the
 * primary monitor and for all monitors are filled on first access. Equality compares device names
 * only.
 */
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Jalleren.Net.Capture
{
    [Serializable]
    public class Display : IEquatable<Display> 
    {
        public int BitsPerPixel { get; set; }

        public Rectangle Bounds { get; set; }

        public string DeviceName { get; set; }

        public bool IsPrimary { get; set; }

        public Rectangle WorkingArea { get; set; }

        static Display primary = null;

        /// <summary>
        /// Built on first access and kept afterwards, so later changes to the primary screen's
        /// resolution or working area are not reflected.
        /// </summary>
        public static Display Primary
        {
            get
            {
                if (primary == null)
                {
                    var screen = Screen.PrimaryScreen;
                    primary = new Display
                    {
                        BitsPerPixel = screen.BitsPerPixel,
                        Bounds = screen.Bounds,
                        DeviceName = screen.DeviceName,
                        IsPrimary = screen.Primary,
                        WorkingArea = screen.WorkingArea
                    };
                }
                return primary;
            }
        }

        static ObservableCollection<Display> allDisplays = new ObservableCollection<Display>();

        /// <summary>
        /// The shared collection is filled only while it is empty. Every caller gets the same
        /// instance, so anything one caller adds or removes changes it for all of them.
        /// </summary>
        public static ObservableCollection<Display> AllDisplays
        {
            get
            {
                if (allDisplays.Count <= 0)
                {
                    foreach (var screen in Screen.AllScreens)
                        allDisplays.Add(new Display
                        {
                            BitsPerPixel = screen.BitsPerPixel,
                            Bounds = screen.Bounds,
                            DeviceName = screen.DeviceName,
                            IsPrimary = screen.Primary,
                            WorkingArea = screen.WorkingArea
                        });
                }
                return allDisplays;
            }
        }

        /// <summary>
        /// Two snapshots with the same DeviceName count as equal even if their bounds differ. The
        /// == operator still compares references.
        /// </summary>
        public bool Equals(Display other)
        {
            if (other == null)
                return false;
            
            return this.DeviceName.Equals(other.DeviceName); ;
        }


    }
}
