/*
 * Declares the user32 calls used to inspect windows and wraps them in managed helpers. WinApiExt
 * enumerates windows by passing a GCHandle to a ChildWindows collector as the callback parameter,
 * so that the static callback can add handles to the right list. The handle is freed after
 * enumeration returns. The text helpers first size a StringBuilder from a length query and then
 * fill it, either with GetWindowText or by sending WM_GETTEXT.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Interop;

namespace Colt.Base.Hooking
{
    static class WinApi
    {
        /// <summary>
        /// Callback shape for the enumeration calls; returning false stops the enumeration.
        /// </summary>
        public delegate bool EnumDelegate(IntPtr hWnd, IntPtr param);

        [DllImport("user32.dll", EntryPoint = "EnumChildWindows", CharSet = CharSet.Auto)]
        public static extern Boolean EnumChildWindows(IntPtr windowHandle, EnumDelegate func, IntPtr param);
        [DllImport("user32.dll", EntryPoint = "EnumWindows", CharSet = CharSet.Auto)]
        public static extern Boolean EnumWindows(EnumDelegate func, IntPtr param);

        [DllImport("user32.dll", EntryPoint = "GetParent", CharSet = CharSet.Auto)]
        public static extern IntPtr GetParent(IntPtr windowHandle);

        [DllImport("user32.dll", EntryPoint = "CloseWindow", CharSet = CharSet.Auto)]
        public static extern bool CloseWindow(IntPtr windowHandle);

        [DllImport("user32.dll", EntryPoint = "DestroyWindow", CharSet = CharSet.Auto)]
        public static extern bool DestroyWindow(IntPtr windowHandle);

        /// <summary>
        /// The A entry point with Ansi marshaling, so the title is converted from the system code
        /// page.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetWindowTextA", CharSet = CharSet.Ansi)]
        public static extern int GetWindowText(IntPtr handle, StringBuilder builder, int count);

        [DllImport("user32.dll", EntryPoint = "GetWindowTextLengthA", CharSet = CharSet.Ansi)]
        public static extern int GetWindowTextLength(IntPtr handle);

        [DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Auto)]
        public static extern IntPtr SendMessage(IntPtr handle, uint msg, IntPtr wParam, [Out] StringBuilder builder);

        public const int WM_SYSCOMMAND = 0x0112;
        public const int SC_CLOSE = 0xF060;

        public const uint WM_GETTEXT = 0x000D;
        public const uint WM_GETTEXTLENGTH = 0x000E;

        public const int CB_GETDROPPEDSTATE = 0x0157;

        [DllImport("user32.dll", EntryPoint = "GetClassName", CharSet = CharSet.Auto)]
        public static extern int GetClassName(IntPtr handle, [Out] StringBuilder sb, int capacity);

        [DllImport("user32.dll")]
        public static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll", SetLastError = true)]
        public static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint lpdwProcessId);

        /// <summary>
        /// Returns only the process id; the thread id that the native call returns is discarded.
        /// </summary>
        public static uint GetWindowThreadProcessId(IntPtr hWnd)
        {
            uint processId;
            GetWindowThreadProcessId(hWnd, out processId);
            return processId;
        }

        public static uint GetForegroundWindowProcessId()
        {
            return GetWindowThreadProcessId(GetForegroundWindow());
        }
    }

    static class WinApiExt
    {
        class ChildWindows
        {
            /// <summary>
            /// State for one enumeration: the parent to match, whether to keep every descendant,
            /// and the handles collected.
            /// </summary>
            public readonly IntPtr ParentHandle;
            public readonly bool FullTree;
            public readonly List<IntPtr> Children = new List<IntPtr>();

            public ChildWindows(IntPtr parentHandle, bool fullTree = false)
            {
                ParentHandle = parentHandle;
                FullTree = fullTree;
            }
        }

        /// <summary>
        /// A zero parent makes EnumChildWindows go through top-level windows, and only those for
        /// which GetParent returns zero are kept.
        /// </summary>
        public static IList<IntPtr> GetWindows()
        {
            return GetChildWindows(IntPtr.Zero, false);
        }

        public static IList<IntPtr> GetChildWindows(IntPtr parent, bool fullTree = false)
        {
            var result = new ChildWindows(parent, fullTree);
            // The GCHandle lets the managed collector travel through the native IntPtr parameter;
            // the finally block frees it even if enumeration throws.
            var resultHandle = GCHandle.Alloc(result);
            try
            {
                // EnumChildWindows makes all its callbacks before it returns, so the list is
                // complete when it is returned.
                WinApi.EnumChildWindows(parent, EnumChildWindowsFunc, (IntPtr)resultHandle);
                return result.Children;
            }
            finally
            {
                resultHandle.Free();
            }
        }

        static bool EnumChildWindowsFunc(IntPtr handle, IntPtr param)
        {
            var result = ((GCHandle)param).Target as ChildWindows;
            if (result != null)
            {
                // EnumChildWindows visits grandchildren too, so without FullTree only windows
                // whose direct parent is ParentHandle are kept.
                if (result.FullTree || WinApi.GetParent(handle) == result.ParentHandle)
                {
                    result.Children.Add(handle);
                }
                return true;
            }
            // Stops the enumeration when the parameter does not lead to a collector.
            return false;
        }

        public static string GetWindowText(IntPtr handle)
        {
            var length = WinApi.GetWindowTextLength(handle);
            // Adding 1 leaves room for the terminating null counted in the buffer size; an empty
            // title gives a length of 0 and returns an empty string.
            var builder = new StringBuilder(length + 1);
            WinApi.GetWindowText(handle, builder, length + 1);
            return builder.ToString();
        }

        public static int GetTextBoxTextLength(IntPtr handle)
        {
            // The length comes back as the message result, so no buffer is passed.
            return (int)WinApi.SendMessage(handle, WinApi.WM_GETTEXTLENGTH, IntPtr.Zero, null);
        }

        public static string GetTextBoxText(IntPtr handle)
        {
            var length = GetTextBoxTextLength(handle);
            // A length of zero or less returns null, unlike GetWindowText, which returns an empty
            // string.
            if (length <= 0)
            {
                return null;
            }
            var builder = new StringBuilder(length + 1);
            // wParam carries the buffer capacity, so the control can copy the whole text plus its
            // terminator.
            WinApi.SendMessage(handle, WinApi.WM_GETTEXT, (IntPtr)builder.Capacity, builder);
            return builder.ToString();
        }

        public static string GetClassName(IntPtr handle)
        {
            // GetClassName returns the number of characters copied, and setting Length to it trims
            // the rest of the buffer; a failed call returns 0, which gives an empty string.
            var sb = new StringBuilder(256);
            var length = WinApi.GetClassName(handle, sb, sb.Capacity);
            sb.Length = length;
            return sb.ToString();
        }
    }
}
