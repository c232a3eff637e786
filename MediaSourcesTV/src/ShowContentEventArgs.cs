/*
 * Event data carrying one UIElement to show or hide, set by the raiser.
 */
using System;
using System.Windows;

namespace MediaSourcesTV
{
    public class ShowContentEventArgs : EventArgs
    {
        private UIElement _element;

        public UIElement Element
        {
            get { return _element; }
            set { _element = value; }
        }
    }
}
