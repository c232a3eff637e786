/*
 * A WPF user control shows a tile's label as read-only text and, when editing is allowed, swaps in
 * a TextBox for in-place editing. The MyMode setter drives the mode changes. Read-only modes go
 * through SwitchToReadOnlyMode, which tears the TextBox down and may commit its text. Edit goes
 * through SwitchToEditMode, which builds the TextBox and captures the mouse. Return or Tab commits
 * an edit, Escape discards it, and a click outside the box commits it; a bubbling LabelChanged
 * event fires only when committed text differs from the text at the start of editing.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Evritra.TELREVEX.Core.Logging;

namespace Evritra.SimpleTap
{
	/// <summary>
	/// Interaction logic for TileLabel.xaml
	/// </summary>
	public partial class TileLabel : UserControl
	{
		/// <summary>
		/// Lets handlers be attached through the routed-event system, so ancestors can listen as
		/// the event bubbles up from this control.
		/// </summary>
		public event RoutedEventHandler LabelChanged
		{
			add
			{
				AddHandler(LabelChangedEvent, value);
			}
			remove
			{
				RemoveHandler(LabelChangedEvent, value);
			}
		}

		private void RaiseLabelChangedEvent()
		{
			RoutedEventArgs newEventArgs = new RoutedEventArgs(TileLabel.LabelChangedEvent);
			this.RaiseEvent(newEventArgs);
		}

		private static readonly RoutedEvent LabelChangedEvent =
				EventManager.RegisterRoutedEvent("LabelChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(TileLabel));

		/// <summary>
		/// Baseline captured when editing starts; on commit, LabelChanged is raised only if the new
		/// text differs from it.
		/// </summary>
		private string MyOriginalLabel;

		/// <summary>
		/// Mode to return to when editing ends by key or by an outside click.
		/// </summary>
		private LabelMode m_MyPreviousMode;

		private LabelMode m_MyMode;

		/// <summary>
		/// Exists only while in Edit mode: created in SwitchToEditMode, removed and set to null in
		/// SwitchToReadOnlyMode.
		/// </summary>
		private TextBox m_EditableTileLabel = null;

		private string m_MyLabel;

		public LabelMode MyMode
		{
			get
			{
				return m_MyMode;
			}
			set
			{
				LabelMode NewMode = value;

				// Leaving Edit this way commits the TextBox text, whereas
				// ReadOnlySingleClickRequiredToEdit discards it and shows the border.
				if ((NewMode == LabelMode.ReadOnlyNoBorder))
				{
					SwitchToReadOnlyMode(NewMode, true);

					RemoveBorder();

				}
				else if (NewMode == LabelMode.ReadOnlySingleClickRequiredToEdit)
				{
					SwitchToReadOnlyMode(NewMode, false);

					DrawBorder();

				}
				else if (NewMode == LabelMode.Edit)
				{
					// Does nothing if AllowEdit is false or the control is already editing.
					SwitchToEditMode();
				}
				else
				{
					CLog.writeError("Invalid mode", TilesLogInfo.methodName(), 0);

				}

			}
		}


		private void RemoveBorder()
		{
			MyBorder.Visibility = Visibility.Hidden;
		}

		private void DrawBorder()
		{
			MyBorder.Visibility = Visibility.Visible;
		}

		public string MyLabel
		{
			get
			{
				// Reads the TextBlock, not m_MyLabel; the setter writes both, and m_MyLabel seeds
				// MyOriginalLabel.
				return ReadOnlyTileLabel.Text;
			}

			set
			{
				ReadOnlyTileLabel.Text = m_MyLabel = value;
			}

		}


		private bool m_bAllowEdit = false;

		public bool AllowEdit
		{
			get
			{
				return m_bAllowEdit;
			}
			set
			{
				m_bAllowEdit = value;

				if (!m_bAllowEdit)
				{
					MouseDoubleClick -= UserControl_MouseDoubleClick;
				}
				else
				{
					// Removing first keeps the handler from being attached twice when AllowEdit is
					// set to true repeatedly.
					MouseDoubleClick -= UserControl_MouseDoubleClick;
					MouseDoubleClick += UserControl_MouseDoubleClick;
				}

			}
		}

		public TileLabel()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Teardown runs only when currently in Edit mode; from any other mode only the mode fields
		/// change.
		/// </summary>
		private void SwitchToReadOnlyMode(LabelMode newMode, bool bSaveText)
		{
			if (MyMode == LabelMode.Edit)
			{
				if (null != m_EditableTileLabel)
				{
					if (bSaveText)
					{
						// Save the new tile label text
						MyLabel = m_EditableTileLabel.Text;

						// Has the tilelabel changed?
						if (MyOriginalLabel != MyLabel)
						{
							RaiseLabelChangedEvent();
						}
					}

					// Clean up the edit mode stuff
					m_EditableTileLabel.ReleaseMouseCapture();
					// Dropping the box and clearing the field lets the next SwitchToEditMode build
					// a fresh one.
					LayoutRoot.Children.Remove(m_EditableTileLabel);
					m_EditableTileLabel = null;

					// Visible mode stuff
					ReadOnlyTileLabel.Visibility = Visibility.Visible;
				}
				else
				{
					CLog.writeError("m_EditableTileLabel is null", TilesLogInfo.methodName(), 0);
				}
			}

			m_MyPreviousMode = m_MyMode;
			m_MyMode = newMode;
		}

		private void SwitchToEditMode()
		{
			if (AllowEdit && MyMode != LabelMode.Edit)
			{
				MyOriginalLabel = m_MyLabel;

				m_EditableTileLabel = new TextBox();
				m_EditableTileLabel.Text = MyLabel;
				m_EditableTileLabel.TextWrapping = TextWrapping.Wrap;
				// Caps input at 24 characters and wraps text beyond 100 units of width.
				m_EditableTileLabel.MaxLength = 24;
				m_EditableTileLabel.MaxWidth = 100;
				LayoutRoot.Children.Add(m_EditableTileLabel);
				// Forces a layout pass so the new TextBox is arranged before it captures the mouse
				// and takes focus.
				this.UpdateLayout();

				m_EditableTileLabel.KeyDown += m_EditableLabel_KeyDown;
				m_EditableTileLabel.PreviewMouseUp += m_EditableTileLabel_PreviewMouseUp;

				// Visible mode stuff
				ReadOnlyTileLabel.Visibility = Visibility.Hidden;
	
			

				// With capture held, clicks outside the box still reach its PreviewMouseUp, which
				// ends editing; the caret is placed after the last character.
				m_EditableTileLabel.CaptureMouse();
				m_EditableTileLabel.Select(m_EditableTileLabel.Text.Length, 0);
				m_EditableTileLabel.Focus();

				m_MyPreviousMode = m_MyMode;
				m_MyMode = LabelMode.Edit;
			}

		}

		private void UserControl_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			if (AllowEdit)
			{
				if (null != e)
				{
					// Goes through the MyMode setter, which calls SwitchToEditMode.
					MyMode = LabelMode.Edit;

					e.Handled = true;
				}
				else
				{
					CLog.writeError("e is null", TilesLogInfo.methodName(), 0);
				}

			}

		}


		private void m_EditableLabel_KeyDown(object sender, KeyEventArgs e)
		{
			if (MyMode == LabelMode.Edit)
			{
				if (null != e)
				{
					// Other keys are left unhandled so the TextBox edits normally.
					if (Key.Return == e.Key || Key.Tab == e.Key)
					{
						SwitchToReadOnlyMode(m_MyPreviousMode, true);

						e.Handled = true;
					}
					else if (Key.Escape == e.Key)
					{
						SwitchToReadOnlyMode(m_MyPreviousMode, false);

						e.Handled = true;

					}

				}
				else
				{
					CLog.writeError("e is null", TilesLogInfo.methodName(), 0);
				}
			}
		}


		private void m_EditableTileLabel_PreviewMouseUp(object sender, MouseButtonEventArgs e)
		{
			if (null != e)
			{
				if (MyMode == LabelMode.Edit)
				{
					// The position is relative to the TextBox, but it is bounded by this control's
					// size; with ActualWidth 120, a click at X 130 counts as outside and commits.
					Point MousePositionRelativeToEditField = e.GetPosition(m_EditableTileLabel);
					e.Handled = true;

					if (MousePositionRelativeToEditField.X < 0
						|| MousePositionRelativeToEditField.X > this.ActualWidth
						|| MousePositionRelativeToEditField.Y < 0
						|| MousePositionRelativeToEditField.Y > this.ActualHeight
						)
					{
						// The click wasn't in the bounds of the text.  Uh, guess we're done editing text.
						SwitchToReadOnlyMode(m_MyPreviousMode, true);

					}
				}
			}
			else
			{
				CLog.writeError("e is null", TilesLogInfo.methodName(), 0);
			}
		}

		private void UserControl_MouseDown(object sender, MouseButtonEventArgs e)
		{
			if (null != e)
			{
				// Stops the mouse-down from bubbling to containing elements.
				e.Handled = true;
			}
			else
			{
				CLog.writeError("e is null", TilesLogInfo.methodName(), 0);
			}
		}

		private void UserControl_MouseUp(object sender, MouseButtonEventArgs e)
		{
			// In any other mode a click closes the active workspace's flyouts instead, when a
			// valid workspace exists.
			if (LabelMode.ReadOnlySingleClickRequiredToEdit == MyMode)
			{
				MyMode = LabelMode.Edit;
			}
			else
			{
				// User clicked on a control with this TileLabel in it.  It will not close itself when clicked on
				if (SimpleTapStatus.ActiveWorkspaceIsValid)
				{
					SimpleTapStatus.ActiveWorkspace.CloseFlyouts();
				}
			}

			if (null != e)
			{
				e.Handled = true;
			}
			else
			{
				CLog.writeError("e is null", TilesLogInfo.methodName(), 0);
			}
		}


	}
}
