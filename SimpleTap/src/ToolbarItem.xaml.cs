/*
 * A WPF toolbar button that shows an enabled or disabled icon, an "active" or hover background,
 * and an optional badge over its Contents panel. The Enabled setter picks the foreground icon.
 * Active, hover and mouse enter/leave all write the same background image, and the active image
 * takes priority: hover only draws when the item is enabled and not active, and hover removal
 * leaves an active background in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Drawing;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

using Evritra.SimpleTap.UserControls;
using Evritra.SimpleTapResources;
using System.Windows.Media.Imaging;


namespace Evritra.SimpleTap
{
    public partial class ToolbarItem : UserControl, IBadger
    {
        public BitmapSource m_iconEnabled { get; private set; }
        public BitmapSource m_iconDisabled { get; private set; }

        private bool m_bEnabled = false;
        private bool m_bActive = false;
        private bool m_bHovering = false;
        private Badge _badge;

        /// <summary>
        /// Static, so these are loaded once when the type is first used and shared by every toolbar
        /// item.
        /// </summary>
        private static BitmapSource m_hoverBackground = ImageUtilities.loadBitmap(ImageResources.toolbar_action_hover);
        private static BitmapSource m_activeBackground = ImageUtilities.loadBitmap(ImageResources.toolbar_action_active);

        public bool Enabled
        {
            get { return m_bEnabled; }
            set
            {
                m_bEnabled = value;
                UpdateForegroundIcon();
            }
        }

        public bool Active
        {
            get { return m_bActive; }
            set
            {
                m_bActive = value;
                // Turning Active off clears the background outright, even while the pointer is
                // still over the item, until the next hover change.
                imgBackground.Source = m_bActive ? m_activeBackground : null;
            }
        }

        public bool Hovering
        {
            get { return m_bHovering; }
            set
            {
                // Only a real change of state touches the background, so setting the same value
                // twice has no effect.
                if (value != m_bHovering)
                {
                    m_bHovering = value;
                    if (m_bHovering) ShowHoverBackground();
                    else RemoveBackground();
                }
            }
        }

        public ToolbarItem(Bitmap bmpEnabled, Bitmap bmpDisabled)
        {
            InitializeComponent();
            SetIcons(bmpEnabled, bmpDisabled);
            // Set after the icons are loaded so the Enabled setter has an icon to display.
            Enabled = true;
            Active = false;
        }

        public ToolbarItem(BitmapSource bmpSourceEnabled, BitmapSource bmpSourceDisabled)
        {
            InitializeComponent();
            // Assigned directly, with no conversion, before Enabled is set so UpdateForegroundIcon
            // picks them up.
            m_iconEnabled = bmpSourceEnabled;
            m_iconDisabled = bmpSourceDisabled;
            Enabled = true;
            Active = false;
        }

        public void SetIcons(Bitmap bmpEnabled, Bitmap bmpDisabled)
        {
            m_iconEnabled = ImageUtilities.loadBitmap(bmpEnabled);
            m_iconDisabled = ImageUtilities.loadBitmap(bmpDisabled);
            UpdateForegroundIcon();
        }

        /// <summary>
        /// Gets or sets the badge for this toolbar icon.  A badge is a small number used to indicate the number of notices or mail items waiting.
        /// </summary>
        /// <remarks>To remove the badge, call <see cref="RemoveBadge"/>.</remarks>
        public Badge Badge
        {
            get { return _badge; }
            set
            {
                // A null value installs a fresh Badge instead of clearing; use RemoveBadge to
                // clear. Each set replaces any earlier badge in Contents.
                RemoveBadge();
                _badge = value ?? new Badge();
                _badge.Width = _badge.Height = 30;
                _badge.Margin = new Thickness(10);
                _badge.HorizontalAlignment = HorizontalAlignment.Right;
                _badge.VerticalAlignment = VerticalAlignment.Top;
                Contents.Children.Add(_badge);
            }
        }

        /// <summary>
        /// Removes the badge from this toolbar icon.
        /// </summary>
        public void RemoveBadge()
        {
            // The badge is dropped only if it is still a child of Contents. Otherwise the field
            // keeps its reference.
            if (_badge != null && Contents.Children.Contains(_badge))
            {
                Contents.Children.Remove(_badge);
                _badge = null;
            }
        }

        private void UpdateForegroundIcon()
        {
            // A null icon for the chosen state leaves the image empty.
            imgIcon.Source = m_bEnabled ? m_iconEnabled : m_iconDisabled;
        }

        private void ShowHoverBackground()
        {
            // A disabled item gets no hover feedback, and an active item keeps its active
            // background.
            if (!Active && Enabled)
                imgBackground.Source = m_hoverBackground;
        }

        private void RemoveBackground()
        {
            if (!Active)
                imgBackground.Source = null;
        }

        /// <summary>
        /// This and MouseLeave call the background helpers directly, so m_bHovering is not updated
        /// by pointer movement.
        /// </summary>
        private void UserControl_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            ShowHoverBackground();
        }

        private void UserControl_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            RemoveBackground();
        }
    }
}
