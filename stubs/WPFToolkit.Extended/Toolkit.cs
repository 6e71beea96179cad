// Stand-in for the Xceed Extended WPF Toolkit (assembly WPFToolkit.Extended): ColorPicker and
// IntegerUpDown as plain WPF controls. A stand-in written for this project: the colour picker is a
// combo box of the named WPF colours, the up-down a text box with arrow keys and the mouse wheel.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]
[assembly: XmlnsPrefix("http://schemas.xceed.com/wpf/xaml/toolkit", "xctk")]

namespace Xceed.Wpf.Toolkit
{
    public class ColorPicker : ComboBox
    {
        public static readonly DependencyProperty SelectedColorProperty = DependencyProperty.Register(nameof(SelectedColor), typeof(Color),
            typeof(ColorPicker), new FrameworkPropertyMetadata(Colors.Black, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedColorChanged));

        public static readonly RoutedEvent SelectedColorChangedEvent = EventManager.RegisterRoutedEvent(nameof(SelectedColorChanged),
            RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<Color>), typeof(ColorPicker));

        public ColorPicker()
        {
            foreach (PropertyInfo p in typeof(Colors).GetProperties(BindingFlags.Public | BindingFlags.Static))
            {
                var c = (Color)p.GetValue(null);
                Items.Add(new ComboBoxItem { Content = p.Name, Tag = c, Background = new SolidColorBrush(c) });
            }
            SelectionChanged += (s, e) =>
            {
                if (SelectedItem is ComboBoxItem item && (Color)item.Tag != SelectedColor) SelectedColor = (Color)item.Tag;
            };
            Select(SelectedColor);
        }

        public Color SelectedColor
        {
            get => (Color)GetValue(SelectedColorProperty);
            set => SetValue(SelectedColorProperty, value);
        }

        /// <summary>
        /// With false the alpha channel is not offered; the named colours are opaque either way.
        /// </summary>
        public bool UsingAlphaChannel { get; set; } = true;

        public event RoutedPropertyChangedEventHandler<Color> SelectedColorChanged
        {
            add => AddHandler(SelectedColorChangedEvent, value);
            remove => RemoveHandler(SelectedColorChangedEvent, value);
        }

        private void Select(Color c)
        {
            // A colour that matches no named colour leaves no item selected, though SelectedColor
            // keeps it and the background still shows it; the Xceed picker displays any colour it
            // is given.
            SelectedItem = Items.Cast<ComboBoxItem>().FirstOrDefault(i => (Color)i.Tag == c);
            Background = new SolidColorBrush(c);
        }

        private static void OnSelectedColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var picker = (ColorPicker)d;
            picker.Select((Color)e.NewValue);
            picker.RaiseEvent(new RoutedPropertyChangedEventArgs<Color>((Color)e.OldValue, (Color)e.NewValue, SelectedColorChangedEvent));
        }
    }

    public class IntegerUpDown : TextBox
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(nameof(Value), typeof(int?), typeof(IntegerUpDown),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged));

        public static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent(nameof(ValueChanged),
            RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<object>), typeof(IntegerUpDown));

        public int Minimum { get; set; } = int.MinValue;
        public int Maximum { get; set; } = int.MaxValue;
        public int Increment { get; set; } = 1;

        public int? Value
        {
            get => (int?)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public event RoutedPropertyChangedEventHandler<object> ValueChanged
        {
            add => AddHandler(ValueChangedEvent, value);
            remove => RemoveHandler(ValueChangedEvent, value);
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var box = (IntegerUpDown)d;
            string text = ((int?)e.NewValue)?.ToString(CultureInfo.InvariantCulture) ?? "";
            if (box.Text != text) box.Text = text;
            box.RaiseEvent(new RoutedPropertyChangedEventArgs<object>(e.OldValue, e.NewValue, ValueChangedEvent));
        }

        private void Step(int steps)
        {
            long v = (long)(Value ?? 0) + (long)steps * Increment;
            Value = (int)Math.Max(Minimum, Math.Min(Maximum, v));
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            if (int.TryParse(Text, NumberStyles.Integer, CultureInfo.InvariantCulture, out int v) && v >= Minimum && v <= Maximum)
                Value = v;
            else if (string.IsNullOrWhiteSpace(Text))
                Value = null;
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            if (e.Key == Key.Up) { Step(1); e.Handled = true; }
            else if (e.Key == Key.Down) { Step(-1); e.Handled = true; }
        }

        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            base.OnMouseWheel(e);
            Step(Math.Sign(e.Delta));
            e.Handled = true;
        }
    }
}

namespace Xceed.Wpf.Toolkit.Chromes
{
    /// <summary>
    /// The project imports this namespace but uses none of its chromes; this marker keeps the
    /// namespace in the assembly.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}
