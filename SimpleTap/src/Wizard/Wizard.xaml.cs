using System;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Controls;

namespace Evritra.SimpleTap.Wizard
{
    public partial class Wizard : UserControl
    {
        public event EventHandler<StepWizardFinishedEventArgs> Finished;

        /// <summary>
        /// One-based page number shown to callers; CurrentStep is the zero-based index derived from
        /// the margin, and the two are kept in step by Slide.
        /// </summary>
        private int _simpleCurrentPageNumber = 1;

        public object Data { get; set; }

        public Wizard()
        {
            InitializeComponent();
            this.LayoutUpdated += WizardLayoutUpdated;

            // For first page, we need to call OnActivate() the first time the wizard is loaded.
            this.Loaded += WizardLoaded;
        }


        private void WizardLoaded(object sender, RoutedEventArgs e)
        {
            // Page 0 is activated on load because Slide only calls OnActivate when it moves to a
            // different page.
            IStepWizardPage page = GetPage(0) as IStepWizardPage;

            if(page != null)
            {
                page.OnActivate(this.Data);
            }
        }

        /// <summary>
        /// Runs on every layout pass so column widths and the visible window track the widest page.
        /// </summary>
        private void WizardLayoutUpdated(object sender, EventArgs e)
        {
            AdjustSliderSize();
        }

        public void AddPages(params UserControl[] controls)
        {
            // Replaces any previous pages; null entries are skipped, so page numbers count only
            // the non-null controls.
            Panels.Children.Clear();
            Panels.ColumnDefinitions.Clear();

            for (uint colIndex = 1; colIndex <= controls.Length; ++colIndex)
            {
                UserControl control = controls[colIndex - 1];

                if (control != null)
                {
                    AddColumn(Panels, control, GridLength.Auto);
                }
            }
        }



        public void NextPage()
        {
            Slide(true);
        }

        public void PreviousPage()
        {
            Slide(false);
        }



        public bool CanGoForward()
        {
            // Compares against the column count, so with no pages (Pages 0) this still returns
            // true.
            if (_simpleCurrentPageNumber != this.Pages)
                return true;
            return false;

        }

        public bool CanGoBackward()
        {
            if (_simpleCurrentPageNumber != 1)
                return true;
            return false;
        }

        public int GetCurrentPageNumber()
        {
            return _simpleCurrentPageNumber;
        }



        public int GetNumberOfPages()
        {
            return this.Pages;
        }



        /// <summary>
        /// Stop bubble event while mouse up to effect its parents;
        /// </summary>
        /// <param name="args"></param>
        protected override void OnMouseUp(System.Windows.Input.MouseButtonEventArgs args)
        {
            // Marks the event handled so mouse clicks inside the wizard do not reach parent
            // controls.
            args.Handled = true;
        }
        /// <summary>
        /// Stop bubble event while mouse down to effect its parents;
        /// </summary>
        /// <param name="args"></param>
        protected override void OnMouseDown(System.Windows.Input.MouseButtonEventArgs args)
        {
            args.Handled = true;
        }

        protected void OnFinished()
        {
            if (Finished != null)
            {
                Finished(this, new StepWizardFinishedEventArgs(this.Data));
            }
        }

        #region Helpers

        private void AddColumn(Grid grid, UIElement el, GridLength width)
        {
            ColumnDefinition cdef = new ColumnDefinition { Width = width };
            grid.ColumnDefinitions.Add(cdef);
            // Each page takes the next column index, which is how GetPage finds it later.
            Grid.SetColumn(el, grid.ColumnDefinitions.Count - 1);
            grid.Children.Add(el);
        }



        /// <summary>
        /// Slide forward if requested and possible.
        /// </summary>
        /// <param name="forward"></param>
        private void Slide(bool forward)
        {
            // Reentracy.
            if (DependencyPropertyHelper.GetValueSource(Panels, Grid.MarginProperty).IsAnimated)
                return;


            // since we are moving to the next page lets check to see which page number we are
            int simpleCurrentPageNumber = _simpleCurrentPageNumber;


            // Works on local copies so nothing changes unless the target page accepts activation.
            int currentStep;

            IStepWizardPage page;
            currentStep = CurrentStep;
            page = GetPage(currentStep) as IStepWizardPage;

            // If forward, we need to check with the current page that we can go forward.
            if (forward)
            {
                // Going forward asks the current page through OnNext first; a page that is not an
                // IStepWizardPage never blocks.
                if (CanContinue())
                {
                    // Make sure there's a place to slide to.
                    if (currentStep < (Pages - 1))
                    {
                        simpleCurrentPageNumber++;
                        currentStep++;
                    }
                }
            }
            else
            {
                // If we go backwards, we need to call OnBack() with the current page.
                // If OnBack returns true, we want to go ahead and move to the next (previous)
                // page.
                if (page == null || page.OnBack(Data))
                {
                    // If going backwards, make sure there's a place to go to.
                    if (currentStep > 0)
                    {
                        simpleCurrentPageNumber--;
                        currentStep--;
                    }
                }
            }

            // If we went to a new page, then call it's OnActivate().
            if (currentStep != CurrentStep)
            {
                page = GetPage(currentStep) as IStepWizardPage;

                // The move is committed only if the new page is an IStepWizardPage and its
                // OnActivate returns true; otherwise the wizard stays on the old page even though
                // OnNext or OnBack already ran.
                if (page != null && page.OnActivate(this.Data))
                {
                    _simpleCurrentPageNumber = simpleCurrentPageNumber;

                    // Setting CurrentStep moves the margin, which is what actually slides the
                    // panel.
                    CurrentStep = currentStep;
                }
            }
        }



        bool CanContinue()
        {
            bool can = true;

            IStepWizardPage page = GetPage(CurrentStep) as IStepWizardPage;

            if(page != null)
            {
                can = page.OnNext(this.Data);
            }

            return can;
            
        }


        /// <summary>
        /// Get UIElement from index of Panels children..
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        private UIElement GetPage(int index)
        {
            UIElement child = null;


            // Returns the first child in that column, or null when the index has no page
            // (including -1).
            foreach (UIElement el in Panels.Children)
            {
                if (Grid.GetColumn(el) == index)
                {
                    child = el;
                    break;
                }
            }// foreach (UIElement el in Panels.Children)

            return child;
        }



        #endregion



        #region Properties

        /// <summary>
        /// Number of pages (tile panels) we're sliding between.
        /// </summary>
        private int Pages
        {
            get
            {
                return Panels.ColumnDefinitions.Count;
            }
        }

        /// <summary>
        /// Index of current page.
        /// </summary>
        private int CurrentStep
        {
            get
            {
                // The step is derived from the left margin: with 400-pixel columns and a margin of
                // -800 the step is 2.
                double colWidth = CalcColWidth();

                // Before layout gives the columns a width, the step is -1, so GetPage finds
                // nothing.
                if (colWidth > 0)
                    return (int)(-1 * Panels.Margin.Left / colWidth);
                else
                    return -1;
            }

            set
            {
                Thickness margin = Panels.Margin;

                // Pushes the panel left by whole columns, e.g. step 2 at 400 pixels gives a margin
                // of -800.
                margin.Left = -value * CalcColWidth();

                Panels.Margin = margin;
            }
        }

        #endregion



        #region Animation

        private void Slide_Completed(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Calculate desired size of slider based on size of current page or, if specified, the requested size.
        /// </summary>
        private void AdjustSliderSize()
        {
            GridLength colWidth = new GridLength(CalcColWidth(), GridUnitType.Pixel);

            foreach (ColumnDefinition col in Panels.ColumnDefinitions)
            {

                col.Width = colWidth;
            }

            // The outer grid is one column wide, so only the current page shows.
            PanelSlider.Width = colWidth.Value;
            PanelSlider.Height = Panels.RowDefinitions[0].ActualHeight;
        }

        /// <summary>
        /// Calculate width of current page or, if specified, the requested width.
        /// </summary>
        /// <returns></returns>
        private double CalcColWidth()
        {
            double result = 0;

            // Don't search for children - just get each column's width.
            foreach (ColumnDefinition col in Panels.ColumnDefinitions)
            {
                // Uses the widest column so every page gets the same width and the margin
                // arithmetic stays exact.
                result = Math.Max(result, col.ActualWidth);
            }


            // Rounded down to whole pixels so the margin division lands on an exact step.
            return Math.Floor(result);
        }



        #endregion

        private void Fade(UIElement element, double from, double to, EventHandler handler)
        {
            if (element != null)
            {
                // The 0, 0 values are replaced by the from and to arguments; only the 500 ms
                // duration comes from here.
                DoubleAnimation animation = new DoubleAnimation(0, 0, new Duration(new TimeSpan(0, 0, 0,0, 500)));
                animation.From = from;
                animation.To = to;

                if (handler != null)
                {
                    animation.Completed += handler;
                }

                element.BeginAnimation(UIElement.OpacityProperty, animation);
            }
        }
    }
}
