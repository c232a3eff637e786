/*
 * Chooses what a new tile targets: a program, URL or file; Program is zero, the default.
 */
using System.IO;
using System.Windows;
using Evritra.SimpleTap.Resources;
using Forms = System.Windows.Forms;

namespace Evritra.SimpleTap.Wizard.NewTileSteps
{
    public enum TileTarget { Program, Url, File }
}
