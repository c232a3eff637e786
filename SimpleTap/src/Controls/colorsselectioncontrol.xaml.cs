/*
 * Shows a popup panel of color chips on a parent canvas and reports the clicked chip to an actor.
 * The constructor adds one chip per ColorIndex name, and each chip is a Button wrapping a Border
 * wrapping an Image. A static field tracks the live panel, and constructing a new panel destroys
 * the previous one first. A click hands the chip image to the actor. If the actor accepts it and
 * the panel was built to close after selection, the panel removes itself. The clicked chip then
 * gets a silver border and all other chips are cleared.
 */
namespace Evritra.SimpleTap.Controls {
    using Evritra.TELREVEX.Core.Logging;
    using TilesLogInfo = Evritra.SimpleTap.TilesLogInfo;
    using Evritra.SimpleTapResources;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Imaging;
    
    public partial class ColorsSelectionControl : UserControl {
        /// <summary>
        /// Holds the panel most recently constructed. The constructor destroys any panel held here
        /// before storing itself, so building a new panel removes the old one from its canvas.
        /// </summary>
        private static ColorsSelectionControl instance;
        public const double widthSetting = 320;
        #region Consts

        private const int ANIMATION_TIME_MS = 100;
        private const int COLOR_ICON_WIDTH = 50;
        private const int COLOR_ICON_HEIGHT = 50;
        /// <summary>
        /// The {0} slot takes a ColorIndex member name N, giving .../TileBackgrounds/N.png inside
        /// the SimpleTapResources assembly.
        /// </summary>
        private const string COLOR_ICON_PATH_FORMAT = "pack://application:,,,/SimpleTapResources;Component/Resources/Images/TileBackgrounds/{0}.png";
        #endregion

        public Tile AssociatedTile { get; set; }

        private Canvas _parentCanvas;
        private IColorSelectionActor _actor;
        private bool _closeAfterSelection;

        /// <summary>
        /// Removes this panel from its parent canvas, forces a layout pass and clears the shared
        /// instance, logging rather than throwing any exception. It always returns null, so a
        /// caller can write instance = instance.Destroy() to drop its reference in the same step.
        /// </summary>
        public ColorsSelectionControl Destroy() {
            try {
                _parentCanvas.Children.Remove(this);
                _parentCanvas.UpdateLayout();
                instance = null;
            }
            catch (Exception exc) {
                CLog.writeException("unhandled exception", TilesLogInfo.methodName(), exc);
            }
            return null;
        }

        public ColorsSelectionControl(IColorSelectionActor actor, Canvas parentCanvas, bool closeAfterSelection) {
            // Only the static reference is checked, so the previous panel is removed even when it
            // sits on a different canvas.
            if (instance != null) { 
                instance = instance.Destroy(); 
            }
            instance = this;

            // Must run before LoadColorChips, because chips are added to ColorChipsPanel and fetch
            // their templates through FindResource.
            InitializeComponent();

            _actor = actor;
            _closeAfterSelection = closeAfterSelection;

            LoadColorChips();

            // A null canvas is replaced by a fresh Canvas, so later Remove and positioning calls
            // never see null. The panel then sits on a canvas that nothing else references.
            _parentCanvas = parentCanvas ?? new Canvas();
            _parentCanvas.Children.Add(this);
            _parentCanvas.UpdateLayout();

            System.Windows.Input.Keyboard.Focus(ColorChipsPanel);
        }

        /// <summary>
        /// The two-argument form always closes the panel after a selection that the actor accepts.
        /// </summary>
        public ColorsSelectionControl(IColorSelectionActor actor, Canvas parentCanvas) : this(actor, parentCanvas, true)
        {
        }

        /// <summary>
        /// Dock.Left places the panel at the left middle outside element. Every other side,
        /// including Top and Bottom, falls to the right middle. The actual coordinates come from
        /// Positioning.PositionOutside relative to the parent canvas.
        /// </summary>
        public Point GetBestPosition(Dock side, UserControl element) {
            Point point = new Point();

            switch (side) {
                case Dock.Left:
                    point = Positioning.PositionOutside(this, element, _parentCanvas, DockAlignment.LeftMiddle);
                    break;
                case Dock.Top:
                case Dock.Right:
                default:
                    point = Positioning.PositionOutside(this, element, _parentCanvas, DockAlignment.RightMiddle);
                    break;
            }

            return point;
        }

        /// <summary>
        /// Preselects a chip by name. It walks the chips in panel order, compares each image Tag
        /// case-insensitively, and borders only the first match. A null, empty or unknown name
        /// leaves all borders unchanged. The foreach cast to Button holds because AddColorChip adds
        /// nothing but buttons.
        /// </summary>
        public void ApplyBorder(string colorToBeSelected) {
            try {
                if (string.IsNullOrEmpty(colorToBeSelected) == false) {
                    foreach (Button button in ColorChipsPanel.Children) {
                        if (button != null && button.Content != null) {
                            Border border = button.Content as Border;
                            if (border != null) {
                                Image image = border.Child as Image;
                                if (image != null && image.Tag != null) {
                                    string strColor = image.Tag.ToString();
                                    if (string.Equals(strColor, colorToBeSelected, StringComparison.OrdinalIgnoreCase)) {
                                        ApplyBorder(image);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exc) {
                CLog.writeException("unhandled exception: Apply border to color chip", TilesLogInfo.methodName(), exc);
            }
        }

        /// <summary>
        /// Fades the panel from opacity 0 to 1 over ANIMATION_TIME_MS, which is 100 ms. If building
        /// or starting the storyboard throws, opacity is set straight to 1 so the panel still
        /// shows.
        /// </summary>
        public void AnimateOpen() {
            try {
                Storyboard storyboardOpen = new Storyboard();

                // Setup opacity animation
                var opacityAnimation = new DoubleAnimation();
                opacityAnimation.From = 0;
                opacityAnimation.To = 1;
                storyboardOpen.Children.Add(opacityAnimation);
                opacityAnimation.Duration = new Duration(TimeSpan.FromMilliseconds(ANIMATION_TIME_MS));
                Storyboard.SetTarget(opacityAnimation, this);
                Storyboard.SetTargetProperty(opacityAnimation, new PropertyPath("Opacity"));

                // Play animations
                storyboardOpen.Begin();
            }
            catch {
                this.Opacity = 1;
            }
        }

        private void LoadColorChips() {
            // Enum.GetNames returns the names ordered by their underlying values, which sets the
            // chip order in the panel.
            string[] colors = Enum.GetNames(typeof(ColorIndex));
            foreach(string color in colors) {
                AddColorChip(color);
            }
        }

        private void AddColorChip(string strColor) {
            string strPath = string.Format(CultureInfo.InvariantCulture, COLOR_ICON_PATH_FORMAT, strColor);

            // The image Tag holds the color name, and ApplyBorder(string) matches on it.
            Image imageColor = new Image {
                Width = COLOR_ICON_WIDTH,
                Height = COLOR_ICON_HEIGHT,
                Stretch = Stretch.Fill,
                Source = new BitmapImage(new Uri(strPath)),
                Tag = strColor
            };

            // The 1-pixel border stays transparent until its chip is selected. Because the
            // thickness never changes, selecting a chip recolors it without shifting the layout.
            Border border = new Border {
                BorderThickness = new System.Windows.Thickness(1),
                BorderBrush = System.Windows.Media.Brushes.Transparent,
                Padding = new System.Windows.Thickness(1),
                CornerRadius = new CornerRadius(4),
                Child = imageColor
            };

            Button button = new Button {
                Tag = strColor,
                Template = (ControlTemplate)FindResource("BorderlessButton"),
                FocusVisualStyle = (Style)FindResource("focus-visual"),
                Content = border
            };

            // The Button > Border > Image nesting built here is what ColorButton_Click and both
            // ApplyBorder overloads walk. Changing it means changing those lookups too.
            button.Click += new RoutedEventHandler(ColorButton_Click);

            ColorChipsPanel.Children.Add(button);
        }
        /// <summary>
        /// The actor's return value decides whether the selection counts. The panel destroys itself
        /// only when the actor returns true and closing was requested.
        /// </summary>
        private void SelectColorChip(Image img) {
            if (_actor.ColorSelected(img)) {
                if (_closeAfterSelection) {
                    Destroy();
                }
            }
        }
        
        private void ColorButton_Click(object sender, RoutedEventArgs e) {
            try {
                if (sender != null && e != null) {
                    Button button = sender as Button;
                    if (button != null && button.Content != null) {
                        Border border = button.Content as Border;
                        if (border != null && border.Child != null) {
                            Image image = border.Child as Image;                          
                            if (image != null) {
                                SelectColorChip(image);
                                // Runs after SelectColorChip, so the border is recolored even when
                                // that selection has already removed the panel from its canvas.
                                ApplyBorder(image);
                                if (RegistryFuncs.CollectDataMetrics)
                                    DataCollection.LogTileEvent(AssociatedTile.TileInfo, "event10");
                            }
                        }
                    }
                
                    // Set whenever sender and e are non-null, even if the chip structure did not
                    // match, so the click is not passed on to other handlers.
                    e.Handled = true;
                }
            } catch (Exception exc) {
                CLog.writeException("unhandled exception", TilesLogInfo.methodName(), exc);
            }
        }

        /// <summary>
        /// Gives a press directly on a chip image the same steps as a button click: select, border,
        /// and optional metrics logging.
        /// </summary>
        private void ColorChip_MouseDown(object sender, MouseButtonEventArgs e) {
            try {
                if (sender != null && e != null) {
                    Image image = sender as Image;
                    if (image != null) {
                        SelectColorChip(image);
                        ApplyBorder(image);
                        if (RegistryFuncs.CollectDataMetrics)
                            DataCollection.LogTileEvent(AssociatedTile.TileInfo, "event10");
                    }                        
                        
                    e.Handled = true;
                }
            } catch (Exception exc) {
                CLog.writeException("unhandled exception", TilesLogInfo.methodName(), exc);
            }
        }

        /// <summary>
        /// Makes the highlight exclusive. Every chip border is cleared to transparent first, then
        /// the Border wrapping this image turns silver, so at most one chip looks selected. A null
        /// image is logged and leaves all borders as they were.
        /// </summary>
        private void ApplyBorder(Image image) {
            try {
                if (image != null) {
                    // Clear border from all color chips
                    foreach (Button button in ColorChipsPanel.Children) {
                        if (button != null && button.Content != null) {
                            Border border = button.Content as Border;
                            if (border != null) {
                                border.BorderBrush = System.Windows.Media.Brushes.Transparent;
                            }
                        }
                    }

                    // Apply a border to the selected chip
                    Border imageBorder = image.Parent as Border;
                    if (imageBorder != null) {
                        imageBorder.BorderBrush = System.Windows.Media.Brushes.Silver;
                    }
                } else {
                    CLog.writeError("image is null", TilesLogInfo.methodName());
                }
            }
            catch (Exception exc) {
                CLog.writeException("unhandled exception", TilesLogInfo.methodName(), exc);
            }
        }
    }
}
