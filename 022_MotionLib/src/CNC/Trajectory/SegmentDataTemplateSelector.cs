/*
 * Picks the editor template for a segment by its numeric SegmentType. The constructor loads the
 * segment template resource dictionary once. It then maps every type in Helper_Seg.TypeToData to
 * the template whose key that entry names. Items that are not segments, and unmapped types, fall
 * back to the default selection.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using MotionLib.CNC.Segments;

namespace MotionLib.CNC.Trajectory
{
    public class SegmentDataTemplateSelector : DataTemplateSelector
    {
        private readonly Dictionary<int, DataTemplate> _Templates = new();
        public SegmentDataTemplateSelector()
        {
            ResourceDictionary resourceDictionary = new()
            {
                Source = new Uri("pack://application:,,,/MotionLib;component/CNC/Segments/SegmentTemplates.xaml", UriKind.Absolute)
            };
            foreach (var kvp in Helper_Seg.TypeToData)
                _Templates.Add(kvp.Key, resourceDictionary[kvp.Value.DataTemplate] as DataTemplate);
        }
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is ISegment segment && _Templates.TryGetValue(segment.SegmentType, out var dataTemplate))
                return dataTemplate;
            return base.SelectTemplate(item, container);
        }
    }
}
