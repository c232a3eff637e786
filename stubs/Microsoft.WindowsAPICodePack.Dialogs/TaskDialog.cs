// Stand-in for Microsoft.WindowsAPICodePack.Dialogs.TaskDialog and its controls (Windows API Code Pack):
// a WinForms form that shows the caption, instruction, text, icon, command links, footer check box and
// standard buttons, and returns how it was closed.
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    public enum TaskDialogResult
    {
        Ok,
        Cancel,
        CustomButtonClicked
    }

    [Flags]
    public enum TaskDialogStandardButtons
    {
        None = 0,
        Cancel = 8
    }

    public enum TaskDialogStandardIcon
    {
        Information,
        Warning
    }

    public enum TaskDialogExpandedDetailsLocation
    {
        ExpandFooter
    }

    public abstract class TaskDialogControl
    {
        protected TaskDialogControl(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        /// <summary>The dialog showing this control, set when the dialog is shown.</summary>
        public object HostingDialog { get; internal set; }
    }

    public class TaskDialogCommandLink : TaskDialogControl
    {
        public TaskDialogCommandLink(string name, string text, string instruction) : base(name)
        {
            Text = text;
            Instruction = instruction;
        }

        public string Text { get; set; }
        public string Instruction { get; set; }

        public event EventHandler Click;

        internal void RaiseClick()
        {
            EventHandler click = Click;
            if (click != null)
            {
                click(this, EventArgs.Empty);
            }
        }
    }

    public class TaskDialog
    {
        private Form form;
        private TaskDialogResult result = TaskDialogResult.Cancel;
        private bool closed;

        public TaskDialog()
        {
            Controls = new Collection<TaskDialogControl>();
        }

        public string Caption { get; set; }
        public string InstructionText { get; set; }
        public string Text { get; set; }
        public TaskDialogStandardButtons StandardButtons { get; set; }
        public TaskDialogStandardIcon Icon { get; set; }
        public string FooterCheckBoxText { get; set; }
        public bool? FooterCheckBoxChecked { get; set; }
        public TaskDialogExpandedDetailsLocation ExpansionMode { get; set; }
        public IntPtr OwnerWindowHandle { get; set; }
        public Collection<TaskDialogControl> Controls { get; private set; }

        /// <summary>
        /// Shows the dialog modally and returns how it closed: Cancel for the Cancel button or the
        /// window's close box, CustomButtonClicked for a command link whose handler left it open, or
        /// the result given to Close.
        /// </summary>
        public TaskDialogResult Show()
        {
            result = TaskDialogResult.Cancel;
            closed = false;
            using (form = new Form())
            {
                form.Text = Caption ?? string.Empty;
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.MinimizeBox = false;
                form.MaximizeBox = false;
                form.AutoSize = true;
                form.AutoSizeMode = AutoSizeMode.GrowAndShrink;
                form.StartPosition = OwnerWindowHandle != IntPtr.Zero ? FormStartPosition.CenterParent : FormStartPosition.CenterScreen;

                var panel = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true, Padding = new Padding(12), MaximumSize = new Size(480, 0) };
                var icon = new PictureBox { Image = (Icon == TaskDialogStandardIcon.Warning ? SystemIcons.Warning : SystemIcons.Information).ToBitmap(), SizeMode = PictureBoxSizeMode.AutoSize };
                panel.Controls.Add(icon);
                panel.Controls.Add(new Label { Text = InstructionText ?? string.Empty, AutoSize = true, MaximumSize = new Size(450, 0), Font = new Font(SystemFonts.MessageBoxFont.FontFamily, 12f) });
                if (!string.IsNullOrEmpty(Text))
                {
                    panel.Controls.Add(new Label { Text = Text, AutoSize = true, MaximumSize = new Size(450, 0) });
                }

                foreach (TaskDialogControl control in Controls)
                {
                    control.HostingDialog = this;
                    var link = control as TaskDialogCommandLink;
                    if (link != null)
                    {
                        var button = new Button { Text = string.IsNullOrEmpty(link.Instruction) ? link.Text : link.Text + Environment.NewLine + link.Instruction, AutoSize = true, TextAlign = ContentAlignment.MiddleLeft };
                        button.Click += delegate
                        {
                            link.RaiseClick();
                            if (!closed)
                            {
                                Close(TaskDialogResult.CustomButtonClicked);
                            }
                        };
                        panel.Controls.Add(button);
                    }
                }

                CheckBox checkBox = null;
                if (!string.IsNullOrEmpty(FooterCheckBoxText))
                {
                    checkBox = new CheckBox { Text = FooterCheckBoxText, AutoSize = true, Checked = FooterCheckBoxChecked == true };
                    panel.Controls.Add(checkBox);
                }

                if ((StandardButtons & TaskDialogStandardButtons.Cancel) != 0)
                {
                    var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
                    form.CancelButton = cancel;
                    panel.Controls.Add(cancel);
                }

                form.Controls.Add(panel);

                if (OwnerWindowHandle != IntPtr.Zero)
                {
                    form.ShowDialog(new OwnerWindow(OwnerWindowHandle));
                }
                else
                {
                    form.ShowDialog();
                }

                if (checkBox != null)
                {
                    FooterCheckBoxChecked = checkBox.Checked;
                }
            }
            form = null;
            return result;
        }

        /// <summary>Closes the shown dialog; Show returns the given result.</summary>
        public void Close(TaskDialogResult closingResult)
        {
            result = closingResult;
            closed = true;
            if (form != null)
            {
                form.Close();
            }
        }

        private class OwnerWindow : IWin32Window
        {
            public OwnerWindow(IntPtr handle)
            {
                Handle = handle;
            }

            public IntPtr Handle { get; private set; }
        }
    }
}
