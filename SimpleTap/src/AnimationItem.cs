namespace Evritra.SimpleTap
{
    using System.Windows;

    /// <summary>
    /// AnimationItem
    /// </summary>
    public struct AnimationItem
    {
        /// <summary>
        /// Delay
        /// </summary>
        public int Delay
        {
            get;
            set;
        }

        /// <summary>
        /// Element
        /// </summary>
        public UIElement Element
        {
            get;
            set;
        }
    }
}
