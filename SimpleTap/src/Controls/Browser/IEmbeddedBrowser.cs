/*
 * Defines the contract a hosting view uses to show, hide, size and navigate an embedded browser,
 * and to read its mode, loading state and toolbar button states.
 */
using System;
using System.Windows;

namespace Evritra.SimpleTap.Controls.Browser
{
    public interface IEmbeddedBrowser
    {
        BrowserAbilities Abilities { get; }

        void Hide();

        void InitializeComponent();

        /// <summary>
        /// Separate Enabled and Visible flags let a button be shown yet unusable.
        /// </summary>
        bool IsBackButtonEnabled { get; }

        bool IsBackButtonVisible { get; }

        bool IsCloseable { get; }

        bool IsCollapsable { get; }

        bool IsExpandable { get; }

        bool IsForwardButtonEnabled { get; }

        bool IsForwardButtonVisible { get; }

        bool IsLoading { get; }

        bool IsRefreshButtonVisible { get; }

        bool IsToolbarEnabled { get; }

        BrowserModes Mode { get; }

        void NavigateTo(Uri address);

        void ResizeTo(Size size);

        void Show();
    }
}
