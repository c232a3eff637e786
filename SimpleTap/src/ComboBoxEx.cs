/*
 * Owner-drawn WinForms combo box that shows an optional icon from an ImageList before each item's
 * text. Items are expected to be ComboBoxExItem objects, which pair display text with an image
 * index. The ImageList must be assigned through the write-only property before drawing, and
 * OnDrawItem falls back to plain text when an item or index cannot be used.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Evritra.TELREVEX.Core.Logging;

namespace Evritra.SimpleTap
{
	class ComboBoxEx : ComboBox
	{
		/// <summary>
		/// Set only through ImageList; while it is null, OnDrawItem draws nothing, not even the
		/// background, and logs an error.
		/// </summary>
		private ImageList imageList;

		public ImageList ImageList
		{
			set
			{
				imageList = value;
			}
		}

		public ComboBoxEx()
		{
			// OwnerDrawFixed routes the painting of every item through OnDrawItem, with a fixed
			// item height.
			DrawMode = DrawMode.OwnerDrawFixed;
		}

		protected override void OnDrawItem(DrawItemEventArgs ea)
		{
			if (ea != null)
			{
				ea.DrawBackground();
				ea.DrawFocusRectangle();
				ComboBoxExItem comboBoxExItem = null;

				if (imageList != null)
				{
					Size imageSize = imageList.ImageSize;
					Rectangle boundsSize = ea.Bounds;

					try
					{
						if (Items != null)
						{
							if (ea.Index >= 0 &&
							ea.Index < Items.Count)
							{
								// Any item that is not a ComboBoxExItem throws here, and the catch
								// block then draws that item's ToString text instead.
								comboBoxExItem = (ComboBoxExItem)Items[ea.Index];
							}
							else
							{
								// An index of -1 occurs when the edit area is painted with no item
								// selected; the control's own Text is drawn then.
								ea.Graphics.DrawString(this.Text,
										   ea.Font,
										   new SolidBrush(ea.ForeColor),
												(float)boundsSize.Left,
												(float)boundsSize.Top);
								CLog.writeError("ea.Index out of bounds",
									TilesLogInfo.methodName());
							}
							if (comboBoxExItem != null)
							{
								if (comboBoxExItem.ImageIndex != -1)
								{
									// The icon is drawn at the item's left edge and the text is
									// shifted right by the image width, so with 16-pixel images
									// the text starts at Left + 16.
									imageList.Draw(
											ea.Graphics,
											boundsSize.Left,
											boundsSize.Top,
											comboBoxExItem.ImageIndex);

									ea.Graphics.DrawString(comboBoxExItem.Text,
										ea.Font,
										new SolidBrush(ea.ForeColor),
										(float)(boundsSize.Left + imageSize.Width),
										(float)boundsSize.Top);
								}
								else
								{
									ea.Graphics.DrawString(comboBoxExItem.Text,
										ea.Font,
										new SolidBrush(ea.ForeColor),
										(float)boundsSize.Left,
										(float)boundsSize.Top);
								}
							}
							else
							{
								ea.Graphics.DrawString(
									Items[ea.Index].ToString(),
										ea.Font,
										new SolidBrush(ea.ForeColor),
										(float)boundsSize.Left,
										(float)boundsSize.Top);
								CLog.writeError("item is null",
									TilesLogInfo.methodName());
							}
						}
						else 
						{
							CLog.writeError("Items is null",
								TilesLogInfo.methodName());
						}
					}
					catch
					{
						//just draw the items that are available
						if (ea.Index != -1)
						{
							ea.Graphics.DrawString(Items[ea.Index].ToString(),
												ea.Font,
												new SolidBrush(ea.ForeColor),
												(float)boundsSize.Left,
												(float)boundsSize.Top);
						}
						else
						{
							ea.Graphics.DrawString(this.Text,
												ea.Font,
												new SolidBrush(ea.ForeColor),
												(float)boundsSize.Left,
												(float)boundsSize.Top);
						}
					}

					base.OnDrawItem(ea);
				}
				else
				{
					CLog.writeError("imageList is null",
									TilesLogInfo.methodName());
				}
			}
			else
			{
				CLog.writeError("ea is null",
								TilesLogInfo.methodName());
			}
		}
	}

	class ComboBoxExItem
	{
		private string _text;
		private int _imageIndex;

		public string Text
		{
			get
			{
				return _text;
			}
		}

		public int ImageIndex
		{
			get
			{
				return _imageIndex;
			}
		}

		public ComboBoxExItem(string text, int imageIndex)
		{
			_text = text;
			_imageIndex = imageIndex;
		}

		/// <summary>
		/// Returning the text lets the combo box and the fallback drawing paths show the label.
		/// </summary>
		public override string ToString()
		{
			return (_text);
		}
	}
}
