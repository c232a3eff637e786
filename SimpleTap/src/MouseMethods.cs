/*
 * Reports whether the left mouse button is pressed, reading WPF's Mouse state on the thread that
 * owns the given dispatcher object, and logs an error and returns false when no object is
 * supplied.
 */
using System;
using System.Linq;
using System.Windows.Input;
using System.Windows.Threading;
using Evritra.SimpleTap.NotifyIcon;
using System.Windows;
using System.Windows.Controls;

namespace Evritra.SimpleTap
{
    public static class MouseMethods
    {
        public static bool isMouseButtonDown(DispatcherObject fe)
        {
            bool bRet = false;

            if (null != fe)
            {
                // get the button state from the UI thread
                System.Windows.Input.MouseButtonState mbs
                = System.Windows.Input.MouseButtonState.Released;

                // Mouse.LeftButton has to be read on the owning UI thread, so it is read directly
                // when already there.
                if (fe.Dispatcher.CheckAccess())
                {
                    mbs = System.Windows.Input.Mouse.LeftButton;
                }
                else
                {
                    // Invoke is synchronous, so mbs is assigned before the test below reads it.
                    fe.Dispatcher.Invoke((Action)(() =>
                    {
                        mbs = System.Windows.Input.Mouse.LeftButton;
                    }), null);
                }

                if (MouseButtonState.Pressed == mbs)
                {
                    bRet = true;
                }

            }
            else
            {
                TilesLogInfo.writeError("fe is null",
                TilesLogInfo.methodName());
            }

            return bRet;
        }
    }
}
