using System;
using System.Collections.Generic;
using Microsoft.WindowsAPICodePack.Dialogs;
using Evritra.TELREVEX.Core.Logging;

namespace Evritra.SimpleTapResources
{
    /// <summary>
    /// Each Show call builds a fresh TaskDialog, so an instance keeps no dialog state between
    /// calls.
    /// </summary>
    public class TaskDialogMsgBox
    {
        public TaskDialogMsgBox()
        {
        }

        /// <summary>
        /// showed messageBox
        /// </summary>
        /// <param name="caption">caption</param>
        /// <param name="bigText">bigText</param>
        /// <param name="smallText">smallText</param>
        /// <param name="checkboxText">checkbox content</param>
        /// <param name="buttons">button type</param>
        /// <param name="icon">icon type</param>
        /// <param name="buttonText">command button content</param>
        /// <param name="buttonInstruction">command button instruction</param>
        /// <param name="owner">owner window</param>
        /// <param name="bCheckboxChecked">just return checkbox checked or not</param>
        [CLSCompliant(false)]
        public TaskDialogResult  Show(string caption, string bigText, string smallText, string checkboxText, TaskDialogStandardButtons buttons,
            TaskDialogStandardIcon icon, string buttonText, string buttonInstruction, IntPtr owner, ref bool bCheckboxChecked)
        {
            try 
	        {	        
                TaskDialogResult ret;

                TaskDialog dialog = new TaskDialog();
                dialog.Caption = caption;
                dialog.InstructionText = bigText;
                dialog.Text = smallText;
                dialog.StandardButtons = buttons;
                dialog.Icon = icon;
                dialog.FooterCheckBoxText = checkboxText;
                dialog.ExpansionMode = TaskDialogExpandedDetailsLocation.ExpandFooter;
                dialog.OwnerWindowHandle = owner;

                TaskDialogCommandLink commandLink = new TaskDialogCommandLink("buttonToggle", buttonText, buttonInstruction);
                commandLink.Click += new EventHandler(commandLink_Click);
                dialog.Controls.Add(commandLink);

                // Blocks until the dialog closes. The footer checkbox is read only after that, and
                // a null state counts as unticked.
                ret = dialog.Show();

                // just return checkbox value
                bCheckboxChecked = dialog.FooterCheckBoxChecked.HasValue ? dialog.FooterCheckBoxChecked.Value : false; ;

                // Removing a new delegate with the same target and method detaches the handler
                // added above.
                commandLink.Click -= new EventHandler(commandLink_Click);
                dialog.Controls.Remove(commandLink);

                return ret;
	        }
	        catch (Exception e)
	        {
                CLog.writeException("unhandled exception", TilesLogInfo.methodName(), e);
                // Any failure is logged and reported as Cancel. If the failure came before the
                // dialog closed, bCheckboxChecked keeps the caller's value.
                return TaskDialogResult.Cancel;
	        }
        }

        /// <summary>
        /// Command button Event response
        /// </summary>
        private void commandLink_Click(object sender, EventArgs e)
        {
            try
            {
                TaskDialogControl ctl = sender as TaskDialogControl;
                if (ctl != null)
                {

                    TaskDialog dialog = ctl.HostingDialog as TaskDialog;
                    if (dialog != null)
                    {
                        // The command link closes the dialog with Ok, so callers get the same
                        // result as from a standard Ok button.
                        dialog.Close(TaskDialogResult.Ok);
                    }
                    else
                    {
                        CLog.writeError("dialog is null", TilesLogInfo.methodName());
                    }
                }
                else
                {
                    CLog.writeError("ctl is null", TilesLogInfo.methodName());
                }
            }
	        catch (Exception ex)
	        {
                CLog.writeException("unhandled exception", TilesLogInfo.methodName(), ex);
	        }
        }
    }
}
