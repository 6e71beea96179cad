/*
 * The text markup extension of the XAML pages: {ts:Loc Key=Name} gives QualaTix.Local's text for
 * that key in the current UI culture, or the key itself when Local has no such text.
 */
using System;
using System.Windows.Markup;

namespace PCSuite.WindowElements
{
    public class LocExtension : MarkupExtension
    {
        public string Key { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return QualaTix.Local.ResourceManager.GetString(Key) ?? Key;
        }
    }
}
