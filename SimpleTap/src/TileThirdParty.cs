/*
 * Loads an add-on assembly named by the tile description, creates one instance of a class named
 * there, and forwards calls to that instance by name through reflection. InitializeTile has to run
 * first, because it fills the shared assembly, type and instance fields that every wrapper method
 * reads. Whether the tile applies is decided by the add-on's own DoesInterfaceExist method. Each
 * wrapper checks the type field and logs an error instead of calling when it is null. Each wrapper
 * also catches and logs any exception, so none of these methods throws to its caller.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Reflection;
using System.Globalization;
using Evritra.TELREVEX.Core.Logging;
using Evritra.SimpleTap.AddonInfo;

namespace Evritra.SimpleTap
{
	/// <summary>
	/// Tile that loads and wraps a third-party add-on assembly.
	/// </summary>
	public class TileThirdParty : TileInteractive
	{
        /// <summary>
        /// Set by InitializeTile and used there only to look up the add-on class.
        /// </summary>
        Assembly m_loadedAssembly = null;
        /// <summary>
        /// Add-on class found by name. A null value is what every wrapper tests before calling, so
        /// null also means that initialization did not run or the class lookup failed.
        /// </summary>
        Type m_type = null;
        /// <summary>
        /// Instance that receives the calls. If creating it throws, the type field is already set
        /// while this stays null, so later wrappers call InvokeMember with a null target; that
        /// exception is caught and logged like the rest.
        /// </summary>
        Object m_object = null;
        public TileThirdParty(TileInfo TileInfo)
            : base(TileInfo)
		{
            this.IsTileRemovable = false;
		}

        /// <summary>
        /// Returns true only when the path lookup, the assembly load, the class lookup, the
        /// instance creation and the add-on's own check all succeed, and the check answers true.
        /// </summary>
        public override bool InitializeTile()
        {
            try
            {
                // Reset first so that any early exit or caught exception leaves the tile reported
                // as not applicable.
                IsApplicable = false;

                if (null != TileInfo)
                {
                    // Load the associated assembly for this tile

                    string strPath;
                    string strError = "";

                    // The file name is the tile's Assembly value with .dll appended, so an
                    // Assembly of MyAddon gives MyAddon.dll, resolved together with the tile's XML
                    // file name. The out parameter holds the full path on success and the error
                    // text on failure.
                    if (TileLoader.getValidFilePath(TileInfo.XmlFileName, TileInfo.Assembly + ".dll", out strError))
                    {
                        strPath = strError; // returns full path name of binary

                        // A missing or unloadable file throws here and is caught by the outer
                        // handler.
                        m_loadedAssembly = Assembly.LoadFrom(strPath);

                        // See if they are specifying an instance of another type to instantiate

                        if (TileInfo.ThirdPartyClassName != null && TileInfo.ThirdPartyClassName.Length > 0)
                        {
                            // The name must match the class's full name inside the add-on. GetType
                            // returns null instead of throwing when nothing matches.
                            m_type = m_loadedAssembly.GetType(TileInfo.ThirdPartyClassName);
                            if (null != m_type)
                            {
                                // Requires a public parameterless constructor. This single
                                // instance serves every later call.
                                m_object = Activator.CreateInstance(m_type);

                                PerfTimer pt;
                                // Times the add-on's applicability check under the tile's name.
                                // The log call after the check writes only when the check ran
                                // longer than the timer's threshold.
                                pt = new PerfTimer("IsApplicable: " + TileInfo.TileName, 50);
                                // Check whether or not the third party thinks they should be applicable

                                IsApplicable = DoesInterfaceExist();
                                pt.LogIfElapsedTimeGreaterThanThreshold();
                            }
                            else
                            {
                                CLog.writeError("GetType is null:" + TileName, TilesLogInfo.methodName(), 0, null, null);
                            }
                        }
                        else
                        {
                            CLog.writeError("Invalid ThirdPartyClassName:" + TileName, TilesLogInfo.methodName(), 0, null, null);
                        }
                    }
                    else
                    {
                        // On this branch strError holds the lookup's error text, not a path.
                        CLog.writeError("File not found: " + strError, TilesLogInfo.methodName(), 0, null, null);
                    }
                }
                else
                {
                    CLog.writeError("TileInfo is null:" + TileName, TilesLogInfo.methodName(), 0, null, null);
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception:" + TileName, TilesLogInfo.methodName(), ex, 0, null, null);
            }
            return IsApplicable;
        }

        /// <summary>
        /// Calls the add-on's parameterless DoesInterfaceExist and returns its answer. It returns
        /// false when the type is missing, the method is absent, the add-on throws, or the result
        /// is not a bool.
        /// </summary>
        public bool DoesInterfaceExist()
    	{
            bool rval = false;

            try
            {
                if (null != m_type)
                {
                    object[] args = new object[] { };

                    // The member is found by name at run time, so a method missing from the add-on
                    // shows up only as a logged MissingMethodException. Exceptions thrown inside
                    // the add-on arrive wrapped in a TargetInvocationException.
                    object retObj = m_type.InvokeMember("DoesInterfaceExist",
                    BindingFlags.Default | BindingFlags.InvokeMethod,
                    null,
                    m_object,
                    args,
                    CultureInfo.InvariantCulture);
                    // The result is unboxed, so a null or non-bool return throws here and reaches
                    // the catch with rval still false.
                    rval = (bool)retObj;
                }
                else
                {
                    CLog.writeError("m_type is null:" + TileName, TilesLogInfo.methodName(), 0, null, null);
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception:" + TileName, TilesLogInfo.methodName(), ex, 0, null, null);
            }
			return rval;
        }

        /// <summary>
        /// Wraps the function in the Addon assembly.
        /// </summary>
        public void ShowDialog()
        {
            try
            {
                object[] args = new object[] { };

                if (null != m_type)
                {
                    // Reflection picks the ShowDialog overload by its arguments, here the one that
                    // takes none.
                    m_type.InvokeMember("ShowDialog",
                    BindingFlags.InvokeMethod,
                    null,
                    m_object,
                    args,
                    CultureInfo.InvariantCulture);
                }
                else
                {
                    CLog.writeError("m_type is null:" + TileName, TilesLogInfo.methodName(), 0, null, null);
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception:" + TileName, TilesLogInfo.methodName(), ex, 0, null, null);
            }

        }
        /// <summary>
        /// Wraps the function in the Addon assembly.
        /// </summary>
        public void ShowDialog(int x, int y)
        {
            try
            {
                // The ints are boxed, and InvokeMember chooses the add-on's ShowDialog overload
                // whose parameters accept two values of these types.
                object[] args = new object[] { x, y };

                if (null != m_type)
                {
                    m_type.InvokeMember("ShowDialog",
                    BindingFlags.InvokeMethod,
                    null,
                    m_object,
                    args,
                    CultureInfo.InvariantCulture);
                }
                else
                {
                    CLog.writeError("m_type is null:" + TileName, TilesLogInfo.methodName(), 0, null, null);
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception:" + TileName, TilesLogInfo.methodName(), ex, 0, null, null);
            }
        }

        /// <summary>
        /// Wraps the function in the Addon assembly.
        /// </summary>
        public void SetString(string s, string s2)
        {
            try
            {
                // Both strings are passed as given, null included, and their meaning is left to
                // the add-on.
                object[] args = new object[] { s, s2 };

                if (null != m_type)
                {
                    m_type.InvokeMember("SetString",
                    BindingFlags.InvokeMethod,
                    null,
                    m_object,
                    args,
                    CultureInfo.InvariantCulture);
                }
                else
                {
                    CLog.writeError("m_type is null:" + TileName, TilesLogInfo.methodName(), 0, null, null);
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception:" + TileName, TilesLogInfo.methodName(), ex, 0, null, null);
            }

        }
        /// <summary>
        /// Wraps the function in the Addon assembly.
        /// </summary>
        public void CloseDialog()
        {
            try
            {
                if (null != m_type)
                {
                    object[] args = new object[] { };

                    m_type.InvokeMember("CloseDialog",
                    BindingFlags.InvokeMethod,
                    null,
                    m_object,
                    args,
                    CultureInfo.InvariantCulture);
                }
                else
                {
                    CLog.writeError("m_type is null:" + TileName, TilesLogInfo.methodName(), 0, null, null);
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception:" + TileName, TilesLogInfo.methodName(), ex, 0, null, null);
            }

        }

        /// <summary>
        /// Wraps the function in the Addon assembly.
        /// </summary>
        public void SetTileClosedCallback(Action closeCallback)
        {
            try
            {
                if (null != m_type)
                {
                    // The Action is only upcast, so the add-on's method must take a parameter to
                    // which an Action can be assigned. Invoking the callback is then up to the
                    // add-on.
                    Delegate d = closeCallback;

                    object[] args = new object[] { d };

                    m_type.InvokeMember("SetTileClosedCallback",
                    BindingFlags.InvokeMethod,
                    null,
                    m_object,
                    args,
                    CultureInfo.InvariantCulture);
                }
                else
                {
                    CLog.writeError("m_type is null:" + TileName, TilesLogInfo.methodName(), 0, null, null);
                }
            }
            catch (Exception ex)
            {
                CLog.writeException("Unhandled exception:" + TileName, TilesLogInfo.methodName(), ex, 0, null, null);
            }

        }

        /// <summary>
        /// Wraps the function in the Addon assembly.
        /// </summary>
        public void SetExitSimpleTapCallback(Action closeCallback)
        {
            try
            {
                if (null != m_type)
                {
                    // The callback is passed the same way as in SetTileClosedCallback, but to the
                    // add-on's SetExitSimpleTapCallback; the parameter name does not change which
                    // callback this is.
                    Delegate d = closeCallback;

                    object[] args = new object[] { d };

                    m_type.InvokeMember("SetExitSimpleTapCallback",
                    BindingFlags.InvokeMethod,
                    null,
                    m_object,
                    args,
                    CultureInfo.InvariantCulture);
                }
                else
                {
                    CLog.writeError("m_type is null:" + TileName, TilesLogInfo.methodName(), 0, null, null);
                }
            }
            catch (Exception ex)
            {
                // As in every wrapper, failures are logged and not rethrown, so the caller cannot
                // tell whether the add-on received the callback.
                CLog.writeException("Unhandled exception:" + TileName, TilesLogInfo.methodName(), ex, 0, null, null);
            }
        }

    }
}
