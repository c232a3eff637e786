/*
 * Shows the user's patterns as pages of thumbnails and slides between the pages. Each page is a
 * WrapPanel of up to six PatternPreviewer controls, added in order to pagePanel. Moving to a page
 * animates pagePanel's left margin, shifting it one parent width per page. m_iCurrentPage and
 * m_iNumberOfPages are shared by all the paging code: the page count must be computed before
 * SetPaginationInfo and AddPatterns run, and every page change goes through SelectPatternPage one
 * step at a time. Clicking a thumbnail either removes it or selects it and asks the toolbar to
 * align that pattern.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Microsoft.Win32;

using Evritra.SimpleTapResources;
using Evritra.SimpleTapResources.StringTables;
using Evritra.TELREVEX.Core.Logging;

namespace Evritra.SimpleTap
{
    public partial class PatternManager : UserControl
    {
        /// <summary>
        /// 1-based index of the page now shown; it is changed only by SelectPatternPage, by one per
        /// call.
        /// </summary>
        private int m_iCurrentPage = 1;
        private const int THUMBNAILS_PER_PAGE = 6;
        /// <summary>
        /// Length of each one-page slide; FlickToPage over several pages starts one such animation
        /// per step.
        /// </summary>
        private const int ANIMATION_TIME_MS = 300;
        /// <summary>
        /// Set only by CalcNumberOfPagesOfPatterns; it stays 0 until that first runs and is at
        /// least 1 afterwards.
        /// </summary>
        private int m_iNumberOfPages = 0;

        public PatternManager()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The page count is computed first so that SetPaginationInfo's arrow visibility uses the
        /// current number of pages, and so that AddPatterns builds exactly that many pages.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Add User Defined Popup Images
            CalcNumberOfPagesOfPatterns();
            SetPaginationInfo();

            if (!AddPatterns())
            {
                CLog.writeError("AddPatterns returned error", TilesLogInfo.methodName());
            }

            //create a workaround to give event focus a chance to exit  
            Keyboard.Focus(LayoutRoot);
        }

        /// <summary>
        /// Removes the given thumbnail from whichever page holds it and stops after the first
        /// match; a null argument does nothing. Only the visual control is removed here: the
        /// pattern list, page count and pagination labels are left as they were, so that page just
        /// shows one fewer thumbnail.
        /// </summary>
        private void DeleteControl(PatternPreviewer selectedControl)
        {
            if(selectedControl != null)
            {
                bool bAllDone = false;

                foreach(WrapPanel wPanel in pagePanel.Children)
                {
                    if(wPanel.Children != null)
                    {
                        PatternPreviewer cPreviewerControl = null;
                        
                        for(int iControl = 0; iControl < wPanel.Children.Count; iControl++)
                        {
                            cPreviewerControl = wPanel.Children[iControl] as PatternPreviewer;	
		                    if (cPreviewerControl != null)
		                    {
		                        if (cPreviewerControl == selectedControl)
		                        {
                                    wPanel.Children.Remove(selectedControl);
                                    bAllDone = true;

		                            break;
		                        }
		                    }
                        }

                        // The inner break only leaves the loop over one page's children; this flag
                        // ends the loop over pages as well.
                        if (bAllDone)
                        {
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handler for a thumbnail's Selected callback. A thumbnail with DeleteClicked set is
        /// removed; otherwise isSelected is set on every thumbnail on every page to whether it is
        /// the sender, so only the sender stays selected across pages.
        /// </summary>
        private void PatternSelected(object sender,RoutedEventArgs e)
        {
            if(sender != null)
            {
                PatternPreviewer selected = sender as PatternPreviewer;
                if(selected != null)
                {
                    if(selected.DeleteClicked == true)
                    {
                        DeleteControl(selected);
                        // Runs layout synchronously after the removal instead of waiting for the
                        // next layout pass.
                        this.UpdateLayout();
                    }
                    else
                    {
                        foreach (WrapPanel wPanel in pagePanel.Children)
                        {
                            if (wPanel.Children != null)
                            {
                                PatternPreviewer cPreviewerControl = null;

                                for (int iControl = 0; iControl < wPanel.Children.Count; iControl++)
                                {
                                    cPreviewerControl = wPanel.Children[iControl] as PatternPreviewer;
                                    if (cPreviewerControl != null)
                                    {
                                        cPreviewerControl.isSelected = (cPreviewerControl == selected);
                                    }
                                }
                            }
                        }

                        //if we loaded normally (not standalone) notify the tile store so the pattern gets aligned
                        if (SimpleTapStatus.ToolbarIsValid && !String.IsNullOrEmpty(selected.RegistryName))
                        {
                            // A thumbnail with an empty RegistryName is still selected visually
                            // but is not sent to the toolbar.
                            SimpleTapStatus.Toolbar.AlignPattern(selected.RegistryName);
                        }
                    }
                }
            }
            
            // Marking the event handled stops it from routing further; a null e is only logged.
            if(e != null)
            {
                e.Handled = true;
            }
            else
            {
                CLog.writeError("argument e is null", TilesLogInfo.methodName());
            }
        }

        /// <summary>
        /// Steps back one page. SetPaginationInfo hides this button on page 1, and a hidden element
        /// takes no clicks, which keeps m_iCurrentPage from going below 1.
        /// </summary>
        private void btnLeftArrow_Click(object sender, RoutedEventArgs e)
        {
            SelectPatternPage(ThemePageSelectionDirection.Backward);
        }

        private void btnLeftArrow_Loaded(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Mirror of the left arrow: it is hidden on the last page, so a step cannot pass
        /// m_iNumberOfPages.
        /// </summary>
        private void btnRightArrow_Click(object sender, RoutedEventArgs e)
        {
            SelectPatternPage(ThemePageSelectionDirection.Forward);
        }

        private void btnRightArrow_Loaded(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Rebuilds all pages from SimpleTapStatus.UserPatterns. Old page panels are removed, the
        /// count is recomputed and new pages are built. FlickToPage(1) then steps back from
        /// wherever m_iCurrentPage was; for example, from page 3 it runs two Backward steps. Any
        /// exception is logged and swallowed, which can leave the view partly built.
        /// </summary>
        public void RefreshView()
        {
            try
            {
                //if client already has pages clear them first
                if (pagePanel.Children.Count > 0)
                {
                    while (pagePanel.Children.Count > 0)
                    {
                        pagePanel.Children.RemoveAt(0);
                    }
                }

                CalcNumberOfPagesOfPatterns();

                //Reset Nav info
                SetPaginationInfo();

                if (!AddPatterns())
                {
                    CLog.writeError("AddThemes returned error", TilesLogInfo.methodName());
                }

                //Always default back to beginning of list
                FlickToPage(1);

                //create a workaround to give event focus a chance to exit  
                Keyboard.Focus(LayoutRoot);
            }
            catch (Exception ex)
            {
                Logging.LogShortException(ex);
            }
        }

        /// <summary>
        /// Builds m_iNumberOfPages WrapPanels and fills page n with the patterns at indices (n-1)*6
        /// up to, but not including, min(n*6, Count). For example, with 13 patterns, page 3 gets
        /// index 12 only. Entries that are not Pattern objects are skipped, so that page shows
        /// fewer thumbnails. When UserPatterns is null, no pages are built and true is still
        /// returned.
        /// </summary>
        public bool AddPatterns()
        {
            bool success = false;

            if(SimpleTapStatus.UserPatterns != null)
            {
                for(int iPage = 1; iPage <= m_iNumberOfPages; iPage++)
                {
                    WrapPanel newPage = new WrapPanel();
                    // 333 plus 33 on each side gives 399 units per page including margins; the
                    // slide distance in TransitionToPatternPage uses the parent's ActualWidth
                    // instead.
                    newPage.Width = 333;
                    newPage.Margin = new Thickness(33, 0, 33, 0);

                    // The order of pagePanel's children is the page order;
                    // ThemePage_GotKeyboardFocus relies on it to turn a panel back into a page
                    // number.
                    pagePanel.Children.Add(newPage);
                    newPage.Focusable = true;

                    int myStartingIndex = (iPage - 1) * THUMBNAILS_PER_PAGE;
                    int myTerminatingIndex = myStartingIndex + THUMBNAILS_PER_PAGE;

                    if(myTerminatingIndex > SimpleTapStatus.UserPatterns.Count)
                    {
                        myTerminatingIndex = SimpleTapStatus.UserPatterns.Count;
                    }

                    for(int iPattern = myStartingIndex; iPattern < myTerminatingIndex; iPattern++)
                    {
                        Pattern p = SimpleTapStatus.UserPatterns[iPattern] as Pattern;
                        if(p != null)
                        {
                            AddPatternToPanelPage(p, newPage);
                        }
                    }

                    // Each page watches for focus entering it, so keyboard navigation can slide to
                    // the page that holds the newly focused control.
                    newPage.GotKeyboardFocus += new KeyboardFocusChangedEventHandler(ThemePage_GotKeyboardFocus);
                }
            }

            success = true;
            return success;
        }

        /// <summary>
        /// When focus lands on an element whose exact type is Button or WrapDirection, finds the
        /// 1-based position of the page panel containing it and slides there. GetType equality is
        /// used, so subclasses do not count. The counter advances for every child, null or not, so
        /// it stays equal to the child's position in pagePanel.
        /// </summary>
        private void ThemePage_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if(sender != null && e != null && e.NewFocus != null)
            {
                //if the cntrl key gets focus it would be either up or down arrow or the left or right arrows
                //for now let the view change on these events
                if((e.NewFocus.GetType() == typeof(Button)) || (e.NewFocus.GetType() == typeof(WrapDirection)))
                {
 	                FrameworkElement newCtrl = e.NewFocus as FrameworkElement;
                    if(newCtrl != null)
                    {
                       int iPageElement = 1;

                        foreach(UIElement wPanel in pagePanel.Children)
                        {
                            if(wPanel != null)
                            {
                                if(wPanel.IsAncestorOf(newCtrl))
                                {
                                    FlickToPage(iPageElement);
                                    break;
                                }
                            }
                            
                            iPageElement++;
                        }
                    }
                }

                // Set whenever the arguments are valid, whether or not a slide happened.
                e.Handled = true;
            }
            else
            {
                CLog.writeError("Invalid KeyboardFocusChangedEventArgs ", TilesLogInfo.methodName());
            }
        }

        /// <summary>
        /// Moves to a 1-based page by calling SelectPatternPage once per page of distance. For
        /// example, going from page 1 to 3 steps Forward twice, setting m_iCurrentPage to 2 and
        /// then 3. Each step starts a new margin animation that replaces the running one, so the
        /// view ends up sliding toward the final page. A target outside 1..m_iNumberOfPages, or
        /// equal to the current page, is ignored.
        /// </summary>
        public void FlickToPage(int newPageNumber)
        {
            if(newPageNumber > 0 && newPageNumber <= m_iNumberOfPages && newPageNumber != m_iCurrentPage)
            {
                if(newPageNumber > m_iCurrentPage)
                {
                    for(int iPage = m_iCurrentPage; iPage < newPageNumber; iPage++)
                    {
                        SelectPatternPage(ThemePageSelectionDirection.Forward);
                    }
                }
                else if(newPageNumber < m_iCurrentPage)
                {
                    for(int iPage = m_iCurrentPage; iPage > newPageNumber; iPage--)
                    {
                        SelectPatternPage(ThemePageSelectionDirection.Backward);
                    }
                }
            }
        }

        /// <summary>
        /// Creates one thumbnail for a pattern and appends it to the page. It copies the pattern's
        /// image, friendly name and key name, starts the thumbnail unselected and routes its
        /// Selected callback to PatternSelected.
        /// </summary>
        private void AddPatternToPanelPage(Pattern pattern,WrapPanel page)
        {
            PatternSelectedControlHandler selectedControlHandler = new PatternSelectedControlHandler(PatternSelected);
            if(selectedControlHandler != null)
            {
                PatternPreviewer newQuickImage = null;
                
                newQuickImage = new PatternPreviewer();
                if(newQuickImage != null)
                {
                    newQuickImage.SetThumbnailImage(pattern.PatternThumbnail);
                    newQuickImage.FriendlyName = pattern.PatternFriendlyName;
                    newQuickImage.RegistryName = pattern.PatternKeyName;
                    newQuickImage.isSelected = false;
                    newQuickImage.Selected = selectedControlHandler;
                   	
                    page.Children.Add(newQuickImage);
                }
            }
            else
            {
                CLog.writeError("unable to create event handler (UserSelectedControlHandler)", TilesLogInfo.methodName());
            }
        }
        
        /// <summary>
        /// Changes m_iCurrentPage by one and starts the slide. It does no range check itself, so
        /// callers must keep the page within 1..m_iNumberOfPages; the arrows are hidden at the ends
        /// and FlickToPage checks its target. Arrows and labels are refreshed after every call, and
        /// the result is always true.
        /// </summary>
        private bool SelectPatternPage(ThemePageSelectionDirection direction)
        {
            bool success = false;

            switch(direction)
            {
                default:
                    break;
                case ThemePageSelectionDirection.Forward:
                    m_iCurrentPage++;
                    TransitionToPatternPage(m_iCurrentPage);
                    break;
                case ThemePageSelectionDirection.Backward:
                    m_iCurrentPage--;
                    TransitionToPatternPage(m_iCurrentPage);
                    break;
            }

            //Nav Info update
            SetPaginationInfo();
            success = true;
            
            return success;
        }

        /// <summary>
        /// Slides pagePanel by animating its left margin to -(page-1) times the parent's
        /// ActualWidth, keeping the other three sides. For example, page 3 in a 400-wide parent
        /// targets Left = -800 over 300 ms. Nothing moves if the parent is not a StackPanel, and a
        /// parent not yet laid out has ActualWidth 0, which gives an offset of 0.
        /// </summary>
        private void TransitionToPatternPage(int pageToDisplay)
        {
            try
            {
                StackPanel parentCntrl = pagePanel.Parent as StackPanel;
                if(parentCntrl != null)
                {
    		        //create new offset value based on the page the user wishes to display
    		        Thickness offsetPos = pagePanel.Margin;
    		        offsetPos.Left = ((pageToDisplay-1) * -parentCntrl.ActualWidth);
    		    		
    		        //create Animation and kick it off
    		        ThicknessAnimation animation = new ThicknessAnimation(offsetPos, new Duration(TimeSpan.FromMilliseconds(ANIMATION_TIME_MS)));
    		        // Button.MarginProperty is the margin property inherited from
    		        // FrameworkElement, so this animates pagePanel's own Margin. The animation
    		        // sets only a To value, so it starts from wherever the margin currently is.
    		        pagePanel.BeginAnimation(Button.MarginProperty, animation);
                }
    		}
    		catch(Exception caughtException)
    		{
    		    CLog.writeException("Unhandled exception",TilesLogInfo.methodName(),caughtException);
    		}
        }

        /// <summary>
        /// The right arrow is hidden on or past the last page and the left arrow on page 1 or
        /// below, both using m_iNumberOfPages as already computed. The label is then formatted with
        /// the current page and a freshly computed page count. That call also rewrites
        /// m_iNumberOfPages.
        /// </summary>
        private void SetPaginationInfo()
        {
            btnRightArrow.Visibility = (m_iCurrentPage >= m_iNumberOfPages) ? System.Windows.Visibility.Hidden : System.Windows.Visibility.Visible;
            btnLeftArrow.Visibility = (m_iCurrentPage <= 1) ? System.Windows.Visibility.Hidden : System.Windows.Visibility.Visible;
            
            LabelPleaseSelect.Content = StringTable.selectAPattern;

            string pageCount = StringTable.pageXofY;
            LabelPageNumbers.Content = string.Format(System.Globalization.CultureInfo.CurrentCulture, pageCount,
                                                     m_iCurrentPage.ToString(System.Globalization.CultureInfo.CurrentCulture),
                                                     CalcNumberOfPagesOfPatterns().ToString(System.Globalization.CultureInfo.CurrentCulture));
        }
        
        /// <summary>
        /// Pages needed at six per page, never fewer than 1: 0 to 6 patterns give 1 page, 7 give 2,
        /// and 13 give ceil(13/6) = 3. The result is stored in m_iNumberOfPages as well as
        /// returned.
        /// </summary>
        private int CalcNumberOfPagesOfPatterns()
        {
            m_iNumberOfPages = (SimpleTapStatus.UserPatterns.Count <= THUMBNAILS_PER_PAGE) ? 1 : (int)Math.Ceiling((double)SimpleTapStatus.UserPatterns.Count / (double)THUMBNAILS_PER_PAGE);
            return m_iNumberOfPages;
        }

        private void Browse_Click(object sender, RoutedEventArgs e)
        {
        }
    }
}
