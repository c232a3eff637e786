/*
 * Gathers shared enumerations for docking, layout, animation, sorting, toggles and update choices.
 * Several enums give a second name to an existing value, and the first member of each, value zero,
 * is what an unset field holds.
 */
namespace Evritra.SimpleTap
{

    
    public enum Containment
    {
        Inside,
        Outside
    }
    public enum DeleteTileMethod
    {
        /// <summary>
        /// Unknown is zero, so an unset DeleteTileMethod reads as Unknown.
        /// </summary>
        Unknown,
        ToolbarTrashCan,
        TileContextMenu,
        CommandLine
    }
    public enum DirectionType
    {
        Above,
        Below,
        Left,
        Right,
        /// <summary>
        /// None is last, value 4, so default(DirectionType) is Above, not None.
        /// </summary>
        None
    }
    public enum DockAlignment
    {
        TopLeft,
        TopCenter,
        TopRight,
        RightTop,
        RightMiddle,
        RightBottom,
        BottomLeft,
        BottomCenter,
        BottomRight,
        LeftTop,
        LeftMiddle,
        LeftBottom,
        /// <summary>
        /// LeftCenter and RightCenter hold the same values as LeftMiddle (10) and RightMiddle (4),
        /// so they compare equal.
        /// </summary>
        LeftCenter = LeftMiddle,
        RightCenter = RightMiddle
    }
    public enum DockPosition
    {
        DockTop,
        DockRight,
        DockBottom,
        DockLeft,
        /// <summary>
        /// Undocked is value 4; an unset DockPosition is DockTop, not Undocked.
        /// </summary>
        Undocked
    }
    public enum FadeType
    {
        FadeIn,
        FadeOut
    }
    public enum LaunchDlgReason
    {
        TilesFirstRun,
        TilesHelpMenu,
        TilesTabletMode,
        TilesWatermarkContextMenu
    }
    public enum NewWorkspaceLocation
    {
        Left,
        Right
    }
    public enum ScreenOrientation
    {
        Unknown,
        Landscape,
        Portrait
    }
    public enum SideofScreen
    {
        NotOnEdge,
        Left,
        Right,
        /// <summary>
        /// NoEdge and None both equal NotOnEdge, value zero.
        /// </summary>
        NoEdge = NotOnEdge,
        None = NotOnEdge
    }
    public enum SortDirection
    {
        Asc,
        Desc,
        /// <summary>
        /// Asce equals Asc, value zero.
        /// </summary>
        Asce = Asc
    }
    public enum State
    {
        Startup,
        Docked,
        Bouncing,
        Dragging
    }
    public enum SwipeDirection
    {
        /// <summary>
        /// Undetermined is zero, so an unset SwipeDirection reads as Undetermined.
        /// </summary>
        Undetermined,
        UndeterminedLeft,
        UndeterminedRight,
        Left,
        Right
    }
    public enum SwitchPosition
    {
        spLeft,
        spRight
    }
    public enum TaskbarSide
    {
        Left,
        Right,
        Top,
        Bottom
    }
    public enum ThemePageSelectionDirection
    {
        Forward,
        Backward
    }
    public enum TileAnimationMode
    {
        Initializing,
        Showing,
        Hiding
    }
    public enum ToggleState
    {
        tsOn,
        tsOff,
        /// <summary>
        /// On equals tsOn (zero) and tsTurnOff equals tsOff (1), so an unset ToggleState is on.
        /// </summary>
        On = tsOn,
        tsTurnOff = tsOff
    }
    public enum UpdateResult
    {
        remindLater,
        updateNow,
        gotoSettings
    }
    public enum WorkspaceBorderDisplayModes
    {
        AtRest,
        ZoomedOut,
        Dragging
    }
    public enum WorkspaceZoomedState
    {
        ZoomedIn,
        ZoomedOut
    }
    public enum ZoomDirection
    {
        ZoomIn,
        ZoomOut
    }
}
