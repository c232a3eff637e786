/*
 * Reports how many simultaneous touch points the system supports, with 0 meaning no usable touch
 * input. The getter checks the product type first, then the digitizer and touch-count system
 * metrics. Missing entry points and other exceptions are logged and yield 0.
 */
using System;
using System.Diagnostics;
using Evritra.TELREVEX.Core.Logging;

namespace Evritra.SimpleTapResources
{	
	public static class NativeHelper
	{
		public static int MaxTouchPoints
		{
			get
			{				
			int maxTouchPoints = 0;
				try
				{
				int productType;
					// If GetProductInfo returns false, the result stays 0 and nothing is logged.
					bool haveProductType = NativeMethods.GetProductInfo(7,0,0,0,out productType);

				if (haveProductType)
				{
					// For these product types the result is 0 whatever the hardware reports.
					if ((2 == productType) ||
						(67 == productType) ||
						(5 == productType) ||
						(11 == productType) ||
						(66 == productType) ||
						(47 == productType))
					{
						maxTouchPoints = 0;
					}
					else
					{
						int supportsTouch = NativeMethods.GetSystemMetrics(NativeMethods.SystemMetric.SM_DIGITIZER);
							if (supportsTouch != 0)
							{
							// Read only when a digitizer is present.
							maxTouchPoints = NativeMethods.GetSystemMetrics(NativeMethods.SystemMetric.SM_MAXIMUMTOUCHES);
								if (maxTouchPoints == 0)
								{
									CLog.writeInformation("System does not support multi-touch", "MaxTouchPoints", 0L, null, new StackTrace(new StackFrame()));
								}
							}
							else
							{
								CLog.writeInformation("System does not have a touch digitizer", "MaxTouchPoints", 0L, null, new StackTrace(new StackFrame()));
							}
						}
					}					
				}
				catch (EntryPointNotFoundException)
				{
					CLog.writeInformation("System does not support multi-touch", "MaxTouchPoints", 0L, null, new StackTrace(new StackFrame()));
				}
				catch (Exception ex)
				{
					CLog.writeException("unhandled exception", "MaxTouchPoints", ex);
				}
				return maxTouchPoints;
			}
		}
	}
}
