using System;
using System.Windows;

using Evritra.TELREVEX.Core.Logging;

namespace Evritra.SimpleTap
{
    /// <summary>
    /// Remember the last DefaultArraySize mouse points for flicking
    /// </summary>
    public class UserFlick
    {
        #region Constructors

        /// <summary>
        /// Keeps DefaultArraySize (5) recent points.
        /// </summary>
        public UserFlick()
        {
            try
            {
                InitializeMemory(DefaultArraySize);
            }
            catch (Exception e)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e);
                throw;
            }
        }

        public UserFlick(int iRememberMousePoints)
        {
            try
            {
                InitializeMemory(iRememberMousePoints);
            }
            catch (Exception e)
            {
                CLog.writeException("Unhandled exception", TilesLogInfo.methodName(), e);
                throw;
            }
        }

        #endregion

        #region Variables

        /// <summary>
        /// Slot 0 holds the first point of a gesture; slots 1..DefaultArraySize form the ring of
        /// recent points.
        /// </summary>
        private const int DefaultArraySize = 5;
        /// <summary>
        /// The horizontal travel, in pixels, that must be exceeded before a flick is Left or Right
        /// rather than Undetermined.
        /// </summary>
        private const int MinFlickDistance = 10;

        private Point[] m_MousePositions = null;
        private int m_iEnd = 0;
        private int m_iMaxSize = 0;
        /// <summary>
        /// Set once the ring has been filled, from when Direction compares against the oldest slot.
        /// </summary>
        private bool m_bWrapped = false;
        private long m_lLastMoveTime = 0;

        #endregion

        #region Properties

        /// <summary>
        /// Find out if it is a flick and which direction
        /// </summary>
        public SwipeDirection Direction
        {
            // Compares the newest X with an older sample: slot 1, or the slot after m_iEnd once
            // wrapped, which is the oldest in the ring. For example, 100 back to 85 gives -15, so
            // Left; a change of -5 gives UndeterminedLeft.
            get
            {
                SwipeDirection direction = SwipeDirection.Undetermined;
                if (m_MousePositions != null)
                {
                    int index = 1;
                    if (m_bWrapped)
                    {
                        index = GetRealIndex(m_iEnd + 1);
                    }

                    double lastPosition = LastMouseMovedX;
                    double diff = lastPosition - m_MousePositions[index].X;
                    if (diff < 0)
                    {
                        direction = SwipeDirection.UndeterminedLeft;
                        if (diff < -MinFlickDistance)
                        {
                            direction = SwipeDirection.Left;
                        }
                    }
                    else
                    {
                        // A difference of zero counts as UndeterminedRight.
                        direction = SwipeDirection.UndeterminedRight;
                        if (diff > MinFlickDistance)
                        {
                            direction = SwipeDirection.Right;
                        }
                    }
                }

                return direction;
            }
        }

        /// <summary>
        /// Get the last movement time
        /// </summary>
        public long LastMoveTime { get { return m_lLastMoveTime; } }

        /// <summary>
        /// Get the X amount of movement since the first mouse movement
        /// </summary>
        public double MouseMovedX
        {
            // Newest X minus the X in slot 0, the first point of the gesture.
            get
            {
                double diff = 0;
                if (m_MousePositions != null)
                {
                    diff = m_MousePositions[m_iEnd].X - m_MousePositions[0].X;
                }

                return diff;
            }
        }

        /// <summary>
        /// Get the last mouse movement
        /// </summary>
        public double LastMouseMovedX
        {
            get
            {
                double diff = 0;
                if (m_MousePositions != null)
                {
                    diff = m_MousePositions[m_iEnd].X;
                }

                return diff;
            }
        }

        #endregion

        /// <summary>
        /// Clear memory
        /// </summary>
        public void Clear()
        {
            // Only resets the indexes; old points stay in the array until they are overwritten.
            m_bWrapped = false;
            m_iEnd = 0;
            m_lLastMoveTime = DateTime.Now.Ticks;
        }

        /// <summary>
        /// Add a new mouse point to memory (replaces old ones beyond our limit) 
        /// </summary>
        /// <param name="mouseLocation"></param>
        /// <param name="lLastMoveTime"></param>
        /// <returns></returns>
        public bool AddMousePoint(Point mouseLocation, long lLastMoveTime)
        {
            bool added = false;
            if (m_MousePositions != null)
            {
                if (m_iEnd == 0)
                {
                    m_MousePositions[m_iEnd] = mouseLocation;
                }

                // After m_iMaxSize the index wraps to 1, never to 0. With size 5: 5+1 gives 1.
                m_bWrapped |= (m_iEnd + 1 > m_iMaxSize);
                m_iEnd = GetRealIndex(m_iEnd + 1);
                m_MousePositions[m_iEnd] = mouseLocation;
                m_lLastMoveTime = lLastMoveTime;

                added = true;
            }
            else
            {
                CLog.writeError("m_MousePositions is null", TilesLogInfo.methodName());
            }

            return added;
        }

        /// <summary>
        /// Get the index of the array after rotation example array size of 5 and end at 19 == 4 
        /// </summary>
        /// <param name="iRequestedIndex"></param>
        /// <returns></returns>
        private int GetRealIndex(int iRequestedIndex)
        {
            int calculatedIndex = iRequestedIndex;
            while (calculatedIndex > m_iMaxSize)
            {
                calculatedIndex -= m_iMaxSize;
            }

            return calculatedIndex;
        }

        /// <summary>
        /// Setup memory for holding movements
        /// </summary>
        /// <param name="iRememberMousePoints"></param>
        private void InitializeMemory(int iRememberMousePoints)
        {
            // One extra slot, because slot 0 is kept for the gesture's origin.
            m_MousePositions = new Point[iRememberMousePoints + 1];
            m_iMaxSize = iRememberMousePoints;
        }
    }
}
