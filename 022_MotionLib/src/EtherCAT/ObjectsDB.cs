/*
 * Loads EtherCAT device description XML files into a lazily created singleton, with one product
 * per file, keyed by a type number chosen from the file's device type text. Each product parses
 * its dictionary objects: index, name, type, bit size, and sub-item names numbered from 1 in file
 * order. A failure while reading one element of an object is recorded in Errors, and the object is
 * still added. GetDescription resolves an index and subindex to a name, returning "NA" when
 * nothing matches. A file that throws while loading is skipped without stopping the others.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using SyvaZo.Services;

// ReSharper disable RedundantToStringCallForValueType
namespace MotionLib.EtherCAT;


internal class EC_SubObject
{
    public uint Index { get; set; } // NOTE sub indices are defined implicitly by the order they appear in the file, starting at '1'
    public string Name { get; set; }
};

internal class EC_Object
{
    public uint Index { get; set; }
    public string Name { get; set; }
    public string Type { get; set; }
    public int BitSize { get; set; }
    /// <summary>
    /// True only when at least one Name under an Info/SubItem element was parsed.
    /// </summary>
    public bool HasSubObjects => SubObjects.Count > 0;
    public List<EC_SubObject> SubObjects { get; } = [];
}

internal class ProductDB
{
    public int ProductType { get; }
    public string ProductName { get; }
    public List<string> Errors { get; } = [];

    /// <summary>
    /// Keyed by object Index; AddObject keeps the first object seen for a given Index.
    /// </summary>
    private readonly Dictionary<uint, EC_Object> _Objects = [];

    #region construction/initialization

    public ProductDB(string dbFile)
    {
        XmlHandler db = new(dbFile);

        // Only the first matching Type node decides ProductType and ProductName.
        var node = db.GetXmlNodeByName("EtherCATInfo/Descriptions/Devices/Device/Type");

        if (node is null || node.Count == 0)
        {
            throw new Exception($"{"Unresolved DB key: 'EtherCATInfo/Descriptions/Devices/Device/Type'"}");
        }

        // Prefix match, so type text with any suffix after these prefixes is still recognised; the
        // checks run in this order.
        if (node[0].InnerText.StartsWith("AGD155-EC"))
        {
            ProductType = 12;
            ProductName = "AGD155-EC";
        }
        else if (node[0].InnerText.StartsWith("AGD156-EC"))
        {
            ProductType = 14;
            ProductName = "AGD156-EC";
        }
        else if (node[0].InnerText.StartsWith("AGD101-EC"))
        {
            ProductType = 13;
            ProductName = "AGD101-EC";
        }
        else
        {
            throw new Exception($"{$"Unrecognized device type: '{node[0].InnerText}'"}");
        }

        // Every child of Objects becomes one EC_Object even if none of its fields parse, in which
        // case Index stays 0.
        foreach (XmlNode iNode in db.GetXmlNodeByName("EtherCATInfo/Descriptions/Devices/Device/Profile/Dictionary/Objects")[0].ChildNodes)
        {
            EC_Object obj = new();

            foreach (XmlNode iChild in iNode.ChildNodes)
            {
                try
                {
                    if (iChild.Name == "Index")
                    {
                        // Substring(2) drops a two-character prefix that AllowHexSpecifier would
                        // reject, e.g. "#x6040" gives 0x6040 = 24640.
                        obj.Index = uint.Parse(iChild.InnerText.Substring(2), NumberStyles.AllowHexSpecifier);
                    }
                    else if (iChild.Name == "Name")
                    {
                        obj.Name = iChild.InnerText;
                    }
                    else if (iChild.Name == "Type")
                    {
                        obj.Type = iChild.InnerText;
                    }
                    else if (iChild.Name == "BitSize")
                    {
                        obj.BitSize = int.Parse(iChild.InnerText);
                    }
                    else if (iChild.Name == "Info")
                    {
                        uint index = 1; // NOTE sub indices are defined implicitly by the order they appear in the file, starting at '1'

                        // index is captured by the lambda and incremented as AddRange enumerates,
                        // so only Name children of SubItem elements get numbers 1, 2, 3… in
                        // document order; a SubItem without Name takes no number.
                        obj.SubObjects.AddRange(iChild.ChildNodes
                            .Cast<XmlNode>()
                            .Where(iNode => iNode.Name == "SubItem")
                            .SelectMany(
                                iNode => iNode.ChildNodes.Cast<XmlNode>(),
                                (iNode, siNode) => new { iNode, siNode })
                            .Where(c => c.siNode.Name == "Name")
                            .Select(c => new EC_SubObject { Index = index++, Name = c.siNode.InnerText }));
                    }
                }
                catch (Exception ex)
                {
                    // Only the message is kept, and the object's remaining children are still
                    // read.
                    Errors.Add($"{ex.Message}");
                }
            }

            // Added even after errors; a later object with the same Index is dropped.
            AddObject(obj);
        }
    }

    public void AddObject(EC_Object obj)
    {
        if (!_Objects.ContainsKey(obj.Index))
        {
            _Objects.Add(obj.Index, obj);
        }
    }

    public EC_Object GetObject(uint index)
    {
        // Returns null for an unknown index, which GetDescription turns into "NA".
        return _Objects.ContainsKey(index) ? _Objects[index] : null;
    }

    public string GetDescription(uint index, int subindex)
    {
        var obj = GetObject(index);
        if (obj is null)
        {
            return "NA";
        }

        // Subindex 0 names the object itself, not a sub-item.
        if (subindex == 0)
        {
            return obj.Name;
        }

        // SubObjects is read at position subindex - 1, since its entries carry Index values from 1;
        // subindex values beyond Count return "NA".
        return subindex > obj.SubObjects.Count 
            ? "NA" 
            : obj.SubObjects[subindex - 1].Name;
    }

    #endregion
}

internal class ObjectsDB
{
    /// <summary>
    /// The first access runs the private constructor and loads all files once; later accesses reuse
    /// the result.
    /// </summary>
    public static ObjectsDB Instance => _Lazy.Value;

    public ProductDB GetProduct(int productType)
    {
        return _Products.ContainsKey(productType) ? _Products[productType] : null;
    }

    #region construction/initialization

    private static readonly Lazy<ObjectsDB> _Lazy = new(() => new ObjectsDB());

    /// <summary>
    /// Static and filled only by the constructor, so it is loaded once per process.
    /// </summary>
    private static readonly Dictionary<int, ProductDB> _Products = [];

    private ObjectsDB()
    {
        try
        {
            // The path is relative to the current working directory, and ToLower makes the ".xml"
            // match case-insensitive; if the folder cannot be read, the outer catch leaves
            // _Products empty.
            var files = Directory.GetFiles(@"PCSuiteData\EC_DB_Files").Where(d => d.ToLower().EndsWith(".xml"));

            foreach (var dbFile in files)
            {
                try
                {

                    var product = new ProductDB(dbFile);
                    // Dictionary.Add throws for a second file with the same ProductType; the catch
                    // below skips it, so the first file loaded wins.
                    _Products.Add(product.ProductType, product);

                }
                catch (Exception)
                {
                    // NOTE this error should not prevent from creating other products
                }
            }
        }
        catch
        {
        }
    }

    #endregion
}
