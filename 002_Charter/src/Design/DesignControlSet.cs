/*
 * Models one saved set of control parameters: PIV, gantry and force parameter groups, five filter
 * lists, and scalars such as active set, frequency, name and description. DesignControlSet
 * delegates clearing, copying and XML reading and writing to each group and filter list.
 * DesignControlSetFilters stores each filter as a list of strings, written as one element per
 * filter with values joined by ';' and split again on read. Reading and copying append, so both
 * clear the lists first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using SyvaZo.Services;
using GeneralComms;

namespace Charter.Design
{
    public class DesignControlSet
    {
        #region Control params

        /// <summary>
        /// PIV and Gantry are matched; Force and any other type return ParamsF.
        /// </summary>
        public DesignControlSetParams Params(CtrlParamsTypes type)
        {
            switch (type)
            {
                case CtrlParamsTypes.PIV:
                    return ParamsP;
                case CtrlParamsTypes.Gantry:
                    return ParamsG;
            }
            return ParamsF;
        }

        public DesignControlSetParams ParamsP { get; } = new DesignControlSetParams(CtrlParamsTypes.PIV);
        public DesignControlSetParams ParamsG { get; } = new DesignControlSetParams(CtrlParamsTypes.Gantry);
        public DesignControlSetParams ParamsF { get; } = new DesignControlSetParams(CtrlParamsTypes.Force);

        /// <summary>
        /// Defaults to 1; an unparseable XML value sets it to 0.
        /// </summary>
        public int ActiveSet { get; set; } = 1;

        public string Frequency { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public bool IsEmpty { get; set; }

        public bool IsWriteAllControlSets { get; set; }

        #endregion

        #region Filters

        public DesignControlSetFilters PosFilters { get; } = new DesignControlSetFilters(GeneralComms.FilterTypes.PosFilt);
        public DesignControlSetFilters VelFilters { get; } = new DesignControlSetFilters(GeneralComms.FilterTypes.VelFilt);
        public DesignControlSetFilters FFWFilters { get; } = new DesignControlSetFilters(GeneralComms.FilterTypes.FFWFilt);
        public DesignControlSetFilters FrcRefFilters { get; } = new DesignControlSetFilters(GeneralComms.FilterTypes.FrcFilt);
        public DesignControlSetFilters FrcFilters { get; } = new DesignControlSetFilters(GeneralComms.FilterTypes.FrcNewFilt);

        #endregion

        #region Public properties

        /// <summary>
        /// Frequency is kept as text; this parses it with the current culture and gives 0 when it
        /// is null or not a number.
        /// </summary>
        public double SamplingRate
        {
            get
            {
                double val;
                return !double.TryParse(Frequency, out val) ? 0 : val;
            }
        }

        #endregion

        public DesignControlSet()
        {
        }

        /// <summary>
        /// Only the PIV and gantry groups are rescaled; the force parameters are left as they are.
        /// </summary>
        internal void ApplyScaling(bool toHigh)
        {
            ParamsP.ApplyScaling(toHigh);
            ParamsG.ApplyScaling(toHigh);
        }

        public void ClearLists()
        {
            ParamsP.ClearLists();
            ParamsG.ClearLists();
            ParamsF.ClearLists();

            PosFilters.Clear();
            VelFilters.Clear();
            FFWFilters.Clear();
            FrcRefFilters.Clear();
            FrcFilters.Clear();
        }

        /// <summary>
        /// Clearing first matters because the filter CopyFromOther appends. Name and Description
        /// keep this instance's values. Filters are copied into new lists, so later edits to other
        /// do not reach this set.
        /// </summary>
        public void CopyFromOtherNoNameAndDescription(DesignControlSet other)
        {
            ClearLists();
            //
            IsEmpty = other.IsEmpty;
            IsWriteAllControlSets = other.IsWriteAllControlSets;
            Frequency = other.Frequency;
            ActiveSet = other.ActiveSet;
            //
            ParamsP.CopyFromOther(other.ParamsP);
            ParamsG.CopyFromOther(other.ParamsG);
            ParamsF.CopyFromOther(other.ParamsF);
            //
            PosFilters.CopyFromOther(other.PosFilters);
            VelFilters.CopyFromOther(other.VelFilters);
            FFWFilters.CopyFromOther(other.FFWFilters);
            FrcRefFilters.CopyFromOther(other.FrcRefFilters);
            FrcFilters.CopyFromOther(other.FrcFilters);
        }
        
        internal void ReadFromXML(XmlNodeList xmlNodeList)
        {
            ClearLists();
            //---
            IsEmpty = xmlNodeList == null || xmlNodeList.Count == 0;
            if (IsEmpty) // nothing to read...
            {
                return;
            }
            //---
            ParamsP.ReadFromXML(xmlNodeList);
            ParamsG.ReadFromXML(xmlNodeList);
            ParamsF.ReadFromXML(xmlNodeList);

            PosFilters.ReadFromXML(xmlNodeList);
            VelFilters.ReadFromXML(xmlNodeList);
            FFWFilters.ReadFromXML(xmlNodeList);
            FrcRefFilters.ReadFromXML(xmlNodeList);
            FrcFilters.ReadFromXML(xmlNodeList);

            //---
            foreach (XmlNode node in xmlNodeList[0].ChildNodes)
            {
                switch (node.Name)
                {
                    case ActiveSetXML:
                        int.TryParse(node.InnerText, out var set);
                        ActiveSet = set;
                        break;
                    case FreqXML:
                        Frequency = node.InnerText;
                        break;
                    case NameXML:
                        Name = node.InnerText;
                        break;
                    case DescriptionXML:
                        Description = node.InnerText;
                        break;
                    case IsWriteAllControlSetsXML:
                        // Only the exact text "True", which bool.ToString writes, gives true.
                        IsWriteAllControlSets = node.InnerText == bool.TrueString;
                        break;
                }
            }
        }

        internal void WriteToXML(XmlTextWriter textWriter)
        {
            ParamsP.WriteToXML(textWriter);
            ParamsG.WriteToXML(textWriter);
            ParamsF.WriteToXML(textWriter);

            PosFilters.WriteToXML(textWriter);
            VelFilters.WriteToXML(textWriter);
            FFWFilters.WriteToXML(textWriter);
            FrcRefFilters.WriteToXML(textWriter);
            FrcFilters.WriteToXML(textWriter);

            // The reader matches elements by name, so writing the scalars after the groups and
            // filters is not needed for reading back.
            WriteElement(textWriter, ActiveSetXML, ActiveSet.ToString());
            WriteElement(textWriter, FreqXML, Frequency);
            WriteElement(textWriter, NameXML, Name);
            WriteElement(textWriter, DescriptionXML, Description);
            WriteElement(textWriter, IsWriteAllControlSetsXML, IsWriteAllControlSets.ToString());
        }

        private static void WriteElement(XmlTextWriter textWriter, string name, string data)
        {
            // The newline and three tabs only indent the element in the file.
            textWriter.WriteWhitespace("\r\n\t\t\t");
            textWriter.WriteStartElement(name);
            textWriter.WriteString(data);
            textWriter.WriteEndElement();
        }

        internal static void WriteParamsElement(XmlTextWriter textWriter, string name, List<string> param)
        {
            textWriter.WriteWhitespace("\r\n\t\t\t");
            textWriter.WriteStartElement(name);
            // Values containing ';' come back as several entries, and an empty list comes back as
            // one empty string.
            textWriter.WriteString(string.Join(";", param.ToArray()));
            textWriter.WriteEndElement();
        }

        #region Content definitions

        /// <summary>
        /// These element names define the stored format; changing one stops values stored under the
        /// old name from being read.
        /// </summary>
        private const string ActiveSetXML = "DesignControlParamsActiveSet";
        private const string FreqXML = "DesignControlParamsFreq";

        private const string NameXML = "DesignControlParamsName";
        private const string IsWriteAllControlSetsXML = "DesignControlParamsIsWriteAllControlSets";
        private const string DescriptionXML = "DesignControlParamsDesription";

        #endregion
    }

    public class DesignControlSetFilters
    {
        /// <summary>
        /// Each inner list is one filter's values in stored order.
        /// </summary>
        private readonly List<List<string>> _Filters = new List<List<string>>();

        public int Count
        {
            get { return _Filters.Count; }
        }

        /// <summary>
        /// Maps the filter type to its element name prefix; any other type throws
        /// ArgumentOutOfRangeException. No prefix starts with another, so StartsWith in ReadFromXML
        /// keeps the types apart.
        /// </summary>
        public DesignControlSetFilters(FilterTypes type)
        {
            switch (type)
            {
                case FilterTypes.PosFilt:
                    _XmlTag = "PosFilt";
                    break;
                case FilterTypes.VelFilt:
                    _XmlTag = "VelFilt";
                    break;
                case FilterTypes.FFWFilt:
                    _XmlTag = "FFWFilt";
                    break;
                case FilterTypes.FrcFilt:
                    _XmlTag = "FrcFilt";
                    break;
                case FilterTypes.FrcNewFilt:
                    _XmlTag = "FrcNewFilt";
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public void Add(List<string> filter)
        {
            // Stores the caller's list itself, not a copy.
            _Filters.Add(filter);
        }

        public void SetAt(int index, List<string> filter)
        {
            _Filters[index] = filter;
        }

        public List<string> GetAt(int index)
        {
            return _Filters[index];
        }

        public void Clear()
        {
            // Each inner list is emptied before being dropped. Lists passed to Add or returned by
            // GetAt are these same objects, so callers holding them see them emptied.
            _Filters.ForEach(f => f.Clear());
            _Filters.Clear();
        }

        public void CopyFromOther(DesignControlSetFilters other)
        {
            // Appends copies without clearing first; callers must clear beforehand.
            foreach (var f in other._Filters)
            {
                _Filters.Add(new List<string>(f));
            }
        }

        public void WriteToXML(XmlTextWriter textWriter)
        {
            for (int i = 0; i < _Filters.Count; ++i)
            {
                // Numbering starts at 1, so the second position filter is PosFilt2; the number is
                // ignored on read.
                DesignControlSet.WriteParamsElement(textWriter, $"{_XmlTag}{(i + 1)}", _Filters[i]);
            }
        }

        public void ReadFromXML(XmlNodeList xmlNodeList)
        {
            // Needs a non-empty list because it indexes [0]; DesignControlSet.ReadFromXML checks
            // that first. Existing filters remain, since matches are appended in document order.
            foreach (XmlNode node in xmlNodeList[0].ChildNodes)
            {
                if (node.Name.StartsWith(_XmlTag))
                {
                    _Filters.Add(new List<string>(node.InnerText.Split(';')));
                }
            }
        }

        private readonly string _XmlTag;
    }
}
