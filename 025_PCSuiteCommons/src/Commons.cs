/*
 * Loads shared brushes, colours and a tool width from two XAML resource dictionaries packaged in
 * this assembly and exposes them as read-only static properties. Every value is fetched once, in
 * the static constructor, the first time any member of the class is touched, so callers can read
 * them from anywhere without a setup call.
 */
using System;

using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Markup;

namespace PCSuiteCommons
{
    public static class Commons
    {
        /// <summary>
        /// Always true; reading it is a cheap way to force the static constructor to run, and so to
        /// surface any resource-loading failure, at a moment the caller chooses.
        /// </summary>
        public static bool Init { get; }

        public static SolidColorBrush CLR_TextBoxBG { get; }
        public static SolidColorBrush CLR_TextBlack { get; }
        public static SolidColorBrush CLR_TextBlue { get; }
        public static SolidColorBrush CLR_TextYellow { get; }
        public static SolidColorBrush CLR_RedDark { get; }
        public static SolidColorBrush CLR_Tomato { get; }
        public static SolidColorBrush CLR_ActionBtn { get; }
        public static SolidColorBrush CLR_Blue { get; }
        public static SolidColorBrush CLR_GreenDark { get; }
        public static SolidColorBrush CLR_Orange { get; }
        public static SolidColorBrush CLR_Yellow { get; }
        public static SolidColorBrush CLR_DarkGray { get; }
        public static SolidColorBrush CLR_MainBG { get; }
        public static Color CLR_MainTop { get; }
        public static Color CLR_GridLine { get; }
        public static string CLR_MainTopStr { get; }

        public static double FixedToolWidth { get; }

        static Commons()
        {
            Init = true;

            ResourceDictionary defaultStyles = new ResourceDictionary() { Source = new Uri($"/PCSuiteCommons;component/Styles/DefaultStyles.xaml", UriKind.RelativeOrAbsolute) };

            CLR_TextBoxBG = (SolidColorBrush)defaultStyles["CLR_TextBoxBG"];
            CLR_TextBlack = (SolidColorBrush)defaultStyles["CLR_TextBlack"];
            CLR_TextBlue = (SolidColorBrush)defaultStyles["CLR_TextBlue"];
            CLR_TextYellow = (SolidColorBrush)defaultStyles["CLR_TextYellow"];
            CLR_RedDark = (SolidColorBrush)defaultStyles["CLR_RedDark"];
            CLR_Tomato = (SolidColorBrush)defaultStyles["CLR_Tomato"];
            CLR_ActionBtn = (SolidColorBrush)defaultStyles["CLR_ActionButton"];
            // Built from a literal colour string, so editing the style dictionary does not change
            // this brush.
            CLR_Blue = (SolidColorBrush)new BrushConverter().ConvertFrom("#FF4169E1");
            CLR_GreenDark = (SolidColorBrush)defaultStyles["CLR_GreenDark"];
            CLR_Orange = (SolidColorBrush)defaultStyles["CLR_Orange"];
            CLR_Yellow = (SolidColorBrush)defaultStyles["CLR_Yellow"];
            CLR_DarkGray = (SolidColorBrush)defaultStyles["CLR_DarkGray"];
            // The brush casts above yield null for a missing key, but unboxing to the Color value
            // type throws instead. Any exception in this constructor makes every later use of the
            // class fail with TypeInitializationException.
            CLR_MainTop = (Color)defaultStyles["CLR_MainTop"];
            CLR_GridLine = (Color)defaultStyles["CLR_GridLine"];
            CLR_MainBG = new SolidColorBrush((Color)defaultStyles["CLR_MainBG"]);
            CLR_MainTopStr = CLR_MainTop.ToString();

            ResourceDictionary sizesAndFormats = new ResourceDictionary() { Source = new Uri($"/PCSuiteCommons;component/Styles/SizesAndFormats.xaml", UriKind.RelativeOrAbsolute) };
            FixedToolWidth = (double)sizesAndFormats["FixedToolWidth"];
        }

    }
}
