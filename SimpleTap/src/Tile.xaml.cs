namespace Evritra.SimpleTap
{
	using System;
	using System.Runtime.InteropServices;
	using System.Security.Policy;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;
	using System.Windows.Ink;
	using System.Windows.Input;
	using System.Windows.Media;
	using System.Windows.Media.Animation;
	using Microsoft.Win32;
	using Evritra.SimpleTapResources;
	using Evritra.SimpleTap.AddonInfo;
	using Evritra.SimpleTap.UserControls;
	using Evritra.TELREVEX.Core.Logging;

	/// <summary>
	/// This class is the base class for our tiles.  This class is abstract.  Each tile must derive 
	/// from this class.  All tiles contain a background image, an icon y and a label.
	/// </summary>
	public abstract partial class Tile : UserControl, IDisposable, IBadger
	{
		#region Constants
		/// <summary>
		/// The time that we will spend fading in the image
		/// </summary>
		private const int m_iFadeInTimeMs = 500;

		/// <summary>
		/// The time allotted to fade the tile
		/// </summary>
		private const int m_iAnimationTimeToFadeTile = 1000;

		/// <summary>
		/// This is used to indicate a fully opaque tile
		/// </summary>
		private const double m_dFadeFullOpacity	= 1.0;

		/// <summary>
		/// This is used to indicate a half faded out tile
		/// </summary>
		private const double m_dFadeHalfOpacity	= 0.5;

		/// <summary>
		/// This determines the amount of time that must pass before we move the tile again.  
		/// </summary>
		public const double m_dTimeAllowedBetweenMoves = 0.1;
		#endregion Constants

		#region VariablesAndProperties
		// Flag: Has Dispose already been called?
		/// <summary>
		/// This flag indicates whether or not the dispose method has already been called
		/// </summary>
		private bool m_disposed;

		/// <summary>
		/// This flag determines whether or not the tile may be removed
		/// </summary>
		private bool m_bIsTileRemovable = true;

		/// <summary>
		/// This flag determines whether or not the tile fades in once it is loaded
		/// </summary>
		private bool m_bFadeInWhenComplete;

		/// <summary>
		/// The ticks of the last move of the tile
		/// </summary>
		private long m_lLastTicks;

		/// <summary>
		/// The last points the tile was moved to, used to calculate the bounce momentum
		/// </summary>
		private Point?[] m_LastPoints = new Point?[3];

		/// <summary>
		/// Held only by the velocity overload of bounce; the history-based overload does not take
		/// it.
		/// </summary>
		private readonly object SyncBounce = new object();

		#region imgIcon 
		/// <summary>
		/// InitializeTileUI leaves this null for Dynamic tiles. RefreshIcon and setToggleImage
		/// replace or reload it.
		/// </summary>
		private Image m_imgIcon;
		/// <summary>
		/// This is the icon to be displayed on the tile.
		/// </summary>
		public Image imgIcon 
		{
			get
			{
				return m_imgIcon;
			}
			set
			{
				m_imgIcon = value;
			}
		}
		#endregion imgIcon

		#region MyTileArray
		/// <summary>
		/// This is the array of tiles that this tile belongs to.
		/// </summary>
		private System.Collections.ArrayList MyTileArray;
		#endregion MyTileArray

		#region CurrentPoint
		/// <summary>
		/// Point holds two doubles, so the lock keeps a reader from seeing X and Y from different
		/// writes.
		/// </summary>
		private readonly object SyncCurrentPoint = new object();
		private Point m_currentPointAsync;
		/// <summary>
		/// This is the current x and y position of this tile.
		/// </summary>
		public Point CurrentPoint
		{
			get
			{
				Point p = new Point();
				lock(SyncCurrentPoint)
				{
					p = m_currentPointAsync;
				}
				return p;
			}
			set
			{
				lock(SyncCurrentPoint)
				{
					// Stored to three decimals, so 12.34567 reads back as 12.346 and the getter
					// may not return exactly what was set.
					value.X = Math.Round(value.X, 3);
					value.Y = Math.Round(value.Y, 3);
					m_currentPointAsync = value;
				}
			}
		}
		#endregion CurrentPoint
    
		#region LeftMostTile
		/// <summary>
		/// This is the tile this the current x position less than or equal to the current tile's x, in the same
		/// group as the current tile.  It will be the left-most tile in a group.
		/// </summary>
		private Tile m_LeftMostTile;

		/// <summary>
		/// This is the left most tile in the group of tiles
		/// </summary>
		public Tile LeftMostTile
		{
			get
			{
				return m_LeftMostTile;
			}

		}
		#endregion LeftMostTile
    
		#region TopMostTile
		/// <summary>
		/// This is the tile this the current y position less than or equal to the current tile's y, in the same
		/// group as the current tile.  It will be the top-most tile in a group.
		/// </summary>
		private Tile m_TopMostTile;

		/// <summary>
		/// This is the top most tile in the group of tiles
		/// </summary>
		public Tile TopMostTile
		{
			get
			{
				return m_TopMostTile;
			}

		}
		#endregion TopMostTile

		#region RightMostTile
		/// <summary>
		/// This is the tile this the current right-most edge is greater than or equal to any other tiles
		/// right-most edge.  It will be the right most tile in a group.
		/// </summary>
		private Tile m_RightMostTile;
		#endregion RightMostTile

		#region BottomMostTile
		/// <summary>
		/// This is the tile this the current bottom-most edge is greater than or equal to any other tiles
		/// bottom-most edge.  It will be the bottom most tile in a group.
		/// </summary>
		private Tile m_BottomMostTile;
		#endregion BottomMostTile

		#region Clicks
		/// <summary>
		/// This is a reference to how many times the tile has been clicked on
		/// </summary>
		public int Clicks { get; set; }
		#endregion Clicks

		#region IsApplicable
		/// <summary>
		/// Starts false. The getter can only clear it, never set it, so IsApplicable reads true
		/// only after the setter assigned true.
		/// </summary>
		private bool m_bIsApplicable;
        
		/// <summary>
		/// This flag determines whether a tile is applicable or not.  If not, then we skip the tile.
		/// </summary>
		public bool IsApplicable
		{
			get
			{
				try
				{
					if ( null != TileInfo )
					{
						if ( ( TileType.Product == TileInfo.Type ) &&
							( SpecialLauncherTile.CustomTile == TileInfo.SpecialLauncherType ) )
						{
							if ( !String.IsNullOrEmpty( TileInfo.Assembly ) )
							{
								// Checked on every read. Once the assembly file is gone, the flag
								// stays false until the setter runs again.
								if ( !System.IO.File.Exists( TileInfo.Assembly ) )
								{
									m_bIsApplicable = false;
								}
							}
							else
							{
								CLog.writeError( "this.TileInfo.Assembly is null or empty", TilesLogInfo.methodName() );
							}
						}
					}
					else
					{
						CLog.writeError( "this.TileInfo is null", TilesLogInfo.methodName() );
					}
				}
				catch ( Exception ex )
				{
					CLog.writeException( "unhandled exception", TilesLogInfo.methodName(), ex );
				}
				return m_bIsApplicable;
			}
			set
			{
				m_bIsApplicable = value;
			}
		}
		#endregion IsApplicable

		#region TextLabelVisibility
		/// <summary>
		/// This property gets or sets the visibility of the tile's text label
		/// </summary>
		public Visibility TextLabelVisibility
		{
			get
			{
				return textLabel.Visibility ;
			}
			set
			{
				textLabel.Visibility = value;
			}
		}
		#endregion TextLabelVisibility

		#region TileSize
		/// <summary>
		/// This property gets the height of the tile's grid
		/// </summary>
		public double TileHeight
		{
			get
			{
				// ActualHeight and ActualWidth are 0 until the grid has been laid out.
				return gridTile.ActualHeight;
			}
		}

		/// <summary>
		/// This property gets the width of the tile's grid
		/// </summary>
		public double TileWidth
		{
			get
			{
				return gridTile.ActualWidth;
			}
		}
		#endregion TileSize

		#region StatusRectangleVisibility
		/// <summary>
		/// This property gets or sets the visibility of the status rectangle (slider tiles only)
		/// </summary>
		public Visibility StatusRectangleVisibility
		{
			get
			{
				return rectangleStatus.Visibility;
			}
			set
			{
				// Ignored for any tile that is not a slider. TileInfo must be set.
				if ( TileType.Slider == TileInfo.Type )
				{
					rectangleStatus.Visibility = value;
					rectangleStatusFill.Visibility = value;
				}
			}
		}
		#endregion StatusRectangleVisibility

		#region LaunchEllipsesVisibility
		/// <summary>
		/// This property gets or sets the visibility of the launch circles
		/// </summary>
		public Visibility LaunchEllipsesVisibility
		{
			get
			{
				return ellipseLaunch1.Visibility;
			}
			set
			{
				// Only label, image and whiteboard tiles have launch circles; other tiles ignore
				// the value.
				if ( ( TileInfo.SpecialLauncherType == SpecialLauncherTile.Label ) ||
					( TileInfo.SpecialLauncherType == SpecialLauncherTile.Image ) ||
					( TileInfo.SpecialLauncherType == SpecialLauncherTile.Whiteboard ) )
				{
					ellipseLaunch1.Visibility = value;
					ellipseLaunch2.Visibility = value;
				}
			}
		}
		#endregion LaunchEllipsesVisibility

		#region TopGroupBuffer
		/// <summary>
		/// This is the spacing between the top of the group rectangle and the top most tile in the group.
		/// </summary>
		public int TopGroupBuffer { get; set; }
		#endregion TopGroupBuffer
        
		#region RightGroupBuffer
		private int m_RightGroupBuffer;
        
		/// <summary>
		/// This is the spacing between the right-most tile in the group and the right side of the group
		/// rectangle.
		/// </summary>
		public int RightGroupBuffer
		{
			get
			{
				return m_RightGroupBuffer;
			}
			set
			{
				m_RightGroupBuffer = value;
			}
		}
		#endregion RightGroupBuffer
        
		#region LeftGroupBuffer
		/// <summary>
		/// This is the spacing between the left-most tile in a group and the left side of the group rectangle.
		/// </summary>
		public int LeftGroupBuffer { get; set; }
		#endregion LeftGroupBuffer

		#region BottomGroupBuffer
		/// <summary>
		/// This is the spacing between the bottom-most tile in a group and the bottom of the group rectangle
		/// </summary>
		public int BottomGroupBuffer { get; set; }
		#endregion BottomGroupBuffer
 
		#region MovementVariables
		/// <summary>
		/// This flag indicates that we are moving due to an undo/redo operation
		/// </summary>
		public bool IsMovingDueToUndoRedo { get; set; }

		/// <summary>
		/// This flag indicates that we are moving due to an align operation
		/// </summary>
		public bool IsMovingDueToAlign { get; set; }

		/// <summary>
		/// This flag indicates that we are moving due to a group overlapping a tile
		/// </summary>
		public bool IsMovingDueToGroupOverlap { get; set; }
		#endregion MovementVariables

		#region TileBounceThread
		/// <summary>
		/// This is the object that will control the tile's bouncing
		/// </summary>
		public TileBounceThread TileBounceThread { get; set; }
		#endregion TileBounceThread

		#region IGroupInterface
		#region Group
		/// <summary>
		/// This property gets the current index of the tile
		/// </summary>
		public int Group
		{
			get
			{
				// -1 means ungrouped. A missing TileInfo is reported the same way.
				int iGroup = -1;
				try
				{
					if ( null != TileInfo )
					{
						iGroup = TileInfo.JoinedGroup;
					}
					else
					{
						CLog.writeError( "TileInfo is null", TilesLogInfo.methodName() );
					}
				}
				catch ( Exception ex )
				{
					CLog.writeException( "Unhandled exception", TilesLogInfo.methodName(), ex );
				}
				return iGroup;
			}
		}
		#endregion Group

		#region GroupRect
		/// <summary>
		/// This property gets the group rectangle
		/// </summary>
		public Rect? GroupRect
		{
			get
			{
				Rect? rRect = null;
					
				try
				{
					// InitializeTileUI sets all four edge tiles. Before that they are null, the
					// exception is logged and null is returned. The right and bottom edges use
					// ActualWidth/ActualHeight, which are 0 before layout.
					rRect = new Rect( new Point( m_LeftMostTile.CurrentPoint.X, 
						m_TopMostTile.CurrentPoint.Y ), new Point( m_RightMostTile.CurrentPoint.X + m_RightMostTile.ActualWidth,
						m_BottomMostTile.CurrentPoint.Y + m_BottomMostTile.ActualHeight ) );
				}
				catch ( Exception ex )
				{
					CLog.writeException( "Unhandled exception", TilesLogInfo.methodName(), ex );
				}
				return rRect;
			}
		}
		#endregion GroupRect
		#endregion IGroupInterface

		#region GroupAutoMoveDestinationRect
		/// <summary>
		/// This property gets the group rect for the group that this tile is a member of - but translated to it's
		/// destination during an auto move;
		/// </summary>
		public Rect? GroupAutoMoveDestinationRect
		{
			get
			{
				Rect? rRect = null;

				try
				{
					rRect = GroupRect;

					if(rRect.HasValue)
					{
						// Shifts the current group rect by this tile's pending offset. With the
						// group at X 200, this tile at 340 and AutoMoveLocation.X 480, the rect
						// moves to X 340. Width and height stay the same.
						rRect = new Rect(rRect.Value.X + AutoMoveLocation.X - this.CurrentPoint.X,
							rRect.Value.Y + AutoMoveLocation.Y - this.CurrentPoint.Y,
							rRect.Value.Width,
							rRect.Value.Height);
					}
				}
				catch ( Exception ex )
				{
					CLog.writeException( "Unhandled exception", TilesLogInfo.methodName(), ex );
				}

				return rRect;
			}
		}

		/// <summary>
		/// This is the location this tile is auto-moving to (it's not moving with the user); this does NOT apply
		/// the auto-moving tiles WITHIN the group
		/// </summary>
		private readonly object SyncAutoMoveLocation = new object();
		private Point m_AutoMoveLocation;

		/// <summary>
		/// This is the location this tile is auto-moving to (it's not moving with the user); this does NOT apply
		/// the auto-moving tiles WITHIN the group
		/// </summary>
		public Point AutoMoveLocation
		{
			get
			{
				Point p =new Point();
				lock(SyncAutoMoveLocation)
				{
					p = m_AutoMoveLocation;
				}
				return p;
			}
			set
			{
				lock(SyncAutoMoveLocation)
				{
					// Rounded to whole pixels with Math.Round's default to-even rule: 10.5 becomes
					// 10 and 11.5 becomes 12.
					value.X = Math.Round( value.X );
					value.Y = Math.Round( value.Y );
					m_AutoMoveLocation = value;
				}
			}
		}
		#endregion GroupAutoMoveDestinationRect

		#region Index
		/// <summary>
		/// This property allows the user to access this tile's current index in the array of tiles belonging to 
		/// the parent container window
		/// </summary>
		public int Index
		{
			// Found with IndexOf on each read. It costs a scan of the array and shifts when tiles
			// before this one are inserted or removed. Only ArgumentOutOfRangeException is caught;
			// anything else reaches the caller.
			get
			{
				int i = -1;
				try
				{
					if(SimpleTapStatus.SimpleTapDesktopIsValid && SimpleTapStatus.SimpleTapDesktop.WorkspacesIsValid)						
					{
						if(null != this.TileInfo)
						{
							// A workspace of -1 returns -1 without logging. Any other negative
							// workspace means the tile sits on the workspace clipboard.
							if(-1 != this.TileInfo.Workspace)
							{
								System.Collections.ArrayList tileArray;
								if(0 > this.TileInfo.Workspace)
								{
									tileArray = SimpleTapStatus.SimpleTapDesktop.WorkspaceClipboard.m_TileArray;
								}
								else
								{
									tileArray = SimpleTapStatus.SimpleTapDesktop.Workspaces[this.TileInfo.Workspace].m_TileArray;
								}
					
								if ( TilesLogInfo.isArrayValid(ref tileArray) )
								{
									i = tileArray.IndexOf( this );
								}

								if(-1 == i)
								{
									// This means we couldn't find the tile in the array...
									CLog.writeError("iIndex is -1", TilesLogInfo.methodName());
								}
							}
						}
						else
						{
							CLog.writeError( "TileInfo is null", TilesLogInfo.methodName() );
						}
					}
				}
				catch ( ArgumentOutOfRangeException ex )
				{
					CLog.writeException( "ArgumentOutOfRangeException", TilesLogInfo.methodName(), ex );
				}
				return i;
			}
		}
		#endregion Index

		#region TileInfo
		/// <summary>
		/// This object contains data about the tile
		/// </summary>
		private Evritra.SimpleTap.AddonInfo.TileInfo m_TileInfo;

		/// <summary>
		/// This object contains data about the tile
		/// </summary>
		public Evritra.SimpleTap.AddonInfo.TileInfo TileInfo
		{
			get
			{
				return m_TileInfo;
			}
			set
			{
				m_TileInfo = value;
			}
		}
		#endregion TileInfo

		#region CloseContainer
		/// <summary>
		/// This property allows the behaviour object to tell us that it's time to close the container
		/// </summary>
		private bool m_bCloseContainer;

		/// <summary>
		/// This property gets or sets the m_bCloseContainer value
		/// </summary>
		public bool CloseContainer
		{
			get
			{
				return m_bCloseContainer;
			}
			set
			{
				m_bCloseContainer = value;
			}
		}
		#endregion CloseContainer

		/// <summary>
		/// This property returns true if the color of the tile can be changed
		/// </summary>
		public bool CanChangeColor 
		{
			get 
			{
				bool bCanChange = false;
				if ( null != this.TileInfo )
				{
					// Product tiles only, excluding label, image and whiteboard launchers. A
					// clipboard tile qualifies only when the user created it.
					if ( ( ( TileType.Product == TileInfo.Type ) &&
						( SpecialLauncherTile.Label  != TileInfo.SpecialLauncherType ) &&
						( SpecialLauncherTile.Image != TileInfo.SpecialLauncherType ) &&
						( SpecialLauncherTile.Whiteboard != TileInfo.SpecialLauncherType ) &&
						( ( SpecialLauncherTile.WorkspaceClipboard != TileInfo.SpecialLauncherType ) ||
						( TileInfo.IsUserCreatedTile ) ) ) )
					{
						bCanChange = true;
					}
				}
				else
				{
					CLog.writeError( "TileInfo is null", TilesLogInfo.methodName() );
				}
				return bCanChange;
			}
		}

		#region IsTileRemovable 
		/// <summary>
		/// This property returns true if we can remove the tile
		/// </summary>
		public bool IsTileRemovable 
		{
			get 
			{
				bool bIsDefaultToUninstallTile = false;
				if ( null != this.TileInfo )
				{
					// A tile flagged EvritraDefault is never removable through this property,
					// whatever the protected setter stored.
					bIsDefaultToUninstallTile = TileInfo.EvritraDefault;
				}
				else
				{
					CLog.writeError( "TileInfo is null", TilesLogInfo.methodName() );
				}
				return m_bIsTileRemovable &&
					!bIsDefaultToUninstallTile;
			}
            
			protected set
			{
				m_bIsTileRemovable = value;
			}
		}
		#endregion IsTileRemovable

		#region TileAboveMe
		/// <summary>
		/// This is the index of the tile directly above this tile, or -1 if there is none
		/// </summary>
		private int m_iTileAboveMeAsync = -1;
		private readonly object SyncTileAboveMe = new object();

		/// <summary>
		/// Gets or sets the m_iTileAboveMe value
		/// </summary>
		public int TileAboveMe
		{
			get
			{
				int iTile;
				lock (SyncTileAboveMe)
				{
					iTile = m_iTileAboveMeAsync;
				}
				return iTile;
			}
			set
			{
				lock ( SyncTileAboveMe )
				{
					m_iTileAboveMeAsync = value;
				}
			}
		}
		#endregion TileAboveMe

		#region TileBelowMe
		/// <summary>
		/// This is the index of the tile directly below this tile, or -1 if there is none
		/// </summary>
		private int m_iTileBelowMeAsync = -1;
		private readonly object SyncTileBelowMe = new object();

		/// <summary>
		/// Gets or sets the m_iTileBelowMe value
		/// </summary>
		public int TileBelowMe
		{
			get
			{
				int iTile;
				lock (SyncTileBelowMe)
				{
					iTile = m_iTileBelowMeAsync;
				}
				return iTile;
			}
			set
			{
				lock (SyncTileBelowMe)
				{
					m_iTileBelowMeAsync = value;
				}
			}
		}
		#endregion TileBelowMe

		#region TileLeftOfMe
		/// <summary>
		/// This is the index of the tile directly left of this tile, or -1 if there is none
		/// </summary>
		private int m_iTileLeftOfMeAsync = -1;
		private readonly object SyncTileLeftOfMe = new object();

		/// <summary>
		/// Gets or sets the m_iTileLeftOfMe value
		/// </summary>
		public int TileLeftOfMe
		{
			get
			{
				int iTile;
				lock (SyncTileLeftOfMe)
				{
					iTile = m_iTileLeftOfMeAsync;
				}
				return iTile;
			}
			set
			{
				lock (SyncTileLeftOfMe)
				{
					m_iTileLeftOfMeAsync = value;
				}
			}
		}
		#endregion TileLeftOfMe

		#region TileRightOfMe
		/// <summary>
		/// This is the index of the tile directly right of this tile, or -1 if there is none
		/// </summary>
		private int m_iTileRightOfMeAsync = -1;
		private readonly object SyncTileRightOfMe = new object();

		/// <summary>
		/// Gets or sets the m_iTileRightOfMe value
		/// </summary>
		public int TileRightOfMe
		{
			get
			{
				int iTile;
				lock (SyncTileRightOfMe)
				{
					iTile = m_iTileRightOfMeAsync;
				}
				return iTile;
			}
			set
			{
				lock (SyncTileRightOfMe)
				{
					m_iTileRightOfMeAsync = value;
				}
			}
		}
		#endregion TileRightOfMe

		#region IsMovingUp
		/// <summary>
		/// This flag determines whether this tile is moving up
		/// </summary>
		private bool m_bIsMovingUp;
		private readonly object SyncMovingUp = new object();

		/// <summary>
		/// This flag determines whether this tile is moving up
		/// </summary>
		public bool IsMovingUp
		{
			get
			{
				bool b;
				lock(SyncMovingUp)
				{
					b = m_bIsMovingUp;
				}
				return b;
			}
			set
			{
				lock(SyncMovingUp)
				{
					m_bIsMovingUp = value;
				}
			}
		}
		#endregion IsMovingUp

		#region IsMovingDown
		/// <summary>
		/// This flag determines whether this tile is moving down
		/// </summary>
		private bool m_bIsMovingDown;
		private readonly object SyncMovingDown = new object();

		/// <summary>
		/// This flag determines whether this tile is moving down
		/// </summary>
		public bool IsMovingDown 
		{ 
			get
			{
				bool b;
				lock(SyncMovingDown)
				{
					b = m_bIsMovingDown;
				}
				return b;
			}
			set
			{
				lock(SyncMovingDown)
				{
					m_bIsMovingDown = value;
				}
			}
		}
		#endregion IsMovingDown

		#region IsMovingLeft
		/// <summary>
		/// This flag determines whether this tile is moving left
		/// </summary>
		private bool m_bIsMovingLeft;
		private readonly object SyncMovingLeft = new object();

		/// <summary>
		/// This flag determines whether this tile is moving left
		/// </summary>
		public bool IsMovingLeft
		{
			get
			{
				bool b;
				lock(SyncMovingLeft)
				{
					b = m_bIsMovingLeft;
				}
				return b;
			}
			set
			{
				lock(SyncMovingLeft)
				{
					m_bIsMovingLeft = value;
				}
			}
		}
		#endregion IsMovingLeft

		#region IsMovingRight
		/// <summary>
		/// This flag determines whether this tile is moving right
		/// </summary>
		private bool m_bIsMovingRight;
		private readonly object SyncMovingRight = new object();

		/// <summary>
		/// This flag determines whether this tile is moving right
		/// </summary>
		public bool IsMovingRight
		{
			get
			{
				bool b;
				lock(SyncMovingRight)
				{
					b = m_bIsMovingRight;
				}
				return b;
			}
			set
			{
				lock(SyncMovingRight)
				{
					m_bIsMovingRight = value;
				}
			}
		}
		#endregion IsMovingRight

		#region IsAutoMoving
		/// <summary>
		/// This flag determines whether or not a tile is auto moving (joining or undoing)
		/// </summary>
		private bool m_bIsAutoMoving;
		private readonly object SyncAutoMoving = new object();

		/// <summary>
		/// This flag determines whether or not a tile is auto moving (joining or undoing)
		/// </summary>
		public bool IsAutoMoving
		{
			get
			{
				bool b;
				lock (SyncAutoMoving)
				{
					b = m_bIsAutoMoving;
				}
				return b;
			}
			set
			{
				lock (SyncAutoMoving)
				{
					m_bIsAutoMoving = value;
				}
			}
		}
		#endregion IsAutoMoving
		#endregion VariablesAndProperties

		#region TileMovingMe
		/// <summary>
		/// This is the index of the tile moving us out of the way
		/// </summary>
		private int m_iTileMovingMe = -1;
		private readonly object SyncTileMovingMe = new object();

		/// <summary>
		/// Gets or sets the m_iTileMovingMe value
		/// </summary>
		public int TileMovingMe
		{
			get
			{
				int iTile;
				lock (SyncTileMovingMe)
				{
					iTile = m_iTileMovingMe;
				}
				return iTile;
			}
			set
			{
				lock (SyncTileMovingMe)
				{
					m_iTileMovingMe = value;
				}
			}
		}
		#endregion TileMovingMe

		#region GroupMovingMe
		/// <summary>
		/// This is the index of the group moving us out of the way
		/// </summary>
		private int m_iGroupMovingMe = -1;
		private readonly object SyncGroupMovingMe = new object();

		/// <summary>
		/// Gets or sets the m_iGroupMovingMe value
		/// </summary>
		public int GroupMovingMe
		{
			get
			{
				int iGroup;
				lock (SyncGroupMovingMe)
				{
					iGroup = m_iGroupMovingMe;
				}
				return iGroup;
			}
			set
			{
				lock (SyncGroupMovingMe)
				{
					m_iGroupMovingMe = value;
				}
			}
		}
		#endregion GroupMovingMe

		#region ctor
		/// <summary>
		/// Initializes a new tile object
		/// </summary>
		protected Tile( Evritra.SimpleTap.AddonInfo.TileInfo TileInfo, bool FadeInWhenComplete )
		{
			// Only stores the arguments. Named XAML elements stay null until InitializeTileUI
			// calls InitializeComponent.
			this.m_TileInfo = TileInfo;

			this.m_bFadeInWhenComplete = FadeInWhenComplete;
		}
		#endregion ctor

		#region InitializeTile
		/// <summary>
		/// Each derived tile initializes itself here
		/// </summary>
		public abstract bool InitializeTile();
		#endregion InitializeTile

		#region InitializeTileUI
		/// <summary>
		/// Builds the visual tree and fills it from TileInfo. A failing InitializeComponent is
		/// rethrown, because every later step uses the named elements.
		/// </summary>
		public virtual void InitializeTileUI()
		{
			try
			{
				InitializeComponent();
			}
			catch ( Exception ex )
			{
				CLog.writeException( "unhandled exception", TilesLogInfo.methodName(), ex  );
				throw;
			}

			try
			{
                // MyTileArray is set only for a workspace index from 0 up to the workspace count.
                // Otherwise it stays null, and the icon, background and status visuals below are
                // skipped.
                UpdateMyTileArray();

				// In some cases, 'this' will not have an index until it gets added to its tile array.
                textLabel.AllowEdit = AllowLabelEdit();

				// All four edge tiles start as this tile, so GroupRect describes this tile alone
				// until setGroupTiles runs.
				m_TopMostTile = m_LeftMostTile = m_RightMostTile = m_BottomMostTile = this;

				// We want a default spacing of 100 pixels...
				this.BottomGroupBuffer = 100;
				// TopGroupBuffer and LeftGroupBuffer stay 0 here; setGroupTiles later sets
				// LeftGroupBuffer.
				this.RightGroupBuffer = 100;

				// Tile_Loaded is empty. The fade-in on load is wired separately to OnTileLoaded in
				// the XAML.
				this.Loaded += new RoutedEventHandler( this.Tile_Loaded );
			}
			catch ( Exception ex )
			{
				CLog.writeException( "Unhandled exception", TilesLogInfo.methodName(), ex );
			}

			if ( null != m_TileInfo )
			{
				this.textLabel.MyLabel = m_TileInfo.TileLabel;

				if ( null != this.MyTileArray )
				{
					try
					{
						// Dynamic tiles get no icon image here, but their background is still set.
						if ( m_TileInfo.Type != TileType.Dynamic )
						{
							this.m_imgIcon = new Image( );
							this.contentIcon.Content = this.m_imgIcon;
                            
							ImageUtilities.setImage( ref this.m_imgIcon, m_TileInfo.Image );
						}
                        
						ImageUtilities.setImage( ref this.imgBackground, m_TileInfo.BackgroundImage );
					}
					catch ( Exception ex )
					{
						CLog.writeException( "Unhandled exception", TilesLogInfo.methodName(), ex );
					}

					try
					{
						// show the rect and ellipsis...
						if ( m_TileInfo.Type == TileType.Slider )
						{
							// Slider tiles show the status bar, while label, image and whiteboard
							// tiles show the two launch circles. All others keep the XAML default
							// of Collapsed.
							this.rectangleStatus.Visibility = Visibility.Visible;
							this.rectangleStatusFill.Visibility = Visibility.Visible;
						}
						else if ( ( m_TileInfo.SpecialLauncherType == SpecialLauncherTile.Label ) ||
							( m_TileInfo.SpecialLauncherType == SpecialLauncherTile.Image ) ||
							( m_TileInfo.SpecialLauncherType == SpecialLauncherTile.Whiteboard ) )
						{
							this.ellipseLaunch1.Visibility = Visibility.Visible;
							this.ellipseLaunch2.Visibility = Visibility.Visible;
						}
					}
					catch ( Exception ex )
					{
						CLog.writeException( "Unhandled exception", TilesLogInfo.methodName(), ex );
					}
				}
				else
				{
					CLog.writeError( "tile array is null", TilesLogInfo.methodName() );
				}
			}
			else
			{
				CLog.writeError( "tileInfo is null", TilesLogInfo.methodName() );
			}
		}
		#endregion InitializeTileUI

		#region AmIToBeOpened
		/// <summary>
		/// This function takes a string parameter and looks for a match with the tile - this allows the user to
		/// specify a tile to be opened via command-line
		/// </summary>
		public bool AmIToBeOpened( string TileToOpen )
		{
			// Nothing matches until SimpleTapStatus.HasRunOnce is set.
			bool bOpen = false;

			if ( !String.IsNullOrEmpty( TileToOpen ) &&
				( null != m_TileInfo ) )
			{
				// "Company\TileName" matches on both parts. Any other shape, including a path with
				// several backslashes, must equal XmlFileName. All comparisons ignore case.
				string[] strSplit = TileToOpen.Split( '\\' );
				if ( 2 == strSplit.Length ) // tile name and company name passed...
				{
					if ( ( m_TileInfo.Company.Equals( strSplit[ 0 ], StringComparison.OrdinalIgnoreCase ) ) &&
						( m_TileInfo.TileName.Equals( strSplit[ 1 ], StringComparison.OrdinalIgnoreCase ) ) &&
						SimpleTapStatus.HasRunOnce )
					{
						bOpen = true;
					}
				}
				else // just the file name...
				{
					if ( ( m_TileInfo.XmlFileName.Equals( TileToOpen, StringComparison.OrdinalIgnoreCase ) ) &&
						SimpleTapStatus.HasRunOnce )
					{
						bOpen = true;
					}
				}
			}

			return bOpen;
		}
		#endregion AmIToBeOpened

		#region UpdateMyTileArray
		/// <summary>
		/// This function uses the tileInfo's workspace index to update this object's MyTileArray
		/// </summary>
		public bool UpdateMyTileArray()
		{
			// Also returns false, without logging, when the desktop or its workspaces are not
			// valid.
			bool bRetVal = false;
			if ( null != this.TileInfo )
			{
				int iWorkspace = this.TileInfo.Workspace;

                if (SimpleTapStatus.SimpleTapDesktopIsValid && SimpleTapStatus.SimpleTapDesktop.WorkspacesIsValid)
                {
                    var workspaces = SimpleTapStatus.SimpleTapDesktop.Workspaces;

                    // Clipboard tiles (negative workspace) are not resolved here. MyTileArray
                    // keeps its previous value and false is returned.
                    if (iWorkspace >= 0 && iWorkspace < workspaces.Count)
                    {
                        Workspace workspace = workspaces[iWorkspace];

                        if (workspace != null)
                        {
                            this.MyTileArray = workspace.m_TileArray;
                            bRetVal = true;
                        }
                        else
                        {
                            CLog.writeError("workspace is null", TilesLogInfo.methodName());
                        }
                    }
                    else
                    {
                        CLog.writeError("invalid array index: " + iWorkspace, TilesLogInfo.methodName());
                    }
                }
			}
			return bRetVal;
		}
		#endregion UpdateMyTileArray

		#region RefreshIcon
		/// <summary>
		/// This function reloads the given tile image from the TileInfo object, given a refresh
		/// </summary>
		public void RefreshIcon()
		{
			try
			{
				// A fresh Image replaces the old one in contentIcon. Nothing changes when
				// TileInfo.Image is null.
				if ( null != TileInfo.Image )
				{
					this.m_imgIcon = new Image();
					this.contentIcon.Content = this.m_imgIcon;
                    	
					ImageUtilities.setImage(ref this.m_imgIcon, TileInfo.Image);					
				}
			}
			catch( Exception ex )
			{
				CLog.writeException( "Unhandled exception", TilesLogInfo.methodName(), ex );				
			}
		}
		#endregion RefreshIcon

		#region AllowLabelEdit
		/// <summary>
		/// This function determines whether or not we allow editing of the label
		/// </summary>
		public bool AllowLabelEdit()
		{
			bool bAllowedToEdit = false;
			if ( null != TileInfo )
			{
				// Only product tiles outside the SimpleTap directory that are user content,
				// clipboard or custom tiles may be renamed.
				if ( ( TileType.Product == TileInfo.Type ) &&
					( !Startup.IsPathUnderSimpleTapDirectory( TileInfo.XmlFileName ) ) &&
					( ( SpecialLauncherTile.UserContent == TileInfo.SpecialLauncherType ) ||
					( SpecialLauncherTile.WorkspaceClipboard == TileInfo.SpecialLauncherType ) ||
					( SpecialLauncherTile.CustomTile == TileInfo.SpecialLauncherType ) ) )
				{
					bAllowedToEdit = true;
				}
			}
			else
			{
				CLog.writeError( "tileinfo is null", TilesLogInfo.methodName() );
			}
			return bAllowedToEdit;
		}

		#endregion AllowLabelEdit

		#region willIOverlapAnyOtherTile
		/// <summary>
		/// This function can be called to determine whether or not a tile will overlap another tile
		/// </summary>
		public bool willIOverlapAnyOtherTile()
		{
			bool rc = false;
			try
			{            
				// Uses a fixed 100 x 100 footprint at the initial location. addingNewTile is true,
				// so this tile's own index is not excluded.
				Rect newRect = new Rect( this.TileInfo.m_InitLocation.X, this.TileInfo.m_InitLocation.Y, 100, 100 );
				rc = doesRectOverlapAnyTile( newRect, true );
			}
			catch( Exception ex )
			{
				CLog.writeException( "Unhandled exception", TilesLogInfo.methodName(), ex );				
			}

			return rc;
		}
		#endregion willIOverlapAnyOtherTile
        
		#region checkTileForOverlap
		/// <summary>
		/// This function determines whether or not a tile is overlapping another, and if so moves it to a more
		/// suitable location
		/// </summary>
		public void checkTileForOverlap()
		{
			try
			{
				// This tile's rect uses its actual size, while other tiles are tested as 100 x
				// 100.
				Rect myRect = new Rect( this.CurrentPoint.X, this.CurrentPoint.Y, this.ActualWidth, this.ActualHeight );

				// We got an overlap - so restore the very first tile to where it came from... the tile that is 
				// most up on the left-most..
				if ( doesRectOverlapAnyTile( myRect, false ) &&
					( m_LeftMostTile == this ) )
				{
					// Only the left-most tile of a group relocates. moveTile with true then drags
					// the rest of the group by the same offset.
					Point p = findEmptySpaceForTile();

					// Invoke runs the move on the tile's dispatcher and waits for it to finish.
					this.Dispatcher.Invoke(
						new Action( ( ) => { this.moveTile( p, true ); } ), null );
				}                
			}
			catch( Exception ex )
			{
				CLog.writeException( "Unhandled exception", TilesLogInfo.methodName(), ex );				
			}
		}
		#endregion checkTileForOverlap
        
		#region findEmptySpaceForTile
		/// <summary>
		/// This function will find the next available spot in the grid
		/// </summary>
		public Point findEmptySpaceForTile()
		{
			return findEmptySpaceForTile( SimpleTapStatus.ActiveWorkspace );
		}

		/// <summary>
		/// This function will find the next available spot in the grid
		/// </summary>
		public Point findEmptySpaceForTile( Workspace w )
		{
			// Starting point: (1, 1), or the slot right of the last tile on the bottom row. If no
			// free slot is found, this starting point is returned unchanged.
			Point p = new Point( 1, 1 );

			try
			{
				bool bFound = false;

				if ( null != w )
				{
					// Find the bottom right corner tile on the workspace
					Point? bottomRight = FindBottomRightSpotInWorkspace( w );

					if ( bottomRight != null &&
						null != bottomRight )
					{
						p = bottomRight.Value;
					}

					// Slots are 140 px apart, a 100 px tile plus a 40 px gap, and the scan stops
					// 140 px short of the desktop edge. With a height of 1080 and a start Y of 1,
					// rows are tried at 1, 141, ... 841.
					for( int y = (int) p.Y;
						y < (SimpleTapStatus.CalcDesktopHeight() - 140);
						y= y + 140 )
					{
						// Every row restarts at the starting X, not at 0, so columns left of the
						// start are never tried.
						for( int x = (int) p.X; 
							x < ( SimpleTapStatus.CalcDesktopWidth() - 140 ); 
							x = x + 140 )
						{
							// addingNewTile is true, so this tile's own position counts as
							// occupied as well.
							Rect rect = new Rect( x, y, 100, 100 );

							// See if the rect overlaps any other tiles with the exception of the tile we're moving
							if ( !doesRectOverlapAnyTile( rect, true, w ) )
							{
								p.X = x;
								p.Y = y;
								bFound = true;

								if ( bFound )
								{
									break;
								}
							}
						}

						if ( bFound )
						{
							break;
						}
					}
				}
				else
				{
					CLog.writeError( "workspace is null", TilesLogInfo.methodName() );
				}
			}
			catch( Exception ex )
			{
				CLog.writeException( "Unhandled exception", TilesLogInfo.methodName(), ex );				
			}

			return p;
		}
		#endregion findEmptySpaceForTile

		#region drawSliderStatus
		/// <summary>
		/// This function draws the slider status on the tile
		/// </summary>
		public void drawSliderStatus()
		{
			try
			{
				TileSlider ts = this as TileSlider;
				if ( ts != null )
				{
					double f = ts.SliderStatus;
                    
					// The fill grows 0.76 px per status unit: a status of 100 gives 76, and
					// negative values give 0.
					f *= 0.76;

					if ( f < 0.0 )
					{
						f = 0;
					}
					rectangleStatusFill.Width = f;
				}
			}
			catch( Exception ex )
			{
				CLog.writeException( "Unhandled exception", TilesLogInfo.methodName(), ex );				
			}
		}
		#endregion drawSliderStatus

		#region bounce
		/// <summary>
		/// This function gives the tile a little bounce momentum to make the transition smoother.
		/// </summary>
		public bool bounce( ref System.Collections.ArrayList tileArray )
		{
			bool bRetVal = false;
            
			try
			{
				if ( null != tileArray )
				{
					if ( null != m_LastPoints )
					{
						if ( m_LastPoints.Length >= (int)BounceThreadParams.MaxNumberOfParams )
						{
							bool bGroupIsBouncing = false;
							int iBouncingTile = -1;
							// Ticks are 100 ns units, so 500000 is 50 ms. If the last move is
							// older than that, the history is discarded and the throw carries no
							// momentum.
							if ( ( DateTime.Now.Ticks - m_lLastTicks ) > 500000 )
							{
								m_LastPoints[(int)BounceThreadParams.ThirdPoint] = null;
								m_LastPoints[(int)BounceThreadParams.SecondPoint] = null;
								m_LastPoints[(int)BounceThreadParams.FirstPoint] = null;
							}

							double dDivisionFactor = 0;
							double dXDistance = 0.0;
							double dYDistance = 0.0;

							// Velocity is the distance from the oldest recorded point divided by a
							// factor: ThirdPoint / 2, SecondPoint / 1.5, FirstPoint / 1. At left
							// 300 with ThirdPoint at 260, the X velocity is 20.
							if ( null != m_LastPoints[(int)BounceThreadParams.ThirdPoint] )
							{
								dXDistance = ( Canvas.GetLeft( this ) - m_LastPoints[ (int) BounceThreadParams.ThirdPoint ].Value.X ) / 2.0;
								dYDistance = ( Canvas.GetTop( this ) - m_LastPoints[ (int) BounceThreadParams.ThirdPoint ].Value.Y ) / 2.0;
							}
							else if ( null != m_LastPoints[(int)BounceThreadParams.SecondPoint] )
							{
								dXDistance = ( Canvas.GetLeft( this ) - m_LastPoints[ (int) BounceThreadParams.SecondPoint ].Value.X ) / 1.5;
								dYDistance = ( Canvas.GetTop( this ) - m_LastPoints[ (int) BounceThreadParams.SecondPoint ].Value.Y ) / 1.5;
							}
							else if ( null != m_LastPoints[(int)BounceThreadParams.FirstPoint] )
							{
								dXDistance = ( Canvas.GetLeft( this ) - m_LastPoints[ (int) BounceThreadParams.FirstPoint ].Value.X );
								dYDistance = ( Canvas.GetTop( this ) - m_LastPoints[ (int) BounceThreadParams.FirstPoint ].Value.Y );
							}

							// THIS IS A HACK BECAUSE OUR TILE BOUNCING SUCKS...
							// Hue input is constantly bouncing, so if one group is bouncing, they all
							// bounce at the same time.  Obviously the group state will eventually
							// update, so this is in effect, a temporary fix, but a significant fix.
							// So instead of enhancing the tile bouncing ability, we actually bounce the 
							// entire group.
							bool bGroupMemberBouncing = false;
							Tile tileBouncing;
							if ( null != TileInfo )
							{
								if ( isTileInGroupBouncing( TileInfo.JoinedGroup, ref iBouncingTile ) &&
									TilesLogInfo.isArrayIndexValid( ref MyTileArray, iBouncingTile ) )
								{
									tileBouncing = MyTileArray[ iBouncingTile ] as Tile;
                         
									if ( null != tileBouncing  )
									{
										// The momentum goes to the group member that is already
										// bouncing instead of starting a second bounce for this
										// tile.
										tileBouncing.TileBounceThread.XVelocity += dXDistance;
										tileBouncing.TileBounceThread.YVelocity += dYDistance;
										bGroupMemberBouncing = true;
									}
									else
									{
										CLog.writeError( "tile is null", TilesLogInfo.methodName() );
									}
								}
							}
							else
							{
								CLog.writeError( "this.TileInfo is null", TilesLogInfo.methodName() );
							}

							// Auto-moving tiles never bounce. When a group member took the
							// momentum, this tile adds none of its own.
							if ( !IsAutoMoving &&
								!bGroupMemberBouncing )
							{
								// Already bouncing - so don't new a bounce thread... add momentum to the existing one.
								if ( null != this.TileBounceThread &&
									this.TileBounceThread.IsBouncing )
								{
									bGroupIsBouncing = true;
								}

								// Movement of 1 pixel or less on both axes neither starts nor
								// feeds a bounce, and the method returns false.
								if ( ( Math.Abs( dXDistance ) > 1 ) ||
									( Math.Abs( dYDistance ) > 1 ) )
								{
									if ( bGroupIsBouncing )
									{
										this.TileBounceThread.XVelocity += dXDistance;
										this.TileBounceThread.YVelocity += dYDistance;
										bRetVal = true;
									}
									else
									{
										// What this function does is no matter where a tile is moved, it always
										// bounces back to the first valid grid slot
										Size szDesktopSize = new Size( SimpleTapStatus.CalcDesktopWidth(), 
											SimpleTapStatus.CalcDesktopHeight() );
										// Reached only when TileBounceThread is null or not
										// bouncing. The new thread works on the passed array at
										// this tile's current index.
										this.TileBounceThread = new TileBounceThread( ref tileArray, 
											this.Index, 
											dXDistance, 
											dYDistance, 
											szDesktopSize );

										if ( RegistryFuncs.CollectDataMetrics )
										{
											DataCollection.LogTileEvent( TileInfo, "event8" );
										}
										bRetVal = true;
									}
								}
								else
								{
									bRetVal = false;
								}
							}
						}
						else
						{
							CLog.writeError( "m_LastPoints is too short", TilesLogInfo.methodName() );
						}
					}
					else
					{
						CLog.writeError( "m_LastPoints is null", TilesLogInfo.methodName() );
					}
				}
				else
				{
					CLog.writeError( "tileArray is null", TilesLogInfo.methodName() );
				}
			}
			catch( Exception ex )
			{
				CLog.writeException( "Unhandled exception", TilesLogInfo.methodName(), ex );				
			}
            
			return bRetVal;
		}

		/// <summary>
		/// Velocity variant: takes the momentum as given, with no history, no staleness check and
		/// no 1-pixel threshold. It runs under SyncBounce.
		/// </summary>
		public bool bounce( ref System.Collections.ArrayList tileArray, double xVelocity, double yVelocity )
		{
			bool bRetVal = false;
			lock(SyncBounce)
			{
				bool bThisTileIsBouncing = false;
				int iBouncingTile = -1;
				try
				{
					// Already bouncing - so don't new a bounce thread... add momentum to the existing one.
					if ( null != this.TileBounceThread &&
						this.TileBounceThread.IsBouncing )
					{
						bThisTileIsBouncing = true;
					}

					// THIS IS A HACK BECAUSE OUR TILE BOUNCING SUCKS...
					// Hue input is constantly bouncing, so if one group is bouncing, they all
					// bounce at the same time.  Obviously the group state will eventually
					// update, so this is in effect, a temporary fix, but a significant fix.
					// So instead of enhancing the tile bouncing ability, we actually bounce the 
					// entire group.
					bool bGroupMemberBouncing = false;
					Tile tileBouncing;
					if ( null != TileInfo )
					{
						if ( isTileInGroupBouncing( TileInfo.JoinedGroup, ref iBouncingTile ) &&
							TilesLogInfo.isArrayIndexValid( ref MyTileArray, iBouncingTile ) )
						{
							tileBouncing = MyTileArray[ iBouncingTile ] as Tile;
                         
							if ( null != tileBouncing  )
							{
								tileBouncing.TileBounceThread.XVelocity += xVelocity;
								tileBouncing.TileBounceThread.YVelocity += yVelocity;
								bGroupMemberBouncing = true;
							}
							else
							{
								CLog.writeError( "tile is null", TilesLogInfo.methodName() );
							}
						}
					}
					else
					{
						CLog.writeError( "this.TileInfo is null", TilesLogInfo.methodName() );
					}

					if ( !IsAutoMoving &&
						!bGroupMemberBouncing )
					{
						// Already bouncing - so don't new a bounce thread... add momentum to the existing one.
						if ( bThisTileIsBouncing )
						{
							this.TileBounceThread.XVelocity += xVelocity;
							this.TileBounceThread.YVelocity += yVelocity;
							bRetVal = true;
						}
						else
						{
							// What this function does is no matter where a tile is moved, it always
							// bounces back to the first valid grid slot
							Size szDesktopSize = new Size( SimpleTapStatus.CalcDesktopWidth(), 
								SimpleTapStatus.CalcDesktopHeight() );
							this.TileBounceThread = new TileBounceThread( ref tileArray, 
								this.Index, 
								xVelocity, 
								yVelocity, 
								szDesktopSize );
                            
							bRetVal = true;
						}
					}
				}
				catch ( Exception ex )
				{
					CLog.writeException( "Unhandled exception", TilesLogInfo.methodName(), ex );				
				}
			}
			return bRetVal;
		}
		#endregion bounce

		#region isTileInGroupBouncing
		/// <summary>
		/// This function determines whether or not a tile in our group is bouncing
		/// </summary>
		public bool isTileInGroupBouncing( int iGroup, ref int iBouncingTile )
		{
			bool bRetVal = false;
			iBouncingTile = -1;
			try
			{
				// Ungrouped tiles (-1) never share a bounce. The scan includes this tile itself,
				// so a bouncing caller finds its own index.
				if ( -1 != iGroup )
				{
					Tile tileTemp = null;
					if ( TilesLogInfo.isArrayValid( ref MyTileArray ) )
					{
						for ( int i = 0; i < MyTileArray.Count; i++ )
						{
							if ( TilesLogInfo.isArrayIndexValid( ref MyTileArray, i ) )
							{
								tileTemp = MyTileArray[i] as Tile;
                            
								if ( null == tileTemp )
								{
									CLog.writeError( "tile is null", TilesLogInfo.methodName() );
								}
								else if ( ( -1 != tileTemp.TileInfo.JoinedGroup ) &&
									( tileTemp.TileInfo.JoinedGroup == iGroup ) )
								{
									if ( ( null != tileTemp.TileBounceThread ) &&
										( tileTemp.TileBounceThread.IsBouncing ) )
									{
										// Only the first bouncing member in array order is
										// reported.
										iBouncingTile = tileTemp.Index;
										bRetVal = true;
										break;
									}
								}
							}
						}
					}
				}
			}
			catch( Exception ex )
			{
				CLog.writeException( "Unhandled exception", TilesLogInfo.methodName(), ex );				
			}
			return bRetVal;
		}
		#endregion isTileInGroupBouncing
        
		#region isTileInGroupAutoMoving
		/// <summary>
		/// This function determines whether or not a tile in our group is auto-moving
		/// </summary>
		public bool isTileInGroupAutoMoving( ref int iAutoMovingTile )
		{
			bool bRetVal = false;
			iAutoMovingTile = -1;
			try
			{	
				// Group is -1 both when ungrouped and when TileInfo is null, and in either case
				// nothing is searched. Unlike isTileInGroupBouncing, this scan skips this tile
				// itself.
				int iGroup = Group;

				if ( -1 != iGroup )
				{
					Tile tileTemp = null;
					if ( TilesLogInfo.isArrayValid( ref MyTileArray ) )
					{
						for ( int i = 0; i < MyTileArray.Count; i++ )
						{
							if ( TilesLogInfo.isArrayIndexValid( ref MyTileArray, i ) )
							{
								tileTemp = (Tile) MyTileArray[i];
                            
								if ( null == tileTemp )
								{
									CLog.writeError( "tile is null", TilesLogInfo.methodName() );
								}
								else if ( ( tileTemp.Index != Index ) &&
									( -1 != tileTemp.TileInfo.JoinedGroup ) &&
									( tileTemp.TileInfo.JoinedGroup == iGroup ) )
								{
									if ( tileTemp.IsAutoMoving )
									{
										iAutoMovingTile = tileTemp.Index;
										bRetVal = true;
										break;
									}
								}
							}
						}
					}
				}
			}
			catch( Exception ex )
			{
				CLog.writeException( "Unhandled exception", TilesLogInfo.methodName(), ex );				
			}
			return bRetVal;
		}
		#endregion isTileInGroupAutoMoving

		#region updateCurrentPosition
		/// <summary>
		/// This function grabs the left and right info from within canvas and updates the current x and y 
		/// points
		/// </summary>
		public void updateCurrentPosition()
		{
			try
			{
				CurrentPoint = new Point( Canvas.GetLeft( this ), 
					Canvas.GetTop( this ) );
			}
			catch( Exception ex )
			{
				CLog.writeException( "Unhandled exception", TilesLogInfo.methodName(), ex );				
			}
		}
		#endregion updateCurrentPosition

		#region isMemberOfAnyGroup
		/// <summary>
		/// This function returns true if the tile is a member of a group; otherwise, false
		/// </summary>
		public bool isMemberOfAnyGroup()
		{
			bool b = false;
			try
			{
				if ( null != TileInfo )
				{
					if ( -1 != TileInfo.JoinedGroup )
					{
						b = true;
					}
				}
				else
				{
					CLog.writeError( "TileInfo is null", TilesLogInfo.methodName() );
				}
			}
			catch( Exception ex )
			{
				CLog.writeException( "Unhandled exception", TilesLogInfo.methodName(), ex );				
			}
			return b;
		}
		#endregion isMemberOfAnyGroup

		#region isMemberOfGroup
		/// <summary>
		/// This function returns true if the tile is a member of the specified group; otherwise false
		/// </summary>
		public bool isMemberOfGroup( int iGroup )
		{
			bool b = false;
			try
			{
				// -1 never matches, so asking about the ungrouped value always gives false.
				if ( -1 != iGroup )
				{
					if ( null != TileInfo )
					{
						if ( ( -1 != TileInfo.JoinedGroup ) &&
							( iGroup == TileInfo.JoinedGroup ) )
						{
							b = true;
						}
					}
					else
					{
						CLog.writeError( "TileInfo is null", TilesLogInfo.methodName() );
					}
				}
			}
			catch( Exception ex )
			{
				CLog.writeException( "Unhandled exception", TilesLogInfo.methodName(), ex );				
			}
			return b;
		}
		#endregion isMemberOfGroup

		#region resetTileMovementAndDirections
		/// <summary>
		/// This function resets the movement variables
		/// </summary>
		public void resetTileMovementAndDirections()
		{
			try
			{
				IsMovingUp = false;
				IsMovingDown = false;
				IsMovingLeft = false;
				IsMovingRight = false;
				TileAboveMe = -1;
				TileBelowMe = -1;
				TileLeftOfMe = -1;
				TileRightOfMe = -1;
			}
			catch( Exception ex )
			{
				CLog.writeException( "Unhandled exception", TilesLogInfo.methodName(), ex );				
			}
		}
		#endregion resetTileMovementAndDirections

		#region updateMyTileNeighbors
		/// <summary>
		/// This function updates the indexes of the tile directly above me, below me, left of me, and right of me on
		/// the grid
		/// </summary>
		public void updateMyTileNeighbors()
		{
			try
			{
				// Reset the tile proximity indices.
				TileAboveMe = -1;
				TileBelowMe = -1;
				TileLeftOfMe = -1;
				TileRightOfMe = -1;

				// All neighbours were cleared just above, so a call that finds nothing leaves all
				// four at -1.
				int iWidthDiff = 0;
				int iHeightDiff = 0;
				int iLeastAbsoluteXDifference = 0;
				int iLeastAbsoluteYDifference = 0;

				// The overlap area between this tile and each neighbor found
				int iOverlapAbove = 0;
				int iOverlapBelow = 0;
				int iOverlapLeft = 0;
				int iOverlapRight = 0;

				// Find the tile above and below: criteria is as follows:
				// 1) horizontal axis is within the tile horizontally
				// 2) vertical axis is greater than 0, but less than this tile's height.
				if ( TilesLogInfo.isArrayValid( ref MyTileArray ) )
				{
					Tile tileTemp;
					int iIndex = this.Index;
					// Without an index this tile cannot be excluded from the scan, so no
					// neighbours are searched and all four stay -1.
					if ( -1 != iIndex )
					{
						for ( int i = 0; i < MyTileArray.Count; i++ )
						{
							// This tile and members of its own group are skipped, so grouped tiles
							// never count each other as neighbours.
							if ( ( iIndex != i ) &&
								( !this.isTileInMyGroup( i ) ) )
							{
								if ( TilesLogInfo.isArrayIndexValid( ref MyTileArray, i ) )
								{
									tileTemp = (Tile) MyTileArray[i];
                                
									if ( null == tileTemp )
									{
										CLog.writeError( "tileTemp is null", TilesLogInfo.methodName() );
									}
									else
									{
										Point pTileTemp = tileTemp.CurrentPoint;
										Point tileCurrent = this.CurrentPoint;

										// Positions are truncated to int before subtracting. A
										// positive iWidthDiff means the other tile is left of this
										// one; a positive iHeightDiff means it is above.
										iWidthDiff = (int) tileCurrent.X - (int) tileTemp.CurrentPoint.X;
										iHeightDiff = (int) tileCurrent.Y - (int) tileTemp.CurrentPoint.Y;

										iLeastAbsoluteXDifference = Math.Abs( iWidthDiff );
										iLeastAbsoluteYDifference = Math.Abs( iHeightDiff );

										// Overlap area of two equal-sized tiles offset by the
										// integer deltas. With 100 x 100 tiles, dx 20 and dy 70
										// give 80 * 30 = 2400. Math.Abs keeps the value positive
										// when one offset exceeds the tile size.
										int iOverlap = (int) Math.Abs( ( this.ActualWidth - iLeastAbsoluteXDifference ) *
											( this.ActualHeight - iLeastAbsoluteYDifference ) );
										// A vertical delta of 0 passes both the above and the
										// below test. This flag stops the same tile from being
										// recorded on both sides.
										bool bFoundAbove = false;

										// Above me
										if ( ( -1 == this.TileAboveMe ) &&
											( 0 <= iHeightDiff ) &&
											( iHeightDiff <= this.ActualHeight ) &&
											( iLeastAbsoluteXDifference <= this.ActualWidth ) &&
											( iLeastAbsoluteYDifference >= iLeastAbsoluteXDifference ) )
										{
											// The outer test accepts a tile that is 0 to
											// ActualHeight pixels higher, at most ActualWidth
											// pixels sideways, and offset more vertically than
											// horizontally. Only the first such tile in array
											// order is kept. While auto-moving, it is recorded
											// only if this tile is moving up.
											if ( this.IsMovingUp ||
												( !this.IsAutoMoving ) )
											{
												this.TileAboveMe = i;
												iOverlapAbove = iOverlap;
												bFoundAbove = true;
											}
										}

										// Below me
										if ( !bFoundAbove &&
											( -1 == this.TileBelowMe ) &&
											( 0 >= iHeightDiff ) &&
											( iHeightDiff > -this.ActualHeight ) &&
											( iLeastAbsoluteXDifference < this.ActualWidth ) &&
											( iLeastAbsoluteYDifference >= iLeastAbsoluteXDifference ) )
										{
											// Below uses strict bounds on the far side (dy >
											// -ActualHeight, |dx| < ActualWidth). While
											// auto-moving, it is recorded only if this tile is
											// moving down.
											if ( this.IsMovingDown ||
												( !this.IsAutoMoving ) )
											{
												this.TileBelowMe = i;
												iOverlapBelow = iOverlap;
											}
										}

										// Left of me
										if ( ( -1 == this.TileLeftOfMe ) &&
											( 0 <= iWidthDiff ) &&
											( iWidthDiff < this.ActualWidth ) &&
											( iLeastAbsoluteYDifference < this.ActualHeight ) &&
											( iLeastAbsoluteYDifference <= iLeastAbsoluteXDifference ) )
										{
											// Left and right accept offsets that are at least as
											// horizontal as vertical. A tile at an exact diagonal
											// (|dx| == |dy|) can therefore be recorded both
											// vertically and horizontally, and is settled by the
											// overlap comparisons below.
											if ( this.IsMovingLeft ||
												( !this.IsAutoMoving ) )
											{
												this.TileLeftOfMe = i;
												iOverlapLeft = iOverlap;
												// A tile recorded as left skips the right-hand test,
												// because with dx 0 it would pass that test as well.
												continue;
											}
										}

										// Right of me
										if ( ( -1 == this.TileRightOfMe ) &&
											( 0 >= iWidthDiff ) &&
											( iWidthDiff > -this.ActualWidth ) &&
											( iLeastAbsoluteYDifference < this.ActualHeight ) &&
											( iLeastAbsoluteYDifference <= iLeastAbsoluteXDifference ) )
										{
											// While auto-moving, a right-hand neighbour is
											// recorded only if this tile is moving right.
											if ( this.IsMovingRight ||
												( !this.IsAutoMoving ) )
											{
												this.TileRightOfMe = i;
												iOverlapRight = iOverlap;
											}
										}
									}
								}
							}
						}
					}
				}

				// When two neighbors were found, compare their overlap areas and keep only one of them.
				if ( ( -1 != this.TileAboveMe ) &&
					( -1 != this.TileLeftOfMe ) )
				{
					// For adjacent sides, the neighbour with the larger overlap is kept. On a tie,
					// the left or right neighbour wins and the vertical one is cleared. A side
					// cleared here no longer takes part in the later comparisons, so the order of
					// these blocks matters.
					if ( iOverlapAbove > iOverlapLeft )
					{
						this.TileLeftOfMe = -1;
					}
					else
					{
						this.TileAboveMe = -1;
					}
				}

				if ( ( -1 != this.TileAboveMe ) &&
					( -1 != this.TileRightOfMe ) )
				{
					if ( iOverlapAbove > iOverlapRight )
					{
						this.TileRightOfMe = -1;
					}
					else
					{
						this.TileAboveMe = -1;
					}
				}

				if ( ( -1 != this.TileBelowMe ) &&
					( -1 != this.TileRightOfMe ) )
				{
					if ( iOverlapBelow > iOverlapRight )
					{
						this.TileRightOfMe = -1;
					}
					else
					{
						this.TileBelowMe = -1;
					}
				}

				if ( ( -1 != this.TileBelowMe ) &&
					( -1 != this.TileLeftOfMe ) )
				{
					if ( iOverlapBelow > iOverlapLeft )
					{
						this.TileLeftOfMe = -1;
					}
					else
					{
						this.TileBelowMe = -1;
					}
				}

				if ( ( -1 != this.TileLeftOfMe ) &&
					( -1 != this.TileRightOfMe ) )
				{
					if ( iOverlapLeft < iOverlapRight )
					{
						this.TileRightOfMe = -1;
					}
					else
					{
						this.TileLeftOfMe = -1;
					}
				}

				if ( ( -1 != this.TileAboveMe ) &&
					( -1 != this.TileBelowMe ) )
				{
					if ( iOverlapAbove < iOverlapBelow )
					{
						this.TileBelowMe = -1;
					}
					else
					{
						this.TileAboveMe = -1;
					}
				}
			}
			catch( Exception ex )
			{
				CLog.writeException( "Unhandled exception", TilesLogInfo.methodName(), ex );				
			}
		}
		#endregion updateMyTileNeighbors

		#region moveTile
		/// <summary>
		/// This function moves a tile (and all the tiles in its group)
		/// </summary>
		public Point moveTile( Point newLocation, bool bMoveOtherTiles )
		{
			try
			{
				if ( null != m_LastPoints )
				{
					if ( m_LastPoints.Length >= (int)BounceThreadParams.MaxNumberOfParams )
					{
						DateTime now = DateTime.Now;

						// Every so often, we will reset our last points, because otherwise, 
						// one could dismiss the tile slowly outside the container, and it would bounce back, 
						// since it is still saved in the m_LastPointsObject
						if ( ( now.Ticks - m_lLastTicks ) > m_dTimeAllowedBetweenMoves )
						{
							// The newest point goes in FirstPoint and the oldest in ThirdPoint.
							// bounce() measures its velocity from the oldest point present.
							m_LastPoints[ (int) BounceThreadParams.ThirdPoint ] = 
								m_LastPoints[ (int) BounceThreadParams.SecondPoint ];

							m_LastPoints[ (int) BounceThreadParams.SecondPoint ] = 
								m_LastPoints[ (int) BounceThreadParams.FirstPoint ];

							m_LastPoints[ (int) BounceThreadParams.FirstPoint ] = new Point( newLocation.X,
								newLocation.Y );
						}

						// Stamped on every call, whether or not the history shifted. bounce()
						// treats a gap of more than 50 ms since this stamp as a stale history.
						m_lLastTicks =  DateTime.Now.Ticks;

						// Determine the units that it is moving before updating it's location
						double dXDistance = 0;
						double dYDistance = 0;
						// Undo/redo and align place each tile individually, so those moves never
						// drag the rest of the group.
						if ( bMoveOtherTiles )
						{
							// If this tile isn't a member of a group, then there's no reason to move tiles that aren't
							// joined to the selected tile.
							if ( ( !isMemberOfAnyGroup() ) || ( this.IsMovingDueToUndoRedo ) ||
								( this.IsMovingDueToAlign ) )
							{
								bMoveOtherTiles = false;
							}
						}
                        
						// Both distances, and the direction flags set next, are taken from the old
						// CurrentPoint. They must therefore be computed before CurrentPoint is
						// overwritten. Group members are shifted by these same amounts.
						dXDistance = newLocation.X - CurrentPoint.X;
						dYDistance = newLocation.Y - CurrentPoint.Y;

						// We should always update the tile movement direction...
						updateTileMovementDirections( newLocation );
                        
						// Update this tile's location
						CurrentPoint = newLocation;
						// The canvas is set from the stored CurrentPoint, which is rounded to
						// three decimals, so the canvas and the stored position agree exactly.
						Canvas.SetLeft( this, CurrentPoint.X );
						Canvas.SetTop( this, CurrentPoint.Y );

						// If the container window is zoomed, we don't want to actually update our tile neighbors...
						if ( WorkspaceZoomedState.ZoomedIn == SimpleTapStatus.ZoomedState )
						{
							// At any zoom other than NotZoomed, neighbours, group dragging and
							// join lines are skipped, but this tile's own position is still
							// updated.
							updateMyTileNeighbors();

							// Perform movement
							if ( bMoveOtherTiles )
							{
								// WaitOne(0) only polls the exit event. Once the application is
								// exiting, the join rectangle is no longer moved.
								if ( !TouchWatermarkWindow.EventApplicationExit.WaitOne( 0 ) )
								{
									Workspace.moveJoinRectangle( new object[] { Group, dXDistance, dYDistance } );
								}

								if ( TilesLogInfo.isArrayValid( ref MyTileArray ) )
								{
									Tile tileTemp;
									for ( int i = 0; i < MyTileArray.Count; i++ )
									{
										if ( ( i != Index ) &&
											TilesLogInfo.isArrayIndexValid( ref MyTileArray, i ) )
										{
											tileTemp = (Tile) MyTileArray[i];
                                        
											if ( null == tileTemp )
											{
												CLog.writeError( "tile is null", TilesLogInfo.methodName() );
											}
											else if ( isMemberOfAnyGroup() &&
												isMemberOfGroup( tileTemp.TileInfo.JoinedGroup ) )
											{
												Point pTemp = new Point( ( tileTemp.CurrentPoint.X + dXDistance ), 
													( tileTemp.CurrentPoint.Y + dYDistance ) );
                                            
												// Invoke is synchronous, so the captured tileTemp
												// and pTemp are used before the loop moves on.
												// Members are moved with bMoveOtherTiles false, so
												// they do not drag the group a second time.
												tileTemp.Dispatcher.Invoke(
												new Action( ( ) => { tileTemp.moveTile( 
													new Point( pTemp.X, pTemp.Y ), false ); } ), null );
											}
										}
									}
								}
							}

							// Determine whether or not to draw the join line...
							if ( ( this.TileBounceThread == null ) ||
								( !this.TileBounceThread.IsBouncing ) )
							{
								// Join lines are not drawn while this tile is bouncing.
								drawJoinLines();
							}
						}
					}
					else
					{
						CLog.writeError( "m_LastPoints is too small", TilesLogInfo.methodName() );
					}
				}
				else
				{
					CLog.writeError( "m_LastPoints is null", TilesLogInfo.methodName() );
				}
			}
			catch( Exception ex )
			{
				CLog.writeException( "Unhandled exception", TilesLogInfo.methodName(), ex );				
			}

			// Returns the stored, rounded position. This can differ from newLocation in the fourth
			// decimal, and it is the old position when the m_LastPoints checks fail.
			return CurrentPoint;
		}
		#endregion moveTile

		#region FadeOpacity
		/// <summary>
		/// This function faded the opacity from 0 to 50% to 100 
		/// </summary>
		public void FadeOpacity()
		{
			try
			{
				// Pulses the background and icon from full to half opacity and back, one second
				// each way, but only after the initial tile animation has completed.
				if ( SimpleTapStatus.InitialTileAnimationCompleted )
				{
					DoubleAnimation animation = new DoubleAnimation();
					animation.From = m_dFadeFullOpacity;
					animation.To = m_dFadeHalfOpacity;
					animation.Duration = new Duration( TimeSpan.FromMilliseconds( m_iAnimationTimeToFadeTile ) );
					animation.AutoReverse = true;
					
					this.imgBackground.BeginAnimation( UIElement.OpacityProperty, 
						animation);
					this.imgIcon.BeginAnimation( UIElement.OpacityProperty, 
						animation );
				}
			}
			catch( Exception ex )
			{
				CLog.writeException( "Unhandled exception", TilesLogInfo.methodName(), ex );				
			}
		}
		#endregion FadeOpacity

		#region fadeTile

		public void fadeTile( double fromSat, double toSat, double fromAlpha, double toAlpha )
		{
			try
			{			
				ColorChangeEffect c = new ColorChangeEffect();
				if ( c != null )
				{
					// Each call replaces any existing Effect with a new ColorChangeEffect, so both
					// animations start from the given From values and run for m_iFadeInTimeMs.
					this.Effect = c;

					DoubleAnimation daSat = new DoubleAnimation();
					if ( daSat != null )
					{
						daSat.From = fromSat;
						daSat.To = toSat;
						daSat.Duration = new Duration( TimeSpan.FromMilliseconds( m_iFadeInTimeMs ) );
						daSat.AutoReverse = false;

						this.Effect.BeginAnimation( ColorChangeEffect.SaturationProperty, daSat );

						DoubleAnimation daAlpha = new DoubleAnimation();
						if ( daAlpha != null )
						{
							daAlpha.From = fromAlpha;
							daAlpha.To = toAlpha;
							daAlpha.Duration = new Duration( TimeSpan.FromMilliseconds( m_iFadeInTimeMs ) );
							daAlpha.AutoReverse = false;
						
							this.Effect.BeginAnimation( ColorChangeEffect.AlphaProperty, daAlpha );
						}
						else
						{
							CLog.writeError( "daAlpha is null", TilesLogInfo.methodName() );
						}
					}
					else
					{
						CLog.writeError( "daSat is null", TilesLogInfo.methodName() );
					}
				}
				else
				{
					CLog.writeError( "c is null", TilesLogInfo.methodName() );
				}
			}
			catch( Exception ex )
			{
				CLog.writeException( "Unhandled exception", TilesLogInfo.methodName(), ex );				
			}
		}
		#endregion fadeTile

		#region fade
		/// <summary>
		/// This function calls the fadeTile function with specific parameters if the type
		/// is fate in or fade out
		/// </summary>
		public void fade( FadeType ft )
		{
			try
			{            
				if ( FadeType.FadeOut == ft )
				{
					// Fade out ends at alpha 0.1, the value of m_dTimeAllowedBetweenMoves, not at
					// 0, and fade in starts from that same value. Changing that constant changes
					// both fades.
					fadeTile( 1.0, 0.0, 1.0, m_dTimeAllowedBetweenMoves );
				}
				else
				{
					fadeTile( 0.0, 1.0, m_dTimeAllowedBetweenMoves, 1.0 );
				}
			}
			catch( Exception ex )
			{
				CLog.writeException( "Unhandled exception", TilesLogInfo.methodName(), ex );				
			}
		}
		#endregion fade

		#region getTheoreticalGroupRect
		/// <summary>
		/// This function gets the rect that would expand the group's current rectangle to include the tile passed 
		/// to it
		/// </summary>
		public Rect? getTheoreticalGroupRectFromJoinLine( int iTileIndex, DirectionType direction )
		{
			Rect? retVal = null;
			try
			{
				Rect? rOrig = GroupRect;

				if ( !rOrig.HasValue )
				{
					CLog.writeError( "rect is null", TilesLogInfo.methodName() );
				}
				else if ( TilesLogInfo.isArrayIndexValid( ref MyTileArray, iTileIndex ) )
				{
					Tile tileWithLine = (Tile) MyTileArray[ iTileIndex ];
					if ( null == tileWithLine )
					{
						CLog.writeError( "tileWithLine is null", TilesLogInfo.methodName() );
					}
					else
					{
						Point tileWithLineLoc = tileWithLine.CurrentPoint;
						Size size = rOrig.Value.Size;
						
						bool bValid = true;
						Point point = new Point();
						// The group rect keeps its size and is placed 40 px beyond the tile with
						// the line, offset by this tile's own buffers. For Below, a tile at Y 300
						// with height 100 and TopGroupBuffer 0 gives Y 440.
						if ( DirectionType.Above == direction )
						{
							point.X = tileWithLine.CurrentPoint.X + LeftGroupBuffer;
							point.Y = tileWithLine.CurrentPoint.Y - size.Height - 40;
						}
						else if ( DirectionType.Below == direction )
						{
							point.X = tileWithLine.CurrentPoint.X + LeftGroupBuffer;
							point.Y = tileWithLine.CurrentPoint.Y + TopGroupBuffer + tileWithLine.TileHeight +
								40;
						}
						else if ( DirectionType.Left == direction )
						{
							point.X = tileWithLine.CurrentPoint.X - size.Width - 40;
							point.Y = tileWithLine.CurrentPoint.Y + TopGroupBuffer;
						}
						else if ( DirectionType.Right == direction )
						{
							point.X = tileWithLine.CurrentPoint.X + tileWithLine.TileWidth + 40;
							point.Y = tileWithLine.CurrentPoint.Y + TopGroupBuffer;
						}
						else
						{
							CLog.writeError( "invalid direction", TilesLogInfo.methodName() );
							bValid = false;
						}

						if ( bValid )
						{
							retVal = new Rect( point, size );
						}
					}
				}
			}
			catch( Exception ex )
			{
				CLog.writeException( "Unhandled exception", TilesLogInfo.methodName(), ex );				
			}
			return retVal;
		}
		#endregion getTheoreticalGroupRect

		#region doesGroupOverlapAnyTile
		/// <summary>
		/// This function determines whether or not the group of any tile outside this tile's group overlaps
		/// that tile
		/// </summary>
		public bool doesGroupOverlapAnyTile()
		{
			bool rc = false;
			try
			{
				if ( TilesLogInfo.isArrayValid( ref MyTileArray ) )
				{
					Tile tileTemp;
					for ( int i = 0; i < MyTileArray.Count; i++ )
					{
						if ( TilesLogInfo.isArrayIndexValid( ref MyTileArray, i ) )
						{
							tileTemp = (Tile) MyTileArray[i];
							if ( null == tileTemp )
							{
								CLog.writeError( "tile " + i.ToString( 
									System.Globalization.CultureInfo.InvariantCulture ) + " is null", 
									TilesLogInfo.methodName() );
							}
							else if( ( this.Index != tileTemp.Index ) &&
								( !tileTemp.isMemberOfGroup( this.Group ) ) )
							{
								Rect rect = new Rect( new Point( tileTemp.m_LeftMostTile.CurrentPoint.X, 
									tileTemp.m_TopMostTile.CurrentPoint.Y ),
									new Point( tileTemp.m_RightMostTile.CurrentPoint.X + 
									tileTemp.m_RightMostTile.TileWidth,
									tileTemp.m_BottomMostTile.CurrentPoint.Y + tileTemp.m_BottomMostTile.TileHeight ) );

								if ( tileTemp.doesRectOverlapTile( rect ) )
								{
									rc = true;
								}
							}
						}
					}
				}
			}
			catch( Exception ex )
			{
				CLog.writeException( "Unhandled exception", TilesLogInfo.methodName(), ex );				
			}            
			return rc;
		}
		#endregion doesGroupOverlapAnyTile

		#region doesRectOverlapAnyTile

		/// <summary>
		/// This function determines whether or not the rect overlaps any tile in this tile's array
		/// </summary>
		public bool doesRectOverlapAnyTile( Rect rect, bool addingNewTile )
		{
			bool bRetVal = false;
			try
			{
				if ( TilesLogInfo.isArrayValid( ref MyTileArray ) )
				{
					Tile tileTemp;
					for ( int i = 0; i < MyTileArray.Count; i++ )
					{
						tileTemp = MyTileArray[i] as Tile;
						if ( null == tileTemp )
						{
							CLog.writeError( "tile " + i.ToString( 
								System.Globalization.CultureInfo.InvariantCulture ) + " is null", 
								TilesLogInfo.methodName() );
						}
						else
						{
							// With addingNewTile false, this tile is skipped by index. Tiles of
							// this tile's group are always skipped. An ungrouped tile skips no
							// other tile, since isMemberOfGroup(-1) is false.
							if ( addingNewTile || ( Index != tileTemp.Index ) )
							{
								if ( !tileTemp.isMemberOfGroup( this.Group ) )
								{
									// The scan does not stop at the first hit; the result is the
									// same either way.
									if ( tileTemp.doesRectOverlapTile( rect ) )
									{
										bRetVal = true;
									}
								}
							}
						}
					}
				}
			}
			catch( Exception ex )
			{
				CLog.writeException( "Unhandled exception", TilesLogInfo.methodName(), ex );				
			}
			return bRetVal;
		}
		#endregion doesRectOverlapAnyTile

		#region doesRectOverlapAnyTile

		/// <summary>
		/// This function will assure use doesn't overlap any tile on the given workspace
		/// </summary>
		public bool doesRectOverlapAnyTile( Rect rect, bool addingNewTile, Workspace targetWorkspace )
		{
			bool bRetVal = false;
			try
			{
				if ( null != targetWorkspace )
				{
					if ( TilesLogInfo.isArrayValid( ref targetWorkspace.m_TileArray ) )
					{
						Tile tileTemp;
						for ( int i = 0; i < targetWorkspace.m_TileArray.Count; i++ )
						{
							tileTemp = targetWorkspace.m_TileArray[i] as Tile;
							if ( null == tileTemp )
							{
								CLog.writeError( "tile " + i.ToString( 
									System.Globalization.CultureInfo.InvariantCulture ) + " is null", 
									TilesLogInfo.methodName() );
							}
							else
							{
								if ( addingNewTile || ( Index != tileTemp.Index ) )
								{
									if ( !tileTemp.isMemberOfGroup( this.Group ) )
									{
										if ( tileTemp.doesRectOverlapTile( rect ) )
										{
											bRetVal = true;
										}
									}
								}
							}
						}
					}
				}
				else
				{
					CLog.writeError( "rect is null", TilesLogInfo.methodName() );
				}
			}
			catch( Exception ex )
			{
				CLog.writeException( "Unhandled exception", TilesLogInfo.methodName(), ex );				
			}
			return bRetVal;
		}
		#endregion doesRectOverlapAnyTile

		#region doesRectOverlapTile
		/// <summary>
		/// This function determines whether or not the rect passed overlaps the current tile
		/// </summary>
		public bool doesRectOverlapTile( Rect rect )
		{
			bool rc = false;
			try
			{
				// Every tile is treated as 100 x 100 at CurrentPoint, whatever its actual size.
				// IntersectsWith counts touching edges, so a rect starting exactly at X + 100
				// still overlaps. The 40 px gap in the 140 px grid keeps neighbouring slots apart.
				Rect rTile = new Rect( this.CurrentPoint, new Size( 100, 100 ) );

				if ( rect.IntersectsWith( rTile ) )
				{
					rc = true;
				}
			}
			catch( Exception ex )
			{
				CLog.writeException( "Unhandled exception", TilesLogInfo.methodName(), ex );				
			}
			return rc;
		}
		#endregion doesRectOverlapTile

		#region isTileInMyGroup
		/// <summary>
		/// This function returns true if the passed tile is in my group, otherwise false.
		/// </summary>
		public bool isTileInMyGroup( Tile t )
		{
			bool bIsTileInMyGroup = false;

			// t must not be null. Ungrouped tiles (-1) are never in the same group, not even with
			// each other.
			if ( null != t.TileInfo )
			{
				if ( null != this.TileInfo )
				{
					if ( ( -1 != t.TileInfo.JoinedGroup ) &&
						( -1 != this.TileInfo.JoinedGroup ) &&
						( t.TileInfo.JoinedGroup == this.TileInfo.JoinedGroup ) )
					{
						bIsTileInMyGroup = true;
					}
				}
				else
				{
					CLog.writeError( "this.TileInfo is null", TilesLogInfo.methodName() );
				}
			}
			else
			{
				CLog.writeError( "t.TileInfo is null", TilesLogInfo.methodName() );
			}
			return bIsTileInMyGroup;
		}
		#endregion isTileInMyGroup

		#region isTileInMyGroup
		/// <summary>
		/// This function returns true if the passed tile is in my group, otherwise false.
		/// </summary>
		public bool isTileInMyGroup( int iTileIndex )
		{
			bool bRetVal = false;
			try
			{
				if ( TilesLogInfo.isArrayIndexValid( ref MyTileArray, iTileIndex ) )
				{
					Tile tileTemp = (Tile) MyTileArray[iTileIndex];
					if ( null == tileTemp )
					{
						CLog.writeError( "tile is null", TilesLogInfo.methodName() );
					}
					else
					{
						bRetVal = isTileInMyGroup( tileTemp );
					}
				}
			}
			catch( Exception ex )
			{
				CLog.writeException( "Unhandled exception", TilesLogInfo.methodName(), ex );				
			}
			return bRetVal;
		}
		#endregion isTileInMyGroup

		#region setToggleImage
		/// <summary>
		/// This simple function sets the toggle image of the tile, if it applies...
		/// </summary>
		public void setToggleImage()
		{
			try
			{
				// Direct cast: on a tile that is not a TileToggle it throws, and the exception is
				// logged below.
				TileToggle tt = ( TileToggle ) this;
				if ( null == tt )
				{
					CLog.writeError( "tile is null", TilesLogInfo.methodName() );
				}
				else
				{
					if ( null != TileInfo )
					{
						// Off shows the normal images; any other state shows the toggle images.
						if ( ToggleState.tsOff == tt.State )
						{
							ImageUtilities.setImage( ref this.m_imgIcon, TileInfo.Image );
							ImageUtilities.setImage( ref this.imgBackground, TileInfo.BackgroundImage );
						}
						else
						{
							ImageUtilities.setImage( ref this.m_imgIcon, TileInfo.ToggleImage );
							ImageUtilities.setImage( ref this.imgBackground, TileInfo.ToggleBackgroundImage );
						}
					}
					else
					{
						CLog.writeError( "TileInfo is null", TilesLogInfo.methodName() );
					}
				}
			}
			catch( Exception ex )
			{
				CLog.writeException( "Unhandled exception", TilesLogInfo.methodName(), ex );				
			}
		}
		#endregion setToggleImage

		#region savePositionInRegistry
		/// <summary>
		/// This function saves the position to the registry, taking an exact path
		/// </summary>
		public void savePositionInRegistry( string registryString )
		{
			RegistryKey Tilekey = null;
			try
			{
				if ( !String.IsNullOrEmpty(registryString) &&
					( null != TileInfo ) )
				{
					// Deleted tiles are not written, so their key keeps its last saved values or
					// is never created.
					if ( !TileInfo.Deleted )
					{
						// CreateSubKey opens the key under HKEY_CURRENT_USER, creating it if
						// needed, and the values below overwrite any existing ones.
						Tilekey = Registry.CurrentUser.CreateSubKey( registryString );
						// Positions are truncated to whole pixels, so 140.9 is stored as 140.
						Tilekey.SetValue( "PosX", (int)CurrentPoint.X );
						Tilekey.SetValue( "PosY", (int)CurrentPoint.Y );
						Tilekey.SetValue( "Joined", TileInfo.JoinedGroup );
						Tilekey.SetValue( "Workspace", TileInfo.Workspace );
                    
						int i = 0;
						if ( TileInfo.Tablet )
						{
							i = 1;
						}
                    
						// Stored as a DWORD of 1 or 0.
						Tilekey.SetValue( "Tablet", i );
					}
				}
				else
				{
					CLog.writeError( "this.TileInfo is null", TilesLogInfo.methodName() );
				}
			}
			catch( Exception ex )
			{
				CLog.writeException( "Unhandled exception", TilesLogInfo.methodName(), ex );				
			}
			finally
			{
				// Close runs whether or not the writes succeeded; a failure to close is only
				// logged.
				try
				{
					if ( Tilekey != null )
					{
						Tilekey.Close();
					}
				}
				catch( Exception ex )
				{
					CLog.writeException( "Unhandled Exception", TilesLogInfo.methodName(), ex );					
				}
			}
		}
		#endregion savePositionInRegistry

		#region savePosition
		/// <summary>
		/// This function saves the position of the tile to the registry
		/// </summary>
		public void savePosition( string userSaveLocation )
		{
			if ( !String.IsNullOrEmpty( userSaveLocation ) && 
				null != this.TileInfo )
			{
				string keyString;
				// Per-user key: Software\Evritra\SimpleTap\<userSaveLocation>\<TileRegistryKey>.
				// An empty location saves nothing.
				keyString = "Software\\Evritra\\SimpleTap\\" + userSaveLocation + "\\" +
					this.TileInfo.TileRegistryKey;
				savePositionInRegistry( keyString );
			}
		}

		/// <summary>
		/// This function saves the tile position in the registry
		/// </summary>
		public void savePosition()
		{
			RegistryKey Tilekey = null;
			try
			{
				if ( null != TileInfo )
				{
					if ( !TileInfo.Deleted )
					{
						// Writes to the key without a user segment, the same key the label caption
						// is written to.
						string regkey = "Software\\Evritra\\SimpleTap\\" + TileInfo.TileRegistryKey;

						Tilekey = Registry.CurrentUser.CreateSubKey( regkey );
						Tilekey.SetValue( "PosX", (int)CurrentPoint.X );
						Tilekey.SetValue( "PosY", (int)CurrentPoint.Y );
						Tilekey.SetValue( "Joined", TileInfo.JoinedGroup );
						Tilekey.SetValue( "Workspace", TileInfo.Workspace );
                    
						int i = 0;
						if ( TileInfo.Tablet )
						{
							i = 1;
						}
                    
						Tilekey.SetValue( "Tablet", i );
					}
				}
				else
				{
					CLog.writeError( "this.TileInfo is null", TilesLogInfo.methodName() );
				}
			}
			catch( Exception ex )
			{
				CLog.writeException( "Unhandled exception", TilesLogInfo.methodName(), ex );				
			}
			finally
			{
				try
				{
					if ( Tilekey != null )
					{
						Tilekey.Close();
					}
				}
				catch( Exception ex )
				{
					CLog.writeException( "Unhandled Exception", TilesLogInfo.methodName(), ex );					
				}
			}
		}
		#endregion savePosition

		#region setGroupTiles
		/// <summary>
		/// This function finds the left, top, right, and bottom-most tiles in a group, and assigns them to the
		/// fields of this object
		/// </summary>
		public void setGroupTiles()
		{
			try
			{
				// Starts from this tile. Only a strictly smaller or larger edge replaces a
				// candidate, so on ties the tile found first, or this tile, stays.
				m_LeftMostTile = m_RightMostTile = m_TopMostTile = m_BottomMostTile = this;

				Point pCurrent = CurrentPoint;

				if ( TilesLogInfo.isArrayValid( ref MyTileArray ) )
				{
					Tile tileTemp;
					for ( int i = 0; i < MyTileArray.Count; i++ )
					{
						if ( TilesLogInfo.isArrayIndexValid( ref MyTileArray, i ) )
						{
							tileTemp = (Tile) MyTileArray[i];
							if ( null == tileTemp )
							{
								CLog.writeError( "tileTemp is null", TilesLogInfo.methodName() );
							}
							else if ( null == tileTemp.TileInfo )
							{
								CLog.writeError( "tileTemp.TileInfo is null", TilesLogInfo.methodName() );
							}
							else if ( null == this.TileInfo )
							{
								CLog.writeError( "this.TileInfo is null", TilesLogInfo.methodName() );
							}
							else if ( isTileInMyGroup( tileTemp ) )
							{
								Point pTemp = tileTemp.CurrentPoint;

								if ( tileTemp.CurrentPoint.X < m_LeftMostTile.CurrentPoint.X )
								{
									m_LeftMostTile = tileTemp;
								}
								if ( tileTemp.CurrentPoint.Y < m_TopMostTile.CurrentPoint.Y )
								{
									m_TopMostTile = tileTemp;
								}
								if ( tileTemp.CurrentPoint.X + tileTemp.ActualWidth > 
									m_RightMostTile.CurrentPoint.X + m_RightMostTile.TileWidth )
								{
									m_RightMostTile = tileTemp;
								}
								if ( tileTemp.CurrentPoint.Y + tileTemp.ActualHeight > 
									m_BottomMostTile.CurrentPoint.Y + m_BottomMostTile.TileHeight )
								{
									m_BottomMostTile = tileTemp;
								}
							}
						}
					}
				}
				// Offset from the group's left edge to this tile: with this tile at X 340 and the
				// left-most at 200, it is 140. For an ungrouped tile it is 0.
				this.LeftGroupBuffer = (int) (pCurrent.X - m_LeftMostTile.CurrentPoint.X);
			}
			catch( Exception ex )
			{
				CLog.writeException( "Unhandled exception", TilesLogInfo.methodName(), ex );				
			}
		}
		#endregion setGroupTiles

		#region SetBackgroundColor
		/// <summary>
		/// This function sets the background image given the color string 'AABBCC'.  This will only work on
		/// dynamic tiles... returns false otherwise.
		/// </summary>
		public bool SetBackgroundColor( string strColor )
		{
			// TileInfo must be set. The colour is stored before the background is reloaded from
			// TileInfo.BackgroundImage.
			TileInfo.BackgroundColor = strColor;
			return ImageUtilities.setImage( ref this.imgBackground, TileInfo.BackgroundImage );
		}
		#endregion SetBackgroundColor

		#region getPartnerTile
		/// <summary>
		/// This function gets the tile that a member of the tile's group overlaps...
		/// </summary>
		public int getOverlappingTile()
		{
			// Priority is above, below, left, then right for this tile. Only if none is set does
			// the first group member in array order that has a neighbour supply one, in the same
			// priority.
			int index = -1;
			try
			{
				// Our own neighbor first...
				if ( -1 != this.TileAboveMe )
				{
					index = this.TileAboveMe;
				}
				else if ( -1 != this.TileBelowMe )
				{
					index = this.TileBelowMe;
				}
				else if ( -1 != this.TileLeftOfMe )
				{
					index = this.TileLeftOfMe;
				}
				else if ( -1 != this.TileRightOfMe )
				{
					index = this.TileRightOfMe;
				}

				if ( ( -1 == index ) &&
					( isMemberOfAnyGroup() ) )
				{
					// Now our group's neighbor...
					if ( TilesLogInfo.isArrayValid( ref MyTileArray ) )
					{
						Tile tileTemp;
						for ( int i = 0; i < MyTileArray.Count; i++ )
						{
							if ( TilesLogInfo.isArrayIndexValid( ref MyTileArray, i ) )
							{
								tileTemp = (Tile) MyTileArray[i];
								if ( null == tileTemp )
								{
									CLog.writeError( "tile " + i.ToString(
										System.Globalization.CultureInfo.InvariantCulture ) + " is null", 
										TilesLogInfo.methodName() );
								}
								else if ( Index != tileTemp.Index )
								{
									if ( isTileInMyGroup( tileTemp ) )
									{
										if ( -1 != tileTemp.TileAboveMe )
										{
											index = tileTemp.TileAboveMe;
										}
										else if ( -1 != tileTemp.TileBelowMe )
										{
											index = tileTemp.TileBelowMe;
										}
										else if ( -1 != tileTemp.TileLeftOfMe )
										{
											index = tileTemp.TileLeftOfMe;
										}
										else if ( -1 != tileTemp.TileRightOfMe )
										{
											index = tileTemp.TileRightOfMe;
										}

										if ( -1 != index )
										{
											break;
										}
									}
								}
							}
						}
					}
				}
			}
			catch( Exception ex )
			{
				CLog.writeException( "Unhandled exception", TilesLogInfo.methodName(), ex );				
			}
			return index;
		}
		#endregion getPartnerTile

		#region FadeOtherTilesToBlack
		/// <summary>
		/// This function fades out all the other tiles in this tile's array
		/// </summary>
		public void FadeOtherTilesToBlack()
		{
			try
			{
				if ( TilesLogInfo.isArrayValid( ref MyTileArray ) )
				{
					for ( int i = 0; i < MyTileArray.Count; i++ )
					{
						// Every other tile fades out to alpha 0.1 over 500 ms.
						if ( i != Index )
						{
							Tile tileTemp = (Tile) MyTileArray[i];

							if ( null != tileTemp )
							{
								tileTemp.fade( FadeType.FadeOut );
							}
							else
							{
								CLog.writeError( "tile is null", TilesLogInfo.methodName() );
							}
						}
					}
				}
			}
			catch( Exception ex )
			{
				CLog.writeException( "Unhandled exception", TilesLogInfo.methodName(), ex );				
			}
		}
		#endregion FadeOtherTilesToBlack

		#region SetFocusability
		/// <summary>
		/// This function makes a tile focusable/or not
		/// </summary>
		public void SetFocusability( bool isFocusable )
		{
			if ( null != this.FocusStart )
			{
				this.FocusStart.Focusable = isFocusable;				
			}
		}
		#endregion SetFocusability

		#region doClickStuff
		/// <summary>
		/// This function is called when a tile is clicked on
		/// </summary>
		public bool doClickStuff( ref bool bCloseContainer )
		{
			// Returns true when the tile should launch. Most tiles launch and close the container
			// on one click, while label, image and whiteboard tiles need two clicks and light one
			// circle per click.
			bool bLaunch = false;
			try
			{
				if ( null != this.TileInfo )
				{
					if ( ( SpecialLauncherTile.Label != this.TileInfo.SpecialLauncherType ) &&
						( SpecialLauncherTile.Image != this.TileInfo.SpecialLauncherType ) &&
						( SpecialLauncherTile.Whiteboard != this.TileInfo.SpecialLauncherType ) )
					{
						bCloseContainer = true;
						bLaunch = true;
					}
					else
					{
						this.Clicks++;

						if ( 1 == this.Clicks )
						{
							this.ellipseLaunch1.Fill = Brushes.White;

							bCloseContainer = false;
						}
						else if ( 2 == this.Clicks )
						{
							this.ellipseLaunch2.Fill = Brushes.White;

							bCloseContainer = true;

							// The second click closes the container even with no Assembly set, but
							// it only launches when one is set.
							if ( !String.IsNullOrEmpty( this.TileInfo.Assembly ) )
							{
								bLaunch = true;
							}
						}
						else
						{
							// A third click without a reset sets Clicks back to 0 and launches
							// nothing. The next click then counts as the first again.
							this.Clicks = 0;
							bCloseContainer = false;
						}
					}
				}
				else
				{
					CLog.writeError( "this.TileInfo is null", TilesLogInfo.methodName() );
				}
			}
			catch( Exception ex )
			{
				CLog.writeException( "Unhandled exception", TilesLogInfo.methodName(), ex );				
			}
			return bLaunch;
		}
		#endregion doClickStuff

		#region resetLaunchCircles
		/// <summary>
		/// This function resets the size and color of the launch circles
		/// </summary>
		public void resetLaunchCircles()
		{
			try
			{
				this.Clicks = 0;
                
				// Dispatcher.Invoke lets this run from any thread. The brush matches the XAML fill
				// #80808080, with alpha, red, green and blue all at 128.
				this.Dispatcher.Invoke( 
					new Action( ( ) => ellipseLaunch1.Fill = new SolidColorBrush( Color.FromArgb( 128, 128,128,128 ) ) ), null );
                            
				this.Dispatcher.Invoke( 
					new Action( ( ) => ellipseLaunch2.Fill = new SolidColorBrush( Color.FromArgb( 128, 128,128,128 ) ) ), null );

			}
			catch( Exception ex )
			{
				CLog.writeException( "Unhandled exception", TilesLogInfo.methodName(), ex );				
			}
		}
		#endregion resetLaunchCircles

		#region UninstallTile
		/// <summary>
		/// This is the actual routine for un-installing a tile.
		/// </summary>
		public static bool UninstallTile( Evritra.SimpleTap.AddonInfo.TileInfo tileInfo )
		{
			bool bRetVal = false;
			if ( null != tileInfo )
			{
				// Dynamic tiles and tiles under the SimpleTap directory are removed as add-ons and
				// trigger an update check. Other product tiles are removed as user tiles together
				// with their bitmap. Any other type returns false.
				if ( ( TileType.Dynamic == tileInfo.Type ) ||
					( Startup.IsPathUnderSimpleTapDirectory( tileInfo.XmlFileName ) ) )
				{
					bRetVal = FileFuncs.UninstallTile( tileInfo.XmlFileName );

					if ( bRetVal && SimpleTapStatus.ToolbarIsValid )
					{
						SimpleTapStatus.Toolbar.CheckForAddonUpdates( true );
					}
				}
				else if ( TileType.Product == tileInfo.Type )
				{
					if ( !String.IsNullOrEmpty( tileInfo.XmlFileName ) )
					{
						// The bitmap name is the XML name plus ".bmp", so tile.xml becomes
						// tile.xml.bmp.
						string imageFileName = tileInfo.XmlFileName + ".bmp";

						bRetVal = FileFuncs.UninstallUserTile( tileInfo.XmlFileName, imageFileName );
					}
					else
					{
						CLog.writeError( "xmlfile is invalid", TilesLogInfo.methodName() );
					}
				}

				// Now remove the uninstall key...
				if ( bRetVal )
                {
                    // The add-on key is deleted only after a successful uninstall. Failing to
                    // delete it is only a warning and does not change the result.
                    if (RegistryFuncs.DeleteAddOnKey(tileInfo.Company, tileInfo.TileName) == false)
                    {
                        CLog.writeWarning("Unable to delete add-on key: " + tileInfo.Company + "\\" + tileInfo.TileName,
                            TilesLogInfo.methodName());
                    }
				}
			}
			else
			{
				CLog.writeError( "TileInfo is null", TilesLogInfo.methodName() );
			}
			return bRetVal;
		}

		/// <summary>
		/// This function calls the UninstallTile function above given the object's tileInfo
		/// object.
		/// </summary>
		public bool UninstallTile( DeleteTileMethod deleteMethod )
		{
			bool bRetVal = false;
			if ( null != this.TileInfo )
			{ 
				// Command-line deletion bypasses IsTileRemovable, including for EvritraDefault
				// tiles.
				if ( IsTileRemovable ||
					( deleteMethod == DeleteTileMethod.CommandLine ) )
				{
					bRetVal = UninstallTile( this.TileInfo );
				}
				else
				{
					CLog.writeError( "Attempted to remove a tile that can't be removed", 
						TilesLogInfo.methodName() );
				}
			}
			else
			{
				CLog.writeError( "TileInfo is null", TilesLogInfo.methodName() );
			}
			return bRetVal;
		}
		#endregion UninstallTile

		#region IsTileInSamePackage

		/// <summary>
		/// This function returns true if this tile and the passed in tile are in the same installation package
		/// </summary>
		public bool IsTileInSamePackage( Tile t )
		{
			bool bRetVal = false;
			if ( null != t )
			{
				if ( null != t.TileInfo )
				{
					if ( null != this.TileInfo )
					{
						// Tiles share a package when their XML file names match, ignoring case;
						// two null names also match.
						if ( String.Equals( t.TileInfo.XmlFileName, this.TileInfo.XmlFileName, 
							StringComparison.OrdinalIgnoreCase ) )
						{
							bRetVal = true;
						}
					}
					else
					{
						CLog.writeError( "this.TileInfo is null", TilesLogInfo.methodName() );
					}
				}
				else
				{
					CLog.writeError( "t.TileInfo is null", TilesLogInfo.methodName() );
				}
			}
			else
			{
				CLog.writeError( "tile is null", TilesLogInfo.methodName() );
			}
			return bRetVal;
		}
		#endregion IsTileInSamePackage

		#region IsTileInSameWorkspaceAs
		/// <summary>
		/// This function returns true if this tile and the passed in tile are in the same workspace
		/// </summary>
		public bool IsTileInSameWorkspaceAs( Tile tileB )
		{
			bool bRetVal = false;
			if ( null != tileB )
			{
				if ( null != tileB.TileInfo )
				{
					if ( null != this.TileInfo )
					{
						// Workspaces are compared by raw number, so two clipboard tiles with the
						// same negative value count as the same workspace.
						if ( this.TileInfo.Workspace == tileB.TileInfo.Workspace )
						{
							bRetVal = true;
						}
					}
					else
					{
						CLog.writeError( "this.TileInfo is null", TilesLogInfo.methodName() );
					}
				}
				else
				{
					CLog.writeError( "tileB.TileInfo is null", TilesLogInfo.methodName() );
				}
			}
			else
			{
				CLog.writeError( "tileB is null", TilesLogInfo.methodName() );
			}
			return bRetVal;
		}
		#endregion

		private void textLabel_LabelChanged(object sender, RoutedEventArgs e)
		{
			// A null label is ignored, but an empty one is stored. The new label goes to
			// TileInfo.Description and to the Caption value of the tile's key without a user
			// segment.
			string newBeLabel = this.textLabel.MyLabel;

			if ( null != newBeLabel )
			{
				if ( null != this.TileInfo )
				{
					if ( RegistryFuncs.CollectDataMetrics ) {
						DataCollection.LogTileEvent( TileInfo, "event9" );
					}

					// Update the tile info...
					TileInfo.Description = newBeLabel;

					// Update the registry...
					string strTileKey = "Software\\Evritra\\SimpleTap\\" + TileInfo.TileRegistryKey;
					if ( !String.IsNullOrEmpty( strTileKey ) )
					{
						RegistryFuncs.setRegistryString( strTileKey, "Caption", newBeLabel );
					}
					else
					{
						CLog.writeError( "key is invalid", TilesLogInfo.methodName() );
					}
				}
				else
				{
					CLog.writeError( "tileinfo is null", TilesLogInfo.methodName() );
				}
			}
		}

		private void Tile_Loaded(object sender, RoutedEventArgs e)
		{
		
		}
        
		#region updateTileMovementDirections
		/// <summary>
		/// This function update's the tile's movement direction flags left, right, up, and down.
		/// </summary>
		private void updateTileMovementDirections( Point newLocation )
		{
			try
			{
				// Calculate the distance between our previous location and our current location.  
				// Since we're continously updating the current location, we need to save the current location first
				Point p = CurrentPoint;

				// All four flags are cleared first. An unchanged coordinate sets neither flag on
				// that axis, and a diagonal move sets one horizontal and one vertical flag.
				// Callers must run this before CurrentPoint takes the new location.
				IsMovingUp = false;
				IsMovingDown = false;
				IsMovingLeft = false;
				IsMovingRight = false;

				if ( newLocation.X < p.X )
				{
					IsMovingLeft = true;
				}
				else if ( newLocation.X > p.X )
				{
					IsMovingRight = true;
				}

				if ( newLocation.Y > p.Y )
				{
					IsMovingDown = true;
				}
				else if ( newLocation.Y < p.Y )
				{
					IsMovingUp = true;
				}
			}
			catch( Exception ex )
			{
				CLog.writeException( "Unhandled exception", TilesLogInfo.methodName(), ex );				
			}
		}
		#endregion updateTileMovementDirections

		#region drawJoinLines
		/// <summary>
		/// This function draws the join lines
		/// </summary>
		private void drawJoinLines()
		{
			try
			{
				// When this is set by any of the checks below, the whole add/remove block further
				// down is skipped.
				bool bRemoveAnyExistingLine = false;

				// If our Behavior object tells us not to join, then don't...
				if ( !IsApplicable )
				{
					bRemoveAnyExistingLine = true;
				}

				if ( IsAutoMoving )
				{
					bRemoveAnyExistingLine = true;
				}

				// Don't draw the join line if the left mouse isn't down...
				if ( !Workspace.IsMouseDown )
				{
					bRemoveAnyExistingLine = true;
				}

				if ( !bRemoveAnyExistingLine )
				{
					int iTileWithLine = -1;
					DirectionType eWhichSide = DirectionType.None;
					bool bTileAlreadyHasLine = false;

					// Determine whether we need to draw a new join line or remove the old one
					// Tile wasn't thrown, so check tile neighbors and determine if we need to join the
					// tiles or remove the join line
					if ( -1 != TileAboveMe )
					{
						// Neighbour priority is above, below, left, then right. The side recorded
						// is the neighbour's side facing this tile, so a tile above gets its Below
						// side. A line already on that tile and side is kept rather than redrawn.
						if ( ( Workspace.TileIndexWithLine != TileAboveMe ) ||
							( DirectionType.Below != Workspace.LineDirection ) )
						{
							iTileWithLine = TileAboveMe;
							eWhichSide = DirectionType.Below;
						}
						else
						{
							bTileAlreadyHasLine = true;
						}
					}
					else if ( -1 != TileBelowMe )
					{
						if ( ( Workspace.TileIndexWithLine != TileBelowMe ) ||
							( DirectionType.Above != Workspace.LineDirection ) )
						{
							iTileWithLine = TileBelowMe;
							eWhichSide = DirectionType.Above;
						}
						else
						{
							bTileAlreadyHasLine = true;
						}
					}
					else if ( -1 != TileLeftOfMe )
					{
						if ( ( Workspace.TileIndexWithLine != TileLeftOfMe ) ||
							( DirectionType.Right != Workspace.LineDirection ) )
						{
							iTileWithLine = TileLeftOfMe;
							eWhichSide = DirectionType.Right;
						}
						else
						{
							bTileAlreadyHasLine = true;
						}
					}
					else if ( -1 != TileRightOfMe )
					{
						if ( ( Workspace.TileIndexWithLine != TileRightOfMe ) ||
							( DirectionType.Left != Workspace.LineDirection ) )
						{
							iTileWithLine = TileRightOfMe;
							eWhichSide = DirectionType.Left;
						}
						else
						{
							bTileAlreadyHasLine = true;
						}
					}

					bool bRemoveLine = false;
					if ( ( -1 == iTileWithLine ) ||
						( eWhichSide == DirectionType.None ) )
					{
						bRemoveLine = true;
					}

					// Check to see if a group being moved would overlap a tile that is not part of its
					// workspace
					if ( !bRemoveLine &&
						isMemberOfAnyGroup() )
					{
						// For a grouped tile, the join is refused when the group, placed beside
						// the neighbour, would overlap any other tile.
						Rect? rect = getTheoreticalGroupRectFromJoinLine( iTileWithLine, eWhichSide );

						if ( rect.HasValue )
						{
							if ( doesRectOverlapAnyTile( rect.Value, false ) )
							{
								bRemoveLine = true;
							}
						}
						else
						{
							CLog.writeError( "rect is null", TilesLogInfo.methodName() );
						}
					}
					else if ( bTileAlreadyHasLine &&
						null != Workspace.JoinLine )
					{
						// For an ungrouped tile whose line already exists, this skips both adding
						// and removing, so the line stays as it is.
						bRemoveAnyExistingLine = true;
					}

					if ( !bRemoveAnyExistingLine )
					{	
						if ( ( null == Workspace.JoinLine ) ||
							!bTileAlreadyHasLine )
						{
							// Join line needs to be added...
							if ( !bRemoveLine )
							{
								if ( SimpleTapStatus.ActiveWorkspaceIsValid )
								{
									// Arguments are passed as an object array: the neighbour
									// index, then the side.
									SimpleTapStatus.ActiveWorkspace.DrawJoinLine( new object[] { iTileWithLine, eWhichSide } );
								}
								else
								{
									CLog.writeError( "TileContainerWindow.DelegateDrawJoinLine is null", TilesLogInfo.methodName() );
								}
							}
						}

						// Join line needs to be removed...
						if ( ( null != Workspace.JoinLine ) &&
							( bRemoveLine ) )
						{
							if ( SimpleTapStatus.ActiveWorkspaceIsValid )
							{
								SimpleTapStatus.ActiveWorkspace.RemoveJoinLine();
							}
							else
							{
								CLog.writeError( "TileContainerWindow.DelegateRemoveJoinLine is null", TilesLogInfo.methodName() );
							}
						}
					}
				}
			}
			catch( Exception ex )
			{
				CLog.writeException( "Unhandled exception", TilesLogInfo.methodName(), ex );				
			}
		}
		#endregion drawJoinLines

		#region Tile_GotKeyboardFocus
		private void Tile_GotKeyboardFocus( object sender, KeyboardFocusChangedEventArgs e )
		{
			if ( null != sender &&
				null != e)
			{
				// Only focus moving from another element counts. Initial focus (OldFocus null) and
				// any zoomed state do not scroll the ribbon.
				if ( null != e.NewFocus &&
					null != e.OldFocus  &&
					SimpleTapStatus.ActiveWorkspaceIsValid &&
					SimpleTapStatus.SimpleTapDesktopIsValid &&
					WorkspaceZoomedState.ZoomedIn == SimpleTapStatus.ZoomedState )
				{
					Workspace ws = SimpleTapStatus.ActiveWorkspace;

					// if we're not a child of the current workspace
					if ( !ws.IsAncestorOf( this ) )
					{
						int iNewWorkspace = this.TileInfo.Workspace;
						int iCurrWorkspace = SimpleTapStatus.SimpleTapDesktop.WorkspaceRibbon.CurrentWorkspaceIndex;

						// Flicks one workspace at a time until the ribbon index equals this tile's
						// workspace. Flicking left raises the index and flicking right lowers it.
						while ( iCurrWorkspace < iNewWorkspace )
						{
							SimpleTapStatus.SimpleTapDesktop.FlickWorkspacesLeft();
							iCurrWorkspace++;
						}

						while ( iCurrWorkspace > iNewWorkspace )
						{
							SimpleTapStatus.SimpleTapDesktop.FlickWorkspacesRight();
							iCurrWorkspace--;
						}
					}
				}
				// Marked handled whenever sender and args are present, even when no scrolling was
				// needed.
				e.Handled = true;
			}
		}
		#endregion Tile_GotKeyboardFocus

        #region FadeMeIn

        public void FadeMeIn()
        {
            DoubleAnimation daFadeIn = new DoubleAnimation();
            daFadeIn.From = 0.0;
            daFadeIn.To = 1.0;
            daFadeIn.Duration = new Duration(TimeSpan.FromMilliseconds(m_iFadeInTimeMs));
            
            Storyboard storyboard = new Storyboard();
            storyboard.Children.Add(daFadeIn);
            // FillBehavior.Stop hands Opacity back to its own value when the 500 ms fade ends, so
            // the animation does not keep holding the property.
            storyboard.FillBehavior = FillBehavior.Stop;
           
            Storyboard.SetTarget(storyboard, this);
            Storyboard.SetTargetProperty(daFadeIn, new PropertyPath(UIElement.OpacityProperty));
            storyboard.Begin(this);
        }

        #endregion FadeMeIn
        
		#region FindBottomRightSpotInWorkspace

		/// <summary>
		/// Returns the spot right of the right-most tile on the bottom row of w, or null if that spot is
		/// outside the workspace.
		/// </summary>
		private static Point? FindBottomRightSpotInWorkspace(Workspace w)
		{
			Point? bottomLeft = null;

			if ( w != null )
			{
				Tile bottomMostTile = FindBottomMostTileOnWorkspace( w );

				if ( bottomMostTile != null )
				{
					Point p = bottomMostTile.CurrentPoint;

					// The bottom row is every tile whose Y rounds to the same integer as the
					// bottom-most tile's Y.
					Tile tileRightMostOnBottom = 
						FindRightMostTileAtYPosition( w, Convert.ToInt32( Math.Round( bottomMostTile.CurrentPoint.Y ) ) );

					if ( tileRightMostOnBottom != null )
					{
						Point pBottom = tileRightMostOnBottom.CurrentPoint;

						// The spot is one slot (140 px) right of that tile on the same row. A tile
						// at (700, 420) gives (840, 420), which is accepted only if a 100 px tile
						// still fits inside w.
						Point corner = new Point( pBottom.X + 140, tileRightMostOnBottom.CurrentPoint.Y );

						if ( corner.X >= 0 &&
							corner.X < w.ActualWidth - 100 &&
							corner.Y >= 0 &&
							corner.Y < w.ActualHeight - 100 )
						{
							bottomLeft = corner;						
						}				
					}
					else
					{
						CLog.writeError( "tileRightMostOnBottom is null", TilesLogInfo.methodName() );
					}
				}
			}
			else
			{
				CLog.writeError( "workspace is null", TilesLogInfo.methodName() );
			}
			return bottomLeft;
		}

		/// <summary>
		/// Returns the bottom-most tile in w, or null.
		/// </summary>
		private static Tile FindBottomMostTileOnWorkspace(Workspace w)
		{
			Tile bottomMost = null;

			if ( w != null )
			{
				if (TilesLogInfo.isArrayValid(ref w.m_TileArray))
				{
					Tile tileTemp;
					bool bReplaceBottom = false;
					for (int i = 0; i < w.m_TileArray.Count; i++)
					{
						if (TilesLogInfo.isArrayIndexValid(ref w.m_TileArray, i))
						{
							bReplaceBottom = false;
							tileTemp = w.m_TileArray[i] as Tile;
							if (null == tileTemp)
							{
								CLog.writeError("tile is null", TilesLogInfo.methodName());
							}
							else
							{
								Point pTemp = tileTemp.CurrentPoint;
								if ( null == bottomMost )
								{
									bReplaceBottom = true;
								}
								else
								{
									Point pBottom = bottomMost.CurrentPoint;
									// Strictly greater, so among tiles at the same lowest Y the
									// first in array order wins.
									if (pTemp.Y > pBottom.Y )
									{
										bReplaceBottom = true;
									}
								}

								if ( bReplaceBottom )
								{
									bottomMost = tileTemp;	
								}
							}
						}
					}
				}
			}
			else
			{
				CLog.writeError( "workspace is null", TilesLogInfo.methodName() );
			}
			return bottomMost;
		}

		/// <summary>
		/// Returns the right-most tile in w at the given y position, or null.
		/// </summary>
		private static Tile FindRightMostTileAtYPosition(Workspace w, int y)
		{
			Tile rightMost = null;

			if ( w != null )
			{
				if (TilesLogInfo.isArrayValid(ref w.m_TileArray))
				{
					Tile tileTemp;
					bool bReplaceRight = false;
					for (int i = 0; i < w.m_TileArray.Count; i++)
					{
						if (TilesLogInfo.isArrayIndexValid(ref w.m_TileArray, i))
						{
							bReplaceRight = false;
							tileTemp = w.m_TileArray[i] as Tile;
							if (null == tileTemp)
							{
								CLog.writeError("tile is null", TilesLogInfo.methodName());
							}
							else
							{
								Point p = tileTemp.CurrentPoint;
                                
								// Compares the two integers as invariant digit strings, which
								// gives the same result as comparing the integers. A tile at Y
								// 420.4 rounds to 420 and matches a y of 420.
								if ( String.Compare( y.ToString( System.Globalization.CultureInfo.InvariantCulture ), 
									Convert.ToInt32(Math.Round(p.Y)).ToString( 
									System.Globalization.CultureInfo.InvariantCulture ) ) == 0 )
								{
									if ( null == rightMost )
									{
										bReplaceRight = true;
									}
									else
									{
										Point pRight = rightMost.CurrentPoint;
										if ( p.X > pRight.X )
										{
											bReplaceRight = true;
										}
									}
								}

								if ( bReplaceRight )
								{
									rightMost = tileTemp;
								}						
							}
						}
					}
				}
			}
			else
			{
				CLog.writeError( "workspace is null", TilesLogInfo.methodName() );
			}
			return rightMost;
		}



		#endregion

		/// <summary>
		/// Fades in only when the constructor asked for it. Loaded fires again each time the tile
		/// re-enters the visual tree, and the fade repeats each time.
		/// </summary>
		private void OnTileLoaded(object sender, RoutedEventArgs e)
		{
			try
			{
				if ( null != TileInfo )
				{
					if ( m_bFadeInWhenComplete )
					{
						FadeMeIn();
					}
				}
				else
				{
					CLog.writeError( "TileInfo is null", TilesLogInfo.methodName() );
				}
			}
			catch( Exception ex )
			{
				CLog.writeException( "Unhandled exception", TilesLogInfo.methodName(), ex );				
			}
		}

		// class is declared as partial because code-gen does work for us
		// IDisposable is implemented as specified by MSDN.


		// Only allow subclasses to overide launching!
		public virtual void launch( ref bool bCloseContainer )
		{        
		}

		#region Dispose
		public void Dispose()
		{
			try
			{
				Dispose(true);
				// Take yourself off the Finalization queue
				// to prevent finalization code for this object
				// from executing a second time.
				GC.SuppressFinalize(this);
			}
			catch ( Exception ex )
			{
				CLog.writeException( "Unhandled exception", TilesLogInfo.methodName(), ex );				
			}
		}

		protected virtual void Dispose(bool bDisposing)
		{
			// If you need thread safety, use a lock around these  
			// operations, as well as in your methods that use the resource. 
			try
			{
				// Only the explicit Dispose() path releases TileBounceThread. The finalizer passes
				// false and only sets the flag, and a second Dispose does nothing.
				if (!this.m_disposed)
				{
					// If disposing equals true, dispose all managed 
					// and unmanaged resources. 
					if (bDisposing)
					{
						// Dispose managed resources.
						if ( this.TileBounceThread != null )
						{
							this.TileBounceThread.Dispose();
							this.TileBounceThread = null;
						}
					}
				}
				this.m_disposed = true;
			}
			catch ( Exception ex )
			{
				CLog.writeException( "Unhandled exception", TilesLogInfo.methodName(), ex );				
			}
		}

		~Tile()
		{
			Dispose(false);
		}
		#endregion Dispose

        #region IBadger implementation

        private Badge _badge;

        /// <summary>
        /// Gets or sets a badge that is put into the tile at the top right.
        /// </summary>
        public Badge Badge
        {
            get
            {
                return _badge;
            }
            set
            {
                // A null value is replaced by an empty Badge. The getter therefore returns null
                // only before the first set or after RemoveBadge.
                if (_badge != null)
                {
                    gridTile.Children.Remove(_badge);
                }

                _badge = value ?? new Badge();

                _badge.Width = _badge.Height = 30;
                _badge.Margin = new Thickness(10);
                _badge.HorizontalAlignment = HorizontalAlignment.Right;
                _badge.VerticalAlignment = VerticalAlignment.Top;

                // Badge is above all items on the tile.
                Panel.SetZIndex(_badge, 3);

                // Each set adds the badge to gridTile. A previously set badge was taken out of the
                // grid above.
                gridTile.Children.Add(_badge);
            }
        }

        public void RemoveBadge()
        {
            if (_badge != null)
            {
                // _badge is cleared only when it was actually in the grid.
                if (gridTile.Children.Contains(_badge))
                {
                    gridTile.Children.Remove(_badge);
                    _badge = null;
                }
            }
        }

        #endregion
	}
}
