/*
 * Loads a menu icon from a URI, keeping its pixel format and decoding it fully at creation.
 */
using System;
using System.IO;
using System.Windows.Media.Imaging;

namespace PCSuiteControls.Menus
{
    public static class MenuIconHandler
    {
        public static BitmapFrame Create(Uri uri)
        {
            return BitmapFrame.Create(uri,BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad);
        }
    }
}
