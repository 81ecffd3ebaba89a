using System;
using System.Windows;
using System.Windows.Interop;

namespace AddinRibbon
{
    public static class RibbonUtils
    {
        /// <summary>
        /// Places a dialog over the host's window; a maximized host fills the screen, so the screen's centre is its centre
        /// </summary>
        public static void CenterOnOwner(Window Dialog, IntPtr Owner, bool OwnerMaximized)
        {
            new WindowInteropHelper(Dialog).Owner = Owner;
            Dialog.WindowStartupLocation = OwnerMaximized ? WindowStartupLocation.CenterScreen : WindowStartupLocation.CenterOwner;
        }
    }
}
