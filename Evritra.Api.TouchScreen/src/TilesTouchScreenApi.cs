/*
 * Turns a touch-input setting on or off by writing the TouchGate value under the current user's
 * Wisp\Touch registry key and then broadcasting a settings-change message. UnlockScreen and
 * LockScreen first read the ShowConfirmation flag from the add-on's own key and show a task dialog
 * when it is set. On approval they call SetScreenStatus with true or false. TouchScreenStatus
 * reads the same TouchGate value back, and errors on each path are logged with the calling
 * method's name from TilesLogInfo.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Threading;
using Evritra.SimpleTapResources.TileResources;
using System.Windows.Threading;
using System.Reflection;
using Microsoft.WindowsAPICodePack.Dialogs;

namespace Evritra.Api.TouchScreen
{
    public static class TilesLogInfo
    {
        /// <summary>
        /// StackTrace(1) skips this method's own frame, so frame 0 is the caller and its name is
        /// returned; called from the TouchScreenStatus getter, it yields get_TouchScreenStatus.
        /// </summary>
        public static string methodName()
        {
            System.Diagnostics.StackTrace st = new System.Diagnostics.StackTrace(1);
            System.Diagnostics.StackFrame sf = st.GetFrame(0);
            return sf.GetMethod().Name;
        }
    }

    static public class TouchScreenApi
    {


        /// <summary>
        /// Returns true only when the dialog was skipped or approved and SetScreenStatus(true) was
        /// reached; a cancelled dialog or a caught exception gives false. SetScreenStatus logs its
        /// own failures without throwing, so true does not show that the registry write took
        /// effect.
        /// </summary>
        public static bool UnlockScreen(System.Windows.Window parent)
        {
            bool bReturn = false;
 

            
            try
            {
                bool bShowConfirmation = true;
                // bShowConfirmation starts as true, so the dialog is shown unless this call sets
                // it to false.
                Evritra.SimpleTapResources.RegistryFuncs.getRegistryBool(Microsoft.Win32.Registry.CurrentUser, strTouchScreenKey, strTouchScreenShowConfirmationRegValue, ref bShowConfirmation, true);
                bool bContinue = true;
                if (bShowConfirmation)
                {
                    bool bCheck = false;
                    Evritra.SimpleTapResources.TaskDialogMsgBox msgBox = new Evritra.SimpleTapResources.TaskDialogMsgBox();
                    // With a null parent the dialog gets IntPtr.Zero as its owner. The
                    // don't-show-again checkbox state comes back through bCheck.
                    TaskDialogResult res = msgBox.Show(SimpleTapResources.StringTables.StringTable.evritraSimpletap, SimpleTapResources.StringTables.StringTable.touchScreenEnableConfirmation,
                        SimpleTapResources.StringTables.StringTable.touchScreenEnableText, SimpleTapResources.StringTables.StringTable.touchScreenDontShowAgain,

                        TaskDialogStandardButtons.Cancel, TaskDialogStandardIcon.Information, SimpleTapResources.StringTables.StringTable.touchScreenEnable, "", parent != null ? new System.Windows.Interop.WindowInteropHelper(parent).Handle : IntPtr.Zero, ref bCheck);

                    // The checkbox is saved whichever button was pressed, so ticking it and then
                    // cancelling still turns off future confirmations. Locking and unlocking share
                    // this one ShowConfirmation value, so both stop asking.
                    if (bCheck)
                    {
                     
                        Evritra.SimpleTapResources.RegistryFuncs.setRegistryBool(strTouchScreenKey, strTouchScreenShowConfirmationRegValue, false);
                    }
                    // The custom enable button reports CustomButtonClicked; Cancel or any other
                    // result stops the change.
                    if ((res == TaskDialogResult.Ok) || (res == TaskDialogResult.CustomButtonClicked))
                    {
                    }
                    else
                    {
                        bContinue = false;
                    }

                }
                if (bContinue)
                {
                    SetScreenStatus(true);
                    bReturn = true;
                }
            }
            catch (Exception ex)
            {
                Evritra.TELREVEX.Core.Logging.CLog.writeException("unhandled exception", Evritra.Api.TouchScreen.TilesLogInfo.methodName(), ex);
            }

            return bReturn;
        }



        /// <summary>
        /// Follows the same steps as UnlockScreen, using the disable texts and a warning icon, and
        /// ends in SetScreenStatus(false); it returns true or false under the same conditions.
        /// </summary>
        public static bool LockScreen(System.Windows.Window parent)
        {

            bool bReturn = false;
  
            
            try
            {
                bool bShowConfirmation = true;
                Evritra.SimpleTapResources.RegistryFuncs.getRegistryBool(Microsoft.Win32.Registry.CurrentUser, strTouchScreenKey, strTouchScreenShowConfirmationRegValue, ref bShowConfirmation, true);
                bool bContinue = true;
                if (bShowConfirmation)
                {
                    bool bCheck = false;
                    Evritra.SimpleTapResources.TaskDialogMsgBox msgBox = new Evritra.SimpleTapResources.TaskDialogMsgBox();
                    TaskDialogResult res = msgBox.Show(SimpleTapResources.StringTables.StringTable.evritraSimpletap, SimpleTapResources.StringTables.StringTable.touchScreenDisableConfirmation,
                        SimpleTapResources.StringTables.StringTable.touchScreenDisableText, SimpleTapResources.StringTables.StringTable.touchScreenDontShowAgain,

                        TaskDialogStandardButtons.Cancel, TaskDialogStandardIcon.Warning, SimpleTapResources.StringTables.StringTable.touchScreenDisable, "", parent != null ? new System.Windows.Interop.WindowInteropHelper(parent).Handle : IntPtr.Zero, ref bCheck);

                    if (bCheck)
                    {
                      
                        Evritra.SimpleTapResources.RegistryFuncs.setRegistryBool(strTouchScreenKey, strTouchScreenShowConfirmationRegValue, false);
                    }
                    if ((res == TaskDialogResult.Ok) || (res == TaskDialogResult.CustomButtonClicked))
                    {
                    }
                    else
                    {
                        bContinue = false;
                    }
                }
                if (bContinue)
                {
                    SetScreenStatus(false);
                    bReturn = true;
                }
            }
            catch (Exception ex)
            {
                Evritra.TELREVEX.Core.Logging.CLog.writeException("unhandled exception", Evritra.Api.TouchScreen.TilesLogInfo.methodName(), ex);
            }

            return bReturn;
        }

        public static bool TouchScreenStatus
        {
            get
            {
                bool bReturn = false;

                   
                
                try
                {
                    // bReturn starts as false, so a failed read or an exception reports the status
                    // as false.
                    if (!Evritra.SimpleTapResources.RegistryFuncs.getRegistryBool(Microsoft.Win32.Registry.CurrentUser, LOCK_REG_KEY, LOCK_REG_VALUE, ref bReturn, false))
                    {
                        Evritra.TELREVEX.Core.Logging.CLog.writeError("error getting registry bool", Evritra.Api.TouchScreen.TilesLogInfo.methodName());
                    }
                    
                }
                catch (Exception ex)
                {
                    Evritra.TELREVEX.Core.Logging.CLog.writeException("unhandled exception", Evritra.Api.TouchScreen.TilesLogInfo.methodName(), ex);
                }

                return bReturn;



            }
        }

        public const string LOCK_REG_KEY = @"Software\Microsoft\Wisp\Touch";
        public const string LOCK_REG_VALUE = "TouchGate";
        public const int HWND_BROADCAST = 0xffff;
        public const int WM_SETTINGCHANGE = 0x1A;

        public const string strTouchScreenShowConfirmationRegValue = "ShowConfirmation";
        public const string strTouchScreenKey = @"Software\Evritra\SimpleTap\Add-ons\Evritra\Screen Lock";


       
        /// <summary>
        /// Errors are logged and swallowed, so callers cannot tell whether the write succeeded.
        /// </summary>
        private static void SetScreenStatus(bool bEnable)
        {
            try
            {


                if (!Evritra.SimpleTapResources.RegistryFuncs.setRegistryBool(LOCK_REG_KEY, LOCK_REG_VALUE, bEnable))
                {
                    Evritra.TELREVEX.Core.Logging.CLog.writeError("error setting registry bool", Evritra.Api.TouchScreen.TilesLogInfo.methodName());
                }
                

                // The broadcast is sent even when the registry write failed. SendNotifyMessage
                // does not wait for receiving windows to handle WM_SETTINGCHANGE. Its zero wParam
                // and lParam name no particular setting.
                Evritra.SimpleTapResources.NativeMethods.SendNotifyMessage(new IntPtr(HWND_BROADCAST), WM_SETTINGCHANGE, (UIntPtr)0, (IntPtr)0);
            }
            catch (Exception ex)
            {
               Evritra.TELREVEX.Core.Logging.CLog.writeException("unhandled exception", Evritra.Api.TouchScreen.TilesLogInfo.methodName(), ex);
            }

        }
    }
}
